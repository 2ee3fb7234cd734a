/*
 * Fills a passenger inspection panel with a passport card, either a departure boarding pass or an
 * arrival ticket, and one baggage ticket per checked-in bag. Awake resolves every text and image
 * once through fixed child names, so the prefab hierarchy must match them. LoadPanel hands the
 * model to the PersonUI base, then refreshes all text through UpdatePanel, rebuilds the baggage
 * tickets and sets the needs display. UpdatePanel reads the model, the flight found by its
 * reference ID and the world clock. It picks which ticket panel is visible from the travel
 * direction and check-in state.
 */
using UnityEngine;
using UnityEngine.UI;

public class PassengerUI : PersonUI
{
    #region CarriedItems

    #region Passport

    private Transform passportText;

    private Text passportLastNameText;
    private Text passportFirstMiddleNameText;
    private Text passportNbrText;
    private Text passportNationalityText;
    private Text passportAgeText;
    private Text passportGenderText;
    private Text passportWeightText;
    private Text passportHeightText;
    private Text passportLowerStripText;

    #endregion

    #region DepartureBoardingPass

    /// <summary>
    /// Departure boarding pass root; shown only for departing passengers who have checked in.
    /// </summary>
    private Transform departureBoardingPass;
    private Transform departureBoardingPassText;

    private Text departureBoardingPassNameText;
    private Text departureBoardingPassFlightNbrText;
    private Text departureBoardingPassDateText;
    private Text departureBoardingPassTimeText;
    private Text departureBoardingPassSeatClassText;
    private Text departureBoardingPassSeatNbrText;
    private Text departureBoardingPassFromDestinationText;
    private Text departureBoardingPassFromDestinationIATACodeText;
    private Text departureBoardingPassToDestinationText;
    private Text departureBoardingPassToDestinationIATACodeText;
    private Text departureBoardingPassSequenceText;
    private Text departureBoardingPassBoardingTimeText;

    /// <summary>
    /// Stub portion of the departure pass, found under the same BoardingPassText container with
    /// Ticket-prefixed names.
    /// </summary>
    private Text departureTicketSeatClassText;
    private Text departureTicketSeatNbrText;
    private Text departureTicketNameText;
    private Text departureTicketFlightNbrText;
    private Text departureTicketFromDestinationText;
    private Text departureTicketToDestinationText;
    private Text departureTicketDateText;
    private Text departureTicketTimeText;
    private Text departureTicketSequenceText;

    private Image departureBoardingPassLogoBig;
    private Image departureBoardingPassLogoSmall;

    #endregion

    #region ArrivalBoardingTicket

    /// <summary>
    /// Arrival ticket root; shown for every arriving passenger, checked in or not.
    /// </summary>
    private Transform arrivalBoardingTicket;
    private Transform arrivalBoardingTicketText;

    private Text arrivalTicketSeatClassText;
    private Text arrivalTicketSeatNbrText;
    private Text arrivalTicketNameText;
    private Text arrivalTicketFlightNbrText;
    private Text arrivalTicketFromDestinationText;
    private Text arrivalTicketToDestinationText;
    private Text arrivalTicketDateText;
    private Text arrivalTicketTimeText;
    private Text arrivalTicketSequenceText;

    private Image arrivalBoardingTicketLogoSmall;

    #endregion

    #region BaggageTickets

    /// <summary>
    /// Must carry a BaggageTicketContainerUI, which GenerateContainers reads from each copy it
    /// instantiates under baggageTicketTransform.
    /// </summary>
    public GameObject baggageTicketPrefab;
    private Transform baggageTicketTransform;

    #endregion

    #endregion

    #region PassengerNeeds

    /// <summary>
    /// Taken from the first PassengerNeedsUI found in this panel's hierarchy in Awake; refreshed in
    /// both LoadPanel and UpdatePanel.
    /// </summary>
    private PassengerNeedsUI passengerNeedsUI;

    #endregion

    #region Get/Set

    /// <summary>
    /// Null when the loaded model isn't a PassengerModel or none is loaded; UpdatePanel hides the
    /// panel in that case.
    /// </summary>
    private PassengerModel PassengerModel
    {
        get
        {
            return personModel as PassengerModel;
        }
    }

    #endregion

    #region Unity Intrinsic Methods

