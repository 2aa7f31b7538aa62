/*
 * Holds an image and a text reference for a crisis card, with no behavior of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class UniqueCrisisCard : MonoBehaviour
{
    public Image illustration;
    public Text name;
}
