/*
 * Runs an aircraft stand in the airport game: it builds and repaints the stand's foundation,
 * tracks the flight and the service vehicles that use it, and runs each turnaround. Two coroutines
 * started in Start poll once a second, one for connectors and one for occupancy; the occupancy
 * loop hands off to AnalyzeTurnaround while the assigned flight has a turnaround in progress.
 * Flights, vehicles, desks and cargo bays are held only as reference ID strings and looked up
 * through the singleton controllers on each access. Deboarding, boarding, refueling and cargo work
 * run as coroutines that set completion flags on the flight, which AnalyzeTurnaround then checks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StandModel : PlaceableStructure, IObserverMinutesTime, IVehicleAccessible, IEmployeeJobTaskObject,
    IVehicleJobTaskObject, IObjectConnectable, IFoundation, IVariation
{
    [Space, Header("Stand Data")]
    public Enums.FoundationType foundationType;
    public Enums.ThreeStepScale size;
    /// <summary>
    /// Direction of the cargo work for the service truck parked now; ParkVehicle sets it from the
    /// truck's job task, and GetCargoToTransfer, TransferCargo and GetTransferPosition branch on
    /// it.
    /// </summary>
    public Enums.TravelDirection currentTransitDirection;

    [Space, Header("Stand States")]
    public bool acceptGA;
    public bool acceptCommercial;
    public bool hasJetway;
    public bool gaIsParked = false;
    /// <summary>
    /// Guards step 1 of AnalyzeTurnaround so the jetway is connected and InitiateTurnaround runs
    /// once per turnaround; TerminateTurnaround resets it.
    /// </summary>
    public bool turnaroundProcessMonitorActive;
    /// <summary>
    /// This stand-side flag is set by InitiateTurnaround and read by RefuelingProcess; the
    /// TurnaroundInProgress property below reads the flight's own flag instead.
    /// </summary>
    public bool turnaroundInProgress = false;

    [Space, Header("Position Variables")]
    Nodes.TaxiwayNode taxiwayNode;

    [HideInInspector]
    public Transform[] aircraftParkingPath;
    [HideInInspector]
    public Transform serviceVehicleEntryPoint;
    [HideInInspector]
    public List<Transform> serviceVehicleEntryPath;
    [HideInInspector]
    public List<Transform> rampAgentIdlePoints;
    [HideInInspector]
    public List<Transform> passengerTransitPath;
    [HideInInspector]
    public Transform pushbackPointTrans;
    [HideInInspector]
    Transform middlePosition;
    public Transform boardingPoint;

    Transform gateDoor;
    public JetwayController jetway;
    public Animator gateDoorAnimator;

    SpriteRenderer foundationSprite;
    public SpriteRenderer pushBackPointSprite;
    [HideInInspector]
    public SpriteRenderer boardingPointIndicatorSprite;
    SpriteRenderer tearSprite;
    public SpriteRenderer centerLine;
    public SpriteRenderer[] sideLines;

    [Header("Connector Variables")]
    public Transform taxiwayConnector;
    public GameObject taxiwayConnectorObject;
    public Transform connectorSprite;
    public GameObject boardingDeskConnector;

    /// <summary>
    /// Desks linked to the stand; BoardingDesks resolves them afresh on every access.
    /// </summary>
    public List<string> boardingDeskReferenceIDs = new List<string>();
    public string connectedCargoBayReferenceID = string.Empty;

    /// <summary>
    /// Empty when no flight is assigned; Occupy and Unoccupy write it.
    /// </summary>
    public string currentFlightReferenceID = string.Empty;
    /// <summary>
    /// Scratch fields reused by CanTransferCargo, IsOccupiedByVehicle and GetCargoToTransfer rather
    /// than holding lasting state.
    /// </summary>
    JobTaskModelVehicle tempVehicleJobTask;
    public string currentFuelTruckReferenceID = string.Empty;
    public string currentServiceTruckReferenceID = string.Empty;
    public string currentCateringTruckReferenceID = string.Empty;
    public string currentBeltLoaderReferenceID = string.Empty;
    public string currentPushbackTruckReferenceID = string.Empty;
    VehicleController tempVehicle;
    TransportableAssetController tempAsset;
    TransportableAssetController returnAsset;
    List<TransportableAssetController> tempTransportableAssetList;

    /// <summary>
    /// Minutes counted while a GA aircraft is parked; NotifyMinuteHasPassed resets it after each
    /// fee.
    /// </summary>
    int parkingCounter;

    public FlightModel CurrentFlight
    {
        // Looked up on every access, so the result follows the ID and can turn null once the
        // flight is gone.
        get { return AirTrafficController.Instance.GetFlightByReferenceID(currentFlightReferenceID); }
    }

    public bool IsHandlingFlight
    {
        get { return CurrentFlight != null; }
    }

    public bool IsHandlingAircraft
    {
        // True only when a flight is assigned and that flight has an aircraft.
        get { return IsHandlingFlight ? CurrentFlight.AircraftIsAssigned : false; }
    }

    public bool CurrentFlightIsCommercial
    {
        get { return IsHandlingFlight ? CurrentFlight is CommercialFlightModel : false; }
    }

    public bool CurrentFlightIsGeneral
    {
        get { return IsHandlingFlight ? CurrentFlight is GeneralFlightModel : false; }
    }

    public bool TurnaroundInProgress
    {
        // Reads the flight's flag, not the stand's turnaroundInProgress field.
        get { return IsHandlingFlight ? CurrentFlight.turnaroundInProgress : false; }
    }

    // Gates(boarding desks)
    public List<BoardingDeskController> BoardingDesks
    {
        // Built from boardingDeskReferenceIDs on each read, so loops that index it resolve it
        // again on every pass.
        get { return BuildingController.Instance.GetObjectListByReferenceIDs<BoardingDeskController>(boardingDeskReferenceIDs); }
    }

    public bool HasAssignedBoardingDesk
    {
        get { return BoardingDesks.Count > 0; }
    }

    /// <summary>
    /// Sum of queuers over all linked desks; 0 when no desk is linked.
    /// </summary>
    public int CurrentQueuers
    {
        get
        {
            if(HasAssignedBoardingDesk)
            {
                int result = 0;
                for (int i = 0; i < BoardingDesks.Count; ++i)
                    result += BoardingDesks[i].CurrentQueuers;
                return result;
            }
            return 0;
        }
    }

    /// <summary>
    /// Counts passengers boarding now across all desks; Boarding waits for this to reach 0.
    /// </summary>
    public int CurrentBoarders
    {
        get
        {
            if(HasAssignedBoardingDesk)
            {
                int result = 0;
                for(int i = 0; i < BoardingDesks.Count; ++i)
                    result += BoardingDesks[i].currentlyBoardingPassengersRefIDs.Count;
                return result;
            }
            return 0;
        }
    }

    // Cargobays
    public CargoBayController CargoBay
    {
        get
        {
            return BuildingController.Instance.GetObjectByReferenceID<CargoBayController>(connectedCargoBayReferenceID);
        }
    }

    public bool HasConnectedCargoBay
    {
        get { return CargoBay != null; }
    }

    // Security
    public List<string> SecurityStations
    {
        // Found from the grid position of the boarding desk connector, not from the stand's
        // centre.
        get { return GridController.Instance.GetListOfSecurityCheckpointsFromPosition(boardingDeskConnector.transform.position); }
    }

    public bool HasConnectedSecurityStation
    {
        get { return SecurityStations.Count > 0; }
    }

    // Stand services
    public FuelTruckController CurrentFuelTruck
    {
        get
        {
            return TrafficController.Instance.GetVehicleByReferenceID<FuelTruckController>(currentFuelTruckReferenceID);
        }
    }

    public bool FuelTruckIsParked
    {
        get { return CurrentFuelTruck != null; }
    }

    public ServiceTruckController CurrentServiceTruck
    {
        get
        {
            return TrafficController.Instance.GetVehicleByReferenceID<ServiceTruckController>(currentServiceTruckReferenceID);
        }
    }

    public bool ServiceVehicleIsParked
    {
        get { return CurrentServiceTruck != null; }
    }

    public ServiceTruckController CurrentCateringTruck
    {
        get
        {
            return TrafficController.Instance.GetVehicleByReferenceID<ServiceTruckController>(currentCateringTruckReferenceID);
        }
    }

    public bool CurrentCateringIsParked
    {
        get { return CurrentCateringTruck != null; }
    }

    public ServiceTruckController CurrentBeltLoader
    {
        get
        {
            return TrafficController.Instance.GetVehicleByReferenceID<ServiceTruckController>(currentBeltLoaderReferenceID);
        }
    }

    public bool BeltLoaderIsParked
    {
        get { return CurrentBeltLoader != null; }
    }

    public ServiceTruckController CurrentPushbackTruck
    {
        get
        {
            return TrafficController.Instance.GetVehicleByReferenceID<ServiceTruckController>(currentPushbackTruckReferenceID);
        }
    }

    public bool PushbackTruckIsParked
    {
        get { return CurrentPushbackTruck != null; }
    }

    public bool AnyServiceVehicleIsParked
    {
        get
        {
            // True if any of the five recorded vehicle IDs still resolves; GAParkingHold and the
            // late-departure check in AnalyzeTurnaround wait on this.
            return ServiceVehicleIsParked || FuelTruckIsParked || CurrentCateringIsParked || BeltLoaderIsParked || PushbackTruckIsParked;
        }
    }

    #region IFoundation
    public Enums.FoundationType FoundationType { get { return foundationType; } set { foundationType = value; } }
    #endregion

    #region IParkable
    /// <summary>
    /// Checks if there is a flight assigned to stand
    /// </summary>
    public bool IsOccupied
    {
        // A stand counts as occupied as soon as a flight is assigned, whether or not the aircraft
        // has arrived.
        get { return CurrentFlight != null; }
    }

    public FlightModel OccupyingFlight
    {
        get { return CurrentFlight; }
    }
    #endregion

    public bool HasTaxiwayConnection
    {
        get { return taxiwayNode != null; }
    }

    public override Transform Transform
    {
        get { return middlePosition; }
    }

    public Transform BoardingPoint
    {
        get { return boardingPoint; }
    }

    public Transform GateDoor
    {
        get { return gateDoor; }
    }

    public override float ObjectCost
    {
        get { return GetObjectCost(FoundationType); }
    }

    /// <summary>
    /// Grass costs the base objectCost, Asphalt and Concrete cost three times it; for example
    /// objectCost 1000 gives 1000 for Grass and 3000 for Concrete.
    /// </summary>
    public float GetObjectCost(Enums.FoundationType foundationType)
    {
        if (foundationType == Enums.FoundationType.Grass)
            return objectCost;
        else if (foundationType == Enums.FoundationType.Asphalt || foundationType == Enums.FoundationType.Concrete)
            return objectCost * 3f;

        return objectCost;
    }

    public bool JobTaskObjectActive
    {
        get { return isActivated; }
    }

    public int RequiredRampAgents
    {
        // Small needs 2 agents, Medium 4, and any other size 6.
        get
        {
            if (size == Enums.ThreeStepScale.Small)
                return 2;
            else if (size == Enums.ThreeStepScale.Medium)
                return 4;
            else
                return 6;
        }
    }

    public List<Transform> EmployeeServicePoints
    {
        // Gives the aircraft's service points only while the flight's turnaround runs, else a new
        // empty list.
        get { return TurnaroundInProgress ? CurrentFlight.Aircraft.employeeServicePoints : new List<Transform>(); }
    }

    void Awake()
    {
        // Resolves child objects by name, so the prefab must contain Jetway (when hasJetway),
        // GateDoor with GateDoorPoint, MiddlePosition and LocationPoints with the named paths; a
        // missing child makes the later lookups throw.
        base.Awake();

        if (hasJetway)
            jetway = spriteTransform.Find("Jetway").GetComponent<JetwayController>();

        gateDoor = spriteTransform.Find("GateDoor");
        gateDoorAnimator = gateDoor.transform.GetComponent<Animator>();

        boardingPoint = gateDoor.transform.Find("GateDoorPoint").transform;
        // The gate door object starts hidden.
        gateDoor.gameObject.SetActive(false);

        middlePosition = transform.Find("MiddlePosition");

        Transform locationPoints = transform.Find("LocationPoints").transform;

        // The parking path array is sized to the child count and filled in child order, so the
        // hierarchy order is the order aircraft follow.
        aircraftParkingPath = new Transform[locationPoints.Find("AircraftParkingPath").childCount];
        for (int i = 0; i < locationPoints.Find("AircraftParkingPath").childCount; i++)
        {
            aircraftParkingPath[i] = locationPoints.Find("AircraftParkingPath").GetChild(i);
        }

        serviceVehicleEntryPoint = locationPoints.Find("ServiceVehicleEntryPoint").transform;

        serviceVehicleEntryPath = new List<Transform>();
        // Entry path points are added in hierarchy order; GetExitPath reverses the same list.
        for (int i = 0; i < locationPoints.Find("ServiceTruckEntryPath").childCount; i++)
        {
            serviceVehicleEntryPath.Add(locationPoints.Find("ServiceTruckEntryPath").GetChild(i));
        }

        rampAgentIdlePoints = new List<Transform>();
        for (int i = 0; i < locationPoints.Find("RampAgentIdlePoints").childCount; i++)
        {
            rampAgentIdlePoints.Add(locationPoints.Find("RampAgentIdlePoints").GetChild(i));
        }

        passengerTransitPath = new List<Transform>();
        for (int i = 0; i < locationPoints.Find("PassengerTransitPath").childCount; i++)
        {
            passengerTransitPath.Add(locationPoints.Find("PassengerTransitPath").GetChild(i));
        }

        // This second assignment replaces the GateDoorPoint value set above, so the boarding point
        // comes from LocationPoints; Boarding later moves it to the gate door or aircraft door.
        boardingPoint = locationPoints.Find("BoardingPoint").transform;
        pushbackPointTrans = locationPoints.Find("PushbackPosition").transform;
        pushBackPointSprite = pushbackPointTrans.GetComponent<SpriteRenderer>();

        boardingPointIndicatorSprite = boardingPoint.GetComponent<SpriteRenderer>();
        tearSprite = spriteTransform.Find("Tear").GetComponent<SpriteRenderer>();
        foundationSprite = spriteTransform.Find("Foundation").GetComponent<SpriteRenderer>();

        turnaroundProcessMonitorActive = false;
        // Reused by UpdateCargoTransitStatus, which clears it each pass.
        tempTransportableAssetList = new List<TransportableAssetController>();
    }

    void Start()
    {
        base.Start();
        // Applies the stored foundation type so the sprites and side lines match it at startup.
        SetFoundationType(FoundationType);
        pushBackPointSprite.enabled = false;

        // Both coroutines loop for the life of the object and are only stopped with the component.
        StartCoroutine(AnalyzeStandOccupancy());
        StartCoroutine(CheckConnectors());
    }

    public override void ChangeToPlaced(bool setFolder)
    {
        base.ChangeToPlaced(setFolder);
        SetTearSprite();

        // Defaults
        if (!spawnFromSerializable)
        {
            acceptCommercial = false;
            acceptGA = false;
        }
    }

    public override void ChangeToBuilt(bool activateOnBuild)
    {
        // Always passes false, so the activateOnBuild argument is ignored.
        base.ChangeToBuilt(false);
    }

    public override bool CanDemolish()
    {
        // Once built a stand cannot be demolished; only unbuilt ones reach the base check.
        if (isBuilt) return false;

        return base.CanDemolish();
    }

    public override void Remove()
    {
        Transform taxiwayNodes = transform.Find("TaxiwayBuilderNodes");
        // Each TaxiwayBuilderNode under TaxiwayBuilderNodes is unregistered before the base
        // removal.
        for (int i = 0; i < taxiwayNodes.childCount; i++)
        {
            TaxiwayBuilderNode taxiwayNode =
                taxiwayNodes.GetChild(i).GetComponent<TaxiwayBuilderNode>();
            TaxiwayController.Instance.RemoveBuilderNode(taxiwayNode);
        }
        base.Remove();
    }

    protected override void UpdateObjectFunctionality()
    {
        // Condition 0 marks the stand broken; a positive condition clears it unless a repair is
        // running, which keeps it broken until the repair ends.
        if (Condition == 0)
        {
            isBroken = true;
        }
        else if (Condition > 0 && !isBeingRepaired)
        {
            isBroken = false;
        }

        // Warns below 20% condition even when not broken; for example Condition 0.15 shows the
        // warning.
        if (isBroken || Condition < 0.2f)
        {
            AddAnnouncer(DataPlaceholderUI.Instance.UIExclamation);
            // The notification key is the reference ID plus "tooDamaged", so the same key lets the
            // else branch remove it.
            NotificationsController.Instance.AttemptSendNotification("A stand is too damaged to be used!",
    transform.position, Enums.NotificationType.Operations,
    Enums.MessageSeverity.High, GetReferenceID() + "tooDamaged", GetReferenceID(),
    Enums.NotificationObjectType.PlaceableObject);
        }
        else
        {
            RemoveAnnouncer();
            NotificationsController.Instance.AttemptRemoveNotification(GetReferenceID() + "tooDamaged");
        }
    }

    public void SetFoundationType(Enums.FoundationType foundationType)
    {
        // A new random tear sprite is picked for the stand's size each time the foundation
        // changes.
        SetTearSprite();
        // Medium stands cannot store Grass: asking for Grass stores Concrete.
        if(size == Enums.ThreeStepScale.Medium && foundationType == Enums.FoundationType.Grass)
        {
            FoundationType = Enums.FoundationType.Concrete;
        }
        else
        {
            FoundationType = foundationType;
        }

        // Grass hides the foundation sprite, centre line and connector sprite and turns the side
        // lines white; Asphalt and Concrete show them and give the side lines a fixed tint.
        switch (foundationType)
        {
            case Enums.FoundationType.Grass:
                foundationSprite.enabled = false;
                if (centerLine != null)
                    centerLine.gameObject.SetActive(false);
                if (connectorSprite != null)
                    connectorSprite.gameObject.SetActive(false);
                for (int i = 0; i < sideLines.Length; ++i)
                    sideLines[i].color = new Color32(255, 255, 255, 255);
                break;
            case Enums.FoundationType.Asphalt:
                foundationSprite.enabled = true;
                // Asphalt gets a random sprite from the small asphalt set each call.
                foundationSprite.sprite = DataPlaceholder.Instance.smallAsphaltSprites[Utils.RandomRangeI(0, DataPlaceholder.Instance.smallAsphaltSprites.Length - 1)];
                if (centerLine != null)
                    centerLine.gameObject.SetActive(true);
                if (connectorSprite != null)
                    connectorSprite.gameObject.SetActive(true);
                for(int i = 0; i < sideLines.Length; ++i)
                    sideLines[i].color = new Color32(172, 65, 65, 255);
                break;
            case Enums.FoundationType.Concrete:
                foundationSprite.enabled = true;
                foundationSprite.sprite = DataPlaceholder.Instance.smallConcreteSprite;
                if (centerLine != null)
                    centerLine.gameObject.SetActive(true);
                if (connectorSprite != null)
                    connectorSprite.gameObject.SetActive(true);
                for (int i = 0; i < sideLines.Length; ++i)
                    sideLines[i].color = new Color32(172, 65, 65, 255);
                break;
        }

        // Refreshes the upgrade panel so it shows the new foundation.
        StructureUpgradeUI.Instance.SetUpgradePanel(this);
    }

    #region IVariation
    public Variation[] Variations
    {
        get
        {
            // Medium stands offer only Concrete and Asphalt, keeping the Grass ban of
            // SetFoundationType; others offer all three.
            if (size == Enums.ThreeStepScale.Medium)
            {
                // Labels show the price from GetObjectCost with thousands separators, for example
                // objectCost 1500 gives "CONCRETE $4,500".
                Variation v_0 = new Variation(1, DataPlaceholder.Instance.smallConcreteSprite, "CONCRETE $" + GetObjectCost(Enums.FoundationType.Concrete).ToString("N0"));
                Variation v_2 = new Variation(2, DataPlaceholder.Instance.GetRandomAsphalt(), "ASPHALT $" + GetObjectCost(Enums.FoundationType.Asphalt).ToString("N0"));
                return new Variation[] { v_0, v_2 };
            }

            else
            {
                Variation v_0 = new Variation(0, DataPlaceholder.Instance.smallGrassSprites[0], "GRASS $" + GetObjectCost(Enums.FoundationType.Grass).ToString("N0"));
                Variation v_1 = new Variation(1, DataPlaceholder.Instance.smallConcreteSprite, "CONCRETE $" + GetObjectCost(Enums.FoundationType.Concrete).ToString("N0"));
                Variation v_2 = new Variation(2, DataPlaceholder.Instance.GetRandomAsphalt(), "ASPHALT $" + GetObjectCost(Enums.FoundationType.Asphalt).ToString("N0"));
                return new Variation[] { v_0, v_1, v_2 };
            }
        }
    }

    public void SetVariation(int index)
    {
        // Index 0 is Grass, 1 Concrete and 2 Asphalt, matching the Variation IDs; other values do
        // nothing.
        switch (index)
        {
            case 0:
                SetFoundationType(Enums.FoundationType.Grass);
                break;
            case 1:
                SetFoundationType(Enums.FoundationType.Concrete);
                break;
            case 2:
                SetFoundationType(Enums.FoundationType.Asphalt);
                break;
        }
    }
    #endregion

    // Observer Pattern - Called from TimeController
    public void NotifyMinuteHasPassed()
    {
        // Only counts while a GA aircraft is held; GAParkingHold subscribes the stand to
        // TimeController for that span.
        if (gaIsParked)
        {
            parkingCounter++;

            // The fee is charged when the counter passes 5, which is every sixth minute.
            if (parkingCounter > 5)
            {
                // Half the small-stand fee, halved again at night; for example a fee of 20 gives
                // 10, or 5 at night.
                float pc = EconomyController.Instance.GetEconomyData().smallStandParkingFee / 10f * 5f;
                if(TimeController.Instance.GetCurrentDayState() == Enums.DayState.Night)
                {
                    pc /= 2f;
                }
                EconomyController.Instance.CollectStandParkingFee(pc, transform);
                parkingCounter = 0;
            }
        }
    }

    #region IVehicleAccessible
    public Transform GetObjectEntryExitPoint(Enums.TravelDirection travelDirection)
    {
        // Vehicles enter and leave at the same point, whatever the direction.
        return serviceVehicleEntryPoint;
    }

    public List<Transform> GetEntryPath(Enums.VehicleType vehicleType, Enums.TravelDirection travelDirection)
    {
        // A copy of the entry path, so adding aircraft points does not change the stored list.
        List<Transform> returnList = new List<Transform>();
        returnList.AddRange(serviceVehicleEntryPath);
        switch (vehicleType)
        {
            // Fuel trucks and service trucks end at their own point on the aircraft; other types
            // stop at the path's end, and with no flight no aircraft point is added.
            case Enums.VehicleType.FuelTruckAvgas100LL:
            case Enums.VehicleType.FuelTruckJetA1:
                if (IsHandlingFlight)
                    returnList.Add(CurrentFlight.Aircraft.fuelTruckPoint);

                break;
            case Enums.VehicleType.ServiceTruck:
                if (IsHandlingFlight)
                    returnList.Add(CurrentFlight.Aircraft.serviceTruckPoint);
                break;
        }

        return returnList;
    }

    public bool IsOccupiedByVehicle(ServiceVehicleController vehicle, bool overrideSelfCheck)
    {
        // Answers whether a different, parked vehicle of the same kind holds the slot; belt
        // loaders and all other types always get false.
        switch (vehicle.GetModel<ServiceVehicleModel>().vehicleType)
        {
            case Enums.VehicleType.FuelTruckAvgas100LL:
            case Enums.VehicleType.FuelTruckJetA1:
                // Without overrideSelfCheck, the vehicle asking or an empty slot means not
                // occupied; with it, the recorded vehicle is checked even when it is the asker.
                if (vehicle.ReferenceID.Equals(currentFuelTruckReferenceID) || currentFuelTruckReferenceID.Equals(string.Empty))
                {
                    if (!overrideSelfCheck)
                        return false;
                }

                tempVehicle = TrafficController.Instance.GetVehicleByReferenceID<ServiceVehicleController>(currentFuelTruckReferenceID);
                if (tempVehicle != null)
                {
                    // The recorded vehicle counts only if it is within 20 units of the stand and
                    // parked; otherwise its ID is dropped so the slot frees itself.
                    if ((Utils.IsPositionWithinArea(transform.position, 20f, tempVehicle.transform.position)) && tempVehicle.VehicleModel.isParked)
                        return true;
                    else
                    {
                        currentFuelTruckReferenceID = string.Empty;
                        return false;
                    }
                }
                else
                {
                    currentFuelTruckReferenceID = string.Empty;
                    return false;
                }
            case Enums.VehicleType.ServiceTruck:
                if (vehicle.ReferenceID.Equals(currentServiceTruckReferenceID) || currentServiceTruckReferenceID.Equals(string.Empty))
                {
                    if (!overrideSelfCheck)
                        return false;
                }
                tempVehicle = TrafficController.Instance.GetVehicleByReferenceID<ServiceVehicleController>(currentServiceTruckReferenceID);
                if (tempVehicle != null)
                {
                    if ((Utils.IsPositionWithinArea(transform.position, 20f, tempVehicle.transform.position)) && tempVehicle.VehicleModel.isParked)
                        return true;
                    else
                    {
                        currentServiceTruckReferenceID = string.Empty;
                        return false;
                    }
                }
                else
                {
                    currentServiceTruckReferenceID = string.Empty;
                    return false;
                }
            case Enums.VehicleType.BeltLoader:
                return false;
            default:
                return false;
        }
    }

    public void Occupy(ServiceVehicleController vehicle)
    {
    }

    /// <summary>
    /// Records the vehicle in the slot for its type; catering and pushback slots are not set here.
    /// </summary>
    public void ParkVehicle(ServiceVehicleController vehicle)
    {
        switch (vehicle.GetModel<ServiceVehicleModel>().vehicleType)
        {
            case Enums.VehicleType.FuelTruckAvgas100LL:
            case Enums.VehicleType.FuelTruckJetA1:
                currentFuelTruckReferenceID = vehicle.ReferenceID;
                break;
            case Enums.VehicleType.ServiceTruck:
                currentServiceTruckReferenceID = vehicle.ReferenceID;
                // For a service truck the job task's direction becomes the stand's
                // currentTransitDirection, and a commercial flight rebuilds its baggage list for
                // that direction.
                JobTaskModelVehicle jobTask = JobTaskController.Instance
                    .GetJobTaskModelByReferenceID<JobTaskModelVehicle>(vehicle.GetModel<ServiceVehicleModel>().currentJobTaskReferenceID);
                currentTransitDirection = JobTaskController.Instance
                    .GetJobTaskModelByReferenceID<JobTaskModelVehicle>(vehicle.GetModel<ServiceVehicleModel>().currentJobTaskReferenceID).flightJobTaskDirection;
                CommercialFlightModel cfm = AirTrafficController.Instance.GetFlightByReferenceID(jobTask.businessObjectReferenceID) as CommercialFlightModel;
                if (cfm != null)
                    cfm.UpdateBaggageReferenceList(currentTransitDirection);
                break;
            case Enums.VehicleType.BeltLoader:
                currentBeltLoaderReferenceID = vehicle.ReferenceID;
                break;
        }
    }

    public void UnparkVehicle(ServiceVehicleController vehicle)
    {
        switch (vehicle.GetModel<ServiceVehicleModel>().vehicleType)
        {
            case Enums.VehicleType.FuelTruckAvgas100LL:
            case Enums.VehicleType.FuelTruckJetA1:
                // Clears a slot only when the leaving vehicle is the one recorded, so a different
                // truck's unpark leaves it alone.
                if (vehicle.ReferenceID == currentFuelTruckReferenceID)
                    currentFuelTruckReferenceID = string.Empty;
                break;
            case Enums.VehicleType.ServiceTruck:
                if (vehicle.ReferenceID == currentServiceTruckReferenceID)
                    currentServiceTruckReferenceID = string.Empty;
                break;
            case Enums.VehicleType.BeltLoader:
                if (vehicle.ReferenceID == currentBeltLoaderReferenceID)
                    currentBeltLoaderReferenceID = string.Empty;
                break;
        }
    }

    public void UnparkAllVehicles()
    {
        // Clears all five slots without checking which vehicles are still there.
        currentFuelTruckReferenceID = string.Empty;
        currentServiceTruckReferenceID = string.Empty;
        currentBeltLoaderReferenceID = string.Empty;
        currentPushbackTruckReferenceID = string.Empty;
        currentCateringTruckReferenceID = string.Empty;
    }

    public Transform GetObjectExitPoint(Enums.TravelDirection travelDirection)
    {
        return serviceVehicleEntryPoint;
    }

    public List<Transform> GetExitPath(Enums.VehicleType vehicleType, Enums.TravelDirection travelDirection)
    {
        // The entry path reversed, then the entry point; for example path A, B, C gives C, B, A,
        // entry point.
        List<Transform> result = new List<Transform>();
        result.AddRange(serviceVehicleEntryPath);
        result.Reverse();
        result.Add(serviceVehicleEntryPoint);
        return result;
    }
    #endregion

    #region Turnaround
    /// <summary>
    ///  Set to run all continuously no matter what is parked at the gate 
    /// </summary>
    /// <returns></returns>
    IEnumerator AnalyzeStandOccupancy()
    {
        // A first one-second wait before polling starts.
        yield return Utils.oneSecondWait;

        while (true)
        {
            if (IsHandlingFlight)
            {
                if (TurnaroundInProgress)
                {
                    // Yields into AnalyzeTurnaround, so polling pauses until that coroutine ends
                    // and then goes on.
                    yield return StartCoroutine(AnalyzeTurnaround());
                }
            }
            yield return Utils.oneSecondWait;
        }
    }

    void InitiateTurnaround()
    {
        // Wear scales with size and foundation, divided by 100; a small grass stand gives 5 / 100
        // = 0.05 to UseObject.
        float multiplier = GetWeightDamageMultiplier() / 100f;
        UseObject(multiplier, true, false);
        SetSpriteDamageLevel();

        FlightModel currentFlight = CurrentFlight;
        turnaroundInProgress = true;

        // Requested Services
        // Refueling service
        if (!currentFlight.refuelingCompleted && !currentFlight.refuelingInProgress && currentFlight.refuelingRequested)
        {
            if ((currentFlight.Aircraft.am.fuelType == Enums.FuelType.Avgas100LL &&
                AirportController.Instance.AirportData.avgas100LLRefuelingServiceEnabled) ||
                (currentFlight.Aircraft.am.fuelType == Enums.FuelType.JetA1 &&
                AirportController.Instance.AirportData.jetA1RefuelingServiceEnabled))
            {
                currentFlight.RequestRefueling();
            }
            else
            {
                currentFlight.refuelingRequested = false;
            }
        }
        // Refueling additional service
        else if (currentFlight.refuelingRequested && currentFlight.Aircraft.am.FuelPercentage < 1f &&
            !JobTaskController.Instance.CheckIfJobTaskExistsByObjectReferenceIDAndJobTaskType(GetReferenceID(), Enums.VehicleJobTaskType.AircraftRefueling))
        {
            currentFlight.RequestRefueling();
        }

        // Cargo unloading
        if (CurrentFlightIsCommercial)
        {
            CommercialFlightModel currentCommercialFlight = currentFlight as CommercialFlightModel;
            if (!currentCommercialFlight.cargoUnloadingInitiated &&
                !currentCommercialFlight.cargoUnloadingCompleted &&
                currentCommercialFlight.cargoUnloadingRequested)
            {
                // Cargo moves only with the baggage system enabled and a bay that passes
                // IsConnectedToCargoBay for that direction; otherwise the request is dropped,
                // which the block below then marks complete.
                if (AirportController.Instance.AirportData.baggageHandlingSystemEnabled &&
                    IsConnectedToCargoBay(Enums.TravelDirection.Arrival, true))
                {
                    currentCommercialFlight.AttemptInitiateBaggageUnloading(connectedCargoBayReferenceID);
                }
                else
                {
                    currentCommercialFlight.cargoUnloadingRequested = false;
                }
            }

            if (!currentCommercialFlight.cargoLoadingInitiated &&
                !currentCommercialFlight.cargoLoadingCompleted &&
                currentCommercialFlight.cargoLoadingRequested)
            {
                if (AirportController.Instance.AirportData.baggageHandlingSystemEnabled &&
                    IsConnectedToCargoBay(Enums.TravelDirection.Departure, true))
                {
                    currentCommercialFlight.InitiateBaggageLoading(connectedCargoBayReferenceID);
                }
                else
                {
                    currentCommercialFlight.cargoLoadingRequested = false;
                }
            }
        }

        // Eventual complements
        if (!currentFlight.refuelingRequested)
            currentFlight.refuelingCompleted = true;

        if (!currentFlight.boardingRequested)
            currentFlight.boardingCompleted = true;

        if (!currentFlight.deboardingRequested)
            currentFlight.deboardingCompleted = true;

        if (!currentFlight.cargoUnloadingRequested)
            currentFlight.CompleteCargoTransfer(Enums.TravelDirection.Arrival);

        if (!currentFlight.cargoLoadingRequested)
            currentFlight.CompleteCargoTransfer(Enums.TravelDirection.Departure);

        if (!currentFlight.rampAgentServiceRequested)
            currentFlight.rampAgentServiceCompleted = true;

        if (!currentFlight.maintenanceInProgress)
            currentFlight.maintenanceCompleted = true;

        if (!currentFlight.cleaningServiceRequested)
            currentFlight.cleaningServiceCompleted = true;

        if (!currentFlight.cateringServiceRequested)
            currentFlight.cateringServiceCompleted = true;

        if (!currentFlight.deIcingRequested)
            currentFlight.deIcingCompleted = true;

        // Startup turnaround procedure
        if (CurrentFlightIsCommercial && !currentFlight.deboardingCompleted)
            StartCoroutine(Deboarding());
        else if (CurrentFlightIsGeneral)
            StartCoroutine(GAParkingHold());
        else if(currentFlight is TestFlightModel)
            StartCoroutine(TestFlightDelay());
    }

    /// <summary>
    /// Analyze the turnaround process and initiate/complete whatever needs to be done at the time
    /// </summary>
    /// <returns></returns>
    IEnumerator AnalyzeTurnaround()
    {
        // Drops the recorded service truck when either cargo direction was not requested.
        if (IsHandlingFlight && (!CurrentFlight.cargoLoadingRequested || !CurrentFlight.cargoUnloadingRequested))
            currentServiceTruckReferenceID = string.Empty;

        while (true)
        {
            if (!IsHandlingFlight)
            {
                break;
            }

            // A canceled flight has all activities completed so step 6 can end the turnaround.
            if (CurrentFlight.isCanceled)
                CurrentFlight.CompleteAllTurnaroundActivities();

            // 1. Aircraft shutdown | Startup
            if (CurrentFlight.Aircraft.IsAircraftShutDown && !turnaroundProcessMonitorActive)
            {
                turnaroundProcessMonitorActive = true;

                if (hasJetway)
                    jetway.ConnectJetway(CurrentFlight.Aircraft, transform.rotation.eulerAngles.z);

                InitiateTurnaround();
            }

            // 2. Boarding Starts
            if (CurrentFlight.currentTravelDirection == Enums.TravelDirection.Arrival &&
                CurrentFlight.Aircraft.am.aircraftAction == Enums.AircraftAction.ShutDown &&
                CurrentFlight.deboardingCompleted)
            {
                CurrentFlight.currentTravelDirection = Enums.TravelDirection.Departure;

                if (CurrentFlightIsCommercial && CurrentFlight.boardingRequested && !CurrentFlight.boardingInProgress)
                {
                    (CurrentFlight as CommercialFlightModel).RequestBoardingService();
                    CurrentFlight.boardingInProgress = true;
                }
            }

            // 3. Baggage and cargo related jobs
            // Baggage unloading
            if (CurrentFlight.cargoUnloadingInitiated &&
                CurrentFlight.cargoUnloadingFromAircraftCompleted &&
                CurrentFlight.cargoUnloadingToCargoBayCompleted)
            {
                CurrentFlight.CompleteCargoTransfer(Enums.TravelDirection.Arrival);
            }
            // Baggage loading
            if (CurrentFlight.cargoLoadingInitiated &&
                CurrentFlight.cargoLoadingFromCargoBayCompleted &&
                CurrentFlight.cargoLoadingToAircraftCompleted)
            {
                CurrentFlight.CompleteCargoTransfer(Enums.TravelDirection.Departure);
            }

            // 4. Maintenance
            if (CurrentFlight.maintenanceInProgress && CurrentFlight.Aircraft.OperationalCondition >= 1f)
            {
                CurrentFlight.maintenanceInProgress = false;
                CurrentFlight.maintenanceCompleted = true;
            }

            // 5. Ramp Agent Service
            if (CurrentFlight.rampAgentServiceInProgress && CurrentFlight.Aircraft.ServiceCondition >= 1f)
            {
                CurrentFlight.rampAgentServiceInProgress = false;
                CurrentFlight.rampAgentServiceCompleted = true;
            }

            // 6. Turnaround Complete
            if (CurrentFlight.TurnaroundComplete)
            {
                int counter = 0;
                // GA and test flights wait while gaIsParked; GAParkingHold and TestFlightDelay
                // clear it.
                if (CurrentFlightIsGeneral || CurrentFlight is TestFlightModel)
                {
                    while (gaIsParked)
                    {
                        yield return Utils.oneSecondWait;
                    }
                }
                else if (CurrentFlightIsCommercial)
                {
                    // Commercial flights wait until 45 minutes before departure, for at most about
                    // 100 one-second ticks.
                    while (TimeController.Instance.GetCurrentContinuousTime().AddMinutes(45)
                        < CurrentFlight.departureTimeDT)
                    {
                        counter++;

                        if (counter > 100)
                            break;

                        yield return Utils.oneSecondWait;
                    }
                }
                TerminateTurnaround();
                break;
            }

            // 7. Check if departure time has been passed with services not being completed
            if (CurrentFlightIsCommercial)
            {
                // Fires when the time is at least 10 minutes past departure, deboarding is done,
                // no one queues and no service vehicle is parked; it is checked again each second
                // while it holds.
                if (TimeController.Instance.GetCurrentContinuousTime().AddMinutes(-10)
                    >= CurrentFlight.departureTimeDT && CurrentFlight.deboardingCompleted && CurrentQueuers == 0 && !AnyServiceVehicleIsParked)
                {
                    // Ask shows a yes/no panel wired to DelayFlight; AlwaysDelay moves departure
                    // to one hour from now; AlwaysSendAway completes all activities.
                    if (AirportController.Instance.AirportData.delayActionType == Enums.DelayActionType.Ask)
                    {
                        DialogPanel.Instance.ShowQuestionPanel(DelayFlight, "Flight " + CurrentFlight.CurrentFlightNumber + " is running late. Do you wish to delay flight by one hour?", true);
                    }
                    else
                    {
                        if (AirportController.Instance.AirportData.delayActionType == Enums.DelayActionType.AlwaysDelay)
                        {
                            CurrentFlight.departureTimeDT = TimeController.Instance.GetCurrentContinuousTime().AddHours(1);
                        }
                        else if (AirportController.Instance.AirportData.delayActionType == Enums.DelayActionType.AlwaysSendAway)
                        {
                            CurrentFlight.CompleteAllTurnaroundActivities();
                        }
                    }
                }
            }

            yield return Utils.oneSecondWait;
        }

        // Hides any delay question left open once the loop ends.
        DialogPanel.Instance.HidePanel();
    }

    void DelayFlight(bool value)
    {
        // Callback of the delay question: yes moves departure to one hour from now, no sends the
        // flight away; nothing changes if the flight is gone.
        if (IsHandlingFlight)
        {
            if (value)
            {
                CurrentFlight.departureTimeDT = TimeController.Instance.GetCurrentContinuousTime().AddHours(1);
            }
            else
            {
                CurrentFlight.CompleteAllTurnaroundActivities();
            }
        }

        DialogPanel.Instance.HidePanel();
    }

    /// <summary>
    /// Parks GA until it is the time for departure
    /// </summary>
    /// <returns></returns>
    IEnumerator GAParkingHold()
    {
        // Subscribing starts the minute ticks that charge parking fees while gaIsParked is true.
        TimeController.Instance.Subscribe(this);
        gaIsParked = true;

        // Polls each frame until 30 minutes before departure in game time.
        while (TimeController.Instance.GetCurrentContinuousTime() < CurrentFlight.departureTimeDT.AddMinutes(-30))
        {
            yield return null;
        }

        int counter = 0;

        // If refueling has been requested
        if (CurrentFlight.refuelingRequested)
        {
            // Waits up to about 60 one-second ticks for refueling; on timeout the GA rating is set
            // to 0.8 and a notice is sent.
            while (!CurrentFlight.refuelingCompleted)
            {
                counter++;
                if (counter > 60)
                {
                    StatisticsRepository.Instance.GAApprovalRating = 0.8f;
                    NotificationsController.Instance.AttemptSendNotification("A GA flight did not receive the requested service! Your rating has decreased.",
                        Enums.NotificationType.Generic, Enums.MessageSeverity.High, string.Empty, false);
                    break;
                }
                yield return Utils.oneSecondWait;
            }
        }

        // The same counter goes on from the refueling wait, so if refueling took 20 ticks,
        // vehicles get about 40 more before every slot is cleared.
        while (AnyServiceVehicleIsParked)
        {
            counter++;
            if (counter > 60)
                UnparkAllVehicles();
            yield return Utils.oneSecondWait;
        }

        CurrentFlight.CompleteAllTurnaroundActivities();
        gaIsParked = false;
        TimeController.Instance.Unsubscribe(this);
    }

    IEnumerator TestFlightDelay()
    {
        gaIsParked = true;

        // A wait of 60 to 120 seconds in scaled time before checking for refueling.
        yield return new WaitForSeconds(Utils.RandomRangeI(1f * 60f, 2f * 60f));

        // If terminated before job completion
        if (!IsHandlingFlight)
        {
            gaIsParked = false;
            yield break;
        }

        // If refueling has been requested
        if (CurrentFlight.refuelingRequested)
        {
            // Unlike the GA hold, this refueling wait has no time limit.
            while (!CurrentFlight.refuelingCompleted)
            {
                yield return null;
            }
        }

        CurrentFlight.CompleteAllTurnaroundActivities();
        gaIsParked = false;
    }

    public void TerminateTurnaround()
    {
        if (IsHandlingFlight)
        {
            // Stops boarding, marks refueling complete and completes all job tasks tied to the
            // flight's reference ID.
            if (CurrentFlightIsCommercial)
                (CurrentFlight as CommercialFlightModel).isBoarding = false;
            CurrentFlight.refuelingCompleted = true;
            JobTaskController.Instance.CompleteAllRelatedBusinessJobTasks(CurrentFlight.referenceID);
        }

        if (hasJetway)
            jetway.DisconnectJetway();

        // The flight's flag is cleared and the aircraft restarted only when an aircraft is
        // assigned.
        if (IsHandlingAircraft)
        {
            CurrentFlight.turnaroundInProgress = false;
            CurrentFlight.Aircraft.StartUpAircraft();
        }

        // Resets the stand's flags so the next flight starts with a fresh turnaround.
        gaIsParked = false;
        turnaroundProcessMonitorActive = false;
        turnaroundInProgress = false;
        UnparkAllVehicles();
    }
    #endregion

    #region IEmployeeJobTaskObject
    public void ActivateDeactivateJobTaskObject(EmployeeModel employee, bool status)
    {
        if (IsHandlingFlight)
        {
            if (status && !CurrentFlight.rampAgentServiceInProgress)
            {
                switch (employee.employeeType)
                {
                    case Enums.EmployeeType.RampAgent:
                        break;
                    case Enums.EmployeeType.Mechanic:
                        break;
                }
            }
            else if (!status && CurrentFlight.rampAgentServiceInProgress)
            {
                switch (employee.employeeType)
                {
                    case Enums.EmployeeType.RampAgent:
                        break;
                    case Enums.EmployeeType.Mechanic:
                        break;
                }
            }
        }
    }
    #endregion

    #region IVehicleJobTaskObject
    public void ActivateDeactivateJobTaskObject(ServiceVehicleModel vehicle, bool status)
    {
        // Fuel trucks go to StartRefuelingProcess; service trucks go to unloading or loading by
        // their job task type; other types are ignored.
        switch (vehicle.vehicleType)
        {
            case Enums.VehicleType.FuelTruckAvgas100LL:
            case Enums.VehicleType.FuelTruckJetA1:
                StartRefuelingProcess(vehicle as FuelTruckModel, status);
                break;
            case Enums.VehicleType.ServiceTruck:
                JobTaskModelVehicle jobTask = JobTaskController.Instance
                    .GetJobTaskModelByReferenceID<JobTaskModelVehicle>(vehicle.currentJobTaskReferenceID);
                if (jobTask.vehicleJobTaskType == Enums.VehicleJobTaskType.CargoUnloading)
                {
                    StartCargoUnloadingProcess(status);
                }
                else if (jobTask.vehicleJobTaskType == Enums.VehicleJobTaskType.CargoLoading)
                {
                    StartCargoLoadingProcess(status);
                }
                break;
        }
    }
    #endregion

    #region Service Methods
    #region Refueling
    public void StartRefuelingProcess(FuelTruckModel fuelTruck, bool status)
    {
        if (status)
        {
            // Started by name, with the truck as argument, so StopCoroutine with the same name can
            // stop it.
            StartCoroutine("RefuelingProcess", fuelTruck);
        }
        else
        {
            StopCoroutine("RefuelingProcess");
        }
    }

    IEnumerator RefuelingProcess(FuelTruckModel fuelTruck)
    {
        // Controller lookup for the charge location.
        FuelTruckController ftc = TrafficController.Instance.GetVehicleByReferenceID<FuelTruckController>(fuelTruck.referenceID);

        fuelTruck.fuelTransitInProgress = true;
        float fuelTransitChunkSize = 5f;

        // A three-second wait, then one fuel chunk per second while the stand's turnaround runs.
        yield return Utils.threeSecondWait;
        while (true)
        {
            if (!turnaroundInProgress)
            {
                fuelTruck.fuelTransitInProgress = false;
                yield break;
            }

            CurrentFlight.refuelingInProgress = true;
            // The chunk is the tank capacity over a random divisor from 75 to 125; for example
            // 20000 liters over 100 gives 200 liters per tick.
            fuelTransitChunkSize = CurrentFlight.Aircraft.am.fuelTankCapacityLiters / Utils.RandomRangeI(75, 125);
            // The truck may hand over less than the chunk; only the amount given is added to the
            // tank and charged.
            float transferedFuel = fuelTruck.UnloadFuel(fuelTransitChunkSize);
            CurrentFlight.Aircraft.am.currentFuelTankLevelLiters += transferedFuel;
            BusinessController.Instance.ChargeForFuel(CurrentFlight.Aircraft.am.fuelType, transferedFuel, ftc.transform);

            // Stops when the requested share is reached, refueling is marked done elsewhere, or
            // the tank is full.
            if (CurrentFlight.RequestedFuelPercentage >= 1.0f ||
                CurrentFlight.refuelingCompleted ||
                CurrentFlight.Aircraft.am.FuelPercentage >= 1.0f)
            {
                CurrentFlight.refuelingCompleted = true;
                break;
            }
            // Request more fuel
            // If transered fuel is less than cargo
            else if (transferedFuel < fuelTransitChunkSize)
            {
                // If requested fuel percentage is larger than 100%, trigger more refueling
                // Else disable refueling operations
                if (1f < CurrentFlight.RequestedFuelPercentage)
                    CurrentFlight.RequestRefueling();
                else
                    CurrentFlight.refuelingCompleted = true;
                break;
            }

            yield return Utils.oneSecondWait;
        }

        fuelTruck.fuelTransitInProgress = false;
        CurrentFlight.refuelingInProgress = false;
    }
    #endregion

    #region Cargo unloading
    public void StartCargoUnloadingProcess(bool status)
    {
        // With no flight, or when told to stop, arrival cargo is marked complete at once.
        if (IsHandlingFlight)
        {
            if (status)
            {
                StartCoroutine(UpdateCargoTransitStatus(Enums.TravelDirection.Arrival));
            }
            else
            {
                StopCoroutine("StartCargoUnloadingProcess");
                CompleteCargoTransfer(Enums.TravelDirection.Arrival);
            }
        }
        else
        {
            CompleteCargoTransfer(Enums.TravelDirection.Arrival);
        }
    }
    #endregion

    #region Cargo loading
    public void StartCargoLoadingProcess(bool status)
    {
        // Same rules as unloading, for the Departure direction.
        if (IsHandlingFlight)
        {
            if (status)
            {
                StartCoroutine(UpdateCargoTransitStatus(Enums.TravelDirection.Departure));
            }
            else
            {
                StopCoroutine("UpdateCargoTransitStatus");
                CompleteCargoTransfer(Enums.TravelDirection.Departure);
            }
        }
        else
        {
            CompleteCargoTransfer(Enums.TravelDirection.Departure);
        }
    }
    #endregion

    IEnumerator UpdateCargoTransitStatus(Enums.TravelDirection travelDirection)
    {
        // Bootstrap wait for init complete
        while (!SaveLoadGameDataController.Instance.loadComplete)
            yield return null;

        while (true)
        {
            tempTransportableAssetList.Clear();

            bool allCargoTransited = true;
            // Once the flight is gone both directions are marked complete and polling ends.
            if (!IsHandlingFlight)
            {
                CompleteCargoTransfer(Enums.TravelDirection.Departure);
                CompleteCargoTransfer(Enums.TravelDirection.Arrival);
                yield break;
            }

            if (travelDirection == Enums.TravelDirection.Arrival)
            {
                // Unloading is checked only after deboarding and only while unloading from the
                // aircraft is unfinished.
                if (CurrentFlight.deboardingCompleted && !(CurrentFlight as CommercialFlightModel).cargoUnloadingFromAircraftCompleted)
                {
                    tempTransportableAssetList = AirportController.Instance.GetAssetListByReferenceIDs<TransportableAssetController>((CurrentFlight as CommercialFlightModel).arrivalBaggageReferenceList);
                    for (int i = 0; i < tempTransportableAssetList.Count; i++)
                    {
                        // Assets more than 60 units from the stand are skipped and do not block
                        // completion.
                        if (Vector2.Distance(tempTransportableAssetList[i].transform.position, transform.position) > 60)
                            continue;

                        // Any checked-in arrival asset not yet on a trailer keeps unloading open;
                        // an empty or all-distant list counts as done at once.
                        if (tempTransportableAssetList[i].GetModel<TransportableAssetModel>().hasBeenCheckedIn && !tempTransportableAssetList[i].AssetModel.isOnTrailer)
                        {
                            allCargoTransited = false;
                            break;
                        }
                    }

                    (CurrentFlight as CommercialFlightModel).cargoUnloadingFromAircraftCompleted = allCargoTransited;

                    if (allCargoTransited)
                    {
                        CompleteCargoTransfer(Enums.TravelDirection.Arrival);
                        yield break;
                    }
                }
            }
            else if (travelDirection == Enums.TravelDirection.Departure)
            {
                if (!(CurrentFlight as CommercialFlightModel).cargoLoadingToAircraftCompleted)
                {
                    tempTransportableAssetList = AirportController.Instance.GetAssetListByReferenceIDs<TransportableAssetController>((CurrentFlight as CommercialFlightModel).departureBaggageReferenceList);
                    for (int i = 0; i < tempTransportableAssetList.Count; i++)
                    {
                        if (Vector2.Distance(tempTransportableAssetList[i].transform.position, transform.position) > 60)
                            continue;

                        // Loading stays open while any nearby checked-in departure asset is not on
                        // the aircraft.
                        if (tempTransportableAssetList[i].AssetModel.travelDirection == Enums.TravelDirection.Departure &&
                            tempTransportableAssetList[i].GetModel<TransportableAssetModel>().hasBeenCheckedIn && !tempTransportableAssetList[i].AssetModel.isOnAircraft)
                        {
                            allCargoTransited = false;
                            break;
                        }
                    }

                    (CurrentFlight as CommercialFlightModel).cargoLoadingToAircraftCompleted = allCargoTransited;

                    if (allCargoTransited)
                    {
                        CompleteCargoTransfer(Enums.TravelDirection.Departure);
                        yield break;
                    }
                }
            }

            yield return Utils.oneSecondWait;
        }
    }

    public bool CanTransferCargo()
    {
        // Needs a recorded service truck that IsOccupiedByVehicle with the override confirms as
        // parked within 20 units.
        if (CurrentServiceTruck != null && IsOccupiedByVehicle(CurrentServiceTruck, true))
        {
            tempVehicleJobTask = JobTaskController.Instance.GetJobTaskModelByReferenceID<JobTaskModelVehicle>(CurrentServiceTruck.ServiceVehicleModel.currentJobTaskReferenceID);
            if (tempVehicleJobTask != null)
            {
                // Loading also needs the truck to carry cargo; unloading only needs it parked;
                // other task types return false.
                switch (tempVehicleJobTask.vehicleJobTaskType)
                {
                    case Enums.VehicleJobTaskType.CargoLoading:
                        return CurrentServiceTruck.VehicleModel.isParked && CurrentServiceTruck.IsHaulingCargo();
                    case Enums.VehicleJobTaskType.CargoUnloading:
                        return CurrentServiceTruck.VehicleModel.isParked;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns closest AssetController to the specified position, based on carrying types
    /// </summary>
    public TransportableAssetController GetCargoToTransfer(Vector2 referencePosition, List<Enums.AssetCarryType> requestedCarryingTypes)
    {
        tempAsset = null;
        returnAsset = null;

        // Departure takes the next asset off the parked service truck; Arrival takes the first
        // arrival bag that is checked in, not being handled, not on a trailer and carriable by the
        // asker.
        switch (currentTransitDirection)
        {
            case Enums.TravelDirection.Departure:
                if (ServiceVehicleIsParked)
                {
                    //Fetch asset from service vehicle
                    returnAsset = CurrentServiceTruck.AttemptUnloadAsset() as TransportableAssetController;
                }
                break;
            case Enums.TravelDirection.Arrival:
                // Check if served flight is really commercial first
                if (CurrentFlightIsCommercial)
                {
                    for (int i = 0; i < (CurrentFlight as CommercialFlightModel).arrivalBaggageReferenceList.Count; i++)
                    {
                        tempAsset = AirportController.Instance.GetAssetByReferenceID((CurrentFlight as CommercialFlightModel).arrivalBaggageReferenceList[i]) as TransportableAssetController;
                        if (tempAsset != null && tempAsset.TransportableAssetModel.hasBeenCheckedIn &&
                            !tempAsset.TransportableAssetModel.isBeingHandled && !tempAsset.TransportableAssetModel.isOnTrailer &&
                            tempAsset.IsCarryingPossible(requestedCarryingTypes))
                        {
                            returnAsset = tempAsset;
                            break;
                        }
                    }
                }
                break;
        }

        // Finding nothing marks the current direction's transfer complete; a found asset is
        // flagged checked in and given the current direction.
        if (returnAsset == null)
        {
            CompleteCurrentCargoTransfer();
        }
        else
        {
            returnAsset.TransportableAssetModel.hasBeenCheckedIn = true;
            returnAsset.TransportableAssetModel.travelDirection = currentTransitDirection;
        }

        return returnAsset;
    }

    public void TransferCargo(AssetController transferredAsset)
    {
        if (transferredAsset == null)
            return;

        switch (currentTransitDirection)
        {
            // Arrival puts the asset on the parked service truck, if one is parked, and counts one
            // unloaded item.
            case Enums.TravelDirection.Arrival:
                AttemptLoadAsset(transferredAsset);
                CurrentFlight.Aircraft.am.UnloadedCargo++;
                break;
            case Enums.TravelDirection.Departure:
                if (!IsHandlingFlight)
                {
                    CompleteCargoTransfer(Enums.TravelDirection.Departure);
                    return;
                }
                // Departure moves the asset to the aircraft's cargo point, marks it on board,
                // hides it, counts one loaded item and removes it.
                transferredAsset.transform.position = CurrentFlight.Aircraft.GetCargoPoint().position;
                transferredAsset.AssetModel.isOnAircraft = true;
                transferredAsset.gameObject.SetActive(false);
                CurrentFlight.Aircraft.am.LoadedCargo++;
                (transferredAsset as TransportableAssetController).RemoveSelf();
                break;
        }
    }

    public void CompleteCargoTransfer(Enums.TravelDirection direction)
    {
        // Does nothing when no flight is assigned.
        if (IsHandlingFlight)
        {
            switch (direction)
            {
                case Enums.TravelDirection.Arrival:
                    CurrentFlight.cargoUnloadingFromAircraftCompleted = true;
                    break;
                case Enums.TravelDirection.Departure:
                    CurrentFlight.cargoLoadingToAircraftCompleted = true;
                    break;
            }
        }
    }

    public void CompleteCurrentCargoTransfer()
    {
        CompleteCargoTransfer(currentTransitDirection);
    }

    void AttemptLoadAsset(AssetController asset)
    {
        if (ServiceVehicleIsParked)
            CurrentServiceTruck.AttemptLoadAsset(asset);
    }
    #endregion

    #region Service vehicle methods
    public void RepairAircraft(float multiplier)
    {
        if (IsHandlingAircraft)
        {
            // Adds 0.05 to the multiplier, for example 0.1 gives 0.15.
            CurrentFlight.Aircraft.RepairAircraft(0.05f + multiplier);
        }
    }

    public void ServiceAircraft(float multiplier)
    {
        if (IsHandlingAircraft)
        {
            CurrentFlight.Aircraft.ServiceAircraft(0.05f + multiplier);
        }
    }
    #endregion

    public Transform GetTransferPosition(bool isCarryingCargo)
    {
        // Null without a parked service truck or an assigned flight.
        if (!ServiceVehicleIsParked || !IsHandlingFlight)
            return null;

        // A worker carrying cargo goes to the truck on arrival and to the aircraft's rear cargo
        // door on departure; an empty-handed worker goes the other way.
        switch (currentTransitDirection)
        {
            case Enums.TravelDirection.Arrival:
                if (isCarryingCargo)
                    return CurrentServiceTruck.GetPresumptiveTransferPosition(Enums.TransitDirection.Loading);
                else
                    return CurrentFlight.Aircraft.GetDoorPoint(Enums.VehicleDoorType.RearCargoDoor);
            case Enums.TravelDirection.Departure:
                if (isCarryingCargo)
                    return CurrentFlight.Aircraft.GetDoorPoint(Enums.VehicleDoorType.RearCargoDoor);
                else
                    return CurrentServiceTruck.GetPresumptiveTransferPosition(Enums.TransitDirection.Loading);
            default:
                return null;
        }
    }

    #region IPlaceableObjectOccupier
    public void Occupy(string referenceID)
    {
        currentFlightReferenceID = referenceID;
    }

    public void Unoccupy(string referenceID)
    {
        // Only the flight holding the stand can release it.
        if (currentFlightReferenceID.Equals(referenceID))
        {
            currentFlightReferenceID = string.Empty;
        }
    }
    #endregion

    #region Passenger pushing methods
    IEnumerator Deboarding()
    {
        // Preset the corridor to correct position, wait for it to finish if moving
        if (hasJetway)
        {
            // Waits for the jetway to stop moving before passengers leave.
            while (jetway.isInMotion)

            {
                yield return null;
            }
        }

        CurrentFlight.deboardingInProgress = true;

        if (CurrentFlight.Aircraft.am.onboardPax > 0)
        {
            // Polls every two seconds, logging, until a desk is linked; there is no timeout.
            while (!HasAssignedBoardingDesk)
            {
                Debug.Log("Deboarding can not start, no gate attached to stand");
                yield return Utils.twoSecondWait;
            }

            OpenCloseDoors(true);

            yield return Utils.threeSecondWait;

            // After the doors open, a flight that left ends deboarding and closes the doors.
            if (!IsHandlingFlight)
            {
                OpenCloseDoors(false);
                yield break;
            }

            CommercialFlightModel fm = CurrentFlight as CommercialFlightModel;

            // Runs at most once per arriving passenger and stops early when no passenger is
            // returned or the aircraft is gone.
            for (int i = 0; i < fm.totalNbrOfArrivingPassengers; i++)
            {
                PassengerController pc = AirportController.Instance.GetPersonToDeboard(Enums.PersonType.Any, Enums.PersonWealthClass.Any,
                    Enums.VehicleType.Aircraft, fm.referenceID) as PassengerController;
                if (pc != null)
                {
                    // Reposition passenger to entry point
                    if (hasJetway)
                    {
                        pc.transform.position = GateDoor.position;
                        pc.transform.eulerAngles = GateDoor.eulerAngles;
                    }
                    else
                    {
                        pc.transform.position = CurrentFlight.Aircraft.GetDoorPoint(Enums.VehicleDoorType.PassengerEntryDoorRear).position;
                        pc.transform.eulerAngles = CurrentFlight.Aircraft.GetDoorPoint(Enums.VehicleDoorType.PassengerEntryDoorRear).eulerAngles;
                    }
                    // Collect handling fee
                    EconomyController.Instance.CollectPassengerHandlingFee(pc.transform);
                    pc.Launch();
                }
                else
                {
                    break;
                }

                if (IsHandlingFlight && CurrentFlight.AircraftIsAssigned)
                    CurrentFlight.Aircraft.am.OnboardPax--;
                else
                    break;

                // A random gap of 0 to 1.5 seconds between passengers.
                yield return new WaitForSeconds(Utils.RandomRangeF(0f, 1.5f));
            }

            yield return Utils.fiveSecondWait;

            OpenCloseDoors(false);
        }

        // Onboard count is zeroed and deboarding marked done only if the flight is still assigned.
        if (IsHandlingFlight)
        {
            CurrentFlight.Aircraft.am.OnboardPax = 0;
            CurrentFlight.deboardingInProgress = false;
            CurrentFlight.deboardingCompleted = true;
        }
    }

    public void StartBoardingProcess(bool bootedFromSerializer)
    {
        StartCoroutine(Boarding(bootedFromSerializer));
    }

    IEnumerator Boarding(bool bootedFromSerializer)
    {
        // Waits for save loading, so boarding resumed from a save sees restored state.
        while (!SaveLoadGameDataController.Instance.loadComplete)
        {
            yield return null;
        }

        if (!IsHandlingFlight)
        {
            yield break;
        }

        while (!HasAssignedBoardingDesk)
        {
            Debug.Log("Boarding can not start, no boarding desk attached to stand!");
            yield return Utils.twoSecondWait;
        }

        // A fresh start waits two more seconds; a load from the save skips this.
        if (!bootedFromSerializer)
            yield return Utils.twoSecondWait;

        // Set correct passenger exit point
        if (hasJetway)
            BoardingPoint.transform.position = GateDoor.position;
        else
            BoardingPoint.transform.position = CurrentFlight.Aircraft.GetDoorPoint(Enums.VehicleDoorType.PassengerEntryDoorRear).position;

        CommercialFlightModel fm = CurrentFlight as CommercialFlightModel;
        // Waits until the flight stops boarding and every desk's boarders are gone.
        while (fm.isBoarding || CurrentBoarders > 0)
        {
            yield return Utils.veryShortWait;
        }

        OpenCloseDoors(false);
        CurrentFlight.deboardingInProgress = false;
        CurrentFlight.boardingCompleted = true;
    }
    #endregion

    public override void ToggleActivation(bool status)
    {
        // A stand with a flight cannot be closed; opening always goes through.
        if(CurrentFlight != null && !status)
        {
            DialogPanel.Instance.ShowMessagePanel("Can't close stand with a flight assigned to it.");
        }
        else
        {
            isActivated = status;

            if (HasAssignedBoardingDesk)
            {
                for (int i = 0; i < BoardingDesks.Count; i++)
                {
                    // On closing, desks still being operated stay open; on opening every linked
                    // desk is opened.
                    if (!status && BoardingDesks[i].isOperated)
                        continue;
                    BoardingDesks[i].ToggleActivation(status);
                }
            }

            EnableDisableAllEffects(status);
            if (status)
            {
                RemoveAnnouncer();
            }
            else
            {
                AddAnnouncer(DataPlaceholderUI.Instance.UICross);
            }
        }
    }

    public Transform GetRandomAvailableEmployeeServicePoint()
    {
        List<Transform> servicePoints = EmployeeServicePoints;
        // Shuffles, then returns the first point, or null when there are none.
        Utils.ShuffleList(servicePoints);

        if(servicePoints.Count > 0)
            return servicePoints[0];

        return null;
    }

    #region Upgrade assets
    public void SetFoundationToGrass()
    {
        // Each foundation change charges GetUpgradeCost, the base objectCost, whatever the target
        // type.
        EconomyController.Instance.PayForConstruction(GetUpgradeCost(), transform);
        SetFoundationType(Enums.FoundationType.Grass);
        StructureUpgradeUI.Instance.SetUpgradePanel(this);
    }

    public void SetFoundationToAsphalt()
    {
        EconomyController.Instance.PayForConstruction(GetUpgradeCost(), transform);
        SetFoundationType(Enums.FoundationType.Asphalt);
        StructureUpgradeUI.Instance.SetUpgradePanel(this);
    }

    public void SetFoundationToConcrete()
    {
        EconomyController.Instance.PayForConstruction(GetUpgradeCost(), transform);
        SetFoundationType(Enums.FoundationType.Concrete);
        StructureUpgradeUI.Instance.SetUpgradePanel(this);
    }

    public float GetUpgradeCost()
    {
        return objectCost;
    }
    #endregion

    #region Connectors
    IEnumerator CheckConnectors()
    {
        while (true)
        {
            // Once a second the taxiway node is looked up at the connector's position; its marker
            // is shown only when no node is found.
            taxiwayNode = TaxiwayController.Instance.GetNodeAtPosition(taxiwayConnector.position);
            if (HasTaxiwayConnection)
            {
                Utils.AttemptEnableDisableGameObject(taxiwayConnectorObject, false);
            }
            else
            {
                Utils.AttemptEnableDisableGameObject(taxiwayConnectorObject, true);
            }

            // The boarding desk connector marker shows only on commercial stands with no desk
            // linked.
            if (acceptCommercial)
            {
                if (HasAssignedBoardingDesk)
                {
                    Utils.AttemptEnableDisableGameObject(boardingDeskConnector, false);
                }
                else
                {
                    Utils.AttemptEnableDisableGameObject(boardingDeskConnector, true);
                }
            }
            else
            {
                Utils.AttemptEnableDisableGameObject(boardingDeskConnector, false);
            }

            yield return Utils.oneSecondWait;
        }
    }
    #endregion

    public bool IsOccupiedByFlight(string referenceID)
    {
        // True only when another flight holds the stand; free or held by the same flight gives
        // false.
        return IsOccupied ? currentFlightReferenceID != referenceID : false;
    }

    #region IConnectable
    #region IObjectConnectable
    public bool IsConnected(Enums.ConnectableObjectType connectableObjectType)
    {
        switch (connectableObjectType)
        {
            case Enums.ConnectableObjectType.CargoBay:
                // Checks that the linked bay still exists; other connectable types return false.
                return BuildingController.Instance.CheckIfObjectExists(connectedCargoBayReferenceID);
        }

        return false;
    }

    public bool ConnectionExist(string connectedObjectReferenceID, Enums.ConnectableObjectType connectableObjectType)
    {
        switch (connectableObjectType)
        {
            case Enums.ConnectableObjectType.CargoBay:
                // Exact string match against the stored bay ID; other types give false.
                return connectedCargoBayReferenceID.Equals(connectedObjectReferenceID);
        }

        return false;
    }

    public bool ConnectionExists(string connectedObjectReferenceID, Enums.ConnectableObjectType connectableObjectType)
    {
        switch (connectableObjectType)
        {
            case Enums.ConnectableObjectType.CargoBay:
                // Same check as ConnectionExist.
                return connectedCargoBayReferenceID.Equals(connectedObjectReferenceID);
        }

        return false;
    }

    public bool MultipleConnectionsPossible(Enums.ConnectableObjectType connectableObjectType)
    {
        switch (connectableObjectType)
        {
            case Enums.ConnectableObjectType.CargoBay:
                // A stand links to one cargo bay at most.
                return false;
        }
        return false;
    }

    public void ConnectObject(string connectedObjectReferenceID, Enums.ConnectableObjectType connectableObjectType)
    {
        switch (connectableObjectType)
        {
            case Enums.ConnectableObjectType.CargoBay:
                // A cargo bay replaces the stored ID; a taxiway node moves the pushback point onto
                // the node, if it resolves.
                connectedCargoBayReferenceID = connectedObjectReferenceID;
                break;
            case Enums.ConnectableObjectType.TaxiwayNode:
                TaxiwayNodeModel tempNode = BuildingController.Instance.GetObjectByReferenceID<TaxiwayNodeModel>(connectedObjectReferenceID);
                if (tempNode != null)
                {
                    pushbackPointTrans.position = tempNode.transform.position;
                }
                break;
        }
    }

    public List<ConnectedObjectDataPackage> GetConnectedObjects()
    {
        // Always one entry, holding the cargo bay ID even when it is empty.
        return new List<ConnectedObjectDataPackage>()
        {
            new ConnectedObjectDataPackage(Enums.ConnectableObjectType.CargoBay, connectedCargoBayReferenceID)
        };
    }

    public void ClearConnectedObjectConnection(string connectedObjectReferenceIDToRemove)
    {
        // Clears the bay link only when the given ID matches it.
        if (connectedCargoBayReferenceID.Equals(connectedObjectReferenceIDToRemove))
        {
            connectedCargoBayReferenceID = string.Empty;
        }
    }

    public bool IsConnectedToCargoBay(Enums.TravelDirection cargoTransitDirection, bool mustHaveCargoBayAssigned)
    {
        // Without an existing linked bay the answer is false.
        if (BuildingController.Instance.DoesObjectExistByReferenceID(connectedCargoBayReferenceID, true, false))
        {
            switch (cargoTransitDirection)
            {
                case Enums.TravelDirection.Departure:
                    // Departure matches when the commercial flight's assigned departure bay is the
                    // linked one; with no such assignment the result is the opposite of
                    // mustHaveCargoBayAssigned.
                    if (CurrentFlight != null && CurrentFlight is CommercialFlightModel && (CurrentFlight as CommercialFlightModel).DepartureCargoBay != null)
                    {
                        return (CurrentFlight as CommercialFlightModel).DepartureCargoBay.GetReferenceID().Equals(connectedCargoBayReferenceID);
                    }
                    else
                    {
                        if (mustHaveCargoBayAssigned)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                case Enums.TravelDirection.Arrival:
                    // Arrival needs the linked bay to give a claim area for the flight's route
                    // type; with no commercial flight the same mustHaveCargoBayAssigned rule
                    // applies.
                    if (CurrentFlight != null && CurrentFlight is CommercialFlightModel)
                    {
                        return BuildingController.Instance.GetObjectByReferenceID<CargoBayController>(connectedCargoBayReferenceID)
                        .GetRandomConnectedCargoClaimArea(CurrentFlight.flightRouteType) != null;
                    }
                    else
                    {
                        if (mustHaveCargoBayAssigned)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
            }
        }
        return false;
    }
    #endregion
    #endregion

    public void OpenCloseDoors(bool value)
    {
        // Drives the gate door's animator parameter "OpenCloseDoor".
        gateDoorAnimator.SetBool("OpenCloseDoor", value);
    }

    #region Object variations
    void SetTearSprite()
    {
        if (size == Enums.ThreeStepScale.Small)
        {
            // Large stands get no new tear sprite here and keep the current one.
            tearSprite.sprite = DataPlaceholder.Instance.smallStandTear[Utils.RandomRangeI(0, DataPlaceholder.Instance.smallStandTear.Length - 1)];
        }
        else if (size == Enums.ThreeStepScale.Medium)
        {
            tearSprite.sprite = DataPlaceholder.Instance.mediumStandTear[Utils.RandomRangeI(0, DataPlaceholder.Instance.mediumStandTear.Length - 1)];
        }
    }

    void SetSpriteDamageLevel()
    {
        // Black tear overlay with alpha 1 - Condition, for example 0.75 condition gives 0.25
        // alpha.
        tearSprite.color = new Color(0, 0, 0, 1f - Condition);
    }

    float GetWeightDamageMultiplier()
    {
        // Bigger stands wear more per turnaround; Grass wears most except on Medium, where Asphalt
        // (7) is above Concrete (6).
        if (size == Enums.ThreeStepScale.Small)
        {
            if (FoundationType == Enums.FoundationType.Grass)
                return 5f;
            else if (FoundationType == Enums.FoundationType.Concrete)
                return 4f;
            else
                return 3f;
        }
        else if (size == Enums.ThreeStepScale.Medium)
        {
            if (FoundationType == Enums.FoundationType.Grass)
                return 8f;
            else if (FoundationType == Enums.FoundationType.Concrete)
                return 6f;
            else
                return 7f;
        }
        else if (size == Enums.ThreeStepScale.Large)
        {
            if (FoundationType == Enums.FoundationType.Grass)
                return 10f;
            else if (FoundationType == Enums.FoundationType.Concrete)
                return 9f;
            else
                return 9f;
        }

        // Used when size matches none of the cases.
        return 1f;
    }
    #endregion

    #region Repairs
    public int GetRepairCost()
    {
        // A fifth of ObjectCost scaled by the missing condition; for example ObjectCost 1000 at
        // Condition 0.4 gives 200 - 80 = 120.
        return (int)((ObjectCost / 5f) - (Condition * (ObjectCost / 5f)));
    }

    public void RepairStand()
    {
        EconomyController.Instance.PayRepairCostForObject(GetRepairCost(), transform);
        // Payment first, then full condition, the tear overlay and the broken state are refreshed.
        Condition = 1;
        SetSpriteDamageLevel();
        UpdateObjectFunctionality();
    }
    #endregion

    #region Serialization
    public void SetObjectFromSerializer(StandModelSerializable sms)
    {
        base.SetObjectFromSerializer(sms);
        if (hasJetway)
        {
            // Jetway state is restored only on stands built with one.
            jetway.SetJetwayFromSerialization(sms.jetwayData);
        }
        // Sets the field directly, so foundation visuals do not change here.
        FoundationType = sms.foundationType;
        size = sms.size;
        SetSpriteDamageLevel();

        gaIsParked = sms.gaIsParked;
        currentFlightReferenceID = sms.currentFlightReferenceID;

        // Adds the single desk ID and then the list, so both forms of desk link are kept.
        boardingDeskReferenceIDs.Add(sms.boardingDeskReferenceID);
        boardingDeskReferenceIDs.AddRange(sms.boardingDeskReferenceIDs);

        connectedCargoBayReferenceID = sms.connectedCargoBayReferenceID;

        currentFuelTruckReferenceID = sms.currentFuelTruckReferenceID;
        currentServiceTruckReferenceID = sms.currentServiceTruckReferenceID;
        currentCateringTruckReferenceID = sms.currentCateringTruckReferenceID;
        currentBeltLoaderReferenceID = sms.currentBeltLoaderReferenceID;
        // All five vehicle IDs are restored; a vehicle no longer there is dropped when its slot is
        // checked.
        currentPushbackTruckReferenceID = sms.currentPushbackTruck;

        acceptGA = sms.acceptGA;
        acceptCommercial = sms.acceptCommercial;

        // A zero vector keeps the prefab's pushback position.
        if (sms.pushbackPoint != Vector3.zero)
        {
            pushbackPointTrans.position = sms.pushbackPoint;
        }
    }
    #endregion
}
