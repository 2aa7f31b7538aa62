/*
 * Places a region's locations and links them into a graph of neighbors. GenerateLocations reads
 * Resources/RegionContents/<region name>, whose lines have the form "Key:Value", and instantiates
 * locations at the child LocationSpawn markers. Generate then connects each location to nearby
 * locations of this region and of connectedRegions, rejecting links that would cross an existing
 * line or form too sharp an angle. Generate relies on the locations lists, so GenerateLocations
 * has to run first on this region and on its connected regions. The static startingLocation is
 * shared by all regions.
 */
using UnityEngine;
using System.Collections.Generic;

public class Region : MonoBehaviour
{
    [SerializeField]
    GameObject locationPrefab;
    public List<Location> locations = new List<Location>();
    public List<string> randomLocationPool;
    public List<Region> connectedRegions;
    /// <summary>
    /// Static, so if several regions contain a spawn marked startingPosition, the one created last
    /// wins.
    /// </summary>
    public static Location startingLocation;

    /// <summary>
    /// Candidate link targets; as a set, duplicates are ignored, and it persists across calls to
    /// Generate.
    /// </summary>
    HashSet<Location> availableTargets = new HashSet<Location>();

    public void Generate()
    {

        availableTargets.UnionWith(locations);
        foreach (var region in connectedRegions)
        {
            availableTargets.UnionWith(region.locations);
        }
        // Shuffling varies which location claims the nearest links first between runs.
        locations.Shuffle();
        // Runs exactly once.
        for (int x = 0; x < 1; x++)
        {

            foreach (var location in locations)
            {

                var sortedTargets = GetSortedTargets(location);

                // Targets are walked nearest first.
                foreach (var target in sortedTargets)
                {
                    if (target == location || location.neighbors.Contains(target))
                        continue;
                    if (location.invalidNeighbor.Contains(target))
                        continue;
                    // A link is considered only while both ends have three or fewer neighbors.
                    if (location.neighbors.Count <= 3)
                    {
                        if (target.neighbors.Count <= 3)
                        {
                            // Two locations with no neighbors are linked without checks, because
                            // there is no existing edge to cross or angle to compare.
                            if (location.neighbors.Count == 0 && target.neighbors.Count == 0)
                            {
                                location.AddNeighbor(target);
                            }
                            else if (LineCheck(location, target))
                            {
                                if (AngleCheck(location, target))
                                {
                                    location.AddNeighbor(target);
                                }
                                else
                                {
                                    location.invalidNeighbor.Add(target);
                                    // A failed angle or crossing check marks the target invalid
                                    // and stops the scan, so farther targets are not tried for
                                    // this location in this pass.
                                    break;
                                }
                            }
                            else
                            {
                                location.invalidNeighbor.Add(target);
                                break;
                            }
                        }
                        else
                            location.invalidNeighbor.Add(target);
                    }
                }
            }
        }

        //Give locations with a single connection one more, with a looser angle limit
        foreach (var location in locations)
        {
            if (location.neighbors.Count != 1)
                continue;
            foreach (var target in GetSortedTargets(location))
            {
                if (target == location || location.neighbors.Contains(target))
                    continue;
                if (LineCheck(location, target) && AngleCheck(location, target, 25))
                {
                    location.AddNeighbor(target);
                    break;
                }
            }
        }

        // Moves every line found by MapGenerator under the sibling "Lines" object of this region's
        // parent.
        var lines = transform.parent.FindChild("Lines");
        foreach (var line in MapGenerator.FindLines())
        {
            line.transform.parent = lines;
        }
    }

