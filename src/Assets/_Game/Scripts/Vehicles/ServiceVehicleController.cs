/*
 * Drives a service vehicle by turning its current activity into an ordered list of action
 * descriptions, turning those into coroutines, and running them one at a time. ActivityDispatcher
 * loops once per second: whenever the vehicle is not occupied, it runs a caller-supplied state
 * analyzer and starts the chosen activity, and the occupied flag stays set until
 * CancelActionListProcessing clears it. The description list lives on the model and loses its
 * first entry as each step finishes, so a loaded vehicle can resume partway through an activity.
 * Before every step, the building, job task or flight the activity depends on is looked up again
 * from saved reference IDs, and the activity is cancelled if it is gone. A failed activity is
 * recorded with a timestamp, and AnalyzeRecentlyFailedActivitity clears that record after five
 * minutes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fuel depot and cargo bay steps are fetched from FuelTruckController and ServiceTruckController
/// components on the same object, so those steps only work on vehicles that carry them.
/// </summary>
public class ServiceVehicleController : VehicleController
{
	//Generic service vehicle controller class
    //Contains all basic functionalities that all service vehicle types will use.
    //Classes specific to each service vehicle type inherits this class
    #region Properties and Variables

    #region Service Vehicle Controller
    [Space, Header("--- Service Vehicle Controller ---")]
    IEnumerator processActionListCoroutine;
    /// <summary>
    /// Coroutines built from the model's description list; rebuilt at the start of every
    /// ProcessActionList run.
    /// </summary>
    List<ActionOrder> actionList;
    /// <summary>
    /// Set by CancelCurrentActivity and checked before each step; cleared again in
    /// CancelActionListProcessing.
    /// </summary>
    bool shouldBreakActionListCoroutine;
    string breakActionListReason;
    /// <summary>
    /// Invoked first in ResetServiceVehicleActivity with the success flag, letting derived classes
    /// clean up their own state when an activity ends.
    /// </summary>
    protected System.Action<bool> resetAction;
    protected IEnumerator jobTaskPerformingCoroutine;

    #region Getters
    public ServiceVehicleModel ServiceVehicleModel { get { return GetModel <ServiceVehicleModel>(); } } //gets the data from this type of vehicle model

    #region Services
    /// <summary>
    /// Resolves the flight through the current job task's business object ID, so currentJobTask
    /// must be set before this is read.
    /// </summary>
    public FlightModel CurrentFlight { get { return AirTrafficController.Instance.GetFlightByReferenceID(currentJobTask.businessObjectReferenceID); } }
    #endregion
    #endregion

    #endregion

    #region Interaction Objects
    [Space, Header("Interaction Objects")]
    public JobTaskModelVehicle currentJobTask;
    /// <summary>
    /// Building or object the current job step targets, resolved from the job task's object ID list
    /// at the model's current index.
    /// </summary>
    public PlaceableObject currentJobTaskObject;
    public Delivery currentDelivery;
    [Space]
    public CheckPointGateController currentCheckPoint;
    public VehicleDepotController currentVehicleDepot;
    public FuelDepotController currentFuelDepot;
    public ParkingSpaceModel currentParkingSpace;
    /// <summary>
    /// Filled in by InteractionObjectDependencyIssueFound with the object the current activity
    /// depends on; null there means the activity cannot go on.
    /// </summary>
    public PlaceableObject dependencyObject;
    public bool dependencyCheckResult;
    /// <summary>
    /// A single instance, reused and overwritten on every dependency check.
    /// </summary>
    InteractionDependencyValidationData tempInteractionDependencyValidationData;
    /// <summary>
    /// Result of the latest job lookup in JobTaskDemandExists.
    /// </summary>
    protected JobTaskModelVehicle tempJobTask;
    #endregion

    #region Reference variables
    /// <summary>
    /// The fields below copy model state once per dispatcher tick through UpdateReferenceVariables,
    /// so it can be seen on the component.
    /// </summary>
    [Space, Header("Service Vehicle Reference Variables")]
    public bool isOccupiedReference;
    [Space]
    public Enums.RoadType currentRoadTypeReference;
    [Space]
    public Enums.ServiceVehicleActivity currentActivityReference;
    public Enums.ServiceVehicleActivity recentFailedActivityReference;
    [Space]
    public List<Enums.ServiceVehicleAction> currentActionDescriptionListreference;
    #endregion

    #endregion

    #region Vehicle Controller Base Methods
    /// <summary>
    /// Creates the model only when none is set, then runs base initialization after the local lists
    /// exist.
    /// </summary>
    public override void Initialize()
    {
        if (model == null) model = new ServiceVehicleModel();
        actionList = new List<ActionOrder>();
        tempInteractionDependencyValidationData = new InteractionDependencyValidationData();

        // Routes base-class cancellation requests to CancelCurrentActivity, which sets a flag that
        // only takes effect before the next step of the action list.
        cancellationAction = new System.Action<string>(CancelCurrentActivity);

        base.Initialize();
    }

    /// <summary>
    /// A vehicle launched while it still holds a vehicle depot reference is treated as parked: its
    /// audio is muted and it is taken off the clickable list, the same state ParkAtVehicleDepot
    /// leaves behind.
    /// </summary>
    public override void Launch()
    {
        gameObject.SetActive(true);

        // The trailer-following coroutine is only needed when a trailer is already attached.
        if (currentAttachedTrailer != null)
        {
            StartCoroutine(UpdateAttachedTrailerPositioning());
        }

        if (IsAtVehicleDepot())
        {
            vam.EnableDisableAllAudioSources(false);
        }

        base.Launch();

        if (IsAtVehicleDepot()) SelectionController.Instance.RemoveClickableObjectFromList(this);
    }

    /// <summary>
    /// Drops all runtime state back to an idle vehicle on a normal road before the base reset.
    /// </summary>
    public override void Reset()
    {
        processActionListCoroutine = null;
        actionList.Clear();
        shouldBreakActionListCoroutine = false;
        breakActionListReason = string.Empty;
        jobTaskPerformingCoroutine = null;
        currentJobTask = null;
        currentJobTaskObject = null;
        currentDelivery = null;
        currentCheckPoint = null;
        currentVehicleDepot = null;
        currentFuelDepot = null;
        currentParkingSpace = null;
        dependencyObject = null;
        dependencyCheckResult = false;
        isOccupiedReference = false;
        currentRoadTypeReference = Enums.RoadType.NormalRoad;
        currentActivityReference = Enums.ServiceVehicleActivity.Idle;
        recentFailedActivityReference = Enums.ServiceVehicleActivity.Idle;
        currentActionDescriptionListreference.Clear();

        base.Reset();
    }
    #endregion

    #region Action List Handling
    /// <summary>
    /// The first wait keeps activity selection from starting before saved game data has finished
    /// loading.
    /// </summary>
    protected IEnumerator ActivityDispatcher(System.Action analyzeStateAction)
    {
        while (!SaveLoadGameDataController.Instance.loadComplete)
        {
            yield return null;
        }

        // A vehicle restored from a save with steps still listed resumes them directly, skipping
        // GenerateActionList so the remaining descriptions are not rebuilt.
        if (ServiceVehicleModel.spawnFromSerializer &&
            ServiceVehicleModel.currentActionDescriptionList.Count > 0)
        {
            InitiateProcessActionList();
        }

        while (true) //unending loop to keep handling service vehicle tasks
        {
            // While an action list runs, isOccupied is true, so the analyzer and activity start
            // are skipped until the list finishes or is cancelled.
            if (!ServiceVehicleModel.isOccupied)
            {
                // The five-minute expiry runs before the analyzer, so an activity whose failure
                // has just expired can be picked again on this same tick.
                AnalyzeRecentlyFailedActivitity();

                analyzeStateAction();
                ActivateGenericServiceVehicleActivity();
            }

            // Mirror fields refresh every second, even while the vehicle is busy.
            UpdateReferenceVariables();
            yield return Utils.oneSecondWait;
        }
    }

    /// <summary>
    /// Activates the activiy only if current service vehicle activity is not idle 
    /// </summary>
    protected void ActivateGenericServiceVehicleActivity()
    {
        // Setting None when idle differs from the Idle that CancelActionListProcessing and
        // AnalyzeRecentlyFailedActivitity store, so ActivityNotRecentlyFailed compares against
        // whichever value was written last.
        if (ServiceVehicleModel.currentActivity == Enums.ServiceVehicleActivity.Idle) ServiceVehicleModel.recentFailedActivity = Enums.ServiceVehicleActivity.None;
        else
        {
            GenerateActionList();
            InitiateProcessActionList();
        }
    }

    /// <summary>
    /// isOccupied is set before the coroutine starts so the dispatcher's next tick cannot start a
    /// second list on top of this one.
    /// </summary>
    protected void InitiateProcessActionList()
    {
        ServiceVehicleModel.isOccupied = true;
        processActionListCoroutine = ProcessActionList();
        StartCoroutine(processActionListCoroutine);
    }

    /// <summary>
    /// Runs each step in order. Before each one, the dependency check may raise the break flag, and
    /// a diversion to a random position also forces a break.
    /// </summary>
    IEnumerator ProcessActionList()
    {
        actionList.Clear();
        actionList = ConvertDescriptionsToActions();

        for (int i = 0; i < actionList.Count; i++)
        {
            // The check runs before every step, not only once at the start, so a building removed
            // mid-activity stops the list at the next step.
            tempInteractionDependencyValidationData = InteractionObjectDependencyIssueFound();
            if (tempInteractionDependencyValidationData.interactionDependencyIssueFound) CancelCurrentActivity(tempInteractionDependencyValidationData.interactionDependencyIssueMessage);
            if (ShouldBreakActionListCoroutine())
            {
                CancelActionListProcessing(false);
                yield break;
            }

            // Coroutine steps are awaited in full. A step whose description has no mapping in
            // ConvertDescriptionsToActions has neither delegate set and is skipped.
            if (actionList[i].coroutineAction != null) yield return StartCoroutine(actionList[i].coroutineAction);
            else if (actionList[i].directAction != null) actionList[i].directAction();

            // Removing the finished step from the front of the model list keeps that list equal to
            // the steps still to run. For example, [MoveToCheckPoint, PassCheckPoint] becomes
            // [PassCheckPoint] after the first step, which is what a save taken at that moment
            // would resume from.
            if (ServiceVehicleModel.currentActionDescriptionList.Count > 0 && !shouldBreakActionListCoroutine) ServiceVehicleModel.currentActionDescriptionList.RemoveAt(0);
        }

        // Both ways this coroutine ends pass through CancelActionListProcessing, which is where
        // isOccupied is cleared.
        CancelActionListProcessing(!ShouldBreakActionListCoroutine());
    }

    /// <summary>
    /// Ends an activity: resets related state, records failure or success, and frees the vehicle
    /// for the dispatcher.
    /// </summary>
    void CancelActionListProcessing(bool activitySuccessful)
    {
        shouldBreakActionListCoroutine = false;
        // Runs before the list check below; for vehicles other than ServiceTruck it clears the job
        // reference, so only a ServiceTruck can keep its remaining steps after a failed job.
        ResetServiceVehicleActivity(ServiceVehicleModel.currentActivity, activitySuccessful);

        if (!activitySuccessful)
        {
            Think("I had to cancel " + Utils.ConvertEnumStringToReadableString(ServiceVehicleModel.currentActivity.ToString().ToLower()) + 
                " because of " + breakActionListReason + ".");

            // The failed activity and its world time feed the five-minute expiry in
            // AnalyzeRecentlyFailedActivitity.
            ServiceVehicleModel.recentFailedActivity = ServiceVehicleModel.currentActivity;
            ServiceVehicleModel.currentActivity = Enums.ServiceVehicleActivity.Idle;
            ServiceVehicleModel.failedActivityRecordingTime = TimeController.Instance.GetCurrentWorldTime();
        }
        else
        {
            ServiceVehicleModel.currentActivity = Enums.ServiceVehicleActivity.Idle;
            ServiceVehicleModel.recentFailedActivity = Enums.ServiceVehicleActivity.Idle;
        }

        // The remaining descriptions are kept only when a job task failed and its reference is
        // still held. GenerateActionList then returns early, so the same steps run again instead
        // of a fresh list.
        if (ServiceVehicleModel.recentFailedActivity != Enums.ServiceVehicleActivity.PerformJobTask ||
            ServiceVehicleModel.currentJobTaskReferenceID.Equals(string.Empty))
        {
            ServiceVehicleModel.currentActionDescriptionList.Clear();
        }
        ServiceVehicleModel.isOccupied = false;
    }

    /// <summary>
    /// Writes the step sequence for the current activity into the model. A vehicle still at a depot
    /// gets WaitAtVehicleDepot and ExitVehicleDepot first; for example, GoToAirport from a depot
    /// yields four steps ending in PassCheckPoint.
    /// </summary>
    void GenerateActionList()
    {
        // Keeps the remaining steps of a failed job task so they are retried rather than rebuilt.
        if (ServiceVehicleModel.recentFailedActivity == Enums.ServiceVehicleActivity.PerformJobTask && 
            ServiceVehicleModel.currentActionDescriptionList.Count > 0)
        {
            return;
        }
        ServiceVehicleModel.currentActionDescriptionList.Clear();
        if (IsAtVehicleDepot())
        {
            ServiceVehicleModel.currentActionDescriptionList.Add(Enums.ServiceVehicleAction.WaitAtVehicleDepot);
            ServiceVehicleModel.currentActionDescriptionList.Add(Enums.ServiceVehicleAction.ExitVehicleDepot);
        }

        switch (ServiceVehicleModel.currentActivity)
        {
            case Enums.ServiceVehicleActivity.GoToAirport:

                ServiceVehicleModel.currentActionDescriptionList.Add(Enums.ServiceVehicleAction.MoveToCheckPoint);
                ServiceVehicleModel.currentActionDescriptionList.Add(Enums.ServiceVehicleAction.PassCheckPoint);

                break;
            case Enums.ServiceVehicleActivity.GoToVehicleDepot:

                ServiceVehicleModel.currentActionDescriptionList.Add(Enums.ServiceVehicleAction.MoveToVehicleDepot);
                ServiceVehicleModel.currentActionDescriptionList.Add(Enums.ServiceVehicleAction.ParkAtVehicleDepot);

                break;
            case Enums.ServiceVehicleActivity.PerformJobTask:

                // For a ServiceTruck, the position of the cargo bay steps depends on direction. On
                // departure they come before the job object and the object index starts at 1; on
                // arrival they come after it and the index is set to 0.
                if (ServiceVehicleModel.vehicleType == Enums.VehicleType.ServiceTruck)
                {
                    SetCurrentJobTask();
                    if (currentJobTask.flightJobTaskDirection == Enums.TravelDirection.Departure)
                    {
                        ServiceVehicleModel.currentJobTaskObjectReferenceIDIndex = 1;

                        ServiceVehicleModel.currentActionDescriptionList.Add(Enums.ServiceVehicleAction.MoveToCargoBay);
                        ServiceVehicleModel.currentActionDescriptionList.Add(Enums.ServiceVehicleAction.WaitForCargoBayOccupancy);
                        ServiceVehicleModel.currentActionDescriptionList.Add(Enums.ServiceVehicleAction.ParkAtCargoBay);
                        ServiceVehicleModel.currentActionDescriptionList.Add(Enums.ServiceVehicleAction.WaitForCargoBayTransitCompletion);
                        ServiceVehicleModel.currentActionDescriptionList.Add(Enums.ServiceVehicleAction.ExitCargoBay);
                    }
                }

                ServiceVehicleModel.currentActionDescriptionList.Add(Enums.ServiceVehicleAction.MoveToJobTaskObject);
                ServiceVehicleModel.currentActionDescriptionList.Add(Enums.ServiceVehicleAction.ParkAtJobTaskObject);
                ServiceVehicleModel.currentActionDescriptionList.Add(Enums.ServiceVehicleAction.PerformJobTask);
                ServiceVehicleModel.currentActionDescriptionList.Add(Enums.ServiceVehicleAction.ExitJobTaskObject);

                if (ServiceVehicleModel.vehicleType == Enums.VehicleType.ServiceTruck)
                {
                    SetCurrentJobTask();
                    if (currentJobTask.flightJobTaskDirection == Enums.TravelDirection.Arrival)
                    {

                        ServiceVehicleModel.currentJobTaskObjectReferenceIDIndex = 0;

                        ServiceVehicleModel.currentActionDescriptionList.Add(Enums.ServiceVehicleAction.MoveToCargoBay);
                        ServiceVehicleModel.currentActionDescriptionList.Add(Enums.ServiceVehicleAction.WaitForCargoBayOccupancy);
                        ServiceVehicleModel.currentActionDescriptionList.Add(Enums.ServiceVehicleAction.ParkAtCargoBay);
                        ServiceVehicleModel.currentActionDescriptionList.Add(Enums.ServiceVehicleAction.WaitForCargoBayTransitCompletion);
                        ServiceVehicleModel.currentActionDescriptionList.Add(Enums.ServiceVehicleAction.ExitCargoBay);
                    }
                }

                break;

            case Enums.ServiceVehicleActivity.Roam:

                ServiceVehicleModel.currentActionDescriptionList.Add(Enums.ServiceVehicleAction.MoveToRoamingPosition);

                break;

            case Enums.ServiceVehicleActivity.LeaveAirport:

                // The checkpoint is only crossed when the vehicle is on the airport side;
                // otherwise it heads straight for the world exit.
                if (ServiceVehicleModel.isAtAirport)
                {
                    ServiceVehicleModel.currentActionDescriptionList.Add(Enums.ServiceVehicleAction.MoveToCheckPoint);
                    ServiceVehicleModel.currentActionDescriptionList.Add(Enums.ServiceVehicleAction.PassCheckPoint);
                }

                ServiceVehicleModel.currentActionDescriptionList.Add(Enums.ServiceVehicleAction.MoveToWorldExit);

                break;

            case Enums.ServiceVehicleActivity.RefuelAtDepot:

                ServiceVehicleModel.currentActionDescriptionList.Add(Enums.ServiceVehicleAction.MoveToFuelDepot);
                ServiceVehicleModel.currentActionDescriptionList.Add(Enums.ServiceVehicleAction.WaitAtFuelDepot);
                ServiceVehicleModel.currentActionDescriptionList.Add(Enums.ServiceVehicleAction.ParkAtFuelDepot);
                ServiceVehicleModel.currentActionDescriptionList.Add(Enums.ServiceVehicleAction.WaitForFuelTruckRefuelingCompletion);
                ServiceVehicleModel.currentActionDescriptionList.Add(Enums.ServiceVehicleAction.ExitFuelDepot);

                break;
        }
    }

    /// <summary>
    /// Maps each description to a coroutine in the same order. Calling an iterator method only
    /// creates the enumerator, so no step logic runs until ProcessActionList starts it; the
    /// GetComponent calls, however, run here.
    /// </summary>
    List<ActionOrder> ConvertDescriptionsToActions()
    {
        List<ActionOrder> actions = new List<ActionOrder>();
        for (int i = 0; i < ServiceVehicleModel.currentActionDescriptionList.Count; i++)
        {
            ActionOrder ao = new ActionOrder();
            switch (ServiceVehicleModel.currentActionDescriptionList[i])
            {
                case Enums.ServiceVehicleAction.MoveToCheckPoint:

                    ao.coroutineAction = MoveToCheckPoint();

                    break;
                case Enums.ServiceVehicleAction.PassCheckPoint:

                    ao.coroutineAction = PassCheckPoint();

                    break;
                case Enums.ServiceVehicleAction.MoveToVehicleDepot:

                    ao.coroutineAction = MoveToVehicleDepot();

                    break;
                case Enums.ServiceVehicleAction.ParkAtVehicleDepot:

                    ao.coroutineAction = ParkAtVehicleDepot();

                    break;
                case Enums.ServiceVehicleAction.WaitAtVehicleDepot:

                    ao.coroutineAction = WaitAtVehicleDepot();

                    break;
                case Enums.ServiceVehicleAction.ExitVehicleDepot:

                    ao.coroutineAction = ExitVehicleDepot();

                    break;
                case Enums.ServiceVehicleAction.MoveToJobTaskObject:

                    ao.coroutineAction = MoveToJobTaskObject();

                    break;
                case Enums.ServiceVehicleAction.ParkAtJobTaskObject:

                    ao.coroutineAction = ParkAtJobTaskObject();

                    break;
                case Enums.ServiceVehicleAction.PerformJobTask:

                    ao.coroutineAction = PerformJobTask();

                    break;
                case Enums.ServiceVehicleAction.ExitJobTaskObject:

                    ao.coroutineAction = ExitJobTaskObject();

                    break;
                case Enums.ServiceVehicleAction.MoveToRoamingPosition:

                    ao.coroutineAction = MoveToRoamingPosition();

                    break;
                case Enums.ServiceVehicleAction.MoveToWorldExit:

                    ao.coroutineAction = MoveToWorldExit();

                    break;
                case Enums.ServiceVehicleAction.MoveToFuelDepot:

                    ao.coroutineAction = GetComponent<FuelTruckController>().MoveToFuelDepot();

                    break;
                case Enums.ServiceVehicleAction.WaitAtFuelDepot:

                    ao.coroutineAction = GetComponent<FuelTruckController>().WaitAtFuelDepot();

                    break;
                case Enums.ServiceVehicleAction.ParkAtFuelDepot:

                    ao.coroutineAction = GetComponent<FuelTruckController>().ParkAtFuelDepot();

                    break;
                case Enums.ServiceVehicleAction.WaitForFuelTruckRefuelingCompletion:

                    // Both fuel truck types wait for aircraft-style refueling, while the supply
                    // truck waits for its own completion routine; any other vehicle type gets no
                    // action for this step.
                    if (ServiceVehicleModel.vehicleType == Enums.VehicleType.FuelTruckAvgas100LL ||
                        ServiceVehicleModel.vehicleType == Enums.VehicleType.FuelTruckJetA1)
                    {
                        ao.coroutineAction = GetComponent<FuelTruckController>().WaitForFuelTruckRefuelingCompletion();
                    }
                    else if (ServiceVehicleModel.vehicleType == Enums.VehicleType.AviationFuelSupplyTruck)
                    {
                        ao.coroutineAction = GetComponent<FuelTruckController>().WaitForAviationFuelSupplyTruckRefuelingCompletion();
                    }

                    break;
                case Enums.ServiceVehicleAction.ExitFuelDepot:

                    ao.coroutineAction = GetComponent<FuelTruckController>().ExitFuelDepot();

                    break;
                case Enums.ServiceVehicleAction.MoveToCargoBay:

                    ao.coroutineAction = GetComponent<ServiceTruckController>().MoveToCargoBay();

                    break;
                case Enums.ServiceVehicleAction.WaitForCargoBayOccupancy:

                    ao.coroutineAction = GetComponent<ServiceTruckController>().WaitForCargoBayOccupancy();

                    break;

                case Enums.ServiceVehicleAction.ParkAtCargoBay:

                    ao.coroutineAction = GetComponent<ServiceTruckController>().ParkAtCargoBay();

                    break;

                case Enums.ServiceVehicleAction.WaitForCargoBayTransitCompletion:

                    ao.coroutineAction = GetComponent<ServiceTruckController>().WaitForCargoBayTransitCompletion();

                    break;
                case Enums.ServiceVehicleAction.ExitCargoBay:

                    ao.coroutineAction = GetComponent<ServiceTruckController>().ExitCargoBay();

                    break;
                default:
                    break;
            }

            actions.Add(ao);
        }
        return actions;
    }

    /// <summary>
    /// Returns the shared validation instance. The message is set before the lookup, and it only
    /// matters when issueFound ends up true.
    /// </summary>
    InteractionDependencyValidationData InteractionObjectDependencyIssueFound()
    {
        dependencyObject = null;
        tempInteractionDependencyValidationData.interactionDependencyIssueFound = false;
        tempInteractionDependencyValidationData.interactionDependencyIssueMessage = string.Empty;

        // Job activities first need a live job task and, for flight jobs, a flight whose
        // turnaround is not complete; either failure returns straight away without the object
        // lookup.
        if (ServiceVehicleModel.currentActivity == Enums.ServiceVehicleActivity.PerformJobTask)
        {
            SetCurrentJobTask();
            if (currentJobTask == null || currentJobTask.shouldBeRemoved)
            {
                if (currentJobTask == null) tempInteractionDependencyValidationData.interactionDependencyIssueMessage = "job task is null";
                else if (currentJobTask.shouldBeRemoved) tempInteractionDependencyValidationData.interactionDependencyIssueMessage = "job task shoudl be removed";

                tempInteractionDependencyValidationData.interactionDependencyIssueFound = true;
                return tempInteractionDependencyValidationData;
            }

            if (currentJobTask.isFlightJobTask)
            {
                if (CurrentFlight == null || CurrentFlight.TurnaroundComplete)
                {
                    tempInteractionDependencyValidationData.interactionDependencyIssueFound = true;
                    tempInteractionDependencyValidationData.interactionDependencyIssueMessage = "flight dissapeared";
                    return tempInteractionDependencyValidationData;
                }
            }
        }

        switch (ServiceVehicleModel.currentActivity)
        {
            case Enums.ServiceVehicleActivity.GoToAirport:

                tempInteractionDependencyValidationData.interactionDependencyIssueMessage = "could not reach airport";

                // A saved checkpoint ID is resolved again; with no saved ID, the nearest
                // checkpoint is chosen and its ID saved through GetCheckPoint.
                if (currentCheckPoint == null && !ServiceVehicleModel.currentCheckPointReferenceID.Equals(string.Empty)) SetCurrentCheckPoint();
                else if (currentCheckPoint == null && ServiceVehicleModel.currentCheckPointReferenceID.Equals(string.Empty)) GetCheckPoint();

                dependencyObject = currentCheckPoint;
                break;

            case Enums.ServiceVehicleActivity.GoToVehicleDepot:

                tempInteractionDependencyValidationData.interactionDependencyIssueMessage = "could not reach vehicle depot";

                if (currentVehicleDepot == null && !ServiceVehicleModel.currentVehicleDepotReferenceID.Equals(string.Empty)) SetCurrentVehicleDepot();
                else if (currentVehicleDepot == null && ServiceVehicleModel.currentVehicleDepotReferenceID.Equals(string.Empty)) GetVehicleDepot();

                dependencyObject = currentVehicleDepot;
                break;

            case Enums.ServiceVehicleActivity.PerformJobTask:

                tempInteractionDependencyValidationData.interactionDependencyIssueMessage = "could not perform job task";

                // Only the cached reference is tested; a job object that cannot be resolved leaves
                // dependencyObject null and counts as an issue below.
                if (currentJobTaskObject == null) SetCurrentJobTaskObject();

                dependencyObject = currentJobTaskObject;
                break;

            case Enums.ServiceVehicleActivity.LeaveAirport:

                tempInteractionDependencyValidationData.interactionDependencyIssueMessage = "could not leave airport";

                if (currentCheckPoint == null && !ServiceVehicleModel.currentCheckPointReferenceID.Equals(string.Empty)) SetCurrentCheckPoint();
                else if (currentCheckPoint == null && ServiceVehicleModel.currentCheckPointReferenceID.Equals(string.Empty)) GetCheckPoint();

                dependencyObject = currentCheckPoint;
                break;

            case Enums.ServiceVehicleActivity.RefuelAtDepot:

                tempInteractionDependencyValidationData.interactionDependencyIssueMessage = "could not refuel depot";

                if (currentFuelDepot == null && !ServiceVehicleModel.currentFuelDepotReferenceID.Equals(string.Empty)) SetCurrentFuelDepot();
                else if (currentFuelDepot == null && ServiceVehicleModel.currentFuelDepotReferenceID.Equals(string.Empty)) GetFuelDepot();

                dependencyObject = currentFuelDepot;
                break;

            // Roaming has no target building, so it can never fail this check.
            case Enums.ServiceVehicleActivity.Roam:
                tempInteractionDependencyValidationData.interactionDependencyIssueFound = false;
                return tempInteractionDependencyValidationData;

            // Any other activity leaves dependencyObject null from the top of the method, so the
            // check below reports an issue with an empty message.
            default:
                tempInteractionDependencyValidationData.interactionDependencyIssueFound = false;
                break;
        }

        // A target that is missing or being deconstructed stops the activity.
        if (dependencyObject == null) tempInteractionDependencyValidationData.interactionDependencyIssueFound = true;
        else if (dependencyObject.deconstructionInProgress) tempInteractionDependencyValidationData.interactionDependencyIssueFound = true;

        return tempInteractionDependencyValidationData;
    }
    #endregion

    #region Job Task Handling
    /// <summary>
    /// When a job is already claimed, a non-null result from the job controller keeps the existing
    /// claim unchanged. Otherwise the claim is dropped and the same query is made again; a hit
    /// there saves the new job's ID as the claim.
    /// </summary>
    protected bool JobTaskDemandExists()
    {
        tempJobTask = null;
        if (!ServiceVehicleModel.currentJobTaskReferenceID.Equals(string.Empty))
        {
            tempJobTask = JobTaskController.Instance.GetAvailableJobTask(ServiceVehicleModel.vehicleType, ServiceVehicleModel.licensePlateNbr, ServiceVehicleModel.referenceID, IsAtVehicleDepot(), GetNbrOfAttachedTrailers());

            if (tempJobTask != null)
            {
                Think("I already have a job to do.");
                return true;
            }
            ResetServiceVehicleJobTask();
        }

        tempJobTask = JobTaskController.Instance.GetAvailableJobTask(ServiceVehicleModel.vehicleType, ServiceVehicleModel.licensePlateNbr, ServiceVehicleModel.referenceID, IsAtVehicleDepot(), GetNbrOfAttachedTrailers());
        if (tempJobTask != null)
        {
            ServiceVehicleModel.currentJobTaskReferenceID = tempJobTask.referenceID;
            Think("I've claimed a job.");
            return true;
        }

        Think("I can't find anything to do!");
        return false;
    }

    /// <summary>
    /// With two or more job objects, the index flips between 0 and 1, and the cached object is
    /// cleared so the next SetCurrentJobTaskObject resolves the other one. With a single object
    /// nothing changes.
    /// </summary>
    protected void AttemptAdvancedJobTaskProgression()
    {
        if (currentJobTask.jobTaskLocationData.jobTaskObjectReferenceIDs.Length > 1)
        {
            if (ServiceVehicleModel.currentJobTaskObjectReferenceIDIndex == 0) ServiceVehicleModel.currentJobTaskObjectReferenceIDIndex++;
            else if (ServiceVehicleModel.currentJobTaskObjectReferenceIDIndex == 1) ServiceVehicleModel.currentJobTaskObjectReferenceIDIndex--;

            currentJobTaskObject = null;
        }
    }
    #endregion

    #region Service Vehicle Activities
    /// <summary>
    /// Checkpoints have separate entry and exit points per road type; the current road type picks
    /// which pair is used.
    /// </summary>
    protected IEnumerator MoveToCheckPoint()
    {
        SetCurrentCheckPoint();
        if (ServiceVehicleModel.roadType == Enums.RoadType.NormalRoad) yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Path, currentCheckPoint.normalRoadEntryPoint.position));
        else yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Path, currentCheckPoint.serviceRoadEntryPoint.position));
    }

    /// <summary>
    /// Opens the gate and waits before driving through. Crossing then switches the road type:
    /// normal to service marks the vehicle as cleared and at the airport, and service to normal
    /// reverses both.
    /// </summary>
    protected IEnumerator PassCheckPoint()
    {
        SetCurrentCheckPoint();
        currentCheckPoint.RequestGateOpening();

        yield return Utils.threeSecondWait;
        if (ServiceVehicleModel.roadType == Enums.RoadType.NormalRoad) yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Direct, currentCheckPoint.normalRoadExitPoint.position));
        else yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Direct, currentCheckPoint.serviceRoadExitPoint.position));

        if (ServiceVehicleModel.roadType == Enums.RoadType.NormalRoad)
        {
            ServiceVehicleModel.roadType = Enums.RoadType.ServiceRoad;
            ServiceVehicleModel.hasClearedCheckPoint = true;
            ServiceVehicleModel.isAtAirport = true;
        }
        else if (ServiceVehicleModel.roadType == Enums.RoadType.ServiceRoad)
        {
            ServiceVehicleModel.roadType = Enums.RoadType.NormalRoad;
            ServiceVehicleModel.hasClearedCheckPoint = false;
            ServiceVehicleModel.isAtAirport = false;
        }
    }

    protected IEnumerator MoveToVehicleDepot()
    {
        SetCurrentVehicleDepot();
        yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Path, currentVehicleDepot.vehicleEntryPointRoad.position));
    }

    /// <summary>
    /// Parking takes the vehicle out of play: nodes are released, it is no longer operated, its
    /// audio is muted, it is stored in the depot and it can no longer be clicked.
    /// </summary>
    protected IEnumerator ParkAtVehicleDepot()
    {
        SetCurrentVehicleDepot();
        yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Direct, currentVehicleDepot.vehicleRestorePoint.position));
        ReleaseAllNodes();

        ServiceVehicleModel.isOperated = false;
        vam.EnableDisableAllAudioSources(false);
        currentVehicleDepot.StoreVehicle(ServiceVehicleModel.referenceID);

        SelectionController.Instance.RemoveClickableObjectFromList(this);
    }

    /// <summary>
    /// Blocks until no other vehicle holds the depot exit, which ExitVehicleDepot claims for the
    /// whole exit drive.
    /// </summary>
    protected IEnumerator WaitAtVehicleDepot()
    {
        SetCurrentVehicleDepot();
        while (currentVehicleDepot.vehicleExitOccupied)
        {
            yield return Utils.oneSecondWait;
        }
    }

    /// <summary>
    /// Claims the exit, places the vehicle at the spawn point and attaches any trailers a job needs
    /// before it drives out. The depot reference is cleared at the end, so IsAtVehicleDepot turns
    /// false afterwards.
    /// </summary>
    protected IEnumerator ExitVehicleDepot()
    {
        SetCurrentVehicleDepot();
        currentVehicleDepot.vehicleExitOccupied = true;
        transform.position = currentVehicleDepot.vehicleSpawnPoint.transform.position;

        if (ServiceVehicleModel.currentActivity == Enums.ServiceVehicleActivity.PerformJobTask)
        {
            SetCurrentJobTask();
            if (currentJobTask.isTrailerRequired)
            {
                AttachTrailer(currentJobTask.trailerType, currentJobTask.nbrOfTrailers);
            }
        }

        yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Direct, currentVehicleDepot.vehicleExitPointRoad.position));
        vam.EnableDisableAllAudioSources(true);

        ServiceVehicleModel.isOperated = true;
        currentVehicleDepot.DispatchVehicle(ServiceVehicleModel.referenceID);

        currentVehicleDepot.vehicleExitOccupied = false;
        ResetVehicleDepot();
        SelectionController.Instance.AddClickableObjectToList(this);
    }

    protected IEnumerator MoveToJobTaskObject()
    {
        SetCurrentJobTaskObject();
        yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Path, currentJobTaskObject.GetComponent<IVehicleAccessible>().GetObjectEntryExitPoint(currentJobTask.flightJobTaskDirection).position));
    }

    /// <summary>
    /// Nodes are released before the direct entry path. The vehicle then waits at the spot while
    /// another vehicle still occupies the object, and only parks once it is free.
    /// </summary>
    protected IEnumerator ParkAtJobTaskObject()
    {
        SetCurrentJobTaskObject();
        if (vlm.hasWarningLights) vlm.shouldFlashWarningLights = true;
        ReleaseAllNodes();
        yield return StartCoroutine(MoveThroughDirectPath(currentJobTaskObject.GetComponent<IVehicleAccessible>().GetEntryPath(ServiceVehicleModel.vehicleType, currentJobTask.flightJobTaskDirection), Enums.PathDirection.Forward));

        while (currentJobTaskObject.GetComponent<IVehicleAccessible>().IsOccupiedByVehicle(this, false))
        {
            yield return Utils.oneSecondWait;
        }
        currentJobTaskObject.GetComponent<IVehicleAccessible>().ParkVehicle(this);
        Park();
    }

    /// <summary>
    /// The job object is marked parked and activated, and then the derived-type routine does the
    /// actual work: refueling for fuel trucks and stand transit for service trucks.
    /// </summary>
    protected IEnumerator PerformJobTask()
    {
        SetCurrentJobTask();
        SetCurrentJobTaskObject();
        currentJobTaskObject.GetComponent<IVehicleAccessible>().ParkVehicle(this);
        if (vlm.hasWarningLights) vlm.shouldFlashWarningLights = true;
        (currentJobTaskObject as IVehicleJobTaskObject).ActivateDeactivateJobTaskObject(ServiceVehicleModel, true);

        if (this is FuelTruckController)
        {
            yield return StartCoroutine(GetComponent<FuelTruckController>().RefuelAircraft());
        }
        else if (this is ServiceTruckController)
        {
            yield return StartCoroutine(GetComponent<ServiceTruckController>().WaitForStandTransitCompletion());
        }
    }

    /// <summary>
    /// Unparks from both the vehicle and the object side, then waits one frame before following the
    /// exit path.
    /// </summary>
    protected IEnumerator ExitJobTaskObject()
    {
        SetCurrentJobTask();
        SetCurrentJobTaskObject();
        Unpark();
        currentJobTaskObject.GetComponent<IVehicleAccessible>().UnparkVehicle(this);

        yield return null;
        yield return StartCoroutine(MoveThroughDirectPath(currentJobTaskObject.GetComponent<IVehicleAccessible>().GetExitPath(ServiceVehicleModel.vehicleType, currentJobTask.flightJobTaskDirection), Enums.PathDirection.Forward));

        if (vlm.hasWarningLights) vlm.shouldFlashWarningLights = false;

        // Switches to the other job object, if there is one, once this object has been left.
        AttemptAdvancedJobTaskProgression();
    }

    protected IEnumerator MoveToRoamingPosition()
    {
        yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Path, TrafficController.Instance.GetRanomNodeByRoadType(ServiceVehicleModel.roadType).worldPosition));
    }
    #endregion

    #region Getters
    /// <summary>
    /// Returns an empty string when no job task resolves from the saved ID.
    /// </summary>
    public string GetCurrentJobTaskFlightReferenceID()
    {
        SetCurrentJobTask();
        if (currentJobTask != null) return currentJobTask.businessObjectReferenceID;
        else return string.Empty;
    }
    #endregion

    #region Interaction object gathering and handling

    #region Get
    /// <summary>
    /// Picks the checkpoint nearest the vehicle and saves its ID, so later SetCurrentCheckPoint
    /// calls resolve the same gate.
    /// </summary>
    protected void GetCheckPoint()
    {
        currentCheckPoint = BuildingController.Instance.GetNearestStructure(Enums.StructureType.RoadCheckPoint, this.transform.position) as CheckPointGateController;

        if (currentCheckPoint != null)
        {
            ServiceVehicleModel.currentCheckPointReferenceID = currentCheckPoint.GetReferenceID();
        }
    }

    /// <summary>
    /// Picks a depot at random, not by distance, and saves its ID when one exists.
    /// </summary>
    protected void GetVehicleDepot()
    {
        currentVehicleDepot = BuildingController.Instance.GetRandomStructureByType(Enums.StructureType.BasicVehicleDepot) as VehicleDepotController;

        if (currentVehicleDepot != null)
        {
            ServiceVehicleModel.currentVehicleDepotReferenceID = currentVehicleDepot.GetReferenceID();
        }
    }

    /// <summary>
    /// Fuel trucks take an available depot for unloading their hauled fuel type, while the supply
    /// truck goes to its delivery's site. With no delivery the depot is null and no ID is saved.
    /// </summary>
    void GetFuelDepot()
    {
        if (ServiceVehicleModel.vehicleType == Enums.VehicleType.FuelTruckAvgas100LL ||
            ServiceVehicleModel.vehicleType == Enums.VehicleType.FuelTruckJetA1)
        {
            currentFuelDepot = BuildingController.Instance.GetAvailableFuelDepot(transform.position, Enums.TransitDirection.Unloading, GetModel<FuelTruckModel>().hauledFuelType);
        }
        else if(ServiceVehicleModel.vehicleType == Enums.VehicleType.AviationFuelSupplyTruck)
        {
            SetCurrentDelivery();
            if (currentDelivery != null)
            {
                currentFuelDepot = BuildingController.Instance.GetObjectByReferenceID<FuelDepotController>(currentDelivery.deliverySiteReferenceID);
            }
            else
            {
                currentFuelDepot = null;
            }
        }

        if (currentFuelDepot != null)
        {
            ServiceVehicleModel.currentFuelDepotReferenceID = currentFuelDepot.GetReferenceID();
        }
    }
    #endregion

    #region Has
    /// <summary>
    /// True when a depot ID is held and either the depot is cached or the building controller still
    /// reports that ID as existing.
    /// </summary>
    protected bool IsAtVehicleDepot()
    {
        if (!ServiceVehicleModel.currentVehicleDepotReferenceID.Equals(string.Empty))
        {
            if (currentVehicleDepot == null) return BuildingController.Instance.CheckIfObjectExists(ServiceVehicleModel.currentVehicleDepotReferenceID);
            else return true;
        }

        return false;
    }
    #endregion

    #region Set
    protected void SetCurrentDelivery()
    {
        currentDelivery = AirportDeliveryController.Instance.GetDeliveryByReferenceID<Delivery>(ServiceVehicleModel.currentDeliveryReferenceID);
    }

    /// <summary>
    /// Each Set method resolves its object again from the saved ID, so activity coroutines always
    /// work on the object the model names, including right after a load.
    /// </summary>
    protected void SetCurrentCheckPoint()
    {
        currentCheckPoint = BuildingController.Instance.GetObjectByReferenceID<PlaceableStructure>(ServiceVehicleModel.currentCheckPointReferenceID) as CheckPointGateController;
    }

    protected void SetCurrentVehicleDepot()
    {
        currentVehicleDepot = BuildingController.Instance.GetObjectByReferenceID<PlaceableStructure>(ServiceVehicleModel.currentVehicleDepotReferenceID) as VehicleDepotController;
    }

    protected void SetCurrentFuelDepot()
    {
        currentFuelDepot = BuildingController.Instance.GetObjectByReferenceID<PlaceableStructure>(ServiceVehicleModel.currentFuelDepotReferenceID) as FuelDepotController;
    }

    protected void SetCurrentParkingSpace()
    {
        currentParkingSpace = ServiceVehicleModel.currentParkingSpace;
    }

    protected void SetCurrentJobTask()
    {
        currentJobTask = JobTaskController.Instance.GetJobTaskModelByReferenceID<JobTaskModelVehicle>(ServiceVehicleModel.currentJobTaskReferenceID);
    }

    /// <summary>
    /// Picks the object ID at the model's current index, so the index must be within the job task's
    /// object ID array.
    /// </summary>
    protected void SetCurrentJobTaskObject()
    {
        SetCurrentJobTask();
        if (currentJobTask != null)
        {
            currentJobTaskObject = BuildingController.Instance.GetObjectByReferenceID<PlaceableObject>(currentJobTask.jobTaskLocationData.jobTaskObjectReferenceIDs[ServiceVehicleModel.currentJobTaskObjectReferenceIDIndex]);
        }
    }
    #endregion

    #endregion

    #region Service vehicle interaction handling
    /// <summary>
    /// Only sets the flag and reason; the running step continues, and the list stops at the next
    /// check in ProcessActionList.
    /// </summary>
    void CancelCurrentActivity(string breakActionListReason)
    {
        this.breakActionListReason = breakActionListReason;
        shouldBreakActionListCoroutine = true;
    }

    /// <summary>
    /// Checks modes which should lead to breaking the action list coroutine
    /// </summary>
    bool ShouldBreakActionListCoroutine()
    {
        // A diversion forces a break even without an explicit cancellation.
        if (VehicleModel.hasDivertedToRandomPosition) return true;
        return shouldBreakActionListCoroutine;
    }
    #endregion

    #region Reset Methods
    /// <summary>
    /// Always drops the checkpoint. A depot trip that fails forgets its depot, while a successful
    /// one removes the trailer. For vehicles other than ServiceTruck, the job is reset on failure
    /// or completed on success, and then the claim is cleared.
    /// </summary>
    protected void ResetServiceVehicleActivity(Enums.ServiceVehicleActivity serviceVehicleActivity, bool activitySuccessful)
    {
        if (resetAction != null) resetAction(activitySuccessful);

        ServiceVehicleModel.currentCheckPointReferenceID = string.Empty;
        currentCheckPoint = null;

        if (serviceVehicleActivity == Enums.ServiceVehicleActivity.GoToVehicleDepot)
        {
            if (!activitySuccessful)
            {
                ServiceVehicleModel.currentVehicleDepotReferenceID = string.Empty;
                currentVehicleDepot = null;
            }
            else RemoveAttachedTrailer();
        }

        if (ServiceVehicleModel.vehicleType != Enums.VehicleType.ServiceTruck)
        {
            SetCurrentJobTask();
            if (currentJobTask != null)
            {
                if (!activitySuccessful)JobTaskController.Instance.ResetJobTask(currentJobTask);
                else JobTaskController.Instance.CompleteJobTask(currentJobTask, true);
            }

            ServiceVehicleModel.currentJobTaskReferenceID = string.Empty;
            currentJobTask = null;
            currentJobTaskObject = null;
        }
    }

    protected void ResetVehicleDepot()
    {
        ServiceVehicleModel.currentVehicleDepotReferenceID = string.Empty;
        currentVehicleDepot = null;
    }

    protected void ResetServiceVehicleJobTask()
    {
        ServiceVehicleModel.currentJobTaskReferenceID = string.Empty;
        currentJobTask = null;
        currentJobTaskObject = null;
    }
    #endregion

    #region Utility Methods
    /// <summary>
    /// A failed job task that is still claimed never blocks; otherwise any activity other than the
    /// recorded failure is allowed.
    /// </summary>
    protected bool ActivityNotRecentlyFailed(Enums.ServiceVehicleActivity serviceVehicleActivity)
    {
        if (ServiceVehicleModel.recentFailedActivity == Enums.ServiceVehicleActivity.PerformJobTask && 
            !ServiceVehicleModel.currentJobTaskReferenceID.Equals(string.Empty))
        {
            return true;
        }

        return ServiceVehicleModel.recentFailedActivity != serviceVehicleActivity;
    }
    #endregion

    #region Background methods
    /// <summary>
    /// Makes sure recently failed activity are forgotten after a certain time period
    /// </summary>
    void AnalyzeRecentlyFailedActivitity()
    {
        // Once five or more minutes have passed since the failure was recorded, it is cleared to
        // Idle. A failure stamped at 10:00 is forgotten on the first tick at or after 10:05.
        if(ServiceVehicleModel.failedActivityRecordingTime != null)
        {
            if ((TimeController.Instance.GetCurrentContinuousTime() - ServiceVehicleModel.failedActivityRecordingTime.Time).TotalMinutes >= 5) ServiceVehicleModel.recentFailedActivity = Enums.ServiceVehicleActivity.Idle;
        }
    }

    /// <summary>
    /// Copies the model fields into the mirror fields for display; it runs once per dispatcher
    /// tick.
    /// </summary>
    void UpdateReferenceVariables()
    {
        isOccupiedReference = ServiceVehicleModel.isOccupied;
        currentRoadTypeReference = ServiceVehicleModel.roadType;
        currentActivityReference = ServiceVehicleModel.currentActivity;
        recentFailedActivityReference = ServiceVehicleModel.recentFailedActivity;
        currentActionDescriptionListreference = ServiceVehicleModel.currentActionDescriptionList;
    }
    #endregion
}
