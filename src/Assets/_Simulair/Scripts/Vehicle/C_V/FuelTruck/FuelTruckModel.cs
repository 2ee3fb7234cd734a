/*
 * Adds fuel-hauling state to the service vehicle model. Initialize fills in fuel truck defaults
 * after the inherited setup, ResetFuelTruckModel clears the fuel fields before the inherited
 * reset, and UnloadFuel and GetFuelPercentage work with the current load against capacity.
 */
using UnityEngine;

[System.Serializable]
public class FuelTruckModel : ServiceVehicleModel {
	public Enums.FuelType hauledFuelType;
	public bool fuelTransitInProgress;
	public bool fuelTransitSuccessful;

	public void Initialize() {
		base.Initialize();

		// Appends a random number to the name, giving for example "Fuel Truck417".
		vehicleName = "Fuel Truck" + Utils.RandomRangeI(0, 999);
		vehicleHitboxes = new Vector2[] {new Vector2(10f, 3f)};
		vehicleType = Enums.VehicleType.FuelTruckAvgas100LL;
		vehicleModelName = "Fjord Fuel Truck";
		fuelType = Enums.FuelType.Diesel;
		topSpeed = 10f;
		operatingCost = 50f;
		randomizeColor = false;
		maxDeliveryQuantityCapacity = 20000f;
		currentQuantityDelivered = 0f;
		allowedDeliveryContainers = new System.Collections.Generic.List<Enums.DeliveryContainerType> { Enums.DeliveryContainerType.FuelTank };
		acceptedTargetDistance = GridController.nodeDiameter;
		acceptedTargetDistanceTurn = 2f;
		nodesToOccupy = 2;
		hauledFuelType = Enums.FuelType.Avgas100LL;
	}

	public void ResetFuelTruckModel() {
		hauledFuelType = Enums.FuelType.Avgas100LL;
		fuelTransitInProgress = false;
		fuelTransitSuccessful = false;
		ResetServiceVehicleModel();
	}

	/// <summary>
	/// Returns the amount actually removed: with 500 loaded, a request of 200 leaves 300 and
	/// returns 200, while a request of 500 or more returns 500 and empties the truck.
	/// </summary>
	public float UnloadFuel(float requestedFuelAmount) {
		if (currentQuantityDelivered - requestedFuelAmount > 0f) {
			currentQuantityDelivered = currentQuantityDelivered - requestedFuelAmount;
		} else {
			requestedFuelAmount = currentQuantityDelivered;
			currentQuantityDelivered = 0f;
		}
		return requestedFuelAmount;
	}

	public float GetFuelPercentage() {
		return Utils.CalculatePercentage(currentQuantityDelivered, maxDeliveryQuantityCapacity);
	}
	
}
