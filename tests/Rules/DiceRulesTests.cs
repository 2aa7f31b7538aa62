/*
 * Rules tests for chance and dice: Randomizer with nothing to draw, Chance.Check at and beyond its
 * limits, the face tables DieGenerator draws from, the starting die's Production face, and
 * DieCard.CanActivate matching inputs to dice.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DiceRulesTests : RulesTest
{
	[Fact]
	public void RandomizerWithNoEntriesGivesTheDefault()
	{
		var r = new Randomizer<string>();
		r.Add("Food", 0);
		// An entry of weight 0 counts as no entry, so the result is default(T): null for string
		// and 0 for int.
		Assert.Null(r.Result());
		Assert.Equal(0, new Randomizer<int>().Result());
	}

	[Fact]
	public void ChanceHoldsItsBounds()
	{
		var draws = Enumerable.Range(0, 1000).ToList();
		Assert.All(draws, i => Assert.True(Chance.Check(100f)));
		Assert.All(draws, i => Assert.False(Chance.Check(-0.01f)));
		// Over 1000 draws at 25%, about 250 should pass; the range 150 to 350 leaves room for
		// chance.
		Assert.InRange(draws.Count(i => Chance.Check(25f)), 150, 350);
	}

	static readonly string[] Stats = { "Life", "Learning", "Combat", "Production" };

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void EachFaceIsDrawnFromItsOwnTable(bool startingCharacter)
	{
		var any = Stats.Concat(new[] { "Empty", "Food" }).ToArray();
		var middle = startingCharacter ? Stats : any;
		// Face 0 is always Empty and face 1 always Food. Faces 2 and 3 may be any of the six for a
		// normal die but only a stat for a starting character, and faces 4 to 7 are always a stat.
		// Across 600 dice, every allowed face should appear at each position.
		var tables = new[] { new[] { "Empty" }, new[] { "Food" }, middle, middle, Stats, Stats, Stats, Stats };
		var dice = Enumerable.Range(0, 600).Select(i => startingCharacter ? DieGenerator.GenerateForStartingChar() : DieGenerator.Generate()).ToList();
		for (int face = 0; face < 8; face++)
			Assert.Equal(tables[face].OrderBy(s => s), dice.Select(d => d[face]).Distinct().OrderBy(s => s));
	}

	[Fact]
	public void StartingDiceAlwaysHoldAProductionFace()
	{
		IconManager.Init();
		Transform Die() { var t = new GameObject("Die").transform; for (int i = 0; i < 8; i++) Make<Image>("Face", null, t); return t; }
		var shown = Die();
		var gen = Make<GenerateStartingDice>("Dice", g => { Set(g, "startingDie", shown); Set(g, "startingDie2", Die()); });
		for (int i = 0; i < 40; i++)
		{
			gen.GenerateDie1();
			Assert.Contains("Production", GenerateStartingDice.die);
			// The shown die's face objects take the generated faces' names, in order.
			Assert.Equal(GenerateStartingDice.die, Enumerable.Range(0, 8).Select(f => shown.GetChild(f).name));
		}
	}

	[Fact]
	public void CanActivateMatchesEveryInputToItsOwnDie()
	{
		var card = Make<DieCard>("Card", c =>
		{
			c.coloredImages = new List<Image>();
			c.cardOutline = c.GetComponent<CardOutline>();
			c.cardOutline.image = c.gameObject.AddComponent<Image>();
			c.inputs = new[] { "Life", "Life" };
		});
		// Each input needs its own die: a single Life die cannot pay two Life inputs, while Food,
		// Life, Life can. Later, an activated card or one with no inputs cannot activate.
		Assert.False(card.CanActivate(new[] { "Life", "Combat", "Food" }));
		Assert.False(card.usable || card.cardOutline.image.enabled);
		Assert.True(card.CanActivate(new[] { "Food", "Life", "Life" }));
		Assert.True(card.usable && card.cardOutline.image.enabled);
		card.Activated = true;
		Assert.False(card.CanActivate(new[] { "Life", "Life" }));
		card.Activated = false;
		card.inputs = new string[0];
		Assert.False(card.CanActivate(new[] { "Life" }));
	}
}
