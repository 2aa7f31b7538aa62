/*
 * Tests how Quest places objectives on World()'s row of locations, how finishing an objective
 * removes it from locations, and how GameProgress advances its two quest lines. Quest.Init(line,
 * number) builds a quest whose objectives land on locations chosen by each objective's location
 * kind. FinishObjective takes an objective off every location that holds it.
 */
using System.Linq;
using Xunit;

// World(): Apartment 0 - Library 1 - Camping Grounds 2 - Hospital 3 - Police Station 4 in a row; region West holds 4 alone.
public class QuestRulesTests : RulesTest
{
	[Theory]
	[InlineData(1, 0, "01234")] // All
	[InlineData(1, 1, "2")]     // HQ: two moves from the HQ at 0
	[InlineData(1, 2, "012")]   // Path from the Apartment to the Camping Grounds, one objective at each
	[InlineData(2, 1, "4")]     // Region West
	[InlineData(2, 2, "3")]     // a location kind: Hospital
	[InlineData(2, 0, "?")]     // Random: any one location
	public void ObjectivesArePlacedByTheirLocationKind(int line, int number, string holders)
	{
		World();
		// Objectives placed by the new game are cleared first, so only the new quest's objectives
		// are counted.
		locs.ForEach(l => l.objectives.Clear());
		// The HQ-relative case is measured from this location.
		HQ.location = locs[0];
		var quest = new Quest();
		quest.Init(line, number);
		var held = locs.Where(l => l.objectives.Count > 0).ToList();
		// A random objective can land anywhere, so only the count is checked.
		if (holders == "?") Assert.Single(held);
		else Assert.Equal(holders, string.Concat(held.Select(l => locs.IndexOf(l))));
		// An objective held by several locations appears once after Distinct, and the result must
		// match the quest's own order.
		Assert.Equal(quest.objectives, held.SelectMany(l => l.objectives).Distinct());
		Assert.All(quest.objectives, o => Assert.Same(quest, o.quest));
		Assert.All(quest.objectives, o => Assert.NotEmpty(o.inputs));
		Assert.Equal(quest.objectives.Count, quest.maxObjectives);
	}

	[Fact]
	public void FinishingAnObjectiveTakesItOffEveryLocation()
	{
		World();
		var shared = GameProgress.currentQuestLine1;
		// The first line's opening quest has one objective, held by every location, so finishing
		// it completes the quest and empties them all.
		shared.FinishObjective(shared.objectives[0]);
		Assert.True(shared.IsDone());
		Assert.All(locs, l => Assert.Empty(l.objectives));

		var path = new Quest();
		path.Init(1, 2);
		// The path quest puts one objective on each of 0, 1 and 2, and finishing the middle one
		// leaves the other two.
		path.FinishObjective(path.objectives[1]);
		Assert.False(path.IsDone());
		Assert.Equal(new[] { 1, 0, 1, 0, 0 }, locs.Select(l => l.objectives.Count));
	}

	[Fact]
	public void APathKeepsTheObjectivesListedBeforeIt()
	{
		World();
		locs.ForEach(l => l.objectives.Clear());
		var quest = new Quest { quest = SimpleJSON.JSON.Parse(@"{""Objectives"":[{""Name"":""Heal"",""Location"":""Hospital""},
			{""Name"":""Lay Cable"",""Location"":""Path"",""LocationStart"":""Apartment"",""LocationEnd"":""Camping Grounds""}]}") };
		// CreateObjectives is private, so it is invoked through reflection.
		typeof(Quest).GetMethod("CreateObjectives", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(quest, null);
		// The path objective expands into one Lay Cable for each of the three locations, placed
		// after the Heal listed before it.
		Assert.Equal(new[] { "Heal", "Lay Cable", "Lay Cable", "Lay Cable" }, quest.objectives.Select(o => o.name));
		// Collected in location order, the three Lay Cable objectives at 0 to 2 would come before
		// Heal at 3, so sorting by name restores quest order.
		Assert.Equal(quest.objectives, locs.SelectMany(l => l.objectives).OrderBy(o => o.name));
	}

	[Fact]
	public void TheFirstProjectLineWinsWhenItsLastQuestIsDone()
	{
		World();
		Assert.Equal("Scout the Roads", GameProgress.AdvanceQuest(1).name);
		Assert.Equal("Call for Help", GameProgress.AdvanceQuest(1).name);
		// Past the last quest, the line returns null and the game is won.
		Assert.Null(GameProgress.AdvanceQuest(1));
		Assert.Equal("VictoryQuest_scene", Scene);
	}

	[Fact]
	public void TheSecondProjectLineStartsAndRepeatsItsLastQuest()
	{
		World();
		Assert.Equal("Gather Seeds", GameProgress.AdvanceQuest(2).name);
		GameProgress.currentQuestNumberLine2 = 6;
		// Once the number is 6, advancing returns Build Homes again and leaves the number at 6.
		Assert.Equal("Build Homes", GameProgress.AdvanceQuest(2).name);
		Assert.Equal(6, GameProgress.currentQuestNumberLine2);
		Assert.Equal(2, GameProgress.completeQuestCount);
	}
}
