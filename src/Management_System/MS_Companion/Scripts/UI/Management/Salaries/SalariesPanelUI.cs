/*
 * Binds the salary and performance-bonus sliders to fields of the EconomyData object held by
 * EconomyController. InitializePanel looks up the info panel and attaches listeners that write
 * each wired slider's value straight into that data. LoadPanel then reflects whether the airport
 * employs an HR director. Without one, the sliders are zeroed and locked and the info panel is
 * shown; with one, they are filled from the data and unlocked. InitializePanel has to run before
 * LoadPanel, which uses infoPanel and relies on the listeners.
 */
using UnityEngine;
using UnityEngine.UI;


public class SalariesPanelUI : MonoBehaviour
{
    public static SalariesPanelUI Instance;

    public ValueSliderContainerUI airportStaffSliderContainer;
    public ValueSliderContainerUI securityStaffSliderContainer;
    public ValueSliderContainerUI rampAgentSliderContainer;
    public ValueSliderContainerUI mechanicSliderContainer;
    public ValueSliderContainerUI janitorSliderContainer;
    public ValueSliderContainerUI CEOSliderContainer;
    public ValueSliderContainerUI CFOSliderContainer;
    public ValueSliderContainerUI CIOSliderContainer;
    public ValueSliderContainerUI HRDirectorSliderContainer;
    public ValueSliderContainerUI procurementDirectorSliderContainer;
    public ValueSliderContainerUI strategyDirectorSliderContainer;
    public ValueSliderContainerUI corporateAffairsDirectorSliderContainer;
    public ValueSliderContainerUI generalCounselSliderContainer;
    // performance:
    public ValueSliderContainerUI operationsPerformanceSliderContainer;
    public ValueSliderContainerUI maintenancePerformanceSliderContainer;
    public ValueSliderContainerUI executivePerformanceSliderContainer;

    private GameObject infoPanel;

    /// <summary>
    /// Instance is set in Awake, so it is available before InitializePanel is called.
    /// </summary>
    void Awake()
    {
        Instance = this;
    }

	public void InitializePanel()
    {
        infoPanel = transform.Find("InfoPanel").gameObject;

        // Each listener fetches the data object again on every change rather than keeping a
        // reference. The salary listeners read slider.value and the bonus listeners use the passed
        // value, which is the same number.
        airportStaffSliderContainer.slider.onValueChanged.AddListener(delegate(float value) { EconomyController.Instance.GetEconomyData().airportStaffSalary = airportStaffSliderContainer.slider.value; });
        securityStaffSliderContainer.slider.onValueChanged.AddListener(delegate(float value) { EconomyController.Instance.GetEconomyData().securityStaffSalary = securityStaffSliderContainer.slider.value; });
        rampAgentSliderContainer.slider.onValueChanged.AddListener(delegate(float value) { EconomyController.Instance.GetEconomyData().rampAgentSalary = rampAgentSliderContainer.slider.value; });
        mechanicSliderContainer.slider.onValueChanged.AddListener(delegate(float value) { EconomyController.Instance.GetEconomyData().mechanicsSalary = mechanicSliderContainer.slider.value; });
        janitorSliderContainer.slider.onValueChanged.AddListener(delegate(float value) { EconomyController.Instance.GetEconomyData().janitorsSalary = janitorSliderContainer.slider.value; });
        CEOSliderContainer.slider.onValueChanged.AddListener(delegate(float value) { EconomyController.Instance.GetEconomyData().CEOSalary = CEOSliderContainer.slider.value; });

        operationsPerformanceSliderContainer.slider.onValueChanged.AddListener(delegate(float value) { EconomyController.Instance.GetEconomyData().operationsStaffPerformanceBonus = value; });
        maintenancePerformanceSliderContainer.slider.onValueChanged.AddListener(delegate(float value) { EconomyController.Instance.GetEconomyData().maintenanceStaffPerformanceBonus = value; });
        executivePerformanceSliderContainer.slider.onValueChanged.AddListener(delegate(float value) { EconomyController.Instance.GetEconomyData().executivesPerformanceBonus = value; });
    }

    public void LoadPanel()
    {
        EconomyData data = EconomyController.Instance.GetEconomyData();

        // HasEmployeeType is checked on every load, so hiring or losing an HR director takes
        // effect the next time the panel is opened.
        if (!AirportController.Instance.HasEmployeeType(Enums.EmployeeType.HRDirector))
        {
            Utils.AttemptEnableDisableGameObject(infoPanel, true);

            // SetValueWithoutNotify shows zero without firing onValueChanged, so the stored
            // salaries and bonuses are left as they were rather than overwritten with 0.
            airportStaffSliderContainer.slider.SetValueWithoutNotify(0);
            securityStaffSliderContainer.slider.SetValueWithoutNotify(0);
            rampAgentSliderContainer.slider.SetValueWithoutNotify(0);
            mechanicSliderContainer.slider.SetValueWithoutNotify(0);
            janitorSliderContainer.slider.SetValueWithoutNotify(0);
            CEOSliderContainer.slider.SetValueWithoutNotify(0);

            operationsPerformanceSliderContainer.slider.SetValueWithoutNotify(0);
            maintenancePerformanceSliderContainer.slider.SetValueWithoutNotify(0);
            executivePerformanceSliderContainer.slider.SetValueWithoutNotify(0);

            // Locked sliders keep the player from editing pay until an HR director is employed.
            airportStaffSliderContainer.slider.interactable = false;
            securityStaffSliderContainer.slider.interactable = false;
            rampAgentSliderContainer.slider.interactable = false;
            mechanicSliderContainer.slider.interactable = false;
            janitorSliderContainer.slider.interactable = false;
            CEOSliderContainer.slider.interactable = false;

            operationsPerformanceSliderContainer.slider.interactable = false;
            maintenancePerformanceSliderContainer.slider.interactable = false;
            executivePerformanceSliderContainer.slider.interactable = false;
        }
        else
        {
            Utils.AttemptEnableDisableGameObject(infoPanel, false);

            // Assigning value fires onValueChanged when the clamped value differs from the
            // slider's current one, which writes it back into the data. The slider clamps to its
            // own min and max, so a stored value outside that range can be saved back clamped: 150
            // on a 0 to 100 slider previously at 0 becomes 100.
            airportStaffSliderContainer.slider.value = data.airportStaffSalary;
            securityStaffSliderContainer.slider.value = data.securityStaffSalary;
            rampAgentSliderContainer.slider.value = data.rampAgentSalary;
            mechanicSliderContainer.slider.value = data.mechanicsSalary;
            janitorSliderContainer.slider.value = data.janitorsSalary;
            CEOSliderContainer.slider.value = data.CEOSalary;

            operationsPerformanceSliderContainer.slider.value = data.operationsStaffPerformanceBonus;
            maintenancePerformanceSliderContainer.slider.value = data.maintenanceStaffPerformanceBonus;
            executivePerformanceSliderContainer.slider.value = data.executivesPerformanceBonus;

            airportStaffSliderContainer.slider.interactable = true;
            securityStaffSliderContainer.slider.interactable = true;
            rampAgentSliderContainer.slider.interactable = true;
            mechanicSliderContainer.slider.interactable = true;
            janitorSliderContainer.slider.interactable = true;
            CEOSliderContainer.slider.interactable = true;

            operationsPerformanceSliderContainer.slider.interactable = true;
            maintenancePerformanceSliderContainer.slider.interactable = true;
            executivePerformanceSliderContainer.slider.interactable = true;
        }        
    }
}
