/*
 * Keeps the registry of open job tasks for employees and vehicles, keyed by reference ID, and runs
 * a background loop that ages, reassigns and purges them. The creation methods build
 * JobTaskModelEmployee or JobTaskModelVehicle records and register them through AddJobTaskToList.
 * Workers and vehicles then claim a task with GetAvailableJobTask, which marks it assigned and
 * stores the claimant's reference ID and name. On each pass, the AnalyzeJobTaskDemand coroutine
 * resets or completes tasks by their flags and times, refreshes their status, asks registered
 * IJobTaskObject owners and active commercial flights for more tasks, and then deletes the tasks
 * flagged for removal. CompleteJobTask only sets shouldBeRemoved, so an entry leaves the
 * dictionary only when that loop next sees the flag; InitializeJobTaskController must run first
 * because it creates the collections the other methods use.
 */
using System.Collections;
using System.Collections.Generic;

using System.Linq;

using UnityEngine;

/// <summary>
/// Accessed elsewhere through Singleton&lt;JobTaskController&gt;.Instance, as
/// RegenerateContinuousJobTasks does below.
/// </summary>
public class JobTaskController : Singleton<JobTaskController> 
{
    /// <summary>
    /// Supplies the configured shift lengths read by GetEmployeeJobTaskShiftLength. It starts as an
    /// empty JobTaskData in InitializeJobTaskController and can be swapped by SetJobTaskData.
    /// </summary>
    JobTaskData jobTaskData;
    /// <summary>
    /// Master registry, keyed by each model's referenceID. Only AddJobTaskToList adds to it and
    /// only RemoveJobTaskFromList removes from it, so each reference ID maps to at most one model,
    /// and the first one registered is kept.
    /// </summary>
    Dictionary<string, JobTaskModel> allJobTasksDictionary;
    /// <summary>
    /// Filled during a pass of AnalyzeJobTaskDemand with tasks already flagged shouldBeRemoved, and
    /// emptied at the end of that same pass once they are out of the dictionary.
    /// </summary>
    List<JobTaskModel> jobTasksToRemove;
    /// <summary>
    /// Filled only by DoesUnstartedFranchiseJobTaskExistWithinMinutes, with a fresh copy of the
    /// registry on each call.
    /// </summary>
    List<JobTaskModel> tempAllJobTaskList;
    /// <summary>
    /// Scratch list for the nearest-task search in GetAvailableJobTask. It is cleared at the start
    /// of each call and then replaced by the sorted copy, so its contents are meaningful only
    /// inside one call.
    /// </summary>
    List<JobTaskModelEmployee> tempAllEmployeeJobTaskList;
    JobTaskModelEmployee tempEmployeeJobTaskModel;
    JobTaskModelVehicle tempVehicleJobTaskModel;
    /// <summary>
    /// Both spans are shared fields that UpdateJobTaskStatus overwrites on every call. They hold
    /// minutes to start and minutes to completion relative to the current continuous game time.
    /// </summary>
    System.TimeSpan timeToStartSpan;
    System.TimeSpan timeToEndSpan;
    /// <summary>
    /// Set only for tasks that have a related physical object, so it can still hold an object from
    /// an earlier task. UpdateJobTaskStatus reads it only under that same flag.
    /// </summary>
    PlaceableObject tempLocationObject;
    List<FlightModel> tempAllFlightsList;
    CheckInDeskController tempCheckInDesk;
    CargoBayController tempCargoBay;
    FranchiseModel tempFranchise;
    /// <summary>
    /// Built in InitializeJobTaskController to allow the secure generic zone and the staff specific
    /// zone.
    /// </summary>
    PersonPermissions genericEmployeePermissions;
    List<PlaceableObject> tempAllPlaceableObjects;
    /// <summary>
    /// Owners of continuous job tasks. AttemptRegenerateContinuousJobTasks and
    /// RegenerateContinuousJobTasks walk this dictionary. The latter casts each value to
    /// PlaceableObject, so entries must be PlaceableObject instances for that call to work.
    /// </summary>
    public Dictionary<string, IJobTaskObject> iJobTaskModelDict = new Dictionary<string, IJobTaskObject>(); 

    // Debugging
    public List<JobTaskModelEmployee> allEmployeeJobTasksReferenceList;
    public List<JobTaskModelVehicle> allVehicleJobTasksReferenceList;

    #region General

    /// <summary>
    /// Must run before any other member, because it creates the dictionary and lists that the
    /// lookups iterate. It also replaces jobTaskData with an empty one, so SetJobTaskData must be
    /// called after it for supplied values to stay. Each call starts another AnalyzeJobTaskDemand
    /// loop.
    /// </summary>
    public void InitializeJobTaskController()
    {
        // Empty job task data
        jobTaskData = new JobTaskData();

        // Instantiate dictionary
        allJobTasksDictionary = new Dictionary<string, JobTaskModel>();

        // Instantiate temp list
        jobTasksToRemove = new List<JobTaskModel>();

        // Instantiate temp lists
        tempAllEmployeeJobTaskList = new List<JobTaskModelEmployee>();

        // Generic person permissions
        genericEmployeePermissions = new PersonPermissions();
        genericEmployeePermissions.AddToAllowedGenericZoneType(Enums.GenericZoneType.SecureZone);
        genericEmployeePermissions.AddToAllowedSpecificZoneType(Enums.SpecificZoneType.StaffZone);

        // Start analyzing job task list
        StartCoroutine(AnalyzeJobTaskDemand());
    }

    /// <summary>
    /// Shift lengths computed after this call come from the new data. Tasks that already exist keep
    /// the jobTaskTimeLength stored when they were created.
    /// </summary>
    public void SetJobTaskData(JobTaskData jobTaskData)
    {
        this.jobTaskData = jobTaskData;
    }

    public JobTaskData GetJobTaskData()
    {
        return jobTaskData;
    }

    #endregion

    #region Update

