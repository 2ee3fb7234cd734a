/// <summary>
/// Sets up an allocated flight of unspecified type with two domestic routes sized by the aircraft's
/// range. Arrival is now and departure follows after a random turnaround; the base model then
/// finishes setup with both routes.
/// </summary>
[System.Serializable]
public class TestFlightModel : FlightModel
{
    public TestFlightModel() : base()
    {
        flightType = Enums.FlightType.Unspeficied;
        isAllocated = true;
    }

    public AircraftModel InitializeFlightDetails(Enums.AircraftType aircraftType)
    {
        float minRange = AirTrafficController.Instance.GetAircraftModel(aircraftType).rangeKM;
        Route routeA = TravelController.Instance.GenerateRoute(minRange, Enums.FlightRouteType.Domestic);
        Route routeB = TravelController.Instance.GenerateRoute(minRange, Enums.FlightRouteType.Domestic);

        // Bounds passed to Utils.RandomRangeI are 1–2 hours and 0–56 minutes; e.g. 1 and 30 give a
        // 1:30 turnaround, so departure falls 90 minutes after arrival.
        turnaroundTime = new System.TimeSpan(Utils.RandomRangeI(1, 2), Utils.RandomRangeI(0, 56), 0);
        arrivalTimeDT = TimeController.Instance.GetCurrentContinuousTime();
        departureTimeDT = TimeController.Instance.GetCurrentContinuousTime().Add(turnaroundTime);

        return base.InitializeFlightDetails(aircraftType, routeA, routeB);
    }
}
