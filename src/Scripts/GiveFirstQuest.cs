/*
 * Shows the current first-line quest as a card on the map, holds it there through the
 * "new_project" tutorial, then files it into the quest side panel and saves. Map controls stay
 * disabled for the whole coroutine.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class GiveFirstQuest : MonoBehaviour {

	public GameObject questPrefab;
	public RectTransform mapView;
	public ObjectiveInspector sidePanel;

	private float cardTweenTime = 0.4f;

    public IEnumerator GiveFirstQuestAnimation() {
		// Disable map controls so player can't click out
        UI.instance.EnableMapControl(false);

        QuestCard questCard;
		Quest quest = GameProgress.currentQuestLine1;

		questCard = Card.InstantiateCard(questPrefab, Vector3.zero, mapView) as QuestCard;
		questCard.Init(quest);
		// The card starts off to the left at expanded scale, so the punch tween slides it to the
		// centre.
		questCard.transform.localPosition = new Vector3(-1200, 0, 0);
		questCard.transform.localScale = Card.expandedScale;

		yield return new WaitForSeconds(0.5f);

		NotificationText.Show("Notification/NewProject", Color.white, 75);
        
        var seq = DOTween.Sequence();
		seq.SetId("skippable");
		seq.Append(questCard.transform.DOLocalMovePunch(Vector3.zero, cardTweenTime, 0));
		// The 100-second interval keeps the card on screen, and the coroutine waits for the whole
		// sequence, which can be addressed by its "skippable" id.
		seq.AppendInterval(100f);

		yield return seq.WaitForCompletion();

		// Start tutorial
		yield return TutorialManager.StartTutorial("new_project");
		NotificationText.Hide();

		UI.instance.ToggleSidePanel(SidePanels.primaryQuestPanel, false);
		// Reparenting first makes the move to local zero land on the side panel's objective
		// container.
		questCard.transform.SetParent(sidePanel.objectiveParent);
		questCard.transform.DOScale(Card.normalScale, cardTweenTime);
		var moveTween = questCard.transform.DOLocalMovePunch(Vector3.zero, cardTweenTime, 0);

		yield return moveTween.WaitForCompletion();

		sidePanel.UpdateCardList();

		yield return new WaitForSeconds(1);

		UI.instance.ToggleSidePanel();

		yield return new WaitForSeconds(0.5f);

		UI.instance.EnableMapControl(true);

		SaveManager.Save();
		yield return null;
	}
}
