/*
 * Closes the object named LocationInspector whenever this element is clicked, finding it by name
 * on each click.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DisableInspectorOnClick : MonoBehaviour, IPointerClickHandler, IEventSystemHandler
{
	public void OnPointerClick(PointerEventData eventData)
	{
		GameObject.Find("LocationInspector").GetComponent<LocationInspector>().Disable();
	}
}
