using UnityEngine;
using UnityEngine.SceneManagement;

public class EndGame : MonoBehaviour
{
	public static void ChangeScene(string name)
	{
		int num = PlayerPrefs.GetInt("VictorySurvival", 0);
		int num2 = PlayerPrefs.GetInt("VictoryQuest", 0);
		int num3 = PlayerPrefs.GetInt("VictoryPopulation", 0);
		bool won = false;
		switch (name)
		{
		case "VictorySurvival_scene":
			num = 1;
			PlayerPrefs.SetInt("VictorySurvival", 1);
			won = true;
			break;
		case "VictoryQuest_scene":
			num2 = 1;
			PlayerPrefs.SetInt("VictoryQuest", 1);
			won = true;
			break;
		case "VictoryPopulation_scene":
			num3 = 1;
			PlayerPrefs.SetInt("VictoryPopulation", 1);
			won = true;
			break;
		case "Victory":
			won = true;
			break;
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
			int num4 = num + num2 + num3;
			if (num4 == 3)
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
		int num5 = 0;
		for (int i = 0; i < XP.instance.countQuestsCompleted; i++)
		{
			int num6 = 2 * (i + 1);
			num5 += num6;
		}
		int num7 = XP.instance.countNewItem * 1;
		int num8 = XP.instance.countNewCharacter * 1;
		int num9 = XP.instance.countThreatDefeated * 3;
		int num10 = XP.instance.countCrisesAverted * 5;
		int num11 = XP.instance.countHQLevels * 20;
		int num12 = XP.instance.countFailGame * 20;
		int num13 = XP.instance.countWinGame * 100;
		int num14 = num5 + num7 + num8 + num9 + num10 + num11 + num12 + num13;
		XP.GiveXP(num14);
		SceneManager.LoadScene(name);
	}
}
