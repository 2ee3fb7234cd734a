/*
 * Fills a management dashboard with five small displays: unread email count, clock and weather,
 * hourly budget, airport statistics with approval ratings, and a short list of operations
 * notifications. InitializePanel must run first, because it looks up each child widget by its
 * hierarchy name, caches it in a field and then activates the panel. Every later update reads
 * those fields. LoadPanel and UpdatePanel pull fresh values from singleton controllers and
 * repositories on each call. Nothing is kept between refreshes except the notification container
 * objects, which are reused when their notification appears again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class DashboardPanelUI : ManagementPanelUI
{
    [Header("--- Dashboard Panel UI ---")]
    private Text welcomeText;

    private Button emailAppButton;
    private Text emailStatusText;

    private Transform weatherAppPanel;
    private Text timeText;
    private Text dateText;
    private Image currentStateIcon;
    private Text currentTemperatureText;
    private Text currentStateText;
    private Text airportNameText;
    private GameObject weatherAppConnectionStatus;

    private Transform budgetAppPanel;
    private Text incomeValueText;
    private Text outcomeValueText;
    private Text balanceValueText;

    private Transform dataAppPanel;
    private Text nbrOfEmployeesValueText;
    private Text nbrOfPassengersValueText;
    private Text nbrOfBaggageProcessedValueText;
    private Text nbrOfLandingAircraftsValueText;
    private Text nbrOfParkedAircraftsValueText;
    private Text nbrOfDepartingAircraftsValueText;
    private Text passengerApprovalRatingValueText;
    private Text airlineApprovalRatingValueText;
    private Text airportApprovalValueText;
    private Text generalAviationApprovalRatingValueText;
    private Image approvalRatingIconImage;

    private Transform operationsAppPanel;
    private Transform operationsDisplayContainerList;

    /// <summary>
    /// Prefab instantiated under the operations list for each Operations notification that has no
    /// container yet. It must carry a RectTransform and a NotificationContainerUI, because both are
    /// fetched right after instantiation.
    /// </summary>
    public GameObject notificationContainerPrefab;

    /// <summary>
    /// Scratch fields that the update methods and the padding helper overwrite on each call; they
    /// carry no meaning from one call to the next.
    /// </summary>
    private List<Notification> allNotificationsList;
    private int nbrOfUnreadEmails;
    private int numberLenght;
    private string returnString;
    private float averageApprovalRating;
    private GameObject tempNotificationContainer;
    private NotificationContainerUI tempNotificationContainerUI;

    /// <summary>
    /// Caches each widget by its exact child name. A renamed or missing child makes Find return
    /// null, and the following GetComponent call then throws, so these strings must match the
    /// hierarchy. This must run before LoadPanel or UpdatePanel, which use these fields without
    /// null checks.
    /// </summary>
    public void InitializePanel()
    {
        welcomeText = transform.Find("WelcomeText").GetComponent<Text>();

        emailAppButton = transform.Find("EmailAppPanel").GetComponent<Button>();
        emailStatusText = emailAppButton.transform.Find("EmailStatusText").GetComponent<Text>();
        // A click switches the main management panel to the email view.
        emailAppButton.onClick.AddListener(() => ManagementPanelController.Instance.SetMainPanel(Enums.ManagementPanelType.Email));
    
        weatherAppPanel = transform.Find("WeatherAppPanel").transform;
        #region Get all text-fields in Weather App Display
        timeText = weatherAppPanel.Find("TimeText").GetComponent<Text>();
        dateText = weatherAppPanel.Find("DateText").GetComponent<Text>();
        currentStateIcon = weatherAppPanel.Find("CurrentStateIcon").GetComponent<Image>();
        currentTemperatureText = weatherAppPanel.Find("CurrentTemperatureText").GetComponent<Text>();
        currentStateText = weatherAppPanel.Find("CurrentStateText").GetComponent<Text>();
        airportNameText = weatherAppPanel.Find("AirportNameText").GetComponent<Text>();
        weatherAppConnectionStatus = weatherAppPanel.Find("ConnectionStatus").gameObject;
        #endregion

        budgetAppPanel = transform.Find("BudgetAppPanel").transform;
        #region Get all text-fields in Budget App Display
        incomeValueText = budgetAppPanel.Find("IncomeDisplay").Find("IncomeValueText").GetComponent<Text>();
        outcomeValueText = budgetAppPanel.Find("OutcomeDisplay").Find("OutcomeValueText").GetComponent<Text>();
        balanceValueText = budgetAppPanel.Find("BalanceDisplay").Find("BalanceValueText").GetComponent<Text>();
        #endregion

        dataAppPanel = transform.Find("DataAppPanel").transform;
        #region Get all text-fields in Statistic App Display
        // GetComponentInChildren with true also searches inactive objects and returns the first
        // Text it finds in each display's subtree, so the value text must be that first Text.
        nbrOfEmployeesValueText = dataAppPanel.Find("EmployeesDisplay").GetComponentInChildren<Text>(true);
        nbrOfPassengersValueText = dataAppPanel.Find("PassengersDisplay").GetComponentInChildren<Text>(true);
        nbrOfBaggageProcessedValueText = dataAppPanel.Find("BaggageDisplay").GetComponentInChildren<Text>(true);
        nbrOfLandingAircraftsValueText = dataAppPanel.Find("LandingAircraftsDisplay").GetComponentInChildren<Text>(true);
        nbrOfParkedAircraftsValueText = dataAppPanel.Find("ParkedAircraftsDisplay").GetComponentInChildren<Text>(true);
        nbrOfDepartingAircraftsValueText = dataAppPanel.Find("DepartingAircraftsDisplay").GetComponentInChildren<Text>(true);

        Transform approvalRatingsFolder = dataAppPanel.Find("ApprovalRatings");
        airportApprovalValueText = approvalRatingsFolder.Find("Airport").Find("AirportRatingValueText").GetComponent<Text>();
        passengerApprovalRatingValueText = approvalRatingsFolder.Find("Passengers").Find("PassengersRatingValueText").GetComponent<Text>();
        airlineApprovalRatingValueText = approvalRatingsFolder.Find("Airlines").Find("AirlinesRatingValueText").GetComponent<Text>();
        generalAviationApprovalRatingValueText = approvalRatingsFolder.Find("GA").Find("GARatingValueText").GetComponent<Text>();

        approvalRatingIconImage = approvalRatingsFolder.Find("ApprovalRatingIconImage").GetComponent<Image>();
        #endregion

        operationsAppPanel = transform.Find("OperationsAppPanel").transform;
        #region Get all text-fields in Operations App Display
        operationsDisplayContainerList = operationsAppPanel.Find("OperationsDisplay").Find("ContainerList").transform;
        #endregion

        // The panel is activated only after every reference has been cached.
        gameObject.SetActive(true);
    }

    public void LoadPanel()
    {
        UpdatePanel();
    }

    /// <summary>
    /// Redraws all five displays one after another from live controller state, so calling it
    /// repeatedly just shows the current values.
    /// </summary>
    public void UpdatePanel()
    {
        welcomeText.text = "Welcome, " + GameDataController.Instance.GetUpdatedPlayerSessionProfileData().PlayerFullName + "!";
        UpdateEmailApp();
        UpdateWeatherApp();
        UpdateBudgetApp();
        UpdateStatisticsApp();
        UpdateOperationsApp();
    }

    

    /// <summary>
    /// Chooses the wording by count: zero or less gives the empty message, exactly 1 gives the
    /// singular form, and 3 gives "You have 3 unread messages.".
    /// </summary>
    private void UpdateEmailApp()
    {
        nbrOfUnreadEmails = EmailController.Instance.GetNbrOfUnreadEmails();

        if(nbrOfUnreadEmails <= 0)
            emailStatusText.text = "You have no unread messages.";
        else if(nbrOfUnreadEmails == 1)
            emailStatusText.text = "You have " + nbrOfUnreadEmails + " unread message.";
        else
            emailStatusText.text = "You have " + nbrOfUnreadEmails + " unread messages.";
    }

    private void UpdateWeatherApp()
    {
        // Without a weather station, the connection-status overlay is shown and dashes replace the
        // live data. The temperature placeholder still takes its unit label from the current
        // weather, so it shows the chosen unit.
        if (AirportController.Instance.hasWeatherStation)
        {
            weatherAppConnectionStatus.SetActive(false);

            // Time and date come from the in-game world time, in the current culture's short
            // formats, not from the system clock.
            timeText.text = TimeController.Instance.GetCurrentWorldTime().ToShortTimeString();
            dateText.text = TimeController.Instance.GetCurrentWorldTime().ToShortDateString();
            currentStateIcon.sprite = WeatherController.Instance.GetCurrentWeatherIconSprite();
            currentTemperatureText.text = WeatherController.Instance.GetCurrentWeatherData().TemperatureAsString;
            currentStateText.text = WeatherController.Instance.GetCurrentWeather().actualWeatherData.weatherCondition.ToString();
            airportNameText.text = GameDataController.Instance.GetUpdatedPlayerSessionProfileData().playerAirport.airportName.ToUpper();
        }
        else 
        {
            weatherAppConnectionStatus.SetActive(true);

            timeText.text = "--:--";
            dateText.text = "----------";
            currentStateIcon.sprite = DataPlaceholder.Instance.questionMarkIcon;
            currentTemperatureText.text = "--.- " + WeatherController.Instance.GetCurrentWeather().actualWeatherData.CurrentTemperatureFormat;
            currentStateText.text = "----------";
            airportNameText.text = "----------";
        }
    }

    private void UpdateBudgetApp()
    {
        // "N0" prints group separators and no decimals for the current culture, so an hourly
        // income of 12345.6 shows as 12,346 under an English culture.
        incomeValueText.text = EconomyController.Instance.GetEconomyData().hourlyIncome.ToString("N0");
        outcomeValueText.text = EconomyController.Instance.GetEconomyData().hourlyExpenses.ToString("N0");
        balanceValueText.text = EconomyController.Instance.GetEconomyData().hourlyBalance.ToString("N0");
    }

    private void UpdateStatisticsApp()
    {
        nbrOfEmployeesValueText.text = StatisticsRepository.Instance.nbrOfCurrentTotalEmployees.ToString("N0");
        nbrOfPassengersValueText.text = StatisticsRepository.Instance.nbrOfCurrentTotalPassengers.ToString("N0");
        nbrOfBaggageProcessedValueText.text = "0";
        nbrOfLandingAircraftsValueText.text = StatisticsRepository.Instance.NbrOfArrivingAircrafts.ToString("N0");
        nbrOfParkedAircraftsValueText.text = StatisticsRepository.Instance.NbrOfParkedAircrafts.ToString("N0");
        nbrOfDepartingAircraftsValueText.text = StatisticsRepository.Instance.NbrOfDepartingAircrafts.ToString("N0");

        // Each rating is treated as a 0–100 value. Dividing by 100 gives the 0–1 fraction for the
        // red-to-green colour blend, and "f1" prints one decimal, so 85 shows as "85.0 %".
        passengerApprovalRatingValueText.color = Utils.BrightRedToGreenLerp((StatisticsRepository.Instance.PassengerApprovalRating / 100f));
        passengerApprovalRatingValueText.text = StatisticsRepository.Instance.PassengerApprovalRating.ToString("f1") + " %";
        airlineApprovalRatingValueText.color = Utils.BrightRedToGreenLerp((StatisticsRepository.Instance.AirlineApprovalRating / 100f));
        airlineApprovalRatingValueText.text = StatisticsRepository.Instance.AirlineApprovalRating.ToString("f1") + " %";
        airportApprovalValueText.color = Utils.BrightRedToGreenLerp((StatisticsRepository.Instance.AirportApprovalRating / 100f));
        airportApprovalValueText.text = StatisticsRepository.Instance.AirportApprovalRating.ToString("f1") + " %";
        generalAviationApprovalRatingValueText.color = Utils.BrightRedToGreenLerp((StatisticsRepository.Instance.GAApprovalRating / 100f));
        generalAviationApprovalRatingValueText.text = StatisticsRepository.Instance.GAApprovalRating.ToString("f1") + " %";



        // Plain unweighted mean of the four ratings; for example, 70, 50, 90 and 30 average to 60.
        averageApprovalRating = (StatisticsRepository.Instance.PassengerApprovalRating + StatisticsRepository.Instance.AirlineApprovalRating
            + StatisticsRepository.Instance.AirportApprovalRating + StatisticsRepository.Instance.GAApprovalRating) / 4f;

        // Five 20-point bands pick smiley sprites 0 to 4, so an average of 60 lands in index 2 and
        // is shown in orange. The two lowest bands share red and the two highest share green, and
        // smileyIconSprites needs at least five entries.
        if (averageApprovalRating <= 20f)
        {
            approvalRatingIconImage.sprite = DataPlaceholder.Instance.smileyIconSprites[0];
            approvalRatingIconImage.color = DataPlaceholderColors.Instance.flatRedColor;
        }
        else if (averageApprovalRating > 20f && averageApprovalRating <= 40f)
        {
            approvalRatingIconImage.sprite = DataPlaceholder.Instance.smileyIconSprites[1];
            approvalRatingIconImage.color = DataPlaceholderColors.Instance.flatRedColor;
        }
        else if (averageApprovalRating > 40f && averageApprovalRating <= 60f)
        {
            approvalRatingIconImage.sprite = DataPlaceholder.Instance.smileyIconSprites[2];
            approvalRatingIconImage.color = DataPlaceholderColors.Instance.flatOrangeColor;
        }
        else if (averageApprovalRating > 60f && averageApprovalRating <= 80f)
        {
            approvalRatingIconImage.sprite = DataPlaceholder.Instance.smileyIconSprites[3];
            approvalRatingIconImage.color = DataPlaceholderColors.Instance.flatGreenColor;
        }
        else if (averageApprovalRating > 80f)          
        {
            approvalRatingIconImage.sprite = DataPlaceholder.Instance.smileyIconSprites[4];
            approvalRatingIconImage.color = DataPlaceholderColors.Instance.flatGreenColor;
        }
    }

    /// <summary>
    /// Shows up to five Operations notifications, in the order the collection's Values yields them.
    /// Null entries and other notification types are skipped and do not count toward the five.
    /// </summary>
    private void UpdateOperationsApp()
    {
        //Notifications

        allNotificationsList = NotificationsController.Instance.allNotifications.Values.ToList();

        for (int i = 0, shown = 0; i < allNotificationsList.Count; i++)
        {
            // The check comes before the increment, so the loop stops after the fifth notification
            // has been handled.
            if(shown > 4)
                break;

            if(allNotificationsList[i] == null)
                continue;

            if (allNotificationsList[i].notificationType != Enums.NotificationType.Operations)
                continue;

            shown++;
            // When a container already holds this exact notification it is reused, so repeated
            // refreshes update entries instead of duplicating them.
            tempNotificationContainer = GetNotificationContainerByNotification(allNotificationsList[i]);

            if (tempNotificationContainer == null)
            {
                tempNotificationContainer = Instantiate(notificationContainerPrefab, operationsDisplayContainerList);
                tempNotificationContainer.GetComponent<RectTransform>().localScale = Vector3.one;
                // Keeps the prefab's width but sets the height to 75 units.
                tempNotificationContainer.GetComponent<RectTransform>().sizeDelta = new Vector2(tempNotificationContainer.GetComponent<RectTransform>().sizeDelta.x, 75f);
                tempNotificationContainerUI = tempNotificationContainer.GetComponent<NotificationContainerUI>();
                // The container is initialized before SetContainerValues fills it.
                tempNotificationContainerUI.InititializeContainer();
                tempNotificationContainerUI.SetContainerValues(allNotificationsList[i], false);
            }
            else
            {
                tempNotificationContainer.GetComponent<NotificationContainerUI>().SetContainerValues(allNotificationsList[i], false);
            }     
        }

        // Removes containers whose notification reference has become null. Unity defers Destroy to
        // the end of the frame, so childCount and the child indices stay stable while this loop
        // runs.
        for(int i = 0; i < operationsDisplayContainerList.childCount; i++)
        {
            if (operationsDisplayContainerList.GetChild(i).GetComponent<NotificationContainerUI>().currentNotification == null)
                Destroy(operationsDisplayContainerList.GetChild(i).gameObject);
        }

    }

    /// <summary>
    /// Searches the list's children linearly and compares by reference, returning null when no
    /// child holds the notification. Each child needs a NotificationContainerUI, or GetComponent
    /// returns null and reading currentNotification throws.
    /// </summary>
    private GameObject GetNotificationContainerByNotification(Notification inputNotification)
    {
        for (int i = 0; i < operationsDisplayContainerList.childCount; i++)
        {
            if (operationsDisplayContainerList.GetChild(i).GetComponent<NotificationContainerUI>().currentNotification == inputNotification)
            {
                return operationsDisplayContainerList.GetChild(i).gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// Left-pads a number with zeros to nbrOfZeros characters, so (7, 3) gives "007". If the number
    /// already has that many digits or more, the loop runs zero times and the digits come back as
    /// they are.
    /// </summary>
    private string ConvertToZeroString(int number, int nbrOfZeros)
    {
        numberLenght = number.ToString().Length;
        returnString = string.Empty;

        for (int i = 0; i < (nbrOfZeros - numberLenght); i++)
        {
            returnString = returnString + "0";
        }

        return returnString + number.ToString();
    }
}
