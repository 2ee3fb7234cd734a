/*
 * Shows one arrival flight at a baggage claim area: flight number, a three-letter origin, a status
 * icon and a time. Initialize must run before SetContainerValues, because the text fields are null
 * until then.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BaggageClaimAreaContainerUI : MonoBehaviour {

    private Text arrivalFlightNbrText;
    private Text fromText;
    private Image statusIconImage;
    private Text timeLeftText;

    public void Initialize() {
        arrivalFlightNbrText = transform.Find("ArrivalFlightNbrText").GetComponent<Text>();
        fromText = transform.Find("FromText").GetComponent<Text>();
        statusIconImage = transform.Find("StatusIcon").GetComponent<Image>();
        timeLeftText = transform.Find("TimeLeftText").GetComponent<Text>();
    }

    public void SetContainerValues(string flightNbr, string from, Sprite statusIcon, DateTime arrivalTime) {
        arrivalFlightNbrText.text = flightNbr.ToUpper();
        // Keeps at most the first three characters of the origin, uppercased. For example,
        // "london" becomes "LON".
        fromText.text = Utils.SafeSubstring(from, 0, 3).ToUpper();
        statusIconImage.sprite = statusIcon;
        // Displays the arrival time plus 30 minutes. For example, 14:10 is shown as 14:40 in short
        // time format.
        timeLeftText.text = arrivalTime.AddMinutes(30).ToShortTimeString();
    }
}
