/*
 * Drives the object panel for a single stand. Initialize caches the panel's text, image and slider
 * components by looking up fixed child names. LoadDisplay binds a StandModel, builds the action
 * buttons, status messages, connection lines and aircraft-type sliders, and then calls
 * UpdatePanel. UpdatePanel redraws the status, the condition bar and the turnaround progress rows
 * from the stand's current flight. Button and slider callbacks change the stand and then rebuild
 * only the parts that depend on what changed. Initialize must run before LoadDisplay, because
 * every other method relies on the cached references and on the stand field that LoadDisplay sets.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StandUI : MonoBehaviour, IObjectPanel
{
    /// <summary>
    /// The stand currently shown. LoadDisplay assigns it, and every other method reads it, so none
    /// of them can run before the first LoadDisplay call.
    /// </summary>
    public StandModel stand;

    /// <summary>
    /// Shows OPEN, CLOSED or TURNAROUND IN PROGRESS. UpdatePanel rewrites both its text and its
    /// colour on each call.
    /// </summary>
    Text statusText;

    Text sizeText;

    /// <summary>
    /// Shows the stand's condition on a 0-100 scale. UpdatePanel sets it from the condition
    /// fraction multiplied by 100, and the fill colour is derived from it.
    /// </summary>
    Slider conditionPercentageSlider;
    Text conditionPercentageText;
    Image conditionSliderImage;
    /// <summary>
    /// Each turnaround row keeps up to three references: an indicator light image, a progress data
    /// text for counts or percentages, and a label text. The cleaning, catering and de-icing rows
    /// have only a light and a label.
    /// </summary>
    Image deboardingProgressIndicatorImage;
    Text deboardingProgressDataText;
    Text deboardingProgressText;
    Image serviceRoundProgressIndicatorImage;
    Text serviceRoundProgressDataText;
    Text serviceRoundProgressText;
    Image cargoUnloadingProgressIndicatorImage;
    Text cargoUnloadingProgressDataText;
    Text cargoUnloadingProgressText;
    Image refuelingProgressIndicatorImage;
    Text refuelingProgressDataText;
    Text refuelingProgressText;
    Image maintenanceProgressIndicatorImage;
    Text maintenanceProgressDataText;
    Text maintenanceProgressText;
    Image cleaningProgressIndicatorImage;
    Text cleaningProgressText;
    Image cateringProgressIndicatorImage;
    Text cateringProgressText;
    Image deIcingProgressIndicatorImage;
    Text deIcingProgressText;
    Image cargoLoadingProgressIndicatorImage;
    Text cargoLoadingProgressDataText;
    Text cargoLoadingProgressText;
    Image boardingProgressIndicatorImage;
    Text boardingProgressDataText;
    Text boardingProgressText;

    /// <summary>
    /// Container for all turnaround rows. UpdatePanel shows it only while the stand reports a
    /// turnaround in progress.
    /// </summary>
    Transform turnaroundDisplay;
    /// <summary>
    /// Anchor transform passed to StructureUpgradeUI so the upgrade panel opens at the
    /// placeholder's position inside this panel.
    /// </summary>
    Transform upgradePanelTransformReference;

    /// <summary>
    /// Wraps the GA and commercial sliders found under InteractionDisplay. Its values are 1 for
    /// accepted and 0 for not accepted.
    /// </summary>
    AircraftTypeSlidersUI aircraftTypeSliders;

    List<PlaceableObject> collidingObjects;
    PlaceableObject tempConnectionObject;

    /// <summary>
    /// Resolves and caches every component the panel writes to, using fixed child names under
    /// DataDisplay, InteractionDisplay and TurnaroundDisplay. Transform.Find returns null for a
    /// missing child, so a renamed object in the hierarchy makes the chained Find or GetComponent
    /// call throw here.
    /// </summary>
    public void Initialize()
    {
        Transform dataDisplay = transform.Find("DataDisplay");
        Transform interactionDisplay = transform.Find("InteractionDisplay");
        // The slider wrapper receives the two change handlers, so moving a slider calls
        // ChangeGASliderValue or ChangeCommercialSliderValue on this instance.
        this.aircraftTypeSliders = new AircraftTypeSlidersUI(
            interactionDisplay,
            ChangeGASliderValue,
            ChangeCommercialSliderValue
        );
        this.upgradePanelTransformReference = transform.Find("UpgradePanelPlaceholder");
        this.statusText = dataDisplay.Find("StatusText").GetComponent<Text>();
        this.sizeText = dataDisplay.Find("SizeText").GetComponent<Text>();
        this.conditionPercentageText = dataDisplay.Find("DamagePercentage").Find("SliderText").GetComponent<Text>();
        this.conditionPercentageSlider = dataDisplay.Find("DamagePercentage").GetComponentInChildren<Slider>();
        // The Image on the slider's fill rect is cached so UpdatePanel can recolour the bar from
        // red to green as the condition changes.
        this.conditionSliderImage = this.conditionPercentageSlider.fillRect.GetComponent<Image>();
        this.turnaroundDisplay = transform.Find("TurnaroundDisplay");
        // Each row under TurnaroundProgressList has children named IndicationLight, ProgressText
        // and Text. The lines below pick these out row by row.
        Transform turnaroundProgressList = this.turnaroundDisplay.Find("TurnaroundProgressList");
        this.deboardingProgressIndicatorImage = turnaroundProgressList.Find("DeboardingProgress").Find("IndicationLight").GetComponent<Image>();
        this.deboardingProgressDataText = turnaroundProgressList.Find("DeboardingProgress").Find("ProgressText").GetComponent<Text>();
        this.deboardingProgressText = turnaroundProgressList.Find("DeboardingProgress").Find("Text").GetComponent<Text>();
        this.serviceRoundProgressIndicatorImage = turnaroundProgressList.Find("ServiceRoundProgress").Find("IndicationLight").GetComponent<Image>();
        this.serviceRoundProgressDataText = turnaroundProgressList.Find("ServiceRoundProgress").Find("ProgressText").GetComponent<Text>();
        this.serviceRoundProgressText = turnaroundProgressList.Find("ServiceRoundProgress").Find("Text").GetComponent<Text>();
        this.cargoUnloadingProgressIndicatorImage = turnaroundProgressList.Find("CargoUnloadingProgress").Find("IndicationLight").GetComponent<Image>();
        this.cargoUnloadingProgressDataText = turnaroundProgressList.Find("CargoUnloadingProgress").Find("ProgressText").GetComponent<Text>();
        this.cargoUnloadingProgressText = turnaroundProgressList.Find("CargoUnloadingProgress").Find("Text").GetComponent<Text>();
        this.refuelingProgressIndicatorImage = turnaroundProgressList.Find("RefuelingProgress").Find("IndicationLight").GetComponent<Image>();
        this.refuelingProgressDataText = turnaroundProgressList.Find("RefuelingProgress").Find("ProgressText").GetComponent<Text>();
        this.refuelingProgressText = turnaroundProgressList.Find("RefuelingProgress").Find("Text").GetComponent<Text>();
        this.maintenanceProgressIndicatorImage = turnaroundProgressList.Find("MaintenanceProgress").Find("IndicationLight").GetComponent<Image>();
        this.maintenanceProgressDataText = turnaroundProgressList.Find("MaintenanceProgress").Find("ProgressText").GetComponent<Text>();
        this.maintenanceProgressText = turnaroundProgressList.Find("MaintenanceProgress").Find("Text").GetComponent<Text>();
        this.cleaningProgressIndicatorImage = turnaroundProgressList.Find("CleaningProgress").Find("IndicationLight").GetComponent<Image>();
        this.cleaningProgressText = turnaroundProgressList.Find("CleaningProgress").Find("Text").GetComponent<Text>();
        this.cateringProgressIndicatorImage = turnaroundProgressList.Find("CateringProgress").Find("IndicationLight").GetComponent<Image>();
        this.cateringProgressText = turnaroundProgressList.Find("CateringProgress").Find("Text").GetComponent<Text>();
        this.deIcingProgressIndicatorImage = turnaroundProgressList.Find("DeIcingProgress").Find("IndicationLight").GetComponent<Image>();
        this.deIcingProgressText = turnaroundProgressList.Find("DeIcingProgress").Find("Text").GetComponent<Text>();
        this.cargoLoadingProgressIndicatorImage = turnaroundProgressList.Find("CargoLoadingProgress").Find("IndicationLight").GetComponent<Image>();
        this.cargoLoadingProgressDataText = turnaroundProgressList.Find("CargoLoadingProgress").Find("ProgressText").GetComponent<Text>();
        this.cargoLoadingProgressText = turnaroundProgressList.Find("CargoLoadingProgress").Find("Text").GetComponent<Text>();
        this.boardingProgressIndicatorImage = turnaroundProgressList.Find("BoardingProgress").Find("IndicationLight").GetComponent<Image>();
        this.boardingProgressDataText = turnaroundProgressList.Find("BoardingProgress").Find("ProgressText").GetComponent<Text>();
        this.boardingProgressText = turnaroundProgressList.Find("BoardingProgress").Find("Text").GetComponent<Text>();
    }

    /// <summary>
    /// Binds the panel to a stand and shows it. The stand is assigned first because the three Load
    /// methods and UpdatePanel all read this.stand, and the size text and status follow from it.
    /// </summary>
    public void LoadDisplay(StandModel stand)
    {
        // Must come before the Load calls, which would otherwise build buttons and lines for the
        // previously shown stand.
        this.stand = stand;
        LoadButtonsAndMessages();
        LoadConnectionLines();
        // Sliders are set from the stand's acceptGA and acceptCommercial flags each time a stand
        // is loaded.
        LoadSliders();
        // Set the text to current size
        if (stand.size == Enums.ThreeStepScale.Large)
        {
            // If size matches none of the three values, none of these branches runs and sizeText
            // keeps whatever the previously shown stand left in it.
            this.sizeText.text = "SIZE: LARGE";
        }
        else if (stand.size == Enums.ThreeStepScale.Medium)
        {
            this.sizeText.text = "SIZE: MEDIUM";
        }
        else if (stand.size == Enums.ThreeStepScale.Small)
        {
            this.sizeText.text = "SIZE: SMALL";
        }
        // Closes any upgrade panel still open before this panel is activated and filled.
        StructureUpgradeUI.Instance.HidePanel();
        this.gameObject.SetActive(true);
        // Fills status, condition and progress immediately so the panel does not first appear with
        // stale values.
        UpdatePanel();
    }

    /// <summary>
    /// Rebuilds every spawned button and message for the stand. It destroys all existing children
    /// first, so it can be called repeatedly without creating duplicates. The commercial-only
    /// section covers baggage bay status, baggage bay connection buttons and security status, and
    /// is built only when the stand accepts commercial flights.
    /// </summary>
    void LoadButtonsAndMessages()
    {
        // Clears the previous set. Every caller relies on this to replace the buttons, not add to
        // them.
        ObjectPanelUI.Instance.DestoryAllObjectPanelUIPrefabChildren();

        // The activation button's label and colour reflect the current state, and both variants
        // call ToggleStandActivation.
        if (stand.isActivated)
        {
            ObjectPanelUI.Instance.SpawnButton("CLOSE STAND", DataPlaceholderColors.Instance.defaultButtonColorRed, ToggleStandActivation,
                true);
        }
        else
        {
            ObjectPanelUI.Instance.SpawnButton("OPEN STAND", DataPlaceholderColors.Instance.defaultButtonColorGreen, ToggleStandActivation,
                true);
        }

        ObjectPanelUI.Instance.SpawnButton("UPGRADES", DataPlaceholder.Instance.whiteColor, PerformDisplayUpgrades,
            true);

        ObjectPanelUI.Instance.SpawnButton("DEMOLISH", DataPlaceholder.Instance.whiteColor, ShowDemolishUI,
            true);

        // Condition is a fraction where 1 means fully repaired, as the multiplication by 100 in
        // UpdatePanel shows. Any value below 1 offers a repair priced by GetRepairCost.
        if (stand.Condition < 1)
        {
            ObjectPanelUI.Instance.SpawnButton("REPAIR (" + stand.GetRepairCost() + "$)", DataPlaceholder.Instance.whiteColor, RepairStand,
            true);
        }
        else
        {
            // At full condition the button is still spawned, but its last argument is false
            // instead of true as on every other button.
            ObjectPanelUI.Instance.SpawnButton("REPAIRED", DataPlaceholder.Instance.whiteColor, RepairStand,
            false);
        }

        ObjectPanelUI.Instance.SpawnButton("SET PUSHBACK POINT", DataPlaceholder.Instance.whiteColor, ConnectToPushBackPoint,
            true);

        // Baggage and security messages only matter for commercial stands, so GA-only stands get
        // none of the rest of this method.
        if (stand.acceptCommercial)
        {
            // Baggage handling status
            if (stand.isActivated)
            {
                if (AirportController.Instance.AirportData.baggageHandlingSystemEnabled)
                {
                    // A null or empty reference ID both count as having no baggage bay connected.
                    if (stand.connectedCargoBayReferenceID == null || stand.connectedCargoBayReferenceID.Equals(string.Empty))
                    {
                        ObjectPanelUI.Instance.SpawnMessageDisplay("Baggage Bay Connection", "This stand is not connected to a baggage bay and cannot transfer baggage.",
                            DataPlaceholderColors.Instance.flatRedColor);
                    }
                    else
                    {
                        ObjectPanelUI.Instance.SpawnMessageDisplay("Baggage Bay Connection", "This stand is connected to a baggage bay and can transfer baggage.",
                            DataPlaceholderColors.Instance.flatGreenColor);
                    }
                }
                else
                {
                    ObjectPanelUI.Instance.SpawnMessageDisplay("Baggage Bay Connection", "Airport baggage handling service is disabled. This stand cannot transfer baggage.",
                        DataPlaceholder.Instance.lightGreyColor);
                }
            }
            else
            {
                ObjectPanelUI.Instance.SpawnMessageDisplay("Baggage Bay Connection", "This stand is deactivated and cannot transfer baggage.",
                    DataPlaceholderColors.Instance.flatRedColor);
            }

            // Baggage connection button
            if (AirTrafficController.Instance.GetNbrOfFlightsScheduledForStand(stand.GetReferenceID()) == 0)
            {
                // With no bay, only CONNECT is offered. With a bay, both RECONNECT, which reuses
                // the same connect flow, and CLEAR are offered.
                if (stand.connectedCargoBayReferenceID == null || stand.connectedCargoBayReferenceID.Equals(string.Empty))
                {
                    ObjectPanelUI.Instance.SpawnButton("CONNECT BAGGAGE BAY", DataPlaceholder.Instance.whiteColor, ConnectToCargoBay,
                        true);
                }
                else
                {
                    ObjectPanelUI.Instance.SpawnButton("RECONNECT BAGGAGE BAY", DataPlaceholder.Instance.whiteColor, ConnectToCargoBay,
                        true);
                    ObjectPanelUI.Instance.SpawnButton("CLEAR BAGGAGE BAY", DataPlaceholder.Instance.whiteColor, RemoveCargoBayConnection,
                        true);
                }
            }
            else
            {
                ObjectPanelUI.Instance.SpawnMessageDisplay("Baggage Bay Connection", "Can't change baggage bay connection with scheduled flights.",
                    DataPlaceholderColors.Instance.flatRedColor);
            }

            // Security Station
            if (stand.isActivated)
            {
                if (!stand.HasConnectedSecurityStation)
                {
                    ObjectPanelUI.Instance.SpawnMessageDisplay("Security Connection", "This stand is not connected to a security station and cannot transfer passengers.",
                        DataPlaceholderColors.Instance.flatRedColor);
                }
                else
                {
                    ObjectPanelUI.Instance.SpawnMessageDisplay("Security Connection", "This stand is connected to a security station and can transfer passengers.",
                        DataPlaceholderColors.Instance.flatGreenColor);
                }
            }
            else
            {
                ObjectPanelUI.Instance.SpawnMessageDisplay("Security Connection", "This stand is deactivated and cannot transfer passengers.",
                    DataPlaceholderColors.Instance.flatRedColor);
            }
        }
    }

    /// <summary>
    /// Redraws the map lines from the stand to its baggage bay, boarding desks and security
    /// stations, and enables the pushback point sprite. All existing lines are destroyed first.
    /// Lines are drawn only when the stand accepts commercial flights, and only for reference IDs
    /// that resolve to an object.
    /// </summary>
    void LoadConnectionLines()
    {
        // Every call starts from an empty set of lines, so toggling activation or changing
        // connections never leaves old lines behind.
        ConnectionLineHandler.Instance.DestroyAllConnectionLines();

        // Cargobay connection
        PlaceableObject cargoBayConnection = BuildingController.Instance.GetObjectByReferenceID<PlaceableObject>(stand.connectedCargoBayReferenceID);
        // A reference ID that no longer resolves gives null, and no line is drawn for it.
        if (stand.acceptCommercial && cargoBayConnection != null)
        {
            // Colour precedence: red if either end is deactivated, grey if the baggage system is
            // off, otherwise yellow. For example, an active stand and active bay with baggage
            // handling disabled draw grey.
            Color lineColor;
            if (!stand.isActivated || !cargoBayConnection.isActivated)
            {
                lineColor = DataPlaceholder.Instance.lightRedColor;
            }
            else if (!AirportController.Instance.AirportData.baggageHandlingSystemEnabled)
            {
                lineColor = DataPlaceholder.Instance.lightGreyColor;
            }
            else
            {
                lineColor = DataPlaceholder.Instance.yellowColor;
            }
            // The end point is looked up again by the same reference ID used for
            // cargoBayConnection above.
            ConnectionLineHandler.Instance.SpawnConnectionLine(stand.transform.position, BuildingController.Instance.GetObjectByReferenceID<PlaceableObject>(stand.connectedCargoBayReferenceID).transform.position, lineColor);
        }

        // Boarding Desk connection
        List<string> connectedBoardingDesks = stand.boardingDeskReferenceIDs;
        // One line per boarding desk ID that resolves. The acceptCommercial check is inside the
        // loop, so a GA-only stand still iterates the list but draws nothing.
        for (int i = 0; i < connectedBoardingDesks.Count; i++)
        {
            PlaceableObject boardingDeskConnection = BuildingController.Instance.GetObjectByReferenceID<PlaceableObject>(connectedBoardingDesks[i]);
            if (stand.acceptCommercial && boardingDeskConnection != null)
            {
                Color lineColor;
                // Red when either the stand or the desk is deactivated, light green when both are
                // active.
                if (!stand.isActivated || !boardingDeskConnection.isActivated)
                {
                    lineColor = DataPlaceholder.Instance.lightRedColor;
                }
                else
                {
                    lineColor = DataPlaceholder.Instance.lightGreenColor;
                }
                ConnectionLineHandler.Instance.SpawnConnectionLine(stand.transform.position, boardingDeskConnection.transform.position, lineColor);
            }
        }

        // Security station connection
        List<string> connectedSecurityStations = stand.SecurityStations;
        // Same pattern as the boarding desks, but active pairs are drawn light blue.
        for (int i = 0; i < connectedSecurityStations.Count; i++)
        {
            PlaceableObject securityConnection = BuildingController.Instance.GetObjectByReferenceID<PlaceableObject>(connectedSecurityStations[i]);
            if (stand.acceptCommercial && securityConnection != null)
            {
                Color lineColor;
                if (!stand.isActivated || !securityConnection.isActivated)
                {
                    lineColor = DataPlaceholder.Instance.lightRedColor;
                }
                else
                {
                    lineColor = DataPlaceholder.Instance.lightBlueColor;
                }
                ConnectionLineHandler.Instance.SpawnConnectionLine(stand.transform.position, securityConnection.transform.position, lineColor);
            }
        }

        //Show pushback point on map
        stand.pushBackPointSprite.enabled = true;
    }

    /// <summary>
    /// Refreshes the live parts of the panel: panel width, turnaround container, status text,
    /// condition bar and the ten progress rows. It reads the stand and its CurrentFlight on each
    /// call and writes every value again. The progress rows are written only while the stand is
    /// handling a flight; otherwise they keep whatever was last written.
    /// </summary>
    public void UpdatePanel()
    {
        // Turnaround display
        if (stand.TurnaroundInProgress)
        {
            // Width 400 makes room for the turnaround list, and width 0 is used whenever no
            // turnaround is running.
            ObjectPanelUI.Instance.Width = 400;
            Utils.AttemptEnableDisableGameObject(this.turnaroundDisplay.gameObject, true);
        }
        else
        {
            ObjectPanelUI.Instance.Width = 0;
            Utils.AttemptEnableDisableGameObject(this.turnaroundDisplay.gameObject, false);
        }

        // Checking if the stand is operational and displaying the status.
        if (stand.isActivated)
        {
            // Both open states share the bright green colour. Only the text tells a running
            // turnaround apart from an idle open stand.
            if (stand.TurnaroundInProgress)
            {
                this.statusText.text = "STATUS: TURNAROUND IN PROGRESS";
            }
            else
            {
                this.statusText.text = "STATUS: OPEN";
            }
            this.statusText.color = DataPlaceholderColors.Instance.brightGreenColor;
        }
        else
        {
            this.statusText.text = "STATUS: CLOSED";
            this.statusText.color = DataPlaceholderColors.Instance.brightRedColor;
        }

        // Stand condition
        this.conditionPercentageSlider.value = stand.Condition * 100;
        // "N0" rounds to a whole number. For example, a condition of 0.876 gives a slider value of
        // 87.6 and the text "88%".
        this.conditionPercentageText.text = (stand.Condition * 100).ToString("N0") + "%";
        // The slider value divided by its maxValue gives the fraction passed to the red-to-green
        // lerp. For example, 87.6 out of 100 passes 0.876.
        this.conditionSliderImage.color = Utils.BrightRedToGreenLerp(this.conditionPercentageSlider.value / this.conditionPercentageSlider.maxValue);

        // Progress display
        if (stand.IsHandlingFlight)
        {
            // Service round progress
            if (stand.CurrentFlight.rampAgentServiceRequested)
            {
                this.serviceRoundProgressText.color = DataPlaceholder.Instance.whiteColor;
                if (stand.CurrentFlight.rampAgentServiceCompleted)
                {
                    this.serviceRoundProgressIndicatorImage.color = DataPlaceholderColors.Instance.brightGreenColor;
                    this.serviceRoundProgressText.text = "SERVICE ROUND COMPLETED";
                    this.serviceRoundProgressDataText.text = "100%";
                    this.serviceRoundProgressDataText.color = DataPlaceholderColors.Instance.brightGreenColor;
                }
                else if (stand.CurrentFlight.rampAgentServiceInProgress)
                {
                    this.serviceRoundProgressIndicatorImage.color = DataPlaceholder.Instance.orangeColor;
                    this.serviceRoundProgressText.text = "SERVICE ROUND IN PROGRESS";
                    // The cast to int truncates instead of rounding. For example, a
                    // serviceCondition of 0.876 shows "87%", unlike the rounded condition text
                    // above.
                    this.serviceRoundProgressDataText.text = (int)(stand.CurrentFlight.Aircraft.am.serviceCondition * 100) + "%";
                    this.serviceRoundProgressDataText.color = DataPlaceholder.Instance.orangeColor;
                }
                else
                {
                    this.serviceRoundProgressIndicatorImage.color = DataPlaceholderColors.Instance.brightRedColor;
                    this.serviceRoundProgressText.text = "SERVICE ROUND NOT STARTED";
                    this.serviceRoundProgressDataText.text = "0%";
                    this.serviceRoundProgressDataText.color = DataPlaceholderColors.Instance.brightRedColor;
                }
            }
            else
            {
                this.serviceRoundProgressIndicatorImage.color = Utils.GetTransparentColorByPercentage(DataPlaceholder.Instance.darkGreyColor, 0.25f);
                this.serviceRoundProgressText.text = "SERVICE ROUND NOT REQUESTED";
                this.serviceRoundProgressText.color = Utils.GetTransparentColorByPercentage(DataPlaceholder.Instance.whiteColor, 0.25f);
                this.serviceRoundProgressDataText.text = "0%";
                this.serviceRoundProgressDataText.color = Utils.GetTransparentColorByPercentage(DataPlaceholder.Instance.whiteColor, 0.25f);
            }

            // Refueling progress
            if (stand.CurrentFlight.refuelingRequested)
            {
                this.refuelingProgressText.color = DataPlaceholder.Instance.whiteColor;
                if (stand.CurrentFlight.refuelingCompleted)
                {
                    this.refuelingProgressIndicatorImage.color = DataPlaceholderColors.Instance.brightGreenColor;
                    this.refuelingProgressText.text = "REFUELING COMPLETED";
                    this.refuelingProgressDataText.text = "100%";
                    this.refuelingProgressDataText.color = DataPlaceholderColors.Instance.brightGreenColor;
                }
                else if (stand.CurrentFlight.refuelingInProgress)
                {
                    this.refuelingProgressIndicatorImage.color = DataPlaceholder.Instance.orangeColor;
                    this.refuelingProgressText.text = "REFUELING IN PROGRESS";
                    // The in-progress percentage comes from RequestedFuelPercentage. For example,
                    // 0.42 shows "42%".
                    this.refuelingProgressDataText.text = (int)(stand.CurrentFlight.RequestedFuelPercentage * 100) + "%";
                    this.refuelingProgressDataText.color = DataPlaceholder.Instance.orangeColor;
                }
                else
                {
                    this.refuelingProgressIndicatorImage.color = DataPlaceholderColors.Instance.brightRedColor;
                    this.refuelingProgressText.text = "REFUELING NOT STARTED";
                    this.refuelingProgressDataText.text = "0%";
                    this.refuelingProgressDataText.color = DataPlaceholderColors.Instance.brightRedColor;
                }
            }
            else
            {
                this.refuelingProgressIndicatorImage.color = Utils.GetTransparentColorByPercentage(DataPlaceholder.Instance.darkGreyColor, 0.25f);
                this.refuelingProgressText.text = "REFUELING NOT REQUESTED";
                this.refuelingProgressText.color = Utils.GetTransparentColorByPercentage(DataPlaceholder.Instance.whiteColor, 0.25f);
                this.refuelingProgressDataText.text = "0%";
                this.refuelingProgressDataText.color = Utils.GetTransparentColorByPercentage(DataPlaceholder.Instance.whiteColor, 0.25f);
            }

            // Maintenance progress
            if (stand.CurrentFlight.maintenanceRequested)
            {
                this.maintenanceProgressText.color = DataPlaceholder.Instance.whiteColor;
                if (stand.CurrentFlight.maintenanceCompleted)
                {
                    this.maintenanceProgressIndicatorImage.color = DataPlaceholderColors.Instance.brightGreenColor;
                    this.maintenanceProgressText.text = "MAINTENANCE COMPLETED";
                }
                else if (stand.CurrentFlight.maintenanceInProgress)
                {
                    this.maintenanceProgressIndicatorImage.color = DataPlaceholder.Instance.orangeColor;
                    this.maintenanceProgressText.text = "MAINTENANCE IN PROGRESS";
                }
                else
                {
                    this.maintenanceProgressIndicatorImage.color = DataPlaceholderColors.Instance.brightRedColor;
                    this.maintenanceProgressText.text = "MAINTENANCE NOT STARTED";
                }
            }
            else
            {
                this.maintenanceProgressIndicatorImage.color = Utils.GetTransparentColorByPercentage(DataPlaceholder.Instance.darkGreyColor, 0.25f);
                this.maintenanceProgressText.text = "MAINTENANCE NOT REQUESTED";
                this.maintenanceProgressText.color = Utils.GetTransparentColorByPercentage(DataPlaceholder.Instance.whiteColor, 0.25f);
                this.maintenanceProgressDataText.text = "0%";
                this.maintenanceProgressDataText.color = Utils.GetTransparentColorByPercentage(DataPlaceholder.Instance.whiteColor, 0.25f);
            }

            // Cleaning service progress
            if (stand.CurrentFlight.cleaningServiceRequested)
            {
                this.cleaningProgressText.color = DataPlaceholder.Instance.whiteColor;
                if (stand.CurrentFlight.cleaningServiceCompleted)
                {
                    this.cleaningProgressIndicatorImage.color = DataPlaceholderColors.Instance.brightGreenColor;
                    this.cleaningProgressText.text = "CLEANING COMPLETED";
                }
                else if (stand.CurrentFlight.cleaningServiceInProgress)
                {
                    this.cleaningProgressIndicatorImage.color = DataPlaceholder.Instance.orangeColor;
                    this.cleaningProgressText.text = "CLEANING IN PROGRESS";
                }
                else
                {
                    this.cleaningProgressIndicatorImage.color = DataPlaceholderColors.Instance.brightRedColor;
                    this.cleaningProgressText.text = "CLEANING NOT STARTED";
                }
            }
            else
            {
                this.cleaningProgressIndicatorImage.color = Utils.GetTransparentColorByPercentage(DataPlaceholder.Instance.darkGreyColor, 0.25f);
                this.cleaningProgressText.text = "CLEANING NOT REQUESTED";
                this.cleaningProgressText.color = Utils.GetTransparentColorByPercentage(DataPlaceholder.Instance.whiteColor, 0.25f);
            }

            // Catering progress
            if (stand.CurrentFlight.cateringServiceRequested)
            {
                this.cateringProgressText.color = DataPlaceholder.Instance.whiteColor;
                if (stand.CurrentFlight.cateringServiceCompleted)
                {
                    this.cateringProgressIndicatorImage.color = DataPlaceholderColors.Instance.brightGreenColor;
                    this.cateringProgressText.text = "CATERING COMPLETED";
                }
                else if (stand.CurrentFlight.cateringServiceInProgress)
                {
                    this.cateringProgressIndicatorImage.color = DataPlaceholder.Instance.orangeColor;
                    this.cateringProgressText.text = "CATERING IN PROGRESS";
                }
                else
                {
                    this.cateringProgressIndicatorImage.color = DataPlaceholderColors.Instance.brightRedColor;
                    this.cateringProgressText.text = "CATERING NOT STARTED";
                }
            }
            else
            {
                this.cateringProgressIndicatorImage.color = Utils.GetTransparentColorByPercentage(DataPlaceholder.Instance.darkGreyColor, 0.25f);
                this.cateringProgressText.text = "CATERING NOT REQUESTED";
                this.cateringProgressText.color = Utils.GetTransparentColorByPercentage(DataPlaceholder.Instance.whiteColor, 0.25f);
            }

            // De-Icing progress
            if (stand.CurrentFlight.deIcingRequested)
            {
                this.deIcingProgressText.color = DataPlaceholder.Instance.whiteColor;
                if (stand.CurrentFlight.deIcingCompleted)
                {
                    this.deIcingProgressIndicatorImage.color = DataPlaceholderColors.Instance.brightGreenColor;
                    this.deIcingProgressText.text = "DE-ICING COMPLETED";
                }
                else if (stand.CurrentFlight.deIcingInProgress)
                {
                    this.deIcingProgressIndicatorImage.color = DataPlaceholder.Instance.orangeColor;
                    this.deIcingProgressText.text = "DE-ICING IN PROGRESS";
                }
                else
                {
                    this.deIcingProgressIndicatorImage.color = DataPlaceholderColors.Instance.brightRedColor;
                    this.deIcingProgressText.text = "DE-ICING NOT STARTED";
                }
            }
            else
            {
                this.deIcingProgressIndicatorImage.color = Utils.GetTransparentColorByPercentage(DataPlaceholder.Instance.darkGreyColor, 0.25f);
                this.deIcingProgressText.text = "DE-ICING NOT REQUESTED";
                this.deIcingProgressText.color = Utils.GetTransparentColorByPercentage(DataPlaceholder.Instance.whiteColor, 0.25f);
            }

            // General aviation flights have no passengers or baggage handled here, so deboarding,
            // baggage unloading, baggage loading and boarding are all dimmed with "0/0" counts.
            if (stand.CurrentFlightIsGeneral)
            {
                // Deboarding progress
                this.deboardingProgressIndicatorImage.color = Utils.GetTransparentColorByPercentage(DataPlaceholder.Instance.darkGreyColor, 0.25f);
                this.deboardingProgressText.text = "DEBOARDING NOT REQUESTED";
                this.deboardingProgressText.color = Utils.GetTransparentColorByPercentage(DataPlaceholder.Instance.whiteColor, 0.25f);
                this.deboardingProgressDataText.text = "0/0";
                this.deboardingProgressDataText.color = Utils.GetTransparentColorByPercentage(DataPlaceholder.Instance.whiteColor, 0.25f);

                // Cargo unloading progress
                this.cargoUnloadingProgressIndicatorImage.color = Utils.GetTransparentColorByPercentage(DataPlaceholder.Instance.darkGreyColor, 0.25f);
                this.cargoUnloadingProgressText.text = "BAGGAGE UNLOADING NOT REQUESTED";
                this.cargoUnloadingProgressText.color = Utils.GetTransparentColorByPercentage(DataPlaceholder.Instance.whiteColor, 0.25f);
                this.cargoUnloadingProgressDataText.text = "0/0";
                this.cargoUnloadingProgressDataText.color = Utils.GetTransparentColorByPercentage(DataPlaceholder.Instance.whiteColor, 0.25f);

                // Cargo loading progress
                this.cargoLoadingProgressIndicatorImage.color = Utils.GetTransparentColorByPercentage(DataPlaceholder.Instance.darkGreyColor, 0.25f);
                this.cargoLoadingProgressText.text = "BAGGAGE LOADING NOT REQUESTED";
                this.cargoLoadingProgressText.color = Utils.GetTransparentColorByPercentage(DataPlaceholder.Instance.whiteColor, 0.25f);
                this.cargoLoadingProgressDataText.text = "0/0";
                this.cargoLoadingProgressDataText.color = Utils.GetTransparentColorByPercentage(DataPlaceholder.Instance.whiteColor, 0.25f);

                // Boarding Progress
                this.boardingProgressIndicatorImage.color = Utils.GetTransparentColorByPercentage(DataPlaceholder.Instance.darkGreyColor, 0.25f);
                this.boardingProgressText.text = "BOARDING NOT REQUESTED";
                this.boardingProgressText.color = Utils.GetTransparentColorByPercentage(DataPlaceholder.Instance.whiteColor, 0.25f);
                this.boardingProgressDataText.text = "0/0";
                this.boardingProgressDataText.color = Utils.GetTransparentColorByPercentage(DataPlaceholder.Instance.whiteColor, 0.25f);
            }
            else if (stand.CurrentFlightIsCommercial)
            {
                // Deboarding progress
                if (stand.CurrentFlight.deboardingCompleted)
                {
                    this.deboardingProgressIndicatorImage.color = DataPlaceholderColors.Instance.brightGreenColor;
                    this.deboardingProgressText.text = "DEBOARDING COMPLETED";
                    this.deboardingProgressDataText.text = (stand.CurrentFlight as CommercialFlightModel).totalNbrOfArrivingPassengers + "/" + (stand.CurrentFlight as CommercialFlightModel).totalNbrOfArrivingPassengers;
                    this.deboardingProgressDataText.color = DataPlaceholderColors.Instance.brightGreenColor;
                }
                else if (stand.CurrentFlight.deboardingInProgress)
                {
                    this.deboardingProgressIndicatorImage.color = DataPlaceholder.Instance.orangeColor;
                    this.deboardingProgressText.text = "DEBOARDING IN PROGRESS";
                    // Deboarded passengers are derived as arriving total minus passengers still
                    // onboard. For example, 150 arriving with 40 still onboard shows "110/150".
                    this.deboardingProgressDataText.text = ((stand.CurrentFlight as CommercialFlightModel).totalNbrOfArrivingPassengers - stand.CurrentFlight.Aircraft.am.OnboardPax) + "/" + (stand.CurrentFlight as CommercialFlightModel).totalNbrOfArrivingPassengers;
                    this.deboardingProgressDataText.color = DataPlaceholder.Instance.orangeColor;
                }
                else
                {
                    this.deboardingProgressIndicatorImage.color = DataPlaceholderColors.Instance.brightRedColor;
                    this.deboardingProgressText.text = "DEBOARDING NOT STARTED";
                    this.deboardingProgressDataText.text = "0/" + (stand.CurrentFlight as CommercialFlightModel).totalNbrOfArrivingPassengers;
                    this.deboardingProgressDataText.color = DataPlaceholderColors.Instance.brightRedColor;
                }

                // Boarding Progress
                if (stand.CurrentFlight.boardingCompleted)
                {
                    this.boardingProgressIndicatorImage.color = DataPlaceholderColors.Instance.brightGreenColor;
                    this.boardingProgressText.text = "BOARDING COMPLETED";
                    // Boarding shows passengers onboard against departing passengers, for example
                    // "75/180" midway. The completed branch uses the same formula.
                    this.boardingProgressDataText.text = stand.CurrentFlight.Aircraft.am.OnboardPax + "/" + (stand.CurrentFlight as CommercialFlightModel).totalNbrOfDepartingPassengers;
                    this.boardingProgressDataText.color = DataPlaceholderColors.Instance.brightGreenColor;
                }
                else if (stand.CurrentFlight.boardingInProgress)
                {
                    this.boardingProgressIndicatorImage.color = DataPlaceholder.Instance.orangeColor;
                    this.boardingProgressText.text = "BOARDING IN PROGRESS";
                    this.boardingProgressDataText.text = stand.CurrentFlight.Aircraft.am.OnboardPax + "/" + (stand.CurrentFlight as CommercialFlightModel).totalNbrOfDepartingPassengers;
                    this.boardingProgressDataText.color = DataPlaceholder.Instance.orangeColor;
                }
                else
                {
                    this.boardingProgressIndicatorImage.color = DataPlaceholderColors.Instance.brightRedColor;
                    this.boardingProgressText.text = "BOARDING NOT STARTED";
                    this.boardingProgressDataText.text = "0/" + (stand.CurrentFlight as CommercialFlightModel).totalNbrOfDepartingPassengers;
                    this.boardingProgressDataText.color = DataPlaceholderColors.Instance.brightRedColor;
                }

                // Cargo loading progress
                if (stand.CurrentFlight.cargoLoadingRequested)
                {
                    this.cargoLoadingProgressText.color = DataPlaceholder.Instance.whiteColor;
                    if (stand.CurrentFlight.cargoLoadingCompleted)
                    {
                        this.cargoLoadingProgressIndicatorImage.color = DataPlaceholderColors.Instance.brightGreenColor;
                        this.cargoLoadingProgressText.text = "BAGGAGE LOADING COMPLETED";
                        // Once loading is completed, the loaded count is shown on both sides, so
                        // the total no longer comes from the departure baggage list.
                        this.cargoLoadingProgressDataText.text = stand.CurrentFlight.Aircraft.am.LoadedCargo + "/" + stand.CurrentFlight.Aircraft.am.LoadedCargo;
                        this.cargoLoadingProgressDataText.color = DataPlaceholderColors.Instance.brightGreenColor;
                    }
                    else if (stand.CurrentFlight.cargoLoadingInitiated)
                    {
                        this.cargoLoadingProgressIndicatorImage.color = DataPlaceholder.Instance.orangeColor;
                        this.cargoLoadingProgressText.text = "BAGGAGE LOADING IN PROGRESS";
                        this.cargoLoadingProgressDataText.text = stand.CurrentFlight.Aircraft.am.LoadedCargo + "/" + (stand.CurrentFlight as CommercialFlightModel).departureBaggageReferenceList.Count;
                        this.cargoLoadingProgressDataText.color = DataPlaceholder.Instance.orangeColor;
                    }
                    else
                    {
                        this.cargoLoadingProgressIndicatorImage.color = DataPlaceholderColors.Instance.brightRedColor;
                        this.cargoLoadingProgressText.text = "BAGGAGE LOADING NOT STARTED";
                        this.cargoLoadingProgressDataText.text = "0/" + (stand.CurrentFlight as CommercialFlightModel).departureBaggageReferenceList.Count;
                        this.cargoLoadingProgressDataText.color = DataPlaceholderColors.Instance.brightRedColor;
                    }
                }
                else
                {
                    this.cargoLoadingProgressIndicatorImage.color = Utils.GetTransparentColorByPercentage(DataPlaceholder.Instance.darkGreyColor, 0.25f);
                    this.cargoLoadingProgressText.text = "BAGGAGE LOADING NOT REQUESTED";
                    this.cargoLoadingProgressText.color = Utils.GetTransparentColorByPercentage(DataPlaceholder.Instance.whiteColor, 0.25f);
                    this.cargoLoadingProgressDataText.text = "0/0";
                    this.cargoLoadingProgressDataText.color = Utils.GetTransparentColorByPercentage(DataPlaceholder.Instance.whiteColor, 0.25f);
                }

                // Cargo unloading progress
                if (stand.CurrentFlight.cargoUnloadingRequested)
                {
                    this.cargoUnloadingProgressText.color = DataPlaceholder.Instance.whiteColor;
                    if (stand.CurrentFlight.cargoUnloadingCompleted)
                    {
                        this.cargoUnloadingProgressIndicatorImage.color = DataPlaceholderColors.Instance.brightGreenColor;
                        this.cargoUnloadingProgressText.text = "BAGGAGE UNLOADING COMPLETED";
                        this.cargoUnloadingProgressDataText.text = stand.CurrentFlight.Aircraft.am.UnloadedCargo + "/" + stand.CurrentFlight.Aircraft.am.UnloadedCargo;
                        this.cargoUnloadingProgressDataText.color = DataPlaceholderColors.Instance.brightGreenColor;
                    }
                    else if (stand.CurrentFlight.cargoUnloadingInitiated)
                    {
                        this.cargoUnloadingProgressIndicatorImage.color = DataPlaceholder.Instance.orangeColor;
                        this.cargoUnloadingProgressText.text = "BAGGAGE UNLOADING IN PROGRESS";
                        this.cargoUnloadingProgressDataText.text = stand.CurrentFlight.Aircraft.am.UnloadedCargo + "/" + (stand.CurrentFlight as CommercialFlightModel).arrivalBaggageReferenceList.Count;
                        this.cargoUnloadingProgressDataText.color = DataPlaceholder.Instance.orangeColor;
                    }
                    else
                    {
                        this.cargoUnloadingProgressIndicatorImage.color = DataPlaceholderColors.Instance.brightRedColor;
                        this.cargoUnloadingProgressText.text = "BAGGAGE UNLOADING NOT STARTED";
                        this.cargoUnloadingProgressDataText.text = stand.CurrentFlight.Aircraft.am.UnloadedCargo + "/" + (stand.CurrentFlight as CommercialFlightModel).arrivalBaggageReferenceList.Count;
                        this.cargoUnloadingProgressDataText.color = DataPlaceholderColors.Instance.brightRedColor;
                    }
                }
                else
                {
                    this.cargoUnloadingProgressIndicatorImage.color = Utils.GetTransparentColorByPercentage(DataPlaceholder.Instance.darkGreyColor, 0.25f);
                    this.cargoUnloadingProgressText.text = "BAGGAGE UNLOADING NOT REQUESTED";
                    this.cargoUnloadingProgressText.color = Utils.GetTransparentColorByPercentage(DataPlaceholder.Instance.whiteColor, 0.25f);
                    this.cargoUnloadingProgressDataText.text = "0/0";
                    this.cargoUnloadingProgressDataText.color = Utils.GetTransparentColorByPercentage(DataPlaceholder.Instance.whiteColor, 0.25f);
                }
            }
            else
            {
                // Cargo unloading progress
                this.cargoUnloadingProgressIndicatorImage.color = Utils.GetTransparentColorByPercentage(DataPlaceholder.Instance.darkGreyColor, 0.25f);
                this.cargoUnloadingProgressText.text = "BAGGAGE UNLOADING NOT REQUESTED";
                this.cargoUnloadingProgressText.color = Utils.GetTransparentColorByPercentage(DataPlaceholder.Instance.whiteColor, 0.25f);
                // Cargo loading progress
                this.cargoLoadingProgressIndicatorImage.color = Utils.GetTransparentColorByPercentage(DataPlaceholder.Instance.darkGreyColor, 0.25f);
                this.cargoLoadingProgressText.text = "BAGGAGE LOADING NOT REQUESTED";
                this.cargoLoadingProgressText.color = Utils.GetTransparentColorByPercentage(DataPlaceholder.Instance.whiteColor, 0.25f);
                // Deboarding progress
                this.deboardingProgressIndicatorImage.color = Utils.GetTransparentColorByPercentage(DataPlaceholder.Instance.darkGreyColor, 0.25f);
                this.deboardingProgressText.text = "DEBOARDING NOT REQUESTED";
                this.deboardingProgressText.color = Utils.GetTransparentColorByPercentage(DataPlaceholder.Instance.whiteColor, 0.25f);
                // Boarding Progress
                this.boardingProgressIndicatorImage.color = Utils.GetTransparentColorByPercentage(DataPlaceholder.Instance.darkGreyColor, 0.25f);
                this.boardingProgressText.text = "BOARDING NOT REQUESTED";
                this.boardingProgressText.color = Utils.GetTransparentColorByPercentage(DataPlaceholder.Instance.whiteColor, 0.25f);
            }
        }
    }

    /// <summary>
    /// Undoes the map changes made by LoadConnectionLines: it hides the pushback point sprite and
    /// resets the connection lines through the handler.
    /// </summary>
    public void HidePanel()
    {
        stand.pushBackPointSprite.enabled = false;
        ConnectionLineHandler.Instance.ResetConnectionLine();
    }

    /// <summary>
    /// Rebuilds buttons, messages and lines without touching sliders or progress rows. It is passed
    /// as the completion callback to the connect and disconnect flows, and called after GA
    /// acceptance changes.
    /// </summary>
    public void ReloadObjectPanelPrefabChildren()
    {
        LoadButtonsAndMessages();
        LoadConnectionLines();
    }

    /// <summary>
    /// Closing is always allowed. Opening requires a taxiway connection; without one a message is
    /// shown and the stand stays closed. The three refresh calls follow in every case because the
    /// status text, the activation button and the line colours all depend on isActivated.
    /// </summary>
    void ToggleStandActivation()
    {
        if (stand.isActivated)
        {
            stand.ToggleActivation(false);
        }
        else if (stand.HasTaxiwayConnection)
        {
            // Only this branch can activate the stand, so HasTaxiwayConnection is a precondition
            // for every open stand reached through this panel.
            stand.ToggleActivation(true);
         }
        else
        {
            DialogPanel.Instance.ShowMessagePanel("Stand requires a taxiway connection.");
        }
        UpdatePanel();
        LoadConnectionLines();
        LoadButtonsAndMessages();
    }

    /// <summary>
    /// Syncs the slider positions and GA interactability with the stand's size and acceptance
    /// flags. Medium stands get a non-interactable GA slider. Large and small stands get an
    /// interactable one.
    /// </summary>
    void LoadSliders()
    {
        if(stand.size == Enums.ThreeStepScale.Medium)
        {
            aircraftTypeSliders.GAInteractable = false;
            // The acceptGA check below runs afterwards and writes GAValue again, so on a medium
            // stand the displayed GA value still follows acceptGA.
            aircraftTypeSliders.GAValue = 0;
        }
        else
        {
            aircraftTypeSliders.GAInteractable = true;
        }

        if (stand.acceptGA)
        {
            aircraftTypeSliders.GAValue = 1;
        }
        else
        {
            aircraftTypeSliders.GAValue = 0;
        }

        if (stand.acceptCommercial)
        {
            aircraftTypeSliders.CommValue = 1;
        }
        else
        {
            aircraftTypeSliders.CommValue = 0;
        }
    }

    /// <summary>
    /// The upgrade panel is filled with this stand's data before it is toggled at the placeholder
    /// anchor, so it shows this stand when it appears.
    /// </summary>
    void PerformDisplayUpgrades()
    {
        StructureUpgradeUI.Instance.SetUpgradePanel(stand);

        StructureUpgradeUI.Instance.TogglePanel(upgradePanelTransformReference);
    }

    /// <summary>
    /// After the repair, only the buttons are rebuilt, so the repair button switches to its
    /// repaired or new-cost label. The condition bar changes on the next UpdatePanel call.
    /// </summary>
    void RepairStand()
    {
        stand.RepairStand();
        LoadButtonsAndMessages();
    }

    /// <summary>
    /// Demolition is refused while any aircraft is occupying or being handled, or any flight is
    /// being handled at the stand. It is also refused while the stand is open. The aircraft check
    /// comes first, so an open stand with an aircraft shows the aircraft message. Otherwise the
    /// user must confirm, and the question panel passes the answer to DemolishStand.
    /// </summary>
    void ShowDemolishUI()
    {
        if (stand.IsOccupied || stand.IsHandlingFlight || stand.IsHandlingAircraft)
        {
            DialogPanel.Instance.ShowMessagePanel("Can not demolish stand as there are aircraft assigned to it. Close stand first!");
        }
        else if (stand.isActivated)
        {
            DialogPanel.Instance.ShowMessagePanel("Can not demolish active stand. Close stand first!");
        }
        else
        {
            // Ask if user truly wants to demolish the building
            DialogPanel.Instance.ShowQuestionPanel(DemolishStand, "Are you sure you want to demolish this stand?", true);
        }
    }

    /// <summary>
    /// Receives the confirmation answer. False does nothing. True demolishes the stand through the
    /// DemolitionController and then hides the whole object panel, since the stand it showed is
    /// being removed.
    /// </summary>
    void DemolishStand(bool value)
    {
        if (value)
        {
            DemolitionController.Instance.DemolishSinglePlaceableObject(stand);
            ObjectPanelUI.Instance.HidePanel();
        }
    }

    /// <summary>
    /// Ignored when the GA slider is not interactable, as on medium stands. A slider value of
    /// exactly 1 sets acceptGA, and any other value clears it. The panel children are then rebuilt.
    /// </summary>
    void ChangeGASliderValue()
    {
        if (aircraftTypeSliders.GAInteractable)
        {
            if (aircraftTypeSliders.GAValue == 1)
            {
                stand.acceptGA = true;
            }
            else
            {
                stand.acceptGA = false;
            }
            ReloadObjectPanelPrefabChildren();
        }
    }

    /// <summary>
    /// Enabling commercial flights requires an assigned boarding desk. Without one, a message is
    /// shown, acceptCommercial stays false and the slider is pushed back to 0. Disabling always
    /// succeeds.
    /// </summary>
    void ChangeCommercialSliderValue()
    {
        if (aircraftTypeSliders.CommValue == 1)
        {
            if (stand.HasAssignedBoardingDesk)
            {
                stand.acceptCommercial = true;
            }
            else
            {
                DialogPanel.Instance.ShowMessagePanel("Need an attached boarding desk to enable commercial flights.");
                stand.acceptCommercial = false;
                aircraftTypeSliders.CommValue = 0;
            }
        }
        else
        {
            stand.acceptCommercial = false;
        }
        // Rebuilds buttons and lines, because the whole commercial section and every connection
        // line depend on acceptCommercial. LoadSliders then re-reads both flags so the sliders
        // match the stand.
        ReloadObjectPanelPrefabChildren();
        LoadSliders();
    }

    /// <summary>
    /// Starts picking a taxiway node as the pushback point, measured from the stand's position. The
    /// panel children are rebuilt when the connection flow calls back.
    /// </summary>
    public void ConnectToPushBackPoint()
    {
        ObjectPanelUI.Instance.ConnectToConnectableObject(Enums.ConnectableObjectType.TaxiwayNode, stand.transform.position, stand, ReloadObjectPanelPrefabChildren);
    }

    /// <summary>
    /// Same connect flow as the pushback point, but for a cargo bay. LoadButtonsAndMessages offers
    /// it only while no flights are scheduled for the stand.
    /// </summary>
    public void ConnectToCargoBay()
    {
        ObjectPanelUI.Instance.ConnectToConnectableObject(Enums.ConnectableObjectType.CargoBay, stand.transform.position, stand, ReloadObjectPanelPrefabChildren);
    }

    /// <summary>
    /// Removes the link to the bay named by the current connectedCargoBayReferenceID. The CLEAR
    /// button that calls this is spawned only when that ID is set and no flights are scheduled.
    /// </summary>
    public void RemoveCargoBayConnection()
    {
        ObjectPanelUI.Instance.RemoveConnectableObjectConnection(stand.connectedCargoBayReferenceID, stand, ReloadObjectPanelPrefabChildren);
    }
}
