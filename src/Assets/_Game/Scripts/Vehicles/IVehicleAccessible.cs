/*
 * Contract for places that vehicles enter and leave: entry/exit points and paths per vehicle type
 * and travel direction, an occupancy check, and parking and unparking.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IVehicleAccessible
{
    Transform GetObjectEntryExitPoint(Enums.TravelDirection travelDirection);
    List<Transform> GetEntryPath(Enums.VehicleType vehicleType, Enums.TravelDirection travelDirection);
    List<Transform> GetExitPath(Enums.VehicleType vehicleType, Enums.TravelDirection travelDirection);
    bool IsOccupiedByVehicle(ServiceVehicleController vehicle, bool overrideSelfCheck);
    void ParkVehicle(ServiceVehicleController vehicle);
    void UnparkVehicle(ServiceVehicleController vehicle);
}
