/*
 * Represents one place on the map: its text, region, save ID, threat and search chances, roads and
 * encounter lists. `AddNeighbor` links two places in both directions and draws the road once.
 * `Save` writes neighbours as save IDs. `Load` restores the fields but keeps those IDs in
 * `neighborIDs`, leaving `neighbors` as it was, then picks the illustration and `ThreatEnabled`
 * from the location's text.
 */
using UnityEngine;
using System.Collections.Generic;

public class Location : MonoBehaviour
{
    public static int locationCount;

    public string locationText;
    public string LocationText
    {
        get { return locationText; }
        set { locationText = value; }
    }
    public string region;
    public int saveID;

    public float threatChance;
    public float baseThreatChance;
    public float removeSearchChance;
    public float removeSearchIncrease = 10f;
    // Threats are here from the start: the party can't rest here.
    public bool ThreatEnabled { get; set; }

    /// <summary>
    /// Roads added through `AddNeighbor` appear in both places' lists.
    /// </summary>
    public List<Location> neighbors = new List<Location>();
    public List<int> neighborIDs = new List<int>();
    public List<Location> invalidNeighbor = new List<Location>();

    public List<Search> searches = new List<Search>();
    public List<Threat> threats = new List<Threat>();
    public List<Hardship> hardships = new List<Hardship>();
    public List<Crisis> crises = new List<Crisis>();
    public List<Objective> objectives = new List<Objective>();

    // PathFinder's bookkeeping.
    public Location cameFrom;
    public int gScore;
    public int fScore;

    public GameObject locationMarker;
    public SpriteRenderer srFrame;
    public SpriteRenderer srIllustration;
    public GameObject firePrefab;

    public void AddNeighbor(Location location)
    {
        // Only this side is checked. A repeated call returns before adding or drawing, so each
        // pair gets one road line.
        if (neighbors.Contains(location))
            return;
        neighbors.Add(location);
        location.neighbors.Add(this);

        GameObject line = Instantiate(MapGenerator.instance.linePrefab);
        line.GetComponent<ConnectionLine>().Draw(transform.position, location.transform.position);
    }

    public void LoadIllustration(string type)
    {
        srIllustration.sprite = SpriteManager.GetSprite("Location_" + type);
    }

    public SaveLocation Save()
    {
        SaveLocation sl = new SaveLocation();
        sl.saveID = saveID;
        sl.region = region;
        sl.locationText = locationText;
        sl.position = new SerializableVector3(transform.position);
        sl.baseThreatChance = baseThreatChance;
        sl.threatChance = threatChance;
        sl.removeSearchChance = removeSearchChance;
        sl.removeSearchIncrease = removeSearchIncrease;
        // Roads are stored as the neighbours' save IDs, not as references.
        sl.neighbors = neighbors.ConvertAll(n => n.saveID);
        sl.searches = searches;
        sl.threats = threats;
        sl.hardships = hardships;
        sl.crises = crises;
        sl.objectives = objectives;
        return sl;
    }

    public void Load(SaveLocation sl)
    {
        saveID = sl.saveID;
        region = sl.region;
        LocationText = sl.locationText;
        LoadIllustration(sl.locationText);
        baseThreatChance = sl.baseThreatChance;
        threatChance = sl.threatChance;
        removeSearchChance = sl.removeSearchChance;
        removeSearchIncrease = sl.removeSearchIncrease;
        // Only the IDs are restored here, and `neighbors` is left unchanged.
        neighborIDs = sl.neighbors;
        searches = sl.searches;
        threats = sl.threats;
        hardships = sl.hardships;
        crises = sl.crises;
        objectives = sl.objectives;

        // The contents file is found by the location's text under "LocationContents/".
        // `ThreatEnabled` is read from its `Threat.AtStart` value.
        TextAsset textAsset = Resources.Load("LocationContents/" + locationText) as TextAsset;
        ThreatEnabled = SimpleJSON.JSON.Parse(textAsset.text)["Threat"]["AtStart"].AsBool;
    }
}
