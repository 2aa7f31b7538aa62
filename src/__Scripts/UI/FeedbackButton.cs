/*
 * Opens an external survey page in the browser when clicked.
 */
using DG.Tweening;
using UnityEngine;

public class FeedbackButton : MonoBehaviour
{
	public void Click()
	{
		Application.OpenURL("https://www.surveymonkey.com/r/VMKT2PC");
	}
}
