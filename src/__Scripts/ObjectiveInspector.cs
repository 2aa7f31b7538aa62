/*
 * Builds the side panel of quest, objective and crisis cards from the map's locations, and slides
 * stacked cards apart when one is selected. OnEnable creates the three static lists. Each
 * UpdateCardList destroys the old cards, collects objectives and crises, measures their path
 * distance from the current location, sorts them and lays them out, with or without animation.
 * SelectObjectiveCard routes a click to MoveCards, which uses the shared currentCard index to open
 * or close a gap beneath the chosen card.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Linq;

public class ObjectiveInspector : MonoBehaviour {

	/// <summary>
	/// Layout in local units: cards sit cardOffset apart, the first sits objectiveCardOffset below
	/// the quest card at the origin, and cards under an opened card drop a further
	/// activeCardOffset.
	/// </summary>
	const int cardOffset = 120;
	const int objectiveCardOffset = 200;
	const int activeCardOffset = 250;
	public Transform objectiveParent;
	public Transform secondaryObjectiveParent;
	public Transform crisisParent;
	[SerializeField] public GameObject objectivePrefab;
	[SerializeField] public GameObject crisisPrefab;
	[SerializeField] public GameObject distanceIconPrefab;
	[SerializeField] public GameObject questPrefab;
    [SerializeField] public GameObject secondaryObjectiveButton;

	/// <summary>
	/// Index of the opened card, or -1 for none; one value is shared by all three lists.
	/// </summary>
	static int currentCard = -1;
	static int delayMultiplier;
	public static List<Card> crisisCards;
	public static List<Card> objectiveCards;
	public static List<Card> secondaryObjectiveCards;
	public static ObjectiveInspector instance;
	public CardExpander cardExpander;
	public QuestCard primaryQuestCard;
	public QuestCard secondaryQuestCard;
	public CrisisCounter crisisCounter;
	public List<GameObject> buttons;
	public Button menuButton;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Empties the columns and the expander so a re-enabled panel starts blank; Destroy takes
    /// effect at the end of the frame.
    /// </summary>
    void OnDisable()
    {
        foreach (Transform child in objectiveParent) {
			GameObject.Destroy(child.gameObject);
		}
		foreach (Transform child in crisisParent) {
			GameObject.Destroy(child.gameObject);
		}
		foreach (Transform child in secondaryObjectiveParent) {
			GameObject.Destroy(child.gameObject);
		}
        cardExpander.CleanUp();
    }

    /// <summary>
    /// UpdateCardList calls Clear on these lists, so they must exist before it runs.
    /// </summary>
    public void OnEnable()
    {
        crisisCards = new List<Card>();
        objectiveCards = new List<Card>();
        secondaryObjectiveCards = new List<Card>();
    }

    public void ClearSecondaryQuest()
    {
        foreach (Transform child in secondaryObjectiveParent)
        {
            GameObject.Destroy(child.gameObject);
        }

    }
	public void UpdateCardList(bool animate = false){
        foreach (Transform child in objectiveParent) {
			GameObject.Destroy(child.gameObject);
		}
		foreach (Transform child in crisisParent) {
			GameObject.Destroy(child.gameObject);
		}
		foreach (Transform child in secondaryObjectiveParent) {
			GameObject.Destroy(child.gameObject);
		}
        cardExpander.CleanUp();

		crisisCards.Clear();
		objectiveCards.Clear();
		secondaryObjectiveCards.Clear();
		// Several locations can list the same objective; the Contains check keeps one card per
		// objective.
		List<Objective> objectives = new List<Objective>();
		foreach (Location loc in MapGenerator.locations) {
			foreach (Objective o in loc.objectives) {
				if(!objectives.Contains(o)){
					objectives.Add(o);
				}
			}
		}
		List<Crisis> crises = new List<Crisis>();
		foreach (Location loc in MapGenerator.locations) {
			foreach (Crisis c in loc.crises) {
				if(!crises.Contains(c)){
					// Distance is measured to the first location found holding the crisis.
					PathFinder pf = new PathFinder(LocationMouseEvents.currentLocation, loc);
					c.distance = pf.GetPathMoveCount();
					crises.Add(c);
				}
			}
		}
		crises = crises.OrderBy(c => c.countdown).ToList();
		if(GameProgress.currentQuestLine1 != null){
			// Quest cards stay at the column origin and out of the card lists, so layout and
			// MoveCards never shift them.
			QuestCard questCard = (Card.InstantiateCard(questPrefab, Vector3.zero, objectiveParent)) as QuestCard;
			questCard.Init(GameProgress.currentQuestLine1);
			questCard.transform.localPosition = Vector3.zero;
			primaryQuestCard = questCard;
		}
		if(GameProgress.currentQuestLine2 != null){
			QuestCard questCard = (Card.InstantiateCard(questPrefab, Vector3.zero, secondaryObjectiveParent)) as QuestCard;
            questCard.Init(GameProgress.currentQuestLine2);
			questCard.transform.localPosition = Vector3.zero;
			secondaryQuestCard = questCard;
		} 
		foreach(Objective o in objectives){
			Transform parent = o.quest.questLine == 1 ? objectiveParent : secondaryObjectiveParent;
			ObjectiveCard objectiveCard = (Card.InstantiateCard(objectivePrefab, Vector3.zero, parent)) as ObjectiveCard;
			objectiveCard.Init(o);
			objectiveCard.transform.localPosition = Vector3.zero;
            if (o.quest.questLine == 1){objectiveCards.Add(objectiveCard);}
            else if (o.quest.questLine == 2){ secondaryObjectiveCards.Add(objectiveCard); }

			GameObject icon = Instantiate(distanceIconPrefab, Vector3.zero, Quaternion.identity);
			icon.transform.SetParent(objectiveCard.transform);
			icon.transform.localScale = Vector3.one;
			icon.transform.localPosition = new Vector3(240f,210f,0f);
			// Distance comes from the first location listing the objective and is stored only when
			// the icon has a Text child.
			Location l = MapGenerator.locations.FirstOrDefault(loc => loc.objectives.Contains(objectiveCard.data));
			PathFinder pf = new PathFinder(LocationMouseEvents.currentLocation, l);
			Text distanceText = icon.GetComponentInChildren<Text>();
			if(distanceText != null){
				distanceText.text = pf.GetPathMoveCount().ToString();
				objectiveCard.distance = pf.GetPathMoveCount();
			}
        }

		// Nearest first; re-adding each card as last sibling in this order makes hierarchy and
		// draw order match the list.
		objectiveCards = objectiveCards.OrderBy(c => c.distance).ToList();
		secondaryObjectiveCards = secondaryObjectiveCards.OrderBy(c => c.distance).ToList();
        foreach (ObjectiveCard c in objectiveCards) {
			c.transform.SetAsLastSibling();
        }
        foreach (ObjectiveCard c in secondaryObjectiveCards)
        {
            c.transform.SetAsLastSibling();
        }
		foreach (Crisis c in crises) {
			CrisisCard crisisCard = (Card.InstantiateCard(crisisPrefab, Vector3.zero, crisisParent)) as CrisisCard;
			crisisCard.Init(c);
			crisisCard.transform.localPosition = Vector3.zero;
			crisisCards.Add(crisisCard);

			GameObject icon = Instantiate(distanceIconPrefab, Vector3.zero, Quaternion.identity);
			icon.transform.SetParent(crisisCard.transform);
			icon.transform.localScale = Vector3.one;
			icon.transform.localPosition = new Vector3(250f,210f,0f);
			Text distanceText = icon.GetComponentInChildren<Text>();
			if(distanceText != null){
				distanceText.text = c.distance.ToString();
			}
		}
		//Animation
		if(!animate){
			// Slot i sits at y = -i*120 - 200, so the third card (i = 2) lands at -440.
			for (int i = 0; i < objectiveCards.Count; i++) {
				objectiveCards[i].transform.localPosition = new Vector3(0f, -i * cardOffset - objectiveCardOffset, 0f);
			}
            for (int i = 0; i < secondaryObjectiveCards.Count; i++)
            {
                secondaryObjectiveCards[i].transform.localPosition = new Vector3(0f, -i * cardOffset - objectiveCardOffset, 0f);
            }
            for (int i = 0; i < crisisCards.Count; i++) {
				crisisCards[i].transform.localPosition = new Vector3(0f, -i * cardOffset - objectiveCardOffset, 0f);
			}
		} else{
			// Cards grow from zero scale while moving into their slots over 0.25 seconds.
			for (int i = 0; i < objectiveCards.Count; i++) {
				objectiveCards[i].transform.localScale = Vector3.zero;
				objectiveCards[i].transform.DOLocalMove(new Vector3(0f, -i * cardOffset - objectiveCardOffset, 0f), 0.25f, false);
				objectiveCards[i].transform.DOScale(Card.normalScale, 0.25f);
			}
            for (int i = 0; i < secondaryObjectiveCards.Count; i++)
            {
                secondaryObjectiveCards[i].transform.localScale = Vector3.zero;
                secondaryObjectiveCards[i].transform.DOLocalMove(new Vector3(0f, -i * cardOffset - objectiveCardOffset, 0f), 0.25f, false);
                secondaryObjectiveCards[i].transform.DOScale(Card.normalScale, 0.25f);
            }
            for (int i = 0; i < crisisCards.Count; i++) {
				crisisCards[i].transform.localScale = Vector3.zero;
				crisisCards[i].transform.DOLocalMove(new Vector3(0f, -i * cardOffset - objectiveCardOffset, 0f), 0.25f, false);
				crisisCards[i].transform.DOScale(Card.normalScale, 0.25f);
			}
		}

	}

	/// <summary>
	/// Clicking the opened card again closes its gap: later cards return to their slots, each 0.15
	/// s after the one above. Otherwise cards from just after the old selection through the new one
	/// return to their slots, and later cards drop by activeCardOffset, the lowest first. Example,
	/// four cards, none open, select 1: cards 0 and 1 settle after 0 and 0.15 s; card 2 goes to
	/// -690 after 0.05 s, card 3 to -810 at once.
	/// </summary>
	static void MoveCards(List<Card> cardList, int cardNumber){
		// Finishes tweens with this id at once so new moves start from settled positions.
		DOTween.Complete("MovePunchSidePanel");
		if (currentCard == cardNumber) {
			currentCard = -1;
			for (int i = cardNumber+1; i < cardList.Count; i++) {
				delayMultiplier = i - cardNumber - 1;
				if(delayMultiplier < 0){delayMultiplier = 0;}
				cardList[i].transform.DOLocalMovePunchSidePanel(new Vector3(0f, -i * cardOffset - objectiveCardOffset, 0f), 0.15f, delayMultiplier * 0.15f);
			}
		} else {
            for (int i = currentCard+1; i <= cardNumber; i++)
            {
                delayMultiplier = i - currentCard - 1;
                if (delayMultiplier < 0) { delayMultiplier = 0; }
                cardList[i].transform.DOLocalMovePunchSidePanel(new Vector3(0f, -i * cardOffset - objectiveCardOffset, 0f), 0.15f, delayMultiplier * 0.15f);
            }
			for (int i = cardNumber+1; i < cardList.Count; i++) {
				delayMultiplier = cardList.Count - i - 1;
				if(delayMultiplier < 0){delayMultiplier = 0;}
                cardList[i].transform.DOLocalMovePunchSidePanel(new Vector3(0f, (-i * cardOffset - objectiveCardOffset - activeCardOffset), 0f), 0.15f, delayMultiplier * 0.05f);
			}
			currentCard = cardNumber;
		}
	}

	public void ResetCardCounter(){
		currentCard = -1;
	}

	/// <summary>
	/// questLine 0 means crisis cards, 1 primary and 2 secondary objectives; other values do
	/// nothing.
	/// </summary>
	public static void SelectObjectiveCard(int cardNumber, int questLine){
		if (questLine == 0) {
			MoveCards(crisisCards, cardNumber);
		}
		if (questLine == 1) {
			MoveCards(objectiveCards, cardNumber);
		}
        if (questLine == 2)
        {
            MoveCards(secondaryObjectiveCards, cardNumber);
        }
	}
}
