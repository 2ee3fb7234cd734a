/*
 * Holds the serializable state of a vehicle: its fixed specs, its status flags and its movement
 * data. Initialize gives a freshly spawned vehicle a new GUID reference, a random plate and full
 * health, but keeps those saved values when spawnFromSerializer is set; in both cases it marks the
 * vehicle as operated. ResetVehicleModel returns the fields to their defaults so the model can be
 * reused.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class VehicleModel {
	// Variables that don't change
	public string referenceID = string.Empty;
	public string licensePlateNbr = string.Empty;
	/// <summary>
	/// Fraction of full condition. Initialize and ResetVehicleModel both set it to 1, which the
	/// fuel truck panel shows as 100%.
	/// </summary>
	public float health;
	public string vehicleName = string.Empty;
	public Vector2[] vehicleHitboxes;
	public Enums.VehicleType vehicleType;
	public string vehicleModelName = string.Empty;
	public Enums.FuelType fuelType;
	public float topSpeed;
	public float operatingCost;
	public bool randomizeColor;
	public Color vehicleColor;
	public float maxDeliveryQuantityCapacity;
	/// <summary>
	/// Current load, measured against maxDeliveryQuantityCapacity. FuelTruckModel.UnloadFuel lowers
	/// it and never takes it below zero.
	/// </summary>
	public float currentQuantityDelivered;
	public List<Enums.DeliveryContainerType> allowedDeliveryContainers;

	// Status variables
	public bool isOwnedByAirport;
	public bool shouldSerialize;
	public bool spawnFromSerializer;
	public bool isAtAirport;
	public bool isOccupied;
	public bool isOperated;
	public bool isParked;
	public bool needsMaintenance;
	public bool isDismissed;
	public bool doorsOpen;
	public bool lightsActivated;
	public Thought currentThought;
	public LinkedList<Thought> thoughts;
	public bool hasAttachedTrailer;
	public string attachedTrailerReferenceID = string.Empty;

	// Movement variables
	public Vector3 position;
	public Quaternion rotation;
	public float currentSpeed;
	public float vehicleTurnSpeed;
	public bool shouldDecelerate;
	public bool isDecelerating;
	public bool isAllowedToDivertToRandomPath;
	public bool hasDivertedToRandomPosition;
	public float acceptedTargetDistance;
	public float acceptedTargetDistanceTurn;
	public int nodesToOccupy;
	public bool occupyBackwards;
	public Enums.Direction direction;
	public Enums.RoadType roadType;
	public Vector3 assignedExitPoint;

	public WorldTime failedActivityRecordingTime;

	/// <summary>
	/// Letter pool for the first three plate characters.
	/// </summary>
	private string[] availLetters = new string[26] { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", 
		"N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z" };

	protected virtual void Initialize() {
		// Models restored from saved data keep their stored reference ID, plate and health.
		if (!spawnFromSerializer) {
			referenceID = System.Guid.NewGuid().ToString();
			GenerateLicensePlateNbr();
			health = 1f;
		}
		isOperated = true;
	}

	protected void ResetVehicleModel() {
		referenceID = string.Empty;
		licensePlateNbr = string.Empty;
		health = 1f;
		vehicleName = string.Empty;
		vehicleHitboxes = null;
		vehicleType = Enums.VehicleType.Unspecified;
		vehicleModelName = string.Empty;
		fuelType = Enums.FuelType.Gasoline;
		topSpeed = 0f;
		operatingCost = 0f;
		randomizeColor = false;
		vehicleColor = Color.white;
		maxDeliveryQuantityCapacity = 0f;
		currentQuantityDelivered = 0f;
		allowedDeliveryContainers = null;
		isOwnedByAirport = false;
		shouldSerialize = false;
		// Clearing spawnFromSerializer means a later Initialize generates a new identity instead
		// of keeping the saved one.
		spawnFromSerializer = false;
		isAtAirport = false;
		isOccupied = false;
		// Stays false until Initialize runs again.
		isOperated = false;
		isParked = false;
		needsMaintenance = false;
		isDismissed = false;
		doorsOpen = false;
		lightsActivated = false;
		hasAttachedTrailer = false;
		attachedTrailerReferenceID = string.Empty;
		position = Vector3.zero;
		rotation = new Quaternion();
		currentSpeed = 0f;
		vehicleTurnSpeed = 0f;
		shouldDecelerate = false;
		isDecelerating = false;
		hasDivertedToRandomPosition = false;
		acceptedTargetDistance = 0f;
		acceptedTargetDistanceTurn = 0f;
		nodesToOccupy = 0;
		direction = Enums.Direction.N;
		roadType = Enums.RoadType.NormalRoad;
		assignedExitPoint = Vector3.zero;
		failedActivityRecordingTime = null;
	}

	/// <summary>
	/// Generates a random license plate number (6 characters).
	/// </summary>
	private void GenerateLicensePlateNbr() {
		licensePlateNbr = string.Empty;
		// Generate 3 letters
		for (int i = 0; i < 3; i++) {
			licensePlateNbr = licensePlateNbr + availLetters[Utils.RandomRangeI(0, availLetters.Length-1)];
		}
		// Generate 3 numbers
		for (int i = 0; i < 3; i++) {
			licensePlateNbr = licensePlateNbr + (Utils.RandomRangeI(0, 9)).ToString();
		}
	}

}
