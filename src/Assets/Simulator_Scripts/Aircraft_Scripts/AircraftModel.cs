/*
 * Serializable data record for one aircraft: its saved pose, fixed specs, fuel, passenger and
 * cargo counts, flight-stage flags and movement tuning. Initialize gives a new aircraft an ID and
 * registration unless spawnFromSerializable is set. It also fills per-weight-class values such as
 * look-ahead counts and light ranges, which are NonSerialized and so are not kept in saved data.
 * ChangeActionStatus sets every progress flag implied by the current aircraftAction.
 */
using System;
using UnityEngine;

[Serializable]
public class AircraftModel
{
    [HideInInspector]
    public Vector3 position;
    [HideInInspector]
    public Quaternion rotation;

    [Space]
    [Header("Aircraft Data")]
    public Enums.AircraftType aircraftType;
    public Enums.AircraftEngineType aircraftEngineType;
    public Enums.ThreeStepScale weightClass;
    public string regNbr = string.Empty;
    public string modelNbr = string.Empty;
    public string manufacturer = string.Empty;
    public int rangeKM;
    public int speedKMh;
    public Enums.FuelType fuelType;
    public float fuelTankCapacityLiters;
    public float currentFuelTankLevelLiters;
    public float FuelPercentage
    {
        // Passes Utils.CalculatePercentage of the current level against the tank capacity through
        // Utils.Clamp with bounds 0 and 1.
        get { return Utils.Clamp(Utils.CalculatePercentage(currentFuelTankLevelLiters, fuelTankCapacityLiters), 0f, 1f); }
    }
    public float operationalCondition;
    public float serviceCondition;
    public int seatRows;
    public int maxPax;
    /// <summary>
    /// Scales maxPax by the game's passengerModifierValue and truncates toward zero; for example,
    /// 150 seats at 0.33 gives 49.5, returned as 49. With no GameController or settings, the raw
    /// maxPax is returned. Reading the field directly skips the modifier.
    /// </summary>
    public int MaxPax
    {
        get
        {
            if (Singleton<GameController>.Instance != null && Singleton<GameController>.Instance.gameSettings != null)
                return (int)(maxPax * Singleton<GameController>.Instance.gameSettings.passengerModifierValue);
            else
                return maxPax;
        }
    }
    public int onboardPax;
    /// <summary>
    /// OnboardPax, LoadedCargo and UnloadedCargo pass every write through Utils.ClampInfMax with 0,
    /// but the public backing fields can still be written without it.
    /// </summary>
    public int OnboardPax
    {
        get { return onboardPax; }
        set { onboardPax = Utils.ClampInfMax(value, 0); }
    }
    public int loadedCargo;
    public int LoadedCargo
    {
        get { return loadedCargo; }
        set { loadedCargo = Utils.ClampInfMax(value, 0); }
    }
    public int unloadedCargo;
    public int UnloadedCargo
    {
        get { return unloadedCargo; }
        set { unloadedCargo = Utils.ClampInfMax(value, 0); }
    }
    public string flightRefID = string.Empty;
    public string referenceID = string.Empty;
    public int runwayDirectionIndex;
    public string assignedRunwayRefID = string.Empty;

    [Space]
    [Header("Aircraft Action and States")]
    public Enums.AircraftAction aircraftAction;
    public Enums.TravelDirection travelDirection;
    public bool isAlive;
    public bool isFlying;
    public bool touchDown;
    public bool hasLanded;
    public bool standFound;
    public bool isAtStand;
    public bool shutDown;
    public bool readyForPushBack;
    public bool readyForTaxi;
    public bool readyForTakeoff;
    public bool taxeOffCommence;
    public bool hasDeparted;
    public bool hasEmergency;

