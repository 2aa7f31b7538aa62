/*
 * Builds a character card from CharacterData, optionally with a modifier's inputs, uses and
 * outputs, and manages its one or two dice and its inventory of item and injury cards. Dice stay
 * hidden after Init until ShowDice places and shows them.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

public class CharacterCard : ModifierCard
{
	public GameObject skillArrow;
	public Transform dieParent;
	public PartyDie die1;
	public PartyDie die2;

	public Transform inventory;

	public CharacterData data;

	public float dieOffsetYParty;
	public float dieOffsetYDRV;
	public bool mainCharacter;

	int illustrationNumber;

	public void Init(CharacterData charData, Modifier modifier = null)
	{
		TitleText = charData.name;

		SetIllustration(charData.illustration);

		data = charData;
		mainCharacter = false;

		if (modifier != null)
		{
			skillArrow.SetActive(true);

			// inputUse is filled index by index alongside inputs, so the modifier's inputUse needs
			// at least as many entries as its inputs.
			inputs = new string[modifier.inputs.Count];
			inputUse = new string[modifier.inputUse.Count];
			for(int i = 0; i < inputs.Length; i++)
			{
				inputs[i] = modifier.inputs[i];
				inputUse[i] = modifier.inputUse[i];
			}

			outputs = new string[modifier.outputs.Count];
			for(int i = 0; i < outputs.Length; i++)
			{
				outputs[i] = modifier.outputs[i];
			}
		}

		die1.SetIcons(data.dieIcons.ToList());

		// A second icon set marks the main character and enables the second die.
		if (data.dieIcons2 != null)
		{
			die2.SetIcons(data.dieIcons2.ToList());
			mainCharacter = true;
		}

		die1.gameObject.SetActive(false);
		die2.gameObject.SetActive(false);
	}

	public void ShowDice(bool enabled, bool partyView = false)
	{
		if (enabled)
		{
			dieParent.localPosition = new Vector3(0, partyView ? dieOffsetYParty : dieOffsetYDRV, 0);
		}

		die1.gameObject.SetActive(enabled);
		if (data.dieIcons2 != null)
		{
			die2.gameObject.SetActive(enabled);
		}
	}

	#region Events
	public override void Click()
	{
		base.Click();
		Debug.LogFormat("Selectable: {0}", selectable);
		if (selectable)
		{
			GameObject drvGO = GameObject.Find("DieRollView");
			DieRollView drv = null;
			if (drvGO)
			{
				drv = drvGO.GetComponent<DieRollView>();
			}

			if (drv)
			{
				drv.SelectCharacter(this);
			}
		}
	}
	#endregion

	public Card GetItem()
	{
		foreach(Transform child in inventory)
		{
			if (child.GetComponent<InjuryCard>() == null)
			{
				return child.GetComponent<Card>();
			}
		}

		return null;
	}

	public static void MoveItemsBetweenCharacters(CharacterCard from, CharacterCard to)
	{
		to.data.book = from.data.book;
		to.data.modifier = from.data.modifier;

		// The child list is copied first because reparenting removes children from the list being
		// walked. Items move to the new owner; injuries are destroyed.
		foreach(Transform child in from.inventory.Cast<Transform>().ToList())
		{
			if(child.GetComponent<InjuryCard>() == null)
			{
				child.SetParent(to.inventory);

				child.GetComponent<Card>().owner = to;
			}
			else
			{
				Destroy(child.gameObject);
			}
		}
	}
}
