/*
 * Serializable snapshot of a vehicle depot. It holds the current capacity, the allowed vehicle
 * types, and the reference IDs of stored vehicles and of vehicles under maintenance.
 * VehicleDepotController.SetObjectFromSerializer reads these fields back.
 */
using System.Collections.Generic;
using System;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable()]
public class VehicleDepotSerializable : PlaceableStructureSerializable {

    public int currentCapacity;

    public Enums.VehicleType[] allowedStoredVehicleTypes;

    public List<string> storedVehiclesReferenceIDs, vehiclesToMaintainReferenceIDs;

    public bool vehicleExitOccupied;

    /// <summary>
    /// Runs after the base call, which copies the shared placeable-structure fields.
    /// </summary>
    public void SetObjectForSerializer(VehicleDepotController vehicleDepot) {
        base.SetObjectForSerializer(vehicleDepot);

        currentCapacity = vehicleDepot.currentCapacity;
        allowedStoredVehicleTypes = vehicleDepot.allowedStoredVehicleTypes;
        // Both ID lists are shared by reference with the depot, not copied.
        storedVehiclesReferenceIDs = vehicleDepot.storedVehiclesReferenceIDs;
        vehiclesToMaintainReferenceIDs = vehicleDepot.vehiclesToMaintainReferenceIDs;

    }
}
