/*
 * Ends a game by saving which victory kinds were reached in PlayerPrefs, counting the win or loss
 * in the XP tally, unlocking achievements on a win, granting the XP total and then loading the
 * named scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndGame : MonoBehaviour
{
	public static void ChangeScene(string sceneName)
	{
		int victorySurvival = PlayerPrefs.GetInt("VictorySurvival", 0);
		int victoryQuest = PlayerPrefs.GetInt("VictoryQuest", 0);
		int victoryPopulation = PlayerPrefs.GetInt("VictoryPopulation", 0);
		bool won = false;
		switch (sceneName)
		{
		case "VictorySurvival_scene":
			victorySurvival = 1;
			PlayerPrefs.SetInt("VictorySurvival", 1);
			won = true;
			break;
		case "VictoryQuest_scene":
			victoryQuest = 1;
			PlayerPrefs.SetInt("VictoryQuest", 1);
			won = true;
			break;
		case "VictoryPopulation_scene":
			victoryPopulation = 1;
			PlayerPrefs.SetInt("VictoryPopulation", 1);
			won = true;
			break;
		// A plain "Victory" scene counts as a win but saves no victory kind.
		case "Victory":
			won = true;
			break;
		// Both loss scenes raise the fail count, and each counted fail adds 20 XP below.
		case "LossCrisis_scene":
		case "LossPartydeath_scene":
			GameProgress.xp.countFailGame++;
			break;
		}
		if (won)
		{
			GameProgress.xp.countWinGame++;
			if (Achiever.notRerolled)
			{
				Achiever.UnlockHoarder();
			}
			// The saved flags are each 0 or 1 and include the one just set, so this sum reaches 3
			// only when all three victory kinds have been won.
			if (victorySurvival + victoryQuest + victoryPopulation == 3)
			{
				Achiever.UnlockCompletionist();
			}
			if (HQ.location != null && HQ.location.locationText == "Camping Grounds")
			{
				Achiever.UnlockBackToNature();
			}
			if (GameProgress.partySize == 3)
			{
				Achiever.UnlockThirdWheel();
			}
			if (Achiever.noItemsTaken)
			{
				Achiever.UnlockIveGotHands();
			}
			if (Achiever.notUsedSkill)
			{
				Achiever.UnlockLuddite();
			}
		}
		int questsXP = 0;
		for (int i = 0; i < XP.instance.countQuestsCompleted; i++)
		{
			// Each quest is worth 2 more than the one before, so three quests give 2 + 4 + 6 = 12
			// XP.
			questsXP += 2 * (i + 1);
		}
		int newItemXP = XP.instance.countNewItem * 1;
		int newCharacterXP = XP.instance.countNewCharacter * 1;
		int threatsXP = XP.instance.countThreatDefeated * 3;
		int crisesXP = XP.instance.countCrisesAverted * 5;
		int hqLevelsXP = XP.instance.countHQLevels * 20;
		int failGameXP = XP.instance.countFailGame * 20;
		int winGameXP = XP.instance.countWinGame * 100;
		int totalXP = questsXP + newItemXP + newCharacterXP + threatsXP + crisesXP + hqLevelsXP + failGameXP + winGameXP;
		XP.GiveXP(totalXP);
		SceneManager.LoadScene(sceneName);
	}
}
