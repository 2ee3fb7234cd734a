/*
 * Defines a placeable taxiway tile whose build cost, running cost and sprite variation depend on
 * its foundation type: grass, asphalt or concrete. The variation menu maps indexes 0 to 2 onto
 * those types. Each change is mirrored into the TaxiwayBuilderNode on the same object so that
 * neighbouring sine-wave roads can read it. Placement is allowed only over compatible objects, and
 * removal clears the taxiway network entries at this position before the base removal runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class TaxiwayModel : PlaceableStructure, IFoundation, IVariation {

    /// <summary>
    /// Serialized as taxiwayType by TaxiwayModelSerializable.
    /// </summary>
    public Enums.FoundationType foundationType;

    private SpriteRenderer tearSprite;

    public override float ObjectCost {
        get {
            return GetObjectCost(foundationType);
        }
    }
    /// <summary>
    /// Paved foundations cost double the base price, e.g. objectCost 10 gives grass 10, asphalt 20,
    /// concrete 20; the Variations labels use this same figure.
    /// </summary>
    public float GetObjectCost(Enums.FoundationType foundationType) {
        if (foundationType == Enums.FoundationType.Asphalt || foundationType == Enums.FoundationType.Concrete) {
            return objectCost * 2;
        } else {
            return objectCost;
        }
    }

    /// <summary>
    /// Grass keeps the base running cost, and every other foundation doubles it, e.g.
    /// operationsCost 3 gives grass 3 and asphalt 6.
    /// </summary>
    public override float OperationsCost {
        get {
            if (foundationType == Enums.FoundationType.Grass) {
                return operationsCost;
            } else {
                return operationsCost * 2;
            }
        }
    }

    /// <summary>
    /// Needs a TaxiwayBuilderNode on the same GameObject, and keeps that node's foundation type
    /// matched to this model's.
    /// </summary>
    public void SetFoundationType(Enums.FoundationType foundationType) {
        this.foundationType = foundationType;
        GetComponent<TaxiwayBuilderNode>().foundationType = foundationType;
    }

    // The below functions implement the IFoundation interface.
    // This is needed because of the way of building runways which consist of sine waves.
    // Sine wave Road objects must know the foundation type for all connected taxiways and runways to position the
    // waves appropriately.
    public Enums.FoundationType FoundationType {
        get {
            return this.foundationType;
        }
        set {
            this.foundationType = value;
        }
    }

    /// <summary>
    /// Builds a new array on every read; each entry's index is the value SetVariation expects for
    /// that foundation.
    /// </summary>
    public Variation[] Variations {
        get {
            return new Variation[] { 
                new Variation(0, Singleton<DataPlaceholder>.Instance.smallGrassSprites[0], "GRASS $" + GetObjectCost(Enums.FoundationType.Grass)), 
                new Variation(1, Singleton<DataPlaceholder>.Instance.GetRandomAsphalt(), "ASPHALT $" + GetObjectCost(Enums.FoundationType.Asphalt)),
                new Variation(2, Singleton<DataPlaceholder>.Instance.smallConcreteSprite, "CONCRETE $" + GetObjectCost(Enums.FoundationType.Concrete)),
            };
        }
    }
    /// <summary>
    /// Indexes outside 0 to 2 are ignored and leave the foundation unchanged.
    /// </summary>
    public void SetVariation(int index) {
        switch (index) {
            case 0:
                SetFoundationType(Enums.FoundationType.Grass);
                break;
            case 1:
                SetFoundationType(Enums.FoundationType.Asphalt);
                break;
            case 2:
                SetFoundationType(Enums.FoundationType.Concrete);
                break;
        }
    }

    private void Awake() {
        base.Awake();
    }

    public override void ChangeToPlaced(bool setFolder) {
        base.ChangeToPlaced(setFolder);
    }

    /// <summary>
    /// Every object already on the covered tiles must be another taxiway, an environment terrain
    /// object, a non-terrain road or a taxiway node; the first other object fails the check. An
    /// empty tile passes straight to the world position check.
    /// </summary>
    public override bool IsLegalPosition(Vector3[] positionArray, ref string helperText) {
        // Check Terrain

        bool terrainCheckResult = true;

        collidingObjects = Singleton<GridController>.Instance.GetListOfAllObjectsFromVectorArray<PlaceableObject>(positionArray);

        for (int i = 0; i < collidingObjects.Count; i++) {
            if (collidingObjects[i] is TaxiwayModel
                || collidingObjects[i] is EnvironmentTerrainObject
                // Only allow non-terrain roads (= things like Runways). Do not allow Terrain Roads (= sine waves). 
                || (collidingObjects[i] is PlaceableRoad && (collidingObjects[i] as PlaceableRoad).roadType != Enums.RoadType.Terrain)
                || collidingObjects[i] is TaxiwayNodeModel) 
            {
                // This is okay
            } else {
                terrainCheckResult = false;
                break;
            }
        }

        if (!terrainCheckResult) {
            helperText = "Structure location not possible";
            return false;
        }


        // Check local conditions

        return IsLegalWorldPosition(positionArray, ref helperText);
    }

    /// <summary>
    /// Network entries at this position are removed and the taxiways recomputed before base.Remove,
    /// while the transform position is still in place.
    /// </summary>
    public override void Remove() {
        TaxiwayController.Instance.RemoveNodeAtPosition(this.transform.position, Enums.StructureType.Taxiway);
        TaxiwayController.Instance.RemoveBuilderNodeAtPosition(this.transform.position);
        TaxiwayController.Instance.UpdateAllTaxiways();
        base.Remove();
    }

    public void SetObjectFromSerializer(TaxiwayModelSerializable tms) {
        base.SetObjectFromSerializer(tms);
        foundationType = tms.taxiwayType;
        // Called after the field assignment so the builder node also picks up the loaded
        // foundation.
        SetFoundationType(foundationType);
    }
}
