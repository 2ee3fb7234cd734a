/*
 * Fills a baggage tag with the destination airport, the owner's full name, the weight and the
 * asset's reference ID split into two parts. InitializeContainer must be called first, because
 * SetContainerValues writes into the fields it caches.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaggageTicketContainerUI : MonoBehaviour {

    private Text airportNameText;
    private Text airportServicesText;
    private Text fullNameText;
    private Text weightText;
    private Text upperCodeText;
    private Text desitnationIATACode;
    private Text lowerCodeText;

    public void InitializeContainer() {
        airportNameText = transform.Find("AirportNameText").GetComponent<Text>();
        airportServicesText = transform.Find("AirportServicesText").GetComponent<Text>();
        fullNameText = transform.Find("FullNameText").GetComponent<Text>();
        weightText = transform.Find("WeightText").GetComponent<Text>();
        upperCodeText = transform.Find("UpperCodeText").GetComponent<Text>();
        desitnationIATACode = transform.Find("DestinationIATACode").GetComponent<Text>();
        lowerCodeText = transform.Find("LowerCodeText").GetComponent<Text>();
    }

    /// <summary>
    /// Destination data comes from the ticket's route, while the owner and weight come from the
    /// transportable asset.
    /// </summary>
    public void SetContainerValues(TransportableAssetModel transportableAsset, Ticket passengerTicket) {
        airportNameText.text = passengerTicket.route.toAirport.airportName;
        // The owner is found through AirportController by the asset's owning parent reference ID,
        // and their PersonModel supplies the name.
        fullNameText.text = Singleton<AirportController>.Instance.GetPersonByReferenceID<PersonController>(transportableAsset.owningParentReferenceID).PersonModel.fullName;
        weightText.text = transportableAsset.weightKG + " KG";
        // The reference ID is shown in two parts: characters 0–7 here and characters 8–15 in the
        // lower code.
        upperCodeText.text = Utils.SafeSubstring(transportableAsset.referenceID, 0, 8);
        desitnationIATACode.text = passengerTicket.route.toAirport.airportIATACode;
        lowerCodeText.text = Utils.SafeSubstring(transportableAsset.referenceID, 8, 8);
    }

}
