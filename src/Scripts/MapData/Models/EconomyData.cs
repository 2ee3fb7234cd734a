/*
 * Holds the player's economy state: total funds, hourly figures, daily income and expense totals,
 * the current fee and salary settings, and a cap for eight of the fees. The constructor starts
 * those eight fees at half their cap. The read-only properties are recomputed on every read: some
 * add the daily totals into income and expense categories, others turn fee-to-cap ratios into a
 * general aviation satisfaction score. ResetAllExpectedValues zeroes only the daily totals.
 */
using System;
using UnityEngine;

/// <summary>
/// All the UI Economy Data.
/// </summary>
[System.Serializable]
public class EconomyData {
    // This class reffers to all player economy data.

    #region Funds

    // Total Funds.
    public float funds = 0f;

    #endregion

    #region Finance

    // Hours Summary.
    public float hourlyIncome = 0f;
    public float hourlyExpenses = 0f;
    public float hourlyBalance = 0f;

    #endregion

    #region DailySummary

    // Daily Income.
    public float totalIncomeBathroomUsage = 0f;
    /// <summary>
    /// With the bathroom field above, these fourteen income totals are all set back to 0 by
    /// ResetAllExpectedValues.
    /// </summary>
    public float totalIncomeAirportDining = 0f;
    public float totalIncomeAirportShopping = 0f;
    public float totalIncomeRunwayFees = 0f;
    public float totalIncomeAviationFuelPurchase = 0f;
    public float totalIncomePassengerHandlingFees = 0f;
    public float totalIncomeOvernightStayFees = 0f;
    public float totalIncomeAircraftParkingFees = 0f;
    public float totalIncomeFranchiseRent = 0f;
    public float totalIncomeFoodFranchiseSalesCut = 0f;
    public float totalIncomeShopFranchiseSalesCut = 0f;
    /// <summary>
    /// The three parking income totals are reset like the others, but none of the Total... income
    /// properties below adds them in.
    /// </summary>
    public float totalIncomeParking15MinuteFee = 0f;
    public float totalIncomeParkingShortTermFee = 0f;
    public float totalIncomeParkingLongTermFee = 0f;

    // Daily Expenses.
    public float totalExpensesObjectOperations = 0f;
    /// <summary>
    /// With totalExpensesObjectOperations above, each of these sixteen expense totals appears in
    /// exactly one expense property: three in building cost, six in employee cost, two in vehicle
    /// cost, one in suppliers cost and four in administrative cost.
    /// </summary>
    public float totalExpensesObjectRepairs = 0f;
    public float totalExpensesConstruction = 0f;
    public float totalOutcomeAirportStaffSalaries = 0f;
    public float totalOutcomeSecurityStaffSalaries = 0f;
    public float totalOutcomeRampAgentSalaries = 0f;
    public float totalOutcomeMechanicSalaries = 0f;
    public float totalOutcomeJanitorSalaries = 0f;
    public float totalOutcomeExecutiveSalaries = 0f;
    public float totalOutcomeFuelTrucks = 0f;
    public float totalOutcomeServiceTrucks = 0f;
    public float totalOutcomeAviationFuelPurchase = 0f;
    public float totalOutcomeLoanPayback = 0f;
    public float totalOutcomeLoanInterest = 0f;
    public float totalOutcomeTaxes = 0f;
    public float totalOutcomeFines = 0f;


    #endregion

    #region CurrentSummary

    // Passangers.
    public float bathroomEntranceFee = 0f;
    public float airportFoodCost = 0f;
    public float airportShoppingCost = 0f;

    // Airlines.
    public float lightAircraftRunwayFee = 0f;
    /// <summary>
    /// The constructor sets the three runway fees, the two fuel costs, the two stand parking fees
    /// and passengerHandlingFee from their caps. overnightStayFee and hangarUsageFee have no cap
    /// field and start at 0.
    /// </summary>
    public float mediumAircraftRunwayFee = 0f;
    public float heavyAircraftRunwayFee = 0f;
    public float jetA1FuelCost = 0f;
    public float avgas100LLFuelCost = 0f;
    public float smallStandParkingFee = 0f;
    public float mediumStandParkingFee = 0f;
    public float passengerHandlingFee = 0f;
    public float overnightStayFee = 0f;
    public float hangarUsageFee = 0f;

