/*
 * Checks the end of a turn: threats that follow the party or count themselves down, the first
 * project completing as a base is claimed, a crisis failing with its loss, and boon rewards
 * reaching the HQ. Each test fixes the dice with Faces and clears or fills locations, so the
 * outcome is settled before EndTurn answers the turn's prompts.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class TurnJobsTests : PlayTest
{
	[Fact]
	public void TheEndOfTurnMovesThreatsCompletesTheProjectAndSaves()
	{
		var claim = Here.objectives.Single();
		// Every die shows the objective's first input, so the claim can be paid.
		Faces(claim.inputs[0]);
		var follower = NewThreat(2, 0, "Combat");
		follower.moveWithParty = true;
		var fading = NewThreat(1, 0, "Combat");
		fading.autoreduceCountdown = true;
		// The far location is neither the party's nor next to it, so a threat that later stands
		// Here must have moved with the party.
		var far = MapGenerator.locations.First(l => l != Here && !l.neighbors.Contains(Here));
		far.threats.Add(follower);
		far.threats.Add(fading);
		File.Delete(Path.Combine(Application.persistentDataPath, "save.xml"));
		Go(Here, "Rest");
		Do("click Claim a Base");
		EndTurn();
		Assert.Same(Here, HQ.location);
		Assert.True(UI.instance.sidepanelButtons[0].interactable);
		Assert.Equal("Scout the Roads", GameProgress.currentQuestLine1.name);
		Assert.All(MapGenerator.locations, l => Assert.DoesNotContain(claim, l.objectives));
		Assert.Equal(new[] { follower }, Here.threats);
		Assert.DoesNotContain(fading, far.threats);
		Assert.Equal((2, 2), (GameProgress.currentTurn, GameProgress.seasonProgress));
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "save.xml")));
	}

	[Fact]
	public void ACrisisCountingDownToZeroFailsWithItsLoss()
	{
		Faces("Empty");
		GameProgress.food = 6;
		var crisis = new Crisis(true) { name = "Spoilage", lossType = "Food", lossAmount = 4, countdown = 1, tagExplore = true, tagRest = true };
		var far = MapGenerator.locations.First(l => l != Here && !l.neighbors.Contains(Here));
		far.crises.Add(crisis);
		Go(Cleared(Here), "Rest");
		EndTurn();
		Assert.Equal(1, GameProgress.failedCrises);
		// Food 6 minus the crisis loss of 4 leaves 2.
		Assert.Equal(2, GameProgress.food);
		Assert.All(MapGenerator.locations, l => Assert.DoesNotContain(crisis, l.crises));
		Assert.Equal(Color.red, CrisisCounter.instance.crisisLights[0].color);
		Assert.Equal(2, GameProgress.currentTurn);
	}

	[Fact]
	public void BoonsPayTheHQAndANewBoonJoinsItsDeck()
	{
		HQ.developments.Add(new Development { name = "Workshop", type = "Boon", rewardType = "Item", rewardAmount = 1, countdown = 4, maxCountdown = 4 });
		GameProgress.developmentChance = GameProgress.developmentBoonChance = 100f;
		GameProgress.hqLeveledUp = true;
		Faces("Empty");
		Go(Cleared(Here), "Rest");
		Do("click Continue");
		// Up to 20 skip-and-dismiss rounds until the level-up popup shows; by then the boon's
		// one-item reward should be in the HQ supply and two boons on its boost parent.
		for (int i = 0; i < 20 && !Drv.hqLevelUpPopup.gameObject.activeSelf; i++) { Do("click SkipTweens"); Do("click Background"); }
		Assert.Equal(1, UI.instance.hq.SupplyItems);
		Assert.Equal(2, HQ.boonDeck.Count(c => c != null && c.transform.parent == UI.instance.hq.boostParent));
	}
}
