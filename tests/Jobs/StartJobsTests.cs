/*
 * Checks starting a new game, continuing a saved one from the menu, and the menu with no save at
 * all. The new-game test compares each region with its RegionContents text, read as name:value
 * lines. The continue test saves, wipes the in-memory locations, party and food, reloads the menu,
 * and expects the Continue panel and the loaded game to match the Map fingerprint taken before the
 * wipe.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartJobsTests : JobTest
{
	[Fact]
	public void NewGameGeneratesTheMapSetsUpTheGameAndSavesIt()
	{
		StartNewGame();
		Player.Run(3f);
		Assert.Equal(new[] { "Alice" }, PartyManager.allCharacterCards.Select(c => c.name));
		Assert.Contains(UnityEngine.Analytics.Analytics.sentEvents, e => e.Key == "newGame");
		Assert.False(SaveManager.loadGame);
		foreach (var r in MapGenerator.regions)
		{
			// Each region's location count must equal its Total line, and no location type may
			// appear more often than its lines allow. A Static line counts as one and any other
			// value as its number, summed over repeated lines; for example, Shop:2 and Shop:Static
			// allow three Shops.
			var lines = Resources.Load<TextAsset>("RegionContents/" + r.name).text.Split('\n').Select(l => l.Trim().Split(':')).ToList();
			Assert.Equal(int.Parse(lines.First(l => l[0] == "Total")[1]), r.locations.Count);
			Assert.All(r.locations, l => Assert.Equal(r.name, l.region));
			Assert.All(r.locations, l => Assert.True(r.locations.Count(x => x.locationText == l.locationText) <= lines.Where(x => x[0] == l.locationText).Sum(x => x[1] == "Static" ? 1 : int.Parse(x[1]))));
		}
		Assert.Equal(MapGenerator.regions.Sum(r => r.locations.Count), MapGenerator.locations.Count);
		// Roads run both ways: every location is among each of its neighbours' neighbours, and
		// none is left without a road.
		Assert.All(MapGenerator.locations, l => Assert.All(l.neighbors, n => Assert.Contains(l, n.neighbors)));
		Assert.All(MapGenerator.locations, l => Assert.NotEmpty(l.neighbors));
		Assert.Equal("Apartment", LocationMouseEvents.currentLocation.locationText);
		Assert.Same(Region.startingLocation, LocationMouseEvents.currentLocation);
		Assert.NotNull(HQ.instance);
		Assert.Equal((1, 0, 0, 0), (GameProgress.currentTurn, GameProgress.season, GameProgress.HQLevel, GameProgress.failedCrises));
		Assert.Equal("Set Up HQ", GameProgress.currentQuestLine1.name);
		Assert.Single(ObjectiveInspector.instance.objectiveParent.GetComponentsInChildren<QuestCard>(true));
		Assert.All(GameProgress.currentQuestLine1.objectives, o => Assert.Contains(MapGenerator.locations, l => l.objectives.Contains(o)));
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "save.xml")));
	}

	[Fact]
	public void ContinueShowsTheSavedGameAndRestoresIt()
	{
		StartNewGame();
		Player.Run(3f);
		GameProgress.food = 3;
		GameProgress.currentTurn = 4;
		SaveManager.Save();
		var map = Map();
		var dice = PartyManager.allCharacterCards[0].dieIcons;
		// With no HQ set, the id is null, and the restored game must then have none either.
		var hq = HQ.location?.saveID;
		MapGenerator.locations.Clear();
		PartyManager.allCharacterCards.Clear();
		GameProgress.food = 0;
		UnityEngine.SceneManagement.SceneManager.LoadScene("Menu_scene");
		Player.Run(1f);
		Do("click SkipIntro");
		Assert.Equal("Alice", Text("MainCharacterName"));
		Assert.Equal("0", Text("HQLevel"));
		Assert.Equal("4", Text("CurrentTurn"));
		Do("click Continue");
		Assert.Equal("Game_scene", Scene);
		Assert.True(SaveManager.loadGame);
		Assert.Contains(UnityEngine.Analytics.Analytics.sentEvents, e => e.Key == "loadGame");
		Assert.Equal(map, Map());
		Assert.Equal(new[] { "Alice" }, PartyManager.allCharacterCards.Select(c => c.name));
		Assert.True(PartyManager.allCharacterCards[0].IsMainCharacter());
		Assert.Equal(dice, PartyManager.allCharacterCards[0].dieIcons);
		Assert.Equal(hq, HQ.location?.saveID);
		Assert.Equal((3, 4, "Set Up HQ"), (GameProgress.food, GameProgress.currentTurn, GameProgress.currentQuestLine1.name));
	}

	[Fact]
	public void WithoutASaveTheContinuePanelStaysHidden()
	{
		Do("click SkipIntro");
		// With no Continue button in the scene, Do reports that nothing by that name was found,
		// and the menu stays loaded.
		Assert.Contains("Nothing named", Do("click Continue"));
		Assert.Equal("Menu_scene", Scene);
	}

	static string Text(string name) => GameObject.Find(name).GetComponent<UnityEngine.UI.Text>().text;

	// Every location with its place, type, region, position and roads.
	static string Map() => string.Join("\n", MapGenerator.locations.OrderBy(l => l.saveID).Select(l => l.saveID + " " + l.locationText + " " + l.region + " " + l.transform.position
		+ " " + string.Join(",", l.neighbors.Select(n => n.saveID).OrderBy(i => i)) + " " + l.threats.Count + " " + l.objectives.Count));
}