    protected new void Awake()
    {
        base.Awake();

        // transform.Find returns null for a missing child, so a renamed or missing child makes the
        // chained Find or GetComponent throw here in Awake rather than later in UpdatePanel.
        passportText = transform.Find("PassportText");

        passportLastNameText = passportText.Find("LastNameText").GetComponent<Text>();
        passportFirstMiddleNameText = passportText.Find("FirstMiddleNameText").GetComponent<Text>();
        passportNbrText = passportText.Find("PassportNbrText").GetComponent<Text>();
        passportNationalityText = passportText.Find("NationalityText").GetComponent<Text>();
        passportAgeText = passportText.Find("AgeText").GetComponent<Text>();
        passportGenderText = passportText.Find("GenderText").GetComponent<Text>();
        passportWeightText = passportText.Find("WeightText").GetComponent<Text>();
        passportHeightText = passportText.Find("HeightText").GetComponent<Text>();
        passportLowerStripText = passportText.Find("LowerStripText").GetComponent<Text>();

        departureBoardingPass = transform.Find("DepartureBoardingPass").transform;
        // Both ticket roots name their text container BoardingPassText; each lookup is scoped to
        // its own root, so the two don't clash.
        departureBoardingPassText = departureBoardingPass.Find("BoardingPassText");

        departureBoardingPassNameText = departureBoardingPassText.Find("NameText").GetComponent<Text>();
        departureBoardingPassFlightNbrText = departureBoardingPassText.Find("FlightNbrText").GetComponent<Text>();
        departureBoardingPassDateText = departureBoardingPassText.Find("DateText").GetComponent<Text>();
        departureBoardingPassTimeText = departureBoardingPassText.Find("TimeText").GetComponent<Text>();
        departureBoardingPassSeatClassText = departureBoardingPassText.Find("SeatClassText").GetComponent<Text>();
        departureBoardingPassSeatNbrText = departureBoardingPassText.Find("SeatNbrText").GetComponent<Text>();
        departureBoardingPassFromDestinationText = departureBoardingPassText.Find("FromDestinationText").GetComponent<Text>();
        departureBoardingPassFromDestinationIATACodeText = departureBoardingPassText.Find("FromDestinationIATACodeText").GetComponent<Text>();
        departureBoardingPassToDestinationText = departureBoardingPassText.Find("ToDestinationText").GetComponent<Text>();
        departureBoardingPassToDestinationIATACodeText = departureBoardingPassText.Find("ToDestinationIATACodeText").GetComponent<Text>();
        departureBoardingPassSequenceText = departureBoardingPassText.Find("SequenceText").GetComponent<Text>();
        departureBoardingPassBoardingTimeText = departureBoardingPassText.Find("BoardingTimeText").GetComponent<Text>();

        departureTicketSeatClassText = departureBoardingPassText.Find("TicketSeatClassText").GetComponent<Text>();
        departureTicketSeatNbrText = departureBoardingPassText.Find("TicketSeatNbrText").GetComponent<Text>();
        departureTicketNameText = departureBoardingPassText.Find("TicketNameText").GetComponent<Text>();
        departureTicketFlightNbrText = departureBoardingPassText.Find("TicketFlightNbrText").GetComponent<Text>();
        departureTicketFromDestinationText = departureBoardingPassText.Find("TicketFromDestinationText").GetComponent<Text>();
        departureTicketToDestinationText = departureBoardingPassText.Find("TicketToDestinationText").GetComponent<Text>();
        departureTicketDateText = departureBoardingPassText.Find("TicketDateText").GetComponent<Text>();
        departureTicketTimeText = departureBoardingPassText.Find("TicketTimeText").GetComponent<Text>();
        departureTicketSequenceText = departureBoardingPassText.Find("TicketSequenceText").GetComponent<Text>();

        departureBoardingPassLogoBig = departureBoardingPass.Find("BoardingPassLogoBig").transform.GetComponent<Image>();
        departureBoardingPassLogoSmall = departureBoardingPass.Find("BoardingPassLogoSmall").transform.GetComponent<Image>();

        arrivalBoardingTicket = transform.Find("ArrivalBoardingTicket").transform;
        arrivalBoardingTicketText = arrivalBoardingTicket.Find("BoardingPassText");

        arrivalTicketSeatClassText = arrivalBoardingTicketText.Find("TicketSeatClassText").GetComponent<Text>();
        arrivalTicketSeatNbrText = arrivalBoardingTicketText.Find("TicketSeatNbrText").GetComponent<Text>();
        arrivalTicketNameText = arrivalBoardingTicketText.Find("TicketNameText").GetComponent<Text>();
        arrivalTicketFlightNbrText = arrivalBoardingTicketText.Find("TicketFlightNbrText").GetComponent<Text>();
        arrivalTicketFromDestinationText = arrivalBoardingTicketText.Find("TicketFromDestinationText").GetComponent<Text>();
        arrivalTicketToDestinationText = arrivalBoardingTicketText.Find("TicketToDestinationText").GetComponent<Text>();
        arrivalTicketDateText = arrivalBoardingTicketText.Find("TicketDateText").GetComponent<Text>();
        arrivalTicketTimeText = arrivalBoardingTicketText.Find("TicketTimeText").GetComponent<Text>();
        arrivalTicketSequenceText = arrivalBoardingTicketText.Find("TicketSequenceText").GetComponent<Text>();

        arrivalBoardingTicketLogoSmall = arrivalBoardingTicket.Find("BoardingPassLogoSmall").transform.GetComponent<Image>();

        // Container the baggage tickets are instantiated under and destroyed from.
        baggageTicketTransform = transform.Find("BaggageTickets").GetComponent<Transform>();

        // Needs
        passengerNeedsUI = GetComponentInChildren<PassengerNeedsUI>();
    }

