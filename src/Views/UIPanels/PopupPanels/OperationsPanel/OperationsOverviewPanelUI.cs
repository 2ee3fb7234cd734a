/*
 * Keeps the operations overview widgets and the fields of AirportController.Instance.AirportData
 * in step, in both directions. InitializePanel wires each slider and toggle to an Update method
 * that writes the widget state into AirportData and rewrites its status text. LoadPanel runs the
 * Set methods, which read AirportData back into the widgets. Unity sliders and toggles raise
 * onValueChanged when code sets a value that differs from the current one, so a Set call can fire
 * its Update listener, which then stores the same state again. InitializePanel must run before
 * LoadPanel, because LoadPanel writes to the label that InitializePanel looks up.
 */
using UnityEngine;
using UnityEngine.UI;
using static Enums;

public class OperationsOverviewPanelUI : MonoBehaviour
{
    [Header("--- Operations Overview Panel UI ---")]
    public bool isDisplayed;
    public Slider airportStatusSlider;
    public Text airportStatusText;
    public Slider closeAllSecuritySlider;
    /// <summary>
    /// Not assigned in the inspector; InitializePanel finds it next to the slider.
    /// </summary>
    private Text closeAllSecuritySliderText;
    /// <summary>
    /// Its value is an hour, which is stored as an int in tarmacLightsOnTimeHour.
    /// </summary>
    public Slider tarmacLightsOnSlider;
    public Text tarmacLightsOnSliderHandleText;
    public Slider tarmacLightsOffSlider;
    public Text tarmacLightsOffSliderHandleText;
    public Toggle alwaysAcceptGAToggle;
    public Slider baggageHandlingSystemSlider;
    public Text baggageHandlingStatusText;
    public Slider avgas100LLRefuelingSlider;
    public Text avgas100LLRefuelingStatusText;
    public Slider jetA1RefuelingSlider;
    public Text jetA1RefuelingStatusText;
    public Slider rampAgentServiceRoundSlider;
    public Text rampAgentServiceRoundStatusText;
    public Slider cateringServiceSlider;
    public Text cateringServiceStatusText;
    public Slider cleaningServiceSlider;
    public Text cleaningServiceStatusText;
    public Slider deIcingServiceSlider;
    public Text deIcingServiceStatusText;
    public Button skipNightButton;
    /// <summary>
    /// Shown only when the game controller does not disable the baggage simulation.
    /// </summary>
    public Transform baggageMainTransform;


    /// <summary>
    /// One-time setup. Each listener is added here once, so a second call would register every
    /// handler twice. The close-all-security slider is the exception: its listener is managed in
    /// LoadPanel instead.
    /// </summary>
    public void InitializePanel()
    {
        airportStatusSlider.onValueChanged.AddListener(delegate { UpdateAirportStatusSlider(); });
        tarmacLightsOnSlider.onValueChanged.AddListener(delegate { UpdateTarmacLightsOnSlider(); });
        tarmacLightsOffSlider.onValueChanged.AddListener(delegate { UpdateTarmacLightsOffSlider(); });
        alwaysAcceptGAToggle.onValueChanged.AddListener(delegate { UpdateAlwaysAcceptGAToggle(); });
        baggageHandlingSystemSlider.onValueChanged.AddListener(delegate { UpdateBaggageHandlingSystemSlider(); });
        avgas100LLRefuelingSlider.onValueChanged.AddListener(delegate { UpdateAvgas100LLRefuelingServiceSlider(); });
        jetA1RefuelingSlider.onValueChanged.AddListener(delegate { UpdateJetA1RefuelingServiceSlider(); });
        rampAgentServiceRoundSlider.onValueChanged.AddListener(delegate { UpdateRampAgentServiceRoundSlider(); });
        cateringServiceSlider.onValueChanged.AddListener(delegate { UpdateCateringServiceSlider(); });
        cleaningServiceSlider.onValueChanged.AddListener(delegate { UpdateCleaningServiceSlider(); });
        deIcingServiceSlider.onValueChanged.AddListener(delegate { UpdateDeIcingServiceSlider(); });
        skipNightButton.onClick.AddListener(() => TimeController.Instance.SkipNight());

        // Takes the first active Text found under the slider's parent. SetCloseAllSecuritySlider
        // writes to it on every load.
        closeAllSecuritySliderText = closeAllSecuritySlider.transform.parent.GetComponentInChildren<Text>();

        baggageMainTransform.gameObject.SetActive(!GameController.Instance.disableBaggageSimulation);
    }

