/*
 * Drives a party slot's lock visuals. Open is a coroutine that shakes the lock, plays a sound,
 * turns the lock top, fades out the lock and background, and fades in the line. SetOpen and Close
 * switch straight to the open or locked state with no animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class PartySlot : MonoBehaviour 
{
	public Image backgroundImage;
	public Image lineImage;
	public Image lockTopImage;
	public Image lockBottomImage;

	public IEnumerator Open()
	{
		yield return new WaitForSeconds(1f);
		
		yield return lockTopImage.transform.parent.DOShakePosition(.25f, 10f).WaitForCompletion();

		SFX.Play("new_ally_unlocked");

		yield return lockTopImage.transform.DORotate(new Vector3(0f, 0f, 45f), 1f).WaitForCompletion();

		// These three fades run together and are not awaited; only the line fade below is.
		lockTopImage.DOFade(0f, 0.5f);
		lockBottomImage.DOFade(0f, 0.5f);
		backgroundImage.DOFade(0f, 0.5f);

		// Starting the line at zero alpha before enabling it keeps it from flashing at full colour
		// before the fade-in.
		lineImage.color = new Color(1f,1f,1f,0f);
		lineImage.enabled = true;

		yield return lineImage.DOFade(1f, 0.5f).WaitForCompletion();
	}

	public void SetOpen()
	{
		backgroundImage.enabled = false;
		lineImage.enabled = true;
		lockTopImage.enabled = false;
		lockBottomImage.enabled = false;
	}

	public void Close()
	{
		backgroundImage.enabled = true;
		lineImage.enabled = false;
		lockTopImage.enabled = true;
		lockBottomImage.enabled = true;
	}
}
