/*
 * Shows one ticket's destination in a set of Text children, or a not-found message instead. Awake
 * finds each child by name, so the object must contain CodeText, DestinationCityText,
 * DestinationIATACodeText, FlightNbrText, DateText and NotFoundText. SetValues and SetAsNotFound
 * switch the same children in opposite directions, so after either call only one of the two views
 * is visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class DestinationDisplayUI : MonoBehaviour
{
    private Text codeText;
    private Text destinationCityText;
    private Text destinationIATACodeText;
    private Text flightNbrText;
    private Text dateText;

    private GameObject notFoundText;

	// Use this for initialization
	void Awake ()
    {
        // transform.Find returns null for a missing child, and calling GetComponent on that null
        // then throws, so renaming a child breaks Awake.
        codeText = transform.Find("CodeText").GetComponent<Text>();
        destinationCityText = transform.Find("DestinationCityText").GetComponent<Text>();
        destinationIATACodeText = transform.Find("DestinationIATACodeText").GetComponent<Text>();
        flightNbrText = transform.Find("FlightNbrText").GetComponent<Text>();
        dateText = transform.Find("DateText").GetComponent<Text>();
        notFoundText = transform.Find("NotFoundText").gameObject;
	}

    // Public methods
    //----------------
        public void SetAsNotFound()
        {
            // Clear all
            codeText.text = string.Empty;
            destinationCityText.text = string.Empty;
            destinationIATACodeText.text = string.Empty;
            flightNbrText.text = string.Empty;
            dateText.text = string.Empty;

            codeText.gameObject.SetActive(false);
            destinationCityText.gameObject.SetActive(false);
            destinationIATACodeText.gameObject.SetActive(false);
            flightNbrText.gameObject.SetActive(false);
            dateText.gameObject.SetActive(false);

            notFoundText.gameObject.SetActive(true);
        }

        /// <summary>
        /// City, IATA code, flight number and date are read through ticket.route.toAirport and the
        /// ticket itself. ToShortDateString follows the current culture's short date format.
        /// </summary>
        public void SetValues(Ticket ticket)
        {
            // Set values
            codeText.text = "AB2";
            destinationCityText.text = ticket.route.toAirport.city.cityName;
            destinationIATACodeText.text = ticket.route.toAirport.airportIATACode;
            flightNbrText.text = ticket.flightNbr;
            dateText.text = ticket.travelDate.ToShortDateString();

            // Set as active
            codeText.gameObject.SetActive(true);
            destinationCityText.gameObject.SetActive(true);
            destinationIATACodeText.gameObject.SetActive(true);
            flightNbrText.gameObject.SetActive(true);
            dateText.gameObject.SetActive(true);

            notFoundText.gameObject.SetActive(false);
        }
}
