using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace AirportCEO.Tests
{
    // The baggage system of a new SandboxWorld game: belts, scanners, the cargo destroyer and the cargo bay.
    public class BaggageTests : GameSceneTest
    {
        public BaggageTests() => StartSandbox();

        // Starts placing an item of the given type where the mouse points, as its build button does (the scanners' buttons show once
        // their upgrade is bought), and places it at (x, y), or along the line to (x1, y1).
        private static void Place(Enums.ItemType type, float x, float y, float? x1 = null, float? y1 = null)
        {
            BuildingController.Instance.SpawnItem(type);
            PlayerLoopRunner.Run(2);
            PointAt(x, y);
            Press(0);
            if (x1 != null)
            {
                PointAt(x1.Value, y1.Value);
                Press(0);
            }
            Press(1);
        }

        // A terminal over cells 711..722 x 139..150 with a check-in desk at 712..715 x 147..148 whose right belt leaves at (716, 148) into a
        // generic scanner (scan point (719, 148), diverted output (719, 147)), the cargo destroyer's scan point right below that, and belts
        // on through a gap in the wall to a cargo bay on a small stand beside the terminal (its departure belt end at (733, 146)).
        private static CargoBayController BuildBaggageLine()
        {
            ConstructionController.Instance.simulateConstruction = false;
            BuildingTests.PlaceTerminal();
            Place(Enums.ItemType.CheckInDesk, 713f, 147f);
            DemolitionController.Instance.ToggleDemolition();
            PlayerLoopRunner.Run(2);
            PointAt(722f, 148f);
            Press(0);
            Press(0);
            Press(1);
            BuildingController.Instance.SpawnStructure(Enums.StructureType.AircraftStand, Enums.ThreeStepScale.Small);
            PlayerLoopRunner.Run(2);
            PointAt(736f, 144f);
            Press(0);
            Press(1);
            Place(Enums.ItemType.ConveyorBelt, 716f, 148f, 717f, 148f);
            Place(Enums.ItemType.GenericConveyorBeltScanner, 719f, 147f);
            Place(Enums.ItemType.ConveyorBeltCargoDestroyer, 718f, 146f);
            Place(Enums.ItemType.ConveyorBelt, 721f, 148f, 732f, 148f);
            Place(Enums.ItemType.ConveyorBelt, 733f, 148f, 733f, 147f);
            Place(Enums.ItemType.CargoBay, 736f, 140f);
            return BuildingController.Instance.GetListOfSpecificItemType<CargoBayController>(Enums.ItemType.CargoBay).Single();
        }

        [Fact]
        public void AGenericScannerSendsHarmlessBagsOnToTheCargoBayAndDivertsThreatsToTheCargoDestroyer()
        {
            CargoBayController bay = BuildBaggageLine();
            var scanner = BuildingController.Instance.GetListOfSpecificItemType<ConveyorBeltScannerController>(Enums.ItemType.GenericConveyorBeltScanner).Single();
            Assert.True(scanner.isBuilt && scanner.isActivated && bay.isBuilt);
            Assert.Equal(Enums.ConveyorBeltNodeType.Scanner, ConveyorBeltSystemController.Instance.GetConveyorBeltNodeAtPosition(new Vector2(719f, 148f)).conveyorBeltNodeType);
            Assert.Equal(Enums.ConveyorBeltNodeType.CargoBayDeparture, ConveyorBeltSystemController.Instance.GetConveyorBeltNodeAtPosition(new Vector2(733f, 146f)).conveyorBeltNodeType);

            // Random bags dropped on the desk's belts, as the development panel's Spawn Random Baggage button does, until one harmless bag
            // has reached the bay and one threat (threat level 3 and up) has been destroyed.
            var threats = new Dictionary<string, int>();
            bool Parked(string id) => (AirportController.Instance.GetAssetByReferenceID(id) as BagController)?.BagModel.isInCargoBay == true;
            bool Destroyed(string id) => AirportController.Instance.GetAssetByReferenceID(id) == null;
            for (int i = 0; i < 40 && !(threats.Any(b => b.Value < 3 && Parked(b.Key)) && threats.Any(b => b.Value >= 3 && Destroyed(b.Key))); i++)
            {
                DevelopmentActionController.Instance.SpawnBaggage();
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
