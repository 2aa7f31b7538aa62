/*
 * Play tests set a die face, place threats, searches, injuries, books or items at the party's
 * location, drive a turn through click commands, and assert food, countdowns, dice, cards, turn
 * number and party state afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class DiceJobsTests : PlayTest
{
	[Fact]
	public void DiceAreSpentRerolledForFoodCancelledAndDecksScroll()
	{
		Faces("Combat");
		GameProgress.food = 3;
		var threat = NewThreat(3, 1, "Combat");
		Cleared(Here).threats.Add(threat);
		for (int i = 0; i < 5; i++) Here.searches.Add(new Search { inputs = new List<string> { "Life" } });
		Go(Here, "Explore");
		// One threat and five searches make six action cards, split 1/3/2. ScrollLeft moves one
		// card from the right deck to the left, giving 2/3/1, and ScrollRight undoes it.
		Assert.Equal((1, 3, 2), (Deck("DeckLeft"), Deck("DeckMiddle"), Deck("DeckRight")));
		Do("click ScrollLeft");
		Assert.Equal((2, 3, 1), (Deck("DeckLeft"), Deck("DeckMiddle"), Deck("DeckRight")));
		Do("click ScrollRight");
		Assert.Equal((1, 3, 2), (Deck("DeckLeft"), Deck("DeckMiddle"), Deck("DeckRight")));

		var card = ActionCards.OfType<ThreatCard>().Single();
		Assert.True(card.usable);
		Assert.False(ActionCards.OfType<SearchCard>().First().usable);
		// Using the die on the threat lowers its countdown from 3 to 2 and leaves a single die.
		Do("click " + threat.name);
		Assert.Equal(2, threat.countdown);
		Assert.Single(Dice);

		// reroll the selected die for one food; cancelling costs nothing
		Do("click Reroll");
		// Opening Reroll and then cancelling keeps food at 3 and shows the continue button again.
		// A reroll with a selected die then costs one food, 3 to 2, and the die still shows
		// Combat.
		Do("click Cancel");
		Assert.Equal(3, GameProgress.food);
		Assert.True(Drv.continueButton.gameObject.activeSelf);
		Do("click Reroll");
		Do("click Die(Clone)");
		Assert.True(Dice[0].Selected);
		Do("click Reroll");
		Assert.Equal(2, GameProgress.food);
		Assert.Equal("Combat", Dice[0].GetResult());
	}

	/// <summary>
	/// Counts the cards in a deck as the children of the named object under Drv.
	/// </summary>
	int Deck(string name) => Drv.transform.Find(name).childCount;

	[Fact]
	public void RestingHealsInjuriesAndCardsExpandAndFlip()
	{
		Faces("Life");
		// Countdown 1 with a Life input: one rested turn spending the Life die heals the injury by
		// the next turn.
		Alice.injury = new Injury { name = "Sprained Ankle", countdown = 1, inputs = { "Life" }, inputUse = { "Spend" }, effect = "Spend", spendType = "Combat", trigger = "Combat" };
		Go(Cleared(Here), "Rest");
		var injury = ActionCards.OfType<InjuryCard>().Single();
		Assert.True(injury.usable);
		Press(injury, 1f);
		Assert.Same(injury.transform, CardExpander.expandedCard);
		Assert.NotEmpty(CardExpander.instance.GetComponentsInChildren<IconHelp>());
		// Dragging 200 units to the right while the card is expanded flips it once a second of
		// play has run. Releasing closes the expansion.
		Input.mousePosition += new Vector3(200f, 0f, 0f);
		injury.OnDrag(null);
		Player.Run(1f);
		Assert.True(injury.flipCard.flipped);
		Release(injury);
		Assert.Null(CardExpander.expandedCard);
		Do("click Sprained Ankle");
		Assert.True(injury.Activated);
		Assert.Single(Dice);
		EndTurn();
		Assert.Null(Alice.injury);
		Assert.Equal(2, GameProgress.currentTurn);

		// a book read to its end teaches its skill
		var skill = new Modifier { name = "First Aid", type = "Skill", inputs = { "Life" }, inputUse = { "Spend" }, outputs = { "Life" }, tagRest = true };
		// The book also has countdown 1, so one rest turn finishes it, moves its skill onto Alice
		// and clears the book.
		Alice.book = new Book { name = "Cookbook", countdown = 1, inputs = { "Life" }, inputUse = { "Spend" }, skill = skill, rest = true };
		Go(Here, "Rest");
		var book = ActionCards.OfType<BookCard>().Single();
		Assert.True(book.usable, Do("show"));
		Do("click Cookbook");
		Assert.True(book.Activated);
		EndTurn();
		Assert.Same(skill, Alice.skill);
		Assert.Null(Alice.book);
	}
}

public class ResolveJobsTests : PlayTest
{
	[Fact]
	public void SearchesDrawFindsThatAreKeptOrSentToHQ()
	{
		Faces("Life");
		// Four turns each add one Life search and resolve it. Only the third turn (index 2) passes
		// keep: true to EndTurn.
		for (int turn = 0; turn < 4; turn++)
		{
			Cleared(Here).searches.Add(new Search { inputs = new List<string> { "Life" } });
			Go(Here, "Explore");
			Do("click Search");
			Assert.True(ActionCards.OfType<SearchCard>().Single().Activated);
			EndTurn(keep: turn == 2);
		}
		// with this seed: an item sent to HQ, a survivor, an item kept, a survivor
		Assert.Equal((5, 2, 2), (GameProgress.currentTurn, GameProgress.xp.countNewItem, GameProgress.xp.countNewCharacter));
		// A Distinct count equal to the plain count means no character card is listed twice.
		Assert.Equal(3, PartyManager.allCharacterCards.Distinct().Count());
		Assert.Equal(3, PartyManager.allCharacterCards.Count);
		Assert.Equal(1, HQ.instance.SupplyTotalItems);
		Assert.NotNull(Alice.modifier ?? (object)Alice.book);
	}

	[Fact]
	public void AThreatLeftStandingInjuresAndAnItemWearsOut()
	{
		Faces("Combat");
		// Countdown 1 means the Crowbar wears out on its first use. Using it clears Alice's
		// modifier and adds its Life output beside the Combat die.
		Alice.modifier = new Modifier { name = "Crowbar", type = "Tool", inputs = { "Combat" }, inputUse = { "Spend" }, outputs = { "Life" }, tagExplore = true, tagRest = true, countdown = 1 };
		var threat = NewThreat(2, 1, "Learning");
		Cleared(Here).threats.Add(threat);
		Go(Here, "Explore");
		Do("click Crowbar");
		Assert.Null(Alice.modifier);
		Assert.Equal(new[] { "Combat", "Life" }, Dice.Select(d => d.GetResult()).OrderBy(r => r));
		EndTurn();
		// The threat was not beaten, so the turn ends with Alice injured and the threat still at
		// the location.
		Assert.NotNull(Alice.injury);
		Assert.Equal(new[] { threat }, Here.threats);
		Assert.Equal(2, GameProgress.currentTurn);
	}
}
