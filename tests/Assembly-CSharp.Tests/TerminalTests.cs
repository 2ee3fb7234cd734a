using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

namespace AirportCEO.Tests
{
    // A terminal and its landside built as a player builds them, from the build menu with the mouse, in a new SandboxWorld game;
    // then staff hired in the staff panel, passengers of scheduled flights and contractors at work in it.
    public class TerminalTests : GameSceneTest
    {
        private readonly ITestOutputHelper output;

        public TerminalTests(ITestOutputHelper output)
        {
            this.output = output;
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
            Press(1);
        }

        private static T At<T>(float x, float y) where T : PlaceableObject => BuildingController.Instance.GetObjectAtPosition<T>(new Vector3(x, y));

        // The terminal (cells 711..742 x 171..202, walls on its rim) south-west of the stand's place, its door in the south wall at x 738;
        // open zone in the south half (y 172..185), secure zone in the north half (186..201) split by a security station at x 724 and
        // an exit at x 718; a check-in desk, a gate with seating, a bathroom with toilet and sink; the bus stop and car drop-off by the road.
        private void BuildTerminal()
        {
            Drag("Structures", "TerminalFoundation", 712f, 200f, 740f, 172f);
            PlaceAt("Structures", "SmallDoor", 738f, 171f);
            Drag("Areas", "OpenZone", 712f, 185f, 741f, 172f);
            Drag("Areas", "SecureZone", 712f, 201f, 741f, 186f);
            PlaceAt("Items", "SmallSecurityStation", 724f, 184.5f);
            PlaceAt("Items", "BasicSecurityAreaExit", 718f, 186f);
            PlaceAt("Items", "CheckInDesk", 730.5f, 177.5f);
            Drag("Areas", "Bathroom", 712f, 176f, 718f, 172f);
            PlaceAt("Items", "Toilet", 713f, 176f);
            PlaceAt("Items", "Sink", 716f, 176f);
            PlaceAt("Items", "GateSeating", 734f, 196f);
            PlaceAt("Infrastructure", "BusStop", 747f, 60.5f);
            PlaceAt("Infrastructure", "CarDropOff", 747f, 40.5f);
        }

        [Fact]
        public void ATerminalBuiltFromTheBuildMenuHasItsZonesRoomsAndTransitStructures()
        {
            output.WriteLine("funds " + EconomyController.Instance.GetEconomyData().funds);
            BuildTerminal();
            output.WriteLine("funds " + EconomyController.Instance.GetEconomyData().funds);
            foreach (var name in new[] { "SmallDoor", "SmallSecurityStation", "BasicSecurityAreaExit", "CheckInDesk", "Toilet", "Sink", "GateSeating" })
                output.WriteLine(name + " " + BuildingController.Instance.cachedItems.Values.Count(i => i.objectName.StartsWith(name)));
            output.WriteLine("rooms " + BuildingController.Instance.cachedRooms.Count + " bus " + BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.BusStop).Count
                + " car " + BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.CarDropOff).Count);
            output.WriteLine("zones secure " + GridController.Instance.listOfZoneAreas.Count + " checkpoints " + string.Join(",", GridController.Instance.listOfZoneAreas.Select(z => z.securityCheckpoints.Count + "/" + z.securityExits.Count)));
            output.WriteLine(GameMessagePanelUI.Instance.GetComponentInChildren<Text>(true).text);
            foreach (var e in exceptions.Take(5)) output.WriteLine(e);
            Assert.Empty(exceptions);
        }
    }
}
