/*
 * Plays the last turn of the final season and checks what a survival victory leaves behind: the
 * scenes loaded in order, the analytics event, the deleted save, the victory flag and XP in
 * PlayerPrefs, the earned achievements and the XP view. RestOneTurn ends a turn wherever the party
 * stands.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Xunit;

public class EndJobsTests : JobTest
{
	// Rest where the party stands and close the die roll view: the turn ends.
	static void RestOneTurn()
	{
		var l = LocationMouseEvents.currentLocation;
		Do("click " + l.locationText + " #" + l.saveID);
		Do("click Rest");
		Do("click Continue");
	}

	[Fact]
	public void SurvivingTheWinterWinsGivesXPAndAchievementsAndReturnsToTheMenu()
	{
		StartNewGame();
		var scenes = new List<string>();
		// Records each scene loaded while the turn plays out; it is unhooked again before the
		// asserts, so later loads are not counted.
		UnityAction<Scene, LoadSceneMode> seen = (s, m) => scenes.Add(s.name);
		SceneManager.sceneLoaded += seen;
		// Season 3 with its progress filled to the current season length makes the rested turn the
		// one that ends the season, which the test expects to win.
		GameProgress.season = 3;
		GameProgress.seasonProgress = GameProgress.currentSeasonLength;
		RestOneTurn();
		// Twelve seconds of play let the victory scene run and hand back to the menu before the
		// scene list is compared.
		Player.Run(12f);
		SceneManager.sceneLoaded -= seen;
		Assert.Equal(new[] { "VictorySurvival_scene", "Menu_scene" }, scenes);
		Assert.Contains(UnityEngine.Analytics.Analytics.sentEvents, e => e.Key == "winGameSurvival");
		Assert.False(System.IO.File.Exists(System.IO.Path.Combine(Application.persistentDataPath, "save.xml")));
		Assert.Equal(1, PlayerPrefs.GetInt("VictorySurvival"));
		Assert.Equal(100, PlayerPrefs.GetInt("XP"));
		foreach (var a in new[] { AchievementID.hoarder, AchievementID.third_wheel, AchievementID.ive_got_hands, AchievementID.luddite })
			Assert.Equal(1, PlayerPrefs.GetInt(a.ToString()));
		Assert.Equal(0, PlayerPrefs.GetInt(AchievementID.completionist.ToString()));
		Assert.Empty(Achiever.achievementQueue);
		Assert.True(Achiever.instance.xpView.gameObject.activeSelf);
	}
}
