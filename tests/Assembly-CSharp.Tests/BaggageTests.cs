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

        // Orders the products of the given titles in procurement (a COO and a procurement director hired through the board) and lets the
        // night pass: each is delivered within it.
        private static void Order(params string[] titles)
        {
            Transform management = ManagementPanelController.Instance.transform, economy = management.Find("EconomyPanel");
            Transform products = economy.Find("ProcurementPanel/ProcureableProductPanel/ProductList");
            Transform Product(string title) => products.Cast<Transform>().FirstOrDefault(p => p.Find("TitleText").GetComponent<Text>().text == title);
            UIController.Instance.ShowHideManagementPanel(true);
            Click(management.Find("MainTopPanel/EconomyButton"));
            Click(economy.Find("HeaderButtons/ProcurementButton"));
            RunUntil(() => titles.All(t => Product(t) != null), 300);
            foreach (string title in titles)
            {
                Click(Product(title).Find("OrderButton"));
                PlayerLoopRunner.RunFrame();
            }
            PassTheNight();
            UIController.Instance.ShowHideManagementPanel(false);
        }

        // Places the object of a build button at (x, y), or dragged on to (x1, y1), and ends placing.
        private static void Place(string tab, string button, float x, float y, float? x1 = null, float? y1 = null) => FlightTests.Build(tab, button, x, y, x1, y1);

        // Selects the object at (x, y), clicks CONNECT BAGGAGE BAY in its panel and then the cargo bay at (bayX, bayY); the next click ends the tool.
        private static void ConnectBaggageBay(float x, float y, float bayX, float bayY)
        {
            FlightTests.Select(x, y);
            Click(FlightTests.PanelButton("CONNECT BAGGAGE BAY"));
            FlightTests.Select(bayX, bayY);
            FlightTests.Select(bayX, bayY);
            Press(1);
        }

        // The baggage line of the terminal TerminalTests builds (its check-in desk at cells 729..732 x 178..179, its belt ends (728, 179)
        // leading west and (733, 179) leading east): from each end a belt up to row 181, where the two join and run east into a generic
        // scanner (scan point (737, 181), diverted output down onto the cargo destroyer's scan point (737, 179)), on out through a gap in
        // the east wall (knocked out with the bulldozer, key B) and along below the stand to a cargo bay south-east of it (cells 763..774 x
        // 167..178, its departure belt end at (765, 178)); from its arrival belt end at (772, 178) a belt up to row 182 and west through a
        // second gap into a domestic baggage claim area in the open zone's north-east corner (cells 734..740 x 182..184, beside the
        // security station's lane), where it turns into a loop round the area (bags circle it until collected); all from the build menu.
        private static CargoBayController BuildBaggageLine()
        {
            // Tarmac under the bay and the belt's last turn down into it (an item outside stands on ground that is built on).
            Place("Infrastructure", "Tarmac", 764.5f, 168.5f, 772.5f, 180.5f);
            Place("Infrastructure", "Tarmac", 760.5f, 180.5f);
            // Ramp agents go out to the stand by a door in the secure zone's east wall.
            Place("Structures", "SmallDoor", 742f, 188f);
            PressKey(KeyCode.B);
            foreach (float y in new[] { 181f, 182f })
            {
                PointAt(742f, y);
                Press(0);
                Press(0);
            }
            Press(1);
            Place("Items", "ConveyorBelt", 727f, 179f, 727f, 180f);
            Place("Items", "ConveyorBelt", 734f, 179f, 734f, 180f);
            Place("Items", "ConveyorBelt", 727f, 181f, 735f, 181f);
            Place("Items", "GenericBaggageScanner", 737f, 180f);
            Place("Items", "ConveyorBeltCargoDestroyer", 736f, 179f);
            Place("Items", "ConveyorBelt", 739f, 181f, 764f, 181f);
            Place("Items", "ConveyorBelt", 765f, 181f, 765f, 179f);
            Place("Items", "CargoBay", 768.5f, 172.5f);
            // A secure zone painted over the service road beside the bay joins the airside ground (stand, tarmac) to the terminal's secure area.
            Place("Areas", "SecureZone", 759f, 170f, 762f, 167f);
            // A domestic baggage claim area by the east wall; the belt from the bay's arrival end comes in through the second gap.
            Place("Areas", "DomesticBaggageClaimArea", 734f, 184f, 740f, 182f);
            Place("Items", "ConveyorBelt", 772f, 179f, 772f, 181f);
            Place("Items", "ConveyorBelt", 772f, 182f, 735f, 182f);
            Place("Items", "ConveyorBelt", 734f, 182f, 734f, 183f);
            Place("Items", "ConveyorBelt", 734f, 184f, 739f, 184f);
            Place("Items", "ConveyorBelt", 740f, 184f, 740f, 183f);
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

        // The job, on the terminal and airside of the passenger test: with the belts, the generic scanner and a service truck bought in
        // procurement, a check-in desk feeds a belt through the scanner to a cargo bay by the stand; the desk, the stand and a baggage claim
        // area are joined to the bay, which opens with service roads at both its road connectors; a clerk, ramp agents and the rest are
        // hired and a flight allocated; its passengers' checked bags travel the belt, are scanned and are parked in the bay for the flight;
        // the service truck and the ramp agents unload the arriving bags from the aircraft to the bay, whose arrival belt takes them to the
        // baggage claim area, where their passengers collect them; the truck brings the parked bags to the aircraft.
        [Fact]
        public void CheckedBagsTravelTheScannedBeltToACargoBayAndOntoTheAircraftAndArrivingBagsAreTruckedToItAndBeltedToTheBaggageClaim()
        {
            StandModel stand = TerminalTests.BuildTerminalAndAirside();

            HireExecutives(Enums.EmployeeType.ProcurementDirector, Enums.EmployeeType.COO);
            Order("Baggage Handling Service");
            RunUntil(() => AirportController.Instance.HasConveyorBeltSystemUpgrade(), 300);
            BuildServiceRoads();
            Order("Generic Baggage Scanner", "Crafter Service Truck");
            RunUntil(() => AirportController.Instance.HasProcuredSecureConveyorBeltSystem(), 300);
            // The truck comes in from the east, through the checkpoint, to the depot.
            var truck = TrafficController.Instance.GetVehicleList().Values.OfType<ServiceTruckController>().Single();
            RunUntil(() => truck.ServiceVehicleModel.isAtAirport, 600);

            CargoBayController bay = BuildBaggageLine();
            var scanner = BuildingController.Instance.GetListOfSpecificItemType<ConveyorBeltScannerController>(Enums.ItemType.GenericConveyorBeltScanner).Single();
            Assert.True(scanner.isBuilt && scanner.isActivated && bay.isBuilt);
            Assert.Equal(Enums.ConveyorBeltNodeType.Scanner, ConveyorBeltSystemController.Instance.GetConveyorBeltNodeAtPosition(new Vector2(737f, 181f)).conveyorBeltNodeType);
            Assert.Equal(Enums.ConveyorBeltNodeType.CargoDestroyer, ConveyorBeltSystemController.Instance.GetConveyorBeltNodeAtPosition(new Vector2(737f, 179f)).conveyorBeltNodeType);
            Assert.True(bay.roadConnection[0] && bay.roadConnection[1]);

            Canvas.GetComponentInChildren<OperationsOverviewPanelUI>(true).baggageHandlingSystemSlider.value = 1f;
            var desk = BuildingController.Instance.GetListOfSpecificItemType<CheckInDeskController>(Enums.ItemType.CheckInDesk).Single();
            PlaceableRoom claim = BuildingController.Instance.GetListOfSpecificRoomType(Enums.RoomType.DomesticBaggageClaimArea).Single();
            Assert.Equal(16, claim.GetListOfRoomItems<PlaceableItem>(Enums.ItemType.ConveyorBelt).Count);
            Vector3 bayPosition = bay.transform.position;
            ConnectBaggageBay(730.5f, 178.5f, bayPosition.x, bayPosition.y + 3f);
            ConnectBaggageBay(752f, 195f, bayPosition.x, bayPosition.y + 3f);
            ConnectBaggageBay(737f, 183f, bayPosition.x, bayPosition.y + 3f);
            Assert.Equal(bay.GetReferenceID(), desk.connectedCargoBayReferenceID);
            Assert.Equal(bay.GetReferenceID(), stand.connectedCargoBayReferenceID);
            Assert.Equal(bay.GetReferenceID(), claim.connectedCargoBayReferenceID);
            // With service roads at both its road connectors the bay opens in its panel.
            FlightTests.Select(bayPosition.x, bayPosition.y + 3f);
            Click(FlightTests.PanelButton("ACTIVATE"));
            Assert.True(bay.isActivated);

            // More ramp agents than the bay has places for, so that some work the stand.
            TerminalTests.HireStaff(Enumerable.Repeat(Enums.EmployeeType.RampAgent, 6).ToArray());
            UIController.Instance.ShowHideManagementPanel(false);
            FlightTests.SignAirline(Enums.ThreeStepScale.Small);
            List<FlightSlotContainerUI> slots = FlightTests.OpenPlanner();
            int first = ((int)TimeController.Instance.GetCurrentContinuousTime().TimeOfDay.TotalMinutes + 190) / 5 * 5;
            CommercialFlightModel flight = slots[0].flight;
            FlightTests.Allocate(slots[0], first);
            PressKey(KeyCode.F);

            // The flight's departing passengers check in at the clerk's desk; the bags they drop on either of its belts pass the scanner and
            // are parked in the bay for the flight.
            RunUntil(() => bay.containedDepartureCargoReferenceIDs.Count >= 2, 2500);
            var parked = bay.containedDepartureCargoReferenceIDs.Select(id => (BagController)AirportController.Instance.GetAssetByReferenceID(id)).ToList();
            Assert.True(parked.Count >= 2);
            Assert.All(parked, bag => Assert.True(bag.BagModel.hasBeenScanned && bag.BagModel.isInCargoBay && bag.BagModel.hasBeenCheckedIn));
            Assert.All(parked, bag => Assert.Contains(bag.BagModel.referenceID, flight.departureBaggageReferenceList));
            Assert.All(parked, bag => Assert.True(Vector2.Distance(bag.transform.position, bay.transform.position) < 7f));
            // A parked bag clicked shows its kind and, as it has been scanned, its content.
            FlightTests.Select(parked[0].transform.position.x, parked[0].transform.position.y);
            Transform assetData = UIController.Instance.assetPanel.transform.Find("AssetDataDisplay");
            Assert.Equal("Checked In Baggage", assetData.Find("TypeValueText").GetComponent<Text>().text.Trim());
            Assert.Equal("YES", assetData.Find("ScannedValueText").GetComponent<Text>().text);

            // The aircraft lands; the truck, out of the vehicle depot with a baggage cart, waits at the stand while the ramp agents there
            // unload the arriving bags onto the cart, and brings them to the bay, where the ramp agents of its unloading side put them down.
            List<BagController> OnCart() => Object.FindObjectsOfType<BagController>().Where(bag => bag.BagModel.isOnTrailer && !flight.departureBaggageReferenceList.Contains(bag.BagModel.referenceID)).ToList();
            RunUntil(() => OnCart().Count > 0, 6000);
            AircraftModel aircraft = flight.Aircraft.am;
            Assert.True(aircraft.isAtStand && truck.ServiceVehicleModel.isOperated);
            RunUntil(() => flight.cargoUnloadingCompleted, 1000);
            Assert.True(flight.cargoUnloadingFromAircraftCompleted && flight.cargoUnloadingToCargoBayCompleted);
            Assert.Empty(OnCart());

            // The bags travel the belt to the baggage claim area, where their passengers pick them up from it.
            Assert.Equal(claim.GetReferenceID(), flight.cargoClaimAreaReferenceID);
            List<BagController> Claimed() => flight.arrivalBaggageReferenceList.Select(id => AirportController.Instance.GetAssetByReferenceID(id) as BagController)
                .Where(bag => bag != null && bag.BagModel.hasArrivedToCargoClaimArea && bag.BagModel.isBeingHandledByOwner).ToList();
            RunUntil(() => Claimed().Count > 0, 3000);
            Assert.NotEmpty(Claimed());

            // The ramp agents of the bay's loading side put the parked bags on the truck's cart, and those at the stand load them onto the
            // aircraft.
            RunUntil(() => flight.cargoLoadingCompleted && aircraft.LoadedCargo >= parked.Count, 2000);
            Assert.Empty(exceptions);
        }
    }
}