    /// <summary>
    /// Endless coroutine that makes one pass per Utils.oneSecondWait. Each pass runs in a fixed
    /// order: per-task flag and time handling, regeneration, flight job task updates, then removal.
    /// A task flagged during pass N is not yet in jobTasksToRemove, because that list is filled
    /// only by the check at the top of the per-task loop. It is collected in pass N+1 and removed
    /// at the end of that pass.
    /// </summary>
    IEnumerator AnalyzeJobTaskDemand()
    {
        // This initial allocation is replaced at the start of every pass by a fresh copy of the
        // dictionary values.
        List<JobTaskModel> allJobTasksList = new List<JobTaskModel>();
        while (true)
        {
            // Convert from dictionary to list. We need a list since someone can order something into the dictionary at anytime
            allJobTasksList = allJobTasksDictionary.Values.ToList();
            for (int i = 0; i < allJobTasksList.Count; i++)
            {
                // If job task has flag for removal then add to list
                if (allJobTasksList[i].shouldBeRemoved)
                {
                    // A flagged task gets no status update and is only queued; the dictionary
                    // stays untouched until the removal loop after the flight updates.
                    jobTasksToRemove.Add(allJobTasksList[i]);
                }
                else
                {
                    // Reset job task if it's completed, but it's not finished yet
                    if (allJobTasksList[i].isCompleted && allJobTasksList[i].isAssigned)
                    {
                        // CompleteJobTask clears isAssigned, so this branch sees a task whose
                        // isCompleted was set while its operator fields were left in place.
                        // ResetJobTask reopens it for claiming. If its object or flight is gone,
                        // ResetJobTask instead flags it for removal.
                        ResetJobTask(allJobTasksList[i]);
                    }

                    // Minutes until the task's completion time, which turn negative once that time
                    // has passed. For a continuous task ending at 12:00 and checked at 12:00:30,
                    // TotalMinutes is -0.5, and the branch below runs if nobody has started the
                    // task.
                    System.TimeSpan timeDiff = allJobTasksList[i].completionTime - Singleton<TimeController>.Instance.GetCurrentContinuousTime();
                    // Only continuous tasks expire here, and only when they are not started, so
                    // this loop never ends a task that is under way because of time.
                    if (allJobTasksList[i].occuranceType == Enums.JobTaskOccuranceType.Continuous && timeDiff.TotalMinutes <= 0 && !allJobTasksList[i].isStarted)
                    {
                        if (allJobTasksList[i].isAssigned)
                        {
                            // Since job task is not marked for removal, it means that we need a replacement
                            // Mark the job task as completed, but do not mark it for removal
                            CompleteJobTask(allJobTasksList[i], false);
                        }
                        else // Job is Completed and unassigned.  It means job was ignored. Delete job
                        {
                            // Mark the job task as completed and mark it for removal (will be replaced by a new job task soon)
                            CompleteJobTask(allJobTasksList[i], true);
                        }
                    }

                    // Runs after any reset or completion above, so the status reflects this pass's
                    // changes. Tasks flagged for removal never reach this call.
                    UpdateJobTaskStatus(allJobTasksList[i]);
                }
            }

            // Attempt to regenerate continuous job tasks
            AttemptRegenerateContinuousJobTasks();
           
            // Update flight job tasks
            foreach (KeyValuePair<string, FlightModel> keyValue in Singleton<AirTrafficController>.Instance.GetFlightList())
            {
                // Only flights that are activated, not completed and of type CommercialFlightModel
                // are asked to update their job tasks; other flight model types are skipped.
                if (keyValue.Value.isActivated)
                {
                    if (!keyValue.Value.isCompleted)
                    {
                        if (keyValue.Value is CommercialFlightModel)
                        {
                            (keyValue.Value as CommercialFlightModel).UpdateFlightJobTasks();
                        }
                    }
                }
            }

            // Remove old jobs
            for (int i = 0; i < jobTasksToRemove.Count; i++)
            {
                // Remove task from jobs
                RemoveJobTaskFromList(jobTasksToRemove[i]);
            }
            // Cleared so the next pass starts with an empty queue.
            jobTasksToRemove.Clear();

            // Yielding hands control back to Unity; the next pass resumes inside this while loop.
            yield return Utils.oneSecondWait;
        }
    }

    /// <summary>
    /// Asks each registered object to rebuild its job tasks when its scheduled regeneration time is
    /// near. An object whose TimeToRegenerateJobTasks equals default(DateTime) has nothing
    /// scheduled and is skipped, as is any inactive object.
    /// </summary>
    private void AttemptRegenerateContinuousJobTasks()
    {
        foreach (KeyValuePair<string, IJobTaskObject> keyValue in iJobTaskModelDict)
        {
            if (keyValue.Value.TimeToRegenerateJobTasks != default(System.DateTime))
            {
                if (keyValue.Value.JobTaskObjectActive)
                {
                    System.TimeSpan timeDiff = keyValue.Value.TimeToRegenerateJobTasks - Singleton<TimeController>.Instance.GetCurrentContinuousTime();
                    // The trigger fires from 10 minutes before the scheduled time onward. With a
                    // time of 14:00, a check at 13:52 gives 8 and triggers, and a check at 14:05
                    // gives -5 and also triggers. This method does not clear the schedule, so the
                    // call repeats on each pass for as long as the condition holds.
                    if (timeDiff.TotalMinutes <= 10)
                    {
                        keyValue.Value.CreateJobTasks(true);
                    }
                }
            }
        }       
    }

    /// <summary>
    /// Derives statusType from a task's flags and times. The checks run in order and the first
    /// match wins. If none matches, the previous status is kept.
    /// </summary>
    public void UpdateJobTaskStatus(JobTaskModel jobTask)
    {
        // Update time and location values only when the status checking method is called
        timeToStartSpan = jobTask.startTime - Singleton<TimeController>.Instance.GetCurrentContinuousTime();
        timeToEndSpan = jobTask.completionTime - Singleton<TimeController>.Instance.GetCurrentContinuousTime();
        if (jobTask.jobTaskLocationData.hasRelatedPhysicalJobTaskObject)
        {
            // Uses only the first object reference ID, so a task with a physical object needs at
            // least one ID in the array.
            tempLocationObject = Singleton<BuildingController>.Instance.GetObjectByReferenceID<PlaceableObject>(jobTask.jobTaskLocationData.jobTaskObjectReferenceIDs[0]);
        }

        // A missing object cancels the task, whatever its other flags are.
        if (jobTask.jobTaskLocationData.hasRelatedPhysicalJobTaskObject && tempLocationObject == null)
        {
            jobTask.statusType = Enums.JobTaskStatusType.Cancelled;
        }
        else if (!jobTask.isAvailable)
        {
            // CompleteJobTask sets isAvailable to false, so any task completed through it lands
            // here as Blocked.
            jobTask.statusType = Enums.JobTaskStatusType.Blocked;
        }
        else if (!jobTask.isStarted && timeToStartSpan.TotalMinutes > 0)
        {
            // The task is not started and its start is still ahead; for example, a start at 09:00
            // checked at 08:30 gives +30 minutes.
            jobTask.statusType = Enums.JobTaskStatusType.OnTime;
        }
        else if (jobTask.isStarted && timeToStartSpan.TotalMinutes < 0)
        {
            // The task has started and its start time has passed. A task checked at exactly 0
            // minutes to start falls through to the later checks.
            jobTask.statusType = Enums.JobTaskStatusType.Initiated;
        }
        else if (!jobTask.isStarted && timeToStartSpan.TotalMinutes < 0 || (!jobTask.isCompleted && timeToEndSpan.TotalMinutes < 0))
        {
            // Because && binds tighter than ||, the condition reads as (not started and start
            // passed) or (not completed and end passed). The Initiated check comes first, so a
            // started task whose start has passed stays Initiated even after its end time.
            jobTask.statusType = Enums.JobTaskStatusType.Delayed;
        }
        else if (jobTask.isCompleted)
        {
            // Tasks completed through CompleteJobTask are already Blocked above, so this case
            // needs a task that was completed while still available.
            jobTask.statusType = Enums.JobTaskStatusType.Completed;
        }
    }

    #endregion

    #region Job Task Generation

