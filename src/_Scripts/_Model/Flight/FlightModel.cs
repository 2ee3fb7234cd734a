/*
 * Holds the state shared by every flight: schedule times, routes, aircraft data, linked objects
 * stored as reference IDs, and a requested, in-progress and completed flag set for each turnaround
 * service. InitializeFlightDetails sets routes and aircraft data and returns the aircraft model to
 * the subclass. ShouldActivateFlight reports when activation is due, five hours before arrival.
 * FinalizeFlightDetails attaches the aircraft and seeds its fuel and condition, and CompleteFlight
 * or CancelFlight end the flight. The aircraft, stand and cargo areas are resolved through
 * singleton controllers on each access rather than held directly.
 */
using UnityEngine;
using System;

[System.Serializable]
public class FlightModel
{
  /// <summary>
  /// Set to a new GUID in the constructor; passengers and bags point back to the flight through
  /// this ID.
  /// </summary>
  public string referenceID = string.Empty;

  /// <summary>
  /// Selects which leg the current-leg helpers report; InitializeFlightDetails starts it at
  /// Arrival.
  /// </summary>
  public Enums.TravelDirection currentTravelDirection;
  public Enums.FlightType flightType;
  public Enums.FlightRouteType flightRouteType;

  public string arrivalFlightNbr = string.Empty;
  public string arrivalStatus = string.Empty;
  public DateTime arrivalTimeDT = new DateTime();
  public string arrivalTimeDTString = string.Empty;
  public System.DateTime recordedArrivalTime = new System.DateTime();
  public string recordedArrivalTimeString = string.Empty;

  public string departureFlightNbr = string.Empty;
  public string departureStatus = string.Empty;
  public DateTime departureTimeDT = new DateTime();
  public string departureTimeDTString = string.Empty;
  public System.DateTime recordedDepartureTime = new System.DateTime();
  public string recordedDepartureTimeString = string.Empty;

  public TimeSpan turnaroundTime = new TimeSpan();
  public string turnaroundTimeString = string.Empty;

  public Route departureRoute;
  public Route arrivalRoute;

  public Enums.AircraftType aircraftType;
  public Enums.ThreeStepScale weightClass;
  public string aircraftManufacturer;
  public string assignedAircraftReferenceID;
  public float aircraftStartingFuelTankLevelLiters;
  public float requestedFuelTankLevel;
  public string assignedStandReferenceID;
  public bool isAllocated;
  public bool isActivated;
  /// <summary>
  /// Excluded from serialization, so after a load it holds its default of false.
  /// </summary>
  [NonSerialized]
  public bool allocationProcessStarted;

  public bool isDelayed;
  public bool isInHoldingPattern;
  public bool isCompleted;
  public bool isCanceled;

  public bool turnaroundInProgress;

  /// <summary>
  /// Space only adds spacing in the Unity inspector; the flags are grouped per service as
  /// requested, in progress and completed.
  /// </summary>
  [Space]
  public bool deboardingRequested;
  public bool deboardingInProgress;
  public bool deboardingCompleted;

  [Space]
  public bool rampAgentServiceRequested;
  public bool rampAgentServiceInProgress;
  public bool rampAgentServiceCompleted;
  /// <summary>
  /// Raised by InitiateBaggageLoading when the flight does not yet occupy its stand.
  /// </summary>
  public bool forceRampAgentServiceRequest;

  [Space]
  public bool refuelingRequested;
  public bool refuelingInProgress;
  public bool refuelingCompleted;

  [Space]
  public bool maintenanceRequested;
  public bool maintenanceInProgress;
  public bool maintenanceCompleted;

  [Space]
  public bool cleaningServiceRequested;
  public bool cleaningServiceInProgress;
  public bool cleaningServiceCompleted;

  [Space]
  public bool cateringServiceRequested;
  public bool cateringServiceInProgress;
  public bool cateringServiceCompleted;

  [Space]
  public bool cargoUnloadingRequested;
  public bool cargoUnloadingInitiated;
  public bool cargoUnloadingCompleted;
  /// <summary>
  /// Sub-steps of unloading; CompleteCargoTransfer sets them together with the overall flag.
  /// </summary>
  public bool cargoUnloadingFromAircraftCompleted;
  public bool cargoUnloadingToCargoBayCompleted;

