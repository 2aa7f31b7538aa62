/*
 * Paints a die's face icons onto its first eight child images in a fixed group order, and keeps
 * the die under its parent each frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class PartyDie : MonoBehaviour {

	public Transform dieParent;

	public void SetIcons(List<string> icons){
		List<string> sortedIcons = new List<string>(icons.ToList());
        // False sorts before true, giving: other names, Combat, Production, Learning, Life, Empty,
        // Food, with input order kept within each group.
        sortedIcons = sortedIcons.OrderBy(x => x == "Food").ThenBy(x => x == "Empty").ThenBy(x => x == "Life").ThenBy(x => x == "Learning").ThenBy(x => x == "Production").ThenBy(x => x == "Combat").ToList();

		// Needs at least eight icons and eight children; a name with no sprite hides its image.
		for (int i = 0; i < 8; i++) {
			Transform child = this.transform.GetChild(i);
			Sprite sprite = SpriteManager.GetSprite("Icon_" + sortedIcons[i]);

			Image image = child.GetComponent<Image>();
			if(sprite != null){
				image.enabled = true;
				image.sprite = sprite;
				image.color = ColorManager.GetColor(sortedIcons[i]);
			} else{
				image.enabled = false;
			}
		}
	}

	public void SetIconRotation(bool horizontal){

		float rotation = horizontal ? 0f : 270f;

		foreach (Transform child in this.transform) {
			child.localEulerAngles = new Vector3(0f,0f,rotation);
		}
	}
		
	void Update () {
		if(dieParent != null){
    		this.transform.position = new Vector3(dieParent.transform.position.x, 0f, 0f);
        	this.transform.localPosition = new Vector3(this.transform.localPosition.x, -260f, 0f);
		}
    }
}
