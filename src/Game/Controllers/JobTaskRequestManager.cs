/*
 * Static request methods turn flight, stand, desk and object data into job tasks by passing
 * argument sets to JobTaskController. Flight-tied tasks go through CreateGenericFlightJobTask with
 * a start time, a duration, the flight's reference ID and the reference IDs of the objects
 * involved. One-off maintenance, cleaning and asset-removal tasks go through CreateGenericJobTask,
 * but only after a lookup by reference ID and task type, so an object never gets a second pending
 * task of the same type. Start times come either from TimeController's current continuous time or
 * from the flight model, and the class itself keeps no state.
 */
using System;
using UnityEngine;

// Class responsible for the instantiation of job tasks
public class JobTaskRequestManager
{
    
    // Constructor
    public JobTaskRequestManager()
    {

    }

    // Public
    // Request refueling
    public static void RequestRefueling(FlightModel cfm, StandModel stand, Enums.FuelType fuelType)
    {
        // Define vehicle type
        Enums.VehicleType vehicleType = Enums.VehicleType.FuelTruckAvgas100LL;

        // Depending on input fuel type
        switch (fuelType)
        {
            // The vehicle type is already set to the Avgas truck before the switch, so any fuel
            // type not matched here still requests an Avgas truck.
            case Enums.FuelType.Avgas100LL:
                vehicleType = Enums.VehicleType.FuelTruckAvgas100LL;
                break;

            case Enums.FuelType.JetA1:
                // The switch only picks the vehicle. The task below starts now and lasts new
                // TimeSpan(0, 60, 0), which normalizes to one hour; it is placed at the stand's
                // service vehicle entry point, with no trailer and a trailer count of zero.
                vehicleType = Enums.VehicleType.FuelTruckJetA1;
                break;
            
        }
        
        // Create core job task
        JobTaskController.Instance.CreateGenericFlightJobTask(TimeController.Instance.GetCurrentContinuousTimeAsTimeSpan(), new TimeSpan(0, 60, 0), cfm.referenceID, Enums.TravelDirection.Unspecified, vehicleType, Enums.VehicleJobTaskType.AircraftRefueling, new string[]{ stand.GetReferenceID() }, stand.serviceVehicleEntryPoint.position, stand.serviceVehicleEntryPoint.eulerAngles, true, false, Enums.TrailerType.Unspecified, 0);
    }

    // Cargo unloading
    public static void RequestCargoUnloading(CommercialFlightModel cfm, StandModel stand, CargoBayController cargoBay)
    {
        // Unloading starts at the current time and lasts the flight's full turnaround time. It
        // targets both the stand and the cargo bay reference IDs and starts the truck at the
        // stand's entry point. The baggage-cart count is Utils.DivideRoundingUp of the arriving
        // passenger total by 40.
        JobTaskController.Instance.CreateGenericFlightJobTask(TimeController.Instance.GetCurrentContinuousTimeAsTimeSpan(), cfm.turnaroundTime, cfm.referenceID, Enums.TravelDirection.Arrival, Enums.VehicleType.ServiceTruck, Enums.VehicleJobTaskType.CargoUnloading, new string[]{stand.GetReferenceID(), cargoBay.GetReferenceID()}, stand.serviceVehicleEntryPoint.position, stand.serviceVehicleEntryPoint.eulerAngles, true, true, Enums.TrailerType.BaggageCart, Utils.DivideRoundingUp(cfm.totalNbrOfArrivingPassengers, 40));
    }

    // Cargo loading
    public static void RequestCargoLoading(CommercialFlightModel cfm, StandModel stand, CargoBayController cargoBay)
    {
        // Loading starts at the arrival time of day plus half the turnaround: an arrival at 10:00
        // with a 60-minute turnaround gives 10:30. Because TimeOfDay is used, the date part of
        // arrivalTimeDT is dropped. The target IDs come from the flight's own Stand and
        // DepartureCargoBay, while the start position and rotation come from the cargoBay
        // argument's loading entry point.
        JobTaskController.Instance.CreateGenericFlightJobTask(cfm.arrivalTimeDT.TimeOfDay.Add(new System.TimeSpan(cfm.turnaroundTime.Ticks / 2)), cfm.turnaroundTime, cfm.referenceID, Enums.TravelDirection.Departure, Enums.VehicleType.ServiceTruck, Enums.VehicleJobTaskType.CargoLoading, new string[]{cfm.Stand.GetReferenceID(), cfm.DepartureCargoBay.GetReferenceID()}, cargoBay.vehicleEntryPointLoading.position, cargoBay.vehicleEntryPointLoading.eulerAngles, true, true, Enums.TrailerType.BaggageCart, Utils.DivideRoundingUp(cfm.totalNbrOfDepartingPassengers, 40));
    }