    /// <summary>
    /// Returns false when the straight segment from→to, projected to the XY plane, intersects any
    /// existing line. Lines with an end within 0.001 of either location are skipped, so an edge
    /// meeting the proposed link at a shared location does not count as crossing it.
    /// </summary>
    bool LineCheck(Location from, Location to)
    {
        bool result = true;
        foreach (var line in MapGenerator.FindLines())
        {
            //Checks if locations are already connected to this line
            float dist = Vector3.Distance(from.transform.position, line.start);
            float dist2 = Vector3.Distance(from.transform.position, line.end);
            float dist3 = Vector3.Distance(to.transform.position, line.start);
            float dist4 = Vector3.Distance(to.transform.position, line.end);
            float mindist = 0.001f;
            if (dist < mindist || dist2 < mindist || dist3 < mindist || dist4 < mindist)
                continue;

            Vector2 fromPosition = new Vector2(from.transform.position.x, from.transform.position.y);
            Vector2 toPosition = new Vector2(to.transform.position.x, to.transform.position.y);
            Vector2 linePoint1 = new Vector2(line.start.x, line.start.y);
            Vector2 linePoint2 = new Vector2(line.end.x, line.end.y);
            if (MapGenerator.LineSegmentIntersection(fromPosition, toPosition, linePoint1, linePoint2))
            {
                //We have a problem
                result = false;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Both ends must pass: at `to`, the angle between `from` and each existing neighbor; at
    /// `from`, each neighbor against `to`. If `from` has no neighbors its loop does not run and
    /// only the `to` side decides. The default minimum is 45, and the second linking pass loosens
    /// it to 25.
    /// </summary>
    bool AngleCheck(Location from, Location to, float minAngle = 45)
    {
        bool result = true;
        bool reverse = true;
        foreach (var neighbor in to.neighbors)
        {
            if (!MapGenerator.AngleCheck(to.transform, from.transform, neighbor.transform, minAngle))
            {
                reverse = false;
                break;
            }
        }
        foreach (var neighbor in from.neighbors)
        {
            bool valid = MapGenerator.AngleCheck(from.transform, neighbor.transform, to.transform, minAngle);
            if (!valid || !reverse)
            {
                result = false;
                break;
            }
        }

        return result && reverse;
    }

    /// <summary>
    /// Returns a fresh list holding every available target, sorted by ascending 3D distance from
    /// the given location, with the location itself at distance zero.
    /// </summary>
    List<Location> GetSortedTargets(Location location)
    {
        List<Location> result = new List<Location>();
        foreach (var target in availableTargets)
        {
            result.Add(target);
        }
        result.Sort((c1, c2) => Vector3.Distance(location.transform.position, c1.transform.position).CompareTo(Vector3.Distance(location.transform.position, c2.transform.position)));

        return result;
    }

    public void GenerateLocations()
    {
        int total = 0;
        List<string> types = new List<string>();
        TextAsset textAsset =  Resources.Load("RegionContents/" + name) as TextAsset;
        // Lines split on both '\n' and '\r' with empties removed, so CRLF files give one entry per
        // line.
        string[] split = textAsset.text.Split(new char[] { '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries);
        foreach(var str in split)
        {
            var data = str.Split(':');
            if(data[0] == "Total")
                total = int.Parse(data[1]);
        }

        locations = new List<Location>();        

        int iteration = 0;
        var locationSpawns = new List<LocationSpawn>(GetComponentsInChildren<LocationSpawn>());
        var randomLocationSpawns = new List<LocationSpawn>();
        //Creating a number of random locations first
        var staticLocationSpawns = new List<LocationSpawn>();
        // Spawns with a non-empty staticType are kept apart and are never used for random
        // placement.
        staticLocationSpawns.AddRange(locationSpawns.FindAll(l => l.staticType != string.Empty));
        locationSpawns.RemoveAll(l => staticLocationSpawns.Contains(l));
        // Draws total minus the static count spawns without replacement; for example Total:5 with
        // one static spawn draws 4 random spawns.
        for (int x = total - staticLocationSpawns.Count; x > 0; x--)
        {
            int index = Random.Range(0, locationSpawns.Count);
            randomLocationSpawns.Add(locationSpawns[index]);
            locationSpawns.RemoveAt(index);
        }

        foreach (var str in split)
        {
            var data = str.Split(':');
            if (data[0] == "Total")
                continue;

            // "Name:Static" places Name at the first remaining static spawn whose staticType
            // matches, and removes that spawn so a repeated name takes a different spawn.
            if(data[1] == "Static")
            {
                for (int x = 0; x < staticLocationSpawns.Count; x++)
                {
                    if (staticLocationSpawns[x].staticType == data[0])
                    {
                        var ls = staticLocationSpawns[x];
                        CreateLocationInSpawn(ls, data[0]);
                        staticLocationSpawns.RemoveAt(x);
                        break;
                    }
                }
            }
            else
            {
                // "Name:Count" adds Name Count times to the pool; for example "Forest:3" and
                // "Cave:1" give a pool of four names.
                for (int x = 0; x < int.Parse(data[1]); x++)
                {
                    types.Add(data[0]);
                }
            }
        }

        //At this point we should have all string names of locations
        foreach (var ls in randomLocationSpawns)
        {            
            int index = Random.Range(0, types.Count);
            string type = types[index];

            CreateLocationInSpawn(ls, type);

            types.RemoveAt(index);
        }
        // Hides the spawn markers once locations have been created.
        transform.FindChild("LocationSpawns").gameObject.SetActive(false);
    }

    void CreateLocationInSpawn(LocationSpawn ls, string type)
    {
        // With the offset at zero, the jitter is zero and locations sit exactly on their spawn's
        // XY; z is shifted by -0.5.
        float randomOffset = 0;
        float sx = Random.Range(-randomOffset, randomOffset);
        float sy = Random.Range(-randomOffset, randomOffset);
        var spawnpos = new Vector3(ls.transform.position.x + sx, ls.transform.position.y + sy, ls.transform.position.z - 0.5f);
        GameObject loc = Instantiate(locationPrefab, spawnpos, Quaternion.identity);
        loc.transform.SetParent(transform);
        loc.transform.name = gameObject.transform.name + " " + type;
        var location = loc.GetComponent<Location>();
        location.LocationText = type;

        location.region = name;

        location.LoadIllustration(type);

        TextAsset textAsset = Resources.Load("LocationContents/" + type) as TextAsset;
        var json = SimpleJSON.JSON.Parse(textAsset.text);
        location.ThreatEnabled = json["Threat"]["AtStart"].AsBool;
        location.threatChance = json["Threat"]["Chance"].AsFloat;
        // The base chance is reassigned after the bonus deduction, so the reduced value becomes
        // the baseline.
        location.baseThreatChance = location.threatChance;
        if (ActiveFeatures.GetFeatureState(ActiveFeature.SafelyBuilt_Bonus))
        {
            location.threatChance -= 5;
            location.baseThreatChance = location.threatChance;
        }
        if (ActiveFeatures.GetFeatureState(ActiveFeature.SafelyBuilt_Drawback))
            location.removeSearchChance = 5;
        // saveID comes from the static counter, so each location created here gets the next value
        // in creation order.
        location.saveID = Location.locationCount;
        Location.locationCount++;

        if (location.ThreatEnabled)
        {
            var threat = new Threat();
            location.threats.Add(threat);
        }

        locations.Add(location);

        if (ls.startingPosition)
            startingLocation = location;
        
        // Every location starts with one search, plus a second unless ProductionCenter_Drawback is
        // active.
        location.searches.Add(new Search());
        if(!ActiveFeatures.GetFeatureState(ActiveFeature.ProductionCenter_Drawback))
            location.searches.Add(new Search());
    }

    
}
