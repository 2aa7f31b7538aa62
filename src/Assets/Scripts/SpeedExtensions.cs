/*
 * Divides a duration by Time.timeScale: 1 at scale 2 gives 0.5.
 */
using UnityEngine;

public static class SpeedExtensions
{
    public static float AdjustForSpeed(this float duration)
    {
        return duration / Time.timeScale;
    }
}
