/*
 * Serializable state of a transport vehicle that TransportationVehicleController reads and writes.
 * It holds the current and recently failed activity, the pending action steps, the IDs of the
 * claimed delivery and transit structure, and the arrival, loading and unloading flags. Because
 * the controller trims the action list as steps finish, a saved model keeps only the steps still
 * to run.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using static Enums;

[Serializable]
public class TransportationVehicleModel : VehicleModel {

    public Enums.TransportationVehicleActivity currentActivity;

    public Enums.TransportationVehicleActivity recentFailedActivity;

    public List<Enums.TransportationVehicleAction> currentActionDescriptionList;

    public string currentDeliveryReferenceID = String.Empty;
    public string currentTransitStructureReferenceID = String.Empty;
    public string company;
    public string departureLocation;

    public bool isArriving;
    public bool isAtTransitStructure;
    public bool isLoading;
    public bool loadingComplete;
    public bool isUnloading;
    public bool unloadingComplete;

    public TransportationVehicleModel() {
    }

    /// <summary>
    /// Creates the action list the controller clears and fills. ResetTransportationVehicleModel
    /// sets it to null, so this must run again before the model is reused.
    /// </summary>
    protected void Initialize() {
        base.Initialize();
        currentActionDescriptionList = new List<Enums.TransportationVehicleAction>();
    }

    /// <summary>
    /// Also zeroes the inherited maxDeliveryQuantityCapacity before resetting the base vehicle
    /// fields.
    /// </summary>
    protected void ResetTransportationVehicleModel() {
        this.currentDeliveryReferenceID = String.Empty;
        this.maxDeliveryQuantityCapacity = 0;

        this.currentActivity = Enums.TransportationVehicleActivity.Empty;
        this.recentFailedActivity = Enums.TransportationVehicleActivity.Empty;
        this.currentActionDescriptionList = null;

        this.currentTransitStructureReferenceID = String.Empty;

        this.company = String.Empty;
        this.departureLocation = String.Empty;
        this.isArriving = false;
        this.isAtTransitStructure = false;
        this.isLoading = false;
        this.loadingComplete = false;
        this.isUnloading = false;
        this.unloadingComplete = false;

        this.ResetVehicleModel();
    }
}
