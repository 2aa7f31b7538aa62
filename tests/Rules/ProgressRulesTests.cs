/*
 * Tests GameProgress's turn, season, population, crisis and end-game rules on the World() fixture.
 * Results are read from GameProgress statics, the fixture's UI components, PlayerPrefs, the
 * achievement queue and the active scene name. Several tests set GameProgress fields directly to
 * stand at a boundary, then call one rule method and check everything it changes.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ProgressRulesTests : RulesTest
{
	/// <summary>
	/// The path is built from the per-test persistentDataPath the fixture sets, and Dispose deletes
	/// that folder.
	/// </summary>
	static string SavePath => Application.persistentDataPath + "/save.xml";

	[Fact]
	public void SeasonsChangeAtTheirLength()
	{
		// a game with Bountiful Fields before this one leaves the seasons' threat multipliers as they were
		ActiveFeatures.featureStates[ActiveFeature.BountifulFields_Drawback] = true;
		// Init runs while the feature is on, and the feature is cleared afterwards, so the turns
		// below play without it.
		GameProgress.Init();
		ActiveFeatures.featureStates.Clear();
		World();
		locs[1].baseThreatChance = 10f;
		// One turn from a new game gives turn 2, season progress 2, season 0, and writes the save
		// file.
		GameProgress.AdvanceTurn();
		Assert.Equal((2, 2, 0), (GameProgress.currentTurn, GameProgress.seasonProgress, GameProgress.season));
		Assert.True(File.Exists(SavePath));

		GameProgress.season = 1;
		// With season progress at the season's length, the next turn rolls over to the next
		// season.
		GameProgress.seasonProgress = GameProgress.currentSeasonLength = 60;
		GameProgress.AdvanceTurn();
		// Season 1 ends into season 2, named Autumn and lasting 30, with progress restarting at 1.
		Assert.Equal((1, 2, "Autumn", 30), (GameProgress.seasonProgress, GameProgress.season, GameProgress.seasonName, GameProgress.currentSeasonLength));
		Assert.Equal(3f, GameProgress.crisisIncrease);
		Assert.Equal(7f, locs[1].threatChance, 3);
		Assert.True(Notifications.instance.contentPanel.activeSelf);
		// The map's material switches to the texture at the new season's index, 2.
		Assert.Same(MapTexture.instance.textureList[2], MapTexture.instance.GetComponent<MeshRenderer>().material.mainTexture);
	}

	[Fact]
	public void PopulationLevelsTheHQUpAndKeepsTheRest()
	{
		World();
		// A population of 10 stays below level 0's cap, so there is no level-up.
		GameProgress.AddPopulationToHQ(10);
		Assert.Equal((0, 10), (GameProgress.HQLevel, GameProgress.currentPopulation));
		GameProgress.AddPopulationToHQ(10);
		// From these numbers, level 0 holds 15: adding 20 levels the HQ up with 5 left over, and
		// at level 1's maximum of 25 that is 20 percent.
		Assert.Equal((1, 5, 25, 20f), (GameProgress.HQLevel, GameProgress.currentPopulation, GameProgress.maxPopulation, GameProgress.populationPercentage));
		Assert.True(GameProgress.hqLeveledUp);
		Assert.Equal(1, GameProgress.xp.countHQLevels);
		// A level-up alone changes no scene.
		Assert.Null(Scene);
	}

	[Fact]
	public void FillingTheLastLevelWins()
	{
		World();
		// Level 4 is the last level, so filling it raises the HQ to 5 and wins.
		GameProgress.HQLevel = 4;
		GameProgress.AddPopulationToHQ(100);
		Assert.Equal(5, GameProgress.HQLevel);
		Assert.Equal("VictoryPopulation_scene", Scene);
	}

	[Fact]
	public void RemovedPopulationStaysWithinTheLevel()
	{
		World();
		GameProgress.AddPopulationToHQ(5);
		// Removing 8 from 5 stops at 0.
		GameProgress.RemovePopulationFromHQ(8);
		Assert.Equal((0, 0f), (GameProgress.currentPopulation, GameProgress.populationPercentage));
		// A negative removal adds population, and adding 40 stops at level 0's maximum of 15, or
		// 100 percent.
		GameProgress.RemovePopulationFromHQ(-40);
		Assert.Equal((15, 100f), (GameProgress.currentPopulation, GameProgress.populationPercentage));
	}

	[Fact]
	public void FiveFailedCrisesLose()
	{
		World();
		// Four failures light four of the five lights red, and only the fifth failure loses.
		for (int i = 0; i < 4; i++) GameProgress.CrisisFailure();
		Assert.Equal(new[] { true, true, true, true, false }, CrisisCounter.instance.crisisLights.Select(l => l.color == Color.red));
		Assert.Null(Scene);
		GameProgress.CrisisFailure();
		Assert.Equal(5, GameProgress.failedCrises);
		Assert.Equal("LossCrisis_scene", Scene);
	}

	[Fact]
	public void LosingTheMainCharacterLoses()
	{
		World();
		// Bo is not the main character, so the party keeps Ada; removing index 0 takes Ada away,
		// and the check then loses.
		PartyManager.allCharacterCards.Add(new CharacterData { name = "Bo" });
		PartyManager.CheckAliveCharacters();
		Assert.Null(Scene);
		PartyManager.allCharacterCards.RemoveAt(0);
		PartyManager.CheckAliveCharacters();
		Assert.Equal("LossPartydeath_scene", Scene);
		Assert.Equal(new[] { AchievementID.a_short_story }, Achiever.achievementQueue);
	}

	/// <summary>
	/// Sets the six XP counters in one tuple assignment.
	/// </summary>
	static void Count(int quests, int items, int characters, int threats, int crises, int levels)
	{
		var xp = GameProgress.xp;
		(xp.countQuestsCompleted, xp.countNewItem, xp.countNewCharacter, xp.countThreatDefeated, xp.countCrisesAverted, xp.countHQLevels) = (quests, items, characters, threats, crises, levels);
	}

	[Fact]
	public void AWinGivesItsXPAndUnlocksItsAchievementsOnce()
	{
		World();
		HQ.location = locs[2];
		// Earlier wins are recorded in PlayerPrefs, and the stored XP starts at 5.
		PlayerPrefs.SetInt("VictorySurvival", 1);
		PlayerPrefs.SetInt("VictoryPopulation", 1);
		PlayerPrefs.SetInt("XP", 5);
		Count(3, 1, 1, 2, 1, 1);
		EndGame.ChangeScene("VictoryQuest_scene");
		// The ending adds to the stored 5 rather than replacing it, and the three quests count 2,
		// 4 and 6, so each later quest is worth more.
		Assert.Equal(5 + (2 + 4 + 6) + 1 + 1 + 2 * 3 + 5 + 20 + 100, PlayerPrefs.GetInt("XP"));
		Assert.Equal("VictoryQuest_scene", Scene);
		var all = new[] { AchievementID.hoarder, AchievementID.completionist, AchievementID.back_to_nature, AchievementID.third_wheel, AchievementID.ive_got_hands, AchievementID.luddite };
		Assert.Equal(all, Achiever.achievementQueue);
		Assert.Equal(6, Achiever.GetUnlockedAchievementCount());
		// A second win queues nothing new, so each achievement unlocks only once.
		EndGame.ChangeScene("VictoryQuest_scene");
		Assert.Equal(6, Achiever.achievementQueue.Count);
	}

	[Fact]
	public void ALossGivesItsXPAndNoAchievement()
	{
		World();
		HQ.location = locs[2];
		Count(1, 0, 0, 0, 0, 0);
		EndGame.ChangeScene("LossCrisis_scene");
		// Each test has its own PlayerPrefs, so the total starts from 0: 2 for the one quest plus
		// 20.
		Assert.Equal(2 + 20, PlayerPrefs.GetInt("XP"));
		Assert.Empty(Achiever.achievementQueue);
	}
}
