/*
 * Keeps the airport's money. Event handlers for runway, parking, fuel, shop and passenger fees add
 * to hourlyIncome or hourlyExpenses in the shared EconomyData and to per-category totals; funds
 * themselves change only through AddDirectlyToFunds and SubtractDirectlyFromFunds.
 * StartEconomySimulationCoroutines must run first: it seeds funds for a new game, subscribes to
 * the TimeController clock and sets economyActive, which gates every change to funds and every
 * floating text sent through DisplayIncome. Each minute the running balance is recomputed for the
 * HUD. Each hour the balance moves into funds, the accumulators are zeroed, and recurring charges
 * are booked into the new hour.
 */
using System;
using UnityEngine;

public class EconomyController : MonoBehaviour, IObserverHoursTime, IObserverMinutesTime
{
    /// <summary>
    /// Set in Awake to the instance being woken; until an Awake runs, it holds null.
    /// </summary>
    public static EconomyController Instance;

    /// <summary>
    /// Every method here reads and writes this one object, and SetEconomyData can swap it out,
    /// after which all bookings go to the new instance.
    /// </summary>
    public EconomyData economyData;
    /// <summary>
    /// False until StartEconomySimulationCoroutines runs. While false, funds do not change and
    /// DisplayIncome shows nothing, but the hourly accumulators and category totals still grow.
    /// </summary>
    public bool economyActive;

    private TimeSpan budgetUpdateTimeSpan;
    private DateTime nextBudgetUpdateTime;
    private TimeSpan currentSpan;

    /// <summary>
    /// Time values handed to the HUD's AddFundsText: shortTime for per-passenger, shop and fuel
    /// bookings, and normalTime for construction, repairs, fines, runway and parking.
    /// </summary>
    private int shortTime = 5;
    private int normalTime = 10;

