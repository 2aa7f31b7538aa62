/*
 * Objective card filled from an Objective with one Countdown output; clicking it focuses the map
 * on the location that holds the objective and selects the card in the objective inspector.
 */
using System.Linq;
using UnityEngine;

public class ObjectiveCard : ActionCard {

	public Objective data;

	public void Init(Objective objective) {
        data = objective;

        TitleText = objective.name;
		TagExplore = objective.tagExplore;
		TagRest = objective.tagRest;
		CountdownText = objective.countdown.ToString();
        
		inputs = new string[objective.inputs.Count];
		inputUse = new string[objective.inputUse.Count];
		for (int i = 0; i < inputs.Length; i++) {
			inputs[i] = objective.inputs[i];
			inputUse[i] = objective.inputUse[i];
		}
		outputs = new string[1];
		outputs[0] = "Countdown";
	}

	public override void Click ()
    {
        base.Click();
		
		if (!UI.instance.dieRollView.activeSelf) {

			// handle focus on location
			Location locationWithObjective = MapGenerator.locations.FirstOrDefault(l => l.objectives.Contains(data));
            // The first location whose objectives contain this one gets focus, except for the Set
            // Up HQ quest; with no match nothing is focused.
            if (locationWithObjective && data.quest.name != "Set Up HQ") FocusOnLocation.instance.Focus(locationWithObjective);

			// handle inspector card selection
            if (data.quest.questLine == 1) ObjectiveInspector.SelectObjectiveCard(ObjectiveInspector.objectiveCards.IndexOf(this), 1);
            else if (data.quest.questLine == 2) ObjectiveInspector.SelectObjectiveCard(ObjectiveInspector.secondaryObjectiveCards.IndexOf(this), 2);
			
		}
	}
}