    /// <summary>
    /// Builds, registers and returns an employee task for a time of day on today's date. Only the
    /// Hours and Minutes of jobTaskTimeToday are used. The length comes from
    /// GetEmployeeJobTaskShiftLength: with jobTaskTimeToday at 14:30 and a configured shift of 4
    /// hours, start is today at 14:30 and completion is today at 18:30.
    /// </summary>
    public JobTaskModelEmployee CreateGenericJobTask(System.TimeSpan jobTaskTimeToday, Enums.JobTaskOccuranceType occuranceType,
        string businessObjectReferenceID, Enums.EmployeeType employeeType, Enums.EmployeeJobTaskType jobTaskType,
        string[] jobTaskObjectReferenceIDs, Vector3 jobTaskStartLocation, Vector3 jobTaskStartRotation, Enums.GenericZoneType genericZoneType)
    {
        // Empty Job Task
        JobTaskModelEmployee generatedJobTask = new JobTaskModelEmployee();

        // Generate values
        generatedJobTask.jobTaskTimeLength = GetEmployeeJobTaskShiftLength(jobTaskType);
        generatedJobTask.startTime = Singleton<TimeController>.Instance.GetTodaysContinuousTimeAtHourMinute(jobTaskTimeToday.Hours, jobTaskTimeToday.Minutes);
        generatedJobTask.completionTime = generatedJobTask.startTime.Add(generatedJobTask.jobTaskTimeLength);
        generatedJobTask.occuranceType = occuranceType;
        // This owner ID is what CompleteAllRelatedBusinessJobTasks and
        // DoesUnstartedFranchiseJobTaskExistWithinMinutes match tasks on.
        generatedJobTask.businessObjectReferenceID = businessObjectReferenceID;

        // Flight related tasks
        if (jobTaskType == Enums.EmployeeJobTaskType.CargoBayLoading)
        {
            // Cargo bay loading counts as departure work and unloading as arrival work; every
            // other type carries no direction.
            generatedJobTask.flightJobTaskDirection = Enums.TravelDirection.Departure;
        }
        else if (jobTaskType == Enums.EmployeeJobTaskType.CargoBayUnloading)
        {
            generatedJobTask.flightJobTaskDirection = Enums.TravelDirection.Arrival;
        }
        else // Not flight related
        {
            generatedJobTask.flightJobTaskDirection = Enums.TravelDirection.Unspecified;
        }

        generatedJobTask.employeeType = employeeType;
        generatedJobTask.employeeJobTaskType = jobTaskType;

        // Floor tiles/transportable assets don't have job task objects
        if (generatedJobTask.employeeJobTaskType == Enums.EmployeeJobTaskType.FloorCleaning || generatedJobTask.employeeJobTaskType == Enums.EmployeeJobTaskType.RemoveTransportableAsset
            || generatedJobTask.employeeJobTaskType == Enums.EmployeeJobTaskType.RescureTransportableAsset)
        {
            // Without a physical object, UpdateJobTaskStatus, ResetJobTask and ShouldCancelJobTask
            // skip their object-existence checks for this task.
            generatedJobTask.jobTaskLocationData.hasRelatedPhysicalJobTaskObject = false;
        }
        else
        {
            generatedJobTask.jobTaskLocationData.hasRelatedPhysicalJobTaskObject = true;
        }

        generatedJobTask.jobTaskLocationData.jobTaskStartLocation = jobTaskStartLocation;
        generatedJobTask.jobTaskLocationData.jobTaskStartRotation = jobTaskStartRotation;
        generatedJobTask.jobTaskLocationData.jobTaskObjectReferenceIDs = jobTaskObjectReferenceIDs;
        generatedJobTask.jobTaskLocationData.jobGenericZoneType = genericZoneType;

        // Assigned franchise jobs need it for the job task lifespan
        // Hence it is not made available until they are completed, prior to job assignment
        if (generatedJobTask.employeeJobTaskType == Enums.EmployeeJobTaskType.FranchiseStaffing)
        {
            // A FranchiseStaffing task starts unavailable, so GetAvailableJobTask skips it and
            // UpdateJobTaskStatus reports it as Blocked until isAvailable is set elsewhere.
            generatedJobTask.isAvailable = false;
        }
        else
        {
            generatedJobTask.isAvailable = true;
        }

        // Add to list
        AddJobTaskToList(generatedJobTask);

        // Return generated task
        return generatedJobTask;
    }

    /// <summary>
    /// Unlike the time-of-day overloads, this one takes an absolute start DateTime, so a flight
    /// task can fall on another day. The task is always one-off, tied to the flight's reference ID
    /// and to a physical object. It is flagged as a flight task, so ResetJobTask drops it once the
    /// flight is gone or its turnaround is complete.
    /// </summary>
    public void CreateGenericFlightJobTask(System.DateTime jobTaskStartTime, System.TimeSpan jobTaskTimeLength, string flightReferenceID, Enums.TravelDirection flightJobTaskDirection,
        Enums.EmployeeType employeeType, Enums.EmployeeJobTaskType jobTaskType, string[] jobTaskObjectReferenceIDs,
        Vector3 jobTaskStartLocation, Vector3 jobTaskStartRotation, Enums.GenericZoneType genericZoneType)
    {
        // Empty Job Task
        JobTaskModelEmployee generatedJobTask = new JobTaskModelEmployee();

        // Generate values
        generatedJobTask.startTime = jobTaskStartTime;
        generatedJobTask.jobTaskTimeLength = jobTaskTimeLength;
        generatedJobTask.completionTime = generatedJobTask.startTime.Add(jobTaskTimeLength);
        // As a Once task, AnalyzeJobTaskDemand never expires it by time, because only continuous
        // tasks are completed there.
        generatedJobTask.occuranceType = Enums.JobTaskOccuranceType.Once;
        generatedJobTask.businessObjectReferenceID = flightReferenceID;
        generatedJobTask.flightJobTaskDirection = flightJobTaskDirection;
        generatedJobTask.employeeType = employeeType;
        generatedJobTask.employeeJobTaskType = jobTaskType;
        generatedJobTask.jobTaskLocationData.hasRelatedPhysicalJobTaskObject = true;
        generatedJobTask.jobTaskLocationData.jobTaskStartLocation = jobTaskStartLocation;
        generatedJobTask.jobTaskLocationData.jobTaskStartRotation = jobTaskStartRotation;
        generatedJobTask.jobTaskLocationData.jobTaskObjectReferenceIDs = jobTaskObjectReferenceIDs;
        generatedJobTask.jobTaskLocationData.jobGenericZoneType = genericZoneType;
        generatedJobTask.isFlightJobTask = true;
        generatedJobTask.isAvailable = true;

        // Add to list
        AddJobTaskToList(generatedJobTask);
    }

