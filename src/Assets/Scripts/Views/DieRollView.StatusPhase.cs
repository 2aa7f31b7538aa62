/*
 * Runs the status phase at the end of a round as a chain of coroutines on a DieRollView, with each
 * step yielded on in turn so its animations finish before the next starts. The steps are: quest
 * processing, drawing the HQ supply pools into cards, quest rewards, sending loot and boon rewards
 * to HQ, drawing a development, an HQ level-up choice, the crisis countdown and a new crisis. The
 * steps share state through the hq counters SupplyFood, SupplyItems, SupplyBooks and
 * SupplyCharacters. Some steps fill these counters and DrawSupplies empties them, so anything
 * added after DrawSupplies has run waits for a later status phase. Fullscreen panels are opened
 * and closed around each step, and tutorials are started at the points where a new kind of card
 * first appears.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using System;

public partial class DieRollView : MonoBehaviour
{
    /// <summary>
    /// Turns the pending HQ supply counters into real rewards, one at a time: characters first,
    /// then items, then books, then food. Each counter is shown as a SupplyCard that counts down as
    /// rewards are handed out. Nothing happens, not even hiding the map, when all four counters are
    /// zero. Each counter is set to zero after its rewards are given.
    /// </summary>
    IEnumerator DrawSupplies()
    {
        // Each card stays null when its pool is empty. The cleanup further down checks for null
        // before destroying a card.
        SupplyCard supplyFoodCard = null;
        SupplyCard supplyItemCard = null;
        SupplyCard supplyCharacterCard = null;

        if (hq.SupplyFood > 0 || hq.SupplyItems > 0 || hq.SupplyBooks > 0 || hq.SupplyCharacters > 0)
        {
            gameUI.mapView.SetActive(false);
            gameUI.EnableCornerInfoPanel(false);
            background.gameObject.SetActive(true);
            

            if (hq.SupplyFood > 0)
            {
                // The three cards start off-screen to the left at slightly different x values and
                // punch in with decreasing elasticity, so they fan out side by side.
                supplyFoodCard = Card.InstantiateCard(supplyPrefab, new Vector3(-1700, 0, 0), helpPointCenter) as SupplyCard;
                supplyFoodCard.Init("Food", hq.SupplyFood);
                supplyFoodCard.TitleText = "Food";
                supplyFoodCard.transform.DOLocalMovePunch(new Vector3(-700, 0, 0), cardTweenTime, 0.5f);
            }
            if (hq.SupplyItems > 0 || hq.SupplyBooks > 0)
            {
                supplyItemCard = Card.InstantiateCard(supplyPrefab, new Vector3(-1650, 0, 0), helpPointCenter) as SupplyCard;
                // Items and books share one card, so its count is the sum of both. The item and
                // book loops below each take one off this shared count.
                supplyItemCard.Init("Item", hq.SupplyItems + hq.SupplyBooks);
                supplyItemCard.TitleText = "Items";
                supplyItemCard.transform.DOLocalMovePunch(new Vector3(-650, 0, 0), cardTweenTime, 0.25f);
            }
            if (hq.SupplyCharacters > 0)
            {
                supplyCharacterCard = Card.InstantiateCard(supplyPrefab, new Vector3(-1600, 0, 0), helpPointCenter) as SupplyCard;
                supplyCharacterCard.Init("Character", hq.SupplyCharacters);
                supplyCharacterCard.TitleText = "Characters";
                supplyCharacterCard.transform.DOLocalMovePunch(new Vector3(-600, 0, 0), cardTweenTime, 0.0f);
            }

            // Holds for one second so the cards finish entering before the first reward is given.
            yield return new WaitForSeconds(1);

            HideCharacters();
            for (int i = 0; i < hq.SupplyCharacters; i++)
            {
                // A reward coroutine can leave a fullscreen side panel open. It is closed before
                // each new reward so the next card animates over the map.
                if (UI.instance.fullscreenSidePanelEnabled)
                {
                    yield return UI.instance.CloseFullscreenPanel().WaitForCompletion();
                }

                // Works out the skill chance for each character. The Educated_Bonus feature adds
                // 30 and each HQ level adds 5, clamped to 0..100. For example, HQ level 4 with the
                // bonus gives 30 + 20 = 50. The skilledCharacters flag overrides this to 100.
                float bonusChance = ActiveFeatures.GetFeatureState(ActiveFeature.Educated_Bonus) ? 30f : 0;
                float chanceToHaveSkill = Mathf.Clamp(bonusChance + 5f * GameProgress.HQLevel, 0, 100);
                if (GameProgress.skilledCharacters) chanceToHaveSkill = 100;

                // The remaining count is read back from the card's text instead of a local
                // counter, then lowered by one. The card fades out when it reaches zero, while its
                // last reward is still being handed out.
                int newAmount = int.Parse(supplyCharacterCard.amountText.text);
                newAmount -= 1;
                supplyCharacterCard.amountText.text = newAmount.ToString();
                if (newAmount == 0) supplyCharacterCard.FadeOut(1);

                // Passes the card's transform so the new character animates out from the supply
                // card.
                yield return StartCoroutine(GiveNewCharacter(chanceToHaveSkill, supplyCharacterCard.transform));
            }
            // Waits for helpPointCenter to return to the origin before clearing. The later item
            // cleanup starts the same tween without waiting for it.
            yield return helpPointCenter.DOLocalMove(Vector3.zero, cardTweenTime).WaitForCompletion();
            HideCharacters();

            ShowDiceOnCharacters(false);
            if (supplyCharacterCard != null) Destroy(supplyCharacterCard.gameObject);
            hq.SupplyCharacters = 0;

            for (int i = 0; i < hq.SupplyItems; i++)
            {
                if (UI.instance.fullscreenSidePanelEnabled)
                {
                    yield return UI.instance.CloseFullscreenPanel().WaitForCompletion();
                }

                // A new Randomizer is built for each item, with the five types added at the same
                // weight of 1. Book can therefore come out of the item pool as well as the book
                // pool.
                Randomizer<string> r = new Randomizer<string>();
                r.Add("Tool", 1);
                r.Add("Weapon", 1);
                r.Add("Survival", 1);
                r.Add("Education", 1);
                r.Add("Book", 1);
                string itemType = r.Result();

                int newAmount = int.Parse(supplyItemCard.amountText.text);
                newAmount -= 1;
                supplyItemCard.amountText.text = newAmount.ToString();
                if (newAmount == 0) supplyItemCard.FadeOut(1);

                yield return StartCoroutine(GiveNewItem(itemType, supplyItemCard.transform));
            }

            for (int i = 0; i < hq.SupplyBooks; i++)
            {
                if (UI.instance.fullscreenSidePanelEnabled)
                {
                    yield return UI.instance.CloseFullscreenPanel().WaitForCompletion();
                }

                int newAmount = int.Parse(supplyItemCard.amountText.text);
                newAmount -= 1;
                supplyItemCard.amountText.text = newAmount.ToString();
                if (newAmount == 0) supplyItemCard.FadeOut(1);

                // Books from the book pool skip the roll and are always of type Book.
                string itemType = "Book";
                yield return StartCoroutine(GiveNewItem(itemType, supplyItemCard.transform));
            }

            helpPointCenter.DOLocalMove(Vector3.zero, cardTweenTime);
            HideCharacters();

            if (supplyItemCard != null) Destroy(supplyItemCard.gameObject);
            hq.SupplyItems = 0;
            hq.SupplyBooks = 0;

            // Food is handed out in whole cards of FoodPerFoodCard each, plus one card for any
            // remainder. For example, with 7 food and 3 per card you get 2 cards (the count goes
            // 7, 4, 1), then an overflow card of 1 that sets the count to 0.
            int foodCards = hq.SupplyFood / hq.FoodPerFoodCard;
            int overFlow = hq.SupplyFood % hq.FoodPerFoodCard;

            for (int i = 0; i < foodCards; i++)
            {
                if (UI.instance.fullscreenSidePanelEnabled)
                {
                    yield return UI.instance.CloseFullscreenPanel().WaitForCompletion();
                }

                int newAmount = int.Parse(supplyFoodCard.amountText.text);
                newAmount -= hq.FoodPerFoodCard;
                supplyFoodCard.amountText.text = newAmount.ToString();
                if (newAmount == 0) supplyFoodCard.FadeOut(1);

                yield return StartCoroutine(GiveFoodCard(hq.FoodPerFoodCard, false, supplyFoodCard.transform));
            }
            if (overFlow > 0)
            {
                if (UI.instance.fullscreenSidePanelEnabled)
                {
                    yield return UI.instance.CloseFullscreenPanel().WaitForCompletion();
                }

                // The overflow card always empties the counter, so the text is set to 0 directly
                // instead of being decremented.
                supplyFoodCard.amountText.text = 0.ToString();
                supplyFoodCard.FadeOut(1);
                yield return StartCoroutine(GiveFoodCard(overFlow, false, supplyFoodCard.transform));
            }
            if (supplyFoodCard != null) Destroy(supplyFoodCard.gameObject);
            hq.SupplyFood = 0;
            HideCharacters();
        }
        yield return null;
    }

    /// <summary>
    /// Order matters: quests are resolved before supplies are drawn. Supplies are drawn only when
    /// the player is at HQ. Loot and boon rewards are added after that. The HQ level-up check comes
    /// after DrawNewDevelopments, and the crisis steps come last.
    /// </summary>
    IEnumerator StatusPhase()
    {
        // Resets the view to the map with no dice UI, characters or background before any step
        // runs. The panel close is awaited so the first step starts from a settled screen.
        gameUI.mapView.SetActive(true);
        gameUI.EnableElementsInDiceRollView(false);
        gameUI.EnableCornerInfoPanel(false);
        FadeButtons(false);
        HideCharacters();
        gameUI.Enable3DObjects(true);
        background.gameObject.SetActive(false);
        UI.instance.EnableElementsInDiceRollView(true);
        yield return UI.instance.CloseFullscreenPanel().WaitForCompletion();

        yield return StartCoroutine(QuestProcessing());

        // Draw new loot
        if (HQ.location == LocationMouseEvents.currentLocation)
        {
            // Supplies are drawn only when the currently selected location is the HQ location.
            // Otherwise the counters keep growing until a later phase at HQ.
            yield return StartCoroutine(DrawSupplies());
        }

        background.gameObject.SetActive(false);
        gameUI.mapView.SetActive(true);
        gameUI.EnableCornerInfoPanel(true);

        // Quest rewards are only shown when some were collected earlier in the round.
        if (rewardCards.Count > 0)
        {
            yield return StartCoroutine(GiveQuestRewards());
        }

        // Send loot to HQ
        yield return StartCoroutine(SendLootToHQ());
        yield return StartCoroutine(ProcessBoonCards());

        // Draw new development
        yield return StartCoroutine(DrawNewDevelopments());

        // hqLeveledUp is set elsewhere, and ShowHQLevelUp clears it once a boon has been picked.
        if (GameProgress.hqLeveledUp)
        {
            yield return StartCoroutine(ShowHQLevelUp());
        }

        yield return UI.instance.CloseFullscreenPanel().WaitForCompletion();

        yield return StartCoroutine(CrisisCountdown());

        // Draw new crisis
        yield return StartCoroutine(GenerateCrisis());
    }

    /// <summary>
    /// Shows the level-up popup on the HQ panel and polls each frame until the player picks a boon
    /// card. The chosen card's data goes into HQ.developments, and the card is moved under
    /// boostParent and into the boon deck, which is then re-sorted. The flag is cleared last, after
    /// the tutorial and a one-second pause.
    /// </summary>
    IEnumerator ShowHQLevelUp()
    {
        yield return UI.instance.OpenFullscreenPanel(FullScreenPanels.hq).WaitForCompletion();

        hqLevelUpPopup.gameObject.SetActive(true);
        while (hqLevelUpPopup.selectedBoonCard == null) yield return null;
        hqLevelUpPopup.gameObject.SetActive(false);

        HQ.developments.Add(hqLevelUpPopup.selectedBoonCard.data);
        hqLevelUpPopup.selectedBoonCard.transform.SetParent(hq.boostParent);
        HQ.boonDeck.Add(hqLevelUpPopup.selectedBoonCard);
        hq.SortBoonDeck();
        yield return TutorialManager.StartTutorial("new_upgrade");
        yield return new WaitForSeconds(1.0f);
        GameProgress.hqLeveledUp = false;
        yield return null;
    }

    /// <summary>
    /// Adds up the rewardAmount of every DevelopmentCard in the scene by rewardType. Food,
    /// Character and Item go to the supply counters, and Population goes to the HQ population
    /// animation. Book is not one of the types counted here. It then moves every searched card into
    /// the counters and destroys it.
    /// </summary>
    IEnumerator SendLootToHQ()
    {
        yield return UI.instance.OpenFullscreenPanel(FullScreenPanels.hq).WaitForCompletion();

        var boonCards = FindObjectsOfType<DevelopmentCard>();

        int food = 0;
        int chars = 0;
        int items = 0;
        int pop = 0;
        foreach (DevelopmentCard c in boonCards)
        {
            if (c.data.rewardType == "Food")
            {
                food += c.data.rewardAmount;
            }
            else if (c.data.rewardType == "Character")
            {
                chars += c.data.rewardAmount;
            }
            else if (c.data.rewardType == "Item")
            {
                items += c.data.rewardAmount;
            }
            else if (c.data.rewardType == "Population")
            {
                pop += c.data.rewardAmount;
            }
        }

        hq.SupplyCharacters += chars;
        hq.SupplyFood += food;
        hq.SupplyItems += items;

        foreach (Card c in searchedCards)
        {
            // Food cards add their FoodAmount, while each other kind adds exactly one. BookCard is
            // tested before ItemCard, so a card that is both counts as a book.
            if (c is FoodCard) hq.SupplyFood += (c as FoodCard).FoodAmount;
            else if (c is BookCard) hq.SupplyBooks++;
            else if (c is ItemCard) hq.SupplyItems++;
            else if (c is CharacterCard) hq.SupplyCharacters++;
            Destroy(c.gameObject);
        }
        // The list is cleared after the loop because it is enumerated while its cards are
        // destroyed. This leaves no references to destroyed objects for the next round.
        searchedCards.Clear();

        yield return hq.IncreaseHQPopulationAnimation(pop).WaitForCompletion();

        Debug.Log("send loot to hq");
    }


    // Process boons
    IEnumerator ProcessBoonCards()
    {
        // The full processing branch runs only when some development in HQ.developments is about
        // to expire, that is, at countdown 1. Otherwise the else branch just lowers every
        // development's countdown without showing any animation.
        if (HQ.developments.FirstOrDefault(d => d.countdown == 1) != null)
        {
            yield return UI.instance.OpenFullscreenPanel(FullScreenPanels.hq).WaitForCompletion();

            Debug.Log(hq.boostParent.childCount);
            // Works on the DevelopmentCard components under boostParent, lowering each card's data
            // countdown and collecting those that reach 0.
            List<DevelopmentCard> allBoons = hq.boostParent.GetComponentsInChildren<DevelopmentCard>().ToList();
            List<DevelopmentCard> cdZero = new List<DevelopmentCard>();
            int totalFood = 0;
            int totalItems = 0;
            int totalBooks = 0;
            int totalChars = 0;
            int totalPop = 0;

            Debug.Log("Allboons.count = " + allBoons.Count);
            foreach (DevelopmentCard devCard in allBoons)
            {
                devCard.data.countdown -= 1;
                Debug.Log("ProcessBoonCards starting countdown");
                // The countdown animation is started for each card without waiting. The single
                // one-second pause after the loop covers all of them together.
                StartCoroutine(devCard.ReduceCountdown());
                if (devCard.data.countdown == 0)
                {
                    cdZero.Add(devCard);
                }
            }

            if (allBoons.Count > 0)
                yield return new WaitForSeconds(1);
            Sequence seq = null;
            if (cdZero.Count > 0)
            {
                yield return StartCoroutine(TutorialManager.StartTutorial("upgrade_rewards"));
            }
            foreach (DevelopmentCard devCard in cdZero)
            {
                // The reward icon's local position is saved so it can snap back after flying to
                // its counter and shrinking. The card can then be reused at its reset countdown.
                Vector3 origPosition = devCard.output1Parent.transform.localPosition;
                seq = DOTween.Sequence();
                seq.Append(devCard.transform.DOShakePosition(1.0f, 10));
                seq.Insert(0, devCard.transform.DOShakeRotation(1.0f, new Vector3(0, 0, 10), 10, 90));
                // Picks where the reward icon flies and which total it adds to. Book shares the
                // item counter's position but adds to its own total. Population flies to the HQ
                // light for the current HQ level. Any other reward type adds nothing and gets only
                // the shake and reset.
                switch (devCard.data.rewardType)
                {
                    case "Food":
                        seq.Append(devCard.output1Parent.transform.DOMove(hq.foodSupplyCardText.transform.position, cardTweenTime));
                        totalFood += devCard.data.rewardAmount;
                        break;
                    case "Item":
                        seq.Append(devCard.output1Parent.transform.DOMove(hq.itemSupplyCardText.transform.position, cardTweenTime));
                        totalItems += devCard.data.rewardAmount;
                        break;
                    case "Book":
                        seq.Append(devCard.output1Parent.transform.DOMove(hq.itemSupplyCardText.transform.position, cardTweenTime));
                        totalBooks += devCard.data.rewardAmount;
                        break;
                    case "Character":
                        seq.Append(devCard.output1Parent.transform.DOMove(hq.characterSupplyCardText.transform.position, cardTweenTime));
                        totalChars += devCard.data.rewardAmount;
                        break;
                    case "Population":
                        seq.Append(devCard.output1Parent.transform.DOMove(hq.HQLights[GameProgress.HQLevel].transform.position, cardTweenTime));
                        totalPop += devCard.data.rewardAmount;
                        break;
                }
                // The countdown is reset to maxCountdown, so the card fires again after another
                // full cycle.
                devCard.data.countdown = devCard.data.maxCountdown;
                seq.Append(devCard.output1Parent.transform.DOScale(Vector3.zero, cardTweenTime));
                seq.AppendInterval(0.5f);
                seq.Append(devCard.output1Parent.transform.DOLocalMove(origPosition, 0));
                seq.Append(devCard.output1Parent.transform.DOScale(Vector3.one, cardTweenTime));
            }

            // Each sequence runs for about 1.5 + 3 × cardTweenTime seconds. Waiting 1 + 2 ×
            // cardTweenTime lets the icons land before the counters change. seq holds only the
            // last sequence built, and waiting on it below covers the remainder.
            if (cdZero.Count > 0)
                yield return new WaitForSeconds(1 + cardTweenTime * 2);

            hq.SupplyFood += totalFood;
            hq.SupplyCharacters += totalChars;
            hq.SupplyItems += totalItems;
            hq.SupplyBooks += totalBooks;

            if (totalPop > 0)
            {
                // Population passes through the active features' modifier before it is animated,
                // the same as in DrawNewDevelopments.
                totalPop = ActiveFeatures.GetModifiedPopulation(totalPop);
                yield return hq.IncreaseHQPopulationAnimation(totalPop).WaitForCompletion();
            }

            if (seq != null)
            {
                yield return seq.WaitForCompletion();
            }

            foreach (DevelopmentCard devCard in cdZero)
            {
                // The countdown label is set only after all the animations, so it still shows the
                // old value while the icons fly.
                devCard.CountdownText = devCard.data.maxCountdown.ToString();
            }
        }
        else
        {
            foreach (Development dev in HQ.developments)
            {
                dev.countdown -= 1;
            }
        }
        yield return null;
    }

    /// <summary>
    /// Lowers the countdown of each deferred crisis, iterating over a copy of HQ.deferredCrises. It
    /// then resolves every CrisisCard in the scene whose countdown is 0.
    /// </summary>
    IEnumerator ProcessCrisisCards()
    {
        foreach (Crisis crisis in new List<Crisis>(HQ.deferredCrises))
        {
            crisis.countdown -= 1;
        }
        CrisisCard[] cards = FindObjectsOfType<CrisisCard>();
        List<CrisisCard> removed = new List<CrisisCard>();
        if (cards.Length > 0)
        {
            foreach (CrisisCard crisisCard in cards)
            {
                if (crisisCard.data.countdown == 0)
                {
                    // The crisis with this exact title is handled here: it sends the view to HQ
                    // and lets CrisisCard.HandleCrisis resolve it. Every other crisis at zero goes
                    // through HQ.CorruptionDeckPhase.
                    if (crisisCard.data.title == "The Enemy Scouts a Fortified Position")
                    {
                        yield return UI.instance.OpenFullscreenPanel(FullScreenPanels.crisis).WaitForCompletion();

                        LocationMouseEvents.GoToHQ();
                        yield return CrisisCard.HandleCrisis(crisisCard);

                        Sequence seq = null;
                        // With no scouting, the HQ is moved while the crisis glow pulses to 0.5
                        // alpha three times in a yoyo and then fades out. The tutorial runs while
                        // this plays, and the sequence is awaited afterwards.
                        if (HQ.scouting == 0)
                        {
                            seq = DOTween.Sequence();
                            seq.Append(hq.MoveHQ(0.1f));
                            seq.Insert(0,
                                crisisGlow.DOFade(0.5f, 1f)
                                .SetEase(Ease.InOutQuad)
                                .SetLoops(3, LoopType.Yoyo)
                                .OnComplete(() =>
                                {
                                    crisisGlow.DOFade(0, 0.25f);
                                }));
                        }

                        string tutorialName = HQ.scouting == 0 ? "scouting_0" : "scouting";
                        yield return StartCoroutine(TutorialManager.StartTutorial(tutorialName));


                        if (seq != null)
                        {
                            yield return seq.WaitForCompletion();
                        }
                        removed.Add(crisisCard);
                    }
                    else
                    {
                        yield return UI.instance.OpenFullscreenPanel(FullScreenPanels.crisis).WaitForCompletion();

                        yield return StartCoroutine(HQ.CorruptionDeckPhase(crisisCard));
                    }
                }
            }
        }
        yield return null;
    }

    /// <summary>
    /// Rolls developmentChance, and nothing happens on a miss. On a hit it creates a Development
    /// and shows its card. OneShot developments pay out at once and are destroyed. Any other type,
    /// including Boon, joins the boon deck. Boon-type developments are also added to
    /// HQ.developments.
    /// </summary>
    IEnumerator DrawNewDevelopments()
    {
        HideCharacters();
        if (Chance.Check(GameProgress.developmentChance))
        {
            yield return UI.instance.OpenFullscreenPanel(FullScreenPanels.hq).WaitForCompletion();
            yield return hq.AnimateDrawChance(0).WaitForCompletion();

            Development newDev = new Development();
            // The argument is the negation of the developmentBoonChance roll, so a hit on that
            // roll passes false.
            newDev.Init(!Chance.Check(GameProgress.developmentBoonChance));
            if (newDev.type == "Boon")
            {
                HQ.developments.Add(newDev);
                yield return hq.AnimateBoonChance(0).WaitForCompletion();
            }

            // The card starts at scale zero so it can grow in from the draw-chance marker.
            DevelopmentCard card = Card.InstantiateCard(developmentPrefab, Vector3.zero, helpPointCenter) as DevelopmentCard;
            card.Init(newDev);
            card.transform.localScale = Vector3.zero;
            if (newDev.type == "Boon")
            {
                SFX.Play("drawing_a_boon");
            }
            else
            {
                SFX.Play("drawing_a_development");
            }
            card.transform.SetParent(mapView);
            if (newDev.type == "OneShot")
            {
                card.transform.position = hq.devDrawChance.transform.position;
                card.transform.DOScale(Card.normalScale, cardTweenTime);
                yield return card.transform.DOMovePunch(hq.devBoonChance.transform.position, cardTweenTime).WaitForCompletion();
                yield return new WaitForSeconds(1);
                
                yield return TutorialManager.StartTutorial("new_development");
                card.transform.DOShakePosition(1.0f, 10);
                yield return card.transform.DOShakeRotation(1.0f, new Vector3(0, 0, 10), 10, 90).WaitForCompletion();
                // Animates the two outputs of a OneShot development: output2 flies to the current
                // HQ light for population, and output1 flies to the counter for its reward type.
                // The counters and population are only increased after both outputs have shrunk
                // away.
                card.output2Parent.transform.DOMove(hq.HQLights[GameProgress.HQLevel].transform.position, cardTweenTime);
                if (newDev.rewardType == "Food")
                {
                    yield return card.output1Parent.transform.DOMove(hq.foodSupplyCardText.transform.position, cardTweenTime).WaitForCompletion();
                }
                else if (newDev.rewardType == "Character")
                {
                    yield return card.output1Parent.transform.DOMove(hq.characterSupplyCardText.transform.position, cardTweenTime).WaitForCompletion();
                }
                else if (newDev.rewardType == "Item")
                {
                    yield return card.output1Parent.transform.DOMove(hq.itemSupplyCardText.transform.position, cardTweenTime).WaitForCompletion();
                }
                else if (newDev.rewardType == "Book")
                {
                    yield return card.output1Parent.transform.DOMove(hq.itemSupplyCardText.transform.position, cardTweenTime).WaitForCompletion();
                }
                // The outputs are re-parented to supplyParent before shrinking. They are destroyed
                // separately at the end, together with the card.
                card.output1Parent.transform.SetParent(hq.supplyParent);
                card.output2Parent.transform.SetParent(hq.supplyParent);
                card.output1Parent.transform.DOScale(Vector3.zero,cardTweenTime);              
                yield return card.output2Parent.transform.DOScale(Vector3.zero, cardTweenTime).WaitForCompletion();

                if (newDev.rewardType == "Food")
                {
                    hq.SupplyFood += newDev.rewardAmount;
                }
                else if (newDev.rewardType == "Character")
                {
                    hq.SupplyCharacters += newDev.rewardAmount;
                }
                else if (newDev.rewardType == "Item")
                {
                    hq.SupplyItems += newDev.rewardAmount;
                }
                else if (newDev.rewardType == "Book")
                {
                    hq.SupplyBooks += newDev.rewardAmount;
                }

                float originalPopulationPercentage = GameProgress.populationPercentage;
                int populationAmount = ActiveFeatures.GetModifiedPopulation(newDev.populationAmount);
                yield return hq.IncreaseHQPopulationAnimation(populationAmount).WaitForCompletion();
                yield return card.transform.DOScale(Vector3.zero, cardTweenTime).WaitForCompletion();
                Destroy(card.output1Parent.gameObject);
                Destroy(card.output2Parent.gameObject);
                Destroy(card.gameObject);
            }
            else
            {
                // Non-OneShot cards grow and punch in at the boon-chance marker. After the
                // tutorial they stay under boostParent in the sorted boon deck, so
                // ProcessBoonCards picks them up in later rounds.
                Sequence seq = DOTween.Sequence();
                card.transform.position = hq.devBoonChance.transform.position;
                seq.Append(card.transform.DOScale(Card.normalScale, cardTweenTime));
                seq.Insert(0, card.transform.DOMovePunch(hq.devBoonChance.transform.position, cardTweenTime));
                seq.AppendInterval(0.5f);
                yield return seq.WaitForCompletion();

                yield return TutorialManager.StartTutorial("new_upgrade");
                card.transform.SetParent(hq.boostParent);
                HQ.boonDeck.Add(card);
                hq.SortBoonDeck();
                yield return new WaitForSeconds(1.0f);
            }
        }
    }

    /// <summary>
    /// Draws a crisis from the CrisisTrigger on the current location, and does nothing if the
    /// location has none. A Unique source first shows a paper over the darkened background and
    /// waits each frame until HQ.crisisDeck is no longer empty. The crisis card is then created and
    /// added to HQ.scoutedCrisis.
    /// </summary>
    IEnumerator DrawNewCrisis()
    {
        HideCharacters();
        CrisisTrigger trigger = LocationMouseEvents.currentLocation.GetComponent<CrisisTrigger>();
        if (trigger != null)
        {
            yield return UI.instance.OpenFullscreenPanel(FullScreenPanels.crisis).WaitForCompletion();
            
            if (trigger.crisisSource.type == "Unique")
            {
                GameObject uniqueCrisisPaper = CreateUniqueCrisisPaper(trigger.crisisSource.title,
                 trigger.crisisSource.paper,
                 trigger.crisisSource.instructions,
                 HQ.instance.crisisParent);

                gameUI.Enable3DObjects(false);
                background.gameObject.SetActive(true);

                Material material = background.material;
                // Fades the background noise toward 0.0035 over a duration scaled by
                // AdjustForSpeed, while _Combining starts at 0 and is tweened to 1.
                material.DOFloat(0.0035f, "_NoiseMult", 3.45f.AdjustForSpeed());

                material.SetFloat("_Combining", 0.0f);
                // The paper's slide-in and its 10-second hold are not awaited here. Only the
                // background combining is awaited before polling the deck.
                StartCoroutine(AnimateUniqueCrisisPaper(uniqueCrisisPaper, true, gameUI.rollDiceButton.gameObject));
                yield return StartCoroutine(AnimateBackgroundCombining(1));

                gameUI.uniqueCrisisPaper = uniqueCrisisPaper;

                // Blocks until something else adds a card to HQ.crisisDeck. If nothing does, the
                // status phase never continues past this point.
                while (HQ.crisisDeck.Count == 0)
                {
                    yield return null;
                }

                // _Combining is forced to 1 before tweening it back to 0, so the fade-out always
                // starts from the fully combined state.
                material.SetFloat("_Combining", 1.0f);

                gameUI.uniqueCrisisPaper = null;

                StartCoroutine(AnimateBackgroundCombining(0));
                yield return AnimateUniqueCrisisPaper(uniqueCrisisPaper, false, gameUI.rollDiceButton.gameObject);
                Destroy(uniqueCrisisPaper);

                LocationMouseEvents.GoToHQ();
                background.gameObject.SetActive(false);

            }
            CrisisCard card = Card.InstantiateCard(trigger.crisisPrefab, Vector3.zero, helpPointCenter) as CrisisCard;
            card.showProjectCountdown = true;            
            HQ.scoutedCrisis.Add(card);
            SFX.Play("drawing_a_crisis");
            // The card is registered in scoutedCrisis in both branches. With scouting above zero
            // it is destroyed at once and never shown. Otherwise it is animated onto the map view
            // with a notification and tutorial, and the map is switched to fullscreen.
            if (HQ.scouting > 0)
            {
                Destroy(card.gameObject);
            }
            else
            {
                card.transform.localScale = Vector3.zero;

                Sequence seq = DOTween.Sequence();
                card.transform.SetParent(gameUI.mapView.transform);
                seq.Append(card.transform.DOScale(Card.normalScale, cardTweenTime));
                seq.Insert(0, card.transform.DOMovePunch(helpPointCenter.transform.position, cardTweenTime));
                NotificationText.Show("Notification/NewCrisis", new Color(0.6f, 0, 0), 75);
                seq.AppendInterval(0.5f);
                yield return seq.WaitForCompletion();
                NotificationText.Hide();
                yield return StartCoroutine(TutorialManager.StartTutorial("new_event"));
                gameUI.SwitchToFullScreenMapView(true);
                gameUI.showElementsInFullscreenMapView(true);

            }
        }
    }

    /// <summary>
    /// Tweens the background material's _Combining value to the target over cardTweenTime and waits
    /// for it to finish.
    /// </summary>
    IEnumerator AnimateBackgroundCombining(float combining)
    {
        yield return background.material.DOFloat(combining, "_Combining", cardTweenTime).WaitForCompletion();
    }

    /// <summary>
    /// Instantiates the paper prefab as the first sibling under the parent, so it draws behind the
    /// parent's other children. It places the paper at the parent's origin at unit scale and fills
    /// in its three text fields.
    /// </summary>
    GameObject CreateUniqueCrisisPaper(string name, string description, string explanation, Transform parent)
    {
        GameObject card = Instantiate(uniqueCrisisPaperPrefab);
        card.transform.SetParent(parent);
        card.transform.SetAsFirstSibling();
        card.transform.localPosition = Vector3.zero;
        card.transform.localScale = Vector3.one;

        UniqueCrisisPaper paper = card.GetComponent<UniqueCrisisPaper>();
        paper.title.text = name;
        paper.description.text = description;
        paper.explanation.text = explanation;

        return card;
    }

    /// <summary>
    /// When enabled, moves the parent 250 to the left and the paper 425 to the right, then holds
    /// for 10 seconds. When disabled, both move back to x = 0. Other code can find this sequence
    /// through its "skippable" id.
    /// </summary>
    IEnumerator AnimateUniqueCrisisPaper(GameObject crisisPaper, bool enabled, GameObject parent)
    {
        if (enabled)
        {
            StartCoroutine(CrisisPulseAndText(10));
        }

        Sequence seq = DOTween.Sequence();
        seq.SetId("skippable");
        seq.Append(parent.transform.DOLocalMove(new Vector3(enabled ? -250 : 0, 0, 0), cardTweenTime));
        seq.Join(crisisPaper.transform.DOLocalMove(new Vector3(enabled ? 425 : 0, 0, 0), cardTweenTime));
        if (enabled)
        {
            seq.AppendInterval(10f);
        }
        yield return seq.WaitForCompletion();
    }

    /// <summary>
    /// The glow tween runs durationInSeconds × 2 yoyo loops of 0.5 seconds each, so 10 gives 20
    /// loops, about 10 seconds. That matches the paper's hold in AnimateUniqueCrisisPaper. The
    /// sequence has the same "skippable" id, so it can be ended early together with the paper.
    /// </summary>
    IEnumerator CrisisPulseAndText(int durationInSeconds)
    {
        SFX.Play("drawing_a_crisis");
        SFX.Play("heartbeat_long");
        NotificationText.Show("Notification/NewCrisis", new Color(0.6f, 0, 0), 75);

        crisisGlow.gameObject.SetActive(true);
        Sequence crisisPulse = DOTween.Sequence();
        crisisPulse.SetId("skippable");

        crisisPulse.Append(crisisGlow.DOFade(0.6f, 0.5f).SetLoops(durationInSeconds * 2, LoopType.Yoyo));
        yield return crisisPulse.WaitForCompletion();

        NotificationText.Hide();
        crisisGlow.gameObject.SetActive(false);
    }
}
