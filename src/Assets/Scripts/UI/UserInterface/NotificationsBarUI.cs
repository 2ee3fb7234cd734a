/*
 * Runs the three notification buttons on the main game bar, one each for generic, contract and
 * operations notifications. Each click asks UIController to toggle the notifications panel for its
 * type. ToggleButtonZoomEffect starts or stops a bubble effect on the chosen button, and
 * SetButtonColor recolours that button by message severity. For Unspecified, SetButtonColor
 * restores the colours read from the generic button in Awake. Both public methods pick their
 * button through the shared tempButton field, so Awake must have run before either is called.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;
using static Enums;

/// <summary> UI Popups for the main game window </summary>
public class NotificationsBarUI : MonoBehaviour
{
    #region Fields
    Button genericNotificationsButton;
    Button contractsAndReportsButton;
    Button operationsAndIncidentsButton;

    /// <summary>
    /// Read from the generic button only, and used as the default colours for all three buttons.
    /// </summary>
    private Color originalButtonColorNormal;
    private Color originalButtonColorHighlighted;
    private Color originalButtonColorPressed;

    /// <summary>
    /// Set by the switch in each public method. A notification type outside the three cases leaves
    /// the button from the previous call, or null before any call.
    /// </summary>
    private Button tempButton;
    #endregion

    #region Startup
    private void Awake()
    {
        // The child names must match the hierarchy exactly as spelled here, including
        // "GenericNotifiactionsButton".
        genericNotificationsButton = transform.Find("GenericNotifiactionsButton").GetComponent<Button>();
        contractsAndReportsButton = transform.Find("ContractsAndReportsButton").GetComponent<Button>();
        operationsAndIncidentsButton = transform.Find("OperationsAndIncidentsButton").GetComponent<Button>();
        genericNotificationsButton.onClick.AddListener(() => { UIController.Instance.ToggleNotificationsPanel(Enums.NotificationType.Generic); });
        contractsAndReportsButton.onClick.AddListener(() => { UIController.Instance.ToggleNotificationsPanel(Enums.NotificationType.Contract); });
        operationsAndIncidentsButton.onClick.AddListener(() => { UIController.Instance.ToggleNotificationsPanel(Enums.NotificationType.Operations); });

        // Load original color scheme
        originalButtonColorNormal = genericNotificationsButton.colors.normalColor;
        originalButtonColorHighlighted = genericNotificationsButton.colors.highlightedColor;
        originalButtonColorPressed = genericNotificationsButton.colors.pressedColor;
    }
    #endregion

    #region Display Methods
    /// <summary> Turns the bubble effect of the notification button on or off </summary>
    public void ToggleButtonZoomEffect(bool status, Enums.NotificationType notificationType)
    {
        switch (notificationType)
        {
            // Generic notification
            case Enums.NotificationType.Generic:
                tempButton = genericNotificationsButton;
                break;
            // Contract notification
            case Enums.NotificationType.Contract:
                tempButton = contractsAndReportsButton;
                break;
            // Operations notification
            case Enums.NotificationType.Operations:
                tempButton = operationsAndIncidentsButton;
                break;
        }

        if (status)
        {
            // The isEnabled checks mean a request for the state the effect is already in does
            // nothing, so the effect is not restarted or stopped twice. When it does start,
            // EnableBubbleEffect gets 0.1f and 3 exactly as written.
            if (!tempButton.GetComponent<BubbleEffectHandler>().isEnabled)
            {
                tempButton.GetComponent<BubbleEffectHandler>().EnableBubbleEffect(0.1f, 3);
            }
        }
        else
        {
            if (tempButton.GetComponent<BubbleEffectHandler>().isEnabled)
            {
                tempButton.GetComponent<BubbleEffectHandler>().DisableBubbleEffect();
            }
        }
    }

    /// <summary> Sets the colors of the button for the given notification type, depending on the message severity </summary>
    public void SetButtonColor(Enums.NotificationType notificationType, Enums.MessageSeverity messageSeverity)
    {
        switch (notificationType)
        {
            // Generic notification
            case Enums.NotificationType.Generic:
                tempButton = genericNotificationsButton;
                break;
            // Contract notification
            case Enums.NotificationType.Contract:
                tempButton = contractsAndReportsButton;
                break;
            // Operations notification
            case Enums.NotificationType.Operations:
                tempButton = operationsAndIncidentsButton;
                break;
        }

        // ColorBlock is a struct, so this is a copy, and the edits only take effect when it is
        // assigned back at the end.
        ColorBlock cb = tempButton.colors;

        switch (messageSeverity)
        {
            case Enums.MessageSeverity.Unspecified:
                // Unspecified restores the colours saved in Awake, undoing any earlier severity
                // colour.
                cb.normalColor = originalButtonColorNormal;
                cb.highlightedColor = originalButtonColorHighlighted;
                cb.pressedColor = originalButtonColorPressed;
                break;
            case Enums.MessageSeverity.Low:
                // Each severity colour is used for both the normal and the pressed state. The
                // highlight is made by passing the colour and 1.25f to
                // Utils.GetBrigthnessAdjustedColorByPercentage.
                cb.normalColor = Singleton<DataPlaceholderColors>.Instance.flatGreenColor;
                cb.highlightedColor = Utils.GetBrigthnessAdjustedColorByPercentage(Singleton<DataPlaceholderColors>.Instance.flatGreenColor, 1.25f);
                cb.pressedColor = Singleton<DataPlaceholderColors>.Instance.flatGreenColor;
                break;
            case Enums.MessageSeverity.Medium:
                cb.normalColor = Singleton<DataPlaceholderColors>.Instance.flatOrangeColor;
                cb.highlightedColor = Utils.GetBrigthnessAdjustedColorByPercentage(Singleton<DataPlaceholderColors>.Instance.flatOrangeColor, 1.25f);
                cb.pressedColor = Singleton<DataPlaceholderColors>.Instance.flatOrangeColor;
                break;
            case Enums.MessageSeverity.High:
                cb.normalColor = Singleton<DataPlaceholderColors>.Instance.flatRedColor;
                cb.highlightedColor = Utils.GetBrigthnessAdjustedColorByPercentage(Singleton<DataPlaceholderColors>.Instance.flatRedColor, 1.25f);
                cb.pressedColor = Singleton<DataPlaceholderColors>.Instance.flatRedColor;
                break;
            // Critical uses the same red colours as High, so the two severities look alike.
            case Enums.MessageSeverity.Critical:
                cb.normalColor = Singleton<DataPlaceholderColors>.Instance.flatRedColor;
                cb.highlightedColor = Utils.GetBrigthnessAdjustedColorByPercentage(Singleton<DataPlaceholderColors>.Instance.flatRedColor, 1.25f);
                cb.pressedColor = Singleton<DataPlaceholderColors>.Instance.flatRedColor;
                break;
        }

        // A severity outside the listed cases leaves the copy unchanged, so this line just
        // reassigns the button's current colours.
        tempButton.colors = cb;
    }
    #endregion
}
