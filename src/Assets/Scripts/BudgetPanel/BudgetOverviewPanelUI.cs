/*
 * Renders the budget overview: a balance bar plus itemised income and expense lines, each read
 * from EconomyController and multiplied by the scale chosen in a header dropdown. InitializePanel
 * must run first, since it locates the dropdown, hooks its change event and sets the multiplier to
 * 1. LoadPanel and UpdatePanel both rebuild every value text through SetPanelData.
 * ChangeBudgetScale relabels the captions, stores a new multiplier and then calls UpdatePanel, so
 * the multiplier is the only state linking the scale choice to the rendered values.
 */
using UnityEngine;
using UnityEngine.UI;

public class BudgetOverviewPanelUI : MonoBehaviour
{
    /// <summary>
    /// Assigned in InitializePanel rather than Awake, so it stays null until the owning
    /// BudgetPanelUI initialises this panel.
    /// </summary>
    public static BudgetOverviewPanelUI Instance;

    private Dropdown budgetScaleDropdown;
    private Text budgetScaleDropdownLabel;
    /// <summary>
    /// Factor applied to the hourly economy figures before display: 1 for hourly, 24 for daily, 288
    /// for yearly. InitializePanel sets it to 1, whatever option the dropdown shows at that moment.
    /// </summary>
    private int scaleMultiplierValue;

    [Header("--- HEADER VARIABLES---")][Space]
    public Text budgetHeaderScaleText;
    /// <summary>
    /// ChangeBudgetScale rewrites both estimate captions to name the selected scale.
    /// </summary>
    public Text incomeHeaderScaleEstimateText;
    public Text expenseHeaderScaleEstimateText;

    [Space][Header("--- BALANCE BAR ---")]
    public Text totalIncomeText;
    public Text totalIncomeValueText;

    public Text totalExpensesText;
    public Text totalExpensesValueText;

    public Text totalBalanceText;
    public Text totalBalanceValueText;

    [Space][Header("--- INCOME DISPLAY ---")]
    [Header("--- Passenger ---")]
    public Text totalPassengerExpendituresValueText;
    public Text passengerBathroomValueText;
    public Text passengerDiningValueText;
    public Text passengerShoppingValueText;

    [Header("--- Airline ---")]
    public Text totalAirlineExpendituresValueText;
    public Text airlineLandingValueText;
    public Text airlineFuelValueText;
    public Text airlinePassengerHandlingValueText;
    public Text airlineOvernightStayValueText;
    public Text aircraftParkingUsageValueText;

    [Header("--- Franchise ---")]
    public Text totalFranchisePaymentsValueText;
    public Text franchiseRentValueText;
    public Text franchiseFoodCutValueText;
    public Text franchiseShopCutValueText;

    [Header("--- Parking ---")]
    public Text totalParkingExpendituresValueText;
    public Text parking15MinutesValueText;
    public Text parkingShortTermValueText;
    public Text parkingLongTermValueText;

    [Header("--- Loans Additions ---")]
    public Text totalLoanAdditionsValueText;
    public Text loanAAdditionValueText;
    public Text loanBAdditionValueText;
    public Text loanCAdditionValueText;

    [Space][Header("--- EXPENSES DISPLAY ---")]
    public Text totalObjectCostValueText;
    public Text objectOperationsValueText;
    public Text objectRepairValueText;
    public Text objectConstructionValueText;

    [Header("--- Salaries ---")]
    public Text totalSalariesValueText;
    public Text salaryAirportStaffValueText;
    public Text salarySecurityStaffValueText;
    public Text salaryJanitorValueText;
    public Text salaryRampAgentValueText;
    public Text salaryMechanicValueText;
    public Text salaryExecutiveValueText;

    [Header("--- Vehicles ---")]
    public Text totalVehicleCostsValueText;
    public Text vehicleFuelTruckValueText;
    public Text vehicleServiceTruckValueText;

    [Header("--- Suppliers ---")]
    public Text totalSuppliersCostsValueText;
    public Text supplyFuelValueText;

