/*
 * Shows the number of failed crises as a row of lights, with the first GameProgress.failedCrises
 * images red and the rest white. The static methods reach the lights through the instance set in
 * Awake, so that object must have woken before they are called.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CrisisCounter : MonoBehaviour
{
	public List<Image> crisisLights;

	public static CrisisCounter instance;

	private void Awake()
	{
		instance = this;
	}

	private void OnEnable()
	{
		UpdateCrisisLights();
	}

	public static void UpdateCrisisLights()
	{
		for (int i = 0; i < instance.crisisLights.Count; i++)
		{
			if (i < GameProgress.failedCrises)
			{
				instance.crisisLights[i].color = Color.red;
			}
			else
			{
				instance.crisisLights[i].color = Color.white;
			}
		}
	}

	public static void UpdateCrisisLightsFade()
	{
		for (int i = 0; i < instance.crisisLights.Count; i++)
		{
			if (i < GameProgress.failedCrises)
			{
				instance.crisisLights[i].color = Color.red;
			}
			else
			{
				instance.crisisLights[i].DOColor(Color.white, 1f);
			}
		}
	}

	public void FlashCrisisLights()
	{
		int failedCrises = GameProgress.failedCrises;
		// Finishes any earlier flash at once, so its tweens can no longer recolor lights after the
		// reset to white below.
		DOTween.Complete("FlashLights");
		for (int i = 0; i < instance.crisisLights.Count; i++)
		{
			instance.crisisLights[i].color = Color.white;
		}
		for (int j = 0; j < instance.crisisLights.Count; j++)
		{
			if (j < failedCrises)
			{
				Sequence s = DOTween.Sequence();
				s.SetId("FlashLights");
				// Each red light starts half a second after the one before it, so the third light
				// begins at 1 second.
				s.SetDelay(j * 0.5f);
				s.Append(instance.crisisLights[j].DOColor(Color.red, 1f));
			}
		}
	}
}
