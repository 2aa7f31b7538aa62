// Builds the scene that SceneManager.LoadScene asks for, as Unity would load it from its scene file.
public static class Scenes
{
	public static void Build(string name)
	{
		if (name == "Menu_scene") MenuScene.Build();
		else if (name == "Game_scene") GameScene.Build();
		else EndScene.Build(name);
	}
}
