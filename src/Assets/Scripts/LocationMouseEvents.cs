/*
 * Opens the location inspector for a clicked location. The click is ignored when clicking is
 * disabled, when the camera was dragged more than 1 unit, or when the pointer or first touch is
 * over a UI element. Static fields hold location state, and GoToHQ moves the marker to the HQ
 * location.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class LocationMouseEvents : MonoBehaviour
{
    public static bool clickable = true;

    LocationInspector locationInspector;

    void Start()
    {
        locationInspector = UI.instance.locationInspector;
    }

    public static bool mouseOverLocation;
    public static bool focusedOnLocation;

    public static Location currentLocation;

    public static void GoToHQ()
    {
        MarkerMovement.instance.SetToLocation(HQ.location);
    }

    void OnMouseUpAsButton()
    {
        if (!clickable) return;
        // A release at the end of a camera drag would otherwise count as a click on whatever
        // location lies under the pointer.
        if (CameraControl.dragDistance > 1) return;
        if (EventSystem.current.IsPointerOverGameObject()) return;
        if (Input.touchCount > 0)
        {
            // Touches are checked by finger id because the parameterless overload does not cover
            // touch input.
            if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId)) return;
        }
        Location location = GetComponent<Location>();

        locationInspector.gameObject.SetActive(true);
        locationInspector.Init(location);
    }
}
