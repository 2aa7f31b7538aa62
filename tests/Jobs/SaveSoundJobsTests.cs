/*
 * Checks manual save and load with F5 and F9, and music and sound effects during play. The save
 * test fingerprints the map as a string, then changes food, the turn and the main character's name
 * after saving, and expects F9 to replace every location object and restore the saved values. The
 * sound test shortens every track to two seconds so that twelve seconds of play span several track
 * changes.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveSoundJobsTests : JobTest
{
	[Fact]
	public void F5SavesAndF9LoadsTheGameBack()
	{
		StartNewGame();
		Player.Run(3f);
		string Map() => string.Join("\n", MapGenerator.locations.OrderBy(l => l.saveID).Select(l => l.saveID + l.locationText + l.transform.position + string.Join(",", l.neighbors.Select(n => n.saveID).OrderBy(i => i)) + l.threats.Count + l.objectives.Count));
		var map = Map();
		var old = MapGenerator.locations.ToList();
		Do("key F5");
		GameProgress.food = 1;
		GameProgress.currentTurn = 9;
		PartyManager.allCharacterCards[0].name = "Changed";
		Do("key F9");
		Player.Run(1f);
		File.Delete("manualSave.xml");
		// Unity's bool conversion is false for destroyed objects: every old location must be gone
		// and every current one alive.
		Assert.All(old, l => Assert.False(l));
		Assert.All(MapGenerator.locations, l => Assert.True(l));
		Assert.Equal(map, Map());
		// Each road joins two locations and is listed on both, so half the total neighbour count
		// is the number of connection lines expected.
		Assert.Equal(MapGenerator.locations.Sum(l => l.neighbors.Count) / 2, Object.FindObjectsOfType<ConnectionLine>().Length);
		Assert.Equal((8, 1, "Alice"), (GameProgress.food, GameProgress.currentTurn, PartyManager.allCharacterCards.Single().name));

		// with no manual save to load, F9 leaves the map as it is
		Do("key F9");
		Player.Run(1f);
		Assert.Equal(map, Map());
	}

	[Fact]
	public void MusicRotatesEffectsPlayAndVolumesReachTheMixer()
	{
		Do("click SkipIntro");
		Do("click Settings");
		Do("set MusicVolume -30");
		Do("set SFXVolume -5");
		Do("click Save");
		Do("click Play");
		Do("click No");
		Do("click NewGame");
		Do("click SkipTweens");
		SceneKit.Mixer.GetFloat("MusicVolume", out float music);
		SceneKit.Mixer.GetFloat("SFXVolume", out float sfx);
		Assert.Equal((-30f, -5f), (music, sfx));
		Assert.Null(Find<MenuMusic>());
		var player = Find<MusicPlayer>();
		player.tracks.ForEach(t => t.length = 2f);
		AudioSource.playedClips.Clear();
		Player.Run(12f);
		var tracks = AudioSource.playedClips.Where(player.tracks.Contains).ToList();
		Assert.True(tracks.Count >= 5);
		// The index-aware Assert.All compares each track with the one before it, so no track may
		// play twice in a row.
		Assert.All(tracks.Skip(1), (t, i) => Assert.NotSame(tracks[i], t));
		Assert.True(tracks.Distinct().Count() > 2);
		var l = LocationMouseEvents.currentLocation.neighbors[0];
		Do("click " + l.locationText + " #" + l.saveID);
		AudioSource.playedClips.Clear();
		Do("click Explore");
		Assert.Contains(AudioSource.playedClips, c => c.name == "click");
		Assert.Equal(2, AudioSource.playedClips.Count(c => c.name == "move_pin"));
		Assert.Same(l, LocationMouseEvents.currentLocation);
	}
}
