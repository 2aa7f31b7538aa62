/*
 * Builds or restores the world map when the scene starts. Start collects every Region and
 * LocationSpawn in the scene and initialises SFX. It then either restores a saved game or
 * generates a new map. Generation runs every region in two passes, gathers all Location objects
 * into the shared static list, and picks a random "Apartment" as the start. It then adjusts
 * threats according to the TightCommunity drawback and initialises HQ, progress, the party bonus
 * and the map marker. Static helpers rebuild neighbour links from saved IDs, test segment
 * crossings, pick locations at an exact path distance and compare connection angles.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MapGenerator : MonoBehaviour
{
    public SaveManager saveManager;
    public GameObject linePrefab;

    /// <summary>
    /// Shared by the static helpers; it is emptied before a load and refilled after generation.
    /// </summary>
    public static List<Location> locations = new List<Location>();
    public static MapGenerator instance;
    public static Region[] regions;

    private LocationSpawn[] locationSpawns;

    void Start()
    {
        // The singleton is assigned only here, so it stays unset until Start has run.
        instance = this;
        regions = FindObjectsOfType(typeof(Region)) as Region[];
        locationSpawns = FindObjectsOfType(typeof(LocationSpawn)) as LocationSpawn[];

        GameObject.Find("SFX").GetComponent<SFX>().Init();

        if (SaveManager.loadGame)
        {
            locations.Clear();
            foreach (var loc in locationSpawns)
                loc.gameObject.SetActive(false);
            saveManager.Load(false);
        }
        else
        {
            StartMapGeneration();
        }        
    }

    void StartMapGeneration()
    {
        // Generation must finish first, because FindObjectsOfType only returns the Location
        // objects that exist at this point.
        Generate();

        Location[] allLocations = FindObjectsOfType(typeof(Location)) as Location[];
        locations.Clear();
        locations.AddRange(allLocations.ToList());

        Region.startingLocation = locations.FindAll(l => l.locationText == "Apartment").ToList().SelectRandom();
        // Without the drawback, every neighbour of the start has its threats cleared. With it,
        // every other location that has no threats receives one new Threat.
        if (!ActiveFeatures.GetFeatureState(ActiveFeature.TightCommunity_Drawback))
        {
            foreach (var loc in locations)
            {
                if (loc.neighbors.Contains(Region.startingLocation))
                    loc.threats.Clear();
            }
        }
        else
        {
            foreach (var loc in locations)
            {
                if(loc != Region.startingLocation && loc.threats.Count == 0)
                    loc.threats.Add(new Threat());
            }
        }
        HQ.Init();
        GameProgress.Init(false);
        PartyManager.CreateTightCommunityBonus();

        LocationMouseEvents.currentLocation = Region.startingLocation;
        MarkerMovement.instance.SetToLocation(Region.startingLocation);
    }

    /// <summary>
    /// Checks every ordered pair of locations and links A to B whenever A's neighborIDs holds B's
    /// saveID, so a link listed on both sides calls AddNeighbor from each end.
    /// </summary>
    public static void CreateLinesFromSave()
    {
        Location[] allLocations = FindObjectsOfType(typeof(Location)) as Location[];
        foreach (var start in allLocations)
        {
            foreach (var location in allLocations)
            {
                if (start == location)
                    continue;
                if (start.neighborIDs.Contains(location.saveID))
                {
                    start.AddNeighbor(location);
                }
            }
        }
    }

    void Generate()
    {
        // Every region creates its locations before any region's Generate runs.
        foreach (var region in regions)
        {
            region.GenerateLocations();
        }
        foreach (var region in regions)
        {
            region.Generate();
        }
    }

    //Line segment intersection test.
    public static bool LineSegmentIntersection(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4)
    {
        // Compares the parameters along p1→p2 (alpha) and p3→p4 (beta) with the range 0..1 through
        // sign checks rather than division; a zero denominator, as with parallel segments, gives
        // false. Example: p1=(0,0), p2=(2,0), p3=(1,-1), p4=(1,1) gives numerators 2 and 2 over 4,
        // so both parameters are 0.5 and the result is true.
        Vector2 a = p2 - p1;
        Vector2 b = p3 - p4;
        Vector2 c = p1 - p3;

        float alphaNumerator = b.y * c.x - b.x * c.y;
        float alphaDenominator = a.y * b.x - a.x * b.y;
        float betaNumerator = a.x * c.y - a.y * c.x;
        float betaDenominator = a.y * b.x - a.x * b.y;

        bool doIntersect = true;

        if (alphaDenominator == 0 || betaDenominator == 0)
        {
            doIntersect = false;
        }
        else {

            if (alphaDenominator > 0)
            {
                if (alphaNumerator < 0 || alphaNumerator > alphaDenominator)
                {
                    doIntersect = false;
                }

            }
            else if (alphaNumerator > 0 || alphaNumerator < alphaDenominator)
            {
                doIntersect = false;
            }

            if (doIntersect && betaDenominator > 0)
            {
                if (betaNumerator < 0 || betaNumerator > betaDenominator)
                {
                    doIntersect = false;
                }

            }
            else if (betaNumerator > 0 || betaNumerator < betaDenominator)
            {
                doIntersect = false;
            }
        }

        return doIntersect;
    }

    public static Location GetRandomLocation(Location start = null, int moves = 0)
    {
        // A null start returns any location, and zero moves returns the start itself. Otherwise it
        // picks among the other locations whose path needs exactly that many moves, logging
        // unreachable ones. It returns null after logging when none match.
        if (start != null)
        {
            if (moves == 0)
                return start;
            List<Location> validLocations = new List<Location>();
            foreach (var loc in locations)
            {
                if (loc == start)
                    continue;
                var path = new PathFinder(start, loc);
                if (path.pathFound)
                {
                    if (path.GetPathMoveCount() == moves)
                    {
                        validLocations.Add(loc);
                    }
                }
                else
                {
                    Debug.LogError("GetRandomLocation: Path not found!");
                }
            }
            if (validLocations.Count > 0)
                return validLocations.SelectRandom();
            else
                Debug.LogError("GetRandomLocation: No valid locations found!");
        }
        else
            return locations.SelectRandom();
        return null;
    }

    /// <summary>
    /// Checks if the angle between the origin->neighbor and origin->to vectors is at least minAngle.
    /// </summary>
    public static bool AngleCheck(Transform origin, Transform neighbor, Transform to, float minAngle = 45)
    {
        Vector3 toLocationConnection = (to.position - origin.position);
        Vector3 locationConnection = (neighbor.position - origin.position);
        // Vector3.Angle gives an unsigned angle of 0 to 180 degrees, so a neighbour due east and a
        // target due north give 90, which passes the default 45.
        float angle = Vector3.Angle(locationConnection, toLocationConnection);
        if (angle >= minAngle)
            return true;
        return false;
    }

    public static ConnectionLine[] FindLines()
    {
        return FindObjectsOfType(typeof(ConnectionLine)) as ConnectionLine[];
    }
}
