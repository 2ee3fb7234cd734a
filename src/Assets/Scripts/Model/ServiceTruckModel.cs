/*
 * Sets the truck-specific values on top of ServiceVehicleModel. Initialize runs the base setup
 * first and then overwrites the name, a 4 by 2 hitbox, the type, diesel fuel, a top speed of 10,
 * the cost and the delivery settings. ResetServiceTruckModel only calls ResetVehicleModel.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ServiceTruckModel : ServiceVehicleModel
{
    public void Initialize()
    {
        base.Initialize();
        vehicleName = "Service Truck " + Utils.RandomRangeI(0f, 999f);
        vehicleHitboxes = new Vector2[] { new Vector2(4f, 2f) };

        vehicleType = Enums.VehicleType.ServiceTruck;
        vehicleModelName = "Tezla Service Truck";
        fuelType = Enums.FuelType.Diesel;
        topSpeed = 10f;
        operatingCost = 50f;
        randomizeColor = true;
        maxDeliveryQuantityCapacity = 0;
        currentQuantityDelivered = 0;
        allowedDeliveryContainers = new List<Enums.DeliveryContainerType>
        {
            Enums.DeliveryContainerType.Unspecified
        };

        acceptedTargetDistance = 0.5f;
        acceptedTargetDistanceTurn = 0.5f;
        nodesToOccupy = 1;

        occupyBackwards = true;
    }

    public void ResetServiceTruckModel()
    {
        ResetVehicleModel();
    }
}
