// The build menu's prefabs of the SandboxWorld scene: the terminal foundation and walls, the check-in desk with its queue point,
// with the children and inspector values that the placement, construction and interaction code reads, and the message panel placement shows.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace AirportCEO.Player
{
    public static partial class Scenes
    {
        private static void BuildFoundationWallAndDeskPrefabs(BuildingController building)
        {
            var foundation = Structure<PlaceableTerminal>("TerminalFoundation", Enums.StructureType.TerminalFoundation, new Vector2(4f, 4f),
                "Sprite/{ConsolidatedMesh,ConsolidatedTopRight,ConsolidatedBottomRight,ConsolidatedBottomLeft,ConsolidatedTopLeft}:MeshRenderer");
            for (int i = 0; i < 16; i++)
                Tree(foundation.transform, "Sprite/Floors/" + i + ":SpriteRenderer").Find("Sprite/Floors/" + i).localPosition = new Vector3(i % 4 - 1.5f, 1.5f - i / 4);
            Placement(foundation, Enums.PlacementType.SquareDragable, 4f, new Vector2(0.5f, 0.5f));
            foundation.affectsPassengerGrid = true;
            foundation.objectCost = 2000f;
            building.terminalFoundation = foundation.gameObject;
            BuildButton("Structures", foundation.gameObject, "terminal", "foundation");

            // A wall blocks the person grid under it.
            var wall = Structure<PlaceableWall>("TerminalWall", Enums.StructureType.TerminalWall, new Vector2(1f, 1f), "Boundary/PersonGrid/{Start,End}", ":GenericBuilder");
            var wallGrid = wall.transform.Find("Boundary/PersonGrid");
            // NameToLayer returns -1 for a name that is not defined among the project's layers.
            wallGrid.gameObject.layer = LayerMask.NameToLayer("UnWalkable");
            wallGrid.Find("Start").localPosition = new Vector3(-0.5f, -0.5f);
            wallGrid.Find("End").localPosition = new Vector3(0.5f, 0.5f);
            Placement(wall, Enums.PlacementType.LineDragable, 1f, Vector2.zero);
            wall.affectsPassengerGrid = true;
            var wallBuilder = wall.GetComponent<GenericBuilder>();
            wallBuilder.structureType = Enums.StructureType.TerminalWall;
            // The builder offset of 1 matches the wall's snap size of 1.
            wallBuilder.offset = 1f;
            wallBuilder.enableBuilder = true;
            building.terminalWall = wall.gameObject;
            BuildButton("Structures", wall.gameObject, "terminal", "wall");

            var queuePoint = Item<QueuePointModel>("QueuePoint", Enums.ItemType.QueuePoint, new Vector2(1f, 1f), Vector2.zero, "Sprite/DirectionArrow:SpriteRenderer", "QueueOverlay:SpriteRenderer");
            queuePoint.sprite = queuePoint.transform.Find("Sprite").GetComponent<SpriteRenderer>();
            queuePoint.directionArrow = queuePoint.transform.Find("Sprite/DirectionArrow").GetComponent<SpriteRenderer>();
            building.queuePoint = queuePoint.gameObject;
            BuildButton("Items", queuePoint.gameObject, "queue");

            // A 4x2 desk: two employee points behind it, two passenger points (with their bag drops and belts) in front, the queue starting below.
            var desk = Item<CheckInDeskController>("CheckInDesk", Enums.ItemType.CheckInDesk, new Vector2(4f, 2f), new Vector2(0.5f, 0.5f),
                "Sprite/Belts/{Right,Left}/BagSpawnPoint", "InteractionPoints/{EmployeePoint1,EmployeePoint2,PassengerPoint1,PassengerPoint2,PassengerBagDropPoint1,PassengerBagDropPoint2}",
                "AttachedBaggageNodes/{OutputNodeA,OutputNodeB}:ConveyorBeltNodeAttacher", "Queue/QueueAreaTransform", "Queue/QueueAnchorPoint", "Queue:QueueController");
            var points = desk.transform.Find("InteractionPoints");
            // Only these four are interaction points, in the order of the person types on the next
            // line. The bag drop points are placed but not listed.
            desk.interactionPoints = new[] { "EmployeePoint1", "EmployeePoint2", "PassengerPoint1", "PassengerPoint2" }.Select(name => points.Find(name)).ToList();
            desk.interactionPointPersonTypes = new List<Enums.PersonType> { Enums.PersonType.Employee, Enums.PersonType.Employee, Enums.PersonType.Passenger, Enums.PersonType.Passenger };
            // Employees stand 1.5 behind the centre and passengers 1.5 in front. Each bag drop is
            // half a tile nearer the desk than its passenger.
            foreach (var (name, x, y) in new[] { ("EmployeePoint1", 1f, 1.5f), ("EmployeePoint2", -1f, 1.5f), ("PassengerPoint1", 1f, -1.5f), ("PassengerPoint2", -1f, -1.5f),
                ("PassengerBagDropPoint1", 1f, -1f), ("PassengerBagDropPoint2", -1f, -1f) })
                points.Find(name).localPosition = new Vector3(x, y);
            desk.transform.Find("Sprite/Belts/Right").localPosition = new Vector3(1f, 0f);
            desk.transform.Find("Sprite/Belts/Left").localPosition = new Vector3(-1f, 0f);
            // Each belt end sits half a tile past the desk's side edge at x = ±2, one half-row
            // above the centre.
            desk.transform.Find("AttachedBaggageNodes/OutputNodeA").localPosition = new Vector3(2.5f, 0.5f);
            // The left belt end leads away from the desk, to the west.
            Transform leftEnd = desk.transform.Find("AttachedBaggageNodes/OutputNodeB");
            leftEnd.localPosition = new Vector3(-2.5f, 0.5f);
            // The chained assignment gives the node's rotation and the belt input rotation the
            // same 180 degrees.
            leftEnd.localEulerAngles = leftEnd.GetComponent<ConveyorBeltNodeAttacher>().inputConveyorBeltRotation = new Vector3(0f, 0f, 180f);
            var queue = desk.GetComponentInChildren<QueueController>(true);
            queue.queueType = Enums.QueueType.Static;
            queue.queueAnchorPoint = queue.transform.Find("QueueAnchorPoint");
            // The queue starts below the desk and is turned 90 degrees, pointing up toward it.
            queue.queueAnchorPoint.localPosition = new Vector3(0.5f, -2.5f);
            queue.queueAnchorPoint.localEulerAngles = new Vector3(0f, 0f, 90f);
            desk.itemPlacementArea = Enums.ItemPlacementArea.Inside;
            desk.objectCost = 500f;
            building.checkInDesk = desk.gameObject;
            BuildButton("Items", desk.gameObject, "check-in", "desk");
        }

        // An item prefab placed one at a time on whole tiles shifted by snapOffset; it costs 100 and the player selects it to open its panel.
        private static T Item<T>(string name, Enums.ItemType type, Vector2 gridSize, Vector2 snapOffset, params string[] specs) where T : PlaceableItem
        {
            // The 100 passed here is a default that most callers replace by setting objectCost.
            var item = Placeable<T>(name, gridSize, 100f, specs);
            item.itemType = type;
            item.isClickable = true;
            Placement(item, Enums.PlacementType.NonDragable, 1f, snapOffset);
            return item;
        }

        // A one-tile area (zone or room) dragged over a square of tiles: placing it scales it to the dragged tiles. It costs 100.
        private static T Area<T>(string name, params string[] specs) where T : PlaceableObject
        {
            var area = Placeable<T>(name, new Vector2(1f, 1f), 100f, specs);
            Placement(area, Enums.PlacementType.SquareDragable, 1f, Vector2.zero);
            return area;
        }

        /// <summary>
        /// Sets how placement drags and snaps a prefab. snapOffset shifts the snap grid, for
        /// example by 0.5 on an even side so the edges fall on tile lines.
        /// </summary>
        private static void Placement(PlaceableObject placeable, Enums.PlacementType type, float snapSize, Vector2 snapOffset)
        {
            placeable.placementType = type;
            placeable.snapSize = snapSize;
            placeable.snapOffset = snapOffset;
        }

        // The message panel that placement writes its cost or error into.
        private static void BuildGameMessagePanel(Transform canvas)
        {
            // The trailing spec with no path puts Image, Canvas and GameMessagePanelUI on the
            // panel root, which the lines below read back.
            var panel = Tree(Node(canvas, "GameMessagePanel"), "GameMessageText:Text,Canvas", "GameMessageText/GameMessageDisplay:Image", ":Image,Canvas,GameMessagePanelUI")
                .GetComponent<GameMessagePanelUI>();
            panel.panelImage = panel.GetComponent<Image>();
            panel.panelCanvas = panel.GetComponent<Canvas>();
            panel.textCanvas = panel.transform.Find("GameMessageText").GetComponent<Canvas>();
        }
    }
}
