/*
 * Runs a boarding desk that is tied to one aircraft stand by reference ID and boards that stand's
 * current commercial flight. When an employee is stationed, the desk starts the stand's boarding
 * process, marks the flight as boarding and starts a one-second loop. The loop extends boarding
 * time while a queue remains near departure and completes the employees' job tasks once boarding
 * is finished. Each boarded passenger updates the flight and aircraft counts and triggers a beep
 * and a light flash. The IObjectConnectable members manage the stand link and open the stand's
 * gate door, and the serializable class saves and restores the link and the boarding list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BoardingDeskController : DeskController, IObjectConnectable
{
    [Space]
    [Header("--- Boarding Desk Controller ---")]
    public List<string> currentlyBoardingPassengersRefIDs;
    /// <summary>
    /// Reference ID of the linked stand, or empty when there is none; ConnectedStand and
    /// CurrentFlight are both resolved from it on each access.
    /// </summary>
    public string assignedStandReferenceID;

    private AudioSource boardingCallAudio;
    private AudioSource boardingBeepAudio;

    private SpriteRenderer boardingLight;
    /// <summary>
    /// Scratch value that holds the time left until departure; negative once departure has passed.
    /// </summary>
    private TimeSpan tempTimeSpan;

    /// <summary>
    /// Checked in ChangeToPlaced, where a non-null value makes the desk attach to the nearest stand
    /// on manual placement.
    /// </summary>
    private StandModel currentStandFound;
    private StandModel previouslyStandFound;
    /// <summary>
    /// Handle to the running completion loop, kept so that a new activation can stop the old loop
    /// before starting another.
    /// </summary>
    private Coroutine boardingAnalysisCoroutine;

    /// <summary>
    /// Returns null when no stand is linked, when the stand has no flight, or when that flight is
    /// not a CommercialFlightModel, because the "as" cast yields null.
    /// </summary>
    public CommercialFlightModel CurrentFlight
    {
        get
        {
            if (ConnectedStand != null && ConnectedStand.CurrentFlight != null)
            {
                return ConnectedStand.CurrentFlight as CommercialFlightModel;
            }

            return null;
        }
    }

    public StandModel ConnectedStand
    {
        get
        {
            // The lookup by reference ID runs on every access, so a stand that has been removed
            // simply reads as null.
            return BuildingController.Instance.GetObjectByReferenceID<StandModel>(assignedStandReferenceID);
        }
    }

    private void Awake()
    {
        base.Awake();

        boardingCallAudio = transform.Find("BoardingCall").GetComponent<AudioSource>();
        boardingBeepAudio = transform.Find("BoardingBeep").GetComponent<AudioSource>();
        boardingLight = spriteTransform.Find("BoardingLight").GetComponent<SpriteRenderer>();
        // The light stays off until FlashBoardingLight briefly turns it on for each boarded
        // passenger.
        boardingLight.enabled = false;

        this.SubscribeToPlaced(this);
    }

    /// <summary>
    /// Only the base placement check can make this return false; the near-stand flag is set to true
    /// before it is tested, so the helper text below is never assigned.
    /// </summary>
    public override bool IsLegalPosition(Vector3[] positionArray, ref string helperText)
    {
        bool isInLegalPosition = base.IsLegalPosition(positionArray, ref helperText);

        if (isInLegalPosition)
        {
            bool isNearStand = true;
            if (isNearStand)
            {
                return true;
            }
            else
            {
                helperText = "Boarding desk must be placed near a stand!";
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Desks loaded from a save already carry their stand ID and only need the gate door shown
    /// again. A newly placed desk registers itself on the nearest stand's desk list and stores that
    /// stand's ID. The gate door walls are then cleared before base placement runs.
    /// </summary>
    public override void ChangeToPlaced(bool setFolder)
    {
        if (spawnFromSerializable)
        {
            if (ConnectedStand != null && !ConnectedStand.GateDoor.gameObject.activeInHierarchy)
            {
                ConnectedStand.GateDoor.gameObject.SetActive(true);
            }
        }
        else
        {
            if (currentStandFound != null)
            {
                StandModel tempStand = GetNearestBoardingPoint(transform.position);
                tempStand.boardingDeskReferenceIDs.Add(referenceID);
                assignedStandReferenceID = tempStand.GetReferenceID();
            }
        }

        if (ConnectedStand != null)
        {
            PlaceGateDoor();
        }

        base.ChangeToPlaced(setFolder);
    }

    /// <summary>
    /// The employee list is updated first, and any earlier completion loop is stopped so that only
    /// one loop runs per desk.
    /// </summary>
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

        if (boardingAnalysisCoroutine != null) StopCoroutine(boardingAnalysisCoroutine);

        if (status)
        {
            isOperated = true;
            // Boarding starts again from an empty passenger list on every activation.
            currentlyBoardingPassengersRefIDs.Clear();

            if (CurrentFlight == null)
            {
                // With no commercial flight at the stand, the desk stays unoperated and no loop
                // starts.
                isOperated = false;
                return;
            }

            ConnectedStand.StartBoardingProcess(false);
            boardingCallAudio.Play();
            CurrentFlight.isBoarding = true;
            CurrentFlight.boardingClosed = false;
            boardingAnalysisCoroutine = StartCoroutine(AnalyzeBoardingCompletion());
        }
        else if (!status && isOperated)
        {
            attachedQueue.currentQueuers = 0;
            isOperated = false;

            if (CurrentFlight != null)
            {
                CurrentFlight.isBoarding = false;
                CurrentFlight.boardingClosed = true;
            }
        }
    }

    /// <summary>
    /// Ticks once per second. It first extends boarding time if needed, then checks completion.
    /// When boarding is complete it completes the job task of every stationed employee that still
    /// has one and ends; otherwise it waits and repeats.
    /// </summary>
    private IEnumerator AnalyzeBoardingCompletion()
    {
        while (true)
        {
            if (CurrentFlight != null)
            {
                IsExtraBoardingTimeNeeded();
            }

            if (IsPassengerBoardingComplete())
            {
                for (int i = 0; i < stationedEmployees.Count; i++)
                {
                    JobTaskModelEmployee tempJobTask = JobTaskController.Instance.GetJobTaskModelByReferenceID<JobTaskModelEmployee>(stationedEmployees[i].currentJobTaskReferenceID);

                    if (tempJobTask != null)
                    {
                        JobTaskController.Instance.CompleteJobTask(tempJobTask);
                    }
                }

                yield break;
            }

            yield return Utils.oneSecondWait;
        }
    }

    /// <summary>
    /// A missing, turned-around or completed flight counts as done. Otherwise boarding ends at
    /// least 15 minutes after departure with an empty queue, or as soon as boarded equals
    /// checked-in passengers. Example: departure 10:00, now 10:16 gives -16 minutes and no queuers,
    /// so it returns true.
    /// </summary>
    private bool IsPassengerBoardingComplete()
    {
        if (CurrentFlight == null || CurrentFlight.TurnaroundComplete || CurrentFlight.isCompleted)
        {
            return true;
        }

        tempTimeSpan = CurrentFlight.departureTimeDT - TimeController.Instance.GetCurrentContinuousTime();
        if (tempTimeSpan.TotalMinutes <= -15 && attachedQueue.currentQueuers == 0)
        {
            return true;
        }
        else
        {
            return CurrentFlight.nbrOfBoardedPassengers == CurrentFlight.nbrOfCheckedInPassengers;
        }
    }

    /// <summary>
    /// When people are still queuing and departure is 5 minutes or less away, or already past, 5
    /// minutes are added to the flight's boarding duration and to each stationed employee's task
    /// completion time. Departure time itself is not changed here, so the extension is applied
    /// again on each tick while the queue stays non-empty.
    /// </summary>
    private void IsExtraBoardingTimeNeeded()
    {
        tempTimeSpan = CurrentFlight.departureTimeDT - TimeController.Instance.GetCurrentContinuousTime();
        
        if (attachedQueue.currentQueuers > 0 && tempTimeSpan.TotalMinutes <= 5)
        {
            CurrentFlight.boardingDuration = CurrentFlight.boardingDuration.Add(new TimeSpan(0, 5, 0));

            for (int i = 0; i < stationedEmployees.Count; i++)
            {
                tempJobTask = JobTaskController.Instance.GetJobTaskModelByReferenceID<JobTaskModelEmployee>(stationedEmployees[i].currentJobTaskReferenceID);

                if (tempJobTask != null)
                {
                    tempJobTask.completionTime = tempJobTask.completionTime.AddMinutes(5);
                }
            }
        }
    }

    /// <summary>
    /// Expects a linked stand with a current commercial flight, since both are dereferenced without
    /// checks. Each call adds one to both the aircraft's and the flight's boarded counts and
    /// collects one handling fee at the stand's boarding point.
    /// </summary>
    public void RequestBoarding(PassengerController passenger)
    {
        CurrentFlight.Aircraft.am.OnboardPax++;
        CurrentFlight.nbrOfBoardedPassengers++;

        EconomyController.Instance.CollectPassengerHandlingFee(ConnectedStand.boardingPoint);

        passenger.PassengerModel.isOnAircraft = true;
        currentlyBoardingPassengersRefIDs.Remove(passenger.GetPersonReferenceID());
        AirportController.Instance.BoardPerson(passenger, false);

        boardingBeepAudio.Play();
        StartCoroutine(FlashBoardingLight());
    }

    /// <summary>
    /// Shows the boarding light for one Utils.veryShortWait and then hides it; overlapping calls
    /// each switch it off when their own wait ends.
    /// </summary>
    IEnumerator FlashBoardingLight()
    {
        boardingLight.enabled = true;
        yield return Utils.veryShortWait;
        boardingLight.enabled = false;
    }

    /// <summary>
    /// Only the stand link is reported, and only while an object with the stored ID exists; every
    /// other type returns false.
    /// </summary>
    public bool IsConnected(Enums.ConnectableObjectType connectableObjectType)
    {
        switch (connectableObjectType)
        {
            case Enums.ConnectableObjectType.AircraftStand:
                return BuildingController.Instance.CheckIfObjectExists(assignedStandReferenceID);
        }

        return false;
    }

    public bool ConnectionExists(string connectedObjectReferenceID, Enums.ConnectableObjectType connectableObjectType)
    {
        switch (connectableObjectType)
        {
            case Enums.ConnectableObjectType.AircraftStand:
                return assignedStandReferenceID.Equals(connectedObjectReferenceID);
        }

        return false;
    }

    /// <summary>
    /// A boarding desk takes a single connection of every listed type, and any other type also
    /// returns false.
    /// </summary>
    public bool MultipleConnectionsPossible(Enums.ConnectableObjectType connectableObjectType)
    {
        switch (connectableObjectType)
        {
            case Enums.ConnectableObjectType.CargoBay:
                return false;
            case Enums.ConnectableObjectType.SecurityStation:
                return false;
            case Enums.ConnectableObjectType.AircraftStand:
                return false;
        }

        return false;
    }

    /// <summary>
    /// Any earlier stand link is removed first, so the desk ID sits on only one stand's list. The
    /// new stand then gets this desk's ID and has its gate door opened.
    /// </summary>
    public void ConnectObject(string connectedObjectReferenceID, Enums.ConnectableObjectType connectableObjectType)
    {
        switch (connectableObjectType)
        {
            case Enums.ConnectableObjectType.AircraftStand:

                if (ConnectedStand != null)
                {
                    ClearConnectedObjectConnection(ConnectedStand.GetReferenceID());
                }

                assignedStandReferenceID = connectedObjectReferenceID;
                ConnectedStand.boardingDeskReferenceIDs.Add(referenceID);
                PlaceGateDoor();

                break;
        }
    }

    public List<ConnectedObjectDataPackage> GetConnectedObjects()
    {
        return new List<ConnectedObjectDataPackage> { new ConnectedObjectDataPackage(Enums.ConnectableObjectType.AircraftStand, assignedStandReferenceID) };
    }

    public void ClearConnectedObjectConnection(string connectedObjectReferenceIDToRemove)
    {
        // Only an ID that matches the current stand is cleared; this desk's ID is removed from
        // that stand's list before the stored ID is emptied.
        if (assignedStandReferenceID.Equals(connectedObjectReferenceIDToRemove))
        {
            ConnectedStand.boardingDeskReferenceIDs.Remove(GetReferenceID());
            assignedStandReferenceID = string.Empty;
        }
    }

    public bool IsConnectedToAircraftStand()
    {
        return BuildingController.Instance.DoesObjectExistByReferenceID(assignedStandReferenceID, false, false);
    }

    /// <summary>
    /// Both gate door wall positions are rounded with a step of 0.5 before the grid lookups. Any
    /// terminal wall found there is demolished, a secure zone is created where no zone exists yet,
    /// and the door object is enabled.
    /// </summary>
    private void PlaceGateDoor()
    {
        Vector2 position1 = Utils.RoundVectorByValue(ConnectedStand.GateDoor.Find("GateDoorWallA").position, 0.5f);
        Vector2 position2 = Utils.RoundVectorByValue(ConnectedStand.GateDoor.Find("GateDoorWallB").position, 0.5f);

        PlaceableWall tempWall1 = GridController.Instance.GetStructureByTypeFromPosition<PlaceableWall>(position1, Enums.StructureType.TerminalWall);
        PlaceableWall tempWall2 = GridController.Instance.GetStructureByTypeFromPosition<PlaceableWall>(position2, Enums.StructureType.TerminalWall);
        if(tempWall1 != null)
        {
            DemolitionController.Instance.DemolishObjectDirectly(tempWall1);
        }
        if (tempWall2 != null)
        {
            DemolitionController.Instance.DemolishObjectDirectly(tempWall2);
        }

        if(GridController.Instance.GetZoneByTypeFromPosition<GenericZone>(position1) == null)
        {
            BuildingController.Instance.CreateNewZone(position1, Enums.GenericZoneType.SecureZone);
        }
        if(GridController.Instance.GetZoneByTypeFromPosition<GenericZone>(position2) == null)
        {
            BuildingController.Instance.CreateNewZone(position2, Enums.GenericZoneType.SecureZone);
        }

        Utils.AttemptEnableDisableGameObject(ConnectedStand.GateDoor.gameObject, true);
    }

    /// <summary>
    /// Scans all aircraft stands and hides each stand's boarding point indicator as it goes. Only
    /// stands within 50 units can become the candidate, and with &lt;= a later stand wins a tie.
    /// The result is null unless the nearest one lies within 10. Example: boarding points at 4 and
    /// 12 return the first stand; a single one at 30 returns null.
    /// </summary>
    public StandModel GetNearestBoardingPoint(Vector3 refPosition)
    {
        List<PlaceableStructure> stands = BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.AircraftStand);
        float nearestDistance = 50f;
        float tempDistance = 0f;
        StandModel currentNearestStand = null;

        StandModel stand;
        for (int i = 0; i < stands.Count; i++)
        {
            stand = stands[i] as StandModel;
            stand.boardingPointIndicatorSprite.enabled = false;

            Vector3 tempPosition = stand.boardingPoint.position;

            tempDistance = Vector3.Distance(tempPosition, refPosition);

            if (tempDistance <= nearestDistance)
            {
                nearestDistance = tempDistance;
                currentNearestStand = stand;
            }
        }

        if(nearestDistance > 10)
        {
            return null;
        }
        else
        {
            return currentNearestStand;
        }
    }

    /// <summary>
    /// These four accessors read straight from the linked stand and expect one to be connected.
    /// </summary>
    public List<Transform> GetPassengerTransitPath()
    {
        return ConnectedStand.passengerTransitPath;
    }

    public bool HasJetway()
    {
        return ConnectedStand.hasJetway;
    }

    public bool IsJetwayConnected()
    {
        return ConnectedStand.jetway.isConnected;
    }

    public bool IsJetwayInMotion()
    {
        return ConnectedStand.jetway.isInMotion;
    }

    /// <summary>
    /// The stand link and boarding list are restored first; the gate door is re-shown and, if the
    /// desk was operated when saved, the completion loop is started again, since coroutines are not
    /// part of the saved data.
    /// </summary>
    public void SetObjectFromSerializer(BoardingDeskSeralizable bds)
    {
        base.SetObjectFromSerializer(bds);

        currentlyBoardingPassengersRefIDs = bds.currentlyBoardingPassengersRefIDs;
        assignedStandReferenceID = bds.assignedStandRef;

        if(ConnectedStand != null)
        {
            ConnectedStand.GateDoor.gameObject.SetActive(true);
        }

        if (isOperated)
        {
            boardingAnalysisCoroutine = StartCoroutine(AnalyzeBoardingCompletion());
        }
    }
}

/// <summary>
/// Save snapshot of a boarding desk: the boarding passenger IDs and the linked stand ID, on top of
/// the base desk data.
/// </summary>
[Serializable]
public class BoardingDeskSeralizable : DeskItemSerializeable
{
    public List<string> currentlyBoardingPassengersRefIDs;
    public string assignedStandRef;

    public BoardingDeskSeralizable() { }

    public void SetObjectForSerializer(BoardingDeskController bdc)
    {
        base.SetObjectForSerializer(bdc);

        currentlyBoardingPassengersRefIDs = bdc.currentlyBoardingPassengersRefIDs;
        assignedStandRef = bdc.assignedStandReferenceID;
    }
}
