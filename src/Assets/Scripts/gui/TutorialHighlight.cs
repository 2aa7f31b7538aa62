/*
 * Shows a looping tutorial marker over a scene object found by name, with the marker kind taken
 * from the "image" field of a JSON node. Init finds the target, sets the sprite, and for each kind
 * sets a pivot, a position and an endless DOTween scale or horizontal slide; if no target is found
 * the marker destroys itself. Update then follows the target each frame. UI targets are followed
 * by copying their world position, while a highlighted object with no RectTransform is projected
 * through the main camera into canvas coordinates. Until Init finds a target, Update does nothing.
 */
using DG.Tweening;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
public class TutorialHighlight : MonoBehaviour
{
	public UnityEngine.UI.Image highlightImage;
    public RectTransform imageRect;
    UnityEngine.GameObject target;
    /// <summary>
    /// Set only in the "Tutorial_Highlight" case when the target has no RectTransform; it switches
    /// Update to camera projection.
    /// </summary>
    bool target3D = false;

    /// <summary>
    /// The highlight shrinks from this 1.25 scale to 1 each loop, while the tap marker grows from 1
    /// to 1.25 and back.
    /// </summary>
    Vector3 animationScale = new Vector3(1.25f, 1.25f, 1.25f);
    float animationMove = 100f;
    float animationDuration = 1.0f;

    /// <summary>
    /// These are normalized points in the image rect, so (0.35, 0.85) puts the spot 35% across and
    /// 85% up the sprite on the target.
    /// </summary>
    Vector2 tapPivot = new Vector2(0.35f, 0.85f);
    Vector2 swipeLeftPivot = new Vector2(0.35f, 0.85f);
    Vector2 swipeRightPivot = new Vector2(0.6f, 0.85f);


    public void Init(JSONNode highlightNode)
    {
        string targetName = highlightNode["element"].Value;
        // GameObject.Find only returns active objects, so an inactive target counts as not found.
        target = GameObject.Find(targetName);

        if(target != null)
        {
			// The sprite is set before the kind is checked, so an unknown kind still shows a
			// sprite, but with no animation.
			highlightImage.sprite = SpriteManager.GetSprite (highlightNode["image"].Value);

            switch (highlightNode["image"].Value)
            {
                case "Tutorial_Highlight":
                transform.position = target.transform.position;

                RectTransform targetRect = target.GetComponent<RectTransform>();
                    if (targetRect != null)
                    {
                        // Abs keeps mirrored targets from giving a negative size; for example,
                        // sizeDelta 200x80 with localScale (-1.5, 1) gives a 300x80 frame.
                        float x = Mathf.Abs(targetRect.localScale.x) * targetRect.sizeDelta.x;
                        float y = Mathf.Abs(targetRect.localScale.y) * targetRect.sizeDelta.y;
                        imageRect.sizeDelta = new Vector2(x, y);
                    }
                    else
                    {
                        // The position set above is then replaced every frame by the projection in
                        // Update.
                        target3D = true;
                    }
                    transform.localScale = animationScale;
                    // With -1 loops and Restart, the scale snaps back to 1.25 each second and
                    // shrinks again, forever.
                    transform.DOScale(Vector3.one, animationDuration).SetLoops(-1, LoopType.Restart);
                    break;

                case "Tutorial_Tap":
                    imageRect.pivot = tapPivot;
                    transform.position = target.transform.position;
                    transform.localScale = Vector3.one;
                    transform.DOScale(animationScale, animationDuration).SetLoops(-1, LoopType.Yoyo);
                    break;

                case "Tutorial_SwipeLeft":
                    imageRect.pivot = swipeLeftPivot;
                    transform.position = target.transform.position;
                    // The end x is taken once from the current x, so each restart jumps back and
                    // slides 100 units left again.
                    imageRect.DOLocalMoveX(imageRect.localPosition.x - animationMove, animationDuration).SetLoops(-1, LoopType.Restart);
                    break;

                case "Tutorial_SwipeRight":
                    imageRect.pivot = swipeRightPivot;
                    transform.position = target.transform.position;
                    imageRect.DOLocalMoveX(imageRect.localPosition.x + animationMove, animationDuration).SetLoops(-1, LoopType.Restart);
                    break;

                default:
                    Debug.LogError("Failed to find right image for tutorial highlight");
                    break;
            }
        }
        else
        {
            Debug.LogWarning("TUTORIAL FAILED TO FIND OBJECT: " + targetName);
            Destroy(gameObject);
        } 
    }

    private void Update()
    {
        if(target != null)
        {
            if (target3D)
            {
                // Objects named "Main Camera" and "UICanvas" must exist, or GetComponent is called
                // on null and throws; both are looked up again every frame.
                Camera mainCam = GameObject.Find("Main Camera").GetComponent<Camera>();
                RectTransform uiRect = GameObject.Find("UICanvas").GetComponent<RectTransform>();

                Vector2 viewPortPosition = mainCam.WorldToViewportPoint(target.transform.position);
                // Viewport 0..1 is mapped to coordinates centred on the canvas; for a 1920x1080
                // canvas, viewport (0.75, 0.5) gives (1440 - 960, 540 - 540) = (480, 0).
                Vector2 newPosition = new Vector2(viewPortPosition.x * uiRect.sizeDelta.x - uiRect.sizeDelta.x * 0.5f,
                                                  viewPortPosition.y * uiRect.sizeDelta.y - uiRect.sizeDelta.y * 0.5f);

                imageRect.anchoredPosition = newPosition;

            }
            else
            {
                // Copying the position every frame keeps the marker on a UI target that moves or
                // scrolls.
                transform.position = target.transform.position;
            }
        }
    }
}
