/*
 * Holds a single static TextMeshPro label. Show sets localized text, size and color, then fades it
 * in over 0.3 seconds, and Hide fades it out. Both need Awake to have set the instance first.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using I2.Loc;

public class NotificationText : MonoBehaviour {

    public TextMeshProUGUI notText;
    public static NotificationText instance;

    void Awake()
    {
        instance = this;
        // Turning off raycast targeting keeps the label from blocking clicks on UI beneath it.
        instance.notText.raycastTarget = false;
    }

    public static void Show(string text, Color color, int fontSize = 75)
    {
        instance.notText.text = ScriptLocalization.Get(text);
        instance.notText.fontSize = fontSize;
        // Alpha starts at zero so the fade below always animates in from invisible.
        instance.notText.color = new Color(color.r, color.g, color.b, 0);
        instance.notText.DOFade(1f, 0.3f);
        
    }

    public static void Hide()
    {
        instance.notText.DOFade(0f, 0.3f);
    }
}
