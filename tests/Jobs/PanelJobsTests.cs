/*
 * Checks the in-game side panels for party, crisis, primary quest and HQ, the corner food text,
 * and then the tutorial flow from the welcome through the location inspector's queued tutorials.
 * PanelJobsTests starts from a running game, while TutorialJobsTests answers Yes to the tutorial
 * question itself. PageThrough clicks Next while it is interactable and Close otherwise, until no
 * tutorial is current or queued.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PanelJobsTests : PlayTest
{
	[Fact]
	public void SidePanelsFullscreenPanelsAndCornerInfoShowTheGame()
	{
		var ui = UI.instance;
		Assert.Equal(GameProgress.food.ToString(), ui.foodText.text);
		((GameObject)SceneKit.Get(ui.partyInspector, "characterPrefab")).GetComponent<CharacterCard>().dieOffsetYParty = 40f;
		Do("click Button-Party");
		Assert.True(ui.partyInspector.gameObject.activeSelf);
		Assert.Equal(new[] { "Alice" }, ui.partyInspector.GetComponentsInChildren<CharacterCard>().Select(c => c.TitleText).Distinct());
		Assert.Equal(40f, ui.partyInspector.GetComponentInChildren<CharacterCard>().dieParent.localPosition.y);
		Do("click Button-Party");
		Assert.False(ui.partyInspector.gameObject.activeSelf);

		var crisis = new Crisis(true);
		Here.neighbors[0].crises.Add(crisis);
		Do("click Button-Crisis");
		Assert.True(ui.sidePanelCrisis.activeInHierarchy);
		Assert.Single(ui.objectiveInspector.crisisParent.GetComponentsInChildren<CrisisCard>(), c => c.data == crisis);
		Do("click Button-PrimaryQuest");
		Assert.True(ui.sidePanelQuest.activeInHierarchy);
		Assert.False(ui.sidePanelCrisis.activeInHierarchy);
		Assert.Equal(GameProgress.currentQuestLine1.name, ui.objectiveInspector.objectiveParent.GetComponentInChildren<QuestCard>().data.name);

		// once the HQ stands, its panel opens and shows its supplies
		HQ.location = Here;
		// The test only sets the HQ location, so it makes the HQ button interactable by hand
		// before clicking it.
		HQ.instance.hqButton.interactable = true;
		Do("click Button-HQ");
		Assert.True(ui.hqSidePanel.activeInHierarchy);
		Assert.Equal(HQ.instance.SupplyFood.ToString(), HQ.instance.foodSupplyCardText.text);
	}
}

public class TutorialJobsTests : JobTest
{
	[Fact]
	public void QueuedAndStartedTutorialsPageThroughAndClose()
	{
		foreach (var c in new[] { "click SkipIntro", "click Play", "type NameInput Alice", "type CityName Oslo", "click Yes", "click NewGame", "click SkipTweens" })
			Do(c);
		Assert.True(GameProgress.tutorialEnabled);
		// At most six rounds of paging and skipping tweens until new_project has been shown; the
		// cap keeps the loop from running forever if that tutorial never comes.
		for (int i = 0; i < 6 && !TutorialManager.shownTutorials.Contains("new_project"); i++)
		{
			PageThrough();
			Do("click SkipTweens");
		}
		PageThrough();
		Player.Run(3f);
		Assert.Equal(new[] { "welcome", "new_project" }, TutorialManager.shownTutorials.Take(2));
		Assert.Null(TutorialManager.currentTutorial);
		Assert.False(TutorialManager.instance.blocker.activeSelf);

		// the inspector queues its tutorials; the manager starts them one after another
		Do("click " + LocationMouseEvents.currentLocation.locationText + " #" + LocationMouseEvents.currentLocation.saveID);
		Assert.Contains("location_inspector", TutorialManager.shownTutorials);
		Assert.NotNull(TutorialManager.currentTutorial);
		Assert.True(TutorialManager.instance.blocker.activeSelf);
		// The inspector's queued tutorials together should take at least four clicks.
		Assert.True(PageThrough() >= 4);
		Assert.Empty(TutorialManager.tutorialQueue);
		Assert.Null(TutorialManager.currentTutorial);
	}

	// Pages through every tutorial shown or queued, closing each at its last page; returns the clicks.
	static int PageThrough()
	{
		int clicks = 0;
		// Stops after 60 clicks so a tutorial that never closes cannot hang the test; the returned
		// count lets callers check how many pages went by.
		for (; clicks < 60 && (TutorialManager.currentTutorial != null || TutorialManager.tutorialQueue.Count > 0); clicks++)
			Do(GameObject.Find("Next") is GameObject next && next.GetComponent<Button>().interactable ? "click Next" : "click Close");
		return clicks;
	}
}