    #endregion

    #region Load/Update UI

    /// <summary>
    /// UpdatePanel and GenerateContainers both read the model through PassengerModel, so they run
    /// after base.LoadPanel has been given it.
    /// </summary>
    public override void LoadPanel(PersonModel personModel)
    {
        base.LoadPanel(personModel);
        UpdatePanel();

        GenerateContainers();

        passengerNeedsUI.SetNeeds(PassengerModel);
    }

    public override void UpdatePanel()
    {
        // A null or non-passenger model hides the panel and leaves all text as it was.
        if (PassengerModel == null)
        {
            HidePanel();
            return;
        }

        // Passport
        passportNbrText.text = $"1. Passport No.: {PassengerModel.passportNbr}";

        // Passport lines carry numbered labels; names, country and gender are upper-cased, and the
        // birth date uses the current culture's short date format.
        passportLastNameText.text = $"2. Surname: {PassengerModel.lastName.ToUpper()}";
        // First and middle names are joined with a space, so an empty middle name leaves a
        // trailing space.
        passportFirstMiddleNameText.text = $"3. Given names: {(PassengerModel.firstName + " " + PassengerModel.middleName).ToUpper()}";

        passportNationalityText.text = $"4. Country: {PassengerModel.origin.country.countryName.ToUpper()}";
        passportAgeText.text = $"5. Date of Birth: {PassengerModel.birthDate.ToShortDateString()}";

        passportGenderText.text = $"6. Gender: {PassengerModel.gender.ToString().ToUpper()}";
        // Weight and height are shown as stored, with KG and CM suffixes.
        passportWeightText.text = $"7. Weight: {PassengerModel.weight} KG";
        passportHeightText.text = $"8. Height: {PassengerModel.height} CM";

        // Builds a machine-readable-style strip from P<, the first three letters of the country
        // name, LASTNAME<<FIRST<MIDDLE, fifteen fillers and the passport number. It then adds <5,
        // the country prefix again and a fixed tail. A country named "Norway" gives a strip
        // starting P<NOR.
        passportLowerStripText.text = $"P<{Utils.SafeSubstring(PassengerModel.origin.country.countryName, 0, 3).ToUpper()}"
                + $"{string.Empty}"
                + $"{PassengerModel.lastName.ToUpper()}<<"
                + $"{PassengerModel.firstName.ToUpper()}<"
                + $"{PassengerModel.middleName.ToUpper()}"
                + $"<<<<<<<<<<<<<<<"
                + $"{PassengerModel.passportNbr}"
                + $"<5{Utils.SafeSubstring(PassengerModel.origin.country.countryName, 0, 3).ToUpper()}4653411D658894563A3023494D76305D3456902<<11";

        CommercialFlightModel flight;

        // Direction picks the visible ticket panel; if travelDirection is neither Departure nor
        // Arrival, both panels keep their current visibility.
        if (PassengerModel.travelDirection == Enums.TravelDirection.Departure)
        {
            // Departing passengers never see the arrival ticket.
            arrivalBoardingTicket.gameObject.SetActive(false);

            // The boarding pass and its fields are filled only after check-in; until then the pass
            // is hidden by the else branch.
            if (PassengerModel.isCheckedIn)
            {
                // Looked up by the passenger's flightReferenceID on every update rather than
                // cached.
                flight = Singleton<AirTrafficController>.Instance.GetFlightByReferenceIDAndType<CommercialFlightModel>(PassengerModel.flightReferenceID);
                departureBoardingPass.gameObject.SetActive(true);

                // Departure time and boarding-open time are each built by passing hour and minute
                // through Utils.AddZeroPad and joining them with a colon.
                string timeStr = $"{Utils.AddZeroPad(flight.departureTimeDT.Hour)}:{Utils.AddZeroPad(flight.departureTimeDT.Minute)}";
                string boardingTimeStr = $"{Utils.AddZeroPad(flight.BoardingOpenTime.Hour)}:{Utils.AddZeroPad(flight.BoardingOpenTime.Minute)}";

                departureBoardingPassNameText.text = $"{PassengerModel.lastName.ToUpper()}/{PassengerModel.firstName.ToUpper()}";
                departureBoardingPassFlightNbrText.text = flight.departureFlightNbr;
                // The pass date is the current world year and day, not a date taken from the
                // flight.
                departureBoardingPassDateText.text = $"Year: {Singleton<TimeController>.Instance.GetCurrentWorldTime().year} Day: {Singleton<TimeController>.Instance.GetCurrentWorldTime().day}";
                departureBoardingPassTimeText.text = timeStr;
                // Seat class is a fixed "A" on the pass and the stub alike, whatever the ticket
                // says.
                departureBoardingPassSeatClassText.text = "A";
                departureBoardingPassSeatNbrText.text = PassengerModel.currentPassengerTicket.seat;
                // Route city names and IATA codes come from currentPassengerTicket, not from the
                // flight; this from-city is the only city name left in its original case.
                departureBoardingPassFromDestinationText.text = $"{PassengerModel.currentPassengerTicket.route.fromAirport.city.cityName}";
                departureBoardingPassFromDestinationIATACodeText.text = $"{PassengerModel.currentPassengerTicket.route.fromAirport.airportIATACode}";
                departureBoardingPassToDestinationText.text = $"{PassengerModel.currentPassengerTicket.route.toAirport.city.cityName.ToUpper()}";
                departureBoardingPassToDestinationIATACodeText.text = $"{PassengerModel.currentPassengerTicket.route.toAirport.airportIATACode}";
                departureBoardingPassSequenceText.text = PassengerModel.currentPassengerTicket.sequence.ToString();
                departureBoardingPassBoardingTimeText.text = boardingTimeStr;

                // Stub fields repeat the pass, but with joined CITY/IATA strings and an empty
                // date.
                departureTicketSeatClassText.text = "A";
                departureTicketSeatNbrText.text = PassengerModel.currentPassengerTicket.seat;
                departureTicketNameText.text = Utils.SafeSubstring($"{PassengerModel.lastName.ToUpper()}/{PassengerModel.firstName.ToUpper()}", 0, ($"{PassengerModel.lastName.ToUpper()}/{PassengerModel.firstName.ToUpper()}").Length);
                departureTicketFlightNbrText.text = flight.departureFlightNbr;
                departureTicketFromDestinationText.text = $"{PassengerModel.currentPassengerTicket.route.fromAirport.city.cityName.ToUpper()}/{PassengerModel.currentPassengerTicket.route.fromAirport.airportIATACode}";
                departureTicketToDestinationText.text = $"{PassengerModel.currentPassengerTicket.route.toAirport.city.cityName.ToUpper()}/{PassengerModel.currentPassengerTicket.route.toAirport.airportIATACode}";
                departureTicketDateText.text = string.Empty;
                departureTicketTimeText.text = timeStr;
                departureTicketSequenceText.text = PassengerModel.currentPassengerTicket.sequence.ToString();

                // Logos are replaced only when the flight and its airline exist; otherwise the
                // sprites shown for the previously loaded passenger remain.
                if (flight != null && flight.GetAirline() != null)
                {
                    departureBoardingPassLogoBig.sprite = DataPlaceholder.GetAirlineLogo(flight.GetAirline().businessName);
                    departureBoardingPassLogoSmall.sprite = DataPlaceholder.GetAirlineLogo(flight.GetAirline().businessName);
                }
            }
            else
            {
                // Hidden before check-in; its fields keep their previous text until the next
                // checked-in update.
                departureBoardingPass.gameObject.SetActive(false);
            }
        }
        else if (PassengerModel.travelDirection == Enums.TravelDirection.Arrival)
        {
            // Arriving passengers get the arrival ticket at once, with no check-in condition.
            departureBoardingPass.gameObject.SetActive(false);

            arrivalBoardingTicket.gameObject.SetActive(true);

            // Arrival tickets also show the flight's departure time and departure flight number.
            flight = Singleton<AirTrafficController>.Instance.GetFlightByReferenceIDAndType<CommercialFlightModel>(PassengerModel.flightReferenceID);
            string timeStr = $"{Utils.AddZeroPad(flight.departureTimeDT.Hour)}:{Utils.AddZeroPad(flight.departureTimeDT.Minute)}";

            arrivalTicketSeatClassText.text = "A";
            arrivalTicketSeatNbrText.text = PassengerModel.currentPassengerTicket.seat;
            arrivalTicketNameText.text = Utils.SafeSubstring($"{PassengerModel.lastName.ToUpper()}/{PassengerModel.firstName.ToUpper()}", 0, ($"{PassengerModel.lastName.ToUpper()}/{PassengerModel.firstName.ToUpper()}").Length);
            arrivalTicketFlightNbrText.text = flight.departureFlightNbr;
            arrivalTicketFromDestinationText.text = $"{PassengerModel.currentPassengerTicket.route.fromAirport.city.cityName.ToUpper()}/{PassengerModel.currentPassengerTicket.route.fromAirport.airportIATACode}";
            arrivalTicketToDestinationText.text = $"{PassengerModel.currentPassengerTicket.route.toAirport.city.cityName.ToUpper()}/{PassengerModel.currentPassengerTicket.route.toAirport.airportIATACode}";
            arrivalTicketDateText.text = string.Empty;
            arrivalTicketTimeText.text = timeStr;
            arrivalTicketSequenceText.text = PassengerModel.currentPassengerTicket.sequence.ToString();

            // Same rule as the departure logos: a missing flight or airline leaves the old sprite
            // in place.
            if (flight != null && flight.GetAirline() != null)
            {
                arrivalBoardingTicketLogoSmall.sprite = DataPlaceholder.GetAirlineLogo(flight.GetAirline().businessName);
            }
        }

        // Thought text and needs refresh for both directions, after the ticket panels.
        thoughtsText.text = PassengerModel.currentThought.thoughtText;

        passengerNeedsUI.SetNeeds(PassengerModel);
    }

