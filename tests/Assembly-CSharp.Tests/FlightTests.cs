using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace AirportCEO.Tests
{
    // The airside of a new SandboxWorld game built and run as the player does it: build buttons and the mouse, the object panels,
    // the GA panel and the flight planner.
    public class FlightTests : GameSceneTest
    {
        // A new game, once the airport has counted its delivery site (nothing is built without one).
        public FlightTests()
        {
            StartSandbox();
            RunUntil(() => AirportController.Instance.hasDeliverySite, 300);
        }

        private static Transform Canvas => GameObject.Find("Canvas").transform;
        private static Transform ObjectPanelList => Canvas.Find("ObjectPanel/ObjectUIArea/ObjectUIList");

        // Places the prefab of a build button with a click at (x, y), or dragged from there to (toX, toY).
        private static void Build(string tab, string name, float x, float y, float? toX = null, float? toY = null)
        {
            ClickBuildButton(tab, name);
            PointAt(x, y);
            Press(0);
            if (toX != null)
            {
                PointAt(toX.Value, toY.Value);
                Press(0);
            }
            Press(1);
        }

        // Clicks the world at (x, y) with the left mouse button, as the player selects an object there.
        private static void Select(float x, float y)
        {
            PointAt(x, y);
            Press(0);
        }

        // The button of the opened object panel that reads text.
        private static Transform PanelButton(string text) => ObjectPanelList.Cast<Transform>()
            .Single(row => row.GetComponent<Button>() != null && row.GetComponentInChildren<Text>().text.StartsWith(text));

        private static void ClickUpgrade(string text)
        {
            var container = Canvas.GetComponentsInChildren<StructureUpgradeContainerUI>().Single(c => c.transform.Find("UpgradeText").GetComponent<Text>().text.StartsWith(text));
            try { container.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left }); } catch (TypeInitializationException) { }
            PlayerLoopRunner.Run(2);
        }

        [Fact]
        public void ARunwayBuiltFromTheBuildMenuIsOpenedExtendedAndUpgradedToAsphaltInItsPanel()
        {
            Build("Infrastructure", "SmallRunway", 752f, 420f);
            Assert.True(BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.Runway).Count == 1, Canvas.Find("GameMessagePanel/GameMessageText").GetComponent<Text>().text + string.Join("\n", exceptions));
            var runway = (RunwayModel)BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.Runway).Single();
            Assert.True(runway.isBuilt);
            Assert.False(runway.isActivated);
            Assert.Equal("RUNWAY   1", runway.runwayName);

            Select(752f, 420f);
            Assert.True(Canvas.GetComponentInChildren<RunwayUI>().gameObject.activeInHierarchy);
            Click(PanelButton("OPEN RUNWAY"));
            Assert.True(runway.isActivated);
            float length = runway.length;
            Click(PanelButton("UPGRADES"));
            ClickUpgrade("EXTEND RUNWAY TOWARDS E");
            Assert.Equal(length + 20f, runway.length);
            ClickUpgrade("UPGRADE TO ASPHALT");
            Assert.Equal(Enums.FoundationType.Asphalt, runway.runwayFoundation);
            Assert.True(runway.hasApproachLights);
            Assert.Empty(exceptions);
        }

        [Fact]
        public void ATaxiwayLaidFromTheRunwayToAStandConnectsTheStandAndANodeNearTheRunwayIsMadeAHoldingPoint()
        {
            Build("Infrastructure", "SmallRunway", 752f, 420f);
            Build("Infrastructure", "SmallStand", 752f, 384f);
            var stand = (StandModel)BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.AircraftStand).Single();
            Build("Infrastructure", "TaxiwayNode", 732f, 404f);
            Assert.Empty(BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.TaxiwayNode));

            Build("Infrastructure", "Taxiway", 752f, 412f, 752f, 396f);
            Build("Infrastructure", "TaxiwayNode", 752f, 416f, 752f, 396f);
            Assert.True(BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.Taxiway).Count > 0, Canvas.Find("GameMessagePanel/GameMessageText").GetComponent<Text>().text);
            Assert.True(6 == BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.TaxiwayNode).Count, Canvas.Find("GameMessagePanel/GameMessageText").GetComponent<Text>().text + BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.TaxiwayNode).Count);
            RunUntil(() => stand.HasTaxiwayConnection, 100);

            PointAt(752f, 408f);
            Press(1);
            Click(Canvas.Find("RightClickOptionsPanel/OptionsList").Cast<Transform>().Single(option => option.GetComponentInChildren<Text>().text.StartsWith("Holding Point")));
            Assert.True(TaxiwayController.Instance.GetNodeAtPosition(new Vector2(752f, 408f)).isHoldingPoint);
            Assert.True(TaxiwayController.Instance.HoldingPointExists());
            Assert.Empty(exceptions);
        }
    }
}
