/*
 * Drives the info panel for a selected check-in desk, layered on the DeskUI base class. Initialize
 * caches the flight-display fields and then hides them. LoadDisplay binds the desk, turns on its
 * queue overlay, fills the panel and starts a coroutine that scrolls a weather banner. UpdatePanel
 * refreshes the schedule, the banner text and the current departure details. HidePanel stops the
 * scroller and turns the overlay back off. Both the details view and each schedule row are shown
 * or hidden by comparing check-in closing time, opening time plus duration, against the game
 * clock.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

/// <summary>
/// The UI controller for the check-in desk
/// </summary>
public class CheckInDeskUI : DeskUI
{
	#region Properties

	#region References to connected objects
	CheckInDeskController checkInDesk;
	#endregion
	#region References to UI elements
	Transform scheduleList;
	Transform currentFlightDisplay;
	Image airlineLogo;
	Text airlineNameText;
	Text flightNbrText;
	Text destinationText;
	Text departureTimeText;
	Text classText;
	Text statusText;
	/// <summary>
	/// Tracks whether the detail fields are visible, so UpdatePanel only toggles them when the
	/// state actually changes.
	/// </summary>
	bool currentFlightDisplayActive;
	Transform messageBanner;
	Text messageText;
	RectTransform messageTextRect;
	/// <summary>
	/// The banner's resting position, captured at init; the scroller snaps back here when the text
	/// runs off the left edge.
	/// </summary>
	Vector3 startRectPosition;
	Text errorText;
	/// <summary>
	/// The handle of the running scroll coroutine, so it can be stopped before a restart and on
	/// hide.
	/// </summary>
	Coroutine scrollCoroutine;
	#endregion
	#region Checkin generation
	public GameObject checkInScheduleContainer;
	CheckInScheduleContainerUI containerUI;
	/// <summary>
	/// Holds closing time minus current game time; negative values mean check-in should already
	/// have closed.
	/// </summary>
	TimeSpan span;
	CommercialFlightModel currentFlight;
	WeatherData currentWeatherData;
	AirlineModel airline;
	#endregion

	#endregion

	#region Core

	/// <summary>
	/// Initializes the script and its included references
	/// </summary>
	public override void Initialize()
	{
		base.Initialize();

		currentFlightDisplay = transform.Find("CurrentFlightDisplay").transform;
		airlineLogo = currentFlightDisplay.Find("AirlineBanner").Find("AirlineLogo").GetComponent<Image>();
		airlineNameText = currentFlightDisplay.Find("AirlineBanner").Find("AirlineNameText").GetComponent<Text>();
		flightNbrText = currentFlightDisplay.Find("FlightNbrText").GetComponent<Text>();
		destinationText = currentFlightDisplay.Find("DestinationText").GetComponent<Text>();
		departureTimeText = currentFlightDisplay.Find("DepartureTimeText").GetComponent<Text>();
		classText = currentFlightDisplay.Find("ClassText").GetComponent<Text>();
		statusText = currentFlightDisplay.Find("StatusText").GetComponent<Text>();
		messageBanner = currentFlightDisplay.Find("MessageBanner").transform;
		messageText = messageBanner.Find("MessageText").GetComponent<Text>();
		messageTextRect = messageText.GetComponent<RectTransform>();
		startRectPosition = messageTextRect.localPosition;
		errorText = currentFlightDisplay.Find("ErrorText").GetComponent<Text>();
		// Set to true before the hide call so that call records the hidden state the same way any
		// later toggle does.
		currentFlightDisplayActive = true;

		scheduleList = transform.Find("ScheduleDisplay").Find("ContainerList").Find("List").transform;

		// Hide current flight display by default
		ActivateDeactivateCurrentFlightDisplay(false);
	}

	/// <summary>
	/// Loads the check-in desk object information.
	/// </summary>
	/// <param name="checkInDesk">Check in desk controller.</param>
	public void LoadDisplay(CheckInDeskController checkInDesk)
	{
		base.LoadDisplay(checkInDesk);

		ObjectPanelUI.Instance.Width = 0f;

		this.checkInDesk = checkInDesk;

		// display queue overlay so player can change it
		checkInDesk.attachedQueue.ActivateDeactivateQueueOverlay(true);

		UpdatePanel();
		gameObject.SetActive(true);

		// The old scroller is stopped before a new one starts; with two running, each would shift
		// the text 0.5 per step and the banner would move twice as fast.
		if(scrollCoroutine != null)
			StopCoroutine(scrollCoroutine);
		scrollCoroutine = StartCoroutine(ScrollPanelMessageText());
	}

	/// <summary>
	/// Updates the info panel.
	/// </summary>
	public override void UpdatePanel()
	{
		base.UpdatePanel();

		GenerateCheckInScheduleContainers();

		currentWeatherData = WeatherController.Instance.GetCurrentWeatherData();

		// Update the panel message with the current weather
		messageText.text = "NOTICE: BAGGAGE SHOULD NOT EXCEED MAXIMUM ALLOWED LIMITS. ••• " +
		"TODAYS WEATHER: " + currentWeatherData.weatherCondition + " " + currentWeatherData.TemperatureAsString
		+ ", " + currentWeatherData.WindSpeedMetricAsString.ToUpper() + ", " + currentWeatherData.PrecipitationPercentageChanceAsString + " CHANCE OF RAIN.";

		// If there are no flights, hide the current flight display. If not, update the current flight display info
		if(checkInDesk.flightReferenceIDs.Count > 0)
		{
			// The details come from the desk's current flight ID. If that lookup fails the
			// activation, allocation or cancel checks, the detail fields stay in whatever state
			// they were in.
			currentFlight = AirTrafficController.Instance.GetFlightByReferenceIDAndType<CommercialFlightModel>(checkInDesk.currentFlightReferenceID);

			if(currentFlight != null)
			{
				if(currentFlight.isActivated && currentFlight.isAllocated)
				{
					if(!currentFlight.isCanceled && !currentFlight.isCompleted)
					{
						if(currentFlightDisplayActive == false)
							ActivateDeactivateCurrentFlightDisplay(true);

						airline = currentFlight.GetAirline();

						if(airline == null)
						{
							ActivateDeactivateCurrentFlightDisplay(false);
							return;
						}

						// Hides the details two hours after check-in closes: with opening at 08:00
						// and a 2h duration, closing is 10:00 and the details disappear once the
						// clock passes 12:00.
						if(currentFlight.isCompleted || currentFlight.CheckInOpenTime.Add(currentFlight.checkInDuration).AddHours(2) < TimeController.Instance.GetCurrentContinuousTime())
						{
							ActivateDeactivateCurrentFlightDisplay(false);
							return;
						}

						airlineLogo.gameObject.SetActive(true);
						airlineLogo.sprite = DataPlaceholder.GetAirlineLogo(airline.businessName);
						airlineNameText.text = airline.businessName.ToUpper();

						flightNbrText.text = currentFlight.departureFlightNbr;
						destinationText.text = currentFlight.departureRoute.toAirport.city.cityName + " (" + currentFlight.departureRoute.toAirport.airportIATACode + ")";

						// day + time
						if(currentFlight.departureTimeDT.Hour < 10)
							departureTimeText.text = "0" + currentFlight.departureTimeDT.Hour + ":";
						else
							departureTimeText.text = currentFlight.departureTimeDT.Hour + ":";

						if(currentFlight.departureTimeDT.Minute < 10)
							departureTimeText.text = departureTimeText.text + "0" + currentFlight.departureTimeDT.Minute;
						else
							departureTimeText.text = departureTimeText.text + currentFlight.departureTimeDT.Minute;

						// class
						classText.text = "Economy";

						// status
						if(!currentFlight.isCheckingIn)
							statusText.text = "CHECK-IN OPENS AT " + Utils.GetTimeBasedOnUnitSystem(currentFlight.CheckInOpenTime, GameController.Instance.gameSettings.amPM);
						else if(currentFlight.isCheckingIn)
							statusText.text = "CHECK-IN OPEN";

						// Checked after the open/opens-at status, so a closed check-in always
						// overrides that text with its closing time.
						if(currentFlight.checkinClosed)
							statusText.text = "CHECK-IN CLOSED AT " + Utils.GetTimeBasedOnUnitSystem(currentFlight.CheckInOpenTime.Add(currentFlight.checkInDuration), GameController.Instance.gameSettings.amPM);
					}
				}
			}
		}
		else if(currentFlightDisplayActive)
			ActivateDeactivateCurrentFlightDisplay(false);
	}

	/// <summary>
	/// Hides the panel.
	/// </summary>
	public override void HidePanel()
	{
		// The handle is cleared after stopping, so the next LoadDisplay does not try to stop a
		// finished coroutine.
		if(scrollCoroutine != null)
		{
			StopCoroutine(scrollCoroutine);
			scrollCoroutine = null;
		}

		checkInDesk.attachedQueue.ActivateDeactivateQueueOverlay(false);
		ConnectionLineHandler.Instance.ResetConnectionLine();

		base.HidePanel();
	}

	/// <summary>
	/// Activates / deactivates the current departure flight display
	/// </summary>
	/// <param name="status">Whether the display is shown.</param>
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

		// The error text is the inverse of the detail fields: it shows exactly when the flight
		// details are hidden.
		if(status)
			errorText.gameObject.SetActive(false);
		else
			errorText.gameObject.SetActive(true);
	}

	/// <summary>
	/// Scrolls the panel message text.
	/// </summary>
	/// <returns>The panel message text.</returns>
	public IEnumerator ScrollPanelMessageText()
	{
		// Reset to a random point
		messageTextRect.localPosition = new Vector3(Utils.RandomRangeF(-450, startRectPosition.x), messageTextRect.localPosition.y, messageTextRect.localPosition.z);

		// Moves the banner 0.5 units left on each physics step, so its speed follows the fixed
		// timestep. Past x = -450 it jumps back to its start position; the first position is
		// random so the text does not always begin at the same spot.
		while(true)
		{
			messageTextRect.localPosition = new Vector3(messageTextRect.localPosition.x - 0.5f, messageTextRect.localPosition.y, messageTextRect.localPosition.z);

			if(messageTextRect.localPosition.x < -450)
				messageTextRect.localPosition = startRectPosition;

			yield return new WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// Generates the check-in schedule containers.
	/// </summary>
	public void GenerateCheckInScheduleContainers()
	{
		// first destroy it all!
		DestroyContainers();

		foreach(CommercialFlightModel flight in AirTrafficController.Instance.GetFlightListByReferenceIDsAndType<CommercialFlightModel>(checkInDesk.flightReferenceIDs))
		{
			if(flight != null)
			{
				if(flight.isActivated && flight.isAllocated)
				{
					if(!flight.isCanceled && !flight.isCompleted)
					{
						// Rows are kept until six hours after check-in closes: a desk closing at
						// 10:00 shows at 15:59 (span -359 min) but not from 16:00 (span -360).
						span = flight.CheckInOpenTime.Add(flight.checkInDuration) - TimeController.Instance.GetCurrentContinuousTime();

						// Only generate check-in desk schedule containers that closed less than 6 hours ago
						if(span.TotalMinutes > -360)
						{
							GameObject instance = Instantiate(checkInScheduleContainer);
							containerUI = instance.GetComponent<CheckInScheduleContainerUI>();

							instance.GetComponent<RectTransform>().localScale = Utils.GetRectTransformCanvasSize();
							instance.transform.SetParent(scheduleList);

							containerUI.flightNbrText.text = flight.departureFlightNbr;
							containerUI.destinationText.text = flight.departureRoute.toAirport.airportIATACode;
							containerUI.timeText.text = flight.CheckInOpenTime.ToString("HH:mm");

							span = flight.CheckInOpenTime.Add(flight.checkInDuration) - TimeController.Instance.GetCurrentContinuousTime();

							// A flight that has not opened yet is also labelled CLOSED, because
							// only isCheckingIn is tested here.
							if(!flight.isCheckingIn)
							{
								containerUI.statusText.text = "CLOSED";
								containerUI.statusText.color = Color.red;
							}
							else if(flight.isCheckingIn)
							{
								containerUI.statusText.text = "OPEN";
								containerUI.statusText.color = Color.green;
							}

							// Delayed check in!
							if(span.TotalMinutes < 0 && flight.isCheckingIn)
							{
								containerUI.statusText.text = "DELAYED";
								containerUI.statusText.color = Color.yellow;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Destroys the containers.
	/// </summary>
	private void DestroyContainers()
	{
		// As Destroy waits until the end of the frame, childCount stays fixed while looping, so
		// each old row is removed even though new rows are added afterwards.
		for(int i = 0; i < scheduleList.childCount; i++)
		{
			Destroy(scheduleList.GetChild(i).gameObject);
		}
	}

	#endregion
}
