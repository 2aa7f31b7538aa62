/*
 * Search card: every input is marked Spend and there is one DrawExplorationCard output per search
 * count; StartSpark sends a spark around the card and ends with an explosion.
 */
using UnityEngine;
using DG.Tweening;

public class SearchCard : ActionCard {

	public GameObject spark;
	public GameObject explosionPrefab;

	Vector3[] waypoints = new Vector3[]
    {
	    new Vector3(175f, -256f, 0f),
        new Vector3(175f, 256f, 0f),
        new Vector3(-175f, 256f, 0f),
        new Vector3(-175f, -256f, 0f)
    };

	public void Init(Search search) {
		titleText.text = I2.Loc.ScriptLocalization.Get("CardTitle/Search");

		inputs = new string[search.inputs.Count];
		inputUse = new string[search.inputs.Count];
		for (int i = 0; i < search.inputs.Count; i++)
		{
			inputs[i] = search.inputs[i];
			inputUse[i] = "Spend";
		}
		// searchCount fixes the number of outputs, e.g. 2 gives two draws.
		outputs = new string[search.searchCount];
		for (int i = 0; i < search.searchCount; i++) {
			outputs[i] = "DrawExplorationCard";
		}
	}

	public void StartSpark () {
		spark.SetActive(true);
		// The spark moves linearly through the four corner waypoints in local space over one
		// second, then ShowExplosion spawns the explosion at the card's position and destroys the
		// spark object.
		spark.transform.DOLocalPath(waypoints, 1f, PathType.Linear, PathMode.Full3D, 10).OnComplete(() => ShowExplosion());
	}

	public void ShowExplosion() {
		Instantiate(explosionPrefab, transform.position, Quaternion.identity);
		Destroy(spark);
	}
}
