/*
 * Vehicle depot that tracks stored vehicles by reference ID and repairs the damaged ones. Each
 * MaintainVehicles tick first runs AnalyzeVehicleStock, which marks stored vehicles below half
 * health for maintenance and unmarks them once they are back at full health. While the depot is
 * activated, the tick then adds health to every marked vehicle. The road and spawn points are
 * looked up only after placement, through the on-placed notification.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VehicleDepotController : PlaceableStructure, IObserverOnPlaced {

    [Space]
    [Header("--- Vehicle Depot Controller ---")]
    public int currentCapacity;
    public int maxCapacity;

    public Enums.VehicleType[] allowedStoredVehicleTypes;

    public List<string> storedVehiclesReferenceIDs, vehiclesToMaintainReferenceIDs;

    public bool vehicleExitOccupied;

    public Transform vehicleEntryPointRoad, vehicleRestorePoint, vehicleSpawnPoint, vehicleExitPointRoad;

    private VehicleController tempVehicleController;

    private void Awake() {
        base.Awake();

        // Default capacities; currentCapacity is overwritten when a save is loaded.
        maxCapacity = 40;
        currentCapacity = 20;
        vehiclesToMaintainReferenceIDs = new List<string>();
        storedVehiclesReferenceIDs = new List<string>();
        // Registers for NotifyOnPlaced, so the location point transforms stay null until the depot
        // is placed.
        SubscribeToPlaced(this);

    }

    /// <summary>
    /// Needs a LocationPoints child holding the four named point transforms.
    /// </summary>
    public void NotifyOnPlaced() {
        vehicleEntryPointRoad = this.transform.Find("LocationPoints").Find("VehicleEntryPointRoad").transform;
        vehicleRestorePoint = this.transform.Find("LocationPoints").Find("VehicleRestorePoint").transform;
        vehicleExitPointRoad = this.transform.Find("LocationPoints").Find("VehicleExitPointRoad").transform;
        vehicleSpawnPoint = this.transform.Find("LocationPoints").Find("VehicleSpawnPoint").transform;
    }

    /// <summary>
    /// Works as a hysteresis band: a vehicle is marked below 0.5 health and stays marked until it
    /// reaches 1.0. For example, a vehicle at 0.8 after repair began stays in the maintain list.
    /// Each stored ID must resolve to a vehicle.
    /// </summary>
    private void AnalyzeVehicleStock() {

        for (int i = 0; i < storedVehiclesReferenceIDs.Count; i++) {
            //Get Current Vehicle 
            tempVehicleController = Singleton<TrafficController>.Instance.GetVehicleByReferenceID<VehicleController>(storedVehiclesReferenceIDs[i]);

            //Need Maintenance now 
            if (tempVehicleController.GetModel<VehicleModel>().health < 0.5f && !tempVehicleController.GetModel<VehicleModel>().needsMaintenance) {
                tempVehicleController.GetModel<VehicleModel>().needsMaintenance = true;
                vehiclesToMaintainReferenceIDs.Add(tempVehicleController.GetModel<VehicleModel>().referenceID);
            }

            //Fully Restored Again 
            if (tempVehicleController.GetModel<VehicleModel>().needsMaintenance && tempVehicleController.GetModel<VehicleModel>().health >= 1.0f) {
                tempVehicleController.GetModel<VehicleModel>().needsMaintenance = false;
                vehiclesToMaintainReferenceIDs.Remove(tempVehicleController.GetModel<VehicleModel>().referenceID);
            }
        }

    }

    /// <summary>
    /// Runs once a second without end. Analysis happens even when the depot is inactive, but
    /// healing does not. Each tick adds 0.05 health, capped at 1.0, so a vehicle marked at 0.45
    /// needs about 11 ticks to be unmarked.
    /// </summary>
    private IEnumerator MaintainVehicles() {
        while (true) {
        AnalyzeVehicleStock();
        if (isActivated) {
            for (int i = 0; i < vehiclesToMaintainReferenceIDs.Count; i++) {
                //Get Current Vehicle 
                tempVehicleController = Singleton<TrafficController>.Instance.GetVehicleByReferenceID<VehicleController>(vehiclesToMaintainReferenceIDs[i]);
                //Restore Vehicle Health
                tempVehicleController.GetModel<VehicleModel>().health += 0.05f;
                //Avoid Overfilling 
                if (tempVehicleController.GetModel<VehicleModel>().health >= 1.0f) {
                    tempVehicleController.GetModel<VehicleModel>().health = 1.0f;
                }


            }
        }
        yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// No duplicate or capacity check is made here.
    /// </summary>
    public void StoreVehicle(string vehicleReferenceID) {
        storedVehiclesReferenceIDs.Add(vehicleReferenceID);
    }

    public void DispatchVehicle(string vehicleReferenceID) {
        storedVehiclesReferenceIDs.Remove(vehicleReferenceID);
    }

    /// <summary>
    /// The restored lists replace the ones created in Awake, and maxCapacity keeps its Awake value.
    /// </summary>
    public void SetObjectFromSerializer(VehicleDepotSerializable vehicleDepotSerializable) {
        base.SetObjectFromSerializer(vehicleDepotSerializable);

        currentCapacity = vehicleDepotSerializable.currentCapacity;
        allowedStoredVehicleTypes = vehicleDepotSerializable.allowedStoredVehicleTypes;
        storedVehiclesReferenceIDs = vehicleDepotSerializable.storedVehiclesReferenceIDs;
        vehiclesToMaintainReferenceIDs = vehicleDepotSerializable.vehiclesToMaintainReferenceIDs;

    }
}
