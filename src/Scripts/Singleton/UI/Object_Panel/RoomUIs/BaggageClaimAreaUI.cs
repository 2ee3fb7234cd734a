/*
 * Drives the object panel for a baggage claim area. It reports whether the area can take baggage,
 * offers buttons to connect or clear its baggage bay, and draws a line to the connected bay. On
 * each panel update it lists the flights whose baggage is routed to this area.
 * LoadButtonsAndMessages ends by redrawing the connection line, and the bay connect and clear
 * actions hand back ReloadObjectPanelPrefabChildren so the panel can rebuild itself afterwards.
 * HidePanel clears the connection line and the flight containers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class BaggageClaimAreaUI : RoomUI
{
    /// <summary>
    /// Parent of the per-flight containers; it is found in Initialize, so Initialize must run
    /// before any update or hide call touches the list.
    /// </summary>
    private Transform scheduleList;

    public GameObject baggageAreaClaimContainerPrefab;
    private BaggageClaimAreaContainerUI baggageAreaClaimContainerUI;

    /// <summary>
    /// Scratch reference reused on each pass of the flight loop in
    /// GenerateCheckInScheduleContainers.
    /// </summary>
    private CommercialFlightModel tempFlight;
    private TimeSpan tempTimeSpan;

    private List<PlaceableObject> collidingObjects;
    private PlaceableObject tempConnectionObject;

    public void Initialize()
    {
        base.Initialize();

        // Expects the child path ContainerList/List under this panel; a missing child makes Find
        // return null and later container calls fail.
        scheduleList = transform.Find("ContainerList").Find("List");

        gameObject.SetActive(true);
    }

    public override void LoadDisplay(PlaceableRoom baggageClaimArea)
    {
        base.LoadDisplay(baggageClaimArea);

        // A width of zero is set on every load, before the buttons and messages are spawned.
        ObjectPanelUI.Instance.Width = 0f;

        LoadButtonsAndMessages();

        gameObject.SetActive(true);
    }

    public override void LoadButtonsAndMessages()
    {
        base.LoadButtonsAndMessages();

        // Messages are picked in priority order: a deactivated area is always red, then a disabled
        // airport baggage system is grey, then a missing bay connection is red, and only a
        // connected, active area with the system on is green.
        if (currentRoom.isActivated)
        {
            if (AirportController.Instance.AirportData.baggageHandlingSystemEnabled)
            {
                //CONNECTION ERROR OR APPROVE
                if (currentRoom.connectedCargoBayReferenceID == null ||
                    currentRoom.connectedCargoBayReferenceID.Equals(string.Empty))
                {
                    ObjectPanelUI.Instance.SpawnMessageDisplay("Baggage Bay Connection",
                        "This baggage claim area is not connected to a baggage bay and cannot accept baggage.",
                        DataPlaceholderColors.Instance.flatRedColor);
                }
                else
                {
                    ObjectPanelUI.Instance.SpawnMessageDisplay("Baggage Bay Connection",
                        "This baggage claim area is connected to a baggage bay and can accept baggage.",
                        DataPlaceholderColors.Instance.flatGreenColor);
                }
            }
            else
            {
                ObjectPanelUI.Instance.SpawnMessageDisplay("Baggage Bay Connection",
                        "Airport baggage handling service is disabled. This baggage claim area cannot accept baggage.",
                        DataPlaceholder.Instance.lightGreyColor);
            }
        }
        else
        {
            ObjectPanelUI.Instance.SpawnMessageDisplay("Baggage Bay Connection", 
                "This baggage claim area is deactivated and cannot accept baggage.", DataPlaceholderColors.Instance.flatRedColor);
        }

        //BAGGAGE BAY CONNECTION BUTTONS
        if (currentRoom.designatedFlightReferenceIDs.Count == 0)
        {
            // An empty or null bay ID shows only CONNECT; an existing link also offers RECONNECT
            // and CLEAR.
            if (currentRoom.connectedCargoBayReferenceID == null ||
            currentRoom.connectedCargoBayReferenceID.Equals(string.Empty))
            {
                ObjectPanelUI.Instance.SpawnButton("CONNECT BAGGAGE BAY", DataPlaceholder.Instance.whiteColor, ConnectToCargoBay, true);
            }
            else
            {
                ObjectPanelUI.Instance.SpawnButton("RECONNECT BAGGAGE BAY", DataPlaceholder.Instance.whiteColor, ConnectToCargoBay, true);
                ObjectPanelUI.Instance.SpawnButton("CLEAR BAGGAGE BAY", DataPlaceholder.Instance.whiteColor, RemoveCargoBayConnection, true);
            }
        }
        else
        {
            // When the area has any designated flight, no connection buttons are spawned at all,
            // so the bay link cannot change under scheduled flights.
            ObjectPanelUI.Instance.SpawnMessageDisplay("Baggage Bay Connection",
                "Can't change baggage bay connection with scheduled flights.",
                DataPlaceholderColors.Instance.flatRedColor);
        }

        // Called last so the line colour matches the activation and system state the messages
        // above were built from.
        LoadConnectionLines();
    }

    /// <summary>
    /// Destroys every existing connection line first, so repeated calls from reloads never stack
    /// duplicate lines, then draws at most one line, from this room to its bay.
    /// </summary>
    public void LoadConnectionLines()
    {
        //DESTROY ANY POSSIBLE EXISTING INSTANCES
        ConnectionLineHandler.Instance.DestroyAllConnectionLines();

        //CONNECTION LINES
        if (currentRoom.connectedCargoBayReferenceID != null &&
            !currentRoom.connectedCargoBayReferenceID.Equals(string.Empty))
        {
            Color color;
            // If the stored bay ID no longer resolves to an object, no line is drawn.
            PlaceableObject connectable = BuildingController.Instance.GetObjectByReferenceID<PlaceableObject>(currentRoom.connectedCargoBayReferenceID);
            if (connectable != null)
            {
                // Red wins whenever either end is deactivated, grey when the airport baggage
                // system is off, and yellow only when both ends are active and the system is on.
                if (!currentRoom.isActivated || !connectable.isActivated)
                {
                    color = DataPlaceholder.Instance.lightRedColor;
                }
                else if (!AirportController.Instance.AirportData.baggageHandlingSystemEnabled)
                {
                    color = DataPlaceholder.Instance.lightGreyColor;
                }
                else
                {
                    color = DataPlaceholder.Instance.yellowColor;
                }

                ConnectionLineHandler.Instance.SpawnConnectionLine(currentRoom.transform.position, BuildingController.Instance.GetObjectByReferenceID<PlaceableObject>(currentRoom.connectedCargoBayReferenceID).transform.position, color);
            }

        }
    }

    public override void UpdatePanel()
    {
        base.UpdatePanel();

        // The container list is rebuilt from scratch on every panel update.
        GenerateCheckInScheduleContainers();
    }

    public override void HidePanel()
    {
        base.HidePanel();

        // Only clears the line; the flight containers are destroyed next.
        ConnectionLineHandler.Instance.ResetConnectionLine();

        //CLEAR ALL CONTAINERS ON CLOSE
        DestroyContainers();
    }

    private void DestroyContainers()
    {
        // Destroy is deferred to the end of the frame in Unity, so childCount does not shrink
        // while this loop runs and every child gets destroyed.
        for (int i = 0; i < scheduleList.childCount; i++)
        {
            Destroy(scheduleList.GetChild(i).gameObject);
        }
    }

    public void ReloadObjectPanelPrefabChildren()
    {
        LoadButtonsAndMessages();
        LoadConnectionLines();
    }

    public void GenerateCheckInScheduleContainers()
    {
        // Clearing first keeps each rebuild from appending to the previous list.
        DestroyContainers();

        foreach (FlightModel f in AirTrafficController.Instance.GetFlightList().Values)
        {
            // Only commercial flights carry a claim area reference; other flight types are
            // ignored.
            if (f is CommercialFlightModel)
            {
                tempFlight = f as CommercialFlightModel;

                //SKIP FINISHED FLIGHTS SINCE NO BAGGAGE CAN BE AT THIS CLAIM AREA
                if (tempFlight.isCompleted || !tempFlight.isAllocated)
                {
                    // Completed or unallocated flights are left out.
                    continue;
                }

                //WE CANT REACH YET, SO IGNORE
                if (tempFlight.cargoClaimAreaReferenceID.Equals(string.Empty))
                {
                    // An empty claim area ID means no claim area has been assigned yet, so the
                    // flight cannot match this room.
                    continue;
                }

                // A flight is listed only when its claim area reference equals this room's
                // reference ID.
                if (tempFlight.cargoClaimAreaReferenceID.Equals(currentRoom.GetReferenceID()))
                {
                    tempTimeSpan = (tempFlight.CheckInOpenTime.Add(tempFlight.checkInDuration) - TimeController.Instance.GetCurrentContinuousTime());

                    // The prefab is scaled before it is parented under the schedule list.
                    GameObject go = Instantiate(baggageAreaClaimContainerPrefab);
                    baggageAreaClaimContainerUI = go.GetComponent<BaggageClaimAreaContainerUI>();
                    baggageAreaClaimContainerUI.Initialize();
                    go.GetComponent<RectTransform>().localScale = Utils.GetRectTransformCanvasSize();
                    go.transform.SetParent(scheduleList);
                    // Shows the arrival flight number, the origin city taken from the departure
                    // route's from-airport, the first speech bubble icon and the recorded arrival
                    // time.
                    baggageAreaClaimContainerUI.SetContainerValues(tempFlight.arrivalFlightNbr, tempFlight.departureRoute.fromAirport.city.cityName, DataPlaceholder.Instance.speechBubbleIcons[0], tempFlight.recordedArrivalTime);
                }
            }
        }
    }

    public void ConnectToCargoBay()
    {
        // Starts a cargo bay pick from this room's position and passes
        // ReloadObjectPanelPrefabChildren as the callback.
        ObjectPanelUI.Instance.ConnectToConnectableObject(Enums.ConnectableObjectType.CargoBay, currentRoom.transform.position, currentRoom, ReloadObjectPanelPrefabChildren);
    }

    public void RemoveCargoBayConnection()
    {
        // Clears the stored bay link through the object panel, again passing
        // ReloadObjectPanelPrefabChildren as the callback.
        ObjectPanelUI.Instance.RemoveConnectableObjectConnection(currentRoom.connectedCargoBayReferenceID, currentRoom, ReloadObjectPanelPrefabChildren);
    }
}
