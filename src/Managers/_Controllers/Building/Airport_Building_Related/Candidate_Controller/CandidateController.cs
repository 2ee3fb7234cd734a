using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Keeps pending candidates topped up for each enabled employee type and reports new ones in one
/// notification per pass. Instance is whichever component's Awake ran last.
/// </summary>
public class CandidateController : MonoBehaviour
{
    #region GameObject References
    public static CandidateController Instance;

    #endregion

    #region Lists
    /// <summary>
    /// Holds only the candidates created since the last notification. It is emptied after each
    /// notification, so nobody is announced twice.
    /// </summary>
    private List<EmployeeController> candidateStream;
    private List<EmployeeController> allEmployeesReferenceList;

    #endregion

    #region Values
    private bool generateAirportStaff;
    private bool generateSecurity;
    private bool generateJanitor;
    private bool generateServiceTechnician;
    private bool generateRampAgent;
    private bool generateAircraftMaintenanceTechnician;
    private bool generateMechanic;

    #endregion

    #region Temps
    private GameObject tempCandidateObject;
    private EmployeeController tempCandidateController;

    #endregion

    void Awake()
    {
        CandidateController.Instance = this;
    }

    /// <summary>
    /// This method is responsible for initializing the <see cref="CandidateController"/> class.
    /// </summary>
    public void InitializeCandidateSystem()
    {
        // This must run before GenerateCandidate, because candidateStream is null until this line.
        candidateStream = new List<EmployeeController>();

        /* INITIAL VALUES */
        generateAirportStaff = true;
        generateSecurity = true;
        generateJanitor = true;

        generateServiceTechnician = true;
        generateRampAgent = true;

        // At start, only the first five types get candidates.
        generateAircraftMaintenanceTechnician = false;
        generateMechanic = false;

        StartCoroutine(SendApplications());
    }

    /// <summary>
    /// This method is responsible for validating the currently generated candidates.
    /// </summary>
    private IEnumerator ValidateApplications()
    {
        // The cap is checked before the batch is added, and the batch is added whole. So four
        // unhired candidates plus a batch larger than one ends above five.
        if (generateAirportStaff && GetCandidateCountByEmployeeType(Enums.EmployeeType.AirportStaff) < 5)
        {
            GenerateCandidate(Enums.EmployeeType.AirportStaff, Utils.RandomRangeI(1f, 3f));
        }
        // Each type takes one second whether or not it generates, so a full pass lasts about seven
        // seconds.
        yield return Utils.oneSecondWait; // A one-second pause is needed to let the game catch up.

        if (generateSecurity && GetCandidateCountByEmployeeType(Enums.EmployeeType.Security) < 5)
        {
            GenerateCandidate(Enums.EmployeeType.Security, Utils.RandomRangeI(1f, 3f));
        }
        yield return Utils.oneSecondWait; // A one-second pause is needed to let the game catch up.

        if (generateJanitor && GetCandidateCountByEmployeeType(Enums.EmployeeType.Janitor) < 5)
        {
            GenerateCandidate(Enums.EmployeeType.Janitor, Utils.RandomRangeI(1f, 3f));
        }
        yield return Utils.oneSecondWait; // A one-second pause is needed to let the game catch up.

        if (generateServiceTechnician && GetCandidateCountByEmployeeType(Enums.EmployeeType.ServiceTechnician) < 5)
        {
            GenerateCandidate(Enums.EmployeeType.ServiceTechnician, Utils.RandomRangeI(1f, 3f));
        }
        yield return Utils.oneSecondWait; // A one-second pause is needed to let the game catch up.

        if (generateRampAgent && GetCandidateCountByEmployeeType(Enums.EmployeeType.RampAgent) < 5)
        {
            GenerateCandidate(Enums.EmployeeType.RampAgent, Utils.RandomRangeI(1f, 3f));
        }
        yield return Utils.oneSecondWait; // A one-second pause is needed to let the game catch up.

        if (generateAircraftMaintenanceTechnician && GetCandidateCountByEmployeeType(Enums.EmployeeType.AircraftMaintenanceTechnician) < 5)
        {
            GenerateCandidate(Enums.EmployeeType.AircraftMaintenanceTechnician, Utils.RandomRangeI(1f, 3f));
        }
        yield return Utils.oneSecondWait; // A one-second pause is needed to let the game catch up.

        if (generateMechanic && GetCandidateCountByEmployeeType(Enums.EmployeeType.Mechanic) < 5)
        {
            GenerateCandidate(Enums.EmployeeType.Mechanic, Utils.RandomRangeI(1f, 3f));
        }
        yield return Utils.oneSecondWait; // A one-second pause is needed to let the game catch up.
    }

    /// <summary>
    /// This method is responsible for generating a candidate.
    /// </summary>
    public void GenerateCandidate(Enums.EmployeeType employeeType, int amount)
    {
        // An amount of zero or less creates nothing.
        for (int iterator = 0; iterator < amount; iterator++)
        {
            tempCandidateObject = ObjectPoolController.Instance.GetObject(Enums.ObjectPoolType.Employee, false);
            tempCandidateController = tempCandidateObject.GetComponent<EmployeeController>();

            tempCandidateController.Initialize();
            tempCandidateController.name = "Employee " + tempCandidateController.EmployeeModel.IDNbr;
            // The type is set before EmployeeModel.Initialize(false), so that call runs with the
            // type already in place.
            tempCandidateController.EmployeeModel.employeeType = employeeType;
            tempCandidateController.EmployeeModel.shouldSerialize = true;
            tempCandidateController.EmployeeModel.Initialize(false);
            // GetCandidateCountByEmployeeType reads the airport controller's person dictionary,
            // not candidateStream. This registration is what lets the cap see the new candidate.
            Singleton<AirportController>.Instance.AddPersonToList(tempCandidateController);
            candidateStream.Add(tempCandidateController);
        }   
    }

