/*
 * Shows the details of one flight and the aircraft flying it, opened either from an aircraft in
 * the world or from a flight slot in the planner. Awake looks up every child widget by name, wires
 * the buttons and subscribes to the time controller. The two LoadPanel overloads pick the flight
 * and place the panel. UpdatePanel then fills the texts, using the in-world layout for allocated
 * flights and the planner layout otherwise, and it runs again every game minute while the panel is
 * visible. The fields flight, flightSlotContainer, isOccupied and isSelectedFromWorld are shared
 * by these paths; isOccupied keeps the panel on a clicked slot until it is closed, rescheduled or
 * cancelled.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Implements IObserverMinutesTime so that, after Awake subscribes it, TimeController can call
/// NotifyMinuteHasPassed.
/// </summary>
public class FlightInformationDisplayUI : GenericObjectPanelUI, IObserverMinutesTime
{
    // Singleton
    public static FlightInformationDisplayUI Instance;

    // Components
    FlightSlotContainerUI flightSlotContainer;

    // Model
    FlightModel flight;

    // Transforms
    Transform displayGrahpics;
    Transform aircraftInfo;
    Transform flightInfo;
    Transform flightAllocationButtons;

    // Buttons
    Button goToAircraftButton;
    Button rescheduleFlightButton;
    Button cancelFlightButton;
    Button closePanelButton;

    // Dialog messages
    Transform linkLeft;
    Transform linkRight;
    Text flightDialogMessage;

    // Flight info
    Text flightNbrText;

    // Flight info -> Route
    Image airlineLogo;
    Text fromAirportValueText;
    Text toAirportValueText;
    Text fullAirlineName;
    Text aircraftTypeValueText;

    // Flight info -> Info
    Text expectedArrivingPassengersValueText;
    Text arrivalTimeValueText;
    Text turnaroundTimeValueText;
    Text departureTimeValueText;
    Text expectedDepartingPassengersValueText;
    Text statusValueText;
    Text nextArrivalValueText;
    Text flightFrequencyValueText;

    // Flight info -> Status
    Image refuelIcon;
    Image cleaningIcon;
    Image maintenanceIcon;

    // Aircraft info
    Text aircraftModelValueText;
    Text aircraftManufacturerValueText;
    Text aircraftWeightClassValueText;
    Text aircraftStatusValueText;
    Slider fuelSlider;
    Text fuelSliderText;
    Slider turnaroundProgressSlider;
    Text turnaroundProgressSliderText;
    Slider healthSlider;
    Text healthSliderText;

    /// <summary>
    /// Becomes true in UpdatePanel when the slot that opened the panel has been clicked. While it
    /// is true, LoadPanel(FlightSlotContainerUI) ignores other slots. The close button, HidePanel,
    /// RescheduleFLight, a confirmed cancel and LoadPanel(AircraftController) all clear it.
    /// </summary>
    bool isOccupied;
    /// <summary>
    /// LoadPanel(AircraftController) sets this to true and the slot overload sets it to false.
    /// UpdatePanel reads it to keep the allocation buttons hidden for flights picked in the world.
    /// </summary>
    public bool isSelectedFromWorld;

    // Map placehoder
    public Transform mapPlaceholderTransform;

    /// <summary>
    /// Every Find below depends on the exact child names in the prefab. A missing child returns
    /// null, and the GetComponent call chained on it then throws, which stops the rest of Awake,
    /// including the button wiring and the time subscription.
    /// </summary>
    void Awake()
    {
        // Get panel
        base.Awake();

        // Singleton
        Instance = this;

        // Grab main transforms
        displayGrahpics = transform.Find("DisplayGrahpics");
        aircraftInfo = transform.Find("AircraftInfo");
        flightInfo = transform.Find("FlightInfo");
        flightAllocationButtons = transform.Find("FlightAllocationButtons");

        // Hide panels
        flightAllocationButtons.gameObject.SetActive(false);
        
        // Grab buttons 
        goToAircraftButton = flightAllocationButtons.Find("GoToAircraftButton").GetComponent<Button>();
        rescheduleFlightButton = flightAllocationButtons.Find("RescheduleFlightButton").GetComponent<Button>();
        cancelFlightButton = flightAllocationButtons.Find("CancelFlightButton").GetComponent<Button>();
        closePanelButton = flightAllocationButtons.Find("ClosePanelButton").GetComponent<Button>();

        // Other colors
        flightAllocationButtons.gameObject.SetActive(false);
        // ColorBlock is a struct, so the code copies it, edits the copy and assigns it back.
        // Without the assignment the red normal colour would be lost.
        ColorBlock colors = cancelFlightButton.colors;
        colors.normalColor = DataPlaceholderColors.Instance.defaultButtonColorRed;
        cancelFlightButton.colors = colors;

        // Dialog messages
        linkLeft = displayGrahpics.Find("LinkLeft").transform;
        linkRight = displayGrahpics.Find("LinkRight").transform;
        flightDialogMessage = displayGrahpics.Find("FlightDialogMessage").GetComponent<Text>();
        // Both connector links start hidden. Only the slot overload of LoadPanel shows one, on the
        // side that faces the slot.
        linkLeft.gameObject.SetActive(false);
        linkRight.gameObject.SetActive(false);

        // Flight info
        flightNbrText = flightInfo.Find("FlightNbrText").GetComponent<Text>();

        // Flight info -> Route
        airlineLogo = flightInfo.Find("AirlineLogo").GetComponent<Image>();
        fromAirportValueText = flightInfo.Find("FromValueText").GetComponent<Text>();
        toAirportValueText = flightInfo.Find("ToValueText").GetComponent<Text>();
        fullAirlineName = flightInfo.Find("FullAirlineName").GetComponent<Text>();
        aircraftTypeValueText = flightInfo.Find("AircraftTypeValueText").GetComponent<Text>();

        // Flight info -> Info
        expectedArrivingPassengersValueText = flightInfo.Find("ExpectedArrivingPassengersValueText").GetComponent<Text>();
        arrivalTimeValueText = flightInfo.Find("ArrivalTimeValueText").GetComponent<Text>();
        turnaroundTimeValueText = flightInfo.Find("TurnaroundTimeValueText").GetComponent<Text>();

        // Flight info -> Status
        refuelIcon = flightInfo.Find("RefuelIcon").GetComponent<Image>();
        cleaningIcon = flightInfo.Find("CleaningIcon").GetComponent<Image>();
        maintenanceIcon = flightInfo.Find("MaintenanceIcon").GetComponent<Image>();

        departureTimeValueText = flightInfo.Find("DepartureTimeValueText").GetComponent<Text>();
        expectedDepartingPassengersValueText = flightInfo.Find("ExpectedDepartingPassengersValueText").GetComponent<Text>();
        statusValueText = flightInfo.Find("StatusValueText").GetComponent<Text>();
        nextArrivalValueText = flightInfo.Find("NextArrivalValueText").GetComponent<Text>();
        flightFrequencyValueText = flightInfo.Find("FlightFrequencyValueText").GetComponent<Text>();

        // Aircraft info
        aircraftModelValueText = aircraftInfo.Find("ModelValueText").GetComponent<Text>();
        aircraftManufacturerValueText = aircraftInfo.Find("ManufacturerValueText").GetComponent<Text>();
        aircraftWeightClassValueText = aircraftInfo.Find("WeightClassValueText").GetComponent<Text>();
        aircraftStatusValueText = aircraftInfo.Find("StatusValueText").GetComponent<Text>();
        fuelSlider = aircraftInfo.Find("FuelSlider").GetComponent<Slider>();
        // GetComponentInChildren returns the first Text on the slider or under it. That Text
        // serves as the slider's caption, and UpdatePanel rewrites it.
        fuelSliderText = fuelSlider.GetComponentInChildren<Text>();
        turnaroundProgressSlider = aircraftInfo.Find("TurnaroundProgressSlider").GetComponent<Slider>();
        turnaroundProgressSliderText = turnaroundProgressSlider.GetComponentInChildren<Text>();
        healthSlider = aircraftInfo.Find("HealthSlider").GetComponent<Slider>();
        healthSliderText = healthSlider.GetComponentInChildren<Text>();

        // Finally map placeholder
        mapPlaceholderTransform = transform.Find("MapPlaceholder").transform;

        // Set button actions
        goToAircraftButton.onClick.AddListener(delegate { GoToAircraft(); });
        rescheduleFlightButton.onClick.AddListener(delegate { });
        cancelFlightButton.onClick.AddListener(delegate { CancelFlight(); });
        // The close button clears the lock before hiding. HidePanel clears it as well and also
        // resets the slot's clicked flag.
        closePanelButton.onClick.AddListener(delegate { isOccupied = false; HidePanel(); });

        // Enroll as observer
        TimeController.Instance.Subscribe(this);
    }

    /// <summary>
    /// Opens the panel for an aircraft clicked in the world, but only while UIController.showUI is
    /// set. The panel is anchored to the aircraft through base-class fields rather than placed at a
    /// fixed position.
    /// </summary>
    public void LoadPanel(AircraftController aircraft)
    {
        if (UIController.showUI)
        {
            isSelectedFromWorld = true;
            // This view never locks the panel, so a later slot hover can take it over.
            isOccupied = false;

            // Get flight
            flight = aircraft.FlightModel;

            // Set panel location
            referenceTransform = aircraft.gameObject.transform;
            // The offsets come from the panel size. For example, a 400x300 panel gives offsetX =
            // 400/2*1.2 = 240 and offsetY = -(300/2)*1.1 = -165.
            offsetX = rect.sizeDelta.x / 2 * 1.2f;
            offsetY = - (rect.sizeDelta.y / 2) * 1.1f;
            updateTextFrequency = 1f;
            rect.pivot = new Vector2(0.5f, 0.5f);

            // Hide links
            linkRight.gameObject.SetActive(false);
            linkLeft.gameObject.SetActive(false);

            // Display panel window
            ShowPanel(true);


            // Draw map
            if (flight != null)
            {
                MapController.Instance.LoadMap(Enums.MapDisplayType.FlightPanel, mapPlaceholderTransform);
                MapController.Instance.DisplayFlightRoute(flight.GetCurrentRoute());
            }
        }   
    }

    /// <summary>
    /// Opens the panel for a planner slot. It does nothing while another clicked slot holds the
    /// lock.
    /// </summary>
    public void LoadPanel(FlightSlotContainerUI flightSlotContainer)
    {
        if (!isOccupied)
        {
            isSelectedFromWorld = false;
            
            rect.pivot = new Vector2(0.5f, 0.5f);

            // Set flight slot related to panel
            this.flightSlotContainer = flightSlotContainer;

            // Get flight
            flight = flightSlotContainer.flight;

            // UpdatePanel runs before positioning. It fills the texts and, if this slot has been
            // clicked, sets isOccupied and shows the allocation buttons.
            UpdatePanel();

            // Set panel location
            Vector2 flightInformationDisplayPanelDelta = new Vector2(rect.sizeDelta.x / 2 * 1.1f, rect.sizeDelta.x / 2 * 1.1f);
            gameObject.SetActive(true);
            // The panel's vertical centre follows the slot but is clamped between the margin and
            // the screen height minus the margin. For example, with a 400-wide panel (margin 220)
            // on a 1080-high screen, a slot at y 1050 puts the panel at y 860.
            float yTarget = Utils.Clamp(flightSlotContainer.rectTransform.position.y, flightInformationDisplayPanelDelta.y, Screen.height - flightInformationDisplayPanelDelta.y);

            // Rest
            if (flightSlotContainer.rectTransform.position.x > Screen.width / 2)
            {
                rect.position = new Vector2(flightSlotContainer.rectTransform.position.x - Screen.width * 0.295f, yTarget);
                linkLeft.gameObject.SetActive(false);
                linkRight.gameObject.SetActive(true);
                // Only the link's y moves to the slot's height, so the link points at the slot
                // even when the panel itself was clamped.
                linkRight.transform.position = new Vector2(linkRight.transform.position.x, flightSlotContainer.rectTransform.position.y);
            }
            else
            {
                rect.position = new Vector2(flightSlotContainer.rectTransform.position.x + Screen.width * 0.295f, yTarget);
                linkLeft.gameObject.SetActive(true);
                linkRight.gameObject.SetActive(false);
                linkLeft.transform.position = new Vector2(linkLeft.transform.position.x, flightSlotContainer.rectTransform.position.y);
            }

            // Draw map
            MapController.Instance.LoadMap(Enums.MapDisplayType.FlightPanel, mapPlaceholderTransform);
            MapController.Instance.DisplayFlightRoute(flightSlotContainer.flight.GetCurrentRoute());
        }

    }


    /// <summary>
    /// Refreshes every widget from the current flight and does nothing while flight is null. It
    /// runs from the slot overload of LoadPanel and from every minute tick while the panel is
    /// active.
    /// </summary>
    public override void UpdatePanel()
    {
        if (flight != null)
        {
            // Buttons an actions
            rescheduleFlightButton.interactable = false;
            // Cancelling is offered only for flights that are not completed. Rescheduling is
            // always disabled here.
            cancelFlightButton.interactable = !flight.isCompleted;

            // Aircraft type and class
            aircraftTypeValueText.text = flight.aircraftType.ToString();
            aircraftModelValueText.text = flight.aircraftType.ToString();
            aircraftManufacturerValueText.text = flight.aircraftManufacturer;
            aircraftWeightClassValueText.text = flight.weightClass.ToString();

            // Flight status
            if (flight.refuelingRequested)
            {
                refuelIcon.color = DataPlaceholderColors.Instance.brightGreenColor;
            }
            else
            {
                refuelIcon.color = DataPlaceholder.Instance.whiteColor;
            }
            cleaningIcon.color = DataPlaceholder.Instance.fadedColor;
            maintenanceIcon.color = DataPlaceholder.Instance.fadedColor;

            // Green is the default message colour. The planner layout replaces it with red or
            // white.
            flightDialogMessage.color = DataPlaceholderColors.Instance.brightGreenColor;



            // Allocated flights get live status and aircraft data. Unallocated flights get the
            // planner layout, with most values shown as not scheduled.
            if (flight.isAllocated)
            {
                SetDisplayAsFlightInWorld(flight);

            }
            else
            {
                SetDisplayAsFlightPlanner(flight);
            }

            // Set buttons visibility
            if (isSelectedFromWorld)
            {
                flightAllocationButtons.gameObject.SetActive(false);
            }
            // Or not if it is in Flight mangement panel
            else if (flightSlotContainer != null)
            {
                if (flightSlotContainer.hasBeenClicked)
                {
                    isOccupied = true;
                    flightAllocationButtons.gameObject.SetActive(true);
                }
                else
                {
                    flightAllocationButtons.gameObject.SetActive(false);
                }
            }
        }

    }

    /// <summary>
    /// Clears the lock and the slot's clicked flag before the base class hides the panel. Without
    /// the reset, the next update or hover of that slot would lock the panel again.
    /// </summary>
    public override void HidePanel()
    {
        isOccupied = false;

        if (flightSlotContainer != null)
        {
            flightSlotContainer.hasBeenClicked = false;
        }
        base.HidePanel();

    }

    /// <summary>
    /// Fills the layout for a flight that is allocated. Route texts follow the pattern "airport
    /// (IATA), city, country, continent". Commercial and general aviation flights each get their
    /// own branch; any other FlightModel subtype leaves the route, passenger and time texts as they
    /// were.
    /// </summary>
    void SetDisplayAsFlightInWorld(FlightModel flight)
    {
        if (flight == null)
        {
            HidePanel();
        }

        // Flight status
        statusValueText.text = "STATUS: " + AirTrafficController.Instance.GetFlightStatus(flight).statusMessage;
        // Hours and minutes are not padded here. For example, a turnaround of 1 hour 5 minutes
        // reads "1 hours & 5 minutes".
        turnaroundTimeValueText.text = flight.turnaroundTime.Hours + " hours & " + flight.turnaroundTime.Minutes + " minutes";
        flightNbrText.text = flight.CurrentFlightNumber;


        if (flight is CommercialFlightModel)
        {
            // Set flight model
            CommercialFlightModel commercialFlight = flight as CommercialFlightModel;

            // Set airline logo
            airlineLogo.sprite = DataPlaceholder.GetAirlineLogo(commercialFlight.GetAirline().businessName);
            fullAirlineName.text = commercialFlight.GetAirline().businessName;
            fromAirportValueText.text = commercialFlight.GetCurrentRoute().fromAirport.airportName + " (" + commercialFlight.GetCurrentRoute().fromAirport.airportIATACode + "), " + commercialFlight.GetCurrentRoute().fromAirport.city.cityName + ", " + commercialFlight.GetCurrentRoute().fromAirport.city.country.countryName + ", " + commercialFlight.GetCurrentRoute().fromAirport.city.country.continent.continentName;
            toAirportValueText.text = commercialFlight.GetCurrentRoute().toAirport.airportName + " (" + commercialFlight.GetCurrentRoute().toAirport.airportIATACode + "), " + commercialFlight.GetCurrentRoute().toAirport.city.cityName + ", " + commercialFlight.GetCurrentRoute().toAirport.city.country.countryName + ", " + commercialFlight.GetCurrentRoute().toAirport.city.country.continent.continentName;

            // Start / end bar
            if (flight.isActivated)
            {
                flightDialogMessage.text = "[FLIGHT ACTIVE]";
            }
            else
            {
                // Shows the countdown until the flight activates. For example, 2 hours 5 minutes
                // reads "[ACTIVATES IN 2h:5m]".
                flightDialogMessage.text = "[ACTIVATES IN " + commercialFlight.TimeUntilFlightActivation().Hours +  "h:" + commercialFlight.TimeUntilFlightActivation().Minutes + "m]";
            }

            // Passenger and time info
            expectedArrivingPassengersValueText.text = commercialFlight.totalNbrOfArrivingPassengers.ToString();
            // The game setting amPM chooses between 12-hour and 24-hour output in
            // Utils.GetTimeBasedOnUnitSystem.
            arrivalTimeValueText.text = Utils.GetTimeBasedOnUnitSystem(commercialFlight.arrivalTimeDT, GameController.Instance.gameSettings.amPM);
            departureTimeValueText.text = Utils.GetTimeBasedOnUnitSystem(commercialFlight.departureTimeDT, GameController.Instance.gameSettings.amPM);
            flightFrequencyValueText.text = "Once";
            expectedDepartingPassengersValueText.text = commercialFlight.totalNbrOfDepartingPassengers.ToString();
            nextArrivalValueText.text = GetSecondNextArrivalDateString();

        }
        else if (flight is GeneralFlightModel)
        {
            // Set flight model
            GeneralFlightModel generalFlight = flight as GeneralFlightModel;

            // Set airline logo
            airlineLogo.sprite = DataPlaceholder.GetAirlineLogo("GA");
            fullAirlineName.text = "General Aviation";
            fromAirportValueText.text = flight.GetCurrentRoute().fromAirport.airportName + " (" + flight.GetCurrentRoute().fromAirport.airportIATACode + "), " + flight.GetCurrentRoute().fromAirport.city.cityName + ", " + flight.GetCurrentRoute().fromAirport.city.country.countryName + ", " + flight.GetCurrentRoute().fromAirport.city.country.continent.continentName;
            toAirportValueText.text = flight.GetCurrentRoute().toAirport.airportName + " (" + flight.GetCurrentRoute().toAirport.airportIATACode + "), " + flight.GetCurrentRoute().toAirport.city.cityName + ", " + flight.GetCurrentRoute().toAirport.city.country.countryName + ", " + flight.GetCurrentRoute().toAirport.city.country.continent.continentName;

            // Passenger and time info
            expectedArrivingPassengersValueText.text = "0";
            arrivalTimeValueText.text = Utils.GetTimeBasedOnUnitSystem(generalFlight.arrivalTimeDT, GameController.Instance.gameSettings.amPM);
            departureTimeValueText.text = Utils.GetTimeBasedOnUnitSystem(generalFlight.departureTimeDT, GameController.Instance.gameSettings.amPM);
            expectedDepartingPassengersValueText.text = "0"; 
            nextArrivalValueText.text = "No future arrivals";
            flightFrequencyValueText.text = "Once"; 

            // Start / end bar
            flightDialogMessage.text = "[FLIGHT ACTIVE]";
            flightDialogMessage.color = DataPlaceholderColors.Instance.brightGreenColor;
        }

        // Check that flight has been assigned to an aircraft already
        if (flight.AircraftIsAssigned)
        {
            // Aircraft info
            aircraftStatusValueText.text = flight.Aircraft.GetAircraftStatus();

            // If Aircraft is not departing let player see its status bars
            healthSlider.enabled = true;
            healthSlider.value = flight.Aircraft.am.serviceCondition * 100f;
            healthSliderText.text = "AIRCRAFT INSPECTION PROGRESS: " + healthSlider.value.ToString("f0") + "%";

            // Fuel
            fuelSlider.value = flight.Aircraft.am.FuelPercentage * 100f;
            fuelSliderText.text = "FUEL LEVEL (" + flight.Aircraft.am.fuelType.ToString() + "): " + fuelSlider.value.ToString("f0") + "%";
            


        }
        else
        {

            // Aircraft info
            aircraftStatusValueText.text = "ON ROUTE";
            healthSlider.enabled = false;
            healthSliderText.text = "AIRCRAFT HEALTH: UNKNOWN";

            fuelSlider.enabled = false;
            fuelSliderText.text = "FUEL LEVEL (TYPE UNKNOWN): " + fuelSlider.value.ToString("f0") + "%";
        }
    }

    /// <summary>
    /// Fills the layout for a flight that is not allocated. Only CommercialFlightModel flights get
    /// route, passenger and status texts; other types update only the flight number and frequency.
    /// </summary>
    void SetDisplayAsFlightPlanner(FlightModel flight)
    {

        flightNbrText.text = flight.CurrentFlightNumber;
        flightFrequencyValueText.text = "Once";



        if (flight is CommercialFlightModel)
        {

            // Set flight model
            CommercialFlightModel commercialFlight = flight as CommercialFlightModel;

            // A cancelled flight shows a red "[CANCELLED]" message, and any other flight a white
            // "[NOT SCHEDULED]".
            if (flight.isCanceled)
            {
                flightDialogMessage.text = "[CANCELLED]";
                flightDialogMessage.color = DataPlaceholder.Instance.lightRedColor;

            }
            else
            {
                flightDialogMessage.text = "[NOT SCHEDULED]";
                flightDialogMessage.color = DataPlaceholder.Instance.whiteColor;
            }

            // Buttons and actions
            goToAircraftButton.interactable = flight.AircraftIsAssigned;

            // Set airline logo
            airlineLogo.sprite = DataPlaceholder.GetAirlineLogo(commercialFlight.GetAirline().businessName);
            fromAirportValueText.text = flight.GetCurrentRoute().fromAirport.airportName + " (" + commercialFlight.GetCurrentRoute().fromAirport.airportIATACode + "), " + commercialFlight.GetCurrentRoute().fromAirport.city.cityName + ", " + commercialFlight.GetCurrentRoute().fromAirport.city.country.countryName + ", " + commercialFlight.GetCurrentRoute().fromAirport.city.country.continent.continentName;
            toAirportValueText.text = commercialFlight.GetCurrentRoute().toAirport.airportName + " (" + commercialFlight.GetCurrentRoute().toAirport.airportIATACode + "), " + commercialFlight.GetCurrentRoute().toAirport.city.cityName + ", " + commercialFlight.GetCurrentRoute().toAirport.city.country.countryName + ", " + commercialFlight.GetCurrentRoute().toAirport.city.country.continent.continentName;

            // Passenger and time info
            expectedArrivingPassengersValueText.text = commercialFlight.totalNbrOfArrivingPassengers.ToString();
            arrivalTimeValueText.text = "Not scheduled";
            // Unlike the in-world layout, this layout passes the hours and minutes through
            // Utils.AddZeroPad.
            turnaroundTimeValueText.text = Utils.AddZeroPad(commercialFlight.turnaroundTime.Hours) + " hours & " + Utils.AddZeroPad(commercialFlight.turnaroundTime.Minutes) + " minutes";

            refuelIcon.color = DataPlaceholder.Instance.fadedColor;
            cleaningIcon.color = DataPlaceholder.Instance.fadedColor;
            maintenanceIcon.color = DataPlaceholder.Instance.fadedColor;

            // Time info
            departureTimeValueText.text = "Not scheduled";
            expectedDepartingPassengersValueText.text = commercialFlight.totalNbrOfDepartingPassengers.ToString();
            nextArrivalValueText.text = "Not scheduled"; 


            // Status info
            statusValueText.text = "STATUS: Unkown";
            aircraftStatusValueText.text = "Unkown";

            // Statuses reset
            healthSlider.value = 0f;
            healthSliderText.text = "AIRCRAFT HEALTH: N/A%";
            fuelSlider.value = 0f;
            fuelSliderText.text = "FUEL LEVEL (UNKOWN): N/A%"; 
            turnaroundProgressSlider.value = 0;
            turnaroundProgressSliderText.text = "TURNAROUND: UNKOWN (?/?) (N/A%)";
        }
    }


    /// <summary>
    /// Returns the fixed text "N/A" for every flight. The in-world commercial layout shows this
    /// text as the next arrival.
    /// </summary>
    string GetSecondNextArrivalDateString()
    {
        return "N/A";
    }

    /// <summary>
    /// Runs only when an aircraft is assigned. It closes the planner and this panel first, then
    /// moves the camera to the aircraft's current position.
    /// </summary>
    void GoToAircraft()
    {
        if (flight != null && flight.AircraftIsAssigned)
        {
            FlightPlannerPanelUI.Instance.ShowHidePanel(false);
            HidePanel();
            CameraController.Instance.LocateObject(flight.Aircraft.transform.position, 10f);
        }
    }

    /// <summary>
    /// Sets isOccupied to false, hands rescheduling to the slot and hides the panel. It needs
    /// flightSlotContainer, which only the slot overload of LoadPanel sets.
    /// </summary>
    public void RescheduleFLight()
    {
        isOccupied = false;

        // Reschedule
        flightSlotContainer.RescheduleFlightPlan();

        // Hide panel
        HidePanel();
    }

    /// <summary>
    /// There are three cases. If an aircraft is already assigned, the flight only gets a message
    /// and is not cancelled. An activated flight asks for confirmation with a penalty warning. Any
    /// other flight asks a plain confirmation. Both questions answer through CancelFlightCallback.
    /// </summary>
    public void CancelFlight()
    {
        if (flight.AircraftIsAssigned)
        {
            DialogPanel.Instance.ShowMessagePanel("Aircraft has spawned! It is too late to cancel this flight!");
        }
        else if (flight.isActivated)
        {
            DialogPanel.Instance.ShowQuestionPanel(CancelFlightCallback, "Flight is already activated! Cancelling this flight will include a penalty and flight cannot be re-allocated.", true);
        }
        else
        {
            DialogPanel.Instance.ShowQuestionPanel(CancelFlightCallback, "Are you sure you want to cancel this flight?", true);
        }
        
    }
    /// <summary>
    /// Acts only on a yes answer. It clears the lock, lets the slot cancel the flight plan and
    /// hides the panel, so it relies on flightSlotContainer having been set by the slot overload.
    /// </summary>
    void CancelFlightCallback(bool confirmation)
    {
        if (confirmation)
        {
            isOccupied = false;

            // Cancel
            flightSlotContainer.CancelFlightPlan();

            // Hide panel
            HidePanel();
        }
    }

    /// <summary>
    /// Called by TimeController once per game minute. It refreshes only while the panel's
    /// GameObject is active. A slot that is still marked as clicked re-applies the lock on each
    /// refresh.
    /// </summary>
    public void NotifyMinuteHasPassed()
    {
        if (gameObject.activeSelf)
        {
            UpdatePanel();
        }
    }
}
