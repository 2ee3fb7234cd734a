/*
 * A placeable door that may only go on walls. When placed it demolishes the walls under it, and an
 * interaction asks its child door controller to open.
 */
using UnityEngine;
using static Enums;

public class PlaceableDoor : PlaceableItem, INodeInteractable
{
	public DoorController doorController;

	protected bool isDoorOnWall;
	protected bool isDoorOnDoor;

	public PlaceableDoor()
	{

	}

	private void Awake()
	{
		// Runs the item setup first, which assigns the object folder. The door controller must sit
		// at the Sprite/Door child path.
		base.Awake();
		doorController = transform.Find("Sprite").Find("Door").GetComponent<DoorController>();
	}

    public override bool IsLegalPosition(Vector3[] positionArray, ref string helperText)
	{
		bool status = false;
		int wallCount = 0;
		collidingObjects = Singleton<GridController>.Instance.GetListOfAllObjectsFromVectorArray<PlaceableObject>(positionArray);
		for (int i = 0; i < collidingObjects.Count; i++)
		{
			if (collidingObjects[i] is PlaceableWall)
			{
				status = true;
				wallCount++;
			}
		}

		// If fewer walls are found than positions covered, the door is rejected. A 2-tile door
		// with one wall found gives 1 < 2, so it fails.
		if (wallCount < positionArray.Length)
		{
			status = false;
		}

		if (status)
		{
			return true;
		}
		helperText = "Door must be placed on wall";
		return false;
	}

	public override void ChangeToPlaced(bool setFolder)
	{
		// Demolishes every wall on the door's border positions, then refreshes walkability for the
		// boundary before the base placement runs.
		vectorArray = boundary.GetAllBorderPositions();
		for (int i = 0; i < vectorArray.Length; i++)
		{
			System.Collections.Generic.List<PlaceableObject> plosOnPosition = Singleton<GridController>.Instance.GetListOfAllObjectsFromVector<PlaceableObject>(vectorArray[i]);
			for (int j = 0; j < plosOnPosition.Count; j++)
			{
				if (plosOnPosition[j] is PlaceableWall)
				{
					DemolitionController.Instance.DemolishSinglePlaceableObject(plosOnPosition[j]);
				}
			}
		}

		Singleton<GridController>.Instance.UpdateWalkableAreaInMainGrid(boundary);
		base.ChangeToPlaced(setFolder);
	}

	public void Interact()
	{
		if (this != null)
		{
			doorController.RequestDoorOpening();
		}
	}
}
