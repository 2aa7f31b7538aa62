// The end scenes (VictorySurvival_scene, VictoryQuest_scene, VictoryPopulation_scene, LossCrisis_scene, LossPartydeath_scene):
// the outcome's text fades in, then the game returns to the menu.
using UnityEngine;
using static SceneKit;

public static class EndScene
{
	public static void Build(string name)
	{
		var sprites = Sprites(null);
		var root = Root("Canvas");
		var cam = Add<Camera>("Main Camera", root);
		cam.tag = "MainCamera";
		var title = Text("Title", root, name.Replace("_scene", "").Replace("Victory", "Victory: ").Replace("Loss", "Loss: "));
		title.gameObject.AddComponent<Animation>();
		var fade = title.gameObject.AddComponent<TextAnimation>();
		fade.fadeIn = 0.5f;
		fade.fadeOut = 8f;
		var change = root.gameObject.AddComponent<ChangeSceneDelay>();
		change.sceneName = "Menu_scene";
		change.delay = 10f;
		Button("Continue", root, change, "ChangeScene", "Continue");
		sprites.gameObject.SetActive(true);
		root.gameObject.SetActive(true);
	}
}
