/*
 * Rolls two starting dice, sorts each die's faces and writes their names and sprites onto the
 * child slots of two UI transforms, keeping the results in static arrays read through GetDie and
 * GetDie2. Start builds both and tints eight slots apiece; GenerateDie1 and GenerateDie2 reroll
 * one die without recolouring.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GenerateStartingDice : MonoBehaviour {

	[SerializeField]
	Transform startingDie;

	[SerializeField]
	Transform startingDie2;

	public static string[] die;
	public static string[] die2;

	void Start () {
		GenerateDice();
	}

	public void GenerateDice () {
		die = Generate(startingDie);
		die2 = Generate(startingDie2);
		for (int i = 0; i < 8; i++) {
			var child = startingDie.GetChild(i);
			var icon = child.GetComponent<Image>();
			icon.color = ColorManager.GetColor(child.transform.name);
		}

		for (int i = 0; i < 8; i++) {
			var child = startingDie2.GetChild(i);
			var icon = child.GetComponent<Image>();
			icon.color = ColorManager.GetColor(child.transform.name);
		}
	}

    public void GenerateDie1() {
        die = Generate(startingDie);
	}
	
	public void GenerateDie2() {
		die2 = Generate(startingDie2);
	}

	string[] Generate(Transform sd) {
		var die = DieGenerator.GenerateForStartingChar();
		List<string> dieList = new List<string>(die.ToList());
		
		// Since false sorts before true, faces not listed here come first, then Combat,
		// Production, Learning, Life, Empty, and Food last; faces with equal keys keep their
		// rolled order.
		dieList = dieList.OrderBy(d => d == "Food")
		.ThenBy(d => d == "Empty")
		.ThenBy(d => d == "Life")
		.ThenBy(d => d == "Learning")
		.ThenBy(d => d == "Production")
		.ThenBy(d => d == "Combat")
		.ToList();

		// The transform needs at least as many children as the die has faces, or GetChild throws.
		for (int i = 0; i < dieList.Count; i++) {
			var child = sd.GetChild(i);
			child.name = dieList[i];
			child.GetComponent<Image>().sprite = IconManager.GetSprite(dieList[i]);
		}

		// A die without a Production face is rerolled by recursing until one appears, and the
		// slots are rewritten on every attempt.
		for (int i = 0; i < dieList.Count; i++) {
			if (dieList[i] == "Production") {
				return dieList.ToArray();
			}
		}
		
		return Generate(sd);
	}

	void CheckEmpty (string cName, Transform c) {
		if (cName == "Empty") {
			c.GetComponent<Image>().enabled = false;
		}
		else {
			c.GetComponent<Image>().enabled = true;
		}
	}

	public static string[] GetDie () {
		return die;
	}

	public static string[] GetDie2 () {
		return die2;
	}
}
