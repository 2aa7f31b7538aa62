/*
 * Quest card that shows the localized quest description and keeps objective counts read once from
 * the Quest in Init; only Init sets these counts.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class QuestCard : Card {

	public Quest data;
	public Text questText;
	
	int maxObjectives;
	int objectivesLeft;
	int objectivesComplete;

	public int MaxObjectives {
		get { return maxObjectives; }
	}
	public int ObjectivesLeft {
		get { return objectivesLeft; }
	}
	public int ObjectivesComplete {
		get { return objectivesComplete; }
	}

	public void Init(Quest quest) {
        data = quest;
        TitleText = quest.name;
		questText.text = ScriptLocalization.Get("Quest/Description/" + quest.name);
		maxObjectives = quest.maxObjectives;
		objectivesLeft = quest.objectives.Count;
		// Completed objectives are derived, e.g. 5 max with 3 still listed gives 2 complete.
		objectivesComplete = maxObjectives - objectivesLeft;
	}
}
