/*
 * Shows one card at a time enlarged in the expander's own transform, together with help panels
 * that explain the card's icons. ExpandCard stores the card's parent, sibling index and world
 * position, reparents it here at 1.75 scale, hides every die and builds the helpers; UnExpandCard
 * puts the card back and reverses the rest. Help texts come from the IconHelpData resource loaded
 * in Awake, and Update collapses the card as soon as the left mouse button is up, so an expansion
 * lasts only while a press is held.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;

public class CardExpander : MonoBehaviour
{
	public GameObject iconHelpPrefab;
	float tweenTime = 0.2f;
	Vector3 zoom = new Vector3(1.75f, 1.75f, 1);

	/// <summary>
	/// Shared with Card, which compares against it to choose between expanding and collapsing; null
	/// when nothing is expanded.
	/// </summary>
	public static Transform expandedCard;

	float inventorySpacing = 350f;
	public DieRollView drv;
	public static CardExpander instance;
	Transform previousParent;
	int previousSiblingIndex;
	Vector3 previousPosition;

	List<IconHelp> currentHelpers = new List<IconHelp>();
	struct IconHelpStruct
	{
		public string type;
		public string icon;
		public string text;
	}
	Dictionary<string, IconHelpStruct> iconHelpDict;

	void Awake()
	{
		instance = this;
		iconHelpDict = new Dictionary<string, IconHelpStruct>();
		TextAsset data = Resources.Load("IconHelpData") as TextAsset;

		JSONNode json = JSON.Parse(data.text);
		JSONArray helpsArray = json["Helps"].AsArray;

		// Each entry of the "Helps" array is keyed by its Type; a repeated Type makes
		// Dictionary.Add throw.
		foreach (JSONNode help in helpsArray)
		{
			IconHelpStruct iconHelpStruct;
			iconHelpStruct.type = help["Type"].Value;
			iconHelpStruct.icon = help["Icon"].Value;
			iconHelpStruct.text = help["Text"].Value;

			iconHelpDict.Add(iconHelpStruct.type, iconHelpStruct);
		}

	}

	private void Update()
	{
		if (!Input.GetMouseButton(0) && expandedCard != null)
		{
			UnExpandCard();
		}
	}

	public void ExpandCard(Transform card)
	{
		//If a current Card is already being expanded
		if (expandedCard != null)
		{
			//If the card is currently expanded, unexpand it first
			if (expandedCard == card)
			{
				UnExpandCard();
				return;
			}
			else
			{
				//Switch expanded cards
				UnExpandCard();
			}
		}
		else
		{
			// UnExpandCard clears helpers on the other paths; here they are cleared directly so a
			// new expansion starts with none.
			CleanUpHelpers();
		}

		expandedCard = card;

		//Remember things before expanding card
		previousParent = card.parent;
		previousSiblingIndex = card.GetSiblingIndex();
		previousPosition = card.position;

		//Tween card operations
		card.DOLocalMove(new Vector3(0, 0, 0), tweenTime);
		card.DOScale(zoom, tweenTime);
		card.SetParent(this.transform);

		foreach (Die die in drv.GetDice())
		{
			die.gameObject.SetActive(false);
		}

		//display helper icons
		CreateIconHelpers(card);
	}

	public void UnExpandCard()
	{
		if (expandedCard != null)
		{
			FlipCard fc = expandedCard.GetComponent<FlipCard>();
			if (fc)
			{
				fc.Flip(true);
			}

			expandedCard.SetParent(previousParent);
			expandedCard.SetSiblingIndex(previousSiblingIndex);
			expandedCard.DOMove(previousPosition, tweenTime);

			// Cards returning to a parent named "Inventory" get scale 1, any other parent gets
			// Card.normalScale (0.7).
			var scale = expandedCard.parent.name == "Inventory" ? Vector3.one : Card.normalScale;
			expandedCard.DOScale(scale, tweenTime);
			expandedCard = null;
		}

		// Dice are reactivated on every call, even when no card was expanded.
		foreach (Die die in drv.GetDice())
		{
			die.gameObject.SetActive(true);
		}

		CleanUpHelpers();
	}

	public void CleanUpHelpers()
	{
		foreach(IconHelp helper in currentHelpers)
		{
			helper.Remove();
		}
		currentHelpers.Clear();
	}

	public void CleanUp()
	{
		foreach (Transform child in transform)
		{
			Destroy(child.gameObject);
		}
	}
	
	/// <summary>
	/// Only DieCard cards get helpers. Type names are gathered from the icon lists, with any name
	/// containing "IsSpent" collapsed to "IsSpent" and "Reroll" split into "ForceRerollTrigger" and
	/// "ForceReroll" when the card has a negative trigger not about spending; the hash sets drop
	/// repeats.
	/// </summary>
	public void CreateIconHelpers(Transform cardTransform, bool backSide = false)
	{
		if (cardTransform == null)
		{
			return;
		}
		DieCard dieCard = cardTransform.GetComponent<Card>() as DieCard;
		if (dieCard == null)
		{
			return;
		}

		HashSet<string> iconHelpTypes = new HashSet<string>();
		HashSet<string> relevantTypes = new HashSet<string>();
		int countIcons = 0;
		if (cardTransform.GetComponent<FlipCard>() != null)	//Add flipcard icon for wildcards
		{
			relevantTypes.Add("FlipCard");
		}

		if (backSide)
		{
			BookCardBack backData = cardTransform.GetComponent<BookCardBack>();
			InjuryCardBack data = cardTransform.GetComponent<InjuryCardBack>();

			if (backData != null)
			{
				// Book backs keep their names unmapped, including the FlipCard entry.
				relevantTypes.UnionWith(backData.inputUse);
				relevantTypes.UnionWith(backData.outputs);

				foreach (string type in relevantTypes)
				{
					iconHelpTypes.Add(type);
				}
			}

			if (data != null)
			{
				relevantTypes.UnionWith(data.negatives);
				foreach (string type in relevantTypes)
				{
					if (type.Contains("IsSpent"))
					{
						iconHelpTypes.Add("IsSpent");
					}
					else if (type == "Reroll" )
					{
						if (data.negativeTrigger != string.Empty && !data.negativeTrigger.Contains("IsSpent"))
						{
							iconHelpTypes.Add("ForceRerollTrigger");
							iconHelpTypes.Add("ForceReroll");
						}
						else
						{
							iconHelpTypes.Add(type);
						}
					}
					else
					{
						iconHelpTypes.Add(type);
					}
				}
			}
		}
		else
		{
			relevantTypes.UnionWith(dieCard.inputUse);
			relevantTypes.UnionWith(dieCard.outputs);
			relevantTypes.UnionWith(dieCard.negatives);

			foreach (string type in relevantTypes)
			{
				if(type.Contains("IsSpent"))
				{
					iconHelpTypes.Add("IsSpent");
				}
				else if (type == "Reroll")
				{
					if (dieCard.negativeTrigger != string.Empty && !dieCard.negativeTrigger.Contains("IsSpent"))
					{
						iconHelpTypes.Add("ForceRerollTrigger");
						iconHelpTypes.Add("ForceReroll");
					}
					else
					{
						iconHelpTypes.Add(type);
					}
				}
				else
				{
					iconHelpTypes.Add(type);
				}
			}
		}

		// Types missing from the help data are skipped and take no slot. Slot n starts at x 1000,
		// y = 340 - 210n, so the third helper (n = 2) sits at y -80, and its tween targets x 510
		// on the same row.
		foreach (string type in iconHelpTypes)
		{
			if (iconHelpDict.ContainsKey(type))
			{
				GameObject iconHelp = Instantiate(iconHelpPrefab, this.transform);
				iconHelp.transform.localPosition = new Vector3(1000, 340 + countIcons * -210, 0);
				iconHelp.transform.localScale = new Vector3(0.8f, 0.8f, 1);

				iconHelp.transform.DOLocalMovePunch(new Vector3(510, 340 + countIcons * -210, 0), 0.15f, 0, countIcons * 0.025f);

				IconHelp help = iconHelp.GetComponent<IconHelp>();
				currentHelpers.Add(help);

				string icon = iconHelpDict[type].icon;
				string text = iconHelpDict[type].text;
				help.Init(icon, text);

				countIcons++;
			}
		}
	}

}
