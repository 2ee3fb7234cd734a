/*
 * Provides development and debug actions for testing the airport simulation. Each public method
 * reaches into the game's controllers and changes their state directly: toggling debug flags,
 * spawning aircraft, vehicles, staff, passengers and bags, forcing rebuilds, and filling or
 * emptying fuel depots. Most spawn methods build or borrow an object, set its model fields,
 * register it with the owning controller, and launch it last. The order matters because launch and
 * the controllers' update logic read those fields. Where a needed building is missing, the methods
 * print a message and do nothing else.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DevelopmentActionController : MonoBehaviour {

    public static DevelopmentActionController Instance;

    void Awake() {
        Instance = this;
    }

    /// <summary>
    /// Smoothed frame time used only by GetFPS. It starts at zero and moves toward the real frame
    /// duration as GetFPS keeps being called.
    /// </summary>
    float deltaTime = 0f;

    /// <summary>
    /// Each call moves the stored average 10% toward the current Time.deltaTime and then returns
    /// timeScale divided by that average. Calling it more than once per frame weights that frame
    /// more heavily. Example: with the average at 0.016 and a 0.02 s frame, the average becomes
    /// 0.0164 and the result is 1 / 0.0164 ≈ 61. Right after start the average is still near zero,
    /// so early readings come out high.
    /// </summary>
    public float GetFPS() {

        return Time.timeScale / (deltaTime += (Time.deltaTime - deltaTime) * 0.1f);
    }

    /// <summary>
    /// Writes the value straight into one public flag on the matching controller.
    /// IgnoreAllocationTimer is routed to AirTrafficController.debugMode, not to a field of its
    /// own. Identifiers not listed here are ignored.
    /// </summary>
    public void SetSpecificBoolValue (Enums.BoolIdentifier identifier, bool value) {

        switch (identifier) {
            case Enums.BoolIdentifier.AllowKeyboardInput:
                Singleton<PlayerInputController>.Instance.allowPlayerKeyboardInput = value;
                break;
            case Enums.BoolIdentifier.AllowMouseInput:
                Singleton<PlayerInputController>.Instance.allowPlayerMouseInput = value;
                break;
            case Enums.BoolIdentifier.ShowUI:
                Singleton<GameController>.Instance.showUI = value;
                break;
            case Enums.BoolIdentifier.SimulateConstruction:
                ConstructionController.Instance.simulateConstruction = value;
                break;
            case Enums.BoolIdentifier.DebugModeBusiness:
                Singleton<BusinessController>.Instance.debugMode = value;
                break;
            case Enums.BoolIdentifier.IgnoreAllocationTimer:
                Singleton<AirTrafficController>.Instance.debugMode = value;
                break;
            case Enums.BoolIdentifier.SpawnVehicles:
                Singleton<TrafficController>.Instance.spawnVehicles = value;
                break;
            case Enums.BoolIdentifier.SimulateWeather:
                WeatherController.Instance.simulateWeather = value;
                break;
            case Enums.BoolIdentifier.DebugModeAirport:
                Singleton<AirportController>.Instance.debugMode = value;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Only assigns the name held by the save/load controller. Nothing is saved or loaded here.
    /// </summary>
    public void SetSaveName (string selectedSave) {

        Singleton<SaveLoadGameDataController>.Instance.saveName = selectedSave;
    }

    public void SetDayState (Enums.DayState state) {

        Singleton<TimeController>.Instance.SetDayState(state);
    }

    public void SetWeatherCondition (Enums.WeatherCondition state) {

        WeatherController.Instance.ManualWeatherChange(state);
    }

    /// <summary>
    /// Builds a test flight around a freshly instantiated aircraft prefab of the given type. The
    /// airlineName argument is not read in this method.
    /// </summary>
    public void SpawnAircraft (
        Enums.AircraftType type, 
        bool hasEmergency,
        bool needsMaintenance,
        bool lowFuel,
        string airlineName
    ) {

        // The flight model is added to the air traffic list before the aircraft exists, so the
        // list already holds the flight when it is activated below.
        TestFlightModel testFlightModel = new TestFlightModel();
        Singleton<AirTrafficController>.Instance.AddToFlightList(testFlightModel);

        GameObject aircraft = Instantiate(Singleton<AirTrafficController>.Instance.GetAircraftGameObject(type));
        aircraft.transform.position = ObjectPoolController.Instance.genericSpawnPoint.position;
        aircraft.transform.eulerAngles = ObjectPoolController.Instance.genericSpawnPoint.eulerAngles;
        AircraftController aircraftController = aircraft.GetComponent<AircraftController>();

        // The aircraft model is created from the prefab's own aircraft type, which may differ from
        // the requested type if the prefab says otherwise. The test flight is then attached to the
        // controller.
        AircraftModel aircraftModel = testFlightModel.InitializeFlightDetails(aircraftController.am.aircraftType);
        aircraftController.FlightModel = testFlightModel;

        // The overrides must be set before aircraftModel.Initialize, ActivateFlight and
        // FinalizeFlightDetails run, since those calls come after them.
        aircraftModel.hasEmergency = hasEmergency;

        if (needsMaintenance) {
            // Maintenance is forced by dropping operational condition into the range 0 to 0.5.
            aircraftModel.operationalCondition = Utils.RandomRangeF(0, 0.5f);
        }

        // Low fuel gives 10–25% of tank capacity, otherwise 25–75%. Example: a 2000-litre tank
        // gets 200–500 litres when low and 500–1500 litres when not.
        if (lowFuel) {
            aircraftModel.currentFuelTankLevelLiters = aircraftModel.fuelTankCapacityLiters * Utils.RandomRangeF(0.1f, 0.25f);
        } else {
            aircraftModel.currentFuelTankLevelLiters = aircraftModel.fuelTankCapacityLiters * Utils.RandomRangeF(0.25f, 0.75f);
        }

        aircraftModel.Initialize();
        testFlightModel.ActivateFlight();
        testFlightModel.FinalizeFlightDetails(aircraftController);

        // Launch comes last, after the model is initialized and the flight is bound to this
        // controller.
        aircraftController.LaunchAircraft();
    }

    public void SpawnVehicle(
        Enums.VehicleType vehicleType,
        bool spawnAtDepot,
        bool needsMaintenance
    ) {

        GameObject vehicle = Instantiate(
            Singleton<TrafficController>.Instance.GetVehicleGameObject(vehicleType));

        // The vehicle is kept inactive while its position, pool state and type are set, so it does
        // not run its behaviour half-configured.
        vehicle.SetActive(false);   
        vehicle.transform.position = ObjectPoolController.Instance.genericSpawnPoint.position;
        vehicle.transform.eulerAngles = ObjectPoolController.Instance.genericSpawnPoint.eulerAngles;
        var vehicleController = vehicle.GetComponent<VehicleController>();

        // Initialize runs before vehicleType is written, so the type set here is the one that
        // stays on the model.
        vehicleController.GetComponent<IPoolableObject>().Initialize();
        vehicleController.GetComponent<VehicleController>().GetModel<VehicleModel>().vehicleType = vehicleType;

        if (spawnAtDepot) {

            // Basic depots are added to the list before advanced ones, and only the first entry is
            // used. A basic depot therefore always wins when one exists.
            List<PlaceableStructure> serviceVehicleDepots = new List<PlaceableStructure>();
            serviceVehicleDepots.AddRange(Singleton<BuildingController>.Instance.GetListOfSpecificStructureType(
                Enums.StructureType.BasicVehicleDepot));

            serviceVehicleDepots.AddRange(Singleton<BuildingController>.Instance.GetListOfSpecificStructureType(
                Enums.StructureType.AdvancedVehicleDepot));

            if (serviceVehicleDepots.Count > 0) {

                vehicle.transform.position = serviceVehicleDepots[0].transform.position;

                // The model is read as ServiceVehicleModel. Health is lowered to 10–25% only on
                // this depot path.
                var serviceVehicle = vehicleController.GetModel<ServiceVehicleModel>();

                if (needsMaintenance) {
                    serviceVehicle.health = Utils.RandomRangeF(0.1f, 0.25f);
                }

                // The vehicle is stored in the depot, and the depot's id is written back to the
                // vehicle. It is then marked as already inside the airport and past the checkpoint
                // on the service road. This lets it launch directly instead of arriving through
                // traffic.
                serviceVehicleDepots[0].GetComponent<VehicleDepotController>().StoreVehicle(
                    serviceVehicle.referenceID);

                serviceVehicle.currentVehicleDepotReferenceID = 
                    serviceVehicleDepots[0].GetComponent<VehicleDepotController>().GetReferenceID();

                serviceVehicle.isAtAirport = true;
                serviceVehicle.hasClearedCheckPoint = true;
                serviceVehicle.roadType = Enums.RoadType.ServiceRoad;

                Singleton<TrafficController>.Instance.AddVehicleToList(vehicleController);
                vehicleController.GetComponent<IPoolableObject>().Launch();

            } else {

                // Without a depot, the same instance goes to the traffic spawn queue like the
                // non-depot path, and the maintenance flag has no effect.
                Singleton<TrafficController>.Instance.AddVehicleToSpawnQueue(vehicleController, true);
                print("No vehicle depots found! Adding vehicle to traffic spawn queue.");
            }
        } else {

            Singleton<TrafficController>.Instance.AddVehicleToSpawnQueue(vehicleController, true);
        }
    }

    public void SpawnStaff (Enums.EmployeeType employeeType, bool spawnInStaffRoom) {

        // Employees come from the object pool rather than being instantiated. The model is marked
        // as deboarded, applied, hired on the current world time and serializable, so it acts as
        // an existing staff member.
        GameObject employee = ObjectPoolController.Instance.GetObject(Enums.ObjectPoolType.Employee, true);
        EmployeeController employeeController = employee.GetComponent<EmployeeController>();
        employeeController.Initialize();

        employeeController.EmployeeModel.employeeType = employeeType;
        employeeController.EmployeeModel.Initialize(true);
        employeeController.EmployeeModel.hasDeboarded = true;
        employeeController.EmployeeModel.hasApplied = true;
        employeeController.EmployeeModel.isHired = true;
        employeeController.EmployeeModel.hiringDate = Singleton<TimeController>.Instance.GetCurrentWorldTime();
        employeeController.EmployeeModel.shouldSerialize = true;

        if (spawnInStaffRoom) {

            // The nearest open staff room is searched from the pooled object's current position,
            // before the employee is moved anywhere.
            PlaceableRoom staffRoom = Singleton<AirportController>.Instance.GetNearestOpenRoom(
                Enums.RoomType.StaffRoom,
                employeeController.transform.position,
                employeeController.EmployeeModel);

            if (staffRoom != null) {

                employeeController.EmployeeModel.isAtStaffRoom = true;
                employeeController.EmployeeModel.currentRoomReferenceID = staffRoom.GetReferenceID();

                // A staff room in the secure zone also marks the employee as past security and
                // grants secure-zone permission. Without that, the employee would stand in a zone
                // its permissions do not allow.
                if (staffRoom.genericZoneType == Enums.GenericZoneType.SecureZone) {

                    employeeController.EmployeeModel.hasPassedSecurity = true;

                    employeeController.EmployeeModel.currentGenericZoneType = Enums.GenericZoneType.SecureZone;
                    employeeController.EmployeeModel.permissions.AddToAllowedGenericZoneType(Enums.GenericZoneType.SecureZone);
                }

                // The employee is placed at the centre of the room's start and end corners,
                // registered with the airport, and only then launched.
                employee.transform.position = Utils.GetCenterPoint(staffRoom.roomStartPos, staffRoom.roomEndPos);
                Singleton<AirportController>.Instance.AddPersonToList(employeeController);
                employeeController.Launch();
            } else {
                print("Can't spawn staff, no room found!");
            }
        } else {
            // Outside the staff-room path the employee is registered but not launched here. If no
            // staff room exists, the employee is neither registered nor launched.
            Singleton<AirportController>.Instance.AddPersonToList(employeeController);
        }
    }

    public void RegenerateAllStaffToolingButton () {

        // For every employee that has a tool, all owned and carried assets are returned to the
        // pool. Both reference lists are then cleared and a new tool is generated. Ids that no
        // longer resolve to an asset are skipped, but they are still removed when the list is
        // cleared.
        foreach (var employee in Singleton<AirportController>.Instance.GetDictionaryOfPersonType<EmployeeController>()) {

            if (employee.Value.EmployeeModel.HasTool) {

                List<string> ownedAssets = employee.Value.EmployeeModel.ownedAssetsReferenceList;
                for (int i = 0; i < ownedAssets.Count; i++) {

                    string referenceID = ownedAssets[i];
                    AssetController asset = Singleton<AirportController>.Instance.GetAssetByReferenceID(referenceID);
                    if (asset != null) {
                        ObjectPoolController.Instance.RestoreObjectToPool(asset.gameObject);
                    }
                }

                employee.Value.EmployeeModel.ownedAssetsReferenceList.Clear();

                List<string> carriedAssets = employee.Value.EmployeeModel.carriedAssetsReferenceList;
                for (int i = 0; i < carriedAssets.Count; i++) {

                    string referenceID = carriedAssets[i];
                    AssetController asset = Singleton<AirportController>.Instance.GetAssetByReferenceID(referenceID);
                    if (asset != null) {
                        ObjectPoolController.Instance.RestoreObjectToPool(asset.gameObject);
                    }
                }

                employee.Value.EmployeeModel.carriedAssetsReferenceList.Clear();

                employee.Value.GenerateTool(false);
            }
        }
    }

    public void ClearStaffRoomOfAllowedEmployeeTypes () {

        // Empties allowedEmployeeTypes on every staff room. The lists are cleared, not removed.
        List<PlaceableRoom> staffRooms = Singleton<BuildingController>.Instance.GetListOfSpecificRoomType(Enums.RoomType.StaffRoom);

        for (int i = 0; i < staffRooms.Count; i++) {
            staffRooms[i].allowedEmployeeTypes.Clear();
        }
    }

    /// <summary>
    /// Moves existing passengers into the terminal rather than creating new ones. Every passenger
    /// that matches is placed, not just one.
    /// </summary>
    public void SpawnPassenger (Enums.TravelDirection direction, string location, bool needsBathroom, bool isHungry, bool isTired, bool isBored) {

        List<DeskController> informationDesks = new List<DeskController>();
        DeskController informationDesk = null;
        Enums.GenericZoneType genericZoneType;

        // Only the exact text "Outside Security" selects the open zone. Any other location string,
        // including a misspelled one, selects the secure zone.
        if (location.Equals("Outside Security")) {
            genericZoneType = Enums.GenericZoneType.OpenZone;
        } else {
            genericZoneType = Enums.GenericZoneType.SecureZone;
        }

        List<PlaceableItem> items = Singleton<BuildingController>.Instance
            .GetListOfSpecificItemType<PlaceableItem>(Enums.ItemType.InformationDesk);

        foreach (PlaceableItem d in items)
        {
            informationDesks.Add(d as DeskController);
        }

        if (informationDesks.Count > 0) {

            // The first information desk in the chosen zone is used, and all matching passengers
            // are placed on it.
            foreach (DeskController desk in informationDesks) {

                if (desk.currentGenericZoneType == genericZoneType) {

                    informationDesk = desk;
                    break;
                }
            }

            if (informationDesk != null) {

                List<PassengerController> passengers = Singleton<AirportController>.Instance
                    .GetDictionaryOfPersonType<PassengerController>()
                    .Values.ToList();

                foreach (PassengerController pc in passengers)
                {
                    // A passenger is skipped if its flight is not allocated or it is already at
                    // the airport.
                    var flight = Singleton<AirTrafficController>.Instance.GetFlightByReferenceID(pc.PassengerModel.flightReferenceID);
                    if (!flight.isAllocated) { continue; }

                    if (pc.PassengerModel.isAtAirport == true) { continue; }

                    bool toBreak = false;

                    // Departure and Arrival filter by the passenger's direction. Any other
                    // direction value leaves toBreak false, so passengers of every direction pass.
                    switch (direction)
                    {
                        case Enums.TravelDirection.Departure:
                            if (pc.PassengerModel.travelDirection != Enums.TravelDirection.Departure)
                            {
                                toBreak = true;
                            }
                            break;
                        case Enums.TravelDirection.Arrival:
                            if (pc.PassengerModel.travelDirection != Enums.TravelDirection.Arrival)
                            {
                                toBreak = true;
                            }
                            break;
                    }

                    if (toBreak == true) { continue; }


                    pc.PassengerModel.isAtAirport = true;
                    pc.transform.position = informationDesk.transform.position;

                    // Secure-zone placement marks the passenger as checked in and past security,
                    // with secure-zone permission. Open-zone placement resets both flags, so an
                    // already checked-in passenger starts over.
                    if (genericZoneType == Enums.GenericZoneType.SecureZone) {

                        pc.PassengerModel.isCheckedIn = true;
                        pc.PassengerModel.hasPassedSecurity = true;
                        pc.PassengerModel.currentGenericZoneType = Enums.GenericZoneType.SecureZone;
                        pc.PassengerModel.permissions.AddToAllowedGenericZoneType(Enums.GenericZoneType.SecureZone);
                    } else {

                        pc.PassengerModel.isCheckedIn = false;
                        pc.PassengerModel.hasPassedSecurity = false;
                        pc.PassengerModel.currentGenericZoneType = Enums.GenericZoneType.OpenZone;
                        pc.PassengerModel.permissions.AddToAllowedGenericZoneType(Enums.GenericZoneType.OpenZone);
                    }

                    // Each need flag sets its stat to 0 when true and 100 otherwise. Example:
                    // needsBathroom true and isHungry false give Bladder 0 and Hunger 100.
                    if (needsBathroom) {
                        pc.PassengerModel.Bladder = 0;
                    } else {
                        pc.PassengerModel.Bladder = 100;
                    }

                    if (isHungry) {
                        pc.PassengerModel.Hunger = 0;
                    } else {
                        pc.PassengerModel.Hunger = 100;
                    }

                    if (isTired) {
                        pc.PassengerModel.Energy = 0;
                    } else {
                        pc.PassengerModel.Energy = 100;
                    }

                    if (isBored) {
                        pc.PassengerModel.Fun = 0;
                    } else {
                        pc.PassengerModel.Fun = 100;
                    }

                    pc.gameObject.SetActive(true);
                }
            } else {
                print("Can't spawn arriving passengers! Build an information desk in " + direction + " related zone!");
            }
        } else {
            print("Can't spawn arriving passengers! Build an information desk in " + direction + " related zone!");
        }
    }

    public void UnoccupyAllPersonNodes () {

        Singleton<GridController>.Instance.UnoccupyAllPersonNodes();
    }

    public void SpawnBaggage () {

        // The threat weighting comes from repetition: 0 appears six times out of sixteen entries
        // and each level from 1 to 5 appears twice. Threat 0 is therefore drawn most often.
        int[] threatLevels = new int[] {
            0, 0, 0, 0, 0, 0,
            1, 1, 2, 2,
            3, 3,
            4, 4,
            5, 5
        };

        var checkInDesks = Singleton<BuildingController>.Instance
            .GetListOfSpecificItemType<PlaceableItem>(Enums.ItemType.CheckInDesk);

        var cargoBays = Singleton<BuildingController>.Instance
            .GetListOfSpecificItemType<PlaceableItem>(Enums.ItemType.CargoBay);

        // Both a check-in desk and a cargo bay must exist. One of each is picked at random, and
        // their reference ids are stored on the bag as its route.
        if (checkInDesks.Count > 0 && cargoBays.Count > 0) {

            var cid = checkInDesks[Utils.RandomRangeI(0, checkInDesks.Count() - 1)] as CheckInDeskController;
            var cb = cargoBays[Utils.RandomRangeI(0, cargoBays.Count() - 1)] as CargoBayController;

            GameObject baggage = ObjectPoolController.Instance.GetObject(Enums.ObjectPoolType.Bag, true);
            BagController baggageController = baggage.GetComponent<BagController>();
            baggageController.Initialize();
            var baggageModel = baggageController.GetModel<BagModel>();
            baggageModel.containerType = Enums.DeliveryContainerType.CheckedInBaggage;
            // The bag is built as checked-in departure baggage with no owner, so no passenger's
            // asset lists refer to it.
            baggageModel.owningParentReferenceID = string.Empty;
            baggageModel.checkInDeskReferenceID = cid.GetReferenceID();
            baggageModel.hasBeenCheckedIn = true;
            baggageModel.travelDirection = Enums.TravelDirection.Departure;
            baggageModel.threatLevel = threatLevels[Utils.RandomRangeI(0, threatLevels.Length - 1)];
            baggageModel.cargoBayReferenceID = cb.GetReferenceID();

            // Threat 0 always gives Unspecified content. Any threat level of 1 or more draws a
            // content type starting at enum index 1, which skips the value at index 0.
            if (baggageModel.threatLevel < 1) {
                baggageModel.contentType = Enums.DeliveryContentType.Unspecified;
            } else {
                System.Array contentTypes = System.Enum.GetValues(typeof(Enums.DeliveryContentType));
                baggageModel.contentType = (Enums.DeliveryContentType)contentTypes.GetValue(Utils.RandomRangeI(1, contentTypes.Length - 1));
            }

            System.Array modelTypes = System.Enum.GetValues(typeof(Enums.BagModelType));
            // Model type is also drawn from index 1 upward, so the first BagModelType value is
            // never chosen.
            baggageModel.bagModelType = (Enums.BagModelType)modelTypes.GetValue(Utils.RandomRangeI(1, modelTypes.Length - 1));

            baggageController.spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.checkedInBaggageSprites[
                Utils.RandomRangeI(0, Singleton<DataPlaceholder>.Instance.checkedInBaggageSprites.Count() - 1)];
            baggageController.spriteRenderer.sortingLayerName = "BelowObjects";
            baggageController.spriteRenderer.sortingOrder = 3;

            baggageController.spriteRenderer.color = Singleton<DataPlaceholder>.Instance.bagColors[
                Utils.RandomRangeI(0, Singleton<DataPlaceholder>.Instance.bagColors.Length - 1)];
            // The random colour is copied into the model so the model holds the same colour as the
            // renderer.
            baggageModel.spriteColor = baggageController.spriteRenderer.color;

            // The bag is placed on a random drop point of the chosen desk and takes only that
            // point's z rotation, which suits the 2D layout.
            var bagDropPoint = cid.bagDropPoints[Utils.RandomRangeI(0, cid.bagDropPoints.Count() - 1)];
            baggage.transform.eulerAngles = new Vector3(0, 0, bagDropPoint.eulerAngles.z);
            baggage.transform.position = bagDropPoint.position;
            // The bag is registered with the airport and the selection controller before Launch,
            // so it is listed and clickable as soon as it starts running.
            Singleton<AirportController>.Instance.AddAssetToList(baggageController);
            SelectionController.Instance.AddClickableObjectToList(baggageController);

            baggageController.Launch();
        } else {
            print("No check-in desks or cargo bays found, can't spawn baggage!");
        }
    }

    public void StartSpawnPassengerBaggageCoroutine () {

        // The coroutine runs on the static Instance, not necessarily on the component this method
        // was called on.
        StartCoroutine(Instance.SpawnPassengerBaggage());
    }

    /// <summary>
    /// Moves each departing passenger's checked bags onto one randomly chosen check-in desk.
    /// Waiting between items spreads the drops over time instead of placing them all in one frame.
    /// </summary>
    IEnumerator SpawnPassengerBaggage () {

        var checkInDesks = Singleton<BuildingController>.Instance
            .GetListOfSpecificItemType<PlaceableItem>(Enums.ItemType.CheckInDesk);

        if (checkInDesks.Count > 0) {

            CheckInDeskController checkInDesk = checkInDesks[Utils.RandomRangeI(0, checkInDesks.Count() - 1)] as CheckInDeskController;

            List<PassengerController> passengers = Singleton<AirportController>.Instance
                .GetDictionaryOfPersonType<PassengerController>()
                .Values.ToList();

            foreach (PassengerController passenger in passengers) {

                // Passengers on unallocated flights and arriving passengers are skipped entirely.
                var fm = Singleton<AirTrafficController>.Instance.GetFlightByReferenceID(passenger.PassengerModel.flightReferenceID);
                if (!fm.isAllocated) { continue; }

                if (passenger.PassengerModel.travelDirection == Enums.TravelDirection.Arrival) { continue; }

                for (int i = 0; i < passenger.personModel.carriedAssetsReferenceList.Count; i++)
                {
                    BagController bag = Singleton<AirportController>.Instance.GetAssetByReferenceID(passenger.personModel.carriedAssetsReferenceList[i]) as BagController;
                    // Ids that do not resolve to a bag skip the wait below, so only real bags add
                    // delay.
                    if (bag == null) { continue; }

                    BagModel bagModel = bag.GetModel<BagModel>();

                    // Carry-on bags are not moved, but they still trigger the wait at the end of
                    // the loop body.
                    if (bagModel.containerType != Enums.DeliveryContainerType.CarryOnBaggage) {

                        // The drop point comes from an available passenger interaction point on
                        // the desk. The bag is rotated randomly and moved under the generic asset
                        // folder, detaching it from whatever held it.
                        bag.transform.position = checkInDesk.GetBagDropPoint(checkInDesk.GetAvailableInteractionPoint(
                            Enums.PersonType.Passenger, false, string.Empty)).position;
                        
                        bag.transform.eulerAngles = new Vector3(0, 0, Utils.RandomRangeI(0, 360));
                        bag.transform.SetParent(FolderController.Instance.genericAssetFolder);

                        bag.spriteRenderer.sortingLayerName = "BelowObjects";
                        bag.spriteRenderer.sortingOrder = 2;

                        // Backpack, small roll bag and big roll bag use checked-in sprites 0, 1
                        // and 2. Other model types keep their current sprite.
                        if (bagModel.bagModelType == Enums.BagModelType.Backpack)
                        {
                            bag.spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.checkedInBaggageSprites[0];
                        }
                        else if (bagModel.bagModelType == Enums.BagModelType.SmallRollBag)
                        {
                            bag.spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.checkedInBaggageSprites[1];
                        }
                        else if (bagModel.bagModelType == Enums.BagModelType.BigRollBag)
                        {
                            bag.spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.checkedInBaggageSprites[2];
                        }

                        // The passenger's right hand, back and left hand slots are checked in that
                        // order. Only the first slot holding this bag is cleared, so the passenger
                        // no longer shows it as carried. The id still stays in
                        // carriedAssetsReferenceList.
                        if (bag.gameObject == Singleton<AirportController>.Instance
                            .GetAssetByReferenceID(passenger.PassengerModel.carriedAssetRightHandReferenceID)?.gameObject)
                        {
                            passenger.PassengerModel.carriedAssetRightHandReferenceID = string.Empty;
                        }
                        else if (bag.gameObject == Singleton<AirportController>.Instance
                            .GetAssetByReferenceID(passenger.PassengerModel.carriedAssetBackReferenceID)?.gameObject)
                        {
                            passenger.PassengerModel.carriedAssetBackReferenceID = string.Empty;
                        }
                        else if (bag.gameObject == Singleton<AirportController>.Instance
                            .GetAssetByReferenceID(passenger.PassengerModel.carriedAssetLeftHandReferenceID)?.gameObject)
                        {
                            passenger.PassengerModel.carriedAssetLeftHandReferenceID = string.Empty;
                        }


                        bag.gameObject.SetActive(true);
                        bag.Launch();
                    }

                    yield return new WaitForSeconds(Utils.RandomRangeI(1, 1.5f));
                }

            }
        } else {
            print("No check-in desks found, can't spawn baggage!");
        }
    }

    /// <summary>
    /// First tries to generate a new Small-class business of the requested type. If that returns
    /// null, it falls back to scanning existing businesses.
    /// </summary>
    public void AcceptRandomContract (Enums.BusinessType businessType) {

        BusinessModel businessModel = Singleton<BusinessController>.Instance.
            GenerateBusiness(businessType, Enums.BusinessClass.Small);

        if (businessModel == null) {

            var businesses = Singleton<BusinessController>.Instance.GetDictionaryOfAllBusinesses();
            // The loop does not break, so the last business of the matching type in dictionary
            // order is the one accepted.
            foreach (KeyValuePair<string, BusinessModel> b in businesses)
            {
                if (b.Value.businessType == businessType) {

                    businessModel = b.Value;
                }
            }
        }

        if (businessModel != null) {
            Singleton<BusinessController>.Instance.AcceptBusiness(businessModel);
        } else {
            print("Can't find an acceptable business!");
        }
    }

    /// <summary>
    /// Resets every non-fixed, player-built object to unbuilt and queues it for construction again.
    /// </summary>
    public void RebuildAllObjects () {

        Dictionary<string, PlaceableObject> placeableObjects = Singleton<BuildingController>.Instance.GetListOfAllObjects();
        List<PlaceableObject> objectsToRemoveQueue = new List<PlaceableObject>();

        // The pending construction queue is completed first, so objects already under construction
        // are finished before being reset and requeued.
        ConstructionController.Instance.ForceCompleteConstructionQueue();

        foreach (PlaceableObject placeableObject in placeableObjects.Values) {

            if (placeableObject.isFixedObject) { continue; }

            // Objects that own a queue are collected here and have their queues removed only after
            // the loop over all objects ends.
            if (placeableObject.GetComponentInChildren<QueueController>() != null) {
                objectsToRemoveQueue.Add(placeableObject);
            }

            if (placeableObject is PlaceableStructure) {

                PlaceableStructure structure = placeableObject as PlaceableStructure;

                // Vegetation, structures not placed by the player, and contractor delivery sites
                // are left as they are. Among items, only queue points are skipped. Placeable
                // objects that are neither structures nor items are not rebuilt.
                if (structure.structureType != Enums.StructureType.Vegetation &&
                    structure.isNotPlacedByPlayer == false &&
                    structure.structureType != Enums.StructureType.ContractorDeliverySite) {

                    SetPlaceableObjectForReconstruction(structure);
                }
            } else if (placeableObject is PlaceableItem) {

                PlaceableItem item = placeableObject as PlaceableItem;

                if (item.itemType != Enums.ItemType.QueuePoint) {
                    SetPlaceableObjectForReconstruction(item);
                }
            }
        }

        for (int i = 0; i < objectsToRemoveQueue.Count; i++)
        {
            objectsToRemoveQueue[i].GetComponentInChildren<QueueController>().RemoveQueue();
        }
    }

    /// <summary>
    /// The object's grid reference is removed and the walkable area recomputed, then its build
    /// state and construction energy are reset. It is added to the grid again before being queued
    /// for construction, so its cells stay occupied while it waits to be rebuilt.
    /// </summary>
    private void SetPlaceableObjectForReconstruction(PlaceableObject placeableObject) {

        Singleton<GridController>.Instance.RemoveReferenceFromMainGrid(placeableObject.boundary, placeableObject.GetReferenceID(), "O");
        Singleton<GridController>.Instance.UpdateWalkableAreaInMainGrid(placeableObject.boundary);
        placeableObject.isBuilt = false;
        placeableObject.hasBeenBuilt = false;
        placeableObject.constructionInProgress = false;
        placeableObject.deconstructionInProgress = false;
        placeableObject.constructionEnergyAdded = 0;
        Singleton<GridController>.Instance.AddObjectToMainGrid(placeableObject.boundary, placeableObject.GetReferenceID());
        ConstructionController.Instance.AddObjectToOperationsQueue(placeableObject, Enums.ConstructionOperation.Construct);
    }

    /// <summary>
    /// Only BasicFuelDepot structures are handled. For each, the tank reported as available for
    /// loading is filled to capacity until the depot's total load reaches 99%. Filling one tank
    /// should change which tank the next call returns.
    /// </summary>
    public void RestockFuelDepots () {

        List<PlaceableStructure> fuelDepots = Singleton<BuildingController>.Instance.GetListOfSpecificStructureType(
            Enums.StructureType.BasicFuelDepot);

        FuelDepotController depotController = null;
        FuelTankModel fuelTankModel = null;

        for (int i = 0; i < fuelDepots.Count; i++)
        {
            depotController = fuelDepots[i] as FuelDepotController;

            while (depotController.GetTotalFuelDepotLoadInPercent() < 0.99) {
                fuelTankModel = depotController.GetAvailalbleLoadingFuelTank();
                fuelTankModel.currentFuelLevelLiters = fuelTankModel.tankCapacityLiters;
            }
        }
    }

    /// <summary>
    /// Mirrors the restock: for each basic fuel depot, the tank reported as available for unloading
    /// is emptied until total load drops to 1% or below.
    /// </summary>
    public void DepleteFuelDepots() {

        List<PlaceableStructure> fuelDepots = Singleton<BuildingController>.Instance.GetListOfSpecificStructureType(
            Enums.StructureType.BasicFuelDepot);

        FuelDepotController depotController = null;
        FuelTankModel fuelTankModel = null;

        for (int i = 0; i < fuelDepots.Count; i++)
        {
            depotController = fuelDepots[i] as FuelDepotController;

            while (depotController.GetTotalFuelDepotLoadInPercent() > 0.01) {
                fuelTankModel = depotController.GetAvailalbleUnloadingFuelTank();
                fuelTankModel.currentFuelLevelLiters = 0;
            }
        }
    }

    /// <summary>
    /// Sends a test notification at the camera's world centre under the key "Test".
    /// DeleteNotification removes it by that same key.
    /// </summary>
    public void SendNotification(Enums.NotificationType notificationType, Enums.MessageSeverity severity) {

        NotificationsController.Instance.AttemptSendNotification(
            "This is a test notification!",
            Singleton<CameraController>.Instance.GetWorldCenter(),
            notificationType,
            severity,
            "Test",
            string.Empty,
            Enums.NotificationObjectType.Unspecified);
    }

    public void DeleteNotification() {

        NotificationsController.Instance.AttemptRemoveNotification("Test");
    }
}
