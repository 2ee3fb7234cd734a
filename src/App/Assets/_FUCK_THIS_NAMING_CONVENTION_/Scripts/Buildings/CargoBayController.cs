/*
 * Runs a cargo bay that moves cargo between aircraft-side service trucks and the conveyor belt
 * system. Departure cargo collected in the bay goes to a parked loading truck, and cargo from a
 * parked unloading truck is dispatched onto the belts. Vehicles reserve one of the two sides
 * through Occupy, park with ParkVehicle and are released by UnparkVehicle. The reserved vehicle
 * IDs and in-progress flags they set are read by the transfer methods that ramp agent tasks call,
 * which resolve the vehicle from its stored ID when needed. Two coroutines poll once per second:
 * one tracks road connections, the other marks flight loading and unloading complete and drops
 * finished flights from the schedule.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Two independent sides are tracked: Departure maps to the loading fields and Arrival to the
/// unloading fields, and each side stores a single vehicle ID at a time.
/// </summary>
public class CargoBayController : PlaceableItem, IObserverOnPlaced,  IVehicleAccessible, IJobTaskObject, IEmployeeJobTaskObject {

    public List<string> designatedFlightReferenceIDs; //flight IDs that CargoBay currently has scheduled cargo running to
    /// <summary>
    /// Flight ID taken from the parked loading vehicle's job task in ParkVehicle and cleared when
    /// that vehicle unparks.
    /// </summary>
    public string currentLoadingFlightReferenceID;
    /// <summary>
    /// True between ParkVehicle and UnparkVehicle on the loading side; UpdateCargoTransitStatus
    /// checks loading completion only while it is set.
    /// </summary>
    public bool loadingInProgress;
    /// <summary>
    /// Flight ID taken from the parked unloading vehicle's job task and cleared when it unparks.
    /// </summary>
    public string currentUnloadingFlightReferenceID;
    /// <summary>
    /// True between ParkVehicle and UnparkVehicle on the unloading side; gates the unloading check
    /// in UpdateCargoTransitStatus.
    /// </summary>
    public bool unloadingInProgress;
    /// <summary>
    /// Departure cargo waiting in the bay. Entries are added by AddAssetToContainedList and removed
    /// when GetCargoToTransfer hands one out, and a non-empty list blocks demolition.
    /// </summary>
    public List<string> containedDepartureCargoReferenceIDs;
    /// <summary>
    /// ID of the vehicle holding the loading-side reservation, where an empty string means free.
    /// Occupy sets it first-come, and it is cleared on unpark or when IsOccupiedByVehicle finds the
    /// holder away from the bay.
    /// </summary>
    public string currentLoadingVehicleReferenceID;
    /// <summary>
    /// Same reservation rule as the loading side, for arrival trucks.
    /// </summary>
    public string currentUnloadingVehicleReferenceID;
    private Transform locationPointsTransform;
    private List<Transform[]> cargoParkingPoints;
    /// <summary>
    /// Round-robin index into loadingCargoParkingPoints for GetAvailableCargoParkingPath; it wraps
    /// to 0 once it reaches the pair count.
    /// </summary>
    private int cycleCounter;
    private List<ConveyorBeltNodeAttacher> attachedConveyorBeltNodeAttachers;
    /// <summary>
    /// Assigned from the child objects in Awake and polled by CheckRoadConnection.
    /// </summary>
    public Transform roadConnector1;
    public Transform roadConnector2;
    /// <summary>
    /// Index 0 and 1 record whether a road node sits at roadConnector1 and roadConnector2. Both
    /// must be true for IsFullyConnected to pass.
    /// </summary>
    public bool[] roadConnection;
    /// <summary>
    /// Resolved controller for the loading reservation. It can be null while the ID is set, for
    /// example after SetObjectFromSerializer, and is then filled in by SetTransitVehicle.
    /// </summary>
    private ServiceVehicleController currentLoadingVehicle;

    //Loading area points
    private List<Transform> employeePointsLoading;
    /// <summary>
    /// Each entry is a pair of spots from one child of LoadingPoints: index 0 is that child's first
    /// child and index 1 its second.
    /// </summary>
    private List<Transform[]> loadingCargoParkingPoints;
    public Transform vehicleEntryPointLoading;
    private List<Transform> vehicleEntryPathLoading;
    private List<Transform> vehicleExitPathLoading;
    //Unloading area points
    private List<Transform> employeePointsUnloading;
    /// <summary>
    /// Pairs built the same way from UnloadingPoints; arrival paths use them reversed and drop-offs
    /// use their second spot.
    /// </summary>
    private List<Transform[]> unloadingCargoParkingPoints;
    public Transform vehicleEntryPointUnloading;
    private List<Transform> vehicleEntryPathUnloading;
    private List<Transform> vehicleExitPathUnloading;
    private ServiceVehicleController currentUnloadingVehicle;

    //Temps
    private JobTaskModelEmployee tempEmployeeJobTaskModel;
    /// <summary>
    /// Scratch fields overwritten by each call that uses them, so nothing should rely on their
    /// values between calls. GetJobTaskTravelDirection also writes tempVehicleJobTaskModel.
    /// </summary>
    private JobTaskModelVehicle tempVehicleJobTaskModel;
    private CommercialFlightModel tempCommercialFlightModel;
    private TransportableAssetController tempAsset;
    private TransportableAssetController returnAsset;
    private List<TransportableAssetController> tempTransportableAssetList;
    private VehicleController tempVehicle;
    private CommercialFlightModel tempFlight;
    /// <summary>
    /// Filled during the designated-flight scan in UpdateCargoTransitStatus, then removed from
    /// designatedFlightReferenceIDs.
    /// </summary>
    private List<string> flightReferenceIDsToRemove;
    /// <summary>
    /// Working flags for one pass of UpdateCargoTransitStatus. They are reset to true at the start
    /// of each pass and set to false by the first blocking asset.
    /// </summary>
    private bool allFlightCargoLoadedFromBay;
    private bool allFlightCargoUnloadedFromVehicle;
    /// <summary>
    /// Nearest-distance search state for departure cargo in GetCargoToTransfer.
    /// </summary>
    private float refDistance;
    private float newDistance;
    private List<PlaceableRoom> tempCargoClaimAreas;

    /// <summary>
    /// Reports the activation state, which ToggleActivation only turns on when IsFullyConnected
    /// passes.
    /// </summary>
    public bool JobTaskObjectActive
    {
        get { return isActivated; }
    }

    /// <summary>
    /// Caps how many loading tasks and how many unloading tasks CreateCargoBayJobTasks creates; a
    /// change takes effect the next time tasks are created.
    /// </summary>
    public int NbrOfStationedEmployees
    {
        get
        {
            return nbrOfStationedEmployees;
        }

        set
        {
            nbrOfStationedEmployees = value;
        }
    }

    /// <summary>
    /// Bounded by the loading employee points only, although the same stationed count also limits
    /// the unloading side.
    /// </summary>
    public int MaxNbrOfStationedEmployeesPossible
    {
        get { return employeePointsLoading.Count; }
    }

    //METHODS
    void Awake()
    {
        // Caches every location point from the prefab's child hierarchy so later methods can index
        // lists instead of searching. Two stationed employees are the default set here.
        base.Awake();

        nbrOfStationedEmployees = 2;
        roadConnection = new bool[2];
        designatedFlightReferenceIDs = new List<string>();
        containedDepartureCargoReferenceIDs = new List<string>();

        //Find parking points
        locationPointsTransform = transform.Find("LocationPoints").transform;
        // cargoParkingPoints is reassigned on every GetAvailableCargoParkingPath call, so this
        // starting list is only a default.
        cargoParkingPoints = new List<Transform[]>();
        attachedConveyorBeltNodeAttachers = new List<ConveyorBeltNodeAttacher>();
        employeePointsLoading = new List<Transform>();
        loadingCargoParkingPoints = new List<Transform[]>();
        vehicleEntryPathLoading = new List<Transform>();
        vehicleExitPathLoading = new List<Transform>();
        employeePointsUnloading = new List<Transform>();
        unloadingCargoParkingPoints = new List<Transform[]>();
        vehicleEntryPathUnloading = new List<Transform>();
        vehicleExitPathUnloading = new List<Transform>();

        //Loading Points
        for (int i = 0; i < locationPointsTransform.Find("LoadingPoints").childCount; i++)
        {
            // Each LoadingPoints child contributes one two-spot pair from its first two children,
            // and any further children are ignored.
            Transform[] spots = new Transform[2];
            spots[0] = locationPointsTransform.Find("LoadingPoints").GetChild(i).GetChild(0);
            spots[1] = locationPointsTransform.Find("LoadingPoints").GetChild(i).GetChild(1);
            loadingCargoParkingPoints.Add(spots);
        }

        //Unloading Points
        for (int ii = 0; ii < locationPointsTransform.Find("UnloadingPoints").childCount; ii++)
        {
            // Unloading pairs keep the same child order as the loading pairs; callers reverse them
            // or take index 1 where needed.
            Transform[] spots = new Transform[2];
            spots[0] = locationPointsTransform.Find("UnloadingPoints").GetChild(ii).GetChild(0);
            spots[1] = locationPointsTransform.Find("UnloadingPoints").GetChild(ii).GetChild(1);
            unloadingCargoParkingPoints.Add(spots);
        }

        roadConnector1 = transform.Find("RoadConnector1");
        roadConnector2 = transform.Find("RoadConnector2");


        for (int i = 0; i < locationPointsTransform.Find("EmployeePointsLoading").childCount; i++)
        {
            employeePointsLoading.Add(locationPointsTransform.Find("EmployeePointsLoading").GetChild(i));
        }
        for (int i = 0; i < locationPointsTransform.Find("EmployeePointsUnloading").childCount; i++)
        {
            employeePointsUnloading.Add(locationPointsTransform.Find("EmployeePointsUnloading").GetChild(i));
        }

        //Vehicle Loading Paths
        vehicleEntryPointLoading = locationPointsTransform.Find("VehicleEntryPointLoading");
        // Lists are filled in child order, so the sibling order in the prefab is the order of the
        // points a vehicle is given.
        vehicleEntryPointUnloading = locationPointsTransform.Find("VehicleEntryPointUnloading");
        vehicleEntryPathLoading = new List<Transform>();
        for (int i = 0; i < locationPointsTransform.Find("VehicleEntryPathLoading").childCount; i++)
        {
            vehicleEntryPathLoading.Add(locationPointsTransform.Find("VehicleEntryPathLoading").GetChild(i));
        }
        vehicleExitPathLoading = new List<Transform>();
        for (int i = 0; i < locationPointsTransform.Find("VehicleExitPathLoading").childCount; i++)
        {
            vehicleExitPathLoading.Add(locationPointsTransform.Find("VehicleExitPathLoading").GetChild(i));
        }


        //Vehicle Unloading Paths
        vehicleEntryPathUnloading = new List<Transform>();
        for (int i = 0; i < locationPointsTransform.Find("VehicleEntryPathUnloading").childCount; i++)
        {
            vehicleEntryPathUnloading.Add(locationPointsTransform.Find("VehicleEntryPathUnloading").GetChild(i));
        }
        vehicleExitPathUnloading = new List<Transform>();
        for (int i = 0; i < locationPointsTransform.Find("VehicleExitPathUnloading").childCount; i++)
        {
            vehicleExitPathUnloading.Add(locationPointsTransform.Find("VehicleExitPathUnloading").GetChild(i));
        }

        // Attachers are gathered from the sprite's Input, then Output, then
        // AttachedConveyorBeltNodes. GetAttachedConveyorBeltNodePosition returns the first match
        // in this order.
        for (int i = 0; i < spriteTransform.Find("AttachedConveyorBelts").Find("Input").transform.childCount; i++)
        {
            attachedConveyorBeltNodeAttachers.Add(spriteTransform.Find("AttachedConveyorBelts").Find("Input").transform.GetChild(i).GetComponent<ConveyorBeltNodeAttacher>());
        }
        for (int i = 0; i < spriteTransform.Find("AttachedConveyorBelts").Find("Output").transform.childCount; i++)
        {
            attachedConveyorBeltNodeAttachers.Add(spriteTransform.Find("AttachedConveyorBelts").Find("Output").transform.GetChild(i).GetComponent<ConveyorBeltNodeAttacher>());
        }
        for (int i = 0; i < transform.Find("AttachedConveyorBeltNodes").transform.childCount; i++)
        {
            attachedConveyorBeltNodeAttachers.Add(transform.Find("AttachedConveyorBeltNodes").transform.GetChild(i).GetComponent<ConveyorBeltNodeAttacher>());
        }

        flightReferenceIDsToRemove = new List<string>();
        tempCargoClaimAreas = new List<PlaceableRoom>();
        tempTransportableAssetList = new List<TransportableAssetController>();
        // Registers this bay for its own placement callback, which arrives as NotifyOnPlaced.
        SubscribeToPlaced(this);
    }

    void Start()
    {
        base.Start();

        // Road polling starts before placement, so the connector markers update while the bay is
        // still being positioned.
        StartCoroutine(CheckRoadConnection());
    }

    public override void ChangeToPlaced(bool setFolder)
    {
        // After the base placement, conveyor belt builders and nodes are rebuilt so belts can join
        // the bay, and the attached nodes are marked operational. Road nodes and road builders are
        // then refreshed so CheckRoadConnection can find nodes at the connectors.
        base.ChangeToPlaced(setFolder);

        // conveyor belt system builder refresh
        Singleton<BuildingController>.Instance.UpdateBuilderByType<ConveyorBeltBuilder, PlaceableItem>(Singleton<BuildingController>.Instance.GetListOfSpecificItemType<PlaceableItem>(Enums.ItemType.ConveyorBelt));
        Singleton<ConveyorBeltSystemController>.Instance.UpdateAllConveyorBeltNodes();
        for (int i = 0; i < attachedConveyorBeltNodeAttachers.Count; i++)
        {
            attachedConveyorBeltNodeAttachers[i].conveyorBeltNode.isOperational = true;
        }

        //traffic system builder refresh
        Singleton<TrafficController>.Instance.UpdateAllRoadNodes();
        Singleton<BuildingController>.Instance.UpdateBuilderByType<RoadBuilder, PlaceableRoad>(Singleton<BuildingController>.Instance.cachedRoads.Values.ToList());
    }

    public override void ChangeToBuilt(bool activateOnBuild)
    {
        // The caller's activateOnBuild value is not passed on; false always goes to the base.
        base.ChangeToBuilt(false);
    }

    public void NotifyOnPlaced()
    {
        // The bay's z rotation is rounded to whole degrees and passed through
        // Utils.CorrectNegativeAngleValue. Each attacher's input belt rotation is then shifted by
        // that angle, and at 0 degrees the prefab rotations are left as they are.
        int parentAngle = Utils.CorrectNegativeAngleValue(Mathf.RoundToInt(transform.eulerAngles.z));
        if (parentAngle != 0)
        {
            for (int i = 0; i < attachedConveyorBeltNodeAttachers.Count; i++)
            {
                attachedConveyorBeltNodeAttachers[i].inputConveyorBeltRotation = new Vector3(0f, 0f, Utils.AlterAngleValueByInputValue((int)attachedConveyorBeltNodeAttachers[i].inputConveyorBeltRotation.z, parentAngle, Enums.DirectionNonCompass.Left));
            }
        }

        // The transit status loop starts only here, after placement, so no flight cargo flags are
        // changed before the bay is placed.
        StartCoroutine(UpdateCargoTransitStatus());
    }

    public override bool CanDemolish()
    {
        // Scheduled flights are checked before contained cargo, so only the first blocking reason
        // is shown.
        bool canDemo = designatedFlightReferenceIDs.Count == 0;

        if (!canDemo)
        {
            DialogPanel.Instance.ShowMessagePanel("Cannot remove a cargo bay with scheduled flights!");
            return canDemo;
        }

        canDemo = containedDepartureCargoReferenceIDs.Count == 0;

        if (!canDemo)
        {
            DialogPanel.Instance.ShowMessagePanel("Cannot remove a cargo bay with contained baggage!");
            return canDemo;
        }

        return canDemo;
    }

    private IEnumerator CheckRoadConnection()
    {
        while (true)
        {
            // A connector counts as connected when the traffic system has a road node at its exact
            // position. Its object is hidden while connected and shown while not, acting as a
            // visual hint.
            roadConnection[0] = Singleton<TrafficController>.Instance.GetNodeAtPosition(roadConnector1.position) != null;
            roadConnection[1] = Singleton<TrafficController>.Instance.GetNodeAtPosition(roadConnector2.position) != null;
            if (roadConnection[0])
            {
                Utils.AttemptEnableDisableGameObject(roadConnector1.gameObject, false);
            }
            else
            {
                Utils.AttemptEnableDisableGameObject(roadConnector1.gameObject, true);
            }
            if (roadConnection[1])
            {
                Utils.AttemptEnableDisableGameObject(roadConnector2.gameObject, false);
            }
            else
            {
                Utils.AttemptEnableDisableGameObject(roadConnector2.gameObject, true);
            }

            // Polls every frame while unplaced so the hint follows the preview, then once a second
            // after placement; the loop has no exit condition.
            if (!isPlaced)
            {
                yield return null;
            }
            else
            {
                yield return Utils.oneSecondWait;
            }
        }
    }

    #region IVehicleAccessible Implementation
    public Transform GetObjectEntryExitPoint(Enums.TravelDirection travelDirection)
    {
        // Arrival traffic uses the unloading side and departure traffic the loading side; any
        // other direction falls back to the bay's own transform.
        if (travelDirection == Enums.TravelDirection.Arrival)
        {
            return vehicleEntryPointUnloading;
        }
        else if (travelDirection == Enums.TravelDirection.Departure)
        {
            return vehicleEntryPointLoading;
        }

        return transform;
    }

    public List<Transform> GetEntryPath(Enums.VehicleType vehicleType, Enums.TravelDirection travelDirection)
    {
        // Same side mapping as GetObjectEntryExitPoint, but other directions give null.
        if (travelDirection == Enums.TravelDirection.Arrival)
        {
            return vehicleEntryPathUnloading;
        }
        else if (travelDirection == Enums.TravelDirection.Departure)
        {
            return vehicleEntryPathLoading;
        }

        return null;
    }

    private Enums.TravelDirection GetJobTaskTravelDirection(string jobTaskReferenceID)
    {
        // Direction comes from the vehicle's job task, not from the vehicle itself. A task that
        // cannot be found yields Unspecified, which makes the direction-based methods below skip
        // both branches.
        tempVehicleJobTaskModel = Singleton<JobTaskController>.Instance.GetJobTaskModelByReferenceID<JobTaskModelVehicle>(jobTaskReferenceID);

        if (tempVehicleJobTaskModel != null)
        {
            return tempVehicleJobTaskModel.flightJobTaskDirection;
        }

        return Enums.TravelDirection.Unspecified;
    }

    public bool IsOccupiedByVehicle(ServiceVehicleController vehicle, bool overrideSelfCheck)
    {
        // Decides whether the side this vehicle needs is held by another vehicle. Without
        // overrideSelfCheck, a free side or one held by the asker is reported free at once.
        // Otherwise the holder is looked up and counts only while within 15 units of the bay. A
        // holder that cannot be found or has moved away loses its reservation here, so a stale
        // claim is dropped on the next check.
        Enums.TravelDirection travelDirection = GetJobTaskTravelDirection(vehicle.GetModel<ServiceVehicleModel>().currentJobTaskReferenceID);

        if (travelDirection == Enums.TravelDirection.Departure)
        {
            if (vehicle.ReferenceID.Equals(currentLoadingVehicleReferenceID) || currentLoadingVehicleReferenceID.Equals(string.Empty))
            {
                if (!overrideSelfCheck)
                {
                    return false;
                }
            }

            tempVehicle = Singleton<TrafficController>.Instance.GetVehicleByReferenceID<ServiceVehicleController>(currentLoadingVehicleReferenceID);

            if (tempVehicle != null)
            {
                if (Utils.IsPositionWithinArea(transform.position, 15, tempVehicle.transform.position) && !tempVehicle.ReferenceID.Equals(currentUnloadingVehicle))
                {
                    return true;
                }

                currentLoadingVehicleReferenceID = string.Empty;
                return false;
            }
            currentLoadingVehicleReferenceID = string.Empty;
            return false;
        }
        else if (travelDirection == Enums.TravelDirection.Arrival)
        {
            if (vehicle.ReferenceID.Equals(currentUnloadingVehicleReferenceID) || currentUnloadingVehicleReferenceID.Equals(string.Empty))
            {
                if (!overrideSelfCheck)
                {
                    return false;
                }
            }

            tempVehicle = Singleton<TrafficController>.Instance.GetVehicleByReferenceID<VehicleController>(currentUnloadingVehicleReferenceID);

            if (tempVehicle != null)
            {
                if (Utils.IsPositionWithinArea(transform.position, 15, tempVehicle.transform.position) && !tempVehicle.ReferenceID.Equals(currentLoadingVehicle))
                {
                    return true;
                }

                currentUnloadingVehicleReferenceID = string.Empty;
                return false;
            }
            currentUnloadingVehicleReferenceID = string.Empty;
            return false;
        }

        return false;
    }

    public void Occupy(ServiceVehicleController vehicle)
    {
        // First come wins: the ID is written only while the side is free, so a second vehicle
        // calling this does not replace the holder.
        Enums.TravelDirection travelDirection = GetJobTaskTravelDirection(vehicle.GetModel<ServiceVehicleModel>().currentJobTaskReferenceID);

        if (travelDirection == Enums.TravelDirection.Departure)
        {
            if (currentLoadingVehicleReferenceID.Equals(string.Empty))
            {
                currentLoadingVehicleReferenceID = vehicle.ReferenceID;
            }
        }
        else if (travelDirection == Enums.TravelDirection.Arrival)
        {
            if (currentUnloadingVehicleReferenceID.Equals(string.Empty))
            {
                currentUnloadingVehicleReferenceID = vehicle.ReferenceID;
            }
        }
    }

    public void ParkVehicle(ServiceVehicleController vehicle)
    {
        // Binds the side to this vehicle and to the flight its job task serves, without comparing
        // against the reservation set by Occupy. For departures, the flight's departure baggage
        // list is refreshed so the transit status scan sees current cargo.
        tempVehicleJobTaskModel = Singleton<JobTaskController>.Instance.GetJobTaskModelByReferenceID<JobTaskModelVehicle>(vehicle.GetModel<ServiceVehicleModel>().currentJobTaskReferenceID);

        if (tempVehicleJobTaskModel != null)
        {
            Enums.TravelDirection travelDirection = GetJobTaskTravelDirection(tempVehicleJobTaskModel.referenceID);
            if (travelDirection == Enums.TravelDirection.Departure)
            {
                currentLoadingVehicle = vehicle;
                loadingInProgress = true;
                currentLoadingFlightReferenceID = tempVehicleJobTaskModel.businessObjectReferenceID;

                tempFlight = Singleton<AirTrafficController>.Instance.GetFlightByReferenceID(currentLoadingFlightReferenceID) as CommercialFlightModel;

                if (tempFlight != null)
                {
                    tempFlight.UpdateBaggageReferenceList(Enums.TravelDirection.Departure);
                }
            }
            else if (travelDirection == Enums.TravelDirection.Arrival)
            {
                currentUnloadingVehicle = vehicle;
                unloadingInProgress = true;
                currentUnloadingFlightReferenceID = tempVehicleJobTaskModel.businessObjectReferenceID;
            }
        }
    }

    public void UnparkVehicle(ServiceVehicleController vehicle)
    {
        // Only the vehicle matching the stored reservation ID releases a side; any other vehicle
        // leaves the state unchanged.
        Enums.TravelDirection travelDirection = GetJobTaskTravelDirection(vehicle.GetModel<ServiceVehicleModel>().currentJobTaskReferenceID);

        if (travelDirection == Enums.TravelDirection.Departure)
        {
            if (vehicle.GetModel<ServiceVehicleModel>().referenceID.Equals(currentLoadingVehicleReferenceID))
            {
                currentLoadingVehicle = null;
                currentLoadingVehicleReferenceID = string.Empty;
                loadingInProgress = false;
                currentLoadingFlightReferenceID = string.Empty;
            }
        }
        else if (travelDirection == Enums.TravelDirection.Arrival)
        {
            if (vehicle.GetModel<ServiceVehicleModel>().referenceID.Equals(currentUnloadingVehicleReferenceID))
            {
                currentUnloadingVehicle = null;
                currentUnloadingVehicleReferenceID = string.Empty;
                unloadingInProgress = false;
                currentUnloadingFlightReferenceID = string.Empty;
            }
        }
    }

    public void UnparkAllVehicles()
    {
        // Clears both sides at once, regardless of which vehicles hold them.
        currentLoadingVehicle = null;
        currentLoadingVehicleReferenceID = string.Empty;
        loadingInProgress = false;
        currentLoadingFlightReferenceID = string.Empty;

        currentUnloadingVehicle = null;
        currentUnloadingVehicleReferenceID = string.Empty;
        unloadingInProgress = false;
        currentUnloadingFlightReferenceID = string.Empty;
    }

    public List<Transform> GetExitPath(Enums.VehicleType vehicleType, Enums.TravelDirection travelDirection)
    {
        if (travelDirection == Enums.TravelDirection.Arrival)
        {
            return vehicleExitPathUnloading;
        }
        else if (travelDirection == Enums.TravelDirection.Departure)
        {
            return vehicleExitPathLoading;
        }

        return null;
    }
    #endregion

    public override void ToggleActivation(bool status)
    {
        // Evaluates as (status && IsFullyConnected()) || !status: deactivation always goes
        // through, while activation needs the desk, stand, claim area and both road connections.
        // Activating creates job tasks. Deactivating completes this object's tasks and resets
        // hasCreatedJobTasks so the next activation creates new ones.
        if (status && IsFullyConnected() || !status)
        {
            base.ToggleActivation(status);
            if (status)
            {
                CreateJobTasks(false);
            }
            else
            {
                isOperated = false;
                Singleton<JobTaskController>.Instance.CompleteJobTaskByObject(GetReferenceID(), false);
                hasCreatedJobTasks = false;
            }
        }
    }

    #region IEmployeeJobTaskObject Implementation
    public void CreateJobTasks(bool forceCreation)
    {
        // forceCreation bypasses both the activation check and the already-created flag, so a
        // forced call creates another set of tasks.
        if ((isActivated && !hasCreatedJobTasks) || forceCreation)
        {
            CreateCargoBayJobTasks();

            hasCreatedJobTasks = true;
        }
    }

    public void CreateCargoBayJobTasks()
    {
        // Shuffling picks a random subset of employee points each time. With four loading points
        // and two stationed employees, two random points each get a continuous ramp agent loading
        // task, and the unloading side is capped the same way.
        Utils.ShuffleList<Transform>(employeePointsLoading);
        for (int i = 0; i < employeePointsLoading.Count; i++)
        {
            if (i >= nbrOfStationedEmployees)
            {
                break;
            }

            Singleton<JobTaskController>.Instance.CreateGenericJobTask(Singleton<TimeController>.Instance.GetCurrentContinuousTimeAsTimeSpan(), Enums.JobTaskOccuranceType.Continuous, string.Empty,
                Enums.EmployeeType.RampAgent, Enums.EmployeeJobTaskType.CargoBayLoading, new string[] { referenceID }, employeePointsLoading[i].position, employeePointsLoading[i].eulerAngles, currentGenericZoneType);
        }

        Utils.ShuffleList<Transform>(employeePointsUnloading);
        for (int i = 0; i < employeePointsUnloading.Count; i++)
        {
            if (i >= nbrOfStationedEmployees)
            {
                break;
            }

            Singleton<JobTaskController>.Instance.CreateGenericJobTask(Singleton<TimeController>.Instance.GetCurrentContinuousTimeAsTimeSpan(), Enums.JobTaskOccuranceType.Continuous, string.Empty,
                Enums.EmployeeType.RampAgent, Enums.EmployeeJobTaskType.CargoBayUnloading, new string[] { referenceID }, employeePointsUnloading[i].position, employeePointsUnloading[i].eulerAngles, currentGenericZoneType);
        }

        // Regeneration time is now plus the loading task shift length, which this method applies
        // to both sides.
        TimeToRegenerateJobTasks = Singleton<TimeController>.Instance.GetCurrentContinuousTime().Add(Singleton<JobTaskController>.Instance.GetEmployeeJobTaskShiftLength(Enums.EmployeeJobTaskType.CargoBayLoading));
    }

    public void ActivateDeactivateJobTaskObject(EmployeeModel em, bool status)
    {
        // Only toggles isOperated; the employee model argument is not used.
        if (status && !isOperated)
        {
            isOperated = true;
        }
        else if (!status && isOperated)
        {
            isOperated = false;
        }
    }
    #endregion

    public Vector2[] GetAvailableCargoParkingPath(Enums.TravelDirection travelDirection, Vector3 referencePosition)
    {
        // Departure hands out loading pairs in round-robin order, so with three pairs successive
        // calls get 0, 1, 2, 0. Arrival picks the unloading pair whose first spot is nearest the
        // reference position and returns it reversed, so the path runs from the second spot to the
        // first. Any other direction yields an empty array.
        cargoParkingPoints = new List<Transform[]>();
        Transform[] destPoints = new Transform[0];
        switch (travelDirection)
        {
            case Enums.TravelDirection.Departure:

                cargoParkingPoints = loadingCargoParkingPoints;

                if (cycleCounter >= cargoParkingPoints.Count)
                {
                    cycleCounter = 0;
                }

                destPoints = cargoParkingPoints[cycleCounter];
                cycleCounter++;
                break;
            case Enums.TravelDirection.Arrival:

                Transform[] reversedList = new Transform[2];

                cargoParkingPoints = unloadingCargoParkingPoints;
                // Distances are measured in 2D to each pair's first spot. For first spots 5 and 12
                // units away, the 5-unit pair wins and is returned as second spot then first spot.
                destPoints = cargoParkingPoints.OrderBy(parkingPoints => Vector2.Distance(referencePosition, parkingPoints[0].transform.position)).ToList().First();
                reversedList[0] = destPoints[1];
                reversedList[1] = destPoints[0];
                destPoints = reversedList;
                break;
        }

        return Utils.ConvertTransformToVector(destPoints);
    }

    public void AddAssetToContainedList(string assetReferenceID)
    {
        // There is no duplicate check: each call adds one entry, and GetCargoToTransfer removes
        // one entry for each asset it hands out.
        containedDepartureCargoReferenceIDs.Add(assetReferenceID);
    }

    public Transform GetAttachedConveyorBeltNodePosition(Enums.ConveyorBeltNodeType conveyorBeltNodeType)
    {
        // Returns the transform of the first attacher whose input node type matches, in the order
        // collected in Awake, or null when none match.
        for (int i = 0; i < attachedConveyorBeltNodeAttachers.Count; i++)
        {
            if (attachedConveyorBeltNodeAttachers[i].inputConveyorBeltNodeType == conveyorBeltNodeType)
            {
                return attachedConveyorBeltNodeAttachers[i].transform;
            }
        }

        return null;
    }

    public bool CanTransferCargo(Enums.TravelDirection travelDirection)
    {
        if (travelDirection == Enums.TravelDirection.Departure)
        {
            // The controller can be missing while the reservation ID remains, so it is resolved
            // from the ID first. IsOccupiedByVehicle with override set runs the distance check and
            // can clear a reservation whose vehicle has left. Loading needs the truck parked, and
            // unloading also needs it to still be hauling cargo.
            if (currentLoadingVehicle == null)
            {
                SetTransitVehicle(Enums.TravelDirection.Departure);
            }

            if (currentLoadingVehicle != null && IsOccupiedByVehicle(currentLoadingVehicle, true))
            {
                return currentLoadingVehicle.VehicleModel.isParked;
            }
        }
        else if (travelDirection == Enums.TravelDirection.Arrival)
        {
            if (currentUnloadingVehicle == null)
            {
                SetTransitVehicle(Enums.TravelDirection.Arrival);
            }

            if (currentUnloadingVehicle != null && IsOccupiedByVehicle(currentUnloadingVehicle, true))
            {
                return currentUnloadingVehicle.VehicleModel.isParked && currentUnloadingVehicle.IsHaulingCargo();
            }
        }

        return false;
    }

    public Transform GetTransferPosition(Enums.TravelDirection travelDirection, bool isCarryingCargo)
    {
        // Resolves the controller for the requested side before a spot is chosen.
        if (travelDirection == Enums.TravelDirection.Departure)
        {
            if (currentLoadingVehicle == null)
            {
                SetTransitVehicle(Enums.TravelDirection.Departure);
            }
        }
        if (travelDirection == Enums.TravelDirection.Arrival)
        {
            if (currentUnloadingVehicle == null)
            {
                SetTransitVehicle(Enums.TravelDirection.Arrival);
            }
        }

        switch (travelDirection)
        {
            // On arrival, an agent carrying cargo goes to the second spot of a randomly chosen
            // unloading pair, and an empty-handed agent goes to the truck's transfer position.
            // Departure is the mirror image. Without a resolved vehicle the result is null.
            case Enums.TravelDirection.Arrival:
                if (currentUnloadingVehicle != null)
                {
                    if (isCarryingCargo)
                    {
                        return unloadingCargoParkingPoints[Utils.RandomRangeI(2, unloadingCargoParkingPoints.Count - 2)][1];
                    }
                    else
                    {
                        return currentUnloadingVehicle.GetPresumptiveTransferPosition(Enums.TransitDirection.Unloading);
                    }
                }
                break;
            case Enums.TravelDirection.Departure:
                if (currentLoadingVehicle)
                {
                    if (isCarryingCargo)
                    {
                        return currentLoadingVehicle.GetPresumptiveTransferPosition(Enums.TransitDirection.Loading);
                    }
                    else
                    {
                        return loadingCargoParkingPoints[Utils.RandomRangeI(2, loadingCargoParkingPoints.Count - 2)][1];
                    }
                }
                break;
        }

        return null;
    }

    private IEnumerator UpdateCargoTransitStatus()
    {
        // Waits until saved game data has finished loading, so flight and asset lookups see the
        // restored state.
        while (!Singleton<SaveLoadGameDataController>.Instance.loadComplete)
        {
            yield return null;
        }

        while (true)
        {
            tempTransportableAssetList.Clear();
            allFlightCargoLoadedFromBay = true;
            allFlightCargoUnloadedFromVehicle = true;
            // The loading check runs once check-in has closed. Among the flight's departure
            // baggage within 40 units of the bay, any asset that is checked in, not revoked and
            // not yet on a trailer keeps loading open. Farther cargo is ignored, and an empty list
            // marks loading complete.
            if (loadingInProgress)
            {
                tempFlight = Singleton<AirTrafficController>.Instance.GetFlightByReferenceIDAndType<CommercialFlightModel>(currentLoadingFlightReferenceID);
                if(tempFlight != null && tempFlight.checkinClosed && !tempFlight.cargoLoadingFromCargoBayCompleted) {

                    tempTransportableAssetList = Singleton<AirportController>.Instance.GetAssetListByReferenceIDs<TransportableAssetController>(tempFlight.departureBaggageReferenceList);
                    for(int i = 0; i < tempTransportableAssetList.Count; i++)
                    {
                        if (Vector2.Distance(tempTransportableAssetList[i].transform.position, transform.position) > 40)
                        {
                            continue;
                        }
                        if(tempTransportableAssetList[i].GetModel<TransportableAssetModel>().hasBeenCheckedIn && !tempTransportableAssetList[i].GetModel<TransportableAssetModel>().hasBeenRevokedFromFlight && !tempTransportableAssetList[i].GetModel<AssetModel>().isOnTrailer)
                        {
                            allFlightCargoLoadedFromBay = false;
                            break;
                        }
                    }

                    tempFlight.cargoLoadingFromCargoBayCompleted = allFlightCargoLoadedFromBay ;
                }
            }
            tempFlight = null;
            tempTransportableAssetList.Clear();
            // Unloading is judged only after the aircraft has been emptied: any checked-in asset
            // within 40 units that is still on a trailer keeps unloading open.
            if (unloadingInProgress)
            {

                tempFlight = Singleton<AirTrafficController>.Instance.GetFlightByReferenceIDAndType<CommercialFlightModel>(currentUnloadingFlightReferenceID);
                if(tempFlight != null && tempFlight.cargoUnloadingFromAircraftCompleted && !tempFlight.cargoUnloadingToCargoBayCompleted) {

                    tempTransportableAssetList = Singleton<AirportController>.Instance.GetAssetListByReferenceIDs<TransportableAssetController>(tempFlight.arrivalBaggageReferenceList);
                    for (int i = 0; i < tempTransportableAssetList.Count; i++)
                    {
                        if (Vector2.Distance(tempTransportableAssetList[i].transform.position, transform.position) > 40)
                        {
                            continue;
                        }
                        if (tempTransportableAssetList[i].GetModel<TransportableAssetModel>().hasBeenCheckedIn && tempTransportableAssetList[i].GetModel<TransportableAssetModel>().isOnTrailer)
                        {
                            allFlightCargoUnloadedFromVehicle = false;
                            break;
                        }
                    }

                    tempFlight.cargoUnloadingToCargoBayCompleted = allFlightCargoUnloadedFromVehicle;

                }
            }

            tempFlight = null;
            tempTransportableAssetList.Clear();
            // A designated flight qualifies for removal once both its loading and unloading flags
            // are set. The removals run after the scan, so the list is not changed while it is
            // being indexed.
            for (int i = 0; i < designatedFlightReferenceIDs.Count; i++)
            {
                tempFlight = Singleton<AirTrafficController>.Instance.GetFlightByReferenceIDAndType<CommercialFlightModel>(designatedFlightReferenceIDs[i]);
                if(tempFlight != null && tempFlight.cargoLoadingFromCargoBayCompleted && tempFlight.cargoUnloadingToCargoBayCompleted)
                {
                    flightReferenceIDsToRemove.Add(tempFlight.referenceID);
                }
            }

            for(int i = 0; i < flightReferenceIDsToRemove.Count; i++)
            {
                designatedFlightReferenceIDs.Remove(flightReferenceIDsToRemove[i]);
            }

            // One full status pass per second.
            yield return Utils.oneSecondWait;
        }
    }

    public TransportableAssetController GetCargoToTransfer(Enums.TravelDirection travelDirection, Vector2 referencePosition, List<Enums.AssetCarryType> requestedCarryingTypes)
    {
        // Either side's controller is resolved from its reservation ID first, because a restored
        // bay holds only IDs.
        tempAsset = null;
        returnAsset = null;
        if (travelDirection == Enums.TravelDirection.Departure)
        {
            if (currentLoadingVehicle == null)
            {
                SetTransitVehicle(Enums.TravelDirection.Departure);
            }
        }
        if (travelDirection == Enums.TravelDirection.Arrival)
        {
            if (currentUnloadingVehicle == null)
            {
                SetTransitVehicle(Enums.TravelDirection.Arrival);
            }
        }

        switch (travelDirection)
        {
            case Enums.TravelDirection.Arrival:
                if (currentUnloadingVehicle != null)
                {
                    // Arrival delegates to the unloading truck, which returns whichever asset it
                    // gives up next.
                    returnAsset = currentUnloadingVehicle.AttemptUnloadAsset() as TransportableAssetController;
                }
                break;
            case Enums.TravelDirection.Departure:
                // Departure looks for the nearest contained asset bound for the loading truck's
                // flight that is not being handled, not on a trailer and carriable with the
                // requested types. The search starts at the world diagonal so any asset on the map
                // qualifies, and the <= test lets a later asset at equal distance win.
                refDistance = Singleton<GridController>.Instance.WorldDiagonal;
                newDistance = 0;
                returnAsset = null;
                if (currentLoadingVehicle != null)
                {
                    for (int i = 0; i < containedDepartureCargoReferenceIDs.Count; i++)
                    {
                        tempAsset = Singleton<AirportController>.Instance.GetAssetByReferenceID(containedDepartureCargoReferenceIDs[i]) as TransportableAssetController;
                        if (tempAsset == null)
                        {
                            continue;
                        }
                        if (currentLoadingVehicle.GetCurrentJobTaskFlightReferenceID().Equals(tempAsset.GetModel<TransportableAssetModel>().destinationObjectReferenceID) && !tempAsset.GetModel<TransportableAssetModel>().isBeingHandled && !tempAsset.GetModel<TransportableAssetModel>().isOnTrailer && tempAsset.IsCarryingPossible(requestedCarryingTypes))
                        {
                            newDistance = Vector3.Distance(tempAsset.transform.position, referencePosition);
                            if (newDistance <= refDistance)
                            {
                                refDistance = newDistance;
                                returnAsset = tempAsset;
                            }

                        }
                    }
                }
                if (returnAsset != null)
                {
                    // The chosen asset is flagged as handled and leaves the contained list, so
                    // later calls skip it.
                    returnAsset.GetModel<TransportableAssetModel>().isBeingHandled = true;
                    containedDepartureCargoReferenceIDs.Remove(returnAsset.GetModel<TransportableAssetModel>().referenceID);
                }
                break;
        }

        // No asset means this side has nothing left to move, so the flight's matching completion
        // flag is set at once. A returned asset is stamped as checked in, with the travel
        // direction of this transfer.
        if (returnAsset == null)
        {
            CompleteCurrentCargoTransfer(travelDirection);
        }
        else
        {
            returnAsset.TransportableAssetModel.hasBeenCheckedIn = true;
            returnAsset.TransportableAssetModel.travelDirection = travelDirection;
        }

        return returnAsset;
    }

    public void LoadCargo(TransportableAssetController asset)
    {
        // Without a resolved loading vehicle, this method leaves the asset where it is.
        if (currentLoadingVehicle != null)
        {
            currentLoadingVehicle.AttemptLoadAsset(asset);
        }
    }

    /// <summary>
    /// Unloaded cargo is handed to the conveyor belt system at the second spot of the unloading
    /// pair nearest the asset, tagged with this bay's item type and ID as its source.
    /// </summary>
    public void UnloadCargo(TransportableAssetController asset)
    {
        (asset as BagController).DispatchBagToConveyorBeltSystem(GetNearestCargoBayUnloadingParkingPath(asset.transform.position), Enums.ItemType.CargoBay, GetReferenceID());
    }

    public void CompleteCurrentCargoTransfer(Enums.TravelDirection direction)
    {
        // Sets only the completion flag for the given side. UpdateCargoTransitStatus drops the
        // flight from designatedFlightReferenceIDs once both flags are set.
        switch (direction)
        {
            case Enums.TravelDirection.Arrival:
                tempFlight = Singleton<AirTrafficController>.Instance.GetFlightByReferenceIDAndType<CommercialFlightModel>(currentUnloadingFlightReferenceID);
                if(tempFlight != null)
                {
                    tempFlight.cargoUnloadingToCargoBayCompleted = true;
                }   
                break;
            case Enums.TravelDirection.Departure:
                tempFlight = Singleton<AirTrafficController>.Instance.GetFlightByReferenceIDAndType<CommercialFlightModel>(currentLoadingFlightReferenceID);
                if (tempFlight != null)
                {
                    tempFlight.cargoLoadingFromCargoBayCompleted = true;
                }
                break;
        }
    }

    private void SetTransitVehicle(Enums.TravelDirection travelDirection)
    {
        // Resolves the controller for one side from its stored reservation ID through the traffic
        // system, as a ServiceTruckController.
        switch (travelDirection)
        {
            case Enums.TravelDirection.Arrival:
                currentUnloadingVehicle = Singleton<TrafficController>.Instance.GetVehicleByReferenceID<ServiceTruckController>(currentUnloadingVehicleReferenceID);
                break;
            case Enums.TravelDirection.Departure:
                currentLoadingVehicle = Singleton<TrafficController>.Instance.GetVehicleByReferenceID<ServiceTruckController>(currentLoadingVehicleReferenceID);
                break;
        }
    }

    private Transform GetNearestCargoBayUnloadingParkingPath(Vector3 referencePosition)
    {
        // Nearest is measured in 2D from the reference position to each pair's first spot, and the
        // pair's second spot is returned.
        return unloadingCargoParkingPoints.OrderBy(parkingPoints => Vector2.Distance(referencePosition, parkingPoints[0].transform.position)).ToList().First()[1];
    }

    public PlaceableRoom GetRandomConnectedCargoClaimArea(Enums.FlightRouteType flightRouteType)
    {
        // Candidate claim areas come from the flight's route type, and any other route type leaves
        // the list empty and returns null. Shuffling makes the result random among the claim areas
        // whose first connected object is this bay.
        tempCargoClaimAreas.Clear();
        if (flightRouteType == Enums.FlightRouteType.Domestic)
        {
            tempCargoClaimAreas.AddRange(Singleton<BuildingController>.Instance.GetListOfSpecificRoomType(Enums.RoomType.DomesticBaggageClaimArea));
        }
        else if (flightRouteType == Enums.FlightRouteType.International)
        {
            tempCargoClaimAreas.AddRange(Singleton<BuildingController>.Instance.GetListOfSpecificRoomType(Enums.RoomType.InternationalBaggageClaimArea));
        }

        Utils.ShuffleList(tempCargoClaimAreas);

        for(int i = 0; i < tempCargoClaimAreas.Count; i++)
        {
            string connectedObjectRefID = ((IObjectConnectable)tempCargoClaimAreas[i]).GetConnectedObjects()[0].connectedObjectReferenceID;
            if (connectedObjectRefID != null && connectedObjectRefID.Equals(GetReferenceID()))
            {
                return tempCargoClaimAreas[i];
            }
        }

        return null;
    }

    public bool IsFullyConnected()
    {
        // Requires a chain: a check-in desk linked to this bay, an aircraft stand linked to it and
        // a domestic or international baggage claim area linked to it, plus road nodes at both
        // connectors. Claim areas are searched only after a matching desk and stand are found, and
        // foundConnection ends every loop once set. A linked desk and stand with no linked claim
        // area returns false even when both roads connect.
        bool foundConnection = false;

        List<PlaceableItem> checkInItems = Singleton<BuildingController>.Instance.GetListOfSpecificItemType<PlaceableItem>(Enums.ItemType.CheckInDesk);
        for (int i = 0; i < checkInItems.Count; i++)
        {
            if (foundConnection)
            {
                break;
            }

            if ((checkInItems[i] as CheckInDeskController).connectedCargoBayReferenceID.Equals(GetReferenceID()))
            {

                List<PlaceableStructure> stands = Singleton<BuildingController>.Instance.GetListOfSpecificStructureType(Enums.StructureType.AircraftStand);
                for (int ii = 0; ii < stands.Count; ii++)
                {
                    if (foundConnection)
                    {
                        break;
                    }

                    if ((stands[ii] as StandModel).connectedCargoBayReferenceID.Equals(GetReferenceID()))
                    {

                        List<PlaceableRoom> cargoClaimAreas = new List<PlaceableRoom>();
                        cargoClaimAreas.AddRange(Singleton<BuildingController>.Instance.GetListOfSpecificRoomType(Enums.RoomType.DomesticBaggageClaimArea));
                        cargoClaimAreas.AddRange(Singleton<BuildingController>.Instance.GetListOfSpecificRoomType(Enums.RoomType.InternationalBaggageClaimArea));

                        for (int iii = 0; iii < cargoClaimAreas.Count; iii++)
                        {
                            if (cargoClaimAreas[iii].connectedCargoBayReferenceID.Equals(GetReferenceID()))
                            {
                                foundConnection = true;
                                break;
                            }
                        }
                    }
                }
            }
        }

        return (foundConnection && roadConnection[0] && roadConnection[1]);
    }


    //External Force Methods
    public void SetObjectFromSerializer(CargoBaySerializeable cargoBaySerializeable)
    {
        // Restores the saved reservations, flags, flight lists and cargo IDs. Vehicle controllers
        // are not restored here and are resolved from the IDs later through SetTransitVehicle.
        base.SetObjectFromSerializer(cargoBaySerializeable);

        designatedFlightReferenceIDs = cargoBaySerializeable.designatedFlightReferenceIDs;
        loadingInProgress = cargoBaySerializeable.loadingInProgress;
        currentLoadingFlightReferenceID = cargoBaySerializeable.currentLoadingFlightReferenceID;
        unloadingInProgress = cargoBaySerializeable.unloadingInProgress;
        currentUnloadingFlightReferenceID = cargoBaySerializeable.currentUnloadingFlightReferenceID;
        containedDepartureCargoReferenceIDs = cargoBaySerializeable.containedDepartureCargoReferenceIDs;
        currentLoadingVehicleReferenceID = cargoBaySerializeable.currentLoadingVehicleReferenceID;
        currentUnloadingVehicleReferenceID = cargoBaySerializeable.currentUnloadingVehicleReferenceID;
	}
}
