/*
 * A press on this object finishes all tweens tagged skippable at once, without firing their
 * callbacks.
 */
using DG.Tweening;

using UnityEngine;
using UnityEngine.EventSystems;

public class SkipTweensOnClick : MonoBehaviour, IPointerDownHandler {
    
    #region Public methods

    public void OnPointerDown(PointerEventData eventData) {
        DOTween.Complete("skippable", false);
    }

    #endregion

}
