/*
 * Runs a transport vehicle through a repeating cycle of airport activities. ActivityDispatcher
 * waits for loading to finish, then ticks once per second. On each tick where the model is not
 * occupied, it clears expired failure records, picks an activity in AnalyzeState, and expands it
 * into action enums on the model. ProcessActionList then runs those actions one by one as
 * coroutines. The model holds the shared state: the current and recently failed activity, the
 * pending action list, isOccupied, and the reference IDs of the transit structure and delivery.
 * The controller resolves those IDs to live objects again at the start of each step. A failed
 * activity is skipped by AnalyzeState until five minutes have passed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using static Enums;

public class TransportationVehicleController : VehicleController {

    [Space]
    [Header("--- Transportation Controller ---")]
    private IEnumerator processActionListCoroutine;
    /// <summary>
    /// Rebuilt from the model's description list at the start of ProcessActionList, which first
    /// calls Clear on it. Reset sets it to null, so Initialize must run again before the next
    /// activity starts.
    /// </summary>
    private List<ActionOrder> actionList;
    /// <summary>
    /// Set by CancelCurrentActivity and checked before each step in ProcessActionList. It is
    /// cleared again when processing ends.
    /// </summary>
    private bool shouldBreakActionListCoroutine;
    private string breakActionListReason;

    [Space]
    [Header("Interaction Objects")]
    public TransitStructureController currentTransitStructure;
    /// <summary>
    /// Live object for TransportationVehicleModel.currentDeliveryReferenceID. It is resolved by
    /// SetCurrentDelivery and cleared by ResetTransportationVehicleActivity.
    /// </summary>
    public Delivery currentDelivery;

    [Space]
    public PlaceableObject dependencyObject;
    public bool dependencyCheckResult;

    /// <summary>
    /// Caches yield instructions so the coroutines reuse them instead of creating a new one per
    /// wait. personTransitionTime is the fixed 4 second pause at the end of Deboarding.
    /// </summary>
    public TransportationVehicleController() {
        this.referenceID = String.Empty;

        waitForFixedUpdate = new WaitForFixedUpdate();
        personTransitionTime = new WaitForSeconds(4f);
    }

    [Space]
    [Header("Transportation Vehicle Reference Variables")]
    public string referenceID;
    public bool isOccupiedReference;
    [Space]
    public Enums.TransportationVehicleActivity currentActivityReference;
    public Enums.TransportationVehicleActivity recentFailedActivityReference;
    [Space]
    public List<Enums.TransportationVehicleAction> currentActionDescriptionListreference;

    private WaitForFixedUpdate waitForFixedUpdate;
    private WaitForSeconds personTransitionTime;

    /// <summary>
    /// private variables. Use these carefully.
    /// </summary>
    private AssetController tempAsset;
    private Order tempOrder;
    private TransportationVehicleModel tempModel;
    private GameObject tempObject;
    private PersonController tempPerson;
    /// <summary>
    /// Deboarding state. Initialize seeds the person type and wealth filters, Deboarding overwrites
    /// them for some vehicle types, and AnalyzeState passes them when checking whether a person car
    /// is needed.
    /// </summary>
    private Transform deboardPoint;
    private int maxDeboardAmount;
    private Enums.PersonType deboardingPersonType;
    private Enums.PersonWealthClass deboardingPersonWealthClass;
    private WaitForSeconds randomDeboardingTime1;
    private WaitForSeconds randomDeboardingTime2;
    private WaitForSeconds randomDeboardingTime3;
    /// <summary>
    /// Three pauses, each fixed at a random 0.25 to 0.5 seconds in Initialize. Deboarding picks one
    /// of them after each person it launches.
    /// </summary>
    private WaitForSeconds[] waitingTimes;

    /// <summary>
    /// Each access fetches the model through GetModel and does not cache it.
    /// </summary>
    public TransportationVehicleModel TransportationVehicleModel {
        get {
            return GetModel<TransportationVehicleModel>();
        }
    }

    /// <summary>
    /// Creates the action list and links cancellationAction to CancelCurrentActivity, so code
    /// holding that delegate can request a stop. Vehicle types other than the four checked below
    /// keep their existing deboarding filters.
    /// </summary>
    public override void Initialize() {
        actionList = new List<ActionOrder>();
        cancellationAction = CancelCurrentActivity;

        waitingTimes = new WaitForSeconds[] {
            new WaitForSeconds(Utils.RandomRangeF(0.25f, 0.5f)),
            new WaitForSeconds(Utils.RandomRangeF(0.25f, 0.5f)),
            new WaitForSeconds(Utils.RandomRangeF(0.25f, 0.5f))
        };

        base.Initialize();

        if (TransportationVehicleModel.vehicleType == Enums.VehicleType.PersonCar || TransportationVehicleModel.vehicleType == Enums.VehicleType.Bus) {
            deboardingPersonType = Enums.PersonType.Any;
            deboardingPersonWealthClass = Enums.PersonWealthClass.Any;
        } else if (TransportationVehicleModel.vehicleType == Enums.VehicleType.Taxi || TransportationVehicleModel.vehicleType == Enums.VehicleType.Limousine) {
            deboardingPersonType = Enums.PersonType.Any;
            deboardingPersonWealthClass = Enums.PersonWealthClass.High;
        }
    }

    /// <summary>
    /// Clears the controller's own state and its mirror fields. Model fields are not touched here.
    /// </summary>
    public override void Reset() {
        processActionListCoroutine = null;
        shouldBreakActionListCoroutine = false;
        actionList = null;
        currentTransitStructure = null;
        dependencyObject = null;
        dependencyCheckResult = false;

        referenceID = String.Empty;
        isOccupiedReference = false;
        currentActivityReference = Enums.TransportationVehicleActivity.Empty;
        recentFailedActivityReference = Enums.TransportationVehicleActivity.Empty;
        currentActionDescriptionListreference = null;

        base.Reset();
    }

    /// <summary>
    /// Drives the vehicle for as long as the coroutine runs. Each tick lasts one second, and a
    /// running action list blocks new decisions because it keeps isOccupied true.
    /// </summary>
    protected IEnumerator ActivityDispatcher() {
        while (!Singleton<SaveLoadGameDataController>.Instance.loadComplete) {
            yield return null;
        }

        // A vehicle restored from a save resumes its remaining steps before anything else. Because
        // the list is trimmed as steps finish, a save taken after MoveToTransitStructure resumes
        // at WaitAtTransitStructure.
        if (TransportationVehicleModel.spawnFromSerializer && TransportationVehicleModel.currentActionDescriptionList.Count > 0) {
            InitiateProcessActionList();
        }

        while (true) {
            if (!TransportationVehicleModel.isOccupied) {
                AnalyzeRecentlyFailedActivity();

                AnalyzeState();

                ActivateGenericTransportationVehicleActivity();
            }

            // The mirrors are refreshed on every tick, including ticks where the vehicle is busy.
            UpdateReferenceVariables();

            yield return Utils.oneSecondWait;
        }
    }

    /// <summary>
    /// Chooses the next activity in priority order: go to the airport while arriving, then leave,
    /// then roam. Each choice is skipped if it is the recent failure, and only one activity is
    /// recorded as failed at a time. If the model is none of the three handled types,
    /// currentActivity is left unchanged.
    /// </summary>
    private void AnalyzeState() {
        tempModel = TransportationVehicleModel;

        if (tempModel is BusModel) {
            // An arriving Bus goes to the airport only when airportStatus is true or a transfer
            // need exists.
            if (tempModel.vehicleType == Enums.VehicleType.Bus && tempModel.isArriving && (Singleton<AirportController>.Instance.AirportData.airportStatus || Singleton<AirportController>.Instance.NeedToTransferPersonsWithAirportExist()) && ActivityNotRecentlyFailed(Enums.TransportationVehicleActivity.GoToAirport)) {
                tempModel.currentActivity = Enums.TransportationVehicleActivity.GoToAirport;
            } else if (tempModel.vehicleType == Enums.VehicleType.ContractorShuttle && tempModel.isArriving && ActivityNotRecentlyFailed(Enums.TransportationVehicleActivity.GoToAirport)) {
                tempModel.currentActivity = Enums.TransportationVehicleActivity.GoToAirport;
            } else if (ActivityNotRecentlyFailed(Enums.TransportationVehicleActivity.LeaveAirport)) {
                // A shuttle roams until its unloading has completed. Example: an arriving shuttle
                // whose GoToAirport just failed, with unloadingComplete still false, gets Roam
                // instead of LeaveAirport.
                if (tempModel.vehicleType == Enums.VehicleType.ContractorShuttle) {
                    if (tempModel.unloadingComplete) {
                        tempModel.currentActivity = Enums.TransportationVehicleActivity.LeaveAirport;
                    } else {
                        tempModel.currentActivity = Enums.TransportationVehicleActivity.Roam;
                    }
                } else {
                    tempModel.currentActivity = Enums.TransportationVehicleActivity.LeaveAirport;
                }
            } else if (ActivityNotRecentlyFailed(Enums.TransportationVehicleActivity.Roam)) {
                tempModel.currentActivity = Enums.TransportationVehicleActivity.Roam;
            }
        } else if (tempModel is PersonCarModel || tempModel is DeliveryTruckModel) {
            // A person car also needs people matching its deboarding type and wealth filters who
            // are waiting to be brought in.
            if (tempModel is PersonCarModel && tempModel.isArriving && (Singleton<AirportController>.Instance.AirportData.airportStatus || Singleton<AirportController>.Instance.NeedToTransferPersonsWithAirportExist()) && Singleton<AirportController>.Instance.NeedToBringPersonsToAirportExist(deboardingPersonType, deboardingPersonWealthClass, TransportationVehicleModel.vehicleType) && ActivityNotRecentlyFailed(Enums.TransportationVehicleActivity.GoToAirport)) {
                tempModel.currentActivity = Enums.TransportationVehicleActivity.GoToAirport;
            } else if (tempModel is DeliveryTruckModel && tempModel.isArriving && Singleton<AirportDeliveryController>.Instance.NeedToDeliverOrdersToAirportExist(Enums.VehicleType.DeliveryTruck, TransportationVehicleModel.maxDeliveryQuantityCapacity, TransportationVehicleModel.allowedDeliveryContainers) && ActivityNotRecentlyFailed(Enums.TransportationVehicleActivity.GoToAirport)) {
                // The truck claims a concrete delivery and stores its ID for the later unload and
                // completion report. If no delivery is returned, it leaves instead.
                var tempDelivery = Singleton<AirportDeliveryController>.Instance.GetDeliveryToDeliver(Enums.VehicleType.DeliveryTruck, TransportationVehicleModel.maxDeliveryQuantityCapacity, TransportationVehicleModel.allowedDeliveryContainers, TransportationVehicleModel.referenceID);
                if (tempDelivery != null) {
                    tempModel.currentDeliveryReferenceID = tempDelivery.referenceID;
                    tempModel.currentActivity = Enums.TransportationVehicleActivity.GoToAirport;
                } else {
                    tempModel.currentActivity = Enums.TransportationVehicleActivity.LeaveAirport;
                }
            } else if (ActivityNotRecentlyFailed(Enums.TransportationVehicleActivity.LeaveAirport)) {
                tempModel.currentActivity = Enums.TransportationVehicleActivity.LeaveAirport;
            } else if (ActivityNotRecentlyFailed(Enums.TransportationVehicleActivity.Roam)) {
                tempModel.currentActivity = Enums.TransportationVehicleActivity.Roam;
            }
        }
    }

    /// <summary>
    /// An Empty activity also clears any failure record, ending that activity's block right away.
    /// </summary>
    protected void ActivateGenericTransportationVehicleActivity() {
        if (TransportationVehicleModel.currentActivity == Enums.TransportationVehicleActivity.Empty) {
            TransportationVehicleModel.recentFailedActivity = Enums.TransportationVehicleActivity.Empty;
            TransportationVehicleModel.failedActivityRecordingTime = null;

            return;
        }

        GenerateActionList();

        InitiateProcessActionList();
    }

    /// <summary>
    /// isOccupied is set before the coroutine starts, so the dispatcher does not start a second
    /// list while this one runs.
    /// </summary>
    private void InitiateProcessActionList() {
        TransportationVehicleModel.isOccupied = true;

        processActionListCoroutine = ProcessActionList();

        StartCoroutine(processActionListCoroutine);
    }

    /// <summary>
    /// Runs the model's pending actions in order. Before each step, it checks the interaction
    /// object and any cancel or diversion, and stops the activity as failed if one is found. A step
    /// that is already running is never interrupted. It finishes, and the stop takes effect at the
    /// next step boundary.
    /// </summary>
    private IEnumerator ProcessActionList() {
        actionList.Clear();
        actionList = ConvertDescriptionsToActions();

        for (int i = 0; i < actionList.Count; i++) {
            // For GoToAirport, a missing, deactivated or deconstructing transit structure raises
            // the cancel flag, which is then seen on the very next line.
            if (InteractionObjectDependencyIssueFound(TransportationVehicleModel.currentActivity)) {
                CancelCurrentActivity("Interaction Object Issue Found");
            }

            if (ShouldBreakActionListCoroutine()) {
                // This will cancel the current ActionList activity.
                CancelActionListProcessing(successful: false);
                yield break;
            }

            // Waits for the step's coroutine to finish before moving on, so steps never overlap.
            if (actionList[i].coroutineAction != null) {
                yield return StartCoroutine(actionList[i].coroutineAction);
            } else if (actionList[i].directAction != null) {
                actionList[i].directAction();
            }

            // Removes the front description as each step completes, keeping the model's list equal
            // to the steps still to run.
            if (TransportationVehicleModel.currentActionDescriptionList.Count > 0) {
                TransportationVehicleModel.currentActionDescriptionList.RemoveAt(0);
            }
        }

        // This will mark the current activity as successful. 
        CancelActionListProcessing(successful: true);
    }

    /// <summary>
    /// Records the outcome. ResetTransportationVehicleActivity receives currentActivity, and on
    /// failure currentActivity is copied into recentFailedActivity, both before currentActivity is
    /// set to Empty. Failure time comes from GetCurrentWorldTime, while
    /// AnalyzeRecentlyFailedActivity compares it against continuous time.
    /// </summary>
    private void CancelActionListProcessing(bool successful) {
        shouldBreakActionListCoroutine = false;
        ResetTransportationVehicleActivity(TransportationVehicleModel.currentActivity, successful);

        if (!successful) {
            TransportationVehicleModel.recentFailedActivity = TransportationVehicleModel.currentActivity;
            TransportationVehicleModel.currentActivity = Enums.TransportationVehicleActivity.Empty;
            TransportationVehicleModel.failedActivityRecordingTime = Singleton<TimeController>.Instance.GetCurrentWorldTime();
        } else {
            TransportationVehicleModel.currentActivity = Enums.TransportationVehicleActivity.Empty;
            TransportationVehicleModel.recentFailedActivity = Enums.TransportationVehicleActivity.Empty;
            TransportationVehicleModel.failedActivityRecordingTime = null;
        }

        TransportationVehicleModel.currentActionDescriptionList.Clear();
        // Clearing isOccupied lets the next dispatcher tick choose a new activity.
        TransportationVehicleModel.isOccupied = false;
    }

    /// <summary>
    /// Expands the activity into action enums on the model. This list is the saved form of the
    /// work; ConvertDescriptionsToActions turns it into runnable steps.
    /// </summary>
    private void GenerateActionList() {
        TransportationVehicleModel.currentActionDescriptionList.Clear();

        switch (TransportationVehicleModel.currentActivity) {
        case Enums.TransportationVehicleActivity.GoToAirport:
            TransportationVehicleModel.currentActionDescriptionList.Add(Enums.TransportationVehicleAction.MoveToTransitStructure);
            TransportationVehicleModel.currentActionDescriptionList.Add(Enums.TransportationVehicleAction.WaitAtTransitStructure);
            TransportationVehicleModel.currentActionDescriptionList.Add(Enums.TransportationVehicleAction.ParkAtTransitStructure);
            TransportationVehicleModel.currentActionDescriptionList.Add(Enums.TransportationVehicleAction.UnloadShippment);
            break;
        case Enums.TransportationVehicleActivity.Roam:
            // Randomly circle intersections and come back eventually.
            TransportationVehicleModel.currentActionDescriptionList.Add(Enums.TransportationVehicleAction.MoveToRoamingPosition);
            break;
        // Example: a bus parked at its stop with three people queueing gets LoadShippment,
        // ExitTransitStructure, MoveToWorldExit. A truck that is not at a structure gets only
        // MoveToWorldExit.
        case Enums.TransportationVehicleActivity.LeaveAirport:
            if (TransportationVehicleModel.allowedDeliveryContainers.Contains(Enums.DeliveryContainerType.Seat) && TransportationVehicleModel.isAtTransitStructure) {
                // The structure is looked up here because the queue check below needs the live
                // object.
                SetCurrentTransitStructure();

                if (currentTransitStructure != null && currentTransitStructure.currentlyQueueingPersonReferenceIDs.Count > 0) {
                    TransportationVehicleModel.currentActionDescriptionList.Add(Enums.TransportationVehicleAction.LoadShippment);
                }
                TransportationVehicleModel.currentActionDescriptionList.Add(Enums.TransportationVehicleAction.ExitTransitStructure);
            } else if (TransportationVehicleModel.isAtTransitStructure) {
                TransportationVehicleModel.currentActionDescriptionList.Add(Enums.TransportationVehicleAction.ExitTransitStructure);
            }
            TransportationVehicleModel.currentActionDescriptionList.Add(Enums.TransportationVehicleAction.MoveToWorldExit);
            break;
        }
    }

    /// <summary>
    /// Calling these iterator methods only creates their enumerators. None of their code runs until
    /// ProcessActionList starts them, so each step looks up the structure when it actually begins.
    /// An unmapped action leaves both delegates null, so ProcessActionList skips it but still
    /// removes its description.
    /// </summary>
    private List<ActionOrder> ConvertDescriptionsToActions() {
        List<ActionOrder> tempActionList = new List<ActionOrder>();

        for (int i = 0; i < TransportationVehicleModel.currentActionDescriptionList.Count; i++) {
            ActionOrder tempOrder = new ActionOrder();

            switch (TransportationVehicleModel.currentActionDescriptionList[i]) {
            case Enums.TransportationVehicleAction.MoveToTransitStructure:
                tempOrder.coroutineAction = MoveToTransitStructure();
                break;
            case Enums.TransportationVehicleAction.MoveToWorldExit:
                tempOrder.coroutineAction = MoveToWorldExit();
                break;
            case Enums.TransportationVehicleAction.MoveToRoamingPosition:
                tempOrder.coroutineAction = MoveToRoamingPosition();
                break;
            case Enums.TransportationVehicleAction.WaitAtTransitStructure:
                tempOrder.coroutineAction = WaitAtTransitStructure();
                break;
            case Enums.TransportationVehicleAction.ParkAtTransitStructure:
                tempOrder.coroutineAction = ParkAtTransitStructure();
                break;
            case Enums.TransportationVehicleAction.ExitTransitStructure:
                tempOrder.coroutineAction = ExitTransitStructure();
                break;
            case Enums.TransportationVehicleAction.UnloadShippment:
                tempOrder.coroutineAction = UnloadShippment();
                break;
            case Enums.TransportationVehicleAction.LoadShippment:
                tempOrder.coroutineAction = LoadShippment();
                break;
            }

            tempActionList.Add(tempOrder);
        }

        return tempActionList;
    }

    /// <summary>
    /// Only GoToAirport has a dependency. It resolves the saved structure ID, or picks a new
    /// structure when no ID is stored. It returns true when there is no usable structure or the
    /// structure is being deconstructed. Because it runs before every step, a structure lost part
    /// way through cancels the activity at the next step.
    /// </summary>
    private bool InteractionObjectDependencyIssueFound(Enums.TransportationVehicleActivity serviceVehicleActivity) {
        dependencyObject = null;

        switch (serviceVehicleActivity) {
        case Enums.TransportationVehicleActivity.GoToAirport:
            if (currentTransitStructure == null && (!TransportationVehicleModel.currentTransitStructureReferenceID.Equals(String.Empty))) {
                SetCurrentTransitStructure();
            } else if (currentTransitStructure == null && TransportationVehicleModel.currentTransitStructureReferenceID.Equals(String.Empty)) {
                GetTransitStructure();
            }

            // A structure that exists but is not activated counts the same as no structure.
            if (currentTransitStructure != null && !currentTransitStructure.isActivated) {
                dependencyObject = null;
            } else {
                dependencyObject = currentTransitStructure;
            }

            break;

        case Enums.TransportationVehicleActivity.LeaveAirport:
            return false;

        default:
            return false;
        }

        if (dependencyObject == null) {
            return true;
        }

        // Specific checks separated by building.
        if (dependencyObject.deconstructionInProgress) {
            return true;
        }

        return false;
    }

    protected IEnumerator MoveToTransitStructure() {
        SetCurrentTransitStructure();

        // Drives along the road path to the structure's vehicle entry point.
        yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Path, currentTransitStructure.GetVehicleEntryPoint().position));
    }

    protected IEnumerator WaitAtTransitStructure() {
        SetCurrentTransitStructure();

        // Polls once per second while IsOccupied reports true for this vehicle's ID, then claims
        // the structure with Occupy.
        while (currentTransitStructure.IsOccupied(TransportationVehicleModel.referenceID)) {
            yield return Utils.oneSecondWait;
        }

        currentTransitStructure.Occupy(TransportationVehicleModel.referenceID);
    }

    /// <summary>
    /// Drives the entry path, turns to the parking rotation, and then marks the vehicle as at the
    /// structure. That flag makes ResetTransportationVehicleActivity keep the structure ID, so a
    /// following LeaveAirport can load and exit there.
    /// </summary>
    protected IEnumerator ParkAtTransitStructure() {
        SetCurrentTransitStructure();

        yield return StartCoroutine(MoveThroughDirectPath(currentTransitStructure.GetVehicleEntryPath(), Enums.PathDirection.Forward));

        yield return StartCoroutine(PerformSingleRotation(currentTransitStructure.GetVehicleParkingRotation()));

        TransportationVehicleModel.isAtTransitStructure = true;

        ReleaseAllNodes();

        Park();
    }

    protected IEnumerator UnloadShippment() {
        SetCurrentTransitStructure();

        // A vehicle with no container types has nothing to unload. It is marked done and no longer
        // arriving, so AnalyzeState moves it toward leaving.
        if (TransportationVehicleModel.allowedDeliveryContainers == null || TransportationVehicleModel.allowedDeliveryContainers.Count <= 0) {
            TransportationVehicleModel.unloadingComplete = true;
            TransportationVehicleModel.isArriving = false;
            yield break;
        }

        // Seat vehicles unload people; all others unload cargo.
        if (TransportationVehicleModel.allowedDeliveryContainers.Contains(Enums.DeliveryContainerType.Seat)) {
            yield return StartCoroutine(Deboarding(TransportationVehicleModel));
        } else {
            yield return StartCoroutine(Unloading(TransportationVehicleModel));
        }
    }

    protected IEnumerator LoadShippment() {
        SetCurrentTransitStructure();

        // Both Bus and ContractorShuttle board with a time limit. Other seat vehicles skip
        // boarding.
        if (TransportationVehicleModel.allowedDeliveryContainers.Contains(Enums.DeliveryContainerType.Seat)) {
            if (TransportationVehicleModel.vehicleType == Enums.VehicleType.Bus) {
                yield return StartCoroutine(Boarding(TransportationVehicleModel, true));
            } else if (TransportationVehicleModel.vehicleType == Enums.VehicleType.ContractorShuttle) {
                yield return StartCoroutine(Boarding(TransportationVehicleModel, true));
            }
        } else {
            yield return StartCoroutine(Loading(TransportationVehicleModel));
        }
    }

    /// <summary>
    /// Closes the doors, then holds the nearest normal road node while it pulls out. It waits in
    /// short intervals until that node is free, drives the structure's exit path, releases the
    /// structure, and releases the node last.
    /// </summary>
    protected IEnumerator ExitTransitStructure() {
        SetCurrentTransitStructure();

        if (GetModel<VehicleModel>().doorsOpen) {
            yield return StartCoroutine(CloseDoors());
        }

        Nodes.RoadNode nearestRoadNode = Singleton<TrafficController>.Instance.GetNearestNode(transform.position, Enums.RoadType.NormalRoad);
        while (nearestRoadNode.IsOccupied(VehicleModel.referenceID)) {
            yield return Utils.veryShortWait;
        }
        nearestRoadNode.Occupy(VehicleModel.referenceID);

        Unpark();

        // If the structure no longer resolves, the exit path and the structure release are
        // skipped, but the vehicle is still unparked and flagged as away.
        if (currentTransitStructure != null) {
            yield return StartCoroutine(MoveThroughDirectPath(currentTransitStructure.GetVehicleExitPath(), Enums.PathDirection.Forward));

            currentTransitStructure.Unoccupy(TransportationVehicleModel.referenceID);
        }

        TransportationVehicleModel.isAtTransitStructure = false;

        nearestRoadNode.Unoccupy(VehicleModel.referenceID);
        VehicleModel.isAllowedToDivertToRandomPath = true;
    }

    protected IEnumerator MoveToRoamingPosition() {
        // Targets a random node of the vehicle's own road type.
        yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Path, Singleton<TrafficController>.Instance.GetRanomNodeByRoadType(TransportationVehicleModel.roadType).worldPosition));
    }

    // It's basically like boarding, but in reverse.
    public IEnumerator Deboarding(TransportationVehicleModel transportationVehicle) {
        SetCurrentTransitStructure();

        deboardPoint = vdm.GetRandomRearDoorPos();
        maxDeboardAmount = (int)transportationVehicle.maxDeliveryQuantityCapacity;

        if (!GetModel<VehicleModel>().doorsOpen) {
            yield return StartCoroutine(OpenDoors());
        }

        // These filters replace the ones set in Initialize for the types listed here, and a
        // shuttle deboards only low wealth employees.
        if (TransportationVehicleModel.vehicleType == Enums.VehicleType.Bus || TransportationVehicleModel.vehicleType == Enums.VehicleType.PersonCar) {
            deboardingPersonType = Enums.PersonType.Any;
            deboardingPersonWealthClass = Enums.PersonWealthClass.Any;
        } else if (TransportationVehicleModel.vehicleType == Enums.VehicleType.ContractorShuttle) {
            deboardingPersonType = Enums.PersonType.Employee;
            deboardingPersonWealthClass = Enums.PersonWealthClass.Low;
        }

        for (int i = maxDeboardAmount; i > 0; i--) {
            tempPerson = Singleton<AirportController>.Instance.GetPersonToDeboard(deboardingPersonType, deboardingPersonWealthClass, TransportationVehicleModel.vehicleType, String.Empty);

            if (tempPerson != null) {
                tempPerson.transform.position = deboardPoint.position;
                tempPerson.transform.eulerAngles = deboardPoint.eulerAngles;
                // Tags the person with the structure they arrived at before activating them from
                // the pool.
                tempPerson.GetModel<PersonModel>().currentTransitStructureReferenceID = transportationVehicle.currentTransitStructureReferenceID;
                tempPerson.GetComponent<IPoolableObject>().Launch();
                yield return waitingTimes[Utils.RandomRangeI(0, waitingTimes.Length - 1)];
            } else {
                // No more persons detected. Break out of loop.
                break;
            }
        }

        yield return personTransitionTime;

        transportationVehicle.unloadingComplete = true;
        transportationVehicle.isArriving = false;
    }

    /// <summary>
    /// Keeps the doors open and loops every frame until boarding stops. With a time limit, it stops
    /// when the vehicle is full or 15 minutes of continuous time have passed. Without one, it stops
    /// when the vehicle is full or nobody is queueing. Once the stop condition is met,
    /// terminateBoarding stays true. Example: 12 of 20 seats filled after 15 minutes with 2 people
    /// still boarding means the loop keeps waiting until both are in, then pauses 2 seconds and
    /// closes the doors.
    /// </summary>
    public IEnumerator Boarding(TransportationVehicleModel transportationVehicle, bool hasTimeLimit) {
        SetCurrentTransitStructure();

        if (!transportationVehicle.doorsOpen) {
            yield return StartCoroutine(OpenDoors());
        }

        // isLoading stays true only until the stop condition is met.
        transportationVehicle.isLoading = true;

        DateTime timeStartedWaiting = Singleton<TimeController>.Instance.GetCurrentContinuousTime();
        bool terminateBoarding = false;

        while (true) {

            if (hasTimeLimit) {
                TimeSpan waitTime = Singleton<TimeController>.Instance.GetCurrentContinuousTime() - timeStartedWaiting;
                if (transportationVehicle.currentQuantityDelivered >= transportationVehicle.maxDeliveryQuantityCapacity || waitTime.TotalMinutes >= 15) {
                    terminateBoarding = true;
                }
            } else {
                if (transportationVehicle.currentQuantityDelivered == transportationVehicle.maxDeliveryQuantityCapacity) {
                    terminateBoarding = true;
                } else if (currentTransitStructure.currentlyQueueingPersonReferenceIDs.Count == 0) {
                    terminateBoarding = true;
                }
            }

            if (terminateBoarding) {
                transportationVehicle.isLoading = false;
                if (currentTransitStructure.currentlyBoardingPersonReferenceIDs.Count == 0) {
                    yield return Utils.twoSecondWait;
                    if (transportationVehicle.doorsOpen) {
                        yield return StartCoroutine(CloseDoors());
                    }
                    break;
                }
            }

            yield return null;
        }

        transportationVehicle.loadingComplete = true;
    }

    public Transform GetBoardingDoor() {
        return vdm.GetRandomFrontDoorPos();
    }

    /// <summary>
    /// For each undelivered order in the current delivery, spawns one goods object per unit of
    /// quantity at a random cargo door. Each object gets a random Z rotation and is sent toward a
    /// random walkable spot inside the structure. Those Deliver coroutines are started without
    /// waiting for them. Example: an order of quantity 3 spawns 3 objects about 0.1 to 0.15 seconds
    /// apart.
    /// </summary>
    public IEnumerator Unloading(TransportationVehicleModel transportationVehicle) {
        SetCurrentTransitStructure();
        SetCurrentDelivery();

        if (currentDelivery != null) {
            for (int i = 0; i < currentDelivery.orderReferenceIDs.Count; i++) {
                tempOrder = Singleton<AirportDeliveryController>.Instance.GetOrderByReferenceID<Order>(currentDelivery.orderReferenceIDs[i]);

                // Orders that cannot be found, or that were already delivered, are skipped, so
                // unloading a resumed delivery does not spawn them twice.
                if (tempOrder == null) {
                    continue;
                }

                if (tempOrder.hasBeenDelivered) {
                    continue;
                }

                for (int j = 0; j < tempOrder.quantity; j++) {
                    tempObject = Singleton<AirportDeliveryController>.Instance.GetOrderObjectByContainerAndContentType(tempOrder.containerType, tempOrder.contentType);
                    tempObject.transform.position = vdm.GetRandomCargoDoorPos().position;
                    tempObject.transform.eulerAngles = new Vector3(0, 0, Utils.RandomRangeI(0, 359));

                    StartCoroutine(tempObject.GetComponent<GoodsController>().Deliver((Vector3)currentTransitStructure.GetRandomWalkablePositionWithinBorder()));

                    Singleton<AirportDeliveryController>.Instance.SetOrderAsDelivered(tempOrder);
                    if (tempOrder.contentType == Enums.DeliveryContentType.ConstructionMaterial) {
                        // Construction material is handed to the nearest construction order from
                        // the position where it was spawned.
                        ConstructionController.Instance.AssignConstructionMaterialToNearestConstructionOrder(tempObject.GetComponent<GoodsController>().GetAssetReferenceID(), tempObject.transform.position);
                    }

                    yield return new WaitForSeconds(Utils.RandomRangeF(0.1f, 0.15f));
                }
            }
        }

        // The 4 second pause applies even when there was no delivery to unload.
        yield return new WaitForSeconds(4f);

        transportationVehicle.unloadingComplete = true;
        transportationVehicle.isArriving = false;
    }

    public IEnumerator Loading(TransportationVehicleModel transportationVehicle) {

        yield return null;
    }

    /// <summary>
    /// Picks a structure by vehicle type. Buses and shuttles use cyclic preference, person cars use
    /// random preference, and a truck uses the delivery site of its claimed delivery. Other types
    /// leave the field unchanged. The ID is written to the model only when a structure was found.
    /// </summary>
    private void GetTransitStructure() {
        if (TransportationVehicleModel.vehicleType == Enums.VehicleType.Bus) {
            currentTransitStructure = Singleton<AirportController>.Instance.GetAvailableTransitStructure(Enums.StructureType.BusStop, Enums.QueueableObjectPreferenceType.Cyclic, transform.position);
        } else if (TransportationVehicleModel.vehicleType == Enums.VehicleType.ContractorShuttle) {
            currentTransitStructure = Singleton<AirportController>.Instance.GetAvailableTransitStructure(Enums.StructureType.ContractorDeliverySite, Enums.QueueableObjectPreferenceType.Cyclic, transform.position);
        } else if (TransportationVehicleModel.vehicleType == Enums.VehicleType.DeliveryTruck) {
            currentTransitStructure = Singleton<BuildingController>.Instance.GetObjectByReferenceID<PlaceableStructure>(Singleton<AirportDeliveryController>.Instance.GetDeliveryByReferenceID<Delivery>(TransportationVehicleModel.currentDeliveryReferenceID).deliverySiteReferenceID) as TransitStructureController;
        } else if (TransportationVehicleModel.vehicleType == Enums.VehicleType.PersonCar) {
            currentTransitStructure = Singleton<AirportController>.Instance.GetAvailableTransitStructure(Enums.StructureType.CarDropOff, Enums.QueueableObjectPreferenceType.Random, transform.position);
        }

        if (currentTransitStructure != null) {
            TransportationVehicleModel.currentTransitStructureReferenceID = currentTransitStructure.GetReferenceID();
        }
    }

    private void SetCurrentTransitStructure() {
        // Refreshes the cached structure from the model ID. This is called at the start of each
        // step because the cached value can be cleared between activities.
        currentTransitStructure = Singleton<BuildingController>.Instance.GetObjectByReferenceID<TransitStructureController>(TransportationVehicleModel.currentTransitStructureReferenceID);
    }

    private void SetCurrentDelivery() {
        currentDelivery = Singleton<AirportDeliveryController>.Instance.GetDeliveryByReferenceID<Delivery>(TransportationVehicleModel.currentDeliveryReferenceID);
    }

    /// <summary>
    /// Only raises a flag. ProcessActionList acts on it before its next step, so the current step
    /// runs to completion.
    /// </summary>
    private void CancelCurrentActivity(string breakActionListReason) {
        this.breakActionListReason = breakActionListReason;
        shouldBreakActionListCoroutine = true;
    }

    private bool ShouldBreakActionListCoroutine() {
        // A diversion recorded on the vehicle model also ends the activity as failed.
        return shouldBreakActionListCoroutine || VehicleModel.hasDivertedToRandomPosition;
    }

    /// <summary>
    /// Clears the diversion flag and the cached delivery. The structure is forgotten only when the
    /// vehicle is not parked at it. A delivery truck reports its delivery as successful or failed
    /// to AirportDeliveryController before the delivery ID is cleared.
    /// </summary>
    private void ResetTransportationVehicleActivity(Enums.TransportationVehicleActivity transportationVehicleActivity, bool activitySuccessful) {
        VehicleModel.hasDivertedToRandomPosition = false;
        if (!TransportationVehicleModel.isAtTransitStructure) {
            TransportationVehicleModel.currentTransitStructureReferenceID = String.Empty;
            currentTransitStructure = null;
        }

        // Do some delivery order completion reporting.
        if (TransportationVehicleModel.vehicleType == Enums.VehicleType.DeliveryTruck) {
            SetCurrentDelivery();
            if (currentDelivery != null) {
                Singleton<AirportDeliveryController>.Instance.ReportDeliveryCompletion(currentDelivery, activitySuccessful);
            }
        }
        TransportationVehicleModel.currentDeliveryReferenceID = String.Empty;
        currentDelivery = null;
    }

    protected bool ActivityNotRecentlyFailed(Enums.TransportationVehicleActivity transportationVehicleActivity) {
        return !(TransportationVehicleModel.recentFailedActivity == transportationVehicleActivity);
    }

    protected bool ActivityRecentlyFailed(Enums.TransportationVehicleActivity transportationVehicleActivity) {
        return TransportationVehicleModel.recentFailedActivity == transportationVehicleActivity;
    }

    /// <summary>
    /// Lifts the block on a failed activity once five minutes of continuous time have passed since
    /// it was recorded. Example: a failure recorded at time t is still avoided at t plus 4 minutes
    /// and is cleared at t plus 5 minutes.
    /// </summary>
    private void AnalyzeRecentlyFailedActivity() {
        if (TransportationVehicleModel.failedActivityRecordingTime != null) {
            TimeSpan timeSpan = Singleton<TimeController>.Instance.GetCurrentContinuousTime() - TransportationVehicleModel.failedActivityRecordingTime.Time;

            if (timeSpan.TotalMinutes >= 5) {
                TransportationVehicleModel.recentFailedActivity = Enums.TransportationVehicleActivity.Empty;
                TransportationVehicleModel.failedActivityRecordingTime = null;
            }
        }
    }

    /// <summary>
    /// Copies model state into the mirror fields; the list is shared by reference.
    /// </summary>
    private void UpdateReferenceVariables() {
        this.referenceID = TransportationVehicleModel.referenceID;
        this.isOccupiedReference = TransportationVehicleModel.isOccupied;
        this.currentActivityReference = TransportationVehicleModel.currentActivity;
        this.recentFailedActivityReference = TransportationVehicleModel.recentFailedActivity;
        this.currentActionDescriptionListreference = TransportationVehicleModel.currentActionDescriptionList;
    }
}
