/*
 * Models a scheduled airline flight on top of the shared flight state. At initialisation it sizes
 * the passenger loads, seat labels and check-in desk count. On activation it raises the turnaround
 * service requests and claims check-in desks. From then on it hands out pooled passengers and
 * tracks baggage by reference ID. The airline, stand, desks and bags are stored only as reference
 * IDs and looked up through singleton controllers on each access, so any lookup can return null
 * once the object is gone. The baggage getters prune their lists before returning them, so bags
 * must be marked checked in first.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class CommercialFlightModel : FlightModel
{
  /// <summary>
  /// Counts arriving passengers already spawned by GetPassenger; compared with
  /// totalNbrOfArrivingPassengers to decide whether more remain.
  /// </summary>
  public int nbrOfDeboardedArrivingPassengers;
  public int totalNbrOfArrivingPassengers;
  public int nbrOfLowClassArrivingPassengers;
  public int nbrOfHighClassArrivingPassengers;
  public int totalNbrOfDepartingPassengers;
  public int nbrOfLowClassDepartingPassengers;
  public int nbrOfHighClassDepartingPassengers;

  /// <summary>
  /// Each DateTime and TimeSpan here has a string twin that the serializer helpers at the end of
  /// the class fill and read back.
  /// </summary>
  public System.DateTime allocationTime = new System.DateTime();
  public string allocationTimeString = string.Empty;

  public bool isCheckingIn;
  public bool checkinClosed;
  public bool isBoarding;
  public bool boardingClosed;

  public string airlineReferenceID = string.Empty;

  /// <summary>
  /// Set from the aircraft weight class in InitializeFlightDetails.
  /// </summary>
  public int nbrOfRequiredCheckInDesks;
  /// <summary>
  /// Desks claimed in ActivateFlight, with duplicates skipped there; UpdateFlightJobTasks
  /// re-requests staff for them.
  /// </summary>
  public List<string> checkInDeskReferenceIDs = new List<string>();
  public int nbrOfCheckedInPassengers;

  public System.TimeSpan checkInDuration = new System.TimeSpan();
  public string checkInDurationString = string.Empty;

  public bool hasBoardingJobTask;
  public int nbrOfBoardedPassengers;

  public System.TimeSpan boardingDuration = new System.TimeSpan();
  public string boardingDurationString = string.Empty;

  /// <summary>
  /// These lists hold reference IDs only; the two baggage lists are pruned by CleanBaggageList
  /// whenever they are read through their properties.
  /// </summary>
  public List<string> arrivalBaggageReferenceList = new List<string>();
  public List<string> departurePassengersReferenceList = new List<string>();
  public List<string> departureBaggageReferenceList = new List<string>();

  /// <summary>
  /// Seat labels generated at initialisation; takenSeats records labels already handed out by
  /// GetRandomSeat.
  /// </summary>
  public List<string> seats = new List<string>();
  public List<string> takenSeats = new List<string>();

  public CommercialFlightModel(AirlineModel airline)
    : base()
  {
    flightType = Enums.FlightType.Commercial;
    airlineReferenceID = airline.referenceID;

  }

  public AirlineModel Airline
  {
    get
    {
      return Singleton<BusinessController>.Instance.GetBusinessModelByReferenceID<AirlineModel>(airlineReferenceID);
    }
  }

  public System.DateTime CheckInOpenTime
  {
    get
    {
      // Check-in opens two hours before arrival, e.g. an arrival at 14:00 gives 12:00;
      // UpdateFlightJobTasks uses the same two-hour window.
      return arrivalTimeDT.AddHours(-2);
    }
  }

  public BoardingDeskController BoardingDesk
  {
    get
    {
      if (!StandIsAssigned)
        return null;

      // Only the stand's first boarding desk is returned, while RequestBoardingService requests
      // every desk.
      return Stand.BoardingDesks[0];
    }
  }

  public System.DateTime BoardingOpenTime
  {
    get
    {
      // Boarding opens boardingDuration before departure, e.g. 150 minutes before a 16:00
      // departure gives 13:30; while the duration is still zero this equals the departure time.
      return departureTimeDT.Add(-boardingDuration);
    }
  }

  public List<string> ArrivalBaggageReferenceList
  {
    get
    {
      // Pruning first means the caller does not get bags that no longer resolve, were revoked or
      // are not checked in.
      CleanBaggageList(Enums.TravelDirection.Arrival);
      return arrivalBaggageReferenceList;
    }
  }

  public List<string> DepartureBaggageReferenceList
  {
    get
    {
      CleanBaggageList(Enums.TravelDirection.Departure);
      return departureBaggageReferenceList;
    }
  }

  public void InitializeFlightDetails(Enums.AircraftType aircraftType, Route arrivalRoute, Route departureRoute, int flightNbrIncrease)
  {
    // The base call stores the routes and aircraft data and returns the aircraft model used below
    // for capacity and weight class.
    AircraftModel aircraftModel = base.InitializeFlightDetails(aircraftType, arrivalRoute, departureRoute);

    arrivalFlightNbr = Airline.airlineFlightNbr + arrivalRoute.routeNbr;
    // Both legs are numbered from the arrival route; the departure uses routeNbr + 1, evaluated in
    // parentheses before it is joined to the airline number.
    departureFlightNbr = Airline.airlineFlightNbr + (arrivalRoute.routeNbr + 1);
    turnaroundTime = Singleton<AirTrafficController>.Instance.GetTurnaroundTime(aircraftType);
    checkInDuration = GetAirline().checkInDuration;

    // Each load is drawn separately between 60% and 100% of MaxPax, e.g. MaxPax 180 gives 108 to
    // 180.
    totalNbrOfArrivingPassengers = Utils.RandomRangeI(aircraftModel.MaxPax * .6f, (float)aircraftModel.MaxPax);
    totalNbrOfDepartingPassengers = Utils.RandomRangeI(aircraftModel.MaxPax * .6f, (float)aircraftModel.MaxPax);

    int seatIndex = 1;
    // Adds one row of labels for each full group of maxRows arriving passengers, pairing the row
    // number with the first maxRows entries of Utils.aircraftRows; integer division drops the
    // remainder, so 152 passengers with maxRows 6 give 25 rows and 150 labels.
    for (int maxRows = Singleton<AirTrafficController>.Instance.GetAircraftModel(aircraftType).seatRows, k = 0; k < totalNbrOfArrivingPassengers / maxRows; k++)
    {
      for (int i = 0; i < maxRows; i++)
      {

        seats.Add(seatIndex.ToString() + Utils.aircraftRows[i]);
      }
      seatIndex++;
    }

    // A weight class outside these cases leaves the desk count at zero.
    switch (aircraftModel.weightClass)
    {
      case Enums.ThreeStepScale.Small:
        nbrOfRequiredCheckInDesks = 1;
        break;
      case Enums.ThreeStepScale.Medium:
        nbrOfRequiredCheckInDesks = 2;
        break;
      case Enums.ThreeStepScale.Large:
        nbrOfRequiredCheckInDesks = 3;
        break;
    }

  }

  public override void ActivateFlight()
  {
    base.ActivateFlight();

    // Thirty minutes plus one per departing passenger: 120 passengers give 150 minutes, and the
    // TimeSpan constructor carries minutes over 59 into hours.
    boardingDuration = new TimeSpan(0, 30 + totalNbrOfDepartingPassengers, 0);

    // The request flags are set before the airline and stand checks, so they stay set even when
    // activation returns early or cancels the flight.
    rampAgentServiceRequested = true;

    deboardingRequested = true;

    boardingRequested = true;


    cargoLoadingRequested = true;
    cargoUnloadingRequested = true;

    // Without a resolvable airline no desks are claimed and the flight is not cancelled.
    if (GetAirline() == null)
      return;

    if (Stand == null)
    {
      Singleton<AirTrafficController>.Instance.CancelFlight(this);
      return;
    }

    // Desks are requested for the airline's check-in duration and tied to this flight and its
    // stand; only IDs not already held are added and staffed, so running activation again does not
    // duplicate desk requests.
    List<string> availableCheckInDesks = Singleton<AirportController>.Instance.GetAndAssignAvailableCheckInDesks(GetAirline().checkInDuration, nbrOfRequiredCheckInDesks, this, Stand.GetReferenceID());
    for (int i = 0; i < availableCheckInDesks.Count; i++)
    {
      if (!checkInDeskReferenceIDs.Contains(availableCheckInDesks[i]))
      {
        checkInDeskReferenceIDs.Add(availableCheckInDesks[i]);
        JobTaskRequestManager.RequestCheckInService(this, Singleton<AirportController>.Instance.GetCheckInDeskByReferenceID(availableCheckInDesks[i]));

      }
    }
  }

  public override void FinalizeFlightDetails(AircraftController aircraftController)
  {
    base.FinalizeFlightDetails(aircraftController);
    // The status text is read after the base has attached the aircraft.
    arrivalStatus = Singleton<AirTrafficController>.Instance.GetFlightStatus(this).statusMessage;

    // The aircraft starts with the whole arriving load on board.
    Aircraft.am.onboardPax = totalNbrOfArrivingPassengers;
  }

  /// <summary>
  /// Arrivals are compared through the spawn counter, departures through the length of the
  /// spawned-passenger list; any other direction gives false.
  /// </summary>
  public bool PassengerToDeboardExist(Enums.TravelDirection travelDirection)
  {
    if (travelDirection == Enums.TravelDirection.Arrival)
    {
      return nbrOfDeboardedArrivingPassengers < totalNbrOfArrivingPassengers;
    }
    else if (travelDirection == Enums.TravelDirection.Departure)
    {
      return departurePassengersReferenceList.Count < totalNbrOfDepartingPassengers;
    }
    return false;
  }

  /// <summary>
  /// Tries up to Count + 1 random picks for a label not yet taken and records it; if every pick
  /// hits a taken label it returns a random label without recording it, and with no seats it
  /// returns an empty string.
  /// </summary>
  string GetRandomSeat()
  {
    if (seats.Count > 0)
    {
      for (int i = 0; i <= seats.Count; i++)
      {
        string s = seats[Utils.RandomRangeI(0, seats.Count - 1)];
        if (!takenSeats.Contains(s))
        {
          takenSeats.Add(s);
          return s;
        }
      }

      return seats[Utils.RandomRangeI(0, seats.Count - 1)];
    }

    return string.Empty;
  }

  /// <summary>
  /// Returns null once the quota for the direction is reached; otherwise takes a passenger from the
  /// object pool, binds it to this flight and gives it the ticket for the matching leg.
  /// </summary>
  public PassengerController GetPassenger(Enums.TravelDirection travelDirection, Enums.PersonWealthClass wealthClass)
  {
    PassengerController passenger = null;

    if (travelDirection == Enums.TravelDirection.Arrival && nbrOfDeboardedArrivingPassengers < totalNbrOfArrivingPassengers || travelDirection == Enums.TravelDirection.Departure && departurePassengersReferenceList.Count < totalNbrOfDepartingPassengers)
    {
      GameObject go = ObjectPoolController.Instance.GetObject(Enums.ObjectPoolType.Passenger, false);
      passenger = go.GetComponent<PassengerController>();
      passenger.Initialize();
      passenger.PassengerModel.travelDirection = travelDirection;
      passenger.PassengerModel.wealthClass = Enums.PersonWealthClass.Low;
      passenger.PassengerModel.flightReferenceID = referenceID;
      passenger.PassengerModel.shouldSerialize = true;

      // Both tickets are built on each call and each draws a seat, but only the one for the
      // passenger's direction is attached.
      Ticket ticket1 = new Ticket(arrivalRoute, arrivalFlightNbr, Singleton<TimeController>.Instance.GetCurrentContinuousTime(), GetRandomSeat());
      Ticket ticket2 = new Ticket(departureRoute, departureFlightNbr, Singleton<TimeController>.Instance.GetCurrentContinuousTime(), GetRandomSeat());
      if (travelDirection == Enums.TravelDirection.Arrival)
      {
        passenger.PassengerModel.currentPassengerTicket = ticket1;
        passenger.PassengerModel.passengerTickets.Add(ticket1);
      }
      else if (travelDirection == Enums.TravelDirection.Departure)
      {
        passenger.PassengerModel.currentPassengerTicket = ticket2;
        passenger.PassengerModel.passengerTickets.Add(ticket2);
      }
      passenger.PassengerModel.Initialize();



      passenger.name = "Passenger " + passenger.PassengerModel.passportNbr;

      // The quota advances only when a passenger is produced; PassengerToDeboardExist and the test
      // above compare against it.
      if (travelDirection == Enums.TravelDirection.Arrival)
      {
        nbrOfDeboardedArrivingPassengers++;
      }
      else if (travelDirection == Enums.TravelDirection.Departure)
      {
        departurePassengersReferenceList.Add(passenger.GetPersonReferenceID());
      }

      Singleton<AirportController>.Instance.AddPersonToList(passenger);
    }

    return passenger;
  }

  /// <summary>
  /// An ID already in the list is ignored; any other direction does nothing.
  /// </summary>
  public void AddBagToFlight(string referenceID, Enums.TravelDirection travelDireciton)
  {
    switch (travelDireciton)
    {
      case Enums.TravelDirection.Departure:
        if (!departureBaggageReferenceList.Contains(referenceID))
        {
          departureBaggageReferenceList.Add(referenceID);
        }
        break;
      case Enums.TravelDirection.Arrival:
        if (!arrivalBaggageReferenceList.Contains(referenceID))
        {
          arrivalBaggageReferenceList.Add(referenceID);
        }
        break;
    }
  }

  /// <summary>
  /// Marks each resolvable bag in the chosen list as checked in and points its destination at this
  /// flight's ID, skipping nulls; without this, CleanBaggageList drops bags whose checked-in flag
  /// is still false.
  /// </summary>
  public void UpdateBaggageReferenceList(Enums.TravelDirection travelDirection)
  {
    List<TransportableAssetController> bags = new List<TransportableAssetController>();
    if (travelDirection == Enums.TravelDirection.Arrival)
    {
      bags = Singleton<AirportController>.Instance.GetAssetListByReferenceIDs<TransportableAssetController>(arrivalBaggageReferenceList);
    }
    else if (travelDirection == Enums.TravelDirection.Departure)
    {
      bags = Singleton<AirportController>.Instance.GetAssetListByReferenceIDs<TransportableAssetController>(departureBaggageReferenceList);
    }

    for (int i = 0; i < bags.Count; i++)
    {
      if (bags[i] == null)
      {
        continue;
      }

      bags[i].TransportableAssetModel.hasBeenCheckedIn = true;
      bags[i].TransportableAssetModel.destinationObjectReferenceID = referenceID;
    }
  }

  /// <summary>
  /// IDs are collected first and removed afterwards so the list is not changed while it is
  /// iterated. An ID is dropped when its asset no longer resolves, or when the asset is
  /// transportable and either revoked or not checked in; other asset types are kept.
  /// </summary>
  public void CleanBaggageList(Enums.TravelDirection travelDirection)
  {
    List<string> removeBagRefIDs = new List<string>();
    List<string> bagReferenceList = new List<string>();
    AssetController asset = null;

    // Any other direction leaves an empty list, so nothing is removed.
    switch (travelDirection)
    {
      case Enums.TravelDirection.Arrival:
        bagReferenceList = arrivalBaggageReferenceList;
        break;
      case Enums.TravelDirection.Departure:
        bagReferenceList = departureBaggageReferenceList;
        break;
    }

    for (int i = 0; i < bagReferenceList.Count; i++)
    {
      asset = Singleton<AirportController>.Instance.GetAssetByReferenceID(bagReferenceList[i]);
      if (asset != null)
      {
        if (asset is TransportableAssetController)
        {
          if ((asset as TransportableAssetController).TransportableAssetModel.hasBeenRevokedFromFlight || (asset as TransportableAssetController).TransportableAssetModel.hasBeenCheckedIn == false)
          {
            removeBagRefIDs.Add(asset.GetAssetReferenceID());
          }
        }
      }
      else
      {
        removeBagRefIDs.Add(bagReferenceList[i]);
      }
    }

    for (int i = 0; i < removeBagRefIDs.Count; i++)
    {
      switch (travelDirection)
      {
        case Enums.TravelDirection.Arrival:
          arrivalBaggageReferenceList.Remove(removeBagRefIDs[i]);
          break;
        case Enums.TravelDirection.Departure:
          departureBaggageReferenceList.Remove(removeBagRefIDs[i]);
          break;
      }
    }
  }

  /// <summary>
  /// Same lookup as the Airline property, through the non-generic call and a cast, so a model that
  /// is not an airline yields null.
  /// </summary>
  public AirlineModel GetAirline()
  {
    return Singleton<BusinessController>.Instance.GetBusinessModelByReferenceID(airlineReferenceID) as AirlineModel;
  }

  /// <summary>
  /// Directions other than arrival and departure fall back to the departure number.
  /// </summary>
  public string GetCurrentFlightNbr()
  {
    switch (currentTravelDirection)
    {
      case Enums.TravelDirection.Arrival:
        return arrivalFlightNbr;
      case Enums.TravelDirection.Departure:
        return departureFlightNbr;
    }

    return departureFlightNbr;
  }

  public CheckInDeskController GetRandomCheckInDesk()
  {
    CheckInDeskController checkInDesk = null;

    if (checkInDeskReferenceIDs.Count > 0)
    {
      // ids refers to the same list object as checkInDeskReferenceIDs, so the shuffle reorders the
      // stored IDs themselves.
      List<string> ids = checkInDeskReferenceIDs;
      Utils.ShuffleList<string>(ids);

      // Returns the first desk in shuffled order that resolves and is operated.
      for (int i = 0; i < ids.Count; i++)
      {
        checkInDesk = Singleton<BuildingController>.Instance.GetObjectByReferenceID<CheckInDeskController>(ids[i]);
        if (checkInDesk != null && checkInDesk.isOperated)
        {
          return checkInDesk;
        }
      }
    }

    return checkInDesk;
  }

  public FlightStatus GetCurrentFlightStatus()
  {
    return Singleton<AirTrafficController>.Instance.GetFlightStatus(this);
  }

  public override void CompleteFlight()
  {
    base.CompleteFlight();

    if (Airline != null)
    {
      Airline.CheckIfAllFlightsAreCompleted();
    }
  }

  public void RequestRampAgentService(int numberOfAgents)
  {
    // The in-progress flag is set before the request, which blocks the repeat requests guarded in
    // InitiateBaggageLoading and AttemptInitiateBaggageUnloading.
    rampAgentServiceInProgress = true;
    JobTaskRequestManager.RequestRampAgentService(this, Stand, numberOfAgents);
  }

  void RequestCargoLoading(CargoBayController cargoBay)
  {
    cargoLoadingInitiated = true;
    JobTaskRequestManager.RequestCargoLoading(this, Stand, cargoBay);
  }

  void RequestCargoUnloading(CargoBayController cargoBay)
  {
    cargoUnloadingInitiated = true;
    JobTaskRequestManager.RequestCargoUnloading(this, Stand, cargoBay);
  }

  void RequestBeltLoader()
  {
    JobTaskRequestManager.RequestBeltLoader(this, Stand);
  }

  public void RequestBoardingService()
  {
    for (int i = 0; i < Stand.BoardingDesks.Count; i++)
    {
      JobTaskRequestManager.RequestBoarding(this, Stand.BoardingDesks[i]);
    }
  }

  /// <summary>
  /// Stores the departure cargo bay and requests loading only once, guarded by
  /// cargoLoadingInitiated. It requests ramp agents if this flight occupies its stand and that
  /// service is neither done nor under way; otherwise it raises forceRampAgentServiceRequest.
  /// </summary>
  public void InitiateBaggageLoading(string connectedCargoBayReferenceID)
  {
    DepartureCargoBay = Singleton<BuildingController>.Instance.GetObjectByReferenceID<CargoBayController>(connectedCargoBayReferenceID);

    if (!cargoLoadingInitiated)
    {
      RequestCargoLoading(DepartureCargoBay);
    }

    if (HasOccupiedStand)
    {
      if (!rampAgentServiceCompleted && !rampAgentServiceInProgress)
      {
        RequestRampAgentService(Stand.RequiredRampAgents);
      }
    }
    else
    {
      forceRampAgentServiceRequest = true;
    }
  }

  public void AttemptInitiateBaggageUnloading(string connectedCargoBayReferenceID)
  {
    CargoBayController cargoBay = Singleton<BuildingController>.Instance.GetObjectByReferenceID<CargoBayController>(connectedCargoBayReferenceID);
    // The claim area found is stored either way, and a null result clears the stored ID, so
    // nothing is requested when the bay has no claim area connected for this route type.
    CargoClaimArea = cargoBay.GetRandomConnectedCargoClaimArea(flightRouteType);

    if (CargoClaimArea != null)
    {
      if (!cargoUnloadingInitiated)
      {
        RequestCargoUnloading(cargoBay);
      }

      // A belt loader is requested on every call for an aircraft that needs one, with no once-only
      // flag.
      if (Aircraft.am.requiresBeltLoader)
      {
        RequestBeltLoader();
      }

      if (!rampAgentServiceCompleted && !rampAgentServiceInProgress && !rampAgentServiceRequested)
      {
        RequestRampAgentService(Stand.RequiredRampAgents);
      }
    }
  }

  public void UpdateFlightJobTasks()
  {
    // Hours until arrival; the value turns negative after arrival and still passes the test below
    // until check-in is closed.
    double remainingTimeInHours = (arrivalTimeDT - Singleton<TimeController>.Instance.GetCurrentContinuousTime()).TotalHours;

    // From two hours before arrival, as in CheckInOpenTime, each resolvable desk without a
    // check-in job task gets a new request, so desk staffing lost since activation is restored on
    // the next call.
    if (remainingTimeInHours <= 2 && !checkinClosed)
    {
      for (int i = 0; i < checkInDeskReferenceIDs.Count; i++)
      {

        if (Singleton<BuildingController>.Instance.GetObjectByReferenceID<CheckInDeskController>(checkInDeskReferenceIDs[i]) == null)
          continue;
        if (!Singleton<JobTaskController>.Instance.CheckIfJobTaskExistsByObjectReferenceIDAndJobTaskType(checkInDeskReferenceIDs[i], Enums.EmployeeJobTaskType.CheckInDesk))
        {
          JobTaskRequestManager.RequestCheckInService(this, Singleton<AirportController>.Instance.GetCheckInDeskByReferenceID(checkInDeskReferenceIDs[i]));
        }
      }
    }
  }

  public override void CompleteAllTurnaroundActivities()
  {
    base.CompleteAllTurnaroundActivities();

    // Closing check-in here also stops UpdateFlightJobTasks from re-requesting desk staff.
    isCheckingIn = false;
    checkinClosed = true;
    isBoarding = false;
    boardingClosed = true;
  }

  /// <summary>
  /// Extends the base conversion with this class's allocation time and both durations.
  /// </summary>
  public new void SetDateTimeForSerializer()
  {
    base.SetDateTimeForSerializer();

    allocationTimeString = Utils.GetStringFromDateTime(allocationTime);
    checkInDurationString = Utils.GetStringFromTimeSpan(checkInDuration);
    boardingDurationString = Utils.GetStringFromTimeSpan(boardingDuration);
  }

  public new void SetDateTimeFromSerializer()
  {
    base.SetDateTimeFromSerializer();

    allocationTime = Utils.GetDateTimeFromString(allocationTimeString);
    checkInDuration = Utils.GetTimeSpanFromString(checkInDurationString);
    boardingDuration = Utils.GetTimeSpanFromString(boardingDurationString);
  }
}
