/*
 * Runs one dice phase at the current location, sequenced by MainCoroutine. BeginDieRollPhase
 * previews face-down injuries and hardships and rolls the party's dice. Then InstantiateAllCards
 * builds the action, modifier and character cards and SortTopDecks spreads them over three decks.
 * The coroutine then waits for the continue click and processes cards, countdowns, status and the
 * turn advance. Dice are physics objects: ThrowADie launches them, AreDiceStopped is polled every
 * frame until they settle, and ArrangeDice lines them up. StartReroll rethrows the dice in
 * selectedDice, and the coroutines share actionCards, modifierCards, characterCards, dice and the
 * click flags.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public partial class DieRollView : MonoBehaviour {

    /// <summary>
    /// Builds every card for the phase from the current location and each party character. Location
    /// cards and rest-mode injury and book cards go to actionCards under deckMiddle. Modifier and
    /// skill copies go to modifierCards, and character cards go to characterCards.
    /// </summary>
    void InstantiateAllCards() {
        Location currentLocation = LocationMouseEvents.currentLocation;

        // The location's collections are copied into local lists, and the loops below run over
        // these copies.
        List<Search> searches = new List<Search>();
        List<Threat> threats = new List<Threat>();
        List<Objective> objectives = new List<Objective>();
        List<Crisis> crises = new List<Crisis>();
        List<Hardship> hardships = new List<Hardship>();
        searches.AddRange(currentLocation.searches);
        objectives.AddRange(currentLocation.objectives);
        crises.AddRange(currentLocation.crises);
        threats.AddRange(currentLocation.threats);
        hardships.AddRange(currentLocation.hardships);

        // Search cards appear only in explore mode and have no tag check; threats below are added
        // in both modes.
        if (exploreMode) {
            foreach (Search search in searches) {
                SearchCard searchCard = (SearchCard)Card.InstantiateCard(searchPrefab, helpPointTop.position, deckMiddle);
                searchCard.Init(search);
                actionCards.Add(searchCard);
            }
        }

        foreach (Threat threat in threats) {
            ThreatCard threatCard = (ThreatCard)Card.InstantiateCard(threatPrefab, helpPointTop.position, deckMiddle);
            threatCard.Init(threat);
            actionCards.Add(threatCard);
        }

        foreach (Objective objective in objectives) {
            // A card is kept only when its tag for the current mode is set. For example, in
            // explore mode an objective with tagRest true but tagExplore false is skipped.
            if ((exploreMode && objective.tagExplore) || (!exploreMode && objective.tagRest)) {
                ObjectiveCard objectiveCard = (ObjectiveCard)Card.InstantiateCard(objectivePrefab, helpPointTop.position, deckMiddle);
                objectiveCard.Init(objective);
                actionCards.Add(objectiveCard);
            }
        }

        foreach (Crisis crisis in crises) {
            if ((exploreMode && crisis.tagExplore) || (!exploreMode && crisis.tagRest)) {
                CrisisCard crisisCard = (CrisisCard)Card.InstantiateCard(crisisPrefab, helpPointTop.position, deckMiddle);
                crisisCard.Init(crisis);
                actionCards.Add(crisisCard);
            }
        }

        foreach (Hardship hardship in hardships) {
            if ((exploreMode && hardship.tagExplore) || (!exploreMode && hardship.tagRest)) {
                // Hardships with an empty inputs list get no action card here, even when their tag
                // matches the mode.
                if (hardship.inputs.Count > 0) {
                    HardshipCard hardshipCard = (HardshipCard)Card.InstantiateCard(hardshipPrefab, Vector3.zero, deckMiddle);
                    hardshipCard.Init(hardship);
                    actionCards.Add(hardshipCard);
                }
            }
        }

        foreach (CharacterData cd in PartyManager.allCharacterCards) {
            // Each character card starts 200 units below helpPointBottom, so it can tween up into
            // place later.
            Vector3 offset = new Vector3(0, 200, 0);
            CharacterCard charCard = (CharacterCard)Card.InstantiateCard(characterPrefab, helpPointBottom.position - offset, helpPointBottom);
            charCard.Init(cd, cd.skill);
            characterCards.Add(charCard);

            //injuries without decks
            if (cd.injury != null) {
                // This inventory copy of the injury is created in both modes and goes into no
                // deck; it sits under the character card's inventory.
                InjuryCard injCardsDeckless = (InjuryCard)Card.InstantiateCard(injuryPrefab, charCard.transform.position, charCard.inventory);
                injCardsDeckless.transform.localScale = Vector3.one;
                injCardsDeckless.Init(cd.injury);
            }

            //injury
            if (!exploreMode && cd.injury != null) {
                // Only in rest mode does the injury also become an action card, owned by the
                // character and shown face up.
                InjuryCard injCard = (InjuryCard)Card.InstantiateCard(injuryPrefab, Vector3.zero, deckMiddle);
                injCard.Init(cd.injury);
                injCard.owner = charCard;
                injCard.flipCard.cardFront.gameObject.SetActive(true);
                injCard.flipCard.cardBack.gameObject.SetActive(false);
                actionCards.Add(injCard);
            }
            
            //modifier without decks
            if (cd.modifier != null) {
                // The modifier always gets an inventory copy. The deck copy below is made only
                // when the modifier's tags fit the current mode.
                ItemCard itemCardNoDeck = (ItemCard)Card.InstantiateCard(itemPrefab, charCard.transform.position, charCard.inventory);
                itemCardNoDeck.Init(cd.modifier);
                itemCardNoDeck.owner = charCard;
            }
   
            //modifier with decks
            if (cd.modifier != null && CardUsableInCurrentMode(cd.modifier.tagExplore, cd.modifier.tagRest)) {
                ItemCard itemCard = (ItemCard)Card.InstantiateCard(itemPrefab, helpPointBottom.position, modifiersTop);
                itemCard.Init(cd.modifier);
                itemCard.owner = charCard;
                modifierCards.Add(itemCard);
            }

            //book without deck
            if (cd.book != null) {
                BookCard bookCardNoDeck = (BookCard)Card.InstantiateCard(bookPrefab, charCard.transform.position, charCard.inventory);
                bookCardNoDeck.transform.localScale = Vector3.one;
                bookCardNoDeck.Init(cd.book);
                bookCardNoDeck.owner = charCard;
            }

            //book
            if (cd.book != null && !exploreMode) {
                
                // A book becomes an action card only in rest mode. Here owner is set before Init,
                // while the other cards set it after.
                BookCard bookCard = (BookCard)Card.InstantiateCard(bookPrefab, helpPointBottom.position, deckMiddle);
                bookCard.owner = charCard;
                bookCard.Init(cd.book);
                actionCards.Add(bookCard);
            }
            
            //skill
            if (cd.skill != null) {
                // The skill gets a second CharacterCard built from the same data, owned by the
                // character card and listed as a modifier in modifiersBottom.
                CharacterCard skillCard = (CharacterCard)Card.InstantiateCard(characterPrefab, helpPointBottom.position, modifiersBottom);
                skillCard.owner = charCard;
                skillCard.Init(cd, cd.skill);
                modifierCards.Add(skillCard);
            }
        }

        SortTopDecks();
    }
    /// <summary>
    /// Redistributes all cards in the three decks. For six cards, the first goes to deckLeft, the
    /// next three to deckMiddle and the last two to deckRight, each placed first there so their
    /// order is reversed. With three or fewer cards, all of them go to deckMiddle.
    /// </summary>
    void SortTopDecks() {
        List<Transform> parents = new List<Transform>();
        // The children are collected into a list first, because reparenting while enumerating a
        // Transform would change the children being iterated.
        foreach (Transform top in deckMiddle) {
            parents.Add(top);
        }
        foreach (Transform top in deckLeft) {
            parents.Add(top);
        }
        foreach (Transform top in deckRight) {
            parents.Add(top);
        }

        // Detaching every card first makes the childCount checks below start from empty decks.
        foreach (Transform top in parents) {
            top.SetParent(transform);
        }

        foreach (Transform top in parents) {
            if (parents.Count >= 4 && deckLeft.childCount == 0) {
                top.SetParent(deckLeft);
            }
            else if (deckMiddle.childCount < 3) {
                top.SetParent(deckMiddle);
            }
            else if (deckLeft.childCount == 0) {
                top.SetParent(deckLeft);
            }
            else {
                top.SetParent(deckRight);
                top.SetAsFirstSibling();
            }
        }
    }

    /// <summary>
    /// Polled once per frame by the roll coroutines. While any die is still moving, the game runs
    /// at ten times speed so dice settle sooner. A time scale already below 1 is left as it is.
    /// Once all dice have stopped, or the list is empty, time scale goes back to 1.
    /// </summary>
    bool AreDiceStopped() {
        if (Time.timeScale >= 1) {
            Time.timeScale = 10f;
        }

        foreach (Die die in dice) {
            if (!die.Stopped()) {
                return false;
            }
        }

        Time.timeScale = 1;
        return true;
    }

    /// <summary>
    /// Lets the player pick dice to rethrow. Card input is switched off and the modifier cards
    /// slide down 450 units. Each non-modifier die gets a 2D overlay. After rerollClicked is set,
    /// the selected dice are moved to spawn points and thrown. Unless freeRoll is set, this costs
    /// one food. Everything is restored once the dice stop.
    /// </summary>
    IEnumerator StartReroll(bool freeRoll = false) {
        rerollInProgress = true;
        
        foreach (DieCard card in actionCards) {
            card.enabled = false;
        }
        
        foreach (DieCard card in modifierCards) {
            // Completing any running tween first means the 450 offset is taken from the card's
            // resting position. The matching +450 move below then returns it exactly.
            DOTween.Complete(card.transform);
            card.enabled = false;
            card.transform.DOLocalMoveY(card.transform.localPosition.y - 450, 0.2f);
        }

        List<GameObject> dice2D = new List<GameObject>();

        foreach (Die die in dice) {
            die.Selectable = true;
            die.Selected = false;
            if (!die.modifierDie) {
                GameObject go = Instantiate(die2DPrefab);
                dice2D.Add(go);
                RectTransform die2D = go.GetComponent<RectTransform>();
                die2D.SetParent(transform);
                // The overlay grows from zero height to full over 0.2 seconds and lies turned 90
                // degrees.
                die2D.localScale = new Vector3(1, 0, 1);
                die2D.DOScaleY(1, 0.2f);
                die2D.localEulerAngles = new Vector3(0, 0, 90);
                PartyDie pd = die2D.GetComponent<PartyDie>();
                pd.dieParent = die.transform;
                pd.SetIcons(die.GetComponent<Die>().GetSides());
                pd.SetIconRotation(false);
            }
        }

        // rerollClicked is set outside this method; the coroutine checks it once per frame.
        while (!rerollClicked) {
            yield return null;
        }

        rerollButton.gameObject.SetActive(false);

        foreach (GameObject go in dice2D) {
            Destroy(go);
        }

        foreach (DieCard card in modifierCards) {
            DOTween.Complete(card.transform);
            card.transform.DOLocalMoveY(card.transform.localPosition.y + 450, 0.2f);
        }

        foreach (Die die in dice) {
            die.DOKill();
            // Every die, selected or not, gets its normal material back, tinted black.
            MeshRenderer mr = die.GetComponent<MeshRenderer>();
            mr.material = die.normalMaterial;
            mr.material.color = Color.black;
        }

        if (selectedDice.Count > 0) {
            // GetComponentsInChildren includes dieThrower's own transform, so it is a possible
            // spawn point too. Each chosen point is removed from the list, so no two dice share
            // one.
            List<Transform> spawns = dieThrower.GetComponentsInChildren<Transform>().ToList();
            
            foreach (Die die in selectedDice) {
                Transform randomChildPos = spawns[Random.Range(0, spawns.Count)];
                spawns.Remove(randomChildPos);

                var tween = die.transform.DOMove(randomChildPos.position, cardTweenTime);
            }

            // The wait lets each die finish its move before ThrowADie makes its rigidbody
            // non-kinematic and applies force.
            yield return new WaitForSeconds(cardTweenTime);

            foreach (Die die in selectedDice) {
                ThrowADie(die.gameObject);
            }

            // Only a paid reroll with at least one selected die costs food and counts toward the
            // 20-reroll achievement; it also clears the notRerolled flag.
            if (!freeRoll) {
                rerollsDone++;

                Achiever.notRerolled = false;
                GameProgress.food--;
                if (rerollsDone >= 20) {
                    Achiever.UnlockCreosote();
                }
            }
        }

        while (!AreDiceStopped()) {
            yield return null;
        }
        continueButton.gameObject.SetActive(true);
        rerollButton.gameObject.SetActive(true);
        rerollButton.gameObject.GetComponent<RerollButton>().NormalPosition = true;
        // Rerolling stays available only while food remains.
        rerollButton.interactable = GameProgress.food > 0;

        foreach (Die die in dice) {
            die.Selectable = false;
            die.Selected = false;
        }

        foreach (DieCard card in actionCards) {
            card.enabled = true;
        }
        
        foreach (DieCard card in modifierCards) {
            card.enabled = true;
        }

        ArrangeDice();
        HighlightUsableCards();
        selectedDice.Clear();
        rerollInProgress = false;
        yield return null;
    }

    /// <summary>
    /// Rolls dice in one of two ways. A forced reroll rethrows the existing dice but leaves those
    /// showing Empty or Food. A normal roll destroys the old dice and spawns one new die per icon
    /// set from the party. Both paths wait for the dice to stop, line them up and may show a
    /// tutorial.
    /// </summary>
    IEnumerator RollDice(bool disableHighlight = false, bool forcedReroll = false) {
        yield return StartCoroutine(TutorialManager.StartTutorial("dice_throwing_1"));

        if (forcedReroll) {
            List<Transform> spawns = dieThrower.GetComponentsInChildren<Transform>().ToList();
            foreach (Die die in dice) {
                // Only dice that will actually be rethrown are moved to spawn points. The ignore
                // list passed to ThrowADie below leaves Empty and Food dice where they lie.
                if (die.GetResult() != "Empty" && die.GetResult() != "Food") {
                    Transform randomChildPos = spawns[Random.Range(0, spawns.Count)];
                    spawns.Remove(randomChildPos);

                    var tween = die.transform.DOMove(randomChildPos.position, cardTweenTime);
                }
            }

            yield return new WaitForSeconds(cardTweenTime);

            foreach (Die die in dice) {
                ThrowADie(die.gameObject, new string[] { "Empty", "Food" });
            }
        }
        else {
            foreach (Die die in dice) {
                // Unity's bool check skips entries whose GameObject is already destroyed.
                if (die) {
                    Destroy(die.gameObject);
                }
            }
            dice.Clear();

            // Destroy takes effect at the end of the frame, so waiting one frame removes the old
            // dice before new ones spawn.
            yield return null;

            List<Transform> spawns = dieThrower.GetComponentsInChildren<Transform>().ToList();

            List<string[]> allDieIcons = PartyManager.GetAllDieIcons();

            for (int i = 0; i < allDieIcons.Count; i++) {

                Transform randomChildPos = spawns[Random.Range(0, spawns.Count)];
                spawns.Remove(randomChildPos);

                GameObject go = Instantiate(diePrefab, randomChildPos.position, Quaternion.identity);

                ThrowADie(go);

                Die die = go.GetComponent<Die>();
                die.GetSidesFromCharacter(allDieIcons[i]);
                dice.Add(die);
            }
        }

        // wait until all dice have stopped
        while (!AreDiceStopped()) {
            yield return null;
        }

        ArrangeDice();
        // This 0.2-second wait matches ArrangeDice's default move time.
        yield return new WaitForSeconds(0.2f);

        foreach (Die die in dice) {
            // The second tutorial runs at most once, however many dice show Food.
            if (die.GetResult() == "Food") {
                yield return StartCoroutine(TutorialManager.StartTutorial("dice_throwing_2"));
                break;
            }
        }

        if (!disableHighlight) {
            HighlightUsableCards();
        }
    }
    /// <summary>
    /// Launches one die unless its current result is in ignored. It gets a random orientation and
    /// low drag. The impulse is always toward negative x, with x from -300 to -150, y from -75 to
    /// 75 and z from -25 to 0. Spin torque is between 1 and 10 on each axis.
    /// </summary>
    void ThrowADie(GameObject die, string[] ignored = null) {
        if (ignored != null) {
            if (ignored.Contains(die.GetComponent<Die>().GetResult())) {
                return;
            }
        }
        die.GetComponent<Die>().ShowResultOnly(false);

        Vector3 startPointOffset = new Vector3(
            Random.Range(0f, 360f),
            Random.Range(0f, 360f),
            Random.Range(0f, 360f));

        die.transform.eulerAngles = startPointOffset;

        Rigidbody dieRigidBody = die.GetComponent<Rigidbody>();
        dieRigidBody.isKinematic = false;

        dieRigidBody.drag = 0.01f;
        dieRigidBody.angularDrag = 0.05f;

        Vector3 throwForce = new Vector3
            (Random.Range(-300f, -150f),
                Random.Range(-75f, 75f),
                Random.Range(-25f, 0f));

        dieRigidBody.AddForceAtPosition(throwForce, die.transform.position, ForceMode.Impulse);

        Vector3 throwTorque = new Vector3(
            Random.Range(1f, 10f),
            Random.Range(1f, 10f),
            Random.Range(1f, 10f));

        dieRigidBody.AddTorque(throwTorque, ForceMode.Impulse);
    }
    /// <summary>
    /// Lines the dice up 12 units apart at y 3, keeping each die's z. The row is centred: for 4
    /// dice x is 2*12-6=18, giving -18, -6, 6 and 18, and for 3 dice x is 12, giving -12, 0 and 12.
    /// </summary>
    void ArrangeDice(float moveTime = 0.2f) {
        int i = 0;
        float diceSpace = 12;
        float x = (dice.Count / 2) * diceSpace;
        float y = 3;
        if (dice.Count % 2 == 0) {
            x -= diceSpace / 2;
        }

        List<Die> sortedDice = new List<Die>();
        // The dice field itself is reordered by result name. Then Empty dice end up leftmost, then
        // Food dice, then the others in name order, because Food and Empty dice are each inserted
        // at the front.
        dice = dice.OrderBy(die => die.GetResult()).ToList();

        foreach (Die die in dice) {
            if (die.GetResult() != "Food" && die.GetResult() != "Empty") {
                sortedDice.Add(die);
            }
        }
        foreach (Die die in dice) {
            if (die.GetResult() == "Food") {
                sortedDice.Insert(0, die);
            }
        }
        foreach (Die die in dice) {
            if (die.GetResult() == "Empty") {
                sortedDice.Insert(0, die);
            }
        }
        foreach (Die die in sortedDice) {
            Vector3 pos = new Vector3(i * diceSpace - x, y, die.transform.position.z);
            die.transform.DOMove(pos, moveTime);

            die.ShowResultOnly(true);

            i++;

            // xAngle is always 90 degrees, so flip is true when the result face leans toward
            // negative x. The die is turned about the z axis by the face's tilt, toward the side
            // that brings the face up.
            GameObject facingSide = die.GetResultGameObject();

            Vector3 faceDirection = facingSide.transform.up;
            float angle = Vector3.Angle(faceDirection, Vector3.up);
            float xAngle = Vector3.Angle(Vector3.up, Vector3.right);
            float xAngle2 = Vector3.Angle(facingSide.transform.up, Vector3.right);
            bool flip = xAngle < xAngle2;
            die.transform.RotateAround(die.transform.position,
                flip ? Vector3.back : Vector3.forward, angle);
        }
    }

    /// <summary>
    /// Centres the character cards in a row using middleDeckSpacing, in the same way ArrangeDice
    /// centres dice, moving them in local space. Inventory children stack upward with the first
    /// child highest. For three children the heights are 240, 160 and 80, plus itemOffset.
    /// </summary>
    void ArrangeCharactersOnBottom(float verticalOffset = 7f, float itemOffset = 0f) {
        int i = 0;
        float cardSpace = middleDeckSpacing;
        float x = (characterCards.Count / 2) * cardSpace;
        if (characterCards.Count % 2 == 0) {
            x -= cardSpace / 2;
        }

        foreach (CharacterCard cc in characterCards) {
            Vector3 pos = new Vector3(i * cardSpace - x, verticalOffset, cc.transform.position.z);
            cc.transform.DOLocalMove(pos, cardTweenTime);
            i++;

            Card item = cc.GetItem();
            // Moving the item to the last sibling puts it in the lowest inventory slot.
            if (item != null) {
                item.transform.SetAsLastSibling();
            }

            int itemPos = cc.inventory.childCount;
            foreach (Transform invTransform in cc.inventory) {
                invTransform.localScale = Vector3.one;
                invTransform.DOLocalMove(new Vector3(0, 80 * itemPos + itemOffset, 0), cardTweenTime);
                itemPos--;
            }
        }
    }
    void HideCharacters() {
        // A local height of -600 moves the whole character row far below its normal height of 7.
        ArrangeCharactersOnBottom(-600, 0);
    }

    /// <summary>
    /// The order of these calls matters. Dice are rolled and injuries processed before the cards
    /// exist. Card effects are resolved only after the continue click, and the turn advances at the
    /// end.
    /// </summary>
    IEnumerator MainCoroutine() {
        scrollLeft.gameObject.SetActive(false);
        scrollRight.gameObject.SetActive(false);

        yield return StartCoroutine(BeginDieRollPhase());
        yield return StartCoroutine(ProcessInjuries());
        InstantiateAllCards();

        HideCharacters();

        scrollLeft.gameObject.SetActive(true);
        scrollRight.gameObject.SetActive(true);

        UpdateCardPositions();

        HighlightUsableCards();
        FadeButtons(true);
        ArrangeDice();

        rerollButton.interactable = GameProgress.food > 0;

        if (exploreMode) {
            TutorialManager.ShowTutorial("explore_view");
        }
        else {
            TutorialManager.ShowTutorial("rest_view");
        }
        TutorialManager.ShowTutorial("assign_dice");
        TutorialManager.ShowTutorial("end_drv");

        if (dice.Count == 0) {
            Achiever.UnlockJustAFleshWound();
        }

        // The loop also waits while any tween with the id "wait" is running, even after continue
        // has been clicked.
        while (!continueClicked || DOTween.IsTweening("wait")) {
            yield return null;
        }

        // All tweens are finished at once so no card is still moving when unused cards are
        // removed.
        DOTween.CompleteAll(true);

        scrollLeft.gameObject.SetActive(false);
        scrollRight.gameObject.SetActive(false);

        yield return StartCoroutine(RemoveUnusedCards());

        yield return StartCoroutine(ProcessActionCards());
        yield return StartCoroutine(ProcessNoFoodInjury());

        Hardship.ReduceCountdowns();
        Threat.ReduceCountdowns();
        Threat.MoveToParty();
        Crisis.MoveToParty();

        yield return StartCoroutine(StatusPhase());

        gameUI.EnableMapControl(true);

        GameProgress.movedThisTurn = false;
        GameProgress.AdvanceTurn();
        PartyManager.CheckAliveCharacters();
        PartyManager.RemoveNewCharacterTraits();

        // This counts threats on every map location, after Threat.MoveToParty has run.
        int threatCount = 0;
        foreach (Location loc in MapGenerator.locations) {
            threatCount += loc.threats.Count;
        }

        if (threatCount == 0) {
            Achiever.UnlockExterminator();
        }

        // Deactivating the view's GameObject ends the phase.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs only when noFoodLeftInjury has been set. With the Reckless_Drawback feature on, a
    /// random character takes the injury after a one-second pause. Otherwise the player picks one
    /// through CharacterSelection, which leaves the choice in selectedCharacter.
    /// </summary>
    IEnumerator ProcessNoFoodInjury() {
        if (noFoodLeftInjury != null) {
            ShowDiceOnCharacters(true);
            ArrangeCharactersOnBottom(7, 0);
            HighlightInjuryCharacters();

            noFoodLeftInjury.transform.SetParent(helpPointCenter);
            noFoodLeftInjury.transform.DOLocalMove(Vector3.zero, cardTweenTime);

            if (ActiveFeatures.GetFeatureState(ActiveFeature.Reckless_Drawback)) {
                selectedCharacter = characterCards.SelectRandom();
                yield return new WaitForSeconds(1);
            }
            else {
                yield return StartCoroutine(CharacterSelection(true));
            }

            yield return ApplyInjuryOnCharacter(noFoodLeftInjury, selectedCharacter);

            ShowDiceOnCharacters(false);
        }
    }

    /// <summary>
    /// Before the roll, each character injury except one named Starvation and each hardship whose
    /// tags fit the mode is shown face down in deckLeft. These cards are added to actionCards but
    /// cannot be used or expanded. Unlike InstantiateAllCards, this check does not require hardship
    /// inputs.
    /// </summary>
    IEnumerator BeginDieRollPhase() {
        List<Injury> injuries = new List<Injury>();
        List<Hardship> hardships = new List<Hardship>();

        hardships.AddRange(LocationMouseEvents.currentLocation.hardships);

        foreach (CharacterData cd in PartyManager.allCharacterCards) {
            if (cd.injury != null) {
                injuries.Add(cd.injury);
            }
        }

        foreach (Injury injury in injuries) {
            if (injury.name != "Starvation") {
                InjuryCard injuryCard = (InjuryCard)Card.InstantiateCard(injuryPrefab, Vector3.zero, deckLeft);
                injuryCard.Init(injury);
                injuryCard.flipCard.cardFront.gameObject.SetActive(false);
                injuryCard.flipCard.cardBack.gameObject.SetActive(true);
                injuryCard.usable = false;
                injuryCard.expandable = false;
                actionCards.Add(injuryCard);
            }
        }

        foreach (Hardship hardship in hardships) {
            if (CardUsableInCurrentMode(hardship.tagExplore, hardship.tagRest)) {
                HardshipCard hardshipCard = (HardshipCard)Card.InstantiateCard(hardshipPrefab, Vector3.zero, deckLeft);
                hardshipCard.Init(hardship);
                hardshipCard.usable = false;
                hardshipCard.expandable = false;
                actionCards.Add(hardshipCard);
            }
        }

        UpdateCardPositions();

        // Passing true turns off card highlighting after this first roll.
        yield return StartCoroutine(RollDice(true));

        yield return StartCoroutine(SpendFoodAndReroll());

        yield return null;
    }
}
