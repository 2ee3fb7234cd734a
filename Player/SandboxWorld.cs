// The SandboxWorld scene, built in code: the controllers that GameController.LaunchGame starts, the world
// folders and pools they look up, the data placeholders and the UI (SandboxWorldUI.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AirportCEO.Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the sandbox scene in code and then runs Deserialize over each root the build
        /// added, plus the prefab holder. The UI goes first for the reason given below. The data
        /// placeholders come before the camera, lights, folders, controllers, pool and weather.
        /// </summary>
        public static void BuildSandboxWorld()
        {
            // Roots present before building begins are recorded, so the final pass leaves them
            // out.
            GameObject[] kept = Roots();
            // The UI first: its console display carries the log recorder that GameController.Awake subscribes.
            BuildSandboxUI();
            BuildDataPlaceholders();
            // The camera is a child of CameraRig and carries the camera controller and aspect
            // helper.
            var camera = Create("Main Camera", Create("CameraRig", null).transform, typeof(Camera), typeof(AspectUtility), typeof(CameraController));
            camera.tag = "MainCamera";
            camera.GetComponent<Camera>().orthographic = true;
            camera.GetComponent<CameraController>().cameraSpeed = Curve(0f, 0.2f, 1f, 4f); // world units per fixed step, low to high
            // Zoom speed rises from 5 at the low end to 60 at the high end.
            camera.GetComponent<CameraController>().zoomSpeedCurve = Curve(0f, 5f, 1f, 60f);
            Create("Sun", null, typeof(Light));
            Create("Lightning", null, typeof(Light));
            Create("MouseLight", null, typeof(Light), typeof(MouseLightHandler));
            // Folders come before controllers, and the pool and weather after them. All of them
            // exist before the final Deserialize pass.
            BuildFolders();
            BuildControllers();
            BuildObjectPool();
            BuildWeather();
            // Every placeable that offers variations (floor colours, foundations, fuel types) shows them on its build button.
            foreach (PlaceableObject placeable in prefabs.GetComponentsInChildren<PlaceableObject>(true))
                placeable.hasVariations |= placeable is IVariation;
            // Except drops the roots recorded at the start. The prefab holder is appended so its
            // templates are included too. ToArray fixes the list before any Deserialize call runs.
            foreach (GameObject root in Roots().Except(kept).Append(prefabs.gameObject).ToArray())
                Deserialize(root);
        }

        /// <summary>
        /// FindObjectsOfType without includeInactive skips inactive objects. A root whose own
        /// object is inactive therefore does not appear in this list.
        /// </summary>
        private static GameObject[] Roots() => UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.root.gameObject).Distinct().ToArray();

        // Gives every art field of target that is still unset (sprites, textures, materials, audio clips, colour arrays) blank placeholders,
        // chosen by the field's type: an array gets count of them, as many as the variation buttons a build button offers (floor sprites).
        private static void FillArt(Component target, int count = 20)
        {
            // Only public instance fields are visited; private and static fields are left alone.
            foreach (var field in target.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
            {
                Type type = field.FieldType;
                object value = field.GetValue(target);
                // A field is skipped when it already holds something. A non-empty array counts as
                // set, an empty array as unset. A null value, or a Unity object whose == null
                // check is true, also counts as unset.
                if (value is Array array ? array.Length > 0 : value != null && !(value is UnityEngine.Object unityObject && unityObject == null)) continue;
                // Types must match exactly. A List of sprites or a single Color, for example, is
                // left as it is.
                if (type == typeof(Sprite[])) field.SetValue(target, BlankSprites(count));
                else if (type == typeof(Sprite)) field.SetValue(target, BlankSprite());
                else if (type == typeof(Material)) field.SetValue(target, new Material { name = field.Name });
                else if (type == typeof(Texture2D)) field.SetValue(target, new Texture2D(4, 4));
                else if (type == typeof(AudioClip)) field.SetValue(target, AudioClip.Create(field.Name, 44100, 1, 44100, false));
                else if (type == typeof(AudioClip[])) field.SetValue(target, Enumerable.Range(0, count).Select(i => AudioClip.Create(field.Name + i, 44100, 1, 44100, false)).ToArray());
                else if (type == typeof(Color[])) field.SetValue(target, Enumerable.Range(0, count).Select(i => Color.HSVToRGB(i / (float)count, 0.5f, 0.8f)).ToArray());
            }
        }

        /// <summary>
        /// Creates a named child with one component and returns that component.
        /// </summary>
        private static T Add<T>(string name, Transform parent) where T : Component => Create(name, parent, typeof(T)).GetComponent<T>();

        private static void BuildDataPlaceholders()
        {
            var data = Create("DataPlaceholders", null).transform;
            Add<DataPlaceholder>("DataPlaceholder", data);
            var person = Add<DataPlaceholderPerson>("DataPlaceholderPerson", data);
            // In each Tree spec, a slash gives a child path and braces list sibling names. Names
            // after a colon are components added to the last object, and a spec that starts with a
            // colon adds them to the root. Here the photo gets a Head with five Image parts, an
            // Image for the clothes, and PersonPhotoUI on the root.
            person.personPhotoContainer = Tree(Prefab("PersonPhoto", typeof(RectTransform)), "Head/{Face,Eyes,Mouth,Nose,Hair}:Image", "Clothes:Image", ":PersonPhotoUI").gameObject;
            Add<DataPlaceholderAudio>("DataPlaceholderAudio", data);
            Add<DataPlaceholderColors>("DataPlaceholderColors", data);
            Add<DataPlaceholderUI>("DataPlaceholderUI", data).announcer = Prefab("Announcer", typeof(Announcer));
            Add<DataPlaceholderStructures>("DataPlaceholderStructures", data);
            // The weather icons are read by weather state, up to 0x4F.
            data.GetComponentInChildren<DataPlaceholder>().weatherIconSprites = BlankSprites(0x50);
            // Every placeholder script under DataPlaceholders gets blank art in its still-empty
            // fields.
            foreach (MonoBehaviour placeholder in data.GetComponentsInChildren<MonoBehaviour>())
                FillArt(placeholder);
        }

        private static void BuildFolders()
        {
            // Folder paths come out as, for example, GameObjectsFolder/Structures/Runway or
            // GameObjectsFolder/Agents/Aircraft.
            Tree(Create("GameObjectsFolder", null).transform, "LocationPoints/GenericSpawnPoint",
                "Structures/{TerminalFoundation,TerminalWall,SideWalk,Road,Floor,BusStop,Taxiway,Stand,Tarmac,Runway,TerrainObject,OtherStructures}",
                "PrebuiltStructures/PrebuiltRoad", "Zones", "Items/{ConveyorBelt,OtherItems}", "Rooms", "Containers/{GenericAsset,EmailContainer,EmployeeContainer}",
                "Agents/{Aircraft,Vehicle}");
        }

        private static void BuildControllers()
        {
            // As the road comment in BuildEnvironment relies on, each component's Awake follows
            // the order of creation. The order of these lines therefore sets the order in which
            // the controllers start.
            var controllers = Create("Controllers", null).transform;
            Add<TimeController>("TimeController", controllers);
            Add<GameController>("GameController", controllers);
            Add<FolderController>("FolderController", controllers);
            Add<GameDataController>("GameDataController", controllers);
            Add<JobTaskController>("JobTaskController", controllers);
            Add<NotificationsController>("NotificationsController", controllers);
            // The sun's colour goes from a low orange at dawn and dusk to a warm white by day.
            var light = Add<LightController>("LightController", controllers);
            light.daySunColor = new Color(1f, 0.96f, 0.88f, 1f);
            light.duskDawnSunColor = new Color(1f, 0.6f, 0.35f, 1f);
            Add<StatisticsRepository>("StatisticsRepository", controllers);
            Add<AirportController>("AirportController", controllers);
            Add<PlayerInputController>("PlayerInputController", controllers);
            Add<EmailController>("EmailController", controllers);
            // Airline contracts over business class (1 cheap .. 5 exclusive): flights per contract and payment per flight.
            var business = Add<BusinessController>("BusinessController", controllers);
            // Keyframes built from (time, value) have flat tangents, so each class hits its key
            // exactly. For example, class 3 gives 8 flights and 12,000 per flight.
            business.flightsPerContract = Curve(1f, 3f, 2f, 5f, 3f, 8f, 4f, 12f, 5f, 16f);
            business.paymentPerFlight = Curve(1f, 2000f, 2f, 5000f, 3f, 12000f, 4f, 25000f, 5f, 50000f);
            business.maxPercentRandomizer = 10f;
            Add<AirportDeliveryController>("AirportDeliveryController", controllers);
            Add<CandidateController>("CandidateController", controllers);
            Add<GameVersionHandler>("GameVersionHandler", controllers); // the version a save records
            // Every part of the game is saved and loaded (the inspector's serialize/deserialize toggles all on).
            var saveLoad = Add<SaveLoadGameDataController>("SaveLoadGameDataController", controllers);
            // The chained assignment sets all eight serialize toggles to true. The next statement
            // does the same for the deserialize toggles.
            saveLoad.serializeGameData = saveLoad.serializeStructures = saveLoad.serializeZones = saveLoad.serializeItems = saveLoad.serializeAircraft =
                saveLoad.serializeVehicles = saveLoad.serializePersons = saveLoad.serializeAssets = true;
            saveLoad.deserializeGameData = saveLoad.deserializeStructures = saveLoad.deserializeZones = saveLoad.deserializeItems = saveLoad.deserializeAircraft =
                saveLoad.deserializeVehicles = saveLoad.deserializePersons = saveLoad.deserializeAssets = true;
            Add<TutorialController>("TutorialController", controllers);
            Add<EconomyController>("EconomyController", controllers);
            var traffic = Add<TrafficController>("TrafficController", controllers);
            // RoadLocationPoints is a child of the traffic controller's object.
            Create("RoadLocationPoints", traffic.transform);
            traffic.spawnVehicles = traffic.spawnGenericTraffic = true;
            // Each vehicle template carries its own controller type: person car, bus or delivery
            // truck.
            traffic.personCarPrefab = Vehicle("PersonCar", typeof(PersonCarController));
            traffic.busPrefab = Vehicle("Bus", typeof(BusController));
            traffic.deliveryTruckPrefab = Vehicle("DeliveryTruck", typeof(DeliveryTruckController));
            var airTraffic = Add<AirTrafficController>("AirTrafficController", controllers);
            // The arguments after fuel are seats, seats abreast, range in km, speed in km/h and
            // tank litres. For DHC6 that is 19 seats, 3 abreast, 1480 km, 337 km/h and 1466
            // litres.
            airTraffic.DHC6 = Aircraft(Enums.AircraftType.DHC6, "de Havilland Canada", "DHC-6 Twin Otter", Enums.ThreeStepScale.Small, Enums.AircraftEngineType.Prop, Enums.FuelType.JetA1, 19, 3, 1480, 337, 1466f);
            airTraffic.Cessna208 = Aircraft(Enums.AircraftType.CESSNA208, "Cessna", "208 Caravan", Enums.ThreeStepScale.Small, Enums.AircraftEngineType.Prop, Enums.FuelType.JetA1, 9, 3, 1982, 344, 1257f);
            airTraffic.Cessna182 = Aircraft(Enums.AircraftType.CESSNA182, "Cessna", "182 Skylane", Enums.ThreeStepScale.Small, Enums.AircraftEngineType.Prop, Enums.FuelType.Avgas100LL, 3, 2, 1695, 267, 329f);
            airTraffic.CRJ700 = Aircraft(Enums.AircraftType.CRJ700, "Bombardier", "CRJ700", Enums.ThreeStepScale.Medium, Enums.AircraftEngineType.Jet, Enums.FuelType.JetA1, 70, 4, 2656, 829, 10977f);
            airTraffic.ATR72 = Aircraft(Enums.AircraftType.ATR72, "ATR", "ATR 72", Enums.ThreeStepScale.Medium, Enums.AircraftEngineType.Prop, Enums.FuelType.JetA1, 70, 4, 1528, 510, 6400f);
            airTraffic.BAE146 = Aircraft(Enums.AircraftType.BAE146, "British Aerospace", "BAe 146", Enums.ThreeStepScale.Medium, Enums.AircraftEngineType.Jet, Enums.FuelType.JetA1, 82, 5, 3650, 789, 11728f);
            airTraffic.B737600 = Aircraft(Enums.AircraftType.B737600, "Boeing", "737-600", Enums.ThreeStepScale.Large, Enums.AircraftEngineType.Jet, Enums.FuelType.JetA1, 110, 6, 5648, 828, 26020f);
            airTraffic.B737800 = Aircraft(Enums.AircraftType.B737800, "Boeing", "737-800", Enums.ThreeStepScale.Large, Enums.AircraftEngineType.Jet, Enums.FuelType.JetA1, 162, 6, 5765, 842, 26020f);
            // A clean livery for each aircraft type (the fallback LiveryController.GetLivery gives every airline).
            Add<LiveryController>("LiveryController", controllers).allLiveriesList = Enum.GetValues(typeof(Enums.AircraftType)).Cast<Enums.AircraftType>()
                .Where(type => type != Enums.AircraftType.Unspecified).Select(type =>
                {
                    // The template name is the type name plus "CleanLivery", for example
                    // "DHC6CleanLivery".
                    var livery = Tree(Prefab(type + "CleanLivery"), "Sprite:SpriteRenderer", ":Livery").GetComponent<Livery>();
                    livery.aircraftType = type;
                    livery.isClean = true;
                    return new AirlineLivery { aircraftType = type, liveries = new List<GameObject> { livery.gameObject } };
                }).ToList();
            Add<ConstructionController>("ConstructionController", controllers);
            Add<ProcurementController>("ProcurementController", controllers);
            // The test path that LaunchGame requests runs between two points of the starting (walkable) grid area.
            var pathPerson = Create("PathRequestManagerPerson", controllers, typeof(PathFindingPerson), typeof(PathRequestManagerPerson)).transform;
            // Start and End are 20 units apart along x, at the same height.
            Create("Start", pathPerson).transform.position = new Vector3(740f, 250f);
            Create("End", pathPerson).transform.position = new Vector3(760f, 250f);
            // With globalAccess on, the test request is made with no access limits.
            pathPerson.GetComponent<PathRequestManagerPerson>().permissions = new PersonPermissions { globalAccess = true };
            Create("PathRequestManagerVehicle", controllers, typeof(PathFindingVehicle), typeof(PathRequestManagerVehicle));
            Add<GridController>("GridController", controllers);
            Add<TravelController>("TravelController", controllers);
            Add<TaxiwayController>("TaxiwayController", controllers);
            // ObjectPlacementController shares the BuildingController's object.
            var building = Create("BuildingController", controllers, typeof(ObjectPlacementController), typeof(BuildingController)).GetComponent<BuildingController>();
            // Vegetation is a 1 by 1 structure with a shadow sprite, stored as a plain GameObject.
            building.vegetation = Structure<EnvironmentTerrainObject>("Vegetation", Enums.StructureType.Vegetation, new Vector2(1f, 1f), "Shadow:SpriteRenderer").gameObject;
            building.contractorLoadingSite = DeliverySite("ContractorDeliverySite", Enums.StructureType.ContractorDeliverySite);
            building.deliverySite = DeliverySite("DeliverySite", Enums.StructureType.DeliverySite);
            // The building prefabs are split over four builders, each filling the building
            // controller's own fields. The airside and baggage builders also get the controllers
            // folder.
            BuildFoundationWallAndDeskPrefabs(building);
            BuildAirsidePrefabs(building, controllers);
            BuildBaggagePrefabs(building, controllers);
            BuildTerminalPrefabs(building);
            Add<ConveyorBeltSystemController>("ConveyorBeltSystemController", controllers);
            Add<DemolitionController>("DemolitionController", controllers);
            Add<DevelopmentActionController>("DevelopmentActionController", controllers);
            // The drag placeholder is a sprite with DraggerManager and a child Text rect.
            Add<PlacementController>("PlacementController", controllers).dragPlaceholder =
                Tree(Prefab("Dragger", typeof(SpriteRenderer), typeof(DraggerManager)), "Text:RectTransform,Text").gameObject;
            Add<SelectionController>("SelectionController", controllers);
            BuildEnvironment(controllers);
            // The road the player builds (and a save restores through the object pool) is the one the environment lays.
            building.road = controllers.Find("EnvironmentController").GetComponent<EnvironmentController>().road;
            // The audio controller is created last among the controllers.
            BuildAudio(controllers);
        }

        // A curve through the given (time, value) pairs.
        private static AnimationCurve Curve(params float[] points) => new AnimationCurve(Enumerable.Range(0, points.Length / 2).Select(i => new Keyframe(points[2 * i], points[2 * i + 1])).ToArray());

        // An aircraft prefab: the AircraftController with its model data (public figures of the type, seatRows the seats abreast that a flight's
        // seat letters run over; speeds and thrust are stand-in values)
        // and the children, managers and inspector references that AircraftController.Awake and the managers read.
        private static GameObject Aircraft(Enums.AircraftType type, string manufacturer, string model, Enums.ThreeStepScale weightClass, Enums.AircraftEngineType engine,
            Enums.FuelType fuel, int maxPax, int seatRows, int rangeKM, int speedKMh, float fuelLiters)
        {
            // The AircraftController is added last in the root spec, after every child listed
            // before it exists.
            var aircraft = Tree(Prefab(type.ToString()), "Sprite:SpriteRenderer", "Sprite/Shadow:SpriteRenderer,ShadowRotator", "Sprite/Livery", "Sprite/NightWindows:SpriteRenderer",
                "Effects/{LeftEngineExhaust,RightEngineExhaust,LeftTouchDownFX,RightTouchDownFX}:ParticleSystem", "Effects:AircraftEffectsManager",
                "Lights:AircraftLightManager", "Audio:AircraftAudioManager", "Doors:AircraftDoorManager", "ServicePoints/Employee/{FrontStairs,RearStairs}",
                "ServicePoints/Vehicle/{ServiceTruck,FuelTruck,CateringTruck,BeltLoader}", "ServicePoints/Cargo/CargoPoint", "TurnPosition",
                ":Rigidbody2D,AircraftAnimationManager,AircraftController").GetComponent<AircraftController>();
            // The tank starts full: the current level equals the capacity.
            aircraft.am = new AircraftModel
            {
                aircraftType = type, manufacturer = manufacturer, modelNbr = model, weightClass = weightClass, aircraftEngineType = engine, fuelType = fuel,
                maxPax = maxPax, seatRows = seatRows, rangeKM = rangeKM, speedKMh = speedKMh, fuelTankCapacityLiters = fuelLiters, currentFuelTankLevelLiters = fuelLiters,
                requiresBeltLoader = weightClass != Enums.ThreeStepScale.Small, hasCateringDoor = weightClass == Enums.ThreeStepScale.Large,
                taxiSpeed = 8f, liftOffSpeed = 20f + 10f * (int)weightClass, thrust = 10f + 5f * (int)weightClass
            };
            // The true argument lets the search reach inactive children. The shadow rotator is
            // pointed at the aircraft root.
            aircraft.GetComponentInChildren<ShadowRotator>(true).referenceTransform = aircraft.transform;
            // A fuel truck parks off the left wing (the nose points along x).
            aircraft.transform.Find("ServicePoints/Vehicle/FuelTruck").localPosition = new Vector3(1f, 3f);
            // The point ahead of the nose that path following checks against the turn boundaries.
            aircraft.turnPosition = aircraft.transform.Find("TurnPosition");
            // Two units ahead of the nose, along local x.
            aircraft.turnPosition.localPosition = new Vector3(2f, 0f);
            var lights = aircraft.GetComponentInChildren<AircraftLightManager>(true);
            Bind(lights, "beaconLight", "landingLight", "taxiLight");
            // Tree returns the transform it was given, so Find locates the new strobe child. Its
            // SpriteRenderer goes into the list, left then right.
            lights.strobes = new List<SpriteRenderer> { Tree(lights.transform, "StrobeLeft:SpriteRenderer").Find("StrobeLeft").GetComponent<SpriteRenderer>(),
                Tree(lights.transform, "StrobeRight:SpriteRenderer").Find("StrobeRight").GetComponent<SpriteRenderer>() };
            var audio = aircraft.GetComponentInChildren<AircraftAudioManager>(true);
            Bind(audio, "audioShut", "audioStart", "touchDown", "reverserEngines", "takeOffSound");
            // Two engine sources are built under the audio manager, left then right.
            audio.engines = new[] { Tree(audio.transform, "EngineLeft:AudioSource").Find("EngineLeft").GetComponent<AudioSource>(),
                Tree(audio.transform, "EngineRight:AudioSource").Find("EngineRight").GetComponent<AudioSource>() };
            Bind(aircraft.GetComponentInChildren<AircraftDoorManager>(true), "rightFrontDoor", "leftFrontDoor", "rightRearDoor", "leftRearDoor", "frontCargoDoor",
                "rearCargoDoor", "passengerEntryDoorFront", "passengerEntryDoorRear", "cateringTruckDoor");
            // The three animators are looked up on the aircraft root, where the animation manager
            // sits.
            Bind(aircraft.GetComponent<AircraftAnimationManager>(), "flapsAnimator", "doorAnimator", "propAnimator");
            return aircraft.gameObject;
        }

        // A placeable prefab: its sprite, the overlay OverlayHandler reads and a boundary around gridSize tiles centred on it, at the given cost.
        private static T Placeable<T>(string name, Vector2 gridSize, float cost, IEnumerable<string> specs) where T : PlaceableObject
        {
            // Fixed children come first, then the caller's specs, and the component of type T is
            // added last. Every child therefore exists when T is added.
            var placeable = Tree(Prefab(name), new[] { "Sprite:SpriteRenderer", "Overlay/OverlaySprite:SpriteRenderer", "Overlay/ConstructionOverlay",
                "Overlay/OverlayEffect:ParticleSystem", "Overlay:OverlayHandler", "Boundary/Border/{Start,End}", "Boundary:BoundaryHandler" }.Concat(specs)
                .Append(":" + typeof(T).Name).ToArray()).GetComponent<T>();
            placeable.objectName = name;
            placeable.objectGridSize = gridSize;
            placeable.hasOverlaySprite = true;
            placeable.objectCost = cost;
            // The border corners sit half the grid size from the centre. A 4 by 4 road gives (-2,
            // -2) and (2, 2).
            placeable.transform.Find("Boundary/Border/Start").localPosition = new Vector3(-gridSize.x / 2f, -gridSize.y / 2f);
            placeable.transform.Find("Boundary/Border/End").localPosition = new Vector3(gridSize.x / 2f, gridSize.y / 2f);
            return placeable;
        }

        // A placeable structure prefab; it costs 1,000.
        private static T Structure<T>(string name, Enums.StructureType type, Vector2 gridSize, params string[] specs) where T : PlaceableStructure
        {
            // Every structure made here costs 1000, whatever its size.
            var structure = Placeable<T>(name, gridSize, 1000f, specs);
            structure.structureType = type;
            return structure;
        }

        // A delivery site prefab: a transit structure (SandboxWorldTerminal.cs) whose lane runs along its length; the environment turns it beside the road.
        private static GameObject DeliverySite(string name, Enums.StructureType type) => TransitStructure<DeliverySiteController>(name, type, Vector2.right);

        private static void BuildEnvironment(Transform parent)
        {
            // Four season overlays and four background overlays are mesh renderers under Ground.
            // The five unlockable areas are empty children.
            var controller = Tree(Create("EnvironmentController", parent).transform, "Grid", "Ground/Patches",
                "Ground/{SummerOverlay,WinterOverlay,SpringOverlay,AutumOverlay,BackgroundSummerOverlay,BackgroundWinterOverlay,BackgroundSpringOverlay,BackgroundAutumOverlay}:MeshRenderer",
                "{GroundOverlay,GroundOverlayLarge}:SpriteRenderer", "UnlockableAreas/{Left,TopLeft,Top,TopRight,Right}", ":EnvironmentController").GetComponent<EnvironmentController>();
            controller.generateObjects = true;
            controller.offsetSize = 50f;
            controller.grid = Prefab("Grid", typeof(SpriteRenderer));
            // The bare earth left where a structure is demolished.
            controller.earthPatch = Tree(Prefab("EarthPatch"), "Sprite:SpriteRenderer").gameObject;
            // Season overlay weights over the season value (day of the 12-day year + 2), following WorldTimeData's seasons.
            controller.summerLayover = Curve(4f, 0f, 5f, 1f, 8f, 1f, 9f, 0f);
            controller.autumLayover = Curve(7f, 0f, 8f, 1f, 11f, 1f, 12f, 0f);
            controller.winterLayover = Curve(10f, 0f, 11f, 1f, 14f, 1f, 15f, 0f);
            // Spring is high at both ends of the range, 3 to 5 and 14 to 15. It therefore covers
            // the year's wrap, while summer, autumn and winter each rise, hold and fall once.
            controller.springLayover = Curve(3f, 1f, 5f, 1f, 6f, 0f, 13f, 0f, 14f, 1f, 15f, 1f);
            // The node attacher after the road: it subscribes to the road's placement once the road's own Awake has made its observer lists.
            var road = Structure<PlaceableRoad>("Road", Enums.StructureType.Road, new Vector2(4f, 4f), "Sprite/Foundation:SpriteRenderer");
            // Adding to the root with a leading colon places the attacher and builder after the
            // PlaceableRoad that Placeable added.
            Tree(road.transform, ":RoadNodeAttacher,RoadBuilder");
            road.roadType = Enums.RoadType.NormalRoad;
            road.affectsRoadNodes = true;
            Placement(road, Enums.PlacementType.SquareDragable, 4f, new Vector2(0.5f, 0.5f));
            BuildButton("Infrastructure", road.gameObject, "road");
            controller.road = road.gameObject;
        }

        private static void BuildAudio(Transform parent)
        {
            // Six named audio sources, an empty GameAudioPool child, and the controller on the
            // root.
            Tree(Create("AudioController", parent).transform, "{CoreSimulationAudioSource,BuildingSimulationAudioSource,AgentSimulationAudioSource,UIAudioSource,UIButtonAudioSource,NightAmbience}:AudioSource",
                "GameAudioPool", ":AudioController").GetComponent<AudioController>().genericAudioSourcePrefab = Prefab("GenericAudioSource", typeof(AudioSource));
        }

        private static void BuildObjectPool()
        {
            var pool = Create("ObjectPoolController", null).transform;
            Tree(pool, "PersonPool/{Passengers,Employees,Contractors,Bags,Tools,Commodities}", "VehiclePool/{Cars,Busses,DeliveryTrucks}", "VehiclePool/Trailers/BaggageCarts",
                "PlaceablePool/StructuresPool/{TerminalFoundations,TerminalWalls,ZoneTiles,Sidewalks,Tarmacs,GenericRoads,ServiceRoads,SmallTaxiways,LargeTaxiways}",
                "PlaceablePool/ItemsPool/{ConveyorBelts,QueuePoints}", "OtherPool/GenericSpriteObjects");
            // The pool controller is added after its folders exist under the same root.
            var controller = pool.gameObject.AddComponent<ObjectPoolController>();
            controller.person = Tree(Prefab("Person", typeof(Animator), typeof(PersonAnimationManager)),
                "Sprite/ProgressBar:SpriteRenderer,ProgressBarUI", "Sprite/ProgressBar/Filler:SpriteRenderer", "Sprite/InteractionEffect:ParticleSystem,InteractionEffectHandler",
                "Sprite/SpeechBubble/SpeechBubbleSprite:SpriteRenderer,Animator", "Sprite/SpeechBubble/SpeechBubbleSprite/SpeechBubbleIcon:SpriteRenderer", "Sprite/SpeechBubble:SpeechBubbleUI",
                "Sprite/Head:SpriteRenderer", "Sprite/Head/{HeadWear,LeftEye,RightEye,Hair}:SpriteRenderer", "Sprite/Shoulders:SpriteRenderer",
                "Sprite/Shoulders/{UpperArm,UpperArmLeft}:SpriteRenderer", "Sprite/Shoulders/UpperArm/RightUnderArm:SpriteRenderer",
                "Sprite/Shoulders/UpperArm/RightUnderArm/RightHand:SpriteRenderer", "Sprite/Shoulders/UpperArm/RightUnderArm/RightHand/Inventory",
                "Sprite/Shoulders/UpperArmLeft/LeftUnderArm:SpriteRenderer", "Sprite/Shoulders/UpperArmLeft/LeftUnderArm/LeftHand:SpriteRenderer",
                "Sprite/Shoulders/UpperArmLeft/LeftUnderArm/LeftHand/Inventory", "Sprite/Shoulders/{BackInventory,FrontInventory}",
                "Sprite/Legs/Right/{RightUpperLeg,RightLowerLeg,RightFoot}:SpriteRenderer", "Sprite/Legs/Left/{LeftUpperLeg,LeftLowerLeg,LeftFoot}:SpriteRenderer").gameObject;
            controller.terminalAmbiance = Prefab("TerminalAmbiance", typeof(AudioSource));
            // Bag, tool and goods share one shape: a sprite, a DirectionTransform child, and their
            // controller on the root.
            controller.bag = Tree(Prefab("Bag"), "Sprite:SpriteRenderer", "DirectionTransform", ":BagController").gameObject;
            controller.tool = Tree(Prefab("Tool"), "Sprite:SpriteRenderer", "DirectionTransform", ":ToolController").gameObject;
            controller.goods = Tree(Prefab("Goods"), "Sprite:SpriteRenderer", "DirectionTransform", ":GoodsController").gameObject;
            // Filth tiles and other plain sprites, handed back to their pool once cleaned away.
            controller.genericSpriteObject = Prefab("GenericSpriteObject", typeof(SpriteRenderer), typeof(PoolableObjectHandler));
            // The pool type tells the handler which pool a finished sprite object goes back to.
            controller.genericSpriteObject.GetComponent<PoolableObjectHandler>().objectPoolType = Enums.ObjectPoolType.GenericSpriteObject;
        }

        // A road vehicle prefab: the controller with the lights, audio, exhaust, doors, boundary and trailer hitch that VehicleController.Initialize finds;
        // door points (two front, one rear, one cargo) on the vehicle's right side (it drives along its local x).
        private static GameObject Vehicle(string name, Type controller)
        {
            var vehicle = Tree(Prefab(name), "Sprite:SpriteRenderer",
                "Lights/{HeadLightRight,HeadLightLeft,RearLightRight,RearLightLeft}:Light", "Lights/{WarningLights,DecorationLights}", "Lights:VehicleLightManager",
                "Audio/PersistentEngineAudioSource:AudioSource", "Audio:VehicleAudioManager", "Exhaust:ParticleSystem", "Doors/{FrontDoor1,FrontDoor2,RearDoor,CargoDoor}",
                "Doors:VehicleDoorManager", "Boundary/Border/{Start,End}", "Boundary:BoundaryHandler", "TurnPosition",
                "TrailerHitch/{TrailerAttachmentPoint,TrailerRotationPoint}", ":" + controller.Name);
            var doors = vehicle.GetComponentInChildren<VehicleDoorManager>(true);
            // Each door point is 1.5 units to the vehicle's right. Its x is along the length, so
            // FrontDoor1 sits at (1.5, -1.5) and CargoDoor at (-2.5, -1.5).
            Transform Door(string door, float x) { Transform point = doors.transform.Find(door); point.localPosition = new Vector3(x, -1.5f); return point; }
            doors.frontDoorPoints = new List<Transform> { Door("FrontDoor1", 1.5f), Door("FrontDoor2", 0.5f) };
            doors.rearDoorPoints = new List<Transform> { Door("RearDoor", -1.5f) };
            doors.cargoDoorPoints = new List<Transform> { Door("CargoDoor", -2.5f) };
            return vehicle.gameObject;
        }

        private static void BuildWeather()
        {
            // The weather scripts are under a WeatherSystem child: four falling-particle types,
            // wind and fog. The WeatherController sits on the root.
            Tree(Create("WeatherController", null).transform, "WeatherSystem:WeatherMakerScript,WeatherMakerConfigurationScript",
                "WeatherSystem/{Rain,Snow,Hail,Sleet}:WeatherMakerFallingParticleScript2D", "WeatherSystem/Wind:WeatherMakerWindScript",
                "WeatherSystem/Fog:WeatherMakerFullScreenFogScript", ":WeatherController").GetComponent<WeatherController>().simulateWeather = true; // rain, snow, hail and sleet fall
        }
    }
}
