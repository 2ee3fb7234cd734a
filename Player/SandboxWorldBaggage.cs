// The baggage system of the SandboxWorld scene: the conveyor belt scanners (generic, specific), the scanning station, the cargo destroyer
// and the cargo bay, with the belt nodes, lights, points and vehicle paths their controllers look up, and their build buttons behind
// the secure conveyor belt upgrades. Belt nodes sit on whole tiles; a node's rotation is the way it carries bags (0: to the right).
using System.Linq;
using UnityEngine;

namespace AirportCEO.Player
{
    public static partial class Scenes
    {
        private static void BuildBaggagePrefabs(BuildingController building, Transform controllers)
        {
            // The path finder that plots a bag's way over the belts.
            Create("PathRequestManagerConveyorBelt", controllers, typeof(PathFindingConveyorBelt), typeof(PathRequestManagerConveyorBelt));
            var upgrades = placeablePanel.GetComponent<UpgradeButtonController>();
            // Belts run from the check-in desks inside out to the cargo bays.
            building.conveyorBelt.GetComponent<PlaceableItem>().itemPlacementArea = Enums.ItemPlacementArea.Both;

            // A 3x2 scanner: bags come in on the left of its top row, stop at the scan point and leave to the right when cleared,
            // or down through the diverted output below the scan point.
            var generic = Scanner<ConveyorBeltScannerController>("GenericBaggageScanner", Enums.ItemType.GenericConveyorBeltScanner, Enums.ConveyorBeltNodeType.Scanner);
            generic.scannerType = Enums.DeliveryContentType.Guns; // the generic scanner goes by a bag's threat level
            generic.objectCost = 5000f;
            building.genericBaggageScanner = generic.gameObject;
            upgrades.tierOneSecureConveyorBeltSystemButtonTransform = BuildButton("Items", generic.gameObject, "generic", "baggage", "scanner").transform;

            // The specific scanner diverts bags of the content shown on its sign (organics, guns, explosives, drugs, money: its variations).
            var specific = Scanner<ConveyorBeltScannerController>("SpecificBaggageScanner", Enums.ItemType.SpecificConveyorBeltScanner, Enums.ConveyorBeltNodeType.Scanner,
                "Sprite/Sign:SpriteRenderer");
            specific.scannerType = Enums.DeliveryContentType.Organics;
            specific.objectCost = 8000f;
            building.specificBaggageScanner = specific.gameObject;
            upgrades.tierTwoSecureConveyorBeltSystemButtonTransform = BuildButton("Items", specific.gameObject, "specific", "baggage", "scanner").transform;

            // The scanning station is worked by a security officer standing above its scan point.
            var station = Scanner<ConveyorBeltScanningStationController>("BaggageScanningStation", Enums.ItemType.ConveyorBeltScanningStation,
                Enums.ConveyorBeltNodeType.ScanningStation, "LocationPoints/EmployeePoint");
            station.transform.Find("LocationPoints/EmployeePoint").localPosition = new Vector3(0f, 1.5f);
            station.transform.Find("LocationPoints/EmployeePoint").localEulerAngles = new Vector3(0f, 0f, 270f);
            station.objectCost = 10000f;
            building.baggageScanningStation = station.gameObject;
            upgrades.tierThreeSecureConveyorBeltSystemButtonTransform = BuildButton("Items", station.gameObject, "baggage", "scanning", "station").transform;

            // A 2x1 destroyer: the bag enters on the left and is destroyed on the right.
            var destroyer = Item<ConveyorBeltCargoDestroyerController>("ConveyorBeltCargoDestroyer", Enums.ItemType.ConveyorBeltCargoDestroyer, new Vector2(2f, 1f),
                new Vector2(0.5f, 0f), "Sprite/Sprite:SpriteRenderer", "Sprite/DestructionEffect:ParticleSystem", "Audio/AudioSource:AudioSource",
                "Lights/DetectionLight:SpriteRenderer", "Sprite/{InputConveyorBelt,ScanPoint}:ConveyorBeltNodeAttacher");
            BeltNode(destroyer.transform, "Sprite/InputConveyorBelt", -0.5f, 0f, 0f, Enums.ConveyorBeltNodeType.OvergroundBelt);
            BeltNode(destroyer.transform, "Sprite/ScanPoint", 0.5f, 0f, 0f, Enums.ConveyorBeltNodeType.CargoDestroyer);
            destroyer.transform.Find("Lights/DetectionLight").localPosition = new Vector3(0.5f, 0f);
            destroyer.itemPlacementArea = Enums.ItemPlacementArea.Both;
            destroyer.objectCost = 3000f;
            building.conveyorBeltCargoDestroyer = destroyer.gameObject;
            upgrades.conveyorBeltCargoDestoyerTransform = BuildButton("Items", destroyer.gameObject, "cargo", "destroyer").transform;

            BuildCargoBay(building);
        }

