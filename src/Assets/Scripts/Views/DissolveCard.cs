/*
 * Shrinks the object to zero while each active child Image fades out over the same duration.
 * Returns the joined sequence so callers can chain or await it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DissolveCard : MonoBehaviour
{
    public Tween DissolveAnimation(float duration)
    {
        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOScale(Vector3.zero, duration));
        foreach (Image image in GetComponentsInChildren<Image>())
            seq.Join(image.DOFade(0f, duration));
        return seq;
    }
}
