/*
 * Security desk panel built on DeskUI. It adds two sliders that switch a station between accepting
 * and refusing passengers (PAX) and employees (EMP). LoadDisplay sets the sliders from the
 * station's flags and shows the queue overlay. Slider changes write the flags back and reload the
 * panel's buttons, and HidePanel turns the overlay off again.
 */
using UnityEngine;
using UnityEngine.UI;

public class SecurityStationUI : DeskUI
{
    #region Variables
    private SecurityStationController securityStation;

    private Slider paxSlider;
    private Image paxSliderImage;

    private Slider empSlider;
    private Image empSliderImage;

    /// <summary>
    /// The value is cast to int, which truncates, so only a slider value of exactly 1 counts as
    /// accepting.
    /// </summary>
    public int PAXValue
    {
        get => (int)paxSlider.value;
        set => paxSlider.value = value;
    }
    public int EMPValue
    {
        get => (int)empSlider.value;
        set => empSlider.value = value;
    }
    #endregion

    #region Initialization
    public void Initialize()
    {
        Transform interactionDisplay = transform.Find("InteractionDisplay");

        paxSlider = interactionDisplay.Find("PAXArea").Find("PAXSlider").GetComponent<Slider>();
        paxSliderImage = paxSlider.fillRect.GetComponent<Image>();
        paxSliderImage.color = DataPlaceholderColors.Instance.brightGreenColor;

        empSlider = interactionDisplay.Find("EMPArea").Find("EMPSlider").GetComponent<Slider>();
        empSliderImage = empSlider.fillRect.GetComponent<Image>();
        empSliderImage.color = DataPlaceholderColors.Instance.brightGreenColor;

        #region Set Listeners
        // The float argument is ignored, and the handlers read the current value through PAXValue
        // and EMPValue instead.
        paxSlider.onValueChanged.AddListener((float a) => { ChangePAXSliderValue(); });
        empSlider.onValueChanged.AddListener((float a) => { ChangeEMPSliderValue(); });

        #endregion
    }
    #endregion

    #region Load / Update / Hide Panel
    public void LoadDisplay(SecurityStationController securityStation)
    {
        base.LoadDisplay(securityStation);
        ObjectPanelUI.Instance.Width = 0f;
        // This must be set before the sliders below. Changing a slider's value fires
        // onValueChanged, and the handlers write to this.securityStation.
        this.securityStation = securityStation;

        // Load Sliders
        if (securityStation.acceptPAX)
        {
            paxSlider.value = 1;
        }
        else
        {
            paxSlider.value = 0;
        }
        if (securityStation.acceptEMP)
        {
            empSlider.value = 1;
        }
        else
        {
            empSlider.value = 0;
        }

        // The overlay stays on while this panel is shown, and HidePanel switches it off.
        securityStation.attachedQueue.ActivateDeactivateQueueOverlay(true);

        gameObject.SetActive(true);
    }

    /// <summary>
    /// Left empty, so the base UpdatePanel is not run for this panel.
    /// </summary>
    public override void UpdatePanel() { }
    public override void HidePanel()
    {
        securityStation.attachedQueue.ActivateDeactivateQueueOverlay(false);
        base.HidePanel();
    }
    #endregion

    #region Space / Worker Management
    /// <summary>
    /// Applies the slider to acceptPAX, then calls DeskUI's ReloadObjectPanelPrefabChildren.
    /// </summary>
    private void ChangePAXSliderValue()
    {
        if (PAXValue == 1)
        {
            securityStation.acceptPAX = true;
        }
        else
        {
            securityStation.acceptPAX = false;
        }

        ReloadObjectPanelPrefabChildren();
    }
    private void ChangeEMPSliderValue()
    {
        if (EMPValue == 1)
        {
            securityStation.acceptEMP = true;
        }
        else
        {
            securityStation.acceptEMP = false;
        }

        ReloadObjectPanelPrefabChildren();
    }
    #endregion
}
