using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Each job test starts the game as a player would: a fresh engine, save folder and seed, the menu scene built by the example.
public abstract class JobTest : IDisposable
{
	protected JobTest()
	{
		EngineHost.Reset();
		// Each test gets its own save folder under the temp path, so a save from one test is never
		// loaded by another; Dispose removes it.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "jobs-" + Guid.NewGuid().ToString("N"));
		// A fixed seed makes the map, names and dice the same on every run.
		UnityEngine.Random.InitState(11);
		// Set before the menu scene loads, so that load builds the scene through Scenes.Build.
		EngineHost.sceneBuilder = Scenes.Build;
		SceneManager.LoadScene("Menu_scene");
		Player.Run(1f);
	}

	public void Dispose()
	{
		// Nothing may have been saved, so the folder can be missing.
		if (Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
	}

	protected static string Do(string command) => Player.Do(command);

	protected static string Scene => SceneManager.GetActiveScene().name;

	protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

	// Through the menu: a survivor named Alice in Oslo, no tutorial, New game; returns once the first turn waits for the player.
	protected static void StartNewGame(string name = "Alice")
	{
		foreach (var c in new[] { "click SkipIntro", "click Play", "type NameInput " + name, "type CityName Oslo", "click No", "click NewGame", "click SkipTweens" })
			Do(c);
		Assert.Equal("Game_scene", Scene);
	}
}
