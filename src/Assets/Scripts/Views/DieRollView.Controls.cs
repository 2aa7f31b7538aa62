/*
 * Holds the scene references, tuning values and per-roll state of the die roll screen, together
 * with its button handlers and card and character highlighting. OnEnable resets the flags and card
 * and dice lists and starts MainCoroutine, and OnDisable destroys what was spawned during the roll
 * and hands control back to gameUI. The continue, reroll, select-all and cancel handlers record
 * clicks in flags such as continueClicked, rerollClicked and rerollInProgress rather than acting
 * on the roll directly. SpendDiceOnCard removes dice matching a card's inputs and applies the
 * card's effect, and when that effect is a reroll it saves the spent dice so that CancelClick can
 * put them back.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public partial class DieRollView : MonoBehaviour {

    private bool triggerSecondaryQuestline;

    public GameObject sendToHQButton;
    public GameObject sendToPartyButton;
    public Button continueButton;
    public Image continueImage;
    public Image background;
    public Text continueText;

    public Button selectAllDiceButton;
    public Button rerollButton;
    public Image rerollImage;
    public Button cancelButton;
    public Image crisisGlow;
    public Text rerollText;

    public GameObject dieThrower;
    public GameObject diePrefab;
    public GameObject die2DPrefab;

    public UI gameUI;

    public HQ hq;
    public ScrollButton scrollLeft;
    public ScrollButton scrollRight;

    public HQLevelUpPopup hqLevelUpPopup;

    public GameObject hardshipPrefab;
    public GameObject threatPrefab;
    public GameObject injuryPrefab;
    public GameObject searchPrefab;
    public GameObject emptyPrefab;
    
    // Character
    public GameObject characterPrefab;

    public GameObject itemPrefab;
    public GameObject bookPrefab;
    public GameObject objectivePrefab;
    public GameObject foodPrefab;
    public GameObject crisisPrefab;
    public GameObject developmentPrefab;
    public GameObject questPrefab;
    public GameObject uniqueCrisisPrefab;
    public GameObject uniqueCrisisPaperPrefab;
    public GameObject supplyPrefab;
    public GameObject cardBackPrefab;

    public GameObject damageParticlePrefab;
    public GameObject skillSmokePrefab;
    public GameObject crisisParticlePrefab;
    public GameObject cardDestroyParticlePrefab;

    public RectTransform modifiersTop;
    public RectTransform modifiersBottom;

    public RectTransform deckLeft;
    public RectTransform deckRight;
    public RectTransform deckMiddle;

    public RectTransform helpPointLeft;
    public RectTransform helpPointRight;
    public RectTransform helpPointTop;
    public RectTransform helpPointBottom;
    public RectTransform helpPointCenter;

    public RectTransform mapView;

    private float cardDeckSpacing = 5f;
    private float middleDeckSpacing = 270f;
    /// <summary>
    /// Duration in seconds of the button fades; FadeButtons and OnEnable both use it.
    /// </summary>
    private float tweenTime = 0.2f;
    /// <summary>
    /// Duration in seconds of card shakes and of the slide that sends a partly used action card off
    /// screen.
    /// </summary>
    private float cardTweenTime = 0.4f;
    private float shakeStrength = 50f;

    public List<Card> actionCards;
    public List<DevelopmentCard> rewardCards;
    public List<Card> modifierCards;
    public List<Card> searchedCards;
    public List<CharacterCard> characterCards;

    public List<Die> dice;
    public List<Die> selectedDice;
    
    public bool undoAvailable;
    /// <summary>
    /// The three undo lists run in parallel: index i of positions, rotations and side arrays all
    /// describe the same spent die. SpendDiceOnCard refills them, and CancelClick reads and clears
    /// them.
    /// </summary>
    public List<Vector3> undoDicePositions;
    public List<Quaternion> undoDiceRotations;
    /// <summary>
    /// Each entry holds the side strings of one spent die, as returned by GetSides, so CancelClick
    /// can rebuild an identical die.
    /// </summary>
    public List<string[]> undoDice;
    public DieCard undoCard;

    public bool exploreMode;

    /// <summary>
    /// Set by ContinueClick, and cleared again each time the view is enabled.
    /// </summary>
    private bool continueClicked;
    private bool rerollClicked;
    /// <summary>
    /// While true, SelectAllDiceClick acts on the dice, and a click on the reroll button counts as
    /// a confirmation instead of starting a new reroll.
    /// </summary>
    private bool rerollInProgress;
    private int rerollsDone;
    /// <summary>
    /// Cleared on each enable so that no injury carries over from an earlier roll.
    /// </summary>
    private InjuryCard noFoodLeftInjury;

    public CardExpander cardExpander;

    private CharacterCard selectedCharacter;
    private bool characterSelectionEnabled;
    private Card spawnedCard;
    private Card selectedCard;
    private bool cardSelectionEnabled;
    private bool hqOpened;
    private bool selectAll;

    public ObjectiveInspector sidePanel;
    public CameraControl camera;

    /// <summary>
    /// Both buttons stop or start taking clicks at once, while the fade itself runs for tweenTime.
    /// Every child Image and Text of each button is faded, so a button with an icon and a label
    /// disappears as a whole.
    /// </summary>
    private void FadeButtons(bool fadeIn)
    {
        var continueImages = continueButton.GetComponentsInChildren<Image>();
        var continueTexts = continueButton.GetComponentsInChildren<Text>();
        var rerollImages = rerollButton.GetComponentsInChildren<Image>();
        var rerollTexts = rerollButton.GetComponentsInChildren<Text>();

        continueButton.interactable = fadeIn;
        rerollButton.interactable = fadeIn;

        foreach (Image i in continueImages)
        {
            i.DOFade(!fadeIn ? 0 : 1, tweenTime);
        }

        foreach (Text t in continueTexts)
        {
            t.DOFade(!fadeIn ? 0 : 1, tweenTime);
        }

        foreach (Image i in rerollImages)
        {
            i.DOFade(!fadeIn ? 0 : 1, tweenTime);
        }

        foreach (Text t in rerollTexts)
        {
            t.DOFade(!fadeIn ? 0 : 1, tweenTime);
        }
    }

    /// <summary>
    /// Each time the view opens, the click flags, the undo state and all the card and dice lists
    /// are reset before MainCoroutine starts, so nothing from a previous roll is reused.
    /// </summary>
    private void OnEnable()
    {
        // Disable the menu opening button
        gameUI.objectiveInspector.menuButton.interactable = false;

        helpPointCenter.localPosition = Vector3.zero;

        background.gameObject.SetActive(true);
        continueClicked = false;
        rerollClicked = false;
        rerollInProgress = false;
        undoAvailable = false;

        // Need this here since Unity seems to hide the cursor every now and then
        // This seems to be a bug with Unity
        Cursor.visible = true;

        noFoodLeftInjury = null;

        // Both buttons become non-interactable here. The reroll graphics are then faded back to
        // full opacity, so the reroll button stays visible but still cannot be clicked.
        FadeButtons(false);

        var rerollImages = rerollButton.GetComponentsInChildren<Image>();
        var rerollTexts = rerollButton.GetComponentsInChildren<Text>();

        foreach (Image i in rerollImages)
        {
            i.DOFade(1f, tweenTime);
        }

        foreach (Text t in rerollTexts)
        {
            t.DOFade(1f, tweenTime);
        }

        // Fresh lists are created rather than cleared, because OnDisable destroys the objects the
        // old lists point to.
        searchedCards = new List<Card>();
        rewardCards = new List<DevelopmentCard>();
        actionCards = new List<Card>();
        modifierCards = new List<Card>();
        characterCards = new List<CharacterCard>();
        dice = new List<Die>();
        selectedDice = new List<Die>();

        StartCoroutine(MainCoroutine());
    }

    /// <summary>
    /// Tears down one roll: the reroll counter is reset, then the spawned action cards, modifier
    /// cards and dice are destroyed, skipping entries that are already destroyed. Each character
    /// card's children are destroyed before the card itself.
    /// </summary>
    private void OnDisable()
    {
        rerollsDone = 0;

        cardExpander.CleanUp();

        foreach (Card t in actionCards)
        {
            if (t)
            {
                Destroy(t.gameObject);
            }
        }
        foreach (Card t in modifierCards)
        {
            if (t)
            {
                Destroy(t.gameObject);
            }
        }
        foreach (Die t in dice)
        {
            if (t)
            {
                Destroy(t.gameObject);
            }
        }
        foreach (CharacterCard t in characterCards)
        {
            foreach (Transform child in t.transform)
            {
                Destroy(child.gameObject);
            }

            Destroy(t.gameObject);
        }

        // The tutorial is only requested once the HQ has a location.
        if (HQ.location != null)
        {
            TutorialManager.ShowTutorial("first_project_complete");
        }

        // Enable the menu opening button
        gameUI.objectiveInspector.menuButton.interactable = true;

        // Called last, after the menu button is enabled again, so the UI takes over with this
        // view's objects already destroyed.
        gameUI.DieRollEnded();
    }

    public void ContinueClick()
    {
        continueClicked = true;
        FadeButtons(false);
    }

    /// <summary>
    /// Only works during a reroll, and toggles between two states. The first click selects every
    /// selectable die that is not yet selected; the next click deselects the selected ones. Dice
    /// that are not Selectable are never touched. The selectAll state is reset by RerollClick and
    /// CancelClick.
    /// </summary>
    public void SelectAllDiceClick()
    {
        if (rerollInProgress)
        {
            if (!selectAll)
            {
                foreach (Die d in dice)
                {
                    if (d.Selectable && !d.Selected)
                    {
                        d.Selected = true;
                    }
                }
                selectAll = true;
            }
            else
            {
                foreach (Die d in dice)
                {
                    if (d.Selectable && d.Selected)
                    {
                        d.Selected = false;
                    }
                }
                selectAll = false;
            }
        }
    }

    /// <summary>
    /// The same button both starts a reroll and confirms it. When no reroll is running, a reroll
    /// starts only if food is left or freeRoll is set; a card's "Reroll" output passes freeRoll so
    /// that no food is needed. When a reroll is already running, the click sets rerollClicked and
    /// ends any chance to undo.
    /// </summary>
    public void RerollClick(bool freeRoll = false)
    {
        // The cancel and select-all buttons are flipped on each call, so they show up when a
        // reroll starts and hide again when it is confirmed.
        cancelButton.gameObject.SetActive(!cancelButton.gameObject.activeSelf);
        selectAllDiceButton.gameObject.SetActive(!selectAllDiceButton.gameObject.activeSelf);

        if (!rerollInProgress)
        {
            if (GameProgress.food > 0 || freeRoll)
            {
                continueButton.gameObject.SetActive(false);
                rerollButton.gameObject.GetComponent<RerollButton>().NormalPosition = false;
                rerollButton.interactable = true;
                // Cleared before StartReroll begins, so only a later click or CancelClick sets it
                // again.
                rerollClicked = false;

                StartCoroutine(StartReroll(freeRoll));

                TutorialManager.ShowTutorial("reroll");
            }
        }
        else
        {
            rerollClicked = true;
            undoAvailable = false;
        }

        selectAll = false;
    }

    /// <summary>
    /// Ends reroll selection without rerolling. If the reroll came from a card, the dice that were
    /// spent on that card are rebuilt and the card is made usable again.
    /// </summary>
    public void CancelClick()
    {
        cancelButton.gameObject.SetActive(false);
        selectAllDiceButton.gameObject.SetActive(false);

        rerollClicked = true;
        selectedDice.Clear();
        selectAll = false;

        // The spent dice were taken out of the dice list in SpendDiceOnCard, so they cannot simply
        // be shown again. A new die is created for each saved side array instead.
        if (undoAvailable)
        {
            if (undoDice != null && undoDice.Count > 0)
            {
                for (int i = 0; i < undoDice.Count; i++)
                {
                    Debug.Log("Creating undo dice");
                    GameObject die = Instantiate(diePrefab, Vector3.zero, Quaternion.identity);
                    // Only the saved z is reapplied; x and y stay at the spawn point, and
                    // ArrangeDice below moves the dice into place.
                    die.transform.position = new Vector3(die.transform.position.x, die.transform.position.y, undoDicePositions[i].z);
                    die.transform.rotation = undoDiceRotations[i];
                    Die restoredDie = die.GetComponent<Die>();
                    restoredDie.GetSidesFromCharacter(undoDice[i]);
                    dice.Add(restoredDie);
                }
            }

            if (undoCard != null)
            {
                undoCard.Activated = false;
            }

            // Clearing every undo field means a second cancel does nothing.
            undoCard = null;
            undoDice = null;
            undoDicePositions = null;
            undoDiceRotations = null;
            undoAvailable = false;
        }

        ArrangeDice(0.1f);
    }

    public void SendFoodToParty()
    {
        cardSelectionEnabled = false;
    }

    public void StartSpendDiceOnCard(DieCard card)
    {
        StartCoroutine(SpendDiceOnCard(card));
    }
    /// <summary>
    /// The undo lists are recreated on every call, so only the most recent spend can be undone.
    /// </summary>
    public IEnumerator SpendDiceOnCard(DieCard card)
    {
        undoCard = card;
        undoDicePositions = new List<Vector3>();
        undoDiceRotations = new List<Quaternion>();
        undoDice = new List<string[]>();

        var tween = card.transform.DOShakePosition(cardTweenTime, shakeStrength);

        card.Activated = true;

        List<Die> usedDice = new List<Die>();
        List<Die> newDice = new List<Die>();

        for (int i = 0; i < card.inputs.Length; i++)
        {
            // Each input is matched first against modifier dice, then against any die showing that
            // result. Dice whose use is "Roll" stay in the list, so a later input can match the
            // same die again. For example, inputs of two "Sword" faces with only one sword die
            // showing would log the error below for the second input.
            var die = dice.FirstOrDefault(d => d.modifierDie && d.GetResult() == card.inputs[i]);

            // There were no modifier dice found, search for any matching die
            if (die == null)
            {
                die = dice.FirstOrDefault(d => d.GetResult() == card.inputs[i]);
            }

            if (die != null)
            {
                if (card.inputUse[i] != "Roll")
                {
                    // If the die was used, disable it and hide
                    usedDice.Add(die);
                    dice.Remove(die);
                }
            }
            else
            {
                Debug.LogError("Die was null. This shouldn't happen.");
            }
        }

        // This runs after the used dice are removed, so cards are highlighted only against the
        // dice that are still available.
        HighlightUsableCards();

        foreach (Die d in usedDice)
        {
            StartCoroutine(MoveDieOnCardAndDestroy(card, d));
        }

        // When modifier activates, receive outputs
        if (card.GetType().IsSubclassOf(typeof(ModifierCard)))
        {
            // Reduce the item's countdown unless it is a skill
            if (card.GetType() == typeof(ItemCard))
            {
                ItemCard itemCard = (card as ItemCard);

                if (itemCard.data.type != "Skill")
                {
                    itemCard.data.countdown -= 1;

                    StartCoroutine(itemCard.ReduceCountdown());

                    // Destroy the item if its not permanent after reducing countdown
                    if (itemCard.data.countdown <= 0)
                    {
                        modifierCards.Remove(itemCard);
                        yield return StartCoroutine(DestroyItem(itemCard));
                        Destroy(itemCard.gameObject);
                    }
                }
            }
            else if (card.GetType() == typeof(CharacterCard))
            {
                Achiever.notUsedSkill = false;
            }

            foreach (string output in card.outputs)
            {
                // A "Reroll" output starts a free reroll and marks it as undoable. Every other
                // output string spawns a modifier die at the card that shows that result.
                if (output == "Reroll")
                {
                    undoAvailable = true;
                    RerollClick(true);

                    foreach (Die d in usedDice)
                    {
                        // Save rotations and positions
                        Quaternion rot = d.transform.rotation;
                        Vector3 pos = d.transform.position;
                        // Positions and rotations are read at this moment, and their order matches
                        // the order of usedDice.
                        undoDicePositions.Add(pos);
                        undoDiceRotations.Add(rot);

                        // Save dice
                        undoDice.Add(d.GetSides().ToArray());

                        Debug.Log("Saved undodice");
                    }
                }
                else
                {
                    Die newDie = Die.InstantiateModifierDie(diePrefab, card.transform.position, output);
                    newDice.Add(newDie);
                }
            }
        }
        else if (card.GetType().IsSubclassOf(typeof(ActionCard)))
        {
            switch (card.GetType().ToString())
            {
                case "ThreatCard":
                    // Reduce threat countdown
                    ThreatCard tc = card as ThreatCard;

                    // Play threat destruction sound if necessary
                    if (tc.data.countdown == 1)
                    {
                        if (tc.data.name.Contains("Rat") || tc.data.name.Contains("rat"))
                        {
                            GameObject hitParticle = Instantiate(damageParticlePrefab, tc.transform.position, Quaternion.identity);
                            SFX.Play("hit_rat", 1f);
                        }
                        else
                        {
                            SFX.Play("threat_being_removed");
                        }
                    }
                    else
                    {
                        SFX.Play("hit_threat");
                    }

                    // Either way the threat leaves actionCards. At 0 it is destroyed with
                    // DestroyActionCard; otherwise, for example 3 becomes 2, it slides up 600
                    // units and is destroyed. Here the slide is waited for.
                    tc.data.countdown -= 1;
                    yield return StartCoroutine(tc.ReduceCountdown());

                    // Destroy the threat once its countdown runs out
                    if (tc.data.countdown <= 0)
                    {                        
                        actionCards.Remove(tc);
                        yield return StartCoroutine(DestroyActionCard(tc));
                    }
                    else
                    {
                        actionCards.Remove(tc);

                        tween = tc.transform.DOLocalMoveY(tc.transform.localPosition.y + 600, cardTweenTime).OnComplete(() =>
                        {
                            Destroy(tc.gameObject);
                        });
                        yield return tween.WaitForCompletion();
                    }
                    break;

                case "ObjectiveCard":
                    // Reduce countdown
                    ObjectiveCard oc = card as ObjectiveCard;
                    // Unlike a threat, the objective's countdown is lowered before the sound
                    // check, so the sound plays when it reaches 0.
                    oc.data.countdown -= 1;

                    // Play task complete sound if necessary
                    if (oc.data.countdown == 0)
                    {
                        SFX.Play("task_completed");
                    }

                    yield return StartCoroutine(oc.ReduceCountdown());

                    // Finish the objective and destroy the card once its countdown runs out
                    if (oc.data.countdown <= 0)
                    {
                        // The quest is told that the objective is finished before the card is
                        // removed and destroyed.
                        oc.data.quest.FinishObjective(oc.data);
                        actionCards.Remove(oc);
                        yield return StartCoroutine(DestroyActionCard(oc));
                    }
                    else
                    {
                        actionCards.Remove(oc);

                        // This slide is not waited for, so the coroutine goes on while the card is
                        // still moving.
                        tween = oc.transform.DOLocalMoveY(oc.transform.localPosition.y + 600, cardTweenTime).OnComplete(() => 
                        {
                            Destroy(oc.gameObject);
                        });
                    }
                    break;

                case "HardshipCard":
                    // Reduce countdown
                    HardshipCard hc = card as HardshipCard;
                    hc.data.countdown -= 1;

                    // Play task complete sound if necessary
                    if (hc.data.countdown == 0)
                    {
                        SFX.Play("task_completed");
                    }

                    yield return StartCoroutine(hc.ReduceCountdown());

                    // Destroy the card once its countdown runs out
                    if (hc.data.countdown <= 0)
                    {
                        actionCards.Remove(hc);
                        yield return StartCoroutine(DestroyActionCard(hc));
                    }
                    else
                    {
                        actionCards.Remove(hc);

                        // As with objectives, this slide runs without being awaited.
                        tween = hc.transform.DOLocalMoveY(hc.transform.localPosition.y + 600, cardTweenTime).OnComplete(() => 
                        {
                            Destroy(hc.gameObject);
                        });
                    }
                    break;

                default:
                    break;
            }
        }

        // The new modifier dice are added only after the card's effect has been applied, so the
        // arrangement and the highlighting below include them.
        dice.AddRange(newDice);

        ArrangeDice(0.2f);
        HighlightUsableCards();

        yield return null;
    }

    public void ShowDice(bool enabled)
    {
        foreach (Die d in GetDice())
        {
            d.gameObject.SetActive(enabled);
        }
    }

    public void ShowDiceOnCharacters(bool enabled)
    {
        characterCards.ForEach(card => card.ShowDice(enabled, false));
    }

    /// <summary>
    /// The results of all remaining dice are collected and passed to CanActivate on every DieCard
    /// among the action and modifier cards; each card decides for itself whether it can be used.
    /// </summary>
    private void HighlightUsableCards()
    {
        var cards = new List<Card>();
        cards.AddRange(actionCards);
        cards.AddRange(modifierCards);

        var allResults = new List<string>();
        dice.ForEach(d => allResults.Add(d.GetComponent<Die>().GetResult()));

        cards.OfType<DieCard>().ToList().ForEach(c => c.CanActivate(allResults.ToArray()));
    }

    /// <summary>
    /// Every character's outline is switched on: red if the character has an injury, green if not.
    /// </summary>
    private void HighlightInjuryCharacters()
    {
        foreach (CharacterCard c in characterCards)
        {
            if (c.data.injury != null)
            {
                c.cardOutline.SetEnabled(true);
                c.cardOutline.SetColor(Color.red);
            }
            else
            {
                c.cardOutline.SetEnabled(true);
                c.cardOutline.SetColor(Color.green);
            }
        }
    }

    /// <summary>
    /// Characters holding neither a modifier nor a book are outlined green, and those holding
    /// either one are outlined yellow.
    /// </summary>
    private void HighlightItemCharacters()
    {
        foreach (CharacterCard c in characterCards)
        {
            if (c.data.modifier == null && c.data.book == null)
            {
                c.cardOutline.SetEnabled(true);
                c.cardOutline.SetColor(Color.green);
            }
            else
            {
                c.cardOutline.SetEnabled(true);
                c.cardOutline.SetColor(Color.yellow);
            }
        }
    }

    /// <summary>
    /// Cards without a CardOutline are skipped. The colour is always green, even when
    /// highlightEnabled is false.
    /// </summary>
    private void HighlightCards(List<Card> cards, bool highlightEnabled = true)
    {
        foreach (Card c in cards)
        {
            CardOutline o = c.GetComponent<CardOutline>();

            if (o)
            {
                o.SetEnabled(highlightEnabled);
                o.SetColor(Color.green);
            }
        }
    }

    /// <summary>
    /// Unlike HighlightCards, this assumes every character card has a cardOutline.
    /// </summary>
    private void HighlightAllCharacters(bool highlightEnabled = true)
    {
        foreach (CharacterCard c in characterCards)
        {
            c.cardOutline.SetEnabled(highlightEnabled);
            c.cardOutline.SetColor(Color.green);
        }
    }
}
