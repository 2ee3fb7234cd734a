/*
 * Vehicle model for a security car. Initialize runs the base setup, then sets a 6 by 3 hitbox, a
 * top speed of 15, an operating cost of 25 and a name with a random number suffix. The reset
 * method only resets the base vehicle model.
 */
using UnityEngine;

public class SecurityCarModel : VehicleModel
{
    public void Initialize()
    {
        base.Initialize();

        vehicleHitboxes = new Vector2[] { new Vector2(6f, 3f) };

        vehicleType = Enums.VehicleType.ServiceTruck;

        topSpeed = 15f;
        acceptedTargetDistance = 0.5f;
        acceptedTargetDistanceTurn = 0.5f;

        operatingCost = 25f;

        nodesToOccupy = 1;

        isDismissed = false;

        vehicleName = "SECURITY CAR " + Utils.RandomRangeI(0f, 999f);
    }

    public void ResetServiceTruckModel()
    {
        ResetVehicleModel();
    }
}
