/*
 * Caches the flight number, destination, time and status text children of a check-in schedule row
 * in Awake, through public fields that other code fills in.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckInScheduleContainerUI : MonoBehaviour {

    public Text flightNbrText;
    public Text destinationText;
    public Text timeText;
    public Text statusText;

    private void Awake() {
        flightNbrText = transform.Find("FlightNbrText").GetComponent<Text>();
        destinationText = transform.Find("DestinationText").GetComponent<Text>();
        timeText = transform.Find("TimeText").GetComponent<Text>();
        statusText = transform.Find("StatusText").GetComponent<Text>();
    }
}
