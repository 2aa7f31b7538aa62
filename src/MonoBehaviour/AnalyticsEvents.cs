/*
 * Sends named custom events to Unity Analytics when the game starts, loads, resolves a crisis,
 * takes an injury, loses a survivor, changes season, or ends. Most start, crisis and injury events
 * carry no payload. Season and win/lose events attach a snapshot built by GetGameData. That
 * snapshot reads static party, progress and HQ state at the moment of the call, so it reflects
 * whatever values those hold then.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class AnalyticsEvents {
    /// <summary>
    /// Builds a fresh dictionary on every call, so callers never share or mutate one snapshot. Each
    /// key is distinct, so none of the Add calls collide on a duplicate key. Counts come from the
    /// lists the party manager returns, and supply figures come from the HQ singleton.
    /// </summary>
    public static Dictionary<string, object> GetGameData() {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("food", GameProgress.food);
        // Counts every character card in the party, not only those in play.
        data.Add("partySize", PartyManager.allCharacterCards.Count);
        data.Add("injuries", PartyManager.GetAllInjuryCards().Count);
        data.Add("books", PartyManager.GetAllBookCards().Count);
        data.Add("items", PartyManager.GetAllModifierCards().Count);
        data.Add("supplyFood", HQ.instance.SupplyFood);
        data.Add("supplyCharacters", HQ.instance.SupplyCharacters);
        data.Add("supplyItems", HQ.instance.SupplyTotalItems);
        data.Add("level", GameProgress.HQLevel);
        data.Add("levelPer", GameProgress.populationPercentage);
        return data;
    }
    public static void NewGame() {
        string eventName = "newGame";
        Analytics.CustomEvent(eventName);
    }
    public static void LoadGame() {
        string eventName = "loadGame";
        Analytics.CustomEvent(eventName);
    }
    public static void CrisisFailure() {
        string eventName = "crisisFailure";
        Analytics.CustomEvent(eventName);
    }
    public static void CrisisSuccess() {
        string eventName = "crisisSuccess";
        Analytics.CustomEvent(eventName);
    }
    public static void InjuryTaken() {
        string eventName = "injuryTaken";
        Analytics.CustomEvent(eventName);
    }
    public static void SurvivorLost() {
        string eventName = "survivorLost";
        Analytics.CustomEvent(eventName);
    }
    public static void SeasonChange() {
        // The season name is appended to the event name, so each season reports as its own event,
        // for example "newSeason" followed by that name.
        string eventName = "newSeason" + GameProgress.seasonName;
        // Unlike the plain events above, this passes the game snapshot as event parameters.
        Analytics.CustomEvent(eventName, GetGameData());
    }
    public static void WinGameSurvival() {
        string eventName = "winGameSurvival";
        Analytics.CustomEvent(eventName, GetGameData());
    }
    public static void WinGameQuest() {
        string eventName = "winGameQuest";
        Analytics.CustomEvent(eventName, GetGameData());
    }
    public static void WinGamePopulation() {
        string eventName = "winGamePopulation";
        Analytics.CustomEvent(eventName, GetGameData());
    }
    public static void LoseGameCrisis() {
        string eventName = "loseGameCrisis";
        Analytics.CustomEvent(eventName, GetGameData());
    }
    public static void LoseGameCharacterLost() {
        string eventName = "loseGameCharacterLost";
        Analytics.CustomEvent(eventName, GetGameData());
    }
}
