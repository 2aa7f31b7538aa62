/*
 * Holds the run's global state in static fields: turn and season counters, food, HQ population and
 * level, crisis and development odds, and the two quest lines. Init resets everything for a new
 * game and reads quest counts from JSON resources. Load calls Init(true) and then overwrites the
 * saved fields, while Save copies those same fields into a SaveGameProgress. AdvanceTurn,
 * AddPopulationToHQ, AdvanceQuest and CrisisFailure move the game forward, and each can end it by
 * deleting the save file and switching to a victory or loss scene. AdvanceTurn also writes the
 * save after each turn that does not end the game.
 */
using UnityEngine;
using DG.Tweening;

public static class GameProgress
{
    public static bool tutorialEnabled = true;

    /// <summary>
    /// Init replaces this with a fresh XP and Load with the saved one, and XP.instance is set to
    /// the same object each time.
    /// </summary>
    public static XP xp;

    public static int completeQuestCount;
    public static bool skilledCharacters;
    public static int movement;
    public static int partySize;
    public static int food;
    public static int starvationStreak;
    public static int HQLevel;
    public static int currentPopulation;
    public static int maxPopulation;
    public static float populationPercentage;
    public static int currentTurn;
    public static int seasonProgress;
    public static int currentSeasonLength;
    public static int season;
    public static string seasonName;
    public static bool movedThisTurn;

    public static float developmentChance;
    public static float developmentIncrease;

    public static float developmentBoonChance;
    public static float developmentBoonIncrease;

    public static float crisisChance;
    public static float crisisIncrease;

    public static float uniqueCrisisChance;

    public static Quest currentQuestLine1;
    public static Quest currentQuestLine2;

    public static int currentQuestNumberLine1;
    public static int currentQuestNumberLine2;

    /// <summary>
    /// Lookup tables filled by Init: seasonLength and seasonNames are indexed by season (0 to 3),
    /// and popCap by HQLevel (0 to 5).
    /// </summary>
    static int[] seasonLength = new int[4];
    static string[] seasonNames = new string[4];
    static int[] popCap = new int[6];

    static int springLength = 30;
    static int summerLength = 60;
    static int autumnLength = 30;
    static int winterLength = 60;

    static float rotation = 0f;

    /// <summary>
    /// Number of entries in each quest line's JSON "Quests" array, read in Init. They are not
    /// saved, so Load relies on its Init call to set them.
    /// </summary>
    static int questsInLine1 = 0;
    static int questsInLine2 = 0;

    public static int failedCrises;
    public static float explorationSeasonEffect = 25f;


    /// <summary>
    /// Per-season factor applied to each location's base threat chance, indexed by season with 0 as
    /// spring.
    /// </summary>
    static float[] seasonThreatMultiplier = {0.8f, 1f, 0.7f, 0.6f};
    /// <summary>
    /// Clone of the starting values. Init copies it back so an override from an earlier game does
    /// not carry into the next one.
    /// </summary>
    static readonly float[] normalSeasonThreatMultiplier = (float[])seasonThreatMultiplier.Clone();

    public static bool hqLeveledUp;

    static void InitTestingValues()
    {
        tutorialEnabled = false;
        skilledCharacters = false;
        movement = 10;
        partySize = 3;
        developmentChance = 0f;
        developmentIncrease = 1f;

        developmentBoonChance = 0f;
        developmentBoonIncrease = 1f;
        crisisChance = 0f;
        crisisIncrease = 1f;

        uniqueCrisisChance = 40f;

        failedCrises = 0;
        //MAX POP CAP
        popCap[0] = 15;
        popCap[1] = 25;
        popCap[2] = 50;
        popCap[3] = 70;
        popCap[4] = 100;
        popCap[5] = 1000;

        food = 100;
    }
                
