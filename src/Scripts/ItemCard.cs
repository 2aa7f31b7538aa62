/*
 * Item card built from a Modifier: copies title, tags, inputs, outputs, illustration and
 * countdown, and on click offers itself for selection to the DieRollView when that object exists
 * in the scene.
 */
using UnityEngine;

public class ItemCard : ModifierCard {

	public Modifier data;

	public void Init(Modifier modifier) {
		data = modifier;

		TitleText = modifier.name;
		TagExplore = modifier.tagExplore;
		TagRest = modifier.tagRest;
        
        // The copy loop follows inputs' length, so inputUse needs at least as many entries;
        // outputs are copied in full.
        inputs = new string[modifier.inputs.Count];
		inputUse = new string[modifier.inputUse.Count];
		for (int i = 0; i < inputs.Length; i++) {
			inputs[i] = modifier.inputs[i];
			inputUse[i] = modifier.inputUse[i];
		}
		outputs = new string[modifier.outputs.Count];
		for (int i = 0; i < outputs.Length; i++) {
			outputs[i] = modifier.outputs[i];
		}
        
		SetIllustration("Item", modifier.name);
		CountdownText = modifier.countdown.ToString();
	}

	public override void Click ()
    {
        base.Click();

		// Without a DieRollView object in the scene, the click does nothing beyond the base
		// behaviour.
		GameObject dieRollViewObject = GameObject.Find("DieRollView");
		DieRollView dieRollView = null;
		if (dieRollViewObject != null ) dieRollView = GameObject.Find("DieRollView").GetComponent<DieRollView>();
		if (dieRollView != null) dieRollView.SelectCard(this);
	}
}
