/*
 * Decides where a wall may go: it needs at least one terminal foundation hit per footprint cell,
 * and no other wall or item may be in the way. Underground conveyor belts are the only item
 * allowed under it.
 */
using UnityEngine;

public class PlaceableWall : PlaceableStructure
{
    public override bool IsLegalPosition(Vector3[] positionArray, ref string helperText)
    {
        bool legalPositionBool = false;

        // Check if colliding objects are valid
        collidingObjects = GridController.Instance.GetListOfAllObjectsFromVectorArray<PlaceableObject>(positionArray);

        int counter = 0;
        // Any other item, or a terminal wall, ends the scan as illegal, and each terminal
        // foundation hit adds to the count.
        for (int j = 0; j < collidingObjects.Count; j++)
        {
            if (collidingObjects[j] is PlaceableItem)
            {
                legalPositionBool = false;

                if (collidingObjects[j] is ConveyorBeltModel && (collidingObjects[j] as ConveyorBeltModel).ConveyorBeltNode.conveyorBeltNodeType == Enums.ConveyorBeltNodeType.UndergroundBelt)
                {
                    legalPositionBool = true;
                }

                if (legalPositionBool == false)
                    break;
            }
            else if (collidingObjects[j] is PlaceableStructure)
            {
                if ((collidingObjects[j] as PlaceableStructure).structureType == Enums.StructureType.TerminalWall)
                {
                    legalPositionBool = false;
                    break;
                }
                else if ((collidingObjects[j] as PlaceableStructure).structureType == Enums.StructureType.TerminalFoundation)
                {
                    legalPositionBool = true;
                    counter++;
                }
            }
        }

        // Example: a three-cell wall over two foundation hits gives 2 < 3 and fails, while over
        // three hits it stays legal.
        if (counter < positionArray.Length)
        {
            legalPositionBool = false;
        }

        return legalPositionBool;
    }
}
