/*
 * Builds a threat with a random name, injury amount, countdown and stat inputs drawn from the
 * current season's JSON file, and moves or expires the threats held in each map location's list.
 * ReduceCountdowns ticks only threats flagged to autoreduce, and MoveToParty relocates flagged
 * threats to LocationMouseEvents.currentLocation.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using System;

public class Threat {
	public string name{ get; set; }

	public bool autoreduceCountdown{ get; set; }
	public bool moveWithParty{ get; set; }
	public int countdown{ get; set; }
	public int injuries{ get; set; }

	public List<string> inputs{ get; set; }
	public List<string> inputUse{ get; set; }

	public bool tagExplore{ get; set; }
	public bool tagRest{ get; set; }

	public Threat(){
		autoreduceCountdown = false;
		moveWithParty = false;

		inputs = new List<string>();
		inputUse = new List<string>();

		// The lists are created before this call because Generate appends to them.
		Generate();
	}

	public void Generate(){
		name = RandomJSON.RandomItem("Threat");

		string seasonName = GameProgress.seasonName;
		// A null season falls back to Spring, giving the resource path Items/Threat Spring.
		seasonName = seasonName == null ? "Spring" : seasonName;

		TextAsset threatList = Resources.Load("Items/Threat " + seasonName) as TextAsset;
		JSONNode json = JSON.Parse(threatList.text);

		JSONNode injuryNode = json["Injuries"].RandomNode();
		injuries = injuryNode["Amount"].AsInt;

		JSONNode countdownNode = json["Countdown"].RandomNode();
		countdown = countdownNode["Amount"].AsInt;

		Randomizer<string> selectStat = new Randomizer<string>();
		selectStat.Add("Production");
		selectStat.Add("Life");
		selectStat.Add("Combat");
		selectStat.Add("Learning");

		Randomizer<int> selectAmount = new Randomizer<int>();
		// The weights for one, two or three inputs come from the chosen countdown entry, so the
		// countdown roll also shapes how many inputs are needed.
		selectAmount.Add(1, countdownNode["Inputs"]["1"].AsInt);
		selectAmount.Add(2, countdownNode["Inputs"]["2"].AsInt);
		selectAmount.Add(3, countdownNode["Inputs"]["3"].AsInt);

		int inputCount = selectAmount.Result();
		for(int i = 0; i < inputCount; i++){
			string randomStat = selectStat.Result();

			inputs.Add(randomStat);
			inputUse.Add("Spend");
		}
	}

	public static void ReduceCountdowns(){
		foreach(Location l in MapGenerator.locations){
			// Removals are collected here and applied after the loop, since changing a list inside
			// its own foreach throws.
			List<Threat> threatsToRemove = new List<Threat>();

			foreach(Threat t in l.threats){
				if(t.autoreduceCountdown){
					t.countdown -= 1;

					if(t.countdown <= 0){
						threatsToRemove.Add(t);
					}
				}
			}

			l.threats.RemoveAll(t => threatsToRemove.Contains(t));
		}
	}

	public static void MoveToParty(){
		List<Threat> threats = new List<Threat>();

		foreach(Location l in MapGenerator.locations){
			threats.AddRange(l.threats.FindAll(t => t.moveWithParty == true));
		}

		foreach(Threat t in threats){
			t.MoveToPartyLocation();
		}
	}

	public void MoveToPartyLocation(){
		foreach(Location l in MapGenerator.locations){
			l.threats.Remove(this);
		}

		LocationMouseEvents.currentLocation.threats.Add(this);
	}
}
