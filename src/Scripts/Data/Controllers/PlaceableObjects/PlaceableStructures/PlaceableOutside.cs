/*
 * A structure that may only be placed outdoors: placement fails with a helper message as soon as
 * any object in the footprint is a terminal.
 */
using UnityEngine;

public class PlaceableOutside : PlaceableStructure
{

    public override bool IsLegalPosition(Vector3[] positionArray, ref string helperText)
    {
        bool legal = true;

        collidingObjects = GridController.Instance.GetListOfAllObjectsFromVectorArray<PlaceableObject>(positionArray);

        for (int i = 0; i < collidingObjects.Count; i++)
        {
            if (collidingObjects[i] is PlaceableTerminal)
            {
                helperText = "Cannot be placed inside";
                legal = false;
                break;
            }
        }

        // No base or world-position check follows, so a footprint without a terminal is always
        // legal.
        return legal;
    }
}
