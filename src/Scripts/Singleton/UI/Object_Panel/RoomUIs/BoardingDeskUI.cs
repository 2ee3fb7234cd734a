/*
 * Drives the object panel for a boarding desk. It shows the flight the desk is currently boarding,
 * or else the next flight boarding at the desk's assigned stand, with airline, destination, time
 * and boarding status. A notice with the current weather scrolls across a banner in a coroutine
 * started by LoadDisplay. When no usable flight exists, the flight fields are hidden and an error
 * text is shown. LoadDisplay stores the desk and turns its queue overlay on, and HidePanel turns
 * the overlay off, so HidePanel needs a prior LoadDisplay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BoardingDeskUI : DeskUI
{
    private BoardingDeskController boardingDesk;

    //FLIGHT DISPLAY
    private Transform currentFlightDisplay;
    private Image airlineLogo;
    private Text airlineNameText;
    private Text flightNbrText;
    private Text destinationText;
    private Text departureTimeText;
    private Text classText;
    private Text statusText;

    //MESSAGE BANNER
    private Transform messageBanner;
    private Text messageText;
    private RectTransform messageTextRect;
    /// <summary>
    /// Resting position of the scrolling text, captured once in Initialize and used as the reset
    /// point after each pass.
    /// </summary>
    private Vector3 startRectPosition;

    //NO FLIGHT ASSOCIATED TEXT
    private Text errorText;

    //HELPER VARIABLES
    private CommercialFlightModel nextOrCurrentFlight;
    private System.TimeSpan span;
    private WeatherData currentWeatherData;
    private AirlineModel airline;
    /// <summary>
    /// Tracks the display state so UpdatePanel toggles the flight fields only when the state
    /// actually changes.
    /// </summary>
    private bool currentFlightDisplayActive;

    public override void Initialize()
    {
        base.Initialize();

        currentFlightDisplay = transform.Find("CurrentFlightDisplay");

        airlineLogo = currentFlightDisplay.Find("AirlineBanner").Find("AirlineLogo").GetComponent<Image>();
        airlineNameText = currentFlightDisplay.Find("AirlineBanner").Find("AirlineNameText").GetComponent<Text>();
        flightNbrText = currentFlightDisplay.Find("FlightNbrText").GetComponent<Text>();
        destinationText = currentFlightDisplay.Find("DestinationText").GetComponent<Text>();
        departureTimeText = currentFlightDisplay.Find("DepartureTimeText").GetComponent<Text>();
        classText = currentFlightDisplay.Find("ClassText").GetComponent<Text>();
        statusText = currentFlightDisplay.Find("StatusText").GetComponent<Text>();


        messageBanner = currentFlightDisplay.Find("MessageBanner");
        messageText = messageBanner.Find("MessageText").GetComponent<Text>();
        messageTextRect = messageText.GetComponent<RectTransform>();

        startRectPosition = messageTextRect.localPosition;

        errorText = currentFlightDisplay.Find("ErrorText").GetComponent<Text>();

        // The panel starts with the flight fields hidden and the error text shown.
        ActivateDeactivateCurrentFlightDisplay(false);
    }

    public void LoadDisplay(BoardingDeskController boardingDesk)
    {
        base.LoadDisplay(boardingDesk);

        ObjectPanelUI.Instance.Width = 0f;

        this.boardingDesk = boardingDesk;

        boardingDesk.attachedQueue.ActivateDeactivateQueueOverlay(true);

        // The fields are filled before the panel becomes visible.
        UpdatePanel();

        gameObject.SetActive(true);

        StartCoroutine(ScrollPanelMessageText());
    }

    public override void UpdatePanel()
    {
        base.UpdatePanel();

        //Get current weather
        currentWeatherData = WeatherController.Instance.GetCurrentWeatherData();

        messageText.text = "NOTICE: BAGGAGE SHOULD NOT EXCEED MAXIMUM ALLOWED LIMITS. ••• TODAYS WEATHER: " + currentWeatherData.weatherCondition + " " + currentWeatherData.TemperatureAsString + ", " + currentWeatherData.WindSpeedMetricAsString.ToUpper() + ", " + currentWeatherData.PrecipitationPercentageChanceAsString + " CHANCE OF RAIN.";

        // The desk's own flight is used only while it is activated, allocated, not canceled and
        // not completed; otherwise the next boarding flight for the desk's assigned stand is
        // looked up.
        if (boardingDesk.CurrentFlight != null && boardingDesk.CurrentFlight.isActivated && boardingDesk.CurrentFlight.isAllocated && !boardingDesk.CurrentFlight.isCanceled && !boardingDesk.CurrentFlight.isCompleted)
        {
            nextOrCurrentFlight = boardingDesk.CurrentFlight;
        }
        else
        {
            nextOrCurrentFlight = (AirTrafficController.Instance.GetNextBoardingFlightByStand(boardingDesk.assignedStandReferenceID));
        }

        if (nextOrCurrentFlight != null)
        {
            if (!currentFlightDisplayActive)
            {
                ActivateDeactivateCurrentFlightDisplay(true);
            }

            airline = nextOrCurrentFlight.GetAirline();

            //SAFETY CHECK - ERRORS WERE OCCURING, LIKE FLIGHT WAS BEING COMPLETED BEFORE THIS METHOD CALLED, SO WE WILL CHECK IN CASE IT MISSED THE CHECK
            //OR OTHER ISSUES
            if (airline == null || nextOrCurrentFlight.isCompleted || (nextOrCurrentFlight.BoardingOpenTime.Add(nextOrCurrentFlight.boardingDuration)).AddHours(2) < TimeController.Instance.GetCurrentContinuousTime())
            {
                ActivateDeactivateCurrentFlightDisplay(false);
                return;
            }

            airlineLogo.gameObject.SetActive(true);
            airlineLogo.sprite = DataPlaceholder.GetAirlineLogo(airline.businessName);
            airlineNameText.text = airline.businessName.ToUpper();
            flightNbrText.text = nextOrCurrentFlight.departureFlightNbr;
            destinationText.text = nextOrCurrentFlight.departureRoute.toAirport.city.cityName + " (" + nextOrCurrentFlight.departureRoute.toAirport.airportIATACode + ")";

            //LETS COUNT HOURS
            if (nextOrCurrentFlight.BoardingOpenTime.Hour < 10)
            {
                departureTimeText.text = "0" + nextOrCurrentFlight.BoardingOpenTime.Hour + ":";
            }
            else
            {
                departureTimeText.text = nextOrCurrentFlight.BoardingOpenTime.Hour.ToString() + ":";
            }


            //LETS COUNT MINUTES
            if (nextOrCurrentFlight.BoardingOpenTime.Minute < 10)
            {
                departureTimeText.text += "0" + nextOrCurrentFlight.BoardingOpenTime.Minute;
            }
            else
            {
                departureTimeText.text += nextOrCurrentFlight.BoardingOpenTime.Minute;
            }

            classText.text = "Economy";

            if (!nextOrCurrentFlight.isBoarding)
            {
                statusText.text = "BOARDING OPENS AT " + Utils.GetTimeBasedOnUnitSystem(nextOrCurrentFlight.BoardingOpenTime, GameController.Instance.gameSettings.amPM);
            }
            else if (nextOrCurrentFlight.isBoarding)
            {
                statusText.text = "NOW BOARDING";
            }

            // Checked last, so a closed boarding overrides either earlier status and shows the
            // closing time, open time plus duration.
            if (nextOrCurrentFlight.boardingClosed)
            {
                statusText.text = "BOARDING CLOSED AT " + Utils.GetTimeBasedOnUnitSystem(nextOrCurrentFlight.BoardingOpenTime.Add(nextOrCurrentFlight.boardingDuration), GameController.Instance.gameSettings.amPM);
            }

        }
        else if (currentFlightDisplayActive)
        {
            // With no flight found, the fields are hidden once and stay hidden until a flight
            // appears.
            ActivateDeactivateCurrentFlightDisplay(false);
        }
    }

    public void SetBoardingDeskName()
    {
        // The connected stand's name takes priority over the desk's own name.
        if (boardingDesk.ConnectedStand != null)
        {
            ObjectPanelUI.Instance.SetObjectNameInputField(boardingDesk.ConnectedStand.ObjectName);
        }
        else
        {
            ObjectPanelUI.Instance.SetObjectNameInputField(boardingDesk.ObjectName);
        }
    }

    public override void HidePanel()
    {
        StopCoroutine(ScrollPanelMessageText());

        boardingDesk.attachedQueue.ActivateDeactivateQueueOverlay(false);

        base.HidePanel();
    }

    private void ActivateDeactivateCurrentFlightDisplay(bool status)
    {
        airlineLogo.gameObject.SetActive(status);
        airlineNameText.gameObject.SetActive(status);
        flightNbrText.gameObject.SetActive(status);
        destinationText.gameObject.SetActive(status);
        departureTimeText.gameObject.SetActive(status);
        classText.gameObject.SetActive(status);
        statusText.gameObject.SetActive(status);

        currentFlightDisplayActive = status;


        // The error text is always the opposite of the flight fields: it shows exactly when they
        // are hidden.
        if (status)
        {
            errorText.gameObject.SetActive(false);
        }
        else
        {
            errorText.gameObject.SetActive(true);
        }
    }

    public IEnumerator ScrollPanelMessageText()
    {
        // Each run starts at a random x between -450 and the resting x, then moves left 0.5 units
        // per fixed update and jumps back to the resting position after passing -450.
        messageTextRect.localPosition = new Vector3(Utils.RandomRangeF(-450, startRectPosition.x), messageTextRect.localPosition.y, messageTextRect.localPosition.z);

        while (true)
        {
            messageTextRect.localPosition = new Vector3(messageTextRect.localPosition.x - 0.5f, messageTextRect.localPosition.y, messageTextRect.localPosition.z);

            if (messageTextRect.localPosition.x < -450)
            {
                messageTextRect.localPosition = startRectPosition;
            }

            yield return new WaitForFixedUpdate();
        }

    }

}
