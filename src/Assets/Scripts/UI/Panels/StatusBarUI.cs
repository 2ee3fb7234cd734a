/*
 * Drives the status bar: game clock and season, time-speed buttons, funds and hourly balance, the
 * unread-mail counter, and the buttons that open the weather, flight schedule, GA and game menu
 * panels. InitializeBar looks up every child by name and wires the button listeners, so it must
 * run before any update call. LoadBar fills everything once. After that, TopPanelUI calls
 * UpdateBarBySecond on each game-minute tick and UpdateBarByHour on each hour. Values are pulled
 * from controller singletons on each call, not pushed in.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Diagnostics;
using System.Globalization;

public class StatusBarUI : MonoBehaviour
{
    // Time display
    Transform timeDisplay;
    Text timeText;
    Text weekdayText;
    Text dateText;
    Image seasonIcon;
    BubbleEffectHandler timeTextZoomInOutEffect;

    Transform timeControl;
    Button gameMenuButton;
    Button pauseTimeButton;
    Button normalTimeButton;
    Button doubleTimeButton;
    Button tripleTimeButton;
    /// <summary>
    /// Idle speed buttons use lightYellow and the active one uses yellow.
    /// </summary>
    public Color lightYellow;
    public Color yellow;
    bool pauseButtonPushed;

    // Money display
    Transform moneyDisplay;
    Text totalFundsText;
    Text hourlyBalanceText;
    /// <summary>
    /// Chosen in UpdateTotalFundsText from the sign of funds.
    /// </summary>
    Color persistentFundsColor;
    NumberFormatInfo numberFormat;

    // PanelButtons
    Transform panelButtons;
    Text unreadEmailsText;
    Image emailIcon;
    Color fadedEmailColor;
    Button emailButton;
    Button weatherButton;
    Button flightScheduleButton;
    Button gaButton;
    Image gaButtonOverlayImage;

    // NotificationsBar
    public NotificationsBarUI notificationsBar;


    WorldTime currentTime;
    int nbrOfUnreadEmails;

    public void InitializeBar()
    {
        // Time display
        timeDisplay = transform.Find("TimeDisplay");
        timeText = timeDisplay.Find("TimeText").GetComponent<Text>();
        weekdayText = timeDisplay.Find("WeekdayText").GetComponent<Text>();
        dateText = timeDisplay.Find("DateText").GetComponent<Text>();
        seasonIcon = timeDisplay.Find("SeasonIcon").GetComponent<Image>();
        timeTextZoomInOutEffect = timeDisplay.GetComponentInChildren<BubbleEffectHandler>();

        timeControl = transform.Find("TimeControl").transform;
        gameMenuButton = timeControl.Find("GameMenuButton").GetComponent<Button>();
        pauseTimeButton = timeControl.Find("PauseTimeButton").GetComponent<Button>();
        normalTimeButton = timeControl.Find("NormalTimeButton").GetComponent<Button>();
        doubleTimeButton = timeControl.Find("DoubleTimeButton").GetComponent<Button>();
        tripleTimeButton = timeControl.Find("TripleTimeButton").GetComponent<Button>();

        // Money display
        moneyDisplay = transform.Find("MoneyDisplay").transform;
        totalFundsText = moneyDisplay.Find("TotalFundsText").GetComponent<Text>();
        hourlyBalanceText = moneyDisplay.Find("HourlyBalanceText").GetComponent<Text>();

        // InvariantCulture's NumberFormatInfo is read-only, so it is cloned before the group
        // separator is set to a space.
        numberFormat = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
        numberFormat.NumberGroupSeparator = " ";

        // Panel buttons
        panelButtons = transform.Find("PanelButtons").transform;
        emailButton = panelButtons.Find("EmailButton").GetComponent<Button>();
        // GetComponentInChildren also searches the button itself, so these return the first Text
        // and Image found there. The icon's starting color is kept as the faded look for zero
        // unread mail.
        unreadEmailsText = emailButton.transform.GetComponentInChildren<Text>();
        emailIcon = emailButton.transform.GetComponentInChildren<Image>();
        fadedEmailColor = emailIcon.color;
        weatherButton = panelButtons.Find("WeatherButton").GetComponent<Button>();
        flightScheduleButton = panelButtons.Find("FlightScheduleButton").GetComponent<Button>();
        gaButton = panelButtons.Find("GAButton").GetComponent<Button>();
        gaButtonOverlayImage = gaButton.transform.Find("OverlayImage").GetComponent<Image>();

        notificationsBar = transform.Find("NotificationsBar").GetComponent<NotificationsBarUI>();

        // This check only logs; the listeners below are still wired.
        if (timeDisplay == null || timeText == null || weekdayText == null || dateText == null ||  timeTextZoomInOutEffect == null || timeControl == null ||
            gameMenuButton == null || pauseTimeButton == null || normalTimeButton == null || doubleTimeButton == null ||  tripleTimeButton == null ||
            moneyDisplay == null || totalFundsText == null || panelButtons == null || emailButton == null || unreadEmailsText == null || emailIcon == null || weatherButton == null ||
            flightScheduleButton == null || gaButton == null || notificationsBar == null || gaButtonOverlayImage == null)
        {
            UnityEngine.Debug.Log("Check connections in GameMenuPanelUI");
        }


        // Each listener forwards to a controller singleton; the bar itself holds no panel or time
        // state.
        gameMenuButton.onClick.AddListener(() =>
        {
            UIController.Instance.ToggleGameMenuPanel();
        });

        pauseTimeButton.onClick.AddListener(() =>
        {
            TimeController.Instance.StopTime();
        });

        normalTimeButton.onClick.AddListener(() =>
        {
            TimeController.Instance.NormalTime();
        });

        doubleTimeButton.onClick.AddListener(() =>
        {
            TimeController.Instance.DoubleTime();
        });

        tripleTimeButton.onClick.AddListener(() =>
        {
            TimeController.Instance.TripleTime();
            
        });

        emailButton.onClick.AddListener(() =>
        {
            // Opens the management panel, switches it to its Email page, then draws the inbox.
            UIController.Instance.ShowHideManagementPanel(true);
            ManagementPanelController.Instance.SetMainPanel(Enums.ManagementPanelType.Email);
            EmailPanelUI.Instance.DisplayInbox();
        });

        weatherButton.onClick.AddListener(() =>
        {
            UIController.Instance.ToggleWeatherPanel();
        });

        flightScheduleButton.onClick.AddListener(() =>
        {
            UIController.Instance.ToggleFlightSchedulePanel();
        });

        gaButton.onClick.AddListener(() =>
        {
            UIController.Instance.ToggleGAPanel();
        });
    }

    public void LoadBar()
    {
        // Runs both update paths so the bar is fully filled before the first minute or hour tick
        // arrives.
        UpdateBarBySecond();
        UpdateBarByHour();
    }

    /// <summary>
    /// TopPanelUI calls this on every game-minute notification.
    /// </summary>
    public void UpdateBarBySecond()
    {
        UpdateEmailIcon();
        UpdateTimeDisplay();
    }

    public void UpdateBarByHour()
    {
        // Funds and balance refresh only hourly and on load, unless a caller invokes these public
        // setters directly.
        UpdateHourlyBalance(EconomyController.Instance.GetEconomyData().hourlyBalance);
        UpdateTotalFundsText(EconomyController.Instance.GetEconomyData().funds);
    }

    public void UpdateEmailIcon()
    {
        nbrOfUnreadEmails = EmailController.Instance.GetNbrOfUnreadEmails();

        // With unread mail, the count is shown and the icon and number turn white. With none, they
        // take the faded color saved in InitializeBar and the text shows 0.
        if (nbrOfUnreadEmails > 0)
        {
            unreadEmailsText.text = nbrOfUnreadEmails.ToString();
            emailIcon.color = DataPlaceholder.Instance.whiteColor;
            unreadEmailsText.color = DataPlaceholder.Instance.whiteColor;
        }
        else
        {
            unreadEmailsText.text = "0";
            emailIcon.color = fadedEmailColor;
            unreadEmailsText.color = fadedEmailColor;
        }
    }

    void UpdateTimeDisplay()
    {
        currentTime = TimeController.Instance.GetCurrentWorldTime();

        // The weekday name is shortened with SafeSubstring from index 0 with 3, then uppercased
        // for the compact label.
        weekdayText.text = Utils.SafeSubstring(currentTime.Time.DayOfWeek.ToString(), 0,3).ToUpper();
        timeText.text = currentTime.FormattedTime;
        // For day 12 of year 2, the label reads DAY 12 (YEAR 2).
        dateText.text = "DAY " + currentTime.Day + " " + "(YEAR " + currentTime.Year + ")";
        seasonIcon.sprite = WeatherController.Instance.GetCurrentSeasonIcon();
    }

    public void UpdateTimeButtonColors()
    {
        // Pause takes precedence: the pause button turns bright red and every speed button goes
        // idle. Otherwise pause is idle and only the speed matching the current state turns
        // yellow.
        if (TimeController.Instance.GetCurrentTimeState() == Enums.TimeState.Pause)
        {
            pauseTimeButton.targetGraphic.color = DataPlaceholderColors.Instance.brightRedColor;
            normalTimeButton.targetGraphic.color = lightYellow;
            doubleTimeButton.targetGraphic.color = lightYellow;
            tripleTimeButton.targetGraphic.color = lightYellow;
        }
        else
        {
            pauseTimeButton.targetGraphic.color = lightYellow;
            normalTimeButton.targetGraphic.color = TimeController.Instance.GetCurrentTimeState() == Enums.TimeState.Normal ? yellow : lightYellow;
            doubleTimeButton.targetGraphic.color = TimeController.Instance.GetCurrentTimeState() == Enums.TimeState.Double ? yellow : lightYellow;
            tripleTimeButton.targetGraphic.color = TimeController.Instance.GetCurrentTimeState() == Enums.TimeState.Triple ? yellow : lightYellow;
        }
    }

    public void EnableDisableTimeTextZoomEffect(bool status)
    {
        // Calls before loading completes are ignored. When enabling, the size is reset before the
        // effect starts again.
        if (SaveLoadGameDataController.Instance.loadComplete == true)
        {
            if (status == true)
            {
                timeTextZoomInOutEffect.ResetSize();
                timeTextZoomInOutEffect.EnableBubbleEffect(0.1f, 2);
            }
            else
                timeTextZoomInOutEffect.DisableBubbleEffect();
        }
    }

    public void UpdateHourlyBalance(float newBalance)
    {
        // Hourly balance
        if (newBalance < 0)
        {
            hourlyBalanceText.text = "- $" + Mathf.Abs(newBalance).ToString("N0") + "/h";
            hourlyBalanceText.color = DataPlaceholderColors.Instance.brightRedColor;
        }
        else if (newBalance > 0)
        {
            hourlyBalanceText.text = "+ $" + newBalance.ToString("N0") + "/h";
            hourlyBalanceText.color = DataPlaceholderColors.Instance.brightGreenColor;
        }
        else
        {
            hourlyBalanceText.text = "+/- $0/h";
            hourlyBalanceText.color = Color.white;
        }
    }

    public void UpdateTotalFundsText(float funds)
    {
        // Skipped entirely while the UI is hidden, so the text keeps its last value until a call
        // arrives with the UI shown.
        if (UIController.showUI == true)
        {
            totalFundsText.text = "$" + funds.ToString("N0");

            // Negative funds show red; zero or more show white.
            if (funds < 0)
                persistentFundsColor = DataPlaceholderColors.Instance.brightRedColor;
            else if (funds >= 0)
                persistentFundsColor = DataPlaceholder.Instance.whiteColor;

            totalFundsText.color = persistentFundsColor;
        }
    }

    public void ToggleGAButtonColor(bool value)
    {
        // Bright green when on, grey when off.
        if (value)
            gaButton.targetGraphic.color = DataPlaceholderColors.Instance.brightGreenColor;
        else
            gaButton.targetGraphic.color = new Color32(100, 100, 100, 255);
    }

    public void SetGAOverlayImage(bool value)
    {
        // True shows a green check mark over the GA button; false just hides the overlay.
        if (value)
        {
            gaButtonOverlayImage.enabled = true;
            gaButtonOverlayImage.color = DataPlaceholderColors.Instance.brightGreenColor;
            gaButtonOverlayImage.sprite = DataPlaceholderUI.Instance.UICheckMark;
        }
        else
            gaButtonOverlayImage.enabled = false;
    }
}
