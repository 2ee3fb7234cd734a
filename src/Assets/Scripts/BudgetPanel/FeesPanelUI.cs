/*
 * Binds fee sliders to EconomyData. InitializePanel registers listeners that copy nine sliders'
 * values into the matching economy fields, and LoadPanel fills those sliders. Without a CFO
 * employee, LoadPanel shows an info panel, resets the nine sliders to defaults and locks them;
 * with one, it loads the stored fees and unlocks them. Setting a Slider's value raises
 * onValueChanged when the value changes, so the defaults flow through the listeners into
 * EconomyData. InitializePanel must therefore run before LoadPanel.
 */
using UnityEngine;
using UnityEngine.UI;

public class FeesPanelUI : MonoBehaviour
{
    public static FeesPanelUI Instance;

    public ValueSliderContainerUI bathroomEntranceSliderContainer;
    public ValueSliderContainerUI airportDiningSliderContainer;
    public ValueSliderContainerUI airportShoppingSliderContainer;

    public ValueSliderContainerUI aviationLightLandingSliderContainer;
    public ValueSliderContainerUI aviationMediumLandingSliderContainer;
    public ValueSliderContainerUI aviationHeavyLandingSliderContainer;
    public ValueSliderContainerUI smallStandParkingSliderContainer;
    public ValueSliderContainerUI mediumStandParkingSliderContainer;
    public ValueSliderContainerUI aviationFuelJetA1SliderContainer;
    public ValueSliderContainerUI aviationFuelAvgas100LLSliderContainer;
    public ValueSliderContainerUI passengerHandlingSliderContainer;
    public ValueSliderContainerUI overnightStaySliderContainer;
    public ValueSliderContainerUI hangarUsageSliderContainer;

    public ValueSliderContainerUI franchiseRentSliderContainer;
    public ValueSliderContainerUI franchiseFoodSliderContainer;
    public ValueSliderContainerUI franchiseShopSliderContainer;

    public ValueSliderContainerUI minuteParkingSliderContainer;
    public ValueSliderContainerUI shortTermParkingSliderContainer;
    public ValueSliderContainerUI longTermParkingSliderContainer;

    /// <summary>
    /// Shown only while no CFO is employed.
    /// </summary>
    private GameObject infoPanel;

    public void InitializePanel()
    {
        Instance = this;

        // Looked up by the child name InfoPanel; if that child is missing, this line throws.
        infoPanel = this.transform.Find("InfoPanel").gameObject;

        // Each listener ignores the float argument, rereads the slider's value and assigns it to
        // the matching EconomyData field.
        this.bathroomEntranceSliderContainer.slider.onValueChanged.AddListener(delegate
        {
            EconomyController.Instance.GetEconomyData().bathroomEntranceFee = bathroomEntranceSliderContainer.slider.value;
        });

        this.aviationLightLandingSliderContainer.slider.onValueChanged.AddListener(delegate
        {
            EconomyController.Instance.GetEconomyData().lightAircraftRunwayFee = aviationLightLandingSliderContainer.slider.value;
        });   

        this.aviationMediumLandingSliderContainer.slider.onValueChanged.AddListener(delegate
        {
            EconomyController.Instance.GetEconomyData().mediumAircraftRunwayFee = aviationMediumLandingSliderContainer.slider.value;
        });  

        this.aviationHeavyLandingSliderContainer.slider.onValueChanged.AddListener(delegate
        {
            EconomyController.Instance.GetEconomyData().heavyAircraftRunwayFee = aviationHeavyLandingSliderContainer.slider.value;
        });

        this.smallStandParkingSliderContainer.slider.onValueChanged.AddListener(delegate
        {
            EconomyController.Instance.GetEconomyData().smallStandParkingFee = smallStandParkingSliderContainer.slider.value;
        });

        this.mediumStandParkingSliderContainer.slider.onValueChanged.AddListener(delegate
        {
            EconomyController.Instance.GetEconomyData().mediumStandParkingFee = mediumStandParkingSliderContainer.slider.value;
        });

        this.aviationFuelJetA1SliderContainer.slider.onValueChanged.AddListener(delegate
        {
            EconomyController.Instance.GetEconomyData().jetA1FuelCost = aviationFuelJetA1SliderContainer.slider.value;
        });

        this.aviationFuelAvgas100LLSliderContainer.slider.onValueChanged.AddListener(delegate
        {
            EconomyController.Instance.GetEconomyData().avgas100LLFuelCost = aviationFuelAvgas100LLSliderContainer.slider.value;
        });

        this.passengerHandlingSliderContainer.slider.onValueChanged.AddListener(delegate
        {
            EconomyController.Instance.GetEconomyData().passengerHandlingFee = passengerHandlingSliderContainer.slider.value;
        });
    }
    