  [Space]
  public bool cargoLoadingRequested;
  public bool cargoLoadingInitiated;
  public bool cargoLoadingCompleted;
  public bool cargoLoadingFromCargoBayCompleted;
  public bool cargoLoadingToAircraftCompleted;
  public bool cargoHasArrivedToCargoClaimArea;
  public string departureCargoBayReferenceID = string.Empty;
  public string cargoClaimAreaReferenceID = string.Empty;


  [Space]
  public bool deIcingRequested;
  public bool deIcingInProgress;
  public bool deIcingCompleted;

  [Space]
  public bool boardingRequested;
  public bool boardingInProgress;
  public bool boardingCompleted;

  public FlightModel()
  {
    referenceID = System.Guid.NewGuid().ToString();
  }

  public string CurrentFlightNumber
  {
    get
    {
      switch (currentTravelDirection)
      {
        case Enums.TravelDirection.Arrival:
          return arrivalFlightNbr;
        default:
          return departureFlightNbr;
      }
    }
  }

  /// <summary>
  /// Resolved by reference ID on each read; the setter stores only the ID, taken from the
  /// controller's model.
  /// </summary>
  public AircraftController Aircraft
  {
    get
    {
      return Singleton<AirTrafficController>.Instance.GetAircraftByReferenceID(assignedAircraftReferenceID);
    }
    set
    {
      assignedAircraftReferenceID = value.am.referenceID;
    }
  }

  public bool AircraftIsAssigned
  {
    get
    {
      return Aircraft != null;
    }
  }

  public StandModel Stand
  {
    get
    {
      // Resolved by reference ID on each read, so it turns null once the stand no longer resolves.
      return Singleton<BuildingController>.Instance.GetObjectByReferenceID<StandModel>(assignedStandReferenceID);
    }
    set
    {
      assignedStandReferenceID = value.GetReferenceID();
    }
  }

  public bool StandIsAssigned
  {
    get
    {
      return Stand != null;
    }
  }

  /// <summary>
  /// True only when the assigned stand reports this same instance as its occupying flight.
  /// </summary>
  public bool HasOccupiedStand
  {
    get
    {
      if (StandIsAssigned)
      {
        return (Stand.OccupyingFlight == this);
      }
      return false;
    }
  }

  /// <summary>
  /// Requires every service, including boarding and deboarding; maintenance is part of neither this
  /// check nor the next.
  /// </summary>
  public bool TurnaroundComplete
  {
    get
    {
      return (boardingCompleted && deboardingCompleted && refuelingCompleted && rampAgentServiceCompleted && cargoLoadingCompleted && cargoUnloadingCompleted && cleaningServiceCompleted && cateringServiceCompleted && deIcingCompleted);
    }
  }

  /// <summary>
  /// Same as TurnaroundComplete without the boarding and deboarding flags.
  /// </summary>
  public bool TurnaroundServiceComplete
  {
    get
    {
      return (refuelingCompleted && rampAgentServiceCompleted && cargoLoadingCompleted && cargoUnloadingCompleted && cleaningServiceCompleted && cateringServiceCompleted && deIcingCompleted);
    }
  }

  public bool CargoHandlingServicesCompleted
  {
    get
    {
      return (cargoLoadingCompleted && cargoUnloadingCompleted);
    }
  }

  public CargoBayController DepartureCargoBay
  {
    get
    {
      return Singleton<BuildingController>.Instance.GetObjectByReferenceID<CargoBayController>(departureCargoBayReferenceID);
    }
    // A null value clears the stored ID to an empty string.
    set
    {
      if (value != null)
      {
        departureCargoBayReferenceID = value.GetReferenceID();
      }
      else
      {
        departureCargoBayReferenceID = string.Empty;
      }
    }
  }

  public PlaceableRoom CargoClaimArea
  {
    get
    {
      return Singleton<BuildingController>.Instance.GetObjectByReferenceID<PlaceableRoom>(cargoClaimAreaReferenceID);
    }
    set
    {
      if (value != null)
      {
        cargoClaimAreaReferenceID = value.GetReferenceID();
      }
      else
      {
        cargoClaimAreaReferenceID = string.Empty;
      }
    }
  }