    [Header("--- Loans ---")]
    public Text totalLoanCostsValueText;
    public Text loanPaybackValueText;
    public Text loanInterestValueText;

    [Header("--- Taxes ---")]
    public Text totalTaxesCostsValueText;

    [Header("--- Fines ---")]
    public Text totalFinesCostsValueText;

    /// <summary>
    /// Must be called before LoadPanel or ChangeBudgetScale. The dropdown is found by the child
    /// path Header/BudgetScaleDropdown, so renaming either object makes Find return null and the
    /// following call throw.
    /// </summary>
    public void InitializePanel()
	{
        Instance = this;

        budgetScaleDropdown = this.transform.Find("Header").Find("BudgetScaleDropdown").GetComponent<Dropdown>();
        budgetScaleDropdownLabel = this.transform.Find("Header").Find("BudgetScaleDropdown").Find("Label").GetComponent<Text>();

        // The listener ignores the index Unity passes; ChangeBudgetScale rereads the selected
        // option itself. onValueChanged fires only when the selection changes, so the initial
        // selection never triggers it.
        this.budgetScaleDropdown.onValueChanged.AddListener(delegate {
            ChangeBudgetScale();
        });

        // Matches the hourly case, so figures show hourly values until the user first changes the
        // dropdown.
        scaleMultiplierValue = 1;
    }
    
    public void LoadPanel()
	{
        SetPanelData();
    }

    /// <summary>
    /// Renders the three sections in turn. Each reads the current scaleMultiplierValue and
    /// EconomyController directly, so no cached values need invalidating.
    /// </summary>
    private void SetPanelData()
    {
        SetBalanceBarValues();
        SetIncomeDisplayValues();
        SetExpensesDisplayValues();
    }

    /// <summary>
    /// Does the same work as LoadPanel. BudgetPanelUI.UpdatePanel forwards only to this method, so
    /// the fees and salaries panels are not refreshed that way.
    /// </summary>
    public void UpdatePanel()
	{
        SetPanelData();
    }

    public void ChangeBudgetScale()
    {
        // Matches on the lower-cased option text, so captions must read hourly, daily or yearly in
        // any casing. Any other caption matches no case: the labels and the multiplier stay as
        // they were, but the panel is still redrawn below.
        switch(budgetScaleDropdown.options[budgetScaleDropdown.value].text.ToLower())
        {
            case "hourly":
                this.totalIncomeText.text = "HOURLY INCOME";
                this.totalExpensesText.text = "HOURLY EXPENSES";
                this.totalBalanceText.text = "HOURLY BALANCE";
                this.incomeHeaderScaleEstimateText.text = "Hourly Estimate";
                this.expenseHeaderScaleEstimateText.text = "Hourly Estimate";
                scaleMultiplierValue = 1;
                break;
            case "daily":
                this.totalIncomeText.text = "DAILY INCOME";
                this.totalExpensesText.text = "DAILY EXPENSES";
                this.totalBalanceText.text = "DAILY BALANCE";
                this.incomeHeaderScaleEstimateText.text = "Daily Estimate";
                this.expenseHeaderScaleEstimateText.text = "Daily Estimate";
                // Example: an hourly income of 1,500 displays as $36,000 under daily.
                scaleMultiplierValue = 24;
                break;
            case "yearly":
                this.totalIncomeText.text = "YEARLY INCOME";
                this.totalExpensesText.text = "YEARLY EXPENSES";
                this.totalBalanceText.text = "YEARLY BALANCE";
                this.incomeHeaderScaleEstimateText.text = "Yearly Estimate";
                this.expenseHeaderScaleEstimateText.text = "Yearly Estimate";
                // Uses 288 times the hourly figure, so the same 1,500 income displays as $432,000.
                scaleMultiplierValue = 288;
                break;
        }

        this.UpdatePanel();
    }

	#region Balance Bar

