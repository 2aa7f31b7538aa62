/*
 * Keeps per-gender pools of unused names read from text assets. Init fills the pools, and
 * reserving a name removes it so it is not handed out again. Any gender other than "Male" uses the
 * female pool.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public static class NameManager
{
	public static List<string> availableMaleNames;
	public static List<string> availableFemaleNames;
	
	public static void Init()
	{
		availableMaleNames = new List<string>();
		availableFemaleNames = new List<string>();
		TextAsset male = Resources.Load<TextAsset>("Characters/MaleNames");
		TextAsset female = Resources.Load<TextAsset>("Characters/Femalenames");

		// Splitting on both characters with RemoveEmptyEntries handles \n and \r\n line endings
		// and drops blank lines.
		char[] stringSeparators = new char[] { '\r', '\n' };

		availableMaleNames = male.text.Split(stringSeparators, System.StringSplitOptions.RemoveEmptyEntries).ToList();
		availableFemaleNames = female.text.Split(stringSeparators, System.StringSplitOptions.RemoveEmptyEntries).ToList();
	}

	public static void RemoveAvailableName(string gender, string name)
	{
		if(gender == "Male")
		{
			availableMaleNames.Remove(name);
		}
		else
		{
			availableFemaleNames.Remove(name);
		}
	}
	
    public static string ReserveRandomName(string gender)
    {
		if(gender == "Male")
		{
			// The integer overload of Random.Range excludes its upper bound, so the index stays in
			// range while the pool is non-empty. An empty pool throws here.
			string name = availableMaleNames[Random.Range(0, availableMaleNames.Count)];
			availableMaleNames.Remove(name);
			return name;
		}
		else
		{
			string name = availableFemaleNames[Random.Range(0, availableFemaleNames.Count)];
			availableFemaleNames.Remove(name);
			return name;
		}
    }
}
