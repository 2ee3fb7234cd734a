/*
 * Shows operational flights as two lists, arrivals and departures, built from a pool of prefab
 * rows. InitializePanel pre-builds 50 inactive rows and parks them under a holder transform. Each
 * UpdatePanel call parks and deactivates every row, asks AirTrafficController for the sorted
 * flights of each direction, and activates one row per flight under the matching list, growing the
 * pool when it runs out. Row text comes from the flight and its stand, and row colour comes from
 * the status that AirTrafficController reports, mapped by severity. InitializePanel must run
 * before UpdatePanel, because the lists, the pool and the panel transforms are only set there.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;
using static Enums;

/// <summary> A drop down panel that displays information about operational flights </summary>
public class FlightScheduleUI : TopPanelDropDownUI, IDropDownPanel
{
    #region Fields
    public GameObject flightScheduleContainerPrefab;
    private List<FlightModel> allArrivingFlightsSorted;
    private List<FlightModel> allDepartingFlightsSorted;
    private Transform arrivalsPanel;
    private Transform departuresPanel;

    /// <summary>
    /// Scratch fields reused on every call by AddFlightToScheduleList and SetContainerText; they
    /// only hold the row or status currently being worked on.
    /// </summary>
    private GameObject tempFlightScheduleContainer;
    private FlightScheduleContainerUI tempFSCU;
    private FlightStatus tempStatus;
    private Color tempColor;

    /// <summary>
    /// Row pool. Free rows are kept at the front and rows in use are moved to the back, so the
    /// first node is free unless every row is in use.
    /// </summary>
    private LinkedList<GameObject> containerList;
    /// <summary>
    /// Parent for rows that are not showing, so they sit outside both flight lists.
    /// </summary>
    private Transform transformPlaceholder;
    #endregion

    #region Startup
    public void InitializePanel()
    {
        base.InitializePanel();
        allArrivingFlightsSorted = new List<FlightModel>();
        allDepartingFlightsSorted = new List<FlightModel>();
        containerList = new LinkedList<GameObject>();
        transformPlaceholder = transform.Find("TransformHolder");

        // Instantiate FlightScheduleContainer objects
        for (int i = 0; i < 50; i++)
        {
            // Each new row goes in front, is parented to the holder and is deactivated, so all 50
            // start free.
            containerList.AddFirst(Instantiate(flightScheduleContainerPrefab));
            containerList.First().transform.SetParent(transformPlaceholder);
            containerList.First().gameObject.SetActive(false);
        }

        // Connect gameobject components
        arrivalsPanel = transform.Find("ArrivalsDisplay").Find("ArrivalsList");
        departuresPanel = transform.Find("DeparturesDisplay").Find("DeparturesList");

        if(arrivalsPanel == null || departuresPanel == null || containerList.Count < 50)
        {
            Debug.Log("Check components in FlightScheduleUI");
        }

        // The panel starts hidden; ShowHidePanel activates it.
        gameObject.SetActive(false);
    }
    #endregion

    #region Panel Abstract Methods
    public override void ShowHidePanel(bool status)
    {
        // Acts only on a change of state, so repeated calls with the same status start no extra
        // animation.
        if (status && !isDisplayed)
        {
            // The object is activated before StartCoroutine because Unity cannot start a coroutine
            // on an inactive GameObject.
            gameObject.SetActive(true);
            StartCoroutine(AnimatePanel(true, "FlightSchedulePanelSlideIn", "FlightSchedulePanelSlideOut", true));
        }
        else if (!status && isDisplayed)
        {
            StartCoroutine(AnimatePanel(false, "FlightSchedulePanelSlideIn", "FlightSchedulePanelSlideOut", true));
        }
    }
    
    public override void UpdatePanel()
    {
        // Every row is freed first, so rows from the last refresh do not linger in either list.
        ClearContainers();
        allArrivingFlightsSorted.Clear();
        allDepartingFlightsSorted.Clear();
        allArrivingFlightsSorted = Singleton<AirTrafficController>.Instance.GetSortedFlightsByDirection(Enums.TravelDirection.Arrival);
        allDepartingFlightsSorted = Singleton<AirTrafficController>.Instance.GetSortedFlightsByDirection(Enums.TravelDirection.Departure);

        // Rows are added in the order the lists were returned, and each one is set as the last
        // sibling, so the display keeps that sorted order.
        for (int i = 0; i < allArrivingFlightsSorted.Count; i++)
        {
            AddFlightToScheduleList(allArrivingFlightsSorted[i], Enums.TravelDirection.Arrival);
        }

        for (int i = 0; i < allDepartingFlightsSorted.Count; i++)
        {
            AddFlightToScheduleList(allDepartingFlightsSorted[i], Enums.TravelDirection.Departure);
        }
    }
    #endregion

    #region Helper Methods
    private void AddFlightToScheduleList(FlightModel fm, Enums.TravelDirection travelDirection)
    {
        // With 50 rows and 60 flights, the first 50 calls take free rows from the front. On the
        // 51st call the front row is the first one used and is still active, so a new row is
        // instantiated, put in front and then moved to the back like the others, which leaves the
        // pool at 51.
        tempFlightScheduleContainer = containerList.First();
        if (tempFlightScheduleContainer.activeSelf)
        {
            tempFlightScheduleContainer = Instantiate(flightScheduleContainerPrefab);
            containerList.AddFirst(tempFlightScheduleContainer);
        }
        // Moving the taken row to the back keeps free rows at the front for the next call.
        containerList.RemoveFirst();
        containerList.AddLast(tempFlightScheduleContainer);

        //Assign correct transform
        if (travelDirection == Enums.TravelDirection.Arrival)
        {
            tempFlightScheduleContainer.transform.SetParent(arrivalsPanel.transform);
        }
        else
        {
            tempFlightScheduleContainer.transform.SetParent(departuresPanel.transform);
        }

        tempFlightScheduleContainer.transform.SetAsLastSibling();
        tempFSCU = tempFlightScheduleContainer.GetComponent<FlightScheduleContainerUI>();
        tempFSCU.flightDirection = travelDirection;
        tempFSCU.flightRef = fm.referenceID;
        SetContainerText(tempFSCU, fm);

        // Reparenting keeps the world scale, which can change the local scale under a differently
        // scaled list, so the local scale is reset to one.
        tempFlightScheduleContainer.GetComponent<RectTransform>().localScale = Vector3.one;
        tempFlightScheduleContainer.SetActive(true);
    }

    private void SetContainerText(FlightScheduleContainerUI fscu, FlightModel fm)
    {
        tempStatus = Singleton<AirTrafficController>.Instance.GetFlightStatus(fm);
        tempColor = GetStatusColor(tempStatus);
        // Shown when the flight has no stand. Otherwise the text is the substring of the stand
        // name from index 0 with length 3, taken through Utils.SafeSubstring and upper-cased.
        string standname = "N/A";

        if (fm.StandIsAssigned)
        {
            standname = Utils.SafeSubstring(fm.Stand.ObjectName, 0, 3).ToUpper();
        }

        // If arrival, set arrival flight number and time
        if (fscu.flightDirection == Enums.TravelDirection.Arrival)
        {
            // Arrival rows show the arrival flight number with the departure route's destination
            // code. Departure rows show the departure flight number with the arrival route's
            // origin code. A direction that is neither leaves the row text unset.
            fscu.SetText(fm.arrivalFlightNbr, fm.departureRoute.toAirport.airportIATACode, standname, fm.arrivalTimeDT, tempStatus.statusMessage, tempColor);
        }
        // Else departure, set departure flight number and time
        else if (fscu.flightDirection == Enums.TravelDirection.Departure)
        {
            fscu.SetText(fm.departureFlightNbr, fm.arrivalRoute.fromAirport.airportIATACode, standname, fm.departureTimeDT, tempStatus.statusMessage, tempColor);
        }
    }

    // Clear container
    private void ClearContainers()
    {
        // After this loop every row is inactive, so whichever row is at the front is free for the
        // next add.
        foreach (GameObject tempList in containerList)
        {
            tempList.transform.SetParent(transformPlaceholder);
            tempList.SetActive(false);
        }
    }

    /// <summary> Gets a color code based on current status of the flight </summary>
    private Color GetStatusColor(FlightStatus status)
    {
        // Low, Medium, High and Critical map to green, yellow, orange and red; any other severity
        // falls to the default white.
        switch (status.statusSeverity)
        {
            case Enums.MessageSeverity.Low:
                return Singleton<DataPlaceholder>.Instance.lightGreenColor;
            case Enums.MessageSeverity.Medium:
                return Singleton<DataPlaceholder>.Instance.yellowColor;
            case Enums.MessageSeverity.High:
                return Singleton<DataPlaceholder>.Instance.orangeColor;
            case Enums.MessageSeverity.Critical:
                return Singleton<DataPlaceholder>.Instance.lightRedColor;
            default:
                return Singleton<DataPlaceholder>.Instance.whiteColor;
        }
    }
    #endregion
}
