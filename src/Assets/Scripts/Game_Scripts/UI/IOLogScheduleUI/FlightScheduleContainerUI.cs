/*
 * Shows one flight schedule entry: number, destination, gate, time and status. SetText fills in
 * the child text references on first use, so it can be called without any separate setup step.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FlightScheduleContainerUI : MonoBehaviour {

    public Enums.TravelDirection flightDirection;

    private Text flightNbrText;
    private Text destinationText;
    private Text gateText;
    private Text timeText;
    private Text statusText;

    public string flightRef;

    /// <summary>
    /// Each reference is looked up only while it is still null, so repeated SetText calls search
    /// the hierarchy once.
    /// </summary>
    private void Initialize() {
        if (flightNbrText == null) {
            flightNbrText = transform.Find("FlightNbrText").GetComponent<Text>();
        }
        if (destinationText == null) {
            destinationText = transform.Find("DestinationText").GetComponent<Text>();
        }
        if (gateText == null) {
            gateText = transform.Find("GateText").GetComponent<Text>();
        }
        if (timeText == null) {
            timeText = transform.Find("TimeText").GetComponent<Text>();
        }
        if (statusText == null) {
            statusText = transform.Find("StatusText").GetComponent<Text>();
        }
    }

    public void SetText(string flightNbr, string destination, string gate, DateTime dateTime, string status, Color statusColor) {
        Initialize();
        flightNbrText.text = flightNbr;
        destinationText.text = destination;
        gateText.text = gate;
        // The time is formatted according to the game's amPM setting.
        timeText.text = Utils.GetTimeBasedOnUnitSystem(dateTime, Singleton<GameController>.Instance.gameSettings.amPM);
        statusText.text = status;

    }
}
