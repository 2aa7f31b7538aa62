/*
 * Injury card set up from an Injury the same way HardshipCard is, which then fills its
 * InjuryCardBack; dragging it sideways or calling Flip turns it over through the FlipCard
 * component.
 */
using UnityEngine;
using DG.Tweening;

public class InjuryCard : ActionCard {

	public FlipCard flipCard;

	public InjuryCardBack cardBack;
    public Injury data;

    public void Init(Injury injury)
    {
        data = injury;

        TitleText = injury.name;
        CountdownText = injury.countdown.ToString();
        
        inputs = new string[injury.inputs.Count];
        inputUse = new string[injury.inputUse.Count];
        for (int i = 0; i < inputs.Length; i++)
        {
            inputs[i] = injury.inputs[i];
            inputUse[i] = injury.inputUse[i];
        }
        outputs = new string[1];
        outputs[0] = "Countdown";
		
		if (injury.effect.Length > 0)
		{
			negatives = new string[1];
			if (injury.effect == "Spend")
			{
				negatives[0] = "One" + injury.spendType + "IsSpent";
				negativeType = injury.spendType;
			}
			else negatives[0] = "Reroll";
			negativeTrigger = injury.trigger;
		}

        SetIllustration("Injury", injury.name);
		// Runs last because the back copies the data, countdown text and negatives assigned above.
		cardBack.Init();
	}

    /// <summary>
    /// Only the currently expanded card reacts; past 75 units of horizontal drag it flips and
    /// resets dragStart to the current pointer and dragDeltaX to zero.
    /// </summary>
    public override void Drag()
	{
		if (CardExpander.expandedCard != transform) return;

        if (Mathf.Abs(dragDeltaX) > 75)
        {
            Flip();
            dragStart = Input.mousePosition;
            dragDeltaX = 0;
        }
	}

    public override void Flip(bool forceFront = false)
	{
        flipCard.Flip(forceFront);
	}
}