        // A scanner prefab of the given kind with its four belt nodes and detection light.
        private static T Scanner<T>(string name, Enums.ItemType type, Enums.ConveyorBeltNodeType scanPointType, params string[] specs) where T : ConveyorBeltScannerController
        {
            var scanner = Item<T>(name, type, new Vector2(3f, 2f), new Vector2(0f, 0.5f), new[] { "Lights/DetectionLight:SpriteRenderer",
                "Sprite/{InputConveyorBelt,ScanPoint,OutputClearedConveyorBelt,OutputDivertedConveyorBelt}:ConveyorBeltNodeAttacher" }.Concat(specs).ToArray());
            BeltNode(scanner.transform, "Sprite/InputConveyorBelt", -1f, 0.5f, 0f, Enums.ConveyorBeltNodeType.OvergroundBelt);
            BeltNode(scanner.transform, "Sprite/ScanPoint", 0f, 0.5f, 0f, scanPointType);
            BeltNode(scanner.transform, "Sprite/OutputClearedConveyorBelt", 1f, 0.5f, 0f, Enums.ConveyorBeltNodeType.OvergroundBelt);
            BeltNode(scanner.transform, "Sprite/OutputDivertedConveyorBelt", 0f, -0.5f, 270f, Enums.ConveyorBeltNodeType.OvergroundBelt);
            scanner.transform.Find("Lights/DetectionLight").localPosition = new Vector3(0f, 0.5f);
            scanner.itemPlacementArea = Enums.ItemPlacementArea.Both;
            return scanner;
        }

        // A belt node of an item at (x, y), carrying bags the way rotation points.
        private static void BeltNode(Transform item, string path, float x, float y, float rotation, Enums.ConveyorBeltNodeType type)
        {
            var node = item.Find(path).GetComponent<ConveyorBeltNodeAttacher>();
            node.transform.localPosition = new Vector3(x, y);
            node.transform.localEulerAngles = new Vector3(0f, 0f, rotation);
            node.inputConveyorBeltRotation = new Vector3(0f, 0f, rotation);
            node.inputConveyorBeltNodeType = type;
        }

        // A 12x12 cargo bay outside, on the grid of the 4x4 roads. A service lane crosses its bottom row of road tiles from the road on
        // its left (RoadConnector1) to the road on its right (RoadConnector2): baggage carts are loaded on its left half and unloaded on
        // its right half. Departing bags come in on the belt end at the top left and are parked in a row of six; arriving bags are put
        // down in the row on the right and leave on the belt end at the top right. Ramp agents stand between the rows and the lane.
        private static void BuildCargoBay(BuildingController building)
        {
            var bay = Item<CargoBayController>("CargoBay", Enums.ItemType.CargoBay, new Vector2(12f, 12f), new Vector2(0.5f, 0.5f),
                "Sprite/AttachedConveyorBelts/{Input,Output}/0:ConveyorBeltNodeAttacher", "AttachedConveyorBeltNodes", "{RoadConnector1,RoadConnector2}:SpriteRenderer",
                "Lane/{0,1,2}:RoadNodeAttacher", "LocationPoints/{LoadingPoints,UnloadingPoints,EmployeePointsLoading,EmployeePointsUnloading}",
                "LocationPoints/{VehicleEntryPointLoading,VehicleEntryPointUnloading}", "LocationPoints/{VehicleEntryPathLoading,VehicleExitPathLoading,VehicleEntryPathUnloading,VehicleExitPathUnloading}");
            BeltNode(bay.transform, "Sprite/AttachedConveyorBelts/Input/0", -3.5f, 5.5f, 270f, Enums.ConveyorBeltNodeType.CargoBayDeparture);
            BeltNode(bay.transform, "Sprite/AttachedConveyorBelts/Output/0", 3.5f, 5.5f, 90f, Enums.ConveyorBeltNodeType.CargoBayArrival);
            for (int i = 0; i < 3; i++)
            {
                var lane = bay.transform.Find("Lane/" + i).GetComponent<RoadNodeAttacher>();
                lane.transform.localPosition = new Vector3(4f * i - 4f, -4f);
                lane.roadType = Enums.RoadType.ServiceRoad;
            }
            bay.transform.Find("RoadConnector1").localPosition = new Vector3(-8f, -4f);
            bay.transform.Find("RoadConnector2").localPosition = new Vector3(8f, -4f);
            var points = bay.transform.Find("LocationPoints");
            for (int i = 0; i < 6; i++)
            {
                Point(points, "LoadingPoints/" + i + "/0", i - 5.5f, 3.5f);
                Point(points, "LoadingPoints/" + i + "/1", i - 5.5f, 0.5f);
                Point(points, "UnloadingPoints/" + i + "/0", i + 0.5f, 3.5f);
                Point(points, "UnloadingPoints/" + i + "/1", i + 0.5f, 0.5f);
            }
            foreach (var (path, x, y) in new[] { ("EmployeePointsLoading/0", -4.5f, -1.5f), ("EmployeePointsLoading/1", -1.5f, -1.5f),
                ("EmployeePointsUnloading/0", 1.5f, -1.5f), ("EmployeePointsUnloading/1", 4.5f, -1.5f),
                ("VehicleEntryPointLoading", -6f, -4f), ("VehicleEntryPathLoading/0", -4f, -4f), ("VehicleEntryPathLoading/1", -1f, -4f),
                ("VehicleExitPathLoading/0", 4f, -4f), ("VehicleExitPathLoading/1", 8f, -4f),
                ("VehicleEntryPointUnloading", -6f, -4f), ("VehicleEntryPathUnloading/0", 0f, -4f), ("VehicleEntryPathUnloading/1", 5f, -4f),
                ("VehicleExitPathUnloading/0", 8f, -4f) })
                Point(points, path, x, y);
            bay.itemPlacementArea = Enums.ItemPlacementArea.Outside;
            Placement(bay, Enums.PlacementType.NonDragable, 4f, new Vector2(0.5f, 0.5f));
            bay.objectCost = 20000f;
            building.cargoBay = bay.gameObject;
            BuildButton("Items", bay.gameObject, "cargo", "baggage", "bay");
        }

        // The point at path under root (created where missing), at (x, y).
        private static void Point(Transform root, string path, float x, float y) => Node(root, path).localPosition = new Vector3(x, y);
    }
}