    /// <summary>
    /// Each figure is an hourly value times the multiplier, formatted with N0. That means grouped
    /// thousands, no decimals, rounding, and the current culture's separators.
    /// </summary>
    private void SetBalanceBarValues()
    {
        // Income, expenses and balance are read separately from EconomyData. The balance is not
        // recomputed here from the two scaled lines above it.
        totalIncomeValueText.text = "$" + (EconomyController.Instance.GetEconomyData().hourlyIncome * scaleMultiplierValue).ToString("N0");
        totalExpensesValueText.text = "$" + (EconomyController.Instance.GetEconomyData().hourlyExpenses * scaleMultiplierValue).ToString("N0");
        totalBalanceValueText.text = "$" + (EconomyController.Instance.GetEconomyData().hourlyBalance * scaleMultiplierValue).ToString("N0");
    }

    #endregion

    #region Income

	private void SetIncomeDisplayValues()
    {
        // Group totals come from EconomyController helpers rather than being summed from the
        // detail lines below. A total and its items therefore agree only if those helpers add up
        // the same fields.
        totalPassengerExpendituresValueText.text = "$" + (EconomyController.Instance.GetTotalPassengerExpenditures() * scaleMultiplierValue).ToString("N0");
        passengerBathroomValueText.text = "$" + (EconomyController.Instance.GetEconomyData().totalIncomeBathroomUsage * scaleMultiplierValue).ToString("N0");
        passengerDiningValueText.text = "$" + (EconomyController.Instance.GetEconomyData().totalIncomeAirportDining * scaleMultiplierValue).ToString("N0");
        passengerShoppingValueText.text = "$" + (EconomyController.Instance.GetEconomyData().totalIncomeAirportShopping * scaleMultiplierValue).ToString("N0");

        totalAirlineExpendituresValueText.text = "$" + (EconomyController.Instance.GetTotalAirlinePayments() * scaleMultiplierValue).ToString("N0");
        airlineLandingValueText.text = "$" + (EconomyController.Instance.GetEconomyData().totalIncomeRunwayFees * scaleMultiplierValue).ToString("N0");
        airlineFuelValueText.text = "$" + (EconomyController.Instance.GetEconomyData().totalIncomeAviationFuelPurchase * scaleMultiplierValue).ToString("N0");
        airlinePassengerHandlingValueText.text = "$" + (EconomyController.Instance.GetEconomyData().totalIncomePassengerHandlingFees * scaleMultiplierValue).ToString("N0");
        airlineOvernightStayValueText.text = "$" + (EconomyController.Instance.GetEconomyData().totalIncomeOvernightStayFees * scaleMultiplierValue).ToString("N0");
        aircraftParkingUsageValueText.text = "$" + (EconomyController.Instance.GetEconomyData().totalIncomeAircraftParkingFees * scaleMultiplierValue).ToString("N0");

        totalFranchisePaymentsValueText.text = "$" + (EconomyController.Instance.GetTotalFranchisePayments() * scaleMultiplierValue).ToString("N0");
        franchiseRentValueText.text = "$" + (EconomyController.Instance.GetEconomyData().totalIncomeFranchiseRent * scaleMultiplierValue).ToString("N0");
        franchiseFoodCutValueText.text = "$" + (EconomyController.Instance.GetEconomyData().totalIncomeFoodFranchiseSalesCut * scaleMultiplierValue).ToString("N0");
        franchiseShopCutValueText.text = "$" + (EconomyController.Instance.GetEconomyData().totalIncomeShopFranchiseSalesCut * scaleMultiplierValue).ToString("N0");

        totalParkingExpendituresValueText.text = "$" + (EconomyController.Instance.GetTotalParkingFees() * scaleMultiplierValue).ToString("N0");
        parking15MinutesValueText.text = "$" + (EconomyController.Instance.GetEconomyData().totalIncomeParking15MinuteFee * scaleMultiplierValue).ToString("N0");
        parkingShortTermValueText.text = "$" + (EconomyController.Instance.GetEconomyData().totalIncomeParkingShortTermFee * scaleMultiplierValue).ToString("N0");
        parkingLongTermValueText.text = "$" + (EconomyController.Instance.GetEconomyData().totalIncomeParkingLongTermFee * scaleMultiplierValue).ToString("N0");

        totalLoanAdditionsValueText.text = "$" + EconomyController.Instance.GetTotalLoanAdditions().ToString("N0");
        loanAAdditionValueText.text = "$0.00";
        loanBAdditionValueText.text = "$0.00";
        loanCAdditionValueText.text = "$0.00";
    }

