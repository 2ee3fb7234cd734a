// The airfield of the SandboxWorld scene beyond the small runway and stand: the asphalt and wide runway pieces with their approach
// lights and markings, the large runway and PAPI lights, taxiway and tarmac foundations, the medium stand, the ATC tower and weather
// stations, the fuel depots with their attachable tank, the vehicle depot, the airside vehicles and the GA aircraft types.
using System.Collections.Generic;
using UnityEngine;

namespace AirportCEO.Player
{
    public static partial class Scenes
    {
        private static void BuildAirfieldPrefabs(BuildingController building, Transform controllers)
        {
            // A runway upgraded to asphalt is laid again from asphalt pieces and gets approach lights at both ends; the large runway is wide asphalt.
            var data = Object.FindObjectOfType<DataPlaceholder>();
            data.runwayEndAsphalt = RunwayPiece("RunwayEndAsphalt");
            data.runwayMiddleAsphalt = RunwayPiece("RunwayMiddleAsphalt");
            data.runwayWideEndAsphalt = RunwayPiece("RunwayWideEndAsphalt");
            data.runwayWideMiddleAsphalt = RunwayPiece("RunwayWideMiddleAsphalt");
            // The marking pieces a taxiway tile lays on itself for its neighbours, and the approach lights.
            var structures = Object.FindObjectOfType<DataPlaceholderStructures>();
            foreach (string marking in new[] { "runwayMarking", "runwayMarkingCenter", "runwayMarkingEdge", "runwayMarkingEdgeFlipped", "taxiwayMarkingEdge",
                "taxiwayMarkingInnerCorner", "taxiwayMarkingOuterCorner", "grassTaxiwayMarkingEdge", "runwayApproachLightSmall" })
                typeof(DataPlaceholderStructures).GetField(marking).SetValue(structures, Prefab(char.ToUpper(marking[0]) + marking.Substring(1), typeof(SpriteRenderer)));
            building.largeRunway = Runway("LargeRunway", Enums.ThreeStepScale.Large, Enums.FoundationType.Asphalt, 12f, 100000f);
            BuildButton("Infrastructure", building.largeRunway, "runway", "large");
            building.papiLights = Outside("PAPILights", Enums.StructureType.PAPI, new Vector2(2f, 1f), 5000f, "Infrastructure", "papi", "lights");

            // Taxiway foundation 4x4 tiles dragged over a square, each a builder node that lays its markings; taxiway nodes are placed on them.
            var taxiway = Structure<TaxiwayModel>("Taxiway", Enums.StructureType.Taxiway, new Vector2(4f, 4f), ":TaxiwayBuilderNode");
            var builder = taxiway.GetComponent<TaxiwayBuilderNode>();
            builder.enableBuilder = true;
            builder.structureType = Enums.StructureType.Taxiway;
            builder.plo = taxiway;
            builder.connector = taxiway.transform;
            Placement(taxiway, Enums.PlacementType.SquareDragable, 4f, new Vector2(0.5f, 0.5f));
            building.taxiwaySmall = structures.taxiwayFoundation = taxiway.gameObject;
            BuildButton("Infrastructure", taxiway.gameObject, "taxiway");
            var tarmac = Structure<PlaceableStructure>("Tarmac", Enums.StructureType.Tarmac, new Vector2(4f, 4f));
            // Airside ground is secure ground that staff past security walk on.
            PersonGrid(tarmac, "PersonGrid", new Vector2(-2f, -2f), new Vector2(2f, 2f), true, "SecureZone");
            Placement(tarmac, Enums.PlacementType.SquareDragable, 4f, new Vector2(0.5f, 0.5f));
            building.tarmac = tarmac.gameObject;
            BuildButton("Infrastructure", tarmac.gameObject, "tarmac");
            // The stand for medium aircraft (BuildingController serves it for medium and large): 32x32, its taxiway connector 20 above the centre.
            building.largeStand = Stand("MediumStand", Enums.ThreeStepScale.Medium, 16f, 20f, 19f, 20000f);
            BuildButton("Infrastructure", building.largeStand, "stand", "medium");

            // The tower the airport needs before it takes any flight, and the weather stations that give the weather panel its forecast.
            building.towerATCSmall = Outside("SmallATCTower", Enums.StructureType.SmallATCTower, new Vector2(4f, 4f), 20000f, "Structures", "atc", "tower");
            building.basicWeatherStation = Outside("BasicWeatherStation", Enums.StructureType.BasicWeatherStation, new Vector2(2f, 2f), 2000f, "Structures", "weather");
            building.advancedWeatherStation = Outside("AdvancedWeatherStation", Enums.StructureType.AdvancedWeatherStation, new Vector2(2f, 2f), 5000f, "Structures", "weather");

            // Fuel depots: trucks come in at the entry point, follow an entry path to one of two parking spaces with a fuel line each, leave by an exit path.
            building.basicFuelDepot = FuelDepot("BasicFuelDepot", Enums.StructureType.BasicFuelDepot, new Vector2(8f, 8f), 10000f);
            placeablePanel.GetComponent<UpgradeButtonController>().fuelButtonTransform = BuildButton("Structures", building.basicFuelDepot, "fuel", "depot").transform;
            building.advancedFuelDepot = FuelDepot("AdvancedFuelDepot", Enums.StructureType.AdvancedFuelDepot, new Vector2(12f, 8f), 25000f);
            BuildButton("Structures", building.advancedFuelDepot, "fuel", "depot");
            var tank = Structure<AttachableFuelTankController>("AttachableFuelTank", Enums.StructureType.AttachableFuelTank, new Vector2(4f, 4f),
                "Sprite/Signs/{FuelTypeSign1,FuelTypeSign2}:SpriteRenderer", "LocationPoints/{OutFlowLinePoint,InFlowLinePoint}", "Particles/{OutFlowLine,InFlowLine}:ParticleSystem");
            Placement(tank, Enums.PlacementType.NonDragable, 1f, new Vector2(0.5f, 0.5f));
            tank.objectCost = 5000f;
            building.attachableFuelTank = tank.gameObject;
            BuildButton("Structures", tank.gameObject, "fuel", "tank");

            // The depot where service vehicles are stored, spawned and restored, entered and left from the road below it.
            var depot = Structure<VehicleDepotController>("BasicVehicleDepot", Enums.StructureType.BasicVehicleDepot, new Vector2(12f, 8f),
                "LocationPoints/{VehicleEntryPointRoad,VehicleRestorePoint,VehicleExitPointRoad,VehicleSpawnPoint}");
            foreach (var (point, x, y) in new[] { ("VehicleEntryPointRoad", -4f, -6f), ("VehicleRestorePoint", 0f, 0f), ("VehicleExitPointRoad", 4f, -6f), ("VehicleSpawnPoint", 0f, -2f) })
                depot.transform.Find("LocationPoints/" + point).localPosition = new Vector3(x, y);
            depot.allowedStoredVehicleTypes = new[] { Enums.VehicleType.FuelTruckAvgas100LL, Enums.VehicleType.FuelTruckJetA1, Enums.VehicleType.ServiceTruck };
            Placement(depot, Enums.PlacementType.NonDragable, 1f, new Vector2(0.5f, 0.5f));
            depot.objectCost = 15000f;
            depot.isClickable = true;
            building.basicVehicleDepot = depot.gameObject;
            BuildButton("Structures", depot.gameObject, "vehicle", "depot");

            // The airside vehicles: fuel trucks with their signs and fuel line, service trucks pulling baggage carts, the security car.
            var traffic = controllers.GetComponentInChildren<TrafficController>(true);
            traffic.fuelTruckPrefab = Vehicle("FuelTruck", typeof(FuelTruckController));
            Tree(traffic.fuelTruckPrefab.transform, "Sprite/{FuelSign,FuelTypeSign}:SpriteRenderer", "FuelLine:ParticleSystem");
            traffic.serviceTruckPrefab = Vehicle("ServiceTruck", typeof(ServiceTruckController));
            traffic.securityCarPrefab = Vehicle("SecurityCar", typeof(SecurityCarController));
            traffic.baggageCart = Tree(Prefab("BaggageCart"), "Sprite:SpriteRenderer", "Boundary/Border/{Start,End}", "Boundary:BoundaryHandler", "Inventory",
                "AttachmentPoints/{EndAttachmentPoint,EndRotationPoint}", "AttachmentPoints/LoadingInteractionPoints/{LoadingPoint,UnloadingPoint}",
                "AttachmentPoints/LoadingInteractionPoints/LoadingPoints/{0,1}", ":TrailerController").gameObject;
            // General aviation flies the small private aircraft.
            controllers.GetComponentInChildren<AirTrafficController>(true).gaAircraftTypes = new List<Enums.AircraftType> { Enums.AircraftType.CESSNA182, Enums.AircraftType.CESSNA208 };
        }

