/*
 * Scrolls a DieRollView one step on a short tap, or repeatedly while held: after 0.5 s it scrolls
 * every 0.2 s until release. Pointer events set the press state that Update reads each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollButton : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IDragHandler {
	public DieRollView drv;
	public bool scrollLeft;

    private bool pressing;
    private float pressTime;
    private float pressTimeToTrigger = 0.5f;

    private float time;
    private float interval = 0.2f;

    private void Start()
    {
    }

	public void SetEnabled(bool enabled)
	{
		// Includes inactive children, so hidden images are toggled too.
		var imgComponents = GetComponentsInChildren<Image>(true);
		foreach(var imgComponent in imgComponents)
		{
			imgComponent.enabled = enabled;
		}
	}

    private void Update()
    {
        if (pressing)
        {
            pressTime += Time.deltaTime;
            time += Time.deltaTime;

            // time also grows from the press, so the first repeat fires right at 0.5 s and later
            // ones every 0.2 s after.
            if (pressTime >= pressTimeToTrigger
                && time >= interval)
            {
                if(scrollLeft)
                {
                    drv.ScrollLeft();
                }
                else
                {
                    drv.ScrollRight();
                }
                time = 0;
            }
        } else {
            time = 0;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // A release before 0.5 s counts as a tap and scrolls once; a longer hold already scrolled
        // in Update, so no extra step is added.
        if (pressTime < pressTimeToTrigger)
        {
            if(scrollLeft)
            {
                drv.ScrollLeft();
            }
            else
            {
                drv.ScrollRight();
            }
        }

        pressing = false;
        pressTime = 0;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        pressing = true;
        pressTime = 0;
    }

    public void OnDrag(PointerEventData eventData)
    {
    }
}
