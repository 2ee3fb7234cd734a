// The SandboxWorld scene, built in code: the controllers that GameController.LaunchGame starts, the world
// folders and pools they look up, the data placeholders and the UI (SandboxWorldUI.cs).
using System;
using System.Linq;
using DigitalRuby.WeatherMaker;
using UnityEngine;

namespace AirportCEO.Player
{
    public static partial class Scenes
    {
        public static void BuildSandboxWorld()
        {
            // The UI first: its console display carries the log recorder that GameController.Awake subscribes.
            BuildSandboxUI();
            BuildDataPlaceholders();
            var camera = Create("Main Camera", Create("CameraRig", null).transform, typeof(Camera), typeof(AspectUtility), typeof(CameraController));
            camera.tag = "MainCamera";
            camera.GetComponent<Camera>().orthographic = true;
            Create("Sun", null, typeof(Light));
            Create("Lightning", null, typeof(Light));
            BuildFolders();
            BuildControllers();
            BuildObjectPool();
            BuildWeather();
        }

        // Sets each named field of target to blank art: count sprites or colours for an array, one for a single field.
        private static void Fill(object target, int count, params string[] fields)
        {
            foreach (string name in fields)
            {
                var field = target.GetType().GetField(name) ?? throw new ArgumentException("No field " + name);
                Type type = field.FieldType;
                if (type == typeof(Sprite[])) field.SetValue(target, BlankSprites(count));
                else if (type == typeof(Sprite)) field.SetValue(target, BlankSprite());
                else if (type == typeof(Texture2D)) field.SetValue(target, new Texture2D(4, 4));
                else if (type == typeof(Color[])) field.SetValue(target, Enumerable.Range(0, count).Select(i => Color.HSVToRGB(i / (float)count, 0.5f, 0.8f)).ToArray());
                else throw new ArgumentException("Cannot fill " + name);
            }
        }

        private static T Add<T>(string name, Transform parent) where T : Component => Create(name, parent, typeof(T)).GetComponent<T>();

        private static void Children(Transform parent, params string[] names)
        {
            foreach (string name in names) Create(name, parent);
        }

        private static void BuildDataPlaceholders()
        {
            var data = Create("DataPlaceholders", null).transform;
            Add<DataPlaceholder>("DataPlaceholder", data);
            var person = Add<DataPlaceholderPerson>("DataPlaceholderPerson", data);
            person.personPhotoContainer = Tree(Prefab("PersonPhoto", typeof(RectTransform)), "Head/{Face,Eyes,Mouth,Nose,Hair}:Image", "Clothes:Image", ":PersonPhotoUI").gameObject;
            Fill(person, 16, "personSkinColor", "personShirtColors", "hairColors", "personColorsForNonColorable", "personPantsColors", "rampEmployeeColors", "hairStyles", "headTypes",
                "personTopDownClothesColorable", "personTopDownClothesNonColorable", "rampEmployeeClothes", "rampEmployeeHeadWear", "airportStaffEmployeeClothes",
                "securityEmployeeClothes", "personShoes", "personPhotoFacesFemale", "personPhotoFacesMale", "personPhotoHairsFemale", "personPhotoHairsMale", "personPhotoNoses",
                "personPhotoMouthsFemale", "personPhotoMouthsMale", "personPhotoEyes", "personPhotoClothesNonColorableFemale", "personPhotoClothesNonColorableMale", "personPhotoClothesColorable");
            Add<DataPlaceholderAudio>("DataPlaceholderAudio", data);
            Add<DataPlaceholderColors>("DataPlaceholderColors", data);
            Add<DataPlaceholderUI>("DataPlaceholderUI", data);
            Add<DataPlaceholderStructures>("DataPlaceholderStructures", data);
        }

        private static void BuildFolders()
        {
            var folder = Create("GameObjectsFolder", null).transform;
            Children(folder, "LocationPoints", "Structures", "PrebuiltStructures", "Zones", "Items", "Rooms", "Containers", "Agents");
            Create("GenericSpawnPoint", folder.Find("LocationPoints"));
            Children(folder.Find("Structures"), "TerminalFoundation", "TerminalWall", "SideWalk", "Road", "Floor", "BusStop", "Taxiway", "Stand", "Tarmac", "Runway", "TerrainObject", "OtherStructures");
            Children(folder.Find("PrebuiltStructures"), "PrebuiltRoad");
            Children(folder.Find("Items"), "ConveyorBelt", "OtherItems");
            Children(folder.Find("Containers"), "GenericAsset", "EmailContainer", "EmployeeContainer");
            Children(folder.Find("Agents"), "Aircraft", "Vehicle");
        }

