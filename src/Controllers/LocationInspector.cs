/*
 * Drives the location detail panel. Init fills the title, illustration, frame and wing buttons,
 * adds loot hint icons from a JSON resource, and animates a grid of cards for the location's
 * searches, threats, objectives, crises and hardships. Disable undoes all of that, and the explore
 * and rest handlers then start the marker's move. Init stores the location in currentLocation for
 * those handlers and sets LocationMouseEvents.clickable to false; Disable sets it back to true.
 * Disable must run before the next Init, because Init only adds cards and icons and never removes
 * the old ones.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using I2.Loc;
using TMPro;
using SimpleJSON;

public class LocationInspector : MonoBehaviour
{
    /// <summary>
    /// Shown only when at least one loot icon was created under lootIconParent.
    /// </summary>
    public Transform highProbability;
    public Sprite wingRest;
    public Sprite wingRestHQ;
    public Sprite wingExplore;
    public Sprite wingExploreHQ;

    public Sprite locationFrame;
    public Sprite locationFrameHQ;
    public Image locationFrameImage;

    /// <summary>
    /// Set by Init and read by ExploreLocation and RestLocation, so Init must run first.
    /// </summary>
    Location currentLocation;

    [SerializeField]
    GameObject searchPrefab;

    [SerializeField]
    GameObject threatPrefab;

    [SerializeField]
    GameObject objectivePrefab;

    [SerializeField]
    GameObject crisisPrefab;

    [SerializeField]
    GameObject hardshipPrefab;

    [SerializeField]
    GameObject lootIconPrefab;

    [SerializeField]
    Image illustration;

    [SerializeField]
    Image background;

    [SerializeField]
    TextMeshProUGUI locationText;

    [SerializeField]
    Button exploreButton;

    [SerializeField]
    Button restButton;

    [SerializeField]
    GameObject canvas;

    [SerializeField]
    CardExpander cardExpander;

    public Transform cardSpawnTop;
    public Transform cardSpawnBottom;
    public Transform cardParent;
    public Transform locationIllustration;
    public Transform exploreWing;
    public Transform restWing;
    public Transform lootIconParent;

    float cardTweenTime = 0.25f;

    /// <summary>
    /// Multiplied by both column and row, so cards further right and lower get larger stagger
    /// values.
    /// </summary>
    float cardTweenDelay = 0.05f;

    /// <summary>
    /// Rows step downward from yOffset: row 0 sits at y = -340, row 1 at -400 and row 2 at -460.
    /// </summary>
    float ySpacing = 60f;
    float yOffset = -340f;

    /// <summary>
    /// Column n sits at x = -675 + 270n, so columns 0 to 5 fall at -675, -405, -135, 135, 405 and
    /// 675, which is symmetric about zero.
    /// </summary>
    float xSpacing = 270f;
    float xOffset = -675f;

    /// <summary>
    /// Length of one half of the looping white flash on the rest and explore tags.
    /// </summary>
    float tagFlashTime = 1f;

    public Color backgroundColorEnabled;
    public Color backgroundColorDisabled;

    /// <summary>
    /// Requires a LocationContents text asset named by location.LocationText, because its text is
    /// parsed without a null check.
    /// </summary>
    public void Init(Location location)
    {
        canvas.SetActive(true);
        ObjectiveInspector.instance.gameObject.SetActive(false); ;

        currentLocation = location;
        // Blocks map clicks while the panel is open. Disable restores them.
        LocationMouseEvents.clickable = false;
        locationText.text = ScriptLocalization.Get("Locations/" + location.locationText);

        // When no sprite exists for this location, the illustration keeps whatever sprite it
        // already had.
        var locationSprite = SpriteManager.GetSprite("Location_" + location.locationText);
        if (locationSprite != null)
            illustration.sprite = locationSprite;

        // Snaps to the disabled colour first so the tween always fades in from the same start.
        background.color = backgroundColorDisabled;
        background.DOColor(backgroundColorEnabled, cardTweenTime);

        // The HQ frame uses a different sprite, so its fill, scale and offset are set here. The
        // else branch resets all of them so that no HQ layout is left over from an earlier Init.
        if (HQ.location != null && HQ.location == currentLocation)
        {
            exploreButton.GetComponent<Image>().sprite = wingExploreHQ;
            restButton.GetComponent<Image>().sprite = wingRestHQ;

            locationFrameImage.sprite = locationFrameHQ;
            locationFrameImage.fillAmount = 0.817f;
            locationFrameImage.transform.localScale = new Vector3(0.88f, 0.88f, 1f);
            locationFrameImage.transform.localPosition = new Vector3(0f, 13f, 0f);
        }
        else
        {
            exploreButton.GetComponent<Image>().sprite = wingExplore;
            restButton.GetComponent<Image>().sprite = wingRest;

            locationFrameImage.sprite = locationFrame;
            locationFrameImage.fillAmount = 0.746f;
            locationFrameImage.transform.localScale = Vector3.one;
            locationFrameImage.transform.localPosition = Vector3.zero;
        }

        // Both buttons show only when the path fits in the remaining movement. For example,
        // movement 2 with a 3-move path hides both. Rest is hidden as well while the location's
        // threat is enabled.
        PathFinder pathFinder = new PathFinder(LocationMouseEvents.currentLocation, location);
        int moveCount = pathFinder.GetPathMoveCount();
        if (moveCount <= GameProgress.movement)
        {
            exploreButton.gameObject.SetActive(true);
            restButton.gameObject.SetActive(!location.ThreatEnabled);
        }
        else
        {
            exploreButton.gameObject.SetActive(false);
            restButton.gameObject.SetActive(false);
        }

        // The illustration starts at y = 1000 and is tweened back into view.
        locationIllustration.transform.localPosition = new Vector3(0f, 1000f, 0f);
        locationIllustration.transform.DOLocalMovePunch(new Vector3(0f, 80f, 0f), cardTweenTime, 0f);

        exploreWing.localPosition = Vector3.zero;
        restWing.localPosition = Vector3.zero;
        exploreWing.DOLocalMovePunch(new Vector3(-220f, 70f, 0f), cardTweenTime, 0.1f);
        restWing.DOLocalMovePunch(new Vector3(230f, 70f, 0f), cardTweenTime, 0.1f);

        // Icons are added in the order Threat, Book, Character, Food, Item, so they line up in
        // that order under lootIconParent.
        if (location.baseThreatChance >= 30f)
            CreateLootIcon("Threat");

        TextAsset textAsset = Resources.Load("LocationContents/" + location.LocationText) as TextAsset;

        JSONNode json = JSON.Parse(textAsset.text);

        // An Explore count of at least 4 earns an icon. For example, Food 4 adds the Food icon and
        // Food 3 adds nothing.
        if (json["Explore"]["Book"].AsInt >= 4)
            CreateLootIcon("Book");

        if (json["Explore"]["Character"].AsInt >= 4)
            CreateLootIcon("Character");

        if (json["Explore"]["Food"].AsInt >= 4)
            CreateLootIcon("Food");

        if (json["Explore"]["Item"].AsInt >= 4)
            CreateLootIcon("Item");

        highProbability.gameObject.SetActive(lootIconParent.childCount > 0);

        // Searches take one column each on row 0. Threats then stack down the next column, and
        // objectives, crises and hardships each stack down a column of their own. With two
        // searches, threats use column 2, objectives 3, crises 4 and hardships 5. The threat
        // column is still skipped even when there are no threats.
        int column = 0;
        int row = 0;

        foreach (Search search in location.searches)
        {
            SearchCard searchCard = Card.InstantiateCard(searchPrefab, Vector3.zero, cardParent) as SearchCard;

            searchCard.Init(search);
            // The card starts at the bottom spawn point in world space and is then moved to its
            // grid slot in cardParent's local space.
            searchCard.transform.position = cardSpawnBottom.position;
            Vector3 initialPosition = cardSpawnBottom.localPosition;
            Vector3 finalPosition = new Vector3(xOffset + xSpacing * column, yOffset + row * -ySpacing, 0f);
            Vector3 direction = (finalPosition - initialPosition).normalized;

            // The third argument is (column + row) × 0.05. For example, column 3, row 2 gives
            // 0.25.
            searchCard.transform.DOLocalMovePunch(finalPosition, cardTweenTime, column * cardTweenDelay + cardTweenDelay * row);

            column++;
        }

        // Threats share the column just after the last search, so column is not advanced here and
        // only row restarts.
        row = 0;

        foreach (Threat threat in location.threats)
        {
            ThreatCard threatCard = Card.InstantiateCard(threatPrefab, Vector3.zero, cardParent) as ThreatCard;
            threatCard.Init(threat);
            threatCard.transform.position = cardSpawnBottom.position;
            Vector3 initialPosition = cardSpawnBottom.localPosition;
            Vector3 finalPosition = new Vector3(xOffset + xSpacing * column, yOffset + row * -ySpacing, 0f);
            Vector3 direction = (finalPosition - initialPosition).normalized;
            threatCard.transform.DOLocalMovePunch(finalPosition, cardTweenTime, column * cardTweenDelay + cardTweenDelay * row);

            row++;
        }

        column++;
        row = 0;

        foreach (Objective objective in location.objectives)
        {
            ObjectiveCard objectiveCard = Card.InstantiateCard(objectivePrefab, Vector3.zero, cardParent) as ObjectiveCard;
            objectiveCard.Init(objective);
            objectiveCard.transform.position = cardSpawnBottom.position;
            Vector3 initialPosition = cardSpawnBottom.localPosition;
            Vector3 finalPosition = new Vector3(xOffset + xSpacing * column, yOffset + row * -ySpacing, 0f);
            Vector3 direction = (finalPosition - initialPosition).normalized;
            objectiveCard.transform.DOLocalMovePunch(finalPosition, cardTweenTime, column * cardTweenDelay + cardTweenDelay * row);

            // Each tag that exists flashes to white and back forever, because -1 loops with Yoyo
            // never ends. Cards without a tag child skip the flash.
            Transform tagExplore = objectiveCard.transform.FindChild("TagExplore");
            Transform tagRest = objectiveCard.transform.FindChild("TagRest");

            if (tagExplore != null)
            {
                tagExplore.GetComponent<Image>().DOColor(Color.white, tagFlashTime).SetLoops(-1, LoopType.Yoyo);
            }

            if (tagRest != null)
            {
                tagRest.GetComponent<Image>().DOColor(Color.white, tagFlashTime).SetLoops(-1, LoopType.Yoyo);
            }

            row++;
        }

        column++;
        row = 0;

        foreach (Crisis crisis in location.crises)
        {
            CrisisCard crisisCard = Card.InstantiateCard(crisisPrefab, Vector3.zero, cardParent) as CrisisCard;
            crisisCard.Init(crisis);
            crisisCard.transform.position = cardSpawnBottom.position;
            Vector3 initialPosition = cardSpawnBottom.localPosition;
            Vector3 finalPosition = new Vector3(xOffset + xSpacing * column, yOffset + row * -ySpacing, 0f);
            Vector3 direction = (finalPosition - initialPosition).normalized;
            crisisCard.transform.DOLocalMovePunch(finalPosition, cardTweenTime, column * cardTweenDelay + cardTweenDelay * row);

            Transform tagExplore = crisisCard.transform.FindChild("TagExplore");
            Transform tagRest = crisisCard.transform.FindChild("TagRest");

            if (tagExplore != null)
                tagExplore.GetComponent<Image>().DOColor(Color.white, tagFlashTime).SetLoops(-1, LoopType.Yoyo);

            if (tagRest != null)
                tagRest.GetComponent<Image>().DOColor(Color.white, tagFlashTime).SetLoops(-1, LoopType.Yoyo);

            row++;
        }

        column++;
        row = 0;

        foreach (Hardship hardship in location.hardships)
        {
            HardshipCard hardshipCard = Card.InstantiateCard(hardshipPrefab, Vector3.zero, cardParent) as HardshipCard;
            hardshipCard.Init(hardship);
            hardshipCard.transform.position = cardSpawnBottom.position;
            Vector3 initialPosition = cardSpawnBottom.localPosition;
            Vector3 finalPosition = new Vector3(xOffset + xSpacing * column, yOffset + row * -ySpacing, 0f);
            Vector3 direction = (finalPosition - initialPosition).normalized;
            hardshipCard.transform.DOLocalMovePunch(finalPosition, cardTweenTime, column * cardTweenDelay + cardTweenDelay * row);

            Transform tagExplore = hardshipCard.transform.FindChild("TagExplore");
            Transform tagRest = hardshipCard.transform.FindChild("TagRest");

            if (tagExplore != null)
                tagExplore.GetComponent<Image>().DOColor(Color.white, tagFlashTime).SetLoops(-1, LoopType.Yoyo);

            if (tagRest != null)
                tagRest.GetComponent<Image>().DOColor(Color.white, tagFlashTime).SetLoops(-1, LoopType.Yoyo);

            row++;
        }

        // Fires only when both wings are visible, meaning the location is reachable and its threat
        // is not enabled.
        if (exploreButton.gameObject.activeSelf && restButton.gameObject.activeSelf)
        {
            TutorialManager.ShowTutorial("location_inspector");
        }

        if (location.searches.Count > 0)
        {
            TutorialManager.ShowTutorial("search_card");
        }

        if (location.threats.Count > 0)
        {
            TutorialManager.ShowTutorial("threat_card");
        }

        if (location.objectives.Count > 0)
        {
            TutorialManager.ShowTutorial("objective_card");
        }

        if (location.hardships.Count > 0)
        {
            TutorialManager.ShowTutorial("hardship_card");
        }

        // The break stops at the first rest-only crisis, so this call happens at most once here.
        // The objectives loop below can fire it once more.
        foreach (Crisis crisis in location.crises)
        {
            if (crisis.tagRest && !crisis.tagExplore)
            {
                TutorialManager.ShowTutorial("rest_only_card");
                break;
            }
        }

        foreach (Objective objective in location.objectives)
        {
            if (objective.tagRest && !objective.tagExplore)
            {
                TutorialManager.ShowTutorial("rest_only_card");
                break;
            }
        }
    }

    /// <summary>
    /// Reverses Init: it re-shows the objective inspector, re-enables map clicks, removes the cards
    /// and loot icons, and hides the canvas.
    /// </summary>
    public void Disable()
    {
        ObjectiveInspector.instance.gameObject.SetActive(true) ;
        LocationMouseEvents.clickable = true;

        // Unity's Destroy takes effect at the end of the frame, so deleting children while
        // iterating the transform does not disturb the loop.
        foreach (Transform child in cardParent)
        {
            Destroy(child.gameObject);
        }

        foreach (Transform icon in lootIconParent)
        {
            Destroy(icon.gameObject);
        }

        cardExpander.CleanUp();

        canvas.SetActive(false);
    }

    /// <summary>
    /// Only one explore or rest is allowed per turn. A second call in the same turn returns without
    /// doing anything. The flag is set before the panel closes and the move coroutine starts.
    /// </summary>
    public void ExploreLocation()
    {
        if (GameProgress.movedThisTurn)
        {
            return;
        }

        GameProgress.movedThisTurn = true;
        Disable();
        // true selects the explore move, while RestLocation passes false for the same destination.
        StartCoroutine(MarkerMovement.instance.MoveToLocation(currentLocation, true));
    }

    public void RestLocation()
    {
        if (GameProgress.movedThisTurn)
        {
            return;
        }

        GameProgress.movedThisTurn = true;
        Disable();
        StartCoroutine(MarkerMovement.instance.MoveToLocation(currentLocation, false));
    }

    /// <summary>
    /// SetParent keeps the world transform by default, so the scale is reset to one afterward to
    /// undo any parent scaling.
    /// </summary>
    void CreateLootIcon(string type)
    {
        GameObject icon = GameObject.Instantiate(lootIconPrefab);
        icon.transform.SetParent(lootIconParent);
        icon.transform.localScale = Vector3.one;

        Image iconImage = icon.GetComponent<Image>();
        iconImage.sprite = SpriteManager.GetSprite("Icon_" + type);
    }
}