    /// <summary>
    /// Init(true) runs first so the lookup tables, quest counts and feature-based threat
    /// multipliers are set without creating new quests. Fields that Save does not store, such as
    /// developmentIncrease, uniqueCrisisChance and movedThisTurn, keep Init's defaults.
    /// </summary>
    public static void Load(SaveGameProgress sgp)
    {
        Init(true);
        xp = sgp.xp;
        XP.instance = xp;
        currentQuestLine1 = sgp.quest1;
        currentQuestLine2 = sgp.quest2;
        currentQuestNumberLine1 = sgp.currentQuestNumberLine1;
        currentQuestNumberLine2 = sgp.currentQuestNumberLine2;

        completeQuestCount = sgp.completeQuestCount;
        skilledCharacters = sgp.skilledCharacters;
        movement = sgp.movement;
        partySize = sgp.partySize;
        food = sgp.food;
        starvationStreak = sgp.starvationStreak;
        HQLevel = sgp.HQLevel;
        currentPopulation = sgp.currentPopulation;
        failedCrises = sgp.failedCrises;
        currentTurn = sgp.currentTurn;
        seasonProgress = sgp.seasonProgress;
        season = sgp.season;

        developmentChance = sgp.developmentChance;
        developmentBoonChance = sgp.developmentBoonChance;
        crisisChance = sgp.crisisChance;
        crisisIncrease = sgp.crisisIncrease;

        // Derived values are rebuilt from the loaded HQLevel and season rather than saved. For
        // example, HQLevel 1 with 10 people gives maxPopulation 25 and 40 percent.
        maxPopulation = popCap[HQLevel];
        populationPercentage = ((float)currentPopulation / (float)maxPopulation) * 100f;
        currentSeasonLength = seasonLength[season];
        seasonName = seasonNames[season];
        MapTexture.ChangeMapTexture(season);
    }

    /// <summary>
    /// Copies exactly the fields that Load reads back, so a new saved field needs a line here, a
    /// line in Load and a property in SaveGameProgress.
    /// </summary>
    public static SaveGameProgress Save()
    {
        SaveGameProgress sgp = new SaveGameProgress();
        sgp.xp = xp;
        sgp.quest1 = currentQuestLine1;
        sgp.quest2 = currentQuestLine2;
        sgp.currentQuestNumberLine1 = currentQuestNumberLine1;
        sgp.currentQuestNumberLine2 = currentQuestNumberLine2;
        sgp.completeQuestCount = completeQuestCount;
        sgp.skilledCharacters = skilledCharacters;
        sgp.movement = movement;
        sgp.partySize = partySize;
        sgp.food = food;
        sgp.starvationStreak = starvationStreak;
        sgp.HQLevel = HQLevel;
        sgp.currentPopulation = currentPopulation;
        sgp.failedCrises = failedCrises;
        sgp.currentTurn = currentTurn;
        sgp.seasonProgress = seasonProgress;
        sgp.season = season;
        sgp.developmentChance = developmentChance;
        sgp.developmentBoonChance = developmentBoonChance;
        sgp.crisisChance = crisisChance;
        sgp.crisisIncrease = crisisIncrease;

        return sgp;
    }

