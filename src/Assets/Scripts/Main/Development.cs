/*
 * Picks a random entry from the "OneShot" or "Boon" list in Items/Development.json and copies its
 * fields. `maxCountdown` starts equal to `countdown`, and fields an entry lacks take SimpleJSON's
 * default values.
 */
using UnityEngine;
using SimpleJSON;

// Items/Development.json: { "OneShot": [ { "Name", "Chance", "RewardType", "Amount", "Population" } ], "Boon": [ { "Name", "Chance", "RewardType", "Amount", "Countdown" } ] }
public class Development {
	public string name{ get; set; }
	public string type{ get; set; }
	public int countdown{ get; set; }
	public int maxCountdown{ get; set; }
	public string rewardType{ get; set; }
	public int rewardAmount{ get; set; }
	public int populationAmount{ get; set; }

	public void Init(bool oneShot){
		type = oneShot ? "OneShot" : "Boon";

		TextAsset developmentList = Resources.Load("Items/Development") as TextAsset;
		JSONNode development = JSON.Parse(developmentList.text)[type].RandomNode();

		name = development["Name"].Value;
		rewardType = development["RewardType"].Value;
		rewardAmount = development["Amount"].AsInt;
		populationAmount = development["Population"].AsInt;
		countdown = development["Countdown"].AsInt;
		maxCountdown = countdown;
	}
}
