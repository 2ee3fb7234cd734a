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

        // Places the prefab of a build button with a click at (x, y), or dragged from there to (toX, toY); a right click on open ground
        // ends placing unless told not to (one on a taxiway node or a desk would open its options instead).
        private static void Build(string tab, string name, float x, float y, float? toX = null, float? toY = null, bool end = true)
        {
            ClickBuildButton(tab, name);
            PointAt(x, y);
            Press(0);
            if (toX != null)
            {
                PointAt(toX.Value, toY.Value);
                Press(0);
            }
            if (end) EndPlacing();
        }

        private static void EndPlacing()
        {
            PointAt(760f, 460f);
            Press(1);
            PlayerLoopRunner.Run(5);
        }

        // Clicks the world at (x, y) with the left mouse button, as the player selects an object there.
        private static void Select(float x, float y)
        {
            PointAt(x, y);
            Press(0);
        }

        // The button of the opened object panel that reads text.
        private static Transform PanelButton(string text) => ObjectPanelList.Cast<Transform>()
            .SingleOrDefault(row => row.GetComponent<Button>() != null && row.GetComponentInChildren<Text>().text.StartsWith(text))
            ?? throw new Exception(string.Join(",", ObjectPanelList.GetComponentsInChildren<Text>().Select(t => t.text)) + " / " + SelectionController.Instance.selectedObject);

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
            Assert.True(BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.Runway).Count == 1, Canvas.Find("GameMessagePanel/GameMessageText").GetComponent<Text>().text);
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

        private static Transform StatusBar => Canvas.Find("TopPanel/StatusBar");

        // A small runway along y = 420 and a small stand at (752, 384) opened in their panels (the stand for GA too), a taxiway laid between
        // them with a line of nodes on it, the node at y = 408 made a holding point with a right click, and an ATC tower; the airport opened
        // in its operations panel.
        private static (RunwayModel, StandModel) BuildAirfield()
        {
            Build("Infrastructure", "SmallRunway", 752f, 420f);
            var runway = (RunwayModel)BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.Runway).Single();
            Select(752f, 420f);
            Click(PanelButton("OPEN RUNWAY"));
            Build("Infrastructure", "SmallStand", 752f, 384f);
            var stand = (StandModel)BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.AircraftStand).Single();
            Build("Infrastructure", "Taxiway", 752f, 412f, 752f, 396f);
            // Still placing nodes, a right click on one offers to make it a holding point.
            Build("Infrastructure", "TaxiwayNode", 752f, 416f, 752f, 396f, end: false);
            PointAt(752f, 408f);
            Press(1);
            Click(Canvas.Find("RightClickOptionsPanel/OptionsList").Cast<Transform>().Single(option => option.GetComponentInChildren<Text>().text.StartsWith("Holding Point")));
            EndPlacing();
            RunUntil(() => stand.HasTaxiwayConnection, 100);
            Select(752f, 384f);
            Click(PanelButton("OPEN STAND"));
            Canvas.GetComponentInChildren<StandUI>().transform.Find("InteractionDisplay/GAArea/GASlider").GetComponent<Slider>().value = 1f;
            Build("Structures", "SmallATCTower", 780f, 380f);
            Canvas.GetComponentInChildren<OperationsOverviewPanelUI>(true).airportStatusSlider.value = 1f;
            RunUntil(() => AirportController.Instance.CanAirportAcceptGAFlights(), 300);
            return (runway, stand);
        }

        [Fact]
        public void ATaxiwayLaidFromTheRunwayToAStandConnectsTheStandAndANodeNearTheRunwayIsMadeAHoldingPoint()
        {
            (RunwayModel runway, StandModel stand) = BuildAirfield();
            Build("Infrastructure", "TaxiwayNode", 732f, 404f);
            Assert.Null(TaxiwayController.Instance.GetNodeAtPosition(new Vector2(732f, 404f)));
            Assert.Equal(5, BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.Taxiway).Count);
            Assert.Equal(6, BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.TaxiwayNode).Count);
            Assert.True(stand.HasTaxiwayConnection && stand.isActivated && stand.acceptGA);
            Assert.True(TaxiwayController.Instance.GetNodeAtPosition(new Vector2(752f, 408f)).isHoldingPoint);
            Assert.True(AirportController.Instance.hasATC);
            Assert.Empty(exceptions);
        }

        [Fact]
        public void AGAFlightAcceptedInTheGAPanelLandsParksAtTheStandAndDeparts()
        {
            (RunwayModel runway, StandModel stand) = BuildAirfield();
            Click(StatusBar.Find("TimeControl/TripleTimeButton"));
            RunUntil(() => AirTrafficController.GAFlightAwaiting, 3000);
            Click(StatusBar.Find("PanelButtons/GAButton"));
            PlayerLoopRunner.Run(30);
            Click(Canvas.Find("TopPanel/GAPanel/MainPanel/ButtonPanel/AcceptButton"));
            var flight = (GeneralFlightModel)AirTrafficController.Instance.GetFlightList().Values.Single();
            Assert.Equal(stand.GetReferenceID(), flight.assignedStandReferenceID);

            RunUntil(() => flight.AircraftIsAssigned && flight.Aircraft.am.aircraftAction == Enums.AircraftAction.ShutDown, 5000);
            AircraftController aircraft = flight.Aircraft;
            Assert.True(aircraft.am.hasLanded && aircraft.am.isAtStand);
            Assert.Equal(1, runway.nbrOfLandings);
            RunUntil(() => aircraft.am.hasDeparted, 8000);
            Assert.Equal(1, runway.nbrOfTakeoffs);
            Assert.Empty(exceptions);
        }

        // A terminal of 3x3 foundations beside the stand (cells 727..738 x 379..390), a check-in desk and a boarding desk joined to the
        // stand with the desk panel's connect tool; the stand then takes commercial flights.
        private static void BuildTerminal(StandModel stand)
        {
            Build("Structures", "TerminalFoundation", 728f, 388f, 736f, 380f);
            Build("Items", "CheckInDesk", 731f, 385f);
            Build("Items", "BoardingDesk", 736.5f, 384f);
            var gate = BuildingController.Instance.GetListOfSpecificItemType<BoardingDeskController>(Enums.ItemType.BoardingDesk).Single();
            Assert.True(BuildingController.Instance.GetListOfSpecificItemType<CheckInDeskController>(Enums.ItemType.CheckInDesk).Count == 1);
            Select(736.5f, 384f);
            Click(PanelButton("CONNECT STAND"));
            Select(752f, 384f);
            Assert.Equal(stand.GetReferenceID(), gate.assignedStandReferenceID);
            // The first click after joining only ends the connect tool; the next opens the stand's panel.
            Select(752f, 384f);
            Select(752f, 384f);
            Canvas.GetComponentInChildren<StandUI>().transform.Find("InteractionDisplay/COMArea/COMSlider").GetComponent<Slider>().value = 1f;
            Assert.True(stand.acceptCommercial);
        }

        private static Transform Planner => Canvas.Find("MenuPanels/FlightPlannerPanel");

        // Drags a flight of the planner's allocation list onto the stand's row so that it arrives at the given minute of the day, and confirms it.
        private static void Allocate(FlightSlotContainerUI slot, int arrivalMinute, bool confirm = true)
        {
            var drag = slot.GetComponent<FlightSlotContainerInteractionHandler>();
            var pointer = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
            drag.OnBeginDrag(pointer);
            Transform row = Planner.GetComponentInChildren<FlightScheduleRowContainerUI>().transform;
            Input.mousePosition = new Vector3(arrivalMinute + (float)slot.flight.turnaroundTime.TotalMinutes / 2f, row.position.y);
            drag.OnDrag(pointer);
            drag.OnEndDrag(pointer);
            if (confirm) Click(slot.confirmFlightPlanButton.transform);
        }

        [Fact(Skip = "WIP")]
        public void TwoFlightsAllocatedInTheFlightPlannerLandAtTheStandTurnAroundDepartAndAreListedOnTheInformationDisplay()
        {
            (RunwayModel runway, StandModel stand) = BuildAirfield();
            BuildTerminal(stand);
            Console.WriteLine("DBGT " + string.Join("\n", exceptions));
            RunUntil(() => AirportController.Instance.CanAirportAcceptCommercialFlights(), 300);
            var airline = (AirlineModel)BusinessController.Instance.GenerateBusiness(Enums.BusinessType.Airline, Enums.BusinessClass.Cheap); // LOCALHACK
            BusinessController.Instance.AcceptBusiness(airline); // LOCALHACK

            Input.PressKey(KeyCode.F);
            RunUntil(() => FlightPlannerPanelUI.Instance.isDisplayed, 100);
            Transform allocation = Planner.Find("AllocationPanel/AllocationDisplay/AllocationList");
            Click(allocation.GetChild(0));
            PlayerLoopRunner.Run(2);
            List<FlightSlotContainerUI> slots = allocation.GetComponentsInChildren<FlightSlotContainerUI>().ToList();
            Assert.True(slots.Count >= 2);
            int now = (int)TimeController.Instance.GetCurrentContinuousTime().TimeOfDay.TotalMinutes;
            int first = (now / 60 + 4) * 60;
            Allocate(slots[0], first);
            Allocate(slots[1], first + (int)slots[0].flight.turnaroundTime.TotalMinutes + 60);
            CommercialFlightModel flight = slots[0].flight;
            Assert.True(flight.isAllocated && slots[1].flight.isAllocated);
            Assert.Equal(stand.GetReferenceID(), flight.assignedStandReferenceID);
            Assert.Equal(first, (int)flight.arrivalTimeDT.TimeOfDay.TotalMinutes);
            Console.WriteLine("DBGX " + string.Join("\n", exceptions));
            Assert.Equal(("ON TIME", Enums.MessageSeverity.Low), (AirTrafficController.Instance.GetFlightStatus(flight).statusMessage, AirTrafficController.Instance.GetFlightStatus(flight).statusSeverity));

            // The flight schedule display of the status bar lists both arrivals and departures.
            Click(StatusBar.Find("PanelButtons/FlightScheduleButton"));
            PlayerLoopRunner.Run(30);
            Transform schedule = Canvas.Find("TopPanel/FlightSchedulePanel");
            Assert.Equal(2, schedule.Find("ArrivalsDisplay/ArrivalsList").childCount);
            Assert.Equal(2, schedule.Find("DeparturesDisplay/DeparturesList").childCount);
            Assert.Contains(schedule.Find("ArrivalsDisplay/ArrivalsList").GetComponentsInChildren<Text>(), t => t.text == flight.arrivalFlightNbr);

            Click(StatusBar.Find("TimeControl/TripleTimeButton"));
            RunUntil(() => flight.AircraftIsAssigned && flight.Aircraft.am.aircraftAction == Enums.AircraftAction.ShutDown, 6000);
            AircraftController aircraft = flight.Aircraft;
            Assert.True(aircraft.am.hasLanded && aircraft.am.isAtStand && flight.turnaroundInProgress);
            Assert.Empty(exceptions);
        }
    }
}
