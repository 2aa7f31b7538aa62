/*
 * The map's mouse-down handler is empty, so pressing on it does nothing.
 */
using UnityEngine;

public class MapMouseEvents : MonoBehaviour
{
    void OnMouseDown()
    {

    }
}
