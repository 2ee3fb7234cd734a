/*
 * Runs the flight planner panel, where commercial flights are placed onto aircraft stands for a
 * chosen weekday. InitializeFlightPlannerPanel caches child objects, wires the buttons and the
 * delay-action dropdown, subscribes to the time controller's minute and day ticks, then hides the
 * panel. Opening the panel plays a slide-in coroutine, lists airlines and selects today's weekday.
 * SelectDay rebuilds the stand rows through FlightScheduleDisplayController and places allocated
 * flights on them at x positions taken from their arrival time. Picking an airline swaps the
 * allocation list for its open flights, and minute ticks move the time marker and refresh the
 * shown slots.
 */
using static Enums;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class FlightPlannerPanelUI : MonoBehaviour, IObserverMinutesTime, IObserverDaysTime
{
    /// <summary>
    /// Assigned only in InitializeFlightPlannerPanel, so it stays null until that method has run.
    /// </summary>
    public static FlightPlannerPanelUI Instance;
    public static int flightSlotContainerHeight = 70;

    /// <summary>
    /// ShowHidePanel compares requests against this flag; it changes only at the end of the
    /// show/hide coroutine.
    /// </summary>
    public bool isDisplayed;
    /// <summary>
    /// True for the whole show/hide coroutine, so ShowHidePanel ignores any request made during the
    /// 0.2 second slide.
    /// </summary>
    public bool isAnimating;

    public List<AirlineModel> allAirlines;
    public List<FlightModel> allScheduleFlights;

    public GameObject airlineContainerPrefab;
    public GameObject flightSlotContainerPrefab;

    private Transform panelIcon;
    private Transform backgrounds;
    private Transform headerBar;
    private Transform flightSchedulePanel;
    private Transform allocationPanel;
    private Text allocationPanelHeaderText;
    /// <summary>
    /// Parent for both airline containers and unallocated flight containers; the list shows one
    /// kind at a time.
    /// </summary>
    public Transform allocationList;

    private WorldTime currentWorldTime;

    private Text timeText;
    private Text dateText;

    /// <summary>
    /// Its anchored x is minutes since midnight, one unit per minute, so 14:30 puts it at x 870.
    /// </summary>
    private RectTransform timeMarker;
    private Button mondayButton;
    private Button tuesdayButton;
    private Button wednesdayButton;
    private Button thursdayButton;
    private Button fridayButton;
    private Button saturdayButton;
    private Button sundayButton;

    private Text mondayButtonText;
    private Text tuesdayButtonText;
    private Text wednesdayButtonText;
    private Text thursdayButtonText;
    private Text fridayButtonText;
    private Text saturdayButtonText;
    private Text sundayButtonText;

    public Color lightContainerColor;
    public Color lightHighlightContainerColor;
    public Color darkContainerColor;
    public Color darkHighlightContainerColor;
    public Color greenColor;
    public Color redColor;

    private Button returnButton;
    private Button closeButton;
    public Dropdown delayActionDropdown;

    private Animator animator;
    private RectTransform rectTransform;

    /// <summary>
    /// Tracks the highlighted weekday button so HighlightButton can restore the previous one's
    /// colors.
    /// </summary>
    private Button currentlyClickedButton;
    private Button previouslyClickedButton;
    private ColorBlock currentlyClickedButtonOriginalColorBlock;
    private ColorBlock tempColorBlock;

    /// <summary>
    /// Set by SelectDay and used to pick which calendar date's allocated flights are drawn.
    /// </summary>
    public Weekday selectedWeekday;
    /// <summary>
    /// Null means the allocation list shows airlines; non-null means it shows that airline's open
    /// flights.
    /// </summary>
    public AirlineModel selectedAirline;
    public string selectedAirlineName;
    public Image selectedAirlineLogo;

    private AirlineContainerUI airlineContainerUI;
    private FlightSlotContainerUI flightSlotContainerUI;

    private Transform tempTransform;
    /// <summary>
    /// After GenerateStandRows this holds the sorted usable stands whose rows are on screen, and
    /// minute updates walk it.
    /// </summary>
    private List<PlaceableStructure> tempAllAvailableStandsList;
    private List<PlaceableStructure> tempAllStandsList;
    private List<PlaceableStructure> tempAllStandsSortedList;

    /// <summary>
    /// Must run before any other member, since every other method uses the references cached here.
    /// It ends with the panel hidden and inactive.
    /// </summary>
    public void InitializeFlightPlannerPanel()
    {
        Instance = this;

        rectTransform = transform.GetComponent<RectTransform>();

        animator = GetComponent<Animator>();

        // Each chained Find depends on the exact child names in the prefab; a renamed child yields
        // null and the following call throws.
        selectedAirlineLogo = transform.Find("AllocationPanel").Find("HeaderBar").Find("AirlineLogo").GetComponent<Image>();

        allAirlines = new List<AirlineModel>();
        allScheduleFlights = new List<FlightModel>();

        panelIcon = transform.Find("PanelIcon");
        backgrounds = transform.Find("Backgrounds");
        headerBar = transform.Find("HeaderBar");

        flightSchedulePanel = transform.Find("FlightSchedulePanel");
        allocationPanel = transform.Find("AllocationPanel");
        allocationPanelHeaderText = allocationPanel.Find("HeaderBar").Find("HeaderText").GetComponent<Text>();
        allocationList = allocationPanel.Find("AllocationDisplay").Find("AllocationList");

        animator = GetComponent<Animator>();

        timeText = transform.Find("FlightSchedulePanel").Find("TimeMarker").Find("TimeDisplay").Find("TimeText").GetComponent<Text>();
        dateText = transform.Find("FlightSchedulePanel").Find("TimeMarker").Find("TimeDisplay").Find("DateText").GetComponent<Text>();

        timeMarker = transform.Find("FlightSchedulePanel").Find("TimeMarker").GetComponent<RectTransform>();

        mondayButton = transform.Find("FlightSchedulePanel").Find("ScheduleControl").Find("MondayButton").GetComponent<Button>();
        mondayButtonText = mondayButton.transform.GetComponentInChildren<Text>();

        tuesdayButton = transform.Find("FlightSchedulePanel").Find("ScheduleControl").Find("TuesdayButton").GetComponent<Button>();
        tuesdayButtonText = tuesdayButton.transform.GetComponentInChildren<Text>();

        wednesdayButton = transform.Find("FlightSchedulePanel").Find("ScheduleControl").Find("WednesdayButton").GetComponent<Button>();
        wednesdayButtonText = wednesdayButton.transform.GetComponentInChildren<Text>();

        thursdayButton = transform.Find("FlightSchedulePanel").Find("ScheduleControl").Find("ThursdayButton").GetComponent<Button>();
        thursdayButtonText = thursdayButton.transform.GetComponentInChildren<Text>();

        fridayButton = transform.Find("FlightSchedulePanel").Find("ScheduleControl").Find("FridayButton").GetComponent<Button>();
        fridayButtonText = fridayButton.transform.GetComponentInChildren<Text>();

        saturdayButton = transform.Find("FlightSchedulePanel").Find("ScheduleControl").Find("SaturdayButton").GetComponent<Button>();
        saturdayButtonText = saturdayButton.transform.GetComponentInChildren<Text>();

        sundayButton = transform.Find("FlightSchedulePanel").Find("ScheduleControl").Find("SundayButton").GetComponent<Button>();
        sundayButtonText = sundayButton.transform.GetComponentInChildren<Text>();

        returnButton = transform.Find("HeaderBar").Find("ReturnButton").GetComponent<Button>();
        closeButton = transform.Find("HeaderBar").Find("CloseButton").GetComponent<Button>();
        delayActionDropdown = transform.Find("FlightPlanningSettings").GetComponentInChildren<Dropdown>();
        // Forwards the chosen option index, which SetDelayActionDropdown maps back to an enum
        // value by position.
        delayActionDropdown.onValueChanged.AddListener(delegate (int index)
        {
            SetDelayActionDropdown(index);
        });

        List<string> delayActionTypeList = new List<string>();
        // Options are added in Enum.GetValues order, so option i matches position i in that array,
        // which SetDelayActionDropdown relies on.
        List<DelayActionType> delayActionTypes = (Enum.GetValues(typeof(DelayActionType)).Cast<DelayActionType>()).ToList();
        for (int i = 0; i < delayActionTypes.Count; i++)
        {
            delayActionTypeList.Add(Utils.ConvertEnumStringToReadableString(delayActionTypes[i].ToString()));
        }

        delayActionDropdown.AddOptions(delayActionTypeList);
        // Set after AddOptions so the caption shows a prompt instead of the first option's text.
        delayActionDropdown.captionText.text = "Set Delay Action";

        returnButton.onClick.AddListener(delegate { ResetAllocationDisplay(); });
        closeButton.onClick.AddListener(delegate { ShowHidePanel(false); });

        // Index 0 is Monday through 6 for Sunday; SelectDay uses the same index both for the
        // Weekday lookup and for picking the button.
        mondayButton.onClick.AddListener(delegate { SelectDay(0); });
        tuesdayButton.onClick.AddListener(delegate { SelectDay(1); });
        wednesdayButton.onClick.AddListener(delegate { SelectDay(2); });
        thursdayButton.onClick.AddListener(delegate { SelectDay(3); });
        fridayButton.onClick.AddListener(delegate { SelectDay(4); });
        saturdayButton.onClick.AddListener(delegate { SelectDay(5); });
        sundayButton.onClick.AddListener(delegate { SelectDay(6); });

        tempAllAvailableStandsList = new List<PlaceableStructure>();
        tempAllStandsList = new List<PlaceableStructure>();
        tempAllStandsSortedList = new List<PlaceableStructure>();

        // The casts choose which Subscribe overload to call, because the class implements both
        // observer interfaces.
        Singleton<TimeController>.Instance.Subscribe((IObserverMinutesTime)this);
        Singleton<TimeController>.Instance.Subscribe((IObserverDaysTime)this);

        // Places the marker and clears both lists before hiding. ResetPanel needs
        // FlightScheduleDisplayController.Instance to exist already.
        SetTimeMarkerPlacement();

        ResetPanel();

        // Leaves isDisplayed false so the first ShowHidePanel(true) passes the guard.
        EnableDisableAllChildren(false);
        isDisplayed = false;
        gameObject.SetActive(false);
    }

    public void ShowHidePanel(bool status)
    {
        // Requests are dropped when the UI is globally hidden, while a slide is in progress, or
        // when the panel is already in the requested state.
        if (UIController.showUI && !isAnimating && status != isDisplayed)
        {
            // Activated first because Unity cannot start a coroutine on an inactive GameObject,
            // and the hide path needs it too.
            gameObject.SetActive(true);
            SetWeekdayButtonColors();
            StartCoroutine(EnableDisablePanel(status));
        }
    }

    /// <summary>
    /// Uses realtime waits, so the 0.2 second delay holds even when game time is paused or sped up.
    /// </summary>
    private IEnumerator EnableDisablePanel(bool status)
    {
        isAnimating = true;
        if (status == true)
        {
            animator.Play("SlideInFlightPlanner");
            yield return new WaitForSecondsRealtime(0.2f);
            // On opening, children appear only after the slide-in has played. The lists are then
            // built from scratch, relying on ResetPanel having emptied them at the last hide or at
            // init.
            EnableDisableAllChildren(true);
            GenerateAirlineContainersInAllocationDisplayList();
            SetPanelForTodaysDate();
            // Works only while enum underlying values match option indices. If the value differs,
            // the dropdown listener runs SetDelayActionDropdown, which writes the same type back.
            delayActionDropdown.value = (int)Singleton<AirportController>.Instance.AirportData.delayActionType;
            delayActionDropdown.captionText.text = Utils.ConvertEnumStringToReadableString(Singleton<AirportController>.Instance.AirportData.delayActionType.ToString());
        }
        else if (status == false)
        {
            // Children are hidden before the slide-out and the object is deactivated after it.
            // Clearing waits until the panel is invisible.
            EnableDisableAllChildren(false);
            animator.Play("SlideOutFlightPlanner");
            yield return new WaitForSecondsRealtime(0.2f);
            gameObject.SetActive(false);
            ResetPanel();
            FlightInformationDisplayUI.Instance.HidePanel();
        }

        // Set only after the wait, so minute ticks during the slide-in skip the schedule refresh.
        isDisplayed = status;
        isAnimating = false;
    }

    private void EnableDisableAllChildren(bool status)
    {
        // Covers every direct section the panel toggles; the time marker is handled on its own by
        // SelectDay.
        Utils.AttemptEnableDisableGameObject(backgrounds.gameObject, status);
        Utils.AttemptEnableDisableGameObject(headerBar.gameObject, status);
        Utils.AttemptEnableDisableGameObject(flightSchedulePanel.gameObject, status);
        Utils.AttemptEnableDisableGameObject(allocationPanel.gameObject, status);
        Utils.AttemptEnableDisableGameObject(panelIcon.transform.gameObject, status);
    }

    public void SetPanelForTodaysDate()
    {
        // Converts today's Weekday to the 0–6 index SelectDay expects.
        SelectDay(Singleton<TimeController>.Instance.GetDayIndexByWeekdayType(Singleton<TimeController>.Instance.GetTodaysWeekday()));
    }

    /// <summary>
    /// The marker and time text update every minute even while hidden, so they are current when the
    /// panel opens. Slot containers refresh only when displayed.
    /// </summary>
    public void NotifyMinuteHasPassed()
    {
        UpdateTimeDisplays();
        SetTimeMarkerPlacement();

        if (isDisplayed == true)
        {
            UpdateSelectedDayScheduleFlightSlotContainers();
        }
    }

    /// <summary>
    /// Puts the marker back at midnight and moves the yellow text to the new day. The selected day
    /// and its rows are not rebuilt here.
    /// </summary>
    public void NotifyDayHasPassed()
    {
        ResetTimeMarkerPlacement();
        SetWeekdayButtonColors();
    }

    private void UpdateTimeDisplays()
    {
        currentWorldTime = Singleton<TimeController>.Instance.GetCurrentWorldTime();

        timeText.text = currentWorldTime.FormattedTime;
        // The weekday name is upper-cased on its own line above the date, e.g. "MONDAY" then the
        // short date.
        dateText.text = currentWorldTime.Time.DayOfWeek.ToString().ToUpper() + "\n" + currentWorldTime.ToShortDateString();
    }

    /// <summary>
    /// Marks today by text color only; this is separate from HighlightButton, which marks the
    /// selected day through the button's color block.
    /// </summary>
    private void SetWeekdayButtonColors()
    {
        currentWorldTime = Singleton<TimeController>.Instance.GetCurrentWorldTime();

        mondayButtonText.color = Color.white;
        tuesdayButtonText.color = Color.white;
        wednesdayButtonText.color = Color.white;
        thursdayButtonText.color = Color.white;
        fridayButtonText.color = Color.white;
        saturdayButtonText.color = Color.white;
        sundayButtonText.color = Color.white;

        Weekday tempWeekday = Singleton<TimeController>.Instance.GetWeekdayByDateTime(currentWorldTime.Time);

        switch (tempWeekday)
        {
            case Weekday.Monday:
                mondayButtonText.color = Singleton<DataPlaceholderColors>.Instance.airportCEOYellow;
                break;

            case Weekday.Tuesday:
                tuesdayButtonText.color = Singleton<DataPlaceholderColors>.Instance.airportCEOYellow;
                break;

            case Weekday.Wednesday:
                wednesdayButtonText.color = Singleton<DataPlaceholderColors>.Instance.airportCEOYellow;
                break;

            case Weekday.Thursday:
                thursdayButtonText.color = Singleton<DataPlaceholderColors>.Instance.airportCEOYellow;
                break;

            case Weekday.Friday:
                fridayButtonText.color = Singleton<DataPlaceholderColors>.Instance.airportCEOYellow;
                break;

            case Weekday.Saturday:
                saturdayButtonText.color = Singleton<DataPlaceholderColors>.Instance.airportCEOYellow;
                break;

            case Weekday.Sunday:
                sundayButtonText.color = Singleton<DataPlaceholderColors>.Instance.airportCEOYellow;
                break;
        }
    }

    /// <summary>
    /// Clears the schedule rows first so each call rebuilds them. Rows must exist before flights
    /// are placed, because a flight whose stand has no row is skipped.
    /// </summary>
    public void SelectDay(int weekdayIndex)
    {
        FlightScheduleDisplayController.Instance.ClearScheduleDisplayList();
        selectedWeekday = Singleton<TimeController>.Instance.GetWeekdayByDayIndex(weekdayIndex);

        // Indices outside 0–6 highlight no button, though the rest of the method still runs.
        switch (weekdayIndex)
        {
            case 0:
                HighlightButton(mondayButton);
                break;

            case 1:
                HighlightButton(tuesdayButton);
                break;

            case 2:
                HighlightButton(wednesdayButton);
                break;

            case 3:
                HighlightButton(thursdayButton);
                break;

            case 4:
                HighlightButton(fridayButton);
                break;

            case 5:
                HighlightButton(saturdayButton);
                break;

            case 6:
                HighlightButton(sundayButton);
                break;
        }

        // The marker is meaningful only on today's schedule, so it is shown and re-placed only
        // when the selected day is today.
        if (Singleton<TimeController>.Instance.GetWeekdayByDayIndex(weekdayIndex) == Singleton<TimeController>.Instance.GetTodaysWeekday())
        {
            SetTimeMarkerPlacement();
            timeMarker.gameObject.SetActive(true);
        }
        else
        {
            timeMarker.gameObject.SetActive(false);
        }

        // Keeps an open airline flight list in step with the new day by rebuilding it.
        if (selectedAirline != null)
        {
            ClearAllocationDisplayList();
            GenerateFlightContainersInAllocationDisplayList(selectedAirline);
        }

        GenerateStandRows();
        GenerateFlightContainersInFlightScheduleDisplay();
    }

    /// <summary>
    /// Maps the option index to an enum value by array position; index 2 gives the third value. The
    /// value is stored in the airport data and the caption is refreshed to its readable name.
    /// </summary>
    public void SetDelayActionDropdown(int index)
    {
        Singleton<AirportController>.Instance.AirportData.delayActionType = (DelayActionType)Enum.GetValues(typeof(DelayActionType)).GetValue(index);
        delayActionDropdown.value = (int)Singleton<AirportController>.Instance.AirportData.delayActionType;
        delayActionDropdown.captionText.text = Utils.ConvertEnumStringToReadableString(Singleton<AirportController>.Instance.AirportData.delayActionType.ToString());
    }

    /// <summary>
    /// Sets the normal and pressed colors to the highlighted color so the selected button stays
    /// lit. The previous button receives the unmodified block captured from the new button. Picking
    /// the same day twice keeps it lit, because the captured block is already the highlighted one.
    /// </summary>
    private void HighlightButton(Button button)
    {
        previouslyClickedButton = currentlyClickedButton;
        currentlyClickedButton = button;
        currentlyClickedButtonOriginalColorBlock = button.colors;
        tempColorBlock = currentlyClickedButton.colors;
        tempColorBlock.normalColor = tempColorBlock.highlightedColor;
        tempColorBlock.highlightedColor = tempColorBlock.highlightedColor;
        tempColorBlock.pressedColor = tempColorBlock.highlightedColor;
        currentlyClickedButton.colors = tempColorBlock;

        if (previouslyClickedButton != null)
        {
            previouslyClickedButton.colors = currentlyClickedButtonOriginalColorBlock;
        }
    }

    /// <summary>
    /// Switches the allocation list to airline mode by clearing the selection and disabling the
    /// return button. It does not clear existing children, so callers clear the list first.
    /// </summary>
    public void GenerateAirlineContainersInAllocationDisplayList()
    {
        selectedAirline = null;
        allocationPanelHeaderText.text = "AIRLINES";
        returnButton.interactable = false;
        selectedAirlineLogo.gameObject.SetActive(false);

        allAirlines = Singleton<BusinessController>.Instance.GetListOfActiveBusinessesByType<AirlineModel>();
        // Alphabetical by business name, using culture-sensitive string.Compare.
        allAirlines.Sort((AirlineModel x, AirlineModel y) => string.Compare(x.businessName, y.businessName));

        for (int i = 0; i < allAirlines.Count; i++)
        {
            GameObject airlineContainerClone = Instantiate(airlineContainerPrefab, allocationList);
            airlineContainerUI = airlineContainerClone.GetComponent<AirlineContainerUI>();
            airlineContainerUI.SetContainerValues(allAirlines[i]);
            // Scale is reset to 1 after instantiating under the layout parent.
            airlineContainerUI.rectTransform.localScale = new Vector3(1f, 1f, 1f);
        }
    }

    /// <summary>
    /// Records the airline even when it is null, which leaves the list untouched and ends there.
    /// </summary>
    public void GenerateFlightContainersInAllocationDisplayList(AirlineModel airline)
    {
        selectedAirline = airline;

        if (airline == null)
        {
            return;
        }

        selectedAirlineName = airline.businessName;

        allocationPanelHeaderText.text = selectedAirlineName.ToUpper() + " FLIGHTS";
        selectedAirlineLogo.gameObject.SetActive(true);
        selectedAirlineLogo.sprite = DataPlaceholder.GetAirlineLogo(selectedAirlineName);
        returnButton.interactable = true;

        ClearAllocationDisplayList();

        for (int i = 0; i < airline.flightList.Count; i++)
        {
            // Only flights that are neither allocated nor completed are listed; the rest are
            // skipped.
            if (airline.flightList[i].isAllocated || airline.flightList[i].isCompleted)
            {
                continue;
            }

            // Each listed flight starts with its allocation process marked as not started.
            airline.flightList[i].allocationProcessStarted = false;

            GameObject flightSlotContainerClone = Instantiate(flightSlotContainerPrefab, allocationList);
            flightSlotContainerUI = flightSlotContainerClone.GetComponent<FlightSlotContainerUI>();
            flightSlotContainerUI.SetContainerValues(airline.flightList[i], string.Empty);
            flightSlotContainerUI.rectTransform.localScale = new Vector3(1f, 1f, 1f);
            flightSlotContainerUI.SetOriginalContainerColors();
        }
    }

    /// <summary>
    /// Rebuilds the list for the current airline. With no airline selected it does nothing and does
    /// not clear the list.
    /// </summary>
    public void RegenerateFlightContainersInAllocationDisplayList()
    {
        GenerateFlightContainersInAllocationDisplayList(selectedAirline);
    }

    /// <summary>
    /// Creates one row per usable stand in name order and keeps that list for minute updates. Small
    /// stands get one row color and all larger sizes another.
    /// </summary>
    private void GenerateStandRows()
    {
        tempAllAvailableStandsList = GetAllAvailableStands();

        for (int i = 0; i < tempAllAvailableStandsList.Count; i++)
        {
            if ((tempAllAvailableStandsList[i] as StandModel).size == ThreeStepScale.Small)
            {
                FlightScheduleDisplayController.Instance.GenerateFlightScheduleRow(tempAllAvailableStandsList[i].GetReferenceID(), tempAllAvailableStandsList[i].ObjectName, Singleton<DataPlaceholderColors>.Instance.airportStaffLightColor);
            }
            else
            {
                FlightScheduleDisplayController.Instance.GenerateFlightScheduleRow(tempAllAvailableStandsList[i].GetReferenceID(), tempAllAvailableStandsList[i].ObjectName, Singleton<DataPlaceholderColors>.Instance.foodRoom);
            }
        }
    }

    /// <summary>
    /// Draws a flight only if its arrival is set, it is allocated, and its arrival date matches the
    /// date TimeController gives for the selected weekday. The date comparison ignores the time of
    /// day.
    /// </summary>
    public void GenerateFlightContainersInFlightScheduleDisplay()
    {
        allAirlines = Singleton<BusinessController>.Instance.GetListOfActiveBusinessesByType<AirlineModel>();

        for (int i = 0; i < allAirlines.Count; i++)
        {
            for (int j = 0; j < allAirlines[i].flightList.Count; j++)
            {
                if (allAirlines[i].flightList[j].arrivalTimeDT != new DateTime())
                {
                    if (allAirlines[i].flightList[j].isAllocated == false)
                    {
                        continue;
                    }

                    if (allAirlines[i].flightList[j].arrivalTimeDT.Date == Singleton<TimeController>.Instance.GetNextPossibleDateBaseOnWeekday(selectedWeekday).Date)
                    {
                        GenerateFlightContainerInFlightScheduleDisplay(allAirlines[i].flightList[j]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Looks up the row by the flight's assigned stand. If the stand has no row, for example
    /// because it failed GetAllAvailableStands' filters, the flight is not drawn.
    /// </summary>
    private void GenerateFlightContainerInFlightScheduleDisplay(CommercialFlightModel flight)
    {
        Row tempRow = FlightScheduleDisplayController.Instance.GetRowTransformByStandReferenceID(flight.assignedStandReferenceID);

        if (tempRow == null)
        {
            return;
        }

        GameObject flightSlotContainerClone = Instantiate(flightSlotContainerPrefab, tempRow.transform);
        flightSlotContainerUI = flightSlotContainerClone.GetComponent<FlightSlotContainerUI>();
        flightSlotContainerUI.rectTransform.localScale = Vector3.one;
        flightSlotContainerUI.SetContainerValues(flight, flight.assignedStandReferenceID);
        flightSlotContainerUI.SetContainerForFlightSchedulePanel(true);
        flightSlotContainerUI.UpdateContainerColors();
        // Keeps the row's name display as the last child, which
        // UpdateSelectedDayScheduleFlightSlotContainers depends on when it skips the final child.
        tempRow.transform.GetComponent<FlightScheduleRowContainerUI>().SetNameDisplayAsLastSibling();

        float containerXPosition = FlightScheduleDisplayController.Instance.GetContainerXPositionFromDateTime(flight.arrivalTimeDT);
        // Centers the container half its width past the arrival x; an arrival x of 600 with a
        // width of 120 gives 660. Anchors are then pinned to the row's left middle.
        flightSlotContainerUI.rectTransform.localPosition = new Vector2(containerXPosition + flightSlotContainerUI.rectTransform.rect.width/2, 0);
        flightSlotContainerUI.rectTransform.anchorMin = new Vector2(0, 0.5f);
        flightSlotContainerUI.rectTransform.anchorMax = new Vector2(0, 0.5f);
        flightSlotContainerUI.rectTransform.pivot = new Vector2(0.5f, 0.5f);
    }

    /// <summary>
    /// For each drawn stand row, refreshes every child except the last, which is the name display,
    /// so all other children are expected to carry FlightSlotContainerUI.
    /// </summary>
    private void UpdateSelectedDayScheduleFlightSlotContainers()
    {
        for (int i = 0; i < tempAllAvailableStandsList.Count; i++)
        {
            tempTransform = FlightScheduleDisplayController.Instance.GetRowTransformByStandReferenceID(tempAllAvailableStandsList[i].GetReferenceID()).transform;

            for (int j = 0; j < tempTransform.childCount - 1; j++)
            {
                tempTransform.GetChild(j).GetComponent<FlightSlotContainerUI>().UpdateContainerValues();
            }
        }
    }

    /// <summary>
    /// Truncates to whole minutes, so 08:15:40 places the marker at 495.
    /// </summary>
    private void SetTimeMarkerPlacement()
    {
        double timeOfDayInMinutes = Singleton<TimeController>.Instance.GetCurrentContinuousTime().TimeOfDay.TotalMinutes;
        timeMarker.anchoredPosition = new Vector2((int)timeOfDayInMinutes, timeMarker.anchoredPosition.y);
    }

    /// <summary>
    /// Advances the marker by one unit, one minute on the marker's scale.
    /// </summary>
    private void MoveTimeMarker()
    {
        timeMarker.anchoredPosition = new Vector2(timeMarker.anchoredPosition.x + 1, timeMarker.anchoredPosition.y);
    }

    /// <summary>
    /// Puts the marker at midnight, the left edge.
    /// </summary>
    private void ResetTimeMarkerPlacement()
    {
        timeMarker.anchoredPosition = new Vector2(0, timeMarker.anchoredPosition.y);
    }

    /// <summary>
    /// Keeps aircraft stands that are built, activated, accept commercial traffic, and have both a
    /// taxiway connection and a connected security station. It returns a new list sorted by name.
    /// As a side effect it overwrites tempAllAvailableStandsList with the unfiltered list, so
    /// callers reassign it with the result.
    /// </summary>
    public List<PlaceableStructure> GetAllAvailableStands()
    {
        tempAllStandsSortedList.Clear();
        tempAllAvailableStandsList = Singleton<BuildingController>.Instance.GetListOfSpecificStructureType(StructureType.AircraftStand);

        for (int i = 0; i < tempAllAvailableStandsList.Count; i++)
        {
            if (tempAllAvailableStandsList[i].isBuilt == false)
            {
                continue;
            }

            if (tempAllAvailableStandsList[i].isActivated == false)
            {
                continue;
            }

            // These casts assume every AircraftStand structure is a StandModel.
            if ((tempAllAvailableStandsList[i] as StandModel).acceptCommercial == false)
            {
                continue;
            }

            if ((tempAllAvailableStandsList[i] as StandModel).HasTaxiwayConnection == false)
            {
                continue;
            }

            if ((tempAllAvailableStandsList[i] as StandModel).HasConnectedSecurityStation == false)
            {
                continue;
            }

            tempAllStandsSortedList.Add(tempAllAvailableStandsList[i]);
        }

        return tempAllStandsSortedList.OrderBy(stand => stand.ObjectName).ToList();
    }

    /// <summary>
    /// Bound to the return button: it empties the flight list and shows airlines again.
    /// </summary>
    private void ResetAllocationDisplay()
    {
        ClearAllocationDisplayList();
        GenerateAirlineContainersInAllocationDisplayList();
    }

    /// <summary>
    /// Empties both displays. A flight slot the schedule controller still holds as placed is
    /// switched back to its allocation-panel form.
    /// </summary>
    private void ResetPanel()
    {
        FlightScheduleDisplayController.Instance.ClearScheduleDisplayList();
        ClearAllocationDisplayList();

        if (FlightScheduleDisplayController.Instance.currentPlacedFlightSlot != null)
        {
            FlightScheduleDisplayController.Instance.currentPlacedFlightSlot.SetContainerForAllocationPanel();
        }
    }

    /// <summary>
    /// Unity's Destroy is deferred to the end of the frame, so childCount stays fixed during the
    /// loop and every child is reached. The old children still exist until then, alongside any
    /// added in the same frame.
    /// </summary>
    public void ClearAllocationDisplayList()
    {
        for (int i = 0; i < allocationList.childCount; i++)
        {
            Destroy(allocationList.GetChild(i).gameObject);
        }
    }
}
