/*
 * Supply card that shows a type and an amount; the type also picks one of three illustration
 * sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class SupplyCard : Card
{

	public Sprite foodSprite;
	public Sprite itemSprite;
	public Sprite characterSprite;
	public Text amountText;

    public void Init(string type, int amount)
    {
        TitleText = type;
        amountText.text = amount.ToString();
        // Any type other than Food, Item or Character keeps the current illustration.
        switch (type)
        {
            case "Food":
                SetIllustration(foodSprite);
                break;
            case "Item":
                SetIllustration(itemSprite);
                break;
            case "Character":
                SetIllustration(characterSprite);
                break;
        }
    }
}
