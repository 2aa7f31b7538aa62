/*
 * Tests that SaveManager.Save and Load bring back map, quest, HQ, turn and party state. It also
 * tests that TutorialManager queues each tutorial once and only while tutorials are enabled. The
 * save test changes state, saves, destroys the locations and lines, and resets state. It then
 * loads into that empty world and checks each value.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveRulesTests : RulesTest
{
	[Fact]
	public void ASaveSurvivesALoadWithItsSharedObjectives()
	{
		World();
		var saveManager = Make<SaveManager>("SaveManager", s => s.locationPrefab = locationPrefab);
		HQ.location = locs[2];
		LocationMouseEvents.currentLocation = locs[1];
		GameProgress.currentTurn = 9;
		HQ.instance.SupplyBooks = 2;
		locs[3].threats.Add(new Threat());
		SaveManager.Save();
		// Object.Destroy removes objects only at the end of a frame, so the host is stepped before
		// loading.
		locs.ForEach(l => Object.Destroy(l.gameObject));
		foreach (var line in MapGenerator.FindLines()) Object.Destroy(line.gameObject);
		MapGenerator.locations.Clear();
		EngineHost.Step();
		// Values are reset so that anything asserted after Load can only come from the save.
		GameProgress.Init();
		HQ.location = null;
		HQ.instance.SupplyBooks = 0;
		PartyManager.allCharacterCards.Clear();

		saveManager.Load();
		var loaded = MapGenerator.locations;
		Assert.Equal(Types, loaded.Select(l => l.locationText));
		var shared = GameProgress.currentQuestLine1.objectives.Single();
		// Every loaded location holds the same objective instance, not copies.
		Assert.All(loaded, l => Assert.Same(shared, l.objectives.Single()));
		Assert.Same(GameProgress.currentQuestLine1, shared.quest);
		// 1, 2, 2, 2, 1 are the row's neighbour counts, giving four roads and four lines.
		Assert.Equal(new[] { 1, 2, 2, 2, 1 }, loaded.Select(l => l.neighbors.Count));
		Assert.Equal(4, MapGenerator.FindLines().Length);
		Assert.Single(loaded[3].threats);
		Assert.Equal((2, 1, 9, 2), (HQ.location.saveID, LocationMouseEvents.currentLocation.saveID, GameProgress.currentTurn, HQ.instance.SupplyBooks));
		Assert.Equal("Ada", PartyManager.allCharacterCards.Single(c => c.mainCharacter).name);
	}

	[Fact]
	public void TutorialsAreQueuedOnceEach()
	{
		TutorialManager.tutorialQueue = new Queue<string>();
		TutorialManager.shownTutorials = new List<string>();
		GameProgress.tutorialEnabled = true;
		TutorialManager.ShowTutorial("Map");
		// The repeated Map is ignored, and HQ, asked for while tutorials are off, is never queued.
		TutorialManager.ShowTutorial("Map");
		TutorialManager.ShowTutorial("DieRoll");
		GameProgress.tutorialEnabled = false;
		TutorialManager.ShowTutorial("HQ");
		GameProgress.tutorialEnabled = true;
		Assert.Equal(new[] { "Map", "DieRoll" }, TutorialManager.tutorialQueue);
	}
}
