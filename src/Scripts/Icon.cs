/*
 * Tints this object's Image with the colour registered under "Icon_" plus its name.
 */
using UnityEngine;
using UnityEngine.UI;

public class Icon : MonoBehaviour {

	public void Colorize () {
		Image icon = GetComponent<Image>();

		icon.color = ColorManager.GetColor("Icon_" + transform.name);
	}
}
