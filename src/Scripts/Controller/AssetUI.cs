/*
 * Shows an info panel for one transportable asset and keeps its text in step with the asset's
 * model. Awake caches every child widget by name and wires the buttons, so it must run before
 * LoadPanel. LoadPanel binds the panel to an asset controller, resolves the owning person and
 * their tickets, fills the destination rows, sets which buttons are usable and shows the panel.
 * UpdatePanel then rewrites the text fields from the stored model and owner. MarkAssetForRemoval
 * acts on the asset that LoadPanel bound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class AssetUI : GenericObjectPanelUI
{
    /// <summary>
    /// Set only by LoadPanel; UpdatePanel hides the panel while this is still null.
    /// </summary>
    private TransportableAssetModel assetModel;
    private PersonController ownerPersonController;
    /// <summary>
    /// Holds tickets only when the owner is a passenger; otherwise it stays empty and every
    /// destination row shows as not found.
    /// </summary>
    private List<Ticket> ownerTickets;
    /// <summary>
    /// Filled in Awake in the fixed order Destination1, 2, 3, so row i always shows ticket i.
    /// </summary>
    private List<DestinationDisplayUI> destinationDisplays;
    private Transform assetDataDisplay;
    private Transform flightDataDisplay;
    private Transform interactionDisplay;
    private Text ownerValueText;
    private Text scannedValueText;
    private Text typeValueText;
    private Text contentValueText;
    private Text statusValueText;
    private Text numberCodeText;
    private Text flightNbrText;
    private Image airlineLogo;
    private Text dateText;
    private Text departureIATACodeText;
    private Button markAssetForRescueButton;
    private Button markAssetForRemovalButton;

    void Awake()
    {
        base.Awake();

        ownerTickets = new List<Ticket>();
        destinationDisplays = new List<DestinationDisplayUI>();
        // Children are found by exact name, so renaming one in the hierarchy makes Find return
        // null and the GetComponent call on it fail.
        destinationDisplays.Add(transform.Find("Destination1Display").GetComponent<DestinationDisplayUI>());
        destinationDisplays.Add(transform.Find("Destination2Display").GetComponent<DestinationDisplayUI>());
        destinationDisplays.Add(transform.Find("Destination3Display").GetComponent<DestinationDisplayUI>());

        assetDataDisplay = transform.Find("AssetDataDisplay").transform;
        flightDataDisplay = transform.Find("FlightDataDisplay").transform;
        interactionDisplay = transform.Find("InteractionDisplay").transform;

        ownerValueText = assetDataDisplay.Find("OwnerValueText").GetComponent<Text>();
        scannedValueText = assetDataDisplay.Find("ScannedValueText").GetComponent<Text>();
        typeValueText = assetDataDisplay.Find("TypeValueText").GetComponent<Text>();
        contentValueText = assetDataDisplay.Find("ContentValueText").GetComponent<Text>();
        statusValueText = assetDataDisplay.Find("StatusValueText").GetComponent<Text>();

        numberCodeText = flightDataDisplay.Find("NumberCodeText").GetComponent<Text>();
        flightNbrText = flightDataDisplay.Find("FlightNbrText").GetComponent<Text>();
        airlineLogo = flightDataDisplay.Find("AirlineLogo").GetComponent<Image>();
        dateText = flightDataDisplay.Find("DateText").GetComponent<Text>();
        departureIATACodeText = flightDataDisplay.Find("DepartureIATACodeText").GetComponent<Text>();

        markAssetForRescueButton = interactionDisplay.Find("MarkAssetForRescueButton").GetComponent<Button>();
        markAssetForRemovalButton = interactionDisplay.Find("MarkAssetForRemovalButton").GetComponent<Button>();

        markAssetForRescueButton.onClick.AddListener(() => { });
        markAssetForRemovalButton.onClick.AddListener(() => { MarkAssetForRemoval(); });
    }

    public void LoadPanel(TransportableAssetController assetController)
    {
        assetModel = assetController.GetModel<TransportableAssetModel>();
        // These base-class fields are reset on every load, so a panel reused for another asset
        // starts from the same placement values.
        referenceTransform = assetController.gameObject.transform;

        offsetX = 250;
        offsetY = 0;
        updateTextFrequency = 1;

        ownerPersonController = Singleton<AirportController>.Instance.GetPersonByReferenceID<PersonController>(assetModel.owningParentReferenceID);
        // Reset before the owner lookup so tickets from a previously shown asset are not kept when
        // the new owner is missing or not a passenger.
        ownerTickets = new List<Ticket>();

        if (ownerPersonController != null)
        {
            if (ownerPersonController is PassengerController)
            {
                ownerTickets = (ownerPersonController as PassengerController).PassengerModel.passengerTickets;
            }
        }

        UpdateAssetTicketDestinations();

        // The interaction area appears only for assets that are both checked in and inside the
        // conveyor belt system, and removal is offered only while the asset has not been revoked
        // from its flight.
        interactionDisplay.gameObject.SetActive(assetModel.hasBeenCheckedIn && assetModel.isInConveyorBeltSystem);
        markAssetForRescueButton.interactable = false;
        markAssetForRemovalButton.interactable = !assetModel.hasBeenRevokedFromFlight;

        ShowPanel(true);
    }

    private void UpdateAssetTicketDestinations()
    {
        // For an owner with two tickets, rows 0 and 1 get those tickets and row 2 is set as not
        // found; any tickets beyond three are not shown.
        for (int i = 0; i < destinationDisplays.Count; i++)
        {
            if(i < ownerTickets.Count)
            {
                destinationDisplays[i].SetValues(ownerTickets[i]);
            }
            else
            {
                destinationDisplays[i].SetAsNotFound();
            }
        }
    }

    public override void HidePanel()
    {
        base.HidePanel();
    }

    public override void UpdatePanel()
    {
        if (assetModel == null)
        {
            HidePanel();
            return;
        }

        // The content type is only revealed after the asset has been scanned.
        if (assetModel.hasBeenScanned)
        {
            scannedValueText.text = "YES";
            contentValueText.text = Utils.ConvertEnumStringToReadableString(assetModel.contentType.ToString());
        }
        else
        {
            scannedValueText.text = "NO";
            contentValueText.text = "UNKOWN";
        }


        typeValueText.text = Utils.ConvertEnumStringToReadableString(assetModel.containerType.ToString());

        if (ownerPersonController != null)
        {
            ownerValueText.text = ownerPersonController.GetModel<PersonModel>().fullName;

            if (ownerPersonController is PassengerController) 
            {
                // The flight number comes from the passenger's current ticket, while the logo
                // comes from the flight the asset is routed to; if that flight or its airline is
                // not found, the previous sprite stays.
                flightNbrText.text = (ownerPersonController as PassengerController).PassengerModel.currentPassengerTicket.flightNbr;

                CommercialFlightModel tempFlight = Singleton<AirTrafficController>.Instance.GetFlightByReferenceID(assetModel.destinationObjectReferenceID) as CommercialFlightModel;
                if (tempFlight != null)
                {
                    if (tempFlight.GetAirline() != null)
                    {
                        airlineLogo.sprite = DataPlaceholder.GetAirlineLogo(tempFlight.GetAirline().businessName);
                    }
                }
            }
        }
        else
        {
            // For an owner who exists but is not a passenger, neither the flight number nor the
            // logo is written here.
            ownerValueText.text = "UNKOWN";
            flightNbrText.text = "UNKOWN";
        }

        // The date is the current world time, and the departure code is the player's own airport
        // rather than the flight's.
        dateText.text = Singleton<TimeController>.Instance.GetCurrentWorldTime().ToLongDateTimeString();
        departureIATACodeText.text = GameDataController.Instance.GetUpdatedPlayerSessionProfileData().playerAirport.airportIATACode;
    }

    private void MarkAssetForRemoval()
    {
        // Looks the controller up again by the model's reference ID instead of keeping the
        // controller passed to LoadPanel.
        TransportableAssetController tempController = Singleton<AirportController>.Instance.GetAssetByReferenceID(assetModel.referenceID) as TransportableAssetController;
        tempController.MarkForRemoval();

        // Stops a repeat click while the panel stays open; the next LoadPanel sets this again from
        // hasBeenRevokedFromFlight.
        markAssetForRemovalButton.interactable = false;
    }
}
