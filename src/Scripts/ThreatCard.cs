/*
 * Threat card filled from a Threat with one Countdown output and one Injury negative for each
 * injury the threat deals; a few threat names reuse Crisis illustrations.
 */
using UnityEngine;

public class ThreatCard : ActionCard {

	public Threat data;

    public void Init(Threat threat)
    {
        data = threat;

        TitleText = threat.name;
		TagExplore = threat.tagExplore;
		TagRest = threat.tagRest;
		
		CountdownText = threat.countdown.ToString();

		inputs = new string[threat.inputs.Count];
		// Both arrays take the length of threat.inputs, so inputUse needs at least that many
		// entries.
		inputUse = new string[threat.inputs.Count];
		for (int i = 0; i < inputs.Length; i++)
		{
			inputs[i] = threat.inputs[i];
			inputUse[i] = threat.inputUse[i];
		}
		outputs = new string[1];
		outputs[0] = "Countdown";
		// threat.injuries sets the negative count, e.g. 2 gives two Injury negatives, and 0 gives
		// an empty array.
		negatives = new string[threat.injuries];
		for (int i = 0; i < negatives.Length; i++)
		{
			negatives[i] = "Injury";
		}
        // Smoke shows the Fire crisis art, Rotting Corpses shows Spoilage and Feral Dog Attack its
        // own crisis art; every other threat uses Threat art under its own name.
        switch (threat.name)
        {
            case "Smoke":
                SetIllustration("Crisis", "Fire");
                break;
            case "Rotting Corpses":
                SetIllustration("Crisis", "Spoilage");
                break;
            case "Feral Dog Attack":
                SetIllustration("Crisis", "Feral Dog Attack");
                break;
            default:
                SetIllustration("Threat", threat.name);
                break;
        }
		
	}
}