  /// <summary>
  /// Stores the routes and aircraft data, resets the direction to Arrival and clears any assigned
  /// aircraft, then returns the aircraft model for the caller's own setup.
  /// </summary>
  public virtual AircraftModel InitializeFlightDetails(Enums.AircraftType aircraftType, Route arrivalRoute, Route departureRoute)
  {
    this.departureRoute = departureRoute;
    this.arrivalRoute = arrivalRoute;

    SetCurrentTravelDirection(Enums.TravelDirection.Arrival);
    assignedAircraftReferenceID = string.Empty;


    this.aircraftType = aircraftType;
    AircraftModel a = Singleton<AirTrafficController>.Instance.GetAircraftModel(aircraftType);
    aircraftManufacturer = a.manufacturer;
    weightClass = a.weightClass;

    return a;
  }

  public virtual void ActivateFlight()
  {

  }

  public virtual void FinalizeFlightDetails(AircraftController aircraftController)
  {
    Aircraft = aircraftController;
    if (Aircraft != null)
    {
      // Arrival fuel scales with the share of the aircraft's range the arrival route uses, plus or
      // minus 10%: a 1500 km route, 6000 km range and 20000 L tank give 5000 L, drawn between 4500
      // and 5500 L.
      float tankRequirementMultiplier = TravelController.Instance.GetRouteDistance(arrivalRoute) / Aircraft.am.rangeKM;
      aircraftStartingFuelTankLevelLiters = Aircraft.am.fuelTankCapacityLiters * tankRequirementMultiplier * Utils.RandomRangeF(.9f, 1.1f);

      Aircraft.am.currentFuelTankLevelLiters = aircraftStartingFuelTankLevelLiters;
      // The target fuel level lies between the arrival level and a full tank.
      requestedFuelTankLevel = Utils.RandomRangeF(Aircraft.am.currentFuelTankLevelLiters, Aircraft.am.fuelTankCapacityLiters);

      if (Aircraft.am.FuelPercentage < .6f)
      {
        refuelingRequested = true;
      }
      else
      {
        refuelingRequested = false;
      }

      // The service condition depends on whether ramp agent service is already requested when this
      // runs, so the order relative to ActivateFlight matters.
      if (rampAgentServiceRequested)
      {
        Aircraft.am.serviceCondition = 0;
      }
      else
      {
        Aircraft.am.serviceCondition = 1;
      }

      Aircraft.am.operationalCondition = Utils.RandomRangeF(.5f, 1f);
    }
  }

  public void SetCurrentTravelDirection(Enums.TravelDirection travelDirection)
  {
    currentTravelDirection = travelDirection;
  }

  public virtual void CompleteFlight()
  {
    isCompleted = true;
  }

  /// <summary>
  /// Marks the flight canceled, removes it from the flight list, frees check-in desks tied to it
  /// and sends an attached aircraft away.
  /// </summary>
  public void CancelFlight()
  {
    isCanceled = true;

    Singleton<AirTrafficController>.Instance.RemoveFromFlightList(this);
    Singleton<AirportController>.Instance.ClearCheckinDesksWithFlight(this);

    if (AircraftIsAssigned)
    {
      Aircraft.SendAwayAircraft();
    }
  }

  /// <summary>
  /// Directions other than arrival and departure yield a default DateTime.
  /// </summary>
  public System.DateTime GetCurrentFlightDateTime()
  {

    switch (currentTravelDirection)
    {
      case Enums.TravelDirection.Arrival:
        return arrivalTimeDT;
      case Enums.TravelDirection.Departure:
        return departureTimeDT;
      default:
        return new DateTime();
    }
  }

  public Route GetCurrentRoute()
  {
    switch (currentTravelDirection)
    {
      case Enums.TravelDirection.Arrival:
        return arrivalRoute;
      case Enums.TravelDirection.Departure:
        return departureRoute;
    }

    return null;
  }

