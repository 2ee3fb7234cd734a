/*
 * A staffed scanner that creates a continuous security job task at its employee point. It judges
 * assets only by threat level and ignores scannerType. Job task creation runs once unless forced,
 * and each run also sets when tasks should be regenerated, one shift length from the current time.
 */
using UnityEngine;

public class ConveyorBeltScanningStationController : ConveyorBeltScannerController, IJobTaskObject, IEmployeeJobTaskObject
{
	Transform employeePoint;
	public bool JobTaskObjectActive { get { return isActivated; } }
	/// <summary>
	/// Returns -1 and ignores writes.
	/// </summary>
	public int NbrOfStationedEmployees { get { return -1; } set { } }
	public int MaxNbrOfStationedEmployeesPossible { get { return -1; } }

	void Awake()
	{
		base.Awake();
		employeePoint = transform.Find("LocationPoints").Find("EmployeePoint").transform;
		SubscribeToPlaced(this);
	}

	public void CreateJobTasks(bool forceCreation)
	{
		// forceCreation bypasses the hasCreatedJobTasks guard and creates another task.
		if (!hasCreatedJobTasks || forceCreation)
		{
			CreateConveyorBeltScanningStationJobTask();
			hasCreatedJobTasks = true;
		}
	}

	public void CreateConveyorBeltScanningStationJobTask()
	{
		Singleton<JobTaskController>.Instance.CreateGenericJobTask(Singleton<TimeController>.Instance.GetCurrentContinuousTimeAsTimeSpan(),
																   Enums.JobTaskOccuranceType.Continuous,
																   string.Empty,
																   Enums.EmployeeType.Security,
																   Enums.EmployeeJobTaskType.ConveyorBeltScanningStation,
																   new string[] { referenceID },
																   employeePoint.position,
																   employeePoint.eulerAngles,
																   Enums.GenericZoneType.SecureZone);
		// Regeneration time is the current continuous time plus the shift length for this job
		// type.
		TimeToRegenerateJobTasks = Singleton<TimeController>.Instance.GetCurrentContinuousTime().Add(Singleton<JobTaskController>.Instance.GetEmployeeJobTaskShiftLength(Enums.EmployeeJobTaskType.ConveyorBeltScanningStation));
	}

	public void ActivateDeactivateJobTaskObject(EmployeeModel employee, bool status)
	{
		// Any employee toggling the task sets the single isOperated flag.
		isOperated = status;
	}

	public override bool InteractWithAsset(TransportableAssetController asset)
    {
		UseObject(0f, true, false);
		// Threat 3 or lower passes and is marked scanned. Threat 4 or more sets
		// hasBeenRevokedFromFlight and fails, without a light flash.
		if(asset.GetModel<TransportableAssetModel>().threatLevel < 4)
		{
            asset.GetModel<TransportableAssetModel>().hasBeenScanned = true;
            return true;
		}
		else
		{
            asset.GetModel<TransportableAssetModel>().hasBeenRevokedFromFlight = true;
            return false;
        }
    }
}
