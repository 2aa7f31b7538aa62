/*
 * Activates this canvas object, then the child found by the window name.
 */
using UnityEngine;

public class FrontCameraCanvas : MonoBehaviour
{
    public void ActivateWindowInCanvas(string window)
    {
        this.gameObject.SetActive(true);
        transform.Find(window).gameObject.SetActive(true);
    }
}
