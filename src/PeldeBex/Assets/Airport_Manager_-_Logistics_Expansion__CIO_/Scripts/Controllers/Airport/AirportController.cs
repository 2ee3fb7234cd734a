using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// The code reaches itself both directly and through AirportController.Instance, so it assumes a
/// single live instance.
/// </summary>
public class AirportController : Singleton<AirportController>
{

    #region "System" 

    /// <summary>
    /// Start of the nightly restricted window; with the end value below, the window runs across
    /// midnight from 22:00 to 05:00 and is tested only by IsTimeWithinRestrictedOperationTime. Both
    /// fields are static and public, so changing them affects every caller.
    /// </summary>
    public static TimeSpan restrictedTimeStart = new TimeSpan(22, 00, 0);
    public static TimeSpan restrictedTimeEnd = new TimeSpan(05, 00, 0);
    #endregion


    #region "Data Variables"
    /// <summary>
    /// Backing store for the persistent airport state such as the open/closed status, executive
    /// IDs, upgrades and the baggage handling switch. Awake replaces it with a new AirportData.
    /// </summary>
    private AirportData airportData;
    #endregion


    #region "Data Accessors"
    /// <summary>
    /// Lazily creates an empty AirportData if none exists, so reads never see null. The setter lets
    /// a loaded state replace it, which only persists if done after Awake has run.
    /// </summary>
    public AirportData AirportData
    {
        get
        {
            if (airportData == null)
            {
                airportData = new AirportData();
            }

            return airportData;
        }

        set => airportData = value;
    }
    #endregion


    #region "Flags & Triggers"
    /// <summary>
    /// Every known person, keyed by the ID from GetPersonReferenceID. It is filled by the Add
    /// methods, emptied by RemoveFromPersonList and BoardPerson, and scanned by most person queries
    /// below.
    /// </summary>
    private Dictionary<string, PersonController> allPersons;
    /// <summary>
    /// Every known asset, keyed by the ID from GetAssetReferenceID. It is filled by AddAssetToList
    /// and trimmed by RemoveFromAssetList, including when BoardPerson returns carried assets to the
    /// pool.
    /// </summary>
    private Dictionary<string, AssetController> allAssets;

    int nbrOfPassengersToTransport = 0;
    #endregion


    #region "Utility"
    /// <summary>
    /// Read by transportable assets when ToggleAssetsSprites calls their
    /// UpdateGroundLevelPlacement. It is written only by that method.
    /// </summary>
    public bool showUndergroundAssets = false;
    #endregion


    #region "Feature Flags & Triggers"

    //Feature flags will not be stored in save game files
    //Feature enablers will NOT take any values from feature flags
    //They will be used in checks and balances

    public bool debugMode = false;

    //Airport
    public bool hasATC = false;
    
    //Airside
    public bool hasRunway = false;
    /// <summary>
    /// Set for any built aircraft stand. The two size flags are set in addition only for Small or
    /// Medium stands, so a stand of any other size raises hasStand alone.
    /// </summary>
    public bool hasStand = false;
    public bool hasMediumStand = false;
    public bool hasSmallStand = false;

    //Roadside
    public bool hasBusstop = false;
    /// <summary>
    /// Roadside and terminal flags are rebuilt from scratch on every status pass outside debug
    /// mode. Between passes they keep the last computed values.
    /// </summary>
    public bool hasCarDropOff = false;
    public bool hasSidewalk = false;
    public bool hasFuelDepot = false;
    public bool hasVehicleDepot = false;
    public bool hasRoadCheckpoint = false;
    public bool hasTerminal = false;
    public bool hasCheckIn = false;
    public bool hasSecureZone = false;
    public bool hasSecurityCheckpoint = false;
    public bool hasDeliverySite = false;
    public bool hasGenericConveyorBeltScanner = false;
    public bool hasSpecificConveyorBeltScanner = false;
    public bool hasConveyorBeltScanningStation = false;
    
    /// <summary>
    /// Room and counter flags are combined in pairs by HasFoodOrFranchiseRoomAndItems, where a room
    /// only counts together with its matching counter.
    /// </summary>
    public bool hasShopRoom = false;
    public bool hasFoodRoom = false;
    public bool hasShopCounter = false;
    public bool hasCafeCounter = false;
    public bool hasTrailScanner = false;
    public bool hasDocumentScanner = false;
    public bool hasWeatherStation = false;
    #endregion


    #region "Sprites"
    public bool enableSpriteOnGrass = false;
    #endregion


    #region "Temp Instances"
    /// <summary>
    /// Scratch fields that several methods reuse instead of allocating new objects. A list or
    /// object held here can be overwritten by the next call to any method that uses the same field,
    /// so callers must not keep these references across calls.
    /// </summary>
    FlightModel tempFlight = null;
    CommercialFlightModel tempCommercialFlight = null;
    PersonController tempPerson = null;
    AssetController tempAsset = null;
    List<PersonController> tempAllPersonsList = null;
    List<EmployeeController> tempEmployeeList = null;
    List<ContractorController> tempContractorList = null;
    List<CommercialFlightModel> tempAllFlightsList = null;
    List<AssetController> tempAllAssetsList = null;
    TimeSpan tempTimeSpan = new TimeSpan();
    /// <summary>
    /// Position of the last pick for the Cyclic preference in GetAvailableTransitStructure. It is
    /// shared by all structure types and is only reset when it would run past the end of the
    /// current candidate list.
    /// </summary>
    int cycleCounter = 0;
    List<PlaceableStructure> tempTransitStructures = null;
    List<SecurityStationController> tempSecurityStations = null;
    List<string> tempReferenceIDList = null;
    CheckInDeskController tempCheckInDesk;
    GameObject tempGenericSpriteTile;
    List<PlaceableStructure> tempStructuresList = null;
    List<PlaceableItem> tempItemsList = null;
    List<PlaceableRoom> tempRoomsList = null;
    #endregion


    #region "Behaviour Voids"
    /// <summary>
    /// Calls the base class Awake first, then creates the person and asset dictionaries, a fresh
    /// AirportData and the scratch lists. The lists must exist before other methods touch them,
    /// because methods such as OpenCloseAllSecurityCheckpoints and
    /// GetAssetListByContainerAndContentType call Clear on them without a null check.
    /// </summary>
    private void Awake()
    {
        base.Awake();

        allPersons = new Dictionary<string, PersonController>();
        tempEmployeeList = new List<EmployeeController>();
        allAssets = new Dictionary<string, AssetController>();
        airportData = new AirportData();
        cycleCounter = 0;


        tempTransitStructures = new List<PlaceableStructure>();
        tempSecurityStations = new List<SecurityStationController>();
        tempAllAssetsList = new List<AssetController>();

    }

    /// <summary>
    /// Starts the periodic status loop. Until this is called the feature flags keep their initial
    /// values and no status notifications are raised.
    /// </summary>
    public void InitializeAirportController()
    {
        StartCoroutine(UpdateAirportStatus());
    }

    /// <summary>
    /// Runs one status pass and then yields Utils.threeSecondWait, forever. The loop ends only when
    /// Unity stops the coroutine, for example when the component is disabled or destroyed.
    /// </summary>
    private IEnumerator UpdateAirportStatus()
    {

        while (true)
        {
            UpdateAirportStatusThread();

            yield return Utils.threeSecondWait;
        }
    }

