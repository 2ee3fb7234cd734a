/*
 * Runs the airport's air traffic using two reference-ID dictionaries, one of flight records and
 * one of spawned aircraft controllers. StartAirTrafficSimulationCoroutines starts two loops.
 * UpdateFlights waits for loading to finish, then every half second activates allocated flights.
 * Once an activated flight is 15 minutes or less from arrival and its stand check passes, it
 * instantiates the aircraft prefab, registers it and launches it. GAFlightsMonitor rolls random
 * general-aviation offers into static fields and either spawns them at once or waits for the
 * player. The stand, runway and holding-point searches and the board-status getters work on these
 * same two dictionaries.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using System;

public class AirTrafficController : Singleton<AirTrafficController>
{
    //Active flights
    private Dictionary<string, AircraftController> aircraftList;

    //All FlightDetails
    private Dictionary<string, FlightModel> flightList;

    //Debug
    public bool debugMode;
    public bool enableAircraftTimout;

    //The amount of hours previous to a commercial flight kept in the list
    public int flightAllocationCooldownTimeHours;
    public List<FlightModel> listOfFlights = new List<FlightModel>(); //Only for debug

    //Aircraft prefabs
    public GameObject DHC6;
    public GameObject Cessna208;
    public GameObject Cessna182;
    public GameObject CRJ700;
    public GameObject ATR72;
    public GameObject B737600;
    public GameObject B737800;
    public GameObject BAE146;

    //GA
    public List<Enums.AircraftType> gaAircraftTypes;
    private Enums.AircraftType currentGAType;
    /// <summary>
    /// These static fields hold the offer pending while GAFlightAwaiting is true, and SpawnGAFlight
    /// reads them. They are static, so they are shared and readable without the singleton instance.
    /// </summary>
    public static TimeSpan currentGAParkingTime;
    public static string currentGAFlightNbr;
    public static bool GAFlightAwaiting;

    //Vars
    private bool standRequestInProgress;

    //Reusable vars
    private FlightModel fm;
    /// <summary>
    /// Reused by GetNextBoardingFlightByStand, which clears it at the start of each call instead of
    /// allocating a new list.
    /// </summary>
    private List<CommercialFlightModel> tempCommercialFlightList = new List<CommercialFlightModel>();

    //Temp vars
    private List<Vector3> searchedHoldingPointPositions = new List<Vector3>();

    #region  Initialization

    /// <summary>
    /// Creates both dictionaries here so they exist before the coroutines or any getter touch them.
    /// </summary>
    private void Awake()
    {
        flightList = new Dictionary<string, FlightModel>();
        aircraftList = new Dictionary<string, AircraftController>();
        if (debugMode) flightAllocationCooldownTimeHours = 0;
    }

    /// <summary>
    /// Each call starts another copy of both loops, so this is meant to be called once, after
    /// Awake.
    /// </summary>
    public void StartAirTrafficSimulationCoroutines()
    {
        StartCoroutine(UpdateFlights());
        StartCoroutine(GAFlightsMonitor());
    }

    #endregion

    #region GA Flights

    IEnumerator GAFlightsMonitor()
    {
        // Syncs the status-bar overlay with the always-accept-GA setting once, when the monitor
        // starts, and clears any pending-offer flag.
        UIController.Instance.topPanel.statusBar.SetGAOverlayImage(AirportController.Instance.AirportData.alwaysAcceptGA);
        GAFlightAwaiting = false;
        yield return new WaitForSeconds(10f);
        while (true)
        {
            // A new offer is rolled only when none is pending and CanSpawnGA allows it.
            if (!GAFlightAwaiting && CanSpawnGA())
            {
                // The flag is set before any yield so that the following iterations cannot roll a
                // second offer over this one.
                GAFlightAwaiting = true;
                currentGAType = gaAircraftTypes[Utils.RandomRangeI(0, gaAircraftTypes.Count - 1)];
                currentGAParkingTime = new TimeSpan(Utils.RandomRangeI(2, 5), Utils.RandomRangeI(0, 59), 0);
                // Flight number is "N" followed by the value RandomRangeI returns for the range
                // 1000 to 9999.
                currentGAFlightNbr = "N" + Utils.RandomRangeI(1000, 9999);
                if (AirportController.Instance.AirportData.alwaysAcceptGA)
                {
                    // In auto-accept mode the GA button is highlighted for one second as a visual
                    // cue, and then the flight is spawned without player input.
                    UIController.Instance.topPanel.statusBar.ToggleGAButtonColor(true);
                    yield return Utils.oneSecondWait;
                    UIController.Instance.topPanel.statusBar.ToggleGAButtonColor(false);
                    SpawnGAFlight();
                }
                else UIController.Instance.topPanel.statusBar.ToggleGAButtonColor(true);
            }

            // In manual mode every iteration pauses 60 seconds, even when no offer was made. An
            // offer still pending after that pause is withdrawn.
            if (!AirportController.Instance.AirportData.alwaysAcceptGA)
            {
                yield return new WaitForSeconds(60);
                if (GAFlightAwaiting) ResetGAMenu();
            }

            // A higher GA approval rating shortens the gap between offers. At a rating of 80 the
            // factor is 2 - 0.8 = 1.2, so a base draw of 30 to 60 becomes a wait of 36 to 72
            // seconds. A rating of 100 gives a factor of 1 and a rating of 0 gives 2.
            float wait = Utils.RandomRangeI(30, 60) * (2f - StatisticsRepository.Instance.GAApprovalRating / 100f);
            yield return new WaitForSeconds(wait);
        }
    }

    /// <summary>
    /// Builds a GA flight from the static offer fields, so GAFlightsMonitor must have filled them
    /// first. GA flights always ask for a Small stand. When none is compatible, no flight is
    /// created, but the menu is still reset, so the offer is lost.
    /// </summary>
    public void SpawnGAFlight()
    {
        GeneralFlightModel fm1 = new GeneralFlightModel();
        StandModel stand = GetAvailableStand(fm1.flightType, Enums.ThreeStepScale.Small);

        if (stand != null)
        {
            // The aircraft type's rangeKM, read from the prefab, sets the required distance for
            // both the arrival route and the departure route.
            float reqDistance = GetAircraftModel(currentGAType).rangeKM;
            Route route = TravelController.Instance.GenerateRoute(reqDistance, Enums.FlightRouteType.Domestic);
            Route departureRoute = TravelController.Instance.GenerateDepartureRoute(reqDistance, Enums.FlightRouteType.Domestic);

            fm1.InitializeFlightDetails(currentGAType, currentGAParkingTime.Hours, currentGAParkingTime.Minutes, currentGAFlightNbr, route, departureRoute);
            // The flight is marked allocated and activated at once. UpdateFlights therefore skips
            // its ShouldActivateFlight step for it and only waits for the arrival-time window.
            fm1.isAllocated = true;
            fm1.isActivated = true;
            fm1.assignedStandReferenceID = stand.GetReferenceID();
            // The stand is occupied immediately under the flight's reference ID, so no other stand
            // search can hand it out while the aircraft is still inbound.
            stand.Occupy(fm1.referenceID);
            AddToFlightList(fm1);
        }
        ResetGAMenu();
    }

    /// <summary>
    /// Clearing GAFlightAwaiting lets GAFlightsMonitor roll the next offer; the button highlight
    /// and the GA panel are also turned off.
    /// </summary>
    public void ResetGAMenu()
    {
        GAFlightAwaiting = false;
        UIController.Instance.topPanel.statusBar.ToggleGAButtonColor(false);
        UIController.Instance.topPanel.gaPanel.ShowHidePanel(false);
    }

    /// <summary>
    /// This method will decide wether the airspace and airport can support more anytime GA flights.
    /// </summary>
    public bool CanSpawnGA()
    {
        // Each component is used as a number: x is the total queued aircraft and y is the count of
        // runways that accept arrivals.
        Vector2 routeQueues = GetAllRunwayQueues();
        // Refuses GA when the average queue exceeds 3 per arrival runway. For example, 7 queued on
        // 2 runways gives 7 > 6, so the answer is false. With no such runways, 0 > 0 is false and
        // this check passes.
        if (routeQueues.x > (3f * routeQueues.y)) return false;
        if (TimeController.Instance.GetCurrentDayState() == Enums.DayState.Evening || TimeController.Instance.GetCurrentDayState() == Enums.DayState.Night) return false;
        if (!AirportController.Instance.CanAirportAcceptGAFlights()) return false;

        return true;
    }

    /// <summary>
    /// Returns (total queue, runway count) packed into a Vector2. Only runways that are activated,
    /// operated and built are counted, and departure-only runways are skipped.
    /// </summary>
    private Vector2 GetAllRunwayQueues()
    {
        List<PlaceableStructure> buildingList = BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.Runway);
        int totalQueue = 0;
        int count = 0;
        for (int i = 0; i < buildingList.Count; i++)
        {
            if (buildingList[i] is RunwayModel)
            {
                if (!buildingList[i].isActivated || !buildingList[i].isOperated || !buildingList[i].isBuilt) continue;
                if ((buildingList[i] as RunwayModel).runwayOperationTypes == Enums.RunwayOperationTypes.Departure) continue;
                count++;
                totalQueue = totalQueue + (buildingList[i] as RunwayModel).GetCurrentInQueue();
            }
        }
        return new Vector2(totalQueue, count);
    }

    #endregion

    #region Flights Coroutines

    private IEnumerator UpdateFlights()
    {
        while (!SaveLoadGameDataController.Instance.loadComplete) yield return null;
        while (true)
        {
            yield return Utils.halfSecondWait;
            // Nothing is processed while the airport is closed; the whole tick is skipped.
            if (AirportController.Instance.AirportData.airportStatus)
            {
                foreach (KeyValuePair<string, FlightModel> flight in flightList)
                {
                    FlightModel fm = flight.Value;
                    // Completed, canceled and aircraft-assigned flights are skipped, so only
                    // flights still waiting for an aircraft are considered.
                    if (fm.isCompleted || fm.AircraftIsAssigned || fm.isCanceled) continue;
                    if (fm.isAllocated)
                    {
                        // Activation happens once: isActivated is set before ActivateFlight, and
                        // the !isActivated test stops it from repeating on later ticks.
                        if (fm.ShouldActivateFlight() && !fm.isActivated)
                        {
                            fm.isActivated = true;
                            fm.ActivateFlight();
                        }
                    }

                    if (!fm.isActivated) continue;
                    TimeSpan remainingTime = fm.arrivalTimeDT - TimeController.Instance.GetCurrentContinuousTime();
                    // The aircraft spawns 15 minutes or less before scheduled arrival. For an
                    // arrival at 14:30, a tick at 14:16 (14 minutes left) spawns it, while a tick
                    // at 14:14 (16 minutes left) waits.
                    if (remainingTime.TotalMinutes <= 15)
                    {
                        //Checks if stand is available if not, flight must hold
                        if (fm.Stand != null)
                        {
                            if (fm.Stand.IsOccupiedByFlight(fm.referenceID))
                            {
                                // While the stand check fails, the flight waits silently until its
                                // arrival time has passed. Only then is a critical notification
                                // sent and the flight marked as holding, which GetFlightStatus
                                // shows as HOLDING.
                                if (remainingTime.TotalMinutes < 0d)
                                {
                                    NotificationsController.Instance.AttemptSendNotification(
                                        $"{fm.CurrentFlightNumber} cannot land as stand is occupied!",
                                        Enums.NotificationType.Operations,
                                        Enums.MessageSeverity.Critical,
                                        $"{fm.referenceID}aircraftHoldingDueToStandOccupied",
                                        false);
                                    fm.isInHoldingPattern = true;
                                }
                                continue;
                            }
                        }
                        // Reaching this point means the stand check passed, so any holding state
                        // and its notification, keyed by the flight's reference ID, are cleared.
                        fm.isInHoldingPattern = false;
                        NotificationsController.Instance.AttemptRemoveNotification($"{fm.referenceID}aircraftHoldingDueToStandOccupied");

                        //Check if airport not closed
                        if(!AirportController.Instance.AirportData.airportStatus)
                        {
                            NotificationsController.Instance.AttemptSendNotification(
                                        $"{fm.CurrentFlightNumber} has requested to land but the airport is not open!",
                                        Enums.NotificationType.Operations,
                                        Enums.MessageSeverity.Critical,
                                        $"landingNotPossible",
                                        false);

                            // This wait polls every frame inside the foreach. While it lasts, no
                            // other flight in this tick is processed until the airport reopens.
                            while (!AirportController.Instance.AirportData.airportStatus) 
                            {
                                yield return null;
                            }
                            NotificationsController.Instance.AttemptRemoveNotification("landingNotPossible");
                        }

                        GameObject aircraft = Instantiate(Singleton<AirTrafficController>.Instance.GetAircraftGameObject(fm.aircraftType));
                        aircraft.transform.SetParent(FolderController.Instance.GetFolder("AIRCRAFTS"));
                        AircraftController ac = aircraft.GetComponent<AircraftController>();
                        // am.Initialize runs before registration because AddToAircraftList keys
                        // the dictionary on am.referenceID.
                        ac.am.Initialize();
                        Singleton<AirTrafficController>.Instance.AddToAircraftList(ac);
                        fm.FinalizeFlightDetails(ac);
                        ac.FlightModel = fm;
                        // LaunchAircraft runs last, after the flight has been finalized with the
                        // controller and attached as its FlightModel.
                        ac.LaunchAircraft();
                    }
                    else continue;
                }
            }
        }
    }
    #endregion

    #region Flights

    /// <summary>
    /// Activates and allocates the flight
    /// </summary>
    public void ActivateFlight(CommercialFlightModel flight, System.DateTime arrivalTime, System.DateTime departureTime, string assignedStandReferenceID)
    {
        // The allocation time is taken from the continuous game clock. isActivated is left
        // untouched; UpdateFlights sets it later, once ShouldActivateFlight agrees.
        flight.allocationTime = TimeController.Instance.GetCurrentContinuousTime();
        flight.arrivalTimeDT = arrivalTime;
        flight.departureTimeDT = departureTime;
        flight.assignedStandReferenceID = assignedStandReferenceID;
        flight.isAllocated = true;
        // Clearing isCanceled lets a previously canceled flight be scheduled again.
        flight.isCanceled = false;
    }

    /// <summary>
    /// Cancels the flight and sends away its passengers and baggage
    /// </summary>
    public void CancelFlight(CommercialFlightModel flight)
    {
        flight.isAllocated = false;
        // The penalty applies only to flights that have already been activated, and it is half the
        // airline's payment. For example, a payment of 1000 costs 500. An unactivated flight just
        // loses its allocation and stays in flightList.
        if(flight.isActivated)  
        {
            flight.isCanceled = true;
            EconomyController.Instance.SubtractDirectlyFromFunds(flight.GetAirline().paymentPerFlight / 2f);
        }

        //Send travellers away
        for (int i = 0; i < flight.departurePassengersReferenceList.Count; i++)
        {
            string refId = flight.departurePassengersReferenceList[i];
            PassengerController passengerC = AirportController.Instance.GetPersonByReferenceID<PassengerController>(refId);
            // Passengers are flagged to leave rather than removed here; a reference that no longer
            // resolves to a passenger is skipped.
            if (passengerC != null) passengerC.PassengerModel.shouldLeaveAirport = true;
        }

        for (int i = 0; i < flight.departureBaggageReferenceList.Count; i++)
        {
            string refId = flight.departureBaggageReferenceList[i];
            AssetController asset = AirportController.Instance.GetAssetByReferenceID(refId);
            if (asset != null)
            {
                // Each departing bag that still exists is removed from the airport's asset list
                // and returned to the object pool.
                AirportController.Instance.RemoveFromAssetList(asset);
                ObjectPoolController.Instance.RestoreObjectToPool(asset.gameObject);
            }
        }

        JobTaskController.Instance.CompleteAllRelatedBusinessJobTasks(flight.referenceID);
    }

    /// <summary>
    /// Cancels the flight by removing it from the flight list
    /// </summary>
    public void CancelFlight(GeneralFlightModel flight)
    {
        // Unlike the commercial overload, a GA flight is removed from flightList entirely. No
        // stand release or refund happens here.
        flightList.Remove(flight.referenceID);
    }

    /// <summary>
    /// Turnaround depends only on size class: Small gives 3 hours, Medium 4, and anything else 5.
    /// </summary>
    public TimeSpan GetTurnaroundTime(Enums.AircraftType aircraftType)
    {
        Enums.ThreeStepScale weight = GetAircraftTypeSize(aircraftType);
        if (weight == Enums.ThreeStepScale.Small)
        {
            return new TimeSpan(3, 0, 0);
        }
        else if (weight == Enums.ThreeStepScale.Medium)
        {
            return new TimeSpan(4, 0, 0);
        }
        else return new TimeSpan(5, 0, 0);
    }

    /// <summary>
    /// Types without a case, such as CESSNA182, fall through to Small.
    /// </summary>
    private Enums.ThreeStepScale GetAircraftTypeSize(Enums.AircraftType aircraftType)
    {
        switch (aircraftType)
        {
            case Enums.AircraftType.ATR72: return Enums.ThreeStepScale.Medium;
            case Enums.AircraftType.CRJ700: return Enums.ThreeStepScale.Medium;
            case Enums.AircraftType.B737600: return Enums.ThreeStepScale.Medium;
            case Enums.AircraftType.BAE146: return Enums.ThreeStepScale.Medium;
            case Enums.AircraftType.B737800: return Enums.ThreeStepScale.Medium;

            case Enums.AircraftType.CESSNA208: return Enums.ThreeStepScale.Small;
            case Enums.AircraftType.DHC6: return Enums.ThreeStepScale.Small;
            default: return Enums.ThreeStepScale.Small;
        }
    }

    #endregion

    #region Resources Allocation

    public RunwayModel RequestRunway(Enums.TravelDirection travelDirection, FlightModel flight)
    {
        List<PlaceableStructure> buildingList = BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.Runway);
        RunwayModel assignedRunway = null;
        // The list is shuffled in place so that, among eligible runways, a random one wins instead
        // of always the first built.
        Utils.ShuffleList(buildingList);
        for (int i = 0; i < buildingList.Count; i++)
        {
            RunwayModel rwModel = buildingList[i] as RunwayModel;
            if (!rwModel.isBuilt) continue;
            if (!rwModel.isActivated) continue;
            if (flight is CommercialFlightModel && !rwModel.acceptCommercial) continue;
            if (flight is GeneralFlightModel && !rwModel.acceptGA) continue;
            // A runway marked Both serves either direction; otherwise its operation type must
            // match the requested direction. The first match after the shuffle is returned, or
            // null if none qualifies.
            if (rwModel.runwayOperationTypes == Enums.RunwayOperationTypes.Both)
            {
                assignedRunway = rwModel;
                break;
            }
            else if (travelDirection == Enums.TravelDirection.Departure && rwModel.runwayOperationTypes == Enums.RunwayOperationTypes.Departure)
            {
                assignedRunway = rwModel;
                break;
            }
            else if (travelDirection == Enums.TravelDirection.Arrival && rwModel.runwayOperationTypes == Enums.RunwayOperationTypes.Arrival)
            {
                assignedRunway = rwModel;
                break;
            }
        }

        return assignedRunway;
    }

    /// <summary>
    /// Tries three searches from the nearest taxiway node, relaxing the rules each time. The first
    /// allows only free holding points and, for arrivals, no nodes behind. The second allows nodes
    /// behind. The third also accepts occupied holding points. For departures the first two passes
    /// behave the same.
    /// </summary>
    public Nodes.TaxiwayNode GetNearestRunwayHoldingPoint(Enums.TravelDirection travelDirection, Vector2 startPosition, Vector2 targetPosition, string aircraftRefID, Enums.Direction landingDirection)
    {
        Nodes.TaxiwayNode foundRunwayHoldingPoint = null;

        Nodes.TaxiwayNode nearestTaxiwayNode = TaxiwayController.Instance.GetNearestNode(startPosition);

        foundRunwayHoldingPoint = FindHoldingPoint(nearestTaxiwayNode, travelDirection, landingDirection, startPosition, targetPosition, false, false);

        if (foundRunwayHoldingPoint == null)
        {
            foundRunwayHoldingPoint = FindHoldingPoint(nearestTaxiwayNode, travelDirection, landingDirection, startPosition, targetPosition, true, false);
        }

        if (foundRunwayHoldingPoint == null)
        {
            foundRunwayHoldingPoint = FindHoldingPoint(nearestTaxiwayNode, travelDirection, landingDirection, startPosition, targetPosition, true, true);
        }

        return foundRunwayHoldingPoint;
    }

    /// <summary>
    /// Explores the taxiway graph from nearestTaxiwayNode and returns the first holding point taken
    /// from the front of the queue that is free, or any holding point when allowOccupied is set. It
    /// returns null once the reachable graph is exhausted. The visited set is keyed by world
    /// position rather than by node reference.
    /// </summary>
    private Nodes.TaxiwayNode FindHoldingPoint(Nodes.TaxiwayNode nearestTaxiwayNode, Enums.TravelDirection travelDirection, Enums.Direction landingDirection, Vector2 startPosition, Vector2 targetPos, bool allowNodesBehind, bool allowOccupied)
    {
        HashSet<Vector3> closedSet = new HashSet<Vector3>();
        LinkedList<Nodes.TaxiwayNode> openLinkedList = new LinkedList<Nodes.TaxiwayNode>();

        List<Nodes.TaxiwayNode> adjacentTaxiNodes = null;
        Nodes.TaxiwayNode currentNode = nearestTaxiwayNode;

        float originalDistanceFromTarget = Vector2.Distance(startPosition, targetPos);

        openLinkedList.AddLast(currentNode);
        while (openLinkedList.Count > 0)
        {
            currentNode = openLinkedList.First.Value;
            openLinkedList.RemoveFirst();
            closedSet.Add(currentNode.worldPosition);

            // Holding points are tested when taken from the queue, not when queued, so a nearer
            // one queued later at the front can still win.
            if (currentNode.isHoldingPoint && (allowOccupied || !currentNode.IsOccupied()))
            {
                return currentNode;
            }

            adjacentTaxiNodes = currentNode.GetAdjacentTaxiwayNodes();

            for (int i = 0; i < adjacentTaxiNodes.Count; i++)
            {
                if (adjacentTaxiNodes[i] == null) continue;
                if (closedSet.Contains(adjacentTaxiNodes[i].worldPosition)) continue;
                if (!openLinkedList.Contains(adjacentTaxiNodes[i]))
                {
                    searchedHoldingPointPositions.Add(adjacentTaxiNodes[i].worldPosition);
                    // For arrivals with allowNodesBehind off, the test is on the current node's
                    // position against startPosition, not on the neighbour. With landing direction
                    // N, neighbours are expanded only from nodes lying below startPosition.y; E, S
                    // and W apply the same rule on the other sides.
                    if (travelDirection == Enums.TravelDirection.Arrival && !allowNodesBehind)
                    {
                        switch (landingDirection)
                        {
                            case Enums.Direction.N:
                                if (startPosition.y > currentNode.worldPosition.y)
                                {
                                    openLinkedList.AddLast(adjacentTaxiNodes[i]);
                                }
                                break;
                            case Enums.Direction.E:
                                if (startPosition.x > currentNode.worldPosition.x)
                                {
                                    openLinkedList.AddLast(adjacentTaxiNodes[i]);
                                }
                                break;
                            case Enums.Direction.S:
                                if (startPosition.y < currentNode.worldPosition.y)
                                {
                                    openLinkedList.AddLast(adjacentTaxiNodes[i]);
                                }
                                break;
                            case Enums.Direction.W:
                                if (startPosition.x < currentNode.worldPosition.x)
                                {
                                    openLinkedList.AddLast(adjacentTaxiNodes[i]);
                                }
                                break;
                        }
                    }
                    else if (!openLinkedList.Contains(adjacentTaxiNodes[i]))
                    {
                        // A neighbour goes to the front of the queue when it is closer to the
                        // target than the current node's distance minus the starting distance, or
                        // when the queue is empty. Otherwise it is placed second. For example,
                        // with a starting distance of 100 and the current node 120 away, a
                        // neighbour 15 away qualifies because 15 < 20.
                        if ((Vector2.Distance(adjacentTaxiNodes[i].worldPosition, targetPos) < (Vector2.Distance(currentNode.worldPosition, targetPos) - originalDistanceFromTarget)) || openLinkedList.First == null)
                        {
                            openLinkedList.AddFirst(adjacentTaxiNodes[i]);
                        }
                        else
                        {
                            openLinkedList.AddAfter(openLinkedList.First, adjacentTaxiNodes[i]);
                        }
                    }
                }

            }
        }

        return null;
    }

    public void GetAndAssignAvailableStand(AircraftController ac)
    {
        // The flag blocks a re-entrant call during the search; it is cleared at the end whether or
        // not a stand was found.
        if (standRequestInProgress) return;
        standRequestInProgress = true;
        StandModel stand = GetAvailableStand(ac.FlightModel.flightType, ac.am.weightClass);

        //Stand found
        if (stand != null)
        {
            ReportStandOccupation(ac, stand);
        }
        else
        {
            // The notification key includes the aircraft's reference ID, so ReportStandOccupation
            // can remove it once this aircraft gets a stand.
            NotificationsController.Instance.AttemptSendNotification(
                    $"An aircraft can't find an available stand, build one!",
                    ac.transform.position,
                    Enums.NotificationType.Operations,
                    Enums.MessageSeverity.Critical,
                    $"{ac.am.referenceID}noStandFound",
                    ac.am.referenceID,
                    Enums.NotificationObjectType.Aircraft);
        }
        standRequestInProgress = false;
    }

    /// <summary>
    /// Returns a random compatible stand, because the list is shuffled in place first, or null when
    /// none qualifies.
    /// </summary>
    public StandModel GetAvailableStand(Enums.FlightType flightType, Enums.ThreeStepScale weightClass)
    {
        List<PlaceableStructure> buildingList = BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.AircraftStand);
        Utils.ShuffleList(buildingList);
        StandModel stand = null;
        for (int i = 0; i < buildingList.Count; i++)
        {
            stand = buildingList[i] as StandModel;
            if (IsStandCompatible(stand, flightType, weightClass)) return stand;
        }
        return null;
    }

    private bool IsStandCompatible(StandModel foundStand, Enums.FlightType flightType, Enums.ThreeStepScale weightClass)
    {
        // A stand qualifies only if it is built, in at least 5% condition, activated, unoccupied,
        // connected to a taxiway, and of exactly the requested size. A Small aircraft therefore
        // never takes a Medium stand.
        if (!foundStand.isBuilt) return false;
        if (foundStand.Condition < 0.05f) return false;
        if (!foundStand.isActivated) return false;
        if (foundStand.IsOccupied) return false;
        if (!foundStand.HasTaxiwayConnection) return false;
        if (foundStand.size != weightClass) return false;

        if (flightType == Enums.FlightType.GeneralAviation && foundStand.acceptGA) return true;
        if (flightType == Enums.FlightType.Commercial && foundStand.acceptCommercial) return true;
        // An unspecified flight type accepts any stand that passed the checks above, regardless of
        // its GA or commercial flags.
        if (flightType == Enums.FlightType.Unspeficied) return true;

        return false;
    }

    public void ReportStandOccupation(AircraftController aircraft, StandModel stand)
    {
        FlightModel fm = aircraft.FlightModel;
        stand.Occupy(fm.referenceID);
        NotificationsController.Instance.AttemptRemoveNotification($"{aircraft.am.referenceID}noStandFound");

        fm.Stand = stand;
        // Ramp-agent service is requested when the flight asked for it, the airport has rounds
        // enabled and none is already running, or when a request is forced. Otherwise the pending
        // request flag is dropped.
        if ((fm.rampAgentServiceRequested && AirportController.Instance.AirportData.rampAgentServiceRoundEnabled && !fm.rampAgentServiceInProgress) || fm.forceRampAgentServiceRequest)
        {
            (fm as CommercialFlightModel).RequestRampAgentService(stand.RequiredRampAgents);
        }
        else fm.rampAgentServiceRequested = false;
    }

    /// <summary>
    /// Counts every flight in flightList, in any state, whose Stand has this reference ID.
    /// </summary>
    public int GetNbrOfFlightsScheduledForStand(string standReferenceID)
    {
        int count = 0;

        using Dictionary<string, FlightModel>.Enumerator enumerator = flightList.GetEnumerator();
        while (enumerator.MoveNext())
        {
            StandModel standModel = enumerator.Current.Value.Stand;
            if (standModel != null && standModel.GetReferenceID().Equals(standReferenceID)) count++;
        }
        return count;
    }

    /// <summary>
    /// Starts up every registered aircraft whose Stand matches the reference; aircraft with no
    /// stand are skipped.
    /// </summary>
    public void StartUpAllAircraftAtStand(string reference)
    {
        using Dictionary<string, AircraftController>.Enumerator enumerator = aircraftList.GetEnumerator();
        while (enumerator.MoveNext())
        {
            StandModel standModel = enumerator.Current.Value.Stand;
            if (standModel != null)
            {
                if (standModel.GetReferenceID().Equals(reference))
                {
                    enumerator.Current.Value.StartUpAircraft();
                }
            }
        }
    }

    #endregion

    #region Getters
    /// <summary>
    /// Returns the AircraftModel on the prefab's controller, not on a spawned instance. It is null
    /// for unmapped types, and SpawnGAFlight reads rangeKM from the result without a null check.
    /// </summary>
    public AircraftModel GetAircraftModel(Enums.AircraftType aircraftType)
    {
        switch (aircraftType)
        {
            case Enums.AircraftType.ATR72: return ATR72.gameObject.GetComponent<AircraftController>().am;
            case Enums.AircraftType.CRJ700: return CRJ700.gameObject.GetComponent<AircraftController>().am;
            case Enums.AircraftType.CESSNA208: return Cessna208.gameObject.GetComponent<AircraftController>().am;
            case Enums.AircraftType.DHC6: return DHC6.gameObject.GetComponent<AircraftController>().am;
            case Enums.AircraftType.B737600: return B737600.gameObject.GetComponent<AircraftController>().am;
            case Enums.AircraftType.B737800: return B737800.gameObject.GetComponent<AircraftController>().am;
            case Enums.AircraftType.BAE146: return BAE146.gameObject.GetComponent<AircraftController>().am;
            case Enums.AircraftType.CESSNA182: return Cessna182.gameObject.GetComponent<AircraftController>().am;
            default: return null;
        }
    }

    public GameObject GetAircraftGameObject(Enums.AircraftType aircraftType)
    {
        switch (aircraftType)
        {
            case Enums.AircraftType.ATR72: return ATR72;
            case Enums.AircraftType.CRJ700: return CRJ700;
            case Enums.AircraftType.CESSNA208: return Cessna208;
            case Enums.AircraftType.DHC6: return DHC6;
            case Enums.AircraftType.B737600: return B737600;
            case Enums.AircraftType.B737800: return B737800;
            case Enums.AircraftType.BAE146: return BAE146;
            case Enums.AircraftType.CESSNA182: return Cessna182;
            default: return null;
        }
    }

    /// <summary>
    /// Gathers the allocated commercial flights whose Stand matches the given reference ID.
    /// </summary>
    public CommercialFlightModel GetNextBoardingFlightByStand(string standReferenceID)
    {
        using Dictionary<string, FlightModel>.Enumerator enumerator = flightList.GetEnumerator();
        tempCommercialFlightList.Clear();
        while (enumerator.MoveNext())
        {
            if (enumerator.Current.Value != null)
            {
                if (enumerator.Current.Value is CommercialFlightModel)
                {
                    if (enumerator.Current.Value.isAllocated)
                    {
                        if (enumerator.Current.Value.Stand != null)
                        {
                            if (enumerator.Current.Value.Stand.GetReferenceID().Equals(standReferenceID))
                            {
                                tempCommercialFlightList.Add(enumerator.Current.Value as CommercialFlightModel);
                            }
                        }
                    }
                }
            }
        }
        // The comparer puts y before x, so the sort is by departure time descending and index 0
        // holds the latest departure at this stand.
        tempCommercialFlightList.Sort((CommercialFlightModel x, CommercialFlightModel y) => y.departureTimeDT.CompareTo(x.departureTimeDT));
        if (tempCommercialFlightList.Count > 0)
        {
            return tempCommercialFlightList[0];
        }
        else return null;
    }

    /// <summary>
    /// Builds the board text in layers, with later checks overwriting earlier ones. Allocation sets
    /// the base status, which always replaces the initial "FLIGHT NOT FOUND". The aircraft's state
    /// refines it only when an aircraft with this flight's reference ID is registered.
    /// </summary>
    public FlightStatus GetFlightStatus(FlightModel flight)
    {
        FlightStatus flightStatus = new FlightStatus("FLIGHT NOT FOUND", Enums.MessageSeverity.Low);

        // Only the hour and minute of the flight's current time are used, projected onto today. A
        // flight dated another day is therefore compared as if it were today.
        TimeSpan difference = TimeController.Instance.GetTodaysContinuousTimeAtHourMinute(flight.GetCurrentFlightDateTime().Hour, flight.GetCurrentFlightDateTime().Minute) - TimeController.Instance.GetCurrentContinuousTime();

        AircraftController aircraft = GetAircraftByReferenceID(flight.assignedAircraftReferenceID);
        if (flight.isAllocated) 
        { 
            flightStatus.statusMessage = "ON TIME";
            flightStatus.statusSeverity = Enums.MessageSeverity.Low;
        }
        else 
        { 
            flightStatus.statusMessage = "NOT ALLOCATED";
            flightStatus.statusSeverity = Enums.MessageSeverity.Low;
        }

        if (aircraft != null)
        {
            // Arrival order is landed, then holding, then time. When difference is exactly zero
            // minutes, the allocation-based message stands.
            if (flight.currentTravelDirection == Enums.TravelDirection.Arrival)
            {
                if (aircraft.am.hasLanded)
                {
                    flightStatus.statusMessage = "LANDED " + flight.recordedArrivalTime.ToString("HH:mm");
                    flightStatus.statusSeverity = Enums.MessageSeverity.Unspecified;
                }
                else if (flight.isInHoldingPattern)
                {
                    flightStatus.statusMessage = "HOLDING";
                    flightStatus.statusSeverity = Enums.MessageSeverity.High;
                }  
                else if (difference.TotalMinutes > 0)
                {
                    flightStatus.statusMessage = "ON TIME";
                    flightStatus.statusSeverity = Enums.MessageSeverity.Low;
                }
                else if (difference.TotalMinutes < 0)
                {
                    flightStatus.statusMessage = "DELAYED";
                    flightStatus.statusSeverity = Enums.MessageSeverity.High;
                }
            }
            else if (flight.currentTravelDirection == Enums.TravelDirection.Departure)
            {
                if (flight is CommercialFlightModel)
                {
                    CommercialFlightModel cFlight = flight as CommercialFlightModel;
                    if (!cFlight.isBoarding)
                    {
                        flightStatus.statusMessage = "ON TIME";
                        flightStatus.statusSeverity = Enums.MessageSeverity.Low;
                    }

                    // GO TO GATE appears once boarding opens in 10 minutes or less, including
                    // after that time has passed, as long as boarding has neither started nor
                    // closed.
                    TimeSpan timeUntilBoarding = cFlight.BoardingOpenTime - TimeController.Instance.GetCurrentContinuousTime();
                    if (timeUntilBoarding.TotalMinutes <= 10 && !cFlight.isBoarding && !cFlight.boardingClosed)
                    {
                        flightStatus.statusMessage = "GO TO GATE";
                        flightStatus.statusSeverity = Enums.MessageSeverity.Low;
                    }
                    if (cFlight.isBoarding && !cFlight.boardingClosed)
                    {
                        flightStatus.statusMessage = "BOARDING";
                        flightStatus.statusSeverity = Enums.MessageSeverity.Low;
                    }
                    if (cFlight.boardingClosed)
                    {
                        flightStatus.statusMessage = "BOARDING CLOSED";
                        flightStatus.statusSeverity = Enums.MessageSeverity.Unspecified;
                    }
                    if (flight.AircraftIsAssigned && flight.Aircraft.am.readyForPushBack)
                    {
                        flightStatus.statusMessage = "PUSHBACK";
                        flightStatus.statusSeverity = Enums.MessageSeverity.Unspecified;
                    }
                    if (cFlight.TurnaroundComplete)
                    {
                        flightStatus.statusMessage = "TAXIING";
                        flightStatus.statusSeverity = Enums.MessageSeverity.Unspecified;
                    }
                    // Because each check below overrides the one before, the departure priority is
                    // canceled, then delayed, then taxiing, then pushback, then boarding closed,
                    // then boarding, then go to gate.
                    if (cFlight.isDelayed)
                    {
                        flightStatus.statusMessage = "DELAYED";
                        flightStatus.statusSeverity = Enums.MessageSeverity.High;
                    }
                    if (cFlight.isCanceled)
                    {
                        flightStatus.statusMessage = "CANCELED";
                        flightStatus.statusSeverity = Enums.MessageSeverity.Critical;
                    }
                }
                else if (flight is GeneralFlightModel)
                {
                    // The GA branch reads flight.Aircraft rather than the aircraft looked up
                    // above.
                    if (flight.Aircraft.am.readyForTaxi)
                    {
                        flightStatus.statusMessage = "TAXIING";
                        flightStatus.statusSeverity = Enums.MessageSeverity.Unspecified;
                    }
                    else if (flight.Aircraft.am.readyForPushBack)
                    {
                        flightStatus.statusMessage = "PUSHBACK";
                        flightStatus.statusSeverity = Enums.MessageSeverity.Unspecified;
                    }
                    else
                    {
                        flightStatus.statusMessage = "PARKED";
                        flightStatus.statusSeverity = Enums.MessageSeverity.Unspecified;
                    }
                }

                // DEPARTED overrides every departure status, canceled included.
                if (aircraft.am.hasDeparted)
                {
                    flightStatus.statusMessage = "DEPARTED " + flight.recordedDepartureTime.ToString("HH:mm");
                    flightStatus.statusSeverity = Enums.MessageSeverity.Unspecified;
                }
            }
        }

        return flightStatus;
    }

    //Aircrafts
    public AircraftController GetAircraftByReferenceID(string referenceID)
    {
        AircraftController aircraft = null;
        // TryGetValue leaves aircraft null when the ID is not registered.
        aircraftList.TryGetValue(referenceID, out aircraft);
        return aircraft;
    }

    public void AddToAircraftList(AircraftController ac)
    {
        // The first controller registered under an ID wins; later ones with the same ID are
        // ignored.
        if (!aircraftList.ContainsKey(ac.am.referenceID)) aircraftList.Add(ac.am.referenceID, ac);
    }

    public void RemoveFromAircraftList(string referenceID)
    {
        aircraftList.Remove(referenceID);
    }

    public Dictionary<string, AircraftController> GetAircraftList()
    {
        // Returns the live dictionary, so callers that change it change this controller's state.
        return aircraftList;
    }

    public int GetAircraftListCount()
    {
        return aircraftList.Count;
    }

    public void ClearAircraftList()
    {
        foreach (KeyValuePair<string, AircraftController> e in aircraftList)
        {
            AircraftController ac = e.Value;
            // Null checks on Unity objects also skip aircraft that have already been destroyed;
            // the dictionary is emptied afterwards.
            if (ac != null) Destroy(ac.gameObject);
        }
        aircraftList.Clear();
    }

    /// <summary>
    /// An aircraft is counted once for each array entry that equals its action, so a value repeated
    /// in the array counts it twice.
    /// </summary>
    public int CountAircraftInActions(Enums.AircraftAction[] action)
    {
        using Dictionary<string, AircraftController>.Enumerator enumerator = aircraftList.GetEnumerator();
        int count = 0;
        while (enumerator.MoveNext()) 
        { 
            for(int i = 0; i < action.Length; i++)
            {
                if (enumerator.Current.Value.am.aircraftAction == action[i])
                {
                    count++;
                }
            }
        }
        return count;
    }

    //Flights
    public FlightModel GetFlightByReferenceID(string referenceID)
    {
        // Uses the shared fm field, so a value read from it earlier is replaced by this lookup.
        fm = null;
        flightList.TryGetValue(referenceID, out fm);
        return fm;
    }

    public T GetFlightByReferenceIDAndType<T>(string referenceID) where T : FlightModel
    {
        fm = null;
        flightList.TryGetValue(referenceID, out fm);
        // Returns null both when the ID is missing and when the flight is of another type.
        if (fm is T) return fm as T;
        else return null;
    }

    /// <summary>
    /// Keeps the order of referenceIDs and silently skips IDs that are missing or of another type.
    /// </summary>
    public List<T> GetFlightListByReferenceIDsAndType<T>(List<string> referenceIDs) where T : FlightModel
    {
        List<T> tempList = new List<T>();
        foreach (string referenceID in referenceIDs)
        {
            FlightModel fm = null;
            flightList.TryGetValue(referenceID, out fm);
            if (fm != null)
            {
                if (fm is T) tempList.Add(fm as T);
            }
        }
        return tempList;
    }

    public void AddToFlightList(FlightModel fm)
    {
        // A flight whose reference ID is already present is ignored, not replaced.
        if (!flightList.ContainsKey(fm.referenceID)) flightList.Add(fm.referenceID, fm);
    }

    public void AddToFlightListRange<T>(List<T> ListToAdd) where T : FlightModel
    {
        for (int i = 0; i < ListToAdd.Count; i++)
        {
            // SetDateTimeFromSerializer runs only on flights that are actually added; duplicates
            // are skipped before it is called.
            if (!flightList.ContainsKey(ListToAdd[i].referenceID))
            {
                ListToAdd[i].SetDateTimeFromSerializer();
                flightList.Add(ListToAdd[i].referenceID, ListToAdd[i]);
            }
        }
    }

    public void RemoveFromFlightList(FlightModel fm)
    {
        flightList.Remove(fm.referenceID);
    }

    public void RemoveFromFlightList(string referenceID)
    {
        flightList.Remove(referenceID);
    }

    public Dictionary<string, FlightModel> GetFlightList()
    {
        return flightList;
    }

    public List<T> GetFlightListByType<T>() where T : FlightModel
    {
        List<T> list = new List<T>();
        foreach (FlightModel fm in flightList.Values)
        {
            if (fm is T) list.Add(fm as T);
        }
        return list;
    }

    public int GetFlightListCount()
    {
        return flightList.Count;
    }

    public void ClearFlightList()
    {
        // Only flights are cleared; registered aircraft stay until ClearAircraftList is called.
        flightList.Clear();
    }

    public List<FlightModel> GetSortedFlightsByDirection(Enums.TravelDirection travelDirection)
    {
        List<FlightModel> returnedFlights = new List<FlightModel>();
        using (Dictionary<string, FlightModel>.Enumerator enumerator = flightList.GetEnumerator())
            while (enumerator.MoveNext())
            {
                if (enumerator.Current.Value != null)
                {
                    if (enumerator.Current.Value.isAllocated)
                    {
                        if (!enumerator.Current.Value.isCompleted)
                        {
                            if (travelDirection == Enums.TravelDirection.Arrival)
                            {
                                // Arrivals stay on the board until one hour after their scheduled
                                // time and only when dated today. At 10:30, a 09:45 arrival is
                                // kept because 10:45 > 10:30, while a 09:20 arrival is dropped.
                                if (enumerator.Current.Value.arrivalTimeDT.AddHours(1d) > TimeController.Instance.GetCurrentContinuousTime())
                                {
                                    if (enumerator.Current.Value.arrivalTimeDT.Date == TimeController.Instance.GetCurrentContinuousTime().Date)
                                    {
                                        returnedFlights.Add(enumerator.Current.Value);
                                    }
                                    else continue;
                                }
                            }
                            else if (travelDirection == Enums.TravelDirection.Departure)
                            {
                                // Departures are matched only on day of the month, and no time
                                // window applies.
                                if (enumerator.Current.Value.departureTimeDT.Day == TimeController.Instance.GetCurrentContinuousTime().Day)
                                {
                                    returnedFlights.Add(enumerator.Current.Value);
                                }
                                else continue;
                            }
                        }
                    }
                }
            }
        if (travelDirection == Enums.TravelDirection.Arrival)
        {
            // The sort uses hour then minute and ignores the date; at most the first 20 flights
            // are returned.
            returnedFlights = returnedFlights.OrderBy((FlightModel f) => f.arrivalTimeDT.Hour)
            .ThenBy((FlightModel f) => f.arrivalTimeDT.Minute).Take(20).ToList();
        }
        else if (travelDirection == Enums.TravelDirection.Departure)
        {
            returnedFlights = returnedFlights.OrderBy((FlightModel f) => f.departureTimeDT.Hour)
            .ThenBy((FlightModel f) => f.departureTimeDT.Minute).Take(20).ToList();
        }

        return returnedFlights;
    }
    #endregion

    void OnDrawGizmos()
    {
        for(int i = 0; i < searchedHoldingPointPositions.Count; i++)
        {
            // Each position logged by FindHoldingPoint is drawn as a sphere of radius 1.
            Gizmos.DrawSphere(searchedHoldingPointPositions[i], 1f);
        }
    }
}
