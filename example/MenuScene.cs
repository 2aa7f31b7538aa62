// Menu_scene as its scene file lays it out: intro, main menu, settings, character creation, continue panel.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

public static class MenuScene
{
	public static void Build()
	{
		// Each root made through R is collected here and activated at the end, once all of the
		// menu is wired.
		var roots = new List<Transform>();
		Transform R(string name) { var r = Root(name); roots.Add(r); return r; }

		// The sprite root goes into the list directly, without R, so it is activated with the
		// others.
		roots.Add(Sprites(null).transform);
		Colors(R("Managers"));
		var starter = R("GameStarter").gameObject.AddComponent<GameStarter>();

		var cam = R("Main Camera").gameObject.AddComponent<Camera>();
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 0, -10);

		var music = R("MenuMusic");
		music.gameObject.AddComponent<AudioSource>().clip = Clip("menu_music");
		music.gameObject.AddComponent<MenuMusic>().mixer = Mixer;

		var achiever = R("Achiever").gameObject.AddComponent<Achiever>();
		var popup = Obj("AchievementPopup", achiever.transform, typeof(RectTransform));
		// Need's result is cast to RectTransform, so the Achievement object carries one before any
		// text is placed in it.
		achiever.achievement = (RectTransform)Need(Obj("Achievement", popup.transform), typeof(RectTransform));
		achiever.achievement.anchoredPosition = new Vector2(0, 400);
		achiever.unlockText = Add<TextMeshProUGUI>("UnlockText", achiever.achievement);
		achiever.titleText = Add<TextMeshProUGUI>("TitleText", achiever.achievement);
		achiever.achievementIcon = Image("AchievementIcon", achiever.achievement);
		achiever.xpView = Obj("XPView", achiever.transform).transform;
		Text("XPText", achiever.xpView, "Game summary");
		// The close button is wired to call SetActive with "false" on the summary view, which also
		// starts hidden.
		Button("CloseSummary", achiever.xpView, achiever.xpView.gameObject, "SetActive", "Close", "false");
		achiever.xpView.gameObject.SetActive(false);

		// Intro: the camera glides past the posters, then the menu canvas shows
		var menuCanvas = Obj("MenuCanvas", R("UI"), typeof(RectTransform), typeof(Canvas));
		// The menu canvas starts hidden. The Intro holds a reference to it.
		menuCanvas.SetActive(false);
		var intro = R("Intro").gameObject.AddComponent<Intro>();
		intro.camera = cam;
		intro.board = Obj("Board", intro.transform);
		intro.posters = new List<SpriteRenderer>();
		for (int i = 0; i < 3; i++)
		{
			var poster = Add<SpriteRenderer>("Poster" + (i + 1), intro.board.transform);
			poster.sprite = Sprite("Poster" + (i + 1));
			// Posters sit 20 apart on x, at 0, 20 and 40.
			poster.transform.position = new Vector3(i * 20, 0, 0);
			intro.posters.Add(poster);
		}
		var introCanvas = Obj("IntroCanvas", intro.transform, typeof(RectTransform), typeof(Canvas));
		intro.blackBackground = Image("BlackBackground", introCanvas.transform);
		intro.blackBackground.color = Color.black;
		Button("SkipIntro", intro.blackBackground.transform, intro, "SkipIntro");
		intro.menuCanvas = menuCanvas;

