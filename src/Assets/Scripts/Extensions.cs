/*
 * List helpers draw from Unity's Random. The movement helpers build DOTween sequences that
 * overshoot a target and settle back on it.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public static class Extensions
{
    public static T SelectRandom<T>(this List<T> list)
    {
        // An empty list gives `default(T)`, which is null for reference types.
        if (list.Count == 0)
            return default(T);
        return list[Random.Range(0, list.Count)];
    }

    public static void Shuffle<T>(this List<T> list)
    {
        // Fisher–Yates in place. Unity's integer `Random.Range` excludes its upper bound, so j
        // runs from 0 to i.
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T t = list[i];
            list[i] = list[j];
            list[j] = t;
        }
    }

    public static bool IsSameOrSubclassOf<T>(this object o)
    {
        return o is T;
    }

    // Moves past the target by a tenth of the way, then settles back on it.
    public static Sequence DOLocalMovePunch(this Transform transform, Vector3 target, float duration, float delay = 0, float stagger = 0)
    {
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(delay + stagger);
        // The overshoot is measured from the position at call time, not after the delay. Moving
        // from 0 to 10 reaches 11 in 70% of the duration, then 10 in the rest.
        seq.Append(transform.DOLocalMove(target + (target - transform.localPosition) * 0.1f, duration * 0.7f));
        seq.Append(transform.DOLocalMove(target, duration * 0.3f));
        return seq;
    }

    public static Sequence DOLocalMovePunchSidePanel(this Transform transform, Vector3 target, float duration, float delay)
    {
        Sequence seq = transform.DOLocalMovePunch(target, duration, delay);
        // The id lets callers find or kill these sequences through DOTween.
        seq.SetId("MovePunchSidePanel");
        return seq;
    }

    public static Sequence DOMovePunch(this Transform transform, Vector3 target, float duration)
    {
        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOMove(target + (target - transform.position) * 0.1f, duration * 0.7f));
        seq.Append(transform.DOMove(target, duration * 0.3f));
        return seq;
    }
}
