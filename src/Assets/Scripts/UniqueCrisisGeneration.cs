using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using I2.Loc;

// Items/UniqueCrisis.json: { "Crises": [ { "Id", "Name", "Text", "Effect", "Illustration",
//   "Place": "HQ" (a crisis card Move steps from HQ) | "Party" (a crisis card where the party is) | "" (strikes the map at once),
//   "LossType", "LossAmount", "Move", "Countdown", "Inputs": [stat...], "MoveWithParty",
//   "Threat", "ThreatAt": "Here"|"Neighbors"|"Random"|"", "ThreatCount", "ThreatCountdown", "ThreatMoves", "ThreatFades",
//   "FoodLoss" (percent of the food), "PopulationLoss" (per season) } ] }
// Name, Text and Effect are read from the terms UniqueCrisis/<Id>/<key> when the language has them.
public static class UniqueCrisisGeneration
{
	/// <summary>
	/// Ids already handed out this run; static, so they outlast any single scene.
	/// </summary>
	public static List<string> usedCrises = new List<string>();

	public static Crisis Generate(ref string name, ref string text, ref string effect, ref string illustration)
	{
		TextAsset textAsset = Resources.Load("Items/UniqueCrisis") as TextAsset;
		JSONNode crises = JSON.Parse(textAsset.text)["Crises"];

		List<JSONNode> unused = new List<JSONNode>();
		for(int i = 0; i < crises.Count; i++)
		{
			if(!usedCrises.Contains(crises[i]["Id"].Value))
				unused.Add(crises[i]);
		}

		// Each unique crisis comes once a game; after that a common crisis comes instead.
		if(unused.Count == 0)
		{
			Crisis common = new Crisis(true);
			(MapGenerator.GetRandomLocation(HQ.location, common.move) ?? MapGenerator.GetRandomLocation()).crises.Add(common);
			return common;
		}

		JSONNode crisisNode = unused.SelectRandom();
		string id = crisisNode["Id"].Value;
		usedCrises.Add(id);

		name = Localize(crisisNode, "Name");
		text = Localize(crisisNode, "Text");
		effect = Localize(crisisNode, "Effect");
		illustration = crisisNode["Illustration"].Value;

		Crisis c = null;
		Location location = null;
		// An empty Place makes no crisis card: c stays null, only threats and losses apply, and
		// null is returned.
		if(crisisNode["Place"].Value.Length > 0)
		{
			c = new Crisis();
			c.name = id;
			c.illustrationName = id;
			c.lossType = crisisNode["LossType"].Value;
			c.lossAmount = crisisNode["LossAmount"].AsInt;
			c.move = crisisNode["Move"].AsInt;
			c.countdown = crisisNode["Countdown"].AsInt;
			c.maxCountdown = c.countdown;
			c.moveWithParty = crisisNode["MoveWithParty"].AsBool;
			c.tagExplore = true;
			c.tagRest = true;
			for(int i = 0; i < crisisNode["Inputs"].Count; i++)
				c.inputs.Add(crisisNode["Inputs"][i].Value);

			if(crisisNode["Place"].Value == "Party")
				location = LocationMouseEvents.currentLocation;
			else
				location = MapGenerator.GetRandomLocation(HQ.location, c.move) ?? MapGenerator.GetRandomLocation();
			location.crises.Add(c);
		}

		List<Location> threatLocations = new List<Location>();
		switch(crisisNode["ThreatAt"].Value)
		{
			case "Here":
				// Without a crisis card the threat lands where the party is.
				threatLocations.Add(location != null ? location : LocationMouseEvents.currentLocation);
				break;
			case "Neighbors":
				threatLocations.AddRange(location.neighbors);
				break;
			case "Random":
				List<Location> pool = MapGenerator.locations.FindAll(l => l != LocationMouseEvents.currentLocation);
				pool.Shuffle();
				// The party's location is excluded, and ThreatCount is capped by the pool: 5 asked
				// with 3 locations places 3.
				threatLocations.AddRange(pool.GetRange(0, Mathf.Min(crisisNode["ThreatCount"].AsInt, pool.Count)));
				break;
		}
		foreach(Location l in threatLocations)
		{
			Threat t = new Threat();
			t.name = crisisNode["Threat"].Value;
			t.countdown = crisisNode["ThreatCountdown"].AsInt;
			t.moveWithParty = crisisNode["ThreatMoves"].AsBool;
			t.autoreduceCountdown = crisisNode["ThreatFades"].AsBool;
			l.threats.Add(t);
			if(c != null)
				c.linkedThreats.Add(t);
		}

		// FoodLoss is a percent of the current food: 40 food with FoodLoss 25 loses 10.
		GameProgress.food -= GameProgress.food * crisisNode["FoodLoss"].AsInt / 100;
		if(crisisNode["PopulationLoss"].AsInt > 0)
			GameProgress.RemovePopulationFromHQ(crisisNode["PopulationLoss"].AsInt * (GameProgress.season + 1));

		return c;
	}

	static string Localize(JSONNode crisisNode, string key)
	{
		// A term missing in the current language gives null, which falls back to the JSON text.
		return ScriptLocalization.Get("UniqueCrisis/" + crisisNode["Id"].Value + "/" + key) ?? crisisNode[key].Value;
	}
}
