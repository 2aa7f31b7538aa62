/*
 * Menu job tests drive the intro, settings, XP reset, feedback and character creation with text
 * commands, then check PlayerPrefs, the audio mixer, localization and the survivors on offer.
 * Reloading Menu_scene and running a second of play brings a test back to the menu as a returning
 * player would see it; StartOver does this and then goes on into character creation.
 */
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuJobsTests : JobTest
{
	/// <summary>
	/// GameObject.Find returns only active objects, so this tells whether the object is shown, not
	/// whether it exists.
	/// </summary>
	static bool Shown(string name) => GameObject.Find(name) != null;

	[Fact]
	public void IntroPlaysToTheMenuOrIsSkipped()
	{
		var cam = Camera.main.transform;
		var start = cam.position;
		// The camera moving during the first four seconds shows the intro is playing; the menu is
		// expected only after about twenty more seconds.
		Player.Run(4f);
		Assert.NotEqual(start, cam.position);
		Assert.False(Shown("MainMenu"));
		Player.Run(20f);
		Assert.True(Shown("MainMenu"));
		Assert.False(Shown("Board"));
		UnityEngine.SceneManagement.SceneManager.LoadScene("Menu_scene");
		Player.Run(1f);
		Assert.False(Shown("MainMenu"));
		Do("click SkipIntro");
		Assert.True(Shown("MainMenu"));
		Assert.False(Shown("SkipIntro"));
	}

	[Fact]
	public void SettingsAndLanguageAreSavedReachTheMixerAndComeBack()
	{
		Do("click SkipIntro");
		Do("click Settings");
		Do("set MusicVolume -20");
		Do("set SFXVolume -70");
		Do("set ColourBlind on");
		Do("set Tutorial off");
		Do("set Language German");
		Assert.Equal("German", LocalizationManager.CurrentLanguage);
		Do("click Save");
		Assert.Null(Find<Settings>());
		// colourblind is compared as 1 minus its stored value, so the expected 0 means it was
		// saved as 1 (on); tutorial off is stored as 0.
		Assert.Equal((-20f, 0, 0, "German"), (PlayerPrefs.GetFloat("musicVolume"), PlayerPrefs.GetInt("tutorial"), 1 - PlayerPrefs.GetInt("colourblind"), PlayerPrefs.GetString("languageCode")));
		SceneKit.Mixer.GetFloat("MusicVolume", out float music);
		SceneKit.Mixer.GetFloat("SFXVolume", out float sfx);
		// The SFX slider was set to -70, yet the mixer is expected to hold -80, while the slider
		// reads -70 again after the reload; the music volume passes through unchanged.
		Assert.Equal((-20f, -80f), (music, sfx));
		UnityEngine.SceneManagement.SceneManager.LoadScene("Menu_scene");
		Player.Run(1f);
		Do("click SkipIntro");
		Do("click Settings");
		var s = Find<Settings>();
		Assert.Equal((-20f, -70f, true, false, "German"), (s.musicVolumeSlider.value, s.sfxVolumeSlider.value, s.colourBlindToggle.isOn, s.tutorialToggle.isOn, s.languageDropdown.captionText.text));
		Assert.Equal("German", LocalizationManager.CurrentLanguage);
		Do("click Play");
		Assert.False(Shown("TutorialQuestion"));
	}

	[Fact]
	public void XPAndSettingsAreResetAndFeedbackOpensTheSurvey()
	{
		XP.GiveXP(76);
		PlayerPrefs.SetFloat("musicVolume", -30f);
		Do("click SkipIntro");
		Do("click Feedback");
		Assert.Contains("surveymonkey", Application.openedURLs.Single());
		Do("click Settings");
		Do("click ResetXP");
		Assert.Equal(0, PlayerPrefs.GetInt("XP", -1));
		Do("click ResetSettings");
		Assert.False(PlayerPrefs.HasKey("musicVolume"));
	}

	[Fact]
	public void CharacterCreationMakesTheChosenSurvivorTheMainCharacter()
	{
		Do("click SkipIntro");
		Do("click Play");
		var survivors = Object.FindObjectsOfType<Character>().OrderBy(c => c.name).ToList();
		var names = Resources.Load<TextAsset>("Characters/MaleNames").text + Resources.Load<TextAsset>("Characters/Femalenames").text;
		Assert.All(survivors, c => Assert.Contains(c.Name, names));
		Assert.Equal(survivors.Count, survivors.Select(c => c.Name).Distinct().Count());
		// The collider's cardEnter follows the survivor card in front of it: the first by name at
		// the start, the second after a -300 drag of the row.
		Assert.Same(survivors[0].gameObject, Find<CharCreationCollider>().cardEnter);
		Do("drag Survivors -300");
		Assert.Same(survivors[1].gameObject, Find<CharCreationCollider>().cardEnter);
		var die1 = GenerateStartingDice.die;
		Assert.Contains("Production", die1);
		Do("click RerollDie2");
		// Rerolling the second die keeps the first array as the same reference, and both dice keep
		// a Production face.
		Assert.Same(die1, GenerateStartingDice.die);
		Assert.Contains("Production", GenerateStartingDice.die2);
		var die2 = GenerateStartingDice.die2;
		Do("type CityName Oslo");
		Do("click No");
		Do("click NewGame");
		var main = PartyManager.allCharacterCards.Single();
		// The survivor in front when New game is pressed becomes the only, and main, character,
		// keeping both of its dice.
		Assert.Equal((survivors[1].Name, survivors[1].gender, true), (main.name, main.gender, main.IsMainCharacter()));
		Assert.Equal((die1, die2), (main.dieIcons, main.dieIcons2));
		Assert.Equal("Oslo", PlayerPrefs.GetString("CityName"));
		Assert.Equal("Game_scene", Scene);
		Do("click SkipTweens");
		StartOver();
		Do("type NameInput Bob");
		Do("click NewGame");
		Do("click SkipTweens");
		Assert.Equal("Bob", PartyManager.allCharacterCards.Single().name);
		// Count(l => l) uses UnityEngine.Object's bool conversion, so locations destroyed with the
		// first game are skipped; the second map must hold exactly as many live locations as its
		// regions list.
		Assert.Equal(MapGenerator.regions.Sum(r => r.locations.Count), MapGenerator.locations.Count(l => l));
	}

	// Back to the menu, as after a game, and into character creation again.
	static void StartOver()
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene("Menu_scene");
		Player.Run(1f);
		Do("click SkipIntro");
		Do("click Play");
	}
}
