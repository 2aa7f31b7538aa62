/*
 * Shows a short-lived UI popup. Enabling it resets every child Image and Text to opaque white,
 * then after fadeStart seconds fades them all to transparent over fadeTime, and the image fades
 * deactivate the object when they finish.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Notification : MonoBehaviour {

    public float fadeStart;
    private float fadeTime = 1f;

    public void SetText(string t)
    {
        GetComponentInChildren<Text>().text = t;
    }

    void OnEnable()
    {
        Color white = Color.white;
        Image[] images = GetComponentsInChildren<Image>();
        foreach (Image i in images)
        {
            i.color = white;
        }
        Text[] texts = GetComponentsInChildren<Text>();
        foreach (Text t in texts)
        {
            t.color = white;
        }
        // Invoke calls the method by its string name after fadeStart seconds, so renaming
        // StartFadeOut breaks this.
        Invoke("StartFadeOut", fadeStart);
        
    }

    void StartFadeOut()
    {
        Image[] images = GetComponentsInChildren<Image>();
        foreach (Image i in images)
        {
            // Close is attached to each image's fade, so it runs once per Image. If there are no
            // child Images, nothing deactivates the object.
            i.DOFade(0f, fadeTime).OnComplete(Close);
        }
        Text[] texts = GetComponentsInChildren<Text>();
        foreach (Text t in texts)
        {
            // Text fades have no callback, so hiding the object depends on the image fades.
            t.DOFade(0f, fadeTime);
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
