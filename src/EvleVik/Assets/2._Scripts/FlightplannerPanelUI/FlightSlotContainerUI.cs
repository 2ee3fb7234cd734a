/*
 * Drives one flight's block in the flight planner. It shows the airline, flight number, turnaround
 * and status colors, and while the block sits on the schedule it turns its horizontal position
 * into arrival and departure times. IsContainerPositionLegal checks a placement, caches the
 * block's edges and, on success, registers the block with FlightScheduleDisplayController as the
 * slot awaiting confirmation. The confirm button then builds real dates from the cached left edge
 * through GetTempHour and GetFlightTime, and activates the flight. SetContainerForAllocationPanel,
 * CancelFlightPlan and a right click on an unallocated block send the flight back to the
 * allocation list and destroy this object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FlightSlotContainerUI : MonoBehaviour, UnityEngine.EventSystems.IPointerClickHandler
{
    public CommercialFlightModel flight;

    /// <summary>
    /// Stand reference passed to ActivateFlight on confirmation; it is set by SetContainerValues or
    /// SetFlightSlotContainerRowStandReferenceID.
    /// </summary>
    private string rowStandReferenceID;

    public bool isBeingDragged;
    public bool draggingIsAllowed = false;
    public bool hasBeenClicked = false;

    /// <summary>
    /// Stand reference read only by the check-in desk check in IsContainerPositionLegal; it is
    /// assigned from outside this class.
    /// </summary>
    public string probableRowStandReferenceID;

    public RectTransform rectTransform;
    public LayoutElement layoutElement;
    public Image containerImage;

    /// <summary>
    /// Color the block currently shows; SetContainerColorsByPlacementStatus compares against it to
    /// skip repeated recoloring.
    /// </summary>
    public UnityEngine.Color currentContainerColor;
    public UnityEngine.Color currentHighlightColor;

    /// <summary>
    /// Cached edges in the schedule's coordinates. UpdateFlightTimeDisplayValues stores them
    /// rounded to 5, IsContainerPositionLegal stores them unrounded, and GetTempHour reads
    /// whichever write came last.
    /// </summary>
    private float leftEdgePosition;
    private float rightEdgePosition;

    Image airlineLogo;
    Text flightNbrText;
    public Transform flightTimeDisplay;
        public Text arrivalTimeValueText;
        Text turnaroundTimeValueText;
        public Text departureTimeValueText;
        public Button confirmFlightPlanButton;
    Text flightSeriesIDNbrText;
    Image flightActivationIndicator;

    public Color originalColor;
    public Color originalHighlightColor;

    public Color greenColor;
    public Color greenHighlightedColor;
    public Color orangeColor;
    public Color orangeHighlightedColor;
    public Color redColor;
    public Color redHighlightedColor;

    public HoverToolTip messageText;

    public FlightSlotContainerInteractionHandler flightDragHandler;
    public BubbleEffectHandler zoomEffector;

    Transform timeMarkers;

    void Awake()
    {
        // Child lookups go by exact object name, so renaming a child in the prefab makes Find
        // return null and the following GetComponent call throw.
        flightDragHandler = transform.GetComponent<FlightSlotContainerInteractionHandler>();
        zoomEffector = transform.GetComponent<BubbleEffectHandler>();

        rectTransform = transform.GetComponent<RectTransform>();
        layoutElement = transform.GetComponent<LayoutElement>();
        containerImage = transform.GetComponent<Image>();
        airlineLogo = transform.Find("AirlineLogo").GetComponent<Image>();
        flightNbrText = transform.Find("FlightNbrText").GetComponent<Text>();

        flightTimeDisplay = transform.Find("FlightTimeDisplay").transform;
        arrivalTimeValueText = flightTimeDisplay.Find("ArrivalTimeValueText").GetComponent<Text>();
        turnaroundTimeValueText = flightTimeDisplay.Find("TurnaroundTimeValueText").GetComponent<Text>();
        departureTimeValueText = flightTimeDisplay.Find("DepartureTimeValueText").GetComponent<Text>();
        confirmFlightPlanButton = flightTimeDisplay.Find("ConfirmFlightPlanButton").GetComponent<Button>();
        // The time display and the time markers start hidden and are shown only once the block is
        // placed on the schedule.
        flightTimeDisplay.gameObject.SetActive(false);

        flightSeriesIDNbrText = transform.Find("FlightSeriesIDNbrDisplay").Find("FlightSeriesIDNbrText").GetComponent<Text>();
        flightActivationIndicator = transform.Find("FlightActivationIndicator").GetComponent<Image>();

        confirmFlightPlanButton.onClick.AddListener(() => { ConfirmFlightPlan(); });

        // Working colors start from the original colors set in the inspector.
        currentContainerColor = originalColor;
        currentHighlightColor = originalHighlightColor;

        timeMarkers = transform.Find("TimeMarkers").transform;
        timeMarkers.gameObject.SetActive(false);

        // The tooltip stays disabled until SetMessageDisplay turns it on.
        messageText = GetComponent<HoverToolTip>();
        messageText.enabled = false;
    }

    public void SetContainerValues(CommercialFlightModel flight, string rowStandReferenceID)
    {
        this.flight = flight;
        this.rowStandReferenceID = rowStandReferenceID;

        // Completed flights show a white check mark instead of the airline logo.
        if(flight.isCompleted)
        {
            airlineLogo.sprite = DataPlaceholderUI.Instance.UICheckMark;
            airlineLogo.color = UnityEngine.Color.white;
        }
        else
        {
            airlineLogo.sprite = DataPlaceholder.GetAirlineLogo(flight.GetAirline().businessName);
        }

        flightNbrText.text = flight.departureFlightNbr;
        flightSeriesIDNbrText.text = "#";
        UpdateFlightActivationIndicatorColor();
        UpdateContainerColors();

        // TimeSpan.Hours and Minutes are unpadded components, so 1 h 5 min reads "1h:5m", and
        // whole days of a turnaround are left out of this text.
        turnaroundTimeValueText.text = $"{flight.turnaroundTime.Hours}h:{flight.turnaroundTime.Minutes}m";
    }

    public void UpdateContainerValues()
    {
        UpdateFlightActivationIndicatorColor();
        UpdateContainerColors();
    }

    /// <summary>
    /// Light red when unallocated, orange when allocated but not activated, and light green once
    /// activated, whether or not an aircraft is assigned.
    /// </summary>
    void UpdateFlightActivationIndicatorColor()
    {
        if(!flight.isAllocated)
        {
            flightActivationIndicator.color = DataPlaceholder.Instance.lightRedColor;
        }
        else if(flight.isAllocated && !flight.isActivated)
        {
            flightActivationIndicator.color = DataPlaceholder.Instance.orangeColor;
        }
        else if(flight.isActivated && !flight.AircraftIsAssigned)
        {
            flightActivationIndicator.color = DataPlaceholder.Instance.lightGreenColor;
        }
        else if(flight.AircraftIsAssigned)
        {
            flightActivationIndicator.color = DataPlaceholder.Instance.lightGreenColor;
        }
        else
        {
            flightActivationIndicator.color = DataPlaceholder.Instance.whiteColor;
        }
    }

    /// <summary>
    /// Precedence runs canceled (red), then unallocated or not activated (original), then green.
    /// Green turns orange when an uncompleted flight's current status has High or Critical
    /// severity. Only the container image is recolored, not the confirm button.
    /// </summary>
    public void UpdateContainerColors()
    {
        if(flight.isCanceled)
        {
            currentContainerColor = redColor;
            currentHighlightColor = redHighlightedColor;
        }
        else if(!flight.isAllocated || !flight.isActivated)
        {
            currentContainerColor = originalColor;
            currentHighlightColor = originalHighlightColor;
        }
        else
        {
            FlightStatus currentFlightStatus = flight.GetCurrentFlightStatus();
            currentContainerColor = greenColor;
            currentHighlightColor = greenHighlightedColor;

            if(flight.isCompleted)
            {
                currentContainerColor = greenColor;
                currentHighlightColor = greenHighlightedColor;
            }
            else
            {
                switch (currentFlightStatus.statusSeverity)
                {
                    case Enums.MessageSeverity.High:
                    case Enums.MessageSeverity.Critical:
                        currentContainerColor = orangeColor;
                        currentHighlightColor = orangeHighlightedColor;
                        break;
                }
            }
        }

        this.containerImage.color = currentContainerColor;
    }

    /// <summary>
    /// The left edge is converted to a time of day by the schedule controller, and the turnaround
    /// is added for departure. A left edge mapped to 9:30 with a 1 h 45 min turnaround shows
    /// "09:30" and "11:15". The TimeSpan ticks become a DateTime counted from year 1, so "HH:mm"
    /// keeps only the time of day: a departure at 25:00 shows "01:00". If either edge lies outside
    /// the schedule's width, both values show "N/A".
    /// </summary>
    public void UpdateFlightTimeDisplayValues()
    {
        rightEdgePosition = Utils.RoundToNearestGivenNumber(GetContainerEdgePosition(Enums.DirectionNonCompass.Right), 5);
        leftEdgePosition = Utils.RoundToNearestGivenNumber(GetContainerEdgePosition(Enums.DirectionNonCompass.Left), 5);
        if(leftEdgePosition > 0)
        {
            if(rightEdgePosition < FlightScheduleDisplayController.Instance.rectTransform.rect.width)
            {
                TimeSpan temp = FlightScheduleDisplayController.Instance.GetMinuteValueFromRectTransform((int)leftEdgePosition);
                TimeSpan departureTemp = temp.Add(flight.turnaroundTime);
                arrivalTimeValueText.text = new System.DateTime(temp.Ticks).ToString("HH:mm");
                departureTimeValueText.text = new System.DateTime(departureTemp.Ticks).ToString("HH:mm");
                return;
            }
        }
        arrivalTimeValueText.text = "N/A";
        departureTimeValueText.text = "N/A";
    }

    /// <summary>
    /// Clears the allocated flag, then regenerates the list, hides the tooltip and destroys this
    /// block. Unity destroys it at the end of the frame, so the rest of the current call still
    /// runs.
    /// </summary>
    public void SetContainerForAllocationPanel()
    {
        flight.isAllocated = false;
        FlightPlannerPanelUI.Instance.RegenerateFlightContainersInAllocationDisplayList();
        ResetMessageDisplay();
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Width equals the turnaround in whole minutes, so a 90-minute turnaround makes a 90-unit-wide
    /// block. Both the layout element and sizeDelta are set. Reparenting is skipped when
    /// regenerating.
    /// </summary>
    public void SetContainerForFlightSchedulePanel(bool isRegenerating)
    {
        if(!isRegenerating)
        {
            this.transform.SetParent(FlightScheduleDisplayController.Instance.transform.parent);
        }
        layoutElement.preferredHeight = FlightPlannerPanelUI.flightSlotContainerHeight;
        layoutElement.preferredWidth = (int)flight.turnaroundTime.TotalMinutes;
        rectTransform.sizeDelta = new Vector2((int)flight.turnaroundTime.TotalMinutes, FlightPlannerPanelUI.flightSlotContainerHeight);

        timeMarkers.gameObject.SetActive(true);
    }

    public void SetFlightSlotContainerRowStandReferenceID(string rowStandReferenceID)
    {
            this.rowStandReferenceID = rowStandReferenceID;
    }

    public void SetOriginalContainerColors()
    {
        UpdateContainerColors();
    }

    /// <summary>
    /// true paints green and false paints red, on both the container and the confirm button's
    /// normal color. The comparison against currentContainerColor skips the work when the block
    /// already has that color.
    /// </summary>
    public void SetContainerColorsByPlacementStatus(bool status)
    {
        if(status)
        {
            if(currentContainerColor != greenColor)
            {
                currentContainerColor = greenColor;
                currentHighlightColor = greenHighlightedColor;
                this.containerImage.color = greenColor;
                ColorBlock cb = this.confirmFlightPlanButton.colors;
                cb.normalColor = greenColor;
                this.confirmFlightPlanButton.colors = cb;
            }
        }
        else
        {
            if(currentContainerColor != redColor)
            {
                currentContainerColor = redColor;
                currentHighlightColor = redHighlightedColor;
                this.containerImage.color = redColor;
                ColorBlock cb = this.confirmFlightPlanButton.colors;
                cb.normalColor = redColor;
                this.confirmFlightPlanButton.colors = cb;
            }
        }
    }

    /// <summary>
    /// Treats anchoredPosition.x as the block's center, so x = 200 and width 90 give a left edge of
    /// 155 and a right edge of 245. Any other direction returns -1.
    /// </summary>
    public float GetContainerEdgePosition(Enums.DirectionNonCompass direction)
    {
        switch(direction)
        {
            case Enums.DirectionNonCompass.Left:
                return rectTransform.anchoredPosition.x - rectTransform.rect.width/2;
            case Enums.DirectionNonCompass.Right:
                return rectTransform.anchoredPosition.x + rectTransform.rect.width/2;
            default:
                return -1f;
        }
    }

    /// <summary>
    /// Reads the cached left edge, so it reflects the last call that updated it; Departure adds the
    /// turnaround.
    /// </summary>
    TimeSpan GetTempHour(Enums.TravelDirection travelDirection)
    {
        TimeSpan temp = FlightScheduleDisplayController.Instance.GetMinuteValueFromRectTransform((int)leftEdgePosition);
        if(travelDirection == Enums.TravelDirection.Departure)
        {
            return temp.Add(flight.turnaroundTime);
        }
        return temp;
    }

    /// <summary>
    /// Checks run in a fixed order and stop at the first failure, showing its reason as a red
    /// tooltip: bounds with 10 units of slack on each side, row snapping, stand weight class,
    /// boarding desk, overlap, three-hour notice, night-flight rules, then check-in desks. Success
    /// hides the tooltip, shows the time display and registers this block as the placed slot, which
    /// ConfirmFlightPlan later clears.
    /// </summary>
    public bool IsContainerPositionLegal()
    {
        rightEdgePosition = GetContainerEdgePosition(Enums.DirectionNonCompass.Right);
        leftEdgePosition = GetContainerEdgePosition(Enums.DirectionNonCompass.Left);

        if(leftEdgePosition < -10f)
        {
            SetMessageDisplay("Cannot allocate flight here!", true);
            return false;
        }

        if(rightEdgePosition > FlightScheduleDisplayController.Instance.rectTransform.rect.width + 10f)
        {
            SetMessageDisplay("Cannot allocate flight here!", true);
            return false;
        }

        if(!FlightScheduleDisplayController.Instance.CanSnapToRow(this.transform.position))
        {
            SetMessageDisplay("Cannot allocate flight here!", true);
            return false;
        }

        if(!FlightScheduleDisplayController.Instance.IsRowStandCompatibleWithFlightWeightClass(this.transform.position, flight.weightClass))
        {
            SetMessageDisplay("This stand is not suitable for the flight's weight class!", true);
            return false;
        }

        if(!FlightScheduleDisplayController.Instance.DoesStandHaveBoardingDesk(this.transform.position))
        {
            SetMessageDisplay("This stand does not have a boarding desk attached!", true);
            return false;
        }

        if(FlightScheduleDisplayController.Instance.IsContainerOverlapping(this))
        {
            SetMessageDisplay("Flights cannot overlap on same stand!", true);
            return false;
        }

        // If building the arrival date throws ArgumentOutOfRangeException, the notice check is
        // skipped and the remaining checks still run.
        try
        {
            if(GetFlightTime(Enums.TravelDirection.Arrival).AddHours(-3) < TimeController.Instance.GetCurrentContinuousTime())
            {
                SetMessageDisplay("Flight need to be at allocated at least 3 hours in advance!", true);
                return false;
            }
        }
        catch(ArgumentOutOfRangeException)
        {

        }

        // Without the NightFlights upgrade, a flight passes only if all three hold: the arrival
        // hour is at or after restrictedTimeEnd's hour, the departure hour is before
        // restrictedTimeStart's hour, and the departure hour is at least 5. Only hour components
        // are compared.
        if(!(GetTempHour(Enums.TravelDirection.Arrival).Hours >= AirportController.restrictedTimeEnd.Hours) || !(GetTempHour(Enums.TravelDirection.Departure).Hours < AirportController.restrictedTimeStart.Hours && GetTempHour(Enums.TravelDirection.Departure).Hours >= 05))
        {
             if(!AirportController.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.NightFlights))
            {
                SetMessageDisplay("Night flights are not approved!", true);
                return false;
            }
        }

        // Asks for the required desks over a two-hour window ending at arrival, on the probable
        // stand. The error text differs when baggage handling is enabled.
        if(!AirportController.Instance.RequiredNbrOfCheckinDesksExists(GetFlightTime(Enums.TravelDirection.Arrival).AddHours(-2), new TimeSpan(2,0,0), flight.nbrOfRequiredCheckInDesks, probableRowStandReferenceID))
        {
            if(AirportController.Instance.AirportData.baggageHandlingSystemEnabled)
            {
                SetMessageDisplay("No available check-in desks found! Check baggage bay connections!", true);
            }
            else
            {
                SetMessageDisplay("No available check-in desks found!", true);
            }
            return false;
        }
        ResetMessageDisplay();
        flightTimeDisplay.gameObject.SetActive(true);

        FlightScheduleDisplayController.Instance.currentPlacedFlightSlot = this;

        return true;
    }

    /// <summary>
    /// Builds a calendar date from the next date matching the planner's selected weekday, plus the
    /// block's hour and minute. The minute is clamped and rounded to 5. If it comes back as 60, it
    /// becomes the next hour, so 7 h with 60 gives 08:00, and at hour 23 the extra hour rolls into
    /// the following day through AddHours.
    /// </summary>
    DateTime GetFlightTime(Enums.TravelDirection travelDirection)
    {
        TimeSpan temp = GetTempHour(travelDirection);
        DateTime newTime = TimeController.Instance.GetNextPossibleDateBaseOnWeekday(FlightPlannerPanelUI.Instance.selectedWeekday);

        int hourString = Utils.Clamp<int>(temp.Hours, 0, 23);
        int minuteString = Mathf.RoundToInt(Utils.RoundToNearestGivenNumber(Utils.Clamp<int>(temp.Minutes, 0, 59), 5f));

        if(minuteString == 60)
        {
            minuteString = 00;
            hourString++;
        }
            
        DateTime newFlightTime = new System.DateTime(newTime.Year, newTime.Month, newTime.Day).AddHours(hourString).AddMinutes(minuteString);

        return newFlightTime;
    }

    void ConfirmFlightPlan()
    {
        DateTime arrivalTime = GetFlightTime(Enums.TravelDirection.Arrival);
        // Departure is arrival plus turnaround on the full date, so a late arrival can depart on
        // the next day.
        DateTime departureTime = arrivalTime.Add(flight.turnaroundTime);
        AirTrafficController.Instance.ActivateFlight(flight, arrivalTime, departureTime, rowStandReferenceID);
        UpdateContainerColors();
        UpdateFlightActivationIndicatorColor();
        FlightInformationDisplayUI.Instance.LoadPanel(this);
        flightTimeDisplay.gameObject.SetActive(false);
        // Clearing the placed slot ends the placement that IsContainerPositionLegal started.
        FlightScheduleDisplayController.Instance.currentPlacedFlightSlot = null;
    }

    /// <summary>
    /// Reopens a placed flight for moving: it clears allocation, stops the bubble effect, resets
    /// colors, re-enables dragging and shows the times again.
    /// </summary>
    public void RescheduleFlightPlan()
    {
        flight.isAllocated = false;
        zoomEffector.DisableBubbleEffect();
        ResetContainerColors();
        this.hasBeenClicked = false;
        this.draggingIsAllowed = true;
        flightTimeDisplay.gameObject.SetActive(true);
    }

    public void CancelFlightPlan()
    {
        AirTrafficController.Instance.CancelFlight(this.flight);
        SetContainerForAllocationPanel();
    }

    public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        // Only a right click on an unallocated flight sends it back;
        // SetContainerForAllocationPanel then destroys the block.
        if (eventData.button == UnityEngine.EventSystems.PointerEventData.InputButton.Right && !flight.isAllocated)
        {
            this.SetContainerColorsByPlacementStatus(true);
            ResetContainerColors();
            SetContainerForAllocationPanel();
        }
    }

    public void SetMessageDisplay(string message, bool isError)
    {
        messageText.textToDisplay = message;

        // Errors use the red color, other messages the green color.
        if(isError)
        {
            messageText.textColor = redColor;
        }
        else
        {
            messageText.textColor = greenColor;
        }
        
        messageText.enabled = true;
        messageText.DisplayToolTip();
    }

    public void ResetMessageDisplay()
    {
        messageText.HideToolTip();
        messageText.enabled = false;
    }

    public void ResetContainerColors()
    {
        currentContainerColor = originalColor;
        currentHighlightColor = originalHighlightColor;
        containerImage.color = originalColor;
    }
}