    /// <summary>
    /// This method is responsible for sending applications.
    /// </summary>
    private IEnumerator SendApplications()
    {
        // The first pass starts five seconds after InitializeCandidateSystem.
        yield return Utils.fiveSecondWait; // A pause is needed to let the game catch up.

        while (true)
        {
            // Waiting for the whole pass makes the stream below hold every candidate from it.
            yield return StartCoroutine(ValidateApplications());

            if (candidateStream.Count > 0)
            {
                for (int iterator = 0; iterator < candidateStream.Count; iterator++)
                {
                    candidateStream[iterator].EmployeeModel.hasApplied = true;
                }
                NotificationsController.Instance.AttemptSendNotification("You've got new applications!", Enums.NotificationType.Generic, Enums.MessageSeverity.Unspecified, "NewApplications", true);
                candidateStream.Clear();
            }

            // The int overload of Random.Range excludes the maximum, so the wait is 15 to 29 whole
            // seconds.
            yield return new WaitForSeconds(UnityEngine.Random.Range(15, 30)); // Value between 15 and 30 seconds.
        }
    }

    /// <summary>
    /// This method is responsible for hiring an employee.
    /// </summary>
    public bool HireEmployee(EmployeeController employee)
    {
        // Only the six executive types are limited to one holder; every other type always passes.
        if (CanHireEmployee(employee.EmployeeModel.employeeType))
        {
            employee.EmployeeModel.isHired = true;
            employee.EmployeeModel.shouldSerialize = true;
            employee.EmployeeModel.hiringDate = Singleton<TimeController>.Instance.GetCurrentWorldTime();
            employee.EmployeeModel.currentActivity = Enums.EmployeeActivity.EnrouteToAirport;

            // Update airport executives
            Singleton<AirportController>.Instance.SetExecutiveByType(employee.EmployeeModel.employeeType, employee.GetPersonReferenceID());

            return true;
        }
        else
        {
            // The text assumes an occupied executive slot, the only refusal CanHireEmployee gives.
            DialogPanel.Instance.ShowMessagePanel("Cannot hire employee as you already have a " + Utils.ConvertEnumStringToReadableString(employee.EmployeeModel.employeeType.ToString()) + ".");
        }

        return false;
    }

    /// <summary>
    /// This method is responsible for determining if an employee can be hired.
    /// </summary>
    public bool CanHireEmployee(Enums.EmployeeType employeeType)
    {
        // A null executive for the type means the slot is vacant.
        switch (employeeType)
        {
            case Enums.EmployeeType.CFO:
                return Singleton<AirportController>.Instance.GetExecutiveByType(Enums.EmployeeType.CFO) == null;
            case Enums.EmployeeType.COO:
                return Singleton<AirportController>.Instance.GetExecutiveByType(Enums.EmployeeType.COO) == null;
            case Enums.EmployeeType.CIO:
                return Singleton<AirportController>.Instance.GetExecutiveByType(Enums.EmployeeType.CIO) == null;
            case Enums.EmployeeType.HRDirector:
                return Singleton<AirportController>.Instance.GetExecutiveByType(Enums.EmployeeType.HRDirector) == null;
            case Enums.EmployeeType.ProcurementDirector:
                return Singleton<AirportController>.Instance.GetExecutiveByType(Enums.EmployeeType.ProcurementDirector) == null;
            case Enums.EmployeeType.StrategyDirector:
                return Singleton<AirportController>.Instance.GetExecutiveByType(Enums.EmployeeType.StrategyDirector) == null;
            default:
                return true;
        }
    }

    /// <summary>
    /// This method is responsible for firing an employee.
    /// </summary>
    public void FireEmployee(EmployeeController employee)
    {
        employee.FireEmployee();
        // Clearing the slot by type lets CanHireEmployee accept a new hire for it.
        Singleton<AirportController>.Instance.ResetExecutiveByType(employee.EmployeeModel.employeeType);
    }

    /// <summary>
    /// This method is responsible for rejecting an employee.
    /// </summary>
    public void RejectEmployee(EmployeeController employee)
    {
        // Removing the person also drops it from the per-type count, which frees room under the
        // cap of five.
        Singleton<AirportController>.Instance.RemoveFromPersonList(employee.GetPersonReferenceID());
    }

    /// <summary>
    /// This method is responsible for getting the count of candidates based on its employee type.
    /// </summary>
    private int GetCandidateCountByEmployeeType(Enums.EmployeeType employeeType)
    {
        // The list is rebuilt on each call, which is seven times per pass.
        allEmployeesReferenceList = Singleton<AirportController>.Instance.GetDictionaryOfPersonType<EmployeeController>().Values.ToList<EmployeeController>();
        int tempCandidateCount = 0;

        for (int iterator = 0; iterator < allEmployeesReferenceList.Count; iterator++)
        {
            // Unhired employees count, including ones already notified but not yet hired or
            // rejected.
            if (allEmployeesReferenceList[iterator].EmployeeModel.employeeType == employeeType && !allEmployeesReferenceList[iterator].EmployeeModel.isHired)
            {
                tempCandidateCount++;
            }
        }
        return tempCandidateCount;
    }
}