    /// <summary>
    /// Recomputes the feature flags and the status notifications. It is public, so it can also be
    /// called directly to refresh the flags at once instead of waiting for the next loop pass.
    /// </summary>
    public void UpdateAirportStatusThread()
    {

        // With debugMode on, the scan is skipped and a fixed set of flags is forced true. Flags
        // outside that set keep whatever values they had.
        if (!debugMode)
        {
            // Every flag is cleared before the scan, so an object that was demolished or unbuilt
            // since the last pass stops counting. Only objects that are still built set a flag
            // back to true.
            hasStand = false;
            hasSmallStand = false;
            hasMediumStand = false;
            hasRunway = false;
            hasATC = false;
            hasBusstop = false;
            hasCarDropOff = false;
            hasSidewalk = false;
            hasFuelDepot = false;
            hasTerminal = false;
            hasCheckIn = false;
            hasTrailScanner = false;
            hasDocumentScanner = false;
            hasWeatherStation = false;
            hasSecureZone = false;
            hasSecurityCheckpoint = false;
            hasVehicleDepot = false;
            hasRoadCheckpoint = false;
            hasDeliverySite = false;
            hasGenericConveyorBeltScanner = false;
            hasSpecificConveyorBeltScanner = false;
            hasConveyorBeltScanningStation = false;
            hasFoodRoom = false;
            hasShopRoom = false;
            hasShopCounter = false;
            hasCafeCounter = false;


            //Airport
            if (airportData.airportStatus == false)
            {
                // The closed banner and notification are sent on each pass while the airport is
                // closed. The ID "AirportIsClosed" is the same key the else branch uses to remove
                // the notification once the airport reopens.
                UIController.Instance.topPanel.ShowCriticalNotificationDisplay("AIRPORT CLOSED");
                NotificationsController.Instance.AttemptSendNotification("The airport is closed.", Enums.NotificationType.Operations, Enums.MessageSeverity.Medium, "AirportIsClosed", false);
            }
            else
            {
                UIController.Instance.topPanel.HideCriticalNotificationDisplay();
                NotificationsController.Instance.AttemptRemoveNotification("AirportIsClosed");
            }

            // Turns the baggage handling system off when its prerequisites are gone, meaning no
            // open domestic baggage claim room or no cargo bay in the world. It never turns the
            // system back on, so re-enabling is left to other code.
            if (AirportController.Instance.AirportData.baggageHandlingSystemEnabled)
            {
                if (!BuildingController.Instance.CheckIfOpenRoomExistsInWorld(Enums.RoomType.DomesticBaggageClaimArea) || !BuildingController.Instance.CheckIfItemTypeExistInWorld(Enums.ItemType.CargoBay))
                {
                    AirportController.Instance.AirportData.baggageHandlingSystemEnabled = false;
                }
            }

            // Single pass over every placed object. Each object can raise at most one flag branch,
            // except stands, which may also set a size flag.
            foreach (PlaceableObject placeableObject in BuildingController.Instance.GetListOfAllObjects().Values)
            {
                // Objects that are placed but not yet built are ignored, so planned constructions
                // do not unlock features.
                if (placeableObject.isBuilt == false)
                {
                    continue;
                }

                // Objects are classified first by class (structure, item, zone, room) and then by
                // their type enum. An object matching none of the listed types changes no flag.
                if (placeableObject is PlaceableStructure)
                {
                    if ((placeableObject as PlaceableStructure).structureType == Enums.StructureType.BusStop)
                    {
                        hasBusstop = true;
                    }
                    else if ((placeableObject as PlaceableStructure).structureType == Enums.StructureType.CarDropOff)
                    {
                        hasCarDropOff = true;
                    }
                    else if ((placeableObject as PlaceableStructure).structureType == Enums.StructureType.SideWalk)
                    {
                        hasSidewalk = true;
                    }
                    else if ((placeableObject as PlaceableStructure).structureType == Enums.StructureType.SmallATCTower)
                    {
                        hasATC = true;
                    }
                    else if ((placeableObject as PlaceableStructure).structureType == Enums.StructureType.Runway)
                    {
                        hasRunway = true;
                    }
                    else if ((placeableObject as PlaceableStructure).structureType == Enums.StructureType.AircraftStand)
                    {
                        hasStand = true;
                                
                        // Casts the stand structure to StandModel to read its size.
                        if((placeableObject as StandModel).size == Enums.ThreeStepScale.Small)
                        {
                            hasSmallStand = true;
                        }
                        
                        else if((placeableObject as StandModel).size == Enums.ThreeStepScale.Medium)
                        {
                            hasMediumStand = true;
                        }
                    }
                    else if ((placeableObject as PlaceableStructure).structureType == Enums.StructureType.BasicFuelDepot || (placeableObject as PlaceableStructure).structureType == Enums.StructureType.AdvancedFuelDepot)
                    {
                        hasFuelDepot = true;
                    }
                    else if ((placeableObject as PlaceableStructure).structureType == Enums.StructureType.BasicWeatherStation || (placeableObject as PlaceableStructure).structureType == Enums.StructureType.AdvancedWeatherStation)
                    {
                        hasWeatherStation = true;
                    }
                    else if ((placeableObject as PlaceableStructure).structureType == Enums.StructureType.TerminalFoundation)
                    {
                        hasTerminal = true;
                    }
                    else if ((placeableObject as PlaceableStructure).structureType == Enums.StructureType.BasicVehicleDepot || (placeableObject as PlaceableStructure).structureType == Enums.StructureType.AdvancedVehicleDepot)
                    {
                        hasVehicleDepot = true;
                    }
                    else if ((placeableObject as PlaceableStructure).structureType == Enums.StructureType.RoadCheckPoint)
                    {
                        hasRoadCheckpoint = true;
                    }
                    else if ((placeableObject as PlaceableStructure).structureType == Enums.StructureType.DeliverySite)
                    {
                        hasDeliverySite = true;
                    }
                }
                else if (placeableObject is PlaceableItem)
                {
                    // Placeable items raise desk, security, counter and conveyor scanner flags.
                    // Both security station sizes count as a security checkpoint.
                    if ((placeableObject as PlaceableItem).itemType == Enums.ItemType.CheckInDesk)
                    {
                        hasCheckIn = true;
                    }
                    else if ((placeableObject as PlaceableItem).itemType == Enums.ItemType.SecurityStation || (placeableObject as PlaceableItem).itemType == Enums.ItemType.SmallSecurityStation)
                    {
                        hasSecurityCheckpoint = true;
                    }
                    else if ((placeableObject as PlaceableItem).itemType == Enums.ItemType.ShopCounter)
                    {
                        hasShopCounter = true;
                    }
                    else if ((placeableObject as PlaceableItem).itemType == Enums.ItemType.CafeCounter)
                    {
                        hasCafeCounter = true;
                    }
                    else if ((placeableObject as PlaceableItem).itemType == Enums.ItemType.GenericConveyorBeltScanner)
                    {
                        hasGenericConveyorBeltScanner = true;
                    }
                    else if ((placeableObject as PlaceableItem).itemType == Enums.ItemType.SpecificConveyorBeltScanner)
                    {
                        hasSpecificConveyorBeltScanner = true;
                    }
                    else if ((placeableObject as PlaceableItem).itemType == Enums.ItemType.ConveyorBeltScanningStation)
                    {
                        hasConveyorBeltScanningStation = true;
                    }
                }
                else if (placeableObject is GenericZone)
                {
                    // Only the SecureZone generic zone type is tracked among zones.
                    if ((placeableObject as GenericZone).genericZoneType == Enums.GenericZoneType.SecureZone)
                    {
                        hasSecureZone = true;
                    }
                }
                else if (placeableObject is PlaceableRoom)
                {
                    // Food and shop rooms are recognised by room type alone, with no check of
                    // whether they are open or operated.
                    if ((placeableObject as PlaceableRoom).roomType == Enums.RoomType.FoodRoom)
                    {
                        hasFoodRoom = true;
                    }
                    else if ((placeableObject as PlaceableRoom).roomType == Enums.RoomType.ShopRoom)
                    {
                        hasShopRoom = true;
                    }
                }
                    
            }

            //Notification details
            if (hasATC)
            {
                // Each prerequisite has its own notification ID, which is sent while the flag is
                // false and removed once it is true, so the player's list mirrors the current
                // scan.
                NotificationsController.Instance.AttemptRemoveNotification("ATCNotBuilt");
            }
            else
            {
                NotificationsController.Instance.AttemptSendNotification("No ATC tower exists. Build one before you can accept flights.", Enums.NotificationType.Operations, Enums.MessageSeverity.Medium, "ATCNotBuilt", false);
            }

            if (hasRunway)
            {
                NotificationsController.Instance.AttemptRemoveNotification("RunwayNotBuilt");
            }
            else
            {
                NotificationsController.Instance.AttemptSendNotification("No runway exists. Build one before you can accept flights.", Enums.NotificationType.Operations, Enums.MessageSeverity.Medium, "RunwayNotBuilt", false);
            }

            if (hasStand)
            {
                NotificationsController.Instance.AttemptRemoveNotification("StandNotBuilt");
            }
            else
            {
                NotificationsController.Instance.AttemptSendNotification("No aircraft stand exists. Build one before you can accept flights.", Enums.NotificationType.Operations, Enums.MessageSeverity.Medium, "StandNotBuilt", false);
            }

            // The holding point warning applies only when a runway exists. Without a runway the
            // warning is removed, since the missing runway has its own notification.
            if (hasRunway && !TaxiwayController.Instance.HoldingPointExists())
            {
                NotificationsController.Instance.AttemptSendNotification("No holding point exists, aircraft cannot taxi to and from runway. Right click on a taxiway node close to the runway to set a holding point.", Enums.NotificationType.Operations, Enums.MessageSeverity.Medium, "HoldingPointNotSet", false);
            }
            else
            {
                NotificationsController.Instance.AttemptRemoveNotification("HoldingPointNotSet");
            }
        }
        else
        {
            // Debug mode forces the core flags needed by CanAirportAcceptGAFlights and the
            // terminal features true, without scanning. Flags such as hasCarDropOff and
            // hasSecurityCheckpoint are not in this list and keep their previous values.
            hasStand = true;
            hasRunway = true;
            hasATC = true;
            hasBusstop = true;
            hasFuelDepot = true;
            hasTerminal = true;
            hasCheckIn = true;
            hasTrailScanner = true;
            hasDocumentScanner = true;
            hasWeatherStation = true;
            hasSecureZone = true;
        }
    }

    /// <summary>
    /// Applies the same activation value to every security station known to BuildingController,
    /// then stores that value in AirportData.closeAllSecurity so it persists with the airport
    /// state.
    /// </summary>
    public void OpenCloseAllSecurityCheckpoints(bool value)
    {
        // The scratch list is cleared and refilled from a fresh snapshot, so stations demolished
        // since an earlier call are not toggled.
        tempSecurityStations.Clear();
        tempSecurityStations.AddRange(BuildingController.Instance.GetListOfObjectType<SecurityStationController>().Values.ToList());
        for (int i = 0; i < tempSecurityStations.Count; i++)
        {
            tempSecurityStations[i].ToggleActivation(value);
        }
        AirportController.Instance.AirportData.closeAllSecurity = value;
    }

