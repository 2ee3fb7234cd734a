/*
 * Serializable record of one parking space: its index, its position, and whether it is taken,
 * which starts as false.
 */
using UnityEngine;

[System.Serializable]
public class ParkingSpaceModel
{
    public bool isOccupied;
    public int parkingSpaceIndex;
    public Vector2 parkingSpacePosition;

    public ParkingSpaceModel(int parkingSpaceIndex, Vector2 parkingSpacePosition)
    {
        isOccupied = false;
        this.parkingSpaceIndex = parkingSpaceIndex;
        this.parkingSpacePosition = parkingSpacePosition;
    }
}
