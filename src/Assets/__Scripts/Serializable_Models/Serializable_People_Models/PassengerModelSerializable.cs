/*
 * Flat, serializable snapshot of a PassengerModel for saving. SetPassengerModelForSerializer first
 * copies the person-level fields through SetPersonModelForSerializer. It then copies the passenger
 * activity, ticket, passport, stage, location and needs fields one by one.
 */
using System.Collections.Generic;

[System.Serializable]
public class PassengerModelSerializable : PersonModelSerializable
{
    public Enums.PassengerActivity currentActivity;
    /// <summary>
    /// Saved here, but PassengerModel.Initialize replaces the model's list with a new empty one,
    /// even for serializer-spawned passengers.
    /// </summary>
    public List<PassengerActivityRecord> recentlyFailedActivities;

    public List<Enums.PassengerAction> currentActionDescriptionList;

    public Ticket currentPassengerTicket;
    public List<Ticket> passengerTickets;
    public string flightReferenceID;

    public string passportNbr;

    public Enums.TravelDirection travelDirection;

    /// <summary>
    /// Stage flags are copied as independent booleans; no consistency between them is checked.
    /// </summary>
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

    public bool isAtEntrance;
    public bool isAtGateArea;

    public bool isBoarding;

    public bool isAtBaggageClaim;

    public bool isUnhappyWithEmployees;
    public bool isUnhappyWithWaitTime;

    /// <summary>
    /// Parameterless constructor; all fields stay at their defaults until
    /// SetPassengerModelForSerializer fills them.
    /// </summary>
    public PassengerModelSerializable()
    {
    }

    public void SetPassengerModelForSerializer(PassengerModel pm)
    {
        SetPersonModelForSerializer(pm);

        // Activity Variables
        currentActivity = pm.currentActivity;

        // Lists are assigned by reference, so the snapshot shares the model's list objects and
        // sees any changes made to them before it is written out.
        recentlyFailedActivities = pm.recentlyFailedActivities;

        currentActionDescriptionList = pm.currentActionDescriptionList;

        // Passenger Information
        currentPassengerTicket = pm.currentPassengerTicket;
        passengerTickets = pm.passengerTickets;
        flightReferenceID = pm.flightReferenceID;

        passportNbr = pm.passportNbr;

        // Passenger Stage States
        travelDirection = pm.travelDirection;

        // Check-In States
        isAllowedToCheckIn = pm.isAllowedToCheckIn;
        isCheckingIn = pm.isCheckingIn;
        isCheckedIn = pm.isCheckedIn;

        isPassingSecurity = pm.isPassingSecurity;

        canGoToGateArea = pm.canGoToGateArea;
        shouldGoToGateArea = pm.shouldGoToGateArea;

        // Boarding States
        isAllowedToBoard = pm.isAllowedToBoard;
        hasBoarded = pm.hasBoarded;
        isOnAircraft = pm.isOnAircraft;

        // Customs States
        hasBaggageToClaim = pm.hasBaggageToClaim;
        hasPassedCustoms = pm.hasPassedCustoms;

        // Passenger Location States
        isAtEntrance = pm.isAtEntrance;
        isAtGateArea = pm.isAtGateArea;

        isBoarding = pm.isBoarding;

        // Needs
        isUnhappyWithEmployees = pm.isUnhappyWithEmployees;
        isUnhappyWithWaitTime = pm.isUnhappyWithWaitTime;
    }
}
