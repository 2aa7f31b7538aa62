/*
 * Moves this object with DOTween tweens to yPosValue units below a location, at the main camera's
 * z, either to one location or through a path in turn. Both moves are skipped while any object in
 * disablingObjects is active.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class FocusOnLocation : MonoBehaviour
{
    float duration = 0.5f;
    float yPosValue = 15;
    float xRotValue = 320;

    public List<GameObject> disablingObjects;
    public static FocusOnLocation instance;
    public bool isFocusing;
    void Awake()
    {
        instance = this;
        isFocusing = false;
    }

    public void Focus(Location loc)
    {
        foreach(GameObject o in disablingObjects)
        {
            if (o.activeSelf) return;
        }

        Vector2 pos = loc.transform.position;

        // A location at (10, 40) gives a target of (10, 25), reached over 0.5 seconds.
        transform.DOMove(new Vector3(pos.x, pos.y - yPosValue, Camera.main.transform.position.z), duration);
    }

    public void FocusThroughPath(List<Location> path)
    {
        foreach (GameObject o in disablingObjects)
        {
            if (o.activeSelf) return;
        }

        // Appended moves play one after another, so a three-stop path takes 1.5 seconds.
        var seq = DOTween.Sequence();

        for (int i = 0; i < path.Count; i++)
        {
            Vector2 pos = path[i].transform.position;
            seq.Append(transform.DOMove(new Vector3(pos.x, pos.y - yPosValue, Camera.main.transform.position.z), duration));
        }
    }

    private void DisableFocus()
    {
        isFocusing = false;
    }
}
