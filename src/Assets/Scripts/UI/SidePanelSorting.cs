using UnityEngine;
using System.Collections.Generic;

public class SidePanelSorting : MonoBehaviour {
	public List<Card> cards;
	public Transform parent;

	int cardOffset = 89;

	// Use this for initialization
	void Start () {
		foreach(Transform child in parent) {
			cards.Add(child.GetComponent<Card>());
		}

		for(int i = 0; i < cards.Count; i++) {
			cards[i].transform.localPosition = new Vector3(0, -i * cardOffset, 0);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