    /// <summary>
    /// Vehicle counterpart of the employee time-of-day overload. The length is always one hour
    /// through GetVehicleJobTaskShiftLength, so a 06:15 start completes at 07:15. Unlike the
    /// employee overload, it does not return the task it creates.
    /// </summary>
    public void CreateGenericJobTask(System.TimeSpan jobTaskTimeToday, Enums.JobTaskOccuranceType occuranceType,
        Enums.VehicleType vehicleType, Enums.VehicleJobTaskType jobTaskType,
        string[] jobTaskObjectReferenceIDs, Vector3 jobTaskStartLocation, Vector3 jobTaskStartRotation,
        Enums.GenericZoneType genericZoneType, bool isTrailerRequired, Enums.TrailerType trailerType, int nbrOfTrailers)
    {
        // Empty Job Task
        JobTaskModelVehicle generatedJobTask = new JobTaskModelVehicle();

        // Generate values
        generatedJobTask.jobTaskTimeLength = GetVehicleJobTaskShiftLength(jobTaskType);
        generatedJobTask.startTime = Singleton<TimeController>.Instance.GetTodaysContinuousTimeAtHourMinute(jobTaskTimeToday.Hours, jobTaskTimeToday.Minutes);
        generatedJobTask.completionTime = generatedJobTask.startTime.Add(generatedJobTask.jobTaskTimeLength);
        generatedJobTask.occuranceType = occuranceType;
        // With an empty owner ID, lookups by business ID reach these tasks only when passed an
        // empty string.
        generatedJobTask.businessObjectReferenceID = string.Empty;
        generatedJobTask.flightJobTaskDirection = Enums.TravelDirection.Unspecified;
        generatedJobTask.vehicleType = vehicleType;
        generatedJobTask.vehicleJobTaskType = jobTaskType;
        generatedJobTask.jobTaskLocationData.hasRelatedPhysicalJobTaskObject = true;
        generatedJobTask.jobTaskLocationData.jobTaskStartLocation = jobTaskStartLocation;
        generatedJobTask.jobTaskLocationData.jobTaskStartRotation = jobTaskStartRotation;
        generatedJobTask.jobTaskLocationData.jobTaskObjectReferenceIDs = jobTaskObjectReferenceIDs;
        generatedJobTask.jobTaskLocationData.jobGenericZoneType = genericZoneType;
        generatedJobTask.isTrailerRequired = isTrailerRequired;
        generatedJobTask.trailerType = trailerType;
        // GetAvailableJobTask checks this count against the trailers attached to a vehicle when
        // that vehicle is away from the depot.
        generatedJobTask.nbrOfTrailers = nbrOfTrailers;
        generatedJobTask.isAvailable = true;

        // Add to list
        AddJobTaskToList(generatedJobTask);
    }

    /// <summary>
    /// Flight vehicle task placed at a time of day on today's date with a length given by the
    /// caller; for example, 22:00 plus 90 minutes completes at 23:30 today. The zone is fixed to
    /// the secure zone. Availability comes from the caller, so a task created unavailable cannot be
    /// claimed until isAvailable is set elsewhere.
    /// </summary>
    public void CreateGenericFlightJobTask(System.TimeSpan jobTaskTimeToday, System.TimeSpan jobTaskTimeLength, string flightReferenceID, Enums.TravelDirection flightJobTaskDirection,
        Enums.VehicleType vehicleType, Enums.VehicleJobTaskType jobTaskType,
        string[] jobTaskObjectReferenceIDs, Vector3 jobTaskStartLocation, Vector3 jobTaskStartRotation, bool isAvailable,
        bool isTrailerRequired, Enums.TrailerType trailerType, int nbrOfTrailers)
    {
        // Empty Job Task
        JobTaskModelVehicle generatedJobTask = new JobTaskModelVehicle();

        // Generate values
        generatedJobTask.jobTaskTimeLength = jobTaskTimeLength;
        generatedJobTask.startTime = Singleton<TimeController>.Instance.GetTodaysContinuousTimeAtHourMinute(jobTaskTimeToday.Hours, jobTaskTimeToday.Minutes);
        generatedJobTask.completionTime = generatedJobTask.startTime.Add(jobTaskTimeLength);
        generatedJobTask.occuranceType = Enums.JobTaskOccuranceType.Once;
        generatedJobTask.businessObjectReferenceID = flightReferenceID;
        generatedJobTask.flightJobTaskDirection = flightJobTaskDirection;
        generatedJobTask.vehicleType = vehicleType;
        generatedJobTask.vehicleJobTaskType = jobTaskType;
        generatedJobTask.jobTaskLocationData.hasRelatedPhysicalJobTaskObject = true;
        generatedJobTask.jobTaskLocationData.jobTaskStartLocation = jobTaskStartLocation;
        generatedJobTask.jobTaskLocationData.jobTaskStartRotation = jobTaskStartRotation;
        generatedJobTask.jobTaskLocationData.jobTaskObjectReferenceIDs = jobTaskObjectReferenceIDs;
        generatedJobTask.jobTaskLocationData.jobGenericZoneType = Enums.GenericZoneType.SecureZone;
        generatedJobTask.isTrailerRequired = isTrailerRequired;
        generatedJobTask.trailerType = trailerType;
        generatedJobTask.nbrOfTrailers = nbrOfTrailers;
        generatedJobTask.isFlightJobTask = true;
        generatedJobTask.isAvailable = isAvailable;

        // Add to list
        AddJobTaskToList(generatedJobTask);
    }

    #endregion

    #region Job Task Data

    /// <summary>
    /// Finds and claims an employee task of the given type for one worker, or returns null. A task
    /// that already carries this worker's reference ID is returned at once, before the completion
    /// and availability checks, as long as it is not flagged for removal. Otherwise, only tasks
    /// that are open, available and unassigned, and whose start falls within the estimated walk
    /// time, qualify.
    /// </summary>
    public JobTaskModelEmployee GetAvailableJobTask(Enums.EmployeeType employeeType, string claimingEmployeeName, string employeeReferenceID, Vector3 referencePosition, Enums.DistanceType distancePreference,
        float personWalkSpeed)
    {
        tempAllEmployeeJobTaskList.Clear();
        foreach (KeyValuePair<string, JobTaskModel> jobTaskKeyValue in allJobTasksDictionary)
        {
            if (!(jobTaskKeyValue.Value is JobTaskModelEmployee))
            {
                continue;
            }

            if ((jobTaskKeyValue.Value as JobTaskModelEmployee).employeeType != employeeType)
            {
                continue;
            }

            if (jobTaskKeyValue.Value.jobTaskOperatorReferenceID.Equals(employeeReferenceID))
            {
                if (!jobTaskKeyValue.Value.shouldBeRemoved)
                {
                    jobTaskKeyValue.Value.isAssigned = true;
                    jobTaskKeyValue.Value.jobTaskOperatorReferenceID = employeeReferenceID;
                    jobTaskKeyValue.Value.jobTaskOperatorIdentifier = claimingEmployeeName;
                    return jobTaskKeyValue.Value as JobTaskModelEmployee;
                }
            }

            // Skips any task that is finished, queued for removal, held back, or already claimed
            // by someone else.
            if (jobTaskKeyValue.Value.isCompleted || jobTaskKeyValue.Value.shouldBeRemoved || !jobTaskKeyValue.Value.isAvailable || jobTaskKeyValue.Value.isAssigned)
            {
                continue;
            }

            System.TimeSpan timeMinutesToStart = jobTaskKeyValue.Value.startTime - Singleton<TimeController>.Instance.GetCurrentContinuousTime();
            // Estimated walk time in minutes: the straight-line distance in the XY plane
            // (converting Vector3 to Vector2 drops z), padded by 25 percent and divided by walk
            // speed. At distance 40 and speed 2 this gives 40 * 1.25 / 2 = 25, so a task starting
            // in 20 minutes qualifies and one starting in 30 does not. Tasks already past their
            // start have negative minutes and always qualify.
            float personDistToJobTaskMinutes = Vector2.Distance(referencePosition, jobTaskKeyValue.Value.jobTaskLocationData.jobTaskStartLocation) * 1.25f / personWalkSpeed;
            if (timeMinutesToStart.TotalMinutes <= personDistToJobTaskMinutes)
            {
                // Nearest gathers every candidate and decides after the loop. None claims the
                // first candidate in dictionary enumeration order. Any other preference claims
                // nothing in this loop.
                if (distancePreference == Enums.DistanceType.Nearest)
                {
                    tempAllEmployeeJobTaskList.Add(jobTaskKeyValue.Value as JobTaskModelEmployee);
                }
                else if (distancePreference == Enums.DistanceType.None)
                {
                    jobTaskKeyValue.Value.isAssigned = true;
                    jobTaskKeyValue.Value.jobTaskOperatorReferenceID = employeeReferenceID;
                    jobTaskKeyValue.Value.jobTaskOperatorIdentifier = claimingEmployeeName;
                    return jobTaskKeyValue.Value as JobTaskModelEmployee;
                }
            }
        }

        if (distancePreference == Enums.DistanceType.Nearest && tempAllEmployeeJobTaskList.Count > 0)
        {
            // Candidates are sorted by plain distance, without the padding or the walk-speed
            // factor. All of them were unassigned when gathered, so the loop below normally claims
            // the closest one.
            tempAllEmployeeJobTaskList = tempAllEmployeeJobTaskList.OrderBy(jobTask => Vector2.Distance(referencePosition, jobTask.jobTaskLocationData.jobTaskStartLocation)).ToList();
            for (int i = 0; i < tempAllEmployeeJobTaskList.Count; i++)
            {
                if (!tempAllEmployeeJobTaskList[i].isAssigned)
                {
                    tempAllEmployeeJobTaskList[i].isAssigned = true;
                    tempAllEmployeeJobTaskList[i].jobTaskOperatorReferenceID = employeeReferenceID;
                    tempAllEmployeeJobTaskList[i].jobTaskOperatorIdentifier = claimingEmployeeName;
                    return tempAllEmployeeJobTaskList[i];
                }
            }
        }

        // Null means no task was claimable; nothing was assigned, because assignment happens only
        // on the return paths.
        return null;
    }

