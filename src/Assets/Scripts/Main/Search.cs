/*
 * Builds a search with a count of 1 and one input drawn at random from four stat names, each
 * equally likely.
 */
using System.Collections.Generic;
using UnityEngine;

public class Search {
	public List<string> inputs{ get; set; }
	public int searchCount{ get; set; }

	public Search(){
		inputs = new List<string>();
		searchCount = 1;

		Randomizer<string> selectStat = new Randomizer<string>();
		selectStat.Add("Production");
		selectStat.Add("Combat");
		selectStat.Add("Life");
		selectStat.Add("Learning");

		inputs.Add(selectStat.Result());
	}
}