		// Main menu
		var main = Obj("MainMenu", menuCanvas.transform, typeof(RectTransform));
		var settingsPanel = Obj("Settings", menuCanvas.transform, typeof(RectTransform));
		var creation = Obj("CharacterCreation", menuCanvas.transform, typeof(RectTransform));
		settingsPanel.SetActive(false);
		creation.SetActive(false);
		Text("Title", main.transform, "Survivors");
		// Play gets two actions: it shows character creation and hides the main menu. Back does
		// the reverse.
		Call(Button("Play", main.transform, creation, "SetActive", "Play", "true"), main, "SetActive", "false");
		Button("Settings", main.transform, settingsPanel, "SetActive", "Settings", "true");
		Button("Feedback", main.transform, main.AddComponent<FeedbackButton>(), "Click", "Feedback");
		var info = Add<SaveGameInfoPanel>("ContinuePanel", main.transform);
		Text("Label", info.transform, "Saved game");
		info.mainCharacterName = Text("MainCharacterName", info.transform);
		info.HQLevel = Text("HQLevel", info.transform);
		info.currentTurn = Text("CurrentTurn", info.transform);
		// Continue calls GameStarter's Continue, while NewGame on the creation panel calls its
		// NewGame.
		info.continueButton = Button("Continue", info.transform, starter, "Continue", "Continue");

		// Settings
		var settings = settingsPanel.AddComponent<Settings>();
		settings.mixer = Mixer;
		Text("Title", settingsPanel.transform, "Settings");
		settings.musicVolumeSlider = Slider("MusicVolume", settingsPanel.transform, settings);
		settings.sfxVolumeSlider = Slider("SFXVolume", settingsPanel.transform, settings);
		settings.colourBlindToggle = Toggle("ColourBlind", settingsPanel.transform);
		settings.tutorialToggle = Toggle("Tutorial", settingsPanel.transform);
		settings.languageDropdown = Add<Dropdown>("Language", settingsPanel.transform);
		settings.languageDropdown.captionText = Text("Label", settings.languageDropdown.transform);
		// The dropdown's options are "English" and "German" in that order. Its changes go to
		// LanguageSelection.ChangeLanguage.
		settings.languageDropdown.AddOptions(new List<string> { "English", "German" });
		var language = settings.languageDropdown.gameObject.AddComponent<LanguageSelection>();
		language.dropdown = settings.languageDropdown;
		Call(settings.languageDropdown, language, "ChangeLanguage");
		var reset = settingsPanel.AddComponent<ResetXP>();
		Button("ResetXP", settingsPanel.transform, reset, "Reset", "Reset XP");
		Button("ResetSettings", settingsPanel.transform, reset, "ResetSettings", "Reset settings");
		var save = Button("Save", settingsPanel.transform, settings, "SaveSettings", "Save");
		// Save gets a second action that hides the settings panel.
		Call(save, settingsPanel, "SetActive", "false");

