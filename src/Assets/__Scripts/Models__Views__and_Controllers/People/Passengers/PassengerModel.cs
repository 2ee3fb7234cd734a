/*
 * Holds per-passenger simulation state on top of PersonModel: activity tracking, ticket and flight
 * link, passport number, and boolean flags for each travel stage, location and need. Initialize
 * runs the base Initialize(true). When spawnedFromSerializer is false, it also creates fresh lists
 * and random passenger data; otherwise the lists come from saved data. ResetPassengerModel returns
 * the lists, stage, location and needs flags to defaults and then resets the person layer. It
 * relies on Initialize having created the lists it clears. The flight itself is never stored;
 * CurrentFlight looks it up from flightReferenceID on each access.
 */
using System.Collections.Generic;
using UnityEngine;

public class PassengerModel : PersonModel
{
    #region Activitiy variables

    [Space]
    [Header("Passenger Activities Variables")]
    public Enums.PassengerActivity currentActivity;
    public Enums.PassengerActivity justNowFailedActivity;
    /// <summary>
    /// Activities that failed, each stamped with the game time it happened.
    /// </summary>
    public List<PassengerActivityRecord> recentlyFailedActivities;

    // Actions
    [Space]
    public List<Enums.PassengerAction> currentActionDescriptionList;

    #endregion Activitiy variables

    #region Passenger variables

    [Space]
    [Header("Passenger Information Variables")]

    public Ticket currentPassengerTicket;
    public List<Ticket> passengerTickets;
    public string flightReferenceID;

    public string passportNbr;

    #endregion Passenger variables

    #region Passenger States

    [Space]
    [Header("Passenger Stage States")]
    public Enums.TravelDirection travelDirection;

    public bool isAllowedToCheckIn;
    public bool isCheckingIn;
    public bool isCheckedIn;

    public bool isPassingSecurity;

    public bool canGoToGateArea;
    public bool shouldGoToGateArea;

    public bool isAllowedToBoard;
    public bool hasBoarded;
    public bool isOnAircraft;

    public bool hasBaggageToClaim;
    public bool hasPassedCustoms;

    #endregion Passenger States

    #region Passenger Location States

    [Space]
    [Header("Passenger Location States")]
    public bool isAtEntrance;
    public bool isAtGateArea;

    public bool isBoarding;

    #endregion Passenger Location States

    #region Passenger Needs variables

    [Space]
    [Header("Passenger Needs Variables")]
    public bool isUnhappyWithEmployees;
    public bool isUnhappyWithWaitTime;

    #endregion Passenger Needs variables

    #region Get/Set + Initialize

    /// <summary>
    /// Resolves on every access; the as-cast gives null for a flight that isn't a
    /// CommercialFlightModel.
    /// </summary>
    public CommercialFlightModel CurrentFlight
    {
        get
        {
            return Singleton<AirTrafficController>.Instance.GetFlightByReferenceID(flightReferenceID) as CommercialFlightModel;
        }
    }

    public void Initialize()
    {
        Initialize(true);

        if (!spawnedFromSerializer)
        {
            currentActionDescriptionList = new List<Enums.PassengerAction>();
            passengerTickets = new List<Ticket>();
            GeneratePassengerData(wealthClass, travelDirection);
        }

        // Created outside the branch, so even a serializer-spawned passenger starts with an empty
        // failed-activity list.
        recentlyFailedActivities = new List<PassengerActivityRecord>();
    }

    public void ResetPassengerModel()
    {
        // PassengerActivity
        currentActivity = Enums.PassengerActivity.Empty;
        recentlyFailedActivities.Clear();
        currentActionDescriptionList.Clear();

        // PassengerInformation
        passengerTickets.Clear();
        flightReferenceID = string.Empty;
        passportNbr = string.Empty;

        // Arrival is the reset default direction, not a neutral value.
        travelDirection = Enums.TravelDirection.Arrival;

        // Check-In States  
        isAllowedToCheckIn = false;
        isCheckingIn = false;
        isCheckedIn = false;

        isPassingSecurity = false;

        canGoToGateArea = false;
        shouldGoToGateArea = false;

        // Boarding States
        isAllowedToBoard = false;
        hasBoarded = false;
        isOnAircraft = false;

        hasBaggageToClaim = false;
        hasPassedCustoms = false;

        isAtEntrance = false;
        isAtGateArea = false;

        isBoarding = false;

        // Needs
        isUnhappyWithEmployees = false;
        isUnhappyWithWaitTime = false;

        ResetPersonModel();
    }

    #endregion Get/Set + Initialize

    #region PassengerGenerator

    /// <summary>
    /// Initialize passes the model's own wealthClass and travelDirection, so those are written back
    /// unchanged. Departures start in the open zone; arrivals start in the secure zone with
    /// isAllowedToPassSecurity cleared. Any other direction leaves zone state and permissions
    /// untouched.
    /// </summary>
    private void GeneratePassengerData(Enums.PersonWealthClass wealthClass, Enums.TravelDirection travelDirection)
    {
        personType = Enums.PersonType.Passenger;

        this.wealthClass = wealthClass;
        this.travelDirection = travelDirection;

        GeneratePassportNumber();

        if (travelDirection == Enums.TravelDirection.Departure)
        {
            currentGenericZoneType = Enums.GenericZoneType.OpenZone;
            currentSpecificZoneType = Enums.SpecificZoneType.None;

            permissions.AddToAllowedGenericZoneType(Enums.GenericZoneType.OpenZone);
        }
        else if (travelDirection == Enums.TravelDirection.Arrival)
        {
            currentGenericZoneType = Enums.GenericZoneType.SecureZone;
            currentSpecificZoneType = Enums.SpecificZoneType.None;

            permissions.AddToAllowedGenericZoneType(Enums.GenericZoneType.SecureZone);

            isAllowedToPassSecurity = false;
        }
    }

    /// <summary>
    /// Appends the results of nine Utils.RandomRangeI(0, 9) calls as text, so draws 0, 4, 1, ...
    /// give "041..." with the leading zero kept; the result is not checked for uniqueness.
    /// </summary>
    private void GeneratePassportNumber()
    {
        passportNbr = string.Empty;
        int randNbr = 0;

        for (int i = 0; i < 9; i++)
        {
            randNbr = Utils.RandomRangeI(0, 9);
            passportNbr = passportNbr + randNbr;
        }
    }
    #endregion

}
