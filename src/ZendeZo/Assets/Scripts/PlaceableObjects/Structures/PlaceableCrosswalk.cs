/*
 * A crosswalk that is legal only when the roads found under it number at least the positions it
 * covers. The result comes from this count alone.
 */
using UnityEngine;
using static Enums;

public class PlaceableCrosswalk : PlaceableStructure
{
	public PlaceableCrosswalk()
	{

	}

    public override bool IsLegalPosition(Vector3[] positionArray, ref string helperText)
	{
		int legalPositionCount = 0;
		bool status = true;

		collidingObjects = Singleton<GridController>.Instance.GetListOfAllObjectsFromVectorArray<PlaceableObject>(positionArray);
		for (int i = 0; i < collidingObjects.Count; i++)
		{
			if (collidingObjects[i] is PlaceableRoad)
			{
				legalPositionCount++;
			}
		}

		if (legalPositionCount < positionArray.Length)
		{
			status = false;
			helperText = "Must be placed on top of road";
		}

		return status;
	}
}