    // Franchises.
    public float franchiseRent = 0f;
    public float foodFranchiseCut = 0f;
    public float shopFranchiseCut = 0f;

    // Parking.
    public float parking15MinuteFee = 0f;
    public float parkingShortTermFee = 0f;
    public float parkingLongTermFee = 0f;

    // Salaries.
    public float airportStaffSalary = 0f;
    public float securityStaffSalary = 0f;
    public float rampAgentSalary = 0f;
    public float operationsStaffPerformanceBonus = 0f;
    public float mechanicsSalary = 0f;
    public float janitorsSalary = 0f;
    public float maintenanceStaffPerformanceBonus = 0f;
    public float CEOSalary = 0f;
    public float CFOSalary = 0f;
    public float CIOSalary = 0f;
    public float COOSalary = 0f;
    public float HRDirectorSalary = 0f;
    public float procurementDirector = 0f;
    public float strategyDirector = 0f;
    public float corporateAffairsDirector = 0f;
    public float generalCounsel = 0f;
    public float executivesPerformanceBonus = 0f;

    #endregion

    #region Constructor

    // Initial economy setup.
    public EconomyData() {
        // Field initializers, including the caps declared further down, run before this body, so
        // each fee here starts at half its cap. For example, 800 / 2 gives a light runway fee of
        // 400, and a jetA1FuelCostMax of 1 gives 0.5.
        lightAircraftRunwayFee = lightAircraftRunwayFeeMax / 2;
        mediumAircraftRunwayFee = mediumAircraftRunwayFeeMax / 2;
        heavyAircraftRunwayFee = heavyAircraftRunwayFeeMax / 2;
        jetA1FuelCost = jetA1FuelCostMax / 2;
        avgas100LLFuelCost = avgas100LLFuelCostMax / 2;
        smallStandParkingFee = smallStandParkingFeeMax / 2;
        mediumStandParkingFee = mediumStandParkingFeeMax / 2;
        passengerHandlingFee = passengerHandlingFeeMax / 2;
    }

    #endregion

    #region Expected totals

    // Summary Income.
    public float TotalPassengerIncome {
        // Adds the three passenger-spend totals on each read, so the value always reflects the
        // current fields.
        get {
            return totalIncomeBathroomUsage + totalIncomeAirportDining + totalIncomeAirportShopping;
        }
    }

    public float TotalAirlineIncome {
        get {
            // Adds runway, fuel, handling, overnight stay and aircraft parking income. Franchise
            // and parking income are not included.
            return totalIncomeRunwayFees + totalIncomeAviationFuelPurchase + totalIncomePassengerHandlingFees
               + totalIncomeOvernightStayFees + totalIncomeAircraftParkingFees;
        }
    }

    public float TotalFranchiseIncome {
        get {
            return totalIncomeFranchiseRent + totalIncomeFoodFranchiseSalesCut + totalIncomeShopFranchiseSalesCut;
        }
    }

    // Summary Expense.
    public float TotalBuildingCost {
        get {
            return totalExpensesObjectOperations + totalExpensesObjectRepairs + totalExpensesConstruction;
        }
    }

    public float TotalEmployeeCost {
        get {
            return totalOutcomeAirportStaffSalaries + totalOutcomeSecurityStaffSalaries + totalOutcomeRampAgentSalaries +
                totalOutcomeMechanicSalaries + totalOutcomeJanitorSalaries + totalOutcomeExecutiveSalaries;
        }
    }

    public float TotalVehicleCost {
        get {
            return totalOutcomeFuelTrucks + totalOutcomeServiceTrucks;
        }
    }

    public float TotalSuppliersCost {
        get {
            // Contains only the aviation fuel purchase expense.
            return totalOutcomeAviationFuelPurchase;
        }
    }

    public float TotalAdministrativeCost {
        get {
            // Adds loan payback, loan interest, fines and taxes.
            return totalOutcomeLoanPayback + totalOutcomeLoanInterest + totalOutcomeFines + totalOutcomeTaxes;
        }
    }

