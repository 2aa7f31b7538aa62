/*
 * Highlights the card that last entered this trigger: the card highlighted before it loses its
 * outline and shrinks to 0.7 scale, and the new card gains its outline and grows to 0.85 over half
 * a second.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class CharCreationCollider : MonoBehaviour {

	public GameObject cardEnter;
	GameObject cardExit;

	void OnTriggerEnter2D (Collider2D other)
	{
		if (cardExit != null)
		{
			cardExit.transform.FindChild("Outline").GetComponent<Image>().enabled = false;
			cardExit.transform.DOScale (new Vector3(.7f, .7f, 0), 0.5f);
		}


		cardEnter = other.gameObject;
		cardEnter.transform.FindChild("Outline").GetComponent<Image>().enabled = true;
		cardEnter.transform.GetComponent<CardOutline>().SetEnabled(true);

		cardEnter.transform.DOScale (new Vector3(.85f, .85f, 0), 0.5f);
		// Remembered so the next entry can undo this highlight; cardExit starts null, so the first
		// entry skips that reset.
		cardExit = cardEnter;

	}

}
