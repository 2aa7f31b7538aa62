/*
 * Plays the opening. After 2 s the camera follows a curved path through the posters while the
 * black overlay fades out, and each poster fades in as its waypoint is reached. At the end the
 * screen fades to black, the overlay and board are hidden and the menu appears. With showIntro
 * false the menu shows at once. SkipIntro completes the "skippable" sequence and its callbacks.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;

public class Intro : MonoBehaviour {

	public Camera camera;
	public List<SpriteRenderer> posters;
	public Image blackBackground;
	public GameObject board;
	public GameObject menuCanvas;

	public static bool showIntro = true;
	void OnEnable () {

		if (showIntro == false) {
			blackBackground.gameObject.SetActive(false);
			board.SetActive(false);
			menuCanvas.SetActive(true);
			return;
		}

		Sequence fadeSequence = DOTween.Sequence();
		fadeSequence.SetId("skippable");
		fadeSequence.AppendInterval(2f);

		var path = new Vector3[posters.Count];

		for (int i = 0; i < posters.Count; i++) {
			// Keeps the camera's own z so the path only moves it across the poster plane.
			path[i] = new Vector3(posters[i].transform.position.x, posters[i].transform.position.y, camera.transform.position.z);
		}

		// Allows 6 s per poster; waypoint indices match posters because the path was built in the
		// same order.
		fadeSequence.Append(camera.transform.DOPath(path, posters.Count * 6, PathType.CatmullRom, PathMode.Full3D, 10).OnWaypointChange(WaypointChange));
		
		fadeSequence.Join(blackBackground.DOFade(0, 2));

		// Posters start transparent, and later ones get a higher sorting order so they draw over
		// earlier ones.
		int sortingOrder = 1;
		foreach (SpriteRenderer image in posters) {
			image.sortingOrder = sortingOrder;
			image.color = new Color(1, 1, 1, 0);
			sortingOrder++;
		}
		
		fadeSequence.Append(blackBackground.DOFade(1, 2));
		fadeSequence.AppendCallback(() => 
			blackBackground.gameObject.SetActive(false)
		);
		fadeSequence.AppendCallback(() => 
			board.SetActive(false)
		);
		fadeSequence.AppendCallback(() => 
			menuCanvas.SetActive(true)
		);
	}

	public void SkipIntro () {
		// Passing true fires the pending callbacks, so the overlay and board still hide and the
		// menu still shows.
		DOTween.Complete("skippable", true);
	}

	void WaypointChange(int index) {
		posters[index].DOFade(1, 2);
	}
}