    #endregion

    #region Fees maximum

    /// <summary>
    /// These caps are public fields. Changing one does not alter the starting fee of an existing
    /// instance, but it changes the satisfaction ratios at once. A cap of 0 makes the matching
    /// ratio infinity or NaN.
    /// </summary>
    public float lightAircraftRunwayFeeMax = 800;
    public float mediumAircraftRunwayFeeMax = 3000;
    public float heavyAircraftRunwayFeeMax = 5000;
    public float jetA1FuelCostMax = 1;
    public float avgas100LLFuelCostMax = 4;
    public float smallStandParkingFeeMax = 100;
    public float mediumStandParkingFeeMax = 400;
    public float passengerHandlingFeeMax = 30;

    #endregion

    #region GA satisfaction

    // Runway fees.
    public float LightAircraftRunwayFeeSatisfaction {
        get {
            // The ratio to the cap is doubled, so 0 gives 0, half the cap gives 1 and the full cap
            // gives 2. A fee above its cap gives more than 2. For example, the default 400 of 800
            // gives 1.
            return ((lightAircraftRunwayFee / lightAircraftRunwayFeeMax) * 2f);
        }
    }

    // Fuel cost.
    public float avgas100LLFuelCostSatisfaction {
        get {
            return ((avgas100LLFuelCost / avgas100LLFuelCostMax) * 2f);
        }
    }

    // Stand parking fees.
    public float smallStandParkingFeeSatisfaction {
        get {
            return ((smallStandParkingFee / smallStandParkingFeeMax) * 2f);
        }
    }

    // Total GA Economy satisfaction.
    public float GAEconomySatisfaction {
        get {
            // The three ratios are averaged and passed to Utils.Clamp with bounds 0 and 2. With
            // all three fees at their defaults, the result is (1 + 1 + 1) / 3 = 1. If the light
            // runway fee is raised to its cap of 800, the result is (2 + 1 + 1) / 3 ≈ 1.33.
            return Utils.Clamp((LightAircraftRunwayFeeSatisfaction + avgas100LLFuelCostSatisfaction + smallStandParkingFeeSatisfaction) / 3, 0f, 2f);
        }
    }
    #endregion

    #region Public Methods

    // Reset all projected costs to day-0 day revenues.
    public void ResetAllExpectedValues () {
        // All thirty daily totals are zeroed. Funds, hourly figures, fee and salary settings, and
        // caps are left unchanged.
        totalIncomeBathroomUsage = 0;
        totalIncomeAirportDining = 0;
        totalIncomeAirportShopping = 0;
        totalIncomeRunwayFees = 0;
        totalIncomeAviationFuelPurchase = 0;
        totalIncomePassengerHandlingFees = 0;
        totalIncomeOvernightStayFees = 0;
        totalIncomeAircraftParkingFees = 0;
        totalIncomeFranchiseRent = 0;
        totalIncomeFoodFranchiseSalesCut = 0;
        totalIncomeShopFranchiseSalesCut = 0;
        totalIncomeParking15MinuteFee = 0;
        totalIncomeParkingShortTermFee = 0;
        totalIncomeParkingLongTermFee = 0;
        totalExpensesObjectOperations = 0;
        totalExpensesObjectRepairs = 0;
        totalExpensesConstruction = 0;
        totalOutcomeAirportStaffSalaries = 0;
        totalOutcomeSecurityStaffSalaries = 0;
        totalOutcomeRampAgentSalaries = 0;
        totalOutcomeMechanicSalaries = 0;
        totalOutcomeJanitorSalaries = 0;
        totalOutcomeExecutiveSalaries = 0;
        totalOutcomeFuelTrucks = 0;
        totalOutcomeServiceTrucks = 0;
        totalOutcomeAviationFuelPurchase = 0;
        totalOutcomeLoanPayback = 0;
        totalOutcomeLoanInterest = 0;
        totalOutcomeTaxes = 0;
        totalOutcomeFines = 0;
    }

    #endregion
}
