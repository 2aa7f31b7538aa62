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
	public static List<string> usedCrises = new List<string>();

	public static Crisis Generate(ref string name, ref string text, ref string effect, ref string illustration)
	{
		TextAsset textAsset = Resources.Load("Items/UniqueCrisis") as TextAsset;
		JSONNode N = JSON.Parse(textAsset.text)["Crises"];

		List<JSONNode> unused = new List<JSONNode>();
		for(int i = 0; i < N.Count; i++)
		{
			if(!usedCrises.Contains(N[i]["Id"].Value))
				unused.Add(N[i]);
		}

		// Each unique crisis comes once a game; after that a common crisis comes instead.
		if(unused.Count == 0)
		{
			Crisis common = new Crisis(true);
			(MapGenerator.GetRandomLocation(HQ.location, common.move) ?? MapGenerator.GetRandomLocation()).crises.Add(common);
			return common;
		}

		JSONNode U = unused.SelectRandom();
		string id = U["Id"].Value;
		usedCrises.Add(id);

		name = Localize(U, "Name");
		text = Localize(U, "Text");
		effect = Localize(U, "Effect");
		illustration = U["Illustration"].Value;

		Crisis c = null;
		Location location = null;
		if(U["Place"].Value.Length > 0)
		{
			c = new Crisis();
			c.name = id;
			c.illustrationName = id;
			c.lossType = U["LossType"].Value;
			c.lossAmount = U["LossAmount"].AsInt;
			c.move = U["Move"].AsInt;
			c.countdown = U["Countdown"].AsInt;
			c.maxCountdown = c.countdown;
			c.moveWithParty = U["MoveWithParty"].AsBool;
			c.tagExplore = true;
			c.tagRest = true;
			for(int i = 0; i < U["Inputs"].Count; i++)
				c.inputs.Add(U["Inputs"][i].Value);

			if(U["Place"].Value == "Party")
				location = LocationMouseEvents.currentLocation;
			else
				location = MapGenerator.GetRandomLocation(HQ.location, c.move) ?? MapGenerator.GetRandomLocation();
			location.crises.Add(c);
		}

		List<Location> threatLocations = new List<Location>();
		switch(U["ThreatAt"].Value)
		{
			case "Here":
				threatLocations.Add(location != null ? location : LocationMouseEvents.currentLocation);
				break;
			case "Neighbors":
				threatLocations.AddRange(location.neighbors);
				break;
			case "Random":
				List<Location> pool = MapGenerator.locations.FindAll(l => l != LocationMouseEvents.currentLocation);
				pool.Shuffle();
				threatLocations.AddRange(pool.GetRange(0, Mathf.Min(U["ThreatCount"].AsInt, pool.Count)));
				break;
		}
		foreach(Location l in threatLocations)
		{
			Threat t = new Threat();
			t.name = U["Threat"].Value;
			t.countdown = U["ThreatCountdown"].AsInt;
			t.moveWithParty = U["ThreatMoves"].AsBool;
			t.autoreduceCountdown = U["ThreatFades"].AsBool;
			l.threats.Add(t);
			if(c != null)
				c.linkedThreats.Add(t);
		}

		GameProgress.food -= GameProgress.food * U["FoodLoss"].AsInt / 100;
		if(U["PopulationLoss"].AsInt > 0)
			GameProgress.RemovePopulationFromHQ(U["PopulationLoss"].AsInt * (GameProgress.season + 1));

		return c;
	}

	static string Localize(JSONNode U, string key)
	{
		return ScriptLocalization.Get("UniqueCrisis/" + U["Id"].Value + "/" + key) ?? U[key].Value;
	}
}