    [Space]
    [Header("Aircraft Movement Variables")]
    public float thrust;
    public float liftOffSpeed;
    public float taxiSpeed;
    [HideInInspector]
    public float currentVelocitySpeed;
    [HideInInspector]
    public Vector2 currentRigidbodyVelocity;
    [HideInInspector]
    public bool canMove;
    [HideInInspector]
    public bool hasReachedPosition;
    [HideInInspector]
    public bool pathFound = false;
    [HideInInspector]
    public bool readyForNextActivity;

    [Space]
    [Header("Aircraft Service Requirements")]
    public bool requiresBeltLoader;
    public bool hasCateringDoor;

    [Space]
    [NonSerialized]
    [Header("Other")]
    public bool spawnFromSerializable;
    public int lookAheadCount;
    public int lookBackCount;
    [NonSerialized]
    public float zValue;
    [NonSerialized]
    public float landingLightRange;
    [NonSerialized]
    public float taxiLightRange;
    [NonSerialized]
    public Vector2[] aircraftHitboxes;

    public void Initialize()
    {
        if (!spawnFromSerializable)
        {
            // A new aircraft gets a fresh GUID as its referenceID and a random registration such
            // as "Aircraft 4821", and starts at service condition 1.
            referenceID = Guid.NewGuid().ToString();
            regNbr = "Aircraft " + Utils.RandomRangeI(1000, 9999);
            serviceCondition = 1;
        }

        // These steps run on every call, for restored and new aircraft alike: a single 10 by 10
        // hitbox replaces any previous array, and the aircraft starts flying with no path found.
        aircraftHitboxes = new Vector2[1] { new Vector2(10, 10) };
        isFlying = true;
        pathFound = false;

        // A weight class without a case leaves the look counts, zValue and light ranges unchanged.
        // Heavier classes get larger light ranges and a lower zValue; for example, Large uses 50
        // and 30 against Small's 15 and 10.
        switch (weightClass)
        {
            case Enums.ThreeStepScale.Small:
                lookAheadCount = 4;
                lookBackCount = 3;
                zValue = -0.1f;
                landingLightRange = 15;
                taxiLightRange = 10;
                break;

            case Enums.ThreeStepScale.Medium:
                lookAheadCount = 5;
                lookBackCount = 5;
                zValue = -0.2f;
                landingLightRange = 30;
                taxiLightRange = 20;
                break;

            case Enums.ThreeStepScale.Large:
                lookAheadCount = 5;
                lookBackCount = 7;
                zValue = -0.3f;
                landingLightRange = 50;
                taxiLightRange = 30;
                break;
        }
    }

    public void ChangeActionStatus()
    {
        // Each later stage sets the flags of every stage before it plus its own; for example,
        // TaxiingToRunway sets everything up to readyForTaxi but not readyForTakeoff. Flags are
        // only ever set to true here, never cleared. Actions without a case, such as StartUp or
        // ShutDown, change nothing.
        switch (aircraftAction)
        {
            case Enums.AircraftAction.Landing:
                isAlive = true;
                break;

            case Enums.AircraftAction.TaxiingToStand:
                isAlive = true;
                touchDown = true;
                hasLanded = true;
                break;

            case Enums.AircraftAction.Parking:
                isAlive = true;
                touchDown = true;
                hasLanded = true;
                standFound = true;
                isAtStand = true;
                break;

            case Enums.AircraftAction.PushBack:
                isAlive = true;
                touchDown = true;
                hasLanded = true;
                standFound = true;
                isAtStand = true;
                shutDown = true;
                readyForPushBack = true;
                break;

            case Enums.AircraftAction.TaxiingToRunway:
                isAlive = true;
                touchDown = true;
                hasLanded = true;
                standFound = true;
                isAtStand = true;
                shutDown = true;
                readyForPushBack = true;
                readyForTaxi = true;
                break;

            case Enums.AircraftAction.Takeoff:
                isAlive = true;
                touchDown = true;
                hasLanded = true;
                standFound = true;
                isAtStand = true;
                shutDown = true;
                readyForPushBack = true;
                readyForTaxi = true;
                readyForTakeoff = true;
                break;
        }
    }
}
