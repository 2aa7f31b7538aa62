/*
 * Holds inspector data only, with no behaviour: a serializable crisis source (type, title, paper,
 * instructions) and a crisis prefab reference.
 */
using UnityEngine;

public class CrisisTrigger : MonoBehaviour
{
    [System.Serializable]
    public class CrisisSource
    {
        public string type;
        public string title;
        public string paper;
        public string instructions;
    }

    public CrisisSource crisisSource;
    public GameObject crisisPrefab;
}
