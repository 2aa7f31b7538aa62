/*
 * Fills a help entry with an icon sprite and a localized title and description, and fades the
 * entry out before destroying it.
 */
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;

public class IconHelp : MonoBehaviour {

    public UnityEngine.UI.Image iconImage;
    public TextMeshProUGUI helpText;
    public TextMeshProUGUI titleText;

    public void Init (string icon, string text) {
        iconImage.sprite = SpriteManager.GetSprite("Icon_" + icon);

        // Both texts use "IconHelp/" keys, and the description key appends "Help", so "Food" gives
        // "IconHelp/FoodHelp".
        string title = "<b><u>" + ScriptLocalization.Get("IconHelp/" + text) + "</u></b>" + "\n";
        string descr = ScriptLocalization.Get("IconHelp/" + text + "Help");

        titleText.text = title;
        helpText.text = descr;
    }

    public void Remove () {
        if (transform != null) {
            // Running tweens are finished first, with their callbacks, so the fade starts from
            // their end state.
            DOTween.Complete(transform, true);
            var oldImages = GetComponentsInChildren<UnityEngine.UI.Image>();
            var oldTMPtexts = GetComponentsInChildren<TextMeshProUGUI>();
            Sequence fadeSequence = DOTween.Sequence();
            foreach (var image in oldImages) {
                // All fades start together: texts clear in 0.1 s and images in 0.25 s, and then
                // the object is destroyed.
                fadeSequence.Insert(0, image.DOFade(0, 0.25f));
            }

            foreach (var tmpText in oldTMPtexts) {
                fadeSequence.Insert(0, tmpText.DOFade(0, 0.1f));
            }

            fadeSequence.OnComplete(() => Destroy(gameObject));
        }
    }
}
