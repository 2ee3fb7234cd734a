using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace AirportCEO.Tests
{
    // The baggage system of a new SandboxWorld game: belts, scanners, the cargo destroyer and the cargo bay.
    public class BaggageTests : GameSceneTest
    {
        public BaggageTests() => StartSandbox();

        private static Transform Canvas => GameObject.Find("Canvas").transform;

        // Buys the baggage handling service in procurement (a COO and a procurement director hired through the board), then the
        // given scanner upgrades, which procurement offers once the belts are in; each is delivered within the night, which the
        // development panel (F10) sets forward with its day-state buttons.
        private static void BuyBaggageSystem(params string[] upgrades)
        {
            HireExecutives(Enums.EmployeeType.ProcurementDirector, Enums.EmployeeType.COO);
            Transform management = ManagementPanelController.Instance.transform, economy = management.Find("EconomyPanel");
            Transform products = economy.Find("ProcurementPanel/ProcureableProductPanel/ProductList");
            Transform Product(string title) => products.Cast<Transform>().FirstOrDefault(p => p.Find("TitleText").GetComponent<Text>().text == title);
            Transform dayStates = Canvas.Find("DevelopmentPanel/ActionDisplay/Columns/Column2/DayStateGroup");
            void Order(string[] titles, string night, string morning)
            {
                Click(management.Find("MainTopPanel/EconomyButton"));
                Click(economy.Find("HeaderButtons/ProcurementButton"));
                RunUntil(() => titles.All(t => Product(t) != null), 300);
                foreach (string title in titles)
                {
                    Click(Product(title).Find("OrderButton"));
                    PlayerLoopRunner.RunFrame();
                }
                PressKey(KeyCode.F10);
                Click(dayStates.Find(night));
                RunUntil(() => TimeController.Instance.GetCurrentWorldTime().Time.Hour == 0, 2500);
                Click(dayStates.Find(morning));
                PressKey(KeyCode.F10);
            }
            Order(new[] { "Baggage Handling Service" }, "NightButton", "MorningButton");
            RunUntil(() => AirportController.Instance.HasConveyorBeltSystemUpgrade(), 300);
            if (upgrades.Length == 0) return;
            UIController.Instance.ShowHideManagementPanel(true);
            Order(upgrades, "NightButton", "MorningButton");
            RunUntil(() => AirportController.Instance.HasProcuredSecureConveyorBeltSystem(), 300);
        }

        // Places the object of a build button at (x, y), or dragged on to (x1, y1), and ends placing.
        private static void Place(string tab, string button, float x, float y, float? x1 = null, float? y1 = null)
        {
            ClickBuildButton(tab, button);
            PointAt(x, y);
            Press(0);
            if (x1 != null)
            {
                PointAt(x1.Value, y1.Value);
                Press(0);
            }
            Press(1);
        }

        // Clicks the world at (x, y) with the left mouse button, as the player selects what is there.
        private static void Select(float x, float y)
        {
            PointAt(x, y);
            Press(0);
        }

        // The button of the open object panel whose text starts so.
        private static Transform PanelButton(string text) => Canvas.Find("ObjectPanel/ObjectUIArea/ObjectUIList").Cast<Transform>()
            .Single(row => row.GetComponent<Button>() != null && row.GetComponentInChildren<Text>().text.StartsWith(text));

        // Selects the object at (x, y), clicks CONNECT BAGGAGE BAY in its panel and then the cargo bay at (bx, by); the next click ends the tool.
        private static void ConnectBaggageBay(float x, float y, float bx, float by)
        {
            Select(x, y);
            Click(PanelButton("CONNECT BAGGAGE BAY"));
            Select(bx, by);
            Select(bx, by);
            Press(1);
        }

        // A terminal over cells 711..722 x 139..150 with a check-in desk at 712..715 x 147..148 whose right belt leaves at (716, 148) into a
        // generic scanner (scan point (719, 148), diverted output (719, 147)), the cargo destroyer's scan point right below that, and belts
        // on through a gap in the wall (knocked out with the bulldozer, key B) to a cargo bay on a small stand beside the terminal (its
        // departure belt end at (733, 146)); all from the build menu.
        private static CargoBayController BuildBaggageLine()
        {
            BuildingTests.PlaceTerminal();
            Place("Items", "CheckInDesk", 713f, 147f);
            PressKey(KeyCode.B);
            PointAt(722f, 148f);
            Press(0);
            Press(0);
            Press(1);
            Place("Infrastructure", "SmallStand", 736f, 144f);
            Place("Items", "ConveyorBelt", 716f, 148f, 717f, 148f);
            Place("Items", "GenericBaggageScanner", 719f, 147f);
            Place("Items", "ConveyorBeltCargoDestroyer", 718f, 146f);
            Place("Items", "ConveyorBelt", 721f, 148f, 732f, 148f);
            Place("Items", "ConveyorBelt", 733f, 148f, 733f, 147f);
            Place("Items", "CargoBay", 736f, 140f);
            // A domestic baggage claim area in the terminal's south-west corner, a boarding desk beside it.
            Place("Areas", "DomesticBaggageClaimArea", 712f, 144f, 716f, 141f);
            Place("Items", "BoardingDesk", 718f, 141f);
            return BuildingController.Instance.GetListOfSpecificItemType<CargoBayController>(Enums.ItemType.CargoBay).Single();
        }

        // The job: with the belts and the generic scanner bought, a check-in desk feeds a belt through the scanner to a cargo bay by a stand;
        // the desk, the stand and the baggage claim area are joined to the bay with their panels' CONNECT BAGGAGE BAY buttons and the
        // baggage handling system is switched on in the operations panel. (The bay opens only with service roads at both its connectors,
        // which flights' ramp agents and service trucks need; that part is not built yet.) Bags dropped on the desk's belt are scanned: harmless ones reach
        // the bay, threats are diverted to the cargo destroyer.
        [Fact]
        public void ACheckInDeskFeedsAScannedBeltToACargoBayJoinedToAStandAndABaggageClaimArea()
        {
            BuyBaggageSystem("Generic Baggage Scanner");
            var buttons = Singleton<UpgradeButtonController>.Instance;
            Assert.True(buttons.tierOneSecureConveyorBeltSystemButtonTransform.gameObject.activeSelf && buttons.conveyorBeltCargoDestoyerTransform.gameObject.activeSelf);
            Assert.False(buttons.tierTwoSecureConveyorBeltSystemButtonTransform.gameObject.activeSelf);
            CargoBayController bay = BuildBaggageLine();
            var scanner = BuildingController.Instance.GetListOfSpecificItemType<ConveyorBeltScannerController>(Enums.ItemType.GenericConveyorBeltScanner).Single();
            Assert.True(scanner.isBuilt && scanner.isActivated && bay.isBuilt);
            Assert.Equal(Enums.ConveyorBeltNodeType.Scanner, ConveyorBeltSystemController.Instance.GetConveyorBeltNodeAtPosition(new Vector2(719f, 148f)).conveyorBeltNodeType);
            Assert.Equal(Enums.ConveyorBeltNodeType.CargoBayDeparture, ConveyorBeltSystemController.Instance.GetConveyorBeltNodeAtPosition(new Vector2(733f, 146f)).conveyorBeltNodeType);
            Assert.True(AirportController.Instance.HasConstructedConveyorBeltSystem());

            Canvas.GetComponentInChildren<OperationsOverviewPanelUI>(true).baggageHandlingSystemSlider.value = 1f;
            Assert.True(AirportController.Instance.AirportData.baggageHandlingSystemEnabled);
            var stand = (StandModel)BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.AircraftStand).Single();
            var desk = BuildingController.Instance.GetListOfSpecificItemType<CheckInDeskController>(Enums.ItemType.CheckInDesk).Single();
            PlaceableRoom claim = BuildingController.Instance.GetListOfSpecificRoomType(Enums.RoomType.DomesticBaggageClaimArea).Single();
            ConnectBaggageBay(713.5f, 147.5f, bay.transform.position.x, bay.transform.position.y);
            // The stand (selected on its top edge, clear of the bay) takes commercial flights once the boarding desk is joined to it.
            Select(718.5f, 141f);
            Click(PanelButton("CONNECT STAND"));
            Select(740f, 151f);
            Select(740f, 151f);
            Select(740f, 151f);
            Canvas.GetComponentInChildren<StandUI>().transform.Find("InteractionDisplay/COMArea/COMSlider").GetComponent<Slider>().value = 1f;
            Assert.True(stand.acceptCommercial);
            ConnectBaggageBay(740f, 151f, bay.transform.position.x, bay.transform.position.y);
            ConnectBaggageBay(714f, 142f, bay.transform.position.x, bay.transform.position.y);
            Assert.Equal(bay.GetReferenceID(), desk.connectedCargoBayReferenceID);
            Assert.Equal(bay.GetReferenceID(), stand.connectedCargoBayReferenceID);
            Assert.Equal(bay.GetReferenceID(), claim.connectedCargoBayReferenceID);

            // Random bags dropped on the desk's belts with the development panel's Spawn Random Baggage button (F10), until one harmless
            // bag has reached the bay and one threat (threat level 3 and up) has been destroyed.
            PressKey(KeyCode.F10);
            Transform spawn = Canvas.Find("DevelopmentPanel/ActionDisplay/Columns/Column1/SpawnBaggageGroup/SpawnRandomBaggageButton");
            var threats = new Dictionary<string, int>();
            bool Parked(string id) => (AirportController.Instance.GetAssetByReferenceID(id) as BagController)?.BagModel.isInCargoBay == true;
            bool Destroyed(string id) => AirportController.Instance.GetAssetByReferenceID(id) == null;
            for (int i = 0; i < 40 && !(threats.Any(b => b.Value < 3 && Parked(b.Key)) && threats.Any(b => b.Value >= 3 && Destroyed(b.Key))); i++)
            {
                Click(spawn);
                BagController bag = Object.FindObjectsOfType<BagController>().First(b => !threats.ContainsKey(b.BagModel.referenceID) && !b.BagModel.isInCargoBay);
                threats[bag.BagModel.referenceID] = bag.BagModel.threatLevel;
                PlayerLoopRunner.Run(100);
            }
            PlayerLoopRunner.Run(300);

            Assert.Contains(threats, b => b.Value < 3 && Parked(b.Key));
            Assert.Contains(threats, b => b.Value >= 3 && Destroyed(b.Key));
            Assert.All(threats.Where(b => Parked(b.Key)), b => Assert.True(b.Value < 3));
            Assert.All(threats.Where(b => Destroyed(b.Key)), b => Assert.True(b.Value >= 3));
            Assert.All(threats.Where(b => Parked(b.Key)), b => Assert.True(((BagController)AirportController.Instance.GetAssetByReferenceID(b.Key)).BagModel.hasBeenScanned));
            Assert.Equal(threats.Count(b => Parked(b.Key)), bay.containedDepartureCargoReferenceIDs.Count);
            Assert.Empty(exceptions);
        }
    }
}
