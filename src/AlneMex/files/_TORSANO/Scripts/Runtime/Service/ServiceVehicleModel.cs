/// <summary>
/// Holds a service vehicle's serializable state on top of VehicleModel: its current and last failed
/// activity, its action list, its reference IDs and its parking space. Initialize builds a fresh
/// action list after the base setup. ResetServiceVehicleModel returns every field here to its
/// default and then resets the base model.
/// </summary>
[System.Serializable]
public class ServiceVehicleModel : VehicleModel
{
    public Enums.ServiceVehicleActivity currentActivity;
    public Enums.ServiceVehicleActivity recentFailedActivity;
    public System.Collections.Generic.List<Enums.ServiceVehicleAction> currentActionDescriptionList;
    public int currentJobTaskObjectReferenceIDIndex;
    public ParkingSpaceModel currentParkingSpace;
    public bool hasClearedCheckPoint;

    public string currentJobTaskReferenceID = string.Empty;
    public string currentDeliveryReferenceID = string.Empty;
    public string currentCheckPointReferenceID = string.Empty;
    public string currentVehicleDepotReferenceID = string.Empty;
    public string currentFuelDepotReferenceID = string.Empty;
    public string currentCargoBayReferenceID = string.Empty;

    /// <summary>
    /// Clears only the list, the reference IDs and the index; the activities, parking space and
    /// checkpoint flag keep their values.
    /// </summary>
    protected void Initialize()
    {
        base.Initialize();
        currentActionDescriptionList = new System.Collections.Generic.List<Enums.ServiceVehicleAction>();
        currentJobTaskReferenceID = string.Empty;
        currentJobTaskObjectReferenceIDIndex = 0;
        currentDeliveryReferenceID = string.Empty;
        currentCheckPointReferenceID = string.Empty;
        currentVehicleDepotReferenceID = string.Empty;
        currentFuelDepotReferenceID = string.Empty;
        currentCargoBayReferenceID = string.Empty;
    }

    protected void ResetServiceVehicleModel()
    {
        currentActivity = Enums.ServiceVehicleActivity.Idle;
        recentFailedActivity = Enums.ServiceVehicleActivity.Idle;
        // Unlike Initialize, this leaves the list null, so Initialize must run again before the
        // list is read.
        currentActionDescriptionList = null;
        currentJobTaskReferenceID = string.Empty;
        currentJobTaskObjectReferenceIDIndex = 0;
        currentDeliveryReferenceID = string.Empty;
        currentCheckPointReferenceID = string.Empty;
        currentVehicleDepotReferenceID = string.Empty;
        currentFuelDepotReferenceID = string.Empty;
        currentCargoBayReferenceID = string.Empty;
        currentParkingSpace = null;
        hasClearedCheckPoint = false;
        // The base vehicle state is reset last, after all service fields.
        ResetVehicleModel();
    }
}