    /// <summary>
    /// Rebuilds the baggage ticket list from scratch. Each owned asset ID is resolved through
    /// AirportController, and only a TransportableAssetModel with hasBeenCheckedIn set gets a
    /// ticket; missing assets and unchecked bags are skipped. For example, three owned assets with
    /// one checked-in bag produce one ticket.
    /// </summary>
    private void GenerateContainers()
    {
        DestroyContainers();

        // Spawn Containers
        for (int i = 0; i < PassengerModel.ownedAssetsReferenceList.Count; i++)
        {
            AssetController aCon = Singleton<AirportController>.Instance.GetAssetByReferenceID(PassengerModel.ownedAssetsReferenceList[i]);

            if (aCon != null && aCon.AssetModel is TransportableAssetModel && (aCon.AssetModel as TransportableAssetModel).hasBeenCheckedIn)
            {
                GameObject go = Instantiate(baggageTicketPrefab, baggageTicketTransform);
                BaggageTicketContainerUI btcUI = go.GetComponent<BaggageTicketContainerUI>();
                // InitializeContainer runs before SetContainerValues, which pairs the bag with the
                // passenger's current ticket.
                btcUI.InitializeContainer();
                btcUI.transform.localScale = Vector3.one;

                btcUI.SetContainerValues(aCon.AssetModel as TransportableAssetModel, PassengerModel.currentPassengerTicket);
            }
        }
    }

    /// <summary>
    /// Unity's Destroy is deferred to the end of the frame, so childCount stays fixed during the
    /// loop and every child is visited; until then old and new tickets coexist under the container.
    /// </summary>
    private void DestroyContainers()
    {
        for (int i = 0; i < baggageTicketTransform.childCount; i++)
        {
            Destroy(baggageTicketTransform.GetChild(i).gameObject);
        }
    }

    #endregion
}
