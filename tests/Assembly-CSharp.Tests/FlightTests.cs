using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace AirportCEO.Tests
{
    // The airside of a new SandboxWorld game built and run as the player does it: build buttons and the mouse, the object panels,
    // the contract panel, the GA panel and the flight planner.
    public class FlightTests : GameSceneTest
    {
        // A new game, once the airport has counted its delivery site (nothing is built without one).
        public FlightTests()
        {
            StartSandbox();
            RunUntil(() => AirportController.Instance.hasDeliverySite, 300);
        }

        private static Transform Canvas => GameObject.Find("Canvas").transform;
        private static Transform StatusBar => Canvas.Find("TopPanel/StatusBar");
        private static Transform Planner => Canvas.Find("MenuPanels/FlightPlannerPanel");

        // Places the object of a build button with a click at (x, y), or dragged from there to (toX, toY); a right click on open ground
        // ends placing unless told not to (one on a taxiway node or a desk would open its options instead).
        internal static void Build(string tab, string name, float x, float y, float? toX = null, float? toY = null, bool end = true)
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

        internal static void EndPlacing()
        {
            PointAt(760f, 460f);
            Press(1);
            PlayerLoopRunner.Run(5);
        }

        // Clicks the world at (x, y) with the left mouse button, as the player selects what is there.
        internal static void Select(float x, float y)
        {
            PointAt(x, y);
            Press(0);
        }

        // The button of the open object panel whose text starts so.
        internal static Transform PanelButton(string text) => Canvas.Find("ObjectPanel/ObjectUIArea/ObjectUIList").Cast<Transform>()
            .Single(row => row.GetComponent<Button>() != null && row.GetComponentInChildren<Text>().text.StartsWith(text));

        internal static T Single<T>(Enums.StructureType type) where T : PlaceableStructure =>
            (T)BuildingController.Instance.GetListOfSpecificStructureType(type).Single();

        // A small runway along y = 420 opened in its panel, an ATC tower, the airport opened in its operations panel.
        internal static RunwayModel BuildRunwayAndTower()
        {
            Build("Infrastructure", "SmallRunway", 752f, 420f);
            Select(752f, 420f);
            Click(PanelButton("OPEN RUNWAY"));
            Build("Structures", "SmallATCTower", 700f, 440f);
            Canvas.GetComponentInChildren<OperationsOverviewPanelUI>(true).airportStatusSlider.value = 1f;
            return Single<RunwayModel>(Enums.StructureType.Runway);
        }

        // A taxiway from the runway down to the stand's connector at (x, connectorY): foundation dragged over the tiles between, a line of
        // nodes on it; the stand is then opened in its panel.
        internal static void LayTaxiway(StandModel stand, float x, float connectorY, bool holdingPoint)
        {
            Build("Infrastructure", "Taxiway", x, 412f, x, connectorY);
            Build("Infrastructure", "TaxiwayNode", x, 416f, x, connectorY, end: false);
            if (holdingPoint)
            {
                // Still placing nodes, a right click on one offers to make it a holding point.
                PointAt(x, 408f);
                Press(1);
                Click(Canvas.Find("RightClickOptionsPanel/OptionsList").Cast<Transform>().Single(option => option.GetComponentInChildren<Text>().text.StartsWith("Holding Point")));
            }
            EndPlacing();
            RunUntil(() => stand.HasTaxiwayConnection, 100);
            Select(stand.transform.position.x, stand.transform.position.y);
            Click(PanelButton("OPEN STAND"));
        }

        // The runway and tower, a small stand at (752, 384) with a taxiway to it (a holding point at y = 408), opened, for GA too.
        private static (RunwayModel, StandModel) BuildAirfield()
        {
            RunwayModel runway = BuildRunwayAndTower();
            Build("Infrastructure", "SmallStand", 752f, 384f);
            var stand = Single<StandModel>(Enums.StructureType.AircraftStand);
            LayTaxiway(stand, 752f, 396f, holdingPoint: true);
            Canvas.GetComponentInChildren<StandUI>().transform.Find("InteractionDisplay/GAArea/GASlider").GetComponent<Slider>().value = 1f;
            RunUntil(() => AirportController.Instance.CanAirportAcceptGAFlights(), 300);
            return (runway, stand);
        }

        // A terminal built up to the stand's left edge (foundations from x = 723 to wall, walled on its rim, y 375..394): an open zone in the
        // south (y 376..383) with a check-in desk, a secure zone in the north (384..393) behind a security station, and in it the gate.
        private static void BuildTerminal(StandModel stand, float wall)
        {
            Build("Structures", "TerminalFoundation", 724f, 392f, wall - 2f, 376f);
            Build("Areas", "OpenZone", 724f, 383f, wall - 1f, 376f);
            Build("Areas", "SecureZone", 724f, 393f, wall - 1f, 384f);
            Build("Items", "SmallSecurityStation", 728f, 382.5f);
            Build("Items", "CheckInDesk", 731f, 378f);
            BuildGate(stand, wall - 3f, 387f);
        }

        // A boarding desk at (x, y) in a secure zone, joined to the stand with the desk panel's connect tool; the stand then takes commercial flights.
        internal static void BuildGate(StandModel stand, float x, float y)
        {
            Build("Items", "BoardingDesk", x, y);
            Select(x + 0.5f, y);
            Click(PanelButton("CONNECT STAND"));
            Select(stand.transform.position.x, stand.transform.position.y);
            // The first click after joining only ends the connect tool; the next opens the stand's panel.
            Select(stand.transform.position.x, stand.transform.position.y);
            Select(stand.transform.position.x, stand.transform.position.y);
            Canvas.GetComponentInChildren<StandUI>().transform.Find("InteractionDisplay/COMArea/COMSlider").GetComponent<Slider>().value = 1f;
            Assert.True(stand.acceptCommercial);
        }

        // Signs the first business the contract panel offers that is of the kind asked for (reached through the status bar's e-mail button
        // and the economy tab).
        private static T Sign<T>(Func<T, bool> wanted) where T : BusinessModel
        {
            Click(StatusBar.Find("PanelButtons/EmailButton"));
            Transform management = ManagementPanelController.Instance.transform;
            Click(management.Find("MainTopPanel/EconomyButton"));
            Click(management.Find("EconomyPanel/HeaderButtons/ContractsButton"));
            Transform list = management.Find("EconomyPanel/ContractPanel/ContractDisplay/ContractViewport/ContractList");
            Transform offer = null;
            RunUntil(() =>
            {
                Click(management.Find("EconomyPanel/ContractPanel/HeaderButtons/DisplayOfferedContractsButton"));
                offer = list.Cast<Transform>().FirstOrDefault(c => c.GetComponent<ContractGridContainerUI>().CurrentBusiness is T business && wanted(business));
                return offer != null;
            }, 3000);
            var signed = (T)offer.GetComponent<ContractGridContainerUI>().CurrentBusiness;
            Click(offer);
            Click(Singleton<SelectedContractUI>.Instance.transform.Find("SignArea/AcceptButton"));
            RunUntil(() => signed.contract.isAccepted, 200);
            return signed;
        }

        // Signs the first airline offered that flies the aircraft asked for.
        internal static AirlineModel SignAirline(Enums.ThreeStepScale aircraft) => Sign<AirlineModel>(airline => airline.flightList.Any(f => f.weightClass == aircraft));

        // Opens the flight planner with its key (F) and the signed airline's flights in its allocation list.
        internal static List<FlightSlotContainerUI> OpenPlanner()
        {
            PressKey(KeyCode.F);
            RunUntil(() => FlightPlannerPanelUI.Instance.isDisplayed, 100);
            Transform allocation = Planner.Find("AllocationPanel/AllocationDisplay/AllocationList");
            Click(allocation.GetChild(0));
            PlayerLoopRunner.Run(2);
            return allocation.GetComponentsInChildren<FlightSlotContainerUI>().ToList();
        }

        // Drags a flight from the allocation list onto the stand's row of the schedule (a unit a minute) so that it arrives at the given minute
        // of the day; confirms it with its button when the planner takes it there. Returns the message the planner shows while it is dragged, if any.
        internal static string Allocate(FlightSlotContainerUI slot, int arrivalMinute)
        {
            var drag = slot.GetComponent<FlightSlotContainerInteractionHandler>();
            var pointer = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
            drag.OnBeginDrag(pointer);
            Transform row = Planner.GetComponentInChildren<FlightScheduleRowContainerUI>().transform;
            Input.mousePosition = new Vector3(arrivalMinute + (float)slot.flight.turnaroundTime.TotalMinutes / 2f, row.position.y);
            drag.OnDrag(pointer);
            string message = HoverPanel.Instance.gameObject.activeSelf ? HoverPanel.Instance.transform.Find("DescriptionText").GetComponent<Text>().text : null;
            drag.OnEndDrag(pointer);
            if (message == null) Click(slot.confirmFlightPlanButton.transform);
            return message;
        }

        private static FlightStatus Status(FlightModel flight) => AirTrafficController.Instance.GetFlightStatus(flight);

        [Fact]
        public void ARunwayBuiltFromTheBuildMenuIsOpenedExtendedAndUpgradedToAsphaltInItsPanel()
        {
            Build("Infrastructure", "SmallRunway", 752f, 420f);
            var runway = Single<RunwayModel>(Enums.StructureType.Runway);
            Assert.True(runway.isBuilt && !runway.isActivated);
            Assert.Equal("RUNWAY   1", runway.runwayName);

            Select(752f, 420f);
            Assert.True(Canvas.GetComponentInChildren<RunwayUI>().gameObject.activeInHierarchy);
            Click(PanelButton("OPEN RUNWAY"));
            Assert.True(runway.isActivated);
            float length = runway.length;
            Click(PanelButton("UPGRADES"));
            // The upgrade panel's rows take the click themselves; the panel lists them anew.
            void Upgrade(string text)
            {
                Canvas.GetComponentsInChildren<StructureUpgradeContainerUI>().Single(c => c.transform.Find("UpgradeText").GetComponent<Text>().text.StartsWith(text))
                    .OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
                PlayerLoopRunner.RunFrame();
            }
            Upgrade("EXTEND RUNWAY TOWARDS E");
            Assert.Equal(length + 20f, runway.length);
            Upgrade("UPGRADE TO ASPHALT");
            Assert.Equal(Enums.FoundationType.Asphalt, runway.runwayFoundation);
            Assert.True(runway.hasApproachLights);
            Assert.Equal(2, runway.GetComponentsInChildren<SpriteRenderer>().Count(r => r.name.StartsWith("RunwayApproachLightSmall")));
            // An asphalt runway offers PAPI lights instead.
            Upgrade("BUILD PAPI LIGHTS");
            PointAt(740f, 430f);
            Press(0);
            EndPlacing();
            Assert.Single(BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.PAPI));
            Assert.Empty(exceptions);
        }

        [Fact]
        public void ATaxiwayLaidFromTheRunwayToAStandConnectsTheStandAndANodeNearTheRunwayIsMadeAHoldingPoint()
        {
            (RunwayModel runway, StandModel stand) = BuildAirfield();
            Assert.Equal(5, BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.Taxiway).Count);
            Assert.Equal(6, BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.TaxiwayNode).Count);
            Assert.True(stand.HasTaxiwayConnection && stand.isActivated && stand.acceptGA);
            Assert.True(TaxiwayController.Instance.GetNodeAtPosition(new Vector2(752f, 408f)).isHoldingPoint);
            Assert.True(AirportController.Instance.hasATC);
            // A taxiway node needs a taxiway or runway under it.
            Build("Infrastructure", "TaxiwayNode", 732f, 404f);
            Assert.Null(TaxiwayController.Instance.GetNodeAtPosition(new Vector2(732f, 404f)));
            Assert.Equal(6, BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.TaxiwayNode).Count);
            Assert.Empty(exceptions);
        }

        [Fact]
        public void AGAFlightAcceptedInTheGAPanelLandsAndParksAtTheStand()
        {
            (RunwayModel runway, StandModel stand) = BuildAirfield();
            Click(StatusBar.Find("TimeControl/TripleTimeButton"));
            RunUntil(() => AirTrafficController.GAFlightAwaiting, 3000);
            Click(StatusBar.Find("PanelButtons/GAButton"));
            PlayerLoopRunner.Run(30);
            Click(Canvas.Find("TopPanel/GAPanel/MainPanel/ButtonPanel/AcceptButton"));
            var flight = (GeneralFlightModel)AirTrafficController.Instance.GetFlightList().Values.Single();
            Assert.Equal(stand.GetReferenceID(), flight.assignedStandReferenceID);

            RunUntil(() => flight.AircraftIsAssigned && flight.Aircraft.am.aircraftAction == Enums.AircraftAction.ShutDown, 3000);
            Assert.True(flight.Aircraft.am.hasLanded && flight.Aircraft.am.isAtStand);
            Assert.Contains(flight.Aircraft.am.aircraftType, new[] { Enums.AircraftType.CESSNA182, Enums.AircraftType.CESSNA208 });
            Assert.Equal(1, runway.nbrOfLandings);
            Assert.Same(flight, stand.OccupyingFlight);
            Assert.Empty(exceptions);
        }

        // A landing fee set in the fees panel, which a CFO unlocks, is charged when an aircraft lands.
        [Fact]
        public void WithACFOHiredALandingFeeSetInTheFeesPanelIsChargedWhenTheAircraftLands()
        {
            BuildAirfield();
            HireExecutives(Enums.EmployeeType.CFO);
            Transform economy = ManagementPanelController.Instance.transform.Find("EconomyPanel");
            Click(ManagementPanelController.Instance.transform.Find("MainTopPanel/EconomyButton"));
            Click(economy.Find("BudgetPanel/HeaderButtons/FeesButton"));
            var slider = economy.Find("BudgetPanel/FeesPanel/aviationLightLandingSliderContainer/Slider").GetComponent<Slider>();
            Assert.True(slider.interactable, "the fee can be set with a CFO");
            slider.value = slider.maxValue * 0.75f;
            Assert.Equal("$" + slider.value.ToString("N0"), economy.Find("BudgetPanel/FeesPanel/aviationLightLandingSliderContainer/SliderValueDisplay/SliderValueText").GetComponent<Text>().text);

            // A GA flight (a light aircraft) accepted in the GA panel lands.
            Click(StatusBar.Find("TimeControl/TripleTimeButton"));
            RunUntil(() => AirTrafficController.GAFlightAwaiting, 3000);
            Click(StatusBar.Find("PanelButtons/GAButton"));
            PlayerLoopRunner.Run(30);
            Click(Canvas.Find("TopPanel/GAPanel/MainPanel/ButtonPanel/AcceptButton"));
            FlightModel flight = AirTrafficController.Instance.GetFlightList().Values.Single();
            float income = EconomyController.Instance.GetEconomyData().totalIncomeRunwayFees;
            RunUntil(() => flight.AircraftIsAssigned && flight.Aircraft.am.hasLanded, 2000);
            Assert.Equal(income + slider.value, EconomyController.Instance.GetEconomyData().totalIncomeRunwayFees);
            Assert.Empty(exceptions);
        }

        [Fact]
        public void TwoFlightsAllocatedInTheFlightPlannerAreListedOnTheInformationDisplayAndTheFirstLandsTurnsAroundAndDeparts()
        {
            (RunwayModel runway, StandModel stand) = BuildAirfield();
            BuildTerminal(stand, 742f);
            AirlineModel airline = SignAirline(Enums.ThreeStepScale.Small);
            // The signed airline is listed with an expiry after the day of its offer.
            Transform contracts = ManagementPanelController.Instance.transform.Find("EconomyPanel/ContractPanel");
            Click(contracts.Find("HeaderButtons/DisplayAcceptedContractsButton"));
            Transform row = contracts.Find("ContractDisplay/ContractViewport/ContractList").Cast<Transform>().Single(c => c.GetComponent<ContractGridContainerUI>().CurrentBusiness == airline);
            Assert.NotEqual("Expires: " + airline.contract.offerDate.ToShortDateString(), row.Find("InformationList/TextArea/ExpiryDateText").GetComponent<Text>().text);
            List<FlightSlotContainerUI> slots = OpenPlanner();
            Assert.Equal(airline.flightList.Count, slots.Count);

            // The earliest arrival the planner takes is three hours ahead; the second flight an hour after the first has left.
            int first = ((int)TimeController.Instance.GetCurrentContinuousTime().TimeOfDay.TotalMinutes + 190) / 5 * 5;
            CommercialFlightModel flight = slots[0].flight, next = slots[1].flight;
            Allocate(slots[0], first);
            Allocate(slots[1], first + (int)flight.turnaroundTime.TotalMinutes + 60);
            Assert.True(flight.isAllocated && next.isAllocated);
            Assert.Equal(stand.GetReferenceID(), flight.assignedStandReferenceID);
            Assert.Equal(first, (int)flight.arrivalTimeDT.TimeOfDay.TotalMinutes);
            Assert.Equal(flight.arrivalTimeDT.Add(flight.turnaroundTime), flight.departureTimeDT);
            Assert.Equal(("ON TIME", Enums.MessageSeverity.Low), (Status(flight).statusMessage, Status(flight).statusSeverity));
            // A late flight is sent away rather than asked about.
            Planner.Find("FlightPlanningSettings").GetComponent<Dropdown>().value = (int)Enums.DelayActionType.AlwaysSendAway;

            // The flight schedule display of the status bar lists both arrivals and departures.
            Click(StatusBar.Find("PanelButtons/FlightScheduleButton"));
            PlayerLoopRunner.Run(30);
            Transform schedule = Canvas.Find("TopPanel/FlightSchedulePanel");
            List<string> Listed(string list) => schedule.Find(list).GetComponentsInChildren<FlightScheduleContainerUI>().Select(c => c.transform.Find("FlightNbrText").GetComponent<Text>().text).ToList();
            Assert.Equal(new[] { flight.arrivalFlightNbr, next.arrivalFlightNbr }, Listed("ArrivalsDisplay/ArrivalsList"));
            Assert.Equal(new[] { flight.departureFlightNbr, next.departureFlightNbr }, Listed("DeparturesDisplay/DeparturesList"));

            Click(StatusBar.Find("TimeControl/TripleTimeButton"));
            RunUntil(() => flight.AircraftIsAssigned && flight.Aircraft.am.aircraftAction == Enums.AircraftAction.ShutDown, 6000);
            AircraftController aircraft = flight.Aircraft;
            Assert.True(aircraft.am.hasLanded && aircraft.am.isAtStand && flight.turnaroundInProgress);
            Assert.Same(flight, stand.OccupyingFlight);
            Assert.True(Vector2.Distance(aircraft.transform.position, stand.aircraftParkingPath.Last().position) < 3f);
            Assert.Equal("LANDED " + flight.recordedArrivalTime.ToString("HH:mm"), Status(flight).statusMessage);
            // Its passengers deboard and walk the stand's path through the gate.
            RunUntil(() => flight.deboardingCompleted, 2000);
            var passengers = AirportController.Instance.GetDictionaryOfPersonType<PassengerController>().Values.Where(p => p.PassengerModel.flightReferenceID == flight.referenceID).ToList();
            Assert.Equal(flight.totalNbrOfArrivingPassengers, passengers.Count);
            Assert.Equal(0, aircraft.am.onboardPax);
            RunUntil(() => passengers.All(p => p.PassengerModel.hasDeboarded), 2000);

            // No one staffs the gate, so boarding never ends; past its departure time the flight is sent away.
            RunUntil(() => aircraft.am.hasDeparted, 6000);
            Assert.Equal(1, runway.nbrOfTakeoffs);
            Assert.Null(stand.OccupyingFlight);
            Assert.Equal("DEPARTED " + flight.recordedDepartureTime.ToString("HH:mm"), Status(flight).statusMessage);
            Assert.Empty(exceptions);
        }

        // With a medium stand placed (not yet connected) the airport is offered airlines that fly medium aircraft too; the planner refuses
        // to put such a flight on the small stand.
        [Fact]
        public void ThePlannerRefusesAFlightOnAStandTooSmallForItsAircraft()
        {
            (RunwayModel runway, StandModel stand) = BuildAirfield();
            Build("Infrastructure", "MediumStand", 700f, 340f);
            BuildTerminal(stand, 742f);
            Click(StatusBar.Find("TimeControl/TripleTimeButton"));
            SignAirline(Enums.ThreeStepScale.Medium);
            FlightSlotContainerUI slot = OpenPlanner().First(s => s.flight.weightClass == Enums.ThreeStepScale.Medium);

            int arrival = ((int)TimeController.Instance.GetCurrentContinuousTime().TimeOfDay.TotalMinutes + 240) / 5 * 5;
            Assert.Equal("This stand is not suitable for the flight's weight class!", Allocate(slot, arrival));
            Assert.False(slot.flight.isAllocated);
            Assert.Contains(slot.flight, Planner.Find("AllocationPanel/AllocationDisplay/AllocationList").GetComponentsInChildren<FlightSlotContainerUI>().Select(s => s.flight));
            Assert.Empty(exceptions);
        }

        // The fuel services bought in procurement (a procurement director places the orders) bring the fuel depot's build button, a
        // variation for each fuel; behind a road checkpoint a service road leads past a vehicle depot and the two fuel depots to the stand; a fuel
        // supplier signed in the contract panel fills them. A fuel truck for each fuel, bought in procurement, loads at its depot; with refuelling
        // on in the operations panel, the truck of the GA aircraft's fuel drives to the stand and refuels it. (The airport is made in the main
        // menu's wizard, on the map in the south of Sweden: its GA flights come the short hop from Stockholm and land wanting fuel.)
        [Fact]
        public void AFuelTruckBoughtInProcurementLoadsAtTheDepotASignedSupplierFillsAndRefuelsAGAAircraftAtTheStand()
        {
            SceneManager.LoadScene("MainMenuWorld");
            PlayerLoopRunner.RunFrame();
            MainMenuWorldTests.LaunchNewAirport(mapPress: new Vector2(19f, 95f));
            Assert.Equal("SE", GameDataController.Instance.GetUpdatedPlayerSessionProfileData().playerAirport.city.country.countryCode);
            RunUntil(() => AirportController.Instance.hasDeliverySite, 300);
            (_, StandModel stand) = BuildAirfield();
            HireExecutives(Enums.EmployeeType.ProcurementDirector);
            Transform management = ManagementPanelController.Instance.transform, economy = management.Find("EconomyPanel");
            void OpenProcurement()
            {
                Click(StatusBar.Find("PanelButtons/EmailButton"));
                Click(management.Find("MainTopPanel/EconomyButton"));
                Click(economy.Find("HeaderButtons/ProcurementButton"));
            }
            Transform products = economy.Find("ProcurementPanel/ProcureableProductPanel/ProductList");
            Transform Product(string title) => products.Cast<Transform>().FirstOrDefault(p => p.Find("TitleText").GetComponent<Text>().text == title);
            void Order(string title)
            {
                RunUntil(() => Product(title) != null, 300);
                Click(Product(title).Find("OrderButton"));
            }
            OpenProcurement();
            Order("Avgas 100 LL Fuel Service");
            Order("Jet A1 Fuel Service");
            // The services are delivered after 6 hours.
            Click(StatusBar.Find("TimeControl/TripleTimeButton"));
            PassTheNight();
            var buttons = Singleton<UpgradeButtonController>.Instance;
            RunUntil(() => buttons.fuelButtonTransform.gameObject.activeSelf, 300);

            // A checkpoint at the end of the road, a service road from it north to below the stand, the depots beside it; the fuel depot's second
            // variation (offered on its build button) houses Jet A1.
            Build("Infrastructure", "RoadCheckPoint", 752.5f, 120.5f);
            Build("Infrastructure", "ServiceRoad", 752.5f, 124.5f, 752.5f, 368.5f);
            Build("Infrastructure", "ServiceRoad", 756.5f, 368.5f, 760.5f, 368.5f);
            Build("Structures", "BasicVehicleDepot", 762f, 200f);
            Build("Structures", "BasicFuelDepot", 762f, 240f);
            buttons.fuelButtonTransform.GetComponent<BuildButtonAssigner>().OnPointerEnter(new PointerEventData(EventSystem.current));
            Click(Canvas.Find("ObjectDescriptionPanel/Variations/Grid").GetChild(1));
            PointAt(762f, 280f);
            Press(0);
            EndPlacing();
            List<FuelDepotController> depots = BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.BasicFuelDepot).Cast<FuelDepotController>().ToList();
            Assert.True(AirportController.Instance.HasRoadCheckpoint() && AirportController.Instance.HasVehicleDepot() && depots.All(d => d.isBuilt));
            Assert.Equal(new[] { Enums.FuelType.Avgas100LL, Enums.FuelType.JetA1 }, depots.Select(d => d.housedFuelType).OrderBy(f => f));
            Select(762f, 240f);
            // A depot is open once built: its panel offers to close it.
            Assert.NotNull(PanelButton("CLOSE"));
            Assert.True(depots.All(d => d.isActivated));
            Sign<AviationFuelSupplierModel>(supplier => true);
            OpenProcurement();
            Order("Fjord Fuel Truck (Avgas 100 LL)");
            Order("Fjord Fuel Truck (Jet A1)");

            // The supplier's trucks come up the road, through the checkpoint and along the service road, park at the depots and fill their tanks.
            IEnumerable<FuelTruckController> Trucks(bool supply) => TrafficController.Instance.GetVehicleList().Values.OfType<FuelTruckController>()
                .Where(v => (v.ServiceVehicleModel.vehicleType == Enums.VehicleType.AviationFuelSupplyTruck) == supply);
            RunUntil(() => Trucks(supply: true).Any(), 300);
            // The fuel they unload is owed to the supplier (paid with the hour's expenses).
            bool owed = false;
            RunUntil(() =>
            {
                owed |= BusinessController.Instance.supplierFuelDebtAmount > 0f;
                return depots.All(d => d.GetTotalFuelDepotLoad() > 0f && !d.isLoadingFuel);
            }, 4000);
            Assert.True(owed);
            // The bought trucks come in the same way, load at the depot of their fuel and wait in the vehicle depot.
            var depot = Single<VehicleDepotController>(Enums.StructureType.BasicVehicleDepot);
            List<FuelTruckController> trucks = null;
            RunUntil(() => (trucks = Trucks(supply: false).ToList()).Count == 2 &&
                trucks.All(t => t.GetModel<FuelTruckModel>().GetFuelPercentage() > 0.1f && depot.storedVehiclesReferenceIDs.Contains(t.ReferenceID)), 4000);

            // Refuelling is switched on in the operations panel; a GA flight accepted in the GA panel lands wanting fuel.
            var operations = Canvas.GetComponentInChildren<OperationsOverviewPanelUI>(true);
            operations.avgas100LLRefuelingSlider.value = operations.jetA1RefuelingSlider.value = 1f;
            RunUntil(() => AirTrafficController.GAFlightAwaiting, 3000);
            Click(StatusBar.Find("PanelButtons/GAButton"));
            PlayerLoopRunner.Run(30);
            Click(Canvas.Find("TopPanel/GAPanel/MainPanel/ButtonPanel/AcceptButton"));
            var flight = (GeneralFlightModel)AirTrafficController.Instance.GetFlightList().Values.Single();
            RunUntil(() => flight.AircraftIsAssigned && flight.Aircraft.am.aircraftAction == Enums.AircraftAction.ShutDown, 3000);
            AircraftController aircraft = flight.Aircraft;
            Assert.True(flight.refuelingRequested);
            FuelTruckController truck = trucks.Single(t => t.GetModel<FuelTruckModel>().hauledFuelType == aircraft.am.fuelType);
            float fuel = aircraft.am.currentFuelTankLevelLiters, load = truck.GetModel<FuelTruckModel>().currentQuantityDelivered;
            // It leaves the vehicle depot, drives along the service road to the stand, parks at the aircraft and fills its tank as asked.
            RunUntil(() => !depot.storedVehiclesReferenceIDs.Contains(truck.ReferenceID), 300);
            RunUntil(() => stand.CurrentFuelTruck == truck, 1000);
            Assert.True(Vector2.Distance(truck.transform.position, aircraft.fuelTruckPoint.position) < 1f);
            RunUntil(() => flight.refuelingCompleted, 2000);
            Assert.True(aircraft.am.currentFuelTankLevelLiters > fuel);
            Assert.Equal(aircraft.am.currentFuelTankLevelLiters - fuel, load - truck.GetModel<FuelTruckModel>().currentQuantityDelivered, tolerance: 0.1f);
            Assert.Equal(1f, flight.RequestedFuelPercentage);
            Assert.Empty(exceptions);
        }
    }
}