    // Belt loader
    public static void RequestBeltLoader(CommercialFlightModel cfm, StandModel stand)
    {
    }

    // Ramp agent
    public static void RequestRampAgentService(CommercialFlightModel cfm, StandModel stand, int numberOfAgents)
    {
        // One task is created per agent. Each starts now and lasts the turnaround minus 30
        // minutes, and agent i is placed at stand.rampAgentIdlePoints[i], so numberOfAgents must
        // not exceed the length of that array.
        for (int i = 0; i < numberOfAgents; i++)
            JobTaskController.Instance.CreateGenericFlightJobTask(TimeController.Instance.GetCurrentContinuousTime(), cfm.turnaroundTime.Add(new TimeSpan(0,-30,0)), cfm.referenceID, Enums.TravelDirection.Unspecified, Enums.EmployeeType.RampAgent, Enums.EmployeeJobTaskType.ServiceRound, new string[]{  stand.GetReferenceID() }, stand.rampAgentIdlePoints[i].position, stand.rampAgentIdlePoints[i].eulerAngles, Enums.GenericZoneType.SecureZone);
    }

    // Request boarding process
    public static void RequestBoarding(CommercialFlightModel fm, BoardingDeskController boardingDesk)
    {
        // The loop runs over the desk's employee interaction points, and the break below also caps
        // it at the stationed employees. The task count is therefore the smaller of the two: 4
        // points and 2 stationed employees give 2 tasks.
        for (int i = 0; i < boardingDesk.GetNbrOfInteractionPointsByPersonType(Enums.PersonType.Employee); i++)
        {
            if (i >= boardingDesk.NbrOfStationedEmployees)
                break;
            
            // Each task spans the boarding window, from BoardingOpenTime for boardingDuration. It
            // sits at interaction point i, inside the secure zone.
            JobTaskController.Instance.CreateGenericFlightJobTask(fm.BoardingOpenTime, fm.boardingDuration, fm.referenceID, Enums.TravelDirection.Departure, Enums.EmployeeType.AirportStaff, Enums.EmployeeJobTaskType.BoardingDesk, new string[]{ boardingDesk.GetReferenceID() }, boardingDesk.GetInteractionPointByIndexAndPersonType(i, Enums.PersonType.Employee).position, boardingDesk.GetInteractionPointByIndexAndPersonType(i, Enums.PersonType.Employee).eulerAngles, Enums.GenericZoneType.SecureZone);
        }
    }
    
    // Request check-in service
    public static void RequestCheckInService(CommercialFlightModel fm, CheckInDeskController checkInDesk)
    {
        // This follows the same pattern as boarding: one task per employee interaction point,
        // capped at the number of stationed employees.
        for (int i = 0; i < checkInDesk.GetNbrOfInteractionPointsByPersonType(Enums.PersonType.Employee); i++)
        {
            if (i >= checkInDesk.NbrOfStationedEmployees)
                break;

            // Check-in tasks cover CheckInOpenTime for checkInDuration and are placed in the open
            // zone rather than the secure zone.
            JobTaskController.Instance.CreateGenericFlightJobTask(fm.CheckInOpenTime, fm.checkInDuration, fm.referenceID, Enums.TravelDirection.Departure, Enums.EmployeeType.AirportStaff, Enums.EmployeeJobTaskType.CheckInDesk, new string[]{ checkInDesk.GetReferenceID() }, checkInDesk.GetInteractionPointByIndexAndPersonType(i, Enums.PersonType.Employee).position, checkInDesk.GetInteractionPointByIndexAndPersonType(i, Enums.PersonType.Employee).eulerAngles, Enums.GenericZoneType.OpenZone);
        }
    }

