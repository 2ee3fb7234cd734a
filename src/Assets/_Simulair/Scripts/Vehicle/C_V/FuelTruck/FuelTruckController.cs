/*
 * Drives a fuel truck service vehicle by choosing its next activity and running the coroutines
 * that carry those activities out. Initialize finds the two sign sprites and the fuel-line
 * particle system and stores RefuelAircraft as the job task. It sets ResetFuelTruck as the reset
 * action, then runs the shared service-vehicle setup. Launch fixes the hauled fuel type, either
 * from the vehicle type or, for aviation fuel supply trucks, from a delivery, then tints the signs
 * and starts ActivityDispatcher with AnalyzeState as the decision step. AnalyzeState only writes
 * currentActivity on the model; the depot coroutines and RefuelAircraft do the moving and fuel
 * flow. Each coroutine re-resolves the depot and parking space first, and ResetFuelTruck clears
 * them afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FuelTruckController : ServiceVehicleController {
	SpriteRenderer fuelSignSprite;
	SpriteRenderer fuelTypeSignSprite;
	[HideInInspector]
	public ParticleSystem fuelLine;

	/// <summary>
	/// Holds the model only for the duration of AnalyzeState; it is overwritten on every call.
	/// </summary>
	FuelTruckModel tempModel;

	public override void Initialize() {
		// A model already assigned before Initialize is kept; only a missing one is replaced with
		// a fresh FuelTruckModel.
		if (model == null) { 
			model = new FuelTruckModel();
		}
		// Retrieve references
		fuelSignSprite = this.transform.Find("Sprite").Find("FuelSign").GetComponent<SpriteRenderer>();
		fuelTypeSignSprite = this.transform.Find("Sprite").Find("FuelTypeSign").GetComponent<SpriteRenderer>();
		fuelLine = this.transform.Find("FuelLine").GetComponent<ParticleSystem>();
		// Disable fuel line by default
		fuelLine.EnableEmission(false);
		// Other
		jobTaskPerformingCoroutine = RefuelAircraft();
		resetAction = ResetFuelTruck;
		
		GetModel<FuelTruckModel>().Initialize();
		// Common initialization method of all service vehicles
		base.Initialize();
	}

	public override void Launch() {
		// Supply trucks take their fuel type from a delivery. The two plain truck types map
		// directly, and any other type leaves hauledFuelType as it was.
		if (GetModel<FuelTruckModel>().vehicleType == Enums.VehicleType.AviationFuelSupplyTruck) {
			InitiateAviationFuelSupply();
		} else {
			switch (GetModel<FuelTruckModel>().vehicleType) {
			case Enums.VehicleType.FuelTruckAvgas100LL:
				GetModel<FuelTruckModel>().hauledFuelType = Enums.FuelType.Avgas100LL;
				break;
			case Enums.VehicleType.FuelTruckJetA1:
				GetModel<FuelTruckModel>().hauledFuelType = Enums.FuelType.JetA1;
				break;
			}
		}
		SetFuelTypeSigns(GetModel<FuelTruckModel>().hauledFuelType);

		base.Launch();

		StartCoroutine(ActivityDispatcher(AnalyzeState));
	}

	public override void Reset() {
		// ActivityDispatcher is stopped before the model and base state are reset.
		StopCoroutine("ActivityDispatcher");
		GetModel<FuelTruckModel>().ResetFuelTruckModel();
		base.Reset();
	}

	private void InitiateAviationFuelSupply() {
		// When spawnFromSerializer is set, no delivery is requested and the model's existing
		// values stand; ColorVehicle runs in both cases.
		if (!GetModel<FuelTruckModel>().spawnFromSerializer) {
			Delivery newDelivery = Singleton<AirportDeliveryController>.Instance.GetDeliveryToDeliver(
				GetModel<FuelTruckModel>().vehicleType, 
				GetModel<FuelTruckModel>().maxDeliveryQuantityCapacity, 
				GetModel<FuelTruckModel>().allowedDeliveryContainers,
				GetModel<FuelTruckModel>().referenceID);
			if (newDelivery != null) {
				GetModel<FuelTruckModel>().currentDeliveryReferenceID = newDelivery.referenceID;
				SetCurrentDelivery();
				// The fuel type comes from parsing the name of the delivery's average content, so
				// that name must match an Enums.FuelType member or Enum.Parse throws; a content
				// printing as "JetA1" gives FuelType.JetA1.
				GetModel<FuelTruckModel>().hauledFuelType = (Enums.FuelType)Enum.Parse(typeof(Enums.FuelType), 
					currentDelivery.GetAverageOrderDeliveryContent().ToString());
				// Both the carried quantity and the capacity are set to the order total.
				GetModel<FuelTruckModel>().currentQuantityDelivered = currentDelivery.totalOrderQuantity;
				GetModel<FuelTruckModel>().maxDeliveryQuantityCapacity = currentDelivery.totalOrderQuantity;
			}
		}
		ColorVehicle();
	}

	public void AnalyzeState() {
		tempModel = GetModel<FuelTruckModel>();
		// Plain fuel trucks check in priority order: dismissed, then not at airport, then low
		// fuel, then job demand, then depot return, then idle or roam. Each preferred activity
		// falls back to another when ActivityNotRecentlyFailed rejects it.
		if (tempModel.vehicleType == Enums.VehicleType.FuelTruckAvgas100LL ||
		    tempModel.vehicleType == Enums.VehicleType.FuelTruckJetA1) {
			if (tempModel.isDismissed) {
				if (ActivityNotRecentlyFailed(Enums.ServiceVehicleActivity.LeaveAirport)) {
					tempModel.currentActivity = Enums.ServiceVehicleActivity.LeaveAirport;
				} else {
					tempModel.currentActivity = Enums.ServiceVehicleActivity.Roam;
				}
			} else if (!tempModel.isAtAirport) {
				if (ActivityNotRecentlyFailed(Enums.ServiceVehicleActivity.GoToAirport)) {
					tempModel.currentActivity = Enums.ServiceVehicleActivity.GoToAirport;
				} else {
					tempModel.currentActivity = Enums.ServiceVehicleActivity.Roam;
				}
			} else if (tempModel.GetFuelPercentage() <= 0.1f && ActivityNotRecentlyFailed(Enums.ServiceVehicleActivity.RefuelAtDepot)) {
				tempModel.currentActivity = Enums.ServiceVehicleActivity.RefuelAtDepot;
			} else if (JobTaskDemandExists() && tempModel.GetFuelPercentage() > 0f && 
			           ActivityNotRecentlyFailed(Enums.ServiceVehicleActivity.PerformJobTask)) {
				tempModel.currentActivity = Enums.ServiceVehicleActivity.PerformJobTask;
			} else if (!IsAtVehicleDepot() && ActivityNotRecentlyFailed(Enums.ServiceVehicleActivity.GoToVehicleDepot)) {
				tempModel.currentActivity = Enums.ServiceVehicleActivity.GoToVehicleDepot;
			} else if (IsAtVehicleDepot()) {
				tempModel.currentActivity = Enums.ServiceVehicleActivity.Idle;
			} else if (ActivityNotRecentlyFailed(Enums.ServiceVehicleActivity.Roam)) {
				tempModel.currentActivity = Enums.ServiceVehicleActivity.Roam;
			} else {
				tempModel.currentActivity = Enums.ServiceVehicleActivity.Idle;
			}
		} else if (tempModel.vehicleType == Enums.VehicleType.AviationFuelSupplyTruck) {
			// Aviation fuel supply truck
			if (tempModel.isDismissed || tempModel.GetFuelPercentage() <= 0f) {
				// Called when the fuel truck is dismissed or has already delivered its fuel,
				// so it should leave
				if (ActivityNotRecentlyFailed(Enums.ServiceVehicleActivity.LeaveAirport)) {
					tempModel.currentActivity = Enums.ServiceVehicleActivity.LeaveAirport;
				} else {
					tempModel.currentActivity = Enums.ServiceVehicleActivity.Roam;
				}
			} else if (!tempModel.isAtAirport) {
				// If the vehicle isn't at the airport it should come along.
				if (ActivityNotRecentlyFailed(Enums.ServiceVehicleActivity.GoToAirport)) {
					tempModel.currentActivity = Enums.ServiceVehicleActivity.GoToAirport;
				} else {
					tempModel.currentActivity = Enums.ServiceVehicleActivity.Roam;
				}
			} else if (tempModel.GetFuelPercentage() > 0f && ActivityNotRecentlyFailed(Enums.ServiceVehicleActivity.RefuelAtDepot)) {
				tempModel.currentActivity = Enums.ServiceVehicleActivity.RefuelAtDepot;
			} else {
				tempModel.currentActivity = Enums.ServiceVehicleActivity.Roam;
			}
		}
	}

	public IEnumerator MoveToFuelDepot() {
		SetCurrentFuelDepot();
		yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Path, currentFuelDepot.GetVehicleEntryPoint().position));
	}

	public IEnumerator WaitAtFuelDepot() {
		SetCurrentFuelDepot();
		// When no space is free, this polls once per second with no limit, writing each attempt to
		// the model until a space turns up.
		currentParkingSpace = currentFuelDepot.GetAvailableVehicleParkingSpace();
		if (currentParkingSpace == null) {
			while (currentParkingSpace == null) {
				yield return Utils.oneSecondWait;
				currentParkingSpace = currentFuelDepot.GetAvailableVehicleParkingSpace();
				GetModel<FuelTruckModel>().currentParkingSpace = currentParkingSpace;
			}
		} else {
			 GetModel<FuelTruckModel>().currentParkingSpace = currentParkingSpace;
		}
	}

	public IEnumerator ParkAtFuelDepot() {
		SetCurrentFuelDepot();
		SetCurrentParkingSpace();
		// The truck follows the depot's entry path for its space index, releases the path nodes,
		// then drives straight to the space position.
		yield return StartCoroutine(MoveThroughDirectPath(currentFuelDepot.GetVehicleEntryPath(currentParkingSpace.parkingSpaceIndex), Enums.PathDirection.Forward));
		ReleaseAllNodes();
		yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Direct, currentParkingSpace.parkingSpacePosition));
	}

	public IEnumerator WaitForFuelTruckRefuelingCompletion() {
		SetCurrentFuelDepot();
		SetCurrentParkingSpace();
		// This loads fuel into the truck, then polls fuelTransitInProgress every three seconds, so
		// completion is seen up to three seconds late.
		currentFuelDepot.StartFuelTransitProcess(Enums.TransitDirection.Loading, GetModel<FuelTruckModel>(), GetModel<FuelTruckModel>().hauledFuelType, 
			currentParkingSpace.parkingSpaceIndex);
		while (GetModel<FuelTruckModel>().fuelTransitInProgress) {
			yield return Utils.threeSecondWait;
		}
	}

	public IEnumerator WaitForAviationFuelSupplyTruckRefuelingCompletion() {
		SetCurrentFuelDepot();
		SetCurrentParkingSpace();
		// For supply trucks the transit runs in the Unloading direction, out of the truck into the
		// depot.
		currentFuelDepot.StartFuelTransitProcess(Enums.TransitDirection.Unloading, GetModel<FuelTruckModel>(), GetModel<FuelTruckModel>().hauledFuelType, 
			currentParkingSpace.parkingSpaceIndex);

		// Calculate angle offset
		fuelLine.transform.eulerAngles = new Vector3(0f, 0f, Utils.GetAngleFromPositions(this.transform.position, currentFuelDepot.transform.position).z + 115f);
		// Set lifetime by calculating distance
		fuelLine.SetStartLifetime(Vector2.Distance(currentFuelDepot.transform.position, this.transform.position) / 10f);
		fuelLine.EnableEmission(true);

		while (GetModel<FuelTruckModel>().fuelTransitInProgress) {
			yield return Utils.threeSecondWait;
		}
		// Once unloading ends, the truck is dismissed, so AnalyzeState then picks LeaveAirport.
		GetModel<FuelTruckModel>().isDismissed = true;
	}

	public IEnumerator ExitFuelDepot() {
		// Emission is switched off first, which ends the hose effect left on by an unloading
		// supply truck.
		fuelLine.EnableEmission(false);
		SetCurrentFuelDepot();
		SetCurrentParkingSpace();
		yield return StartCoroutine(MoveThroughDirectPath(currentFuelDepot.GetVehicleExitPath(currentParkingSpace.parkingSpaceIndex), Enums.PathDirection.Forward));
		yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Direct, currentFuelDepot.GetVehicleExitPoint().position));
		// The space is freed only after the truck has reached the exit point, so others cannot
		// claim it while it is still pulling out.
		currentParkingSpace.isOccupied = false; 
	}

	public IEnumerator RefuelAircraft() {
		SetCurrentJobTaskObject();
		SetCurrentJobTask();
		// The job ends at once unless the stand has both a flight and an aircraft.
		if (!((StandModel)currentJobTaskObject).IsHandlingFlight || !((StandModel)currentJobTaskObject).IsHandlingAircraft) {
			yield break;
		}
		// This waits frame by frame until the turnaround starts.
		while (!((StandModel)currentJobTaskObject).turnaroundInProgress) {
			yield return null;
		}
		FlightModel fm = ((StandModel)currentJobTaskObject).CurrentFlight;
		// Calculate angle offset
		fuelLine.transform.eulerAngles = new Vector3(0f, 0f, Utils.GetAngleFromPositions(this.transform.position, fm.Aircraft.transform.position).z + 100f);
		// Set lifetime by calculating distance
		fuelLine.SetStartLifetime(Vector2.Distance(fm.Aircraft.transform.position, this.transform.position) / 10f);

		fuelLine.EnableEmission(true);
		yield return Utils.oneSecondWait;

		// Refueling ends when the stand drops the flight or the flight clears refuelingInProgress,
		// checked at veryShortWait intervals after a one-second head start.
		while (((StandModel)currentJobTaskObject).IsHandlingFlight) {
			if (!((StandModel)currentJobTaskObject).CurrentFlight.refuelingInProgress) { break; }
			yield return Utils.veryShortWait;
		}
		fuelLine.EnableEmission(false);
		// Warning lights go off with the fuel line, and a three-second pause precedes the end of
		// the task.
		vlm.shouldFlashWarningLights = false;

		yield return Utils.threeSecondWait;
	}

	private void SetFuelTypeSigns(Enums.FuelType fuelType) {
		// Fuel types other than these two leave both signs unchanged.
		switch (fuelType) {
		case Enums.FuelType.Avgas100LL:
			fuelSignSprite.color = Singleton<DataPlaceholderColors>.Instance.Avgas100llColor;
			fuelTypeSignSprite.sprite = Singleton<DataPlaceholder>.Instance.AVGAS100LLIcon;
			break;
		case Enums.FuelType.JetA1:
			fuelSignSprite.color = Singleton<DataPlaceholderColors>.Instance.JetA1Color;
			fuelTypeSignSprite.sprite = Singleton<DataPlaceholder>.Instance.JetA1Icon;
			break;
		}
	}

	private void ResetFuelTruck(bool activitySuccessful) {
		// Depot and space are cleared on both the model and the controller, so the next depot
		// coroutine resolves them afresh.
		this.ServiceVehicleModel.currentFuelDepotReferenceID = string.Empty;
		this.ServiceVehicleModel.currentParkingSpace = null;
		this.currentFuelDepot = null;
		this.currentParkingSpace = null;

		// A supply truck reports its delivery with the success flag. With no delivery found, it is
		// dismissed so that it leaves.
		if (this.ServiceVehicleModel.vehicleType == Enums.VehicleType.AviationFuelSupplyTruck) {
			SetCurrentDelivery();
			if (currentDelivery != null) {
				Singleton<AirportDeliveryController>.Instance.ReportDeliveryCompletion(currentDelivery, activitySuccessful);
			} else {
				this.ServiceVehicleModel.isDismissed = true;
			}
		}
	}
}
