/*
 * Shows the food count on a reroll button every frame and slides the button between two horizontal
 * spots through NormalPosition.
 */
using UnityEngine;
using UnityEngine.UI;

public class RerollButton : MonoBehaviour {

    #region Serialized fields

    public Text rerollText;

    #endregion

    #region Private fields

    private bool normalPosition;
    private RectTransform rectTransform;

    #endregion

    #region Private methods

    private void Awake() {
        rectTransform = GetComponent<RectTransform>();
    }

    private void Update() {
        // Refreshed each frame, so the label follows GameProgress.food without any event.
        rerollText.text = GameProgress.food.ToString();
    }

    #endregion

    #region Public properties

    public bool NormalPosition {
        get { return normalPosition; }
        set {
            normalPosition = value;
            // True puts the button at x = -800 and false at x = 800, keeping y and z; the setter
            // relies on Awake having run first.
            rectTransform.localPosition = new Vector3(normalPosition ? -800 : 800,
                                                      rectTransform.localPosition.y,
                                                      rectTransform.localPosition.z);
        }
    }

    #endregion

}
