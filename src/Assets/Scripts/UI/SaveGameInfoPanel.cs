/*
 * Fills the continue panel from saved info, or hides the panel and disables continue when no save
 * exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaveGameInfoPanel : MonoBehaviour
{
    #region Serialized fields

    public Text mainCharacterName;
    public Text HQLevel;
    public Text currentTurn;
    public Button continueButton;

    #endregion

    #region Unity methods

    private void Start() {
        // A SaveManager is added to this object so it can read the save info.
        SaveManager saveManager = gameObject.AddComponent<SaveManager>();
        SaveData saveData = saveManager.LoadInfo();
        if (saveData != null) {
            // The name shown is that of the first character in the saved party.
            mainCharacterName.text = saveData.party.characters[0].name;
            HQLevel.text = saveData.sgp.HQLevel.ToString();
            currentTurn.text = saveData.sgp.currentTurn.ToString();
            continueButton.interactable = true;
        }
        else {
            continueButton.interactable = false;
            gameObject.SetActive(false);
        }
    }

    #endregion
}
