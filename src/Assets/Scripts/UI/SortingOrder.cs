/*
 * Applies the serialized sorting order to the Renderer on Awake, also in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SortingOrder : MonoBehaviour
{

    #region Serialized fields

    [SerializeField] private int sortingOrder;

    #endregion

    #region Private methods

    private void Awake() {
        GetComponent<Renderer>().sortingOrder = sortingOrder;
    }

    #endregion

}
