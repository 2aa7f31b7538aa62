// Game_scene as its scene file would leave it: the map with its regions and location spawns, marker, camera, UI,
// HQ, inspectors, side panels, die roll view, tutorials, notifications, and every prefab the game's scripts instantiate.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static SceneKit;

public static class GameScene
{
	public static void Build()
	{
		// P is the parent for every prefab built below and S is the scene root. Only S's subtree,
		// P's buttons and the separate Achiever root are touched at the end, so objects made here
		// belong to one of those trees or to a root of their own.
		Transform P = Holder(), S = Root("Game_scene");

		// Managers first: SpriteManager wakes before the GameStarter that reads it.
		Sprites(S);
		Add<GameStarter>("GameStarter", S);
		var colors = Colors(S);
		// Each name in Sounds goes through Clip in array order, so the AudioManager's list keeps
		// the same order as Sounds.
		Add<AudioManager>("AudioManager", S).sounds = Sounds.Select(Clip).ToList();
		var sfx = Obj("SFX", S, typeof(AudioSource), typeof(SFX)).GetComponent<SFX>();
		sfx.mixer = Mixer;
		var music = Obj("MusicPlayer", S, typeof(AudioSource), typeof(MusicPlayer)).GetComponent<MusicPlayer>();
		music.mixer = Mixer;
		music.tracks = new List<AudioClip> { Clip("GameMusic_1"), Clip("GameMusic_2"), Clip("GameMusic_3") };
		Add<EventSystem>("EventSystem", S);

		// Prefabs
		GameObject Particle(string n) { var go = Obj(n, P, typeof(ParticleSystem), typeof(ParticleSystemAutoDestroy)); go.GetComponent<ParticleSystemAutoDestroy>().destroyAfter = 1f; return go; }
		// This local helper returns only the GameObject. Card types that need fields set
		// afterwards (search, supply, explore) are built with CardPrefab directly so the typed
		// component stays at hand.
		GameObject Card<T>() where T : Card => CardPrefab<T>(P).gameObject;
		var search = CardPrefab<SearchCard>(P);
		search.explosionPrefab = Particle("Explosion");
		// These are the eleven card prefabs shared by the inspectors, the HQ, the party and the
		// die roll view below. Each is built once here and only referenced elsewhere.
		GameObject threatP = Card<ThreatCard>(), injuryP = Card<InjuryCard>(), hardshipP = Card<HardshipCard>(), characterP = Card<CharacterCard>(),
			itemP = Card<ItemCard>(), bookP = Card<BookCard>(), objectiveP = Card<ObjectiveCard>(), foodP = Card<FoodCard>(), crisisP = Card<CrisisCard>(),
			devP = Card<DevelopmentCard>(), questP = Card<QuestCard>();
		var supply = CardPrefab<SupplyCard>(P);
		supply.foodSprite = Sprite("Supply_Food"); supply.itemSprite = Sprite("Supply_Item"); supply.characterSprite = Sprite("Supply_Character");
		var explore = CardPrefab<ExploreCard>(P);
		// The explore card gets the same food, item and character prefabs that the die roll view
		// gets later, not copies of them.
		explore.foodCardPrefab = foodP; explore.itemCardPrefab = itemP; explore.characterCardPrefab = characterP;
		var cardBackP = Obj("CardBack", P, typeof(RectTransform), typeof(Image), typeof(DissolveCard));
		var uniqueCrisisP = FillEmptyFields(Obj("UniqueCrisisCard", P, typeof(RectTransform), typeof(Image)).AddComponent<UniqueCrisisCard>()).gameObject;
		var paperP = FillEmptyFields(Obj("UniqueCrisisPaper", P, typeof(RectTransform), typeof(Image)).AddComponent<UniqueCrisisPaper>()).gameObject;
		var distanceIconP = Obj("DistanceIcon", P, typeof(RectTransform), typeof(Image));
		Text("Distance", distanceIconP.transform);
		var lootIconP = Obj("LootIcon", P, typeof(RectTransform), typeof(Image));
		var iconHelpP = FillEmptyFields(Obj("IconHelp", P, typeof(RectTransform), typeof(Image)).AddComponent<IconHelp>()).gameObject;
		// FillEmptyFields returns the PartySlot itself, which is why its fields can be used on the
		// next line.
		var slot = FillEmptyFields(Obj("PartySlot", P, typeof(RectTransform)).AddComponent<PartySlot>());
		// lockTopImage moves under a new "Lock" child of the slot. SetParent with false keeps its
		// local position, rotation and scale instead of its world ones.
		slot.lockTopImage.transform.SetParent(Obj("Lock", slot.transform, typeof(RectTransform)).transform, false);
		// This reads lockTopImage's parent after the previous line has changed it, so
		// lockBottomImage ends up under the same "Lock" object. Swapping the two lines would leave
		// it under lockTopImage's old parent.
		slot.lockBottomImage.transform.SetParent(slot.lockTopImage.transform.parent, false);

		var die = Obj("Die", P, typeof(MeshRenderer), typeof(Rigidbody), typeof(Die)).GetComponent<Die>();
		die.normalMaterial = new Material { name = "DieNormal" };
		die.selectedMaterial = new Material { name = "DieSelected", color = Color.yellow };
		// The selectable material and colorEmpty use the same mid grey (0.5, 0.5, 0.5), while the
		// selected material is yellow.
		die.selectableMaterial = new Material { name = "DieSelectable", color = new Color(0.5f, 0.5f, 0.5f) };
		// The renderer starts on normalMaterial, the same instance the Die holds, so swapping
		// materials later compares against these objects.
		die.GetComponent<MeshRenderer>().sharedMaterial = die.normalMaterial;
		die.colorEmpty = new Color(0.5f, 0.5f, 0.5f); die.colorModifier = Color.white;
		die.destroyPrefab = Particle("DieDestroy");
		// The index bits give x from bit 0, y from bit 1 and z from bit 2, each mapped to -1 or 1.
		// For example, i=5 gives (1, -1, 1), so the eight values are the cube corners (±1, ±1,
		// ±1).
		for (int i = 0; i < 8; i++)
		{
			// an octahedron's faces: the one lowest in z is the result
			var d = new Vector3(i % 2 * 2 - 1, i / 2 % 2 * 2 - 1, i / 4 * 2 - 1);
			// Each face is a SpriteRenderer child named Side0 to Side7, in the same order as the
			// Face0 to Face7 images of the 2D die.
			var side = Add<SpriteRenderer>("Side" + i, die.transform).transform;
			// Each side sits 1.5 units out along its corner direction, so every coordinate is
			// ±1.5.
			side.localPosition = d * 1.5f;
			// This rotation turns the sprite's up axis onto d, by the angle between them about
			// their cross product. No d is parallel to up, because every component is ±1, so the
			// axis is never zero. For d=(1,1,1) the angle is about 54.7°.
			side.localRotation = Quaternion.AngleAxis(Vector3.Angle(Vector3.up, d), Vector3.Cross(Vector3.up, d));
		}
		var die2D = Obj("Die2D", P, typeof(RectTransform), typeof(PartyDie));
		for (int i = 0; i < 8; i++) Image("Face" + i, die2D.transform);

		var lineP = Obj("Road", P, typeof(SpriteRenderer), typeof(ConnectionLine));
		// A single Location prefab serves every region and the SaveManager.
		var location = Obj("Location", P, typeof(BoxCollider), typeof(Location), typeof(LocationMouseEvents)).GetComponent<Location>();
		location.locationMarker = Obj("LocationMarker", location.transform);
		// The marker starts hidden on the prefab, so every spawned location starts with it hidden
		// too.
		location.locationMarker.SetActive(false);
		location.srFrame = Add<SpriteRenderer>("Frame", location.transform);
		location.srIllustration = Add<SpriteRenderer>("Illustration", location.transform);
		location.firePrefab = Particle("Fire");

		// Camera, map and marker
		var cam = Obj("Main Camera", S, typeof(Camera), typeof(FocusOnLocation), typeof(CameraControl));
		cam.tag = "MainCamera";
		// The camera sits 15 below and 20 in front of the map's origin. Its 320° pitch (a 40°
		// tilt) looks back along +z at the map in the z=0 plane.
		cam.transform.position = new Vector3(0f, -15f, -20f);
		cam.transform.eulerAngles = new Vector3(320f, 0f, 0f);
		// FocusOnLocation gets an empty list, while CameraControl gets five blocking objects near
		// the end.
		cam.GetComponent<FocusOnLocation>().disablingObjects = new List<GameObject>();
		var objects3D = Obj("Objects3D", S);
		var map = Obj("Map", objects3D.transform, typeof(MeshRenderer), typeof(MapTexture), typeof(MapMouseEvents));
		map.GetComponent<MeshRenderer>().sharedMaterial = new Material { name = "Map" };
		// The textures are listed in season order Spring, Summer, Autumn, Winter and named
		// Map_Spring and so on.
		map.GetComponent<MapTexture>().textureList = new[] { "Spring", "Summer", "Autumn", "Winter" }.Select(n => new Texture { name = "Map_" + n }).ToList();
		Obj("Lines", map.transform);
		var regionList = new List<Region>();
		// Each tuple holds a region name, its centre x and y, and the location types fixed to its
		// first spawns.
		foreach (var (name, x, y, types) in Regions)
		{
			var region = Add<Region>(name, map.transform);
			Set(region, "locationPrefab", location.gameObject);
			region.randomLocationPool = new List<string>();
			region.transform.position = new Vector3(x, y, 0f);
			var spawns = Obj("LocationSpawns", region.transform).transform;
			// Each seed comes from the region's index plus one (North 1, West 2, South 3, East 4),
			// so the jittered spawn layout is the same on every build unless Regions is reordered.
			var random = new System.Random(regionList.Count + 1);
			for (int i = 0; i < 9; i++)
			{
				var spawn = Add<LocationSpawn>("LocationSpawn", spawns);
				// The spawns form a 3×3 grid 12 units apart, each moved by up to 2 units on each
				// axis. i=4 lands near (0,0), and i=0 lands near (-12,-12) plus a jitter in [-2,
				// 2).
				spawn.transform.localPosition = new Vector3((i % 3 - 1) * 12f + (float)random.NextDouble() * 4f - 2f, (i / 3 - 1) * 12f + (float)random.NextDouble() * 4f - 2f, 0f);
				// The first types.Length spawns get a fixed type and are marked as starting
				// positions. North's single "Apartment" goes to spawn 0, and the other regions
				// have none.
				if (i < types.Length) { spawn.staticType = types[i]; spawn.startingPosition = true; }
			}
			regionList.Add(region);
		}
		// This runs in a separate pass because a region can only list the others once all four
		// exist. Every region ends up connected to the other three and never to itself.
		foreach (var region in regionList)
			region.connectedRegions = regionList.Where(r => r != region).ToList();
		Add<MarkerMovement>("Marker", objects3D.transform).gameObject.AddComponent<SpriteRenderer>();

		var mapGenerator = Add<MapGenerator>("MapGenerator", S);
		mapGenerator.linePrefab = lineP;
		mapGenerator.saveManager = Add<SaveManager>("SaveManager", S);
		mapGenerator.saveManager.locationPrefab = location.gameObject;

		// UI
		var canvas = Obj("UICanvas", S, typeof(RectTransform)).transform;
		((RectTransform)canvas).sizeDelta = new Vector2(1920f, 1080f);
		var ui = Add<UI>("UI", canvas);
		RectTransform Rect(string n, Transform p) => Add<RectTransform>(n, p);
		// The chained assignment gives the inactive crisis and inactive quest colours the same
		// grey.
		ui.inactiveCrisisColor = ui.inactiveQuestColor = new Color(0.5f, 0.5f, 0.5f);
		ui.activeCrisisColor = Color.red;
		ui.activeQuestColor = Color.white;
		ui.cameraCanvas = Obj("CameraCanvas", canvas, typeof(RectTransform), typeof(FrontCameraCanvas));
		ui.objects3D = objects3D;

		// map view: corner info, season spinner and turn counter
		var mapView = Rect("MapView", canvas);
		ui.mapView = mapView.gameObject;
		Obj("SkipTweens", mapView, typeof(RectTransform), typeof(Image), typeof(SkipTweensOnClick));
		ui.cornerInfoPanel = Obj("CornerInfoPanel", mapView, typeof(RectTransform));
		var corner = ui.cornerInfoPanel.transform;
		ui.cornerPanel = (RectTransform)corner;
		ui.foodCounter = Rect("FoodCounter", corner); ui.foodText = Text("FoodText", ui.foodCounter, "0");
		ui.turnCounter = Rect("TurnCounter", corner); ui.turnCounterText = Text("TurnCounterText", ui.turnCounter, "0");
		ui.devOdds = Rect("DevelopmentOdds", corner); ui.developmentText = Text("DevelopmentText", ui.devOdds, "0%");
		ui.crisisOdds = Rect("CrisisOdds", corner); ui.crisisText = Text("CrisisText", ui.crisisOdds, "0%");
		ui.wikiText = Text("WikiText", corner);
		ui.spinnerPanel = Rect("SpinnerPanel", corner);
		ui.seasonSpinner = Rect("SeasonSpinner", ui.spinnerPanel);

		// right side buttons
		ui.rightSidePanel = Obj("RightSidePanel", canvas, typeof(RectTransform));
		var right = ui.rightSidePanel.transform;
		// Other code indexes this list, so the order matters: 0 is HQ, 1 Party, 2 Crises, 3
		// primary project and 4 secondary project.
		ui.sidepanelButtons = new List<Button> { Button("Button-HQ", right, ui.ButtonClickHQ, "HQ"), Button("Button-Party", right, ui.ButtonClickParty, "Party"),
			Button("Button-Crisis", right, ui.ButtonClickCrisis, "Crises"), Button("Button-PrimaryQuest", right, ui.ButtonClickPrimaryQuest, "Project"),
			Button("Button-SecondaryQuest", right, ui.ButtonClickSecondaryQuest, "Second project") };
		// The HQ button starts disabled. The HQ gets this same Button object as its hqButton
		// below.
		ui.sidepanelButtons[0].interactable = false;
		// The tab icons go on buttons 2, 3 and 4: crisis, primary project and secondary project.
		ui.crisisTabIcon = Image("Icon", ui.sidepanelButtons[2].transform);
		ui.questTabIcon = Image("Icon", ui.sidepanelButtons[3].transform);
		ui.secQuestTabIcon = Image("Icon", ui.sidepanelButtons[4].transform);

		// side panel: crises and the two project lines
		ui.sidePanel = Rect("SidePanel", canvas);
		// x=1381 lies beyond the 960 half-width of the 1920-wide canvas set above.
		ui.sidePanel.localPosition = new Vector3(1381f, 0f, 0f);
		var oi = ui.sidePanel.gameObject.AddComponent<ObjectiveInspector>();
		// Both UI fields point to the one ObjectiveInspector.
		ui.oi = ui.objectiveInspector = oi;
		ui.sidePanelCrisis = Obj("CrisisPanel", ui.sidePanel, typeof(RectTransform));
		ui.sidePanelQuest = Obj("PrimaryQuestPanel", ui.sidePanel, typeof(RectTransform));
		ui.sidePanelSecQuest = Obj("SecondaryQuestPanel", ui.sidePanel, typeof(RectTransform));
		Button("CloseSidePanel", ui.sidePanel, ui.ToggleSidePanel, "Close");
		oi.crisisParent = Rect("CrisisCards", ui.sidePanelCrisis.transform);
		oi.objectiveParent = Rect("ObjectiveCards", ui.sidePanelQuest.transform);
		oi.secondaryObjectiveParent = Rect("SecondaryObjectiveCards", ui.sidePanelSecQuest.transform);
		oi.objectivePrefab = objectiveP; oi.crisisPrefab = crisisP; oi.questPrefab = questP; oi.distanceIconPrefab = distanceIconP;
		oi.secondaryObjectiveButton = ui.sidepanelButtons[4].gameObject;
		// The inspector gets the GameObjects of all five side buttons in list order, and
		// separately the secondary project button.
		oi.buttons = ui.sidepanelButtons.Select(b => b.gameObject).ToList();
		oi.crisisCounter = Add<CrisisCounter>("CrisisCounter", ui.sidePanel);
		// Range(1, 5) yields 1 to 5, so there are five lights named CrisisLight1 to CrisisLight5.
		oi.crisisCounter.crisisLights = Enumerable.Range(1, 5).Select(i => Image("CrisisLight" + i, oi.crisisCounter.transform)).ToList();

		// full screen panel: HQ and party
		var full = Rect("FullscreenPanel", canvas);
		// The full screen panel starts at x=-1970, beyond the left half-width of the 1920 canvas.
		full.localPosition = new Vector3(-1970f, 0f, 0f);
		ui.fullscreenPanel = full.gameObject;
		var hq = Add<HQ>("HQ", full);
		ui.hq = hq;
		ui.hqSidePanel = Obj("HQPanel", hq.transform, typeof(RectTransform));
		// The HQ panel starts inactive, as does the PartyInspector below.
		ui.hqSidePanel.SetActive(false);
		var hqPanel = ui.hqSidePanel.transform;
		hq.hqButton = ui.sidepanelButtons[0];
		hq.devPrefab = devP; hq.supplyPrefab = supply.gameObject;
		hq.foodSupplyCard = Rect("FoodSupply", hqPanel); hq.foodSupplyCardText = Text("FoodSupplyText", hq.foodSupplyCard, "0");
		hq.itemSupplyCard = Rect("ItemSupply", hqPanel); hq.itemSupplyCardText = Text("ItemSupplyText", hq.itemSupplyCard, "0");
		hq.characterSupplyCard = Rect("CharacterSupply", hqPanel); hq.characterSupplyCardText = Text("CharacterSupplyText", hq.characterSupplyCard, "0");
		hq.characterSkillChanceText = Text("SkillChanceText", hqPanel, "Skill chance");
		hq.characterSkillChanceAmountText = Text("SkillChanceAmountText", hqPanel, "0%");
		hq.popPercentage = Text("PopulationText", hqPanel, "0 %");
		hq.devDrawChance = Text("DevelopmentDrawChance", hqPanel, "0 %");
		hq.devBoonChance = Text("DevelopmentBoonChance", hqPanel, "0 %");
		hq.cityNameText = Add<TextMeshProUGUI>("CityName", hqPanel);
		hq.boostParent = Rect("Boons", hqPanel);
		((RectTransform)hq.boostParent).sizeDelta = new Vector2(1500f, 400f);
		hq.supplyParent = Rect("Supplies", hqPanel);
		hq.crisisParent = Rect("Crises", hqPanel);
		// Range(1, 6) gives six lights and six models, numbered 1 to 6.
		hq.HQLights = Enumerable.Range(1, 6).Select(i => Image("HQLight" + i, hqPanel)).ToList();
		hq.hqModels = Enumerable.Range(1, 6).Select(i => Obj("HQModel" + i, hq.transform)).ToList();

		var party = Add<PartyInspector>("PartyInspector", full);
		ui.partyInspector = party;
		party.canvas = party.gameObject;
		party.gameObject.SetActive(false);
		// These prefab fields are set by name through Set, before FillEmptyFields(party) runs.
		Set(party, "diePrefab", die2D); Set(party, "characterPrefab", characterP); Set(party, "itemPrefab", itemP);
		Set(party, "bookPrefab", bookP); Set(party, "injuryPrefab", injuryP); Set(party, "partySlotPrefab", slot.gameObject);
		FillEmptyFields(party);
		// The offsets are 100 for characters, -80 for items and -160 for injuries.
		party.characterOffset = 100f; party.itemOffset = -80f; party.injuryOffset = -160f;

		// location inspector
		var inspector = Add<LocationInspector>("LocationInspector", canvas);
		ui.locationInspector = inspector;
		// Each pair names an inspector field and the prefab it receives. The search prefab and the
		// objective, crisis, threat and hardship prefabs are the same objects the die roll view
		// gets.
		foreach (var (f, p) in new[] { ("searchPrefab", search.gameObject), ("threatPrefab", threatP), ("objectivePrefab", objectiveP), ("crisisPrefab", crisisP), ("hardshipPrefab", hardshipP), ("lootIconPrefab", lootIconP) })
			Set(inspector, f, p);
		var inspectorCanvas = Obj("canvas", inspector.transform, typeof(RectTransform));
		Set(inspector, "canvas", inspectorCanvas);
		// The inspector's canvas starts hidden and is one of the objects that block camera
		// control.
		inspectorCanvas.SetActive(false);
		var ic = inspectorCanvas.transform;
		var bg = Image("InspectorBackground", ic);
		bg.gameObject.AddComponent<DisableInspectorOnClick>();
		Set(inspector, "background", bg);
		inspector.locationIllustration = Rect("LocationIllustration", ic);
		Set(inspector, "illustration", Image("illustration", inspector.locationIllustration));
		inspector.locationFrameImage = Image("LocationFrame", inspector.locationIllustration);
		Set(inspector, "locationText", Add<TextMeshProUGUI>("locationText", inspector.locationIllustration));
		inspector.exploreWing = Rect("ExploreWing", ic);
		inspector.restWing = Rect("RestWing", ic);
		Set(inspector, "exploreButton", Button("Explore", inspector.exploreWing, inspector.ExploreLocation, "Explore"));
		Set(inspector, "restButton", Button("Rest", inspector.restWing, inspector.RestLocation, "Rest"));
		inspector.highProbability = Rect("HighProbability", ic);
		inspector.lootIconParent = Rect("LootIcons", inspector.highProbability);
		inspector.cardParent = Rect("Cards", ic);
		inspector.cardSpawnTop = Rect("CardSpawnTop", ic);
		inspector.cardSpawnBottom = Rect("CardSpawnBottom", ic);
		// The card spawn points sit 800 above and 800 below the inspector's centre.
		inspector.cardSpawnTop.localPosition = new Vector3(0f, 800f, 0f);
		inspector.cardSpawnBottom.localPosition = new Vector3(0f, -800f, 0f);
		// Each sprite name is the field name with its first letter upper-cased. For example,
		// "wingRestHQ" loads "WingRestHQ".
		foreach (var f in new[] { "wingRest", "wingRestHQ", "wingExplore", "wingExploreHQ", "locationFrame", "locationFrameHQ" })
			Set(inspector, f, Sprite(char.ToUpper(f[0]) + f.Substring(1)));
		inspector.backgroundColorEnabled = new Color(0f, 0f, 0f, 0.8f);
		inspector.backgroundColorDisabled = Color.clear;

		// die roll view
		var drv = Add<DieRollView>("DieRollView", canvas);
		drv.gameObject.SetActive(false);
		drv.dice = new List<Die>(); // a serialized list, empty as Unity's loader leaves it: a card held on the map asks it for the dice to hide
		ui.dieRollView = drv.gameObject;
		var dv = drv.transform;
		drv.background = Image("Background", dv);
		drv.background.gameObject.AddComponent<SkipTweensOnClick>();
		drv.crisisGlow = Image("CrisisGlow", dv);
		drv.crisisGlow.gameObject.SetActive(false);
		// The same upper-casing builds the child names, so "deckLeft" becomes a RectTransform
		// named "DeckLeft".
		foreach (var f in new[] { "deckLeft", "deckMiddle", "deckRight", "modifiersTop", "modifiersBottom", "helpPointLeft", "helpPointRight", "helpPointTop", "helpPointBottom", "helpPointCenter" })
			Set(drv, f, Rect(char.ToUpper(f[0]) + f.Substring(1), dv));
		// The three decks share y=150, at x=-800, 0 and 800.
		drv.deckLeft.localPosition = new Vector3(-800f, 150f, 0f); drv.deckRight.localPosition = new Vector3(800f, 150f, 0f); drv.deckMiddle.localPosition = new Vector3(0f, 150f, 0f);
		drv.modifiersTop.localPosition = new Vector3(0f, 450f, 0f); drv.modifiersBottom.localPosition = new Vector3(0f, -450f, 0f);
		drv.helpPointLeft.localPosition = new Vector3(-1500f, 0f, 0f); drv.helpPointRight.localPosition = new Vector3(1500f, 0f, 0f);
		// helpPointCenter gets no position here, unlike the other four help points.
		drv.helpPointTop.localPosition = new Vector3(0f, 900f, 0f); drv.helpPointBottom.localPosition = new Vector3(0f, -400f, 0f);
		drv.continueButton = Button("Continue", dv, drv.ContinueClick, "Continue");
		drv.continueImage = drv.continueButton.GetComponent<Image>();
		// Passing true lets the search find a Text on an inactive child.
		drv.continueText = drv.continueButton.GetComponentInChildren<Text>(true);
		drv.rerollButton = Button("Reroll", dv, () => drv.RerollClick(), "Reroll");
		drv.rerollImage = drv.rerollButton.GetComponent<Image>();
		drv.rerollText = drv.rerollButton.GetComponentInChildren<Text>(true);
		Image("FoodIcon", drv.rerollButton.transform);
		// The RerollButton component gets the same Text the die roll view uses for the reroll
		// label.
		drv.rerollButton.gameObject.AddComponent<RerollButton>().rerollText = drv.rerollText;
		drv.cancelButton = Button("Cancel", dv, drv.CancelClick, "Cancel");
		drv.selectAllDiceButton = Button("SelectAllDice", dv, drv.SelectAllDiceClick, "Select all");
		drv.sendToHQButton = Button("SendToHQ", dv, drv.SendSpawnedCardToHQ, "Send to HQ").gameObject;
		drv.sendToPartyButton = Button("SendToParty", dv, drv.SendFoodToParty, "Take").gameObject;
		// Only Continue and Reroll start visible. Cancel, Select all, Send to HQ and Take start
		// hidden.
		foreach (var b in new[] { drv.cancelButton.gameObject, drv.selectAllDiceButton.gameObject, drv.sendToHQButton, drv.sendToPartyButton }) b.SetActive(false);
		drv.scrollLeft = Add<ScrollButton>("ScrollLeft", dv);
		drv.scrollRight = Add<ScrollButton>("ScrollRight", dv);
		// Both scroll buttons point to the same view. Only the left one sets scrollLeft, and the
		// right keeps the field's default.
		drv.scrollLeft.drv = drv.scrollRight.drv = drv;
		drv.scrollLeft.scrollLeft = true;
		Image("Arrow", drv.scrollLeft.transform); Image("Arrow", drv.scrollRight.transform);
		drv.dieThrower = Obj("DieThrower", dv);
		// x alternates between 60 and 68, y climbs in pairs -20, -20, -10, -10 and so on up to 20,
		// and z cycles -10, -13, -16. For example, i=7 gives (68, 10, -13). These are world
		// positions.
		for (int i = 0; i < 10; i++) Obj("Spawn" + i, drv.dieThrower.transform).transform.position = new Vector3(60f + i % 2 * 8f, (i / 2 - 2) * 10f, -10f - i % 3 * 3f);
		Obj("Rolling_plane", dv, typeof(BoxCollider));
		drv.diePrefab = die.gameObject; drv.die2DPrefab = die2D;
		// The camera field takes the CameraControl on the main camera, not the Camera itself.
		drv.gameUI = ui; drv.hq = hq; drv.mapView = mapView; drv.sidePanel = oi; drv.camera = cam.GetComponent<CameraControl>();
		drv.hardshipPrefab = hardshipP; drv.threatPrefab = threatP; drv.injuryPrefab = injuryP; drv.searchPrefab = search.gameObject; drv.emptyPrefab = explore.gameObject;
		drv.characterPrefab = characterP; drv.itemPrefab = itemP; drv.bookPrefab = bookP; drv.objectivePrefab = objectiveP; drv.foodPrefab = foodP;
		drv.crisisPrefab = crisisP; drv.developmentPrefab = devP; drv.questPrefab = questP; drv.uniqueCrisisPrefab = uniqueCrisisP;
		drv.uniqueCrisisPaperPrefab = paperP; drv.supplyPrefab = supply.gameObject; drv.cardBackPrefab = cardBackP;
		drv.damageParticlePrefab = Particle("Damage"); drv.skillSmokePrefab = Particle("SkillSmoke");
		drv.crisisParticlePrefab = Particle("CrisisParticle"); drv.cardDestroyParticlePrefab = Particle("CardDestroy");

		// level-up choice
		var popup = Add<HQLevelUpPopup>("HQLevelUpPopup", canvas);
		drv.hqLevelUpPopup = popup;
		popup.developmentCardPrefab = devP;
		popup.boonParent = Rect("Boons", popup.transform);
		// The level-up popup starts hidden. The die roll view holds the reference to it.
		popup.gameObject.SetActive(false);

		// card expander above the panels
		var expander = Add<CardExpander>("CardExpander", canvas);
		expander.iconHelpPrefab = iconHelpP;
		expander.drv = drv;
		// One expander is shared by the UI, the die roll view, the objective inspector and the
		// location inspector.
		ui.cardExpander = drv.cardExpander = oi.cardExpander = expander;
		Set(inspector, "cardExpander", expander);

		// first project, menu with settings, notifications
		var first = Add<GiveFirstQuest>("GiveFirstQuest", canvas);
		first.questPrefab = questP; first.mapView = mapView; first.sidePanel = oi;
		ui.menuPanel = Rect("MenuPanel", canvas);
		// The menu panel starts 1300 above the centre and inactive. The Menu button activates it
		// before calling MenuToggleAnimation, and the Close button saves the settings before
		// calling it.
		ui.menuPanel.localPosition = new Vector3(0f, 1300f, 0f);
		ui.menuPanel.gameObject.SetActive(false);
		oi.menuButton = Button("MenuButton", mapView, () => { ui.menuPanel.gameObject.SetActive(true); ui.MenuToggleAnimation(); }, "Menu");
		var settings = FillEmptyFields(Add<Settings>("Settings", ui.menuPanel));
		ui.settings = settings;
		settings.mixer = Mixer;
		// The game scene drops the language dropdown, which Menu_scene keeps.
		UnityEngine.Object.DestroyImmediate(settings.languageDropdown.gameObject);
		// This is the same -80 to 0 range that the menu scene's Slider helper gives its volume
		// sliders.
		settings.musicVolumeSlider.minValue = settings.sfxVolumeSlider.minValue = -80f;
		settings.musicVolumeSlider.maxValue = settings.sfxVolumeSlider.maxValue = 0f;
		settings.musicVolumeSlider.onValueChanged.AddListener(_ => settings.UpdateVolume());
		settings.sfxVolumeSlider.onValueChanged.AddListener(_ => settings.UpdateVolume());
		// The toggle's bool goes straight to the colour manager built at the top of the scene.
		settings.colourBlindToggle.onValueChanged.AddListener(colors.ColourBlindMode);
		Button("Feedback", ui.menuPanel, Add<FeedbackButton>("FeedbackButton", ui.menuPanel).Click, "Feedback");
		Button("CloseMenu", ui.menuPanel, () => { settings.SaveSettings(); ui.MenuToggleAnimation(); }, "Close");

		var notifications = FillEmptyFields(Add<Notifications>("Notifications", canvas));
		notifications.contentPanel.AddComponent<RectTransform>();
		// Get returns an object, so each field is cast to GameObject before it is moved under
		// contentPanel. Showing or hiding contentPanel then covers all of these children.
		foreach (var f in new[] { "board", "continueButton", "mainMenuButton" }) ((GameObject)Get(notifications, f)).transform.SetParent(notifications.contentPanel.transform, false);
		notifications.notificationText.transform.SetParent(notifications.contentPanel.transform, false);
		notifications.notificationImage.transform.SetParent(notifications.contentPanel.transform, false);
		// Continue only hides contentPanel. The main menu button starts hidden.
		OnClick(notifications.continueButton.AddComponent<Button>(), () => notifications.contentPanel.SetActive(false));
		notifications.mainMenuButton.SetActive(false);
		notifications.contentPanel.SetActive(false);
		var manager = FillEmptyFields(Add<NotificationManager>("NotificationManager", canvas));
		foreach (var f in new[] { "characterLoss", "crisisLoss", "survivalVictory", "questVictory", "populationVictory" })
		{
			// Each of the five outcome notifications gets a Notification with fadeStart 3, a Text
			// child, and starts inactive.
			var n = (GameObject)Get(manager, f);
			n.AddComponent<Notification>().fadeStart = 3f;
			Text("Text", n.transform);
			n.SetActive(false);
		}
		var notText = Add<NotificationText>("NotificationText", canvas);
		notText.notText = Add<TextMeshProUGUI>("Text", notText.transform);

		// tutorials on top of everything
		var tutorials = Tutorials(canvas, P);
		var starter = Add<TutorialStarter>("TutorialStarter", S);
		starter.tutorialToStart = "welcome";
		// This list is built last because it needs the die roll view, the inspector canvas, the
		// popup, the tutorial blocker and the notification panel, which all exist only at this
		// point.
		cam.GetComponent<CameraControl>().disablingObjects = new List<GameObject> { drv.gameObject, inspectorCanvas, popup.gameObject, tutorials.blocker, notifications.contentPanel };

		// the achievement banner lives on across scenes
		var achiever = Root("Achiever");
		var banner = achiever.gameObject.AddComponent<Achiever>();
		banner.unlockText = Add<TextMeshProUGUI>("UnlockText", achiever);
		banner.titleText = Add<TextMeshProUGUI>("TitleText", achiever);
		// The Achievement rect sits inside an AchievementHolder rect under the achiever.
		banner.achievement = Rect("Achievement", Rect("AchievementHolder", achiever));
		FillEmptyFields(banner);

		// Including inactive children catches buttons on hidden panels and prefabs. This runs
		// after everything else is built so that the tutorial buttons get the click sound too.
		foreach (var b in new[] { P, S }.SelectMany(t => t.GetComponentsInChildren<Button>(true))) b.onClick.AddListener(sfx.PlayUIClick);
		// The scene root is activated only after every field above has been assigned.
		S.gameObject.SetActive(true);
		achiever.gameObject.SetActive(true);
	}

	// Regions named after src/Resources/RegionContents: centre, and the location types their files fix to a spawn.
	static readonly (string, float, float, string[])[] Regions = { ("North", 0f, 6f, new[] { "Apartment" }), ("West", -16f, -15f, new string[0]),
		("South", 0f, -36f, new string[0]), ("East", 16f, -15f, new string[0]) };

	/// <summary>
	/// These clip names are handed to Clip in this order to fill the AudioManager's list.
	/// </summary>
	static readonly string[] Sounds = { "CardFlip", "assign_injury", "book_giving_a_skill", "click", "countdown-down-neutral_percussion-1", "crisis_triggers",
		"die-edge", "die-on-card", "drawing_a_boon", "drawing_a_crisis", "drawing_a_development", "drawing_the_explored_card-book",
		"drawing_the_explored_card-character", "drawing_the_explored_card-tool", "empty-card", "food", "food_reroll", "heartbeat_long", "hit_rat",
		"hit_threat", "losing_a_character", "losing_items", "move_pin", "new_ally_unlocked", "task_completed", "threat_being_removed", "threats_dealing_injuries" };
}