        private static void BuildControllers()
        {
            var controllers = Create("Controllers", null).transform;
            Add<TimeController>("TimeController", controllers);
            Add<GameController>("GameController", controllers);
            Add<FolderController>("FolderController", controllers);
            Add<GameDataController>("GameDataController", controllers);
            Add<JobTaskController>("JobTaskController", controllers);
            Add<NotificationsController>("NotificationsController", controllers);
            Add<LightController>("LightController", controllers);
            Add<StatisticsRepository>("StatisticsRepository", controllers);
            Add<AirportController>("AirportController", controllers);
            Add<PlayerInputController>("PlayerInputController", controllers);
            Add<EmailController>("EmailController", controllers);
            Add<BusinessController>("BusinessController", controllers);
            Add<AirportDeliveryController>("AirportDeliveryController", controllers);
            Add<CandidateController>("CandidateController", controllers);
            Add<SaveLoadGameDataController>("SaveLoadGameDataController", controllers);
            Add<TutorialController>("TutorialController", controllers);
            Add<EconomyController>("EconomyController", controllers);
            var traffic = Add<TrafficController>("TrafficController", controllers);
            Create("RoadLocationPoints", traffic.transform);
            var airTraffic = Add<AirTrafficController>("AirTrafficController", controllers);
            airTraffic.DHC6 = Aircraft(Enums.AircraftType.DHC6, "de Havilland Canada", "DHC-6 Twin Otter", Enums.ThreeStepScale.Small, Enums.AircraftEngineType.Prop, Enums.FuelType.JetA1, 19, 10, 1480, 337, 1466f);
            airTraffic.Cessna208 = Aircraft(Enums.AircraftType.CESSNA208, "Cessna", "208 Caravan", Enums.ThreeStepScale.Small, Enums.AircraftEngineType.Prop, Enums.FuelType.JetA1, 9, 5, 1982, 344, 1257f);
            airTraffic.Cessna182 = Aircraft(Enums.AircraftType.CESSNA182, "Cessna", "182 Skylane", Enums.ThreeStepScale.Small, Enums.AircraftEngineType.Prop, Enums.FuelType.Avgas100LL, 3, 2, 1695, 267, 329f);
            airTraffic.CRJ700 = Aircraft(Enums.AircraftType.CRJ700, "Bombardier", "CRJ700", Enums.ThreeStepScale.Medium, Enums.AircraftEngineType.Jet, Enums.FuelType.JetA1, 70, 18, 2656, 829, 10977f);
            airTraffic.ATR72 = Aircraft(Enums.AircraftType.ATR72, "ATR", "ATR 72", Enums.ThreeStepScale.Medium, Enums.AircraftEngineType.Prop, Enums.FuelType.JetA1, 70, 18, 1528, 510, 6400f);
            airTraffic.BAE146 = Aircraft(Enums.AircraftType.BAE146, "British Aerospace", "BAe 146", Enums.ThreeStepScale.Medium, Enums.AircraftEngineType.Jet, Enums.FuelType.JetA1, 82, 17, 3650, 789, 11728f);
            airTraffic.B737600 = Aircraft(Enums.AircraftType.B737600, "Boeing", "737-600", Enums.ThreeStepScale.Large, Enums.AircraftEngineType.Jet, Enums.FuelType.JetA1, 110, 22, 5648, 828, 26020f);
            airTraffic.B737800 = Aircraft(Enums.AircraftType.B737800, "Boeing", "737-800", Enums.ThreeStepScale.Large, Enums.AircraftEngineType.Jet, Enums.FuelType.JetA1, 162, 27, 5765, 842, 26020f);
            Add<ConstructionController>("ConstructionController", controllers);
            Add<ProcurementController>("ProcurementController", controllers);
            Add<UpgradeButtonController>("UpgradeButtonController", controllers);
            var pathPerson = Create("PathRequestManagerPerson", controllers, typeof(PathFindingPerson), typeof(PathRequestManagerPerson)).transform;
            Children(pathPerson, "Start", "End");
            Add<GridController>("GridController", controllers);
            Add<TravelController>("TravelController", controllers);
            Create("BuildingController", controllers, typeof(ObjectPlacementController), typeof(BuildingController));
            Add<DemolitionController>("DemolitionController", controllers);
            Add<DevelopmentActionController>("DevelopmentActionController", controllers);
            Add<PlacementController>("PlacementController", controllers).dragPlaceholder =
                Tree(Prefab("Dragger", typeof(SpriteRenderer), typeof(DraggerManager)), "Text:Text").gameObject;
            Add<SelectionController>("SelectionController", controllers);
            BuildEnvironment(controllers);
            BuildAudio(controllers);
        }