    #endregion

    #region Expenses

    private void SetExpensesDisplayValues()
    {
        // Expense groups follow the same pattern as income: a controller-computed total, then its
        // scaled component fields.
        totalObjectCostValueText.text = "$" + (EconomyController.Instance.GetTotalObjectsCosts() * scaleMultiplierValue).ToString("N0");
        objectOperationsValueText.text = "$" + (EconomyController.Instance.GetEconomyData().totalExpensesObjectOperations * scaleMultiplierValue).ToString("N0");
        objectRepairValueText.text = "$" + (EconomyController.Instance.GetEconomyData().totalExpensesObjectRepairs * scaleMultiplierValue).ToString("N0");
        objectConstructionValueText.text = "$" + (EconomyController.Instance.GetEconomyData().totalExpensesConstruction * scaleMultiplierValue).ToString("N0");

        totalSalariesValueText.text = "$" + (EconomyController.Instance.GetTotalSalaryCosts() * scaleMultiplierValue).ToString("N0");
        salaryAirportStaffValueText.text = "$" + (EconomyController.Instance.GetEconomyData().totalOutcomeAirportStaffSalaries * scaleMultiplierValue).ToString("N0");
        salarySecurityStaffValueText.text = "$" + (EconomyController.Instance.GetEconomyData().totalOutcomeSecurityStaffSalaries * scaleMultiplierValue).ToString("N0");
        salaryRampAgentValueText.text = "$" + (EconomyController.Instance.GetEconomyData().totalOutcomeRampAgentSalaries * scaleMultiplierValue).ToString("N0");
        salaryMechanicValueText.text = "$" + (EconomyController.Instance.GetEconomyData().totalOutcomeMechanicSalaries * scaleMultiplierValue).ToString("N0");
        salaryJanitorValueText.text = "$" + (EconomyController.Instance.GetEconomyData().totalOutcomeJanitorSalaries * scaleMultiplierValue).ToString("N0");
        salaryExecutiveValueText.text = "$" + (EconomyController.Instance.GetEconomyData().totalOutcomeExecutiveSalaries * scaleMultiplierValue).ToString("N0");

        totalVehicleCostsValueText.text = "$" + (EconomyController.Instance.GetTotalVehicleOperationCosts() * scaleMultiplierValue).ToString("N0");
        vehicleFuelTruckValueText.text = "$" + (EconomyController.Instance.GetEconomyData().totalOutcomeFuelTrucks * scaleMultiplierValue).ToString("N0");
        vehicleServiceTruckValueText.text = "$" + (EconomyController.Instance.GetEconomyData().totalOutcomeServiceTrucks * scaleMultiplierValue).ToString("N0");

        totalSuppliersCostsValueText.text = "$" + (EconomyController.Instance.GetTotalSuppliersCosts() * scaleMultiplierValue).ToString("N0");
        supplyFuelValueText.text = "$" + (EconomyController.Instance.GetEconomyData().totalOutcomeAviationFuelPurchase * scaleMultiplierValue).ToString("N0");

        totalLoanCostsValueText.text = "$" + (EconomyController.Instance.GetTotalAdministrativeCosts() * scaleMultiplierValue).ToString("N0");
        loanPaybackValueText.text = "$" + (EconomyController.Instance.GetEconomyData().totalOutcomeLoanPayback * scaleMultiplierValue).ToString("N0");
        loanInterestValueText.text = "$" + (EconomyController.Instance.GetEconomyData().totalOutcomeLoanInterest * scaleMultiplierValue).ToString("N0");

        // Taxes and fines show only a total, with no detail lines.
        totalTaxesCostsValueText.text = "$" + (EconomyController.Instance.GetTotalTaxesCosts() * scaleMultiplierValue).ToString("N0");

        totalFinesCostsValueText.text = "$" + (EconomyController.Instance.GetFinesCosts() * scaleMultiplierValue).ToString("N0");
    }

    #endregion
}
