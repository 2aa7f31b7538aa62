using UnityEngine;

public class LocationSpawn : MonoBehaviour
{
    // A location type from the region's list for a fixed spawn; empty for a random one.
    public string staticType = string.Empty;
    public bool startingPosition;
}
