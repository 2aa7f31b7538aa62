using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class Crisis
{
	public int distance;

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
		var N = JSON.Parse(textAsset.text);
		
		var Loss = RandomJSON.RandomNode(N["Loss"]);
		lossType = Loss["Type"].Value;
		name = Loss["Name"].Value;
		tagExplore = Loss["Explore"].AsBool;
		tagRest = Loss["Rest"].AsBool;

		var _Amounts = RandomJSON.RandomNode(Loss["Amounts"]);
		lossAmount = _Amounts["Amount"].AsInt;
		
		switch(lossType)
		{
			case "Population":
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
		
		var _Move = RandomJSON.RandomNode(N["Move"]);
		move = _Move["Amount"].AsInt;
		
		var Inputs = RandomJSON.RandomNode(N["Inputs"]);
		int inputCount = Inputs["Amount"].AsInt;
		
		for(int i = 0; i < inputCount; i++)
		{
			var _Input = RandomJSON.RandomNode(N["InputTypes"]);
			var node = _Input["Type"].Value;
			inputs.Add(node);
		}

		countdown = 6 + move + inputCount;
		maxCountdown = countdown;
		resetCountdown = N["ResetCountdown"].AsBool;
		autoReduceCountdown = N["AutoReduceCountdown"].AsBool;
	}

	public static void MoveToParty()
	{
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
			l.crises.Remove(this);
		}

		LocationMouseEvents.currentLocation.crises.Add(this);
	}
}
