/*
 * Runs a check-in desk that serves one commercial flight at a time, taken from the job task of the
 * employee stationed there. On activation it marks the flight as checking in and accepts bags only
 * if they can reach a cargo bay matching the flight's stand. A one-second loop then extends
 * check-in time while a queue remains near the deadline, and completes the employees' tasks once
 * check-in ends. The desk connects to one cargo bay, maps passenger check-in points to bag drop
 * and belt exit points, and registers its belt nodes when placed. Its serializable class saves
 * this state, and loading also drops assigned flights that are no longer valid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CheckInDeskController : DeskController, IObserverOnPlaced, IObjectConnectable
{
    [Space]
    [Header("--- Check-In Desk Controller ---")]
    public Enums.PersonWealthClass passengerWealthClass;
    /// <summary>
    /// Set during activation: true only when bags can go to the connected cargo bay, and false
    /// again on deactivation.
    /// </summary>
    public bool acceptBags;
    /// <summary>
    /// Reference ID of the linked cargo bay, or empty when none is linked.
    /// </summary>
    public string connectedCargoBayReferenceID;
    /// <summary>
    /// ID of the flight now being served; the cached currentFlight is re-resolved from it in
    /// several places.
    /// </summary>
    public string currentFlightReferenceID;
    /// <summary>
    /// Flights assigned to this desk; while any remain, the desk cannot be demolished.
    /// </summary>
    public List<string> flightReferenceIDs;

    private CommercialFlightModel currentFlight;
    private Transform attachedConveyorBeltNodesTransform;
    private List<ConveyorBeltNodeAttacher> attachedConveyorBeltNodes;

    /// <summary>
    /// The two entries answer check-in point indices 2 and 3 in GetPassengerBagDropPoint.
    /// </summary>
    public List<Transform> passengerBagDropPoints;
    /// <summary>
    /// The order is right belt, then left belt, and matches the passenger interaction point indices
    /// in GetBagDropPoint.
    /// </summary>
    public List<Transform> bagDropPoints;
    public List<Transform> bagExitPoints;

    private TimeSpan tempTimeSpan;
    private List<CommercialFlightModel> tempFlightList;
    private List<PassengerController> tempPassengerList;
    private Transform nearestExitPoint;

    private void Awake()
    {
        base.Awake();

        passengerWealthClass = Enums.PersonWealthClass.Low; // default value
        connectedCargoBayReferenceID = string.Empty;
        currentFlightReferenceID = string.Empty;
        flightReferenceIDs = new List<string>();

        // Check-in queues are static, unlike the boarding desk queue.
        attachedQueue.queueType = Enums.QueueType.Static;

        passengerBagDropPoints = new List<Transform>();
        passengerBagDropPoints.Add(interactionPointFolder.Find("PassengerBagDropPoint1").transform);
        passengerBagDropPoints.Add(interactionPointFolder.Find("PassengerBagDropPoint2").transform);

        attachedConveyorBeltNodesTransform = transform.Find("AttachedBaggageNodes").transform;
        attachedConveyorBeltNodes = new List<ConveyorBeltNodeAttacher>();

        bagDropPoints = new List<Transform>();
        bagDropPoints.Add(spriteTransform.Find("Belts").Find("Right").Find("BagSpawnPoint").transform);
        bagDropPoints.Add(spriteTransform.Find("Belts").Find("Left").Find("BagSpawnPoint").transform);

        bagExitPoints = new List<Transform>();
        bagExitPoints.Add(transform.Find("AttachedBaggageNodes").Find("OutputNodeA").transform);
        bagExitPoints.Add(transform.Find("AttachedBaggageNodes").Find("OutputNodeB").transform);
    }

    /// <summary>
    /// Collects the conveyor node attachers under AttachedBaggageNodes, registers each node with
    /// the conveyor system and updates its action, then hides the queue overlay.
    /// </summary>
    public void NotifyOnPlaced()
    {
        base.NotifyOnPlaced();

        for (int i = 0; i < attachedConveyorBeltNodesTransform.childCount; i++)
        {
            attachedConveyorBeltNodes.Add(attachedConveyorBeltNodesTransform.GetChild(i).GetComponent<ConveyorBeltNodeAttacher>());
        }

        for (int i = 0; i < attachedConveyorBeltNodes.Count; i++)
        {
            ConveyorBeltSystemController.Instance.AddConveyorBeltNode(attachedConveyorBeltNodes[i].conveyorBeltNode);
            attachedConveyorBeltNodes[i].UpdateNodeAction();
        }

        attachedQueue.ActivateDeactivateQueueOverlay(false);
    }

    /// <summary>
    /// Refuses removal with a message while any flight is still assigned; otherwise the base rule
    /// decides.
    /// </summary>
    public override bool CanDemolish()
    {
        if (flightReferenceIDs.Count > 0)
        {
            DialogPanel.Instance.ShowMessagePanel("Cannot remove a check-in desk with assigned flights");
            return false;
        }
        else
        {
            return base.CanDemolish();
        }
    }

    public override void ActivateDeactivateJobTaskObject(EmployeeModel employee, bool status)
    {
        if (status)
        {
            stationedEmployees.Add(employee);
        }
        else if (!status)
        {
            stationedEmployees.Remove(employee);
        }

        // These checks run on activation and on deactivation alike. With no job task, every task
        // tied to this desk is completed; with a missing or canceled flight, only this task is
        // completed. Both cases return before any flight state changes.
        tempJobTask = JobTaskController.Instance.GetJobTaskModelByReferenceID<JobTaskModelEmployee>(employee.currentJobTaskReferenceID);

        if (tempJobTask == null)
        {
            JobTaskController.Instance.CompleteJobTaskByObject(GetReferenceID());
            return;
        }

        currentFlight = AirTrafficController.Instance.GetFlightByReferenceIDAndType<CommercialFlightModel>(tempJobTask.businessObjectReferenceID);

        if (currentFlight == null || currentFlight.isCanceled)
        {
            JobTaskController.Instance.CompleteJobTask(tempJobTask);
            return;
        }

        if (status)
        {
            isOperated = true;
            currentFlightReferenceID = currentFlight.referenceID;
            currentFlight.isCheckingIn = true;
            currentFlight.checkinClosed = false;

            // check if cargo bays and belts are connected + flight needs cargo loading
            if (currentFlight.cargoLoadingRequested && AirportController.Instance.AirportData.baggageHandlingSystemEnabled == true && IsConnectedToCargoBay(true))
            {
                currentFlight.DepartureCargoBay = BuildingController.Instance.GetObjectByReferenceID<CargoBayController>(connectedCargoBayReferenceID);
                acceptBags = true;
            }
            else
            {
                currentFlight.cargoLoadingRequested = false;
                acceptBags = false;
            }

            // The loop is not stored; it stops by itself once isOperated turns false.
            StartCoroutine(AnalyzeCheckInCompletion());
        }
        else if (!status && isOperated)
        {
            isOperated = false;

            tempJobTask = JobTaskController.Instance.GetJobTaskModelByReferenceID<JobTaskModelEmployee>(employee.currentJobTaskReferenceID);
            // The flight is looked up again by the stored ID; if it no longer exists, the ID is
            // cleared so that later lookups return null.
            currentFlight = AirTrafficController.Instance.GetFlightByReferenceIDAndType<CommercialFlightModel>(currentFlightReferenceID);

            if (currentFlight == null)
            {
                currentFlightReferenceID = string.Empty;
            }
            else
            {
                currentFlight.isCheckingIn = false;
                currentFlight.checkinClosed = true;
            }

            acceptBags = false;
        }
    }

    /// <summary>
    /// Ticks once per second: it extends time if needed, then on completion completes every
    /// stationed employee's task and drops the flight from the assigned list. It ends only when
    /// isOperated is false, and that is checked after the completion step, so completion can run
    /// again on later ticks while the desk stays operated.
    /// </summary>
    IEnumerator AnalyzeCheckInCompletion()
    {
        while (true)
        {
            IsExtraCheckInTimeNeeded();

            if (IsPassengerCheckInComplete())
            {
                for (int i = 0; i < stationedEmployees.Count; i++)
                {
                    tempJobTask = JobTaskController.Instance.GetJobTaskModelByReferenceID<JobTaskModelEmployee>(stationedEmployees[i].currentJobTaskReferenceID);

                    if (tempJobTask != null)
                    {
                        JobTaskController.Instance.CompleteJobTask(tempJobTask);
                    }
                }

                flightReferenceIDs.Remove(currentFlightReferenceID);
            }

            if (!isOperated)
            {
                break;
            }

            yield return Utils.oneSecondWait;
        }
    }

    /// <summary>
    /// Also refreshes the cached currentFlight. The deadline is open time plus check-in duration.
    /// Check-in is done 30 minutes past it with an empty queue, or once every departing passenger
    /// has checked in. Example: open 08:00 with 60 minutes gives a deadline of 09:00; at 09:31 the
    /// value is -31, so with no queuers it returns true.
    /// </summary>
    bool IsPassengerCheckInComplete()
    {
        currentFlight = AirTrafficController.Instance.GetFlightByReferenceIDAndType<CommercialFlightModel>(currentFlightReferenceID);

        if (currentFlight != null)
        {
            tempTimeSpan = currentFlight.CheckInOpenTime.Add(currentFlight.checkInDuration) - TimeController.Instance.GetCurrentContinuousTime();

            if (tempTimeSpan.TotalMinutes <= -30 && attachedQueue.currentQueuers == 0)
            {
                return true;
            }
            else
            {
                return (currentFlight.totalNbrOfDepartingPassengers == currentFlight.nbrOfCheckedInPassengers);
            }
        }
        return true; // a null flight is considered a completed job
    }

    /// <summary>
    /// Uses the flight cached by the previous tick. With queuers present and the deadline 10
    /// minutes or less away, the duration and each employee's task completion time move forward by
    /// 10 minutes. Example: 8 minutes left becomes 18, so no new extension follows until 10 or
    /// fewer minutes remain again.
    /// </summary>
    void IsExtraCheckInTimeNeeded()
    {
        if (currentFlight == null)
        {
            return;
        }

        tempTimeSpan = currentFlight.CheckInOpenTime.Add(currentFlight.checkInDuration) - TimeController.Instance.GetCurrentContinuousTime();
        
        if (attachedQueue.currentQueuers > 0 && tempTimeSpan.TotalMinutes <= 10)
        {
            currentFlight.checkInDuration = currentFlight.checkInDuration.Add(new TimeSpan(0, 10, 0));

            for (int i = 0; i < stationedEmployees.Count; i++)
            {
                tempJobTask = JobTaskController.Instance.GetJobTaskModelByReferenceID<JobTaskModelEmployee>(stationedEmployees[i].currentJobTaskReferenceID);

                if (tempJobTask != null)
                {
                    tempJobTask.completionTime = tempJobTask.completionTime.AddMinutes(10);
                }
            }
        }
    }

    public bool IsConnected(Enums.ConnectableObjectType connectableObjectType)
    {
        switch (connectableObjectType)
        {
            case Enums.ConnectableObjectType.CargoBay:
                return BuildingController.Instance.CheckIfObjectExists(connectedCargoBayReferenceID);
        }

        return false;
    }

    public bool ConnectionExists(string connectedObjectReferenceID, Enums.ConnectableObjectType connectableObjectType)
    {
        switch (connectableObjectType)
        {
            case Enums.ConnectableObjectType.CargoBay:
                return connectedCargoBayReferenceID.Equals(connectedObjectReferenceID);
        }

        return false;
    }

    /// <summary>
    /// SecurityStation reports multiple links as possible, but ConnectObject only stores a cargo
    /// bay and ignores every other type.
    /// </summary>
    public bool MultipleConnectionsPossible(Enums.ConnectableObjectType connectableObjectType)
    {
        switch (connectableObjectType)
        {
            case Enums.ConnectableObjectType.CargoBay:
                return false;
            case Enums.ConnectableObjectType.SecurityStation:
                return true;
        }

        return false;
    }

    public void ConnectObject(string connectedObjectReferenceID, Enums.ConnectableObjectType connectableObjectType)
    {
        switch (connectableObjectType)
        {
            case Enums.ConnectableObjectType.CargoBay:
                connectedCargoBayReferenceID = connectedObjectReferenceID;
                break;
        }
    }

    public List<ConnectedObjectDataPackage> GetConnectedObjects()
    {
        return new List<ConnectedObjectDataPackage> { new ConnectedObjectDataPackage(Enums.ConnectableObjectType.CargoBay, connectedCargoBayReferenceID) };
    }

    public void ClearConnectedObjectConnection(string connectedObjectReferenceIDToRemove)
    {
        if (connectedCargoBayReferenceID.Equals(connectedObjectReferenceIDToRemove))
        {
            connectedCargoBayReferenceID = string.Empty;
        }
    }

    /// <summary>
    /// The cargo bay must exist. With the flag false, that alone returns true. With it true, the
    /// cached flight must also have a stand whose cargo bay ID equals this desk's; a missing flight
    /// or stand returns false.
    /// </summary>
    public bool IsConnectedToCargoBay(bool mustHaveFlightAndStandAssigned)
    {
        if (BuildingController.Instance.DoesObjectExistByReferenceID(connectedCargoBayReferenceID, true, false))
        {
            if (currentFlight != null && mustHaveFlightAndStandAssigned)
            {
                StandModel stand = currentFlight.Stand;

                if (stand != null && mustHaveFlightAndStandAssigned)
                {
                    if (stand.connectedCargoBayReferenceID.Equals(connectedCargoBayReferenceID))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    if (mustHaveFlightAndStandAssigned)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            else
            {
                if (mustHaveFlightAndStandAssigned)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Only check-in point indices 2 and 3 map to a drop point, as the first and second entries;
    /// any other index gives null.
    /// </summary>
    public Transform GetPassengerBagDropPoint(int checkInPointIndex)
    {
        if (checkInPointIndex == 2)
        {
            return passengerBagDropPoints[0];
        }
        else if (checkInPointIndex == 3)
        {
            return passengerBagDropPoints[1];
        }

        return null; // invalid argument
    }

    /// <summary>
    /// Finds the position of the given point among the passenger interaction points and returns the
    /// bag drop point at the same position, or null if the point is not a passenger interaction
    /// point.
    /// </summary>
    public Transform GetBagDropPoint(Transform checkInPoint)
    {
        for (int i = 0; i < GetNbrOfInteractionPointsByPersonType(Enums.PersonType.Passenger); i++)
        {
            if (checkInPoint == GetInteractionPointByIndexAndPersonType(i, Enums.PersonType.Passenger))
            {
                return bagDropPoints[i];
            }
        }

        return null;
    }

    /// <summary>
    /// The search starts from the world diagonal, so any exit point on the map can win; with &lt;=
    /// a later point wins a tie, and an empty list gives null.
    /// </summary>
    public Transform GetNearestBaggageExitPoint(Transform referenceTransform)
    {
        float tempDistance = GridController.Instance.WorldDiagonal;
        float currentDistance = 0;
        nearestExitPoint = null;

        for (int i = 0; i < bagExitPoints.Count; i++)
        {
            currentDistance = Vector2.Distance(bagExitPoints[i].transform.position, referenceTransform.position);

            if (currentDistance <= tempDistance)
            {
                tempDistance = currentDistance;
                nearestExitPoint = bagExitPoints[i];
            }
        }

        return nearestExitPoint;
    }

    public void SetCurrentFlight()
    {
        currentFlight = AirTrafficController.Instance.GetFlightByReferenceIDAndType<CommercialFlightModel>(currentFlightReferenceID);
    }

    /// <summary>
    /// Restores the saved fields, re-resolves the current flight and restarts the completion loop
    /// if the desk was operated when saved.
    /// </summary>
    public void SetObjectFromSerializer(CheckInDeskSerializable cds)
    {
        base.SetObjectFromSerializer(cds);

        passengerWealthClass = cds.passengerWealthClass;
        acceptBags = cds.acceptBags;
        connectedCargoBayReferenceID = cds.connectedCargoBayReferenceID;
        currentFlightReferenceID = cds.currentFlightReferenceID;
        flightReferenceIDs = cds.flightReferenceIDs;
        SetCurrentFlight();

        if (isOperated)
        {
            StartCoroutine(AnalyzeCheckInCompletion());
        }

        FlightModel tempFlight;
        // Missing, completed, canceled, inactive or unallocated flights are first gathered in a
        // separate list and then removed, because removing entries during the forward scan would
        // skip the entry after each removal.
        List<string> flagsToRemove = new List<string>();
        // Remove invalid flights
        for (int i = 0; i < flightReferenceIDs.Count; i++)
        {
            tempFlight = AirTrafficController.Instance.GetFlightByReferenceID(flightReferenceIDs[i]);

            if(tempFlight == null || tempFlight.isCompleted || tempFlight.isCanceled || !tempFlight.isActivated || !tempFlight.isAllocated)
            {
                flagsToRemove.Add(flightReferenceIDs[i]);
            }
        }
        for (int i = 0; i < flagsToRemove.Count; i++)
        {
            flightReferenceIDs.Remove(flagsToRemove[i]);
        }
    }
}

/// <summary>
/// Save snapshot of a check-in desk: passenger class, bag acceptance, cargo bay link, current
/// flight and assigned flights.
/// </summary>
[Serializable]
public class CheckInDeskSerializable : DeskItemSerializeable
{
    public Enums.PersonWealthClass passengerWealthClass;
    public bool acceptBags;
    public string connectedCargoBayReferenceID;
    public string currentFlightReferenceID;
    public List<string> flightReferenceIDs;

    public CheckInDeskSerializable() { }

    public void SetObjectForSerializer(CheckInDeskController cdc)
    {
        base.SetObjectForSerializer(cdc);

        passengerWealthClass = cdc.passengerWealthClass;
        acceptBags = cdc.acceptBags;
        connectedCargoBayReferenceID = cdc.connectedCargoBayReferenceID;
        currentFlightReferenceID = cdc.currentFlightReferenceID;
        flightReferenceIDs = cdc.flightReferenceIDs;
    }
}
