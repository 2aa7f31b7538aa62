/*
 * Coroutines that play out quest completion for the die-roll view and hand out its rewards.
 * QuestProcessing checks questline 1 and then questline 2; for each finished quest it opens the
 * side panel, pulls the quest card onto the map, runs GiveDevelopment, advances that line and
 * animates the next quest card into the panel. GiveDevelopment queues Boon cards and plain
 * one-shot cards in the shared rewardCards list, but applies BuildHQ and Movement rewards on the
 * spot. BuildHQ also sets triggerSecondaryQuestline, which QuestProcessing acts on in its
 * questline 2 pass through TriggerSecondaryQuestlineAnimation. GiveQuestRewards is a separate pass
 * that walks rewardCards and applies each card to the HQ, party or game progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public partial class DieRollView : MonoBehaviour
{
    /// <summary>
    /// Shows the secondary questline's first card: it slides in from off screen, then shrinks into
    /// the secondary objective list. It ends by clearing triggerSecondaryQuestline so it plays only
    /// once per trigger.
    /// </summary>
    IEnumerator TriggerSecondaryQuestlineAnimation()
    {
        Quest quest2 = GameProgress.currentQuestLine2;

        QuestCard questCard = sidePanel.secondaryQuestCard;

        // The card is moved under mapView before the loop below empties secondaryObjectiveParent,
        // so it is not destroyed along with the old children.
        questCard.transform.SetParent(mapView);
        // Starts 1500 units left of mapView's origin at expanded size, and the punch move below
        // carries it to local zero.
        questCard.transform.localPosition = new Vector3(-1500f, 0f, 0f);
        questCard.transform.localScale = Card.expandedScale;

        UI.instance.ToggleSidePanel(SidePanels.secondaryQuestPanel, true);
        foreach (Transform child in sidePanel.secondaryObjectiveParent)
        {
            Destroy(child.gameObject);
        }

        NotificationText.Show("Notification/NewProject", Color.white, 75);

        var seq = DOTween.Sequence();
        // The id lets DOTween calls that act by id find this sequence; the 100 second interval
        // keeps the card on screen until the sequence ends.
        seq.SetId("skippable");
        seq.Append(questCard.transform.DOLocalMovePunch(Vector3.zero, cardTweenTime));
        seq.AppendInterval(100f);
        yield return seq.WaitForCompletion();

        NotificationText.Hide();

        // After reparenting, moving to local zero puts the card at the objective parent's origin
        // while it shrinks back to normal scale.
        questCard.transform.SetParent(sidePanel.secondaryObjectiveParent);

        questCard.transform.DOScale(Card.normalScale, cardTweenTime);

        var tween = questCard.transform.DOLocalMovePunch(Vector3.zero, cardTweenTime);
        yield return tween.WaitForCompletion();
        sidePanel.UpdateCardList(true);

        yield return new WaitForSeconds(1f);
        UI.instance.ToggleSidePanel();
        yield return new WaitForSeconds(0.5f);

        triggerSecondaryQuestline = false;

        yield return null;
    }

    IEnumerator QuestProcessing()
    {
        int questLine = 1;
        while (questLine <= 2)
        {
            Quest quest;
            if(questLine == 1)
            quest = GameProgress.currentQuestLine1;
            else
            quest = GameProgress.currentQuestLine2;

            // Set by GiveDevelopment's BuildHQ branch during an earlier pass, so it usually fires
            // at the start of the questline 2 pass.
            if (triggerSecondaryQuestline)
            {
                yield return StartCoroutine(TriggerSecondaryQuestlineAnimation());
            }
            if (quest != null && quest.IsDone())
            {
                // A closed panel is opened on the panel for the finished line and given time to
                // appear; an open panel just has its card list refreshed.
                if (!UI.instance.sidePanelEnabled)
                {
                    yield return new WaitForSeconds(0.5f);
                    SidePanels panel;
                    if (questLine == 1)
                        panel = SidePanels.primaryQuestPanel;
                    else
                        panel = SidePanels.secondaryQuestPanel;

                    UI.instance.ToggleSidePanel(panel, true);
                    yield return new WaitForSeconds(0.75f);
                }
                else
                {
                    sidePanel.UpdateCardList(false);
                }

                QuestCard questCard;
                if (questLine == 1)
                    questCard = sidePanel.primaryQuestCard;
                else
                    questCard = sidePanel.secondaryQuestCard;

                // Taking the card out of the side panel lets it grow to expanded scale over the
                // map.
                questCard.transform.SetParent(mapView);
                NotificationText.Show("Notification/ProjectComplete", Color.white, 75);

                if (questCard.data.rewardType == "BuildHQ")
                {
                    // The HQ is placed at the current location before the reward is given, so the
                    // later HQ animations have a location.
                    HQ.location = LocationMouseEvents.currentLocation;
                    HQ.instance.EnableHQMarker();
                }

                questCard.transform.DOScale(Card.expandedScale, cardTweenTime);
                var tween = questCard.transform.DOLocalMovePunch(Vector3.zero, cardTweenTime);
                yield return tween.WaitForCompletion();

                yield return new WaitForSeconds(0.2f);

                yield return TutorialManager.StartTutorial("project_complete");

                // Read before AdvanceQuest, so the number still belongs to the quest that has just
                // finished.
                if (questLine == 1 && GameProgress.currentQuestNumberLine1 == 1)
                {
                    yield return StartCoroutine(TutorialManager.StartTutorial("second_project_complete"));
                }
                // The coroutine destroys questCard for Boon and OneShot developments; any other
                // developmentType leaves the card where it is.
                yield return StartCoroutine(GiveDevelopment(quest, questCard));

                NotificationText.Hide();

                Quest newQuest;
                if (questLine == 1)
                {
                    newQuest = GameProgress.AdvanceQuest(1);
                }
                else
                {
                    newQuest = GameProgress.AdvanceQuest(2);

                }
                // A null result means the line has no next quest, so no new card is shown and the
                // side panel stays as it is.
                if (newQuest != null)
                {
                    QuestCard newQuestCard = Card.InstantiateCard(questPrefab, Vector3.zero, mapView) as QuestCard;
                    newQuestCard.Init(newQuest);

                    newQuestCard.transform.localPosition = new Vector3(-1200f, 0f, 0f);
                    newQuestCard.transform.localScale = Card.expandedScale;

                    yield return new WaitForSeconds(.5f);

                    NotificationText.Show("Notification/NewProject", Color.white, 75);

                    var seq = DOTween.Sequence();
                    seq.SetId("skippable");
                    seq.Append(newQuestCard.transform.DOLocalMovePunch(Vector3.zero, cardTweenTime));
                    seq.AppendInterval(10f);
                    yield return seq.WaitForCompletion();

                    NotificationText.Hide();

                    yield return TutorialManager.StartTutorial("new_project");

                    newQuestCard.transform.SetParent((questLine == 1 ? sidePanel.objectiveParent : sidePanel.secondaryObjectiveParent));

                    newQuestCard.transform.DOScale(Card.normalScale, cardTweenTime);

                    tween = newQuestCard.transform.DOLocalMovePunch(Vector3.zero, cardTweenTime);
                    yield return tween.WaitForCompletion();
                    sidePanel.UpdateCardList(true);

                    yield return new WaitForSeconds(1f);
                    UI.instance.ToggleSidePanel();
                    yield return new WaitForSeconds(0.5f);
                }
            }
            questLine++;
        }
        yield return null;
    }

    /// <summary>
    /// Builds a development card from the quest and plays its reveal. Boon cards and plain one-shot
    /// cards end in rewardCards for GiveQuestRewards. BuildHQ and Movement one-shots are applied
    /// here and their card is destroyed.
    /// </summary>
    IEnumerator GiveDevelopment(Quest quest, QuestCard questCard)
    {
        SFX.Play("drawing_a_boon");

        switch (quest.developmentType)
        {
            case "Boon":
                // Grows from zero scale at the view's origin, is held for 3 seconds, and only then
                // replaces the quest card.
                DevelopmentCard devCard = Card.InstantiateCard(developmentPrefab, Vector3.zero, mapView) as DevelopmentCard;
                devCard.Init(quest);

                devCard.transform.localPosition = Vector3.zero;
                devCard.transform.localScale = Vector3.zero;

                var seq = DOTween.Sequence();
                seq.SetId("skippable");
                seq.Append(devCard.transform.DOScale(Card.expandedScale, cardTweenTime));
                seq.AppendInterval(3f);
                yield return seq.WaitForCompletion();

                Destroy(questCard.gameObject);

                // Slides the card 1200 units left, where it waits in rewardCards.
                var tween = devCard.transform.DOLocalMoveX(-1200f, cardTweenTime);
                yield return tween.WaitForCompletion();

                rewardCards.Add(devCard);
                break;
            case "OneShot": // Giving some kind of immediate reward such as movement
                DevelopmentCard devOneShotCard = Card.InstantiateCard(developmentPrefab, Vector3.zero, mapView) as DevelopmentCard;
                devOneShotCard.Init(quest);
                // The reward illustration replaces the card art only when the name is non-empty.
                if (quest.rewardIllustration != null && quest.rewardIllustration.Length > 0)
                {
                    devOneShotCard.SetIllustration(SpriteManager.GetSprite(quest.rewardIllustration));
                }

                devOneShotCard.transform.localPosition = Vector3.zero;
                devOneShotCard.transform.localScale = Vector3.zero;

                seq = DOTween.Sequence();
                seq.SetId("skippable");
                seq.Append(devOneShotCard.transform.DOScale(Card.expandedScale, cardTweenTime));
                seq.AppendInterval(2f);
                yield return seq.WaitForCompletion();

                Destroy(questCard.gameObject);

                // Added to rewardCards first and removed again by the BuildHQ and Movement
                // branches. The check below then either slides the card aside to keep it or
                // destroys it.
                rewardCards.Add(devOneShotCard);

                if (questCard.data.rewardType == "BuildHQ")
                {
                    rewardCards.Remove(devOneShotCard);
                    triggerSecondaryQuestline = true; // Triggers the secondary questline
                    GameProgress.AdvanceQuest(2);

                    // The reward icon is found by its instance name under output1Parent, flown to
                    // the HQ button, faded out and destroyed. After that the button is made
                    // interactable.
                    var rewardIcon = devOneShotCard.output1Parent.FindChild("Icon(Clone)");
                    rewardIcon.GetComponent<Image>().DOColor(Color.white, .5f);

                    yield return rewardIcon.DOMove(gameUI.hq.hqButton.transform.position, .5f).WaitForCompletion();
                    rewardIcon.SetParent(gameUI.hq.hqButton.transform);
                    yield return devOneShotCard.FadeOut(.5f).WaitForCompletion();
                    yield return rewardIcon.GetComponent<Image>().DOFade(0f, .5f).WaitForCompletion();
                    Destroy(rewardIcon.gameObject);

                    gameUI.hq.hqButton.interactable = true;
                }
                else if (questCard.data.rewardType == "Movement")
                {
                    rewardCards.Remove(devOneShotCard);
                    // Incremented before the marker loop below, which uses the new value to decide
                    // how many rings of locations to reveal.
                    GameProgress.movement++;
                    var rewardIcon = devOneShotCard.output1Parent.FindChild("Icon(Clone)");
                    rewardIcon.SetParent(helpPointCenter);
                    yield return devOneShotCard.FadeOut(.5f).WaitForCompletion();

                    NotificationText.Show("Notification/Movement", Color.white, 75);
                    FocusOnLocation.instance.Focus(LocationMouseEvents.currentLocation);
                    yield return new WaitForSeconds(1f);

                    Camera camera = GameObject.Find("Main Camera").GetComponent<Camera>();
                    RectTransform canvasRect = GameObject.Find("UICanvas").GetComponent<RectTransform>();

                    Vector2 viewportPos = camera.WorldToViewportPoint(MarkerMovement.instance.transform.position);
                    // Converts the marker's viewport position (0 to 1) into an offset from the
                    // canvas center. For a 1920x1080 canvas and viewport (0.75, 0.5) it gives
                    // (1440 - 960, 540 - 540) = (480, 0).
                    Vector2 screenPos = new Vector2(
                        ((viewportPos.x * canvasRect.sizeDelta.x) - (canvasRect.sizeDelta.x * 0.5f)),
                        ((viewportPos.y * canvasRect.sizeDelta.y) - (canvasRect.sizeDelta.y * 0.5f)));

                    yield return rewardIcon.GetComponent<RectTransform>().DOAnchorPos3D(screenPos, 1f).WaitForCompletion();
                    yield return rewardIcon.GetComponent<Image>().DOFade(0f, 1f).WaitForCompletion();
                    Destroy(rewardIcon.gameObject);

                    LocationMouseEvents.currentLocation.locationMarker.SetActive(true);
                    // Reveals the current location and its neighbors. With movement at 2 or more
                    // it also reveals the neighbors of each neighbor, so going from 1 to 2 opens a
                    // second ring.
                    foreach (Location l in LocationMouseEvents.currentLocation.neighbors)
                    {
                        l.locationMarker.SetActive(true);
                        if (GameProgress.movement >= 2)
                        {
                            foreach (Location ll in l.neighbors)
                            {
                                ll.locationMarker.SetActive(true);
                            }
                        }
                    }
                    yield return new WaitForSeconds(1f);
                    NotificationText.Hide();
                    yield return new WaitForSeconds(1f);
                }

                if (rewardCards.Contains(devOneShotCard))
                {
                    yield return devOneShotCard.transform.DOLocalMoveX(-1200f, cardTweenTime).WaitForCompletion();
                }
                else
                {
                    Destroy(devOneShotCard.gameObject);
                }
                break;
        }
        yield break;
    }

    /// <summary>
    /// Applies each queued development card in turn. The totals are reset after every card, so each
    /// amount reaches the HQ right after that card's own animation. A Food card with rewardAmount 3
    /// sets totalFood to 3, adds 3 to SupplyFood, and is then reset to 0.
    /// </summary>
    IEnumerator GiveQuestRewards()
    {
        int totalFood = 0, totalItems = 0, totalChars = 0, totalPop = 0;

        foreach (DevelopmentCard dc in rewardCards)
        {
            Sequence seq;

            // A zero-duration scale tween puts the card back to normal size before its reward
            // animation.
            dc.transform.DOScale(Card.normalScale, 0f);

            // A boon moves into the HQ boon deck and its data into HQ.developments. The continue
            // skips the fade and Destroy below, so the card object is kept.
            if (dc.data.type == "Boon")
            {
                yield return UI.instance.OpenFullscreenPanel(FullScreenPanels.hq).WaitForCompletion();

                yield return dc.transform.DOMove(hq.devBoonChance.transform.position, cardTweenTime).WaitForCompletion();

                yield return TutorialManager.StartTutorial("new_upgrade");

                dc.transform.SetParent(hq.boostParent);
                HQ.boonDeck.Add(dc);
                HQ.developments.Add(dc.data);
                hq.SortBoonDeck();

                yield return new WaitForSeconds(1f);
                continue;
            }

            // These types animate toward HQ panel elements, so the HQ panel is opened first.
            // PartySize opens the party panel in its case below, and other types open neither.
            if (dc.data.rewardType == "Character" ||
                dc.data.rewardType == "Item" ||
                dc.data.rewardType == "Food" ||
                dc.data.rewardType == "Population" ||
                dc.data.rewardType == "SkilledCharacters")
            {
                yield return UI.instance.OpenFullscreenPanel(FullScreenPanels.hq).WaitForCompletion();
            }

            seq = DOTween.Sequence();
            switch (dc.data.rewardType)
            {
                case "PartySize":
                    // Unlocks a party slot and then increases partySize. This case appends nothing
                    // to seq, which then holds only the scale-down and interval added after the
                    // switch.
                    yield return UI.instance.OpenFullscreenPanel(FullScreenPanels.party).WaitForCompletion();
                    yield return StartCoroutine(gameUI.partyInspector.UnlockAnimation());
                    GameProgress.partySize++;
                    yield return UI.instance.CloseFullscreenPanel().WaitForCompletion();
                    break;
                case "SkilledCharacters":
                    seq.Append(dc.transform.DOMove(hq.devBoonChance.transform.position, cardTweenTime));
                    seq.AppendInterval(.5f);
                    seq.Append(dc.transform.DOShakePosition(1f, 10, 10, 90f));
                    // Insert at time 0 runs the rotation shake alongside the first move, not after
                    // it with the position shake.
                    seq.Insert(0f, dc.transform.DOShakeRotation(1, new Vector3(0f, 0f, 10f), 10, 90f));
                    // The card's output element flies to the HQ display it adds to, here the skill
                    // chance text.
                    seq.Append(dc.output1Parent.transform.DOMove(hq.characterSkillChanceAmountText.transform.position, cardTweenTime));
                    GameProgress.skilledCharacters = true;
                    break;
                case "Food":
                    seq.Append(dc.transform.DOMove(hq.devBoonChance.transform.position, cardTweenTime));
                    seq.AppendInterval(.5f);
                    seq.Append(dc.transform.DOShakePosition(1f, 10, 10, 90f));
                    seq.Insert(0f, dc.transform.DOShakeRotation(1, new Vector3(0f, 0f, 10f), 10, 90f));
                    seq.Append(dc.output1Parent.transform.DOMove(hq.foodSupplyCardText.transform.position, cardTweenTime));
                    totalFood += dc.data.rewardAmount;
                    break;
                case "Item":
                    seq.Append(dc.transform.DOMove(hq.devBoonChance.transform.position, cardTweenTime));
                    seq.AppendInterval(.5f);
                    seq.Append(dc.transform.DOShakePosition(1f, 10, 10, 90f));
                    seq.Insert(0f, dc.transform.DOShakeRotation(1, new Vector3(0f, 0f, 10f), 10, 90f));
                    seq.Append(dc.output1Parent.transform.DOMove(hq.itemSupplyCardText.transform.position, cardTweenTime));
                    totalItems += dc.data.rewardAmount;
                    break;
                case "Character":
                    seq.Append(dc.transform.DOMove(hq.devBoonChance.transform.position, cardTweenTime));
                    seq.AppendInterval(.5f);
                    seq.Append(dc.transform.DOShakePosition(1f, 10, 10, 90f));
                    seq.Insert(0f, dc.transform.DOShakeRotation(1, new Vector3(0f, 0f, 10f), 10, 90f));
                    seq.Append(dc.output1Parent.transform.DOMove(hq.characterSupplyCardText.transform.position, cardTweenTime));
                    totalChars += dc.data.rewardAmount;
                    break;
                case "Population":
                    seq.Append(dc.transform.DOMove(hq.devBoonChance.transform.position, cardTweenTime));
                    seq.AppendInterval(.5f);
                    seq.Append(dc.transform.DOShakePosition(1f, 10, 10, 90f));
                    seq.Insert(0f, dc.transform.DOShakeRotation(1, new Vector3(0f, 0f, 10f), 10, 90f));
                    // The HQ light used as the target is picked by the current HQLevel.
                    seq.Append(dc.output1Parent.transform.DOMove(hq.HQLights[GameProgress.HQLevel].transform.position, cardTweenTime));
                    totalPop += dc.data.rewardAmount;
                    break;
            }
            seq.Append(dc.output1Parent.transform.DOScale(Vector3.zero, cardTweenTime));

            if (dc.data.rewardType == "SkilledCharacters")
            {
                // The callback sets the text only once the output has shrunk away, so the new
                // value appears when the animation reaches it.
                seq.AppendCallback(() =>
                {
                    hq.characterSkillChanceAmountText.text = "100%";
                });
            }

            seq.AppendInterval(.25f);
            if (seq != null)
                yield return seq.WaitForCompletion();
            // Population is shown with its own HQ animation after the card sequence, before the
            // supply totals are added.
            if (totalPop > 0)
                yield return hq.IncreaseHQPopulationAnimation(totalPop).WaitForCompletion();
            hq.SupplyFood += totalFood;
            hq.SupplyCharacters += totalChars;
            hq.SupplyItems += totalItems;
            totalFood = totalItems = totalChars = totalPop = 0;
            yield return dc.FadeOut(.5f).WaitForCompletion();
            Destroy(dc.gameObject);
        }
        yield return new WaitForSeconds(1f);
    }
}
