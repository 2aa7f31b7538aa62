/*
 * Represents a crisis on the map and rolls one from the "Items/CommonCrisis" JSON. It picks a loss
 * entry, a season-scaled loss amount, a move value and input types, and the countdown follows from
 * these. Static MoveToParty relocates each crisis flagged moveWithParty to
 * LocationMouseEvents.currentLocation.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class Crisis
{
	public int distance;

	/// <summary>
	/// Leaves every rolled field at its default and only creates the lists.
	/// </summary>
	public Crisis()
	{
		inputs = new List<string>();
		linkedThreats = new List<Threat>();
	}
	
	public Crisis(bool generate)
	{
		inputs = new List<string>();
		linkedThreats = new List<Threat>();
		if(generate == true)
			Generate();
	}
	
	public string name { get; set; }
	public string title { get { return name; } }
	public string lossType { get; set; }
	public int lossAmount { get; set; }
	public int move { get; set; }
	
	public int countdown { get; set; }
	public int maxCountdown { get; set; }
	public bool resetCountdown { get; set; }
	public bool autoReduceCountdown { get; set; }
	
	public List<string> inputs { get; set; }
	public List<Threat> linkedThreats { get; set; }
	
	public bool moveWithParty { get; set; }
	
	public bool tagExplore { get; set; }
	public bool tagRest { get; set; }

	public string illustrationName { get; set; }

	public void Generate()
	{
		TextAsset textAsset = Resources.Load("Items/CommonCrisis") as TextAsset;
		var json = JSON.Parse(textAsset.text);
		
		var lossNode = RandomJSON.RandomNode(json["Loss"]);
		lossType = lossNode["Type"].Value;
		name = lossNode["Name"].Value;
		tagExplore = lossNode["Explore"].AsBool;
		tagRest = lossNode["Rest"].AsBool;

		var amountNode = RandomJSON.RandomNode(lossNode["Amounts"]);
		lossAmount = amountNode["Amount"].AsInt;
		
		switch(lossType)
		{
			case "Population":
				// These four loss types scale with the season; for example, amount 2 in season 1
				// becomes 2 * 2 = 4. Any other type keeps the raw amount.
				lossAmount = lossAmount * (GameProgress.season + 1);
				break;

			case "Injury":
				lossAmount = lossAmount * (GameProgress.season + 1);
				break;
				
			case "Food":
				lossAmount = lossAmount * (GameProgress.season + 1);
				break;

			case "Item":
				lossAmount = lossAmount * (GameProgress.season + 1);
				break;
		}
		
		var moveNode = RandomJSON.RandomNode(json["Move"]);
		move = moveNode["Amount"].AsInt;
		
		var inputsNode = RandomJSON.RandomNode(json["Inputs"]);
		int inputCount = inputsNode["Amount"].AsInt;
		
		for(int i = 0; i < inputCount; i++)
		{
			var inputTypeNode = RandomJSON.RandomNode(json["InputTypes"]);
			inputs.Add(inputTypeNode["Type"].Value);
		}

		// For example, move 2 and 3 inputs give 6 + 2 + 3 = 11. This value is also kept in
		// maxCountdown as the starting value.
		countdown = 6 + move + inputCount;
		maxCountdown = countdown;
		resetCountdown = json["ResetCountdown"].AsBool;
		autoReduceCountdown = json["AutoReduceCountdown"].AsBool;
	}

	public static void MoveToParty()
	{
		// Matches are gathered first because MoveToPartyLocation edits each location's crises
		// list, and changing a list while a foreach walks it throws.
		List<Crisis> crises = new List<Crisis>();

		foreach(Location l in MapGenerator.locations)
		{
			crises.AddRange(l.crises.FindAll(c=>c.moveWithParty == true));
		}
		
		foreach(Crisis c in crises)
		{
			c.MoveToPartyLocation();
		}
	}

	public void MoveToPartyLocation()
	{
		foreach(Location l in MapGenerator.locations)
		{
			// Removing from every location, the current one included, keeps the crisis from being
			// listed twice after the add.
			l.crises.Remove(this);
		}

		LocationMouseEvents.currentLocation.crises.Add(this);
	}
}
