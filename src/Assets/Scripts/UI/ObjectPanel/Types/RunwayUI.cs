/*
 * Shows and edits one runway in the object panel. Initialize caches the panel's child controls and
 * fills the operation dropdown once; LoadDisplay then binds a RunwayModel, spawns the action
 * buttons and copies the model's settings into the controls; UpdatePanel refreshes text, colours
 * and buttons from the model. Button, dropdown and slider callbacks write straight back into the
 * bound model, so Initialize must run before LoadDisplay, and LoadDisplay before any control is
 * used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class RunwayUI : MonoBehaviour, IObjectPanel
{
    public RunwayModel rm;

    private Text statusText;
    private Text lengthText;

    private Slider conditionPercentageSlider;
    private Image conditionSliderImage;
    private Text conditionPercentageText;

    private Text operationsCostText;
    private Text flightsInPatternText;

    private Button upgradeRunwayButton;

    private Button repairRunwayButton;

    private Button closeRunwayButton;
    private Button demolishRunwayButton;

    private Text closeRunwayButtonText;
    private Text repairRunwayButtonText;

    public StructureUpgradeUI runwayUpgradePanel;

    private Dropdown operationDropdown;

    private Transform upgradePanelTransform;

    private AircraftTypeSlidersUI aircraftTypeSliders;

    public void Initialize()
    {
        Transform display = transform.Find("DataDisplay");
        Transform information = transform.Find("InformationPanel").Find("List");

        Transform interactionDisplay = display.Find("InteractionDisplay");
        // The two slider callbacks are handed over here and fire later against whatever model rm
        // holds at that time.
        aircraftTypeSliders = new AircraftTypeSlidersUI(interactionDisplay, ChangeGASliderValue, ChangeCommercialSliderValue);

        statusText = information.Find("StatusRow").Find("StatusValueText").GetComponent<Text>();
        lengthText = information.Find("LengthText").GetComponent<Text>();

        operationsCostText = information.Find("OperationsCostText").GetComponent<Text>();
        flightsInPatternText = information.Find("FlightsInPatternText").GetComponent<Text>();

        Transform conditionField = display.Find("TearPercentage");
        conditionPercentageSlider = conditionField.GetComponentInChildren<Slider>();
        conditionPercentageText = conditionField.Find("SliderText").GetComponent<Text>();
        conditionSliderImage = conditionPercentageSlider.fillRect.GetComponent<Image>();

        upgradePanelTransform = transform.Find("UpgradePanelPlaceholder");

        operationDropdown = display.Find("RunwayOperationDropdown").GetComponent<Dropdown>();
        operationDropdown.onValueChanged.AddListener(delegate (int index) {
            SetDropDownIndex(index);
        });

        List<string> names = new List<string>();
        // Option names come from Enum.GetValues in its order; SetDropDownIndex maps a chosen
        // position back through the same call, so option i and enum value i stay matched.
        List<Enums.RunwayOperationTypes> aircraftActionTypes = Enum.GetValues(typeof(Enums.RunwayOperationTypes)).Cast<Enums.RunwayOperationTypes>().ToList<Enums.RunwayOperationTypes>();
        for (int i = 0; i < aircraftActionTypes.Count; i++)
        {
            names.Add(aircraftActionTypes[i].ToString());
        }
        operationDropdown.AddOptions(names);
        // This caption only lasts until the first UpdateButtons, which replaces it with the
        // current operation name.
        operationDropdown.captionText.text = "Runway Operation Types";

    }

    public void LoadDisplay(RunwayModel rm)
    {
        // rm is set before the controls below are changed, so any change callback they raise
        // writes to the newly bound runway.
        this.rm = rm;

        ObjectPanelUI.Instance.Width = 200;

        // The buttons are created anew on each load through ObjectPanelUI, and their references
        // here are replaced each time.
        closeRunwayButton = ObjectPanelUI.Instance.SpawnButton("CLOSE RUNWAY", Singleton<DataPlaceholderColors>.Instance.defaultButtonColorRed, ToggleRunwayActivation, true);
        closeRunwayButtonText = closeRunwayButton.GetComponentInChildren<Text>();

        upgradeRunwayButton = ObjectPanelUI.Instance.SpawnButton("UPGRADES", Singleton<DataPlaceholder>.Instance.whiteColor, DisplayUpgrades, true);

        repairRunwayButton = ObjectPanelUI.Instance.SpawnButton("REPAIR ($10000)", Singleton<DataPlaceholder>.Instance.whiteColor, RepairRunway, true);
        repairRunwayButtonText = repairRunwayButton.GetComponentInChildren<Text>();

        demolishRunwayButton = ObjectPanelUI.Instance.SpawnButton("DEMOLISH", Singleton<DataPlaceholder>.Instance.whiteColor, ShowDemolishUI, true);

        //hide upgradePanel if it is open
        StructureUpgradeUI.Instance.HidePanel();

        // The sliders work as on/off switches: 1 means the aircraft class is accepted, 0 means it
        // is not.
        if (rm.acceptGA)
        {
            aircraftTypeSliders.GAValue = 1;
        }
        else
        {
            aircraftTypeSliders.GAValue = 0;
        }

        if (rm.acceptCommercial)
        {
            aircraftTypeSliders.CommValue = 1;
        }
        else
        {
            aircraftTypeSliders.CommValue = 0;
        }

        // The enum value is used directly as the dropdown position.
        operationDropdown.value = (int)rm.runwayOperationTypes;

        gameObject.SetActive(true);
    }

    public void UpdatePanel()
    {
        // UpdateButtons carries its own null check, so it is safe to run before the guard below.
        UpdateButtons();

        if (rm != null)
        {
            if (rm.isActivated)
            {
                statusText.text = "OPEN";
                statusText.color = Singleton<DataPlaceholderColors>.Instance.brightGreenColor;
            }
            else
            {
                statusText.text = "CLOSED";
                statusText.color = Singleton<DataPlaceholderColors>.Instance.brightRedColor;
            }

            flightsInPatternText.text = "FLIGHTS IN PATTERN: " + rm.GetCurrentInQueue().ToString();

            // Condition is a 0 to 1 fraction; for example 0.73 gives a slider value of 73 and the
            // text "73 %".
            conditionPercentageSlider.value = rm.Condition * 100;
            // The fill colour runs from red to green by the slider's fraction of its maximum; with
            // a maximum of 100 and a value of 73 that is 0.73.
            conditionSliderImage.color = Utils.BrightRedToGreenLerp(conditionPercentageSlider.value / conditionPercentageSlider.maxValue);
            conditionPercentageText.text = (rm.Condition * 100).ToString("F0") + " %";
            // "N0" adds group separators with no decimals, so 12500 shows as 12,500 under a
            // culture that groups with commas.
            operationsCostText.text = "OPERATIONAL COSTS: " + rm.OperationsCost.ToString("N0") + " $/H";
            lengthText.text = "LENGTH: " + rm.LengthAsString;
        }
    }

    private void UpdateButtons()
    {
        if (rm != null)
        {
            // Repair is offered only while the runway is below full condition; at 1 the button is
            // disabled.
            if (rm.Condition < 1f)
            {
                repairRunwayButton.interactable = true;
                repairRunwayButtonText.text = "REPAIR (" + rm.GetRepairCost() + "$)";
            }
            else
            {
                repairRunwayButton.interactable = false;
                repairRunwayButtonText.text = "RUNWAY REPAIRED";
            }

            //ActivateRunwayToggler
            if (rm.isActivated)
            {
                closeRunwayButton.image.color = Singleton<DataPlaceholderColors>.Instance.defaultButtonColorRed;
                closeRunwayButtonText.text = "CLOSE RUNWAY";
            }
            else
            {
                closeRunwayButton.image.color = Singleton<DataPlaceholderColors>.Instance.defaultButtonColorGreen;
                closeRunwayButtonText.text = "OPEN RUNWAY";
            }

            // The dropdown is re-synced from the model on every refresh, so a change made
            // elsewhere shows here too.
            operationDropdown.value = (int)rm.runwayOperationTypes;
            operationDropdown.captionText.text = rm.runwayOperationTypes.ToString();
        }
    }

    public void HidePanel()
    {
        // Only the open dropdown list is closed; the panel object itself stays as it is.
        operationDropdown.Hide();
    }

    private void ToggleRunwayActivation()
    {
        if (rm != null)
        {
            if (rm.isActivated)
            {
                rm.ToggleActivation(false);
            }
            else
            {
                rm.ToggleActivation(true);
            }
        }
        // Refreshes at once so the status text and the button colour follow the new state without
        // waiting for the next update.
        UpdatePanel();
    }

    private void DisplayUpgrades()
    {
        // The list is rebuilt for this runway before the panel is toggled, so it never shows
        // another object's options.
        StructureUpgradeUI.Instance.SetUpgradePanel((RunwayModel)rm);
        StructureUpgradeUI.Instance.TogglePanel(upgradePanelTransform);
    }

    private void RepairRunway()
    {
         if (rm != null)
         {
             rm.RepairRunway();
         }
         UpdatePanel();
    }

    private void ShowDemolishUI()
    {
        // Demolition needs an empty queue and a closed runway, checked in that order; only when
        // both hold is the player asked to confirm.
        if (rm.AircraftQueueLength > 0)
        {
            DialogPanel.Instance.ShowMessagePanel("Can not demolish runway as there are aircraft in takeoff or landing queue. Close runway first!");
        }
        else if (rm.isActivated)
        {
            DialogPanel.Instance.ShowMessagePanel("Can not demolish active runway. Close runway first!");
        }
        else
        {
            DialogPanel.Instance.ShowQuestionPanel(DemolishRunway, "Are you sure you want to demolish this runway?", true);
        }
    }

    private void DemolishRunway(bool value)
    {
        // The dialog passes the player's answer; on a no nothing happens.
        if (value)
        {
            DemolitionController.Instance.DemolishSinglePlaceableObject(rm);
            ObjectPanelUI.Instance.HidePanel();
        }
    }

    private void SetDropDownIndex(int index)
    {
        Enums.RunwayOperationTypes index2 = (Enums.RunwayOperationTypes)Enum.GetValues(typeof(Enums.RunwayOperationTypes)).GetValue(index);
        if (rm != null)
        {
            rm.runwayOperationTypes = index2;
        }     
    }

    /// <summary>
    /// The GA flag changes only while the GA slider is interactable; the commercial flag below has
    /// no such check.
    /// </summary>
    private void ChangeGASliderValue()
    {
        if (aircraftTypeSliders.GAInteractable)
        {
            if (aircraftTypeSliders.GAValue == 1)
            {
                rm.acceptGA = true;
            }
            else
            {
                rm.acceptGA = false;
            }
        }
    }

    private void ChangeCommercialSliderValue()
    {
        if (aircraftTypeSliders.CommValue == 1)
        {
            rm.acceptCommercial = true;
        }
        else
        {
            rm.acceptCommercial = false;
        }
    }
}
