/*
 * Two coroutines of the die-roll view run crises. CrisisCountdown lowers every crisis card's
 * countdown by one and destroys the cards still above zero. For each card that reached zero, it
 * plays the effect named by its lossType, removes the crisis from all locations, moves its marker
 * onto the crisis counter and calls GameProgress.CrisisFailure. GenerateCrisis rolls the crisis
 * chance and halves it after showing a regular or unique crisis. On a failed roll it raises the
 * chance by crisisIncrease instead. Both use fields shared across the partial class, such as
 * sidePanel, cardTweenTime and helpPointCenter, and pause for tutorials between steps.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using DG.Tweening;

public partial class DieRollView : MonoBehaviour
{
    IEnumerator CrisisCountdown()
    {
        // The list is refreshed first because the cards to tick are read from crisisParent's
        // children right after.
        sidePanel.UpdateCardList(false);
        // The panel is opened only if it holds crisis cards and is not already showing; the
        // half-second waits let the toggle play out.
        if (sidePanel.crisisParent.childCount > 0 && !UI.instance.sidePanelEnabled)
        {
            yield return new WaitForSeconds(0.5f);
            UI.instance.ToggleSidePanel(SidePanels.crisisPanel);
            yield return new WaitForSeconds(0.5f);
        }

        // The array is a snapshot, so destroying cards in the loops below does not change what is
        // iterated.
        CrisisCard[] crisisCards = sidePanel.crisisParent.GetComponentsInChildren<CrisisCard>();

        foreach (CrisisCard card in crisisCards)
        {
            // The data is lowered before the animation starts, and ReduceCountdown is started
            // without waiting, so the countdown animations of all cards overlap.
            card.data.countdown--;
            yield return TutorialManager.StartTutorial("crisis_countdown");

            StartCoroutine(card.ReduceCountdown());
        }

        // The one-second pause lets those overlapping countdown animations finish, and it is
        // skipped when there are no cards.
        if (crisisCards.Count() > 0) yield return new WaitForSeconds(1f);

        foreach (CrisisCard card in crisisCards)
        {
            // Only cards at zero or below trigger an effect. For example, a countdown of 3 became
            // 2 above, so that card is destroyed here and skipped.
            if (card.data.countdown > 0)
            {
                Destroy(card.gameObject);
                continue;
            }

            SFX.Play("crisis_triggers");
            yield return TutorialManager.StartTutorial("crisis_failed");
            // Animate to indicate the negative effect.
            foreach (Threat t in card.data.linkedThreats)
            {
                // Each linked threat is removed from every location's list, because the card does
                // not record which location holds it.
                foreach(Location location in MapGenerator.locations)
                {
                    location.threats.Remove(t);
                }
            }
                
            yield return card.transform.DOMovePunch(transform.position, cardTweenTime).WaitForCompletion();
            // lossType is matched as an exact string; an unknown value only logs an error, and the
            // crisis still counts as failed below.
            switch (card.data.lossType)
            {
                case "Population":
                    // Show the HQ panel.
                    yield return UI.instance.ToggleFullscreenPanel(FullScreenPanels.hq).WaitForCompletion();
                    // Make the counter point and increase.
                    yield return card.negativeParent.transform.DOScale(new Vector3(2.5f, 2.5f, 1f), cardTweenTime).SetLoops(3, LoopType.Yoyo).WaitForCompletion();
                    card.negativeParent.transform.DOScale(Vector3.one, cardTweenTime);
                    // Move towards to where the population is in the HQ.
                    yield return card.negativeParent.transform.DOMovePunch(hq.HQLights[GameProgress.HQLevel].transform.position, cardTweenTime).WaitForCompletion();
                    card.negativeParent.transform.DOScale(Vector3.zero, cardTweenTime);
                    // Subtract the population.
                    // Animate the HQ characters removal.
                    float populationPercentage = GameProgress.populationPercentage;
                    GameProgress.RemovePopulationFromHQ(card.data.lossAmount);
                    yield return HQ.instance.PopulationCrisis(populationPercentage).WaitForCompletion();
                    yield return new WaitForSeconds(1f);

                    UI.instance.ToggleFullscreenPanel(FullScreenPanels.hq);
                    UI.instance.ToggleSidePanel();
                    break;
                case "Food":
                    // Make the counter point and increase.
                    yield return card.negativeParent.transform.DOScale(new Vector3(2.5f, 2.5f, 1f), cardTweenTime).SetLoops(3, LoopType.Yoyo).WaitForCompletion();

                    card.negativeParent.transform.DOScale(Vector3.one, cardTweenTime);
                    yield return card.negativeParent.transform.DOMovePunch(UI.instance.foodCounter.transform.position, cardTweenTime).WaitForCompletion();
                    card.negativeParent.transform.DOScale(Vector3.zero, cardTweenTime);

                    int startFood = GameProgress.food;
                    // Food cannot go below 0 or above 9999; with 3 food and a loss of 5, it
                    // becomes 0.
                    GameProgress.food = Mathf.Clamp(GameProgress.food - card.data.lossAmount, 0, 9999);
                    break;
                case "Item":
                    if (GetAllItemsOnCharacters().Count > 0)
                    {
                        UI.instance.ToggleSidePanel();
                        for (int h = 0; h < card.data.lossAmount; h++)
                        {
                            // The item count is checked again on each step because items can run
                            // out. With a loss of 3 but only 2 items, just 2 are destroyed.
                            if (GetAllItemsOnCharacters().Count > 0)
                            {
                                // The help point is raised 300 units before each removal and
                                // lowered by the same amount afterwards, so it ends where it
                                // started.
                                yield return helpPointCenter.DOLocalMoveY(helpPointCenter.localPosition.y + 300, cardTweenTime).WaitForCompletion();
                                yield return StartCoroutine(DestroyRandomItem(card));
                                yield return helpPointCenter.DOLocalMoveY(helpPointCenter.localPosition.y - 300, cardTweenTime).WaitForCompletion();
                                ArrangeCharactersOnBottom(7);
                            }
                        }
                        UI.instance.ToggleSidePanel();
                    }

                    // Push it back to its position in the inventory.
                    yield return card.transform.DOMovePunch(Vector3.zero, cardTweenTime).WaitForCompletion();
                    HideCharacters();
                    break;
                case "Injury":

                    UI.instance.ToggleSidePanel();
                    // Each injury needs at least one character card; with none, the loop runs
                    // without assigning anything.
                    for(int i = 0; i < card.data.lossAmount; i++)
                    {
                        if (PartyManager.allCharacterCards.Count > 0)
                        {
                            yield return StartCoroutine(AssignInjury(card.transform.position, helpPointCenter));
                        }
                    }
                    HideCharacters();
                    UI.instance.ToggleSidePanel();
                    break;
                case "RemoveSearch":
                    // The location is found through its crises list, so this lookup has to happen
                    // before the crisis is removed from all locations below.
                    Location crisisLocation = MapGenerator.locations.FirstOrDefault( l => l.crises.Contains(card.data));
                    if(crisisLocation != null)
                    {
                        FocusOnLocation.instance.Focus(crisisLocation);
                        yield return new WaitForSeconds(1f);
                        // Searches are cleared and fire is spawned both on the crisis location and
                        // on each of its neighbors.
                        crisisLocation.searches.Clear();
                        Instantiate(crisisLocation.firePrefab, crisisLocation.transform.position, Quaternion.identity);
                        foreach (Location l in crisisLocation.neighbors)
                        {
                            Instantiate(l.firePrefab, l.transform.position, Quaternion.identity);
                            l.searches.Clear();
                        }
                        yield return new WaitForSeconds(2f);
                        // The camera returns to the location the player had selected.
                        FocusOnLocation.instance.Focus(LocationMouseEvents.currentLocation);
                        yield return new WaitForSeconds(1f);

                    }
                    else
                    {
                        Debug.LogError("Crisis negative effect, RemoveSearch location not found");
                    }
                    break;
                default:
                    Debug.LogError("Crisis negative effect not implemented: " + card.data.lossType);
                    break;
            }
            // Remove cards from map.
            MapGenerator.locations.ForEach(l =>
            {
                l.crises.Remove(card.data);
            });

            // Move the crisis from the negative to the output (counter) and increase the counter.
            yield return card.outputParent.transform.DOScale(new Vector3(2.5f, 2.5f, 1f), cardTweenTime).SetLoops(3, LoopType.Yoyo).WaitForCompletion();

            card.outputParent.GetComponentInChildren<Image>().DOColor(Color.red, cardTweenTime);
            // The counter light is chosen by failedCrises before CrisisFailure is called at the
            // end of this iteration.
            yield return card.outputParent.transform.DOMovePunch(sidePanel.crisisCounter.crisisLights[GameProgress.failedCrises].transform.position, cardTweenTime).WaitForCompletion();
            // Reparenting keeps the marker on the light. Because it is no longer a child of the
            // card, it has to be destroyed on its own below.
            card.outputParent.transform.SetParent(sidePanel.crisisCounter.crisisLights[GameProgress.failedCrises].transform);

            yield return card.outputParent.transform.DOScale(Vector3.one, cardTweenTime).WaitForCompletion();

            // Remove the panel from the counter.
            // Destroy the card.
            yield return card.transform.DOScale(Vector3.zero, cardTweenTime).WaitForCompletion();

            Destroy(card.outputParent.gameObject);
            GameProgress.CrisisFailure();

            Destroy(card.gameObject);
        }
        // The side panel is closed if it is still open once all cards are handled.
        if(UI.instance.sidePanelEnabled)
        {
            UI.instance.ToggleSidePanel();
            yield return new WaitForSeconds(0.2f);
        }
    }

    IEnumerator GenerateCrisis()
    {
        // Try to generate if bigger than the crisis chance at this point.
        if (Chance.Check(GameProgress.crisisChance))
        {
            // The unique fields stay null unless unique generation fills them by ref; a non-null
            // uniqueName later selects the unique layout.
            string uniqueName = null;
            string uniqueText = null;
            string uniqueEffect = null;
            string illustrationLink = null;
            Crisis c;
            if (Chance.Check(GameProgress.uniqueCrisisChance))
            {
                // Unique generation may return null, in which case the crisis is shown in the else
                // branch below as a word crisis without a card.
                c = UniqueCrisisGeneration.Generate(ref uniqueName, ref uniqueText, ref uniqueEffect, ref illustrationLink);
            }
            else
            {
                // A regular crisis is placed on a location chosen by
                // MapGenerator.GetRandomLocation from the HQ location and the crisis's move value.
                c = new Crisis(true);
                Location crisisLocation = MapGenerator.GetRandomLocation(HQ.location, c.move);
                crisisLocation.crises.Add(c);
            }

            // Generate a crisis.
            if (c != null)
            {
                // Animate the crisis.
                CrisisCard cc = Card.InstantiateCard(crisisPrefab, new Vector3(-2000f, 0f, 0f), mapView) as CrisisCard;
                cc.Init(c);
                cc.transform.localScale = new Vector3(5f, 5f, 1f);
                cc.transform.DOLocalMovePunch(new Vector3(uniqueName != null ? -250 : 0, 0, 0), cardTweenTime);
                cc.transform.DOScale(Card.expandedScale, cardTweenTime);

                GameObject uniqueCrisisPaper = null;
                // Behaves differently if is a unique crisis.
                if (uniqueName != null)
                {
                    uniqueCrisisPaper = CreateUniqueCrisisPaper(uniqueEffect, uniqueName, uniqueText, cc.transform);

                    yield return cc.transform.DOScale(Card.expandedScale, cardTweenTime).WaitForCompletion();
                    yield return TutorialManager.StartTutorial("new_unique_crisis");
                    // The paper is animated in and then out, with a tutorial shown before it.
                    yield return StartCoroutine(AnimateUniqueCrisisPaper(uniqueCrisisPaper, true, cc.gameObject));
                    yield return StartCoroutine(AnimateUniqueCrisisPaper(uniqueCrisisPaper, false, cc.gameObject));
                }
                else
                {
                    yield return StartCoroutine(CrisisPulseAndText(5));
                    yield return TutorialManager.StartTutorial("new_crisis");
                }
                // The card slides right while the camera focuses on the crisis location half a
                // second later. The move tween is kept in t so it can be awaited after the focus
                // pause.
                Tween t = cc.transform.DOLocalMovePunch(new Vector3(425, 0f, 0f), cardTweenTime);
                yield return new WaitForSeconds(0.5f);

                // A unique crisis may not sit in any location's list, so newLoc can be null and
                // the focus is skipped.
                Location newLoc = MapGenerator.locations.FirstOrDefault(l => l.crises.Contains(c));
                if (newLoc) FocusOnLocation.instance.Focus(newLoc);
                yield return new WaitForSeconds(1f);

                yield return t.WaitForCompletion();
                // t is reassigned twice, so only the scale-to-zero tween is waited on.
                t = cc.transform.DOLocalMovePunch(new Vector3(0f, 25f, 0f), cardTweenTime);
                t = cc.transform.DOScale(Vector3.zero, cardTweenTime);
                yield return t.WaitForCompletion();
                FocusOnLocation.instance.Focus(LocationMouseEvents.currentLocation);
                Destroy(cc.gameObject);
                // The chance is halved once a crisis is shown; for example, 0.4 becomes 0.2.
                GameProgress.crisisChance /= 2f;
            }
            else
            {
                // A unique crisis without a Crisis object is shown as a prefab carrying the
                // illustration and effect text, with a paper attached.
                GameObject wordCrisis = Instantiate(uniqueCrisisPrefab);
                wordCrisis.transform.SetParent(mapView);
                wordCrisis.transform.localPosition = Vector3.zero;
                wordCrisis.transform.localScale = Vector3.zero;
                if (illustrationLink != null) wordCrisis.GetComponent<UniqueCrisisCard>().illustration.sprite = SpriteManager.GetSprite(illustrationLink);
                wordCrisis.GetComponent<UniqueCrisisCard>().name.text = uniqueEffect;
                GameObject paperCrisis = CreateUniqueCrisisPaper(uniqueEffect, uniqueName, uniqueText, wordCrisis.transform);

                wordCrisis.transform.DOScale(Card.expandedScale, cardTweenTime);
                yield return StartCoroutine(AnimateUniqueCrisisPaper(paperCrisis, true, wordCrisis));
                yield return TutorialManager.StartTutorial("new_unique_crisis");
                yield return StartCoroutine(AnimateUniqueCrisisPaper(paperCrisis, false, wordCrisis));
                wordCrisis.transform.DOScale(new Vector3(5f, 5f, 1f), cardTweenTime);
                Image[] crisisImages = wordCrisis.GetComponentsInChildren<Image>();
                Text[] crisisText = wordCrisis.GetComponentsInChildren<Text>();
                Tween t = null;
                // Every fade uses tweenTime, so waiting on the last image fade covers the others
                // before everything is destroyed.
                foreach (Image i in crisisImages)
                {
                    t = i.DOFade(0, tweenTime);
                }
                foreach (Text i in crisisText)
                {
                    i.DOFade(0, tweenTime);
                }
                yield return t.WaitForCompletion();
                Destroy(wordCrisis);
                Destroy(paperCrisis);
                GameProgress.crisisChance /= 2f;
            }
        }
        else
        {
            // Each turn without a crisis raises the chance by crisisIncrease until a roll
            // succeeds.
            GameProgress.crisisChance += GameProgress.crisisIncrease;
        }

        yield return null;
    }
}
