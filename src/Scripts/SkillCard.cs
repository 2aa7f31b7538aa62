/*
 * Skill card filled from a Modifier's tags, inputs and outputs; unlike ItemCard it sets no title,
 * illustration or countdown, and inputUse needs at least as many entries as inputs.
 */
using UnityEngine;

public class SkillCard : ModifierCard {
	
	public void Init(Modifier modifier) {
		TagExplore = modifier.tagExplore;
		TagRest = modifier.tagRest;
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
	}
}
