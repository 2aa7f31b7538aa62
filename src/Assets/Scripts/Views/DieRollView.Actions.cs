/*
 * Coroutines that drive the dice-and-card phase. Food dice either spend one food or, with no food
 * left, create a starvation injury card before being rethrown. Action cards then resolve their
 * negatives by consuming matching dice, and leftover cards are stowed in inventories or destroyed.
 * Characters learn skills or take injuries, and the deck strip can be scrolled. The methods share
 * the dice, actionCards, modifierCards and characterCards lists, the selected card and character,
 * and the two selection-enabled flags. Each step waits for its DOTween animation before changing
 * state. The selection coroutines poll every frame until a Select method sets a value or a Send
 * method clears the flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System.Linq;
using UnityEngine.UI;

public partial class DieRollView : MonoBehaviour
{
    /// <summary>
    /// Pulses the reroll button to double size and back. When positive is false, a red-then-white
    /// flash is inserted, so the sequence lasts 0.25+0.5+0.5+0.75 = 2.0 seconds instead of 1.0.
    /// </summary>
    IEnumerator AnimateRerollButton(bool positive = true)
    {
        Sequence seq = DOTween.Sequence();

        seq.Append(rerollButton.transform.DOScale(new Vector3(2, 2, 2), 0.25f));

        if (!positive)
        {
            seq.Append(rerollButton.image.DOColor(Color.red, 0.5f));
            seq.Append(rerollButton.image.DOColor(Color.white, 0.5f));
        }

        seq.Append(rerollButton.transform.DOScale(new Vector3(1, 1, 1), 0.75f));

        yield return seq.WaitForCompletion();
    }

    /// <summary>
    /// Only acts when at least one die shows "Food". With no food it creates a starvation injury
    /// and leaves the dice where they are; otherwise it spends one food and rethrows those dice. In
    /// both cases it waits for all dice to stop and rearranges them.
    /// </summary>
    IEnumerator SpendFoodAndReroll()
    {
        // Only the no-food branch clears this; it decides whether the food dice are rethrown.
        bool hadFood = true;

        List<Die> foodDice = dice.FindAll((Die d) => { return d.GetResult() == "Food"; });

        if (foodDice.Count > 0)
        {
            SFX.Play("food_reroll");

            if (GameProgress.food <= 0)
            {
                hadFood = false;

                Transform foodIcon = rerollButton.transform.FindChild("FoodIcon");

                Sequence seq = DOTween.Sequence();
                seq.Append(foodIcon.transform.DOScale(new Vector3(2, 2, 2), 0.25f));
                seq.Append(foodIcon.GetComponent<Image>().DOColor(Color.red, 0.5f));
                seq.Append(foodIcon.GetComponent<Image>().DOColor(Color.white, 0.5f));
                seq.Append(foodIcon.transform.DOScale(new Vector3(1, 1, 1), 0.75f));

                yield return seq.WaitForCompletion();

                Injury newInjury = new Injury();
                newInjury.Init(true);
                // Each consecutive starving reroll lengthens the injury's countdown; for example,
                // a base countdown of 3 with a streak of 2 gives 5.
                newInjury.countdown += GameProgress.starvationStreak;

                // This feature overrides the streak-adjusted value, so the countdown is 1
                // regardless of streak.
                if (ActiveFeatures.GetFeatureState(ActiveFeature.Reckless_Bonus))
                {
                    newInjury.countdown = 1;
                }

                // Checked after the Reckless override, so with that feature active the achievement
                // cannot unlock here.
                if (newInjury.countdown >= 10)
                {
                    Achiever.UnlockCouldEatAHorse();
                }

                InjuryCard injuryCard = Card.InstantiateCard(injuryPrefab, Vector3.zero, helpPointCenter) as InjuryCard;
                injuryCard.Init(newInjury);
                injuryCard.flipCard.cardFront.gameObject.SetActive(true);
                injuryCard.flipCard.cardBack.gameObject.SetActive(false);
                injuryCard.transform.localScale = Vector3.zero;
                injuryCard.transform.DOScale(Card.normalScale, 0.5f);

                // Keeps the starvation injury card in a shared field so later steps can reach it.
                noFoodLeftInjury = injuryCard;

                var tween = injuryCard.transform.DOMove(deckMiddle.position, cardTweenTime);
                yield return tween.WaitForCompletion();

                injuryCard.transform.SetParent(helpPointTop);

                yield return new WaitForSeconds(1.0f);

                tween = injuryCard.transform.DOLocalMove(Vector3.zero, cardTweenTime);
                yield return tween.WaitForCompletion();

                // Incremented only after a starvation injury; the food branch leaves the streak
                // unchanged.
                GameProgress.starvationStreak += 1;
            }
            else
            {
                hadFood = true;
                Transform foodIcon = rerollButton.transform.FindChild("FoodIcon");

                Sequence seq = DOTween.Sequence();
                seq.Append(foodIcon.transform.DOScale(new Vector3(2, 2, 2), 0.25f));
                seq.Append(foodIcon.transform.DOScale(new Vector3(1, 1, 1), 0.75f));

                yield return seq.WaitForCompletion();

                GameProgress.food -= 1;
            }

            // Unity's GetComponentsInChildren includes the thrower's own transform, so it is also
            // a possible spawn point.
            List<Transform> spawns = new List<Transform>(dieThrower.GetComponentsInChildren<Transform>());

            // With Educated_Drawback active, food is still spent (or the injury still given) but
            // the dice are not rethrown.
            if (!ActiveFeatures.GetFeatureState(ActiveFeature.Educated_Drawback))
            {
                if (hadFood)
                {
                    foreach (Die die in foodDice)
                    {
                        // Picked points are removed from the list, so each food die gets a
                        // different spawn point.
                        Transform randomChildPos = spawns[Random.Range(0, spawns.Count)];
                        spawns.Remove(randomChildPos);

                        var tween = die.transform.DOMove(randomChildPos.position, cardTweenTime);
                    }

                    // Lets the move tweens finish so every die is at its spawn point before being
                    // thrown.
                    yield return new WaitForSeconds(cardTweenTime);

                    foreach (Die die in foodDice)
                    {
                        ThrowADie(die.gameObject, null);
                    }
                }
            }

            // Polls once per frame even when nothing was thrown, so the dice are arranged only
            // after all have come to rest.
            while (!AreDiceStopped())
            {
                yield return null;
            }
            ArrangeDice(0.2f);
        }

        yield return null;
    }

    /// <summary>
    /// Resolves action cards from last to first. Each card is brought to the deck middle and its
    /// negative is applied. The card is then parked at the right help point. After the loop every
    /// action card is destroyed and the list emptied.
    /// </summary>
    IEnumerator ProcessInjuries()
    {
        for (int i = actionCards.Count - 1; i >= 0; i--)
        {
            var card = actionCards[i] as ActionCard;

            card.transform.SetParent(deckMiddle);

            var tween = card.transform.DOLocalMove(Vector3.zero, cardTweenTime);
            yield return tween.WaitForCompletion();

            // A card with no trigger always rerolls all dice.
            if (card.negativeTrigger == "None")
            {
                yield return StartCoroutine(RollDice(true, true));
            }
            else if (card.negatives[0] == "Reroll")
            {
                // Reroll card negative
                var die = dice.FirstOrDefault((Die d) => { return d.GetResult() == card.negativeTrigger; });

                if (die != null)
                {
                    yield return StartCoroutine(RollDice(true, true));
                }
            }
            else
            {
                // Normal negative
                yield return StartCoroutine(SpendDieOnActionCard(card, card.negativeType));
            }

            card.transform.SetParent(helpPointRight);

            tween = card.transform.DOLocalMove(Vector3.zero, cardTweenTime);
            yield return tween.WaitForCompletion();
        }

        foreach (var card in actionCards)
        {
            Destroy(card.gameObject);
        }

        actionCards.Clear();

        yield return null;
    }

    /// <summary>
    /// Uses the first die whose face equals type. The card is marked Activated only when such a die
    /// exists. The 0.25 second pause happens either way.
    /// </summary>
    IEnumerator SpendDieOnActionCard(ActionCard card, string type)
    {
        var die = dice.FirstOrDefault((Die d) => { return d.GetResult() == type; });

        if (die != null)
        {
            // Removed from dice before the animation, so later searches in the same pass cannot
            // pick the same die again.
            dice.Remove(die);

            yield return StartCoroutine(MoveDieOnCardAndDestroy(card, die));

            card.Activated = true;
        }

        yield return new WaitForSeconds(0.25f);
    }

    /// <summary>
    /// Flies the die onto the card, plays the sound, then calls the die's own Destroy method.
    /// </summary>
    IEnumerator MoveDieOnCardAndDestroy(Card card, Die die)
    {
        var tween = die.transform.DOMove(card.transform.position, cardTweenTime);
        yield return tween.WaitForCompletion();

        SFX.Play("die-on-card");

        die.Destroy();
    }

    /// <summary>
    /// Ends a round. All dice are destroyed. Owned, unactivated action cards go back to their
    /// owner's inventory. Modifier cards and unowned, unactivated non-threat action cards fly off
    /// and are destroyed. The cards that remain are recoloured.
    /// </summary>
    IEnumerator RemoveUnusedCards()
    {
        foreach (Die die in dice)
        {
            Destroy(die.gameObject);
        }

        dice.Clear();

        List<DieCard> unusedCards = new List<DieCard>();

        foreach (ModifierCard modifierCard in modifierCards)
        {
            unusedCards.Add(modifierCard);
        }

        /* Cards put away into storage */
        foreach (ActionCard actionCard in actionCards)
        {
            // Owned cards that were not activated are kept but disabled; they stay in actionCards.
            if (actionCard.owner != null && !actionCard.Activated)
            {
                actionCard.transform.SetParent(actionCard.owner.inventory);
                actionCard.EnableColors(true);
                actionCard.usable = false;
                actionCard.cardOutline.SetEnabled(false);
                actionCard.transform.DOLocalMove(Vector3.zero, cardTweenTime);
            }
        }

        // Pushes departing cards 200 units beyond the help points so they leave the visible area.
        Vector3 startingOffset = new Vector3(0, 200, 0);

        foreach (var card in modifierCards)
        {
            card.transform.DOMove(helpPointBottom.position - startingOffset, cardTweenTime);
        }

        /* Action cards left in HQ */
        unusedCards.AddRange(actionCards.OfType<DieCard>().ToList().FindAll((DieCard c) => { return c.owner == null && !c.Activated && c.GetType() != typeof(ThreatCard); }));

        // Each card is removed from both lists; List.Remove simply returns false for the list that
        // does not hold it.
        unusedCards.ForEach((DieCard c) => { actionCards.Remove(c); });
        unusedCards.ForEach((DieCard c) => { modifierCards.Remove(c); });

        foreach (var card in unusedCards)
        {
            card.transform.DOMove(helpPointTop.position + startingOffset, cardTweenTime);
        }

        // Destruction waits for the fly-off tweens to finish.
        yield return new WaitForSeconds(cardTweenTime);

        foreach (var card in unusedCards)
        {
            Destroy(card.gameObject);
        }

        // What remains here are activated cards, stowed owned cards and threat cards.
        foreach (ActionCard card in actionCards)
        {
            card.EnableColors(true);
        }

        yield return null;
    }

    /// <summary>
    /// Clears the selectable flag on every action, modifier and character card, then sets it only
    /// on the given cards. Cards outside those three lists are set but never cleared here.
    /// </summary>
    public void SetSelectableCards(List<Card> selectableCards)
    {
        actionCards.ForEach((Card c) => { c.selectable = false; });
        modifierCards.ForEach((Card c) => { c.selectable = false; });
        characterCards.ForEach((CharacterCard c) => { c.selectable = false; });

        selectableCards.ForEach((Card c) => { c.selectable = true; });
    }

    public void SelectCharacter(CharacterCard character)
    {
        selectedCharacter = character;
    }

    /// <summary>
    /// Does nothing when no card was spawned. Otherwise it records the card as searched and moves
    /// it to world point (0, -300, 0). Clearing both flags ends any running CharacterSelection,
    /// CardSelection or FoodSelection loop.
    /// </summary>
    public void SendSpawnedCardToHQ()
    {
        if (spawnedCard != null)
        {
            searchedCards.Add(spawnedCard);

            spawnedCard.transform.DOMove(new Vector3(0f, -300f, 0f), cardTweenTime);

            spawnedCard = null;

            characterSelectionEnabled = false;
            cardSelectionEnabled = false;            
        }
    }

    /// <summary>
    /// Coroutine form that waits for the move. Unlike SendSpawnedCardToHQ it leaves spawnedCard and
    /// the selection flags untouched.
    /// </summary>
    public IEnumerator SendCardToHQ(Card card)
    {
        if (card != null)
        {
            searchedCards.Add(card);

            yield return card.transform.DOMove(new Vector3(0f, -300f, 0f), cardTweenTime).WaitForCompletion();
        }

        yield return null;
    }

    public void SelectCard(Card card)
    {
        selectedCard = card;
    }

    /// <summary>
    /// When mainCharacterSelectable is false, main characters are neither highlighted nor made
    /// selectable.
    /// </summary>
    IEnumerator CharacterSelection(bool mainCharacterSelectable = true)
    {
        List<CharacterCard> highlightCharacters = new List<CharacterCard>();

        if (mainCharacterSelectable)
        {
            highlightCharacters.AddRange(characterCards.ToArray());
        }
        else
        {
            highlightCharacters.AddRange(characterCards.Where((CharacterCard card) => { return !card.mainCharacter; }));
        }

        HighlightCards(highlightCharacters.ToList<Card>(), true);
        SetSelectableCards(highlightCharacters.ToList<Card>());

        // Reset before waiting so a previous choice cannot end the loop immediately.
        selectedCharacter = null;
        characterSelectionEnabled = true;

        // The Unity object null check also treats a destroyed card as unselected. The loop ends on
        // SelectCharacter or when the flag is cleared.
        while (!selectedCharacter && characterSelectionEnabled)
        {
            yield return null;
        }

        // Unhighlights every character, not only the candidates.
        HighlightCards(characterCards.ToList<Card>(), false);
        sendToHQButton.SetActive(false);
    }

    /// <summary>
    /// Highlights the item each character carries and waits for SelectCard or for the flag to be
    /// cleared; highlights are left on when it returns.
    /// </summary>
    IEnumerator CardSelection()
    {
        selectedCard = null;
        cardSelectionEnabled = true;

        HighlightCards(GetAllItemsOnCharacters(), true);

        while (!selectedCard && cardSelectionEnabled)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Shows both send buttons and waits only on the flag, so choosing a card does not end this
    /// prompt.
    /// </summary>
    IEnumerator FoodSelection()
    {
        sendToHQButton.SetActive(true);
        sendToPartyButton.SetActive(true);

        cardSelectionEnabled = true;

        while (cardSelectionEnabled)
        {
            yield return null;
        }

        sendToHQButton.SetActive(false);
        sendToPartyButton.SetActive(false);
    }

    /// <summary>
    /// Characters without an item are skipped; with none it returns an empty list.
    /// </summary>
    List<Card> GetAllItemsOnCharacters()
    {
        List<Card> itemCards = new List<Card>();

        foreach (CharacterCard character in characterCards)
        {
            Card itemCard = character.GetItem();

            if (itemCard != null)
            {
                itemCards.Add(itemCard);
            }
        }

        return itemCards;
    }

    /// <summary>
    /// Gives the book's skill to its owner by rebuilding the owner's character card. The injury
    /// card is parked beforehand and reattached to the new card afterwards. Every book card
    /// matching the owner's book is destroyed and the book reference is cleared.
    /// </summary>
    IEnumerator LearnSkillAnimation(BookCard bookCard)
    {
        CharacterCard owner = bookCard.owner;
        Transform ownerParent = owner.transform.parent;

        InjuryCard injuryCard = owner.inventory.GetComponentInChildren<InjuryCard>();

        if (injuryCard != null)
        {
            // Moves the injury out of the inventory so it is not destroyed along with the old
            // owner card.
            injuryCard.transform.SetParent(helpPointBottom);
        }

        BookCard invCard = owner.inventory.GetComponentInChildren<BookCard>();
        Destroy(invCard.gameObject);

        owner.transform.SetParent(helpPointCenter);
        owner.transform.SetAsFirstSibling();
        // Slides the owner 350 units right of the centre point, pauses one second, then slides it
        // back.
        yield return owner.transform.DOLocalMove(new Vector3(350, 0, 0), cardTweenTime).WaitForCompletion();

        yield return new WaitForSeconds(1f);

        yield return owner.transform.DOLocalMove(Vector3.zero, 0.25f).WaitForCompletion();

        owner.transform.DOScale(Vector3.zero, 0.25f);

        yield return bookCard.transform.DOScale(Vector3.zero, 0.25f).WaitForCompletion();

        SFX.Play("book_giving_a_skill");

        GameObject particleGo = Instantiate(skillSmokePrefab, owner.transform.position, Quaternion.identity);

        // The skill is written to the shared data before Init so the new card is built with it.
        bookCard.owner.data.skill = bookCard.data.skill;
        var newOwnerCard = Card.InstantiateCard(characterPrefab, owner.transform.position, helpPointCenter) as CharacterCard;
        newOwnerCard.transform.position = owner.transform.position;
        newOwnerCard.Init(owner.data, owner.data.skill);
        newOwnerCard.transform.localScale = Vector3.zero;

        // The new card takes the old one's place in characterCards before the old object is
        // destroyed.
        characterCards.Remove(owner);
        characterCards.Add(newOwnerCard);

        Destroy(owner.gameObject);

        newOwnerCard.transform.DOLocalMove(Vector3.zero, 0.25f);
        
        yield return newOwnerCard.transform.DOScale(Card.expandedScale, 0.25f).WaitForCompletion();
        
        yield return new WaitForSeconds(2f);

        yield return newOwnerCard.transform.DOScale(Card.normalScale, 0.25f).WaitForCompletion();

        // Restores the new card to the old card's original parent once the reveal has finished.
        newOwnerCard.transform.SetParent(ownerParent);
        
        // Searches the whole scene, so every book card showing the same book is removed, not just
        // this one.
        BookCard[] books = FindObjectsOfType<BookCard>();
        
        foreach (BookCard book in books)
        {
            if (bookCard.owner.data.book.Equals(book.data))
            {
                Destroy(book.gameObject);
            }
        }            
        
        bookCard.owner.data.book = null;

        if (injuryCard != null)
        {
            injuryCard.transform.SetParent(newOwnerCard.inventory);
        }

        ArrangeCharactersOnBottom(7f, 0f);

        yield return null;
    }

    /// <summary>
    /// Flies the injury onto the character and attaches it. If the character already had an injury,
    /// the character is lost and removed from the party. Otherwise the character only shakes.
    /// Either way the injury's data is stored on the character last.
    /// </summary>
    IEnumerator ApplyInjuryOnCharacter(InjuryCard injury, CharacterCard character)
    {
        var tween = injury.transform.DOMove(character.transform.position, cardTweenTime);
        yield return tween.WaitForCompletion();

        injury.transform.SetParent(character.inventory);

        AnalyticsEvents.InjuryTaken();

        ArrangeCharactersOnBottom(7f, 0f);

        // This check must run before the assignment at the end, because an existing injury is what
        // makes this one fatal.
        if (character.data.injury != null)
        {
            AnalyticsEvents.SurvivorLost();

            if (character.data.newCharacter)
            {
                Achiever.UnlockRedshirt();
            }

            SFX.Play("losing_a_character");
            // The new injury card was just parented here, so it is destroyed along with the rest
            // of the inventory. Unity defers Destroy to the end of the frame, so the loop still
            // sees every child.
            foreach (Transform child in character.inventory)
            {
                Card invCard = child.GetComponent<Card>(); 
                actionCards.Remove(invCard);
                Destroy(child.gameObject);
            }

            character.transform.SetParent(helpPointCenter);

            Sequence seq = DOTween.Sequence();

            seq.Append(character.transform.DOShakePosition(cardTweenTime, shakeStrength, 10, 90, false));
            // Moves only vertically, to the centre point's height, keeping the card's x position.
            seq.Append(character.transform.DOMove(new Vector3(character.transform.position.x, helpPointCenter.transform.position.y, 0f), cardTweenTime));
            seq.Append(character.transform.DOScale(Vector3.one, cardTweenTime));

            yield return seq.WaitForCompletion();

            GameObject hitParticle = Instantiate(damageParticlePrefab, character.transform.position, Quaternion.identity);

            GameObject cardBack = GameObject.Instantiate(cardBackPrefab);
            cardBack.transform.SetParent(helpPointCenter);
            // The card back starts with zero width so that shrinking the character's width and
            // growing the back's width look like a flip.
            cardBack.transform.localScale = new Vector3(0, 1, 1);
            cardBack.transform.position = character.transform.position;

            yield return character.transform.DOScaleX(0f, cardTweenTime).WaitForCompletion();
            yield return cardBack.transform.DOScaleX(1f, cardTweenTime).WaitForCompletion();

            var dissolve = cardBack.GetComponent<DissolveCard>();

            seq = DOTween.Sequence();

            seq.Append(dissolve.DissolveAnimation(0.5f));
            yield return seq.WaitForCompletion();

            PartyManager.allCharacterCards.Remove(character.data);
            PartyManager.CheckAliveCharacters();
            Destroy(character.gameObject);
            Destroy(cardBack);

            characterCards.Remove(character);
        }
        else
        {
            GameObject hitParticle = Instantiate(damageParticlePrefab, character.transform.position, Quaternion.identity);
            yield return character.transform.DOShakePosition(cardTweenTime, shakeStrength, 10, 90, false).WaitForCompletion();
        }

        // Also runs for a lost character, after it has been removed from the party.
        character.data.injury = injury.data;

        yield return null;
    }

    /* SCROLL */
    public void ScrollLeft()
    {
        // Requires at least two cards on the right, so the last right-hand card is never pulled
        // in. Example: left [], middle [A,B], right [R1,R2,R3] becomes left [A], middle [B,R3],
        // right [R1,R2].
        if (deckRight.childCount > 1)
        {
            var currentLastCard = deckMiddle.transform.GetChild(0);
            // Passing true keeps each card's world position at the moment it is reparented, before
            // UpdateCardPositions runs.
            currentLastCard.SetParent(deckLeft, true);

            var currentLeftZeroCard = deckRight.transform.GetChild(deckRight.childCount - 1);
            currentLeftZeroCard.SetParent(deckMiddle, true);
            currentLeftZeroCard.SetAsLastSibling();

            UpdateCardPositions();
        }
    }

    public void ScrollRight()
    {
        // Mirror of ScrollLeft: the middle's last card goes to the right, and the left's last card
        // becomes the middle's first. At least two left-hand cards are needed.
        if (deckLeft.childCount > 1)
        {
            var currentRightZeroCard = deckMiddle.transform.GetChild(deckMiddle.childCount - 1);
            currentRightZeroCard.SetParent(deckRight, true);

            var currentFirstCard = deckLeft.transform.GetChild(deckLeft.childCount - 1);
            currentFirstCard.SetParent(deckMiddle, true);
            currentFirstCard.SetAsFirstSibling();

            UpdateCardPositions();
        }
    }
}