    public static void Init(bool skipNewQuests = false)
    {
        xp = new XP();
        XP.instance = xp;

        // Restores the default multipliers before the BountifulFields drawback check. When that
        // feature is active, every season's multiplier becomes 1.
        normalSeasonThreatMultiplier.CopyTo(seasonThreatMultiplier, 0);
        if(ActiveFeatures.GetFeatureState(ActiveFeature.BountifulFields_Drawback))
        {
            seasonThreatMultiplier[0] = 1f;
            seasonThreatMultiplier[1] = 1f;
            seasonThreatMultiplier[2] = 1f;
            seasonThreatMultiplier[3] = 1f;
        }

        completeQuestCount = 0;
        hqLeveledUp = false;
        skilledCharacters = false;
        movement = 1;
        partySize = 3;
        developmentChance = 0f;
        developmentIncrease = 1f;

        developmentBoonChance = 0f;
        developmentBoonIncrease = 1f;
        crisisChance = 0f;
        crisisIncrease = 1f;

        uniqueCrisisChance = 40f;

        movedThisTurn = false;

        seasonLength[0] = springLength;
        seasonLength[1] = summerLength;
        seasonLength[2] = autumnLength;
        seasonLength[3] = winterLength;

        seasonNames[0] = "Spring";
        seasonNames[1] = "Summer";
        seasonNames[2] = "Autumn";
        seasonNames[3] = "Winter";

        popCap[0] = 15;
        popCap[1] = 25;
        popCap[2] = 50;
        popCap[3] = 70;
        popCap[4] = 100;
        popCap[5] = 1000;

        food = 8;
        starvationStreak = 0;

        HQLevel = 0;
        currentPopulation = 0;
        maxPopulation = popCap[0];
        populationPercentage = 0f;

        currentTurn = 1;

        seasonProgress = 1;
        currentSeasonLength = springLength;
        season = 0;
        seasonName = seasonNames[season];
        failedCrises = 0;

        string fileName = "Line_1_Quests";

        // Only the length of each file's "Quests" array is kept, and it decides when AdvanceQuest
        // reaches the end of a line.
        TextAsset data = Resources.Load("Quests/" + fileName) as TextAsset;
        SimpleJSON.JSONNode node = SimpleJSON.JSON.Parse(data.text);
        questsInLine1 = node["Quests"].Count;

        fileName = "Line_2_Quests";

        data = Resources.Load("Quests/" + fileName) as TextAsset;
        node = SimpleJSON.JSON.Parse(data.text);
        questsInLine2 = node["Quests"].Count;
        if(skipNewQuests == false)
        {
            currentQuestNumberLine1 = 0;
            currentQuestNumberLine2 = 0;
            currentQuestLine1 = new Quest();
            currentQuestLine1.Init(1, 0);
            currentQuestLine2 = null;
        }
    }

    public static void IncreaseDevelopmentDrawChance(float amount = 1f)
    {
        // Grows linearly by amount times the increase factor. With factor 1, each AdvanceTurn adds
        // 1 point.
        developmentChance += amount * developmentIncrease;
    }

    public static void IncreaseDevelopmentBoonChance(float amount = 1f)
    {
        developmentBoonChance += amount * developmentBoonIncrease;
    }

    public static float GetSeasonRotation()
    {
        // Each season spans 90 degrees, split evenly over its turns, then the angle is offset by
        // 135 and negated. For example, season 1, length 60, progress 30 gives (90 + 45 - 135) *
        // -1 = 0, and season 0, length 30, progress 1 gives 132.
        rotation = (season * 90f + 90f/(float)seasonLength[season] * seasonProgress - 135f) * -1f;
        // NaN appears while the length table is still zero before Init: 90/0 is infinity, and
        // infinity times a zero progress is NaN. The angle for season 0 at progress 0 is returned
        // instead.
        if(float.IsNaN(rotation))
        {
            return 135f;
        }
        return rotation;
    }

    /// <summary>
    /// Adds people and, on reaching the current cap, raises HQLevel by one and carries the excess
    /// over. For example, level 0 (cap 15) with 12 people plus 5 gives 17, which is at least 15, so
    /// leftover is 2, the level becomes 1, max is 25 and the percentage is 8. At most one level is
    /// gained per call.
    /// </summary>
    public static void AddPopulationToHQ(int amount)
    {
        currentPopulation += amount;
        if(currentPopulation >= popCap[HQLevel])
        {
            xp.countHQLevels += 1;
            int leftover = currentPopulation - popCap[HQLevel];
            HQLevel++;
            hqLeveledUp = true;
            currentPopulation = leftover;
            if(UI.instance != null)
                UI.instance.hq.UpdateModels();

            // Reaching level 5, the last popCap index, wins the game. The method still runs on and
            // sets maxPopulation to popCap[5].
            if(HQLevel >= popCap.Length - 1)
            {
                AnalyticsEvents.WinGamePopulation();
                SaveManager.DeleteSaveGame();
                EndGame.ChangeScene("VictoryPopulation_scene");
            }
        }
        maxPopulation = popCap[HQLevel];
        populationPercentage = ((float)currentPopulation / (float)maxPopulation) * 100f;
    }

    public static void RemovePopulationFromHQ(int amount)
    {
        // Clamped to between zero and the current cap, so removing more people than exist leaves 0
        // and never lowers HQLevel.
        currentPopulation = Mathf.Clamp(currentPopulation - amount, 0, popCap[HQLevel]);
        maxPopulation = popCap[HQLevel];
        populationPercentage = ((float)currentPopulation / (float)maxPopulation) * 100f;
    }

