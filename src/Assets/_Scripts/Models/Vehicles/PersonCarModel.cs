/*
 * Passenger car settings applied after the base vehicle initialization: a 4 by 2 hitbox, gasoline,
 * top speed 12, four seats, one grid node, and a normal road. ResetPersonCarModel defers entirely
 * to ResetTransportationVehicleModel.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class PersonCarModel : TransportationVehicleModel {

    public new void Initialize() {
        base.Initialize();

        vehicleName = "Car " + Utils.RandomRangeI(0f, 999f);
        vehicleHitboxes = new Vector2[] { new Vector2(4f, 2f) };
        vehicleType = Enums.VehicleType.PersonCar;
        vehicleModelName = "Sedan";
        fuelType = Enums.FuelType.Gasoline;
        topSpeed = 12f;
        randomizeColor = true;
        maxDeliveryQuantityCapacity = 4f;
        currentQuantityDelivered = 0f;
        allowedDeliveryContainers = new List<Enums.DeliveryContainerType> { Enums.DeliveryContainerType.Seat };
        // The car reaches and turns within 0.5 units, tighter than the bus and truck, which use
        // one node diameter and 2.
        acceptedTargetDistance = 0.5f;
        acceptedTargetDistanceTurn = 0.5f;
        nodesToOccupy = 1;
        roadType = Enums.RoadType.NormalRoad;
        isArriving = true;
    }

    public void ResetPersonCarModel() {
        ResetTransportationVehicleModel();
    }
}
