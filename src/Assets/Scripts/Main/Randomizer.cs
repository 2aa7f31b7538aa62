/*
 * Picks a random item, where each item's weight is the number of copies Add stored in the list.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class Randomizer<T> {
	public List<T> contents = new List<T>();

	public void Add(T item, int amount = 1){
		if(amount <= 0){
			return;
		}

		for(int i = 0; i < amount; i++){
			contents.Add(item);
		}
	}

	public void Clear(){
		contents.Clear();
	}

	public T Result(){
		if(contents.Count > 0){
			// Integer Random.Range excludes the upper bound, so the index stays valid.
			int i = Random.Range(0, contents.Count);
			return contents[i];
		}else{
			Debug.LogWarning("RANDOMIZER: List is empty!");
			return default(T);
		}
	}
}
