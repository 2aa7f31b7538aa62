/*
 * Base fixture for the rule tests. The constructor clears the game's static state, gives each test
 * its own temp save folder, seeds Random with 7, and creates the managers; World() then builds the
 * shared five-location game. Make creates each component on an inactive object so setup runs
 * before it wakes, and Set writes fields by reflection, including private ones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// Each rule test starts from an empty engine, its own PlayerPrefs and save folder (deleted after), and a fixed seed.
public abstract class RulesTest : IDisposable
{
	/// <summary>
	/// The order fixes the indices in locs that tests rely on: Apartment 0 through Police Station
	/// 4.
	/// </summary>
	protected static readonly string[] Types = { "Apartment", "Library", "Camping Grounds", "Hospital", "Police Station" };
	protected List<Location> locs;
	protected Transform holder;
	protected GameObject locationPrefab;

	protected RulesTest()
	{
		EngineHost.Reset();
		EngineHost.sceneBuilder = null;
		// A GUID-named folder per test keeps saves from different tests apart; Dispose deletes it
		// with its contents.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "rules-" + Guid.NewGuid().ToString("N"));
		UnityEngine.Random.InitState(7);
		// Static state lasts across tests in one process, so lists, features, the location counter
		// and the HQ are reset here.
		MapGenerator.locations.Clear();
		ActiveFeatures.featureStates.Clear();
		Location.locationCount = 0;
		HQ.location = null;
		holder = new GameObject("Prefabs").transform;
		// The holder is inactive, so prefabs made under it stay dormant, while copies from
		// Instantiate land at the root and are active.
		holder.gameObject.SetActive(false);
		Make<SpriteManager>("SpriteManager", s => s.spriteList = new List<Sprite>());
		Make<AudioManager>("AudioManager", a => a.sounds = new List<AudioClip>());
		MapGenerator.instance = Make<MapGenerator>("MapGenerator", m => { m.linePrefab = Make<ConnectionLine>("Line", null, holder).gameObject; m.enabled = false; });
	}

	public void Dispose() => Directory.Delete(Application.persistentDataPath, true);

	// A component on a new object, set up before it wakes (under parent, or at the root).
	protected static T Make<T>(string name, Action<T> init = null, Transform parent = null) where T : Component
	{
		var go = new GameObject(name);
		// Unity delays Awake and OnEnable on an inactive object, so they run at SetActive(true)
		// after init has set the fields.
		go.SetActive(false);
		go.transform.SetParent(parent);
		var c = go.AddComponent<T>();
		init?.Invoke(c);
		go.SetActive(true);
		return c;
	}

	protected static void Set(object o, string field, object value)
	{
		// Walks up the base types because GetField with Instance flags doesn't return private
		// fields declared in a base class; if no type has the field, t becomes null and the call
		// throws.
		for (var t = o.GetType(); ; t = t.BaseType)
		{
			var f = t.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (f != null) { f.SetValue(o, value); return; }
		}
	}

	protected GameObject LocationPrefab()
	{
		// The prefab is also kept in locationPrefab for tests that instantiate it or hand it to
		// SaveManager.
		return locationPrefab = Make<Location>("Location", l =>
		{
			// One SpriteRenderer serves as both illustration and frame.
			l.srIllustration = l.srFrame = l.gameObject.AddComponent<SpriteRenderer>();
			l.locationMarker = new GameObject("Marker");
			l.locationMarker.transform.SetParent(l.transform);
		}, holder).gameObject;
	}

	// A road of five locations, one of each type in Types, 10 apart; the game's objects that its rules touch, a new game and a party.
	protected void World()
	{
		var prefab = LocationPrefab();
		locs = Types.Select((t, i) =>
		{
			// Instances sit at x = 0, 10, 20, 30 and 40.
			var l = UnityEngine.Object.Instantiate(prefab, new Vector3(i * 10f, 0f, 0f), Quaternion.identity).GetComponent<Location>();
			l.LocationText = t;
			// saveID equals the index, which the save test compares after loading.
			l.saveID = i;
			return l;
		}).ToList();
		// Links neighbours into the 0-1-2-3-4 row, which makes four roads.
		for (int i = 1; i < locs.Count; i++) locs[i - 1].AddNeighbor(locs[i]);
		MapGenerator.locations.AddRange(locs);
		MapGenerator.regions = new[] { Region("North", 0, 1, 2, 3), Region("West", 4) };
		Make<HQ>("HQ", h =>
		{
			h.hqButton = h.gameObject.AddComponent<Button>();
			h.foodSupplyCardText = Make<Text>("Food", null, h.transform);
			h.itemSupplyCardText = Make<Text>("Items", null, h.transform);
			h.characterSupplyCardText = Make<Text>("Characters", null, h.transform);
		});
		Make<MapTexture>("Map", m =>
		{
			m.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material();
			m.textureList = Enumerable.Range(0, 4).Select(i => new Texture()).ToList();
		});
		Make<FocusOnLocation>("Main Camera", f =>
		{
			f.gameObject.AddComponent<Camera>();
			f.tag = "MainCamera";
			f.disablingObjects = new List<GameObject>();
		});
		Make<MarkerMovement>("Marker");
		// Five lights, one per crisis before the loss.
		Make<CrisisCounter>("CrisisCounter", c => c.crisisLights = Enumerable.Range(0, 5).Select(i => Make<Image>("Light", null, c.transform)).ToList());
		Make<Notifications>("Notifications", n =>
		{
			// The same object stands for both the panel and the continue button.
			n.contentPanel = n.continueButton = new GameObject("Panel");
			n.notificationText = n.gameObject.AddComponent<Text>();
		});
		GameProgress.Init();
		Achiever.Init();
		// Fresh queue and list, so nothing from earlier tests remains.
		Achiever.achievementQueue = new Queue<AchievementID>();
		UniqueCrisisGeneration.usedCrises = new List<string>();
		// Ada is the only main character, and removing her brings the party-death loss.
		var main = new CharacterData { name = "Ada", gender = "Female", mainCharacter = true, dieIcons = DieGenerator.Generate(), dieIcons2 = DieGenerator.Generate() };
		PartyManager.allCharacterCards = new List<CharacterData> { main };
		LocationMouseEvents.currentLocation = locs[0];
	}

	Region Region(string name, params int[] indices)
	{
		var r = Make<Region>(name);
		r.locations = indices.Select(i => locs[i]).ToList();
		return r;
	}

	protected static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
}
