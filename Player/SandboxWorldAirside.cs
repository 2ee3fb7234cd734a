// The airside of the SandboxWorld scene: the aircraft path finder and the prefabs of the small runway (with the pieces it lays),
// the taxiway line, the small stand and the baggage conveyor belt, with the children and inspector values that placement,
// runway generation, an aircraft's approach, taxi, parking and pushback, and a bag's ride on the belts read.
using System.Collections.Generic;
using UnityEngine;

namespace AirportCEO.Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the airside prefabs, stores each one on building and adds its build-menu button.
        /// </summary>
        private static void BuildAirsidePrefabs(BuildingController building, Transform controllers)
        {
            Create("PathRequestManagerAircraft", controllers, typeof(PathFindingAircraft), typeof(PathRequestManagerAircraft));

            // Runway pieces are 20 long, with a runway taxiway node every 4 along the centre line.
            var data = Object.FindObjectOfType<DataPlaceholder>();
            // FindObjectOfType returns null when the scene holds no DataPlaceholder, and this
            // assignment then throws. The scene must hold one before this runs.
            data.runwayEndGrass = RunwayPiece("RunwayEndGrass");
            data.runwayMiddleGrass = RunwayPiece("RunwayMiddleGrass");

            building.smallRunway = Runway("SmallRunway", Enums.ThreeStepScale.Small, Enums.FoundationType.Grass, 8f, 50000f);
            BuildButton("Infrastructure", building.smallRunway, "runway");

            // The taxiway a player drags as a line of nodes 4 apart; a node can be made a holding point.
            var taxiway = Structure<TaxiwayNodeModel>("TaxiwayNode", Enums.StructureType.TaxiwayNode, new Vector2(4f, 4f), "Sprite/HoldingPoint:SpriteRenderer");
            Tree(taxiway.transform, ":TaxiwayNodeAttacher").GetComponent<TaxiwayNodeAttacher>().taxiwayNodeType = Enums.StructureType.Taxiway;
            // A drag step of 4 is the node spacing, the same 4 the runway pieces use.
            Placement(taxiway, Enums.PlacementType.LineDragable, 4f, Vector2.zero);
            building.taxiwayNode = taxiway.gameObject;
            BuildButton("Infrastructure", taxiway.gameObject, "taxiway", "node");

            building.smallStand = Stand("SmallStand", Enums.ThreeStepScale.Small, 10f, 12f, 12f, 10000f);
            BuildButton("Infrastructure", building.smallStand, "stand");
            BuildAirfieldPrefabs(building, controllers);

            // A conveyor belt tile; its node carries bags on in the direction the belt is turned (0: to the right).
            var belt = Item<ConveyorBeltModel>("ConveyorBelt", Enums.ItemType.ConveyorBelt, new Vector2(1f, 1f), Vector2.zero, "ArrowSprite/Sprite:SpriteRenderer");
            Tree(belt.transform, ":ConveyorBeltNodeAttacher,ConveyorBeltBuilder");
            // In a baggage claim area a passenger waits for a bag on either side of a belt tile.
            Points(belt, ("PassengerPoint1", 0f, 1f, Enums.PersonType.Passenger), ("PassengerPoint2", 0f, -1f, Enums.PersonType.Passenger));
            Placement(belt, Enums.PlacementType.LineDragable, 1f, Vector2.zero);
            building.conveyorBelt = belt.gameObject;
            placeablePanel.GetComponent<UpgradeButtonController>().conveyorBeltSystemButtonTransform = BuildButton("Items", belt.gameObject, "conveyor", "belt").transform;

            // A 1x2 boarding desk facing a stand to its right: the employee point behind it, the passenger point in front; passengers crowd
            // to it in a dynamic queue, as the passenger code queues for a boarding desk.
            var gate = Item<BoardingDeskController>("BoardingDesk", Enums.ItemType.BoardingDesk, new Vector2(1f, 2f), new Vector2(0.5f, 0f),
                "{BoardingCall,BoardingBeep}:AudioSource", "Sprite/BoardingLight:SpriteRenderer", "InteractionPoints/{EmployeePoint,PassengerPoint}",
                "Queue/QueueAreaTransform", "Queue/QueueAnchorPoint", "Queue:QueueController");
            var gatePoints = gate.transform.Find("InteractionPoints");
            // Index-aligned with the person types on the next line: index 0 is the employee and
            // index 1 the passenger.
            gate.interactionPoints = new List<Transform> { gatePoints.Find("EmployeePoint"), gatePoints.Find("PassengerPoint") };
            gate.interactionPointPersonTypes = new List<Enums.PersonType> { Enums.PersonType.Employee, Enums.PersonType.Passenger };
            gatePoints.Find("EmployeePoint").localPosition = new Vector3(-1.5f, 0f);
            gatePoints.Find("PassengerPoint").localPosition = new Vector3(1.5f, 0f);
            // The true flag includes inactive children, so the queue is found even while the
            // prefab's nodes are inactive.
            var gateQueue = gate.GetComponentInChildren<QueueController>(true);
            gateQueue.queueType = Enums.QueueType.Dynamic;
            gateQueue.queueAnchorPoint = gateQueue.transform.Find("QueueAnchorPoint");
            gateQueue.queueAnchorPoint.localPosition = new Vector3(-2.5f, 0f);
            gate.itemPlacementArea = Enums.ItemPlacementArea.Inside;
            gate.objectCost = 300f;
            building.boardingDesk = gate.gameObject;
            BuildButton("Items", gate.gameObject, "boarding", "desk", "gate");

            // A generic zone (open or secure); its person grid takes the zone's tag.
            var zone = Area<GenericZone>("GenericZone");
            PersonGrid(zone, "PersonGrid", new Vector2(-0.5f, -0.5f), new Vector2(0.5f, 0.5f), true);
            building.genericZone = zone.gameObject;
            // One zone prefab serves both buttons; only genericZoneType tells them apart.
            foreach (var (type, tag) in new[] { (Enums.GenericZoneType.OpenZone, "open"), (Enums.GenericZoneType.SecureZone, "secure") })
            {
                var button = BuildButton("Areas", type.ToString(), Enums.ObjectType.Zone, tag, "zone");
                button.zoneType = Enums.ZoneType.GenericZoneType;
                button.genericZoneType = type;
            }
        }

        // An east-facing runway of the given width; its points are laid out by the runway, index 0 for traffic heading east, 1 heading west.
        private static GameObject Runway(string name, Enums.ThreeStepScale size, Enums.FoundationType foundation, float width, float cost)
        {
            var runway = Structure<RunwayModel>(name, Enums.StructureType.Runway, new Vector2(20f, width), "Sprite/RunwayPieces", "MiddlePosition",
                "Points/{Spawn0,Spawn1,Takeoff0,Takeoff1,TouchDown0,TouchDown1}", "Tear/{Front,Back}");
            var points = runway.transform.Find("Points");
            // Only the index-1 points are turned 180 degrees, so they face west. The index-0
            // points keep the east heading that the arrays below rely on.
            foreach (string point in new[] { "Spawn1", "Takeoff1", "TouchDown1" })
                points.Find(point).localEulerAngles = new Vector3(0f, 0f, 180f);
            runway.aircraftSpawnPoints = new[] { points.Find("Spawn0"), points.Find("Spawn1") };
            runway.takeoffPoints = new[] { points.Find("Takeoff0"), points.Find("Takeoff1") };
            runway.touchDownZones = new[] { points.Find("TouchDown0"), points.Find("TouchDown1") };
            runway.tearFront = runway.transform.Find("Tear/Front");
            runway.tearBack = runway.transform.Find("Tear/Back");
            runway.size = size;
            runway.runwayFoundation = foundation;
            // The runway spans -160 to 160 in steps of pieceOffset. That is 320 long, sixteen
            // lengths of a 20-long piece, the same 20 as the footprint length above.
            runway.startPos = -160;
            runway.endPos = 160;
            runway.pieceOffset = 20;
            // A snap of 4 matches the node spacing of the runway pieces, so runway nodes line up
            // with dragged taxiway nodes.
            Placement(runway, Enums.PlacementType.NonDragable, 4f, Vector2.zero);
            runway.objectCost = cost;
            runway.isClickable = true;
            return runway.gameObject;
        }

        // A square stand (half its side given) entered from its taxiway connector above the centre: the aircraft parks facing down, pushes back up.
        // The small stand's points (half 10) are scaled to the size. Placed on whole tiles, its centre is half a tile off the taxiway node grid:
        // the taxiway connector is on it, and the boarding desk connector (left of the centre) lies inside a terminal built up to the stand.
        private static GameObject Stand(string name, Enums.ThreeStepScale size, float half, float connector, float deskConnector, float cost)
        {
            var stand = Structure<StandModel>(name, Enums.StructureType.AircraftStand, new Vector2(2f * half, 2f * half),
                "Sprite/GateDoor/{GateDoorPoint,GateDoorWallA,GateDoorWallB}", "Sprite/GateDoor:Animator", "Sprite/{Tear,Foundation}:SpriteRenderer", "MiddlePosition",
                "LocationPoints/AircraftParkingPath/{0,1}", "LocationPoints/{ServiceVehicleEntryPoint,ServiceTruckEntryPath/0,ServiceTruckEntryPath/1}",
                "LocationPoints/{RampAgentIdlePoints/0,RampAgentIdlePoints/1,PassengerTransitPath/0,PassengerTransitPath/1}",
                "LocationPoints/{BoardingPoint,PushbackPosition}:SpriteRenderer", "TaxiwayConnector/Indicator", "BoardingDeskConnector", "TaxiwayBuilderNodes");
            // The positions below are written for a half of 10 and multiplied by this. The small
            // stand's 10 gives 1; a half of 15 would give 1.5 and move (0, 6) to (0, 9). The
            // connectors and the door walls are not scaled.
            float scale = half / 10f;
            // The connector is given as a distance above the centre. The -0.5 on each axis moves
            // it from the stand's half-tile-off centre back onto the taxiway node grid. The small
            // stand's 12 puts it at (-0.5, 11.5), which is 1.5 beyond the top edge at 10.
            stand.transform.Find("TaxiwayConnector").localPosition = new Vector3(-0.5f, connector - 0.5f);
            // The desk connector lies deskConnector plus half a tile left of the centre. The small
            // stand's 12 gives (-12.5, -0.5), which is 2.5 beyond the left edge.
            stand.transform.Find("BoardingDeskConnector").localPosition = new Vector3(-deskConnector - 0.5f, -0.5f);
            // The aircraft comes in at (0, 6), stops at the centre (0, 0) and is pushed back to
            // (0, 8), toward the taxiway connector. The boarding point and the first passenger
            // transit point share (-8, 0), next to the gate door at (-10, 0).
            foreach (var (path, x, y) in new[] { ("LocationPoints/AircraftParkingPath/0", 0f, 6f), ("LocationPoints/AircraftParkingPath/1", 0f, 0f),
                ("LocationPoints/PushbackPosition", 0f, 8f), ("LocationPoints/BoardingPoint", -8f, 0f), ("Sprite/GateDoor", -10f, 0f),
                ("LocationPoints/ServiceVehicleEntryPoint", 10f, -10f), ("LocationPoints/ServiceTruckEntryPath/0", 8f, -6f), ("LocationPoints/ServiceTruckEntryPath/1", 5f, -2f),
                ("LocationPoints/RampAgentIdlePoints/0", 6f, 6f), ("LocationPoints/RampAgentIdlePoints/1", -6f, 6f),
                ("LocationPoints/PassengerTransitPath/0", -8f, 0f), ("LocationPoints/PassengerTransitPath/1", -4f, 0f) })
                stand.transform.Find(path).localPosition = new Vector3(scale * x, scale * y);
            // These offsets are relative to the scaled gate door, so the two walls stay one unit
            // either side of it at any stand size.
            stand.transform.Find("Sprite/GateDoor/GateDoorWallA").localPosition = new Vector3(0f, -1f);
            stand.transform.Find("Sprite/GateDoor/GateDoorWallB").localPosition = new Vector3(0f, 1f);
            stand.taxiwayConnector = stand.transform.Find("TaxiwayConnector");
            stand.taxiwayConnectorObject = stand.transform.Find("TaxiwayConnector/Indicator").gameObject;
            stand.boardingDeskConnector = stand.transform.Find("BoardingDeskConnector").gameObject;
            stand.size = size;
            // The stand is secure ground: ramp agents walk it from a door of the terminal's secure zone.
            PersonGrid(stand, "PersonGrid", new Vector2(-half, -half), new Vector2(half, half), true, "SecureZone");
            Placement(stand, Enums.PlacementType.NonDragable, 4f, new Vector2(0.5f, 0.5f));
            stand.objectCost = cost;
            stand.isClickable = true;
            return stand.gameObject;
        }

        private static GameObject RunwayPiece(string name)
        {
            var piece = Tree(Prefab(name), "RunwayLetter:SpriteRenderer", "BuilderNodes", "Nodes/{0,1,2,3,4}:TaxiwayNodeAttacher");
            for (int i = 0; i < 5; i++)
            {
                // Five nodes 4 apart, centred on the piece: i = 0 gives x = -8 and i = 4 gives x =
                // 8.
                piece.Find("Nodes/" + i).localPosition = new Vector3(4f * i - 8f, 0f);
                // These are marked as runway nodes, unlike the nodes of a dragged taxiway.
                piece.Find("Nodes/" + i).GetComponent<TaxiwayNodeAttacher>().taxiwayNodeType = Enums.StructureType.Runway;
            }
            return piece.gameObject;
        }
    }
}
