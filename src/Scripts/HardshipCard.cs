/*
 * Fills an ActionCard from a Hardship: title, tags and countdown, the copied input arrays, a
 * single Countdown output, and at most one negative taken from the hardship's effect.
 */
using UnityEngine;

public class HardshipCard : ActionCard {

	public Hardship data;

    public void Init(Hardship hardship)
    {
        data = hardship;

        TitleText = hardship.name;
        TagExplore = hardship.tagExplore;
        TagRest = hardship.tagRest;
        CountdownText = hardship.countdown.ToString();
		
		inputs = new string[hardship.inputs.Count];
		inputUse = new string[hardship.inputUse.Count];
		// The loop runs over inputs' length, so the hardship's inputUse needs at least as many
		// entries as its inputs.
		for (int i = 0; i < inputs.Length; i++)
		{
			inputs[i] = hardship.inputs[i];
			inputUse[i] = hardship.inputUse[i];
		}
		outputs = new string[1];
		outputs[0] = "Countdown";

		// An empty effect leaves negatives unset; Spend gives a one-spent negative with its spend
		// type, and any other effect becomes Reroll.
		if (hardship.effect.Length > 0)
		{
			negatives = new string[1];
			if (hardship.effect == "Spend")
			{
				negatives[0] = "One" + hardship.spendType + "IsSpent";
				negativeType = hardship.spendType;
			}
			else negatives[0] = "Reroll";
			negativeTrigger = hardship.trigger;
		}
	}
}
