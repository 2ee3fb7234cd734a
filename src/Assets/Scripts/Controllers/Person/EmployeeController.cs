/*
 * Runs an airport employee through two coroutines. ActivityDispatcher periodically perceives the
 * world and, while the employee is not occupied, picks one activity from job demand, security
 * zone, staff-room state and recent failures. GenerateActionList expands that activity into action
 * descriptions on the EmployeeModel. ConvertDescriptionsToActions binds each description to a
 * coroutine in the reusable actionList, and ProcessActionList runs them in order, dropping each
 * finished description so a restored employee can resume where it stopped. Before each step a
 * dependency check may cancel the activity. CancelActionListProcessing then cleans up, tracks
 * repeated failures and frees the employee for the next choice.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// All airport employee types.
/// </summary>
public class EmployeeController : PersonController {
    #region Action Information
    /// <summary>
    /// The coroutine that represents the action list.
    /// </summary>
    [Space(10)]
    [Header("--- Employee Controller ---")]
    private IEnumerator processActionListCoroutine;

    /// <summary>
    /// Temporary queue actions list.
    /// </summary>
    private List<Enums.EmployeeAction> tempQueueActions;

    /// <summary>
    /// List of employee actions.
    /// </summary>
    private List<EmployeeActionOrder> actionList;

    /// <summary>
    /// The current action list index.
    /// </summary>
    private int actionListIndex;

    #endregion
    #region Interaction Objects
    /// <summary>
    /// Current job task of the employee.
    /// </summary>
    [Space(10)]
    [Header("Interaction Objects")]
    public JobTaskModelEmployee currentJobTask;

    /// <summary>
    /// Current job task object.
    /// </summary>
    public PlaceableObject currentJobTaskObject;

    /// <summary>
    /// Current job task flight.
    /// </summary>
    public FlightModel currentJobTaskFlight;

    /// <summary>
    /// The available job tasks count for personal information purposes.
    /// </summary>
    [Space(10)]
    public int availableJobTasksCount;

    /// <summary>
    /// The current nearest flight departure time time from the moment of measurement in seconds.
    /// </summary>
    public int timeUntilJobTaskHour;

    /// <summary>
    /// dependencyObject and nullCheckWithDependencyObject are rewritten by every
    /// InteractionObjectDependencyIssueFound call. The first holds the object the current activity
    /// relies on. The second says whether a missing or deconstructing object counts as an issue.
    /// Work without a physical object, Wander without a stored room and StandStill turn the flag
    /// off, so they never fail that final check.
    /// </summary>
    [Space(10)]

    /// <summary>
    /// Used for dependency checking.
    /// </summary>
    public PlaceableObject dependencyObject;

    /// <summary>
    /// Dependency object as parameter indicator.
    /// </summary>
    public bool nullCheckWithDependencyObject;

    /// <summary>
    /// The temp fields below are scratch state shared between methods rather than per-call locals.
    /// tempEmployeeModel is refreshed at the top of each dispatcher pass and is what
    /// ActivityNotRecentlyFailed and AnalyzeRecentlyFailedActivities read, so those must run after
    /// it is set. tempInteractionDependencyValidationData is a single instance that every
    /// dependency check overwrites and returns, so a caller must read it before the next check.
    /// </summary>
    [Space(10)]

    /// <summary>
    /// The result of a dependency check.
    /// </summary>
    public bool dependencyCheckResult;

    /// <summary>
    /// Used for immediate validity checks.
    /// </summary>
    private EmployeeModel tempEmployeeModel;

    /// <summary>
    /// Used to transit assetss.
    /// </summary>
    private AssetController tempTransitAsset;

    /// <summary>
    /// Used for temporary job task manipulation and not to override the existing reference.
    /// </summary>
    private JobTaskModelEmployee tempJobTask;

    /// <summary>
    /// Used for temporary flight iteration.
    /// </summary>
    private string tempFlightReferenceID;

    /// <summary>
    /// Used when a security station is detecting which security stations have been označi.
    /// </summary>
    private List<string> tempAssignedSecurityStationReferenceIDs;

    /// <summary>
    /// Used as the immediate time span for immediate time span comparisons.
    /// </summary>
    private TimeSpan tempTimeSpan;

    /// <summary>
    /// The activty failure cooldown time minutes.
    /// </summary>
    private int activtyFailureCooldownTimeMinutes;

    /// <summary>
    /// The validity issue message when calculating whether the employee should be removed.
    /// </summary>
    private InteractionDependencyValidationData tempInteractionDependencyValidationData;

    /// <summary>
    /// Used as the immediate employee activity record time span.
    /// </summary>
    private TimeSpan tempEmployeeActivityRecordTimeSpan;

    /// <summary>
    /// The temporary employee activity record list.
    /// </summary>
    private List<EmployeeActivityRecord> tempEmployeeActivityRecordList;

    /// <summary>
    /// Whether employee is in an idle position.
    /// </summary>
    private bool isInIdlePosition;

    /// <summary>
    /// Temp position.
    /// </summary>
    private Vector3 tempPosition;

    /// <summary>
    /// The temporary percentage counter.
    /// </summary>
    private float tempPercentageCounter;

    /// <summary>
    /// Whether employee has been reset for queue.
    /// </summary>
    private bool hasBeenResetForQueue;

    #endregion
    #region Model

    /// <summary>
    /// Gets the model.
    /// </summary>
    public new EmployeeModel EmployeeModel { get { return GetModel<EmployeeModel>(); } }

    #endregion
    #region Initialization

    /// <summary>
    /// Initialize this instance.
    /// </summary>
    public override void Initialize() {
        // Base initialization runs first. The component lookup below assigns personModel before
        // EmployeeModel.Initialize is called on it.
        base.Initialize();

        actionList = new List<EmployeeActionOrder>();

        // Twenty reusable orders are created once. ConvertDescriptionsToActions writes into them
        // by index, so an activity's description list may hold at most as many actions as
        // actionList has entries. The longest list built here is PassSecurity with a carried bag,
        // at 14 entries: InitiatePassSecurity, three queue steps, three drop-bag steps, four metal
        // detector steps, two pick-up steps and LeaveSecurity.
        for (int i = 0; i < 20; i++) {
            actionList.Add(new EmployeeActionOrder());
        }

        tempQueueActions = new List<Enums.EmployeeAction>();
        tempEmployeeActivityRecordList = new List<EmployeeActivityRecord>();
        tempInteractionDependencyValidationData = new InteractionDependencyValidationData();

        // Wrapping the private CancelCurrentActivity and RestartStaticQueueing in delegates stored
        // in inherited fields lets whoever holds those fields cancel the running activity with a
        // reason, or restart static queueing, without calling these methods directly.
        cancellationAction = new Action<string>(CancelCurrentActivity);
        restartStaticQueueingAction = new Action(RestartStaticQueueing);

        // Falls back to the EmployeeModel component on the same transform when no model has been
        // assigned yet.
        if (personModel == null) {
            personModel = transform.GetComponent<EmployeeModel>();
        }

        EmployeeModel.Initialize(false);
    }

    /// <summary>
    /// Launch and start the employee lifecycle.
    /// </summary>
    public override void Launch() {
        // A tool is generated here only for an employee who has not deboarded yet and whose model
        // reports a tool. It is passed false for activateNow, so it is carried without being
        // activated at this point.
        if (!EmployeeModel.hasDeboarded && EmployeeModel.HasTool) {
            GenerateTool(false);
        }

        // Sprites are set before base.Launch, and the dispatcher coroutine starts only after
        // base.Launch returns, so the decision loop begins on a fully launched person.
        SetEmployeeGraphicSprites();
        base.Launch();
        StartCoroutine(ActivityDispatcher());

        // Registers the employee for selection and adds one to the current-total-employees
        // statistic on each launch.
        SelectionController.Instance.AddClickableObjectToList(this);
        StatisticsRepository.Instance.SimpleValueChange(Enums.StatisticsType.CurrentTotalEmployees, Enums.OperatorType.Add);
    }

    /// <summary>
    /// Reset this employee instance.
    /// </summary>
    public override void Reset() {
        // StopAllCoroutines ends the dispatcher, any running action list and the action coroutines
        // started from this component before the shared lists are cleared. Nothing can then resume
        // against the emptied state.
        StopAllCoroutines();
        processActionListCoroutine = null;

        tempQueueActions.Clear();
        actionList.Clear();

        currentJobTask = null;
        currentJobTaskObject = null;
        availableJobTasksCount = 0;
        timeUntilJobTaskHour = 0;

        dependencyObject = null;
        nullCheckWithDependencyObject = false;
        dependencyCheckResult = false;

        tempEmployeeModel = null;
        tempTimeSpan = new TimeSpan();
        tempEmployeeActivityRecordTimeSpan = new TimeSpan();
        tempEmployeeActivityRecordList.Clear();

        // Employee-level fields are cleared first, then the model's own state, and the inherited
        // person state last.
        EmployeeModel.ResetEmployeeModel();

        base.Reset();
    }

    #endregion
    #region Activity Dispatcher

    /// <summary>
    /// Dispatching an activity to action list.
    /// </summary>
    private IEnumerator ActivityDispatcher() {
        // No decisions are made until the save/load controller reports loadComplete. Employees
        // that are queueing or moving through a static queue poll every frame, and all others wait
        // randomMediumWait between polls.
        while (!SaveLoadGameDataController.Instance.loadComplete) {
            if (EmployeeModel.isQueueing || EmployeeModel.isMovingThroughStaticQueue) {
                yield return null;

            } else {
                yield return randomMediumWait;
            }
        }

        // An employee restored from a save resumes an unfinished activity if descriptions remain.
        // Finished descriptions were removed as steps completed, so InitiateProcessActionList
        // rebuilds coroutines only for the remaining steps. For example, a PassSecurity that had
        // already run InitiatePassSecurity continues at MoveToQueueEntryPoint.
        if (EmployeeModel.spawnedFromSerializer) {
            if (EmployeeModel.currentActionDescriptionList.Count > 0) {
                InitiateProcessActionList();
            }
        }

        // Each pass snapshots the model into tempEmployeeModel and runs perception and needs. Only
        // when no action list is running does it choose the next activity; animations and
        // references are refreshed every pass either way. isOccupied is raised by
        // InitiateProcessActionList and cleared by CancelActionListProcessing, so choosing and
        // executing never overlap.
        while (true) {
            tempEmployeeModel = EmployeeModel;

            PercieveTime();
            PercieveWorld();
            UpdateNeeds();

            // Expired failure records are pruned before any ActivityNotRecentlyFailed check below,
            // so an activity whose cooldown has just ended is eligible again in this same pass.
            if (!tempEmployeeModel.isOccupied) {
                AnalyzeRecentlyFailedActivities();
                Think("I'm thinking of what to do next.");

                // Priority order: an employee who has not deboarded always deboards first. A
                // working employee looks for a job task, then a staff room, then idles. An
                // employee who is not working leaves the secure zone if inside it, and otherwise
                // leaves the airport.
                if (!tempEmployeeModel.hasDeboarded) {
                    tempEmployeeModel.currentActivity = Enums.EmployeeActivity.DeboardTransport;

                } else if (tempEmployeeModel.isWorking) {
                    // JobTaskDemandExists may claim a new task by storing its reference ID, which
                    // SetCurrentJobTask then resolves. If the lookup still yields null, the
                    // employee idles this pass.
                    if (JobTaskDemandExists()) {
                        SetCurrentJobTask();

                        if (currentJobTask != null) {
                            // Restricted employees must be in the right zone before working. A
                            // task with SecurityAreaNumber 0 is worked from the open zone, so an
                            // employee in the secure zone leaves it first. A task with a positive
                            // number needs the secure zone, so an employee in the open zone passes
                            // security first. Each branch also requires its activity to be off
                            // cooldown; otherwise later branches or an idle activity are chosen.
                            if (!tempEmployeeModel.permissions.unrestrictedAccess) {
                                if (tempEmployeeModel.currentGenericZoneType == Enums.GenericZoneType.OpenZone &&
                                currentJobTask.SecurityAreaNumber == 0 &&
                                ActivityNotRecentlyFailed(Enums.EmployeeActivity.Work)) {
                                    tempEmployeeModel.currentActivity = Enums.EmployeeActivity.Work;

                                } else if (tempEmployeeModel.currentGenericZoneType == Enums.GenericZoneType.SecureZone && 
                                currentJobTask.SecurityAreaNumber == 0 && 
                                ActivityNotRecentlyFailed(Enums.EmployeeActivity.LeaveSecureZone)) {
                                    tempEmployeeModel.currentActivity = Enums.EmployeeActivity.LeaveSecureZone;

                                } else if (tempEmployeeModel.currentGenericZoneType == Enums.GenericZoneType.OpenZone && 
                                currentJobTask.SecurityAreaNumber > 0 && 
                                ActivityNotRecentlyFailed(Enums.EmployeeActivity.PassSecurity)) {
                                    tempEmployeeModel.currentActivity = Enums.EmployeeActivity.PassSecurity;

                                } else if (tempEmployeeModel.currentGenericZoneType == Enums.GenericZoneType.SecureZone && currentJobTask.SecurityAreaNumber > 0) {
                                    if (GridController.Instance.GetSecurityAreaNumberFromPosition(transform.position) == currentJobTask.SecurityAreaNumber) {
                                        if (ActivityNotRecentlyFailed(Enums.EmployeeActivity.Work)) {
                                            tempEmployeeModel.currentActivity = Enums.EmployeeActivity.Work;

                                        } else {
                                            tempEmployeeModel.currentActivity = Enums.EmployeeActivity.Wander;
                                        }

                                    } else if (ActivityNotRecentlyFailed(Enums.EmployeeActivity.LeaveSecureZone)) {
                                        tempEmployeeModel.currentActivity = Enums.EmployeeActivity.LeaveSecureZone;

                                    } else {
                                        tempEmployeeModel.currentActivity = GetRandomWaitActivity();
                                    }

                                } else {
                                    tempEmployeeModel.currentActivity = GetRandomWaitActivity();
                                }

                            } else {
                                // Unrestricted access skips every zone check and goes straight to
                                // Work, unless Work is on cooldown.
                                if (ActivityNotRecentlyFailed(Enums.EmployeeActivity.Work)) {
                                    tempEmployeeModel.currentActivity = Enums.EmployeeActivity.Work;

                                } else {
                                    tempEmployeeModel.currentActivity = GetRandomWaitActivity();
                                }
                            }

                        } else {
                            tempEmployeeModel.currentActivity = GetRandomWaitActivity();
                        }

                    } else if (!tempEmployeeModel.isAtStaffRoom && ActivityNotRecentlyFailed(Enums.EmployeeActivity.GoToStaffRoom)) {
                        // GetRoom fills currentRoom with a staff room. The zone logic mirrors the
                        // work branch: leave the secure zone when the room is outside it, pass
                        // security when the room is inside it and the employee is not, and walk
                        // there directly only when both zones match.
                        GetRoom(Enums.RoomType.StaffRoom);

                        if (currentRoom != null) {
                            if (!tempEmployeeModel.permissions.unrestrictedAccess) {
                                if (currentRoom.genericZoneType != Enums.GenericZoneType.SecureZone && 
                                tempEmployeeModel.currentGenericZoneType == Enums.GenericZoneType.SecureZone && 
                                !tempEmployeeModel.permissions.unrestrictedAccess && ActivityNotRecentlyFailed(Enums.EmployeeActivity.LeaveSecureZone)) {
                                    tempEmployeeModel.currentActivity = Enums.EmployeeActivity.LeaveSecureZone;

                                } else if (currentRoom.genericZoneType == Enums.GenericZoneType.SecureZone && 
                                tempEmployeeModel.currentGenericZoneType != Enums.GenericZoneType.SecureZone && 
                                !tempEmployeeModel.permissions.unrestrictedAccess && ActivityNotRecentlyFailed(Enums.EmployeeActivity.PassSecurity)) {
                                    tempEmployeeModel.currentActivity = Enums.EmployeeActivity.PassSecurity;

                                } else if (currentRoom.genericZoneType == tempEmployeeModel.currentGenericZoneType) {
                                    tempEmployeeModel.currentActivity = Enums.EmployeeActivity.GoToStaffRoom;

                                } else {
                                    tempEmployeeModel.currentActivity = GetRandomWaitActivity();
                                }

                            } else if (ActivityNotRecentlyFailed(Enums.EmployeeActivity.GoToStaffRoom)) {
                                // Unrestricted employees go to the staff room regardless of its
                                // zone, subject only to the GoToStaffRoom cooldown.
                                tempEmployeeModel.currentActivity = Enums.EmployeeActivity.GoToStaffRoom;
                            
                            } else {
                                tempEmployeeModel.currentActivity = GetRandomWaitActivity();
                            }

                        } else {
                            tempEmployeeModel.currentActivity = GetRandomWaitActivity();
                        }

                    } else if (tempEmployeeModel.isAtStaffRoom) {
                        // An employee already at the staff room gets an idle activity. Rest,
                        // StandStill and Wander are exactly the activities that GenerateActionList
                        // lets keep the staff-room stay.
                        tempEmployeeModel.currentActivity = GetRandomWaitActivity();

                    } else {
                        tempEmployeeModel.currentActivity = GetRandomWaitActivity();
                    }

                } else if (!tempEmployeeModel.isWorking) {
                    // A non-working employee in the secure zone must exit it before LeaveAirport
                    // can be chosen on a later pass.
                    if (tempEmployeeModel.currentGenericZoneType == Enums.GenericZoneType.SecureZone) {
                        tempEmployeeModel.currentActivity = Enums.EmployeeActivity.LeaveSecureZone;

                    } else if (tempEmployeeModel.currentGenericZoneType != Enums.GenericZoneType.SecureZone) {
                        tempEmployeeModel.currentActivity = Enums.EmployeeActivity.LeaveAirport;
                    }
                }

                // Runs only in the unoccupied branch, so a new action list is started only when
                // none is running.
                ActivateGenericEmployeeActivity();
            }

            // Animation monitoring and reference updates run every pass, even while an action list
            // is executing.
            MonitorAnimations();
            UpdateReferenceVariables();
            yield return randomMediumWait;
        }
    }

    #endregion
    #region Action List Generation

    /// <summary>
    /// Activates a generic employee activity.
    /// </summary>
    protected void ActivateGenericEmployeeActivity() {
        // An Empty activity starts nothing and instead wipes every recently failed record, lifting
        // all cooldowns at once.
        if (EmployeeModel.currentActivity == Enums.EmployeeActivity.Empty) {
            EmployeeModel.recentlyFailedActivities.Clear();

        } else {
            GenerateActionList();
            InitiateProcessActionList();
        }
    }

    /// <summary>
    /// Initiates processing a single action.
    /// </summary>
    private void InitiateProcessActionList() {
        // isOccupied is raised before the coroutine starts so the dispatcher stops choosing. Any
        // problem previously reported for this activity is resolved at the start of a new attempt;
        // ResetEmployeeActivity reports it again if the attempt fails.
        EmployeeModel.isOccupied = true;
        AttemptResolveEmployeeProblem(EmployeeModel.currentActivity);

        processActionListCoroutine = ProcessActionList();
        StartCoroutine(processActionListCoroutine);
    }

    /// <summary>
    /// Iterates through the action list to process each action.
    /// </summary>
    private IEnumerator ProcessActionList() {
        // Actions are rebuilt from the current descriptions every time a list starts. This also
        // covers a list restored from a save.
        ConvertDescriptionsToActions();
        actionListIndex = 0;

        // Each pass runs the dependency check, stops on a pending cancellation, runs the slot's
        // coroutine to completion or calls its direct action, then drops the head description. The
        // loop ends when the descriptions run out, not at the end of the slots. Example: Wander
        // produces descriptions [Wander]. Slot 0 runs Wander(), the description is removed, the
        // count reaches zero, and the loop breaks and reports success.
        while (actionListIndex < actionList.Count) {
            // RestartStaticQueueing moves the queue actions to the front of both lists while an
            // action is running. This flag makes the next pass restart at slot 0 so those actions
            // run from the beginning.
            if (hasBeenResetForQueue) {
                actionListIndex = 0;
                hasBeenResetForQueue = false;
            }

            // The check runs before every action, not only the first. A room closing, an object
            // being deconstructed or a task disappearing between steps therefore cancels the
            // activity before the next step starts.
            tempInteractionDependencyValidationData = InteractionObjectDependencyIssueFound();

            if (tempInteractionDependencyValidationData.interactionDependencyIssueFound) {
                CancelCurrentActivity(tempInteractionDependencyValidationData.interactionDependencyIssueMessage);
            }

            // Cancellation is cooperative: CancelCurrentActivity only raises a flag, whether it is
            // called from the check above or from inside an action coroutine. The list stops here,
            // and cleanup runs with activitySuccessful false.
            if (ShouldBreakActionListCoroutine()) {
                CancelActionListProcessing(false);
                yield break;
            }

            // A coroutine action is awaited through StartCoroutine, so the next step starts only
            // after it finishes. An order with neither field set, from a description with no
            // matching case, runs nothing but still consumes its description.
            if (actionList[actionListIndex].coroutineAction != null) {
                yield return StartCoroutine(actionList[actionListIndex].coroutineAction);

            } else if (actionList[actionListIndex].directAction != null) {
                actionList[actionListIndex].directAction();
            }

            // Descriptions are removed as steps finish, so the model lists only the remaining
            // steps. That remaining list is what the spawnedFromSerializer path in
            // ActivityDispatcher replays.
            if (EmployeeModel.currentActionDescriptionList.Count > 0) {
                EmployeeModel.currentActionDescriptionList.RemoveAt(0);

                if (EmployeeModel.currentActionDescriptionList.Count == 0) {
                    break;
                }
            }

            actionListIndex += 1;
        }

        // After the loop, success means no cancellation flag is set. A flag raised by the last
        // action still reports failure.
        CancelActionListProcessing(!ShouldBreakActionListCoroutine());
    }

    /// <summary>
    /// Cancels the process action list coroutine.
    /// </summary>
    /// <param name="activitySuccessful">Whether activity was successful.</param>
    private void CancelActionListProcessing(bool activitySuccessful) {
        // Both break flags are cleared first, so the next activity starts without a stale
        // cancellation.
        shouldBreakActionListCoroutine = false;
        shouldBreakTimedActivity = false;

        ResetEmployeeActivity(EmployeeModel.currentActivity, activitySuccessful);

        // A cooldown needs two consecutive failures of the same activity. Example: Work fails, so
        // justNowFailedActivity becomes Work. If the next Work attempt also fails, Work is added
        // to recentlyFailedActivities and the marker clears. A success, or a failure of a
        // different activity in between, replaces the marker, so an isolated failure never starts
        // a cooldown.
        if (!activitySuccessful) {
            Think("I had to cancel " + Utils.ConvertEnumStringToReadableString(EmployeeModel.currentActivity.ToString().ToLower()) + " because of " + breakActionListReason + ".");

            if (EmployeeModel.justNowFailedActivity == EmployeeModel.currentActivity) {
                AddActivityAsRecentlyFailed(EmployeeModel.currentActivity);
                EmployeeModel.justNowFailedActivity = Enums.EmployeeActivity.Empty;

            } else {
                EmployeeModel.justNowFailedActivity = EmployeeModel.currentActivity;
            }

        } else {
            EmployeeModel.justNowFailedActivity = Enums.EmployeeActivity.Empty;
        }

        // The activity and its remaining descriptions are cleared and the pose is reset with
        // StandUp. isOccupied is released last, so the dispatcher picks a new activity on its next
        // pass.
        EmployeeModel.currentActivity = Enums.EmployeeActivity.Empty;
        EmployeeModel.currentActionDescriptionList.Clear();
        animationManager.StandUp();
        EmployeeModel.isOccupied = false;
    }

    /// <summary>
    /// Generates the action list for the current activity.
    /// </summary>
    private void GenerateActionList() {
        // Previous descriptions are cleared first, so a list never mixes steps from two
        // activities.
        EmployeeModel.currentActionDescriptionList.Clear();

        // Any activity other than Wander, StandStill and Rest ends the staff-room stay, clearing
        // the room reference before the new list is built.
        if (EmployeeModel.currentActivity != Enums.EmployeeActivity.Wander &&
            EmployeeModel.currentActivity != Enums.EmployeeActivity.StandStill &&
            EmployeeModel.currentActivity != Enums.EmployeeActivity.Rest && 
            EmployeeModel.isAtStaffRoom) {
            ResetEmployeeStaffRoom();
        }

        switch (EmployeeModel.currentActivity) {
            // Deboarding is two steps: leave the vehicle, then move to the transit structure's
            // deboarding point.
            case Enums.EmployeeActivity.DeboardTransport:
                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.DeboardTransportationVehicle);
                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.MoveToTransitStructureControllerDeboarding);
                break;

            case Enums.EmployeeActivity.GoToStaffRoom:
                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.MoveToStaffRoom);
                break;

            // PassSecurity always has three queue steps and four metal detector steps. When the
            // employee carries an asset in an Unspecified container, bag steps are added around
            // the metal detector: drop the bag at the X-ray before it and pick it up after it.
            case Enums.EmployeeActivity.PassSecurity:
                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.InitiatePassSecurity);
                EmployeeModel.currentActionDescriptionList.AddRange(GenerateQueueActionList(Enums.ItemType.SecurityStation));

                if (IsCarryingAssetByContainer(Enums.DeliveryContainerType.Unspecified)) {
                    EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.WaitForXRayDropBagPointAvailability);
                    EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.MoveToXRayDropBagPoint);
                    EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.DropBagAtXRay);
                }

                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.WaitForMetalDetectorAvailability);
                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.GoToMetalDetectorEntryPoint);
                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.EnterMetalDetector);
                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.MoveThroughMetalDetector);

                if (IsCarryingAssetByContainer(Enums.DeliveryContainerType.Unspecified)) {
                    EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.MoveToXRayBagPickUpPoint);
                    EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.PickUpBagAtXRay);
                }

                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.LeaveSecurity);
                break;

            // Five task types skip site occupancy, precise positioning and waiting for the start
            // time. For example, FloorCleaning gives MoveToJobTaskLocation, Work and FinishWork,
            // while ServiceRound gives all six steps. currentJobTask must be resolvable here,
            // because its type is read without a null check.
            case Enums.EmployeeActivity.Work:
                SetCurrentJobTask();
                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.MoveToJobTaskLocation);

                if (currentJobTask.employeeJobTaskType != Enums.EmployeeJobTaskType.ObjectMaintenance &&
                    currentJobTask.employeeJobTaskType != Enums.EmployeeJobTaskType.ObjectCleaning &&
                    currentJobTask.employeeJobTaskType != Enums.EmployeeJobTaskType.FloorCleaning &&
                    currentJobTask.employeeJobTaskType != Enums.EmployeeJobTaskType.RescureTransportableAsset &&
                    currentJobTask.employeeJobTaskType != Enums.EmployeeJobTaskType.RemoveTransportableAsset) {
                    EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.WaitForJobSiteOccupancy);
                    EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.AdjustJobTaskLocationPositioning);
                    EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.WaitForWorkToStart);
                }

                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.Work);
                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.FinishWork);
                
                break;

            case Enums.EmployeeActivity.Rest:
                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.MoveToRestingItem);
                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.AdjustRestingItemPositioning);
                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.Rest);
                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.LeaveRestingItem);
                break;

            case Enums.EmployeeActivity.Wander:
                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.Wander);
                break;

            case Enums.EmployeeActivity.StandStill:
                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.StandStill);
                break;

            // Leaving the secure zone goes to the exit's entry point, moves through the exit, then
            // clears the exit area.
            case Enums.EmployeeActivity.LeaveSecureZone:
                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.MoveToSecureZoneExitEntryPoint);
                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.MoveThroughSecureZoneExit);
                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.LeaveSecureZoneExitArea);
                break;

            // Leaving the airport moves to the transit structure's boarding point, waits for a
            // vehicle and boards it.
            case Enums.EmployeeActivity.LeaveAirport:
                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.MoveToTransitStructureControllerBoardingPoint);
                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.WaitForTransportationVehicle);
                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.BoardTransportationVehicle);
                break;
        }
    }

    /// <summary>
    /// Converts action list description to actions.
    /// </summary>
    private void ConvertDescriptionsToActions() {
        // Every slot is cleared first, so coroutines from an earlier, longer list cannot run after
        // the new descriptions. Slots beyond the new count stay empty.
        for (int i = 0; i < actionList.Count; i++) {
            actionList[i].coroutineAction = null;
            actionList[i].directAction = null;
        }

        // Calling an iterator method only creates its IEnumerator; none of its code runs until
        // ProcessActionList starts it. A fresh enumerator is made per activity because a finished
        // one cannot be replayed. employeeAction is stored as well, so RestartStaticQueueing can
        // find queue steps by type.
        for (int i = 0; i < EmployeeModel.currentActionDescriptionList.Count; i++) {
            actionList[i].employeeAction = EmployeeModel.currentActionDescriptionList[i];
            switch (EmployeeModel.currentActionDescriptionList[i]) {
                case Enums.EmployeeAction.MoveToQueueEntryPoint:
                    actionList[i].coroutineAction = MoveToQueueEntryPoint();
                    break;
                case Enums.EmployeeAction.EnterQueue:
                    actionList[i].coroutineAction = EnterQueue();
                    break;
                case Enums.EmployeeAction.MoveThroughStaticQueue:
                    actionList[i].coroutineAction = MoveThroughStaticQueue();
                    break;
                case Enums.EmployeeAction.MoveThroughDynamicQueue:
                    actionList[i].coroutineAction = MoveThroughDynamicQueue();
                    break;
                case Enums.EmployeeAction.WaitForInteractionPoint:
                    actionList[i].coroutineAction = WaitForDeskInteractionPoint();
                    break;
                case Enums.EmployeeAction.InteractWithDesk:
                    actionList[i].coroutineAction = InteractWithDesk();
                    break;
                case Enums.EmployeeAction.LeaveQueue:
                    actionList[i].coroutineAction = LeaveQueue();
                    break;
                case Enums.EmployeeAction.DeboardTransportationVehicle:
                    actionList[i].coroutineAction = DeboardTransportationVehicle();
                    break;
                case Enums.EmployeeAction.MoveToTransitStructureControllerDeboarding:
                    actionList[i].coroutineAction = MoveToTransitStructureControllerDeboarding();
                    break;
                case Enums.EmployeeAction.MoveToStaffRoom:
                    actionList[i].coroutineAction = MoveToStaffRoom();
                    break;
                // InitiatePassSecurity is the only action bound as a direct call. The method group
                // is stored, not invoked, and ProcessActionList calls it synchronously.
                case Enums.EmployeeAction.InitiatePassSecurity:
                    actionList[i].directAction = InitiatePassSecurity;
                    break;
                case Enums.EmployeeAction.WaitForXRayDropBagPointAvailability:
                    actionList[i].coroutineAction = WaitForXRayDropBagPointAvailability();
                    break;
                case Enums.EmployeeAction.MoveToXRayDropBagPoint:
                    actionList[i].coroutineAction = GoToXRayDropBagPoint();
                    break;
                case Enums.EmployeeAction.DropBagAtXRay:
                    actionList[i].coroutineAction = DropBagAtXRay();
                    break;
                case Enums.EmployeeAction.WaitForMetalDetectorAvailability:
                    actionList[i].coroutineAction = WaitForMetalDetectorAvailability();
                    break;
                case Enums.EmployeeAction.GoToMetalDetectorEntryPoint:
                    actionList[i].coroutineAction = GoToMetalDetectorEntryPoint();
                    break;
                case Enums.EmployeeAction.EnterMetalDetector:
                    actionList[i].coroutineAction = EnterMetalDetector();
                    break;
                case Enums.EmployeeAction.MoveThroughMetalDetector:
                    actionList[i].coroutineAction = GoThroughMetalDetector();
                    break;
                case Enums.EmployeeAction.MoveToXRayBagPickUpPoint:
                    actionList[i].coroutineAction = GoToXRayBagPickUpPoint();
                    break;
                case Enums.EmployeeAction.PickUpBagAtXRay:
                    actionList[i].coroutineAction = PickUpBagAtXRay();
                    break;
                case Enums.EmployeeAction.LeaveSecurity:
                    actionList[i].coroutineAction = LeaveSecurity();
                    break;
                case Enums.EmployeeAction.MoveToJobTaskLocation:
                    actionList[i].coroutineAction = GoToJobTaskLocation();
                    break;
                case Enums.EmployeeAction.WaitForJobSiteOccupancy:
                    actionList[i].coroutineAction = WaitForJobSiteOccupancy();
                    break;
                case Enums.EmployeeAction.AdjustJobTaskLocationPositioning:
                    actionList[i].coroutineAction = AdjustJobTaskLocationPositioning();
                    break;
                case Enums.EmployeeAction.WaitForWorkToStart:
                    actionList[i].coroutineAction = WaitForWorkToStart();
                    break;
                case Enums.EmployeeAction.Work:
                    actionList[i].coroutineAction = Work();
                    break;
                case Enums.EmployeeAction.FinishWork:
                    actionList[i].coroutineAction = FinishWork();
                    break;
                case Enums.EmployeeAction.Wander:
                    actionList[i].coroutineAction = Wander();
                    break;
                case Enums.EmployeeAction.StandStill:
                    actionList[i].coroutineAction = StandStill();
                    break;
                case Enums.EmployeeAction.MoveToRestingItem:
                    actionList[i].coroutineAction = GoToRestingItem();
                    break;
                case Enums.EmployeeAction.AdjustRestingItemPositioning:
                    actionList[i].coroutineAction = AdjustRestingItemPositioning();
                    break;
                case Enums.EmployeeAction.Rest:
                    actionList[i].coroutineAction = Rest();
                    break;
                case Enums.EmployeeAction.LeaveRestingItem:
                    actionList[i].coroutineAction = LeaveRestingItem();
                    break;
                case Enums.EmployeeAction.MoveToSecureZoneExitEntryPoint:
                    actionList[i].coroutineAction = MoveToSecureZoneExitEntryPoint();
                    break;
                case Enums.EmployeeAction.MoveThroughSecureZoneExit:
                    actionList[i].coroutineAction = MoveThroughSecureZoneExit();
                    break;
                case Enums.EmployeeAction.LeaveSecureZoneExitArea:
                    actionList[i].coroutineAction = LeaveSecureZoneExitArea();
                    break;
                case Enums.EmployeeAction.MoveToTransitStructureControllerBoardingPoint:
                    actionList[i].coroutineAction = MoveToTransitStructureControllerBoardingPoint();
                    break;
                case Enums.EmployeeAction.WaitForTransportationVehicle:
                    actionList[i].coroutineAction = WaitForTransportationVehicle();
                    break;
                case Enums.EmployeeAction.BoardTransportationVehicle:
                    actionList[i].coroutineAction = BoardTransportationVehicle();
                    break;
            }
        }
    }

    /// <summary>
    /// Checks whether an interaction dependency exists that should cause an action list processing cancelation.
    /// </summary>
    /// <returns>The object dependency check validation.</returns>
    private InteractionDependencyValidationData InteractionObjectDependencyIssueFound() {
        // Each check starts with no dependency and null checking on. Activity cases below may turn
        // null checking off.
        dependencyObject = null;
        nullCheckWithDependencyObject = true;

        tempInteractionDependencyValidationData.interactionDependencyIssueFound = false;
        tempInteractionDependencyValidationData.interactionDependencyIssueMessage = string.Empty;

        // When a job task is claimed but not yet resolved, it is re-resolved. A missing task, one
        // flagged shouldBeRemoved, or a flight task whose flight lookup returns null is reported
        // immediately, without running the activity switch.
        if (EmployeeModel.isPerformingJobTask && currentJobTask == null) {
            SetCurrentJobTask();

            if (currentJobTask == null || currentJobTask.shouldBeRemoved) {
                if (currentJobTask == null) {
                    tempInteractionDependencyValidationData.interactionDependencyIssueMessage = "job task is null";

                } else if (currentJobTask.shouldBeRemoved) {
                    tempInteractionDependencyValidationData.interactionDependencyIssueMessage = "job task shoudl be removed";
                }

                tempInteractionDependencyValidationData.interactionDependencyIssueFound = true;
                return tempInteractionDependencyValidationData;
            }

            if (currentJobTask.isFlightJobTask) {
                SetCurrentJobTaskFlight();

                if (currentJobTaskFlight == null) {
                    tempInteractionDependencyValidationData.interactionDependencyIssueFound = true;
                    tempInteractionDependencyValidationData.interactionDependencyIssueMessage = "flight dissapeared";
                    return tempInteractionDependencyValidationData;
                }
            }
        }
            
        // Each case sets its failure message first and then resolves its dependency: from a stored
        // reference ID through a Set method, or through a fresh Get search when no ID is stored.
        // The message is used only if the final check finds an issue.
        switch (EmployeeModel.currentActivity) {
            case Enums.EmployeeActivity.DeboardTransport:
            case Enums.EmployeeActivity.LeaveAirport:
                tempInteractionDependencyValidationData.interactionDependencyIssueMessage = "could not find transit structure";

                if (currentTransitStructure == null && !EmployeeModel.currentTransitStructureReferenceID.Equals(string.Empty)) {
                    SetCurrentTransitStructureController();

                } else if (currentTransitStructure == null && EmployeeModel.currentTransitStructureReferenceID.Equals(string.Empty)) {
                    GetTransitStructure();
                }

                // For LeaveAirport, a transit structure that is found but not activated is treated
                // as missing, which cancels the activity with the transit message.
                if (EmployeeModel.currentActivity == Enums.EmployeeActivity.LeaveAirport && currentTransitStructure != null && !currentTransitStructure.isActivated) {
                    dependencyObject = null;

                } else {
                    dependencyObject = currentTransitStructure;
                }
                break;

            case Enums.EmployeeActivity.GoToStaffRoom:
                tempInteractionDependencyValidationData.interactionDependencyIssueMessage = "could not find staff room";

                if (currentRoom == null && !EmployeeModel.currentRoomReferenceID.Equals(string.Empty)) {
                    SetCurrentRoom();

                } else if (currentTransitStructure == null && EmployeeModel.currentRoomReferenceID.Equals(string.Empty)) {
                    GetRoom(Enums.RoomType.StaffRoom);
                }

                dependencyObject = currentRoom;
                break;

            case Enums.EmployeeActivity.PassSecurity:
                tempInteractionDependencyValidationData.interactionDependencyIssueMessage = "could not find a suitable security check-point";

                if (currentInteractionItem == null && !EmployeeModel.currentInteractionItemReferenceID.Equals(string.Empty)) {
                    SetCurrentSecurityStation();

                } else if (currentInteractionItem == null && EmployeeModel.currentInteractionItemReferenceID.Equals(string.Empty)) {
                    // With no stored station, the search starts from the job task's start location
                    // when a job task is being performed, and otherwise from the current room's
                    // position. A Vector3.zero origin means neither was found, so no search runs
                    // and the missing station fails the final check.
                    Vector3 sourcePosition = Vector3.zero;
                    tempFlightReferenceID = string.Empty;

                    if (EmployeeModel.isPerformingJobTask) {
                        SetCurrentJobTask();

                        if (currentJobTask != null) {
                            sourcePosition = currentJobTask.jobTaskLocationData.jobTaskStartLocation;
                        }

                    } else {
                        SetCurrentRoom();

                        if (currentRoom != null) {
                            sourcePosition = currentRoom.transform.position;
                        }
                    }

                    if (sourcePosition != Vector3.zero) {
                        GetSecurityStation(sourcePosition);
                    }
                }

                dependencyObject = currentInteractionItem;
                break;

            case Enums.EmployeeActivity.Work:
                tempInteractionDependencyValidationData.interactionDependencyIssueMessage = "could not find my work object";
                // Work depends on an object only when the task has a related physical object.
                // Other tasks turn null checking off, so a missing object can never cancel them.
                if (currentJobTask.jobTaskLocationData.hasRelatedPhysicalJobTaskObject) {
                    if (currentJobTaskObject == null) {
                        SetCurrentJobTaskObject();
                    }

                    dependencyObject = currentJobTaskObject;

                } else {
                    nullCheckWithDependencyObject = false;
                }
                break;

            case Enums.EmployeeActivity.Rest:
                tempInteractionDependencyValidationData.interactionDependencyIssueMessage = "could not find a seat";
                if (currentInteractionItem == null & !EmployeeModel.currentInteractionItemReferenceID.Equals(string.Empty)) {
                    SetCurrentInteractionItem();

                } else if (currentInteractionItem == null & EmployeeModel.currentInteractionItemReferenceID.Equals(string.Empty)) {
                    // At the staff room a random seat inside that room is chosen. Elsewhere the
                    // nearest seat is chosen, with no room restriction.
                    if (EmployeeModel.isAtStaffRoom) {
                        SetCurrentRoom();
                        GetInteractionItem(Enums.InteractionItemGroup.Seats, Enums.DistanceType.Random, currentRoom);

                    } else {
                        GetInteractionItem(Enums.InteractionItemGroup.Seats, Enums.DistanceType.Nearest, null);
                    }
                }

                dependencyObject = currentInteractionItem;
                break;

            case Enums.EmployeeActivity.Wander:
                tempInteractionDependencyValidationData.interactionDependencyIssueMessage = "could not move";
                // Wander depends on the current room only when one is stored. Without a stored
                // room it has no dependency at all.
                if (!EmployeeModel.currentRoomReferenceID.Equals(string.Empty)) {
                    SetCurrentRoom();
                    dependencyObject = currentRoom;

                } else if (EmployeeModel.currentRoomReferenceID.Equals(string.Empty)) {
                    nullCheckWithDependencyObject = false;
                }
                break;

            case Enums.EmployeeActivity.StandStill:
                tempInteractionDependencyValidationData.interactionDependencyIssueMessage = "stand still";
                nullCheckWithDependencyObject = false;
                break;

            case Enums.EmployeeActivity.LeaveSecureZone:
                tempInteractionDependencyValidationData.interactionDependencyIssueMessage = "could not find a suitable security exit";
                if (currentSecureZoneExit == null && !EmployeeModel.currentSecureZoneExitReferenceID.Equals(string.Empty)) {
                    SetCurrentSecureZoneExit();

                } else if (currentSecureZoneExit == null && EmployeeModel.currentSecureZoneExitReferenceID.Equals(string.Empty)) {
                    GetSecureZoneExit(PersonModel.permissions);
                }

                dependencyObject = currentSecureZoneExit;
                break;

            default:
                tempInteractionDependencyValidationData.interactionDependencyIssueFound = true;
                break;
        }

        // These two overrides apply to every activity. A current room that is neither activated
        // nor operated, or a desk dependency whose desk is not operated and does not tell queuers
        // to wait, blanks dependencyObject and replaces the message.
        if (currentRoom != null) {
            if (!currentRoom.isActivated && !currentRoom.isOperated) {
                tempInteractionDependencyValidationData.interactionDependencyIssueMessage = "room was not open";
                dependencyObject = null;
            }
        }

        if (EmployeeModel.currentInteractionItemGroupDependency == Enums.InteractionItemGroup.Desks && currentInteractionItem as DeskController != null) {
            if (!currentInteractionItem.isOperated && !(currentInteractionItem as DeskController).queuersShouldWait) {
                tempInteractionDependencyValidationData.interactionDependencyIssueMessage = "desk was not available";
                dependencyObject = null;
            }
        }

        // With null checking on, a missing object or one being deconstructed is an issue;
        // otherwise there is none. Example: GoToStaffRoom with an open staff room gives no issue.
        // The same room flagged deconstructionInProgress cancels the activity with the staff room
        // message.
        if (nullCheckWithDependencyObject) {
            if (dependencyObject == null) {
                tempInteractionDependencyValidationData.interactionDependencyIssueFound = true;

            } else if (dependencyObject.deconstructionInProgress) {
                tempInteractionDependencyValidationData.interactionDependencyIssueFound = true;

            } else {
                tempInteractionDependencyValidationData.interactionDependencyIssueFound = false;
            }

        } else {
            tempInteractionDependencyValidationData.interactionDependencyIssueFound = false;
        }
  
        return tempInteractionDependencyValidationData;
    }

    /// <summary>
    /// Perceives the time.
    /// </summary>
    private void PercieveTime() {
    }

    /// <summary>
    /// Perceives the world.
    /// </summary>
    private void PercieveWorld() {
        // Resting is a timed activity that is broken as soon as job demand appears.
        // JobTaskDemandExists is not a pure query: it may claim a task and store its ID, so the
        // interrupted rest leads into that task on the next choice.
        if (tempEmployeeModel.currentActivity == Enums.EmployeeActivity.Rest && isPerformingActivityByTimeMesaure && JobTaskDemandExists()) {
            shouldBreakTimedActivity = true;
        }

        // An employee who is fired or stops working has any timed activity broken on the next
        // dispatcher pass.
        if (!tempEmployeeModel.isHired || !tempEmployeeModel.isWorking) {
            shouldBreakTimedActivity = true;
        }
    }

    /// <summary>
    /// Whether there are any jobs that can be accomplished.
    /// </summary>
    protected bool JobTaskDemandExists() {
        // A task already referenced by ID takes precedence. If its lookup fails, the stale
        // reference is cleared and a new task is requested.
        tempJobTask = null;

        // First check current job tasks.
        if (!EmployeeModel.currentJobTaskReferenceID.Equals(string.Empty)) {
            tempJobTask = JobTaskController.Instance.GetJobTaskModelByReferenceID<JobTaskModelEmployee>(EmployeeModel.currentJobTaskReferenceID);
            
            if (tempJobTask != null) {
                EmployeeModel.isPerformingJobTask = true;
                Think("I already have a job to do.");
                return true;

            } else {
                ResetEmployeeJobTask();
            }
        }
  
        // The controller receives the employee's type, name, reference ID, position, distance
        // preference and walk speed. A returned task is claimed by storing its reference ID on the
        // model.
        tempJobTask = JobTaskController.Instance.GetAvailableJobTask(EmployeeModel.employeeType, EmployeeModel.fullName, GetPersonReferenceID(), transform.position, EmployeeModel.jobTaskDistanceRetrievalPreference, EmployeeModel.currentWalkSpeed);

        if (tempJobTask != null) {
            EmployeeModel.currentJobTaskReferenceID = tempJobTask.referenceID;
            EmployeeModel.isPerformingJobTask = true;
            Think("I've claimed a job.");
            return true;
        }

        // With no task found, isPerformingJobTask is cleared, so later dependency checks do not
        // try to resolve a job task.
        EmployeeModel.isPerformingJobTask = false;
        Think("I can't find anything to do!");
        return false;
    }

    #endregion
    #region Actions
    /// <summary>
    /// Performs the work.
    /// </summary>
    /// <param name="animateWork">Whether to animate work.</param>
    private void PerformWork(bool animateWork) {
        SimulateWorkEffects(animateWork, null, false, 0f, false, Vector3.zero, Color.white);
    }

    /// <summary>
    /// Performs the work.
    /// </summary>
    /// <param name="animateWork">Whether to animate work.</param>
    /// <param name="audioClip">Whether to play an audio.</param>
    /// <param name="workProgressPercentage">Work progress percentage.</param>
    /// <param name="effectPosition">Effect position.</param>
    /// <param name="effectColor">Effect color.</param>
    private void PerformWork(bool animateWork, AudioClip audioClip, float workProgressPercentage, Vector3 effectPosition, Color effectColor) {
        SimulateWorkEffects(animateWork, audioClip, true, workProgressPercentage, true, effectPosition, effectColor);
    }

    /// <summary>
    /// Simulates the work effect.
    /// </summary>
    /// <param name="animateWork">Whether to animate work.</param>
    /// <param name="audioClip">Audio clip to play.</param>
    private void SimulateWorkEffects(bool animateWork, AudioClip audioClip, bool showWorkProgression, float workProgressPercentage, bool simulateEffect, Vector3 effectPosition, Color effectColor) {
        // Every work tick adds 0.001 stress. Example: a generic Work loop that ticks once per
        // oneSecondWait for 100 ticks adds 0.1 stress.
        EmployeeModel.Stress += 0.001f;

        if (animateWork && EmployeeModel.HasTool || IsCarryingAssetByContainer(Enums.DeliveryContainerType.Tool) || EmployeeModel.employeeType == Enums.EmployeeType.AirportStaff) {
            animationManager.PerformWorkAnimation(GetEmployeeToolType());
        }
        
        // The short PerformWork overload passes no audio, no progress and no effect, so only
        // stress and the work animation apply.
        if (audioClip != null) {
            AudioController.Instance.PlayAudioClipAtPosition(transform.position, audioClip);
        }

        if (showWorkProgression) {
            progressBar.SetProgressBarPercentage(workProgressPercentage);
        }

        // The interaction effect is moved to the right hand before it is simulated with IsInside()
        // and the given color.
        if (simulateEffect) {
            interactionEffect.transform.position = rightHand.transform.position;
            interactionEffect.SimulateEffect(IsInside(), effectColor);
        }
    }

    #endregion
    #region Staff Room Activities 

    /// <summary>
    /// Goes to the staff workstation.
    /// </summary>
    private IEnumerator MoveToStaffRoom() {
        // The room is resolved from its stored ID, and the target is a random walkable position
        // inside it.
        SetCurrentRoom();
        Think("I'm going to a staff area.");
        yield return GoToPosition(Enums.MovementMethod.Path, Enums.MovementType.ExactTarget, (Vector3)currentRoom.GetRandomWalkableRoomPosition(), Vector3.zero, false);
    }
    #endregion
    #region Job Task Activities 

    /// <summary>
    /// Goes to job task location.
    /// </summary>
    private IEnumerator GoToJobTaskLocation() {
        // Carried assets are activated when heading to a task and deactivated again at the end of
        // FinishWork.
        ActivateDeactivateCarriedAssets(true);
        SetCurrentJobTask();

        // This guard opens each job-task step and is re-checked inside every waiting loop: the
        // task should be cancelled, or the employee is no longer hired. It raises the cancellation
        // flag and exits, and ProcessActionList stops before the next step.
        if (JobTaskController.Instance.ShouldCancelJobTask(currentJobTask, currentJobTaskObject) || !EmployeeModel.isHired) {
            CancelCurrentActivity("My services were no longer required.");
            yield break;
        }

        yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Path, Enums.MovementType.ExactTarget, currentJobTask.jobTaskLocationData.jobTaskStartLocation, Vector3.zero, false));
    }

    /// <summary>
    /// Waits for the job site occupancy.
    /// </summary>
    private IEnumerator WaitForJobSiteOccupancy() {
        SetCurrentJobTask();
        SetCurrentJobTaskObject();

        if (JobTaskController.Instance.ShouldCancelJobTask(currentJobTask, currentJobTaskObject) || !EmployeeModel.isHired) {
            CancelCurrentActivity("My services were no longer required.");
            yield break;
        }

        // Only interaction items are occupied. The interaction point matching the task's start
        // location is chosen and polled once per second while another person holds it, then
        // occupied under this person's reference ID. FinishWork releases the same index.
        if (currentJobTaskObject is InteractionItemModel) {
            EmployeeModel.currentInteractionPointIndex = (currentJobTaskObject as InteractionItemModel).GetInteractionPointIndexByVector(currentJobTask.jobTaskLocationData.jobTaskStartLocation);

            while ((currentJobTaskObject as InteractionItemModel).IsOccupiedByIndex(EmployeeModel.currentInteractionPointIndex, GetPersonReferenceID())) {
                if (JobTaskController.Instance.ShouldCancelJobTask(currentJobTask, currentJobTaskObject) || !EmployeeModel.isHired) {
                    CancelCurrentActivity("My services were no longer required.");
                    yield break;
                }

                yield return oneSecondWait;
            }

            (currentJobTaskObject as InteractionItemModel).OccupyByIndex(EmployeeModel.currentInteractionPointIndex, GetPersonReferenceID());
        }
    }

    /// <summary>
    /// Adjusts the job task location positioning to obtain maximum accuracy.
    /// </summary>
    private IEnumerator AdjustJobTaskLocationPositioning() {
        SetCurrentJobTask();

        if (JobTaskController.Instance.ShouldCancelJobTask(currentJobTask, currentJobTaskObject) || !EmployeeModel.isHired) {
            CancelCurrentActivity("My services were no longer required.");
            yield break;
        }

        // This step moves directly, using the task's start rotation, to refine the position
        // reached by the path-based approach in GoToJobTaskLocation.
        yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Direct, Enums.MovementType.ExactTarget, currentJobTask.jobTaskLocationData.jobTaskStartLocation, currentJobTask.jobTaskLocationData.jobTaskStartRotation, true));
    }

    /// <summary>
    /// Waits for work to start.
    /// </summary>
    private IEnumerator WaitForWorkToStart() {
        SetCurrentJobTask();

        if (currentJobTask != null) {
            // isStarted is set before waiting. The wait uses continuous game time: with startTime
            // 08:30 and current time 08:27 there are 3 minutes left, and the loop polls each
            // second until the difference is zero or negative. It cancels at once if the guard
            // trips.
            currentJobTask.isStarted = true;
            Think("I'm waiting for work to start.");
            TimeSpan timeUntilStart = currentJobTask.startTime - TimeController.Instance.GetCurrentContinuousTime();

            while (timeUntilStart.TotalMinutes > 0) {
                timeUntilStart = currentJobTask.startTime - TimeController.Instance.GetCurrentContinuousTime();

                if (JobTaskController.Instance.ShouldCancelJobTask(currentJobTask, currentJobTaskObject) || !EmployeeModel.isHired) {
                    CancelCurrentActivity("My services were no longer required.");
                    yield break;
                }

                yield return oneSecondWait;
            }

        } else {
            CancelCurrentActivity("My services were no longer needed.");
            yield break;
        }
    }

    /// <summary>
    /// Works on job task.
    /// </summary>
    private IEnumerator Work() {
        SetCurrentJobTask();
        SetCurrentJobTaskObject();

        if (JobTaskController.Instance.ShouldCancelJobTask(currentJobTask, currentJobTaskObject) || !EmployeeModel.isHired) {
            CancelCurrentActivity("My services were no longer required.");
            yield break;
        }

        Think("Working.");

        // Work proceeds when there is an object, or when the last dependency check turned null
        // checking off for a task without a physical object. Objects implementing
        // IEmployeeJobTaskObject are activated for this employee here and deactivated in
        // FinishWork.
        if (currentJobTaskObject != null || !nullCheckWithDependencyObject) {
            if (currentJobTaskObject != null) {
                if (currentJobTaskObject is IEmployeeJobTaskObject) {
                    ((IEmployeeJobTaskObject)currentJobTaskObject).ActivateDeactivateJobTaskObject(EmployeeModel, true);
                }
            }

            // Specialised task types delegate to their own coroutines, which Work awaits. All
            // other types use the generic timed loop below.
            if (currentJobTask.employeeJobTaskType == Enums.EmployeeJobTaskType.ObjectMaintenance) {
                yield return StartCoroutine(RepairObject());

            } else if (currentJobTask.employeeJobTaskType == Enums.EmployeeJobTaskType.ObjectCleaning || currentJobTask.employeeJobTaskType == Enums.EmployeeJobTaskType.FloorCleaning) {
                yield return StartCoroutine(CleanObject());
            
            } else if (currentJobTask.employeeJobTaskType == Enums.EmployeeJobTaskType.ServiceRound) {
                yield return StartCoroutine(StandServiceRound());
                // After service rounds and cargo bay work, the employee stops carrying any assets
                // of the Unspecified container type.
                StopCarryingAssetByContainerType(Enums.DeliveryContainerType.Unspecified, true, true);

            } else if (currentJobTask.employeeJobTaskType == Enums.EmployeeJobTaskType.CargoBayLoading || currentJobTask.employeeJobTaskType == Enums.EmployeeJobTaskType.CargoBayUnloading) {
                yield return StartCoroutine(CargoBayTransitWork());
                StopCarryingAssetByContainerType(Enums.DeliveryContainerType.Unspecified, true, true);

            } else if (currentJobTask.employeeJobTaskType == Enums.EmployeeJobTaskType.RescureTransportableAsset) {
                yield return StartCoroutine(RescueTransportableAsset());

            } else if (currentJobTask.employeeJobTaskType == Enums.EmployeeJobTaskType.RemoveTransportableAsset) {
                yield return StartCoroutine(RemoveTransportableAsset());
            
            } else {
                // The generic loop ticks once per second. It ends when a Continuous task reaches
                // its completion time, the task is completed, the object is no longer active
                // (ignored for FranchiseStaffing), or the employee is fired. Example: for a
                // Continuous task completing at 14:00, at 13:59 TotalMinutes is 1 and work
                // continues; at 14:00 it is 0 and the loop ends. Non-continuous tasks ignore the
                // clock.
                while (true) {
                    PerformWork(true);

                    tempTimeSpan = currentJobTask.completionTime - TimeController.Instance.GetCurrentContinuousTime();

                    if ((tempTimeSpan.TotalMinutes <= 0 && currentJobTask.occuranceType == Enums.JobTaskOccuranceType.Continuous) || 
                        currentJobTask.isCompleted || (!(currentJobTaskObject as IJobTaskObject).JobTaskObjectActive && currentJobTask.employeeJobTaskType != Enums.EmployeeJobTaskType.FranchiseStaffing) || !EmployeeModel.isHired) {
                        break;
                    }

                    yield return oneSecondWait;
                }
            }
        }
    }

    /// <summary>
    /// Finish work task.
    /// </summary>
    private IEnumerator FinishWork() {
        SetCurrentJobTask();
        SetCurrentJobTaskObject();

        // Deactivation and release of the interaction point happen only with a resolved object and
        // only for task types other than object cleaning and object maintenance.
        if (currentJobTask != null && currentJobTask.employeeJobTaskType != Enums.EmployeeJobTaskType.ObjectCleaning &&
            currentJobTask.employeeJobTaskType != Enums.EmployeeJobTaskType.ObjectMaintenance && currentJobTaskObject != null) {
            if (currentJobTaskObject is IEmployeeJobTaskObject) {
                ((IEmployeeJobTaskObject)currentJobTaskObject).ActivateDeactivateJobTaskObject(EmployeeModel, false);

                if (currentJobTaskObject is InteractionItemModel) {
                    (currentJobTaskObject as InteractionItemModel).ReleaseInteractionPoint((currentJobTaskObject as InteractionItemModel).GetInteractionPointByIndex(EmployeeModel.currentInteractionPointIndex), GetPersonReferenceID());
                }
            }
        }

        // Franchise staff stop working after one task, so the next dispatcher pass sends them out
        // of the secure zone or the airport.
        if (EmployeeModel.employeeType == Enums.EmployeeType.FranchiseStaff) {
            EmployeeModel.isWorking = false;
        }

        EmployeeModel.isAtJobTaskLocation = false;

        // When there was an object, the employee wanders before the task counts as finished.
        if (currentJobTaskObject != null) {
            yield return StartCoroutine(Wander());
        }

        Think("I have completed a job task!");
        ActivateDeactivateCarriedAssets(false);
    }

    #region Work Methods 

    /// <summary>
    /// Repairs the job task object.
    /// </summary>
    private IEnumerator RepairObject() {
        SetCurrentJobTask();
        SetCurrentJobTaskObject();
        Think("Why does this thing keep breaking down?!");
        // A single rotation, using the angle between the task's start location and the current
        // position, is awaited before repairing starts.
        yield return StartCoroutine(PerformSingleRotation(Utils.GetAngleFromPositions(currentJobTask.jobTaskLocationData.jobTaskStartLocation, transform.position)));

        while (true) {
            // Each one-second tick repairs by the skill multiplier and shows the condition
            // percentage on the progress bar, with a randomly chosen dust color for the effect.
            // When Condition equals 1f, the bar is hidden, the effect stops, and the object is
            // re-activated if shouldBeActivated is set.
            currentJobTaskObject.RepairObject(GetSkillMultiplier());
            PerformWork(true, null, currentJobTaskObject.GetConditionPercentage(), 
                currentJobTaskObject.GetRandomPositionWithinBorder(), Singleton<DataPlaceholderColors>.Instance.dustFilthTileColors[Utils.RandomRangeI(0, Singleton<DataPlaceholderColors>.Instance.dustFilthTileColors.Length - 1)]);

            yield return oneSecondWait;

            if (currentJobTaskObject.Condition == 1f) {
                progressBar.ToggleProgressBar(false);
                interactionEffect.StopSimulation();

                if (currentJobTaskObject.shouldBeActivated) {
                    currentJobTaskObject.ToggleActivation(true);
                }

                yield break;
            }
        }
    }

    /// <summary>
    /// Cleans the job task object.
    /// </summary>
    private IEnumerator CleanObject() {
        SetCurrentJobTask();
        SetCurrentJobTaskObject();
        Think("Not looking forward to cleaning this mess up.");

        // Only object cleaning turns toward the object; floor cleaning starts at once.
        if (currentJobTask.employeeJobTaskType == Enums.EmployeeJobTaskType.ObjectCleaning) {
            yield return StartCoroutine(PerformSingleRotation(Utils.GetAngleFromPositions(currentJobTask.jobTaskLocationData.jobTaskStartLocation, transform.position)));
        }

        while (true) {
            // ObjectCleaning applies skill-scaled cleaning and shows the object's cleanliness as
            // progress. FloorCleaning cleans the grid node at the start location once, shows full
            // progress, and exits after that single tick.
            if (currentJobTask.employeeJobTaskType == Enums.EmployeeJobTaskType.ObjectCleaning) {
                currentJobTaskObject.CleanObject(GetSkillMultiplier());
                tempPercentageCounter = currentJobTaskObject.GetCleanlinessPercentage();
                tempPosition = currentJobTaskObject.GetRandomPositionWithinBorder();

            } else if (currentJobTask.employeeJobTaskType == Enums.EmployeeJobTaskType.FloorCleaning) {
                GridController.Instance.GetPersonNodeFromPosition(currentJobTask.jobTaskLocationData.jobTaskStartLocation).Clean();
                tempPercentageCounter = 1f;
                tempPosition = currentJobTask.jobTaskLocationData.jobTaskStartLocation;
            }
            
            PerformWork(true, null, tempPercentageCounter, tempPosition,
                Singleton<DataPlaceholderColors>.Instance.waterFilthTileColors[Utils.RandomRangeI(0, Singleton<DataPlaceholderColors>.Instance.waterFilthTileColors.Length - 1)]);

            yield return oneSecondWait;

            if (currentJobTask.employeeJobTaskType == Enums.EmployeeJobTaskType.FloorCleaning || currentJobTaskObject.Cleanliness == 1f) {
                progressBar.ToggleProgressBar(false);
                interactionEffect.StopSimulation();
                yield break;
            }
        }
    }

    /// <summary>
    /// Performs a turnaround round.
    /// </summary>
    private IEnumerator StandServiceRound() {
        SetCurrentJobTask();
        SetCurrentJobTaskObject();
        SetCurrentJobTaskFlight();

        Think("Starting round.");
        StopCarryingAssetByContainerType(Enums.DeliveryContainerType.Tool, true, true);

        // The round polls each second while the stand offers no employee service points. If the
        // flight's turnaround completes during this wait, the round ends without any work.
        while ((currentJobTaskObject as StandModel).EmployeeServicePoints.Count <= 0) {
            Think("Waiting for aircraft.");

            if (currentJobTaskFlight.TurnaroundComplete) {
                yield break;
            }

            yield return oneSecondWait;
        }

        // Each pass takes one of three branches: deliver carried checked-in assets, fetch cargo
        // the stand can transfer, or service the aircraft at a service point. A veryShortWait
        // separates passes.
        while (true) {
            if (IsCarryingCheckedInAsset()) {
                tempTransformPosition = (currentJobTaskObject as StandModel).GetTransferPosition(true);

                // A missing transfer position falls back to the employee's own transform, so the
                // movement targets the spot where it already stands.
                if (tempTransformPosition == null) {
                    tempTransformPosition = transform;
                }

                Think("Going to transfer a bag.");

                yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Path, Enums.MovementType.ExactTarget, tempTransformPosition.position, tempTransformPosition.eulerAngles, true));

                // One asset is handed over per randomShortWait. This continues until nothing is
                // carried or no Unspecified-container asset is found.
                while (GetNumberOfCarriedAssets() > 0) {
                    tempTransitAsset = GetCarriedAssetByContainer(Enums.DeliveryContainerType.Unspecified) as TransportableAssetController;

                    if (tempTransitAsset != null) {
                        StopCarryingAssetByReferenceID(tempTransitAsset.GetAssetReferenceID(), true, false);
                        (currentJobTaskObject as StandModel).TransferCargo(tempTransitAsset);
                        PerformWork(false);

                    } else {
                        break;
                    }

                    yield return randomShortWait;
                }

            } else if ((currentJobTaskObject as StandModel).CanTransferCargo()) {
                // The tool is put away before picking up cargo.
                StopCarryingAssetByContainerType(Enums.DeliveryContainerType.Tool, true, true);

                tempTransformPosition = (currentJobTaskObject as StandModel).GetTransferPosition(false);

                if (tempTransformPosition == null) {
                    tempTransformPosition = transform;
                }

                Think("Going to get a bag.");

                yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Path, Enums.MovementType.ExactTarget, tempTransformPosition.position, tempTransformPosition.eulerAngles, true));

                // Picks up at most three assets. It stops at three, when CanCarryAsset is false,
                // or when the stand offers no more cargo.
                while (CanCarryAsset() && GetNumberOfCarriedAssets() < 3) {
                    tempTransitAsset = (currentJobTaskObject as StandModel).GetCargoToTransfer(transform.position, GetPossibleCarryingPositions());

                    if (tempTransitAsset != null) {
                        StartCarryAsset(tempTransitAsset, false, true);
                        PerformWork(false);

                    } else {
                        break;
                    }

                    yield return randomShortWait;
                }

            } else {
                // Servicing needs the tool, so it is regenerated if an earlier branch put it away.
                if (!IsCarryingAssetByContainer(Enums.DeliveryContainerType.Tool)) {
                    GenerateTool(true);
                }

                currentInteractionPoint = (currentJobTaskObject as StandModel).GetRandomAvailableEmployeeServicePoint();

                if (currentInteractionPoint == null || currentJobTaskFlight == null) {
                    yield break;
                }

                Think("Going to a service point.");
                yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Path, Enums.MovementType.NearTarget, currentInteractionPoint.position, currentInteractionPoint.eulerAngles, true));
                (currentJobTaskObject as StandModel).ServiceAircraft(GetSkillMultiplier());
                PerformWork(true);

                yield return threeSecondWait;

                // The round ends once unloading, loading, ramp service and turnaround service are
                // all complete and at most 15 minutes remain before completion. Example: with
                // completion at 11:00, at 10:50 there are 10 minutes left and the round can end;
                // at 10:40 there are 20 and servicing continues.
                tempTimeSpan = currentJobTask.completionTime - TimeController.Instance.GetCurrentContinuousTime();

                if (currentJobTaskFlight == null) {
                    yield break;
                }

                if ((currentJobTaskFlight as CommercialFlightModel).cargoUnloadingFromAircraftCompleted &&
                (currentJobTaskFlight as CommercialFlightModel).cargoLoadingToAircraftCompleted &&
                    (currentJobTaskFlight as CommercialFlightModel).rampAgentServiceCompleted &&
                    tempTimeSpan.TotalMinutes <= 15 &&
                    currentJobTaskFlight.TurnaroundServiceComplete) {
                    yield break;
                }
            }

            yield return veryShortWait;
        }
    }

    /// <summary>
    /// Repairs the aircraft.
    /// </summary>
    private IEnumerator RepairAircraft() {
        while (true) {

            yield return null;
        }
    }

    /// <summary>
    /// Handles the work at a cargo bay.
    /// </summary>
    /// <returns>The transit work.</returns>
    private IEnumerator CargoBayTransitWork() {
        // Three states per pass: carrying cargo means delivering it; otherwise, if the bay can
        // transfer cargo, fetching up to three assets; otherwise idling at the task's start
        // location. isInIdlePosition records whether the employee is standing at that idle spot.
        SetCurrentJobTask();
        SetCurrentJobTaskObject();
        isInIdlePosition = false;

        StopCarryingAssetByContainerType(Enums.DeliveryContainerType.Tool, true, true);

        while (true) {
            if (GetNumberOfCarriedAssets() > 0) {
                tempTransitAsset = GetCarriedAssetByContainer(Enums.DeliveryContainerType.Unspecified) as TransportableAssetController;

                tempTransformPosition = (currentJobTaskObject as CargoBayController).GetTransferPosition(currentJobTask.flightJobTaskDirection, true);

                // For arrivals the employee steps directly to the node 1 unit in front of the
                // transfer position; for departures, to the position itself. With no transfer
                // position, nothing happens this pass and the loop retries next frame.
                if (tempTransformPosition != null) {
                    switch (currentJobTask.flightJobTaskDirection) {
                        case Enums.TravelDirection.Arrival:
                            yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Direct, Enums.MovementType.ExactTarget, Utils.GetNearestNodePositionInFront(tempTransformPosition, 1f), tempTransformPosition.eulerAngles, true));
                            break;

                        case Enums.TravelDirection.Departure:
                            yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Direct, Enums.MovementType.ExactTarget, tempTransformPosition.position, tempTransformPosition.eulerAngles, true));
                            break;
                    }

                    isInIdlePosition = false;

                    while (GetNumberOfCarriedAssets() > 0) {
                        tempTransitAsset = GetCarriedAssetByContainer(Enums.DeliveryContainerType.Unspecified) as TransportableAssetController;

                        if (tempTransitAsset != null) {
                            StopCarryingAssetByReferenceID(tempTransitAsset.GetAssetReferenceID(), true, false);

                            // Arrivals unload each carried bag into the bay and departures load
                            // it, one per randomVeryShortWait.
                            if (currentJobTask.flightJobTaskDirection == Enums.TravelDirection.Arrival) {
                                (currentJobTaskObject as CargoBayController).UnloadCargo(tempTransitAsset as BagController);
                                PerformWork(false);

                            } else if (currentJobTask.flightJobTaskDirection == Enums.TravelDirection.Departure) {
                                (currentJobTaskObject as CargoBayController).LoadCargo(tempTransitAsset as BagController);
                                PerformWork(false);
                            }

                            yield return randomVeryShortWait;

                        } else {
                            break;
                        }
                    }
                }

            } else if ((currentJobTaskObject as CargoBayController).CanTransferCargo(currentJobTask.flightJobTaskDirection)) {
                tempTransformPosition = (currentJobTaskObject as CargoBayController).GetTransferPosition(currentJobTask.flightJobTaskDirection, false);

                if (tempTransformPosition == null) {
                    tempTransformPosition = transform;
                }

                // From the idle spot the employee paths to the transfer position. Otherwise it is
                // already near the bay and steps directly to the node in front.
                if (isInIdlePosition) {
                    yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Path, Enums.MovementType.ExactTarget, tempTransformPosition.position, tempTransformPosition.eulerAngles, true));
                    isInIdlePosition = false;

                } else {
                    yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Direct, Enums.MovementType.ExactTarget, Utils.GetNearestNodePositionInFront(tempTransformPosition, 1f), tempTransformPosition.eulerAngles, true));
                }

                // The transfer check is repeated after moving, because the bay's state may have
                // changed while walking.
                if ((currentJobTaskObject as CargoBayController).CanTransferCargo(currentJobTask.flightJobTaskDirection)) {
                    while (CanCarryAsset() && GetNumberOfCarriedAssets() < 3) {
                        tempTransitAsset = (currentJobTaskObject as CargoBayController).GetCargoToTransfer(currentJobTask.flightJobTaskDirection, transform.position, GetPossibleCarryingPositions());

                        if (tempTransitAsset != null) {
                            StartCarryAsset(tempTransitAsset, false, true);
                            PerformWork(false);

                        } else {
                            break;
                        }

                        yield return randomVeryShortWait;
                    }
                }

            } else {
                // Entering idle takes a path move and then a direct move to the task's start
                // location and rotation, and sets isInIdlePosition. While idle, the employee does
                // one small work tick per second. The end condition is checked only in this
                // branch, so an employee carrying cargo finishes delivering first.
                if (!isInIdlePosition) {
                    yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Path, Enums.MovementType.ExactTarget, currentJobTask.jobTaskLocationData.jobTaskStartLocation, currentJobTask.jobTaskLocationData.jobTaskStartRotation, true));
                    yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Direct, Enums.MovementType.ExactTarget, currentJobTask.jobTaskLocationData.jobTaskStartLocation, currentJobTask.jobTaskLocationData.jobTaskStartRotation, true));
                    isInIdlePosition = true;

                } else {
                    PerformWork(false);
                    yield return Utils.oneSecondWait;
                }

                tempTimeSpan = currentJobTask.completionTime - TimeController.Instance.GetCurrentContinuousTime();

                if (tempTimeSpan.TotalMinutes <= 0 || currentJobTask.isCompleted) {
                    yield break;
                }
            }

            // Passes are separated by one frame.
            yield return null;
        }
    }

    /// <summary>
    /// Rescues the transit asset.
    /// </summary>
    private IEnumerator RescueTransportableAsset() {
        SetCurrentJobTask();
        SetCurrentJobTaskObject();

        yield return null;
    }

    /// <summary>
    /// Removes the transportable asset.
    /// </summary>
    private IEnumerator RemoveTransportableAsset() {
        SetCurrentJobTask();

        // The asset is looked up from the first object reference ID. After a one-second wait, if
        // it was found, it is removed from the airport's asset list and its object is returned to
        // the pool.
        TransportableAssetController tempAsset = AirportController.Instance.GetAssetByReferenceID(currentJobTask.jobTaskLocationData.jobTaskObjectReferenceIDs[0]) as TransportableAssetController;
        yield return Utils.oneSecondWait;

        if (tempAsset != null) {
            AirportController.Instance.RemoveFromAssetList(tempAsset);
            ObjectPoolController.Instance.RestoreObjectToPool(tempAsset.gameObject);
        }
    }
    #endregion
    #endregion
    #region Generic Activities

    /// <summary>
    /// Get a random wait activity for idle employees.
    /// </summary>
    /// <returns>The random wait activity.</returns>
    private Enums.EmployeeActivity GetRandomWaitActivity() {
        // Rest is tried first, and only when it is off cooldown. A second roll picks StandStill,
        // and Wander is the fallback when both rolls fail.
        if (Utils.ChanceOccured(0.25f) && ActivityNotRecentlyFailed(Enums.EmployeeActivity.Rest)) {
            return Enums.EmployeeActivity.Rest;
        }

        if (Utils.ChanceOccured(0.85f)) {
            return Enums.EmployeeActivity.StandStill;
        } 

        return Enums.EmployeeActivity.Wander;
    }

    #endregion
    #region Setters & Class Specific Getters

    /// <summary>
    /// Sets the current job task.
    /// </summary>
    private void SetCurrentJobTask() {
        // Resolves the task from the stored reference ID. Callers treat a null result as no
        // current task.
        currentJobTask = JobTaskController.Instance.GetJobTaskModelByReferenceID<JobTaskModelEmployee>(EmployeeModel.currentJobTaskReferenceID);
    }

    /// <summary>
    /// Sets the current job task object.
    /// </summary>
    private void SetCurrentJobTaskObject() {
        // The object is taken from the first entry of jobTaskObjectReferenceIDs, so that list must
        // not be empty. When the task is null, currentJobTaskObject keeps its previous value.
        SetCurrentJobTask();

        if (currentJobTask != null) {
            currentJobTaskObject = BuildingController.Instance.GetObjectByReferenceID<PlaceableObject>(currentJobTask.jobTaskLocationData.jobTaskObjectReferenceIDs[0]);
        }
    }

    /// <summary>
    /// Sets the current job task flight.
    /// </summary>
    private void SetCurrentJobTaskFlight() {
        SetCurrentJobTask();

        // The flight is looked up by the task's businessObjectReferenceID. When the task is null,
        // currentJobTaskFlight keeps its previous value.
        if (currentJobTask != null) {
            currentJobTaskFlight = AirTrafficController.Instance.GetFlightByReferenceID(currentJobTask.businessObjectReferenceID);
        }
    }

    /// <summary>
    /// Sets the employee graphic sprites.
    /// </summary>
    private void SetEmployeeGraphicSprites() {
        // The base person sprites are applied first. Every type starts with white clothes and the
        // default photo clothes, and the switch then overrides them.
        SetPersonGraphicSprites();

        #region Employees

        // First set the default colors for some employees.
        Color clothesColor = Singleton<DataPlaceholder>.Instance.whiteColor;
        photoCloths = Singleton<DataPlaceholderPerson>.Instance.personPhotoClothesNonColorableMale[1];

        // Then add special colors and graphics
        switch (EmployeeModel.employeeType) {
            case Enums.EmployeeType.Contractor:

                break;


            // employeeClothesIndex selects both the clothes color and the torso sprite, so it must
            // be a valid index into both arrays.
            case Enums.EmployeeType.AirportStaff:
                clothesColor = Singleton<DataPlaceholderPerson>.Instance.personColorsForNonColorable[EmployeeModel.employeeClothesIndex];

                torso.sprite = Singleton<DataPlaceholderPerson>.Instance.personTopDownClothesNonColorable[EmployeeModel.employeeClothesIndex];
                torso.color = Color.white;

                rightUpperArm.color = clothesColor;
                rightUnderArm.color = clothesColor;
                leftUpperArm.color = clothesColor;
                leftUnderArm.color = clothesColor;

                leftUpperLeg.color = clothesColor;
                rightUpperLeg.color = clothesColor;
                leftLowerLeg.color = clothesColor;
                rightLowerLeg.color = clothesColor;
                break;

            // Security.
            case Enums.EmployeeType.Security:
                clothesColor = Singleton<DataPlaceholder>.Instance.darkBlueColor;

                torso.sprite = Singleton<DataPlaceholderPerson>.Instance.securityEmployeeClothes[EmployeeModel.employeeClothesIndex];
                torso.color = Color.white;

                rightUpperArm.color = clothesColor;
                rightUnderArm.color = clothesColor;
                leftUpperArm.color = clothesColor;
                leftUnderArm.color = clothesColor;

                leftUpperLeg.color = Color.black;
                rightUpperLeg.color = Color.black;
                leftLowerLeg.color = Color.black;
                rightLowerLeg.color = Color.black;
                break;

            // Janitor.
            case Enums.EmployeeType.Janitor:
                torso.color = Singleton<DataPlaceholder>.Instance.orangeColor;
                rightUpperArm.color = Singleton<DataPlaceholder>.Instance.darkGreenColor;
                rightUnderArm.color = Singleton<DataPlaceholder>.Instance.darkGreenColor;
                leftUpperArm.color = Singleton<DataPlaceholder>.Instance.darkGreenColor;
                leftUnderArm.color = Singleton<DataPlaceholder>.Instance.darkGreenColor;

                leftUpperLeg.color = Singleton<DataPlaceholder>.Instance.darkGreenColor;
                rightUpperLeg.color = Singleton<DataPlaceholder>.Instance.darkGreenColor;
                leftLowerLeg.color = Singleton<DataPlaceholder>.Instance.darkGreenColor;
                rightLowerLeg.color = Singleton<DataPlaceholder>.Instance.darkGreenColor;
                break;

            // ServiceTechnician.
            case Enums.EmployeeType.ServiceTechnician:
                torso.color = Singleton<DataPlaceholder>.Instance.darkGreyColor;
                rightUpperArm.color = Singleton<DataPlaceholder>.Instance.darkGreyColor;
                rightUnderArm.color = Singleton<DataPlaceholder>.Instance.darkGreyColor;
                leftUpperArm.color = Singleton<DataPlaceholder>.Instance.darkGreyColor;
                leftUnderArm.color = Singleton<DataPlaceholder>.Instance.darkGreyColor;

                leftUpperLeg.color = Singleton<DataPlaceholder>.Instance.darkGreyColor;
                rightUpperLeg.color = Singleton<DataPlaceholder>.Instance.darkGreyColor;
                leftLowerLeg.color = Singleton<DataPlaceholder>.Instance.darkGreyColor;
                rightLowerLeg.color = Singleton<DataPlaceholder>.Instance.darkGreyColor;

                headWear.sprite = Singleton<DataPlaceholder>.Instance.contractorHelmet;
                headWear.color = Singleton<DataPlaceholder>.Instance.yellowColor;
                break;

            // Ramp agents have their clothes index forced to 0 on the model, overwriting any
            // stored value. headWearIndex selects their head wear.
            case Enums.EmployeeType.RampAgent:
                EmployeeModel.employeeClothesIndex = 0;

                torso.sprite = Singleton<DataPlaceholderPerson>.Instance.rampEmployeeClothes[EmployeeModel.employeeClothesIndex];

                leftUpperArm.color = Singleton<DataPlaceholderPerson>.Instance.rampEmployeeColors[EmployeeModel.employeeClothesIndex];
                rightUpperArm.color = Singleton<DataPlaceholderPerson>.Instance.rampEmployeeColors[EmployeeModel.employeeClothesIndex];

                headWear.sprite = Singleton<DataPlaceholderPerson>.Instance.rampEmployeeHeadWear[EmployeeModel.headWearIndex];
                break;

            // Management levels.
            case Enums.EmployeeType.CEO:
            case Enums.EmployeeType.CFO:
            case Enums.EmployeeType.CIO:
            case Enums.EmployeeType.COO:
            case Enums.EmployeeType.HRDirector:
            case Enums.EmployeeType.ProcurementDirector:
            case Enums.EmployeeType.StrategyDirector:
            case Enums.EmployeeType.CorporateAffairsDirector:
            case Enums.EmployeeType.GeneralCounsel:
                // All management types share one look: a shirt color and a torso sprite chosen by
                // employeeClothesIndex, with arms and legs in the shirt color.
                clothesColor = Singleton<DataPlaceholderPerson>.Instance.personShirtColors[EmployeeModel.employeeClothesIndex];

                torso.sprite = Singleton<DataPlaceholderPerson>.Instance.personTopDownClothesNonColorable[EmployeeModel.employeeClothesIndex];
                torso.color = Color.white;

                rightUpperArm.color = clothesColor;
                rightUnderArm.color = clothesColor;
                leftUpperArm.color = clothesColor;
                leftUnderArm.color = clothesColor;

                leftUpperLeg.color = clothesColor;
                rightUpperLeg.color = clothesColor;
                leftLowerLeg.color = clothesColor;
                rightLowerLeg.color = clothesColor;
                break;

            // Contractors and types with no case keep the base sprites and the default photo
            // clothes.
            default:
                break;
        }
        #endregion
    }

    /// <summary>
    /// This multiplier scales each repair, cleaning and aircraft service call made from this class.
    /// </summary>
    public float GetSkillMultiplier() {
        return EmployeeModel.SkillMultiplier;
    }

    /// <summary>
    /// Gets the type of the employee tool.
    /// </summary>
    public Enums.ToolType GetEmployeeToolType() {
        // The returned type drives the work animation. Types without a case, such as Security or
        // Janitor's counterparts in management, get ToolType.None.
        switch (EmployeeModel.employeeType) {
            case Enums.EmployeeType.AirportStaff:
                return Enums.ToolType.Hammer;

            case Enums.EmployeeType.Janitor:
                return Enums.ToolType.Broom;

            case Enums.EmployeeType.ServiceTechnician:
                return Enums.ToolType.Wrench;

            case Enums.EmployeeType.RampAgent:
                return Enums.ToolType.Clipboard;

            case Enums.EmployeeType.AircraftMaintenanceTechnician:
                return Enums.ToolType.Wrench;

            case Enums.EmployeeType.Mechanic:
                return Enums.ToolType.Wrench;

            default:
                return Enums.ToolType.None;
        }
    }
    #endregion
    #region Helpers

    /// <summary>
    /// Cancels the current activity.
    /// </summary>
    /// <param name="breakActionListReason">The reason for breaking.</param>
    private void CancelCurrentActivity(string breakActionListReason) {
        // Only records the reason and raises the flag. The running coroutine continues until it
        // exits, and ProcessActionList stops at its next check. The reason appears in the message
        // that CancelActionListProcessing passes to Think.
        this.breakActionListReason = breakActionListReason;
        shouldBreakActionListCoroutine = true;
    }

    /// <summary>
    /// Check whether action list precessing should be cancelled.
    /// </summary>
    private bool ShouldBreakActionListCoroutine() {
        return shouldBreakActionListCoroutine;
    }

    /// <summary>
    /// Resets the employee activity.
    /// </summary>
    /// <param name="employeeActivity">Employee activity.</param>
    /// <param name="activitySuccessful">Whether activity was successful.</param>
    private void ResetEmployeeActivity(Enums.EmployeeActivity employeeActivity, bool activitySuccessful) {
        // Cleanup order: queueing interaction, interaction item occupancy and movement; then
        // removal from the transit structure's queueing list; then the job task, the staff room,
        // interaction references and problem reports.
        AttemptResetQueueingInteraction();
        AttemptResetInteractionItemOccupancy();
        ResetMovementVariables();

        if (currentTransitStructure != null) {
            currentTransitStructure.RemovePersonFromQueueingList(GetPersonReferenceID());
        }   

        EmployeeModel.currentTransitStructureReferenceID = string.Empty;
        currentTransitStructure = null;

        // Job task outcome: a task that is completed, or a successful Work activity, completes the
        // task. A failure by anyone except franchise staff resets the task through the controller.
        // Franchise staff keep their task reference after a failure. A task that can no longer be
        // found just clears the local reference.
        if (EmployeeModel.isPerformingJobTask) {
            SetCurrentJobTask();

            if (currentJobTask == null) {
                ResetEmployeeJobTask();

            } else if (currentJobTask.isCompleted || (activitySuccessful && employeeActivity == Enums.EmployeeActivity.Work)) {
                JobTaskController.Instance.CompleteJobTask(currentJobTask, true);
                ResetEmployeeJobTask();

            } else if (!activitySuccessful && EmployeeModel.employeeType != Enums.EmployeeType.FranchiseStaff) {
                JobTaskController.Instance.ResetJobTask(currentJobTask);
                ResetEmployeeJobTask();
            }
        }

        // A successful GoToStaffRoom marks the employee as at the staff room. Any other activity
        // keeps that mark only while the room still exists and is activated or operated.
        if (employeeActivity == Enums.EmployeeActivity.GoToStaffRoom) {
            if (!activitySuccessful) {
                ResetEmployeeStaffRoom();

            } else {
                EmployeeModel.isAtStaffRoom = true;
            }

        } else if (EmployeeModel.isAtStaffRoom) {
            SetCurrentRoom();

            if (currentRoom == null || (!currentRoom.isActivated && !currentRoom.isOperated)) {
                ResetEmployeeStaffRoom();
            }
        }

        // Interaction item, interaction point, secure zone exit and queueing references are
        // cleared after every activity, successful or not.
        EmployeeModel.currentInteractionItemGroupDependency = Enums.InteractionItemGroup.None;
        EmployeeModel.currentInteractionItemReferenceID = string.Empty;
        currentInteractionItem = null;

        EmployeeModel.currentInteractionPointIndex = -1;
        currentInteractionPoint = null;

        EmployeeModel.currentSecureZoneExitReferenceID = string.Empty;
        currentSecureZoneExit = null;

        currentQueueingObject = null;

        // Failures report a problem matching the activity, and AttemptResolveEmployeeProblem
        // clears it on the next attempt. Successful UseBathroom, Eat and Rest restore bladder,
        // hunger and energy to 100.
        switch (employeeActivity) {
            case Enums.EmployeeActivity.Work:
                if (!activitySuccessful) {
                    ReportPersonProblem(Enums.PersonProblem.CanNotReachWorkPosition, GetPersonReferenceID());
                }
                break;

            case Enums.EmployeeActivity.GoToStaffRoom:
                if (!activitySuccessful) {
                    ReportPersonProblem(Enums.PersonProblem.CanNotReachStaffRoom, GetPersonReferenceID());
                }
                break;

            case Enums.EmployeeActivity.PassSecurity:
                if (!activitySuccessful) {
                    ReportPersonProblem(Enums.PersonProblem.CanNotPassSecurity, GetPersonReferenceID());
                }
                break;

            case Enums.EmployeeActivity.UseBathroom:
                if (!activitySuccessful) {
                    ReportPersonProblem(Enums.PersonProblem.CanNotRelievSelf, GetPersonReferenceID());

                } else {
                    EmployeeModel.Bladder = 100f;
                }
                break;

            case Enums.EmployeeActivity.Eat:
                if (!activitySuccessful) {
                    ReportPersonProblem(Enums.PersonProblem.CanNotEat, GetPersonReferenceID());

                } else {
                    EmployeeModel.Hunger = 100f;
                }
                break;

            case Enums.EmployeeActivity.Rest:
                if (!activitySuccessful) {
                    ReportPersonProblem(Enums.PersonProblem.CanNotRest, GetPersonReferenceID());

                } else {
                    EmployeeModel.Energy = 100f;
                }
                break;

            case Enums.EmployeeActivity.LeaveSecureZone:
                if (!activitySuccessful) {
                    ReportPersonProblem(Enums.PersonProblem.CanNotLeaveSecurity, GetPersonReferenceID());
                }
                break;

            case Enums.EmployeeActivity.LeaveAirport:
                if (!activitySuccessful) {
                    ReportPersonProblem(Enums.PersonProblem.CanNotLeaveAirport, GetPersonReferenceID());
                }
                break;
        }
    }

    /// <summary>
    /// Resets the employee staff room.
    /// </summary>
    private void ResetEmployeeStaffRoom() {
        // Clears the staff-room flag together with its reference, so the room is searched for
        // again next time.
        EmployeeModel.isAtStaffRoom = false;
        EmployeeModel.currentRoomReferenceID = string.Empty;
        currentRoom = null;
    }

    /// <summary>
    /// Resets the employee job task.
    /// </summary>
    private void ResetEmployeeJobTask() {
        // Clears the task claim on the model and both resolved references in one step.
        EmployeeModel.isPerformingJobTask = false;
        EmployeeModel.currentJobTaskReferenceID = string.Empty;
        currentJobTask = null;
        currentJobTaskObject = null;
    }

    /// <summary>
    /// Restarts the static queueing.
    /// </summary>
    private void RestartStaticQueueing() {
        // Removes the three queue steps from the description list and their orders from
        // actionList, then inserts fresh ones at the front. It also sets hasBeenResetForQueue so
        // ProcessActionList starts again from slot 0.
        AttemptResetQueueingInteraction();

        EmployeeModel.currentActionDescriptionList.Remove(Enums.EmployeeAction.MoveThroughStaticQueue);
        EmployeeModel.currentActionDescriptionList.Remove(Enums.EmployeeAction.EnterQueue);
        EmployeeModel.currentActionDescriptionList.Remove(Enums.EmployeeAction.MoveToQueueEntryPoint);

        List<EmployeeActionOrder> employeeActionOrders = new List<EmployeeActionOrder>();

        for (int i = 0; i < actionList.Count; i++) {
            if (actionList[i].employeeAction == Enums.EmployeeAction.MoveThroughStaticQueue ||
                actionList[i].employeeAction == Enums.EmployeeAction.EnterQueue ||
                actionList[i].employeeAction == Enums.EmployeeAction.MoveToQueueEntryPoint)
            {
                employeeActionOrders.Add(actionList[i]);
            }
        }

        for (int i = 0; i < employeeActionOrders.Count; i++) {
            actionList.Remove(employeeActionOrders[i]);
        }

        // Inserting at index 0 in reverse order leaves MoveToQueueEntryPoint, EnterQueue,
        // MoveThroughStaticQueue at the front. Each order gets a newly created enumerator, because
        // the earlier ones may already have run.
        EmployeeModel.currentActionDescriptionList.Insert(0, Enums.EmployeeAction.MoveThroughStaticQueue);
        EmployeeActionOrder MoveThroughStaticQueueOrder = new EmployeeActionOrder();
        MoveThroughStaticQueueOrder.employeeAction = Enums.EmployeeAction.MoveThroughStaticQueue;
        MoveThroughStaticQueueOrder.coroutineAction = MoveThroughStaticQueue();
        actionList.Insert(0, MoveThroughStaticQueueOrder);

        EmployeeModel.currentActionDescriptionList.Insert(0, Enums.EmployeeAction.EnterQueue);
        EmployeeActionOrder EnterQueueOrder = new EmployeeActionOrder();
        EnterQueueOrder.employeeAction = Enums.EmployeeAction.EnterQueue;
        EnterQueueOrder.coroutineAction = EnterQueue();
        actionList.Insert(0, EnterQueueOrder);

        EmployeeModel.currentActionDescriptionList.Insert(0, Enums.EmployeeAction.MoveToQueueEntryPoint);
        EmployeeActionOrder MoveToQueueEntryOrder = new EmployeeActionOrder();
        MoveToQueueEntryOrder.employeeAction = Enums.EmployeeAction.MoveToQueueEntryPoint;
        MoveToQueueEntryOrder.coroutineAction = MoveToQueueEntryPoint();
        actionList.Insert(0, MoveToQueueEntryOrder);

        // Resets the queue position to -1 and clears the static-queue movement flag before the
        // steps run again.
        EmployeeModel.currentQueuePointIndex = -1;
        EmployeeModel.isMovingThroughStaticQueue = false;
        hasBeenResetForQueue = true;
    }

    /// <summary>
    /// Resolves any employee problems that were added when the respective activity was cancelled.
    /// </summary>
    /// <param name="employeeActivity">Employee activity.</param>
    private void AttemptResolveEmployeeProblem(Enums.EmployeeActivity employeeActivity) {
        // Mirrors the failure reports in ResetEmployeeActivity: each activity clears the same
        // problem type that its failure would report.
        switch (employeeActivity) {
            case Enums.EmployeeActivity.Work:
                ResolvePersonProblem(Enums.PersonProblem.CanNotReachWorkPosition, GetPersonReferenceID());
                break;

            case Enums.EmployeeActivity.GoToStaffRoom:
                ResolvePersonProblem(Enums.PersonProblem.CanNotReachStaffRoom, GetPersonReferenceID());
                break;

            case Enums.EmployeeActivity.PassSecurity:
                ResolvePersonProblem(Enums.PersonProblem.CanNotPassSecurity, GetPersonReferenceID());
                break;

            case Enums.EmployeeActivity.UseBathroom:
                ResolvePersonProblem(Enums.PersonProblem.CanNotRelievSelf, GetPersonReferenceID());
                break;

            case Enums.EmployeeActivity.Eat:
                ResolvePersonProblem(Enums.PersonProblem.CanNotEat, GetPersonReferenceID());
                break;

            case Enums.EmployeeActivity.Rest:
                ResolvePersonProblem(Enums.PersonProblem.CanNotRest, GetPersonReferenceID());
                break;

            case Enums.EmployeeActivity.LeaveSecureZone:
                ResolvePersonProblem(Enums.PersonProblem.CanNotLeaveSecurity, GetPersonReferenceID());
                break;

            case Enums.EmployeeActivity.LeaveAirport:
                ResolvePersonProblem(Enums.PersonProblem.CanNotLeaveAirport, GetPersonReferenceID());
                break;
        }
    }

    #region Activity Failures 

    /// <summary>
    /// Adds the activity as recently failed.
    /// </summary>
    private void AddActivityAsRecentlyFailed(Enums.EmployeeActivity failedActivity) {
        // AnalyzeRecentlyFailedActivities measures the cooldown from the time of occurrence held
        // by this record.
        EmployeeModel.recentlyFailedActivities.Add(new EmployeeActivityRecord(failedActivity));
    }

    /// <summary>
    /// Activities the not recently failed.
    /// </summary>
    private bool ActivityNotRecentlyFailed(Enums.EmployeeActivity employeeActivity) {
        // Linear scan of tempEmployeeModel, so it must run after the dispatcher has set that
        // field.
        for (int i = 0; i < tempEmployeeModel.recentlyFailedActivities.Count; i++) {
            if (tempEmployeeModel.recentlyFailedActivities[i].employeeActivity == employeeActivity) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Removes recent activity failures whose cooldown has passed.
    /// </summary>
    private void AnalyzeRecentlyFailedActivities() {
        // PassSecurity and Work cool down after 5 minutes of continuous game time, and every other
        // activity after 30. Example: Work recorded at 10:00 is still blocked at 10:04 (4 minutes)
        // and removed at 10:05.
        tempEmployeeActivityRecordList.Clear();

        for (int i = 0; i < tempEmployeeModel.recentlyFailedActivities.Count; i++) {
            if (tempEmployeeModel.recentlyFailedActivities[i].employeeActivity == Enums.EmployeeActivity.PassSecurity ||
                tempEmployeeModel.recentlyFailedActivities[i].employeeActivity == Enums.EmployeeActivity.Work) {
                activtyFailureCooldownTimeMinutes = 5;
            } else {
                activtyFailureCooldownTimeMinutes = 30;
            }

            tempEmployeeActivityRecordTimeSpan = TimeController.Instance.GetCurrentContinuousTime() - tempEmployeeModel.recentlyFailedActivities[i].GetTimeOfActivityOccurance();

            if (tempEmployeeActivityRecordTimeSpan.TotalMinutes >= activtyFailureCooldownTimeMinutes) {
                tempEmployeeActivityRecordList.Add(tempEmployeeModel.recentlyFailedActivities[i]);
            }
        }

        // Expired records are collected first and removed in a second loop, so the list is not
        // changed while it is being iterated.
        for (int i = 0; i < tempEmployeeActivityRecordList.Count; i++) {
            tempEmployeeModel.recentlyFailedActivities.Remove(tempEmployeeActivityRecordList[i]);
        }
    }
    #endregion
    #region Queueing Actions

    /// <summary>
    /// Generates the queue action list.
    /// </summary>
    /// <returns>The queue action list.</returns>
    /// <param name="itemType">Item type.</param>
    private List<Enums.EmployeeAction> GenerateQueueActionList(Enums.ItemType itemType) {
        // Returns the shared tempQueueActions list, which the caller copies with AddRange before
        // the next call clears it.
        tempQueueActions.Clear();

        tempQueueActions.Add(Enums.EmployeeAction.MoveToQueueEntryPoint);
        tempQueueActions.Add(Enums.EmployeeAction.EnterQueue);
        tempQueueActions.Add(Enums.EmployeeAction.MoveThroughStaticQueue);

        // Security stations use only the three queue steps. Desk items add waiting for an
        // interaction point, the desk interaction and leaving the queue.
        if (itemType != Enums.ItemType.SecurityStation) {
            tempQueueActions.Add(Enums.EmployeeAction.WaitForInteractionPoint);
            tempQueueActions.Add(Enums.EmployeeAction.InteractWithDesk);
            tempQueueActions.Add(Enums.EmployeeAction.LeaveQueue);
        }

        return tempQueueActions;
    }
    #endregion
    #region Position Retrieval

    /// <summary>
    /// Fires the employee and inactivates all associated behaviours. They may never be rehired.
    /// </summary>
    public void FireEmployee() {
        // After firing, PercieveWorld breaks timed activities, job-task steps cancel on !isHired,
        // and the dispatcher picks LeaveSecureZone or LeaveAirport.
        EmployeeModel.isWorking = false;
        EmployeeModel.isHired = false;
    }

    #endregion
    /// <summary>
    /// Updates the reference variables.
    /// </summary>
    private void UpdateReferenceVariables() {
        // Delegates to the inherited update with no employee-specific work.
        base.UpdateReferenceVariables();
    }

    /// <summary>
    /// Generates a cargo carrying tool.
    /// </summary>
    /// <param name="activateNow">Whether to activate now.</param>
    public void GenerateTool(bool activateNow) {
        // The tool object comes from the pool and is initialized. Ramp agents get a clipboard;
        // service technicians, aircraft maintenance technicians and mechanics get a wrench;
        // janitors get a broom. Other types leave the tool as Initialize set it.
        GameObject toolObject = ObjectPoolController.Instance.GetObject(Enums.ObjectPoolType.Tool, false);
        ToolController toolController = toolObject.GetComponent<ToolController>();
        toolController.Initialize();

        switch (EmployeeModel.employeeType) {
            case Enums.EmployeeType.RampAgent:
                toolController.SetToolValues(Enums.ToolType.Clipboard);
                break;

            case Enums.EmployeeType.ServiceTechnician:
            case Enums.EmployeeType.AircraftMaintenanceTechnician:
            case Enums.EmployeeType.Mechanic:
                toolController.SetToolValues(Enums.ToolType.Wrench);
                break;

            case Enums.EmployeeType.Janitor:
                toolController.SetToolValues(Enums.ToolType.Broom);
                break;
        }   

        // The tool is registered in the airport's asset list, recorded by reference ID among owned
        // assets, and claimed under this person's ID before it is carried.
        AirportController.Instance.AddAssetToList(toolController);
        EmployeeModel.ownedAssetsReferenceList.Add(toolController.GetAssetReferenceID());
        toolController.ClaimAsset(GetPersonReferenceID());
        StartCarryAsset(toolController, false, activateNow);
    }

    /// <summary>
    /// Clean up precious save file validation.
    /// </summary>
    private void PerformSaveIntegrityValidationActions() {
        // A stored job task reference ID means a job task was in progress, so isPerformingJobTask
        // is set again to match.
        if (!EmployeeModel.currentJobTaskReferenceID.Equals(string.Empty)) {
            EmployeeModel.isPerformingJobTask = true;
        }   
    }

    /// <summary>
    /// Sets the employee model from serializer.
    /// </summary>
    /// <param name="ems">Ems.</param>
    public void SetEmployeeModelFromSerializer(EmployeeModelSerializable ems) {
        // Person-level fields are restored first, then the employee fields are copied, and the
        // integrity pass runs last on the copied values.
        SetPersonModelFromSerializer(ems);

        EmployeeModel.employeeType = ems.employeeType;
        EmployeeModel.stress = ems.stress;

        EmployeeModel.logicTrait = ems.logicTrait;
        EmployeeModel.pleasantTrait = ems.pleasantTrait;
        EmployeeModel.technicalTrait = ems.technicalTrait;
        EmployeeModel.stressManagementTrait = ems.stressManagementTrait;

        EmployeeModel.currentActivity = ems.currentActivity;
        EmployeeModel.recentlyFailedActivities = ems.recentlyFailedActivities;
        EmployeeModel.currentActionDescriptionList = ems.currentActionDescriptionList;
        EmployeeModel.currentJobTaskReferenceID = ems.currentJobTaskReferenceID;
        EmployeeModel.jobTaskDistanceRetrievalPreference = ems.jobTaskDistanceRetrievalPreference;

        EmployeeModel.hasApplied = ems.hasApplied;
        EmployeeModel.isHired = ems.isHired;
        EmployeeModel.isWorking = ems.isWorking;
        EmployeeModel.isPerformingJobTask = ems.isPerformingJobTask;
        EmployeeModel.isAtStaffRoom = ems.isAtStaffRoom;
        EmployeeModel.isAtJobTaskLocation = ems.isAtJobTaskLocation;

        EmployeeModel.headWearIndex = ems.headWearIndex;
        EmployeeModel.employeeClothesIndex = ems.employeeClothesIndex;

        EmployeeModel.title = ems.title;
        EmployeeModel.IDNbr = ems.IDNbr;
        EmployeeModel.salary = ems.salary;
        EmployeeModel.education = ems.education;
        EmployeeModel.degree = ems.degree;
        EmployeeModel.GPA = ems.GPA;
        EmployeeModel.workExperience = ems.workExperience;
        EmployeeModel.yearsOfExperience = ems.yearsOfExperience;
        EmployeeModel.additionalInformation = ems.additionalInformation;
        EmployeeModel.resumeText = ems.resumeText;
        EmployeeModel.hiringDate = ems.hiringDate;

        // Runs after currentJobTaskReferenceID and isPerformingJobTask have been copied, so it can
        // correct the flag from the restored ID.
        PerformSaveIntegrityValidationActions();
    }

    #endregion
}
