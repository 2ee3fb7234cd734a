/*
 * Maps a door type to the Transform that other code uses as that door's position on the aircraft;
 * all of these are assigned in the Inspector. GetDoorPoint returns the field for the requested
 * door and lets the two cargo doors stand in for each other. For any type without a case, it falls
 * back to the aircraft's own transform.
 */
using UnityEngine;

public class AircraftDoorManager : MonoBehaviour
{
    [Header("Front Doors")]
    public Transform rightFrontDoor;
    public Transform leftFrontDoor;
    [Header("Rear Doors")]
    public Transform rightRearDoor;
    public Transform leftRearDoor;
    [Header("Cargo Doors")]
    public Transform frontCargoDoor;
    public Transform rearCargoDoor;
    [Header("Special Doors")]
    public Transform passengerEntryDoorFront;
    public Transform passengerEntryDoorRear;
    [Space]
    public Transform cateringTruckDoor;

    public Transform GetDoorPoint(Enums.VehicleDoorType doorType)
    {
        switch (doorType)
        {
            case Enums.VehicleDoorType.RightFrontDoor:
                return rightFrontDoor;

            case Enums.VehicleDoorType.LeftFrontDoor:
                return leftFrontDoor;

            case Enums.VehicleDoorType.RightRearDoor:
                return rightRearDoor;

            case Enums.VehicleDoorType.LeftRearDoor:
                return leftRearDoor;

            // The cargo doors fall back on each other, so an aircraft with only one cargo door
            // assigned answers both cargo requests with it; if both are unassigned the result is
            // null.
            case Enums.VehicleDoorType.FrontCargoDoor:
                if (frontCargoDoor == null)
                    return rearCargoDoor;
                else
                    return frontCargoDoor;

            case Enums.VehicleDoorType.RearCargoDoor:
                if (rearCargoDoor == null)
                    return frontCargoDoor;
                else
                    return rearCargoDoor;

            case Enums.VehicleDoorType.PassengerEntryDoorFront:
                return passengerEntryDoorFront;

            case Enums.VehicleDoorType.PassengerEntryDoorRear:
                return passengerEntryDoorRear;

            case Enums.VehicleDoorType.CateringTruckDoor:
                return cateringTruckDoor;
        }
        // Door types without a case end here and get the aircraft's own transform; every other
        // case returns its field as it is, even when it was never assigned.
        return transform;
    }
}
