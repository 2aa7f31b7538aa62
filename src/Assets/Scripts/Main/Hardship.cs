/*
 * A hardship has a countdown at a location. `ReduceCountdowns` lowers every hardship on the map by
 * one and removes those at zero or below, so a hardship with countdown 1 is gone after one call.
 */
using System.Collections.Generic;

public class Hardship {
	public string name{ get; set; }
	public int countdown{ get; set; }

	public List<string> inputs{ get; set; }
	public List<string> inputUse{ get; set; }

	public bool tagExplore{ get; set; }
	public bool tagRest{ get; set; }

	public string effect{ get; set; }
	public string spendType{ get; set; }
	public string trigger{ get; set; }

	public Hardship(){
		inputs = new List<string>();
		inputUse = new List<string>();
		effect = string.Empty;
		spendType = string.Empty;
		trigger = string.Empty;
	}

	public static void ReduceCountdowns(){
		foreach(Location l in MapGenerator.locations){
			foreach(Hardship h in l.hardships){
				h.countdown -= 1;
			}

			l.hardships.RemoveAll(h => h.countdown <= 0);
		}
	}
}