    /// <summary>
    /// Removes the given flight's reference ID from the flight list of every check-in desk, looked
    /// up through BuildingController. Desks without that flight are left unchanged.
    /// </summary>
    public void ClearCheckinDesksWithFlight(FlightModel flight)
    {
        List<CheckInDeskController> cidcs = BuildingController.Instance.GetListOfSpecificItemType<CheckInDeskController>(Enums.ItemType.CheckInDesk);
        List<string> flightReferenceIDsToRemove = new List<string>();

        for (int j = 0; j < cidcs.Count; j++)
        {
            for (int k = 0; k < cidcs[j].flightReferenceIDs.Count; k++)
            {
                if (cidcs[j].flightReferenceIDs[k].Equals(flight.referenceID))
                {
                    cidcs[j].flightReferenceIDs.Remove(flight.referenceID);
                }
            }
        }
    }

    /// <summary>
    /// True when the time of day lies strictly inside the window. For example, 23:30 gives true
    /// through the first clause, 03:00 gives true through the second clause and 12:00 gives false.
    /// The bounds themselves do not count, because both clauses use strict comparisons, so exactly
    /// 22:00, 05:00 and 00:00 give false.
    /// </summary>
    public bool IsTimeWithinRestrictedOperationTime(TimeSpan time)
    {
        return (time > restrictedTimeStart && time < new TimeSpan(24, 00, 00)) || (time < restrictedTimeEnd && time > new TimeSpan(00, 00, 00));
    }
    #endregion


