/*
 * Asks whether to enable tutorials and stores a declined answer in PlayerPrefs, so on later
 * launches the question is hidden at once.
 */
using UnityEngine;



public class TutorialStartQuestion : MonoBehaviour
{

	private void Start()
	{
        // The key defaults to 1, so tutorials stay on until the player picks No.
        GameProgress.tutorialEnabled = PlayerPrefs.GetInt("tutorial", 1) == 1;
        if(!GameProgress.tutorialEnabled)
        {
            gameObject.SetActive(false);
        }
	}

	public void YesClick()
	{
        GameProgress.tutorialEnabled = true;
        TutorialManager.ShowTutorial("character_creation");
        gameObject.SetActive(false);
	}

	public void NoClick()
	{
        GameProgress.tutorialEnabled = false;
		gameObject.SetActive(false);
		PlayerPrefs.SetInt("tutorial", 0);
		PlayerPrefs.Save();
	}
}
