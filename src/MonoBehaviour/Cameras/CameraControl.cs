/*
 * Moves the camera each frame from pointer input. A mouse or one-finger drag pans it, and after
 * release it keeps drifting with decaying inertia. A two-finger pinch or the scroll wheel changes
 * the static zoomLevel between 0 and 1, which sets both the camera's z position and its pitch.
 * Each frame the camera eases toward a target clamped to soft bounds, then gets a hard clamp that
 * is wider. Update runs in a fixed order: inertia, drag start and end, touch resyncs, pan, zoom,
 * then easing and clamping. Any active object in disablingObjects, or disableScrolling, freezes
 * all of it.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraControl : MonoBehaviour {
	/// <summary>
	/// A value of 0 is the closest view (z -20, pitch 320) and 1 is the farthest (z -80, pitch
	/// 340); at 0.5 the target is z -50 and pitch 330.
	/// </summary>
	public static float zoomLevel = 1f;
	private float zoomMinRotation = 320f;
	private float zoomMaxRotation = 340f;

	private float zoomMinPosition = -20f;
	private float zoomMaxPosition = -80f;

	private float horizontalClampMin = -50f;
	private float horizontalClampMax = 60f;

	private float verticalClampMin = -60f;
	private float verticalClampMax = 30f;

	/// <summary>
	/// The hard bounds extend this far past the soft ones, so x is capped to -70..80 and y to
	/// -80..50.
	/// </summary>
	private float hardClampOffset = 20f;

	public List<GameObject> disablingObjects;

	private bool inverseDrag;
	private FocusOnLocation focusScript;


	private float panSensitivity = 0.1f;
	private Vector3 lastPosition = Vector3.zero;
	private int dragButton;
	private float zoomSpeed = 0.1f;
	private float touchZoomSpeed = 0.08f;

	/// <summary>
	/// Holds the largest single-frame world movement of the current drag and is reset to 0 on
	/// release, so other code can read it.
	/// </summary>
	public static float dragDistance;
	private float pinchDistance;
	private bool pinching;

	private bool dragStarted;

	private bool secondTouchEnded;

	public bool disableScrolling;

	private Vector3 velocity;
	private bool underInertia;
	private float time;
	private float SmoothTime = 1f;
	// Use this for initialization
	void Start () {
		focusScript = FocusOnLocation.instance;
		zoomLevel = 0f;
	}


	// Update is called once per frame
	void Update () {
        if (disableScrolling) {
            return;
        }

		foreach (GameObject g in disablingObjects) {
			if (g.activeSelf) {
				return;
			}
		}

		// The lerp fraction is the accumulated time, so the velocity shrinks faster as time grows,
		// and the drift stops once about SmoothTime (1 s) has passed.
		if (underInertia && time <= SmoothTime) {
			transform.position += velocity;
			velocity = Vector3.Lerp (velocity, Vector3.zero, time);
			time += Time.smoothDeltaTime;
		} else {
			underInertia = false;
			time = 0;
		}

		if (Input.GetMouseButtonUp (dragButton)) {
			dragStarted = false;
			Cursor.visible = true;
			dragDistance = 0;
			// The velocity from the last drag frame is then applied as inertia on the following
			// frames.
			underInertia = true;
		}

		if (Input.GetMouseButtonDown (dragButton)) {
			dragStarted = true;
			lastPosition = Input.mousePosition;

			underInertia = false;
		}

		// When a second finger lands, lastPosition is resynced so the pan delta for this frame is
		// not measured across the change in touches.
		if (Input.GetMouseButton (dragButton) && dragStarted) {
			if (Input.touchCount == 2) {
				Touch touch = Input.GetTouch (1);
				if (touch.phase == TouchPhase.Began) {
					lastPosition = Input.mousePosition;
				}
			}
		}

		if (secondTouchEnded) {
			lastPosition = Input.mousePosition;
			secondTouchEnded = false;
		}

		// When either of two touches ends, the pointer position is resynced now and again on the
		// next frame (via secondTouchEnded), so the pan does not jump.
		if (Input.touchCount == 2) {
			Touch touch = Input.GetTouch (0);
			if (touch.phase == TouchPhase.Ended || Input.GetTouch (1).phase == TouchPhase.Ended) {
				secondTouchEnded = true;
				lastPosition = Input.mousePosition;
			}
		}

		if (Input.GetMouseButton (dragButton) && dragStarted) {
			Camera MainCamera = GetComponent<Camera> ();
			// The depth grows with zoom (Lerp 30..70, e.g. 50 at zoomLevel 0.5), so the
			// screen-to-world difference gives a world-space move that keeps up with the pointer
			// at any zoom.
			Vector3 position = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, Mathf.Lerp (30f, 70f, zoomLevel));
			Vector3 previousPosition = new Vector3 (lastPosition.x, lastPosition.y, Mathf.Lerp (30f, 70f, zoomLevel));
			Vector3 move = MainCamera.ScreenToWorldPoint (position) - MainCamera.ScreenToWorldPoint (previousPosition);

			if (inverseDrag) {
				transform.Translate (move.x, move.y, 0f, Space.World);
			} else {
				transform.Translate (-move.x, -move.y, 0f, Space.World);
			}
			dragDistance = Mathf.Max (dragDistance, move.magnitude);
			lastPosition = Input.mousePosition;
			// The velocity is always the negated move, whatever inverseDrag is set to.
			velocity = new Vector3 (-move.x, -move.y, 0f);
		}


		if(Input.touchCount == 2){  // Finger pinch to zoom
			// Store both touches.
			Touch touchZero = Input.GetTouch(0);
			Touch touchOne = Input.GetTouch(1);

			// Find the position in the previous frame of each touch.
			Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
			Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

			// Find the magnitude of the vector (the distance) between the touches in each frame.
			float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
			float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

			// Find the difference in the distances between each frame.
			float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
			// A change of more than 5 pixels in finger spacing is needed. Fingers closing (the old
			// distance is larger) add 0.08 and zoom out; fingers spreading zoom in.
			if(deltaMagnitudeDiff > 5f)
			{
				zoomLevel = Mathf.Clamp(zoomLevel + touchZoomSpeed, 0, 1);
			}
			if(deltaMagnitudeDiff < -5f)
			{
				zoomLevel = Mathf.Clamp(zoomLevel - touchZoomSpeed, 0, 1);
			}
		}


		// Scrolling up subtracts 0.1 (zooms in); scrolling down adds 0.1.
		if (Input.GetAxis ("Mouse ScrollWheel") > 0f) {
			zoomLevel = Mathf.Clamp(zoomLevel - zoomSpeed, 0, 1);
		}
		else if (Input.GetAxis ("Mouse ScrollWheel") < 0f) {
			zoomLevel = Mathf.Clamp(zoomLevel + zoomSpeed, 0, 1);
		}



		float targetZ = Mathf.Lerp (zoomMinPosition, zoomMaxPosition, zoomLevel);
		float targetRotation = Mathf.Lerp (zoomMinRotation, zoomMaxRotation, zoomLevel);

		Vector3 targetPosition = new Vector3 (transform.position.x, transform.position.y, targetZ);
		Vector3 targetEulerAngles = new Vector3 (targetRotation, 0f, 0f);

		float clampedX = Mathf.Clamp (targetPosition.x, horizontalClampMin, horizontalClampMax);
		float clampedY = Mathf.Clamp (targetPosition.y, verticalClampMin, verticalClampMax);
		targetPosition = new Vector3 (clampedX, clampedY, targetPosition.z);

		// Each frame moves 5% of the remaining distance toward the target, so the easing speed
		// depends on the frame rate, and the soft bounds can be overshot while dragging.
		transform.position = Vector3.Lerp (transform.position, targetPosition, 5f * 0.01f);
		transform.eulerAngles = Vector3.Lerp (transform.eulerAngles, targetEulerAngles, 5f * 0.01f);

		// The hard clamp runs after the easing, so the position can never go more than
		// hardClampOffset past the soft bounds.
		float hardClampX = Mathf.Clamp (transform.position.x, horizontalClampMin - hardClampOffset, horizontalClampMax + hardClampOffset);

		float hardClampY = Mathf.Clamp (transform.position.y, verticalClampMin - hardClampOffset, verticalClampMax + hardClampOffset);

		transform.position = new Vector3 (hardClampX, hardClampY, transform.position.z);
	}
}
