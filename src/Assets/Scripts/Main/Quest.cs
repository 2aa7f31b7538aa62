using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using System;
using System.Linq;

public class Quest {
	public string name{ get; set; }
	public string text { get; set; }

	public string developmentType{ get; set; }
	public string rewardType{ get; set; }
	public string rewardName{ get; set; }
	public string rewardIllustration{ get; set; }
	public string objectiveNames{ get; set; }

	public int rewardCountdown{ get; set; }
	public int rewardAmount{ get; set; }

	public List<Objective> objectives{ get; set; }
	public int maxObjectives{ get; set; }

	public int questLine{ get; set; }

	public string questText{ get; set; }
	string objectivesText = "\n\n<size=50>Objectives:</size>";

	public JSONNode quest;

	public Quest(){
		objectives = new List<Objective>();
	}

	public void Init(int line, int questNumber){
		questLine = line; //Set the questLine

		string fileName = "Line_"+questLine+"_Quests";
		TextAsset questList = Resources.Load("Quests/"+fileName) as TextAsset; //Read the JSON text file

		JSONNode json = JSON.Parse(questList.text); //Parse it to JSONNode
		quest = json["Quests"][questNumber].AsObject; //Get the questNumber quest

		name = quest["Name"].Value; //Get quest name

		developmentType = quest["DevelopmentType"].Value; //Get quest development type
		rewardName = quest["RewardName"].Value; //Get quest reward name
		rewardIllustration = quest["RewardIllustration"].Value; //Get quest reward illustration
		rewardCountdown = quest["Countdown"].AsInt; //Get quest countdown
		//Get the rewards
		for(int i = 0; i < quest["Rewards"].Count; i++){
			JSONClass reward = quest["Rewards"][i].AsObject;
			rewardType = reward["Type"].Value;
			rewardAmount = reward["Amount"].AsInt;
		}
		//Create the objectives
		CreateObjectives();

		questText = quest["Text"].Value; //Get quest text
		text = questText+objectivesText+objectiveNames; //Set the text for quest objectives text

		// Read after CreateObjectives because a "Path" objective is replaced by one copy per path
		// location, so this can exceed the JSON objective count.
		maxObjectives = objectives.Count; //Set maximum objectives count
	}

	void UpdateQuestText(){
		objectiveNames = string.Empty;

		for(int i = 0; i < objectives.Count; i++){
			objectiveNames += "\n"+ objectives[i].name;
		}

		text = questText + objectivesText + objectiveNames;
	}

