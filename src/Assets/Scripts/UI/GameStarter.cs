/*
 * Menu entry points. `Awake` prepares the name, illustration and icon managers. `NewGame` clears
 * party and crisis state, and `Continue` keeps them. Both set `SaveManager.loadGame` before
 * loading Game_scene, because that flag tells the game scene whether to load a save.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameStarter : MonoBehaviour
{
    public SaveStartingCharacter saveStartingCharacter;

    private void Awake() {
        NameManager.Init();
        IllustrationManager.Init();
        IconManager.Init();
    }

    public void NewGame() {
        PartyManager.allCharacterCards.Clear();
        saveStartingCharacter.UpdateCharacterData();
        Achiever.Init();
        UniqueCrisisGeneration.usedCrises.Clear();
        AnalyticsEvents.NewGame();
        SaveManager.loadGame = false;
        SceneManager.LoadScene("Game_scene");
    }

    public void Continue() {
        SaveManager.loadGame = true;
        AnalyticsEvents.LoadGame();
        SceneManager.LoadScene("Game_scene");
    }
}
