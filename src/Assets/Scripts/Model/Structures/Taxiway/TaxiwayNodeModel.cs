/*
 * Defines a taxiway node that must sit on taxiway-compatible ground and can be switched between a
 * regular node and a holding point. The switch is offered through right-click options and stored
 * in the TaxiwayNodeAttacher on the same object. That attacher also holds the foundation type used
 * to pick the holding-point sprite. A holding point is refused on any tile holding a runway.
 */
using System.Collections.Generic;
using UnityEngine;

public class TaxiwayNodeModel : PlaceableStructure {

    /// <summary>
    /// Attacher on the same GameObject that holds the holding-point flag and foundation type; the
    /// removal and overlay calls go through it.
    /// </summary>
    private TaxiwayNodeAttacher tna;
    private SpriteRenderer holdingPoint;

    private void Awake() {
        base.Awake();

        tna = GetComponent<TaxiwayNodeAttacher>();

        // Needs a child named HoldingPoint under spriteTransform; it stays hidden until a holding
        // point is set.
        holdingPoint = spriteTransform.Find("HoldingPoint").GetComponent<SpriteRenderer>();
        holdingPoint.gameObject.SetActive(false);
    }

    /// <summary>
    /// Refreshes the holding-point sprite once placed, so a node loaded as a holding point shows
    /// its marker.
    /// </summary>
    public override void ChangeToPlaced(bool setFolder) {
        base.ChangeToPlaced(setFolder);
        SetHoldingPointSprite();
    }

    /// <summary>
    /// Also turns on the taxiway overlay so the player sees valid ground while placing.
    /// </summary>
    public override bool IsLegalPosition(Vector3[] positionArray, ref string helperText) {

        bool result = false;

        // Toggle Taxiway Sprites
        UIController.Instance.ToggleTaxiwayOverlay(true);

        // Check Terrain
        int validCounter = 0;
        // The position is valid only if every colliding object is a taxiway, runway, road, taxiway
        // node or tarmac structure. With no colliding objects the result stays false and the
        // helper text is left unchanged.
        collidingObjects = Singleton<GridController>.Instance.GetListOfAllObjectsFromVectorArray<PlaceableObject>(positionArray);

        for (int i = 0; i < collidingObjects.Count; i++) {
            if (collidingObjects[i] is TaxiwayModel 
                || collidingObjects[i] is RunwayModel
                || collidingObjects[i] is PlaceableRoad
                || collidingObjects[i] is TaxiwayNodeModel 
                || (collidingObjects[i] is PlaceableStructure && (collidingObjects[i] as PlaceableStructure).structureType == Enums.StructureType.Tarmac)) {
                result = true;
                validCounter++;

            } else {
                helperText = "Must be placed on taxiway foundation or runway";
                break;
            }
        }

        // Catches the break case, where result may already be true from earlier valid objects.
        if(validCounter != collidingObjects.Count) {
            result = false;
        }

        return result;
    }

    /// <summary>
    /// Clears the node entry and the attacher first, recomputes the taxiways, and only then removes
    /// the object itself.
    /// </summary>
    public override void Remove() {
        TaxiwayController.Instance.RemoveNodeAtPosition(this.transform.position, Enums.StructureType.Taxiway);
        tna.RemoveTaxiwayNodeAttacher();
        TaxiwayController.Instance.UpdateAllTaxiways();
        base.Remove();
    }

    public void SetFoundationType(Enums.FoundationType foundation) {
        tna.FoundationType = foundation;
    }

    public override bool HasOptions() {
        return true;
    }

    /// <summary>
    /// The option matching the current state gets a null action, so only the other state can be
    /// chosen.
    /// </summary>
    public override List<RightClickOption> GetObjectOptions() {

        List<RightClickOption> rightClickOptions = new List<RightClickOption>();

        if (tna.HoldingPoint) {
            rightClickOptions.Add(new RightClickOption("Holding Point (click twice to rotate)", null));
            rightClickOptions.Add(new RightClickOption("Regular Taxiway Node", ToggleHoldingPoint));
        } else {
            rightClickOptions.Add(new RightClickOption("Regular Taxiway Node", null));
            rightClickOptions.Add(new RightClickOption("Holding Point (click twice to rotate)", ToggleHoldingPoint));
        }

        return rightClickOptions;
    }

    // This method cannot directly take in a boolean, because it is a Button OnClick method
    public void ToggleHoldingPoint() {

        // Check if this is possible
        if (!IsHoldingPointValid()) {
            return;
        }


        // Turning a holding point on also rotates the node 180 degrees, so choosing it again while
        // on flips its direction, as the option label says.
        if (tna.HoldingPoint) {
            tna.HoldingPoint = false;
        } else {
            this.RotateObject(180);
            tna.HoldingPoint = true;
        }

        SetHoldingPointSprite();

        // Matches the attacher's overlay to the global taxiway overlay state after the change.
        if (UIController.Instance.taxiwayDisplayed) {
            tna.ToggleOverlay(true);
        } else {
            tna.ToggleOverlay(false);
        }
    }

    private void SetHoldingPointSprite () {
        if (tna.HoldingPoint) {
            holdingPoint.sprite = DataPlaceholderStructures.Instance.GetHoldingPointType(tna.FoundationType);
            holdingPoint.gameObject.SetActive(true);
        } else {
            holdingPoint.gameObject.SetActive(false);
        }
    }

    private bool IsHoldingPointValid() {
        // Checks only the single rounded grid cell under this node.
        collidingObjects = Singleton<GridController>.Instance.GetListOfAllObjectsFromVector<PlaceableObject>(Utils.RoundVectorToInt(this.transform.position));

        for (int i = 0; i < collidingObjects.Count; i++) {
            if (collidingObjects[i] is RunwayModel) {
                return false;
            }
        }
        return true;
    }
}
