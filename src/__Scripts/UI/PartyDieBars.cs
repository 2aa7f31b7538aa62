/*
 * Each frame counts Life, Learning, Production and Combat faces across all party dice and fills
 * four colored bars with those counts, scaled against the largest.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
public class PartyDieBars : MonoBehaviour {

	public List<PartyDieBar> bars;
	public List<Image> icons;
	
	void Update () {
		// This local list shadows the icons field; this.icons below means the field.
		List<string> icons = new List<string>();
		List<string[]> dieIcons = PartyManager.GetAllDieIcons();
		foreach (string[] die in dieIcons) {
            foreach (string icon in die)
            {
                icons.Add(icon);
            }
		}

		bars[0].bar.color = ColorManager.GetColor("Life");
		bars[1].bar.color = ColorManager.GetColor("Learning");
		bars[2].bar.color = ColorManager.GetColor("Production");
		bars[3].bar.color = ColorManager.GetColor("Combat");
		this.icons[0].color = ColorManager.GetColor("Life");
		this.icons[1].color = ColorManager.GetColor("Learning");
		this.icons[2].color = ColorManager.GetColor("Production");
		this.icons[3].color = ColorManager.GetColor("Combat");

		int maxAmount;
		int[] amounts = new int[4];
		amounts[0] = icons.FindAll(r => r == "Life").Count();
		amounts[1] = icons.FindAll(r => r == "Learning").Count();
		amounts[2] = icons.FindAll(r => r == "Production").Count();
		amounts[3] = icons.FindAll(r => r == "Combat").Count();
		// Every bar uses the largest count as its maximum: 3 Life and 5 Combat give Life 3 of 5
		// and Combat a full bar. bars must hold exactly four entries to match amounts.
		maxAmount = Mathf.Max(amounts);

	        int count = 0;
	        foreach (PartyDieBar bar in bars) {
				bar.maxValue = maxAmount;
				bar.value = amounts[count];
				count++;
			}
	}
}
