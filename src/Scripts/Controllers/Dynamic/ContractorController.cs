/*
 * Runs a contractor character's behaviour as a repeating cycle of activities, such as deboarding,
 * construction work, staff-room breaks, waiting and leaving. ActivityDispatcher picks an activity
 * on each tick while the contractor is free. GenerateActionList turns that activity into a list of
 * step descriptions kept on EmployeeModel. ConvertDescriptionsToActions binds each step to a
 * coroutine or a direct call in a reusable slot list, and ProcessActionList runs the slots in
 * order, checking before each step that the object the activity depends on still exists.
 * CancelCurrentActivity only raises a flag; CancelActionListProcessing then does the teardown and
 * records failures, which block an activity for 5 or 30 game minutes. The description list and the
 * current activity are restored by SetEmployeeModelFromSerializer, so a loaded contractor resumes
 * its remaining steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Contractor behaviour built on PersonController, which holds the movement, queueing, carrying and
/// graphics state used here, such as currentRoom, currentTransitStructure,
/// shouldBreakActionListCoroutine and animationManager.
/// </summary>
public class ContractorController : PersonController 
{
    #region Declare Variables

    [Space]
    [Header("--- Contractor Controller ---")]
    private IEnumerator processActionListCoroutine;
    /// <summary>
    /// Scratch list refilled by GenerateQueueActionList on every call. Callers copy its entries
    /// with AddRange instead of keeping the list.
    /// </summary>
    private List<Enums.EmployeeAction> tempQueueActions;
    /// <summary>
    /// Step slots that are allocated once in Initialize and reused for every activity. Each slot
    /// holds the step's enum plus either a coroutine or a direct action.
    /// </summary>
    private List<EmployeeActionOrder> actionList;

    [Space]
    [Header("Interaction Objects")]
    public ConstructionOrder currentConstructionOrder;
    public PlaceableObject currentConstrucionOrderObject;

    [Space]
    public PlaceableObject dependencyObject;
    /// <summary>
    /// When false, InteractionObjectDependencyIssueFound reports no issue even when
    /// dependencyObject is null. Wander without a room and StandStill use this.
    /// </summary>
    public bool nullCheckWithDependencyObject;

    [Space]
    public bool dependencyCheckResult;

    [Header("Contractor States Variables")]
    [Space]
    private bool orderExecutionSuccessful;

    /// <summary>
    /// Copy of EmployeeModel taken at the top of each dispatcher tick. ActivityNotRecentlyFailed
    /// and AnalyzeRecentlyFailedActivities read through it, so they depend on that assignment
    /// having run first.
    /// </summary>
    private EmployeeModel tempContractorModel;
    private AssetController tempCurrentConstructionMaterial;
    /// <summary>
    /// Cooldown chosen for each failure record in AnalyzeRecentlyFailedActivities: 5 minutes for
    /// PassSecurity and Work, 30 minutes for every other activity.
    /// </summary>
    private int activtyFailureCooldownTimeMinutes;
    /// <summary>
    /// A single reused result object. InteractionObjectDependencyIssueFound overwrites its fields
    /// on each call and returns the same instance.
    /// </summary>
    private InteractionDependencyValidationData tempInteractionDependencyValidationData;
    private TimeSpan tempEmployeeActivityRecordTimeSpan;
    private List<EmployeeActivityRecord> tempEmployeeActivityRecordList;
    #endregion

    #region Defining Methods

    /// <summary>
    /// Typed view of this person's model obtained through GetModel. Almost every method reads or
    /// writes the contractor state through it.
    /// </summary>
    public EmployeeModel EmployeeModel 
    {
        get 
        {
            return GetModel<EmployeeModel>();
        }
    }

    /// <summary>
    /// Sets up the contractor before Launch. It creates 20 empty slots, which is more than the 14
    /// steps of the longest list GenerateActionList builds (PassSecurity with X-ray steps). It also
    /// hooks CancelCurrentActivity and RestartStaticQueueing into the base class's delegate fields.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        actionList = new List<EmployeeActionOrder>();
        for(int i = 0; i < 20; i++) actionList.Add(new EmployeeActionOrder());

        tempQueueActions = new List<Enums.EmployeeAction>();
        tempEmployeeActivityRecordList = new List<EmployeeActivityRecord>();

        tempInteractionDependencyValidationData = new InteractionDependencyValidationData();

        cancellationAction = CancelCurrentActivity;
        restartStaticQueueingAction = RestartStaticQueueing;

        // Falls back to the EmployeeModel component on the same object when no model is assigned
        // yet, so the EmployeeModel property has something to return.
        if(personModel == null) personModel = transform.GetComponent<EmployeeModel>();
        EmployeeModel.Initialize(false);
    }

    /// <summary>
    /// Starts the contractor. A new contractor that should hold a tool gets one; a loaded
    /// contractor skips this, because its owned assets come from the save. Sprites are set before
    /// base.Launch, and the dispatcher coroutine starts after it.
    /// </summary>
    public override void Launch()
    {
        if(!EmployeeModel.spawnedFromSerializer && EmployeeModel.HasTool) GenerateTool();

        SetContractorGraphicSprites();
        
        base.Launch();
        StartCoroutine(ActivityDispatcher());

        SelectionController.Instance.AddClickableObjectToList(this);

        // Enables the effect object here so that SimulateWorkEffects can position and play it
        // during Work.
        interactionEffect.gameObject.SetActive(true);
    }

    /// <summary>
    /// Returns the contractor to a blank state. Coroutines are stopped first so that neither the
    /// dispatcher nor a running action list touches fields while they are being cleared. base.Reset
    /// runs last.
    /// </summary>
    public override void Reset()
    {
        StopAllCoroutines();
        
        processActionListCoroutine = null;

        tempQueueActions.Clear();
        // Empties the slot list instead of refilling it. Only Initialize creates the 20 slots
        // again.
        actionList.Clear();

        currentConstructionOrder = null;
        currentConstrucionOrderObject = null;

        dependencyObject = null;
        nullCheckWithDependencyObject = false;
        dependencyCheckResult = false;

        orderExecutionSuccessful = false;

        tempContractorModel = null;
        tempEmployeeActivityRecordList.Clear();

        EmployeeModel.ResetEmployeeModel();

        base.Reset();     
    }

    #endregion   

    #region Event Pipeline

    /// <summary>
    /// Main behaviour loop for the contractor's lifetime. Each tick it refreshes needs and, if the
    /// contractor is free and not in debug mode, chooses one activity and starts it. It then
    /// updates animations and waits a random medium interval.
    /// </summary>
    private IEnumerator ActivityDispatcher()
    {
        // Holds back all decisions until saved data has finished loading. A contractor that is
        // queueing, or moving through a static queue, polls every frame; any other contractor
        // polls at the medium wait.
        while(!Singleton<SaveLoadGameDataController>.Instance.loadComplete)
        {
            if(EmployeeModel.isQueueing || EmployeeModel.isMovingThroughStaticQueue) yield return null;
            else yield return randomMediumWait;
        }

        // A contractor restored from a save with steps left resumes them at once instead of
        // choosing a new activity.
        if(EmployeeModel.spawnedFromSerializer && EmployeeModel.currentActionDescriptionList.Count > 0) InitiateProcessActionList();

        while(true)
        {
            // Snapshot taken at the top of each tick. It is read by the failure helpers called
            // below.
            tempContractorModel = EmployeeModel;

            PercieveTime();
            PercieveWorld();
            UpdateNeeds();

            // isOccupied stays true from InitiateProcessActionList until
            // CancelActionListProcessing, so no new activity is chosen while an action list is
            // running.
            if(!tempContractorModel.isOccupied && !tempContractorModel.debugMode)
            {
                // Expired failure records are cleared before any ActivityNotRecentlyFailed check
                // below, so an activity becomes available again as soon as its cooldown has
                // passed.
                AnalyzeRecentlyFailedActivities();

                Think("I'm thinking of what to do next.");

                //Check to see if you need to deboard
                if(!tempContractorModel.hasDeboarded)
                {
                    // Deboarding comes before every other choice: a contractor that has not
                    // deboarded does nothing else.
                    tempContractorModel.currentActivity = Enums.EmployeeActivity.DeboardTransport;
                }

                else if(tempContractorModel.isWorking)
                {
                    // ConstructionDemandExists is only called when Work is not blocked. When it is
                    // called, it claims a nearby order and stores its ID as a side effect, and
                    // GenerateActionList later finds that order through the stored ID.
                    if(ActivityNotRecentlyFailed(Enums.EmployeeActivity.Work) && ConstructionDemandExists()) //Check if there is construction demand
                    {
                        tempContractorModel.currentActivity = Enums.EmployeeActivity.Work;
                    }

                    else if(!CheckIfConstructionDemanExists() && !tempContractorModel.isAtStaffRoom && ActivityNotRecentlyFailed(Enums.EmployeeActivity.GoToStaffRoom))
                    {
                        GetRoom(Enums.RoomType.StaffRoom);

                        // GetRoom is expected to fill currentRoom. If no staff room is found, the
                        // contractor falls back to a random wait activity.
                        if(currentRoom != null && ActivityNotRecentlyFailed(Enums.EmployeeActivity.GoToStaffRoom))
                        {
                            tempContractorModel.currentActivity = Enums.EmployeeActivity.GoToStaffRoom;
                        }

                        else tempContractorModel.currentActivity = GetRandomWaitActivity();
                    }   

                    else if(tempContractorModel.isAtStaffRoom)
                    {
                        tempContractorModel.currentActivity = GetRandomWaitActivity();
                    }

                    else
                    {
                        tempContractorModel.currentActivity = GetRandomWaitActivity();
                    }
                }

                //Check to see if you need to leave
                else if(!tempContractorModel.isWorking)
                {
                    // A contractor that is no longer working leaves through its transit structure.
                    tempContractorModel.currentActivity = Enums.EmployeeActivity.LeaveAirport;
                }

                // Runs whatever activity was chosen above in this tick.
                ActivateGenericEmployeeActivity();
            }

            MonitorAnimations();

            // Calls the private wrapper below, which forwards to the base class.
            UpdateReferenceVariables();

            yield return randomMediumWait;
        } 
    }

    /// <summary>
    /// Starts the chosen activity. Empty means nothing runnable was chosen, so the failure records
    /// are cleared and AttemptResolveEmployeeProblem is called with that activity instead of
    /// building any steps.
    /// </summary>
    protected void ActivateGenericEmployeeActivity()
    {
        if(EmployeeModel.currentActivity == Enums.EmployeeActivity.Empty)
        {
            EmployeeModel.recentlyFailedActivities.Clear();
            AttemptResolveEmployeeProblem(EmployeeModel.currentActivity);
            return;
        }

        GenerateActionList();
        InitiateProcessActionList();
    }

    /// <summary>
    /// Marks the contractor busy before the coroutine starts, so the dispatcher's next tick cannot
    /// pick a second activity.
    /// </summary>
    private void InitiateProcessActionList()
    {
        EmployeeModel.isOccupied = true;
        processActionListCoroutine = ProcessActionList();
        StartCoroutine(processActionListCoroutine);
    }

    /// <summary>
    /// Runs the step slots in order and removes the matching description from the front of the
    /// model's list after each step. For example, Work with material has 5 descriptions; after the
    /// fifth step is removed the count reaches 0 and the loop breaks, so the unused slots from 5 to
    /// 19 are never visited.
    /// </summary>
    private IEnumerator ProcessActionList()
    {
        // The steps are built from the current descriptions. A resumed save therefore starts from
        // whatever steps are left.
        ConvertDescriptionsToActions();

        for(int i = 0; i < actionList.Count; i++)
        {
            // Before every step, checks that the object the activity depends on still exists. A
            // missing object raises the break flag in the same iteration.
            tempInteractionDependencyValidationData = InteractionObjectDependencyIssueFound();
            if(tempInteractionDependencyValidationData.interactionDependencyIssueFound)  CancelCurrentActivity(tempInteractionDependencyValidationData.interactionDependencyIssueMessage);

            // Catches both a dependency failure from above and a CancelCurrentActivity raised
            // during the previous step.
            if(ShouldBreakActionListCoroutine()) 
            {
                CancelActionListProcessing(false);
                yield break;
            }

            // Waits for the step's coroutine to finish before moving on. A direct action runs at
            // once in the same frame.
            if(actionList[i].coroutineAction != null) yield return StartCoroutine(actionList[i].coroutineAction);

            else if(actionList[i].directAction != null) actionList[i].directAction();

            if(EmployeeModel.currentActionDescriptionList.Count > 0) 
            {
                EmployeeModel.currentActionDescriptionList.RemoveAt(0);
                if(EmployeeModel.currentActionDescriptionList.Count == 0) break; //Breaks loop if everything has been completed
            }
        }

        // The list either completed or stopped. Success means no cancel flag was raised along the
        // way.
        CancelActionListProcessing(!ShouldBreakActionListCoroutine());
    }

    /// <summary>
    /// Tears down the current activity and returns the contractor to a free state. The first
    /// failure of an activity is only remembered in justNowFailedActivity. A second consecutive
    /// failure of the same activity adds a timed record. For example, Work fails, then fails again,
    /// and is then skipped by the dispatcher for 5 minutes.
    /// </summary>
    private void CancelActionListProcessing(bool activitySuccessful)
    {
        // Clears both break flags so that the next activity does not stop at its first step.
        shouldBreakActionListCoroutine = false;
        shouldBreakTimedActivity = false;

        // The clean-up for the ending activity runs before currentActivity is cleared below,
        // because ResetEmployeeActivity branches on it.
        ResetEmployeeActivity(EmployeeModel.currentActivity, activitySuccessful); 
        
        if(!activitySuccessful)
        {
            Think("I had to cancel " + Utils.ConvertEnumStringToReadableString(EmployeeModel.currentActivity.ToString()) + " because of " + breakActionListReason + ".");

            if(EmployeeModel.justNowFailedActivity == EmployeeModel.currentActivity)
            {
                AddActivityAsRecentlyFailed(EmployeeModel.currentActivity);
                EmployeeModel.justNowFailedActivity = Enums.EmployeeActivity.Empty;
            }

            else EmployeeModel.justNowFailedActivity = EmployeeModel.currentActivity;
        }

        else
        {
            // A success clears the pending single failure, so the next failure has to be repeated
            // before it is recorded.
            EmployeeModel.justNowFailedActivity = Enums.EmployeeActivity.Empty;
        }

        // Returning to Empty with no descriptions left means a later save has nothing to resume.
        EmployeeModel.currentActivity = Enums.EmployeeActivity.Empty;
        EmployeeModel.currentActionDescriptionList.Clear();

        animationManager.StandUp();

        // Freed last, after all clean-up, so the dispatcher sees a fully reset contractor.
        EmployeeModel.isOccupied = false;
    }

    /// <summary>
    /// Turns currentActivity into a list of step descriptions on the model and returns that same
    /// list. Activities without a case here, such as Rest, Eat and UseBathroom, leave the list
    /// empty.
    /// </summary>
    private List<Enums.EmployeeAction> GenerateActionList()
    {
        EmployeeModel.currentActionDescriptionList.Clear();

        // Any activity other than an idle one (Wander, StandStill, Rest) first tears down the
        // staff-room stay. Passing false clears isAtStaffRoom and the room reference.
        if(EmployeeModel.currentActivity != Enums.EmployeeActivity.Wander && EmployeeModel.currentActivity != Enums.EmployeeActivity.StandStill && 
           EmployeeModel.currentActivity != Enums.EmployeeActivity.Rest && EmployeeModel.isAtStaffRoom) 
        {
            ResetEmployeeActivity(Enums.EmployeeActivity.GoToStaffRoom, false);
        }

        switch(EmployeeModel.currentActivity)
        {
            case Enums.EmployeeActivity.DeboardTransport:
            {
                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.DeboardTransportationVehicle);
                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.MoveToTransitStructureControllerDeboarding);
                
                break;
            }

            case Enums.EmployeeActivity.GoToStaffRoom:
            {
                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.MoveToStaffRoom);
                break;
            }
            
 
            case Enums.EmployeeActivity.PassSecurity:
            {
                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.InitiatePassSecurity);
                // Adds only the three queue steps, because GenerateQueueActionList leaves out the
                // desk steps for security stations.
                EmployeeModel.currentActionDescriptionList.AddRange(GenerateQueueActionList(Enums.ItemType.SecurityStation));

                // The X-ray drop and pick-up steps are added only when the contractor carries an
                // asset in some container. This check is repeated for the pick-up steps, which
                // come after the metal detector.
                if(IsCarryingAssetByContainer(Enums.DeliveryContainerType.Unspecified))
                {
                    EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.WaitForXRayDropBagPointAvailability);
                    EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.MoveToXRayDropBagPoint);
                    EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.DropBagAtXRay);
                }

                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.WaitForMetalDetectorAvailability);
                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.GoToMetalDetectorEntryPoint);
                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.EnterMetalDetector);
                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.MoveThroughMetalDetector);

                if(IsCarryingAssetByContainer(Enums.DeliveryContainerType.Unspecified))
                {
                    EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.MoveToXRayBagPickUpPoint);
                    EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.PickUpBagAtXRay);
                }

                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.LeaveSecurity);

                break;
            }


            case Enums.EmployeeActivity.Work:
            { 
                // Loads the order claimed through the stored job-task ID. The next line reads it
                // without a null check, so this case expects a claimed order.
                SetCurrentConstructionOrder();
                
                // The material fetch steps are added only when the order has material assigned.
                // Otherwise the contractor goes straight to the job location.
                if(currentConstructionOrder.hasConstructionMaterialAssigned)
                {
                    EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.GoToJobTaskMaterial);
                    EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.PickUpJobTaskMaterial);
                }

                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.MoveToJobTaskLocation);
                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.Work);
                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.FinishWork);

                break;
            }


            case Enums.EmployeeActivity.Wander:
            {
                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.Wander);
                break;
            }


            case Enums.EmployeeActivity.StandStill:
            {
                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.StandStill);
                break;
            }


            case Enums.EmployeeActivity.LeaveSecureZone:
            {
                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.MoveToSecureZoneExitEntryPoint);
                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.MoveThroughSecureZoneExit);  
                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.LeaveSecureZoneExitArea);       
                break;
            }

            case Enums.EmployeeActivity.LeaveAirport:
            {           
                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.MoveToTransitStructureControllerBoardingPoint);
                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.WaitForTransportationVehicle);
                EmployeeModel.currentActionDescriptionList.Add(Enums.EmployeeAction.BoardTransportationVehicle);
                
                break;
            }
        }

        return EmployeeModel.currentActionDescriptionList;
    }

    /// <summary>
    /// Binds each description to a callable in the slot with the same index. A list longer than the
    /// slot list would go out of range, so lists are kept to at most the 20 slots made in
    /// Initialize.
    /// </summary>
    private void ConvertDescriptionsToActions()
    {
        // Clears every slot first, so that a shorter list does not inherit a stale action from a
        // longer earlier one.
        for(int i = 0; i < actionList.Count; i++)
        {
            actionList[i].coroutineAction = null;
            actionList[i].directAction = null;
        }

        for(int i = 0; i < EmployeeModel.currentActionDescriptionList.Count; i++)
        {
            actionList[i].employeeAction = EmployeeModel.currentActionDescriptionList[i];

            switch(EmployeeModel.currentActionDescriptionList[i])
            {
                case Enums.EmployeeAction.MoveToQueueEntryPoint:
                {
                    // Calling an iterator method only creates the enumerator. Its body, including
                    // any lookups at its start, runs later when ProcessActionList starts it.
                    actionList[i].coroutineAction = MoveToQueueEntryPoint();
                    break;
                }

                case Enums.EmployeeAction.EnterQueue:
                {
                    actionList[i].coroutineAction = EnterQueue();
                    break;
                }
                
                case Enums.EmployeeAction.MoveThroughStaticQueue:
                {
                    actionList[i].coroutineAction = MoveThroughStaticQueue();
                    break;
                }

                case Enums.EmployeeAction.MoveThroughDynamicQueue:
                {
                    actionList[i].coroutineAction = MoveThroughDynamicQueue();
                    break;
                }

                case Enums.EmployeeAction.WaitForInteractionPoint:
                {
                    actionList[i].coroutineAction = WaitForDeskInteractionPoint();
                    break;
                }

                case Enums.EmployeeAction.InteractWithDesk:
                {
                    actionList[i].coroutineAction = InteractWithDesk();
                    break;
                }

                case Enums.EmployeeAction.LeaveQueue:
                {
                    actionList[i].coroutineAction = LeaveQueue();
                    break;
                }



                case Enums.EmployeeAction.DeboardTransportationVehicle:
                {
                    actionList[i].coroutineAction = DeboardTransportationVehicle();
                    break;
                }

                case Enums.EmployeeAction.MoveToTransitStructureControllerDeboarding:
                {
                    actionList[i].coroutineAction = MoveToTransitStructureControllerDeboarding();
                    break;
                }



                case Enums.EmployeeAction.MoveToStaffRoom:
                {
                    actionList[i].coroutineAction = MoveToStaffArea();
                    break;
                }


        
                case Enums.EmployeeAction.InitiatePassSecurity:
                {
                    // One of only two direct actions here. It is a method group invoked inline by
                    // ProcessActionList rather than a coroutine.
                    actionList[i].directAction = InitiatePassSecurity;
                    break;
                }

                case Enums.EmployeeAction.WaitForXRayDropBagPointAvailability:
                {
                    actionList[i].coroutineAction = WaitForXRayDropBagPointAvailability();
                    break;
                }

                case Enums.EmployeeAction.MoveToXRayDropBagPoint:
                {
                    actionList[i].coroutineAction = GoToXRayDropBagPoint();
                    break;
                }

                case Enums.EmployeeAction.DropBagAtXRay:
                {
                    actionList[i].coroutineAction = DropBagAtXRay();
                    break;
                }

                case Enums.EmployeeAction.WaitForMetalDetectorAvailability:
                {
                    actionList[i].coroutineAction = WaitForMetalDetectorAvailability();
                    break;
                }

                case Enums.EmployeeAction.GoToMetalDetectorEntryPoint:
                {
                    actionList[i].coroutineAction = GoToMetalDetectorEntryPoint();
                    break;
                }

                case Enums.EmployeeAction.EnterMetalDetector:
                {
                    actionList[i].coroutineAction = EnterMetalDetector();
                    break;
                }

                case Enums.EmployeeAction.MoveThroughMetalDetector:
                {
                    actionList[i].coroutineAction = GoThroughMetalDetector();
                    break;
                }

                case Enums.EmployeeAction.MoveToXRayBagPickUpPoint:
                {
                    actionList[i].coroutineAction = GoToXRayBagPickUpPoint();
                    break;
                }

                case Enums.EmployeeAction.PickUpBagAtXRay:
                {
                    actionList[i].coroutineAction = PickUpBagAtXRay();
                    break;
                }

                case Enums.EmployeeAction.LeaveSecurity:
                {
                    actionList[i].coroutineAction = LeaveSecurity();
                    break;
                }


                case Enums.EmployeeAction.GoToJobTaskMaterial:
                {
                    actionList[i].coroutineAction = GoToJobTaskMaterial();
                    break;
                }

                case Enums.EmployeeAction.PickUpJobTaskMaterial:
                {
                    // A direct action: it picks the material up within the step that follows
                    // reaching it, without yielding.
                    actionList[i].directAction = PickUpJobTaskMaterial;
                    break;
                }

                case Enums.EmployeeAction.MoveToJobTaskLocation:
                {
                    actionList[i].coroutineAction = GoToJobTaskLocation();
                    break;
                }
 
                case Enums.EmployeeAction.Work:
                {
                    actionList[i].coroutineAction = Work();
                    break;
                }

                case Enums.EmployeeAction.FinishWork:
                {
                    actionList[i].coroutineAction = FinishWork();
                    break;
                }


                case Enums.EmployeeAction.Wander:
                {
                    actionList[i].coroutineAction = Wander();
                    break;
                }


                case Enums.EmployeeAction.StandStill:
                {
                    actionList[i].coroutineAction = StandStill();
                    break;
                }


                case Enums.EmployeeAction.MoveToSecureZoneExitEntryPoint:
                {
                    actionList[i].coroutineAction = MoveToSecureZoneExitEntryPoint();
                    break;
                }

                case Enums.EmployeeAction.MoveThroughSecureZoneExit:
                {
                    actionList[i].coroutineAction = MoveThroughSecureZoneExit();
                    break;
                }

                case Enums.EmployeeAction.LeaveSecureZoneExitArea:
                {
                    actionList[i].coroutineAction = LeaveSecureZoneExitArea();
                    break;
                }


                case Enums.EmployeeAction.MoveToTransitStructureControllerBoardingPoint:
                {
                    actionList[i].coroutineAction = MoveToTransitStructureControllerBoardingPoint();
                    break;
                }

                case Enums.EmployeeAction.WaitForTransportationVehicle:
                {
                    actionList[i].coroutineAction = WaitForTransportationVehicle();
                    break;
                }

                case Enums.EmployeeAction.BoardTransportationVehicle:
                {
                    actionList[i].coroutineAction = BoardTransportationVehicle();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Puts the queue steps back at the front of the list so that queueing starts over. It is
    /// stored in restartStaticQueueingAction for the base class to call.
    /// </summary>
    private void RestartStaticQueueing()
    {
        AttemptResetQueueingInteraction();

        // List.Remove deletes only the first matching description, which is enough because one
        // queue sequence appears in each list.
        EmployeeModel.currentActionDescriptionList.Remove(Enums.EmployeeAction.MoveThroughStaticQueue);
        EmployeeModel.currentActionDescriptionList.Remove(Enums.EmployeeAction.EnterQueue);
        EmployeeModel.currentActionDescriptionList.Remove(Enums.EmployeeAction.MoveToQueueEntryPoint);

        List<EmployeeActionOrder> tempActionOrderList = new List<EmployeeActionOrder>();

        // The slots are collected first and removed in a second pass, so the list is not changed
        // while it is being indexed.
        for(int i = 0; i < actionList.Count; i++)
        {
            if(actionList[i].employeeAction == Enums.EmployeeAction.MoveThroughStaticQueue || 
               actionList[i].employeeAction == Enums.EmployeeAction.EnterQueue || 
               actionList[i].employeeAction == Enums.EmployeeAction.MoveToQueueEntryPoint) tempActionOrderList.Add(actionList[i]);
        }

        for(int i = 0; i < tempActionOrderList.Count; i++)
        {
            actionList.Remove(tempActionOrderList[i]);
        }

        // The three steps are inserted at index 0 in reverse order, so they end up as
        // MoveToQueueEntryPoint, EnterQueue, MoveThroughStaticQueue. Each one gets a new
        // enumerator so it starts from the beginning.
        EmployeeModel.currentActionDescriptionList.Insert(0, Enums.EmployeeAction.MoveThroughStaticQueue);
        EmployeeActionOrder tempActionOrder = new EmployeeActionOrder();
        tempActionOrder.coroutineAction = MoveThroughStaticQueue();
        tempActionOrder.employeeAction = Enums.EmployeeAction.MoveThroughStaticQueue;
        actionList.Insert(0, tempActionOrder);

        EmployeeModel.currentActionDescriptionList.Insert(0, Enums.EmployeeAction.EnterQueue);
        tempActionOrder = new EmployeeActionOrder();
        tempActionOrder.coroutineAction = EnterQueue();
        tempActionOrder.employeeAction = Enums.EmployeeAction.EnterQueue;
        actionList.Insert(0, tempActionOrder);

        EmployeeModel.currentActionDescriptionList.Insert(0, Enums.EmployeeAction.MoveToQueueEntryPoint);
        tempActionOrder = new EmployeeActionOrder();
        tempActionOrder.coroutineAction = MoveToQueueEntryPoint();
        tempActionOrder.employeeAction = Enums.EmployeeAction.MoveToQueueEntryPoint;
        actionList.Insert(0, tempActionOrder);

        // -1 marks the contractor as holding no queue point, matching the fresh queue entry added
        // above.
        EmployeeModel.currentQueuePointIndex = -1;
        EmployeeModel.isMovingThroughStaticQueue = false;
    }

    /// <summary>
    /// Maps an activity to the person problem it stands for and asks the base class to resolve it
    /// for this person's ID. Activities not listed here, such as Wander, StandStill,
    /// DeboardTransport and Empty, do nothing.
    /// </summary>
    private void AttemptResolveEmployeeProblem(Enums.EmployeeActivity employeeActivity)
    {
        switch(employeeActivity)
        {
            case Enums.EmployeeActivity.Work:
            {
                ResolvePersonProblem(Enums.PersonProblem.CanNotReachWorkPosition, GetPersonReferenceID());
                break;
            }
            
            case Enums.EmployeeActivity.GoToStaffRoom:
            {
                ResolvePersonProblem(Enums.PersonProblem.CanNotReachStaffRoom, GetPersonReferenceID());
                break;
            }

            case Enums.EmployeeActivity.PassSecurity:
            {
                ResolvePersonProblem(Enums.PersonProblem.CanNotPassSecurity, GetPersonReferenceID());
                break;
            }

            case Enums.EmployeeActivity.UseBathroom:
            {
                ResolvePersonProblem(Enums.PersonProblem.CanNotRelievSelf, GetPersonReferenceID());

                break;
            }

            case Enums.EmployeeActivity.Eat:
            {
                ResolvePersonProblem(Enums.PersonProblem.CanNotEat, GetPersonReferenceID());

                break;
            }

            case Enums.EmployeeActivity.Rest:
            {
                ResolvePersonProblem(Enums.PersonProblem.CanNotRest, GetPersonReferenceID());

                break;
            }

            case Enums.EmployeeActivity.LeaveSecureZone:
            {
                ResolvePersonProblem(Enums.PersonProblem.CanNotLeaveSecurity, GetPersonReferenceID());
                
                break;
            }

            case Enums.EmployeeActivity.LeaveAirport:
            {
                ResolvePersonProblem(Enums.PersonProblem.CanNotLeaveAirport, GetPersonReferenceID());
                break;
            }
        }
    }

    /// <summary>
    /// Works out the object the current activity depends on, reloading it from a saved reference ID
    /// or requesting a fresh one. It reports an issue when that object is null and a null check
    /// applies. The message is set for each case up front but is read only when an issue is found.
    /// </summary>
    private InteractionDependencyValidationData InteractionObjectDependencyIssueFound()
    {
        dependencyObject = null;
        // The default is to require a dependency object. Only the Wander case without a room and
        // the StandStill case turn this off.
        nullCheckWithDependencyObject = true;

        tempInteractionDependencyValidationData.interactionDependencyIssueFound = false;
        tempInteractionDependencyValidationData.interactionDependencyIssueMessage = string.Empty;

        switch(EmployeeModel.currentActivity)
        {
            case Enums.EmployeeActivity.DeboardTransport:
            case Enums.EmployeeActivity.LeaveAirport:
            {
                // Deboarding and leaving share the transit-structure lookup. A non-empty saved ID
                // means the reference came from a save, and an empty ID means a new structure has
                // to be found.
                tempInteractionDependencyValidationData.interactionDependencyIssueMessage = "could not find transit structure";

                //Deciphering where the contractor has to go
                if(currentTransitStructure == null && !EmployeeModel.currentTransitStructureReferenceID.Equals(string.Empty)) SetCurrentTransitStructureController(); //Last initialization was from the serializer
                else if(currentTransitStructure == null && EmployeeModel.currentTransitStructureReferenceID.Equals(string.Empty)) GetTransitStructure(); //Generate new values

                // When leaving, a transit structure that is found but not activated counts as
                // missing, so LeaveAirport is cancelled.
                if(EmployeeModel.currentActivity == Enums.EmployeeActivity.LeaveAirport && currentTransitStructure != null && !currentTransitStructure.isActivated)
                {
                    dependencyObject = null;
                }

                else dependencyObject = currentTransitStructure;   

                break;
            }


            case Enums.EmployeeActivity.GoToStaffRoom:
            {
                tempInteractionDependencyValidationData.interactionDependencyIssueMessage = "could not find staff room";
                
                // A saved room ID is reloaded. Otherwise a staff room is requested. The dependency
                // is whatever currentRoom holds afterwards.
                if(currentRoom == null && !EmployeeModel.currentRoomReferenceID.Equals(string.Empty)) SetCurrentRoom(); //Last initialization was from the serializer
                else if(currentTransitStructure == null && EmployeeModel.currentRoomReferenceID.Equals(string.Empty)) GetRoom(Enums.RoomType.StaffRoom); //Get new new values

                dependencyObject = currentRoom;

                break;
            }

            case Enums.EmployeeActivity.PassSecurity:
            {
                tempInteractionDependencyValidationData.interactionDependencyIssueMessage = "could not find a suitable security check-point";

                // Same pattern as above for the security station: reload from the saved item ID,
                // or search for a new station.
                if(currentInteractionItem == null && !EmployeeModel.currentInteractionItemReferenceID.Equals(string.Empty)) SetCurrentSecurityStation();
                else if (currentInteractionItem == null && EmployeeModel.currentInteractionItemReferenceID.Equals(string.Empty)) GetSecurityStation(Vector3.zero);
                
                dependencyObject = currentInteractionItem;
                
                break;
            }

            case Enums.EmployeeActivity.Work:
            {
                tempInteractionDependencyValidationData.interactionDependencyIssueMessage = "could not find my construction object";

                // The order is looked up again on every step, so an order removed or finished
                // while the contractor works makes the next check fail.
                SetCurrentConstructionOrder();

                // A completed or missing order leaves the dependency null, which stops the Work
                // steps at the next check.
                if(currentConstructionOrder != null && !currentConstructionOrder.isCompleted) 
                {
                    SetCurrentConsturctionOrderObject();
                    dependencyObject = currentConstrucionOrderObject;
                }

                else dependencyObject = null;

                break;
            }

            case Enums.EmployeeActivity.Wander:
            {
                tempInteractionDependencyValidationData.interactionDependencyIssueMessage = "could not move";
                // With a saved room, wandering needs that room to still exist. With no room,
                // wandering needs nothing.
                if(!EmployeeModel.currentRoomReferenceID.Equals(string.Empty)) 
                {
                    SetCurrentRoom();
                    dependencyObject = currentRoom;
                }

                else if(EmployeeModel.currentRoomReferenceID.Equals(string.Empty))
                {
                    nullCheckWithDependencyObject = false;
                }

                break;
            }

            case Enums.EmployeeActivity.StandStill:
            {
                tempInteractionDependencyValidationData.interactionDependencyIssueMessage = "stand still";
                nullCheckWithDependencyObject = false;
                break;
            }

            case Enums.EmployeeActivity.LeaveSecureZone:
            {
                tempInteractionDependencyValidationData.interactionDependencyIssueMessage = "could not find a suitable security exit";

                // The exit is only reloaded from a saved ID and never searched for here. A
                // contractor with no saved exit fails this check.
                if(currentSecureZoneExit == null && !EmployeeModel.currentSecureZoneExitReferenceID.Equals(string.Empty)) SetCurrentSecureZoneExit();

                dependencyObject = currentSecureZoneExit;
                
                break;
            }


            // Unlisted activities, such as Rest, keep the null check on with no dependency object
            // set, so the final check below reports an issue for them.
            default:
            {
                tempInteractionDependencyValidationData.interactionDependencyIssueFound = false;
                break;
            }
        }

        // Applies to any activity: a deactivated current room invalidates the dependency.
        if(currentRoom != null && !currentRoom.isActivated) dependencyObject = null;

        // Applies to any activity whose group dependency is Desks: an unoperated desk that does
        // not ask queuers to wait also invalidates the dependency. The cast relies on that group
        // holding a DeskController.
        if(EmployeeModel.currentInteractionItemGroupDependency == Enums.InteractionItemGroup.Desks && currentInteractionItem != null && !currentInteractionItem.isOperated && !((DeskController)currentInteractionItem).queuersShouldWait) dependencyObject = null;

        //Check whether the dependency object is null
        if(nullCheckWithDependencyObject)
        {
            if(dependencyObject == null) tempInteractionDependencyValidationData.interactionDependencyIssueFound = true;
            else tempInteractionDependencyValidationData.interactionDependencyIssueFound = false;
        }
        else tempInteractionDependencyValidationData.interactionDependencyIssueFound = false;

        return tempInteractionDependencyValidationData;
    }

    /// <summary>
    /// Asks the construction controller for an available order near this contractor. On success it
    /// stores the order's ID on the model, which is how later steps and saves find the order again.
    /// </summary>
    private bool ConstructionDemandExists()
    {
        currentConstructionOrder = ConstructionController.Instance.RequestAvailableConstructionOrder(this, Enums.ConstructionLocation.Near);

        if(currentConstructionOrder != null) 
        {
            Think("I'm have claimed a construction order.");
            EmployeeModel.currentJobTaskReferenceID = currentConstructionOrder.constructionOrderReferenceID;
            return true;
        }
        
        Think("There is no demand for any construction.");
        return false;
    }

    /// <summary>
    /// Only counts queued orders and does not claim one. The dispatcher uses this to decide whether
    /// to stay available instead of going to the staff room.
    /// </summary>
    private bool CheckIfConstructionDemanExists()
    {
        if(ConstructionController.Instance.GetOrderQueueCount() > 0) 
        {
            return true;
        }

        return false;
    }

    private void PercieveTime()
    {
    
    }

    private void PercieveWorld()
    {

    }

    #endregion

    #region Contractor Actions

    //Some constantly repeating action
    private void PerformWork(bool animateWork)
    {
        // Plain work tick: it raises stress and may animate, but shows no progress bar and no
        // effect.
        SimulateWorkEffects(animateWork, null, false, 0, false, Vector3.zero, Color.white);
    }

    /// <summary>
    /// Full work tick used by Work: it plays sound, updates the progress bar and plays the effect
    /// at the given colour.
    /// </summary>
    private void PerformWork(bool animateWork, AudioClip audioClip, float workProgressPercentage, Vector3 effectPosition, Color effectColor)
    {
        SimulateWorkEffects(animateWork, audioClip, true, workProgressPercentage, true, effectPosition, effectColor);
    }

    /// <summary>
    /// Shared body of both PerformWork overloads. Each call adds 0.01 through the Stress property,
    /// so ten Work iterations add 0.1. The hammer animation plays only when the contractor holds a
    /// tool.
    /// </summary>
    private void SimulateWorkEffects(bool animateWork, AudioClip audioClip, bool showWorkProgression, float workProgressPercentage, bool simulateEffect, Vector3 effectPosition, Color effectColor)
    {
        EmployeeModel.Stress += 0.01f;

        if(animateWork && EmployeeModel.HasTool) animationManager.PerformWorkAnimation(Enums.ToolType.Hammer);

        if(audioClip != null) AudioController.Instance.PlayAudioClipAtPosition(transform.position, audioClip);

        if(showWorkProgression) progressBar.SetProgressBarPercentage(workProgressPercentage);

        if(simulateEffect)
        {
            // Moves the effect to the right hand before playing it, so the particles come from
            // where the tool is held.
            interactionEffect.transform.position = rightHand.transform.position;
            interactionEffect.SimulateEffect(IsInside(), effectColor);
        }
    }

    //---IDLE ACTIONS---
    private IEnumerator MoveToStaffArea() //Put contractor in chill mode
    {
        // Resolves the room from the saved ID when the step actually starts, not when the
        // enumerator was created.
        SetCurrentRoom();
        Think("I'm going to a staff area.");

        // The long wait comes before walking off. The target is a random walkable point in the
        // room.
        yield return randomLongWait;
        yield return GoToPosition(Enums.MovementMethod.Path, Enums.MovementType.ExactTarget, currentRoom.GetRandomWalkableRoomPosition(), Vector3.zero, false);
    }
    //---

    //---WORK ACTIONS---
    private IEnumerator GoToJobTaskMaterial()
    {
        SetCurrentConstructionOrder();
        // The asset is cast to GoodsController. Any other asset type gives null and is treated as
        // missing material.
        tempCurrentConstructionMaterial = Singleton<AirportController>.Instance.GetAssetByReferenceID(currentConstructionOrder.constructionMaterialReferenceID) as GoodsController;

        // On failure it only raises the break flag. ProcessActionList stops before the next step
        // runs.
        if(tempCurrentConstructionMaterial != null) yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Path, Enums.MovementType.ExactTarget, tempCurrentConstructionMaterial.transform.position, Vector3.zero, false));
        else CancelCurrentActivity("Can't Find Construction Material");
    }

    private void PickUpJobTaskMaterial()
    {
        // Looks the material up again instead of reusing the previous step's result, because the
        // asset may have changed or been removed in the meantime.
        tempCurrentConstructionMaterial = Singleton<AirportController>.Instance.GetAssetByReferenceID(currentConstructionOrder.constructionMaterialReferenceID) as GoodsController;

        if(tempCurrentConstructionMaterial != null)
        {
            // The material is claimed for this person before it is carried, tying the asset to
            // this contractor.
            tempCurrentConstructionMaterial.ClaimAsset(GetPersonReferenceID());
            StartCarryAsset(tempCurrentConstructionMaterial, false);
        }   

        else CancelCurrentActivity("Can't Pick Up Construction Material");
    }

    private IEnumerator GoToJobTaskLocation()
    {
        SetCurrentConstructionOrder();

        Think("I'm going to the construction location.");
        // Walks to the work spot and then turns to face the construction object, using the angle
        // between the two positions.
        yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Path, Enums.MovementType.ExactTarget, currentConstructionOrder.constructionLocation, Vector3.zero, false));
        yield return StartCoroutine(PerformSingleRotation(Utils.GetAngleFromPositions(currentConstructionOrder.constructionObjectLocation, transform.position)));

        // Carried material is put down at the site before the Work step starts.
        if(IsCarryingAssetByContent(Enums.DeliveryContentType.ConstructionMaterial)) 
        {
            PutDownAssetByContent(Enums.DeliveryContentType.ConstructionMaterial);
        }
    }

    /// <summary>
    /// Repeats work ticks until the object is fully built or fully removed, then drops any material
    /// still carried and reports the order as done. The break flag is checked only at the top of
    /// each pass, so a cancel takes effect after the current wait or walk ends.
    /// </summary>
    private IEnumerator Work()
    {
        // Refreshes the object reference at the start of the step, because the loop below calls it
        // without a null check.
        SetCurrentConsturctionOrderObject(); //Need this here for the work!
        Think("I'm operating on a construction object!");
        
        while(true)
        {
            if(shouldBreakActionListCoroutine) 
            {
                progressBar.ToggleProgressBar(false);
                yield break;
            }

            // Each pass applies one energy quota in the order's direction, then shows effects
            // using the object's updated completion value.
            currentConstrucionOrderObject.ConstructObject(ConstructionController.Instance.constructionEnergyQuota, currentConstructionOrder.operationType);
            PerformWork(true, Singleton<DataPlaceholderAudio>.Instance.GetRandomConstructionAudioClip(), currentConstrucionOrderObject.GetConstructionCompletionPercentage(), currentConstrucionOrderObject.GetRandomPositionWithinBorder(), Singleton<DataPlaceholderColors>.Instance.dustFilthTileColors[Utils.RandomRangeI(0, Singleton<DataPlaceholderColors>.Instance.dustFilthTileColors.Length - 1)]);
            yield return twoSecondWait;

            // Roughly one pass in three, and only for structures, the contractor walks to a nearby
            // spot on the object's border.
            if(currentConstrucionOrderObject != null && currentConstrucionOrderObject is PlaceableStructure && Utils.RandomRangeF(0, 1) < 0.33f) yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Path, Enums.MovementType.ExactTarget, currentConstrucionOrderObject.GetNearRandomPositionWithinBorder(transform.position), Vector3.zero, false)); //Circle around the object somewhat randomly

            // Construct finishes at a completion of 1 or more and Deconstruct at 0 or less. For
            // example, a value of 1.0 stops a Construct order.
            if(currentConstructionOrder.operationType == Enums.ConstructionOperation.Construct && currentConstrucionOrderObject.GetConstructionCompletionPercentage() >= 1) break;
            if(currentConstructionOrder.operationType == Enums.ConstructionOperation.Deconstruct && currentConstrucionOrderObject.GetConstructionCompletionPercentage() <= 0) break;
        }

        // Material still carried after the loop is let go with the arguments true, true. Teardown
        // in ResetEmployeeActivity uses true, false instead.
        if(IsCarryingAssetByContent(Enums.DeliveryContentType.ConstructionMaterial)) StopCarryingAssetByContentType(Enums.DeliveryContentType.ConstructionMaterial, true, true);
        
        ConstructionController.Instance.ReportOperationCompletion(currentConstructionOrder);

        // Hides the progress bar and stops the effect once the loop ends normally. The early-exit
        // path above only hides the bar.
        progressBar.ToggleProgressBar(false);
        interactionEffect.StopSimulation();   
    }

    /// <summary>
    /// Ends a job with a wander step so the contractor moves away from the finished site.
    /// </summary>
    private IEnumerator FinishWork()
    {
        Think("I have finished a construction order.");
        yield return StartCoroutine(Wander());
    }
    //---

    //---BREAK ACTIONS---
    private Enums.EmployeeActivity GetRandomWaitActivity()
    {
        if(Utils.RandomRangeF(0, 1) < 0.25f && ActivityNotRecentlyFailed(Enums.EmployeeActivity.Rest)) return Enums.EmployeeActivity.Rest;
        if(Utils.RandomRangeF(0, 1) < 0.75f) return Enums.EmployeeActivity.StandStill;
        else return Enums.EmployeeActivity.Wander;
    }

    //--- Setters--
    protected void SetCurrentConstructionOrder() 
    {
        // Sets currentConstructionOrder to null when the stored ID matches no order, for example
        // after the order was removed.
        currentConstructionOrder = ConstructionController.Instance.GetConstructionOrderByConstructionOrderReferenceID(EmployeeModel.currentJobTaskReferenceID);
    }

    /// <summary>
    /// Reloads both the order and its object. The object reference is left unchanged when no order
    /// is found.
    /// </summary>
    protected void SetCurrentConsturctionOrderObject()
    {
        SetCurrentConstructionOrder();

        if(currentConstructionOrder != null) 
        {
            currentConstrucionOrderObject = Singleton<BuildingController>.Instance.GetObjectByReferenceID<PlaceableObject>(currentConstructionOrder.constructionObjectReferenceID);
        }
    }


    /// <summary>
    /// Applies the base person sprites first and then overrides them with the contractor outfit:
    /// fixed clothing entries at index 1, orange limbs and a helmet.
    /// </summary>
    private void SetContractorGraphicSprites()
    {
        SetPersonGraphicSprites();

        photoCloths = Singleton<DataPlaceholderPerson>.Instance.personPhotoClothesNonColorableMale[1];

        torso.sprite = Singleton<DataPlaceholderPerson>.Instance.rampEmployeeClothes[1];
        torso.color = Color.white;
        
        rightUpperArm.color = Singleton<DataPlaceholder>.Instance.orangeColor;
        rightUnderArm.color = Singleton<DataPlaceholder>.Instance.orangeColor;
        
        leftUpperArm.color = Singleton<DataPlaceholder>.Instance.orangeColor;
        leftUnderArm.color = Singleton<DataPlaceholder>.Instance.orangeColor;
        
        leftUpperLeg.color = Singleton<DataPlaceholder>.Instance.orangeColor;
        rightUpperLeg.color = Singleton<DataPlaceholder>.Instance.orangeColor;

        leftLowerLeg.color = Singleton<DataPlaceholder>.Instance.orangeColor;
        rightLowerLeg.color = Singleton<DataPlaceholder>.Instance.orangeColor;

        headWear.sprite = Singleton<DataPlaceholder>.Instance.contractorHelmet;
    }

    #endregion

    #region Activity Control

    /// <summary>
    /// Stored in cancellationAction and used by the steps themselves. It only records the reason
    /// and raises the flag; the teardown happens where ProcessActionList or Work checks the flag.
    /// </summary>
    private void CancelCurrentActivity(string breakActionListReason)
    {
        this.breakActionListReason = breakActionListReason;
        shouldBreakActionListCoroutine = true;
    }

    private bool ShouldBreakActionListCoroutine()
    {
        return shouldBreakActionListCoroutine;
    }

    /// <summary>
    /// Releases everything an activity may hold: the queue spot, the interaction item, movement
    /// state, the transit-structure queue entry, the room, the desk point and the secure-zone exit.
    /// Work orders are settled before their references are cleared. GenerateActionList also calls
    /// this with GoToStaffRoom to leave the staff room.
    /// </summary>
    private void ResetEmployeeActivity(Enums.EmployeeActivity employeeActivity, bool activitySuccessful)
    {
        AttemptResetQueueingInteraction();

        AttemptResetInteractionItemOccupancy();
        ResetMovementVariables();

        // The contractor is removed from the transit structure's queue before the reference is
        // dropped, otherwise it would stay listed there.
        if(currentTransitStructure != null) currentTransitStructure.RemovePersonFromQueueingList(GetPersonReferenceID());
        EmployeeModel.currentTransitStructureReferenceID = string.Empty;
        currentTransitStructure = null;
        
        // For Work, success is judged by the object's state, not by whether the steps finished.
        if(employeeActivity == Enums.EmployeeActivity.Work)
        {
            SetCurrentConstructionOrder();

            if(currentConstructionOrder != null) 
            {
                currentConstrucionOrderObject = Singleton<BuildingController>.Instance.GetObjectByReferenceID<PlaceableObject>(currentConstructionOrder.constructionObjectReferenceID);

                if(currentConstructionOrder.operationType == Enums.ConstructionOperation.Construct) 
                {
                
                    // A Construct order counts as done only if its object exists and is built.
                    if(currentConstrucionOrderObject == null) orderExecutionSuccessful = false;
                    else if(currentConstrucionOrderObject != null && !currentConstrucionOrderObject.isBuilt) orderExecutionSuccessful = false;
                    else orderExecutionSuccessful = true;
                }

                else if(currentConstructionOrder.operationType == Enums.ConstructionOperation.Deconstruct)
                {

                    // A Deconstruct order counts as done only if its object no longer exists.
                    if(currentConstrucionOrderObject != null) orderExecutionSuccessful = false;
                    else orderExecutionSuccessful = true;
                
                }

                if(orderExecutionSuccessful)
                {
                    Think("I have successfully completed an order.");
                }

                else
                {
                    Think("Order was cancelled.");
                }

                // The construction controller checks the order itself; the flag above only chooses
                // the thought text.
                ConstructionController.Instance.ValidateConstructionOrderCompletion(currentConstructionOrder);
            }
            
            else
            {
                Think("Order was removed.");
            }

            // Carried material is dropped when work ends, whether or not the order finished.
            if(IsCarryingAssetByContent(Enums.DeliveryContentType.ConstructionMaterial)) StopCarryingAssetByContentType(Enums.DeliveryContentType.ConstructionMaterial, true, false);

            currentConstructionOrder = null;
            currentConstrucionOrderObject = null;
            // Clearing the job ID stops later lookups and saves from pointing at this order.
            EmployeeModel.currentJobTaskReferenceID = string.Empty;
        }

        // A successful trip to the staff room keeps the room and marks the contractor as present.
        // A failed trip, and every other activity, clears the room.
        if(employeeActivity == Enums.EmployeeActivity.GoToStaffRoom)
        {
            if(!activitySuccessful)
            {
                EmployeeModel.isAtStaffRoom = false;
                EmployeeModel.currentRoomReferenceID = string.Empty;
                currentRoom = null;
            }

            else
            {
                EmployeeModel.isAtStaffRoom = true;
            }
        }

        else
        {
            EmployeeModel.currentRoomReferenceID = string.Empty;
            currentRoom = null;
        }

        EmployeeModel.currentInteractionItemGroupDependency = Enums.InteractionItemGroup.None;
        EmployeeModel.currentInteractionItemReferenceID = string.Empty;
        currentInteractionItem = null;

        EmployeeModel.currentInteractionPointIndex = -1;
        currentInteractionPoint = null;

        EmployeeModel.currentSecureZoneExitReferenceID = string.Empty;
        currentSecureZoneExit = null;

        currentQueueingObject = null;
    }

    //---FAILURE HANDLING---
    private void AddActivityAsRecentlyFailed(Enums.EmployeeActivity failedActivity)
    {
        EmployeeModel.recentlyFailedActivities.Add(new EmployeeActivityRecord(failedActivity));
    }

    /// <summary>
    /// Returns false if any record for this activity exists, so a single record blocks the activity
    /// until it expires.
    /// </summary>
    private bool ActivityNotRecentlyFailed(Enums.EmployeeActivity employeeActivity)
    {
        for(int i = 0; i < tempContractorModel.recentlyFailedActivities.Count; i++)
        {
            if(tempContractorModel.recentlyFailedActivities[i].employeeActivity == employeeActivity) return false;
        }

        return true;
    }

    /// <summary>
    /// Removes failure records whose cooldown has passed. For example, a Work failure recorded at
    /// 10:00 of continuous game time is still present at 10:04 and removed at 10:05. A Rest failure
    /// stays for 30 minutes.
    /// </summary>
    private void AnalyzeRecentlyFailedActivities()
    {
        tempEmployeeActivityRecordList.Clear();

        //Retrieve failures that are done
        for(int i = 0; i < tempContractorModel.recentlyFailedActivities.Count; i++)
        {
            if(tempContractorModel.recentlyFailedActivities[i].employeeActivity == Enums.EmployeeActivity.PassSecurity || tempContractorModel.recentlyFailedActivities[i].employeeActivity == Enums.EmployeeActivity.Work) activtyFailureCooldownTimeMinutes = 5;
            else activtyFailureCooldownTimeMinutes = 30;

            // The age of a record is the current continuous time minus the time the failure was
            // stored.
            tempEmployeeActivityRecordTimeSpan = Singleton<TimeController>.Instance.GetCurrentContinuousTime() - tempContractorModel.recentlyFailedActivities[i].GetTimeOfActivityOccurance();

            if(tempEmployeeActivityRecordTimeSpan.TotalMinutes >= activtyFailureCooldownTimeMinutes)
            {
                tempEmployeeActivityRecordList.Add(tempContractorModel.recentlyFailedActivities[i]);
            }
        }

        //Remove failures that are done
        for(int i = 0; i < tempEmployeeActivityRecordList.Count; i++)
        {
            tempContractorModel.recentlyFailedActivities.Remove(tempEmployeeActivityRecordList[i]);
        }
    }
    #endregion

    #region Internal Utility

    /// <summary>
    /// Builds the queueing steps into the shared scratch list and returns it. Non-security items
    /// also get the desk steps: wait for an interaction point, interact, then leave the queue.
    /// </summary>
    private List<Enums.EmployeeAction> GenerateQueueActionList(Enums.ItemType itemType)
    {
        tempQueueActions.Clear();
        tempQueueActions.Add(Enums.EmployeeAction.MoveToQueueEntryPoint);
        tempQueueActions.Add(Enums.EmployeeAction.EnterQueue);
        tempQueueActions.Add(Enums.EmployeeAction.MoveThroughStaticQueue);

        if(itemType != Enums.ItemType.SecurityStation) //Don't need this for security stations
        {
            tempQueueActions.Add(Enums.EmployeeAction.WaitForInteractionPoint);
            tempQueueActions.Add(Enums.EmployeeAction.InteractWithDesk);
            tempQueueActions.Add(Enums.EmployeeAction.LeaveQueue);
        }

        return tempQueueActions;
    }

    /// <summary>
    /// Private member with the same name as the base method. It forwards to the base method, and
    /// the dispatcher calls it once per tick.
    /// </summary>
    private void UpdateReferenceVariables()
    {
        base.UpdateReferenceVariables();
    }

    /// <summary>
    /// Gives the contractor a hammer from the object pool. The tool is registered with the airport,
    /// added to the owned assets, claimed by this person and carried, in that order.
    /// </summary>
    private void GenerateTool() //Give logistics contractor a tool to start with
    {
        GameObject goFromObjectPool = ObjectPoolController.Instance.GetObject(Enums.ObjectPoolType.Tool, false);
        ToolController newTool = goFromObjectPool.GetComponent<ToolController>();
        newTool.Initialize();
        newTool.SetToolValues(Enums.ToolType.Hammer);

        Singleton<AirportController>.Instance.AddAssetToList(newTool);

        EmployeeModel.ownedAssetsReferenceList.Add(newTool.GetAssetReferenceID());

        newTool.ClaimAsset(GetPersonReferenceID());
        StartCarryAsset(newTool, false);
    }

    private void PerformSaveIntegrityValidationActions()
    {
        
    }

    /// <summary>
    /// Restores contractor state from a save on top of the base person fields. currentActivity and
    /// currentActionDescriptionList restored here are what ActivityDispatcher resumes after
    /// loading.
    /// </summary>
    public void SetEmployeeModelFromSerializer(EmployeeModelSerializable ems)
    {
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
    }
    #endregion
}