    /// <summary>
    /// On a season's last turn this moves to the next season with progress reset to 1, or after
    /// winter ends the game in a survival victory. Otherwise it counts progress up. The save is
    /// written at the end, so the winning turn returns before saving.
    /// </summary>
    public static void AdvanceTurn()
    {
        movedThisTurn = false;
    
        currentTurn++;

        IncreaseDevelopmentDrawChance(1f);

        if(seasonProgress >= currentSeasonLength)//Season has changed.
        {
            if(season == 3)//Game won!
            {
                AnalyticsEvents.WinGameSurvival();
                SaveManager.DeleteSaveGame();
                EndGame.ChangeScene("VictorySurvival_scene");
                return;
            }
            else
            {
                seasonProgress = 1;
                season++;
                // Crisis growth rises with the season: 2 in summer, 3 in autumn and 4 in winter.
                crisisIncrease = 1f + season;
                MapTexture.ChangeMapTexture(season);

                // Spring has no case because season only moves forward from 0 here.
                switch(season)
                {
                    case 1:
                        Notifications.OpenNotification("SeasonChangeSummer");
                        break;
                    case 2:
                        Notifications.OpenNotification("SeasonChangeFall");
                        break;
                    case 3:
                        Notifications.OpenNotification("SeasonChangeWinter");
                        break;
                }

                currentSeasonLength = seasonLength[season];
                seasonName = seasonNames[season];
                AnalyticsEvents.SeasonChange();
                // Applies the new season's threat multiplier to every map location.
                UpdateThreatChances();
            }
           
        }
        else
        {
            seasonProgress++;
        }
        SaveManager.Save();
    }

    public static Quest AdvanceQuest(int line)
    {
        completeQuestCount++;
        xp.countQuestsCompleted += 1;
        if(line == 1)
        {
            if(currentQuestNumberLine1 >= questsInLine1 - 1)
            {
                AnalyticsEvents.WinGameQuest();
                SaveManager.DeleteSaveGame();
                EndGame.ChangeScene("VictoryQuest_scene");
            }
            else
            {
                currentQuestNumberLine1++;
                currentQuestLine1 = new Quest();
                currentQuestLine1.Init(1, currentQuestNumberLine1);
                return currentQuestLine1;
            }
        }
        else
        {
            if(currentQuestLine2 == null)
            {
                currentQuestLine2 = new Quest();
                currentQuestLine2.Init(2, 0);
                return currentQuestLine2;
            }
            else
            {
                if(currentQuestNumberLine2 >= questsInLine2 - 1)
                {
                    currentQuestLine2 = new Quest();
                    currentQuestLine2.Init(2, questsInLine2 - 1);
                    return currentQuestLine2;
                }
                else
                {
                    currentQuestNumberLine2++;
                    currentQuestLine2 = new Quest();
                    currentQuestLine2.Init(2, currentQuestNumberLine2);
                    return currentQuestLine2;
                }
            }
        }
        return null;
    }

    static void UpdateThreatChances()
    {
        foreach(Location location in MapGenerator.locations)
        {
            // Recomputed from the base chance each time, so multipliers never compound across
            // seasons. For example, base 50 in autumn (0.7) gives 35.
            location.threatChance = location.baseThreatChance * seasonThreatMultiplier[season];
        }
    }

    public static void CrisisFailure()
    {
        AnalyticsEvents.CrisisFailure();
        // The count is capped at 5, and the fifth failure loses the game. Earlier failures only
        // refresh the crisis lights.
        failedCrises = Mathf.Clamp(failedCrises + 1, 0, 5);
        if(failedCrises >= 5)
        {
            //Lose game
            AnalyticsEvents.LoseGameCrisis();
            SaveManager.DeleteSaveGame();
            EndGame.ChangeScene("LossCrisis_scene");
        }
        else
        {
            CrisisCounter.UpdateCrisisLights();
        }
    }

    public static void CrisisSuccess()
    {
        AnalyticsEvents.CrisisSuccess();
        xp.countCrisesAverted += 1;
    }
}
