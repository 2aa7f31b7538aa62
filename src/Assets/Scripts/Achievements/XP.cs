/*
 * Event counters live on a shared `XP` instance. `GiveXP` adds to a running total kept in
 * PlayerPrefs under "XP", which starts from 0.
 */
using UnityEngine;

public class XP
{
    public static XP instance;

    public int countQuestsCompleted { get; set; }
    public int countNewItem { get; set; }
    public int countNewCharacter { get; set; }
    public int countThreatDefeated { get; set; }
    public int countCrisesAverted { get; set; }
    public int countHQLevels { get; set; }
    public int countFailGame { get; set; }
    public int countWinGame { get; set; }

    public static void GiveXP(int amount)
    {
        PlayerPrefs.SetInt("XP", PlayerPrefs.GetInt("XP", 0) + amount);
    }
}
