/*
 * Base for cards whose dice costs are matched against roll results. Start builds input, output and
 * negative icons once from the string arrays, so those arrays must be filled before Start runs, as
 * the subclass Init methods do. CanActivate checks a roll against the inputs and records the
 * answer in usable and the outline, and Click hands a usable card to the DieRollView to spend
 * dice. Activated marks a card already used and greys its colours.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

[RequireComponent(typeof(CardOutline))]
public class DieCard : Card {

	public GameObject iconPrefab;
	public Transform inputParent;
	public Transform outputParent;
	public Transform negativeParent;
	public string[] inputs;
	public string[] outputs;
	public string[] inputUse;
	public string[] negatives;
	public string negativeType;
	public string negativeTrigger;

	Vector3 inputScale = new Vector3(1, 1, 1);
	Vector3 outputScale = new Vector3(1, 1, 1);
	public CardOutline cardOutline;
	public bool usable;
    bool activated;
    /// <summary>
    /// Setting Activated also calls EnableColors with the opposite value; while activated,
    /// CanActivate rejects every roll.
    /// </summary>
    public bool Activated
    {
        get { return activated; }
        set
        {
            activated = value;
            EnableColors(!activated);
        }
    }

	void Start () {
		CreateIcons();
	}

    /// <summary>
    /// Disabling the card always clears its outline highlight.
    /// </summary>
    void OnDisable()
    {
        cardOutline.SetEnabled(false);
    }


	/// <summary>
	/// Matches inputs against results as a multiset: each input consumes one equal result, so
	/// inputs {A, A} need two A results and fail against {A, B}.
	/// </summary>
	public bool CanActivate (string[] results) {
        if (Activated)
        {
            cardOutline.SetEnabled(false);
            usable = false;
            return false;
        }
		// Working on list copies lets matched results be removed without altering the card's
		// inputs or the caller's array.
		List<string> inputsCopy = new List<string>(inputs.ToList());
		List<string> resultsCopy = new List<string>(results.ToList());
		// A card with no inputs returns false without touching usable or the outline, so both keep
		// whatever an earlier call set.
		if (inputsCopy.Count == 0) return false;

		for (int i = 0; i < inputsCopy.Count; i++)
		{
			if (resultsCopy.Contains(inputsCopy[i])) resultsCopy.Remove(inputsCopy[i]);
            else
            {
                cardOutline.SetEnabled(false);
                usable = false;
                return false;
            }
		}
        cardOutline.SetEnabled(true);
        usable = true;
		return true;
	}

	/// <summary>
	/// inputUse must have at least as many entries as inputs, since each input icon name joins
	/// inputUse[i] and inputs[i], e.g. Icon_ + Spend + the input.
	/// </summary>
	public void CreateIcons () {

		// input icons
		for (int i = 0; i < inputs.Length; i++) {
			GameObject iconObject = Instantiate(iconPrefab, Vector3.zero, Quaternion.identity);
			iconObject.GetComponent<Image>().sprite = SpriteManager.GetSprite("Icon_" + inputUse[i] + inputs[i]);
			iconObject.GetComponent<Image>().color = ColorManager.GetColor(inputs[i]);
			iconObject.transform.SetParent(inputParent);
			iconObject.transform.localScale = inputScale;
			iconObject.name = "InputIcon";
		}

		// output icons
		for (int i = 0; i < outputs.Length; i++) {
			GameObject iconObject = Instantiate(iconPrefab, Vector3.zero, Quaternion.identity);
			iconObject.GetComponent<Image>().sprite = SpriteManager.GetSprite("Icon_" + outputs[i]);
			iconObject.GetComponent<Image>().color = ColorManager.GetColor(outputs[i]);
			iconObject.transform.SetParent(outputParent);
			iconObject.transform.localScale = outputScale;
			iconObject.name = "OutputIcon";
		}

		// negatives
		if (negatives != null) {
			// An extra Icon_Roll icon for the trigger is added only when the trigger is non-empty,
			// is not None and differs from negativeType; negativeTrigger must be non-null here or
			// Length throws.
			if (negativeTrigger != "None" && negativeTrigger.Length > 0 && negativeTrigger != negativeType) {
				GameObject rerollObject = Instantiate(iconPrefab, Vector3.zero, Quaternion.identity);
				rerollObject.GetComponent<Image>().sprite = SpriteManager.GetSprite("Icon_Roll" + negativeTrigger);
				rerollObject.GetComponent<Image>().color = ColorManager.GetColor(negativeTrigger);
				rerollObject.transform.SetParent(negativeParent);
				rerollObject.transform.localScale = outputScale;
			}

			for (int i = 0; i < negatives.Length; i++) {
				GameObject iconObject = Instantiate(iconPrefab, Vector3.zero, Quaternion.identity);
				string image;
				// With a spend type set, every negative shows the same one-spent icon tinted by
				// that type; otherwise each negative's own string picks both icon and colour.
				if (negativeType.Length > 0) 
				{
					image = "Icon_One" + negativeType + "IsSpent";
					iconObject.GetComponent<Image>().color = ColorManager.GetColor(negativeType);
				}
				else 
				{
					image = "Icon_" + negatives[i];
					iconObject.GetComponent<Image>().color = ColorManager.GetColor(negatives[i]);
				}
				iconObject.GetComponent<Image>().sprite = SpriteManager.GetSprite(image);
				iconObject.transform.SetParent(negativeParent);
				iconObject.transform.localScale = outputScale;
			}
		}
	}

	public override void Click ()
    {
        base.Click();

		// Only a card that the last CanActivate marked usable is passed on; the DieRollView object
		// is looked up by name on each click.
		if (usable)
        {
			DieRollView dieRollView = GameObject.Find("DieRollView").GetComponent<DieRollView>();
			if (dieRollView) dieRollView.StartSpendDiceOnCard(this);
		}       
	}
}
