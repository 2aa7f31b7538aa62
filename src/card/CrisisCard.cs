/*
 * Turns Crisis data into a card, fills the action icon lists from it, and lets a click outside the
 * die roll view focus the map on the crisis's location.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class CrisisCard : ActionCard
{
	public Crisis data;
	public Text negativeAmountText;
	public bool showProjectCountdown;

	public static System.Collections.IEnumerator HandleCrisis(CrisisCard card)
	{
		// Removes the crisis from every location before destroying the card; the coroutine
		// finishes in one step.
		MapGenerator.locations.ForEach(l => l.crises.Remove(card.data));
		Destroy(card.gameObject);
		yield break;
	}

	public void Init(Crisis crisis)
	{
		data = crisis;

		TitleText = crisis.name;
		TagRest = crisis.tagRest;
		TagExplore = crisis.tagExplore;
		CountdownText = crisis.countdown.ToString();
		// A loss of 3 shows "-3"; zero or less shows nothing.
		negativeAmountText.text = crisis.lossAmount <= 0 ? string.Empty : "-"+crisis.lossAmount.ToString();

		// Every crisis input is spent, the only output is "Crisis", and the one negative is the
		// loss type.
		inputs = new string[crisis.inputs.Count];
		inputUse = new string[crisis.inputs.Count];
		for (int i = 0; i < inputs.Length; i++)
		{
			inputs[i] = crisis.inputs[i];
			inputUse[i] = "Spend";
		}

		outputs = new string[1];
		outputs[0] = "Crisis";

		negatives = new string[1];
		for(int i = 0; i < negatives.Length; i++)
		{
			negatives[i] = crisis.lossType;
		}

		SetIllustration("Crisis", crisis.name);
	}

	public override void Click()
	{
		base.Click();
		if (!UI.instance.dieRollView.activeSelf)
		{
			Location l = MapGenerator.locations.FirstOrDefault(loc => loc.crises.Contains(this.data));
			if (l)
			{
				FocusOnLocation.instance.Focus(l);
			}

			ObjectiveInspector.SelectObjectiveCard(ObjectiveInspector.crisisCards.IndexOf(this), 0);
		}
	}
}
