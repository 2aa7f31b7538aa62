/*
 * Builds one injury from the Items/Injury JSON resource. The constructor leaves empty lists and
 * strings, and Init then fills the fields from the Starvation entry or from a random element of
 * Injuries.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

// Items/Injury.json: { "Injuries": [ { "Name", "Chance", "Countdown", "Inputs": [stat...], "Effect": "Spend"|"Reroll", "SpendType": stat, "Trigger": stat|"None" } ], "Starvation": { same without Chance } }
public class Injury {
	public string name{ get; set; }
	public int countdown{ get; set; }

	public List<string> inputs{ get; set; }
	public List<string> inputUse{ get; set; }

	public string effect{ get; set; }
	public string spendType{ get; set; }
	public string trigger{ get; set; }

	public Injury(){
		inputs = new List<string>();
		inputUse = new List<string>();
		effect = string.Empty;
		spendType = string.Empty;
		trigger = string.Empty;
	}

	public void Init(bool starvation = false){
		TextAsset injuryList = Resources.Load("Items/Injury") as TextAsset;
		JSONNode json = JSON.Parse(injuryList.text);
		JSONNode injury = starvation ? json["Starvation"] : json["Injuries"].RandomNode();

		// Starvation always takes the name "Starvation", whatever its entry holds.
		name = starvation ? "Starvation" : injury["Name"].Value;
		countdown = injury["Countdown"].AsInt;
		effect = injury["Effect"].Value;
		spendType = injury["SpendType"].Value;
		trigger = injury["Trigger"].Value;

		// Each input gets a matching "Spend" use, so inputs and inputUse grow in step and stay
		// index-aligned. Init appends to the lists rather than replacing them.
		for(int i = 0; i < injury["Inputs"].Count; i++){
			inputs.Add(injury["Inputs"][i].Value);
			inputUse.Add("Spend");
		}
	}
}