    /// <summary>
    /// Vehicle version of the claim. It runs the same early hand-back of a task the vehicle already
    /// holds, then the same open, available and unassigned filter, but it has no distance
    /// preference. The first qualifying task in dictionary enumeration order is claimed.
    /// </summary>
    public JobTaskModelVehicle GetAvailableJobTask(Enums.VehicleType vehicleType, string vehicleLicensePlate, string vehicleReferenceID, bool isAtVehicleDepot, int nbrOfTrailersAttached)
    {
        if (allJobTasksDictionary.Count > 0)
        {
            System.TimeSpan timeMinutesToStart;
            foreach (KeyValuePair<string, JobTaskModel> jobTaskKeyValue in allJobTasksDictionary)
            {
                if (!(jobTaskKeyValue.Value is JobTaskModelVehicle))
                {
                    continue;
                }

                if ((jobTaskKeyValue.Value as JobTaskModelVehicle).vehicleType != vehicleType)
                {
                    continue;
                }

                if (jobTaskKeyValue.Value.jobTaskOperatorReferenceID.Equals(vehicleReferenceID))
                {
                    if (!jobTaskKeyValue.Value.shouldBeRemoved)
                    {
                        jobTaskKeyValue.Value.isAssigned = true;
                        jobTaskKeyValue.Value.jobTaskOperatorReferenceID = vehicleReferenceID;
                        jobTaskKeyValue.Value.jobTaskOperatorIdentifier = vehicleLicensePlate;
                        return jobTaskKeyValue.Value as JobTaskModelVehicle;
                    }
                }

                if (jobTaskKeyValue.Value.isCompleted || jobTaskKeyValue.Value.shouldBeRemoved || !jobTaskKeyValue.Value.isAvailable || jobTaskKeyValue.Value.isAssigned)
                {
                    continue;
                }

                // If job task requires trailers, and the vehicle isn't at the depot, then check amount of trailers.  
                // If not enough trailers, then continue;  Otherwise, don't check
                if ((jobTaskKeyValue.Value as JobTaskModelVehicle).isTrailerRequired && !isAtVehicleDepot)
                {
                    // If there are not enough trailers for this job task, do not check individual items
                    if (nbrOfTrailersAttached < (jobTaskKeyValue.Value as JobTaskModelVehicle).nbrOfTrailers)
                    {
                        continue;
                    }
                }

                timeMinutesToStart = jobTaskKeyValue.Value.startTime - Singleton<TimeController>.Instance.GetCurrentContinuousTime();
                // Vehicles can begin once job task is 10 minutes away.  They have a high drive speed, hence they will
                // be waiting for the remainder, instead of arriving at the job task start location late
                if (timeMinutesToStart.TotalMinutes <= 10)
                {
                    // A task starting at 10:00 is claimable from 09:50 on. A task that is already
                    // overdue has negative minutes and is claimable at once.
                    jobTaskKeyValue.Value.isAssigned = true;
                    jobTaskKeyValue.Value.jobTaskOperatorReferenceID = vehicleReferenceID;
                    jobTaskKeyValue.Value.jobTaskOperatorIdentifier = vehicleLicensePlate;
                    return jobTaskKeyValue.Value as JobTaskModelVehicle;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Tells a worker whether to drop its current task. A null, completed or removal-flagged task
    /// is cancelled outright. A task without a physical object is never cancelled beyond that. A
    /// task with a physical object is cancelled only when that object is missing, or is an inactive
    /// IJobTaskObject, unless the task is FranchiseStaffing.
    /// </summary>
    public bool ShouldCancelJobTask(JobTaskModel jobTask, PlaceableObject jobTaskObject)
    {
        // No job task, then it's automatically cancelled
        if (jobTask == null || jobTask.isCompleted || jobTask.shouldBeRemoved)
        {
            return true;
        }

        // Job task has some physical objects.  If the object doesn't exist, it needs to be cancelled
        if (jobTask.jobTaskLocationData.hasRelatedPhysicalJobTaskObject)
        {
            // No object found. Flight deleted?
            if (jobTaskObject == null)
            {
                return true;
            }
            else // Object found.  Either it's completed or ready to execute
            {
                // If the job task object is an object and if it is deactivated, then indicate that the job task should be cancelled
                // Unless it is a FranchiseStaffing job task.
                // Each FranchiseStaffing is linked to a placeable object, which happens to be IJobTaskObject
                // IJobTaskObject doesn't become inactive until the last franchise job task is cancelled/completed (which completes the franchise and causes the completion of the job task object)
                // The reason why workers should not be interrupted is that the job task could still start and have workers performing the job task but its object stills active due to being carried
                // (in transit from one destination to another) by an employee of a higher rank
                if (jobTaskObject is IJobTaskObject)
                {
                    if (jobTask is JobTaskModelEmployee && (jobTask as JobTaskModelEmployee).employeeJobTaskType == Enums.EmployeeJobTaskType.FranchiseStaffing)
                    {
                        return false;
                    }

                    return !(jobTaskObject as IJobTaskObject).JobTaskObjectActive;
                }

                // A plain PlaceableObject that still exists keeps the task running.
                return false;
            }
        }

        // Not cancelled, job task can execute
        return false;
    }

    /// <summary>
    /// Checks for an employee task of the given type whose first object reference ID matches. Later
    /// IDs in the array are not compared, and every employee task needs at least one ID for the
    /// index to work.
    /// </summary>
    public bool CheckIfJobTaskExistsByObjectReferenceIDAndJobTaskType(string objectReferenceID, Enums.EmployeeJobTaskType jobTaskType)
    {
        foreach (KeyValuePair<string, JobTaskModel> jobTaskKeyValue in allJobTasksDictionary)
        {
            if (jobTaskKeyValue.Value is JobTaskModelEmployee)
            {
                if (jobTaskKeyValue.Value.jobTaskLocationData.jobTaskObjectReferenceIDs[0].Equals(objectReferenceID))
                {
                    if ((jobTaskKeyValue.Value as JobTaskModelEmployee).employeeJobTaskType == jobTaskType)
                    {
                        return true;
                    }
                }
            }            
        }

        return false;
    }

    /// <summary>
    /// Vehicle twin of the method above; it compares vehicleJobTaskType instead.
    /// </summary>
    public bool CheckIfJobTaskExistsByObjectReferenceIDAndJobTaskType(string objectReferenceID, Enums.VehicleJobTaskType jobTaskType)
    {
        foreach (KeyValuePair<string, JobTaskModel> jobTaskKeyValue in allJobTasksDictionary)
        {
            if (jobTaskKeyValue.Value is JobTaskModelVehicle)
            {
                if (jobTaskKeyValue.Value.jobTaskLocationData.jobTaskObjectReferenceIDs[0].Equals(objectReferenceID))
                {
                    if ((jobTaskKeyValue.Value as JobTaskModelVehicle).vehicleJobTaskType == jobTaskType)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Completes every non-vehicle task whose object reference IDs contain the given ID anywhere in
    /// the array, not just at index 0. By default the tasks stay in the dictionary; passing true
    /// flags them for the coroutine to remove. If a task lists the ID twice, it is completed twice
    /// and ends in the same state.
    /// </summary>
    public void CompleteJobTaskByObject(string objectReferenceID, bool markForDeletion = false)
    {
        foreach (KeyValuePair<string, JobTaskModel> jobTaskKeyValue in allJobTasksDictionary)
        {
            if (jobTaskKeyValue.Value is JobTaskModelVehicle)
            {
                continue;
            }

            for (int i = 0; i < jobTaskKeyValue.Value.jobTaskLocationData.jobTaskObjectReferenceIDs.Length; i++)
            {
                if (jobTaskKeyValue.Value.jobTaskLocationData.jobTaskObjectReferenceIDs[i].Equals(objectReferenceID))
                {
                    CompleteJobTask(jobTaskKeyValue.Value, markForDeletion);
                }
            }
        }
    }

    /// <summary>
    /// Returns a task to the state of being unclaimed, not started and not completed. It then flags
    /// the task for removal if its object or flight can no longer support it. isAvailable is never
    /// set back to true here, so a task that was unavailable stays unavailable after a reset.
    /// </summary>
    public void ResetJobTask(JobTaskModel jobTask)
    {
        jobTask.isAssigned = false;
        jobTask.jobTaskOperatorReferenceID = string.Empty;
        jobTask.jobTaskOperatorIdentifier = string.Empty;
        jobTask.isStarted = false;
        jobTask.isCompleted = false;

        // If the job task contains an object and the job task object does not exist, then remove the job task
        if (jobTask.jobTaskLocationData.hasRelatedPhysicalJobTaskObject)
        {
            // Only the first object ID is checked.
            if (!Singleton<BuildingController>.Instance.CheckIfObjectExists(jobTask.jobTaskLocationData.jobTaskObjectReferenceIDs[0]))
            {
                jobTask.isAvailable = false;
                jobTask.shouldBeRemoved = true;
            }
        }      

        // If the flight is no longer able to create job tasks, remove this remaining undone job tasks
        if (jobTask.isFlightJobTask)
        {
            // A flight task ends with its flight: a missing flight, or one whose turnaround is
            // complete, makes the task unavailable and queues it for removal.
            if (Singleton<AirTrafficController>.Instance.GetFlightByReferenceID(jobTask.businessObjectReferenceID) == null || Singleton<AirTrafficController>.Instance.GetFlightByReferenceID(jobTask.businessObjectReferenceID).TurnaroundComplete)
            {
                jobTask.isAvailable = false;
                jobTask.shouldBeRemoved = true;
            }
        }
    }

    /// <summary>
    /// Puts a task in its finished state: unclaimed, not started, completed and unavailable.
    /// shouldBeRemoved is overwritten, so passing false also clears an earlier removal flag. Only
    /// AnalyzeJobTaskDemand removes the dictionary entry itself.
    /// </summary>
    public void CompleteJobTask(JobTaskModel jobTask, bool markForDeletion = false)
    {
        jobTask.isAssigned = false;
        jobTask.jobTaskOperatorReferenceID = string.Empty;
        jobTask.jobTaskOperatorIdentifier = string.Empty;
        jobTask.isStarted = false;
        jobTask.isCompleted = true;       
        jobTask.isAvailable = false;
        jobTask.shouldBeRemoved = markForDeletion;
    }

    /// <summary>
    /// Completes every task whose owner ID equals the given one. The tasks stay in the dictionary
    /// rather than being flagged for removal.
    /// </summary>
    public void CompleteAllRelatedBusinessJobTasks(string businessReferenceID)
    {
        foreach (KeyValuePair<string, JobTaskModel> jobTask in allJobTasksDictionary)
        {
            if (jobTask.Value.businessObjectReferenceID.Equals(businessReferenceID))
            {
                CompleteJobTask(jobTask.Value, false);
            }
        }
    }

    #endregion

    #region Helper

    /// <summary>
    /// Shift length for a new employee task, in whole hours. Desk, security, conveyor and cargo bay
    /// lengths come from jobTaskData. Franchise shifts are fixed at 8 hours, and every other type
    /// gets 2 hours.
    /// </summary>
    public System.TimeSpan GetEmployeeJobTaskShiftLength(Enums.EmployeeJobTaskType jobTaskType)
    {
        switch (jobTaskType)
        {
            // People present at desks will be able to do something.  [IDEAL EXAMPLE]
            case Enums.EmployeeJobTaskType.InformationDesk:
                return new System.TimeSpan(jobTaskData.operateInformationDeskShiftLengthHours, 0, 0);
            case Enums.EmployeeJobTaskType.SecurityStationOperation:
            case Enums.EmployeeJobTaskType.SecurityStationHelp:
            case Enums.EmployeeJobTaskType.SecurityStationSearch:
            case Enums.EmployeeJobTaskType.SecurityStationMetalDetector:
                return new System.TimeSpan(jobTaskData.operateSecurityStationShiftLengthHours, 0, 0);
            case Enums.EmployeeJobTaskType.ConveyorBeltScanningStation:
                return new System.TimeSpan(jobTaskData.operateConveyorBeltScannerShiftLengthHours, 0, 0);
            case Enums.EmployeeJobTaskType.CargoBayLoading:
            case Enums.EmployeeJobTaskType.CargoBayUnloading:
                return new System.TimeSpan(jobTaskData.operateCargoBayShiftLengthHours, 0, 0);
            case Enums.EmployeeJobTaskType.FranchiseStaffing:
                return new System.TimeSpan(8, 0, 0); // 8 hr shifts
            default:
                return new System.TimeSpan(2, 0, 0);
        }
    }

    /// <summary>
    /// Every vehicle task type gets one hour; the parameter is not read.
    /// </summary>
    System.TimeSpan GetVehicleJobTaskShiftLength(Enums.VehicleJobTaskType jobTaskType)
    {
        return new System.TimeSpan(1, 0, 0);
    }

    #endregion

    #region Getters

    /// <summary>
    /// Returns a snapshot copy, so adding or removing tasks later does not change the returned
    /// list, although the models in it are shared with the registry.
    /// </summary>
    public List<JobTaskModel> GetJobTaskList()
    {
        return allJobTasksDictionary.Values.ToList();
    }

    /// <summary>
    /// Filters the registry to a single model type. Keys are the models' referenceID, which matches
    /// their registry key because AddJobTaskToList stores them under it, so Add never meets a
    /// duplicate key.
    /// </summary>
    public Dictionary<string, T> GetDictionaryOfJobTaskByType<T>() where T : JobTaskModel
    {
        Dictionary<string, T> temp = new Dictionary<string, T>();
        foreach (KeyValuePair<string, JobTaskModel> jobTask in allJobTasksDictionary)
        {
            T tempJobTask = jobTask.Value as T;
            if (tempJobTask != null)
            {
                temp.Add(tempJobTask.referenceID, tempJobTask);
            }
        }

        return temp;
    }

    /// <summary>
    /// Returns null both when the ID is unknown and when the stored model is not a T.
    /// </summary>
    public T GetJobTaskModelByReferenceID<T>(string referenceID) where T : JobTaskModel
    {
        JobTaskModel job = null;
        allJobTasksDictionary.TryGetValue(referenceID, out job);
        return job as T;
    }

    /// <summary>
    /// Returns the first vehicle task of the given type for the flight, in dictionary enumeration
    /// order, whatever its completion or removal flags; returns null if there is none.
    /// </summary>
    public JobTaskModelVehicle GetCurrentVehicleJobTaskModelByJobTaskTypeAndFlightReferenceID(Enums.VehicleJobTaskType vehicleJobTaskType, string flightReferenceID)
    {
        foreach (KeyValuePair<string, JobTaskModel> jobTask in allJobTasksDictionary)
        {
            if (jobTask.Value.businessObjectReferenceID == flightReferenceID && jobTask.Value is JobTaskModelVehicle && (jobTask.Value as JobTaskModelVehicle).vehicleJobTaskType == vehicleJobTaskType)
            {
                return jobTask.Value as JobTaskModelVehicle;
            }
        }

        return null;
    }

    /// <summary>
    /// Collects tasks whose first object reference ID matches; later IDs in the array are ignored.
    /// </summary>
    public List<JobTaskModel> GetJobTasksByObject(string reference)
    {
        List<JobTaskModel> tasks = new List<JobTaskModel>();
        foreach (KeyValuePair<string, JobTaskModel> jobTask in allJobTasksDictionary)
        {
            if (jobTask.Value.jobTaskLocationData.jobTaskObjectReferenceIDs[0].Equals(reference))
            {
                tasks.Add(jobTask.Value);
            }
        }
        return tasks;
    }

    /// <summary>
    /// Builds the display text for a task. Labels based on a flight need that flight to still
    /// exist. When it does not, the case breaks out and the generic fallback text is returned,
    /// which is also what any unlisted type gets.
    /// </summary>
    public string GetJobTaskTypeText(JobTaskModel currentJobTask)
    {
        if (currentJobTask is JobTaskModelEmployee)
        {
            switch ((currentJobTask as JobTaskModelEmployee).employeeJobTaskType)
            {
                case Enums.EmployeeJobTaskType.CheckInDesk:
                    if (Singleton<AirTrafficController>.Instance.GetFlightByReferenceID(currentJobTask.businessObjectReferenceID) != null)
                    {
                        return "Operate Check-In Desk of " + Singleton<AirTrafficController>.Instance.GetFlightByReferenceID(currentJobTask.businessObjectReferenceID).departureFlightNbr;
                    }
                    break;
                case Enums.EmployeeJobTaskType.SecurityStationHelp:
                    return "Operate Security Station: Assist Passengers";
                case Enums.EmployeeJobTaskType.SecurityStationMetalDetector:
                    return "Operate Security Station: Frisk Passengers";
                case Enums.EmployeeJobTaskType.SecurityStationOperation:
                    return "Operate Security Station: Operate X-Ray";
                case Enums.EmployeeJobTaskType.SecurityStationSearch:
                    return "Operate Security Station: Frisk Bags";
                case Enums.EmployeeJobTaskType.InformationDesk:
                    return "Operate Information Desk";
                case Enums.EmployeeJobTaskType.BoardingDesk:
                    if (Singleton<AirTrafficController>.Instance.GetFlightByReferenceID(currentJobTask.businessObjectReferenceID) != null)
                    {
                        return "Operate Boarding Desk of " + Singleton<AirTrafficController>.Instance.GetFlightByReferenceID(currentJobTask.businessObjectReferenceID).departureFlightNbr;
                    }
                    break;
                case Enums.EmployeeJobTaskType.FranchiseStaffing:
                    return "Operate Franchise Room";
                case Enums.EmployeeJobTaskType.ConveyorBeltScanningStation:
                    return "Operate Baggage Scanning Station";
                case Enums.EmployeeJobTaskType.CargoBayLoading:
                case Enums.EmployeeJobTaskType.CargoBayUnloading:
                    return "Operate Baggage Bay";
                case Enums.EmployeeJobTaskType.ServiceRound:
                    if (Singleton<AirTrafficController>.Instance.GetFlightByReferenceID(currentJobTask.businessObjectReferenceID) != null)
                    {
                        // Service rounds and the vehicle cargo labels use the arrival flight
                        // number, while the check-in and boarding desk labels use the departure
                        // number.
                        return Singleton<AirTrafficController>.Instance.GetFlightByReferenceID(currentJobTask.businessObjectReferenceID).arrivalFlightNbr + " Service Round";
                    }
                    break;
                case Enums.EmployeeJobTaskType.ObjectCleaning:
                    return "Cleaning of " + Singleton<BuildingController>.Instance.GetObjectByReferenceID<PlaceableObject>(currentJobTask.jobTaskLocationData.jobTaskObjectReferenceIDs[0]).ObjectName;
                case Enums.EmployeeJobTaskType.FloorCleaning:
                    return "Floor Cleaning";
                case Enums.EmployeeJobTaskType.ObjectMaintenance:
                    return "Repair " + Singleton<BuildingController>.Instance.GetObjectByReferenceID<PlaceableObject>(currentJobTask.jobTaskLocationData.jobTaskObjectReferenceIDs[0]).ObjectName;
                default:
                    break;
            }            
        }
        else if (currentJobTask is JobTaskModelVehicle)
        {
            switch ((currentJobTask as JobTaskModelVehicle).vehicleJobTaskType)
            {
                case Enums.VehicleJobTaskType.AircraftRefueling:
                    if (Singleton<AirTrafficController>.Instance.GetFlightByReferenceID(currentJobTask.businessObjectReferenceID) != null)
                    {
                        return "Refuel " + Singleton<AirTrafficController>.Instance.GetFlightByReferenceID(currentJobTask.businessObjectReferenceID).arrivalFlightNbr;
                    }
                    break;
                case Enums.VehicleJobTaskType.CargoLoading:
                    if (Singleton<AirTrafficController>.Instance.GetFlightByReferenceID(currentJobTask.businessObjectReferenceID) != null)
                    {
                        return "Collect " + Singleton<AirTrafficController>.Instance.GetFlightByReferenceID(currentJobTask.businessObjectReferenceID).arrivalFlightNbr + " Bags for Loading";
                    }
                    break;
                case Enums.VehicleJobTaskType.CargoUnloading:
                    if (Singleton<AirTrafficController>.Instance.GetFlightByReferenceID(currentJobTask.businessObjectReferenceID) != null)
                    {
                        return "Collect " + Singleton<AirTrafficController>.Instance.GetFlightByReferenceID(currentJobTask.businessObjectReferenceID).arrivalFlightNbr + " Bags for Unloading";
                    }
                    break;
                case Enums.VehicleJobTaskType.CargoTransit:
                    return "Belt loader assistance";
                default:
                    break;
            }
        }

        return "Job description not found";
    }

    #endregion

    #region Helper

    /// <summary>
    /// Returns true when any not-yet-started task owned by the business starts within the given
    /// number of minutes, including tasks whose start has already passed. It matches on owner ID
    /// alone, not on task type, and works on a copy of the registry held in tempAllJobTaskList.
    /// </summary>
    bool DoesUnstartedFranchiseJobTaskExistWithinMinutes(string businessReferenceID, int minutes)
    {
        tempAllJobTaskList = allJobTasksDictionary.Values.ToList();
        System.TimeSpan timeTillStart;
        for (int i = 0; i < tempAllJobTaskList.Count; i++)
        {
            if (!tempAllJobTaskList[i].businessObjectReferenceID.Equals(businessReferenceID))
            {
                continue;
            }

            if (tempAllJobTaskList[i].isStarted)
            {
                continue;
            }

            timeTillStart = tempAllJobTaskList[i].startTime - Singleton<TimeController>.Instance.GetCurrentContinuousTime();
            if (timeTillStart.TotalMinutes <= minutes)
            {
                return true;
            }
        }

        return false;
    }

    // For runtime use
    private void AddJobTaskToList(JobTaskModel jobTask)
    {
        // Add to the dictionary if it doesn't contain the model
        if (!allJobTasksDictionary.ContainsKey(jobTask.referenceID))
        {
            // A second model with an already registered referenceID is ignored, and the first
            // model stays.
            allJobTasksDictionary.Add(jobTask.referenceID, jobTask);
        }
    }

    private void RemoveJobTaskFromList(JobTaskModel jobTask)
    {
        // Removing an unknown ID does nothing.
        allJobTasksDictionary.Remove(jobTask.referenceID);
    }

    #endregion

    #region Save Support

    /// <summary>
    /// Restores saved tasks. Entries already flagged for removal are dropped. The time fields are
    /// rebuilt from their string forms before registration, because every other method reads the
    /// DateTime and TimeSpan values. A reference ID that is already registered is ignored by
    /// AddJobTaskToList.
    /// </summary>
    public void AddSerializedJobTasksToList<T>(List<T> jobTaskList) where T : JobTaskModel
    {
        for (int i = 0; i < jobTaskList.Count; i++)
        {
            if (jobTaskList[i].shouldBeRemoved)
            {
                continue;
            }

            // Get objects from strings
            jobTaskList[i].jobTaskTimeLength = Utils.GetTimeSpanFromString(jobTaskList[i].jobTaskTimeLengthString);
            jobTaskList[i].startTime = Utils.GetDateTimeFromString(jobTaskList[i].startTimeString);
            jobTaskList[i].completionTime = Utils.GetDateTimeFromString(jobTaskList[i].completionTimeString);

            AddJobTaskToList(jobTaskList[i]);
        }
    }

    /// <summary>
    /// Recreates a filth tile on the grid node under each floor cleaning task's start location,
    /// whether or not the task is completed.
    /// </summary>
    public void RegenerateFloorCleaningJobTasksFilthTiles()
    {
        foreach (KeyValuePair<string, JobTaskModel> keyValue in allJobTasksDictionary)
        {
            if (keyValue.Value is JobTaskModelEmployee)
            {
                if ((keyValue.Value as JobTaskModelEmployee).employeeJobTaskType == Enums.EmployeeJobTaskType.FloorCleaning)
                {
                    Singleton<GridController>.Instance.GetPersonNodeFromPosition(keyValue.Value.jobTaskLocationData.jobTaskStartLocation).GenerateFilthTile();
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the tasks of every registered object. For each object, hasCreatedJobTasks is reset,
    /// its existing non-vehicle tasks are completed and flagged for removal through
    /// CompleteJobTaskByObject, and, if the object is active, CreateJobTasks(true) makes new ones.
    /// The old tasks leave the dictionary on the coroutine's next pass.
    /// </summary>
    public void RegenerateContinuousJobTasks()
    {
        foreach (KeyValuePair <string, IJobTaskObject> keyValue in iJobTaskModelDict)
        {
            // Mark hasCreatedJobTasks as false;
            // Prevents check before job generation
            (keyValue.Value as PlaceableObject).hasCreatedJobTasks = false;

            // Remove existing job task
            Singleton<JobTaskController>.Instance.CompleteJobTaskByObject((keyValue.Value as PlaceableObject).GetReferenceID(), true);

            // Conduct new job task
            if (keyValue.Value.JobTaskObjectActive)
            {               
                keyValue.Value.CreateJobTasks(true);
            }
        }
    }

    /// <summary>
    /// Completes every task. Claimed tasks stay in the dictionary, while unclaimed ones are flagged
    /// and dropped on the coroutine's next pass. CompleteJobTask clears isAssigned in both cases.
    /// </summary>
    public void ClearAllJobTasks()
    {
        foreach (KeyValuePair<string, JobTaskModel> keyValue in allJobTasksDictionary)
        {
            if (keyValue.Value.isAssigned)
            {
                CompleteJobTask(keyValue.Value, false);
            }
            else
            {
                CompleteJobTask(keyValue.Value, true);
            }
        }
    }

    /// <summary>
    /// Cleans the grid node under each floor cleaning task's start location. The tasks themselves
    /// stay in the dictionary with their flags unchanged.
    /// </summary>
    public void RemoveAllFloorCleaningJobTasks()
    {
        foreach (KeyValuePair<string, JobTaskModel> keyValue in allJobTasksDictionary)
        {
            if (keyValue.Value is JobTaskModelEmployee)
            {
                if ((keyValue.Value as JobTaskModelEmployee).employeeJobTaskType == Enums.EmployeeJobTaskType.FloorCleaning)
                {
                    Singleton<GridController>.Instance.GetPersonNodeFromPosition(keyValue.Value.jobTaskLocationData.jobTaskStartLocation).Clean();
                }
            }
        }
    }

    /// <summary>
    /// Attempt to get the job task completion time for a given object's reference ID
    /// </summary>
    /// <param name="objectReferenceID"></param>
    /// <returns></returns>
    public System.DateTime AttemptGetJobTaskCompletionTimeByObjectReferenceID(string objectReferenceID)
    {
        foreach (KeyValuePair<string, JobTaskModel> keyValue in allJobTasksDictionary)
        {
            // Only continuous tasks are considered.
            if (keyValue.Value.occuranceType != Enums.JobTaskOccuranceType.Continuous)
            {
                continue;
            }

            // Matches on the last object reference ID, unlike the lookups elsewhere in this class
            // that use index 0.
            if (keyValue.Value.jobTaskLocationData.jobTaskObjectReferenceIDs[keyValue.Value.jobTaskLocationData.jobTaskObjectReferenceIDs.Length - 1].Equals(objectReferenceID))
            {
                return keyValue.Value.completionTime;
            }
        }

        // A default DateTime means no match, which is the same value
        // AttemptRegenerateContinuousJobTasks treats as nothing scheduled.
        return new System.DateTime();
    }
    #endregion
}
