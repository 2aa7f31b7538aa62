/*
 * Gathers the chosen card's name, gender and portrait, plus the generated starting dice, into a
 * new CharacterData for the main character.
 */
using UnityEngine;

public class SaveStartingCharacter : MonoBehaviour
{
    #region Serialized fields

    public CharacterData charData;
    public CharCreationCollider selectedCard;
    public GenerateStartingDice genStartingDice;

    #endregion

    #region Private fields

    private string name;
    private string gender;
    private string[] die;
    private string[] die2;
    private Sprite portrait;

    public GameObject nameInput;
    private string input;
    #endregion

    #region Public methods

    public void UpdateCharacterData() {
        input = selectedCard.cardEnter.GetComponent<Character>().NameInput;
        // An empty typed name falls back to the Character's default Name.
        if (input.Length == 0) {
            name = selectedCard.cardEnter.GetComponent<Character>().Name;
        }
        else {
            name = input;
        }
        gender = selectedCard.cardEnter.GetComponent<Character>().gender;
        // Both dice come from static GenerateStartingDice calls, not from the genStartingDice
        // field.
        die = GenerateStartingDice.GetDie();
        die2 = GenerateStartingDice.GetDie2();
        portrait = selectedCard.cardEnter.GetComponent<Character>().illu.sprite;

        // Each call replaces charData with a fresh object.
        charData = new CharacterData();
        charData.InitMainCharacter(name, gender, portrait, die, die2);

    }

    #endregion
}