    // Checks if an object maintenance job task exists already for the specified object. If not, it will create it.
    public static void AttemptRequestObjectMaintenance(string objectReferenceID, Vector3 objectPosition, Enums.GenericZoneType genericZoneType)
    {
        // The existence check keeps at most one maintenance task per object reference ID. A new
        // task runs once, starts now, passes an empty string as the third argument and a zero
        // rotation, and goes to a service technician.
        if (!JobTaskController.Instance.CheckIfJobTaskExistsByObjectReferenceIDAndJobTaskType(objectReferenceID, Enums.EmployeeJobTaskType.ObjectMaintenance))
            JobTaskController.Instance.CreateGenericJobTask(TimeController.Instance.GetCurrentContinuousTimeAsTimeSpan(), Enums.JobTaskOccuranceType.Once, String.Empty, Enums.EmployeeType.ServiceTechnician, Enums.EmployeeJobTaskType.ObjectMaintenance, new string[]{ objectReferenceID }, objectPosition, Vector3.zero, genericZoneType);
    }

    // Checks if an object cleaning job task exists already for the specified object. If not, it will create it.
    public static void AttemptRequestObjectCleaning(string objectReferenceID, Vector3 objectPosition, Enums.GenericZoneType genericZoneType)
    {
        // This uses the same guard as maintenance, keyed on the ObjectCleaning type, so an object
        // can hold one cleaning task and one maintenance task at the same time.
        if (!JobTaskController.Instance.CheckIfJobTaskExistsByObjectReferenceIDAndJobTaskType(objectReferenceID, Enums.EmployeeJobTaskType.ObjectCleaning))
            JobTaskController.Instance.CreateGenericJobTask(TimeController.Instance.GetCurrentContinuousTimeAsTimeSpan(), Enums.JobTaskOccuranceType.Once, String.Empty, Enums.EmployeeType.Janitor, Enums.EmployeeJobTaskType.ObjectCleaning, new string[]{ objectReferenceID }, objectPosition, Vector3.zero, genericZoneType);
    }

    // Checks if an floor cleaning job task exists already for the specified position. If not, it will create it.
    public static void AttemptRequestFloorCleaning(Vector3 objectPosition, Enums.GenericZoneType genericZoneType)
    {
        // Floor cleaning has no object, so the position's ToString() serves as the reference ID
        // for both the lookup and the stored target. Two positions that format to the same string
        // therefore count as the same spot.
        if (!JobTaskController.Instance.CheckIfJobTaskExistsByObjectReferenceIDAndJobTaskType(objectPosition.ToString(), Enums.EmployeeJobTaskType.FloorCleaning))
            JobTaskController.Instance.CreateGenericJobTask(TimeController.Instance.GetCurrentContinuousTimeAsTimeSpan(), Enums.JobTaskOccuranceType.Once, String.Empty, Enums.EmployeeType.Janitor, Enums.EmployeeJobTaskType.FloorCleaning, new string[]{ objectPosition.ToString() }, objectPosition, Vector3.zero, genericZoneType);
    }

    // Checks if a transportable asset removal job task exists already for the specified asset. If not, it will create it.
    public static void AttemptRequestTransportableAssetRemoval(TransportableAssetController transportableAsset, Enums.GenericZoneType genericZoneType)
    {
        // The key is the asset's own reference ID, and the task starts at the asset's current
        // transform position and goes to a ramp agent.
        if (!JobTaskController.Instance.CheckIfJobTaskExistsByObjectReferenceIDAndJobTaskType(transportableAsset.GetAssetReferenceID(), Enums.EmployeeJobTaskType.RemoveTransportableAsset))
            JobTaskController.Instance.CreateGenericJobTask(TimeController.Instance.GetCurrentContinuousTimeAsTimeSpan(), Enums.JobTaskOccuranceType.Once, String.Empty, Enums.EmployeeType.RampAgent, Enums.EmployeeJobTaskType.RemoveTransportableAsset, new string[]{ transportableAsset.GetAssetReferenceID() }, transportableAsset.transform.position, Vector3.zero, genericZoneType);
    }
}