    #region "Person Voids"
    /// <summary>
    /// Answers whether anyone is waiting to be brought to the airport, using the same rules as
    /// GetPersonToDeboard but returning only a bool. Employees and contractors are checked first;
    /// passengers are checked afterwards through the commercial flights.
    /// </summary>
    public bool NeedToBringPersonsToAirportExist(Enums.PersonType personType, Enums.PersonWealthClass wealthClass, Enums.VehicleType vehicleType)
    {
        // Works on a snapshot list of allPersons. The result is shared through tempAllPersonsList
        // with GetPersonToDeboard.
        tempAllPersonsList = allPersons.Values.ToList();

        if (personType == Enums.PersonType.Employee || personType == Enums.PersonType.Any)
        {
            // An aircraft never carries staff, so only road vehicle types look at employees.
            if (vehicleType != Enums.VehicleType.Aircraft)
            {
                for (int i = 0; i < tempAllPersonsList.Count; i++)
                {
                    if (tempAllPersonsList[i] is EmployeeController || tempAllPersonsList[i] is ContractorController)
                    {
                        if (tempAllPersonsList[i].GetModel<EmployeeModel>().isHired && !tempAllPersonsList[i].GetModel<EmployeeModel>().isAtAirport)
                        {
                            // Pairs contractors with contractor shuttles only. A shuttle skips
                            // ordinary employees and any other vehicle skips contractors; for
                            // example, a bus finding a hired contractor off site moves on to the
                            // next person.
                            if (vehicleType == Enums.VehicleType.ContractorShuttle && !(tempAllPersonsList[i] is ContractorController) || vehicleType != Enums.VehicleType.ContractorShuttle && tempAllPersonsList[i] is ContractorController) //this checks if the vehicle is a shuttle, if the employee is also a contractor, if not we continue the loop
                            {
                                continue;
                            }

                            // PersonWealthClass.Any matches every employee. Otherwise the
                            // employee's wealth class must equal the requested one.
                            if (tempAllPersonsList[i].GetModel<EmployeeModel>().wealthClass == wealthClass || wealthClass == Enums.PersonWealthClass.Any)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
        }

        if (personType == Enums.PersonType.Passenger || personType == Enums.PersonType.Any)
        {
            // Only allocated commercial flights with a departing passenger still to come are
            // considered.
            tempAllFlightsList = AirTrafficController.Instance.GetFlightListByType<CommercialFlightModel>();
            for (int i = 0; i < tempAllFlightsList.Count; i++)
            {
                if (!tempAllFlightsList[i].isAllocated)
                {
                    continue;
                }

                if (tempAllFlightsList[i].PassengerToDeboardExist(Enums.TravelDirection.Departure))
                {
                    // Minutes until check-in opens. A flight whose check-in opens at 14:00,
                    // checked at 13:10, gives 50, which is at most 60, so passengers are due. Once
                    // check-in is already open the value is negative and still passes.
                    tempTimeSpan = tempAllFlightsList[i].CheckInOpenTime - TimeController.Instance.GetCurrentContinuousTime();
                    if (tempTimeSpan.TotalMinutes <= 60)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }
    /// <summary>
    /// Returns the first person a vehicle of the given type should bring in: a matching employee or
    /// contractor off site, then a departing passenger of a flight due soon. For an aircraft, it
    /// returns an arriving passenger of the flight named by relevantObjectReferenceID. Returns null
    /// when none is found.
    /// </summary>
    public PersonController GetPersonToDeboard(Enums.PersonType personType, Enums.PersonWealthClass wealthClass, Enums.VehicleType vehicleType, string relevantObjectReferenceID)
    {
        tempAllPersonsList = allPersons.Values.ToList();

        if (personType == Enums.PersonType.Employee || personType == Enums.PersonType.Any)
        {
            if (vehicleType != Enums.VehicleType.Aircraft)
            {
                for (int i = 0; i < tempAllPersonsList.Count; i++)
                {
                    if (tempAllPersonsList[i] is EmployeeController || tempAllPersonsList[i] is ContractorController)
                    {
                        if (tempAllPersonsList[i].GetModel<EmployeeModel>().isHired && !tempAllPersonsList[i].GetModel<EmployeeModel>().isAtAirport)
                        {
                            if (vehicleType == Enums.VehicleType.ContractorShuttle && !(tempAllPersonsList[i] is ContractorController) || vehicleType != Enums.VehicleType.ContractorShuttle && tempAllPersonsList[i] is ContractorController) //this checks if the vehicle is a shuttle, if the employee is also a contractor, if not we continue the loop
                            {
                                continue;
                            }

                            if (tempAllPersonsList[i].GetModel<EmployeeModel>().wealthClass == wealthClass || wealthClass == Enums.PersonWealthClass.Any)
                            {
                                // The employee rules mirror NeedToBringPersonsToAirportExist, so
                                // both methods agree on who counts as waiting.
                                return tempAllPersonsList[i];
                            }
                        }
                    }
                }
            }
        }

        if (personType == Enums.PersonType.Passenger || personType == Enums.PersonType.Any)
        {
            tempAllFlightsList = AirTrafficController.Instance.GetFlightListByType<CommercialFlightModel>();
            for (int j = 0; j < tempAllFlightsList.Count; j++)
            {
                // Unlike the bool check, this also skips flights that are not today.
                if (!tempAllFlightsList[j].isAllocated || !tempAllFlightsList[j].IsFlightToday())
                {
                    continue;
                }

                if (vehicleType != Enums.VehicleType.Aircraft)
                {
                    // Departing passengers are only handed out while the airport is open, whereas
                    // NeedToBringPersonsToAirportExist does not look at the airport status.
                    if (AirportData.airportStatus && tempAllFlightsList[j].PassengerToDeboardExist(Enums.TravelDirection.Departure))
                    {
                        tempTimeSpan = tempAllFlightsList[j].CheckInOpenTime - TimeController.Instance.GetCurrentContinuousTime();
                        // Adds a random offset from Utils.RandomRangeI(-30, 30) before comparing,
                        // and uses a strict < 60 where the bool check uses <= 60. A flight 70
                        // minutes from check-in can therefore release a passenger when the draw is
                        // -20, and one 50 minutes away can be held back when the draw is +15.
                        if (tempTimeSpan.TotalMinutes + Utils.RandomRangeI(-30, 30) < 60)
                        {
                            return tempAllFlightsList[j].GetPassenger(Enums.TravelDirection.Departure, wealthClass);
                        }
                    }
                }
                else
                {
                    // For an aircraft, the referenced flight is matched by ID and an arriving
                    // passenger of any wealth class is taken from it. The empty-string check skips
                    // the match when no reference is given.
                    if (relevantObjectReferenceID != String.Empty && tempAllFlightsList[j].referenceID.Equals(relevantObjectReferenceID))
                    {
                        return tempAllFlightsList[j].GetPassenger(Enums.TravelDirection.Arrival, Enums.PersonWealthClass.Any);
                    }
                }
            }
        }




        return null;
    }
    /// <summary>
    /// True as soon as any cached transit structure has at least one person queueing. It returns
    /// false when there are no transit structures at all.
    /// </summary>
    public bool NeedToBringPersonsFromAirportExist()
    {
        foreach(TransitStructureController transitStructure in BuildingController.Instance.cachedTransitStructures.Values)
        {
            if(transitStructure.currentlyQueueingPersonReferenceIDs.Count > 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Removes a person from the world when they board a vehicle. The steps run in order: mark
    /// hasLeft, drop the person from allPersons, clear their notifications, return carried assets
    /// to the pool, optionally reset owned assets, and finally return the person's object to the
    /// pool.
    /// </summary>
    public void BoardPerson(PersonController person, bool destroyNonCarriedAssets)
    {
        // hasLeft is set before anything else, so the model already reads as departed while the
        // rest of the cleanup runs.
        person.GetModel<PersonModel>().hasLeft = true;

        AirportController.Instance.RemoveFromPersonList(person);

        NotificationsController.Instance.RemoveAllRelativeNotification(person.GetPersonReferenceID());

        // Only carried assets that are still in allAssets and flagged isBeingHandledByOwner are
        // removed and pooled. Other entries in the carried list are left alone.
        for (int i = 0; i < person.personModel.carriedAssetsReferenceList.Count; i++)
        {
            tempAsset = AirportController.Instance.GetAssetByReferenceID(person.personModel.carriedAssetsReferenceList[i]);
                
            if(tempAsset != null && tempAsset.GetModel<AssetModel>().isBeingHandledByOwner == true)
            {
                AirportController.Instance.RemoveFromAssetList(tempAsset);
                ObjectPoolController.Instance.RestoreObjectToPool(tempAsset.gameObject);
            }
        }

        // When true, the model's owned asset references are also reset through ResetOwnedAssets.
        if(destroyNonCarriedAssets)
        {
            person.GetModel<PersonModel>().ResetOwnedAssets();
        }

        // Pooling the person's object comes last, so every earlier step still reads a live person.
        ObjectPoolController.Instance.RestoreObjectToPool(person.gameObject);
    }







    #endregion


    #region "Utility Booleans"
    /// <summary>
    /// True if someone is queueing to leave, or anyone of any type or wealth class is due to arrive
    /// by any vehicle. The cheaper queue scan runs first.
    /// </summary>
    public bool NeedToTransferPersonsWithAirportExist()
    {
        if (NeedToBringPersonsFromAirportExist())
        {
            return true;
        }

        return NeedToBringPersonsToAirportExist(Enums.PersonType.Any, Enums.PersonWealthClass.Any, Enums.VehicleType.Any);
    }
    #endregion


    #region "Upgrades"

    /// <summary>
    /// Records the upgrade in AirportData and then refreshes the upgrade buttons on every call.
    /// </summary>
    public void AddToUpgradesList(Enums.UpgradeCategories upgrade)
    {
        AirportController.Instance.AirportData.AddToUpgradeList(upgrade);
        UpgradeButtonController.Instance.SetUpgrades();
    }

    public void AddAllUpgrades()
    {

        // Collects every UpgradeCategories value through Enum.GetValues and adds each one. The
        // buttons are therefore refreshed once per enum value.
        List<Enums.UpgradeCategories> upgradEnums = Enum.GetValues(typeof(Enums.UpgradeCategories)).Cast<Enums.UpgradeCategories>().ToList();

        for (int i = 0; i < upgradEnums.Count; i++)
        {
            AddToUpgradesList(upgradEnums[i]);
        }
    }

    public void AddUpgrade(Enums.UpgradeCategories upgrade)
    {
        AddToUpgradesList(upgrade);
    }

    #endregion


    #region "Check-Ins"
    /// <summary>
    /// True when the free desk count for the window is at least the requested number. A request for
    /// 0 desks always returns true.
    /// </summary>
    public bool RequiredNbrOfCheckinDesksExists(DateTime checkInOpenTime, TimeSpan checkInDuration, int nbrOfRequiredCheckInDesks, string standReferenceID)
    {
   
        return GetAvailableCheckinDesks(checkInOpenTime, checkInDuration, standReferenceID).Count >= nbrOfRequiredCheckInDesks;
    }
    
    /// <summary>
    /// Returns the IDs of activated check-in desks with no check-in window overlapping the
    /// requested one. While baggage handling is enabled, a desk must also be connected to the same
    /// cargo bay as the given stand. The order of the IDs is random.
    /// </summary>
    public List<string> GetAvailableCheckinDesks(DateTime checkInOpenTime, TimeSpan checkInDuration, string standReferenceID)
    {
        List<string> availableDesks = new List<string>();
        CheckInDeskController cidc;
        CommercialFlightModel cfm;
        StandModel sm;
        DateTime flightStartTime = checkInOpenTime;
        DateTime flightEndTime = checkInOpenTime.Add(checkInDuration);
        bool conflict = false;

        List<PlaceableItem> cidcs = BuildingController.Instance.GetListOfSpecificItemType<PlaceableItem>(Enums.ItemType.CheckInDesk);
         
        // Shuffling spreads flights across desks, since GetAndAssignAvailableCheckInDesks takes
        // desks from the front of this list.
        Utils.ShuffleList<PlaceableItem>(cidcs);

        sm = BuildingController.Instance.GetObjectByReferenceID<StandModel>(standReferenceID);

        for (int i = 0; i < cidcs.Count; i++)
        {
            cidc = cidcs[i] as CheckInDeskController;

            if (!cidc.isActivated)
            {
                continue;
            }

            // When baggage handling is on, a stand ID that resolves to nothing excludes every
            // desk, and a desk without a cargo bay connection is skipped.
            if (AirportController.Instance.airportData.baggageHandlingSystemEnabled)
            {
                if (sm == null)
                    continue;

                if (!cidc.IsConnected(Enums.ConnectableObjectType.CargoBay))
                    continue;

                if (!cidc.connectedCargoBayReferenceID.Equals(sm.connectedCargoBayReferenceID))
                    continue;
            }

            // A desk is free only if none of its assigned flights' windows overlaps the requested
            // one. Flight IDs that no longer resolve to a commercial flight are ignored.
            if (cidc.flightReferenceIDs.Count > 0)
            {
                for (int j = 0; j < cidc.flightReferenceIDs.Count; j++)
                {
                    cfm = AirTrafficController.Instance.GetFlightByReferenceIDAndType<CommercialFlightModel>(cidc.flightReferenceIDs[j]);

                    if (cfm == null)
                    {
                        continue;
                    }

                    conflict = false;
                    DateTime compareStartTime = cfm.CheckInOpenTime;
                    DateTime compareEndTime = cfm.CheckInOpenTime.Add(cfm.checkInDuration);

                    // Closed-interval overlap test. With a requested window of 10:00 to 11:00, an
                    // existing window of 11:00 to 12:00 conflicts because the shared endpoint
                    // counts, while 11:01 to 12:00 does not.
                    conflict = ((flightStartTime <= compareEndTime) && (compareStartTime <= flightEndTime));

                    if (conflict == true)
                    {
                        break;
                    }
                }

                if (conflict == false)
                {
                    availableDesks.Add(cidc.GetReferenceID());
                }
            }
            else
            {
                availableDesks.Add(cidc.GetReferenceID());
            }
        }

        return availableDesks;
    }

    /// <summary>
    /// Finds free desks for the flight's check-in open time and the given duration, then assigns up
    /// to the requested number. It returns only the IDs actually assigned, which can be fewer than
    /// requested when too few desks are free.
    /// </summary>
    public List<string> GetAndAssignAvailableCheckInDesks(TimeSpan checkInDuration, int nbrOfRequiredCheckInDesks, CommercialFlightModel cfm, string standReferenceID)
    {
        List<string> availableDesks = GetAvailableCheckinDesks(cfm.CheckInOpenTime, checkInDuration, standReferenceID);
        List<string> allocatedDesks = new List<string>();

        for(int i = 0; i < availableDesks.Count; i++)
        {
            // Stops after nbrOfRequiredCheckInDesks desks. With 5 free desks and a request of 2,
            // only the first two are assigned.
            if (i >= nbrOfRequiredCheckInDesks)
                break;

            CheckInDeskController cidc = BuildingController.Instance.GetObjectByReferenceID<CheckInDeskController>(availableDesks[i]);
            // Assignment only adds the flight ID to the desk's list, which is the list later read
            // by the conflict test.
            cidc.flightReferenceIDs.Add(cfm.referenceID);
            allocatedDesks.Add(availableDesks[i]);
        }

        return allocatedDesks;
    }

    /// <summary>
    /// Thin lookup through BuildingController. The result is null or a mismatched type according to
    /// that controller's behaviour.
    /// </summary>
    public CheckInDeskController GetCheckInDeskByReferenceID(string referenceID)
    {
        return BuildingController.Instance.GetObjectByReferenceID<CheckInDeskController>(referenceID);
    }

    #endregion


    #region "Get Transit Structure"
    /// <summary>
    /// Chooses the transit structure type from the person's model: contractors use
    /// ContractorDeliverySite, and passengers, other employees and any other model use BusStop. The
    /// Vector2 position becomes a Vector3 with z = 0 for the overload call.
    /// </summary>
    public TransitStructureController GetAvailableTransitStructure(PersonModel person, Enums.QueueableObjectPreferenceType queueableObjectPreferenceType, Vector2 referencePosition)
    {
        Enums.StructureType structureType = Enums.StructureType.BusStop;

        if(person is PassengerModel)
        {
            structureType = Enums.StructureType.BusStop; //this branch is here to allow other personsTypes to be checked for structures
        }
        else if(person is EmployeeModel)
        {
            if ((person as EmployeeModel).employeeType == Enums.EmployeeType.Contractor)
            {
                structureType = Enums.StructureType.ContractorDeliverySite;
            }
            else
            {
                structureType = Enums.StructureType.BusStop;
            }
        }

        return GetAvailableTransitStructure(structureType, queueableObjectPreferenceType, referencePosition);
    }

    /// <summary>
    /// Collects the cached transit structures of the given type that are both built and activated,
    /// then picks one by the preference. Returns null when there are no candidates.
    /// </summary>
    public TransitStructureController GetAvailableTransitStructure(Enums.StructureType transitStructureType, Enums.QueueableObjectPreferenceType queueableObjectPreferenceType, Vector3 referencePosition)
    {
       
        IEnumerator<TransitStructureController> enumerator = BuildingController.Instance.cachedTransitStructures.Values.GetEnumerator();
        List<TransitStructureController> availableStructures = new List<TransitStructureController>();
        while(enumerator.MoveNext())
        {
            if(enumerator.Current.isBuilt)
            {
                if(enumerator.Current.isActivated)
                {
                    if(enumerator.Current.structureType == transitStructureType)
                    {
                        availableStructures.Add(enumerator.Current);
                    }
                }
            }
        }

        if (availableStructures.Count > 0)
        {
            if (queueableObjectPreferenceType == Enums.QueueableObjectPreferenceType.Nearest)
            {
                // Nearest compares in 2D, so z is ignored for both the reference point and the
                // structure positions.
                return availableStructures.OrderBy(transitStructure => Vector2.Distance(referencePosition, transitStructure.transform.position)).ToList().First();
            }
            else if(queueableObjectPreferenceType == Enums.QueueableObjectPreferenceType.LeastOccupied)
            {
                // LeastOccupied and MostOccupied sort by queue length; OrderBy is stable, so ties
                // go to the earliest candidate in the collection's order.
                return availableStructures.OrderBy(transitStructure => transitStructure.currentlyQueueingPersonReferenceIDs.Count).ToList().First();
            }
            else if (queueableObjectPreferenceType == Enums.QueueableObjectPreferenceType.MostOccupied)
            {
                return availableStructures.OrderByDescending(transitStructure => transitStructure.currentlyQueueingPersonReferenceIDs.Count).ToList().First();
            }
            else if (queueableObjectPreferenceType == Enums.QueueableObjectPreferenceType.Cyclic)
            {
                // Round robin over the candidate list. With 3 candidates and cycleCounter at 3,
                // the counter resets to 0, is incremented to 1, and index 0 is returned. If the
                // candidate list shrinks, for example to 2 with the counter at 2, the reset
                // restarts at the first entry.
                if(cycleCounter + 1 > availableStructures.Count)
                {
                    cycleCounter = 0;
                }

                cycleCounter++;

                return availableStructures[cycleCounter - 1];
            }
            else if (queueableObjectPreferenceType == Enums.QueueableObjectPreferenceType.Random)
            {
                // Random pick. Whether the last candidate can be drawn depends on whether
                // Utils.RandomRangeI includes its upper bound.
                return availableStructures[Utils.RandomRangeI(0, availableStructures.Count - 1)];
            }
            else
            {
                // Any other preference returns the first candidate in cached order.
                return availableStructures[0];
            }
        }
        else
        {
            return null;
        }
    }
    #endregion


    #region "Security Stations"
    /// <summary>
    /// Returns a random activated and operated security station among the checkpoints that
    /// GridController reports for the target position, respecting its passenger and employee
    /// acceptance switches. Returns null when none qualifies.
    /// </summary>
    public SecurityStationController GetAvailableSecurityStation(Enums.PersonType personType, Vector3 targetPosition)
    {
        tempSecurityStations.Clear();
        // The scratch field is replaced with the list from BuildingController, which is then
        // shuffled in place. Null entries are skipped below.
        tempSecurityStations = BuildingController.Instance.GetObjectListByReferenceIDs<SecurityStationController>(GridController.Instance.GetListOfSecurityCheckpointsFromPosition(targetPosition));
        Utils.ShuffleList<SecurityStationController>(tempSecurityStations);

        for (int i = 0; i < tempSecurityStations.Count; i++)
        {
            if (tempSecurityStations[i] != null)
            {
                if (tempSecurityStations[i].isActivated == true)
                {
                    if (tempSecurityStations[i].isOperated)
                    {
                        // A station refusing passengers is skipped for Passenger and one refusing
                        // employees is skipped for Employee. Other person types pass both checks.
                        if (personType == Enums.PersonType.Passenger && tempSecurityStations[i].acceptPAX == false)
                        {
                            continue;
                        }

                        if (personType == Enums.PersonType.Employee && tempSecurityStations[i].acceptEMP == false)
                        {
                            continue;
                        }

                        return tempSecurityStations[i];
                    }
                }
            }
        }

        return null;
    }


    #endregion


    #region "Get Rooms"
    /// <summary>
    /// Returns the closest room of the given type that the person may use, measured from the room's
    /// centre to refPosition. Returns null when no room qualifies.
    /// </summary>
    public PlaceableRoom GetNearestOpenRoom(Enums.RoomType roomType, Vector3 refPosition, PersonModel requestingPerson)
    {
        PlaceableRoom room = null;
        // The search starts at the world diagonal, so any room within the world can win the first
        // comparison.
        float closest = GridController.Instance.WorldDiagonal;
        float thisDistance = 0;

        foreach (PlaceableRoom pr in BuildingController.Instance.cachedRooms.Values)
        {
            if (pr.roomType != roomType)
            {
                continue;
            }
            else
            {
                // Staff rooms, bathrooms and baggage claim areas must be activated; priority, food
                // and shop rooms must be operated. Other room types pass without either check.
                switch(roomType)
                {
                    case Enums.RoomType.StaffRoom:
                    case Enums.RoomType.Bathroom:
                    case Enums.RoomType.DomesticBaggageClaimArea:
                    case Enums.RoomType.InternationalBaggageClaimArea:
                        if (!pr.isActivated)
                        {
                            continue;
                        }
                        break;

                    case Enums.RoomType.PriorityRoom:
                    case Enums.RoomType.FoodRoom:
                    case Enums.RoomType.ShopRoom:
                        if(!pr.isOperated)
                        {
                            continue;
                        }
                        break;
                }
            }

            // Rooms restricted to a gender are skipped for people of any other gender.
            if (pr.allowedGender != Enums.Gender.Any)
            {
                if (pr.allowedGender != requestingPerson.gender)
                {
                    continue;
                }
            }

            // Zone access is checked only for non-employees and only when the room type is not
            // StaffRoom. Employees are therefore never filtered by zone here.
            if (roomType != Enums.RoomType.StaffRoom && requestingPerson.personType != Enums.PersonType.Employee)
            {
                if (!requestingPerson.permissions.HasAccess(pr.genericZoneType, pr.specificZoneType))
                {
                    continue;
                }
            }
            
            // Employees need their employee type to be in the room's allowed list.
            if(requestingPerson is EmployeeModel)
            {
                if (pr.allowedEmployeeTypes.Contains((requestingPerson as EmployeeModel).employeeType))
                {
                    thisDistance = Vector3.Distance((Vector3)Utils.GetCenterPoint(pr.roomStartPos, pr.roomEndPos), refPosition);

                    // Uses <=, so when two rooms are equally distant the later one in iteration
                    // order wins.
                    if (thisDistance <= closest)
                    {
                        closest = thisDistance;
                        room = pr;
                    }
                }
            }
            else if (requestingPerson is PassengerModel)
            {
                // Passengers must match the room's allowed wealth classes and must currently be in
                // the same generic zone as the room.
                if (pr.allowedPassengerTypes.Contains((requestingPerson as PassengerModel).wealthClass))
                {
                    if(pr.genericZoneType == (requestingPerson as PassengerModel).currentGenericZoneType)
                    {
                        thisDistance = Vector3.Distance((Vector3)Utils.GetCenterPoint(pr.roomStartPos, pr.roomEndPos), refPosition);

                        if (thisDistance <= closest)
                        {
                            closest = thisDistance;
                            room = pr;
                        }
                    }
                }
            }
        }

        return room;
    }
    #endregion


    #region "Habitat Features"

    /// <summary>
    /// Takes a generic sprite object from the pool and dresses it as a randomly chosen damage tile
    /// in white.
    /// </summary>
    public GameObject GetDamageTile()
    {
        tempGenericSpriteTile = ObjectPoolController.Instance.GetObject(Enums.ObjectPoolType.GenericSpriteObject, true);
        SpriteRenderer sr = tempGenericSpriteTile.GetComponent<SpriteRenderer>();

        sr.sprite = DataPlaceholder.Instance.damageTiles[Utils.RandomRangeI(0, DataPlaceholder.Instance.damageTiles.Length - 1)];
        sr.color = DataPlaceholder.Instance.whiteColor;
        // Every tile drawn here uses the SeatingObjects sorting layer at order 50.
        sr.sortingLayerName = "SeatingObjects";
        sr.sortingOrder = 50;

        return tempGenericSpriteTile;
    }

    /// <summary>
    /// Takes a pooled sprite object, gives it a random filth sprite, then tints it from the palette
    /// for the filth type. A type with no branch keeps whatever colour the pooled object already
    /// had.
    /// </summary>
    public GameObject GetFilthTile(Enums.FilthTileType filthTileType)
    {
        tempGenericSpriteTile = ObjectPoolController.Instance.GetObject(Enums.ObjectPoolType.GenericSpriteObject, true);
        SpriteRenderer sr = tempGenericSpriteTile.GetComponent<SpriteRenderer>();

        sr.sprite = DataPlaceholder.Instance.filthTiles[Utils.RandomRangeI(0, DataPlaceholder.Instance.filthTiles.Length - 1)];

        if (filthTileType == Enums.FilthTileType.HumanBodyFluids)
        {
            sr.color = DataPlaceholderColors.Instance.humanBodyFluidsfilthTileColors[Utils.RandomRangeI(0, DataPlaceholderColors.Instance.humanBodyFluidsfilthTileColors.Length - 1)];
        }
        else if (filthTileType == Enums.FilthTileType.Water)
        {
            sr.color = DataPlaceholderColors.Instance.waterFilthTileColors[Utils.RandomRangeI(0, DataPlaceholderColors.Instance.waterFilthTileColors.Length - 1)];
        }
        else if (filthTileType == Enums.FilthTileType.Dust)
        {
            sr.color = DataPlaceholderColors.Instance.dustFilthTileColors[Utils.RandomRangeI(0, DataPlaceholderColors.Instance.dustFilthTileColors.Length - 1)];
        }
        else if (filthTileType == Enums.FilthTileType.Snow)
        {
            // Snow uses the single white colour instead of a random palette entry.
            sr.color = DataPlaceholder.Instance.whiteColor;
        }
        else if (filthTileType == Enums.FilthTileType.Oil)
        {
            sr.color = DataPlaceholderColors.Instance.oilFilthTileColors[Utils.RandomRangeI(0, DataPlaceholderColors.Instance.oilFilthTileColors.Length - 1)];
        }

        sr.sortingLayerName = "SeatingObjects";
        sr.sortingOrder = 50;

        return tempGenericSpriteTile;
    }
    #endregion


    #region "Airport Personnel"

    /// <summary>
    /// Method to add a person to the global person list
    /// </summary>
    /// <param name="pc">The reference person to be added</param>
    public void AddPersonToList(PersonController pc)
    {
        // A person whose ID is already present is ignored rather than replacing the stored
        // controller.
        if (!allPersons.ContainsKey(pc.GetPersonReferenceID()))
        {
            allPersons.Add(pc.GetPersonReferenceID(), pc);
        }
    }





    /// <summary>
    /// Method to add a list of persons to the global person list
    /// </summary>
    /// <param name="inputList">The reference list of persons to be added</param>
    public void AddPersonsRangeFromList<T>(List<T> inputList) where T : PersonController
    {
        
        // Same duplicate rule as AddPersonToList, applied to each list entry in order.
        for (int i = 0; i < inputList.Count; i++)
        {
            if (!allPersons.ContainsKey(inputList[i].GetPersonReferenceID()))
            {
                allPersons.Add(inputList[i].GetPersonReferenceID(), inputList[i]);
            }
        }
    }

    /// <summary>
    /// Get the person by refID from the global person list
    /// </summary>
    /// <param name="referenceID">The referenceID of the person to be retrieved</param>
    /// <returns></returns>
    public T GetPersonByReferenceID<T>(string referenceID) where T : PersonController
    {

        // Reset first so a failed TryGetValue cannot leave the previous lookup's person behind.
        tempPerson = null;

        allPersons.TryGetValue(referenceID, out tempPerson);

        // Returns null when the ID is unknown or when the stored person is not of type T.
        return tempPerson as T;
    }

    /// <summary>
    /// Check if person exists in the global person list
    /// </summary>
    /// <param name="referenceID">The referenceID of the person to check on</param>
    /// <returns>Bool value re existence of the person</returns>
    public bool CheckIfPersonExists(string referenceID)
    {
        // Uses the PersonController lookup, so any stored person of any subtype counts.
        if (GetPersonByReferenceID<PersonController>(referenceID) != null)
            return true;
        else
            return false;
    }
    
    
    /// <summary>
    /// Get the full list of persons from the global person list
    /// </summary>
    /// <returns>Dictionary of persons by reference ID</returns>
    public Dictionary<string, PersonController> GetPersonList()
    {
        // Returns the live dictionary, not a copy, so callers that add or remove entries change
        // the controller's own list.
        return allPersons;
    }

    /// <summary>
    /// Builds a new dictionary holding only the persons that cast to T. It allocates on every call,
    /// and several count and hiring queries below depend on it.
    /// </summary>
    public Dictionary<string, T> GetDictionaryOfPersonType<T>() where T : PersonController
    {
        Dictionary<string, T> tList = new Dictionary<string, T>();
        IEnumerator<PersonController> enumerator = allPersons.Values.GetEnumerator();

        while (enumerator.MoveNext())
        {
            T person = enumerator.Current as T;

            if(person != null)
            {
                tList.Add(person.GetPersonReferenceID(), person);
            }
        }

        return tList;
    }


    /// <summary>
    /// Get an employee by executive type
    /// </summary>
    /// <param name="employeeType">The type of executive to be retrieved</param>
    /// <returns>Employee object</returns>
    public EmployeeController GetExecutiveByType(Enums.EmployeeType employeeType)
    {
        // Employee types outside the seven executive cases leave the ID unset before the lookup.
        string execReferenceID = String.Empty;

        switch (employeeType)
        {
            case Enums.EmployeeType.CEO:
                execReferenceID = AirportData.CEOreferenceID;
                break;
            case Enums.EmployeeType.CFO:
                execReferenceID = AirportData.CFOreferenceID;
                break;
            case Enums.EmployeeType.COO:
                execReferenceID = AirportData.COOreferenceID;
                break;
            case Enums.EmployeeType.CIO:
                execReferenceID = AirportData.CIOreferenceID;
                break;
            case Enums.EmployeeType.HRDirector:
                execReferenceID = AirportData.HRDirectorReferenceID;
                break;
            case Enums.EmployeeType.ProcurementDirector:
                execReferenceID = AirportData.ProcurementDirectorReferenceID;
                break;
            case Enums.EmployeeType.StrategyDirector:
                execReferenceID = AirportData.StrategyDirectorReferenceID;
                break;
        }

        return GetPersonByReferenceID<EmployeeController>(execReferenceID);
    }


    /// <summary>
    /// Method to set the executive reference per type
    /// </summary>
    /// <param name="employeeType">The executive type which reference needs to be stored</param>
    /// <param name="reference">The employee's refID</param>
    public void SetExecutiveByType(Enums.EmployeeType employeeType, string reference)
    {
        // Stores the reference ID in the AirportData slot for the executive type. Other employee
        // types change nothing.
        switch (employeeType)
        {
            case Enums.EmployeeType.CEO:
                AirportData.CEOreferenceID = reference;
                break;
            case Enums.EmployeeType.CFO:
                AirportData.CFOreferenceID = reference;
                break;
            case Enums.EmployeeType.COO:
                AirportData.COOreferenceID = reference;
                break;
            case Enums.EmployeeType.CIO:
                AirportData.CIOreferenceID = reference;
                break;
            case Enums.EmployeeType.HRDirector:
                AirportData.HRDirectorReferenceID = reference;
                break;
            case Enums.EmployeeType.ProcurementDirector:
                AirportData.ProcurementDirectorReferenceID = reference;
                break;
            case Enums.EmployeeType.StrategyDirector:
                AirportData.StrategyDirectorReferenceID = reference;
                break;
        }
    }

    public void ResetExecutiveByType(Enums.EmployeeType employeeType)
    {
        // Clears the slot for six executive types; the CEO and all other employee types leave
        // AirportData unchanged. The board panel is reloaded only while it is visible, so it
        // reflects the cleared slot.
        switch (employeeType)
        {
            case Enums.EmployeeType.CFO:
                AirportData.CFOreferenceID = string.Empty;
                break;
            case Enums.EmployeeType.COO:
                AirportData.COOreferenceID = string.Empty;
                break;
            case Enums.EmployeeType.CIO:
                AirportData.CIOreferenceID = string.Empty;
                break;
            case Enums.EmployeeType.HRDirector:
                AirportData.HRDirectorReferenceID = string.Empty;
                break;
            case Enums.EmployeeType.ProcurementDirector:
                AirportData.ProcurementDirectorReferenceID = string.Empty;
                break;
            case Enums.EmployeeType.StrategyDirector:
                AirportData.StrategyDirectorReferenceID = string.Empty;
                break;
        }

        if (StaffPanelUI.Instance.boardPanel.gameObject.activeInHierarchy)
        {
            StaffPanelUI.Instance.boardPanel.LoadPanel();
        }
    }

    /// <summary>
    /// Method to reject all employee applications by employee type
    /// </summary>
    /// <param name="employeeType">Type of employee whose applications need to be rejected</param>
    public void RejectAllApplicationsByType(Enums.EmployeeType employeeType)
    {
        // Matches are collected first and rejected afterwards. If RejectEmployee changed
        // allPersons while the dictionary was being enumerated, the enumerator would throw.
        List<EmployeeController> controllers = new List<EmployeeController>();

        IEnumerator<PersonController> enumerator = allPersons.Values.GetEnumerator();

        while (enumerator.MoveNext())
        {
            if (enumerator.Current is EmployeeController)
            {
                if (enumerator.Current.GetModel<EmployeeModel>().employeeType == employeeType)
                {
                    controllers.Add(enumerator.Current as EmployeeController);
                }
            }
        }

        for (int j = 0; j < controllers.Count; j++)
        {
            CandidateController.Instance.RejectEmployee(controllers[j]);
        }
    }


    /// <summary>
    /// Method to check if an employee of a supplied type exists
    /// </summary>
    /// <param name="employeeType">Type of employee to check</param>
    /// <returns></returns>
    private bool IsEmployeeTypeHired(Enums.EmployeeType employeeType)
    {

         // Any employee of the type in allPersons counts, whether hired or not, because isHired is
         // not checked here.
         Dictionary<string, EmployeeController>.Enumerator enumerator = GetDictionaryOfPersonType<EmployeeController>().GetEnumerator();

        while (enumerator.MoveNext())
        {
            if (enumerator.Current.Value.EmployeeModel.employeeType == employeeType)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Gets the average approval rating of all passengers at the airport
    /// </summary>
    /// <returns></returns>
    public float GetAveragePassengerApprovalRating()
    {
        // Averages Satisfaction over every passenger in allPersons. With no passengers this is 0 /
        // 0 in float arithmetic, which gives NaN rather than throwing.
        Dictionary<string, PassengerController> pList = GetDictionaryOfPersonType<PassengerController>();
        Dictionary<string, PassengerController>.Enumerator enumerator = GetDictionaryOfPersonType<PassengerController>().GetEnumerator();

        float approvingSatisfaction = 0;

        while (enumerator.MoveNext())
        {
            approvingSatisfaction += enumerator.Current.Value.PassengerModel.Satisfaction;
        }

        return approvingSatisfaction / pList.Count;
    }

    /// <summary>
    /// Returns the first person whose position, rounded by Utils.RoundVectorToInt, equals the given
    /// position. If that person is not of type T the result is null even when another person of
    /// type T stands there.
    /// </summary>
    public T GetPersonsFromPosition<T>(Vector3 position) where T : PersonController
    {
        Dictionary<string, PersonController>.Enumerator enumerator = allPersons.GetEnumerator();

        while (enumerator.MoveNext())
        {
            if(Utils.RoundVectorToInt(enumerator.Current.Value.transform.position) == position)
            {
                return enumerator.Current.Value as T;
            }
        }

        return default(T);
    }

    /// <summary>
    /// IDs not found are skipped. A found person that is not of type T is still added as a null
    /// entry because of the cast.
    /// </summary>
    public List<T> GetPersonListByReferenceIDs<T>(List<string> referenceIDs) where T : PersonController
    {
        List<T> persons = new List<T>();
        for(int i = 0; i < referenceIDs.Count; i++)
        {
            tempPerson = null;
            allPersons.TryGetValue(referenceIDs[i], out tempPerson);

            if(tempPerson != null)
            {
                persons.Add(tempPerson as T);
            }
        }

        return persons;
    }

    /// <summary>
    /// Counts contractors that have deboarded and are working, so contractors still in transit are
    /// left out.
    /// </summary>
    public int GetNumberOfContractorsInWorld()
    {
        int nbrOfContractors = 0;
        tempContractorList = GetDictionaryOfPersonType<ContractorController>().Values.ToList();

        for(int i = 0; i < tempContractorList.Count; i++)
        {
            if (tempContractorList[i].EmployeeModel.hasDeboarded && tempContractorList[i].EmployeeModel.isWorking)
            {
                nbrOfContractors++;
            }
        }

        return nbrOfContractors;
    }
    #endregion


    #region "Handling"
    /// <summary>
    /// Dictionary.Remove does nothing when the ID is absent, so removing twice is harmless.
    /// </summary>
    public void RemoveFromPersonList(PersonController pc)
    {
        allPersons.Remove(pc.GetPersonReferenceID());
    }

    public void RemoveFromPersonList(string referenceID)
    {
        allPersons.Remove(referenceID);
    }

    /// <summary>
    /// Builds a filtered dictionary just to count it.
    /// </summary>
    public int GetTotalByTypeCount<T>() where T : PersonController
    {
        return GetDictionaryOfPersonType<T>().Count;
    }

    /// <summary>
    /// Counts only hired employees.
    /// </summary>
    public int GetHireEmployeeCount()
    {

        List<KeyValuePair<string, EmployeeController>> controllers = GetDictionaryOfPersonType<EmployeeController>().Where(e => e.Value.EmployeeModel.isHired).ToList();

        return controllers.Count;
    }

    /// <summary>
    /// Counts hired employees of one type. HasEmployeeType uses this for non-executive types.
    /// </summary>
    public int GetHireEmployeeByTypeCount(Enums.EmployeeType employeeType)
    {
        List<KeyValuePair<string, EmployeeController>> controllers = GetDictionaryOfPersonType<EmployeeController>().Where(e => e.Value.EmployeeModel.isHired)
            .Where(d => { return d.Value.EmployeeModel.employeeType == employeeType; }).ToList();

        return controllers.Count;
    }

    /// <summary>
    /// Sets shouldLeaveAirport on every entry in allPersons, which includes employees and
    /// contractors as well as passengers.
    /// </summary>
    public void SendAllPassengersHome()
    {
        IEnumerator<PersonController> enumerator = allPersons.Values.GetEnumerator();

        while(enumerator.MoveNext())
        {
            enumerator.Current.PersonModel.shouldLeaveAirport = true;
        }
    }
    #endregion


    #region "Asset Voids"
    /// <summary>
    /// Duplicate asset IDs are ignored rather than replacing the stored asset.
    /// </summary>
    public void AddAssetToList(AssetController asset)
    {
        if (!allAssets.ContainsKey(asset.GetAssetReferenceID()))
        {
            allAssets.Add(asset.GetAssetReferenceID(), asset);
        }
    }

    /// <summary>
    /// Reset before lookup so an unknown ID yields null and not the previous result.
    /// </summary>
    public AssetController GetAssetByReferenceID(string referenceID)
    {
        tempAsset = null;

        allAssets.TryGetValue(referenceID, out tempAsset);

        return tempAsset;
    }

    public bool CheckIfAssetExists(string referenceID)
    {
        if (GetAssetByReferenceID(referenceID) != null)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Returns the live asset dictionary rather than a copy.
    /// </summary>
    public Dictionary<string, AssetController> GetAssetList()
    {
        return allAssets;
    }

    /// <summary>
    /// New dictionary holding only the assets that cast to T.
    /// </summary>
    public Dictionary<string, T> GetDictionaryOfAssetType<T>() where T : AssetController
    {
        Dictionary<string, T> tList = new Dictionary<string, T>();
        IEnumerator<AssetController> enumerator = allAssets.Values.GetEnumerator();
        while (enumerator.MoveNext())
        {
            T asset = enumerator.Current as T;
            if (asset != null)
            {
                tList.Add(asset.GetAssetReferenceID(), asset);
            }
        }

        return tList;
    }

    /// <summary>
    /// Unknown IDs are skipped, and found assets of the wrong type are added as null entries
    /// because of the cast.
    /// </summary>
    public List<T> GetAssetListByReferenceIDs<T>(List<string> referenceIDs) where T : AssetController
    {
        List<T> assets = new List<T>();

        for (int i = 0; i < referenceIDs.Count; i++)
        {
            tempAsset = null;
            allAssets.TryGetValue(referenceIDs[i], out tempAsset);

            if (tempAsset != null)
            {
                assets.Add(tempAsset as T);
            }
        }

        return assets;
    }

    /// <summary>
    /// Returns the T assets whose transportable asset model names the given owning parent ID.
    /// </summary>
    public List<T> GetAssetListByOwningParentReferenceID<T>(string owningParentReferenceID) where T : AssetController
    {
        List<T> assetList = new List<T>();
        IEnumerator<AssetController> enumerator = allAssets.Values.GetEnumerator();

        while (enumerator.MoveNext())
        {
            if (enumerator.Current is T)
            {
                if ((enumerator.Current as T).GetModel<TransportableAssetModel>().owningParentReferenceID.Equals(owningParentReferenceID))
                {
                    assetList.Add(enumerator.Current as T);
                }
            }
        }
        return assetList;
    }

    /// <summary>
    /// Filters assets by container and content type, where Unspecified acts as a wildcard for
    /// either field. The result is the shared tempAllAssetsList, which the next call clears, so
    /// callers must copy it before calling again.
    /// </summary>
    public List<AssetController> GetAssetListByContainerAndContentType(Enums.DeliveryContainerType containerType, Enums.DeliveryContentType contentType)
    {
        tempAllAssetsList.Clear();

        IEnumerator<AssetController> enumerator = allAssets.Values.GetEnumerator();

        while (enumerator.MoveNext())
        {
            // Entries whose controller or model is null are skipped here and in the content-type
            // count below.
            if(enumerator.Current == null || enumerator.Current.AssetModel == null)
            {
                continue;
            }

            if (enumerator.Current.AssetModel.containerType == containerType || containerType  == Enums.DeliveryContainerType.Unspecified)
            {
                if (enumerator.Current.AssetModel.contentType == contentType || contentType == Enums.DeliveryContentType.Unspecified)
                {
                    tempAllAssetsList.Add(enumerator.Current);
                }
            }
        }

        return tempAllAssetsList;
    }

    /// <summary>
    /// A null asset is ignored; an unknown ID is a no-op because Dictionary.Remove tolerates it.
    /// </summary>
    public void RemoveFromAssetList(AssetController asset)
    {
        if (asset == null)
            return;

        allAssets.Remove(asset.GetAssetReferenceID());
    }

    /// <summary>
    /// Counts assets of one content type without allocating a list.
    /// </summary>
    public int GetNumberOfAssetsExistingInWorldByContentType(Enums.DeliveryContentType contentType)
    {
        int total = 0;
        IEnumerator<AssetController> enumerator = allAssets.Values.GetEnumerator();

        while (enumerator.MoveNext())
        {
            if (enumerator.Current == null || enumerator.Current.AssetModel == null)
            {
                continue;
            }

            if (enumerator.Current.AssetModel.contentType == contentType)
            {
                total++;
            }
        }

        return total;
    }
    #endregion


    #region "Debug"

    /// <summary>
    /// Stores the flag before updating placements, so each transportable asset reads the new value
    /// when it recomputes its ground level placement.
    /// </summary>
    public void ToggleAssetsSprites(bool status)
    {
        showUndergroundAssets = status;

        foreach(AssetController asset in allAssets.Values)
        {
            if(asset is TransportableAssetController)
            {
                (asset as TransportableAssetController).UpdateGroundLevelPlacement();
            }
        }
    }
    #endregion


    #region "Utility Accessors"
    public bool HasStand()
    {
        return hasStand;
    }

    public bool HasTerminal()
    {
        return hasTerminal;
    }

    /// <summary>
    /// Basic public transport needs both a bus stop and a car drop-off.
    /// </summary>
    public bool HasBasicPublicTransport()
    {
        return hasBusstop && hasCarDropOff;
    }


    public bool HasSidewalk()
    {
        return hasSidewalk;
    }

    public bool HasRunway()
    {
        return hasRunway;
    }

    public bool HasATC()
    {
        return hasATC;
    }

    public bool HasFuelDepot()
    {
        return hasFuelDepot;
    }

    public bool HasSecureZone()
    {
        return hasSecureZone;
    }

    public bool HasVehicleDepot()
    {
        return hasVehicleDepot;
    }

    public bool HasRoadCheckpoint()
    {
        return hasRoadCheckpoint;
    }
    public bool HasSecurityCheckpoint()
    {
        return hasSecurityCheckpoint;
    }
    /// <summary>
    /// General aviation needs a runway, a stand and an ATC tower. Like the other accessors it reads
    /// flags from the last status pass.
    /// </summary>
    public bool CanAirportAcceptGAFlights()
    {
        return hasRunway && hasStand && hasATC;
    }

    /// <summary>
    /// Commercial flights also need a check-in desk and a security checkpoint on top of the general
    /// aviation prerequisites.
    /// </summary>
    public bool CanAirportAcceptCommercialFlights()
    {
        return hasRunway && hasStand && hasATC && hasCheckIn && hasSecurityCheckpoint;
    }

    public bool HasConveyorBeltSystemUpgrade()
    {
        return airportData.HasUpgrade(Enums.UpgradeCategories.ConveyorBeltSystem);
    }

    /// <summary>
    /// Checks that each part of the conveyor system exists, mixing cached flags with live
    /// BuildingController queries for cargo bays and conveyor belts; it does not check connections.
    /// </summary>
    public bool HasConstructedConveyorBeltSystem()
    {
        return hasCheckIn && BuildingController.Instance.CheckIfItemTypeExistInWorld(Enums.ItemType.CargoBay) && HasStand() && BuildingController.Instance.CheckIfItemTypeExistInWorld(Enums.ItemType.ConveyorBelt);
    }

    /// <summary>
    /// True only when some check-in desk reaches a cargo bay, some stand reaches one for both
    /// departures and arrivals, and some domestic or international baggage claim area reaches one.
    /// It returns at the first such combination, and the room list is rebuilt for each qualifying
    /// stand.
    /// </summary>
    public bool HasConnectedConveyorBeltSystem()
    {
        //item checks
        tempItemsList = BuildingController.Instance.GetListOfSpecificItemType<PlaceableItem>(Enums.ItemType.CheckInDesk);

        for(int i = 0; i < tempItemsList.Count; i++)
        {
            if((tempItemsList[i] as CheckInDeskController).IsConnectedToCargoBay(false))
            {
                tempStructuresList = BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.AircraftStand);

                for (int j = 0; j < tempStructuresList.Count; j++)
                {
                    if((tempStructuresList[j] as StandModel).IsConnectedToCargoBay(Enums.TravelDirection.Departure, false) 
                        && (tempStructuresList[j] as StandModel).IsConnectedToCargoBay(Enums.TravelDirection.Arrival, false) )
                    {
                        tempRoomsList = new List<PlaceableRoom>();
                        tempRoomsList.AddRange(BuildingController.Instance.GetListOfSpecificRoomType(Enums.RoomType.DomesticBaggageClaimArea));
                        tempRoomsList.AddRange(BuildingController.Instance.GetListOfSpecificRoomType(Enums.RoomType.InternationalBaggageClaimArea));

                        for(int k = 0; k < tempRoomsList.Count; k++)
                        {
                            if(tempRoomsList[k].IsConnectedToCargoBay())
                            {
                                return true;
                            }
                        }
                    }
                }
            }
        }
        return false;
    }

    

    /// <summary>
    /// Operating the system needs a ramp agent on the person list, at least one service truck in
    /// the world, and the baggage handling switch on in AirportData.
    /// </summary>
    public bool CanOperateConveyorBeltSystem()
    {
        return IsEmployeeTypeHired(Enums.EmployeeType.RampAgent) && TrafficController.Instance.GetNbrOfVehiclesInWorldByType(Enums.VehicleType.ServiceTruck) > 0 && airportData.baggageHandlingSystemEnabled;
    }

    public bool HasProcuredAdvancedConveyorBeltSystemPaths()
    {
        return airportData.HasUpgrade(Enums.UpgradeCategories.AdvancedConveyorBeltSystemPaths);
    }

    /// <summary>
    /// True when any built conveyor belt node is of the TiltTray type.
    /// </summary>
    public bool HasConstructedAdvancedConveyorBeltSystemPaths()
    {
        tempItemsList = BuildingController.Instance.GetListOfSpecificItemType<PlaceableItem>(Enums.ItemType.ConveyorBelt);
        for(int i = 0; i < tempItemsList.Count; i++)
        {
            if((tempItemsList[i] as ConveyorBeltModel).ConveyorBeltNode.conveyorBeltNodeType == Enums.ConveyorBeltNodeType.TiltTray)
            {
                return true;
            }
        }
        return false;
    }

    public bool HasProcuredSecureConveyorBeltSystem()
    {
        return airportData.HasUpgrade(Enums.UpgradeCategories.TierOneSecureConveyorBeltSystem) || airportData.HasUpgrade(Enums.UpgradeCategories.TierTwoSecureConveyorBeltSystem) || airportData.HasUpgrade(Enums.UpgradeCategories.TierThreeSecureConveyorBeltSystem);
    }

    /// <summary>
    /// All three scanner kinds must be present; the flags come from the item scan in the status
    /// pass.
    /// </summary>
    public bool HasConstructedSecureConveyorBeltSystem()
    {
        return hasGenericConveyorBeltScanner && hasSpecificConveyorBeltScanner && hasConveyorBeltScanningStation;
    }

    public bool HasAvgas100LLFuelServiceUpgrade()
    {
        return airportData.HasUpgrade(Enums.UpgradeCategories.Avgas100LLFuelServiceUpgrade);
    }

    public bool HasJetA1FuelServiceUpgrade()
    {
        return airportData.HasUpgrade(Enums.UpgradeCategories.JetA1FuelServiceUpgrade);
    }

    public bool HasFoodFranchiseOrShopFranchiseUpgrade()
    {
        return airportData.HasUpgrade(Enums.UpgradeCategories.FoodUpgrade) || airportData.HasUpgrade(Enums.UpgradeCategories.ShopUpgrade);
    }

    /// <summary>
    /// A food room only counts together with a cafe counter, and a shop room only together with a
    /// shop counter.
    /// </summary>
    public bool HasFoodOrFranchiseRoomAndItems()
    {
        return (hasFoodRoom && hasCafeCounter) || (hasShopRoom && hasShopCounter);
    }

    /// <summary>
    /// Six executive types count as present when CandidateController says one can no longer be
    /// hired. All other types, including CEO, count as present when at least one hired employee of
    /// that type is on the person list.
    /// </summary>
    public bool HasEmployeeType (Enums.EmployeeType employeeType)
    {
        if (employeeType == Enums.EmployeeType.CFO || employeeType == Enums.EmployeeType.CIO || employeeType == Enums.EmployeeType.COO || employeeType == Enums.EmployeeType.HRDirector || employeeType == Enums.EmployeeType.ProcurementDirector || employeeType == Enums.EmployeeType.StrategyDirector)
        {
            return !CandidateController.Instance.CanHireEmployee(employeeType);
        }
        else
        {
            return GetHireEmployeeByTypeCount(employeeType) > 0;
        }
    }

    public bool HasCOO()
    {
        return HasEmployeeType(Enums.EmployeeType.COO);
    }

    public bool HasCIO()
    {
        return HasEmployeeType(Enums.EmployeeType.CIO);
    }

    public bool HasStrategyDirector()
    {
        return HasEmployeeType(Enums.EmployeeType.StrategyDirector);
    }

    /// <summary>
    /// Marks every employee and contractor as neither hired nor working. They stay in allPersons;
    /// nothing here removes them.
    /// </summary>
    public void FireAllEmployees()
    {
        IEnumerator<PersonController> enumerator = GetPersonList().Values.GetEnumerator();

        while (enumerator.MoveNext())
        {
            if (enumerator.Current is EmployeeController || enumerator.Current is ContractorController)
            {
                enumerator.Current.GetComponent<EmployeeModel>().isHired = false;
                enumerator.Current.GetComponent<EmployeeModel>().isWorking = false;
            }
        }
    }
    #endregion
}
