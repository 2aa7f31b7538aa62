/*
 * A MonoBehaviour whose Start is empty, so attaching it changes nothing.
 */
using UnityEngine;

public class GenerateRandomChars : MonoBehaviour
{
    void Start()
    {
        
    }
}
