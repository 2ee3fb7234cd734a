/*
 * Gives placeable zones their shared base. A zone may only cover terminal, road, sidewalk or
 * crosswalk ground, and it counts as built the moment it is placed, so it skips construction.
 */
using UnityEngine;

public abstract class PlaceableZone : PlaceableObject
{
    [Space]
    [Header("--- Placeable Zone ---")]
    protected SpriteRenderer spriteRenderer;

    protected PlaceableZone() { }

    private void Awake()
    {
        base.Awake();
        spriteRenderer = spriteTransform.GetComponent<SpriteRenderer>();
        objectFolder = FolderController.Instance.GetFolder();
    }

    public override bool IsLegalPosition(Vector3[] positionArray, ref string helperText)
    {
        bool legalPositionBool = false;

        int counter = 0;
        collidingObjects = GridController.Instance.GetListOfAllObjectsFromVectorArray<PlaceableObject>(positionArray);
        // Each colliding terminal, road, sidewalk or crosswalk adds one to the count, and the
        // total must reach the cell count before the base check runs. For example, four cells over
        // three such hits fail without setting helperText.
        for (int j = 0; j < collidingObjects.Count; j++)
        {
            if (collidingObjects[j] is PlaceableStructure)
            {
                if (collidingObjects[j] is PlaceableTerminal
                    || collidingObjects[j] is PlaceableRoad
                    || (collidingObjects[j] as PlaceableStructure).structureType == Enums.StructureType.SideWalk
                    || (collidingObjects[j] as PlaceableStructure).structureType == Enums.StructureType.Crosswalk)
                {
                    legalPositionBool = true;
                    counter++;
                }
            }
        }

        if (counter < positionArray.Length)
        {
            legalPositionBool = false;
        }

        if (legalPositionBool == true)
        {
            return base.IsLegalPosition(positionArray, ref helperText);
        }
        else
        {
            return legalPositionBool;
        }
    }

    public override void ChangeToPlaced(bool setFolder)
    {
        // The zone is marked built with full construction energy before the base placement runs,
        // so no construction work is left for it.
        isBuilt = true;
        constructionEnergyAdded = constructionEnergyRequired;

        base.ChangeToPlaced(setFolder);
    }
}
