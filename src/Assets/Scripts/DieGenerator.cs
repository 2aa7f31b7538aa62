/*
 * Rolls an eight-face die as an array of face labels, each face drawn from its own weighted
 * Randomizer pool. Both methods share one layout: face 0 can only get Empty, face 1 only Food, and
 * faces 4 to 7 pick evenly among Production, Learning, Life and Combat. They differ only on faces
 * 2 and 3.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public static class DieGenerator
{
	public static string[] Generate()
	{
		// Must match the number of pools filled below, or the indexing into generators breaks.
		int faces = 8;
		string[] die = new string[faces];
		
		List<Randomizer<string>> generators = new List<Randomizer<string>>();
		
		for(int i = 0; i < faces; i++)
		{
			generators.Add(new Randomizer<string>());
		}

		generators[0].Add("Empty",1);

		generators[1].Add("Food", 1);

		// Empty and Food carry weight 2 against 1 for each of the four other labels, eight in
		// total.
		generators[2].Add("Empty",2);
		generators[2].Add("Food", 2);
		generators[2].Add("Life", 1);
		generators[2].Add("Learning", 1);
		generators[2].Add("Combat", 1);
		generators[2].Add("Production", 1);

		// Face 3 weighs all six labels equally.
		generators[3].Add("Empty", 1);
		generators[3].Add("Food", 1);
		generators[3].Add("Life", 1);
		generators[3].Add("Learning", 1);
		generators[3].Add("Combat", 1);
		generators[3].Add("Production", 1);

		generators[4].Add("Production",1);
		generators[4].Add("Learning",1);
		generators[4].Add("Life",1);
		generators[4].Add("Combat",1);

		generators[5].Add("Production",	1);
		generators[5].Add("Learning",1);
		generators[5].Add("Life",	1);
		generators[5].Add("Combat",1);

		generators[6].Add("Production",	1);
		generators[6].Add("Learning",1);
		generators[6].Add("Life",	1);
		generators[6].Add("Combat",1);

		generators[7].Add("Production",	1);
		generators[7].Add("Learning",1);
		generators[7].Add("Life",	1);
		generators[7].Add("Combat",1);

		// Each pool yields one label, so die is filled in face order.
		for(int i = 0; i < generators.Count; i++)
		{
		    die[i] = generators[i].Result();
		}
        
		return die;
	}

	public static string[] GenerateForStartingChar()
	{
		int faces = 8;
		string[] die = new string[faces];
		
		List<Randomizer<string>> generators = new List<Randomizer<string>>();
		
		for(int i = 0; i < faces; i++)
		{
			generators.Add(new Randomizer<string>());
		}

		generators[0].Add("Empty",1);

		generators[1].Add("Food", 1);

		// Starting characters never roll Empty or Food on faces 2 and 3, only Life, Learning,
		// Combat or Production.
		generators[2].Add("Life", 1);
		generators[2].Add("Learning", 1);
		generators[2].Add("Combat", 1);
		generators[2].Add("Production", 1);

		generators[3].Add("Life", 1);
		generators[3].Add("Learning", 1);
		generators[3].Add("Combat", 1);
		generators[3].Add("Production", 1);

		generators[4].Add("Production",1);
		generators[4].Add("Learning",1);
		generators[4].Add("Life",1);
		generators[4].Add("Combat",1);

		generators[5].Add("Production",	1);
		generators[5].Add("Learning",1);
		generators[5].Add("Life",	1);
		generators[5].Add("Combat",1);

		generators[6].Add("Production",	1);
		generators[6].Add("Learning",1);
		generators[6].Add("Life",	1);
		generators[6].Add("Combat",1);

		generators[7].Add("Production",	1);
		generators[7].Add("Learning",1);
		generators[7].Add("Life",	1);
		generators[7].Add("Combat",1);

		for(int i = 0; i < generators.Count; i++)
		{
		    die[i] = generators[i].Result();
		}
        
		return die;
	}
}
