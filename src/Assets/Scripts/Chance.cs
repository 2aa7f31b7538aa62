/*
 * Treats chance as a percent: true when a 0–100 roll is at or below it.
 */
using UnityEngine;

public static class Chance
{
	public static bool Check(float chance)
	{
		if(Random.Range(0f, 100f) <= chance)
			return true;

		return false;
	}
}