		// Character creation: survivors scroll past the selector; the one in it is chosen
		var names = creation.AddComponent<NameGenerations>();
		names.maleNamesAsset = Resources.Load<TextAsset>("Characters/MaleNames");
		names.femaleNamesAsset = Resources.Load<TextAsset>("Characters/Femalenames");
		Text("Title", creation.transform, "Choose your survivor");
		var selector = Add<CharCreationCollider>("Selector", creation.transform);
		Need(selector.gameObject, typeof(RectTransform));
		// The selector's trigger collider is what picks the chosen survivor. The survivors' own
		// colliders are not triggers.
		selector.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
		var nameInput = Add<InputField>("NameInput", creation.transform);
		nameInput.textComponent = Text("Text", nameInput.transform);
		nameInput.gameObject.AddComponent<InputFieldCheck>();
		var survivors = Obj("Survivors", creation.transform, typeof(RectTransform), typeof(DragScroll));
		// Gender alternates Male, Female and so on, and i/2+1 pairs them by number. Survivors 1
		// and 2 use Character_Male_1 and Character_Female_1, up to Character_Female_3 for survivor
		// 6. They sit 300 apart, from x=0 to 1500, each 200×300.
		for (int i = 0; i < 6; i++)
		{
			string gender = i % 2 == 0 ? "Male" : "Female";
			var c = Add<Character>("Survivor" + (i + 1), survivors.transform);
			c.tag = "Character";
			((RectTransform)Need(c.gameObject, typeof(RectTransform))).sizeDelta = new Vector2(200, 300);
			c.transform.localPosition = new Vector3(i * 300, 0, 0);
			c.gameObject.AddComponent<Image>();
			c.gameObject.AddComponent<BoxCollider2D>();
			c.gameObject.AddComponent<CardOutline>().image = Image("Outline", c.transform);
			// The outline image starts disabled on every survivor.
			c.GetComponent<CardOutline>().image.enabled = false;
			c.gender = gender;
			c.nameText = Text("Name", c.transform);
			c.illu = Image("Illustration", c.transform, "Character_" + gender + "_" + (i / 2 + 1));
			// All six survivors share the one name input's Text.
			c.nameInput = nameInput.textComponent;
		}
		var dice = Add<GenerateStartingDice>("StartingDice", creation.transform);
		// d=1 fills startingDie and d=2 fills startingDie2. Each gets eight 2D face images, a
		// CCDie with eight sprite faces linked to that 2D die, and a reroll button calling
		// GenerateDie1 or GenerateDie2.
		for (int d = 1; d <= 2; d++)
		{
			var die = Obj("StartingDie" + d, dice.transform).transform;
			for (int i = 0; i < 8; i++) Image("Face" + i, die);
			Set(dice, d == 1 ? "startingDie" : "startingDie2", die);
			var die3D = Add<CCDie>("Die3D_" + d, dice.transform);
			die3D.die2D = die.gameObject;
			for (int i = 0; i < 8; i++) Add<SpriteRenderer>("Face" + i, die3D.transform);
			Button("RerollDie" + d, dice.transform, dice, "GenerateDie" + d, "Reroll die " + d);
		}
		var city = Add<InputField>("CityName", creation.transform);
		city.textComponent = Text("Text", city.transform);
		city.gameObject.AddComponent<CityNameInput>().inputField = city;
		// The city name is passed on onEndEdit, with no fixed argument.
		Call(city, city.GetComponent<CityNameInput>(), "UpdateCityName", null, "onEndEdit");
		var saver = Add<SaveStartingCharacter>("SaveStartingCharacter", creation.transform);
		saver.selectedCard = selector;
		saver.genStartingDice = dice;
		saver.nameInput = nameInput.gameObject;
		// GameStarter reads the selected card, the dice and the name through this saver.
		starter.saveStartingCharacter = saver;
		Button("NewGame", creation.transform, starter, "NewGame", "Start");
		Call(Button("Back", creation.transform, creation, "SetActive", "Back", "false"), main, "SetActive", "true");
		var question = Add<TutorialStartQuestion>("TutorialQuestion", creation.transform);
		Text("Text", question.transform, "Play the tutorial?");
		Button("Yes", question.transform, question, "YesClick", "Yes");
		Button("No", question.transform, question, "NoClick", "No");

		// The tutorials get their own root and a new prefab holder.
		Tutorials(R("TutorialCanvas"), Holder());

		foreach (var r in roots) r.gameObject.SetActive(true);
	}

	/// <summary>
	/// The slider runs from -80 to 0, matching the game scene's volume sliders.
	/// Settings.UpdateVolume is hooked to it.
	/// </summary>
	static Slider Slider(string name, Transform parent, Settings settings)
	{
		var s = Add<Slider>(name, parent);
		s.minValue = -80;
		s.maxValue = 0;
		Call(s, settings, "UpdateVolume");
		return s;
	}

	static Toggle Toggle(string name, Transform parent)
	{
		var t = Add<Toggle>(name, parent);
		// The toggle's label text is its object name.
		Text("Label", t.transform, name);
		return t;
	}
}

// What a ScrollRect does when its content is dragged: the content follows the pointer sideways.
public class DragScroll : MonoBehaviour, UnityEngine.EventSystems.IDragHandler
{
	/// <summary>
	/// Only the horizontal part of the pointer's movement is applied. A drag delta of (15, 40)
	/// moves the content 15 along x and leaves y unchanged. The delta is in screen pixels and is
	/// added unscaled to the local position.
	/// </summary>
	public void OnDrag(UnityEngine.EventSystems.PointerEventData e)
	{
		transform.localPosition += new Vector3(e.delta.x, 0, 0);
	}
}
