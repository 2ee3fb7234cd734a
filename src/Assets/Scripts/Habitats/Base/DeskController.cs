/*
 * Runs a desk whose customers wait in a child QueueController and whose staff use its employee
 * interaction points. On fresh placement it asks the queue to build its first point. On load it
 * rebuilds the saved points and may resume a timer that keeps queuers waiting until ten minutes of
 * game time after the desk stopped being operated. Turning the desk on or off for an employee also
 * switches a room named in that employee's job task. DeskItemSerializeable saves the queue tail
 * first, and SetObjectFromSerializer reads it backwards.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public class DeskController : InteractionItemModel, IObserverOnPlaced, IEmployeeJobTaskObject, IJobTaskObject
{
    [Space]
    [Header("--- Desk Item ---")]
    public List<EmployeeModel> stationedEmployees;
    private SpriteRenderer employeeDemandIndicationSprite;
    /// <summary>
    /// Found among the children in Awake; most members use it unguarded, while QueueLength and
    /// CurrentQueuers fall back to zero when it is null.
    /// </summary>
    public QueueController attachedQueue;

    /// <summary>
    /// AnalyzeDeskOperatedStatus clears this once ten minutes have passed since deskShutdownTime.
    /// </summary>
    public bool queuersShouldWait = false;
    /// <summary>
    /// Game time when the desk last stopped being operated; saved as a string.
    /// </summary>
    public System.DateTime deskShutdownTime;

    protected JobTaskModelEmployee tempJobTask;
    protected PlaceableRoom tempPlaceableRoom;

    /// <summary>
    /// Reused so the polling loop does not create a new wait object on each pass.
    /// </summary>
    private WaitForSeconds halfSecondWait = new WaitForSeconds(0.5f);
    private System.TimeSpan tempTimeSpan;

    #region Getter & Setter
    public bool JobTaskObjectActive
    {
        get { return isActivated; }
    }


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

    public int MaxNbrOfStationedEmployeesPossible
    {
        // Capacity equals the number of employee interaction points.
        get { return GetNbrOfInteractionPointsByPersonType(Enums.PersonType.Employee); }
    }

    /// <summary>
    /// Our queue length, the number of queue points.
    /// </summary>
    public int QueueLength
    {
        get
        {
            if (attachedQueue != null)
                return attachedQueue.queuePointList.Count;
            else
                return 0;
        }
    }

    public int CurrentQueuers
    {
        get
        {
            if (attachedQueue != null)
                return attachedQueue.currentQueuers;
            else
                return 0;
        }
    }

    #endregion

    #region Initialization

    protected void Awake()
    {
        attachedQueue = GetComponentInChildren<QueueController>();
        base.Awake();

        stationedEmployees = new List<EmployeeModel>();
        SubscribeToPlaced(this);
    }


    public void NotifyOnPlaced()
    {
        base.NotifyOnPlaced();

        // A new desk builds its first queue point here; a loaded desk gets its points from
        // SetObjectFromSerializer, so building one here too would append an extra point at the
        // anchor.
        if (!spawnFromSerializable)
        {
            attachedQueue.EnableQueue();
        }
        else
        {
            if (isActivated && !isOperated)
            {
                if (queuersShouldWait)
                {
                    // Passing true keeps the saved deskShutdownTime, so the wait ends ten minutes
                    // after the original shutdown rather than after loading.
                    StartCoroutine(AnalyzeDeskOperatedStatus(true));
                }
            }
        }
    }


    public override void Remove()
    {
        boundary.AttemptRemoveSpecificZone();
        // Queue points are demolished before the base removal runs.
        attachedQueue.RemoveQueue();
        base.Remove();
    }

    #endregion

    public QueueController GetAttachedQueue()
    {
        return attachedQueue; 
    }

    public Transform GetEntryPoint()
    {
        return attachedQueue.queueAnchorPoint;
    }

    #region Job Tasks
    public virtual void CreateJobTasks(bool forceCreation)
    {

    }

    public virtual void ActivateDeactivateJobTaskObject(EmployeeModel employee, bool status)
    {
        if (status && !isOperated)
        {
            isOperated = true;
            // isOperated is already set, so the desk counts as operated even when no job task is
            // found.
            tempJobTask = Singleton<JobTaskController>.Instance.GetJobTaskModelByReferenceID<JobTaskModelEmployee>(employee.currentJobTaskReferenceID);

            if (tempJobTask == null)
                return;

            // The task's second object reference ID, when present, names a room that is activated
            // alongside the desk if it is idle and has a business.
            if (tempJobTask.jobTaskLocationData.jobTaskObjectReferenceIDs.Length > 1)
            {
                tempPlaceableRoom = Singleton<BuildingController>.Instance.GetObjectByReferenceID<PlaceableRoom>(tempJobTask.jobTaskLocationData.jobTaskObjectReferenceIDs[1]);
                if (tempPlaceableRoom != null && !tempPlaceableRoom.isOperated && tempPlaceableRoom.CurrentBusiness != null)
                    tempPlaceableRoom.ToggleActivation(true);
            }
        }
        else if (!status && isOperated)
        {
            isOperated = false;

            tempJobTask = Singleton<JobTaskController>.Instance.GetJobTaskModelByReferenceID<JobTaskModelEmployee>(employee.currentJobTaskReferenceID);

            if (tempJobTask != null && tempJobTask.jobTaskLocationData.jobTaskObjectReferenceIDs.Length > 1)
            {
                tempPlaceableRoom = Singleton<BuildingController>.Instance.GetObjectByReferenceID<PlaceableRoom>(tempJobTask.jobTaskLocationData.jobTaskObjectReferenceIDs[1]);
                if(tempPlaceableRoom != null)
                {
                    if (tempPlaceableRoom.isOperated)
                        tempPlaceableRoom.ToggleActivation(false);
                    // The employee is removed from the room's business whenever the room is found,
                    // even if the room was already inactive.
                    Singleton<BusinessController>.Instance.RemoveStaffFromFranchise(tempPlaceableRoom.businessReferenceID, employee.referenceID);
                }
            }
        }
    }

    protected IEnumerator AnalyzeDeskOperatedStatus(bool calledFromSerialization)
    {
        if (!calledFromSerialization) // the queuers should wait should already be != false by serialization.
        {
            queuersShouldWait = true;
            deskShutdownTime = Singleton<TimeController>.Instance.GetCurrentContinuousTime();
        }

        while(true)
        {
            // Negative once the shutdown time has passed; for example, shutdown at 12:00 and now
            // 12:10 gives -10 minutes, which ends the wait.
            tempTimeSpan = deskShutdownTime - Singleton<TimeController>.Instance.GetCurrentContinuousTime();

            if (tempTimeSpan.TotalMinutes <= -10)
            {
                queuersShouldWait = false;
            }
            
            // Also exits as soon as other code clears the flag, as InformationDeskController does
            // when the desk is operated again.
            if (!queuersShouldWait)
                yield break;

            yield return halfSecondWait;
        }
    }

    #endregion

    #region Serialization
    public void SetObjectFromSerializer(DeskItemSerializeable dis)
    {
        base.SetObjectFromSerializer(dis);
        queuersShouldWait = dis.queuersShouldWait;
        deskShutdownTime = Utils.GetDateTimeFromString(dis.deskShutdownTimeString);

        // Queuers are restored only if isOperated, as it stands after the base call, is true;
        // otherwise the count loads as zero.
        attachedQueue.currentQueuers = isOperated ? dis.currentQueuers : 0;

        // Saved points run tail first, so reading backwards appends the front point first and
        // restores the original order.
        for (int a = dis.queuePoints.Count - 1; a >= 0; a--)
        {
            // Created at the saved pose with no parent; AddQueuePointToStaticQueue then moves it
            // under the queue area.
            GameObject qGo = GameObject.Instantiate(Singleton<BuildingController>.Instance.queuePoint, dis.queuePoints[a].position, dis.queuePoints[a].rotation);
            QueuePointModel qpm = qGo.GetComponent<QueuePointModel>();
            qpm.SetObjectFromSerializer(dis.queuePoints[a]);
            qpm.ChangeToPlaced(false);
            attachedQueue.AddQueuePointToStaticQueue(qGo);
        }
    }
    #endregion
}

[System.Serializable]
public class DeskItemSerializeable : InteractionItemSerializable
{
    public string deskName;
    public bool queuersShouldWait;
    public string deskShutdownTimeString;
    public List<QueuePointModelSerializeable> queuePoints;
    public int currentQueuers;

    public void SetObjectForSerializer(DeskController dc)
    {
        base.SetObjectForSerializer(dc);
        queuersShouldWait = dc.queuersShouldWait;
        deskShutdownTimeString = Utils.GetStringFromDateTime(dc.deskShutdownTime);
        currentQueuers = dc.attachedQueue.currentQueuers;

        // Only Static queues save their points; for other types queuePoints is left unset.
        if (dc.attachedQueue.queueType == Enums.QueueType.Static)
        {
            queuePoints = new List<QueuePointModelSerializeable>();

            // Written from tail to front; SetObjectFromSerializer reverses this when loading.
            for (int i = dc.attachedQueue.queuePointList.Count - 1; i >= 0; i--)
            {
                QueuePointModelSerializeable qpmSerializeable = new QueuePointModelSerializeable();
                qpmSerializeable.SetObjectForSerializer(dc.attachedQueue.queuePointList.ElementAt(i));
                queuePoints.Add(qpmSerializeable);
            }
        }
    }
}
