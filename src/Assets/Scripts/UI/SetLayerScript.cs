/*
 * Keeps a map object from taking raycasts while this UI is enabled or under the pointer, by moving
 * the map and all its children to the Ignore Raycast layer and back to Default.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SetLayerScript : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
	
    [SerializeField] private GameObject map;

    private void OnEnable() {
        SetMapToIgnoreRaycast(true);
    }

    private void OnDisable() {
        SetMapToIgnoreRaycast(false);
    }

    public void OnPointerEnter(PointerEventData eventData) {
        SetMapToIgnoreRaycast(true);
    }

    public void OnPointerExit(PointerEventData eventData) {
        SetMapToIgnoreRaycast(false);
    }

    /// <param name="ignoreRaycast">True = map ignores raycast, false = map accepts raycast</param>
    private void SetMapToIgnoreRaycast(bool ignoreRaycast = false) {
        int layerNumber = 0;
        if (ignoreRaycast) {
            layerNumber = 2; // Ignore raycast layer
        }
        if (map) {
            // GetComponentsInChildren includes the map's own transform, so the root moves too;
            // inactive children are skipped.
            foreach (Transform transform in map.GetComponentsInChildren<Transform>()) {
                if (transform.gameObject != null) {
                    transform.gameObject.layer = layerNumber;
                }
            }
        }
    }
}
