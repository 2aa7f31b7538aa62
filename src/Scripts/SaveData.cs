/*
 * Defines plain classes that SharpSerializer writes to and reads from the save XML. SaveData is
 * the root, holding one part per subsystem and one SaveLocation per map location. Each class has a
 * public parameterless constructor and public get/set properties, which is the shape the
 * serializer reads and rebuilds.
 */
using System.Collections.Generic;
using UnityEngine;

public class SaveData
{
    /// <summary>
    /// Only locations is created here, because SaveManager.Save adds to it one entry at a time
    /// while every other property is assigned whole.
    /// </summary>
    public SaveData()
    {
        locations = new List<SaveLocation>();
    }

    public List<string> usedCrises {get; set;}
    public List<SaveLocation> locations {get; set;}
    public SaveHQ hq {get; set;}
    public SaveGameProgress sgp {get; set;}
    public SaveParty party {get; set;}
    public SaveAchievementProgress achievementProgress {get; set;}
    public SaveFeatures saveFeatures {get; set;}
}

public class SaveFeatures
{
    public SaveFeatures()
    {

    }

    /// <summary>
    /// Per-feature on/off state. SaveManager restores it before any other part of the save.
    /// </summary>
    public Dictionary<ActiveFeature, bool> features {get; set;}
}

public class SaveAchievementProgress
{
    public SaveAchievementProgress()
    {

    }
    public bool noItemsTaken {get; set;}
    public bool notRerolled {get; set;}
    public bool notUsedSkill {get; set;}
}

public class SaveParty
{
    public SaveParty()
    {

    }
    public List<CharacterData> characters {get; set;}
    public int locationID {get; set;}
}

/// <summary>
/// Mirror of the GameProgress fields that GameProgress.Save writes and GameProgress.Load reads.
/// Values such as maxPopulation and seasonName are rebuilt on load instead of stored.
/// </summary>
public class SaveGameProgress
{
    public SaveGameProgress()
    {

    }

    public XP xp {get; set;}

    public Quest quest1 {get; set;}
    public Quest quest2 {get; set;}

    public int currentQuestNumberLine1 {get; set;}
    public int currentQuestNumberLine2 {get; set;}

    public int completeQuestCount {get; set;}

    public bool skilledCharacters {get; set;}
    public int movement {get; set;}
    public int partySize {get; set;}
    public int food {get; set;}
    public int starvationStreak {get; set;}
    public int HQLevel {get; set;}
    public int currentPopulation {get; set;}
    public int failedCrises {get; set;}

    public int currentTurn {get; set;}
    public int seasonProgress {get; set;}
    public int season {get; set;}

    public float developmentChance {get; set;}
    public float developmentBoonChance {get; set;}
    public float crisisChance {get; set;}
    public float crisisIncrease {get; set;}
}

public class SaveHQ
{
    public SaveHQ()
    {

    }

    public string cityName {get; set;}

    public int supplyCharacters {get; set;}
    public int supplyItems {get; set;}
    public int supplyBooks {get; set;}
    public int supplyFood {get; set;}

    public int locationID {get; set;}

    public List<Development> developments {get; set;}
}

public class SaveLocation
{
    public SaveLocation()
    {
        
    }

    public int saveID {get; set;}

    public string region {get; set;}
    public string locationText {get; set;}

    /// <summary>
    /// Stored as SerializableVector3 so the position is written as three float properties.
    /// SaveManager.Load spawns the location at position.vector3.
    /// </summary>
    public SerializableVector3 position {get; set;}
    public float baseThreatChance {get; set;}
    public float threatChance {get; set;}
    public float removeSearchChance {get; set;}
    public float removeSearchIncrease {get; set;}

    public List<int> neighbors {get; set;}

    public List<Search> searches {get; set;}
    public List<Threat> threats {get; set;}
    public List<Hardship> hardships {get; set;}
    public List<Crisis> crises {get; set;}
    public List<Objective> objectives {get; set;}

}

public class SerializableVector3
{
    public SerializableVector3()
    {

    }

    public SerializableVector3(Vector3 v)
    {
        x = v.x;
        y = v.y;
        z = v.z;
    }

    public float x {get; set;}
    public float y {get; set;}
    public float z {get; set;}

    /// <summary>
    /// Builds a new Vector3 from x, y and z on each read.
    /// </summary>
    public Vector3 vector3
    {
        get
        {
            return new Vector3(x, y, z);
        }
    }
}
