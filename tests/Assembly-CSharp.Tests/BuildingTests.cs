/*
 * Drives a fresh SandboxWorld game through its UI the way a player does, then checks the game's
 * controllers and grid for the result. Placement goes through shared helpers. WaitForDeliverySite
 * holds off until the airport accepts placements, PlaceTerminal drags out a terminal foundation,
 * and PlaceCheckInDesk puts a desk inside it and reads it back from the grid. Because of this,
 * most tests call PlaceTerminal first. Each step clicks UI elements, presses keys or points the
 * mouse at world coordinates, then runs frames until the game state changes. Every test ends by
 * asserting that the shared exceptions list is empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Nodes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace AirportCEO.Tests
{
    // Building in a new SandboxWorld game as the player does it: a build menu button, the mouse over the spot, clicks; then the
    // path finder and the interaction points of what was built.
    public class BuildingTests : GameSceneTest
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test starts from its own freshly
        /// started sandbox.
        /// </summary>
        public BuildingTests() => StartSandbox();

        // Drags a terminal foundation from the build menu over 3x3 tiles: cells 711..722 x 139..150, its outer cells walled.
        internal static void PlaceTerminal()
        {
            // Placements made before the delivery site exists would not take, so the helper waits
            // for it first.
            WaitForDeliverySite();
            ClickBuildButton("Structures", "TerminalFoundation");
            // The first left press fixes one corner of the drag and the second press fixes the
            // opposite corner; the right press then leaves placing mode so later clicks do not
            // place more foundations.
            PointAt(712f, 148f);
            Press(0);
            PointAt(720f, 140f);
            Press(0);
            Press(1);
        }

        // The new airport takes placements once its delivery site is laid out.
        private static void WaitForDeliverySite()
        {
            // Gives up quietly after 300 frames instead of failing; a test that never gets a
            // delivery site fails later at its own assertions.
            for (int frame = 0; frame < 300 && !AirportController.Instance.hasDeliverySite; frame++)
                PlayerLoopRunner.RunFrame();
        }

        // Places a check-in desk from the build menu with its centre at (x + 0.5, y + 0.5); it covers 4x2 cells.
        private static CheckInDeskController PlaceCheckInDesk(float x, float y)
        {
            ClickBuildButton("Items", "CheckInDesk");
            PointAt(x, y);
            Press(0);
            Press(1);
            // Reads the desk back from the grid at its centre, so a refused placement comes back
            // as null; the refusal test relies on this.
            return BuildingController.Instance.GetObjectAtPosition<CheckInDeskController>(new Vector3(x + 0.5f, y + 0.5f));
        }

        [Fact]
        public void ATerminalAndACheckInDeskPlacedFromTheBuildMenuAreBuiltPaidForAndCountedByTheAirport()
        {
            // Funds are read before anything is placed, so the difference below covers only what
            // this test builds.
            float funds = EconomyController.Instance.GetEconomyData().funds;
            PlaceTerminal();
            CheckInDeskController desk = PlaceCheckInDesk(716f, 145f);
            RunUntil(() => AirportController.Instance.hasCheckIn, 300);
            // Triple speed lets a game hour pass within the frame budget below.
            Click(GameObject.Find("Canvas").transform.Find("TopPanel/StatusBar/TimeControl/TripleTimeButton"));
            int hour = TimeController.Instance.GetCurrentWorldTime().Time.Hour;
            // Waiting for the hour to turn over gives construction and its charges time to go
            // through, for up to 1500 frames.
            RunUntil(() => TimeController.Instance.GetCurrentWorldTime().Time.Hour != hour, 1500);
            PlayerLoopRunner.Run(5);
            // 9 foundations at 2,000 and the desk at 500; the walls laid around the foundations and the desk's own queue point come with them.
            Assert.Equal(funds - 18500f, EconomyController.Instance.GetEconomyData().funds);

            List<PlaceableStructure> foundations = BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.TerminalFoundation).ToList();
            Assert.Equal(9, foundations.Count);
            Assert.All(foundations, foundation => Assert.True(foundation.isBuilt));
            // The 12x12-cell foundation has a walled ring of 12 * 4 - 4 = 44 cells, counting each
            // corner once.
            Assert.Equal(44, BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.TerminalWall).Count);
            // Cell (711, 139) is the foundation's south-west corner, so it must hold a wall.
            Assert.NotNull(GridController.Instance.GetStructureByTypeFromPosition<PlaceableWall>(new Vector3(711f, 139f), Enums.StructureType.TerminalWall));
            Assert.NotNull(desk);
            Assert.True(desk.isBuilt && desk.isActivated && desk.isInside);
            // (715, 146) is a different cell from the pressed point (716, 145), yet the grid
            // lookup still returns the same desk, which shows the 4x2 footprint was registered.
            Assert.Same(desk, GridController.Instance.GetItemByTypeFromPosition<PlaceableItem>(new Vector3(715f, 146f), Enums.ItemType.CheckInDesk));
            Assert.True(BuildingController.Instance.cachedInteractionItems.ContainsKey(desk.GetReferenceID()));
            Assert.Single(desk.attachedQueue.queuePointList);
            Assert.True(AirportController.Instance.hasTerminal && AirportController.Instance.hasCheckIn);
            Assert.Empty(exceptions);
        }

        [Fact]
        public void ACheckInDeskIsRefusedOutsideTheTerminalAndOverAnotherItem()
        {
            PlaceTerminal();
            CheckInDeskController desk = PlaceCheckInDesk(716f, 145f);

            // (746, 110) lies outside the terminal's cells 711..722 x 139..150.
            Assert.Null(PlaceCheckInDesk(746f, 110f));
            // This spot overlaps the desk already placed at (716, 145).
            Assert.Null(PlaceCheckInDesk(717f, 146f));
            // The overload with an expected item checks that the one remaining desk is the first
            // desk.
            Assert.Single(BuildingController.Instance.GetListOfSpecificItemType<CheckInDeskController>(Enums.ItemType.CheckInDesk), desk);
            Assert.Empty(exceptions);
        }

        [Fact]
        public void WhileConstructionIsSimulatedPlacedObjectsWaitInTheQueueUntilTheSimulationIsSwitchedOff()
        {
            // The development panel (F10) switches the simulation on and off.
            Transform simulateConstruction = GameObject.Find("Canvas").transform.Find("DevelopmentPanel/ActionDisplay/Columns/Column4/ConstructionGroup/SimulateConstructionToggle");
            // F10 opens the development panel, which makes the toggle clickable; the click then
            // switches the simulation on.
            PressKey(KeyCode.F10);
            Click(simulateConstruction);
            PlaceTerminal();
            CheckInDeskController desk = PlaceCheckInDesk(716f, 145f);
            // A hundred frames would be enough to build everything if the simulation were off, so
            // an unbuilt desk here shows it is waiting.
            PlayerLoopRunner.Run(100);

            Assert.NotNull(desk);
            Assert.False(desk.isBuilt);
            Assert.True(desk.constructionInProgress);
            // The queue holds 9 foundations, 44 walls and 1 desk, for 54 orders.
            Assert.Equal(9 + 44 + 1, ConstructionController.Instance.GetOrderQueueCount());

            // If the panel was hidden in the meantime, it is reopened so that the second click
            // reaches the toggle and switches the simulation off.
            if (!simulateConstruction.gameObject.activeInHierarchy) PressKey(KeyCode.F10);
            Click(simulateConstruction);
            RunUntil(() => desk.isBuilt, 200);

            Assert.True(desk.isBuilt && desk.isActivated);
            Assert.All(BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.TerminalFoundation), foundation => Assert.True(foundation.isBuilt));
            Assert.Equal(0, ConstructionController.Instance.GetOrderQueueCount());
            Assert.Empty(exceptions);
        }

        [Fact]
        public void ADeskDemolishedWithTheBulldozerLeavesTheAirportWithItsQueue()
        {
            PlaceTerminal();
            CheckInDeskController desk = PlaceCheckInDesk(716f, 145f);
            // The queue point is captured before demolition so that, afterwards, it can be checked
            // as destroyed along with the desk.
            QueuePointModel queuePoint = desk.attachedQueue.GetFirstQueuePoint();

            DemolitionController.Instance.ToggleDemolition();
            // Two frames let the bulldozer mode take effect before the mouse presses.
            PlayerLoopRunner.Run(2);
            PointAt(716f, 145f);
            Press(0);
            Press(0);
            Press(1);
            // Unity's overloaded equality makes a destroyed object compare equal to null, which is
            // how the test detects that the desk is gone.
            RunUntil(() => desk == null, 200);
            // The airport's hasCheckIn flag clears later than the desk itself, so the test waits
            // for it separately.
            RunUntil(() => !AirportController.Instance.hasCheckIn, 300);

            Assert.True(desk == null && queuePoint == null);
            Assert.False(BuildingController.Instance.CheckIfItemTypeExistInWorld(Enums.ItemType.CheckInDesk));
            Assert.Empty(BuildingController.Instance.cachedQueuePoints);
            Assert.Null(GridController.Instance.GetItemByTypeFromPosition<PlaceableItem>(new Vector3(715f, 146f), Enums.ItemType.CheckInDesk));
            Assert.False(AirportController.Instance.hasCheckIn);
            // The closing right press also ends demolition mode.
            Assert.False(DemolitionController.Instance.demolitionActive);
            Assert.Empty(exceptions);
        }

        [Fact]
        public void EachBuildTabShowsItsButtons()
        {
            Transform placeable = GameObject.Find("Canvas").transform.Find("PlaceablePanel");
            foreach (string tab in new[] { "Structures", "Infrastructure", "Items", "Areas" })
            {
                // Each tab button must show the shared placeable panel and that tab's own
                // viewport.
                Click(GameObject.Find("Canvas").transform.Find("BottomPanel/BuildButtons/" + tab + "Button"));
                Assert.True(placeable.gameObject.activeSelf && placeable.Find(tab + "Viewport").gameObject.activeSelf);
                Assert.NotEmpty(placeable.Find(tab + "Viewport").GetComponentsInChildren<BuildButtonAssigner>());
            }
            Assert.Contains(PlaceablePanelUI.Instance.availableButtons, button => button.itemType == Enums.ItemType.CheckInDesk);
            // Upgrades not bought yet: their build buttons stay hidden.
            Assert.False(placeable.Find("ItemsViewport/ConveyorBeltButton").gameObject.activeSelf);
            Assert.All(UpgradeButtonController.Instance.shopButtonTransforms, button => Assert.False(button.gameObject.activeSelf));

            // "desk" typed into the search field gathers the buttons with a search tag starting so; cleared, they go back to their tabs.
            var search = placeable.Find("SearchField").GetComponent<UnityEngine.UI.InputField>();
            Transform results = placeable.Find("SearchViewport/SearchPanel/SearchResultGroup");
            // Assigning the text raises the field's value-changed event, so the search runs
            // without any key presses.
            search.text = "desk";
            Assert.True(results.gameObject.activeInHierarchy && !placeable.Find("AreasViewport").gameObject.activeSelf);
            BuildButtonAssigner[] found = results.GetComponentsInChildren<BuildButtonAssigner>();
            Assert.Contains(found, button => button.itemType == Enums.ItemType.CheckInDesk);
            Assert.All(found, button => Assert.Contains(button.searchTags, tag => tag.StartsWith("desk")));
            search.text = "";
            // Clearing the text empties the results group and puts the buttons back under their
            // tabs, which the next line checks.
            Assert.Equal(0, results.childCount);
            Assert.True(placeable.Find("AreasViewport").gameObject.activeSelf && placeable.Find("ItemsViewport/CheckInDeskButton") != null);
            Assert.Empty(exceptions);
        }

        // Hovering a build button describes its object; a floor's variation buttons place the chosen floor.
        [Fact]
        public void AHoveredBuildButtonDescribesItsObjectAndOffersItsVariations()
        {
            Transform description = GameObject.Find("Canvas").transform.Find("ObjectDescriptionPanel");
            // (Zone and room descriptions come from prefabs that ObjectDescriptionController caches once per process: here a scene's prefabs
            // go with the scene, so only the first SandboxWorld of a run describes them.)
            foreach (BuildButtonAssigner button in PlaceablePanelUI.Instance.availableButtons.Where(b => b.objectType == Enums.ObjectType.Structure || b.objectType == Enums.ObjectType.Item))
            {
                // The hover handler is called directly with fresh event data rather than by moving
                // the pointer over the button.
                button.OnPointerEnter(new PointerEventData(EventSystem.current));
                // "N/A" is what the name text shows when no description is found, so every
                // structure and item button must produce a real name.
                Assert.NotEqual("N/A", description.Find("objectNameText").GetComponent<UnityEngine.UI.Text>().text);
            }
            Transform desk = PlaceablePanelUI.Instance.availableButtons.First(button => button.itemType == Enums.ItemType.CheckInDesk).transform;
            desk.GetComponent<BuildButtonAssigner>().OnPointerEnter(new PointerEventData(EventSystem.current));
            Assert.True(description.gameObject.activeSelf);
            // The $500 shown here is the same desk cost counted in the funds test.
            Assert.Equal("CONSTRUCTION COST: $500", description.Find("contractorCostText").GetComponent<UnityEngine.UI.Text>().text);

            // A floor needs a foundation under it, so the terminal is placed only after the hover
            // checks.
            PlaceTerminal();
            Transform floor = GameObject.Find("Canvas").transform.Find("PlaceablePanel/StructuresViewport/FloorButton");
            floor.GetComponent<BuildButtonAssigner>().OnPointerEnter(new PointerEventData(EventSystem.current));
            // Only active buttons count; there must be one for each floor sprite.
            Transform[] variations = description.Find("Variations/Grid").Cast<Transform>().Where(button => button.gameObject.activeSelf).ToArray();
            Assert.Equal(DataPlaceholder.Instance.floorsSprite.Length, variations.Length);
            // The fourth variation is chosen, so the placed tiles must show floorsSprite[3].
            Click(variations[3]);
            PlayerLoopRunner.Run(2);
            // Dragging from (714, 144) to (715, 144) covers two cells, which leaves (716, 144) as
            // a control cell that should be unchanged.
            PointAt(714f, 144f);
            Press(0);
            PointAt(715f, 144f);
            Press(0);
            Press(1);
            // A floor is the foundation's tile sprite.
            Sprite Tile(float x) => GridController.Instance.GetStructureByTypeFromPosition<PlaceableTerminal>(new Vector3(x, 144f), Enums.StructureType.TerminalFoundation)
                .transform.Find("Sprite/Floors").Cast<Transform>().Single(tile => tile.position == new Vector3(x, 144f)).GetComponent<SpriteRenderer>().sprite;
            Assert.Same(DataPlaceholder.Instance.floorsSprite[3], Tile(714f));
            Assert.Same(DataPlaceholder.Instance.floorsSprite[3], Tile(715f));
            Assert.NotSame(DataPlaceholder.Instance.floorsSprite[3], Tile(716f));
            Assert.Empty(exceptions);
        }

        [Fact]
        public void ASecureZoneDraggedInsideTheTerminalMarksItsNodesSecure()
        {
            PlaceTerminal();
            // Baseline check: before the zone is painted, the node is not secure.
            Assert.NotEqual(Enums.GenericZoneType.SecureZone, GridController.Instance.GetPersonNodeFromPosition(new Vector2(714f, 145f)).genericZoneType);

            ClickBuildButton("Areas", "SecureZone");
            PointAt(713f, 144f);
            Press(0);
            PointAt(716f, 147f);
            Press(0);
            Press(1);
            // Ten frames give the zone time to be written into the person nodes.
            PlayerLoopRunner.Run(10);

            Assert.Equal(Enums.GenericZoneType.SecureZone, GridController.Instance.GetPersonNodeFromPosition(new Vector2(714f, 145f)).genericZoneType);
            Assert.Equal(Enums.GenericZoneType.SecureZone, GridController.Instance.GetPersonNodeFromPosition(new Vector2(716f, 147f)).genericZoneType);
            // (719, 142) lies outside the dragged rectangle 713..716 x 144..147.
            Assert.NotEqual(Enums.GenericZoneType.SecureZone, GridController.Instance.GetPersonNodeFromPosition(new Vector2(719f, 142f)).genericZoneType);
            Assert.Empty(exceptions);
        }

        // Road presses: a line east, a turn north at its end and a branch south from its middle.
        [Fact]
        public void RoadsLaidInALineWithABranchGetStraightTurnTAndEndPieces()
        {
            // Placing ends with the right press, so each road needs a fresh click on the build
            // button.
            void Road(float x1, float y1, float x2, float y2)
            {
                ClickBuildButton("Infrastructure", "Road");
                PointAt(x1, y1);
                Press(0);
                PointAt(x2, y2);
                Press(0);
                Press(1);
            }
            WaitForDeliverySite();
            // The pieces are 4 units apart, so this line has pieces at x = 704.5, 708.5, 712.5,
            // 716.5 and 720.5.
            Road(704.5f, 104.5f, 720.5f, 104.5f);
            // This road starts one piece north of the line's east end, so that end becomes a turn.
            Road(720.5f, 108.5f, 720.5f, 116.5f);
            // This road starts one piece south of the middle piece (712.5, 104.5), which makes
            // that piece a T.
            Road(712.5f, 100.5f, 712.5f, 92.5f);
            PlayerLoopRunner.Run(10);

            DataPlaceholder art = DataPlaceholder.Instance;
            Sprite Piece(float x, float y) => GridController.Instance.GetStructureByTypeFromPosition<PlaceableRoad>(new Vector3(x, y), Enums.StructureType.Road)
                .transform.Find("Sprite").GetComponent<SpriteRenderer>().sprite;
            // The line's west end has no neighbour to the west, so it gets an end piece.
            Assert.Same(art.singleEndSmallRoadSprite, Piece(704.5f, 104.5f));
            Assert.Same(art.straightSingleRoadSprite, Piece(708.5f, 104.5f));
            Assert.Same(art.tTurnSingleRoadSprite, Piece(712.5f, 104.5f));
            Assert.Same(art.turnSingleRoadSprite, Piece(720.5f, 104.5f));
            Assert.Same(art.straightSingleRoadSprite, Piece(720.5f, 112.5f));
            Assert.Same(art.singleEndSmallRoadSprite, Piece(720.5f, 116.5f));
            Assert.Same(art.singleEndSmallRoadSprite, Piece(712.5f, 92.5f));
            Assert.Empty(exceptions);
        }

        // Selecting placed objects as the player does: a click on a check-in desk opens its panel, and a stand's panel demolishes it.
        [Fact]
        public void ClickingAPlacedDeskOrStandOpensItsObjectPanel()
        {
            PlaceTerminal();
            CheckInDeskController desk = PlaceCheckInDesk(716f, 145f);
            // The object panel is opened only after the desk is built.
            RunUntil(() => desk.isBuilt, 100);
            PointAt(716f, 145f);
            Press(0);

            Transform panel = GameObject.Find("Canvas").transform.Find("ObjectPanel");
            // Only buttons that carry a text label count; the label is what the checks and the
            // clicks below match on.
            IEnumerable<UnityEngine.UI.Button> PanelButtons() => panel.Find("ObjectUIArea/ObjectUIList").GetComponentsInChildren<UnityEngine.UI.Button>()
                .Where(b => b.GetComponentInChildren<UnityEngine.UI.Text>() != null);
            List<string> Buttons() => PanelButtons().Select(b => b.GetComponentInChildren<UnityEngine.UI.Text>().text).ToList();
            Assert.True(panel.gameObject.activeSelf && panel.Find("DataDisplay/CheckInDeskDisplay").gameObject.activeSelf);
            Assert.Equal(desk.ObjectName, panel.Find("ObjectNameInputField").GetComponent<UnityEngine.UI.InputField>().text);
            Assert.Contains("DEACTIVATE", Buttons());

            ClickBuildButton("Infrastructure", "SmallStand");
            // The stand is placed far from the terminal, at a spot that needs no tarmac.
            PointAt(752f, 384f);
            Press(0);
            Press(1);
            var stand = GridController.Instance.GetStructureByTypeFromPosition<StandModel>(new Vector3(752f, 384f), Enums.StructureType.AircraftStand);
            RunUntil(() => stand.isBuilt, 100);
            // A second stand, half over the first and half over tarmac, is refused.
            FlightTests.Build("Infrastructure", "Tarmac", 728.5f, 372.5f, 736.5f, 396.5f);
            FlightTests.Build("Infrastructure", "SmallStand", 740f, 384f);
            // The stand count stays at one, so the overlapping stand was refused.
            Assert.Single(BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.AircraftStand));
            PointAt(752f, 384f);
            Press(0);
            Assert.True(panel.Find("DataDisplay/StandDisplay").gameObject.activeSelf);
            Assert.Contains("DEMOLISH", Buttons());

            // First throws if no button has that label, so a missing DEMOLISH button fails the
            // test here.
            void PanelButton(string text) => Click(PanelButtons().First(b => b.GetComponentInChildren<UnityEngine.UI.Text>().text == text).transform);
            Transform dialog = GameObject.Find("Canvas").transform.Find("DialogPanel");
            PanelButton("DEMOLISH");
            // Demolition from the panel asks for confirmation first; the dialog's Yes button
            // carries it out.
            Click(dialog.Find("YesButton"));
            RunUntil(() => stand == null, 300);
            Assert.Empty(exceptions);
        }

        // The A* base at work through the person path finder; the terminal's walls block the straight way.
        [Fact]
        public void APersonPathGoesAroundTheTerminalWalls()
        {
            PlaceTerminal();
            PersonNode[] path = null;
            bool found = false;

            // Global access lets the path ignore zones; the callback records the nodes and the
            // success flag, and the request is served over later frames.
            PathRequestManagerPerson.Instance.RequestPath(new Vector2(708f, 145f), new Vector2(725f, 145f), (nodes, success) => { path = nodes; found = success; },
                new PersonPermissions { globalAccess = true });
            RunUntil(() => path != null, 10);

            Assert.True(found);
            Assert.Equal(new Vector3(708f, 145f), path.First().worldPosition);
            Assert.Equal(new Vector3(725f, 145f), path.Last().worldPosition);
            Assert.All(path, node => Assert.True(node.isWalkable));
            // Zip pairs each node with the one before it: every step moves at most one cell on
            // each axis, so diagonal steps are allowed but jumps are not.
            Assert.All(path.Skip(1).Zip(path), step => Assert.True(Mathf.Abs(step.First.worldPosition.x - step.Second.worldPosition.x) <= 1f
                && Mathf.Abs(step.First.worldPosition.y - step.Second.worldPosition.y) <= 1f));
            Assert.DoesNotContain(path, node => GridController.Instance.CheckIfStructureTypeExistOnPos(node.worldPosition, Enums.StructureType.TerminalWall));
            // The straight row 145 is walled off, so a path that was found must leave the
            // terminal's rows 139..150 to get around.
            Assert.Contains(path, node => node.worldPosition.y < 139f || node.worldPosition.y > 150f);

            // A secure zone one tile wide across the terminal: a person who may not enter it finds no way from one side to the other.
            ClickBuildButton("Areas", "SecureZone");
            PointAt(716f, 139f);
            Press(0);
            PointAt(716f, 150f);
            Press(0);
            Press(1);
            path = null;
            // These permissions allow only the global zone, so the secure column cannot be
            // entered.
            var permissions = new PersonPermissions();
            permissions.AddToAllowedGenericZoneType(Enums.GenericZoneType.GlobalZone);
            // The start (714, 145) and the goal (718, 145) lie on opposite sides of the column.
            PathRequestManagerPerson.Instance.RequestPath(new Vector2(714f, 145f), new Vector2(718f, 145f), (nodes, success) => { path = nodes; found = success; }, permissions);
            RunUntil(() => path != null, 10);
            Assert.False(found);
            Assert.Empty(exceptions);
        }

        // Interaction points of a placed desk and its queue point, taken and released as the person code does.
        [Fact]
        public void ADeskHandsOutItsPassengerPointsUntilTakenAndAgainOnceReleased()
        {
            PlaceTerminal();
            CheckInDeskController desk = PlaceCheckInDesk(716f, 145f);

            // With true the point is claimed: passenger1 and passenger2 get points 2 and 3, and a
            // third passenger finds none left.
            Transform first = desk.GetAvailableInteractionPoint(Enums.PersonType.Passenger, true, "passenger1");
            Transform second = desk.GetAvailableInteractionPoint(Enums.PersonType.Passenger, true, "passenger2");
            Assert.Equal(new[] { 2, 3 }, new[] { desk.GetInteractionPointIndexByTransform(first), desk.GetInteractionPointIndexByTransform(second) });
            Assert.Null(desk.GetAvailableInteractionPoint(Enums.PersonType.Passenger, true, "passenger3"));
            // With false, passenger1 gets back the point it already holds.
            Assert.Same(first, desk.GetAvailableInteractionPoint(Enums.PersonType.Passenger, false, "passenger1"));
            // Employees are handed the employee point interactionPoints[0].
            Assert.Same(desk.interactionPoints[0], desk.GetAvailableInteractionPoint(Enums.PersonType.Employee, false, "employee1"));

            // A release under the wrong id leaves the point held, so passenger3 still gets
            // nothing.
            desk.ReleaseInteractionPoint(first, "passenger2");
            Assert.Null(desk.GetAvailableInteractionPoint(Enums.PersonType.Passenger, false, "passenger3"));
            desk.ReleaseInteractionPoint(first, "passenger1");
            Assert.Same(first, desk.GetAvailableInteractionPoint(Enums.PersonType.Passenger, true, "passenger3"));

            // Looks up the index of interactionPoints[1] from its position.
            int employeeIndex = desk.GetInteractionPointIndexByVector(desk.interactionPoints[1].position);
            Assert.False(desk.IsOccupiedByIndex(employeeIndex, "employee1"));
            // After employee1 takes that point, it counts as occupied when asked on behalf of
            // employee2.
            desk.OccupyByIndex(employeeIndex, "employee1");
            desk.OccupyByIndex(0, "employee2");
            Assert.True(desk.IsOccupiedByIndex(employeeIndex, "employee2"));
            Assert.True(desk.IsOccupied(string.Empty));
            Assert.False(desk.IsOccupied("employee1"));
            desk.ReleaseInteractionPoint(desk.GetInteractionPointByIndex(employeeIndex), "employee1");
            // Released by its holder, the point is free again for anyone.
            Assert.False(desk.IsOccupiedByIndex(employeeIndex, "employee2"));

            QueuePointModel queuePoint = desk.attachedQueue.GetFirstQueuePoint();
            // The queue point works the same way: it counts as occupied only for ids other than
            // its holder's, and it is freed by its holder through its own transform.
            queuePoint.OccupyByIndex(0, "passenger1");
            Assert.True(queuePoint.IsOccupied("passenger2"));
            Assert.False(queuePoint.IsOccupied("passenger1"));
            queuePoint.ReleaseInteractionPoint(queuePoint.transform, "passenger1");
            Assert.False(queuePoint.IsOccupied("passenger2"));
            Assert.Empty(exceptions);
        }
    }
}
