/*
 * Shows one cargo bay row with the flight number, direction and status, all uppercased. Initialize
 * caches the three text children and must run before SetContainerValues.
 */
using UnityEngine;
using UnityEngine.UI;

public class CargoBayContainerUI : MonoBehaviour {

    private Text flightNbrText;
    private Text directionText;
    private Text statusText;

    public void Initialize() {
        flightNbrText = transform.Find("FlightNbrText").GetComponent<Text>();
        directionText = transform.Find("DirectionText").GetComponent<Text>();
        statusText = transform.Find("StatusText").GetComponent<Text>();
    }

    public void SetContainerValues(string flightNbr, string direction, string status) {
        flightNbrText.text = flightNbr.ToUpper();
        directionText.text = direction.ToUpper();
        statusText.text = status.ToUpper();
    }

}
