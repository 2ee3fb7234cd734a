/// <summary>
/// Specialises the desk for information staff by creating one continuous job task per employee
/// interaction point, with regeneration scheduled one shift length later. Operating it stops
/// queuers waiting at once, and ceasing to operate it starts the ten-minute wait in
/// AnalyzeDeskOperatedStatus; unlike the base version, it switches no linked room.
/// </summary>
public class InformationDeskController : DeskController, IJobTaskObject
{
    protected void Awake()
    {
        base.Awake();
        SubscribeToPlaced(this);
    }

    #region Job Tasks
    
    public void CreateJobTasks(bool forceCreation)
    {
        // && binds tighter than ||, so tasks are created once, or again whenever forceCreation is
        // true.
        if (this != null && hasCreatedJobTasks == false || forceCreation)
        {
            CreateInformationDeskJobTask();
            hasCreatedJobTasks = true;
        }
    }

    public void CreateInformationDeskJobTask()
    {
        for (int i = 0; i < GetNbrOfInteractionPointsByPersonType(Enums.PersonType.Employee); i++)
        {
            // Each task refers only to this desk's reference ID and sits at that interaction
            // point's position and angles.
            Singleton<JobTaskController>.Instance.CreateGenericJobTask(Singleton<TimeController>.Instance.GetCurrentContinuousTimeAsTimeSpan(), Enums.JobTaskOccuranceType.Continuous, string.Empty, Enums.EmployeeType.AirportStaff, Enums.EmployeeJobTaskType.InformationDesk, new string[] { referenceID }, GetInteractionPointByIndexAndPersonType(i, Enums.PersonType.Employee).position, GetInteractionPointByIndexAndPersonType(i, Enums.PersonType.Employee).eulerAngles, currentGenericZoneType);
        }
        TimeToRegenerateJobTasks = Singleton<TimeController>.Instance.GetCurrentContinuousTime().Add(Singleton<JobTaskController>.Instance.GetEmployeeJobTaskShiftLength(Enums.EmployeeJobTaskType.InformationDesk));
    }

    public override void ActivateDeactivateJobTaskObject(EmployeeModel employee, bool status)
    {
        if (status && !isOperated)
        {
            isOperated = true;
            queuersShouldWait = false;
        }
        else if(!status && isOperated)
        {
            isOperated = false;
            if(!status)
            {
                StartCoroutine(AnalyzeDeskOperatedStatus(false));
            }
        }
    }

    #endregion

    public override void Remove()
    {
        // Job tasks tied to this desk are completed before the desk and its queue are removed.
        Singleton<JobTaskController>.Instance.CompleteJobTaskByObject(referenceID, false);
        base.Remove();
    }
}
