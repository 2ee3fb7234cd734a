/*
 * Contracts for objects hosting job tasks: stationed-employee counts and limits, a regeneration
 * time, task creation, and activation by an employee or service vehicle.
 */
using System;

public interface IJobTaskObject
{
    bool JobTaskObjectActive { get; }
    int NbrOfStationedEmployees { get; set; }
    int MaxNbrOfStationedEmployeesPossible { get; }
    DateTime TimeToRegenerateJobTasks { get; }
    void CreateJobTasks(bool forceCreation);
}

public interface IEmployeeJobTaskObject
{
    void ActivateDeactivateJobTaskObject(EmployeeModel employee, bool status);
}

public interface IVehicleJobTaskObject
{
    void ActivateDeactivateJobTaskObject(ServiceVehicleModel vehicle, bool status);
}
