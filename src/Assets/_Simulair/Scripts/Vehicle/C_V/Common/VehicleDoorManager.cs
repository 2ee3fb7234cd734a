using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Door positions and animations. Every animation call does nothing when no Animator is attached.
/// </summary>
public class VehicleDoorManager : MonoBehaviour
{
	Animator animator;

	// Store position of door transforms in these lists
	public List<Transform> frontDoorPoints;
	public List<Transform> rearDoorPoints;
	public List<Transform> cargoDoorPoints;

	void Awake() {
		animator = this.GetComponent<Animator>();
	}

	/// <summary>
	/// Opens all doors
	/// </summary>
	public void OpenDoors() {
		if (animator != null) {
			animator.Play("OpenDoors");
		}
	}

	/// <summary>
	/// The normalizedTime overload can start the clip part way through. For example, 1 jumps to its
	/// last frame.
	/// </summary>
	public void OpenDoors(int layer, float normalizedTime) {
		if (animator != null) {
			animator.Play("OpenDoors", layer, normalizedTime);
		}
	}

	/// <summary>
	/// Closes all doors
	/// </summary>
	public void CloseDoors() {
		if (animator != null) {
			animator.Play("CloseDoors");
		}
	}

	public void CloseDoors(int layer, float normalizedTime) {
		if (animator != null) {
			animator.Play("CloseDoors", layer, normalizedTime);
		}
	}

	/// <summary>
	/// Gets a random door point in the front section of the vehicle.
	/// </summary>
	/// <returns>The random front door position.</returns>
	public Transform GetRandomFrontDoorPos() {
		return frontDoorPoints[Utils.RandomRangeI(0, frontDoorPoints.Count - 1)];
	}

	/// <summary>
	/// Gets a random door point in the rear section of the vehicle.
	/// </summary>
	/// <returns>The random rear door position.</returns>
	public Transform GetRandomRearDoorPos() {
		return rearDoorPoints[Utils.RandomRangeI(0, rearDoorPoints.Count - 1)];
	}

	/// <summary>
	/// Gets a random door point in any section of the vehicle.
	/// </summary>
	/// <returns>The random vehicle door point.</returns>
	public Transform GetRandomVehicleDoorPoint() {
		if (Utils.RandomRangeF(0f, 1f) <= 0.5f) {
			return GetRandomFrontDoorPos();
		} else {
			return GetRandomRearDoorPos();
		}
	}

	public Transform GetRandomCargoDoorPos() {
		return cargoDoorPoints[Utils.RandomRangeI(0, cargoDoorPoints.Count - 1)];
	}

	/// <summary>
	/// DriversDoor and PassengerEntryDoorFront read fixed indexes 0 and 1, so the order of
	/// frontDoorPoints matters and that case needs two entries. Door types without a case return
	/// null.
	/// </summary>
	public Transform GetBoardingPoint(Enums.VehicleDoorType boardingDoor) {
		Transform boardingDoorPos = null;

		switch (boardingDoor) {
		case Enums.VehicleDoorType.DriversDoor:
			boardingDoorPos = frontDoorPoints[0];
			break;
		case Enums.VehicleDoorType.PassengerEntryDoorFront:
			boardingDoorPos = frontDoorPoints[1];
			break;
		case Enums.VehicleDoorType.FrontDoors:
			boardingDoorPos = GetRandomFrontDoorPos();
			break;
		case Enums.VehicleDoorType.RearDoors:
			boardingDoorPos = GetRandomRearDoorPos();
			break;
		// Splits about evenly between front and rear points.
		case Enums.VehicleDoorType.AllDoors:
			if (Utils.RandomRangeF(0f, 1f) < 0.5f) {
				boardingDoorPos = GetRandomFrontDoorPos();
			} else {
				boardingDoorPos = GetRandomRearDoorPos();
			}
			break;
		}

		return boardingDoorPos;
	}

}