    /// <summary>
    /// Re-running this re-applies the CFO check, so hiring or losing a CFO takes effect on the next
    /// load.
    /// </summary>
    public void LoadPanel()
	{
        EconomyData economyData = EconomyController.Instance.GetEconomyData();

        // Maximums are set before values because a Slider clamps its value into its range; setting
        // the value first would clamp against the old maximum. Only these three sliders take their
        // maximum from EconomyData here.
        this.aviationLightLandingSliderContainer.slider.maxValue = economyData.lightAircraftRunwayFeeMax;
        this.smallStandParkingSliderContainer.slider.maxValue = economyData.smallStandParkingFeeMax;
        this.aviationFuelAvgas100LLSliderContainer.slider.maxValue = economyData.avgas100LLFuelCostMax;

        // This check decides whether the player may edit the fees.
        if (!AirportController.Instance.HasEmployeeType(Enums.EmployeeType.CFO))
        {
            Utils.AttemptEnableDisableGameObject(infoPanel, true);

            // Assign default values to the sliders.
            this.bathroomEntranceSliderContainer.slider.value = 0;
            // Defaults sit at half of each maximum, for example 20 for a maximum of 40. Each
            // assignment that changes a slider fires its listener, which overwrites the stored fee
            // with that default.
            this.aviationLightLandingSliderContainer.slider.value = economyData.lightAircraftRunwayFeeMax / 2;
            this.aviationMediumLandingSliderContainer.slider.value = economyData.mediumAircraftRunwayFeeMax / 2;
            this.aviationHeavyLandingSliderContainer.slider.value = economyData.heavyAircraftRunwayFeeMax / 2;
            this.smallStandParkingSliderContainer.slider.value = economyData.smallStandParkingFeeMax / 2;
            this.mediumStandParkingSliderContainer.slider.value = economyData.mediumStandParkingFeeMax / 2;
            this.aviationFuelJetA1SliderContainer.slider.value = economyData.jetA1FuelCostMax / 2;
            this.aviationFuelAvgas100LLSliderContainer.slider.value = economyData.avgas100LLFuelCostMax / 2;
            this.passengerHandlingSliderContainer.slider.value = economyData.passengerHandlingFeeMax / 2;

            // interactable blocks only user input, so code can still set these sliders while they
            // are locked, as the assignments above do on every later load.
            this.bathroomEntranceSliderContainer.slider.interactable = false;
            this.aviationLightLandingSliderContainer.slider.interactable = false;
            this.aviationMediumLandingSliderContainer.slider.interactable = false;
            this.aviationHeavyLandingSliderContainer.slider.interactable = false;
            this.smallStandParkingSliderContainer.slider.interactable = false;
            this.mediumStandParkingSliderContainer.slider.interactable = false;
            this.aviationFuelJetA1SliderContainer.slider.interactable = false;
            this.aviationFuelAvgas100LLSliderContainer.slider.interactable = false;
            this.passengerHandlingSliderContainer.slider.interactable = false;
        }
        else
        {
            Utils.AttemptEnableDisableGameObject(infoPanel, false);

            // Shows the stored fees. A changed value fires its listener, which writes the value
            // back. If the slider had to clamp the stored fee into its range, the clamped value is
            // what gets stored.
            this.bathroomEntranceSliderContainer.slider.value = economyData.bathroomEntranceFee;
            this.aviationLightLandingSliderContainer.slider.value = economyData.lightAircraftRunwayFee;
            this.aviationMediumLandingSliderContainer.slider.value = economyData.mediumAircraftRunwayFee;
            this.aviationHeavyLandingSliderContainer.slider.value = economyData.heavyAircraftRunwayFee;
            this.smallStandParkingSliderContainer.slider.value = economyData.smallStandParkingFee;
            this.mediumStandParkingSliderContainer.slider.value = economyData.mediumStandParkingFee;
            this.aviationFuelJetA1SliderContainer.slider.value = economyData.jetA1FuelCost;
            this.aviationFuelAvgas100LLSliderContainer.slider.value = economyData.avgas100LLFuelCost;
            this.passengerHandlingSliderContainer.slider.value = economyData.passengerHandlingFee;

            this.bathroomEntranceSliderContainer.slider.interactable = true;
            this.aviationLightLandingSliderContainer.slider.interactable = true;
            this.aviationMediumLandingSliderContainer.slider.interactable = true;
            this.aviationHeavyLandingSliderContainer.slider.interactable = true;
            this.smallStandParkingSliderContainer.slider.interactable = true;
            this.mediumStandParkingSliderContainer.slider.interactable = true;
            this.aviationFuelJetA1SliderContainer.slider.interactable = true;
            this.aviationFuelAvgas100LLSliderContainer.slider.interactable = true;
            this.passengerHandlingSliderContainer.slider.interactable = true;
        }

        // UpdateContainer runs in both branches, after the values and interactable flags have been
        // set.
        this.aviationLightLandingSliderContainer.UpdateContainer();
        this.aviationMediumLandingSliderContainer.UpdateContainer();
        this.aviationHeavyLandingSliderContainer.UpdateContainer();
        this.smallStandParkingSliderContainer.UpdateContainer();
        this.mediumStandParkingSliderContainer.UpdateContainer();
        this.aviationFuelJetA1SliderContainer.UpdateContainer();
        this.aviationFuelAvgas100LLSliderContainer.UpdateContainer();
        this.passengerHandlingSliderContainer.UpdateContainer();
    }
}
