/*
 * Runs the headquarters panel. It mirrors supply counts into card labels, shows the population and
 * development chances, draws the light bars for HQ level progress and lays out a row of
 * development cards. The developments, boonDeck, crisis lists and location are static, so they
 * outlive any HQ object; Init resets some of them, and Load and Save pass them through a SaveHQ.
 * GenerateContents rebuilds the panel from that state. The Animate and Population methods change
 * GameProgress at once and return unplayed sequences that count the shown numbers from the old
 * value to the new one; their id "skippable" lets one Complete call finish them all.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class HQ : MonoBehaviour {

    public Button hqButton;
    public GameObject devPrefab;
    public GameObject supplyPrefab;
    public Transform foodSupplyCard;
    public Transform itemSupplyCard;
    public Transform characterSupplyCard;
    public Text foodSupplyCardText;
    public Text itemSupplyCardText;
    public Text characterSupplyCardText;
    public Text characterSkillChanceText;
    public Text characterSkillChanceAmountText;
    
    public List<GameObject> hqModels;
    public List<Image> HQLights;

    public Text popPercentage;
    public Text devDrawChance;
    public Text devBoonChance;

    public TMPro.TextMeshProUGUI cityNameText;
    public Transform boostParent;
    public Transform supplyParent;

    /// <summary>
    /// Static, so it survives scene objects; null means no HQ location is set, and Save writes that
    /// as -1.
    /// </summary>
    public static Location location;
    /// <summary>
    /// Assigned in Awake, so it holds whichever HQ woke last.
    /// </summary>
    public static HQ instance;

    /// <summary>
    /// Awake replaces this with the PlayerPrefs value, and Load replaces it again with the saved
    /// name.
    /// </summary>
    string cityName = "Nyheim";
    int foodPerFoodCard = 5;
    public int FoodPerFoodCard { get { return foodPerFoodCard; } }

    int supplyCharacters;
    int supplyItems;
    int supplyBooks;
    int supplyTotalItems;
    int supplyFood;

    /// <summary>
    /// Each supply setter writes the value into its card label, so assign through the property when
    /// the display should follow; writing the field skips the label.
    /// </summary>
    public int SupplyCharacters {
        get { return supplyCharacters; }
        set {
            supplyCharacters = value;
            characterSupplyCardText.text = value.ToString();
        }
    }

    public int SupplyTotalItems {
        get { return supplyTotalItems; }
        set {
            supplyTotalItems = value;
            itemSupplyCardText.text = supplyTotalItems.ToString();
        }
    }

    /// <summary>
    /// Items and books share one card: each setter rebuilds the total from the other's current
    /// value, e.g. items 3 then books 2 gives a total of 5.
    /// </summary>
    public int SupplyItems {
        get { return supplyItems; }
        set {
            supplyItems = value;
            SupplyTotalItems = value + SupplyBooks;
        }
    }

    public int SupplyBooks {
        get { return supplyBooks; }
        set {
            supplyBooks = value;
            SupplyTotalItems = value + SupplyItems;
        }
    }

    public int SupplyFood {
        get { return supplyFood; }
        set {
            supplyFood = value;
            foodSupplyCardText.text = value.ToString();
        }
    }

    /// <summary>
    /// The getter strips the trailing " %" that the setter adds and parses the rest, so int.Parse
    /// throws if the label holds anything else.
    /// </summary>
    public int PopulationTextAnimation {
        get { return int.Parse(popPercentage.text.TrimEnd(' ', '%')); }
        set { popPercentage.text = value.ToString() + " %"; }
    }

    public int DrawTextAnimation {
        get { return int.Parse(devDrawChance.text.TrimEnd(' ', '%')); }
        set { devDrawChance.text = value.ToString() + " %"; }
    }

    public int BoonTextAnimation {
        get { return int.Parse(devBoonChance.text.TrimEnd(' ', '%')); }
        set { devBoonChance.text = value.ToString() + " %"; }
    }

    /// <summary>
    /// Items are set before books, and each setter recomputes the shared total, so after both calls
    /// the total equals their sum.
    /// </summary>
    public void Load (SaveHQ saveHQ) {
        cityName = saveHQ.cityName;

        SupplyCharacters = saveHQ.supplyCharacters;
        SupplyItems = saveHQ.supplyItems;
        SupplyBooks = saveHQ.supplyBooks;
        SupplyFood = saveHQ.supplyFood;
        developments = saveHQ.developments;

        // With -1 the static location is not touched and keeps whatever it held before; only the
        // button is disabled.
        if (saveHQ.locationID != -1) {
            // First throws if no generated location carries this saveID, so the map must exist
            // before Load runs.
            location = MapGenerator.locations.First(l => l.saveID == saveHQ.locationID);
            hqButton.interactable = true;
        }
        else {
            hqButton.interactable = false;
        }

        // Runs after location is set so the frame swap lands on the loaded location.
        EnableHQMarker();
    }

    public SaveHQ Save () {
        var saveHQ = new SaveHQ();

        saveHQ.cityName = cityName;
        saveHQ.supplyCharacters = supplyCharacters;
        saveHQ.supplyItems = supplyItems;
        saveHQ.supplyBooks = supplyBooks;
        saveHQ.supplyFood = supplyFood;
        saveHQ.developments = developments;

        if (location != null) {
            saveHQ.locationID = location.saveID;
        }
        else {
            // -1 is the marker that Load checks for "no location".
            saveHQ.locationID = -1;
        }

        return saveHQ;
    }

    void Awake () {
        instance = this;
        cityName = PlayerPrefs.GetString("CityName", "Nyheim");
    }

    void OnDisable () {
        CancelInvoke();
    }

    /// <summary>
    /// Clears developments, boonDeck and location only; deferredCrises, crisisDeck, scoutedCrisis
    /// and scouting keep their values.
    /// </summary>
    public static void Init () {
        developments.Clear();
        boonDeck.Clear();
        location = null;
    }

    public void EnableHQMarker () {
        if (location != null) {
            location.srFrame.sprite = SpriteManager.GetSprite("LocationFrameHQ");
        }
    }

    public static List<Development> developments = new List<Development>();

    public static List<DevelopmentCard> boonDeck = new List<DevelopmentCard>();
    public static List<Crisis> deferredCrises = new List<Crisis>();
    public static List<CrisisCard> crisisDeck = new List<CrisisCard>();
    public static List<CrisisCard> scoutedCrisis = new List<CrisisCard>();
    public static int scouting;
    public Transform crisisParent;

    /// <summary>
    /// Needs a non-null location; the caller plays or chains the returned tween.
    /// </summary>
    public Tween MoveHQ(float duration) {
        return transform.DOMove(location.transform.position, duration);
    }

    /// <summary>
    /// The card is added on the first MoveNext, and the routine then ends without yielding a value.
    /// </summary>
    public static System.Collections.IEnumerator CorruptionDeckPhase(CrisisCard card) {
        crisisDeck.Add(card);
        yield break;
    }

    /// <summary>
    /// Shows only the model whose index equals HQLevel; if HQLevel is at or past the list's end,
    /// every model is hidden.
    /// </summary>
    public void UpdateModels () {
        for (int i = 0; i < hqModels.Count; i++) {
            if (GameProgress.HQLevel == i) {
                hqModels[i].SetActive(true);
            }
            else {
                hqModels[i].SetActive(false);
            }
        }
    }

    public void GenerateContents () {
        cityNameText.text = cityName;

        // Only the list is emptied; the card objects under boostParent are removed by CleanUp, so
        // call CleanUp before this to keep one card per development.
        boonDeck.Clear();

        // Finishes any earlier sequence with this id before the lights are reset below.
        DOTween.Complete("hqLightSequence");
        
        PopulationTextAnimation = (int)GameProgress.populationPercentage;
        devDrawChance.text = (int)GameProgress.developmentChance + " %";
        devBoonChance.text = (int)GameProgress.developmentBoonChance + " %";
        
        // Skill chance is 30 for Educated_Bonus plus 5 per HQ level, e.g. level 2 with the bonus
        // gives 40; skilledCharacters overrides it with 100.
        int perkskillChance = 0;
        if (ActiveFeatures.GetFeatureState(ActiveFeature.Educated_Bonus)) {
            perkskillChance += 30;
        }

        perkskillChance += (int)(GameProgress.HQLevel * 5f);
        int skillChance = (GameProgress.skilledCharacters) ? 100 : perkskillChance;
        characterSkillChanceAmountText.text = skillChance + "%";

        int k;
        for (k = 0; k < HQLights.Count; k++) HQLights[k].fillAmount = 0;

        // The integer part counts full lights and the fraction fills the next one, e.g. level 2 at
        // 45% gives 2.45: lights 0 and 1 full, light 2 at 0.45, the rest stay at 0.
        float fillAmount = GameProgress.HQLevel + (GameProgress.populationPercentage / 100);
        Sequence seq = DOTween.Sequence();
        seq.SetId("hqLightSequence");

        for (k = 0; k < HQLights.Count; k++) {
            if (fillAmount >= 1) {
                HQLights[k].fillAmount = 1;
                fillAmount--;
            }
            else {
                HQLights[k].fillAmount = fillAmount;
                break;
            }
        }

        // Each card starts at the origin of boostParent; SortBoonDeck then spreads them out.
        foreach (Development d in developments) {
            var card = Card.InstantiateCard(devPrefab, Vector3.zero, boostParent) as DevelopmentCard;
            card.Init(d);
            card.transform.localPosition = Vector3.zero;

            boonDeck.Add(card);
        }

        SortBoonDeck();
    }

    public void CleanUp () {
        foreach (Transform child in boostParent) {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Keeps the old value, changes GameProgress at once, and returns a 0.5 s count from old to
    /// new; reset sets the draw chance to zero.
    /// </summary>
    public Sequence AnimateDrawChance (int amount = 1, bool reset = false) {
        float originalDevelopmentChance = GameProgress.developmentChance;

        if (!reset) {
            GameProgress.IncreaseDevelopmentDrawChance(amount);
        }
        else {
            GameProgress.developmentChance = 0f;
        }

        Sequence devScaleSequence = DOTween.Sequence();
        devScaleSequence.SetId("skippable");
        devScaleSequence.Append(DOTween.To(x =>
        DrawTextAnimation = (int)x,
        originalDevelopmentChance,
        GameProgress.developmentChance, 0.5f));

        return devScaleSequence;
    }

    public Sequence AnimateBoonChance (int foodAmount, bool reset = false) {
        float originalDevelopmentBoonChance = GameProgress.developmentBoonChance;
        
        if (!reset) {
            GameProgress.IncreaseDevelopmentBoonChance(foodAmount);
        }
        else {
            // Reset halves the boon chance rather than zeroing it.
            GameProgress.developmentBoonChance /= 2f;
        }

        Sequence devBoonScaleSequence = DOTween.Sequence();
        devBoonScaleSequence.SetId("skippable");
        devBoonScaleSequence.Append(DOTween.To(x =>
        BoonTextAnimation = (int)x,
        originalDevelopmentBoonChance,
        GameProgress.developmentBoonChance, 0.5f));

        return devBoonScaleSequence;
    }

    /// <summary>
    /// The caller passes the percentage from before the drop, because GameProgress already holds
    /// the new value. The current level's light flashes red out and back while its fill shrinks.
    /// </summary>
    public Sequence PopulationCrisis (float originalPopulationPercentage) {
        Sequence popCrisisSequence = DOTween.Sequence();
        popCrisisSequence.SetId("skippable");

        popCrisisSequence.Append(HQLights[GameProgress.HQLevel].DOColor(Color.red, 0.4f).SetLoops(2, LoopType.Yoyo));
        popCrisisSequence.Join(HQLights[GameProgress.HQLevel].DOFillAmount(GameProgress.populationPercentage / 100, 0.25f));

        
        popCrisisSequence.Join(DOTween.To(x =>
        PopulationTextAnimation = (int)x,
        originalPopulationPercentage,
        GameProgress.populationPercentage, 0.5f));

        return popCrisisSequence;
    }

    /// <summary>
    /// When the level rises, the old light fills to full during the white flash, and the new light
    /// then fills to the new percentage. Otherwise the current light refills during the flash.
    /// </summary>
    public Sequence IncreaseHQPopulationAnimation (int populationAdded) {
        int originalHQLevel = GameProgress.HQLevel;
        float originalPopulationPercentage = GameProgress.populationPercentage;
        GameProgress.AddPopulationToHQ(populationAdded);
        int newHQLevel = GameProgress.HQLevel;

        Sequence growPopulationSequence = DOTween.Sequence();
        growPopulationSequence.SetId("skippable");

        growPopulationSequence.Append(HQLights[newHQLevel].DOColor(Color.white, 0.4f).SetLoops(2, LoopType.Yoyo));
        
        if (newHQLevel > originalHQLevel) {
            growPopulationSequence.Join(HQLights[originalHQLevel].DOFillAmount(1, 0.25f));
            growPopulationSequence.Append(HQLights[newHQLevel].DOFillAmount(GameProgress.populationPercentage / 100, 0.25f));
        }
        else {
            growPopulationSequence.Join(HQLights[newHQLevel].DOFillAmount(GameProgress.populationPercentage / 100, 0.25f));
        }

        growPopulationSequence.Join(DOTween.To(x =>
        PopulationTextAnimation = (int)x,
        originalPopulationPercentage,
        GameProgress.populationPercentage, 0.5f));

        return growPopulationSequence;
    }

    /// <summary>
    /// Each slot is 70% of the prefab's width plus 5 padding; if the row would exceed the panel,
    /// slots shrink to panel width divided by card count. With no cards nothing is divided and no
    /// moves are added.
    /// </summary>
    public Sequence SortBoonDeck () {

		///scaler
		var panelSize = boostParent.GetComponent<RectTransform>().sizeDelta;
		float panelSizeX = panelSize.x;

		float cardSizeX = devPrefab.GetComponent<RectTransform>().sizeDelta.x * .7f;

		float padding = 5f;

		int cardAmount = boonDeck.Count;

		float length = cardSizeX + padding;

		if (cardAmount * length > panelSizeX) {
			length = panelSizeX / cardAmount;
		}

		// Centres the row: 3 cards of length 100 give scaler 100 and x = -100, 0, 100; 4 cards
		// give 200 - 50 = 150 and x = -150, -50, 50, 150.
		float scaler = (cardAmount / 2) * length;

		if (cardAmount % 2 == 0) {
			scaler -= length / 2;
		}

		Sequence sortSequence = DOTween.Sequence();
        sortSequence.SetId("skippable");

        sortSequence.AppendInterval(0.4f);

        // Join attaches to the last appended item, so this zero interval makes every move start
        // together after the 0.4 s wait instead of at time zero.
        sortSequence.AppendInterval(0f);

        int i = 0;
        
        foreach (DevelopmentCard d in boonDeck) {
            sortSequence.Join(d.transform.DOLocalMove(new Vector3(i * length - scaler, 0, 0), 0.4f));

            i++;
        }

        return sortSequence;
    }
}
