/*
 * Handles the shared look and touch input of a card: title, tag icons, countdown badge and
 * illustration, plus telling a tap, a long press and a horizontal swipe apart. OnPointerDown
 * starts timing, Update turns a 0.5 second hold into an expand toggle through the scene's
 * CardExpander, OnDrag tracks horizontal travel, and OnPointerUp scrolls the DieRollView, calls
 * Click or collapses the card. The drag fields are static, so all cards share one gesture state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System.Linq;
using UnityEngine.EventSystems;

public class Card : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IDragHandler
{
	[HideInInspector]
	public CharacterCard owner;
	public bool expandable = true;
	public Color cardColor;
	public List<Image> coloredImages;

	public Text titleText;
	/// <summary>
	/// When IsSameOrSubclassOf&lt;CharacterCard&gt; holds, the value is shown as given; otherwise
	/// it is looked up as "CardTitle/" plus the value in the localization table, so the getter
	/// returns display text, not the key.
	/// </summary>
	public string TitleText
	{
		get
		{
			return titleText.text;
		}

		set
		{
			if (this.IsSameOrSubclassOf<CharacterCard>())
			{
				titleText.text = value;
			}
			else
			{
				titleText.text = I2.Loc.ScriptLocalization.Get("CardTitle/" + value);
			}
		}
	}

	[SerializeField] Image tagExplore;
	public bool TagExplore {
		get {
			return tagExplore.enabled;
		}

		set {
			tagExplore.enabled = value;
		}
	}
	[SerializeField] Image tagRest;
	public bool TagRest {
		get
		{
			return tagRest.enabled;
		}
		set
		{
			tagRest.enabled = value;
		}
	}

	[SerializeField] Image countdown;
	[SerializeField] Text countdownText;
	public string CountdownText {
		get
		{
			return countdownText.text;
		}

		// An empty string hides the badge image; any other text shows it.
		set
		{
			countdownText.text = value;
			if (countdownText.text.Length == 0)
			{
				countdown.enabled = false;
			}
			else
			{
				countdown.enabled = true;
			}
		}
	}

	[SerializeField] Image illustration;
	/// <summary>
	/// Looks up a sprite named type, underscore, name, such as "Crisis_Flood"; if none exists the
	/// current sprite stays.
	/// </summary>
	public void SetIllustration(string cardType, string illustrationName)
	{
		Sprite sprite = SpriteManager.GetSprite(cardType + "_" + illustrationName);
		if (sprite != null)
		{
			illustration.sprite = sprite;
		}
	}
	public void SetIllustration(Sprite sprite)
	{
		illustration.sprite = sprite;
	}

	public Sprite GetIllustration()
	{
		return illustration.sprite;
	}

	public bool selectable;
	public int distance;
	private bool pressing;
	private float pressTime;
	private float pressTimeToTrigger = 0.5f;
	private float dragDistanceThreshold = 100f;
	public static Vector2 dragStart;
	public static Vector2 dragEnd;
	public static float dragDeltaX;
	[HideInInspector]
	public static Vector3 normalScale = new Vector3(0.7f, 0.7f, 1);
	[HideInInspector]
	public static Vector3 expandedScale = new Vector3(1.25f, 1.25f, 1);

	private CardExpander cardExpander;

	private DieRollView drv;
	private Dictionary<Image, Color> originalColors;
	/// <summary>
	/// Disabling records each child Image's color and fades it to dark grey; enabling fades each
	/// back to its recorded color, or to the ColorManager default if none was recorded, over 0.5
	/// seconds.
	/// </summary>
	public void EnableColors(bool enabled)
	{
		var images = GetComponentsInChildren<Image>().ToList();

		if (enabled)
		{
			foreach (var i in images)
			{
				Color c;
				if (originalColors.TryGetValue(i, out c))
				{
					i.DOColor(c, 0.5f);
				}
				else
				{
					i.DOColor(ColorManager.instance.defaultColor, 0.5f);
				}
			}
		}
		else
		{
			originalColors.Clear();

			foreach (var i in images)
			{
				originalColors.Add(i, i.color);
				if (i != null)
				{
					Color c = new Color(0.2f, 0.2f, 0.2f, 1f);
					i.DOColor(c, 0.5f);
				}
			}
		}
	}

	void Awake()
	{
		normalScale = new Vector3(0.7f, 0.7f, 1);
		expandedScale = new Vector3(1.25f, 1.25f, 1f);
		originalColors = new Dictionary<Image, Color>();
		drv = FindObjectOfType<DieRollView>();
		cardExpander = FindObjectOfType<CardExpander>();
		coloredImages.ForEach(i => i.color = cardColor);
	}

	void Update()
	{
		if (pressing)
		{
			pressTime += Time.deltaTime;
			// Once pressing is cleared pressTime stops growing, so it stays at or above 0.5 until
			// OnPointerUp, which collapses the card unless the release was a swipe.
			if (pressTime >= pressTimeToTrigger)
			{
				//If already dragging or dragged, disregard press
				if (Mathf.Abs(dragDeltaX) < dragDistanceThreshold)
				{
					//Expand to details card
					if (CardExpander.expandedCard == this.transform)
					{
						UnExpand();
					}
					else
					{
						Expand();
					}
				}

				//Prevent multiple events
				pressing = false;
			}
		}
	}

	public virtual void Flip(bool forceFront)
	{ 
	}

	public void Expand()
	{
		if (expandable)
		{
			cardExpander.ExpandCard(this.transform);
		}
	}

	private void UnExpand()
	{
		cardExpander.UnExpandCard();
	}

	#region Interface Events

	public void OnPointerDown(PointerEventData eventData)
	{
		SFX.Play("click", 1);
		pressing = true;
		pressTime = 0;
		dragStart = Input.mousePosition;
		dragDeltaX = 0;

		PointerDown();
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		// At least 100 units of horizontal travel is a swipe: leftward scrolls left, otherwise
		// right. The return skips the reset and the PointerUp hook; OnPointerDown resets the
		// fields on the next press.
		if (Mathf.Abs(dragDeltaX) >= dragDistanceThreshold)
		{
			if (Mathf.Sign(dragDeltaX) == -1)
			{
				if (drv)
				{
					drv.ScrollLeft();
				}
			}
			else
			{
				if (drv)
				{
					drv.ScrollRight();
				}
			}
			return;
		}
		else
		{
			//Quick click
			if (pressTime < pressTimeToTrigger)
			{
				//Collapse if expanded
				if (CardExpander.expandedCard == this.transform)
				{
					UnExpand();
				}
				else
				{
					Click();
				}
			}
		}

		//Unexpand card if currently expanded
		if (pressTime >= pressTimeToTrigger)
		{
			UnExpand();
		}

		dragDeltaX = 0;
		pressing = false;
		pressTime = 0;

		PointerUp();
	}

	public void OnDrag(PointerEventData eventData)
	{
		dragDeltaX = Input.mousePosition.x - dragStart.x;

		Drag();
	}

	#endregion

	#region Overridable Events
	public virtual void PointerUp()
	{

	}

	public virtual void PointerDown()
	{

	}

	public virtual void Click()
	{
	}

	public virtual void Drag()
	{

	}
	#endregion

	/// <summary>
	/// CountdownText must hold an integer, since int.Parse throws on empty or other text; zero or
	/// below counts as done.
	/// </summary>
	public bool CountdownDone()
	{
		int count = int.Parse(CountdownText);

		if (count <= 0)
			return true;
		else
			return false;
	}

	/// <summary>
	/// The new value is computed first; then the badge grows to double size, drains clockwise,
	/// shows the lower number (say "3" to "2"), refills counterclockwise and shrinks back, about
	/// 0.9 seconds in all.
	/// </summary>
	public IEnumerator ReduceCountdown()
	{
		int count = int.Parse(CountdownText);
		count--;

		Tween wait = countdown.transform.DOScale(new Vector3(2, 2, 1), 0.2f).SetId("wait");
		yield return wait.WaitForCompletion();

		countdown.type = Image.Type.Filled;
		countdown.fillMethod = Image.FillMethod.Radial360;
		countdown.fillOrigin = (int)Image.Origin360.Top;
		countdown.fillAmount = 1;
		countdown.fillClockwise = true;

		wait = countdown.DOFillAmount(0, 0.25f).SetId("wait");
		yield return wait.WaitForCompletion();

		CountdownText = count.ToString();
		
		SFX.Play("countdown-down-neutral_percussion-1", 1);

		countdown.fillClockwise = false;
		wait = countdown.DOFillAmount(1, 0.25f)
			.SetId("wait");
		yield return wait.WaitForCompletion();

		wait = countdown.transform.DOScale(new Vector3(1, 1, 1), 0.2f).SetId("wait");
		yield return wait.WaitForCompletion();
	}

	/// <summary>
	/// From the supply the card widens from zero width to normal size in 0.1 seconds; otherwise it
	/// opens at expanded size, holds one second, then shrinks to normal.
	/// </summary>
	public IEnumerator ShowCard(bool drawingFromSupply=false)
	{
		SFX.PlaySoundForShowCard(GetType().ToString());
		if (drawingFromSupply)
		{
			transform.localScale = new Vector3(0, normalScale.y, 1);
			yield return transform.DOScale(normalScale, 0.1f).WaitForCompletion();
		}
		else
		{
			transform.localScale = new Vector3(0, expandedScale.y, 1);
			yield return transform.DOScale(expandedScale, 0.1f).WaitForCompletion();
		}

		if (!drawingFromSupply)
		{
			yield return new WaitForSeconds(1f);
			yield return transform.DOScale(normalScale, 0.1f).WaitForCompletion();
		}

		yield return null;
	}

	public static Card InstantiateCard(GameObject prefab, Vector3 pos, Transform parent = null)
	{
		GameObject card = Instantiate(prefab, pos, Quaternion.identity);
		Card c = card.GetComponent<Card>();

		// With a parent, pos is applied again as a position local to that parent.
		if (parent != null)
		{
			c.transform.SetParent(parent);
			c.transform.localPosition = pos;
		}

		card.transform.localScale = normalScale;

		return c;
	}

	/// <summary>
	/// Returns the last child Image's tween, or null if there are none; text fades are not part of
	/// it.
	/// </summary>
	public Tween FadeOut(float duration = 1)
	{
		Image[] images = GetComponentsInChildren<Image>();
		Text[] texts = GetComponentsInChildren<Text>();

		Tween tween = null;

		foreach (Image i in images)
		{
			tween = i.DOFade(0, duration);
		}

		foreach (Text t in texts)
		{
			t.DOFade(0, duration);
		}

		return tween;
	}
}
