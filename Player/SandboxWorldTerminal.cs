// The terminal interior and the landside of the SandboxWorld scene: floors, doors, rooms and zones, the bus stop and car drop-off,
// sidewalks and other outside structures, security stations and exits, desks, seats, bathroom, shop and cafe items, with the children,
// boundaries, interaction and queue points that placement, the rooms, the persons' activities and the vehicles read.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace AirportCEO.Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the terminal and landside prefabs, each stored on building with its build button.
        /// </summary>
        private static void BuildTerminalPrefabs(BuildingController building)
        {
            // A floor tile, dragged over the terminal; its sprite is one of the floor variations.
            var floor = Structure<PlaceableFloor>("Floor", Enums.StructureType.Floor, new Vector2(1f, 1f));
            Placement(floor, Enums.PlacementType.SquareDragable, 1f, Vector2.zero);
            floor.hasVariations = true;
            floor.objectCost = 100f;
            building.floor = floor.gameObject;
            BuildButton("Structures", floor.gameObject, "floor");

            // Doors replace the wall tiles they are placed on; the person grid under them turns walkable.
            building.smallDoor = Door("SmallDoor", Enums.ItemType.SmallDoor, 1f);
            building.mediumDoor = Door("MediumDoor", Enums.ItemType.MediumDoor, 2f);
            building.largeDoor = Door("LargeDoor", Enums.ItemType.LargeDoor, 3f);

            // BuildFurniturePrefabs looks up the shop and food room buttons that
            // BuildRoomsAndZones adds, so the rooms must be built first.
            BuildRoomsAndZones(building);
            BuildLandsidePrefabs(building);
            BuildSecurityPrefabs(building);
            BuildFurniturePrefabs(building);
        }

        private static GameObject Door(string name, Enums.ItemType type, float width)
        {
            // An even width centres the door on a tile line, hence the half-tile snap offset:
            // widths 1 and 3 get 0, width 2 gets 0.5. The cost grows with width: 200, 400 and 600.
            var door = Item<PlaceableDoor>(name, type, new Vector2(width, 1f), new Vector2(width % 2f == 0f ? 0.5f : 0f, 0f), "Sprite/Door:Animator,DoorController");
            door.affectsPassengerGrid = true;
            door.itemPlacementArea = Enums.ItemPlacementArea.Both;
            door.objectCost = 200f * width;
            // Doors cannot be selected.
            door.isClickable = false;
            BuildButton("Structures", door.gameObject, "door");
            return door.gameObject;
        }

        // A person grid area named name (its name starts with "Person") from start to end, walkable or not, tagged with a zone.
        private static void PersonGrid<T>(T placeable, string name, Vector2 start, Vector2 end, bool walkable, string zoneTag = null) where T : PlaceableObject
        {
            // Tree creates Boundary/<name> with Start and End children; Find returns the grid node
            // itself.
            var grid = Tree(placeable.transform, "Boundary/" + name + "/{Start,End}").Find("Boundary/" + name);
            grid.gameObject.layer = LayerMask.NameToLayer(walkable ? "Walkable" : "UnWalkable");
            // The tag is set only when one is given. Unity throws when assigning a tag that is not
            // defined in the project's tag list.
            if (zoneTag != null) grid.gameObject.tag = zoneTag;
            grid.Find("Start").localPosition = start;
            grid.Find("End").localPosition = end;
            // Every placeable given a person grid is marked as affecting the passenger grid.
            placeable.affectsPassengerGrid = true;
        }

        // A grid over the item's whole footprint that persons cannot walk through.
        private static T Blocking<T>(T item) where T : PlaceableObject
        {
            // The grid spans the footprint, centred on the item: a 2x1 item gets (-1, -0.5) to (1,
            // 0.5).
            PersonGrid(item, "PersonGrid", -item.objectGridSize / 2f, item.objectGridSize / 2f, false);
            return item;
        }

        // Interaction points under InteractionPoints at the given local positions, each for the given person type (Any where null).
        private static void Points(InteractionItemModel item, params (string name, float x, float y, Enums.PersonType type)[] points)
        {
            var folder = Node(item.transform, "InteractionPoints");
            // The lambda creates the nodes. ToList runs it exactly once, so each point is made
            // once and the list keeps the order given.
            item.interactionPoints = points.Select(p => { Transform t = Node(folder, p.name); t.localPosition = new Vector3(p.x, p.y); return t; }).ToList();
            // Same order as the points, so index i of both lists describes the same point.
            item.interactionPointPersonTypes = points.Select(p => p.type).ToList();
        }

        // The queue of a desk: static (queue points the player extends) or dynamic (persons gather at the anchor), anchored at (x, y) facing angle.
        private static void Queue(DeskController desk, Enums.QueueType type, float x, float y, float angle)
        {
            // The anchor angle is in degrees about z; 90 turns the anchor's x axis to point up.
            var queue = Tree(desk.transform, "Queue/QueueAreaTransform", "Queue/QueueAnchorPoint", "Queue:QueueController").Find("Queue").GetComponent<QueueController>();
            queue.queueType = type;
            queue.queueAnchorPoint = queue.transform.Find("QueueAnchorPoint");
            queue.queueAnchorPoint.localPosition = new Vector3(x, y);
            queue.queueAnchorPoint.localEulerAngles = new Vector3(0f, 0f, angle);
        }

        // An item that must stand inside a room of the given type.
        private static T InRoom<T>(T item, Enums.RoomType room) where T : PlaceableItem
        {
            // Allows this one room type only.
            item.mustBeWithinRoom = true;
            item.allowedRooms = new[] { room };
            return item;
        }

        private static void BuildRoomsAndZones(BuildingController building)
        {
            // A room is dragged over the terminal like a zone.
            var room = Area<PlaceableRoom>("Room", "OverlayLight:SpriteRenderer", "Audio:AudioSource", "Canvas:RectTransform,Canvas", "Canvas/{Sign}:Image", "Canvas/RoomText:Text");
            room.audioSource = room.transform.Find("Audio").GetComponent<AudioSource>();
            room.roomSpriteRenderer = room.transform.Find("Sprite").GetComponent<SpriteRenderer>();
            room.overlayLightImage = room.transform.Find("OverlayLight").GetComponent<SpriteRenderer>();
            room.signImage = room.transform.Find("Canvas/Sign").GetComponent<Image>();
            room.roomText = room.transform.Find("Canvas/RoomText").GetComponent<Text>();
            // The cast holds because the spec put a RectTransform on the Canvas node; otherwise it
            // throws InvalidCastException.
            room.rectTransform = (RectTransform)room.transform.Find("Canvas");
            room.objectType = Enums.ObjectType.Room;
            room.isClickable = true;
            building.room = room.gameObject;
            var upgrades = placeablePanel.GetComponent<UpgradeButtonController>();
            // ToDictionary runs the lambda at once, making the six room buttons in this order; a
            // repeated room type would throw.
            var roomButtons = new[] { (Enums.RoomType.Bathroom, "bathroom"), (Enums.RoomType.StaffRoom, "staff"), (Enums.RoomType.PriorityRoom, "priority"),
                (Enums.RoomType.ShopRoom, "shop"), (Enums.RoomType.FoodRoom, "food"), (Enums.RoomType.DomesticBaggageClaimArea, "baggage") }
                .ToDictionary(r => r.Item1, r =>
                {
                    var button = BuildButton("Areas", r.Item1.ToString(), Enums.ObjectType.Room, r.Item2, "room");
                    button.roomType = r.Item1;
                    return button.transform;
                });
            // Of the room buttons, only the baggage claim one goes to the upgrade controller.
            upgrades.baggageClaimAreaTransform = roomButtons[Enums.RoomType.DomesticBaggageClaimArea];

            // A specific zone (staff, priority), dragged like the generic zones; its grid tag gives the tiles their zone.
            var zone = Area<SpecificZone>("SpecificZone");
            PersonGrid(zone, "PersonGrid", new Vector2(-0.5f, -0.5f), new Vector2(0.5f, 0.5f), true);
            zone.objectType = Enums.ObjectType.Zone;
            building.specificZone = zone.gameObject;
            foreach (var (type, tag) in new[] { (Enums.SpecificZoneType.StaffZone, "staff"), (Enums.SpecificZoneType.PriorityZone, "priority") })
            {
                var button = BuildButton("Areas", type.ToString(), Enums.ObjectType.Zone, tag, "zone");
                button.zoneType = Enums.ZoneType.SpecificZoneType;
                button.specificZoneType = type;
            }
        }

        // A transit structure 16 long and 7 deep (or as given) that vehicles drive through along `along`: in at the entry point, parked at the middle,
        // out at the far end; persons get off and wait on the kerb to the left of the lane, which is walkable.
        private static GameObject TransitStructure<T>(string name, Enums.StructureType type, Vector2 along, string zoneTag = null) where T : TransitStructureController
        {
            // side is along turned a quarter turn anticlockwise: along = up (0, 1) gives side =
            // (-1, 0), the left of the lane.
            Vector2 side = new Vector2(-along.y, along.x);
            // The 16 runs along the lane: a horizontal lane gets 16x7, a vertical one such as
            // Vector2.up gets 7x16.
            var site = Structure<T>(name, type, along.x != 0f ? new Vector2(16f, 7f) : new Vector2(7f, 16f),
                "LocationPoints/{PersonDeboardingPoint,PersonAssemblyPoint,PersonBoardingPoint,VehicleEntryPoint}",
                "LocationPoints/VehicleEntryPath/{0,1}", "LocationPoints/VehicleExitPath/{0,1}");
            var points = site.transform.Find("LocationPoints");
            // The heading in degrees: up gives 90 and right gives 0.
            var heading = new Vector3(0f, 0f, Mathf.Atan2(along.y, along.x) * Mathf.Rad2Deg);
            // For along = up, vehicles enter at (0, -8), follow the entry path through (0, -4) to
            // (0, 0), and leave by (0, 4) and (0, 8). Persons get off and board at (-2, 0) and
            // assemble at (-2.5, 0).
            foreach (var (point, offset) in new[] { ("VehicleEntryPoint", -8f * along), ("VehicleEntryPath/0", -4f * along), ("VehicleEntryPath/1", Vector2.zero),
                ("VehicleExitPath/0", 4f * along), ("VehicleExitPath/1", 8f * along), ("PersonDeboardingPoint", 2f * side), ("PersonAssemblyPoint", 2.5f * side),
                ("PersonBoardingPoint", 2f * side) })
            {
                points.Find(point).localPosition = offset;
                points.Find(point).localEulerAngles = heading;
            }
            // For along = up, the walkable band runs from (-1, -8) to (-3.5, 8). It reaches from
            // one unit left of the lane centre out to the left edge of the 7-wide footprint, along
            // the whole 16.
            PersonGrid(site, "PersonGrid", -8f * along + side, 8f * along + 3.5f * side, true, zoneTag);
            return site.gameObject;
        }

        private static void BuildLandsidePrefabs(BuildingController building)
        {
            // The bus stop and car drop-off lie beside the north-south road, their lane running north.
            foreach (var (type, tag) in new[] { (Enums.StructureType.BusStop, "bus"), (Enums.StructureType.CarDropOff, "car") })
            {
                // Both stops share the northward lane and the open zone tag on their kerb.
                var stop = type == Enums.StructureType.BusStop ? TransitStructure<BusStopController>("BusStop", type, Vector2.up, "OpenZone")
                    : TransitStructure<CarDropOffController>("CarDropOff", type, Vector2.up, "OpenZone");
                var structure = stop.GetComponent<PlaceableStructure>();
                // The 16-long side is even, so the snap is shifted half a tile along it; the odd 7
                // gets no shift.
                Placement(structure, Enums.PlacementType.NonDragable, 1f, new Vector2(0f, 0.5f));
                structure.isClickable = true;
                structure.objectCost = 2000f;
                if (type == Enums.StructureType.BusStop) building.busStop = stop; else building.carDropOff = stop;
                BuildButton("Infrastructure", stop, tag, "stop", "transit");
            }

            var sidewalk = Structure<PlaceableOutside>("SideWalk", Enums.StructureType.SideWalk, new Vector2(1f, 1f));
            PersonGrid(sidewalk, "PersonGrid", new Vector2(-0.5f, -0.5f), new Vector2(0.5f, 0.5f), true, "OpenZone");
            Placement(sidewalk, Enums.PlacementType.SquareDragable, 1f, Vector2.zero);
            sidewalk.objectCost = 100f;
            building.sidewalk = sidewalk.gameObject;
            BuildButton("Infrastructure", sidewalk.gameObject, "sidewalk");

            var crosswalk = Structure<PlaceableCrosswalk>("Crosswalk", Enums.StructureType.Crosswalk, new Vector2(4f, 4f));
            PersonGrid(crosswalk, "PersonGrid", new Vector2(-2f, -2f), new Vector2(2f, 2f), true, "OpenZone");
            Placement(crosswalk, Enums.PlacementType.NonDragable, 4f, new Vector2(0.5f, 0.5f));
            building.crosswalk = crosswalk.gameObject;
            BuildButton("Infrastructure", crosswalk.gameObject, "crosswalk");

            // The service road is the road's twin that only service vehicles use.
            var serviceRoad = Structure<PlaceableRoad>("ServiceRoad", Enums.StructureType.Road, new Vector2(4f, 4f), "Sprite/Foundation:SpriteRenderer");
            // The road type is set both on the node attacher and on the road itself.
            Tree(serviceRoad.transform, ":RoadNodeAttacher,RoadBuilder").GetComponent<RoadNodeAttacher>().roadType = Enums.RoadType.ServiceRoad;
            serviceRoad.roadType = Enums.RoadType.ServiceRoad;
            serviceRoad.affectsRoadNodes = true;
            Placement(serviceRoad, Enums.PlacementType.SquareDragable, 4f, new Vector2(0.5f, 0.5f));
            building.serviceRoad = serviceRoad.gameObject;
            BuildButton("Infrastructure", serviceRoad.gameObject, "service", "road");

            // A gate between the road and a service road: cars come in on one side and leave on the other.
            var checkPoint = Structure<CheckPointGateController>("RoadCheckPoint", Enums.StructureType.RoadCheckPoint, new Vector2(4f, 4f), "Sprite/Gate:Animator",
                "LocationPoints/{NormalRoadEntryPoint,ServiceRoadExitPoint,ServiceRoadEntryPoint,NormalRoadExitPoint}");
            var gatePoints = checkPoint.transform.Find("LocationPoints");
            checkPoint.normalRoadEntryPoint = gatePoints.Find("NormalRoadEntryPoint");
            checkPoint.serviceRoadExitPoint = gatePoints.Find("ServiceRoadExitPoint");
            checkPoint.serviceRoadEntryPoint = gatePoints.Find("ServiceRoadEntryPoint");
            checkPoint.normalRoadExitPoint = gatePoints.Find("NormalRoadExitPoint");
            // The normal road lies at the bottom and the service road at the top. Inbound runs up
            // the left column (x = -1), from the normal road entry to the service road exit.
            // Outbound runs down the right column (x = 1), from the service road entry to the
            // normal road exit.
            checkPoint.normalRoadEntryPoint.localPosition = new Vector3(-1f, -2f);
            checkPoint.serviceRoadExitPoint.localPosition = new Vector3(-1f, 2f);
            checkPoint.serviceRoadEntryPoint.localPosition = new Vector3(1f, 2f);
            checkPoint.normalRoadExitPoint.localPosition = new Vector3(1f, -2f);
            checkPoint.animator = checkPoint.transform.Find("Sprite/Gate").GetComponent<Animator>();
            Placement(checkPoint, Enums.PlacementType.NonDragable, 4f, new Vector2(0.5f, 0.5f));
            building.roadCheckPoint = checkPoint.gameObject;
            BuildButton("Infrastructure", checkPoint.gameObject, "checkpoint", "gate");

            // Dragged out tile by tile; each tile blocks the person grid under it.
            var fence = Blocking(Structure<PlaceableOutside>("Fence", Enums.StructureType.Fence, new Vector2(1f, 1f)));
            Placement(fence, Enums.PlacementType.LineDragable, 1f, Vector2.zero);
            fence.objectCost = 100f;
            building.fence = fence.gameObject;
            BuildButton("Infrastructure", fence.gameObject, "fence");

            // A light pole, lit at night by the light controller.
            var pole = Blocking(Structure<PlaceableOutside>("LightPole", Enums.StructureType.LightPole, new Vector2(1f, 1f), "Lights/Light:Light"));
            Placement(pole, Enums.PlacementType.NonDragable, 1f, Vector2.zero);
            pole.hasLights = true;
            pole.objectCost = 200f;
            building.lightPole = pole.gameObject;
            BuildButton("Infrastructure", pole.gameObject, "light", "pole");

            // A 3x1 shelter placed outside that blocks the grid under it and cannot be selected.
            var shelter = Blocking(Item<PlaceableItem>("BusShelter", Enums.ItemType.BusShelter, new Vector2(3f, 1f), Vector2.zero));
            shelter.itemPlacementArea = Enums.ItemPlacementArea.Outside;
            shelter.isClickable = false;
            building.busShelter = shelter.gameObject;
            BuildButton("Items", shelter.gameObject, "bus", "shelter");
        }

        private static void BuildSecurityPrefabs(BuildingController building)
        {
            // A security station 3 wide and 4 deep that passengers cross upwards, from the open zone below into the secure zone above:
            // they drop their bags on the x-ray belt at the left, walk through the metal detector in the middle and pick the bags up at the top.
            // The officers stand at the right; the top row is the secure zone.
            foreach (var (name, type) in new[] { ("SmallSecurityStation", Enums.ItemType.SmallSecurityStation), ("SecurityStation", Enums.ItemType.SecurityStation) })
            {
                var station = Item<SecurityStationController>(name, type, new Vector2(3f, 4f), new Vector2(0f, 0.5f), "Audio:AudioSource",
                    "Sprite/MetalDetectorSprites/Lights/{DetectionLight,GoStopLight}:SpriteRenderer", "Sprite/XRaySprites/Lights/DetectionLight:SpriteRenderer",
                    "Sprite/XRaySprites/ConveyorBelt/Belt:Animator", "Indicator/{Circle,Arrow}:SpriteRenderer", "Connectors/{Start,End}",
                    "InteractionPoints/{XRaySystemPersonAssetDropPoint,XRaySystemPersonAssetPickupPoint,XRaySystemAssetStartPoint,XRaySystemScanningPoint,XRaySystemAssetEndPoint,XRaySystemOpenExitPoint,XRaySystemSecureExitPoint}",
                    "InteractionPoints/{MetalDetectorEmployeeSearchPoint,MetalDetectorPassengerSearchPoint,MetalDetectorExitPoint,MetalDetectorDetectionPoint,MetalDetectorEntryPoint}");
                // The small station has only the operator. The full one adds a helper, a searcher
                // and a metal detector point, all in the right column at x = 1 with the officers.
                var employees = type == Enums.ItemType.SmallSecurityStation ? new[] { ("OperatorPoint", 1f, 0f) }
                    : new[] { ("OperatorPoint", 1f, 0f), ("HelperPoint", 1f, 1f), ("SearcherPoint", 1f, -1f), ("MetalDetectorPoint", 1f, -0.5f) };
                // These employee points are the station's interaction points; the x-ray and metal
                // detector points below are positioned but not in that list.
                Points(station, employees.Select(p => (p.Item1, p.Item2, p.Item3, Enums.PersonType.Employee)).ToArray());
                var points = station.transform.Find("InteractionPoints");
                // A bag goes drop (0, -1.5), belt start (-1, -1.5), scan (-1, 0), belt end (-1,
                // 1.5), pickup (0, 1.5). The passenger walks the middle column from (0, -0.5)
                // through (0, 0) to (0, 0.5). All points face 90 degrees, up.
                foreach (var (point, x, y) in new[] { ("XRaySystemPersonAssetDropPoint", 0f, -1.5f), ("XRaySystemAssetStartPoint", -1f, -1.5f), ("XRaySystemScanningPoint", -1f, 0f),
                    ("XRaySystemAssetEndPoint", -1f, 1.5f), ("XRaySystemPersonAssetPickupPoint", 0f, 1.5f), ("XRaySystemOpenExitPoint", 0f, -2.5f), ("XRaySystemSecureExitPoint", 0f, 2.5f),
                    ("MetalDetectorEntryPoint", 0f, -0.5f), ("MetalDetectorDetectionPoint", 0f, 0f), ("MetalDetectorExitPoint", 0f, 0.5f),
                    ("MetalDetectorPassengerSearchPoint", 0.5f, 0.5f), ("MetalDetectorEmployeeSearchPoint", 1f, 0.5f) })
                {
                    points.Find(point).localPosition = new Vector3(x, y);
                    points.Find(point).localEulerAngles = new Vector3(0f, 0f, 90f);
                }
                // The bottom row must lie outside the secure zone.
                station.connectorTransform = new[] { station.transform.Find("Connectors/Start"), station.transform.Find("Connectors/End") };
                // Start sits at the bottom-left corner (-1.5, -2) and End at (1.5, -1), so the
                // pair spans the bottom row.
                station.connectorTransform[0].localPosition = new Vector3(-1.5f, -2f);
                station.connectorTransform[1].localPosition = new Vector3(1.5f, -1f);
                station.circleIndicator = station.transform.Find("Indicator/Circle").GetComponent<SpriteRenderer>();
                station.directionArrows = new[] { station.transform.Find("Indicator/Arrow").GetComponent<SpriteRenderer>() };
                // Only the top row, y 1 to 2, is walkable secure ground. The left column under the
                // x-ray belt, from y -2 to 1, cannot be walked.
                PersonGrid(station, "PersonGrid", new Vector2(-1.5f, 1f), new Vector2(1.5f, 2f), true, "SecureZone");
                PersonGrid(station, "PersonGridBelt", new Vector2(-1.5f, -2f), new Vector2(-0.5f, 1f), false);
                // The queue anchor shares (0, -2.5) with the open exit point, half a tile below
                // the station.
                Queue(station, Enums.QueueType.Static, 0f, -2.5f, 90f);
                station.itemPlacementArea = Enums.ItemPlacementArea.Inside;
                station.objectCost = type == Enums.ItemType.SmallSecurityStation ? 500f : 900f;
                if (type == Enums.ItemType.SmallSecurityStation) building.smallSecurityStation = station.gameObject; else building.securityStation = station.gameObject;
                BuildButton("Items", station.gameObject, "security", "station");
            }

            // A one-way exit from the secure zone above to the open zone below: a lane per tile of width, entered at the top, left at the bottom.
            foreach (var (name, type, lanes) in new[] { ("BasicSecurityAreaExit", Enums.ItemType.BasicSecurityAreaExit, 1), ("AdvancedSecurityAreaExit", Enums.ItemType.AdvancedSecurityAreaExit, 2) })
            {
                // A two-lane exit is two wide, so its snap is shifted half a tile.
                var exit = Blocking(Item<SecurityAreaExitController>(name, type, new Vector2(lanes, 1f), new Vector2(lanes % 2 == 0 ? 0.5f : 0f, 0f)));
                var folder = Node(exit.transform, "LanePoints");
                exit.entryPoints = new List<Transform>();
                exit.exitPoints = new List<Transform>();
                for (int lane = 0; lane < lanes; lane++)
                {
                    // Lanes are centred on the item: one lane sits at x = 0, two at x = -0.5 and
                    // 0.5. The entry is one unit above and the exit one unit below, both facing
                    // -90 degrees, down.
                    float x = lane - (lanes - 1) / 2f;
                    Transform entry = Node(folder, "Entry" + lane), leave = Node(folder, "Exit" + lane);
                    entry.localPosition = new Vector3(x, 1f);
                    entry.localEulerAngles = leave.localEulerAngles = new Vector3(0f, 0f, -90f);
                    leave.localPosition = new Vector3(x, -1f);
                    exit.entryPoints.Add(entry);
                    exit.exitPoints.Add(leave);
                }
                exit.itemPlacementArea = Enums.ItemPlacementArea.Inside;
                // 300 per lane: 300 for basic, 600 for advanced.
                exit.objectCost = 300f * lanes;
                if (lanes == 1) building.basicSecurityAreaExit = exit.gameObject; else building.advancedSecurityAreaExit = exit.gameObject;
                BuildButton("Items", exit.gameObject, "security", "exit");
            }
        }

        private static void BuildFurniturePrefabs(BuildingController building)
        {
            const Enums.PersonType passenger = Enums.PersonType.Passenger, employee = Enums.PersonType.Employee, any = Enums.PersonType.Any;

            // The information desk: an agent behind it, a passenger in front and a queue below.
            var information = Blocking(Item<InformationDeskController>("InformationDesk", Enums.ItemType.InformationDesk, new Vector2(2f, 1f), new Vector2(0.5f, 0f)));
            Points(information, ("EmployeePoint", 0f, 1f, employee), ("PassengerPoint", 0f, -1f, passenger));
            Queue(information, Enums.QueueType.Static, 0.5f, -2f, 90f);
            information.itemPlacementArea = Enums.ItemPlacementArea.Inside;
            information.objectCost = 300f;
            building.informationDesk = information.gameObject;
            BuildButton("Items", information.gameObject, "information", "desk");

            // Seats: persons sit on each seat point facing it, after walking up to the tile in front.
            building.gateSeating = Seat("GateSeating", Enums.ItemType.GateSeating, 3, passenger, 200f, "gate", "seating");
            // Any person type may sit on a sofa or armchair; gate seats take only passengers and
            // the office desk only employees.
            building.sofa = Seat("Sofa", Enums.ItemType.Sofa, 2, any, 200f, "sofa");
            building.armchair = Seat("Armchair", Enums.ItemType.Armchair, 1, any, 100f, "armchair");
            building.officeDesk = Seat("OfficeDesk", Enums.ItemType.OfficeDesk, 1, employee, 200f, "office", "desk");

            building.smallTable = Furniture<PlaceableItem>("SmallTable", Enums.ItemType.SmallTable, new Vector2(1f, 1f), 100f, "table").gameObject;
            building.smallPlant = Furniture<PlaceableItem>("SmallPlant", Enums.ItemType.SmallPlant, new Vector2(1f, 1f), 100f, "plant").gameObject;
            building.largePlant = Furniture<PlaceableItem>("LargePlant", Enums.ItemType.LargePlant, new Vector2(2f, 2f), 200f, "plant").gameObject;
            building.trashcan = Furniture<PlaceableItem>("Trashcan", Enums.ItemType.Trashcan, new Vector2(1f, 1f), 100f, "trash").gameObject;
            // Overrides the Inside that Furniture sets, so these four may stand inside or outside.
            foreach (var item in new[] { building.smallTable, building.smallPlant, building.largePlant, building.trashcan })
                item.GetComponent<PlaceableItem>().itemPlacementArea = Enums.ItemPlacementArea.Both;

            // Screens that passengers read standing in front of them.
            var screens = Furniture<InteractionItemModel>("AirportScreens", Enums.ItemType.AirportScreens, new Vector2(2f, 1f), 300f, "screens", "information");
            Points(screens, ("PassengerPoint", 0f, -1f, passenger));
            building.airportScreens = screens.gameObject;

            // The bathroom: a toilet cubicle entered from the tile below it (the second point is its seat), a sink and a urinal used from below.
            var toilet = InRoom(Furniture<InteractionItemModel>("Toilet", Enums.ItemType.Toilet, new Vector2(1f, 1f), 200f, "toilet", "bathroom"), Enums.RoomType.Bathroom);
            Points(toilet, ("EntryPoint", 0f, -1f, passenger), ("SeatPoint", 0f, 0f, passenger));
            toilet.interactionPointPersonTypes.RemoveAt(1);
            building.toilet = toilet.gameObject;
            var sink = InRoom(Furniture<InteractionItemModel>("Sink", Enums.ItemType.Sink, new Vector2(1f, 1f), 200f, "sink", "bathroom"), Enums.RoomType.Bathroom);
            Points(sink, ("PassengerPoint", 0f, -1f, passenger));
            building.sink = sink.gameObject;
            var urinal = InRoom(Furniture<InteractionItemModel>("Urinal", Enums.ItemType.Urinal, new Vector2(1f, 1f), 200f, "urinal", "bathroom"), Enums.RoomType.Bathroom);
            Points(urinal, ("PassengerPoint", 0f, -1f, passenger));
            building.urinal = urinal.gameObject;

            // Shops and cafes: a counter with a clerk behind it and customers gathering in front; shelves show the products on their points;
            // the cafe staff fetch from the fridge and prepare at the work bench.
            var shopCounter = Counter("ShopCounter", Enums.ItemType.ShopCounter, Enums.RoomType.ShopRoom, "shop", "counter");
            var cafeCounter = Counter("CafeCounter", Enums.ItemType.CafeCounter, Enums.RoomType.FoodRoom, "cafe", "counter");
            building.shopCounter = shopCounter;
            building.cafeCounter = cafeCounter;
            var shelves = new[] { ("SmallShelf", Enums.ItemType.SmallShelf, 1), ("MediumShelf", Enums.ItemType.MediumShelf, 2), ("LargeShelf", Enums.ItemType.LargeShelf, 3) }
                .Select(s =>
                {
                    var shelf = InRoom(Furniture<InteractionItemModel>(s.Item1, s.Item2, new Vector2(s.Item3, 1f), 100f * s.Item3, "shelf", "shop"), Enums.RoomType.ShopRoom);
                    // Product points are centred below the shelf: a 3-wide shelf gets x = -1, 0, 1
                    // and a 2-wide one gets -0.5 and 0.5.
                    Points(shelf, Enumerable.Range(0, s.Item3).Select(i => ("ProductPoint" + i, i - (s.Item3 - 1) / 2f, -1f, passenger)).ToArray());
                    // Each product point gets a sprite renderer for the product it shows.
                    foreach (Transform point in shelf.interactionPoints) point.gameObject.AddComponent<SpriteRenderer>();
                    return shelf.gameObject;
                }).ToArray();
            (building.smallShelf, building.mediumShelf, building.largeShelf) = (shelves[0], shelves[1], shelves[2]);
            var fridge = InRoom(Furniture<InteractionItemModel>("CafeFridge", Enums.ItemType.CafeFridge, new Vector2(1f, 1f), 300f, "cafe", "fridge"), Enums.RoomType.FoodRoom);
            Points(fridge, ("EmployeePoint", 0f, -1f, employee));
            building.cafeFridge = fridge.gameObject;
            var bench = InRoom(Furniture<InteractionItemModel>("CafeWorkBench", Enums.ItemType.CafeWorkBench, new Vector2(2f, 1f), 300f, "cafe", "bench"), Enums.RoomType.FoodRoom);
            Points(bench, ("EmployeePoint", 0f, -1f, employee));
            building.cafeWorkBench = bench.gameObject;
            var upgrades = placeablePanel.GetComponent<UpgradeButtonController>();
            // Finds an item's button under ItemsViewport by its prefab's objectName plus "Button";
            // Find returns null if there is no such button.
            Transform ButtonOf(GameObject prefab) => placeablePanel.Find("ItemsViewport/" + prefab.GetComponent<PlaceableObject>().objectName + "Button");
            // Order: the shop room button, then the counter, then the small, medium and large
            // shelves.
            upgrades.shopButtonTransforms = new[] { placeablePanel.Find("AreasViewport/ShopRoomButton") }.Concat(new[] { shopCounter }.Concat(shelves).Select(ButtonOf)).ToArray();
            upgrades.foodButtonTransforms = new[] { placeablePanel.Find("AreasViewport/FoodRoomButton") }.Concat(new[] { cafeCounter, fridge.gameObject, bench.gameObject }.Select(ButtonOf)).ToArray();

            // A walkway persons step on at either end; it does not block the grid.
            var walkway = Item<PlaceableItem>("MovingWalkway", Enums.ItemType.MovingWalkway, new Vector2(1f, 4f), new Vector2(0f, 0.5f));
            walkway.itemPlacementArea = Enums.ItemPlacementArea.Inside;
            walkway.objectCost = 800f;
            walkway.isClickable = false;
            building.movingWalkway = walkway.gameObject;
            BuildButton("Items", walkway.gameObject, "moving", "walkway");
        }

        // A blocking item placed inside, with its cost and build button.
        private static T Furniture<T>(string name, Enums.ItemType type, Vector2 size, float cost, params string[] searchTags) where T : PlaceableItem
        {
            // An even side gets a half-tile snap offset so the item's edges fall on tile lines:
            // 2x1 gives (0.5, 0), 2x2 gives (0.5, 0.5), 1x1 gives none.
            var item = Blocking(Item<T>(name, type, size, new Vector2(size.x % 2f == 0f ? 0.5f : 0f, size.y % 2f == 0f ? 0.5f : 0f)));
            item.itemPlacementArea = Enums.ItemPlacementArea.Inside;
            item.objectCost = cost;
            // Callers that need selection, such as Counter, switch clicking back on.
            item.isClickable = false;
            // Each use wears it a little dirtier; a janitor is called once it is half dirty.
            item.cleanlinessReductionRate = 0.1f;
            BuildButton("Items", item.gameObject, searchTags);
            return item;
        }

        // A row of seats facing down; each seat point is taken by one person of the given type.
        private static GameObject Seat(string name, Enums.ItemType type, int seats, Enums.PersonType personType, float cost, params string[] searchTags)
        {
            var seat = Furniture<InteractionItemModel>(name, type, new Vector2(seats, 1f), cost, searchTags);
            // Seat points are centred on the row: 3 seats sit at x = -1, 0, 1 and 2 seats at -0.5
            // and 0.5.
            Points(seat, Enumerable.Range(0, seats).Select(i => ("SeatPoint" + i, i - (seats - 1) / 2f, 0f, personType)).ToArray());
            // -90 degrees turns each seat point to face down.
            foreach (Transform point in seat.interactionPoints) point.localEulerAngles = new Vector3(0f, 0f, -90f);
            seat.entryDirection = Enums.InteractionItemEntryType.Front;
            return seat.gameObject;
        }

        // A counter 2 wide inside its room: the clerk behind, customers gathering in front.
        private static GameObject Counter(string name, Enums.ItemType type, Enums.RoomType room, params string[] searchTags)
        {
            // A 2x1 blocking item costing 400. Furniture leaves it unclickable, so clicking is
            // turned back on below.
            var counter = InRoom(Furniture<DeskController>(name, type, new Vector2(2f, 1f), 400f, searchTags), room);
            Points(counter, ("EmployeePoint", 0f, 1f, Enums.PersonType.Employee), ("CustomerPoint", 0f, -1f, Enums.PersonType.Passenger));
            // The dynamic queue gathers at (0.5, -2), below the customer point at (0, -1), facing
            // up.
            Queue(counter, Enums.QueueType.Dynamic, 0.5f, -2f, 90f);
            counter.isClickable = true;
            return counter.gameObject;
        }
    }
}
