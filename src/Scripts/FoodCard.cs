/*
 * Card whose food amount lives only in its text; reading FoodAmount parses that text back into an
 * int.
 */
using UnityEngine;
using UnityEngine.UI;

public class FoodCard : Card {

	public int FoodAmount
	{
		get { return int.Parse(foodAmountText.text); }
		set
		{
			foodAmountText.text = value.ToString();
		}
	}
	public Text foodAmountText;
	
}