        // A structure placed outside the terminal, one at a time on whole tiles, with its cost and build button.
        private static GameObject Outside(string name, Enums.StructureType type, Vector2 gridSize, float cost, string viewport, params string[] searchTags)
        {
            var structure = Structure<PlaceableOutside>(name, type, gridSize);
            Placement(structure, Enums.PlacementType.NonDragable, 1f, new Vector2((gridSize.x + 1f) % 2f / 2f, (gridSize.y + 1f) % 2f / 2f));
            structure.objectCost = cost;
            BuildButton(viewport, structure.gameObject, searchTags);
            return structure.gameObject;
        }

        private static GameObject FuelDepot(string name, Enums.StructureType type, Vector2 gridSize, float cost)
        {
            var depot = Structure<FuelDepotController>(name, type, gridSize, "Sprite/Signs/{FuelSign,FuelTypeSign}:SpriteRenderer", "VehicleEntryPoint", "VehicleExitPoint",
                "ParkingSpaces/{0,1}", "FuelLines/{FuelLine0,FuelLine1}:ParticleSystem", "VehiclePaths/{EntryPath0,EntryPath1,ExitPath0,ExitPath1}/{0,1}");
            float bottom = -gridSize.y / 2f;
            foreach (var (point, x, y) in new[] { ("VehicleEntryPoint", -4f, bottom - 2f), ("VehicleExitPoint", 4f, bottom - 2f),
                ("ParkingSpaces/0", -2f, 0f), ("ParkingSpaces/1", 2f, 0f), ("FuelLines/FuelLine0", -2f, 1f), ("FuelLines/FuelLine1", 2f, 1f),
                ("VehiclePaths/EntryPath0/0", -4f, bottom), ("VehiclePaths/EntryPath0/1", -2f, 0f), ("VehiclePaths/EntryPath1/0", -4f, bottom), ("VehiclePaths/EntryPath1/1", 2f, 0f),
                ("VehiclePaths/ExitPath0/0", -2f, 2f), ("VehiclePaths/ExitPath0/1", 4f, bottom), ("VehiclePaths/ExitPath1/0", 2f, 2f), ("VehiclePaths/ExitPath1/1", 4f, bottom) })
                depot.transform.Find(point).localPosition = new Vector3(x, y);
            depot.fuelTransitChunkSize = 500f;
            Placement(depot, Enums.PlacementType.NonDragable, 1f, new Vector2(0.5f, 0.5f));
            depot.objectCost = cost;
            depot.isClickable = true;
            return depot.gameObject;
        }
    }
}
