/*
 * Inspector references to the three texts of a unique crisis paper.
 */
using UnityEngine;
using UnityEngine.UI;

public class UniqueCrisisPaper : MonoBehaviour
{
    public Text title;
    public Text description;
    public Text explanation;
}
