/*
 * Lays out and resolves the cards of the die-roll screen, moving and scaling them with DOTween and
 * running each multi-step card effect as a coroutine that yields until its animations and player
 * choices finish. ProcessActionCards drives resolution after a roll: it handles threats by
 * assigning injuries, and it turns activated search cards into random finds. Those finds are
 * handed to GiveFoodCard, GiveNewItem or GiveNewCharacter, which spawn a card, wait for the player
 * to pick a target and then commit the result. The coroutines pass results through the shared
 * fields selectedCharacter, selectedCard and spawnedCard, and nested steps are awaited with yield
 * return StartCoroutine so they run strictly one after another.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public partial class DieRollView : MonoBehaviour
{
    /// <summary>
    /// Recomputes target positions for the left, right and middle decks from sibling order and
    /// tweens every card there at normal scale. Left deck: posX = -spacing*count + spacing*index,
    /// so with 3 cards and spacing 10 the cards land at -30, -20 and -10, with the last sibling
    /// nearest the centre. The right deck mirrors this at 30, 20 and 10.
    /// </summary>
    public void UpdateCardPositions()
    {
        // Lazily cached; the scene must contain an object named "CardExpander" carrying a
        // CardExpander component, or the GetComponent call on the missing object fails.
        if (cardExpander == null)
            cardExpander = GameObject.Find("CardExpander").GetComponent<CardExpander>();
        // Any expanded card is collapsed before the decks are re-tweened.
        cardExpander.UnExpandCard();

        foreach (RectTransform child in deckLeft)
        {
            float posX;

            var childIndex = child.GetSiblingIndex();
            posX = -cardDeckSpacing * deckLeft.childCount + cardDeckSpacing * childIndex;


            // Killing running tweens first keeps an earlier move or scale from fighting the new
            // one on the same transform.
            child.DOKill();
            child.DOLocalMove(new Vector3(posX, 0, 0), cardTweenTime);
            child.DOScale(Card.normalScale, cardTweenTime);
        }

        foreach (RectTransform child in deckRight)
        {
            float posX;

            var childIndex = child.GetSiblingIndex();
            posX = cardDeckSpacing * deckRight.childCount + -cardDeckSpacing * childIndex;

            child.DOKill();
            child.DOLocalMove(new Vector3(posX, 0, 0), cardTweenTime);
            child.DOScale(Card.normalScale, cardTweenTime);
        }

        foreach (RectTransform child in deckMiddle)
        {
            float posX;

            var childIndex = child.GetSiblingIndex();
            // Middle cards are centred on the first three slots: index 0 at -spacing, index 1 at
            // 0, index 2 at +spacing.
            posX = -middleDeckSpacing + middleDeckSpacing * childIndex;

            child.DOKill();
            child.DOLocalMove(new Vector3(posX, 0, 0), cardTweenTime);
            child.DOScale(Card.normalScale, cardTweenTime);
        }

        // The left scroll button is usable only while the right deck holds at least two cards, and
        // the right scroll button only while the left deck does.
        scrollLeft.SetEnabled(deckRight.childCount > 1);
        scrollRight.SetEnabled(deckLeft.childCount > 1);

        // Modifier rows are re-laid only while the cancel button is hidden.
        if (cancelButton.gameObject.activeSelf == false)
        {
            var cardSpacing = middleDeckSpacing;
            var middleCardCount = modifiersTop.childCount;
            // The rows start at -2*spacing, so five cards cover -2s to +2s, centred on the origin.
            var firstPosition = -2 * middleDeckSpacing;

            for (var i = 0; i < modifiersTop.childCount; i++)
            {
                var child = modifiersTop.GetChild(i);
                if (child == null) continue;
                var childPos = new Vector3(i * cardSpacing + firstPosition, 0, 0);
                child.DOLocalMove(childPos, cardTweenTime);
            }

            for (var i = 0; i < modifiersBottom.childCount; i++)
            {
                var child = modifiersBottom.GetChild(i);
                if (child == null) continue;
                var childPos = new Vector3(i * cardSpacing + firstPosition, 0, 0);
                child.DOLocalMove(childPos, cardTweenTime);
            }
        }
    }

    public List<Die> GetDice()
    {
        // Returns a new list so callers can add or remove entries without changing the view's own
        // dice list; the Die objects themselves are shared.
        return new List<Die>(dice);
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||, so this is true when the view is in explore mode and the
    /// card allows exploring, or in rest mode and the card allows resting.
    /// </summary>
    private bool CardUsableInCurrentMode(bool explore, bool rest)
    {
        return exploreMode && explore || !exploreMode && rest;
    }

    /// <summary>
    /// Reparents each card to the centre help point and spreads them leftward from it: index 0 at
    /// 0, index 1 at -spacing, index 2 at -2*spacing.
    /// </summary>
    private void ArrangeCardsMiddle(List<Card> cards)
    {
        var index = 0;
        foreach (var card in cards)
        {
            var t = card.transform;
            t.SetParent(helpPointCenter);
            t.DOLocalMove(new Vector3(middleDeckSpacing * -index, 0, 0),
                cardTweenTime);
            t.DOScale(Card.normalScale, cardTweenTime);
            index++;
        }
    }


    #region ModifierCards

    /// <summary>
    /// Does nothing when the party has no characters. A passed injuryCard is reused and skips the
    /// spawn animation; otherwise a fresh Injury and card are created at spawnPosition. The target
    /// comes from the player through CharacterSelection, or is picked at random under the
    /// Reckless_Drawback feature. After the injury is applied, selectedCharacter is cleared so
    /// later selections start empty.
    /// </summary>
    private IEnumerator AssignInjury(Vector3 spawnPosition, Transform spawnParent, InjuryCard injuryCard = null)
    {
        if (PartyManager.allCharacterCards.Count > 0)
        {
            ArrangeCharactersOnBottom();
            HighlightInjuryCharacters();

            SFX.Play("assign_injury");
            if (injuryCard == null)
            {
                var newInjury = new Injury();
                newInjury.Init();
                injuryCard = Card.InstantiateCard(injuryPrefab, spawnPosition, spawnParent) as InjuryCard;
                injuryCard.Init(newInjury);
                // The card grows from zero scale, and the wait lets the grow finish before the
                // tutorial and selection begin.
                injuryCard.transform.localScale = Vector3.zero;
                injuryCard.transform.DOScale(Card.normalScale, tweenTime);
                yield return new WaitForSeconds(tweenTime);
            }

            ShowDiceOnCharacters(true);
            yield return TutorialManager.StartTutorial("injury_card");

            if (ActiveFeatures.GetFeatureState(ActiveFeature.Reckless_Drawback))
            {
                selectedCharacter = characterCards.SelectRandom();
                // The one-second pause stands in for the player's choice so the random pick is
                // visible.
                yield return new WaitForSeconds(1);
            }
            else
                yield return StartCoroutine(CharacterSelection(true));

            yield return StartCoroutine(ApplyInjuryOnCharacter(injuryCard, selectedCharacter));

            selectedCharacter = null;
            HighlightCards(characterCards.Cast<Card>().ToList());
            ShowDiceOnCharacters(false);
        }
    }

    /// <summary>
    /// The crisis card hops between items held by characters, and the item under its last hop is
    /// destroyed.
    /// </summary>
    private IEnumerator DestroyRandomItem(CrisisCard crisisCard)
    {
        var moveTime = 0.5f;
        ArrangeCharactersOnBottom(7, 450);

        yield return new WaitForSeconds(cardTweenTime);

        var items = new List<Card>();

        foreach (var cc in characterCards)
        {
            var item = cc.GetItem();
            if (item != null)
                items.Add(item);
        }

        // With two or more items, the card makes 2*count hops of 0.5 s each, never landing on the
        // same item twice in a row. For example, 3 items give 6 hops. The inner while loop ends
        // because at least two indices exist.
        if (items.Count > 1)
        {
            int previousIndex = -1;
            int selectedIndex = 0;

            for (int i = 0; i < items.Count * 2; i++)
            {
                selectedIndex = Random.Range(0, items.Count);
                while (selectedIndex == previousIndex)
                    selectedIndex = Random.Range(0, items.Count);

                selectedCard = items[selectedIndex];
                previousIndex = selectedIndex;
                Tween tween = crisisCard.transform.DOMove(selectedCard.transform.position, moveTime);
                yield return tween.WaitForCompletion();
            }
        }
        else
        {
            selectedCard = items[0];
        }

        yield return StartCoroutine(DestroyItem(selectedCard));

        selectedCard = null;

        yield return null;
    }

    /// <summary>
    /// Lets the player pick an item through CardSelection, which leaves the choice in selectedCard,
    /// then destroys that item and re-highlights the items still carried.
    /// </summary>
    private IEnumerator ItemSelection()
    {
        ArrangeCharactersOnBottom(7, 450);

        yield return StartCoroutine(CardSelection());

        yield return StartCoroutine(DestroyItem(selectedCard));

        selectedCard = null;

        HighlightCards(GetAllItemsOnCharacters());

        yield return null;
    }

    /// <summary>
    /// Chooses the removal animation from the runtime type name, so only these three exact class
    /// names match. Each matched case removes the card's data from the current location before
    /// animating.
    /// </summary>
    private IEnumerator DestroyActionCard(ActionCard actionCard)
    {
        GameObject cardBack = null;

        switch (actionCard.GetType().ToString())
        {
            case "ThreatCard":
                GameProgress.xp.countThreatDefeated++;
                var tc = actionCard as ThreatCard;
                LocationMouseEvents.currentLocation.threats.Remove(tc.data);

                // The card back is placed at the card's world position with zero width, so it can
                // widen in after the card face shrinks away.
                cardBack = Instantiate(cardBackPrefab);
                cardBack.transform.SetParent(helpPointCenter);
                cardBack.transform.position = actionCard.transform.position;
                cardBack.transform.localScale = new Vector3(0, 0.7f, 1);

                var dissolve = cardBack.GetComponent<DissolveCard>();

                // The steps play in order: the face shrinks to zero width and is destroyed, the
                // back widens to 0.7, and then the back dissolves and is destroyed.
                var seq = DOTween.Sequence();
                seq.SetId("wait");
                seq.Append(
                    actionCard.transform.DOScaleX(0, cardTweenTime)
                        .OnComplete(() => { Destroy(actionCard.gameObject); })
                );
                seq.Append(cardBack.transform.DOScaleX(0.7f, cardTweenTime));
                seq.Append(
                    dissolve.DissolveAnimation(0.5f)
                        .OnComplete(() => { Destroy(cardBack.gameObject); })
                );
                yield return seq.WaitForCompletion();
                break;

            case "HardshipCard":
                var hc = actionCard as HardshipCard;
                LocationMouseEvents.currentLocation.hardships.Remove(hc.data);

                // Hardships and objectives slide 600 local units up and are destroyed when the
                // tween completes.
                var tweenHC = actionCard.transform.DOLocalMoveY(actionCard.transform.localPosition.y + 600, cardTweenTime)
                    .OnComplete(() => { Destroy(actionCard.gameObject); });
                tweenHC.SetId("wait");
                yield return tweenHC.WaitForCompletion();
                break;

            case "ObjectiveCard":
                var oc = actionCard as ObjectiveCard;
                LocationMouseEvents.currentLocation.objectives.Remove(oc.data);

                var tweenOC = actionCard.transform.DOLocalMoveY(actionCard.transform.localPosition.y + 600, cardTweenTime)
                    .OnComplete(() => { Destroy(actionCard.gameObject); });
                tweenOC.SetId("wait");
                yield return tweenOC.WaitForCompletion();
                break;
        }

        // Unity's overloaded null check treats destroyed objects as null, so this only destroys a
        // card or card back that the tweens did not already remove, such as a card whose type
        // matched no case.
        if (actionCard != null)
            Destroy(actionCard.gameObject);
        if (cardBack != null)
            Destroy(cardBack);
    }

    /// <summary>
    /// Strips the owner of every non-injury card and of its book and modifier data, animates the
    /// given card to the centre and then off to the right, and destroys it. Dice stay hidden
    /// throughout.
    /// </summary>
    private IEnumerator DestroyItem(Card card)
    {
        ShowDice(false);

        // Reparenting first takes the card out of the owner's inventory, so the loop below does
        // not destroy the card that is about to be animated.
        card.transform.SetParent(helpPointCenter);

        //remove all items from characters, keep injuries.
        foreach (Transform child in card.owner.inventory)
        {
            var c = child.GetComponent<Card>();
            if (!c.IsSameOrSubclassOf<InjuryCard>())
                Destroy(c.gameObject);
        }
        card.owner.data.book = null;
        card.owner.data.modifier = null;
        modifierCards.Remove(card);

        var tween = card.transform.DOMove(helpPointCenter.position, cardTweenTime);
        yield return tween.WaitForCompletion();

        SFX.Play("losing_items");

        // The pause holds the card at the centre while the sound plays.
        yield return new WaitForSeconds(1f);

        tween = card.transform.DOMove(helpPointRight.position, cardTweenTime);
        yield return tween.WaitForCompletion();

        Destroy(card.gameObject);

        ShowDice(true);
    }

    /// <summary>
    /// Spawns a book when itemType is "Book", and otherwise spawns a Modifier initialised with that
    /// type string. The card flies to the centre and the player is asked to pick a character. Any
    /// item the chosen character already holds goes to HQ before the new one is given.
    /// </summary>
    private IEnumerator GiveNewItem(string itemType, Transform spawnPoint = null, bool drawingFromSupply = false)
    {
        GameProgress.xp.countNewItem++;

        Book newBook = null;
        BookCard bc = null;
        Modifier newItem = null;
        ItemCard ic = null;

        // spawnPoint's local position is used when given; otherwise the centre help point's world
        // position is used.
        var position = spawnPoint != null ? spawnPoint.localPosition : helpPointCenter.position;
        if (itemType == "Book")
        {
            newBook = new Book();
            bc = Card.InstantiateCard(bookPrefab, position, helpPointCenter) as BookCard;
            bc.Init(newBook);

            yield return StartCoroutine(bc.ShowCard(drawingFromSupply));
            yield return (bc.transform.DOLocalMove(Vector3.zero, cardTweenTime/2)).WaitForCompletion();
            spawnedCard = bc;
        }
        else
        {
            newItem = new Modifier();
            newItem.Init(itemType);
            ic = Card.InstantiateCard(itemPrefab, position, helpPointCenter) as ItemCard;
            ic.Init(newItem);

            yield return StartCoroutine(ic.ShowCard(drawingFromSupply));

            yield return (ic.transform.DOLocalMove(Vector3.zero, cardTweenTime/2)).WaitForCompletion();
            spawnedCard = ic;
        }

        // The centre point is raised so the new card sits above the characters arranged along the
        // bottom.
        helpPointCenter.DOLocalMove(new Vector3(0, 300, 0), cardTweenTime/2);
        ArrangeCharactersOnBottom(7, 450);
        ShowDiceOnCharacters(true);
        HighlightItemCharacters();
        if (itemType == "Book")
        {
            yield return TutorialManager.StartTutorial("book_found");
        }
        else
        {
            yield return TutorialManager.StartTutorial("item_found");
        }
        sendToHQButton.SetActive(true);

        if (itemType == "Book")
            bc.flipCard.Flip(false);

        yield return StartCoroutine(CharacterSelection(true));
        // Nothing is assigned unless spawnedCard is still set and its object still exists after
        // selection.
        if (spawnedCard)
        {
            var oldItem = selectedCharacter.GetItem();
            if (oldItem != null)
            {
                // The old item is taken out of modifierCards before going to HQ, so it no longer
                // counts as an active modifier.
                modifierCards.Remove(oldItem);
                yield return StartCoroutine(SendCardToHQ(oldItem));
                oldItem.transform.SetParent(hq.transform);
            }

            if (newBook != null)
            {
                selectedCharacter.data.GiveBook(newBook);
                bc.transform.SetParent(selectedCharacter.inventory);
                bc.owner = selectedCharacter;
            }

            if (newItem != null)
            {
                // Only non-book items clear the noItemsTaken flag.
                Achiever.noItemsTaken = false;
                selectedCharacter.data.GiveItem(newItem);
                ic.transform.SetParent(selectedCharacter.inventory);
                ic.owner = selectedCharacter;
            }
        }

        ShowDiceOnCharacters(false);

        ArrangeCharactersOnBottom(7, 450);

        yield return new WaitForSeconds(cardTweenTime);
    }

    /// <summary>
    /// Builds a new character from a generator using the given skill chance and shows its card. If
    /// the party has room, the character joins directly. Otherwise the player picks a member to
    /// replace, that member's items move to the newcomer, and the old card goes to HQ.
    /// </summary>
    private IEnumerator GiveNewCharacter(float chanceToHaveSkill, Transform spawnPoint = null,
        bool drawingFromSupply = false)
    {
        GameProgress.xp.countNewCharacter++;

        var cg = new CharacterGenerator(chanceToHaveSkill);

        var cd = new CharacterData();
        cd.Init(cg, false);

        var position = spawnPoint != null ? spawnPoint.localPosition : helpPointCenter.position;
        var newCC = Card.InstantiateCard(characterPrefab, position, helpPointCenter) as CharacterCard;

        newCC.Init(cd, cd.skill);

        yield return StartCoroutine(newCC.ShowCard(drawingFromSupply));

        yield return (newCC.transform.DOLocalMove(Vector3.zero, cardTweenTime/2)).WaitForCompletion();

        newCC.ShowDice(true);

        // party is not full, just place the new character in-party
        if (PartyManager.allCharacterCards.Count < GameProgress.partySize)
        {
            newCC.transform.SetParent(helpPointBottom);
            PartyManager.allCharacterCards.Add(newCC.data);
            characterCards.Add(newCC);
            ArrangeCharactersOnBottom();

            yield return TutorialManager.StartTutorial("character_found_not_full");
        }
        // party is full, the player picks which character to replace.
        else
        {
            ShowDiceOnCharacters(true);
            helpPointCenter.DOLocalMove(new Vector3(0, 160, 0), cardTweenTime);
            ArrangeCharactersOnBottom(160);
            spawnedCard = newCC;
            yield return new WaitForSeconds(cardTweenTime);

            yield return TutorialManager.StartTutorial("character_found_full");

            sendToHQButton.SetActive(true);

            yield return StartCoroutine(CharacterSelection(false));
            // As with items, the replacement happens only if spawnedCard is still set after
            // selection.
            if (spawnedCard)
            {
                // move old character's items to the new character.
                CharacterCard.MoveItemsBetweenCharacters(selectedCharacter, newCC);
                newCC.transform.SetParent(helpPointBottom);
                characterCards.Add(newCC);

                PartyManager.allCharacterCards.Add(newCC.data);
                PartyManager.allCharacterCards.Remove(selectedCharacter.data);
                characterCards.Remove(selectedCharacter);
                // remove the old character after we copied it's items.
                yield return StartCoroutine(SendCardToHQ(selectedCharacter));
                selectedCharacter = null;
            }

            ArrangeCharactersOnBottom(160);
        }
    }

    /// <summary>
    /// The amount is adjusted by active features before anything is shown. When animate is true,
    /// the label counts up from 0 and then pulses; otherwise the full amount is shown at once.
    /// </summary>
    private IEnumerator GiveFoodCard(int amount, bool animate = true, Transform spawnPoint = null)
    {
        amount = ActiveFeatures.GetModifiedFood(amount);

        var position = spawnPoint != null ? spawnPoint.localPosition : helpPointCenter.position;
        var foodCard = Card.InstantiateCard(foodPrefab, position, helpPointCenter) as FoodCard;
        foodCard.FoodAmount = animate == false ? amount : 0;

        // The card starts at zero width and full expanded height, so the 0.1 s scale reads as the
        // card flipping in.
        foodCard.transform.localScale = new Vector3(0f, Card.expandedScale.y, 1f);
        var tween = foodCard.transform.DOScale(Card.expandedScale, 0.1f);
        SFX.PlaySoundForShowCard(foodCard.GetType().ToString());
        yield return tween.WaitForCompletion();
        yield return (foodCard.transform.DOLocalMove(Vector3.zero, 0.2f)).WaitForCompletion();

        yield return new WaitForSeconds(0.1f);
        if (animate)
        {
            // Casting to int truncates, so for amount 5 the label steps through 0 to 4 while the
            // tween runs and reaches 5 on its final update.
            tween = DOTween.To(x => { foodCard.FoodAmount = (int) x; }, 0, amount, 0.5f);
            yield return tween.WaitForCompletion();

            var seq = DOTween.Sequence();
            seq.Append(
                foodCard.foodAmountText.transform.DOScale(new Vector3(2f, 2f, 1f), cardTweenTime)
            );
            seq.Append(
                foodCard.foodAmountText.transform.DOScale(new Vector3(1f, 1f, 1f), cardTweenTime)
            );
            yield return seq.WaitForCompletion();
        }

        spawnedCard = foodCard;

        yield return TutorialManager.StartTutorial("food_found");

        yield return StartCoroutine(FoodSelection());


        // Food is added, and the starvation streak reset, only if spawnedCard is still set after
        // FoodSelection.
        if (spawnedCard)
        {
            GameProgress.starvationStreak = 0;
            GameProgress.food += amount;

            spawnedCard = null;
            Destroy(foodCard.gameObject);
        }

        yield return null;
    }

    /// <summary>
    /// Resolves the round's action cards one at a time. Threats inflict their injuries, and cards
    /// without a threat are skipped unless activated. Search cards roll finds, and book and injury
    /// cards tick their countdowns down. Crisis cards record success and remove their crisis from
    /// every location.
    /// </summary>
    private IEnumerator ProcessActionCards()
    {
        var location = LocationMouseEvents.currentLocation;

        // A bool key sorts false before true, so non-threat cards resolve first and threats last;
        // OrderBy is stable, so the order within each group is kept. ToList snapshots the sequence
        // before the loop.
        foreach (var card in actionCards.OrderBy(c => c is ThreatCard).ToList())
        {
            var dieCard = card as DieCard;
            if (card is ThreatCard)
            {
                yield return StartCoroutine(card.ShowCard());
                // Threats need no activation: one AssignInjury runs for each injury point.
                for (int i = 0; i < (card as ThreatCard).data.injuries; i++)
                    yield return StartCoroutine(AssignInjury(card.transform.position, helpPointCenter));
                HideCharacters();
                continue;
            }
            if (!dieCard.Activated)
                continue;

            if (card is SearchCard)
            {
                // Matches the location search whose input sequence equals the die card's inputs,
                // or null if none does.
                var search = location.searches.FirstOrDefault(s => s.inputs.SequenceEqual(dieCard.inputs));
                // Weights come from the "Explore" entry of the location's JSON asset under
                // LocationContents.
                var weights = SimpleJSON.JSON.Parse((Resources.Load("LocationContents/" + location.LocationText) as TextAsset).text)["Explore"];

                foreach (var output in dieCard.outputs)
                {
                    var finds = new Randomizer<string>();
                    foreach (var find in new[] { "Book", "Character", "Food", "Item" })
                        finds.Add(find, weights[find].AsInt);
                    // The weight of "Nothing" grows with the season. For example, a weight of 20
                    // in season 2 with an effect of 25 gives 20 * (1 + 50/100) = 30.
                    finds.Add("Nothing", Mathf.RoundToInt(weights["Nothing"].AsInt * (1 + GameProgress.season * GameProgress.explorationSeasonEffect / 100f)));
                    var found = finds.Result();

                    Threat threat = null;
                    if (Chance.Check(location.threatChance))
                        location.threats.Add(threat = new Threat());

                    // Once a search is removed, search becomes null, so later outputs cannot
                    // remove it again. The removal chance still rises after every output.
                    var searchRemoved = search != null && Chance.Check(location.removeSearchChance);
                    if (searchRemoved)
                    {
                        location.searches.Remove(search);
                        search = null;
                    }
                    location.removeSearchChance += location.removeSearchIncrease;

                    // The explore card shows the outcome and any tags, then shrinks. Its transform
                    // serves as the spawn point for the reward.
                    var exploreCard = Card.InstantiateCard(emptyPrefab, Vector3.zero, helpPointCenter) as ExploreCard;
                    exploreCard.Init(threat, searchRemoved, found);
                    yield return StartCoroutine(exploreCard.ShowCard());
                    if (threat != null)
                        yield return StartCoroutine(exploreCard.AnimateTag(exploreCard.tagThreatAdded));
                    if (searchRemoved)
                        yield return StartCoroutine(exploreCard.AnimateTag(exploreCard.tagSearchRemoved));
                    yield return exploreCard.transform.DOScale(Vector3.zero, cardTweenTime).WaitForCompletion();

                    // "Nothing" has no case, so that roll gives no reward.
                    switch (found)
                    {
                        case "Food":
                            yield return StartCoroutine(GiveFoodCard(hq.FoodPerFoodCard, true, exploreCard.transform));
                            break;
                        case "Book":
                            yield return StartCoroutine(GiveNewItem("Book", exploreCard.transform));
                            break;
                        case "Item":
                            // The item type is drawn at random from four categories.
                            var itemTypes = new Randomizer<string>();
                            foreach (var type in new[] { "Tool", "Weapon", "Survival", "Education" })
                                itemTypes.Add(type);
                            yield return StartCoroutine(GiveNewItem(itemTypes.Result(), exploreCard.transform));
                            break;
                        case "Character":
                            yield return StartCoroutine(GiveNewCharacter(CharacterGenerator.skillChance, exploreCard.transform));
                            break;
                    }

                    Destroy(exploreCard.gameObject);
                    helpPointCenter.DOLocalMove(Vector3.zero, cardTweenTime);
                    HideCharacters();
                }
            }
            else if (card is BookCard)
            {
                var bookCard = card as BookCard;
                // A book whose countdown reaches zero or below teaches its skill through
                // LearnSkillAnimation.
                bookCard.data.countdown -= 1;
                yield return StartCoroutine(bookCard.ReduceCountdown());
                if (bookCard.data.countdown <= 0)
                    yield return StartCoroutine(LearnSkillAnimation(bookCard));
            }
            else if (card is InjuryCard)
            {
                var injuryCard = card as InjuryCard;
                injuryCard.data.countdown -= 1;
                yield return StartCoroutine(injuryCard.ReduceCountdown());
                // When an injury's countdown runs out, the owner's injury data is cleared and the
                // first InjuryCard found in the owner's inventory is destroyed.
                if (injuryCard.data.countdown <= 0)
                {
                    injuryCard.owner.data.injury = null;
                    Destroy(injuryCard.owner.inventory.GetComponentInChildren<InjuryCard>().gameObject);
                }
            }
            else if (card is CrisisCard)
            {
                GameProgress.CrisisSuccess();
                // The crisis data is removed from the crisis list of every generated location.
                MapGenerator.locations.ForEach(l => l.crises.Remove((card as CrisisCard).data));
            }

            // Cards whose objects were destroyed during processing count as false here and skip
            // the shrink.
            if (card)
                yield return card.transform.DOScale(Vector3.zero, cardTweenTime).WaitForCompletion();
        }
    }

    #endregion
}
