using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

// In-game job tests: a new game waiting for the player, the party's location and the die roll view at hand.
public abstract class PlayTest : JobTest
{
	/// <summary>
	/// Every in-game test starts at the first turn of a fresh game, with the settings from JobTest.
	/// </summary>
	protected PlayTest() => StartNewGame();

	protected static Location Here => LocationMouseEvents.currentLocation;
	protected static CharacterData Alice => PartyManager.allCharacterCards[0];
	protected static DieRollView Drv => UI.instance.dieRollView.GetComponent<DieRollView>();
	/// <summary>
	/// Reads a list member by name; the cast throws if it is not a List&lt;T&gt;.
	/// </summary>
	protected static List<T> Field<T>(object o, string name) => (List<T>)SceneKit.Get(o, name);
	protected static List<Card> ActionCards => Field<Card>(Drv, "actionCards");

	protected static string Click(Location l) => Do("click " + l.locationText + " #" + l.saveID);

	// Inspect the location, then Explore or Rest there.
	protected static void Go(Location l, string action)
	{
		Click(l);
		Do("click " + action);
	}

	// Every die of the party lands on this face.
	protected static void Faces(string face)
	{
		foreach (var c in PartyManager.allCharacterCards)
		{
			// All eight faces.
			c.dieIcons = Enumerable.Repeat(face, 8).ToArray();
			// Only characters with a second die get one, as a separate copy of the same faces.
			if (c.dieIcons2 != null) c.dieIcons2 = c.dieIcons.ToArray();
		}
	}

	protected static Location Cleared(Location l)
	{
		// Leaves the location with no cards at all, so Rest deals only the roll.
		l.searches.Clear(); l.threats.Clear(); l.objectives.Clear(); l.crises.Clear(); l.hardships.Clear();
		return l;
	}

	/// <summary>
	/// Every input is spent.
	/// </summary>
	protected static Threat NewThreat(int countdown, int injuries, params string[] inputs) =>
		new Threat { countdown = countdown, injuries = injuries, inputs = inputs.ToList(), inputUse = inputs.Select(i => "Spend").ToList() };

	// Continue, then answer what the turn asks of the player until the map waits again: the new find goes to the HQ,
	// food is taken, Alice takes the injury (or the find, when keep), the level-up takes the first boon, pauses are skipped.
	protected static void EndTurn(bool keep = false)
	{
		Do("click Continue");
		// Each round answers the first prompt that is showing, in this order. The cap of 40 ends
		// the loop if a prompt is never answered.
		for (int i = 0; i < 40 && Drv.gameObject.activeSelf; i++)
		{
			if (Drv.sendToPartyButton.activeSelf) Do("click SendToParty");
			else if (Drv.sendToHQButton.activeSelf && !keep) Do("click SendToHQ");
			else if ((bool)SceneKit.Get(Drv, "characterSelectionEnabled")) Do("click Alice");
			else if (Drv.hqLevelUpPopup.gameObject.activeSelf) Do("click " + Drv.hqLevelUpPopup.boonParent.GetComponentInChildren<Card>().TitleText);
			else { Do("click SkipTweens"); Do("click Background"); }
		}
	}

	protected static List<Die> Dice => Drv.GetDice();

	// A long press on a card: it expands while the button is held.
	protected static void Press(Card c, float secs)
	{
		// The button must be down before OnPointerDown, so the card sees it held while time runs.
		Input.SetMouseButton(0, true);
		c.OnPointerDown(new PointerEventData(EventSystem.current));
		Player.Run(secs);
	}

	protected static void Release(Card c)
	{
		// The button comes up before OnPointerUp; Settle lets the card finish.
		Input.SetMouseButton(0, false);
		c.OnPointerUp(new PointerEventData(EventSystem.current));
		Player.Settle();
	}
}
