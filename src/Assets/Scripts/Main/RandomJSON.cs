/*
 * Picks random JSON array entries: by each entry's Chance weight, or uniformly from one item list
 * type.
 */
using UnityEngine;
using SimpleJSON;

public static class RandomJSON {
	public static JSONNode RandomNode(this JSONNode node){
		Randomizer<int> r = new Randomizer<int>();
		for(int i = 0; i < node.Count; i++){
			r.Add(i, node[i]["Chance"].AsInt);
		}

		int chosenOption = r.Result();
		return node[chosenOption].AsObject;
	}

	public static string RandomItem(string type){
		TextAsset itemList = Resources.Load("Items/ItemList") as TextAsset;
		JSONNode json = JSON.Parse(itemList.text);

		// Range excludes the upper bound, so i runs from 0 to Count-1.
		int i = Random.Range(0, json[type].Count);

		return json[type][i].Value;
	}
}
