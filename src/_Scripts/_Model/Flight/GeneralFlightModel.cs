/*
 * Models a general-aviation flight that is allocated from creation, arrives ten minutes after
 * setup and raises no cargo requests. On completion it updates the general-aviation approval
 * rating and removes itself from the flight list.
 */
using UnityEngine;
using System;

[System.Serializable]
public class GeneralFlightModel : FlightModel
{
  public GeneralFlightModel()
    : base()
  {
    flightType = Enums.FlightType.GeneralAviation;
    isAllocated = true;
  }

  public AircraftModel InitializeFlightDetails(Enums.AircraftType aircraftType, int expectedParkingTimeHours, int expectedParkingTimeMinutes, string flightNbr, Route arrivalRoute, Route departureRoute)
  {
    turnaroundTime = new System.TimeSpan(expectedParkingTimeHours, expectedParkingTimeMinutes, 0);

    arrivalTimeDT = Singleton<TimeController>.Instance.GetCurrentContinuousTime().AddMinutes(10);
    DateTime estimatedDepartureTime = Singleton<TimeController>.Instance.GetCurrentContinuousTime();
    // Departure counts from the current time rather than from arrival, and is then moved forward
    // an hour at a time until it falls outside evening and night.
    estimatedDepartureTime = estimatedDepartureTime.AddHours(expectedParkingTimeHours);
    estimatedDepartureTime = estimatedDepartureTime.AddMinutes(expectedParkingTimeMinutes);

    Enums.DayState departureDayState = Utils.GetDayStateFromDateTime(estimatedDepartureTime);
    while (departureDayState == Enums.DayState.Evening || departureDayState == Enums.DayState.Night)
    {
      estimatedDepartureTime = estimatedDepartureTime.AddHours(1);
      departureDayState = Utils.GetDayStateFromDateTime(estimatedDepartureTime);
    }

    departureTimeDT = estimatedDepartureTime;

    arrivalFlightNbr = flightNbr;
    departureFlightNbr = flightNbr;

    // The base call runs last and sets routes and aircraft data without touching the times or
    // flight numbers set here.
    return base.InitializeFlightDetails(aircraftType, arrivalRoute, departureRoute);
  }

  public override void ActivateFlight()
  {
    base.ActivateFlight();

    cargoLoadingRequested = false;
    cargoUnloadingRequested = false;
  }

  public override void CompleteFlight()
  {
    base.CompleteFlight();

    // The rating is 2 minus satisfaction, clamped to 0.9..1.1: satisfaction 0.95 gives 1.05, and
    // 0.5 gives 1.1.
    Singleton<StatisticsRepository>.Instance.GAApprovalRating = Utils.Clamp(2 - EconomyController.Instance.GetEconomyData().GAEconomySatisfaction, .9f, 1.1f);

    Singleton<AirTrafficController>.Instance.RemoveFromFlightList(this);
  }
}
