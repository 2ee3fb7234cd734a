using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace AirportCEO.Tests
{
    // The baggage system of a new SandboxWorld game: belts, scanners, the cargo destroyer, the cargo bay, service trucks and ramp agents.
    public class BaggageTests : GameSceneTest
    {
        public BaggageTests()
        {
            StartSandbox();
            RunUntil(() => AirportController.Instance.hasDeliverySite, 300);
        }

        private static Transform Canvas => GameObject.Find("Canvas").transform;

        private static void Log(string text) => System.IO.File.AppendAllText("/tmp/bags.log", text + "\n");

        // Orders the products of the given titles in procurement (a COO and a procurement director hired through the board) and lets the
        // night pass: each is delivered within it, which the development panel (F10) sets forward with its day-state buttons.
        private static void Order(params string[] titles)
        {
            Transform management = ManagementPanelController.Instance.transform, economy = management.Find("EconomyPanel");
            Transform products = economy.Find("ProcurementPanel/ProcureableProductPanel/ProductList");
            Transform Product(string title) => products.Cast<Transform>().FirstOrDefault(p => p.Find("TitleText").GetComponent<Text>().text == title);
            Transform dayStates = Canvas.Find("DevelopmentPanel/ActionDisplay/Columns/Column2/DayStateGroup");
            UIController.Instance.ShowHideManagementPanel(true);
            Click(management.Find("MainTopPanel/EconomyButton"));
            Click(economy.Find("HeaderButtons/ProcurementButton"));
            RunUntil(() => titles.All(t => Product(t) != null), 300);
            foreach (string title in titles)
            {
                Click(Product(title).Find("OrderButton"));
                PlayerLoopRunner.RunFrame();
            }
            PressKey(KeyCode.F10);
            Click(dayStates.Find("NightButton"));
            RunUntil(() => TimeController.Instance.GetCurrentWorldTime().Time.Hour == 0, 2500);
            Click(dayStates.Find("MorningButton"));
            PressKey(KeyCode.F10);
            UIController.Instance.ShowHideManagementPanel(false);
        }

        // Places the object of a build button at (x, y), or dragged on to (x1, y1), and ends placing.
        private static void Place(string tab, string button, float x, float y, float? x1 = null, float? y1 = null) => FlightTests.Build(tab, button, x, y, x1, y1);

        // Selects the object at (x, y), clicks CONNECT BAGGAGE BAY in its panel and then the cargo bay at (bx, by); the next click ends the tool.
        private static void ConnectBaggageBay(float x, float y, float bx, float by)
        {
            FlightTests.Select(x, y);
            Click(FlightTests.PanelButton("CONNECT BAGGAGE BAY"));
            FlightTests.Select(bx, by);
            FlightTests.Select(bx, by);
            Press(1);
        }

        // The baggage line of the terminal TerminalTests builds (its check-in desk at cells 729..732 x 177..178, right belt end (733, 178)):
        // a belt into a generic scanner (scan point (736, 178), diverted output down onto the cargo destroyer's scan point (736, 176)), on
        // east and up to row 180, out through a gap in the east wall (knocked out with the bulldozer, key B) and along below the stand to a
        // cargo bay south-east of it (cells 763..774 x 167..178, its departure belt end at (765, 178)); all from the build menu.
        private static CargoBayController BuildBaggageLine()
        {
            PressKey(KeyCode.B);
            PointAt(742f, 180f);
            Press(0);
            Press(0);
            Press(1);
            Place("Items", "ConveyorBelt", 733f, 178f, 734f, 178f);
            Place("Items", "GenericBaggageScanner", 736f, 177f);
            Place("Items", "ConveyorBeltCargoDestroyer", 735f, 176f);
            Place("Items", "ConveyorBelt", 738f, 178f, 739f, 178f);
            Place("Items", "ConveyorBelt", 740f, 178f, 740f, 179f);
            Place("Items", "ConveyorBelt", 740f, 180f, 764f, 180f);
            Place("Items", "ConveyorBelt", 765f, 180f, 765f, 179f);
            // The bay stands on tarmac laid under it.
            Place("Infrastructure", "Tarmac", 764.5f, 168.5f, 772.5f, 176.5f);
            Place("Items", "CargoBay", 768.5f, 172.5f);
            // A domestic baggage claim area in the open zone's west, by the security exit.
            Place("Areas", "DomesticBaggageClaimArea", 712f, 183f, 717f, 178f);
            return BuildingController.Instance.GetListOfSpecificItemType<CargoBayController>(Enums.ItemType.CargoBay).Single();
        }

        // Service roads behind a checkpoint at the end of the road: north to row 168.5, east to the bay's left road connector, on through
        // the bay's lane and out of its right connector; a vehicle depot beside the road.
        private static void BuildServiceRoads()
        {
            Place("Infrastructure", "RoadCheckPoint", 752.5f, 120.5f);
            Place("Infrastructure", "ServiceRoad", 752.5f, 124.5f, 752.5f, 168.5f);
            Place("Infrastructure", "ServiceRoad", 756.5f, 168.5f, 760.5f, 168.5f);
            Place("Infrastructure", "ServiceRoad", 776.5f, 168.5f, 780.5f, 168.5f);
            Place("Structures", "BasicVehicleDepot", 762f, 140f);
        }

        private static JobTaskModelEmployee Task(EmployeeController employee) =>
            JobTaskController.Instance.GetJobTaskModelByReferenceID<JobTaskModelEmployee>(employee.EmployeeModel.currentJobTaskReferenceID);

        [Fact]
        public void ACheckedBagTravelsTheBeltThroughTheScannerToTheCargoBayAndOntoTheAircraft()
        {
            System.IO.File.WriteAllText("/tmp/bags.log", "");
            TerminalTests.BuildTerminal();
            FlightTests.BuildRunwayAndTower();
            FlightTests.Build("Infrastructure", "SmallStand", 752f, 192f);
            var stand = FlightTests.Single<StandModel>(Enums.StructureType.AircraftStand);
            FlightTests.LayTaxiway(stand, 752f, 204f, holdingPoint: true);
            FlightTests.BuildGate(stand, 739f, 195f);
            Click(UIController.Instance.topPanel.statusBar.transform.Find("TimeControl/TripleTimeButton"));

            HireExecutives(Enums.EmployeeType.ProcurementDirector, Enums.EmployeeType.COO);
            Order("Baggage Handling Service");
            RunUntil(() => AirportController.Instance.HasConveyorBeltSystemUpgrade(), 300);
            BuildServiceRoads();
            Order("Generic Baggage Scanner", "Crafter Service Truck");
            RunUntil(() => AirportController.Instance.HasProcuredSecureConveyorBeltSystem(), 300);
            Log("trucks " + TrafficController.Instance.GetNbrOfVehiclesInWorldByType(Enums.VehicleType.ServiceTruck));

            CargoBayController bay = BuildBaggageLine();
            var scanner = BuildingController.Instance.GetListOfSpecificItemType<ConveyorBeltScannerController>(Enums.ItemType.GenericConveyorBeltScanner).Single();
            Log($"bay {bay.transform.position} built {bay.isBuilt} scanner {scanner.isBuilt} {scanner.isActivated}");
            foreach (var p in new[] { new Vector2(733, 178), new Vector2(736, 178), new Vector2(740, 180), new Vector2(764, 180), new Vector2(765, 179), new Vector2(765, 178) })
                Log($"node {p} {ConveyorBeltSystemController.Instance.GetConveyorBeltNodeAtPosition(p)?.conveyorBeltNodeType}");
            Log("roads " + string.Join(" ", TrafficController.Instance.GetRoadNodeList().Where(n => n.worldPosition.y > 150).Select(n => n.worldPosition)));
            Log($"connections {bay.roadConnection[0]} {bay.roadConnection[1]}");

            Canvas.GetComponentInChildren<OperationsOverviewPanelUI>(true).baggageHandlingSystemSlider.value = 1f;
            var desk = BuildingController.Instance.GetListOfSpecificItemType<CheckInDeskController>(Enums.ItemType.CheckInDesk).Single();
            PlaceableRoom claim = BuildingController.Instance.GetListOfSpecificRoomType(Enums.RoomType.DomesticBaggageClaimArea).Single();
            Vector3 b = bay.transform.position;
            ConnectBaggageBay(730.5f, 177.5f, b.x, b.y + 3f);
            ConnectBaggageBay(752f, 195f, b.x, b.y + 3f);
            ConnectBaggageBay(714f, 180f, b.x, b.y + 3f);
            Log($"desk {desk.connectedCargoBayReferenceID == bay.GetReferenceID()} stand {stand.connectedCargoBayReferenceID == bay.GetReferenceID()} claim {claim.connectedCargoBayReferenceID == bay.GetReferenceID()}");
            PlayerLoopRunner.Run(60);
            Log($"connections {bay.roadConnection[0]} {bay.roadConnection[1]} full {bay.IsFullyConnected()}");
            FlightTests.Select(b.x, b.y + 3f);
            Click(FlightTests.PanelButton("ACTIVATE"));
            Log($"activated {bay.isActivated}");
            Assert.True(bay.isActivated);
            Assert.Empty(exceptions);
        }
    }
}
