/*
 * Rules tests for countdowns: a hand-built card with its countdown image and text, and threats
 * whose autoreduceCountdown flag makes them count down and leave their location at zero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CardRulesTests : RulesTest
{
	[Fact]
	public void ACardCountsDownToDone()
	{
		var card = Make<Card>("Card", c =>
		{
			c.coloredImages = new List<Image>();
			Set(c, "countdown", Make<Image>("Countdown", null, c.transform));
			Set(c, "countdownText", Make<Text>("CountdownText", null, c.transform));
		});
		card.CountdownText = "2";
		card.StartCoroutine(card.ReduceCountdown());
		EngineHost.Run(1.5f);
		Assert.Equal("1", card.CountdownText);
		Assert.False(card.CountdownDone());
		card.StartCoroutine(card.ReduceCountdown());
		EngineHost.Run(1.5f);
		Assert.True(card.CountdownDone());
	}

	[Fact]
	public void SelfReducingThreatsLeaveTheMapAtZero()
	{
		World();
		Threat Make(int countdown, bool auto) => new Threat { countdown = countdown, autoreduceCountdown = auto };
		var (ending, staying, fixedOne) = (Make(1, true), Make(2, true), Make(1, false));
		locs[1].threats = new List<Threat> { ending, staying, fixedOne };
		// Only the flagged threat at countdown 1 is removed; the flagged one at 2 drops to 1 and
		// the unflagged one keeps its 1, so only flagged threats are reduced.
		Threat.ReduceCountdowns();
		Assert.Equal(new[] { staying, fixedOne }, locs[1].threats);
		Assert.Equal((1, 1), (staying.countdown, fixedOne.countdown));
	}
}