    /// <summary>
    /// Creates a fresh EconomyData, so bookings made before a load or before
    /// StartEconomySimulationCoroutines have an object to write to.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        economyData = new EconomyData();
    }

	/// <summary>
	/// Funds are seeded only for NewGame and EditorNewGame. For any other load setting the current
	/// economyData keeps whatever funds it already holds, such as those in an object supplied
	/// through SetEconomyData.
	/// </summary>
	public void StartEconomySimulationCoroutines()
    {
		if (Singleton<SaveLoadGameDataController>.Instance.inputGameLoadSetting == Enums.GameLoadSetting.NewGame ||
        Singleton<SaveLoadGameDataController>.Instance.inputGameLoadSetting == Enums.GameLoadSetting.EditorNewGame)
		{
			LaunchNewEconomy();
		}

        // Subscribe to get hourly and minute events!
        Singleton<TimeController>.Instance.Subscribe((IObserverHoursTime)this);
        // The cast chooses which observer interface the call is made through, because this class
        // implements both.
        Singleton<TimeController>.Instance.Subscribe((IObserverMinutesTime)this);

		economyActive = true;
	}

	/// <summary>
	/// Runs every minute only to refresh the HUD balance from the accumulators; no money moves into
	/// funds here.
	/// </summary>
	public void NotifyMinuteHasPassed()
	{
        CalculateHourlyBalance();
	}

	/// <summary>
	/// The order matters. First the balance is recomputed from the past hour's bookings.
	/// BalanceBudget then moves it into funds and zeroes it. Only after that are the recurring
	/// charges added, so they land in the new hour and reach funds at the next hourly tick.
	/// Example: income 500 and expenses 200 add 300 to funds; then rent 100 and salaries 400 leave
	/// the new hour at -300 on the next minute tick.
	/// </summary>
	public void NotifyHourHasPassed()
    {
        // Calculate Expenses and Income - this data is used to display HUD
		economyData.ResetAllExpectedValues();

        // Recomputed here because fees booked since the last minute tick, such as stand or fuel
        // fees, are not yet reflected in hourlyBalance.
        CalculateHourlyBalance();

        BalanceBudget();

		CalculateHourlyIncome();
		CalculateHourlyExpenses();

		// Update HUD
		UIController.Instance.topPanel.statusBar.UpdateHourlyBalance(economyData.hourlyBalance);
    }

	private void CalculateHourlyIncome()
	{
		// Franchise rent is the only recurring income booked in the hourly step.
		economyData.hourlyIncome += CollectFranchiseRent();
	}

	private void CalculateHourlyExpenses()
	{
		// Each Pay method returns one charge for the hour. Because BalanceBudget has just zeroed
		// the accumulator, their sum becomes the new hour's opening expenses.
		economyData.hourlyExpenses += PayObjectOperationsCosts();
		economyData.hourlyExpenses += PayObjectRepairCosts();
		economyData.hourlyExpenses += PayObjectConstructionCosts();
		economyData.hourlyExpenses += PaySalaries();
		economyData.hourlyExpenses += PayVehicleOperationsCosts();
		economyData.hourlyExpenses += PayAviationFuelSupplierCost();
        economyData.hourlyExpenses += PayLoansPayback();
		economyData.hourlyExpenses += PayLoansInterest();
        economyData.hourlyExpenses += PayTaxes();
		economyData.hourlyExpenses += PayFines();
    }

	private void CalculateHourlyBalance()
	{
		// Only derives the balance and leaves funds untouched. Example: income 1200 and expenses
		// 450 give a balance of 750.
		economyData.hourlyBalance = economyData.hourlyIncome - economyData.hourlyExpenses;

		UIController.Instance.topPanel.statusBar.UpdateHourlyBalance(economyData.hourlyBalance);
	}

    private void BalanceBudget()
	{
        // The whole balance goes through one call, so a negative hour lowers funds and produces
        // one combined funds text. While economyActive is false nothing is added, yet the
        // accumulators below are still zeroed.
        AddDirectlyToFunds(economyData.hourlyBalance);

        economyData.hourlyIncome = 0f;
		economyData.hourlyExpenses = 0f;
		economyData.hourlyBalance = 0f;
	}

	/// <summary>
	/// Changes funds at once and bypasses the hourly accumulators, so the amount never appears in
	/// hourlyIncome or in any category total.
	/// </summary>
	public void AddDirectlyToFunds(float sum)
	{
		if (economyActive == true)
		{
			economyData.funds += sum;
			UIController.Instance.topPanel.statusBar.UpdateTotalFundsText(economyData.funds);
			UIController.Instance.topPanel.AddFundsText(sum, normalTime);
		}
	}
	/// <summary>
	/// Mirror of AddDirectlyToFunds; the HUD text receives the negated sum, so it appears as a
	/// loss.
	/// </summary>
	public void SubtractDirectlyFromFunds(float sum)
    {
		if (economyActive == true)
		{
			economyData.funds -= sum;
			UIController.Instance.topPanel.statusBar.UpdateTotalFundsText(economyData.funds);
			UIController.Instance.topPanel.AddFundsText(-sum, normalTime);
		}
	}

	/// <summary>
	/// Only shows floating text at the transform and books nothing, so callers update the
	/// accumulators themselves. A zero sum produces no text.
	/// </summary>
	public void DisplayIncome(float sum, Transform trans, int time)
    {
		if (economyActive == true)
		{
			if (sum != 0)
			{
				UIController.Instance.topPanel.AddFundsText(sum, trans, time);
			}
		}
	}

	/// <summary>
	/// Counts the unsettled hourly balance as if it were already in funds, and the comparison is
	/// strict. Example: funds 1000 and a balance of -200 give 800, so a price of 800 is refused and
	/// 799 is allowed.
	/// </summary>
	public bool CanAffordObject(float price)
	{
		// Free items are always affordable
		if (price == 0)
		{
			return true;
		}
		if (Singleton<GameController>.Instance.enableUnlimitedFunds == true)
		{
			return true;
		}
		if (price < economyData.funds + economyData.hourlyBalance)
		{
			return true;
		}
		return false;
	}



    // INCOME
    #region INCOME

	public void PayForConstruction(float sum, Transform objectTransform)
    {
        // Charged to the current hour rather than taken from funds at once; it reaches funds at
        // the next hourly BalanceBudget.
        DisplayIncome(-sum, objectTransform, normalTime);
		economyData.hourlyExpenses += sum;
		economyData.totalExpensesConstruction += sum;
	}

	public void PayRepairCostForObject(float sum, Transform objectTransform)
    {
		DisplayIncome(-sum, objectTransform, normalTime);
		economyData.hourlyExpenses += sum;
		economyData.totalExpensesObjectRepairs += sum;
	}

	/// <summary>
	/// Shows the text at the object's position. The overload below shows a HUD funds text instead
	/// and is not gated by economyActive.
	/// </summary>
	public void PayFine(float sum, Transform objectTransform)
    {
        DisplayIncome(-sum, objectTransform, normalTime);
        economyData.hourlyExpenses += sum;
        economyData.totalOutcomeFines += sum;
    }

    public void PayFine(float sum)
    {
		UIController.Instance.topPanel.AddFundsText(-sum, normalTime);
		economyData.hourlyExpenses += sum;
        economyData.totalOutcomeFines += sum;
    }

    /// <summary>
    /// The fine is twice the runway fee for the weight class; for example, a light fee of 50
    /// charges 100. The balance is recomputed at once, so the HUD shows the fine before the next
    /// minute tick. A class outside the three cases charges nothing.
    /// </summary>
    public void PayArrivalDepartureAfterRestrictedTime(Enums.ThreeStepScale weightClass, Transform runwayTransform)
    {
		switch (weightClass)
		{
			case Enums.ThreeStepScale.Small:		// light aircraft fine
				PayFine(economyData.lightAircraftRunwayFee * 2, runwayTransform);
				break;
			case Enums.ThreeStepScale.Medium:		// medium aircraft fine
				PayFine(economyData.mediumAircraftRunwayFee * 2, runwayTransform);
				break;
			case Enums.ThreeStepScale.Large:		// heavy aircraft fine
				PayFine(economyData.heavyAircraftRunwayFee * 2, runwayTransform);
				break;
		}

		CalculateHourlyBalance();
	}

    // INCOME ACTIONS
    public void CollectRunwayUseageFee(Enums.ThreeStepScale weightClass, Transform runwayTransform)
    {
        // The fee for the weight class is shown at the runway and added to this hour's income and
        // to the cumulative runway total. The balance is then refreshed at once, whereas the
        // stand, fuel and shop fees below wait for the minute tick.
        switch (weightClass)
        {
			case Enums.ThreeStepScale.Small: // light
				DisplayIncome(economyData.lightAircraftRunwayFee, runwayTransform, normalTime);
				economyData.hourlyIncome += economyData.lightAircraftRunwayFee;
                economyData.totalIncomeRunwayFees += economyData.lightAircraftRunwayFee;
				break;
			case Enums.ThreeStepScale.Medium: // medium
				DisplayIncome(economyData.mediumAircraftRunwayFee, runwayTransform, normalTime);
				economyData.hourlyIncome += economyData.mediumAircraftRunwayFee;
                economyData.totalIncomeRunwayFees += economyData.mediumAircraftRunwayFee;
				break;
            case Enums.ThreeStepScale.Large: // heavy
				DisplayIncome(economyData.heavyAircraftRunwayFee, runwayTransform, normalTime);
				economyData.hourlyIncome += economyData.heavyAircraftRunwayFee;
                economyData.totalIncomeRunwayFees += economyData.heavyAircraftRunwayFee;
				break;
        }
		CalculateHourlyBalance();
    }

    public void CollectStandParkingFee(float fee, Transform standTransform)
    {
        DisplayIncome(fee, standTransform, normalTime);
		economyData.hourlyIncome += fee;
		economyData.totalIncomeAircraftParkingFees += fee;
	}

    /// <summary>
    /// Books into totalIncomeAircraftParkingFees, the same total that CollectStandParkingFee uses.
    /// </summary>
    public void CollectFlightCompletionFee(float fee, Transform aircraft)
    {
        DisplayIncome(fee, aircraft, normalTime);
		economyData.hourlyIncome += fee;
		economyData.totalIncomeAircraftParkingFees += fee;
	}

	public void CollectFuelFee(float fee, Transform fueltruckTransform)
    {
        DisplayIncome(fee, fueltruckTransform, shortTime);
		economyData.hourlyIncome += fee;
		economyData.totalIncomeAviationFuelPurchase += fee;
	}

	/// <summary>
	/// The amount comes from economyData.bathroomEntranceFee rather than from the caller, and is
	/// returned so the caller sees what was booked.
	/// </summary>
	public float CollectAirportBathroomUsage(Transform passenger) // Takes the transform of the user
	{
		float sum = economyData.bathroomEntranceFee;
		DisplayIncome(sum, passenger, shortTime);
		economyData.hourlyIncome += sum;
		economyData.totalIncomeBathroomUsage += sum;
		return sum;
	}

	/// <summary>
	/// Returns the fee after the floor is applied, so callers see the amount actually booked rather
	/// than the one they passed in.
	/// </summary>
	public float CollectFranchiseShopSalesCut(float fee, Transform passenger)
    {
		// At minmum collect 1$ from a sales cut
		fee = Utils.GetMinmum(fee, 1f);

		DisplayIncome(fee, passenger, shortTime);
		economyData.hourlyIncome += fee;
		economyData.totalIncomeShopFranchiseSalesCut += fee;

		return fee;
	}

	/// <summary>
	/// Books into totalIncomeShopFranchiseSalesCut, the same total as the shop variant above.
	/// </summary>
	public float CollectFranchiseFoodSalesCut(float fee, Transform passenger)
	{
		// At minmum collect 1$ from a sales cut
		fee = Utils.GetMinmum(fee, 1f);

		DisplayIncome(fee, passenger, shortTime);
		economyData.hourlyIncome += fee;
		economyData.totalIncomeShopFranchiseSalesCut += fee;

		return fee;
	}

	public float CollectPassengerHandlingFee(Transform passenger)
	{
		float fee = economyData.passengerHandlingFee;
		DisplayIncome(fee, passenger, shortTime);
		economyData.hourlyIncome += fee;
		economyData.totalIncomePassengerHandlingFees += fee;

		return fee;
	}

	/// <summary>
	/// Counted as this hour's income and also subtracted from totalExpensesConstruction, so the
	/// construction total shows net spending.
	/// </summary>
	public float CollectConstructionRepaymentCosts(float objectCost, Transform placeableObjectTransform)
	{
		DisplayIncome(objectCost, placeableObjectTransform, shortTime);
		economyData.hourlyIncome += objectCost;
		economyData.totalExpensesConstruction -= objectCost;

		return objectCost;
	}

	private float CollectAirportBathroomUsage()
    {
		return 0;

    }

	private float CollectAirportDiningIncome()
    {
		return 0;

	}

	private float CollectAirportShoppingIncome()
    {
		return 0;

	}

	private float CollectAirlineFuelPurchases()
    {
		return Singleton<BusinessController>.Instance.CollectAirlineFuelPurchase();
	}

    private float CollectPassengerHandlingFees()
    {
		return 0;

	}

	private float CollectOvernightStayFees()
    {
		return 0;

	}

	private float CollectHangarUsageFees()
    {
		return 0;

	}

	private float CollectRunwayUsageFees()
    {
        return economyData.totalIncomeRunwayFees;
	}

    // GENERAL
	private float CollectFranchiseRent()
	{
		// Sums CollectRent over accepted businesses that are FranchiseModel instances, skipping
		// null entries and other business types. The result overwrites totalIncomeFranchiseRent,
		// so that field holds only the latest hour's rent.
		float totalSum = 0;

		// Collect rent from every accepted franchise
		foreach (var bm in Singleton<BusinessController>.Instance.GetListOfAcceptedBusinesses())
		{
			if (bm == null)
			{
				continue;
			}

			if (bm is FranchiseModel)
			{
                totalSum += (bm as FranchiseModel).CollectRent();
			}
		}
		economyData.totalIncomeFranchiseRent = totalSum;
		return totalSum;
	}

	private float CollectFoodFranchiseSalesCuts()
	{
		return 0;
	}

	private float CollectShopFranchiseSalesCuts()
	{
		return 0;
	}

	private float CollectParkingFees()
	{
		return 0;
	}
	#endregion


	// OUTCOME
	#region OUTCOME
	private float PayObjectOperationsCosts()
    {
		// Each object contributes OperationsCost / 24 for the hour.
		float sum = 0;

		foreach (var po in Singleton<BuildingController>.Instance.GetListOfAllObjects())
		{
			if (po.Value == null)
				continue;

			if (po.Value.isFixedObject == true)
				continue;

			// Example: an OperationsCost of 240 gives 10 for the hour, or 5 when the object is
			// activated. Fixed objects and null entries add nothing.
			float placeableCost = (po.Value.OperationsCost / 24);
			if (po.Value.isActivated == true)
				placeableCost /= 2;
			sum += placeableCost;
		}
		// Overwritten rather than accumulated, so this total reflects the latest hour only.
		economyData.totalExpensesObjectOperations = sum;
        return sum;
	}

	private float PayObjectRepairCosts()
    {
		return 0;
	}

	private float PayObjectConstructionCosts()
    {
		// Charges every contractor in the world at the current contractor's hourly rate, for
		// example 3 × 50 = 150. With no current contractor the charge is 0. Unlike operations
		// costs, this amount accumulates into totalExpensesConstruction.
		float totalPrice = 0;
		var contractorModel = Singleton<BusinessController>.Instance.CurrentContractor;
		if (contractorModel != null)
		{
			int contractorsInWorld = Singleton<AirportController>.Instance.GetNumberOfContractorsInWorld();
			totalPrice = contractorsInWorld * contractorModel.hourlyCostPerContractor;
		}

		economyData.totalExpensesConstruction += totalPrice;
		return totalPrice;
	}




	private float PaySalaries()
	{
		float salarySum = 0;
		float singleSalarySum = 0;

		// Category totals are reset first, so each hourly call rebuilds them from scratch.
		economyData.totalOutcomeAirportStaffSalaries = 0;
		economyData.totalOutcomeSecurityStaffSalaries = 0;
		economyData.totalOutcomeRampAgentSalaries = 0;
		economyData.totalOutcomeMechanicSalaries = 0;
		economyData.totalOutcomeJanitorSalaries = 0;
		economyData.totalOutcomeExecutiveSalaries = 0;

		foreach (var employeeController in Singleton<AirportController>.Instance.GetDictionaryOfPersonType<EmployeeController>())
		{
			if (employeeController.Value == null)
			{
				continue;
			}

			// Employees present in the dictionary but not hired cost nothing.
			if (employeeController.Value.EmployeeModel.isHired == false)
			{
				continue;
			}

			// Each role costs its salary plus the salary times its rate from economyData; a salary
			// of 100 with a rate of 0.2 costs 120. The CEO instead costs the flat CEOSalary,
			// whatever the employee's own salary. Types outside these cases cost nothing.
			switch (employeeController.Value.EmployeeModel.employeeType)
			{
				case Enums.EmployeeType.AirportStaff:
					singleSalarySum = employeeController.Value.EmployeeModel.salary + (employeeController.Value.EmployeeModel.salary * economyData.airportStaffSalary);
					economyData.totalOutcomeAirportStaffSalaries += singleSalarySum;
					salarySum += singleSalarySum;
					break;
				case Enums.EmployeeType.Security:
					singleSalarySum = employeeController.Value.EmployeeModel.salary + (employeeController.Value.EmployeeModel.salary * economyData.securityStaffSalary);
					economyData.totalOutcomeSecurityStaffSalaries += singleSalarySum;
					salarySum += singleSalarySum;
					break;
				case Enums.EmployeeType.RampAgent:
					singleSalarySum = employeeController.Value.EmployeeModel.salary + (employeeController.Value.EmployeeModel.salary * economyData.rampAgentSalary);
					economyData.totalOutcomeRampAgentSalaries += singleSalarySum;
					salarySum += singleSalarySum;
					break;
				case Enums.EmployeeType.Mechanic:
					singleSalarySum = employeeController.Value.EmployeeModel.salary + (employeeController.Value.EmployeeModel.salary * economyData.mechanicsSalary);
					economyData.totalOutcomeMechanicSalaries += singleSalarySum;
					salarySum += singleSalarySum;
					break;
				case Enums.EmployeeType.Janitor:
					singleSalarySum = employeeController.Value.EmployeeModel.salary + (employeeController.Value.EmployeeModel.salary * economyData.janitorsSalary);
					economyData.totalOutcomeJanitorSalaries += singleSalarySum;
					salarySum += singleSalarySum;
					break;
				case Enums.EmployeeType.CEO:
					singleSalarySum = GetEconomyData().CEOSalary;
					economyData.totalOutcomeExecutiveSalaries += singleSalarySum;
					salarySum += singleSalarySum;
					break;
				case Enums.EmployeeType.CFO:
					singleSalarySum = employeeController.Value.EmployeeModel.salary + (employeeController.Value.EmployeeModel.salary * economyData.CFOSalary);
					economyData.totalOutcomeExecutiveSalaries += singleSalarySum;
					salarySum += singleSalarySum;
					break;
				case Enums.EmployeeType.CIO:
					singleSalarySum = employeeController.Value.EmployeeModel.salary + (employeeController.Value.EmployeeModel.salary * economyData.CIOSalary);
					economyData.totalOutcomeExecutiveSalaries += singleSalarySum;
					salarySum += singleSalarySum;
					break;
				case Enums.EmployeeType.COO:
					singleSalarySum = employeeController.Value.EmployeeModel.salary + (employeeController.Value.EmployeeModel.salary * economyData.COOSalary);
					economyData.totalOutcomeExecutiveSalaries += singleSalarySum;
					salarySum += singleSalarySum;
					break;
				case Enums.EmployeeType.HRDirector:
					singleSalarySum = employeeController.Value.EmployeeModel.salary + (employeeController.Value.EmployeeModel.salary * economyData.HRDirectorSalary);
					economyData.totalOutcomeExecutiveSalaries += singleSalarySum;
					salarySum += singleSalarySum;
					break;
				case Enums.EmployeeType.ProcurementDirector:
					singleSalarySum = employeeController.Value.EmployeeModel.salary + (employeeController.Value.EmployeeModel.salary * economyData.procurementDirector);
					economyData.totalOutcomeExecutiveSalaries += singleSalarySum;
					salarySum += singleSalarySum;
					break;
				case Enums.EmployeeType.StrategyDirector:
					singleSalarySum = employeeController.Value.EmployeeModel.salary + (employeeController.Value.EmployeeModel.salary * economyData.strategyDirector);
					economyData.totalOutcomeExecutiveSalaries += singleSalarySum;
					salarySum += singleSalarySum;
					break;
				case Enums.EmployeeType.CorporateAffairsDirector:
					singleSalarySum = employeeController.Value.EmployeeModel.salary + (employeeController.Value.EmployeeModel.salary * economyData.corporateAffairsDirector);
					economyData.totalOutcomeExecutiveSalaries += singleSalarySum;
					salarySum += singleSalarySum;
					break;
				case Enums.EmployeeType.GeneralCounsel:
					singleSalarySum = employeeController.Value.EmployeeModel.salary + (employeeController.Value.EmployeeModel.salary * economyData.generalCounsel);
					economyData.totalOutcomeExecutiveSalaries += singleSalarySum;
					salarySum += singleSalarySum;
					break;
			}
		}
		return salarySum;
	}

	private float PayVehicleOperationsCosts()
	{
		float vehicleOperationSum = 0;

		// Only fuel trucks and service trucks get category totals, but every non-null vehicle's
		// operatingCost goes into the returned sum, so the sum can exceed those two totals
		// combined.
		economyData.totalOutcomeFuelTrucks = 0;
		economyData.totalOutcomeServiceTrucks = 0;

		foreach (var vehicleController in Singleton<TrafficController>.Instance.GetVehicleList())
		{
			if (vehicleController.Value == null)
			{
				continue;
			}

			switch (vehicleController.Value.GetModel<VehicleModel>().vehicleType)
			{
				case Enums.VehicleType.FuelTruckAvgas100LL:
				case Enums.VehicleType.FuelTruckJetA1:
					economyData.totalOutcomeFuelTrucks += vehicleController.Value.GetModel<VehicleModel>().operatingCost;
					break;
				case Enums.VehicleType.ServiceTruck:
					economyData.totalOutcomeServiceTrucks += vehicleController.Value.GetModel<VehicleModel>().operatingCost;
					break;
			}
			vehicleOperationSum += vehicleController.Value.GetModel<VehicleModel>().operatingCost;
		}

		return vehicleOperationSum;
	}

	float PayAviationFuelSupplierCost()
	{
		return Singleton<BusinessController>.Instance.CollectSupplierFuelDebt();
	}

	float PayLoansPayback()
	{
		float sum = Singleton<BusinessController>.Instance.GetAndPayPaybackCost();
        // Overwrites the loan payback total with this hour's amount instead of adding to it.
        economyData.totalOutcomeLoanPayback = sum;
        return sum;
	}

	float PayLoansInterest()
	{
		float sum = Singleton<BusinessController>.Instance.GetInterestCost();
		economyData.totalOutcomeLoanInterest = sum;
		return sum;
	}

	float PayTaxes()
	{
		// Returns the stored tax total unchanged; nothing in this class computes it.
		return economyData.totalOutcomeTaxes;
	}

	float PayFines()
	{
        return economyData.totalOutcomeFines;
    }

	public float PayPassengerPenaltyFee(Transform passenger)
	{
        // A penalty equal to the handling fee. It is booked as an expense and also subtracted from
        // the passenger handling income total, so that total stays net.
        float sum = economyData.passengerHandlingFee;
        DisplayIncome(-sum, passenger, shortTime);
        economyData.hourlyExpenses += sum;
        economyData.totalIncomePassengerHandlingFees -= sum;
        return sum;
	}

	/// <summary>
	/// These getters read aggregate values from EconomyData; the parking and loan-addition getters
	/// further down always return 0.
	/// </summary>
	public float GetTotalPassengerExpenditures()
	{
		return economyData.TotalPassengerIncome;
	}

	public float GetTotalAirlinePayments()
	{
		return economyData.TotalAirlineIncome;
	}

	public float GetTotalFranchisePayments()
	{
		return economyData.TotalFranchiseIncome;
	}

	public float GetTotalParkingFees()
	{
		return 0;
	}

	public float GetTotalLoanAdditions()
	{
		return 0;
	}

	public float GetTotalObjectsCosts()
	{
		return economyData.TotalBuildingCost;
	}

	public float GetTotalSalaryCosts()
	{
		return economyData.TotalEmployeeCost;
	}

	public float GetTotalVehicleOperationCosts()
	{
		return economyData.TotalVehicleCost;
	}

	public float GetTotalSuppliersCosts()
	{
		return economyData.TotalSuppliersCost;
	}

	public float GetTotalAdministrativeCosts()
	{
		return economyData.TotalAdministrativeCost;
	}

	public float GetTotalTaxesCosts()
	{
		return economyData.totalOutcomeTaxes;
	}

	public float GetFinesCosts()
	{
		return economyData.totalOutcomeFines;
	}
	#endregion

    public void SetEconomyData(EconomyData economyData)
    {
		// Replaces the reference without copying and does not refresh the HUD, so the funds text
		// stays stale until a later update.
		this.economyData = economyData;
    }

    public EconomyData GetEconomyData()
    {
        return economyData;
    }

    private void LaunchNewEconomy()
	{
		var playerSessionProfileData = GameDataController.Instance.GetUpdatedPlayerSessionProfileData();

		// Starting funds halve at each difficulty step, from 2,000,000 on Easy down to 250,000 on
		// Extreme. Any other setting leaves funds as they were.
		switch (playerSessionProfileData.playerDifficultySetting) 
		{
			case Enums.DifficultySetting.Easy:
				economyData.funds = 2000000;
				break;
			case Enums.DifficultySetting.Moderate:
				economyData.funds = 1000000;
				break;
			case Enums.DifficultySetting.Difficult:
				economyData.funds = 500000;
				break;
			case Enums.DifficultySetting.Extreme:
				economyData.funds = 250000;
				break;
		}

		// The accumulators are zeroed so that a new game starts with no pending balance.
		economyData.hourlyIncome = 0;
		economyData.hourlyExpenses = 0;
		economyData.hourlyBalance = 0;

		UIController.Instance.topPanel.statusBar.UpdateTotalFundsText(economyData.funds);
	}
}
