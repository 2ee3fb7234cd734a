using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace AirportCEO.Tests
{
    // Flights, passengers and baggage in the SandboxWorld scene started through the Player's builders.
    public class FlightTests : GameSceneTest
    {
        public FlightTests() => StartSandbox();

        private static T Place<T>(GameObject prefab, float x, float y) where T : PlaceableObject =>
            (T)PlacementController.Instance.InstantiateObject(prefab.GetComponent<PlaceableObject>(), new Vector2(x, y), 0f);

        private StandModel stand;
        private BoardingDeskController gate;

        // A small stand at (752, 384), opened; with airside, a runway along y = 420, a taxiway line down
        // from it at x = 752 (a holding point at y = 408) to the stand's connector, and a gate joined to the stand as the desk panel's
        // connect tool does (unless withGate is false). The airport is opened as its operations panel does.
        private void BuildAirport(bool airside, bool withGate = true)
        {
            ConstructionController.Instance.simulateConstruction = false;
            if (airside)
            {
                Place<RunwayModel>(BuildingController.Instance.smallRunway, 752f, 420f).ToggleActivation(true);
                for (float y = 416f; y >= 396f; y -= 4f)
                {
                    var node = PlacementController.Instance.InstantiateTiles(BuildingController.Instance.taxiwayNode.GetComponent<PlaceableObject>(), new Vector2(752f, y), 0f);
                    if (y == 408f) ((TaxiwayNodeModel)node).ToggleHoldingPoint();
                }
                TaxiwayController.Instance.UpdateAllTaxiways();
            }
            stand = Place<StandModel>(BuildingController.Instance.smallStand, 752f, 384f);
            stand.ToggleActivation(true);
            if (airside && withGate)
            {
                gate = Place<BoardingDeskController>(BuildingController.Instance.boardingDesk, 739.5f, 384f);
                gate.ConnectObject(stand.GetReferenceID(), Enums.ConnectableObjectType.AircraftStand);
            }
            GameObject.Find("Canvas").GetComponentInChildren<OperationsOverviewPanelUI>(true).airportStatusSlider.value = 1f;
            // The airport counts its stands every three seconds; airlines offer contracts once a stand of their size exists.
            Assert.True(RunUntil(() => AirportController.Instance.hasSmallStand, 300));
        }

        // The first flight of an accepted contract with a small airline.
        private static CommercialFlightModel ContractFlight()
        {
            var airline = (AirlineModel)BusinessController.Instance.GenerateBusiness(Enums.BusinessType.Airline, Enums.BusinessClass.Cheap);
            BusinessController.Instance.AcceptBusiness(airline);
            return airline.flightList[0];
        }

        // As the flight planner confirms a flight placed on a stand's row: arrival at the given time, departure a turnaround later.
        private void Schedule(CommercialFlightModel flight, int minutesFromNow)
        {
            DateTime arrival = TimeController.Instance.GetCurrentContinuousTime().AddMinutes(minutesFromNow);
            AirTrafficController.Instance.ActivateFlight(flight, arrival, arrival.Add(flight.turnaroundTime), stand.GetReferenceID());
        }

        private static FlightStatus Status(FlightModel flight) => AirTrafficController.Instance.GetFlightStatus(flight);

        [Fact]
        public void AScheduledFlightLandsTurnsAroundAtItsStandAndDeparts()
        {
            BuildAirport(airside: true);
            CommercialFlightModel flight = ContractFlight();
            Schedule(flight, 15);
            TimeController.Instance.TripleTime();
            var runway = (RunwayModel)BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.Runway).Single();

            Assert.True(RunUntil(() => flight.AircraftIsAssigned && flight.Aircraft.am.aircraftAction == Enums.AircraftAction.ShutDown, 2000));
            AircraftController aircraft = flight.Aircraft;
            Assert.True(aircraft.am.hasLanded && aircraft.am.isAtStand && flight.turnaroundInProgress);
            Assert.Equal(1, runway.nbrOfLandings);
            Assert.Same(flight, stand.OccupyingFlight);
            Assert.True(Vector2.Distance(aircraft.transform.position, stand.aircraftParkingPath.Last().position) < 3f);
            Assert.Equal("LANDED " + flight.recordedArrivalTime.ToString("HH:mm"), Status(flight).statusMessage);

            // No one staffs the gate, so boarding never starts; once the departure time has passed the airport asks whether to
            // delay the flight, and answering no sends it away.
            Transform dialog = DialogPanel.Instance.transform;
            Assert.True(RunUntil(() => dialog.Find("NoButton").gameObject.activeInHierarchy
                && dialog.Find("MessageText").GetComponent<UnityEngine.UI.Text>().text.Contains("is running late"), 4000));
            Assert.True(flight.deboardingCompleted && !flight.boardingCompleted);
            dialog.Find("NoButton").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.True(flight.TurnaroundComplete);

            Assert.True(RunUntil(() => aircraft.am.hasDeparted, 1500));
            Assert.Null(stand.OccupyingFlight);
            Assert.Equal(1, runway.nbrOfTakeoffs);
            Assert.Equal("DEPARTED " + flight.recordedDepartureTime.ToString("HH:mm"), Status(flight).statusMessage);
            Assert.True(RunUntil(() => flight.isCompleted, 500));
            Assert.Null(AirTrafficController.Instance.GetAircraftByReferenceID(aircraft.am.referenceID));
            Assert.Empty(exceptions);
        }

        [Fact]
        public void AFlightsStatusFollowsItsScheduleAndTheArrivalTimeOfItsAircraft()
        {
            BuildAirport(airside: false);
            CommercialFlightModel flight = ContractFlight();
            Assert.Equal(("NOT ALLOCATED", Enums.MessageSeverity.Low), (Status(flight).statusMessage, Status(flight).statusSeverity));

            Schedule(flight, 10);
            Assert.Equal(("ON TIME", Enums.MessageSeverity.Low), (Status(flight).statusMessage, Status(flight).statusSeverity));

            // With no runway to land on, its aircraft stays in the air past the arrival time.
            Assert.True(RunUntil(() => flight.AircraftIsAssigned, 200));
            Assert.Equal("ON TIME", Status(flight).statusMessage);
            Assert.True(RunUntil(() => TimeController.Instance.GetCurrentContinuousTime() > flight.arrivalTimeDT.AddMinutes(1), 2000));
            Assert.Equal(("DELAYED", Enums.MessageSeverity.High), (Status(flight).statusMessage, Status(flight).statusSeverity));
            Assert.False(flight.Aircraft.am.hasLanded);
            Assert.Contains(NotificationsController.Instance.allNotifications.Values, n => n.notificationSituationReferenceID == flight.Aircraft.am.referenceID + "noSuitableRunwayFound");
            Assert.Empty(exceptions);
        }

        // A passenger of the flight at the desk's passenger point, carrying a bag to check in (a passenger's bags are drawn at random).
        private static BagController CheckedBag(CommercialFlightModel flight, CheckInDeskController desk, out PassengerController passenger)
        {
            for (int i = 0; i < 30; i++)
            {
                passenger = flight.GetPassenger(Enums.TravelDirection.Departure, Enums.PersonWealthClass.Low);
                passenger.transform.position = desk.GetInteractionPointByIndexAndPersonType(0, Enums.PersonType.Passenger).position;
                passenger.PassengerModel.hasDeboarded = passenger.PassengerModel.isAtAirport = true;
                passenger.Launch();
                BagController bag = passenger.PassengerModel.ownedAssetsReferenceList.Select(r => AirportController.Instance.GetAssetByReferenceID(r) as BagController)
                    .FirstOrDefault(b => b.BagModel.containerType == Enums.DeliveryContainerType.CheckedInBaggage);
                if (bag != null) return bag;
            }
            throw new InvalidOperationException("No passenger with a bag to check in");
        }

        [Fact]
        public void ABagDroppedAtACheckInDeskEntersTheBeltBehindItAndWaitsForACargoBay()
        {
            BuildAirport(airside: false);
            CommercialFlightModel flight = ContractFlight();
            Schedule(flight, 120);
            var desk = Place<CheckInDeskController>(BuildingController.Instance.checkInDesk, 715.5f, 146.5f);
            Transform dropPoint = desk.GetBagDropPoint(desk.GetInteractionPointByIndexAndPersonType(0, Enums.PersonType.Passenger));
            Vector3 exit = desk.GetNearestBaggageExitPoint(dropPoint).position;
            for (int x = 1; x <= 4; x++)
                Place<ConveyorBeltModel>(BuildingController.Instance.conveyorBelt, exit.x + x, exit.y);
            BagController bag = CheckedBag(flight, desk, out PassengerController passenger);
            string bagID = bag.GetAssetReferenceID();

            // As the passenger's check-in at the desk drops it.
            flight.AddBagToFlight(bagID, Enums.TravelDirection.Departure);
            passenger.StopCarryingAssetByReferenceID(bagID, false, false);
            bag.DispatchBagToConveyorBeltSystem(dropPoint, Enums.ItemType.CheckInDesk, desk.GetReferenceID());
            Assert.True(bag.BagModel.isInConveyorBeltSystem && bag.BagModel.hasBeenCheckedIn);
            Assert.Equal(desk.GetReferenceID(), bag.BagModel.checkInDeskReferenceID);

            // It rides to the desk's belt exit and holds the first belt beyond it; with no cargo bay to route to, the airport is told.
            var firstBelt = ConveyorBeltSystemController.Instance.GetConveyorBeltNodeAtPosition(new Vector2(exit.x + 1f, exit.y));
            Assert.True(RunUntil(() => firstBelt.occupyingObjectReferenceID == bagID, 300));
            Assert.Equal(exit, bag.transform.position);
            Assert.Same(firstBelt, bag.targetWaypoint);
            Assert.True(RunUntil(() => NotificationsController.Instance.allNotifications.Values
                .Any(n => n.notificationSituationReferenceID == flight.referenceID + flight.departureFlightNbr + "baggageDestinationNotFound"), 100));
            Assert.Equal(new[] { bagID }, flight.DepartureBaggageReferenceList);
            Assert.False(passenger.IsCarryingAssetByReferenceID(bagID));
            Assert.Empty(exceptions);
        }

        [Fact]
        public void AnArrivingFlightsPassengersDeboardAtItsStandAndWalkThroughTheGate()
        {
            BuildAirport(airside: true);
            CommercialFlightModel flight = ContractFlight();
            Schedule(flight, 15);
            TimeController.Instance.TripleTime();

            Assert.True(RunUntil(() => flight.deboardingCompleted, 2000));
            var passengers = AirportController.Instance.GetDictionaryOfPersonType<PassengerController>().Values.Where(p => p.PassengerModel.flightReferenceID == flight.referenceID).ToList();
            Assert.Equal(flight.totalNbrOfArrivingPassengers, passengers.Count);
            Assert.Equal(flight.totalNbrOfArrivingPassengers, flight.nbrOfDeboardedArrivingPassengers);
            Assert.Equal(0, flight.Aircraft.am.onboardPax);
            Assert.True(RunUntil(() => passengers.All(p => p.PassengerModel.hasDeboarded), 2000));
            // They walked from the aircraft door along the stand's passenger path to the gate.
            Assert.All(passengers, p => Assert.True(Vector2.Distance(p.transform.position, gate.GetInteractionPointByIndexAndPersonType(0, Enums.PersonType.Passenger).position) < 4f, p.transform.position.ToString()));
            // With its passengers off, the turnaround turns to the departure and asks for boarding.
            Assert.True(RunUntil(() => flight.currentTravelDirection == Enums.TravelDirection.Departure && flight.boardingInProgress, 200));
            Assert.Empty(exceptions);
        }

        [Fact]
        public void WithACFOHiredALandingFeeSetInTheFeesPanelIsChargedWhenTheAircraftLands()
        {
            BuildAirport(airside: true, withGate: false);
            CommercialFlightModel flight = ContractFlight();
            HireExecutives(Enums.EmployeeType.CFO);
            Transform economy = ManagementPanelController.Instance.transform.Find("EconomyPanel");
            Click(ManagementPanelController.Instance.transform.Find("MainTopPanel/EconomyButton"));
            Click(economy.Find("BudgetPanel/HeaderButtons/FeesButton"));
            string container = flight.weightClass == Enums.ThreeStepScale.Small ? "aviationLightLandingSliderContainer"
                : flight.weightClass == Enums.ThreeStepScale.Medium ? "aviationMediumLandingSliderContainer" : "aviationHeavyLandingSliderContainer";
            var slider = economy.Find("BudgetPanel/FeesPanel/" + container + "/Slider").GetComponent<UnityEngine.UI.Slider>();
            Assert.True(slider.interactable, "the fee can be set with a CFO");
            slider.value = slider.maxValue * 0.75f;
            Assert.Equal("$" + slider.value.ToString("N0"), economy.Find("BudgetPanel/FeesPanel/" + container + "/SliderValueDisplay/SliderValueText").GetComponent<UnityEngine.UI.Text>().text);

            Schedule(flight, 15);
            float income = EconomyController.Instance.GetEconomyData().totalIncomeRunwayFees;
            Assert.True(RunUntil(() => flight.AircraftIsAssigned && flight.Aircraft.am.hasLanded, 2000));
            Assert.Equal(income + slider.value, EconomyController.Instance.GetEconomyData().totalIncomeRunwayFees);
            Assert.Empty(exceptions);
        }
    }
}
