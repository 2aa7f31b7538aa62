/*
 * Slides two wing transforms out along local X with DOTween and back to zero, and enables their
 * colliders to match. A static reference tracks the last wings opened, and opening another set
 * closes that one first. When a threat is present, only the explore wing opens and only its
 * collider is enabled.
 */
using UnityEngine;
using DG.Tweening;

public class EnableActionWings : MonoBehaviour
{
    [SerializeField] private Transform exploreWing;
    [SerializeField] private Transform restWing;
    
    [SerializeField] private float xValue;
    [SerializeField, Range(0f, 2f)] private float duration;

    private static EnableActionWings currentActionWings;

    public void Open(bool threatPresent)
    {
        // Closing the previous wings first means only one set stays spread at a time.
        if (currentActionWings) currentActionWings.Close();

        // The wings move in opposite directions: explore to -xValue, rest to +xValue.
        exploreWing.DOLocalMoveX(-xValue, duration);

        if (!threatPresent) restWing.DOLocalMoveX(xValue, duration);

        currentActionWings = this;
        EnableColliders(true, !threatPresent);
    }
    public void Close()
    {
        exploreWing.DOLocalMoveX(0, duration);
        restWing.DOLocalMoveX(0, duration);

        EnableColliders(false, false);
    }

    private void EnableColliders(bool exploreCollider, bool restCollider)
    {
        exploreWing.GetComponent<BoxCollider2D>().enabled = exploreCollider;
        restWing.GetComponent<BoxCollider2D>().enabled = restCollider;
    }
}
