/*
 * Serializable job task data: JobTaskData holds per-task shift lengths in hours and resets them to
 * defaults when constructed. JobTaskModel carries the fields every task shares, and
 * JobTaskModelEmployee and JobTaskModelVehicle each set jobTaskType in their constructor and add
 * fields of their own. Since the base constructor runs first, every subclass instance also gets a
 * new GUID reference ID and its own JobTaskLocationData.
 */
using UnityEngine;
using System;


// Data containing job task time lengths
[System.Serializable]
public class JobTaskData
{
    // Data
    public int operateInformationDeskShiftLengthHours;
    public int operateSecurityStationShiftLengthHours;
    public int performSecurityRoundShiftLengthHours;
    public int operateCargoBayShiftLengthHours;
    public int operateConveyorBeltScannerShiftLengthHours;
    public int performCleaningRoundShiftLengthHours;
    public int performMaintenanceRoundShiftLengthHours;


    // Constructor
    public JobTaskData()
    {
        // Reset progress
        ResetAllExpectedValues();
    }

    // Reset
    public void ResetAllExpectedValues()
    {
        // The constructor calls this method, so a new JobTaskData always starts with these hour
        // values. A later call overwrites whatever values were set since then.
        operateInformationDeskShiftLengthHours      = 1;
        operateSecurityStationShiftLengthHours      = 4;
        performSecurityRoundShiftLengthHours        = 2;
        operateCargoBayShiftLengthHours             = 6;
        operateConveyorBeltScannerShiftLengthHours  = 3;
        performCleaningRoundShiftLengthHours        = 1;
        performMaintenanceRoundShiftLengthHours     = 1;
    }
}



// JobTask type that is worked on by employee
[System.Serializable]
public class JobTaskModel
{
    // Data
    public string referenceID = string.Empty;
    public Enums.JobTaskType jobTaskType;
    public string jobTaskOperatorIdentifier = String.Empty;
    public string jobTaskOperatorReferenceID = String.Empty;
    /// <summary>
    /// Unity's serializer does not store TimeSpan or DateTime fields, so in this [Serializable]
    /// class the string fields next to them are the only form of these values it writes.
    /// </summary>
    public TimeSpan jobTaskTimeLength;
    public string jobTaskTimeLengthString = String.Empty;
    public DateTime startTime;
    public string startTimeString = String.Empty;
    public DateTime completionTime;
    public string completionTimeString = String.Empty;
    public Enums.JobTaskStatusType statusType;
    public Enums.JobTaskOccuranceType occuranceType;
    public string businessObjectReferenceID = String.Empty;
    public JobTaskLocationData jobTaskLocationData;
    public Enums.TravelDirection flightJobTaskDirection;

    /// <summary>
    /// All status flags start false, so a new task counts as unavailable, unassigned and not
    /// started until the code that handles it sets them.
    /// </summary>
    public bool isAvailable = false;
    public bool isAssigned = false;
    public bool isStarted = false;
    public bool isCompleted = false;
    public bool isPrioritized = false;
    public bool isFlightJobTask = false;

    public bool hasBeenDuplicated = false;

    public bool shouldBeRemoved = false;

    
    // Constructor
    public JobTaskModel()
    {
        // Set the ID
        referenceID = Guid.NewGuid().ToString();

        // Initialize the job task location data
        jobTaskLocationData = new JobTaskLocationData();
    }

    
}



// JobTask employees worked specifically on
[System.Serializable]
public class JobTaskModelEmployee : JobTaskModel
{
    // Data
    public Enums.EmployeeType employeeType;
    public Enums.EmployeeJobTaskType employeeJobTaskType;


    // Constructor
    public JobTaskModelEmployee()
    {
        // Job task type
        jobTaskType = Enums.JobTaskType.Employee;
    }


    // Public
    public int SecurityAreaNumber
    {
        get
        {
            // The value is not stored; each read rounds the start location to integers and asks
            // the grid which security area is there. It therefore follows the grid's current
            // state.
            return GridController.Instance.GetSecurityAreaNumberFromPosition(Utils.RoundVectorToInt(jobTaskLocationData.jobTaskStartLocation));
        }
    }


}




// JobTask vehicles worked specifically on
[System.Serializable]
public class JobTaskModelVehicle : JobTaskModel
{
    // Data
    public Enums.VehicleType vehicleType;
    public Enums.VehicleJobTaskType vehicleJobTaskType;
    /// <summary>
    /// The trailer fields start out unset (false, the default enum value and zero) until the code
    /// that creates the task fills them.
    /// </summary>
    public bool isTrailerRequired = false;
    public Enums.TrailerType trailerType;
    public int nbrOfTrailers;


    // Constructor
    public JobTaskModelVehicle()
    {
        // Job task type
        jobTaskType = Enums.JobTaskType.Vehicle;
    }
}



// Location data of a job task
[System.Serializable]
public class JobTaskLocationData
{
    // Data
    public string[] jobTaskObjectReferenceIDs;
    /// <summary>
    /// The constructor assigns nothing, so this array stays null until it is set; code reading it
    /// must handle a null array.
    /// </summary>
    public Vector3 jobTaskStartLocation;
    public Vector3 jobTaskStartRotation;
    /// <summary>
    /// This flag defaults to true, unlike most flags in these models.
    /// </summary>
    public bool hasRelatedPhysicalJobTaskObject = true;
    public Enums.GenericZoneType jobGenericZoneType;

    
    // Constructor
    public JobTaskLocationData()
    {

    }
}
