/*
 * A road piece whose foundation material sets both its price and the sprite drawn under it.
 * Placement depends on road type: a service road may overlap terminals, taxiways, doors, terrain,
 * zones, taxiway nodes and underground conveyor belts, while any other road defers to the base
 * structure check. A final world-position check follows either path. The Variations list and
 * SetVariation share one index order per road type, so the two must be changed together. Loading
 * from a save record restores the type and foundation, then reapplies the sprite.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlaceableRoad : PlaceableStructure, IFoundation, IVariation
{
    [Space]
    [Header("-- Placeable Road --")]
    public Enums.RoadType roadType;

    /// <summary>
    /// Stored foundation, read by ObjectCost and written through the FoundationType property.
    /// </summary>
    public Enums.FoundationType foundationType;

    /// <summary>
    /// Child renderer that SetFoundationType draws into; it is only assigned in Awake.
    /// </summary>
    SpriteRenderer foundationSpriteRender;

    public override float ObjectCost
    {
        get
        {
            return GetObjectCost(this.foundationType);
        }
    }

    /// <summary>
    /// Yellow foundations cost half, for example an objectCost of 100 gives 50; every other
    /// foundation costs the full objectCost.
    /// </summary>
    public float GetObjectCost(Enums.FoundationType foundationType)
    {
        if(foundationType == Enums.FoundationType.Yellow)
        {
            return this.objectCost / 2f;
        }

        return this.objectCost;
    }

    void Awake()
    {
        base.Awake();

        // The foundation renderer is looked up by the child name "Foundation" under
        // spriteTransform.
        foundationSpriteRender = spriteTransform.Find("Foundation").GetComponent<SpriteRenderer>();

        objectFolder = FolderController.Instance.GetFolder(structureType);

    }

    /// <summary>
    /// The loop only decides legality when something overlaps the footprint; with no colliding
    /// objects, legal stays true and only IsLegalWorldPosition decides.
    /// </summary>
    public override bool IsLegalPosition(Vector3[] positionArray, ref string helperText)
    {
        bool legal = true;

        collidingObjects = GridController.Instance.GetListOfAllObjectsFromVectorArray<PlaceableObject>(positionArray);


        for (int i = 0; i < collidingObjects.Count; i++)
        {
            // For service roads the listed types are allowed, a conveyor belt is allowed only if
            // its node is underground, and any other overlap fails at once and ends the loop.
            if (roadType == Enums.RoadType.ServiceRoad)
            {
                if (collidingObjects[i] is PlaceableTerminal || collidingObjects[i] is TaxiwayModel || collidingObjects[i] is PlaceableDoor || collidingObjects[i] is EnvironmentTerrainObject || collidingObjects[i] is PlaceableZone || collidingObjects[i] is TaxiwayNodeModel)
                {
                    legal = true;
                }
                else
                {
                    if (collidingObjects[i] is ConveyorBeltModel)
                    {
                        var cb = collidingObjects[i] as ConveyorBeltModel;

                        if (cb.ConveyorBeltNode.conveyorBeltNodeType == Enums.ConveyorBeltNodeType.UndergroundBelt)
                        {
                            legal = true;
                        }
                        else
                        {
                            legal = false;
                            break;
                        }
                    }
                    else
                    {
                        legal = false;
                        break;
                    }
                }
            }
            else
            {
                // For other road types the same base check runs again for each colliding object,
                // with identical arguments.
                legal = base.IsLegalPosition(positionArray, ref helperText);

                if (!legal)
                    break;
            }
        }

        if (legal)
        {
            // Only reached when the overlap checks pass, and whatever helper text the world check
            // sets is kept.
            return IsLegalWorldPosition(positionArray, ref helperText); 
        }
        else
        {
            // On failure this replaces any helper text the base check set with one generic
            // message.
            helperText = "Structure location not possible";

            return legal;
        }
    }

    public override void Remove()
    {
        // The road node is detached first; surrounding builders are only updated when the road was
        // built or was being taken down.
        this.GetComponent<RoadNodeAttacher>().RemoveThisNode();

        if (isBuilt || deconstructionInProgress)
        {
            Singleton<BuildingController>.Instance.UpdateSurroundingBuilders(this.transform.position, this);
        }

        base.Remove();
    }
    
    /// <summary>
    /// Asphalt gets a random asphalt sprite and Concrete the small concrete sprite; Grass, Yellow
    /// and any other foundation clear the sprite.
    /// </summary>
    public void SetFoundationType(Enums.FoundationType foundationType)
    {
        this.FoundationType = foundationType;

        if (this.FoundationType == Enums.FoundationType.Asphalt)
        {
            this.foundationSpriteRender.sprite = Singleton<DataPlaceholder>.Instance.GetRandomAsphalt();
        }
        else if (this.FoundationType == Enums.FoundationType.Concrete)
        {
            this.foundationSpriteRender.sprite = Singleton<DataPlaceholder>.Instance.smallConcreteSprite;
        }
        else
        {
            this.foundationSpriteRender.sprite = null;
        }
    }

    public Enums.FoundationType FoundationType
    {
        get
        {
            return this.foundationType;
        }

        set
        {
            this.foundationType = value;
        }
    }

    /// <summary>
    /// Normal roads list asphalt at index 0 and concrete at 1; every other road type lists concrete
    /// at 0, asphalt at 1 and grass at 2. GetRandomAsphalt is called on each get, so the asphalt
    /// preview can differ between reads.
    /// </summary>
    public Variation[] Variations
    {
        get
        {
            if (this.roadType == Enums.RoadType.NormalRoad)
            {
                return new Variation[] { 
            new Variation(0, Singleton<DataPlaceholder>.Instance.GetRandomAsphalt(),"ASPHALT $" + this.GetObjectCost(Enums.FoundationType.Asphalt)),
            new Variation(1, Singleton<DataPlaceholder>.Instance.smallConcreteSprite,"CONCRETE $" + this.GetObjectCost(Enums.FoundationType.Concrete)) };
            }
            else
            {
                return new Variation[] { 
            new Variation(0, Singleton<DataPlaceholder>.Instance.smallConcreteSprite,"CONCRETE $" + this.GetObjectCost(Enums.FoundationType.Concrete)),
            new Variation(1, Singleton<DataPlaceholder>.Instance.GetRandomAsphalt(),"ASPHALT $" + this.GetObjectCost(Enums.FoundationType.Asphalt)),
            new Variation(2, Singleton<DataPlaceholder>.Instance.smallGrassSprites[0],"GRASS $" + this.GetObjectCost(Enums.FoundationType.Grass))
            };
            }
        }
    }

    /// <summary>
    /// Must mirror the Variations order for the road type. Index 2 sets grass for any road type,
    /// and indexes outside 0 to 2 change nothing.
    /// </summary>
    public void SetVariation(int index)
    {
        switch (index)
        {
            case 0:
                if (this.roadType == Enums.RoadType.NormalRoad)
                {
                    SetFoundationType(Enums.FoundationType.Asphalt);
                }
                else
                {
                    SetFoundationType(Enums.FoundationType.Concrete);
                }
                break;

            case 1:
                  if (this.roadType == Enums.RoadType.NormalRoad)
                    {
                        SetFoundationType(Enums.FoundationType.Concrete);
                    }
                    else
                    {
                        SetFoundationType(Enums.FoundationType.Asphalt);
                    } 
                break;

            case 2:

                SetFoundationType(Enums.FoundationType.Grass);

                break;

            default:
                break;
        }
    }

    public void SetObjectFromSerializer(PlaceableRoadSerializable plrs)
    {
        base.SetObjectFromSerializer(plrs);

        roadType = plrs.roadType;
        foundationType = plrs.foundationType;

        // Assigning the field alone does not change the sprite, so the foundation is reapplied
        // here after the base state and road type are restored.
        SetFoundationType(this.foundationType);
    }
}