	void CreateObjectives(){
		//Go through all objectives
		for(int i = 0; i < quest["Objectives"].Count; i++){
			Objective o = new Objective();
			o.Init(this);	//Pass reference to itself to the new objective
			objectives.Add(o); //Add objective to quests objective list

			o.name = quest["Objectives"][i]["Name"].Value; //Get objective name
			objectiveNames += "\n" + quest["Objectives"][i]["Name"].Value;
			//Get objective moves - the number of edges Dijkstra's algorithm uses to set a path from location to location
			o.moves = quest["Objectives"][i]["LocationDistance"].AsInt;
			//Get explore tags
			o.tagExplore = quest["Objectives"][i]["Explore"].AsBool;
			//Get rest tags
			o.tagRest = quest["Objectives"][i]["Rest"].AsBool;

			o.countdown = quest["Objectives"][i]["Countdown"].AsInt; //Get objective countdown
			if(o.countdown == 0){
				// A countdown of 0 or a missing value becomes 1, so every objective takes at least
				// one turn.
				o.countdown = 1; //Ensure that at least one turn passes to solve an objective
			}

			//Get objective requirements
			for(int j = 0; j < quest["Objectives"][i]["Requirements"].Count; j++){
				JSONClass req = quest["Objectives"][i]["Requirements"][j].AsObject;
				// The stat is drawn once per requirement, so all Amount inputs of a "Random"
				// requirement share it; Amount 3 gives e.g. "Life" three times.
				Randomizer<string> selectStat = new Randomizer<string>();
				selectStat.Add("Production");
				selectStat.Add("Life");
				selectStat.Add("Learning");
				selectStat.Add("Combat");
				string randomStat = selectStat.Result();

				for(int k = 0; k < req["Amount"].AsInt; k++){
					if(req["Type"].Value == "Random"){
						o.inputs.Add(randomStat);
					}else{
						o.inputs.Add(req["Type"].Value);
					}

					// inputs and inputUse grow together, one "Spend" per input, so their indices
					// stay paired.
					o.inputUse.Add("Spend");
				}
			}

			string locName = quest["Objectives"][i]["Location"].Value;
			switch(locName)
			{
				case "All": /* Objective appears on every location of the map. */
				// The same Objective instance is shared by every location, which is why
				// FinishObjective removes it from all of them.
				foreach(Location l in MapGenerator.locations)
				{
					l.objectives.Add(o);
				}
				break;

				case "Region":
				foreach(Region r in MapGenerator.regions) {
					// Matches by substring; every region whose name contains RegionName gets the
					// same instance at one random location of its own.
					if (r.name.Contains(quest["Objectives"][i]["RegionName"].Value)) {
						Location randomObjectiveLocation = r.locations.SelectRandom();
						randomObjectiveLocation.objectives.Add(o);
					}
				}
				break;

				case "Random": /* Objective can appear anywhere on the map. */
				MapGenerator.locations.SelectRandom().objectives.Add(o);
				break;

				case "HQ": /* Objective appears at a random location the objective's number of moves away from HQ */

				Location randomLocation = MapGenerator.GetRandomLocation(HQ.location, o.moves);
				randomLocation.objectives.Add(o);
				break;

				case "Path":
				string startLocName = quest["Objectives"][i]["LocationStart"].Value;
				string endLocName = quest["Objectives"][i]["LocationEnd"].Value;

				UnityEngine.Debug.Log("startLocName:" + startLocName);
				UnityEngine.Debug.Log("endLocName:" + endLocName);

				Location startingLocation = MapGenerator.locations.FirstOrDefault(l => l.LocationText == startLocName);
				Location endingLocation = MapGenerator.locations.FirstOrDefault(l => l.LocationText == endLocName);

				if(startingLocation != null
				   && endingLocation != null)
				{
					// The template was already added above; it is dropped so only the per-location
					// copies count toward the quest.
					objectives.Remove(o);
					// This objective is for a series
					PathFinder pathFinder = new PathFinder(startingLocation, endingLocation);

					foreach(Location locationToAddObjectiveTo in pathFinder.path)
					{
						// Each path location gets its own Objective, finishable separately; the
						// template's inputs are not copied but rolled again below.
						Objective newObjective = new Objective();
						newObjective.Init(this);
						newObjective.name = o.name;
						newObjective.moves = o.moves;
						newObjective.countdown = o.countdown;
						newObjective.tagExplore = o.tagExplore;
						newObjective.tagRest = o.tagRest;
						locationToAddObjectiveTo.objectives.Add(newObjective);
						objectives.Add(newObjective);

						// Each copy draws its own random stat per requirement, so copies can
						// differ.
						for(int j = 0; j < quest["Objectives"][i]["Requirements"].Count; j++)
						{
							JSONClass req = quest["Objectives"][i]["Requirements"][j].AsObject;
							Randomizer<string> selectStat = new Randomizer<string>();
							selectStat.Add("Production");
							selectStat.Add("Life");
							selectStat.Add("Learning");
							selectStat.Add("Combat");
							string randomStat = selectStat.Result();

							for(int k = 0; k < req["Amount"].AsInt; k++){
								if(req["Type"].Value == "Random"){
									newObjective.inputs.Add(randomStat);
								}else{
									newObjective.inputs.Add(req["Type"].Value);
								}

								newObjective.inputUse.Add("Spend");
							}
						}
					}
				}
				else
				{
					Debug.LogError("Quest path locations null");
				}
				break;

				default:
					Location actualLocation = null;
					foreach(Location loc in MapGenerator.locations)
					{
						if(loc.LocationText == locName)
						{
							actualLocation = loc;
							break;
						}
					}

					if(actualLocation != null)
					{
						actualLocation.objectives.Add(o);
					}
					else
					{
						// Unmatched names fall back to one uniformly chosen location.
						int index = UnityEngine.Random.Range(0, MapGenerator.locations.Count);
						// Assumption: If we can't find the location by its name, it's probably because it's a "random event" (i.e. named "Bank", "Weather")
						MapGenerator.locations[index].objectives.Add(o);
					}
				break;
			}
		}
	}

	//Check to see if all objectives of the quest are finished
	public bool IsDone(){
		foreach(Objective o in objectives){
			if(o != null){
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Finishes the objective on all locations that contain this objective.
	/// </summary>
	/// <param name="objective"></param>
	public void FinishObjective(Objective objective)
	{
		// Removes the instance from every location too, since one instance may sit on many.
		objectives.Remove(objective);

		foreach(Location location in MapGenerator.locations)
		{
			location.objectives.Remove(objective);
		}

		UpdateQuestText();
	}
}
