using UnityEngine;
using UnityEngine.EventSystems;

public class DisableInspectorOnClick : MonoBehaviour, IPointerClickHandler, IEventSystemHandler
{
	public void OnPointerClick(PointerEventData ed)
	{
		LocationInspector component = GameObject.Find("LocationInspector").GetComponent<LocationInspector>();
		component.Disable();
	}
}
