/*
 * Extends a placeable object with a structure category that drives collision rules, placement side
 * effects, construction flow and upkeep requests, and pairs it with a serializable class that
 * carries the category. IsLegalPosition screens colliding structures by category before running
 * the base check. ChangeToPlaced clears terrain, names the object, and either queues construction
 * or builds at once. ChangeToBuilt then refreshes sprites and road data. Saving goes through
 * SetObjectForSerializer, and loading goes back through SetObjectFromSerializer.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlaceableStructure : PlaceableObject
{
    [Space]
    [Header("-- Placeable Structure --")]
    public Enums.StructureType structureType;
    public bool affectsAircraftGrid;

    protected void Awake()
    {
        base.Awake();
        // The folder lookup uses whatever structureType holds when Awake runs.
        objectFolder = FolderController.Instance.GetFolder(structureType);
    }

    public override bool IsLegalPosition(Vector3[] positionArray, ref string helperText)
    {
        bool legalPositionBool = true;

        // Check if colliding objects are valid
        collidingObjects = GridController.Instance.GetListOfAllObjectsFromVectorArray<PlaceableObject>(positionArray);

        // Only colliders that are structures are examined. A single flag is kept across all
        // colliders, and any branch may rewrite it.
        for (int j = 0; j < collidingObjects.Count; j++)
        {
            if (collidingObjects[j] is PlaceableStructure)
            {
                // Vegetation can be built over only by a non-vegetation structure. For example,
                // placing vegetation on vegetation falls into the else branch and fails.
                if ((collidingObjects[j] as PlaceableStructure).structureType == Enums.StructureType.Vegetation && structureType != Enums.StructureType.Vegetation)
                {
                    // Vegetation can be built over, so the current result is kept
                }
                else if ((collidingObjects[j] as PlaceableStructure).structureType == Enums.StructureType.Tarmac)
                {
                    // Tarmac can be built over, so the current result is kept
                }
                else
                {
                    legalPositionBool = false;
                }

                // Theres a special exception for roads which can be built on service roads
                if (this is PlaceableRoad)
                {
                    PlaceableRoad checkRoad = this as PlaceableRoad;

                    // For a road, this block runs after the category check above and replaces its
                    // result. A service road may overlap terminals, walls, taxiways and doors. Any
                    // other road type is rejected on those colliders, even where the category
                    // check allowed it.
                    if (collidingObjects[j] is PlaceableTerminal || collidingObjects[j] is PlaceableWall)
                    {
                        if (checkRoad.roadType == Enums.RoadType.ServiceRoad)
                        {
                            legalPositionBool = true;
                        }
                        else
                        {
                            legalPositionBool = false;
                        }
                    }
                    else if (collidingObjects[j] is TaxiwayModel)
                    {
                        if (checkRoad.roadType == Enums.RoadType.ServiceRoad)
                        {
                            legalPositionBool = true;
                        }
                        else
                        {
                            legalPositionBool = false;
                        }
                    }
                    else if(collidingObjects[j] is PlaceableDoor)
                    {
                        if (checkRoad.roadType == Enums.RoadType.ServiceRoad)
                        {
                            legalPositionBool = true;
                        }
                        else
                        {
                            legalPositionBool = false;
                        }
                    }
                }
            }
        }

        // The base check runs only when no collider blocked placement, so the base check supplies
        // its own helper text.
        if (legalPositionBool == true)
        {
            return base.IsLegalPosition(positionArray, ref helperText);
        }
        else
        {
            helperText = "Structure location not possible";
            return legalPositionBool;
        }  
    }

    /// <summary>
    /// Lets subclasses run the base placement check directly, bypassing the structure collision
    /// rules above.
    /// </summary>
    protected bool BaseIsLegal(Vector3[] vectorArray, ref string helperText)
    {
        return base.IsLegalPosition(vectorArray, ref helperText);
    }

    public override void ChangeToPlaced(bool setFolder)
    {
        // Terrain objects are cleared for every category except vegetation and terminal walls.
        if (structureType != Enums.StructureType.Vegetation && structureType != Enums.StructureType.TerminalWall)
        {
            EnvironmentController.Instance.AttemptRemoveTerrainObjects(this);
        }

        if (structureType == Enums.StructureType.TaxiwayNode || structureType == Enums.StructureType.TerminalWall)
        {
            CheckIfPlacedInside();
        }

        // Base placement runs only after terrain clearing and the inside check.
        base.ChangeToPlaced(setFolder);

        // Objects restored from serialized data skip both renaming and the construct-or-build
        // step.
        if (!spawnFromSerializable)
        {
            // Appends the count of existing structures of the same type to the name.
            ObjectName = ObjectName + " " + BuildingController.Instance.GetListOfSpecificStructureType(structureType).Count;
            
            // Delivery sites, contractor delivery sites, taxiway nodes and anything already built
            // bypass the construction queue and become built immediately. All other structures are
            // queued for construction.
            if (ConstructionController.Instance.simulateConstruction)
            {
                // Utilities skip construction
                if (!isBuilt && (structureType != Enums.StructureType.ContractorDeliverySite
                    && structureType != Enums.StructureType.DeliverySite
                    && structureType != Enums.StructureType.TaxiwayNode))
                {
                    ConstructionController.Instance.AddObjectToOperationsQueue(this, Enums.ConstructionOperation.Construct);
                }
                else
                {
                    ChangeToBuilt(true);
                }
            }
            else
            {
                ChangeToBuilt(true);
            }
        }
   }

    public override void ChangeToBuilt(bool activateOnBuild)
    {
        base.ChangeToBuilt(activateOnBuild);

        if (structureType == Enums.StructureType.TerminalFoundation)
        {
            UpdateAllObjectSpriteMaterialsWithinArea();
        }

        // Road nodes are rebuilt first. Then road builders are refreshed within ten times the
        // global road node offset of this position.
        if (affectsRoadNodes)
        {
            TrafficController.Instance.UpdateAllRoadNodes();
            BuildingController.Instance.UpdateBuildersByTypeAndWithinPos<RoadBuilder, PlaceableStructure>(
                BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.Road), transform.position,
                TrafficController.globalRoadNodeOffset * 10);
        }
    }

    public override void Remove()
    {
        // Earth patches are placed only for built structures, and not for vegetation, terminal
        // walls or taxiway nodes. Base removal runs in every case.
        if (isBuilt)
        {
            if (structureType != Enums.StructureType.Vegetation && structureType != Enums.StructureType.TerminalWall && structureType != Enums.StructureType.TaxiwayNode)
            {
                EnvironmentController.Instance.PlaceEarthPatches(Transform.position, GetAdjustedObjectAreaSize());
            }
        }
        base.Remove();
    }

    protected override void UpdateObjectCleanliness()
    {
        base.UpdateObjectCleanliness();

        // The cleaning request follows the base update, so it sees the newly computed cleanliness.
        if (IsFilthy())
        {
            JobTaskRequestManager.AttemptRequestObjectCleaning(referenceID, transform.position, Enums.GenericZoneType.GlobalZone);
        }
    }

    protected override void UpdateObjectFunctionality()
    {
        base.UpdateObjectFunctionality();

        // A maintenance request is issued only when the base functionality update leaves the
        // object broken.
        if (isBroken)
        {
            JobTaskRequestManager.AttemptRequestObjectMaintenance(referenceID, transform.position, Enums.GenericZoneType.GlobalZone);
        }
    }

    public void SetObjectFromSerializer(PlaceableStructureSerializable plss)
    {
        // Shared fields are restored first, then the category, then effects are enabled with both
        // in place.
        SetObjectFromSerializer((PlaceableObjectSerializable)plss);
        this.structureType = plss.structureType;

        AttemptEnableEffects();
    }
}

[System.Serializable]
public class PlaceableStructureSerializable : PlaceableObjectSerializable
{
    public Enums.StructureType structureType;

    public PlaceableStructureSerializable() { }

    public void SetObjectForSerializer(PlaceableStructure pls)
    {
        // Writes the shared object fields first, then adds the structure category.
        SetObjectForSerializer((PlaceableObject)pls);
        this.structureType = pls.structureType;
    }
}
