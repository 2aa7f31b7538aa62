/*
 * Scene-wide HUD controller, reached through the static instance set in Awake. It switches between
 * map view and die-roll view, slides a side panel with crisis, primary and secondary quest tabs,
 * and slides a fullscreen panel with HQ and party tabs. It also slides the menu and refreshes
 * counters from GameProgress. The side and fullscreen panels are kept exclusive: opening one
 * through its toggle closes the other. Their state lives in sidePanelEnabled/sidePanelTab and
 * fullscreenSidePanelEnabled/fullscreenPanelTab, which every toggle reads and updates. The button
 * handlers ignore clicks while the die-roll view is active and ask TutorialManager for a matching
 * tutorial.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using I2.Loc;

public class UI : MonoBehaviour
{  
    /// <summary>
    /// Local x of the side panel when open and closed; toggling slides it by 331 units.
    /// </summary>
    const int sidePanelOpenPosition = 1050;
    const int sidePanelClosedPosition = 1381;

    public Color inactiveCrisisColor;
    public Color activeCrisisColor;
    public Color inactiveQuestColor;
    public Color activeQuestColor;

    /// <summary>
    /// When the side panel is closed, sidePanelTab is reset, and the tab-based toggle relies on the
    /// pair staying in step.
    /// </summary>
    public bool sidePanelEnabled;
    public bool fullscreenSidePanelEnabled;

    public SidePanels sidePanelTab;
    public FullScreenPanels fullscreenPanelTab;

	public GameObject sidePanelCrisis; 
	public GameObject sidePanelQuest; 
	public GameObject sidePanelSecQuest;
    public GameObject rightSidePanel;
    public GameObject fullscreenPanel;
    public GameObject hqSidePanel;

    public Image crisisTabIcon; 
	public Image questTabIcon; 
	public Image secQuestTabIcon;
    public List<Button> sidepanelButtons;
	
	public bool menuEnabled = false;

	public static UI instance;
	public CardExpander cardExpander;
	public GameObject objects3D;
    public GameObject cameraCanvas;
    public GameObject mapView;
    public GameObject dieRollView;
    public GameObject cornerInfoPanel;


    public HQ hq;
    public ObjectiveInspector objectiveInspector;
    public LocationInspector locationInspector;
    public PartyInspector partyInspector;

    public RectTransform seasonSpinner;
    public RectTransform sidePanel;
    public RectTransform menuPanel;
    public Text foodText;
    public Text turnCounterText;
    public Text developmentText;
    public Text crisisText;
    public Text wikiText;

    public RectTransform cornerPanel;
    public RectTransform foodCounter;
    public RectTransform turnCounter;
    public RectTransform devOdds;
    public RectTransform crisisOdds;
    public RectTransform spinnerPanel;
    public Button rollDiceButton;
    public GameObject uniqueCrisisPaper;

	public ObjectiveInspector oi;
	public Settings settings;

	/// <summary>
	/// Duration for the tab-based side-panel toggle; the parameterless toggle and the fullscreen
	/// panel use 0.2.
	/// </summary>
	float panelSpeed = 0.15f;

	public int FoodAnimation
	{ 
		// Reads back whatever was last shown, so "12" gives 12; text that is not an integer makes
		// Int32.Parse throw FormatException.
		get { return System.Int32.Parse(foodText.text); } 
		set {foodText.text = value.ToString(); }
	}

    public void DebugFeatures()
    {
        foreach (var feature in ActiveFeatures.featureStates)
        {
            Debug.Log("FEATURE: " + feature.Key + " --- " + feature.Value);
        }
    }

    private void Awake()
	{   
		// Whichever UI runs Awake last becomes the shared instance.
		instance = this;

		settings.UpdateVolumeFromPrefs();

		crisisTabIcon.color = inactiveCrisisColor;
		questTabIcon.color = inactiveQuestColor;
		secQuestTabIcon.color = inactiveQuestColor;
	}

	private void OnEnable()
	{
		// The first call comes after 0.5 s; UpdateTurnCounter ends with CancelInvoke, so in
		// practice it runs once.
		InvokeRepeating("UpdateTurnCounter", 0.5f, 0.2f); // Trying to override settings update in scene startup
	}

	private void OnDisable()
	{
		// Stops a refresh still pending when the object is disabled within the first 0.5 s.
		CancelInvoke();
	}

    public void BeginDieRollPhase(bool exploreMode)
    {
        // This call also activates rightSidePanel, so hiding that panel must come after it, as the
        // last step below does.
        EnableElementsInDiceRollView(false);

        mapView.SetActive(false);
        dieRollView.SetActive(true);
        dieRollView.GetComponent<DieRollView>().exploreMode = exploreMode;

        // Map clicks and side-panel buttons are locked while the dice are rolled.
        EnableMapControl(false);
        Enable3DObjects(false);

        rightSidePanel.SetActive(false);

    }

    public void DieRollEnded()
    {
        UpdateTurnCounter();
        TutorialManager.ShowTutorial("main_ui");
        TutorialManager.ShowTutorial("side_panel");
    } 

	public void Enable3DObjects(bool enabled)
	{
		objects3D.SetActive(enabled);
	}

	public void OpenPartyInspector(bool enabled)
	{
		{
			cardExpander.CleanUp();
            partyInspector.gameObject.SetActive(enabled);

            // Don't enable map control during die rolling
            if (!dieRollView.activeSelf)
            {
                EnableMapControl(!enabled);
            }
		}
	}

	public void OpenObjectiveInspector(bool enabled)
	{
        cardExpander.CleanUp();
        objectiveInspector.gameObject.SetActive(enabled);

        // Unlike the party and HQ panels, this one toggles map control even during a die roll.
        EnableMapControl(!enabled);
    }

    public void OpenHQ(bool enabled)
    {
        cardExpander.CleanUp();
        hqSidePanel.gameObject.SetActive(enabled);

        if (enabled)
        {
            // HQ contents are rebuilt on each open and cleared on each close.
            hq.GenerateContents();
        }
        else
        {
            hq.CleanUp();
        }

        if (!dieRollView.activeSelf)
        {
            EnableMapControl(!enabled);
        }

    }

    public void EnableCornerInfoPanel(bool enabled)
    {
        cornerInfoPanel.SetActive(enabled);

        if(enabled)
        {
            foodText.text = GameProgress.food.ToString();
            // The cast drops the fraction, so a chance of 37.9 shows as "37%".
            developmentText.text = ((int)GameProgress.developmentChance).ToString() + "%";
            crisisText.text = ((int)GameProgress.crisisChance).ToString() + "%";
        }
    }

    public void SwitchToFullScreenMapView(bool enabled)
    {
        mapView.SetActive(enabled);
        Enable3DObjects(enabled);
    }

    public void showElementsInFullscreenMapView(bool enabled)
    {
        EnableCornerInfoPanel(enabled);
    }

    public void EnableMapControl(bool enabled)
    {
		{
			// A static flag, so it affects every LocationMouseEvents at once.
			LocationMouseEvents.clickable = enabled;

			foreach (Button button in sidepanelButtons) {

				// The HQ button is found by its object name; when enabling, it stays disabled
				// while HQ.location is null, while disabling always applies.
				if (button.gameObject.name == "Button-HQ") {
					if (enabled == true && HQ.location == null) {
						button.interactable = false;
					} else {
						button.interactable = enabled;
					}
				} else {
					button.interactable = enabled;
				}
			}
		}
    }
	
    //--------------------------------------------------

    public void TurnSpinner()
    {
        // RotateMode.Fast turns the spinner the short way round over 1 second.
        seasonSpinner.transform.DORotate(new Vector3(0, 0, GameProgress.GetSeasonRotation()), 1, RotateMode.Fast);
    }

    private void UpdateTurnCounter()
    {
        // Shows turns left in the season; a length of 4 with progress 1 shows "3".
        turnCounterText.text = (GameProgress.currentSeasonLength - GameProgress.seasonProgress).ToString();
        TurnSpinner();

        foodText.text = GameProgress.food.ToString();
        developmentText.text = ((int)GameProgress.developmentChance).ToString() + "%";
        crisisText.text = ((int)GameProgress.crisisChance).ToString() + "%";
        // Ends the repeating call set up in OnEnable, and any other pending Invoke on this
        // component.
        CancelInvoke();
    }

	public void ToggleSidePanel()
	{
		if (!sidePanelEnabled)
		{
			// This simple toggle uses 0.2 s and leaves sidePanelTab and the fullscreen panel
			// untouched.
			sidePanel.transform.DOLocalMovePunch(new Vector3(sidePanelOpenPosition, sidePanel.transform.localPosition.y, 0), 0.2f);
			sidePanelEnabled = true;
		}

		else
		{
			sidePanel.transform.DOLocalMovePunch(new Vector3(sidePanelClosedPosition, sidePanel.transform.localPosition.y, 0), 0.2f);
			sidePanelEnabled = false;
			// A reset only recolours the tab icons and resets the card counter; the sub-panels
			// keep their active state.
			SwitchSidePanelTab(SidePanels.reset);
		}
	}

    public Tween ToggleSidePanel(SidePanels panel, bool updateCardList = true)
    {
        Tween tween = null;

        // The panel object is activated first so the slide can be seen.
        if (!sidePanel.gameObject.activeSelf)
        {
            sidePanel.gameObject.SetActive(true);
        }

		if (!sidePanelEnabled)
		{
			tween = sidePanel.transform.DOLocalMovePunch(new Vector3(sidePanelOpenPosition, sidePanel.transform.localPosition.y, 0), panelSpeed);			SwitchSidePanelTab (panel);
			sidePanelEnabled = true;
            sidePanelTab = panel;

            if (updateCardList)
            {
                // updateCardList defaults to true; passing false skips refreshing the objective
                // inspector's cards.
                oi.UpdateCardList(false);
            }

            // Failsafe for overlaping
            if (fullscreenSidePanelEnabled)
            {
                // The fullscreen panel is open here, so calling the toggle with its current tab
                // takes the close branch.
                ToggleFullscreenPanel(fullscreenPanelTab);
            }
        }

        // Currently enabled and clicked again to close
        else if (sidePanelEnabled && panel == sidePanelTab)
        {
            tween = sidePanel.transform.DOLocalMovePunch(new Vector3(sidePanelClosedPosition, sidePanel.transform.localPosition.y, 0), panelSpeed);
            sidePanelEnabled = false;
            SwitchSidePanelTab(SidePanels.reset);
            sidePanelTab = SidePanels.reset;
        }

        // Currently enabled and clicked other panel button
        else if(sidePanelEnabled && panel != sidePanelTab)
        {
            // Switching tabs while open plays no slide, so this branch returns null.
            SwitchSidePanelTab(panel);
            sidePanelTab = panel;
        }

        // Callers get null when only the tab changed.
        return tween;
    }

    void SwitchSidePanelTab(SidePanels panel)
    {
        switch (panel)
        {
            case SidePanels.reset:
                crisisTabIcon.DOColor(inactiveCrisisColor, 0.2f);
                questTabIcon.DOColor(inactiveQuestColor, 0.2f);
                secQuestTabIcon.DOColor(inactiveQuestColor, 0.2f);
                oi.ResetCardCounter();
                break;

            case SidePanels.crisisPanel:
                sidePanelCrisis.SetActive(true);
                crisisTabIcon.DOColor(activeCrisisColor, 0.2f);
                sidePanelQuest.SetActive(false);
                questTabIcon.DOColor(inactiveQuestColor, 0.2f);
                sidePanelSecQuest.SetActive(false);
                secQuestTabIcon.DOColor(inactiveQuestColor, 0.2f);
                // Each tab change also resets the objective inspector's card counter.
                oi.ResetCardCounter();
                break;

            case SidePanels.primaryQuestPanel:
                sidePanelQuest.SetActive(true);
                questTabIcon.DOColor(activeQuestColor, 0.2f);
                sidePanelCrisis.SetActive(false);
                crisisTabIcon.DOColor(inactiveCrisisColor, 0.2f);
                sidePanelSecQuest.SetActive(false);
                secQuestTabIcon.DOColor(inactiveQuestColor, 0.2f);
                oi.ResetCardCounter();
                break;

            case SidePanels.secondaryQuestPanel:
                sidePanelSecQuest.SetActive(true);
                secQuestTabIcon.DOColor(activeQuestColor, 0.2f);
                sidePanelQuest.SetActive(false);
                questTabIcon.DOColor(inactiveQuestColor, 0.2f);
                sidePanelCrisis.SetActive(false);
                crisisTabIcon.DOColor(inactiveCrisisColor, 0.2f);
                oi.ResetCardCounter();
                break;
        }
    }

    public Tween OpenFullscreenPanel(FullScreenPanels panel)
    {
        if (panel != fullscreenPanelTab)
        {
            // A different tab opens the closed panel or switches tabs on the open one; the toggle
            // returns null for a switch.
            return  ToggleFullscreenPanel(panel);
        }
        // Asking for the tab already shown would close it through the toggle, so this returns a
        // zero-duration tween toward local x 0 on this object instead.
        return transform.DOLocalMoveX(0f, 0f);
    }

    public Tween CloseFullscreenPanel()
    {
        if (fullscreenSidePanelEnabled)
        {
            // Toggling with the current tab always takes the close branch.
            return ToggleFullscreenPanel(fullscreenPanelTab);
        }
        return transform.DOLocalMoveX(0f, 0f);
    }

    public Tween ToggleFullscreenPanel(FullScreenPanels panel)
    {
        Tween tween = null;

        if (!fullscreenSidePanelEnabled)
        {
            // Opening slides the panel to x 0, and closing slides it to x -1970.
            tween = fullscreenPanel.transform.DOLocalMovePunch(new Vector3(0, fullscreenPanel.transform.localPosition.y, 0), 0.2f);
            SwitchFullscreenPanelTab(panel);
            fullscreenSidePanelEnabled = true;
            fullscreenPanelTab = panel;

            // Failsafe for overlaping
            if (sidePanelEnabled)
            {
                // Toggling with the current side tab takes its close branch, and that branch does
                // not touch the fullscreen panel.
                ToggleSidePanel(sidePanelTab);
            }
        }

        else if (fullscreenSidePanelEnabled && panel == fullscreenPanelTab)
        {
            tween = fullscreenPanel.transform.DOLocalMovePunch(new Vector3(-1970, fullscreenPanel.transform.localPosition.y, 0), 0.2f);
            fullscreenSidePanelEnabled = false;
            SwitchFullscreenPanelTab(FullScreenPanels.reset);
            fullscreenPanelTab = FullScreenPanels.reset;
        }

        else if (fullscreenSidePanelEnabled && panel != fullscreenPanelTab)
        {
            // As with the side panel, a tab switch plays no slide and returns null.
            SwitchFullscreenPanelTab(panel);
            fullscreenPanelTab = panel; 
        }

        return tween;
    }

    void SwitchFullscreenPanelTab(FullScreenPanels panel)
    {
        switch (panel)
        {
            case FullScreenPanels.reset:
                // Closing both runs HQ cleanup and clears the card expander.
                OpenHQ(false);
				OpenPartyInspector(false);
                break;

            case FullScreenPanels.hq:
                OpenHQ(true);
				OpenPartyInspector(false);
                break;

            case FullScreenPanels.party:
				OpenPartyInspector(true);
                OpenHQ(false);
                break;
        }
    }

    public void MenuToggleAnimation()
	{
		// The flag flips first, so the checks below test the new state.
		menuEnabled = !menuEnabled;

		Sequence animation;

		if (!menuEnabled)
		{
			animation = menuPanel.transform.DOLocalMovePunch (new Vector3 (0, 1300, 0), 0.2f);
		}

		else
		{
			animation = menuPanel.transform.DOLocalMovePunch (new Vector3 (0, 0, 0), 0.2f);
		}

		if (!menuEnabled) 
		{
			// Only closing hides the object, once the slide to y 1300 completes.
			animation.OnComplete (() => {
					menuPanel.gameObject.SetActive(false);
			});
		}
	}

	public void ButtonClickHQ()
	{
        // Panel clicks are ignored while dice are being rolled.
        if (dieRollView.activeSelf)
        {
            return;
        }

        ToggleFullscreenPanel(FullScreenPanels.hq);
        // The tutorial is asked for even when this click closed the panel.
        TutorialManager.ShowTutorial("hq_view");
    }

	public void ButtonClickParty()
    {
        if (dieRollView.activeSelf)
        {
            return;
        }

        ToggleFullscreenPanel(FullScreenPanels.party);
    }
  
	public void ButtonClickCrisis()
	{
        if (dieRollView.activeSelf)
        {
            return;
        }

        ToggleSidePanel(SidePanels.crisisPanel);
        TutorialManager.ShowTutorial("crisis_panel");
	}

	public void ButtonClickPrimaryQuest()
	{
        if (dieRollView.activeSelf)
        {
            return;
        }


        ToggleSidePanel(SidePanels.primaryQuestPanel);
        TutorialManager.ShowTutorial("primary_project_panel");
    }

	public void ButtonClickSecondaryQuest()
	{
        if (dieRollView.activeSelf)
        {
            return;
        }


        ToggleSidePanel(SidePanels.secondaryQuestPanel);
        TutorialManager.ShowTutorial("secondary_project_panel");
    }

    public void EnableElementsInDiceRollView(bool enabled)
    {
        EnableCornerInfoPanel(enabled);
        // rightSidePanel is activated whatever the argument is, while the corner panel and the
        // inspector's button objects follow enabled.
        rightSidePanel.SetActive(true);
        foreach (var b in oi.buttons)
        {
            b.SetActive(enabled);
        }
    }
}