    /// <summary>
    /// Also reached through UpdatePanel, so it runs again each time the parent panel refreshes
    /// while this panel is shown.
    /// </summary>
    public void LoadPanel()
    {
        SetAirportStatusSlider();
        SetCloseAllSecuritySlider();
        SetTarmacLightsOnSlider();
        SetTarmacLightsOffSlider();
        SetAlwaysAcceptGAToggle();
        // Runs before SetRampAgentServiceRoundSlider. If stored data has the baggage system
        // enabled, this step can force the ramp agent slider to 1, and its listener stores the
        // round as enabled. The ramp agent Set call that follows then reads back that enabled
        // state.
        SetBaggageHandlingSystemSlider();
        SetAvgas100LLRefuelingServiceSlider();
        SetJetA1RefuelingServiceSlider();
        SetRampAgentServiceRoundSlider();
        SetCateringServiceSlider();
        SetCleaningServiceSlider();
        SetDeIcingServiceSlider();

        // Code below allows us to update Overview toggles and sliders even while the panel is diplayed
        closeAllSecuritySlider.onValueChanged.RemoveAllListeners();
        // The listener is removed and re-added after SetCloseAllSecuritySlider has run. On the
        // first load, setting the slider from data therefore calls no checkpoint code. Because
        // LoadPanel repeats on every update, the removal keeps exactly one runtime listener on the
        // slider.
        closeAllSecuritySlider.onValueChanged.AddListener(delegate { UpdateCloseAllSecuritySlider(); });
    }

    public void UpdatePanel()
    {
        LoadPanel();
    }

    private void UpdateAirportStatusSlider()
    {
        // Only an exact 0 counts as closed; any other slider value opens the airport.
        if (airportStatusSlider.value == 0.0f)
        {
            AirportController.Instance.AirportData.airportStatus = false;
            airportStatusText.text = "AIRPORT CLOSED";
        }
        else
        {
            AirportController.Instance.AirportData.airportStatus = true;
            airportStatusText.text = "AIRPORT OPEN";
            // Opening the airport also tries to clear the "AirportStatus" notification. Closing it
            // posts nothing here.
            NotificationsController.Instance.AttemptRemoveNotification("AirportStatus");
        }
    }

    /// <summary>
    /// Setting the slider value fires UpdateAirportStatusSlider whenever the value changes, which
    /// writes the same status back.
    /// </summary>
    private void SetAirportStatusSlider()
    {
        if (AirportController.Instance.AirportData.airportStatus == false)
        {
            airportStatusSlider.value = 0.0f;
            airportStatusText.text = "AIRPORT CLOSED";
        }
        else
        {
            airportStatusSlider.value = 1.0f;
            airportStatusText.text = "AIRPORT OPEN";
        }
    }

    private void UpdateCloseAllSecuritySlider()
    {
        // This method changes no label text itself; the label is refreshed only by
        // SetCloseAllSecuritySlider on the next load.
        if (closeAllSecuritySlider.value == 0.0f)
        {
            AirportController.Instance.OpenCloseAllSecurityCheckpoints(false);
        }
        else
        {
            AirportController.Instance.OpenCloseAllSecurityCheckpoints(true);
        }
    }

    /// <summary>
    /// The label is chosen from the stored closeAllSecurity flag: false shows "OPEN ALL SECURITY"
    /// with the slider at 0, and true shows "CLOSE ALL SECURITY" with the slider at 1.
    /// </summary>
    private void SetCloseAllSecuritySlider()
    {
        if (AirportController.Instance.AirportData.closeAllSecurity == false)
        {
            closeAllSecuritySliderText.text = "OPEN ALL SECURITY";
            closeAllSecuritySlider.value = 0.0f;
        }
        else
        {
            closeAllSecuritySliderText.text = "CLOSE ALL SECURITY";
            closeAllSecuritySlider.value = 1.0f;
        }

    }