  /// <summary>
  /// Compares calendar dates of the scheduled arrival and the game clock, ignoring time of day.
  /// </summary>
  public bool IsFlightToday()
  {
    return (arrivalTimeDT.Date == Singleton<TimeController>.Instance.GetCurrentContinuousTime().Date);
  }

  public bool ShouldActivateFlight()
  {
    return (TimeUntilFlightActivation().TotalHours < 0);
  }

  public TimeSpan TimeUntilFlightActivation()
  {
    // Activation is due five hours before arrival: an arrival at 14:00 with the clock at 09:30
    // gives −0.5 hours, so ShouldActivateFlight returns true.
    return (arrivalTimeDT.AddHours(-5) - Singleton<TimeController>.Instance.GetCurrentContinuousTime());
  }

  public float RequestedFuelPercentage
  {
    get
    {
      // Refuelling progress from the starting level toward the requested level, clamped to 0..1:
      // start 5000 L, target 15000 L and current 10000 L give 0.5.
      return Utils.Clamp((Aircraft.am.currentFuelTankLevelLiters - aircraftStartingFuelTankLevelLiters) / (requestedFuelTankLevel - aircraftStartingFuelTankLevelLiters), 0, 1);
    }
  }

  /// <summary>
  /// Without a stand nothing is requested and false is returned; otherwise the job is requested
  /// with the aircraft's fuel type and marked in progress.
  /// </summary>
  public bool RequestRefueling()
  {
    if (StandIsAssigned)
    {
      refuelingInProgress = true;
      JobTaskRequestManager.RequestRefueling(this, Stand, Aircraft.am.fuelType);
      return true;
    }
    else
    {
      return false;
    }
  }

  /// <summary>
  /// Sets both sub-step flags and the overall flag for the leg; any other direction changes
  /// nothing.
  /// </summary>
  public void CompleteCargoTransfer(Enums.TravelDirection travelDirection)
  {
    switch (travelDirection)
    {
      case Enums.TravelDirection.Arrival:
        cargoUnloadingFromAircraftCompleted = true;
        cargoUnloadingToCargoBayCompleted = true;
        cargoUnloadingCompleted = true;
        break;
      case Enums.TravelDirection.Departure:
        cargoLoadingFromCargoBayCompleted = true;
        cargoLoadingToAircraftCompleted = true;
        cargoLoadingCompleted = true;
        break;
    }
  }

  /// <summary>
  /// Forces every service to completed, maintenance and both cargo legs included, so
  /// TurnaroundComplete becomes true.
  /// </summary>
  public virtual void CompleteAllTurnaroundActivities()
  {
    boardingCompleted = true;
    deboardingCompleted = true;

    refuelingCompleted = true;
    rampAgentServiceCompleted = true;
    maintenanceCompleted = true;

    CompleteCargoTransfer(Enums.TravelDirection.Arrival);
    CompleteCargoTransfer(Enums.TravelDirection.Departure);

    cleaningServiceCompleted = true;
    cateringServiceCompleted = true;
    deIcingCompleted = true;
  }

  /// <summary>
  /// Copies each DateTime and TimeSpan into its string twin; SetDateTimeFromSerializer restores
  /// them in the same pairs.
  /// </summary>
  public virtual void SetDateTimeForSerializer()
  {
    arrivalTimeDTString = Utils.GetStringFromDateTime(arrivalTimeDT);
    departureTimeDTString = Utils.GetStringFromDateTime(departureTimeDT);
    recordedArrivalTimeString = Utils.GetStringFromDateTime(recordedArrivalTime);
    recordedDepartureTimeString = Utils.GetStringFromDateTime(recordedDepartureTime);
    turnaroundTimeString = Utils.GetStringFromTimeSpan(turnaroundTime);
  }

  public virtual void SetDateTimeFromSerializer()
  {
    arrivalTimeDT = Utils.GetDateTimeFromString(arrivalTimeDTString);
    departureTimeDT = Utils.GetDateTimeFromString(departureTimeDTString);
    recordedArrivalTime = Utils.GetDateTimeFromString(recordedArrivalTimeString);
    recordedDepartureTime = Utils.GetDateTimeFromString(recordedDepartureTimeString);
    turnaroundTime = Utils.GetTimeSpanFromString(turnaroundTimeString);
  }
}
