/*
 * On Awake, gives every object tagged Character a random name from a male or female list, read one
 * name per line from text assets with blank lines dropped. A drawn name is removed from its list,
 * so each entry is used at most once.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class NameGenerations : MonoBehaviour {

	public TextAsset maleNamesAsset;
	public TextAsset femaleNamesAsset;

	// Use this for initialization
	void Awake () {
		GenerateNames();
	}
	
	void GenerateNames () {
		char[] delimiters = new char[] { '\r', '\n' };

		List<string> maleNames = maleNamesAsset.text.Split(delimiters, System.StringSplitOptions.RemoveEmptyEntries).ToList();
		List<string> femaleNames = femaleNamesAsset.text.Split(delimiters, System.StringSplitOptions.RemoveEmptyEntries).ToList();

		GameObject[] characterObjects = GameObject.FindGameObjectsWithTag("Character");
		foreach (GameObject characterObject in characterObjects) {
			Character character = characterObject.GetComponent<Character>();
			// Any gender other than Male draws from the female list.
			if (character.gender == "Male") {
				character.Name = Generate(maleNames);
			}
			else {
				character.Name = Generate(femaleNames);
			}
		}
	}

	/// <summary>
	/// Random.Range with ints excludes the upper bound, so the index always falls inside the list;
	/// an empty list makes the lookup throw.
	/// </summary>
	string Generate (List<string> allNames) {
		int i = Random.Range(0, allNames.Count);
		string name = allNames[i];
		allNames.Remove(name);
		return name;
	}
}
