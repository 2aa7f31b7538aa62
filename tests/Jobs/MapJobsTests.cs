/*
 * Map job tests start from a new game and work through the location inspector, exploring, resting
 * and the camera. Each test changes live game state first, such as the party's location, its
 * threats, food, the starvation streak or the dice faces, and then checks the inspector's cards
 * and wings, the die roll view, the marker and pins, or the camera transform. Faces fixes every
 * die face, so each roll's result is known in advance.
 */
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class MapJobsTests : PlayTest
{
	[Fact]
	public void InspectingALocationShowsItsCardsLootAndWhatIsInReach()
	{
		var inspector = UI.instance.locationInspector;
		Click(Here);
		var cards = inspector.cardParent.GetComponentsInChildren<Card>();
		Assert.Equal(Here.searches.Count, cards.OfType<SearchCard>().Count());
		Assert.Equal(Here.objectives.Select(o => o.name), cards.OfType<ObjectiveCard>().Select(c => c.TitleText));
		Assert.Equal(Here.objectives.Select(o => (o.tagExplore, o.tagRest)), cards.OfType<ObjectiveCard>().Select(c => (c.TagExplore, c.TagRest)));
		// The loot icons follow the location's own content file: each loot kind whose Explore
		// weight is at least 4 should show one Icon_ sprite, in this order. For example, weights
		// 5, 0, 4, 1 expect Icon_Book and Icon_Food.
		var explore = JSON.Parse(Resources.Load<TextAsset>("LocationContents/" + Here.locationText).text)["Explore"];
		Assert.Equal(new[] { "Book", "Character", "Food", "Item" }.Where(k => explore[k].AsInt >= 4).Select(k => "Icon_" + k),
			inspector.lootIconParent.GetComponentsInChildren<UnityEngine.UI.Image>().Select(i => i.sprite.name));
		Assert.True(inspector.exploreWing.GetChild(0).gameObject.activeSelf && inspector.restWing.GetChild(0).gameObject.activeSelf);
		Do("click InspectorBackground");
		Assert.Empty(inspector.cardParent.GetComponentsInChildren<Card>());
		Assert.True(LocationMouseEvents.clickable);

		// a threat next door: explore only; two roads away: out of reach
		var next = Here.neighbors[0];
		next.threats.Add(NewThreat(2, 1, "Combat"));
		Click(next);
		Assert.Single(inspector.cardParent.GetComponentsInChildren<ThreatCard>());
		Assert.True(inspector.exploreWing.GetChild(0).gameObject.activeSelf);
		// One road away, the explore wing must show, and the rest wing follows the neighbour's
		// ThreatEnabled flag, so this holds whichever way that flag is set.
		Assert.Equal(!next.ThreatEnabled, inspector.restWing.GetChild(0).gameObject.activeSelf);
		Do("click InspectorBackground");
		// Finds a location whose path needs more moves than the party's movement allows; with
		// neither wing shown, it can be neither explored nor rested at.
		var far = MapGenerator.locations.First(l => new PathFinder(Here, l).GetPathMoveCount() > GameProgress.movement);
		Click(far);
		Assert.False(inspector.exploreWing.GetChild(0).gameObject.activeSelf || inspector.restWing.GetChild(0).gameObject.activeSelf);
	}

	[Fact]
	public void ExploringMovesTheMarkerAndDealsDiceAndCards()
	{
		var next = Here.neighbors.First(n => n.threats.Count == 0);
		next.threats.Add(NewThreat(2, 1, "Combat"));
		Faces("Life");
		GameProgress.food = 4;
		Go(next, "Explore");
		Assert.Same(next, Here);
		// The marker is expected to stand 4 units to the left of the location, not on it.
		Assert.Equal(next.transform.position + new Vector3(-4f, 0f, 0f), MarkerMovement.instance.transform.position);
		Assert.Contains("move_pin", AudioSource.playedClips.Select(c => c.name));
		Assert.True(Drv.gameObject.activeSelf);
		Assert.Equal(new[] { "Life", "Life" }, Dice.Select(d => d.GetResult()));
		Assert.Equal(next.searches.Count, ActionCards.OfType<SearchCard>().Count());
		Assert.Single(ActionCards.OfType<ThreatCard>());
		Assert.Empty(ActionCards.OfType<ObjectiveCard>());
		Assert.Equal(4, GameProgress.food);
		// After the move, only the party's location and its direct neighbours keep their location
		// marker active.
		Assert.All(MapGenerator.locations, l => Assert.Equal(l == Here || l.neighbors.Contains(Here), l.locationMarker.activeSelf));
	}

	[Fact]
	public void FoodFacesCostFoodAndRerollOrStarveTheParty()
	{
		Faces("Food");
		GameProgress.food = 2;
		Go(Cleared(Here), "Rest");
		// With food in hand, the Food roll costs one (2 becomes 1) and the starvation streak stays
		// at 0.
		Assert.Equal(1, GameProgress.food);
		Assert.Equal(0, GameProgress.starvationStreak);
		Do("click Continue");

		// no food left: a starvation injury, one turn longer for each hungry turn before
		GameProgress.food = 0;
		GameProgress.starvationStreak = 2;
		Go(Here, "Rest");
		// With no food, the streak rises from 2 to 3, and the injury's countdown of 3 matches the
		// new streak.
		Assert.Equal(3, GameProgress.starvationStreak);
		Assert.Equal(new[] { "Food", "Food" }, Dice.Select(d => d.GetResult()));
		Do("click Continue");
		Do("click Alice");
		Assert.Equal(("Starvation", 3), (Alice.injury.name, Alice.injury.countdown));
		Assert.Equal(3, GameProgress.currentTurn);
	}

	[Fact]
	public void TheCameraDragsZoomsAndFocusesOnALocation()
	{
		var cam = Camera.main.transform;
		Player.Run(3f);
		var start = cam.position;
		Do("drag Map -300");
		Assert.True(cam.position.x > start.x + 1f);
		CameraControl.zoomLevel = 0f;
		// Each single-frame scroll step moves zoomLevel by 0.1: two negative steps give 0, 0.1,
		// 0.2, and one positive step goes back to 0.1. Resetting the axis after each frame lets
		// only one step be read.
		foreach (var (wheel, level) in new[] { (-1f, 0.1f), (-1f, 0.2f), (1f, 0.1f) })
		{
			Input.SetAxis("Mouse ScrollWheel", wheel);
			Player.Step();
			Input.SetAxis("Mouse ScrollWheel", 0f);
			Assert.Equal(level, CameraControl.zoomLevel, 3);
		}
		var next = Here.neighbors[0];
		FocusOnLocation.instance.Focus(next);
		Player.Run(3f);
		Assert.Equal(next.transform.position.x, cam.position.x, 1);
	}
}
