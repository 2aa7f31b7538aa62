// Starts the game as Unity would: the menu scene first, then the player's commands from standard input, one a line.
// Usage: dotnet run --project example/Example.csproj [save folder] < commands.txt
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static void Main(string[] args)
	{
		if (args.Length > 0) Application.persistentDataPath = args[0];
		EngineHost.sceneBuilder = Scenes.Build;
		SceneManager.LoadScene("Menu_scene");
		Player.Run(1f);
		Console.WriteLine("Type help for the commands.");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length == 0) continue;
			Console.WriteLine("> " + line);
			Console.Write(Player.Do(line));
		}
	}
}