        // An aircraft prefab: the AircraftController with its model data (public figures of the type).
        private static GameObject Aircraft(Enums.AircraftType type, string manufacturer, string model, Enums.ThreeStepScale weightClass, Enums.AircraftEngineType engine,
            Enums.FuelType fuel, int maxPax, int seatRows, int rangeKM, int speedKMh, float fuelLiters)
        {
            var aircraft = Prefab(type.ToString(), typeof(AircraftController)).GetComponent<AircraftController>();
            aircraft.am = new AircraftModel
            {
                aircraftType = type, manufacturer = manufacturer, modelNbr = model, weightClass = weightClass, aircraftEngineType = engine, fuelType = fuel,
                maxPax = maxPax, seatRows = seatRows, rangeKM = rangeKM, speedKMh = speedKMh, fuelTankCapacityLiters = fuelLiters, currentFuelTankLevelLiters = fuelLiters
            };
            return aircraft.gameObject;
        }

        private static void BuildEnvironment(Transform parent)
        {
            var environment = Create("EnvironmentController", parent).transform;
            Children(environment, "Grid", "Ground", "UnlockableAreas");
            var ground = environment.Find("Ground");
            Create("Patches", ground);
            foreach (string overlay in new[] { "SummerOverlay", "WinterOverlay", "SpringOverlay", "AutumOverlay", "BackgroundSummerOverlay", "BackgroundWinterOverlay", "BackgroundSpringOverlay", "BackgroundAutumOverlay" })
                Create(overlay, ground, typeof(MeshRenderer));
            Create("GroundOverlay", environment, typeof(SpriteRenderer));
            Create("GroundOverlayLarge", environment, typeof(SpriteRenderer));
            Children(environment.Find("UnlockableAreas"), "Left", "TopLeft", "Top", "TopRight", "Right");
            environment.gameObject.AddComponent<EnvironmentController>();
        }

        private static void BuildAudio(Transform parent)
        {
            var audio = Create("AudioController", parent).transform;
            foreach (string source in new[] { "CoreSimulationAudioSource", "BuildingSimulationAudioSource", "AgentSimulationAudioSource", "UIAudioSource", "UIButtonAudioSource", "NightAmbience" })
                Create(source, audio, typeof(AudioSource));
            Create("GameAudioPool", audio);
            var controller = audio.gameObject.AddComponent<AudioController>();
            controller.genericAudioSourcePrefab = Prefab("GenericAudioSource", typeof(AudioSource));
        }

        private static void BuildObjectPool()
        {
            var pool = Create("ObjectPoolController", null).transform;
            Children(pool, "PlaceablePool", "PersonPool", "VehiclePool", "OtherPool");
            Children(pool.Find("PersonPool"), "Passengers", "Employees", "Contractors", "Bags", "Tools", "Commodities");
            Children(pool.Find("VehiclePool"), "Cars", "Busses", "DeliveryTrucks", "Trailers");
            Children(pool.Find("VehiclePool/Trailers"), "BaggageCarts");
            Children(pool.Find("PlaceablePool"), "StructuresPool", "ItemsPool");
            Children(pool.Find("PlaceablePool/StructuresPool"), "TerminalFoundations", "TerminalWalls", "ZoneTiles", "Sidewalks", "Tarmacs", "GenericRoads", "ServiceRoads", "SmallTaxiways", "LargeTaxiways");
            Children(pool.Find("PlaceablePool/ItemsPool"), "ConveyorBelts", "QueuePoints");
            Children(pool.Find("OtherPool"), "GenericSpriteObjects");
            pool.gameObject.AddComponent<ObjectPoolController>();
        }

        private static void BuildWeather()
        {
            var weather = Create("WeatherController", null).transform;
            var system = Create("WeatherSystem", weather, typeof(WeatherMakerScript), typeof(WeatherMakerConfigurationScript)).transform;
            foreach (string fall in new[] { "Rain", "Snow", "Hail", "Sleet" })
                Create(fall, system, typeof(WeatherMakerFallingParticleScript2D));
            Create("Wind", system, typeof(WeatherMakerWindScript));
            Create("Fog", system, typeof(WeatherMakerFullScreenFogScript));
            weather.gameObject.AddComponent<WeatherController>();
        }
    }
}
