/*
 * Holds the airport's running statistics as a scene singleton: counters and approval ratings that
 * other systems change through SimpleValueChange, plus aircraft counts read live from
 * AirTrafficController on every access. On Awake it registers with TimeController as an hour
 * observer. Each game hour, NotifyHourHasPassed calls SyncStatistics, which overwrites the
 * passenger, employee, build and passenger-rating values from AirportController and
 * BuildingController. A separate coroutine, started only by InitializeStatisticsSystem, counts
 * seconds spent in game. TimeController reads the in-motion aircraft counts and the passenger
 * count to decide whether night skipping is allowed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// When StatisticsRepository script is asleep it will run only one time at the beginning of the game. Keyword being "only one time".
/// When initizialed, it will initialize the codebase for continuous updating over time, like for example DateTime.
/// </summary>
public class StatisticsRepository : Singleton<StatisticsRepository>, IObserverHoursTime {
    //Action Variables
    private Func<int, int> op;

    //Statistics variables!
    public int secondsSpentInGame;

    //Variables only applied to game world
    public float boardApprovalRating; //Which the player is in control of
    public float playerSalary;
    public float totalPlayerSalaryEarned;

    //Table calculation
    public int nbrOfCurrentTotalPassengers;
    public int nbrOfArrivingPassengers;
    public int nbrOfDepartingPassengers;
    public int nbrOfTotalProcessedPassengers;
    public float passengerApprovalRating;

    public int nbrOfCurrentTotalEmployees;
    public int nbrOfHiredEmployees;
    public int nbrOfFiredEmployees;
    public float employeeApprovalRating = 50f;

    public int nbrOfObjectsToBuild;
    public int nbrOfStructuresToBuild;
    public int nbrOfItemsToBuild;
    public int nbrOfObjectsToDemolish;

    //Accessors
    public int NbrOfCurrentTotalPassengers { get => nbrOfCurrentTotalPassengers; set => nbrOfCurrentTotalPassengers = Utils.ClampInfMax(value, 0); }
    public int NbrOfArrivingPassengers { get => nbrOfArrivingPassengers; set => nbrOfArrivingPassengers = Utils.ClampInfMax(value, 0); }
    public int NbrOfDepartingPassengers { get => nbrOfDepartingPassengers; set => nbrOfDepartingPassengers = Utils.ClampInfMax(value, 0); }
    public int NbrOfTotalProcessedPassengers { get => nbrOfTotalProcessedPassengers; set => nbrOfTotalProcessedPassengers = Utils.ClampInfMax(value, 0); }
    /// <summary>
    /// The rating is clamped to 0–100 only when read, so the stored field can hold values outside
    /// that range.
    /// </summary>
    public float PassengerApprovalRating { get => Utils.Clamp(passengerApprovalRating, 0f, 100f); }
    /// <summary>
    /// A NaN employee rating reads as 0, whereas SyncStatistics replaces a NaN passenger rating
    /// with 50 instead.
    /// </summary>
    public float EmployeeApprovalRating { get { if (float.IsNaN(employeeApprovalRating)) return 0f; return employeeApprovalRating; } }

    //Table calculation
    public int NbrOfArrivingAircrafts { get => AirTrafficController.Instance.CountAircraftInActions(new Enums.AircraftAction[] {
        Enums.AircraftAction.Landing, Enums.AircraftAction.VacateRunway
    }); }
    /// <summary>
    /// An aircraft counts as parked from the moment it taxis to the stand until it taxis back to
    /// the runway, covering pushback and engine start and stop.
    /// </summary>
    public int NbrOfParkedAircrafts { get => AirTrafficController.Instance.CountAircraftInActions(new Enums.AircraftAction[] {
        Enums.AircraftAction.TaxiingToStand, Enums.AircraftAction.Parking, Enums.AircraftAction.ShutDown, Enums.AircraftAction.StartUp, Enums.AircraftAction.PushBack, Enums.AircraftAction.TaxiingToRunway
    }); }
    public int NbrOfDepartingAircrafts { get => AirTrafficController.Instance.CountAircraftInActions(new Enums.AircraftAction[] {
        Enums.AircraftAction.EnterRunway, Enums.AircraftAction.Takeoff, Enums.AircraftAction.Liftoff
    }); }

    public int NbrOfTotalProcessedAircrafts;
    public float AirlineApprovalRating { get => Utils.Clamp(airlineApprovalRating, 0f, 100f); }
    private float airlineApprovalRating = 50f;
    public float GAApprovalRating {
        get => Utils.Clamp(gAApprovalRating, 0f, 100f);
        set => gAApprovalRating *= value;
    }
    private float gAApprovalRating = 50f;
    /// <summary>
    /// Averages the two clamped ratings, e.g. passengers 80 and airlines 50 give 65; the employee
    /// and GA ratings play no part.
    /// </summary>
    public float AirportApprovalRating { get => (PassengerApprovalRating + AirlineApprovalRating) / 2f; }

    public float totalAmountMoneyEarned;
    public float totalAmountMoneySpent;
    public float totalAmountRevenue;

    public float highestIncome;
    public float highestOutcome;
    public float highestBalance;
    public float lowestBalande;

    /// <summary>
    /// Subscribing here needs TimeController.Instance to exist when this Awake runs, and this
    /// subscription is what drives SyncStatistics every game hour.
    /// </summary>
    private void Awake() {
        base.Awake();
        secondsSpentInGame = 0;
        TimeController.Instance.Subscribe(this);
    }

    /// <summary>
    /// Starts counting the seconds spent in game.
    /// </summary>
    public void InitializeStatisticsSystem() {
        // Each call starts another counting loop, so calling it twice makes secondsSpentInGame
        // grow by two per second.
        StartCoroutine(UpdateLocalTotalVariables());
    }

    /// <summary>
    /// Only the three stored ratings return to 50; counters, totals and the passenger rating keep
    /// their values until the next sync or change.
    /// </summary>
    public void ResetStatistics() {
        airlineApprovalRating = 50f;
        employeeApprovalRating = 50f;
        gAApprovalRating = 50f;
    }

    /// <summary>
    /// Notifies the observer (this) that an hour has passed.
    /// </summary>
    public void NotifyHourHasPassed() {
        SyncStatistics();
    }

    /// <summary>
    /// Periodically called
    /// </summary>
    public void SyncStatistics() {
        //Assign local attributes
        NbrOfCurrentTotalPassengers = AirportController.Instance.GetTotalByTypeCount<PassengerController>();

        // The employee count is written to the field directly; the hired and fired counters are
        // left as they are by the sync.
        nbrOfCurrentTotalEmployees = AirportController.Instance.GetHireEmployeeCount();

        nbrOfItemsToBuild = BuildingController.Instance.GetNbrToBuildByType<PlaceableItem>();
        nbrOfStructuresToBuild = BuildingController.Instance.GetNbrToBuildByType<PlaceableStructure>();
        nbrOfObjectsToBuild = BuildingController.Instance.GetNbrToBuildByType<PlaceableObject>();

        // When the averaged rating comes back NaN, the neutral default of 50 is stored instead so
        // the airport average stays a number.
        passengerApprovalRating = AirportController.Instance.GetAveragePassengerApprovalRating();
        if (float.IsNaN(passengerApprovalRating)) passengerApprovalRating = 50f;
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so the count follows Time.timeScale: it stops while
    /// TimeController pauses at scale 0 and runs 100 times faster during night skipping.
    /// </summary>
    IEnumerator UpdateLocalTotalVariables() {
        while (true) {
            RecordSecondsSpentInGame();
            yield return new WaitForSeconds(1);
        }
    }

    void RecordSecondsSpentInGame() {
        secondsSpentInGame += 1;
    }

    /// <summary>
    /// Simple Adds/Subtracts variables based on the specified OperatorType. 
    /// </summary>
    /// <param name="variable"></param>
    /// <param name="operatorType"></param>
    public void SimpleValueChange(Enums.StatisticsType variable, Enums.OperatorType operatorType) {
        // op must be set before the switch; an operator type matching neither Add nor Subtract
        // reuses whatever step the previous call left.
        DetermineOperatorType(operatorType);
        switch (variable) {
            case Enums.StatisticsType.CurrentTotalPassengers:
                // Example: Add on a count of 3 stores 4 through the property setter; Subtract
                // stores 2.
                NbrOfCurrentTotalPassengers = op(NbrOfCurrentTotalPassengers);
                break;
            case Enums.StatisticsType.ArrivingPassengers:
                NbrOfArrivingPassengers = op(NbrOfArrivingPassengers);
                break;
            case Enums.StatisticsType.DepartingPassengers:
                NbrOfDepartingPassengers = op(NbrOfDepartingPassengers);
                break;
            case Enums.StatisticsType.ProcessedPassengers:
                NbrOfTotalProcessedPassengers = op(NbrOfTotalProcessedPassengers);
                break;
            case Enums.StatisticsType.CurrentTotalEmployees:
                nbrOfCurrentTotalEmployees = op(nbrOfCurrentTotalEmployees);
                break;
            case Enums.StatisticsType.HiredEmployees:
                nbrOfHiredEmployees = op(nbrOfHiredEmployees);
                break;
            case Enums.StatisticsType.FiredEmployees:
                nbrOfFiredEmployees = op(nbrOfFiredEmployees);
                break;
            // The in-motion aircraft counts are computed live from AirTrafficController, so these
            // three types change nothing here.
            case Enums.StatisticsType.ArrivingAircrafts:
                break;
            case Enums.StatisticsType.ParkedAircrafts:
                break;
            case Enums.StatisticsType.DepartingAircrafts:
                break;
            case Enums.StatisticsType.ProcessedAircrafts:
                NbrOfTotalProcessedAircrafts = op(NbrOfTotalProcessedAircrafts);
                break;
        }
    }
    void DetermineOperatorType(Enums.OperatorType operatorType) {
        switch (operatorType) {
            case Enums.OperatorType.Add:
                // The lambda changes only its own parameter and returns the new value, so it acts
                // as x + 1; the statistic changes only through the assignment in
                // SimpleValueChange.
                op = (x => x += 1);
                break;
            case Enums.OperatorType.Subtract:
                op = (x => x -= 1);
                break;
        }
    }
}
