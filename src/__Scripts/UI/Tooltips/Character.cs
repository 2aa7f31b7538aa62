/*
 * Holds a character card's name and illustration: the names are read from or written to Text
 * components, and setting Illustration stores the sprite name and swaps this object's Image sprite
 * through SpriteManager.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Character : MonoBehaviour
{
	public string gender;
	public Text nameText;
	private string illuName;
	public Image illu;
	public Text nameInput;

	public string NameInput
	{
		get
		{
			return nameInput.text;
		}
	}

	public string Name
	{
		get
		{
			return nameText.text;
		}
		set
		{
			nameText.text = value;
		}
	}

	public string Illustration
	{
		get
		{
			return illuName;
		}
		set
		{
			illuName = value;
			GetComponent<Image>().sprite = SpriteManager.GetSprite(illuName);
		}
	}

	private void Start()
	{
	}
}