    private void UpdateTarmacLightsOnSlider()
    {
        // The float slider value is cast to int, which drops any fraction. A value of 18 stores 18
        // and shows "18:00".
        AirportController.Instance.AirportData.tarmacLightsOnTimeHour = (int)tarmacLightsOnSlider.value;
        tarmacLightsOnSliderHandleText.text = tarmacLightsOnSlider.value + ":00";
    }

    private void SetTarmacLightsOnSlider()
    {
        tarmacLightsOnSlider.value = AirportController.Instance.AirportData.tarmacLightsOnTimeHour;
        tarmacLightsOnSliderHandleText.text = tarmacLightsOnSlider.value.ToString() + ":00";
    }

    private void UpdateTarmacLightsOffSlider()
    {
        // Works the same way as the lights-on slider but writes tarmacLightsOffTimeHour; a value
        // of 6 shows "6:00".
        AirportController.Instance.AirportData.tarmacLightsOffTimeHour = (int)tarmacLightsOffSlider.value;
        tarmacLightsOffSliderHandleText.text = tarmacLightsOffSlider.value + ":00";
    }

    private void SetTarmacLightsOffSlider()
    {
        tarmacLightsOffSlider.value = AirportController.Instance.AirportData.tarmacLightsOffTimeHour;
        tarmacLightsOffSliderHandleText.text = tarmacLightsOffSlider.value + ":00";
    }

    private void SetAlwaysAcceptGAToggle()
    {
        bool alwaysAcceptGA = AirportController.Instance.AirportData.alwaysAcceptGA;
        alwaysAcceptGAToggle.isOn = alwaysAcceptGA;

        // Setting isOn fires UpdateAlwaysAcceptGAToggle only if the state changed. This direct
        // call refreshes the status bar overlay even when it did not change.
        UIController.Instance.topPanel.statusBar.SetGAOverlayImage(alwaysAcceptGA);
    }

    /// <summary>
    /// Public toggle handler. It stores the state and mirrors it on the top panel's GA overlay
    /// image.
    /// </summary>
    public void UpdateAlwaysAcceptGAToggle()
    {
        bool state = alwaysAcceptGAToggle.isOn;

        AirportController.Instance.AirportData.alwaysAcceptGA = state;

        UIController.Instance.topPanel.statusBar.SetGAOverlayImage(state);
    }

    private void UpdateBaggageHandlingSystemSlider()
    {
        if (baggageHandlingSystemSlider.value == 0.0f)
        {
            AirportController.Instance.AirportData.baggageHandlingSystemEnabled = false;
            baggageHandlingStatusText.text = "BAGGAGE HANDLING SYSTEM DISABLED";
        }
        else
        {
            // If we are attempting to enable the BHS with the Ramp Agent service round disabled, then display it's status
            if (rampAgentServiceRoundSlider.value == 0.0f)
            {
                rampAgentServiceRoundSlider.value = 1.0f;
            }

            AirportController.Instance.AirportData.baggageHandlingSystemEnabled = true;
            baggageHandlingStatusText.text = "BAGGAGE HANDLING SYSTEM ENABLED";
        }
    }

