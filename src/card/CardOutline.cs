/*
 * Shows or hides an outline image, pulsing it green with an endless yoyo alpha fade while shown.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CardOutline : MonoBehaviour
{
	public Image image;

	public void SetEnabled(bool isEnabled)
	{
		image.enabled = isEnabled;

		if (isEnabled)
		{
			// Stops any running fade first so repeated enabling doesn't stack looping tweens.
			image.DOKill();

			image.color = Color.green;
			image.DOFade(0.25f, 0.75f).SetLoops(-1, LoopType.Yoyo);
		}
	}

	public void SetColor(Color color)
	{
		image.color = color;
	}
}
