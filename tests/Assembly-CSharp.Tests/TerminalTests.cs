using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace AirportCEO.Tests
{
    // A terminal and its landside built as a player builds them, from the build menu with the mouse, in a new SandboxWorld game;
    // then staff hired in the staff panel, passengers of scheduled flights and contractors at work in it.
    public class TerminalTests : GameSceneTest
    {
        public TerminalTests()
        {
            StartSandbox();
            RunUntil(() => AirportController.Instance.hasDeliverySite, 300);
        }

        private static Transform Canvas => GameObject.Find("Canvas").transform;

        // Places the object of a build button with one click at (x, y).
        private static void PlaceAt(string tab, string button, float x, float y)
        {
            ClickBuildButton(tab, button);
            PointAt(x, y);
            Press(0);
            Press(1);
        }

        // Drags the object of a build button from one corner to the other.
        private static void Drag(string tab, string button, float x1, float y1, float x2, float y2)
        {
            ClickBuildButton(tab, button);
            PointAt(x1, y1);
            Press(0);
            PointAt(x2, y2);
            Press(0);
            // Large areas are laid a few hundred tiles a frame.
            PlayerLoopRunner.Run(10);
            Press(1);
        }

        private static T At<T>(float x, float y) where T : PlaceableObject => BuildingController.Instance.GetObjectAtPosition<T>(new Vector3(x, y));

        // The terminal (cells 711..742 x 171..202, walls on its rim) south-west of the stand's place, its door in the south wall at x 738;
        // open zone over the south half (y 171..185, the door's row too), secure zone over the north half (186..202) split by a security
        // station at x 724 and an exit at x 718; a check-in desk, a gate with seating, a bathroom with toilet and sink; the bus stop and
        // car drop-off by the road, joined to the door by a sidewalk (persons other than contractors keep to zoned ground).
        private static void BuildTerminal()
        {
            Drag("Structures", "TerminalFoundation", 712f, 200f, 740f, 172f);
            PlaceAt("Structures", "SmallDoor", 738f, 171f);
            Drag("Areas", "OpenZone", 711f, 185f, 742f, 171f);
            Drag("Areas", "SecureZone", 711f, 202f, 742f, 186f);
            PlaceAt("Items", "SmallSecurityStation", 724f, 184.5f);
            PlaceAt("Items", "BasicSecurityAreaExit", 718f, 186f);
            PlaceAt("Items", "CheckInDesk", 730.5f, 177.5f);
            Drag("Areas", "Bathroom", 712f, 176f, 718f, 172f);
            PlaceAt("Items", "Toilet", 713f, 176f);
            PlaceAt("Items", "Sink", 716f, 176f);
            PlaceAt("Items", "GateSeating", 734f, 196f);
            PlaceAt("Infrastructure", "BusStop", 747f, 60.5f);
            PlaceAt("Infrastructure", "CarDropOff", 747f, 40.5f);
            Drag("Infrastructure", "SideWalk", 744f, 49f, 745f, 52f);
            Drag("Infrastructure", "SideWalk", 744f, 69f, 745f, 170f);
            Drag("Infrastructure", "SideWalk", 738f, 170f, 743f, 170f);
        }

        [Fact]
        public void ATerminalBuiltFromTheBuildMenuHasItsZonesRoomsAndTransitStructures()
        {
            BuildTerminal();

            var station = At<SecurityStationController>(724f, 184.5f);
            var exit = At<SecurityAreaExitController>(718f, 186f);
            Assert.NotNull(station);
            Assert.NotNull(exit);
            Assert.All(new[] { Enums.ItemType.SmallDoor, Enums.ItemType.CheckInDesk, Enums.ItemType.Toilet, Enums.ItemType.Sink, Enums.ItemType.GateSeating },
                type => Assert.Single(BuildingController.Instance.GetListOfSpecificItemType<PlaceableItem>(type)));
            PlaceableRoom bathroom = BuildingController.Instance.cachedRooms.Values.Single();
            Assert.Equal(Enums.RoomType.Bathroom, bathroom.roomType);
            Assert.Equal(2, bathroom.GetListOfRoomItems<PlaceableItem>(Enums.ItemType.Toilet).Count + bathroom.GetListOfRoomItems<PlaceableItem>(Enums.ItemType.Sink).Count);
            // A room dragged over the terminal's east wall is refused.
            Drag("Areas", "Bathroom", 737f, 182f, 742f, 178f);
            Assert.Single(BuildingController.Instance.cachedRooms.Values);
            Assert.Single(BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.BusStop));
            Assert.Single(BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.CarDropOff));

            // The zones split at the station: the secure area behind it knows its checkpoint and exit; the door opened the wall.
            Assert.Equal(Enums.GenericZoneType.OpenZone, GridController.Instance.GetPersonNodeFromPosition(new Vector2(724f, 183f)).genericZoneType);
            Assert.Equal(Enums.GenericZoneType.SecureZone, GridController.Instance.GetPersonNodeFromPosition(new Vector2(724f, 186f)).genericZoneType);
            Assert.Equal(new[] { station.GetReferenceID() }, GridController.Instance.GetListOfSecurityCheckpointsFromPosition(new Vector3(730f, 195f)));
            Assert.Equal(new[] { exit.GetReferenceID() }, GridController.Instance.GetListOfSecurityExitsFromPosition(new Vector3(730f, 195f)));
            Assert.True(GridController.Instance.GetPersonNodeFromPosition(new Vector2(738f, 171f)).isWalkable);
            Assert.False(GridController.Instance.GetPersonNodeFromPosition(new Vector2(737f, 171f)).isWalkable);

            // A person off the bus, who keeps to the open zone, finds a way along the sidewalk and in through the door to the check-in hall.
            var openZone = new PersonPermissions();
            openZone.AddToAllowedGenericZoneType(Enums.GenericZoneType.OpenZone);
            Nodes.PersonNode[] path = null;
            PathRequestManagerPerson.Instance.RequestPath(new Vector2(745f, 61f), new Vector2(730f, 180f), (nodes, success) => path = success ? nodes : new Nodes.PersonNode[0],
                openZone);
            RunUntil(() => path != null, 10);
            Assert.Contains(path, node => node.worldPosition == new Vector3(738f, 171f));
            Assert.Empty(exceptions);
        }

        private static void Click(Transform root, string path)
        {
            Click(root.Find(path));
            PlayerLoopRunner.RunFrame();
        }

        private static Transform StatusBar => UIController.Instance.topPanel.statusBar.transform;

        // The staff panel's list after its header button (StaffButton or ApplicantsButton) is clicked.
        private static Transform StaffList(string header)
        {
            UIController.Instance.ShowHideManagementPanel(true);
            Click(ManagementPanelController.Instance.transform, "MainTopPanel/StaffButton");
            Transform staff = ManagementPanelController.Instance.transform.Find("StaffPanel");
            Click(staff, "HeaderButtons/" + header);
            return staff.Find("EmployeeDisplay/EmployeeViewport/EmployeeList");
        }

        // Hovers an applicant's or employee's row and clicks its hire/fire button.
        private static EmployeeController SetEmployment(Transform row)
        {
            EmployeeController employee = row.GetComponent<EmployeeContainerUI>().employee;
            row.GetComponent<EmployeeContainerUI>().OnPointerEnter(new PointerEventData(EventSystem.current));
            Click(row, "SetEmploymentButton");
            return employee;
        }

        private static IEnumerable<EmployeeController> Listed(Transform list) => list.Cast<Transform>().Select(row => row.GetComponent<EmployeeContainerUI>().employee);

        // A clerk, a security officer and a janitor (and any more kinds asked for) hired one by one from the applicants' list, each once one
        // of its kind has applied (the game keeps at most five applicants of a kind waiting).
        internal static List<EmployeeController> HireStaff(params Enums.EmployeeType[] more)
        {
            var hired = new List<EmployeeController>();
            foreach (Enums.EmployeeType type in new[] { Enums.EmployeeType.AirportStaff, Enums.EmployeeType.Security, Enums.EmployeeType.Janitor }.Concat(more))
            {
                bool Applicant(EmployeeController e) => e.EmployeeModel.employeeType == type && e.EmployeeModel.hasApplied && !e.EmployeeModel.isHired;
                RunUntil(() => AirportController.Instance.GetDictionaryOfPersonType<EmployeeController>().Values.Any(Applicant), 3000);
                hired.Add(SetEmployment(StaffList("ApplicantsButton").Cast<Transform>().First(row => Applicant(row.GetComponent<EmployeeContainerUI>().employee))));
            }
            Assert.All(hired, e => Assert.True(e.EmployeeModel.isHired));
            return hired;
        }

        [Fact]
        public void StaffHiredInTheStaffPanelArriveByBusOrCarAndTakeTheirTasks()
        {
            BuildTerminal();
            Click(StatusBar, "TimeControl/TripleTimeButton");
            var hired = HireStaff();

            // They come by car or bus to the drop-off or stop and get off there; the officer claims the station's job task.
            var arrived = new Dictionary<EmployeeController, Vector3>();
            RunUntil(() =>
            {
                foreach (EmployeeController e in hired.Where(e => e.EmployeeModel.isAtAirport && !arrived.ContainsKey(e))) arrived[e] = e.transform.position;
                return arrived.Count == hired.Count;
            }, 3000);
            var transit = BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.BusStop).ToList()
                .Concat(BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.CarDropOff).ToList()).ToList();
            Assert.Equal(2, transit.Distinct().Count());
            Assert.All(hired, e => Assert.Contains(transit, t => Vector2.Distance(t.transform.position, arrived[e]) < 10f));
            RunUntil(() => !string.IsNullOrEmpty(hired[1].EmployeeModel.currentJobTaskReferenceID), 600);
            Assert.Equal(Enums.EmployeeJobTaskType.SecurityStationOperation,
                JobTaskController.Instance.GetJobTaskModelByReferenceID<JobTaskModelEmployee>(hired[1].EmployeeModel.currentJobTaskReferenceID).employeeJobTaskType);
            // From the stop along the sidewalk, through the door and the open zone to the station, where he works the x-ray.
            var station = At<SecurityStationController>(724f, 184.5f);
            RunUntil(() => station.XRaySystemEmployeeMonitorActivated, 1000);
            Assert.True(Vector2.Distance(station.GetInteractionPointByIndexAndPersonType(0, Enums.PersonType.Employee).position, hired[1].transform.position) < 0.2f);
            // The operations panel's job-tasks tab lists his task with him as its operator.
            Transform management = ManagementPanelController.Instance.transform;
            Click(management, "MainTopPanel/OperationsButton");
            Click(management, "OperationsPanel/HeaderButtons/JobTasksButton");
            // The employee tasks button clicked again lists them anew.
            Click(management, "OperationsPanel/JobTasksPanel/HeaderButtons/DisplayEmployeeJobTasksButton");
            PlayerLoopRunner.RunFrame();
            Transform task = management.Find("OperationsPanel/JobTasksPanel/JobTasksDisplay/JobTaskList").Cast<Transform>()
                .Single(row => row.GetComponent<JobTaskContainerUI>().currentJobTask.referenceID == hired[1].EmployeeModel.currentJobTaskReferenceID);
            Assert.Equal("Operate Security Station: Operate X-Ray", task.Find("TypeText").GetComponent<Text>().text);
            Assert.Equal(hired[1].EmployeeModel.fullName, task.Find("OperatorIdentifierValueText").GetComponent<Text>().text);

            // The janitor fired in the staff list is listed neither as staff nor as an applicant.
            EmployeeController janitor = SetEmployment(StaffList("StaffButton").Cast<Transform>().Single(row => row.GetComponent<EmployeeContainerUI>().employee == hired[2]));
            Assert.False(janitor.EmployeeModel.isHired);
            Assert.DoesNotContain(janitor, Listed(StaffList("StaffButton")));
            Assert.DoesNotContain(janitor, Listed(StaffList("ApplicantsButton")));
            Assert.Contains(hired[0], Listed(StaffList("StaffButton")));
            Assert.Empty(exceptions);
        }

        [Fact]
        public void ContractorsCalledFromOperationsBuildAPlacedTerminalWithDeliveredMaterials()
        {
            // Construction and its materials simulated (the development panel's toggles, F10), a terminal of four foundation blocks placed:
            // each block and wall waits for contractors and a box of materials ordered to the delivery site.
            Click(StatusBar, "TimeControl/TripleTimeButton");
            RunUntil(() => BusinessController.Instance.GetListOfAllBusinessesByType<ContractorModel>().Count > 0, 500);
            PressKey(KeyCode.F10);
            Transform construction = Canvas.Find("DevelopmentPanel/ActionDisplay/Columns/Column4/ConstructionGroup");
            construction.Find("SimulateConstructionToggle").GetComponent<Toggle>().isOn = true;
            construction.Find("SimulateMaterialToggle").GetComponent<Toggle>().isOn = true;
            PressKey(KeyCode.F10);
            Drag("Structures", "TerminalFoundation", 712f, 176f, 716f, 172f);
            var terminal = BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.TerminalFoundation).ToList()
                .Concat(BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.TerminalWall).ToList()).ToList();
            var orders = AirportDeliveryController.Instance.allOrdersList.Values.ToList();
            Assert.Equal(4 + 28, terminal.Count);
            Assert.All(terminal, piece => Assert.False(piece.isBuilt));
            Assert.NotEmpty(orders);
            Assert.All(orders, order => Assert.Equal(Enums.DeliveryContentType.ConstructionMaterial, order.contentType));

            // A contractor signed in the contracts tab and its workers called from Operations → Construction; a delivery truck brings
            // the boxes to the delivery site and the workers carry them to the pieces and build them.
            Click(StatusBar, "PanelButtons/EmailButton");
            Transform management = ManagementPanelController.Instance.transform, economy = management.Find("EconomyPanel");
            Click(management, "MainTopPanel/EconomyButton");
            Click(economy, "HeaderButtons/ContractsButton");
            Click(economy.Find("ContractPanel/ContractDisplay/ContractViewport/ContractList").Cast<Transform>()
                .First(c => c.GetComponent<ContractGridContainerUI>().CurrentBusiness is ContractorModel));
            Click(Singleton<SelectedContractUI>.Instance.transform, "SignArea/AcceptButton");
            Click(management, "MainTopPanel/OperationsButton");
            Click(management, "OperationsPanel/HeaderButtons/ConstructionButton");
            Click(management, "OperationsPanel/ConstructionPanel/deployAllContractorsButton");
            RunUntil(() => AirportController.Instance.GetDictionaryOfPersonType<ContractorController>().Count > 0, 100);
            RunUntil(() => TrafficController.Instance.GetNbrOfVehiclesInWorldByType(Enums.VehicleType.DeliveryTruck) > 0, 300);
            RunUntil(() => orders.All(order => order.hasBeenDelivered), 1000);
            RunUntil(() => terminal.All(piece => piece.isBuilt), 1500);
            RunUntil(() => ConstructionController.Instance.GetOrderQueueCount() == 0, 100);
            Assert.Empty(exceptions);
        }

        // The terminal and the airside as the flight tests build them: a stand east of the terminal's secure half, its boarding desk inside
        // joined to it; then the game at triple speed.
        internal static StandModel BuildTerminalAndAirside()
        {
            BuildTerminal();
            FlightTests.BuildRunwayAndTower();
            FlightTests.Build("Infrastructure", "SmallStand", 752f, 192f);
            var stand = FlightTests.Single<StandModel>(Enums.StructureType.AircraftStand);
            FlightTests.LayTaxiway(stand, 752f, 204f, holdingPoint: true);
            FlightTests.BuildGate(stand, 739f, 195f);
            Click(StatusBar, "TimeControl/TripleTimeButton");
            return stand;
        }

        private static List<PassengerController> Passengers(FlightModel flight, Enums.TravelDirection direction) => AirportController.Instance.GetDictionaryOfPersonType<PassengerController>().Values
            .Where(p => p.PassengerModel.flightReferenceID == flight.referenceID && p.PassengerModel.travelDirection == direction).ToList();

        private static JobTaskModelEmployee Task(EmployeeController employee) =>
            JobTaskController.Instance.GetJobTaskModelByReferenceID<JobTaskModelEmployee>(employee.EmployeeModel.currentJobTaskReferenceID);

        [Fact]
        public void PassengersOfTwoScheduledFlightsArriveCheckInPassSecurityAndBoardAndTheArrivingOnesLeave()
        {
            // The terminal and the airside; staff hired; an airline signed and two of its flights allocated in the planner, one after the other.
            BuildTerminalAndAirside();
            List<EmployeeController> staff = HireStaff();
            UIController.Instance.ShowHideManagementPanel(false);
            FlightTests.SignAirline(Enums.ThreeStepScale.Small);
            List<FlightSlotContainerUI> slots = FlightTests.OpenPlanner();
            int first = ((int)TimeController.Instance.GetCurrentContinuousTime().TimeOfDay.TotalMinutes + 190) / 5 * 5;
            CommercialFlightModel flight = slots[0].flight, next = slots[1].flight;
            FlightTests.Allocate(slots[0], first);
            FlightTests.Allocate(slots[1], first + (int)flight.turnaroundTime.TotalMinutes + 5);
            Assert.True(flight.isAllocated && next.isAllocated);
            PressKey(KeyCode.F);
            // The janitor is watched all along for a cleaning task (toilets, sinks and seats get dirty with use, floors with walking).
            JobTaskModelEmployee cleaning = null;
            bool Watch(bool done)
            {
                if (Task(staff[2]) is { } task && (task.employeeJobTaskType == Enums.EmployeeJobTaskType.ObjectCleaning || task.employeeJobTaskType == Enums.EmployeeJobTaskType.FloorCleaning)) cleaning = task;
                return done;
            }

            // The first flight's departing passengers come by bus or car, check in at the desk the clerk staffs, and pass the officer's station.
            RunUntil(() => Watch(Passengers(flight, Enums.TravelDirection.Departure).Any(p => p.PassengerModel.isCheckedIn)), 3000);
            Assert.Equal(Enums.EmployeeJobTaskType.CheckInDesk, Task(staff[0]).employeeJobTaskType);
            Assert.True(BuildingController.Instance.GetListOfSpecificItemType<CheckInDeskController>(Enums.ItemType.CheckInDesk).Single().isOperated);
            RunUntil(() => Watch(Passengers(flight, Enums.TravelDirection.Departure).Count(p => p.PassengerModel.currentGenericZoneType == Enums.GenericZoneType.SecureZone) == flight.totalNbrOfDepartingPassengers), 3000);
            Assert.All(Passengers(flight, Enums.TravelDirection.Departure), p => Assert.True(p.PassengerModel.isCheckedIn));

            // Its aircraft lands; the arriving passengers leave the secure zone through the exit and go home by bus or car.
            RunUntil(() => Watch(flight.deboardingCompleted), 3000);
            RunUntil(() => Watch(Passengers(flight, Enums.TravelDirection.Arrival).Count == 0), 2000);

            // The next flight's passengers check in and pass security while the first boards.
            RunUntil(() => Watch(Passengers(next, Enums.TravelDirection.Departure).Count == next.totalNbrOfDepartingPassengers
                && Passengers(next, Enums.TravelDirection.Departure).All(p => p.PassengerModel.isCheckedIn && p.PassengerModel.currentGenericZoneType == Enums.GenericZoneType.SecureZone)), 2000);
            RunUntil(() => Watch(flight.nbrOfBoardedPassengers == flight.totalNbrOfDepartingPassengers), 1500);
            Assert.NotNull(cleaning);

            // The next flight, landed as the first left, boards at the same gate once its boarding opens, (30 + passengers) minutes before it
            // departs three hours after landing.
            RunUntil(() => next.nbrOfBoardedPassengers == next.totalNbrOfDepartingPassengers, 4000);
            Assert.Empty(exceptions);
        }
    }
}
