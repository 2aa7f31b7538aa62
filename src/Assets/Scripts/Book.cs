/*
 * Builds a random book card. It picks a name and rolls a skill modifier, then draws the countdown
 * from the "Items/Book" JSON table chosen by the skill's shape. Last, it adds one input category
 * that is spent. All of this runs from the constructor.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class Book
{
	public string name { get; set; }
	public int countdown { get; set; }
	public List<string> inputs { get; set; }
	public List<string> inputUse { get; set; }
	public Modifier skill {get; set;}
	public bool rest{ get; set; }
	public bool explore{ get; set; }
	
	public Book()
	{
		inputs = new List<string>();
		inputUse = new List<string>();
		rest = true;
		explore = false;
      	// The lists are created before this call because Generate appends to them.
      	Generate();
	}
	
	public void Generate()
	{
		name = RandomJSON.RandomItem("Book");
		
		TextAsset textAsset = Resources.Load("Items/Book") as TextAsset;
		var json = JSON.Parse(textAsset.text);
		
		skill = new Modifier();
		skill.Init("Skill");
		
		if(skill.action == "Reroll")
		{
			var countdownNode = RandomJSON.RandomNode(json["RerollCD"]);
			countdown = countdownNode["Amount"].AsInt;
		}
		else
		{
			string nodeString = string.Empty;
			
			// Any count other than 1 is treated as two, so a skill with 1 input and 3 outputs
			// reads "1To2CD".
			if(skill.inputs.Count == 1)
			{
				if(skill.outputs.Count == 1)
					nodeString = "1To1CD";
				else
					nodeString = "1To2CD";
			}
			else
			{
				if(skill.outputs.Count == 1)
					nodeString = "2To1CD";
				else
					nodeString = "2To2CD";
			}
		
			var countdownNode = RandomJSON.RandomNode(json[nodeString]);
			countdown = countdownNode["Amount"].AsInt;
		}
		
		// Each of the four categories is added with the same value, 1.
		Randomizer<string> inputGen = new Randomizer<string>();
		inputGen.Add("Production", 1);
		inputGen.Add("Life", 1);
		inputGen.Add("Combat", 1);
		inputGen.Add("Learning", 1);
		inputs.Add(inputGen.Result());
		inputUse.Add("Spend");
	}
}
