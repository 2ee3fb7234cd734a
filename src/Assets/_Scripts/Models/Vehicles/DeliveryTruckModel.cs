/*
 * Delivery truck settings applied after the base vehicle initialization: an 8 by 3 hitbox, diesel,
 * top speed 10, two grid nodes, a normal road, and arriving on start. ResetDeliveryTruckModel
 * defers entirely to ResetTransportationVehicleModel.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class DeliveryTruckModel : TransportationVehicleModel {

    public new void Initialize() {
        base.Initialize();

        vehicleName = "Delivery Truck " + Utils.RandomRangeI(0f, 999f);
        vehicleHitboxes = new Vector2[] { new Vector2(8f, 3f) };
        vehicleType = Enums.VehicleType.DeliveryTruck;
        vehicleModelName = "Box Truck";
        fuelType = Enums.FuelType.Diesel;
        topSpeed = 10f;
        randomizeColor = true;
        maxDeliveryQuantityCapacity = 50f;
        currentQuantityDelivered = 0f;
        // Only delivery boxes are accepted, up to the capacity of 50 set above.
        allowedDeliveryContainers = new List<Enums.DeliveryContainerType> { Enums.DeliveryContainerType.DeliveryBox };
        acceptedTargetDistance = GridController.nodeDiameter;
        acceptedTargetDistanceTurn = 2f;
        nodesToOccupy = 2;
        roadType = Enums.RoadType.NormalRoad;
        isArriving = true;
    }

    public void ResetDeliveryTruckModel() {
        ResetTransportationVehicleModel();
    }
}
