/*
 * Bus settings applied after the base vehicle initialization: a 10 by 3 hitbox, diesel, top speed
 * 10, room for 30 seated passengers, two grid nodes occupied, and arriving on a normal road.
 * ResetBusModel defers entirely to ResetTransportationVehicleModel.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class BusModel : TransportationVehicleModel {

    public new void Initialize() {
        base.Initialize();

        // The name gets a random number, e.g. "Bus 417".
        vehicleName = "Bus " + Utils.RandomRangeI(0f, 999f);
        vehicleHitboxes = new Vector2[] { new Vector2(10f, 3f) };
        vehicleType = Enums.VehicleType.Bus;
        vehicleModelName = "City Bus";
        fuelType = Enums.FuelType.Diesel;
        topSpeed = 10f;
        randomizeColor = true;
        maxDeliveryQuantityCapacity = 30f;
        currentQuantityDelivered = 0f;
        allowedDeliveryContainers = new List<Enums.DeliveryContainerType> { Enums.DeliveryContainerType.Seat };
        acceptedTargetDistance = GridController.nodeDiameter;
        acceptedTargetDistanceTurn = 2f;
        nodesToOccupy = 2;
        roadType = Enums.RoadType.NormalRoad;
        isArriving = true;
    }

    public void ResetBusModel() {
        ResetTransportationVehicleModel();
    }
}