    private void SetBaggageHandlingSystemSlider()
    {
        // Without the ConveyorBeltSystem upgrade, the slider is locked and held at 0.
        if (AirportController.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.ConveyorBeltSystem))
        {
            this.baggageHandlingSystemSlider.interactable = true;
            if (AirportController.Instance.AirportData.baggageHandlingSystemEnabled == false)
            {
                baggageHandlingSystemSlider.value = 0.0f;
                baggageHandlingStatusText.text = "BAGGAGE HANDLING SYSTEM DISABLED";
            }
            else
            {
                // If we are attempting to enable the BHS with the Ramp Agent service round disabled, then display it's status
                if (rampAgentServiceRoundSlider.value == 0.0f)
                {
                    rampAgentServiceRoundSlider.value = 1.0f;
                }
                baggageHandlingSystemSlider.value = 1.0f;
                baggageHandlingStatusText.text = "BAGGAGE HANDLING SYSTEM ENABLED";
            }
        }
        else
        {
            this.baggageHandlingSystemSlider.interactable = false;
            // If the slider was at 1, this change fires UpdateBaggageHandlingSystemSlider, which
            // stores baggageHandlingSystemEnabled as false.
            baggageHandlingSystemSlider.value = 0.0f;
            baggageHandlingStatusText.text = "BAGGAGE HANDLING SYSTEM NOT UPRGRADED";
        }
    }

    private void UpdateAvgas100LLRefuelingServiceSlider()
    {
        if (avgas100LLRefuelingSlider.value == 0.0f)
        {
            AirportController.Instance.AirportData.avgas100LLRefuelingServiceEnabled = false;
            avgas100LLRefuelingStatusText.text = "AVGAS100LL REFUELING SERVICE DISABLED";
        }
        else
        {
            AirportController.Instance.AirportData.avgas100LLRefuelingServiceEnabled = true;
            avgas100LLRefuelingStatusText.text = "AVGAS100LL REFUELING SERVICE ENABLED";
        }
    }

    private void SetAvgas100LLRefuelingServiceSlider()
    {
        // Same pattern as the baggage slider. The slider can be used only with the Avgas100LL fuel
        // service upgrade; otherwise it is locked at 0.
        if (AirportController.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.Avgas100LLFuelServiceUpgrade))
        {
            this.avgas100LLRefuelingSlider.interactable = true;
            if (AirportController.Instance.AirportData.avgas100LLRefuelingServiceEnabled == false)
            {
                avgas100LLRefuelingSlider.value = 0.0f;
                avgas100LLRefuelingStatusText.text = "AVGAS100LL REFUELING SERVICE DISABLED";
            }
            else
            {
                avgas100LLRefuelingSlider.value = 1.0f;
                avgas100LLRefuelingStatusText.text = "AVGAS100LL REFUELING SERVICE ENABLED";
            }
        }
        else
        {
            this.avgas100LLRefuelingSlider.interactable = false;
            // Moving the slider from 1 to 0 here fires its listener, so a missing upgrade also
            // stores the service as disabled.
            avgas100LLRefuelingSlider.value = 0.0f;
            avgas100LLRefuelingStatusText.text = "AVGAS100LL REFUELING SERVICE NOT UPRGRADED";
        }
    }

    private void UpdateJetA1RefuelingServiceSlider()
    {
        if (jetA1RefuelingSlider.value == 0.0f)
        {
            AirportController.Instance.AirportData.jetA1RefuelingServiceEnabled = false;
            jetA1RefuelingStatusText.text = "JETA1 REFUELING SERVICE DISABLED";
        }
        else
        {
            AirportController.Instance.AirportData.jetA1RefuelingServiceEnabled = true;
            jetA1RefuelingStatusText.text = "JETA1 REFUELING SERVICE ENABLED";
        }
    }

    private void SetJetA1RefuelingServiceSlider()
    {
        // Same upgrade gate as the Avgas slider, using JetA1FuelServiceUpgrade.
        if (AirportController.Instance.AirportData.HasUpgrade(Enums.UpgradeCategories.JetA1FuelServiceUpgrade))
        {
            this.jetA1RefuelingSlider.interactable = true;
            if (AirportController.Instance.AirportData.jetA1RefuelingServiceEnabled == false)
            {
                jetA1RefuelingSlider.value = 0.0f;
                jetA1RefuelingStatusText.text = "JETA1 REFUELING SERVICE DISABLED";
            }
            else
            {
                jetA1RefuelingSlider.value = 1.0f;
                jetA1RefuelingStatusText.text = "JETA1 REFUELING SERVICE ENABLED";
            }
        }
        else
        {
            this.jetA1RefuelingSlider.interactable = false;
            // A change from 1 to 0 fires UpdateJetA1RefuelingServiceSlider, which stores
            // jetA1RefuelingServiceEnabled as false.
            jetA1RefuelingSlider.value = 0.0f;
            jetA1RefuelingStatusText.text = "JETA1 REFUELING SERVICE NOT UPRGRADED";
        }
    }

    /// <summary>
    /// Also runs when the baggage code forces this slider to 1, not only when the player moves it.
    /// </summary>
    private void UpdateRampAgentServiceRoundSlider()
    {
        if (rampAgentServiceRoundSlider.value == 0.0f)
        {
            AirportController.Instance.AirportData.rampAgentServiceRoundEnabled = false;
            rampAgentServiceRoundStatusText.text = "RAMP AGENT SERVICE ROUND DISABLED";
        }
        else
        {
            AirportController.Instance.AirportData.rampAgentServiceRoundEnabled = true;
            rampAgentServiceRoundStatusText.text = "RAMP AGENT SERVICE ROUND ENABLED";
        }
    }

    /// <summary>
    /// No upgrade gate; this slider is always left interactable.
    /// </summary>
    private void SetRampAgentServiceRoundSlider()
    {
        if (AirportController.Instance.AirportData.rampAgentServiceRoundEnabled == false)
        {
            rampAgentServiceRoundSlider.value = 0.0f;
            rampAgentServiceRoundStatusText.text = "RAMP AGENT SERVICE ROUND DISABLED";
        }
        else
        {
            rampAgentServiceRoundSlider.value = 1.0f;
            rampAgentServiceRoundStatusText.text = "RAMP AGENT SERVICE ROUND ENABLED";
        }
    }

    private void UpdateCateringServiceSlider()
    {
        if (cateringServiceSlider.value == 0.0f)
        {
            AirportController.Instance.AirportData.cateringServiceEnabled = false;
            cateringServiceStatusText.text = "AIRCRAFT CATERING SERVICE DISABLED";
        }
        else
        {
            AirportController.Instance.AirportData.cateringServiceEnabled = true;
            cateringServiceStatusText.text = "AIRCRAFT CATERING SERVICE ENABLED";
        }
    }

    /// <summary>
    /// The catering, cleaning and de-icing sliders have no upgrade check and only mirror their
    /// stored flags.
    /// </summary>
    private void SetCateringServiceSlider()
    {
        if (AirportController.Instance.AirportData.cateringServiceEnabled == false)
        {
            cateringServiceSlider.value = 0.0f;
            cateringServiceStatusText.text = "AIRCRAFT CATERING SERVICE DISABLED";
        }
        else
        {
            cateringServiceSlider.value = 1.0f;
            cateringServiceStatusText.text = "AIRCRAFT CATERING SERVICE ENABLED";
        }
    }

    /// <summary>
    /// Only an exact 0 disables cleaning; any other value enables it.
    /// </summary>
    private void UpdateCleaningServiceSlider()
    {
        if (cleaningServiceSlider.value == 0.0f)
        {
            AirportController.Instance.AirportData.cleaningServiceEnabled = false;
            cleaningServiceStatusText.text = "AIRCRAFT CLEANING SERVICE DISABLED";
        }
        else
        {
            AirportController.Instance.AirportData.cleaningServiceEnabled = true;
            cleaningServiceStatusText.text = "AIRCRAFT CLEANING SERVICE ENABLED";
        }
    }

    private void SetCleaningServiceSlider()
    {
        if (AirportController.Instance.AirportData.cleaningServiceEnabled == false)
        {
            cleaningServiceSlider.value = 0.0f;
            cleaningServiceStatusText.text = "AIRCRAFT CLEANING SERVICE DISABLED";
        }
        else
        {
            cleaningServiceSlider.value = 1.0f;
            cleaningServiceStatusText.text = "AIRCRAFT CLEANING SERVICE ENABLED";
        }
    }

    private void UpdateDeIcingServiceSlider()
    {
        if (deIcingServiceSlider.value == 0.0f)
        {
            AirportController.Instance.AirportData.deIcingServiceEnabled = false;
            deIcingServiceStatusText.text = "DE-ICING HANDLING SYSTEM DISABLED";
        }
        else
        {
            AirportController.Instance.AirportData.deIcingServiceEnabled = true;
            deIcingServiceStatusText.text = "DE-ICING HANDLING SYSTEM ENABLED";
        }
    }

    /// <summary>
    /// Setting the value fires UpdateDeIcingServiceSlider if the value changes, which writes the
    /// same flag back.
    /// </summary>
    private void SetDeIcingServiceSlider()
    {
        if (AirportController.Instance.AirportData.deIcingServiceEnabled == false)
        {
            deIcingServiceSlider.value = 0.0f;
            deIcingServiceStatusText.text = "DE-ICING HANDLING SYSTEM DISABLED";
        }
        else
        {
            deIcingServiceSlider.value = 1.0f;
            deIcingServiceStatusText.text = "DE-ICING HANDLING SYSTEM ENABLED";
        }
    }

}
