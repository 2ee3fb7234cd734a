/*
 * Base behaviour for placeable items: checks placement against overlapping objects, zones, rooms
 * and inside/outside rules, names and queues construction on placement, and requests cleaning and
 * maintenance. IsLegalPosition and UpdateItemZoneTypes both reset the current generic zone,
 * specific zone and room types, then rebuild them from the objects under the item, so those fields
 * hold the result of the last check. The cleaning and maintenance requests are tagged with the
 * current generic zone type.
 */
using System.Collections.Generic;
using UnityEngine;
using static Enums;

public class PlaceableItem : PlaceableObject
{
	[Space]
	[Header("--- Placeable Item ---")]
	public ItemType itemType;

	public GenericZoneType[] allowedGenericZones;
	public SpecificZoneType[] allowedSpecificZones;
	public RoomType[] allowedRooms;

	/// <summary>
	/// Selects which of the Both, Outside and Inside rules IsLegalPosition applies.
	/// </summary>
	public ItemPlacementArea itemPlacementArea;

	public bool mustBeWithinGenericZone;
	public bool mustBeWithinSpecificZone;
	public bool mustBeWithinRoom;

	public string parentRoomReferenceID;
	public GenericZoneType currentGenericZoneType;
	public SpecificZoneType currentSpecificZoneType;
	public RoomType currentRoomType;

	public PlaceableItem()
	{

	}

	protected void Awake()
	{
		base.Awake();
		objectFolder = FolderController.Instance.GetFolder(itemType);
	}

    public override bool IsLegalPosition(Vector3[] positionArray, ref string helperText)
	{
		// The four within-flags start false and are only set inside the loop, so when nothing
		// overlaps every check fails and the position is rejected.
		bool status = true;
		bool isWithinRoomStatus = false;
		bool isWithinGenericZoneStatus = false;
		bool isWithinSpecificZoneStatus = false;
		bool isWithinItemPlacementAreaStatus = false;
		bool isOutsideBlocked = false;

		ResetZoneAndRoomTypes();
		collidingObjects = Singleton<GridController>.Instance.GetListOfAllObjectsFromVectorArray<PlaceableObject>(positionArray);
		for (int i = 0; i < collidingObjects.Count; i++)
		{
			// Any other item blocks placement, except a conveyor belt whose node is underground.
			// Walls and roads block with their own message.
			if (collidingObjects[i] is PlaceableItem)
			{
				status = false;
				if (collidingObjects[i] is ConveyorBeltModel)
				{
					if ((collidingObjects[i] as ConveyorBeltModel).ConveyorBeltNode.conveyorBeltNodeType == ConveyorBeltNodeType.UndergroundBelt)
					{
						status = true;
					}
				}
				if (!status)
				{
					break;
				}
			}
			else if(collidingObjects[i] is PlaceableWall)
			{
				helperText = "CANNOT BE PLACED ON WALLS";
				status = false;
				break;
			}
			else if (collidingObjects[i] is PlaceableRoad)
			{
				helperText = "CANNOT BE PLACED ON ROADS";
				status = false;
				break;
			}
			else
			{
				status = true;
			}

			// Both always passes. Outside passes only while no terminal or road has been seen;
			// once one appears, isOutsideBlocked keeps it failed. Inside passes if any overlapping
			// object is a terminal.
			if (itemPlacementArea == ItemPlacementArea.Both)
			{
				isWithinItemPlacementAreaStatus = true;
			}
			else if (itemPlacementArea == ItemPlacementArea.Outside)
			{
				if (collidingObjects[i] is PlaceableTerminal || collidingObjects[i] is PlaceableRoad)
				{
					isWithinItemPlacementAreaStatus = false;
					isOutsideBlocked = true;
				}
				else
				{
					isWithinItemPlacementAreaStatus = !isOutsideBlocked;
				}
			}
			else if (itemPlacementArea == ItemPlacementArea.Inside)
			{
				if (collidingObjects[i] is PlaceableTerminal)
				{
					isWithinItemPlacementAreaStatus = true;
				}
			}

			// The zone and room types are updated before the room and zone checks below read them.
			SetZoneAndRoomTypes(collidingObjects[i]);

			if (mustBeWithinRoom)
			{
				if (!isWithinRoomStatus)
				{
					if (collidingObjects[i] is PlaceableRoom)
					{
						for (int j = 0; j < allowedRooms.Length; j++)
						{
							if (allowedRooms[j] == (collidingObjects[i] as PlaceableRoom).roomType)
							{
								isWithinRoomStatus = true;
							}
						}
					}
				}
			}
			else
			{
				isWithinRoomStatus = true;
			}

			if (mustBeWithinGenericZone)
			{
				if (!isWithinGenericZoneStatus)
				{
					for (int j = 0; j < allowedGenericZones.Length; j++)
					{
						// This compares the accumulated currentGenericZoneType, not this zone's
						// own type. A SecureZone seen earlier stays in place, so a later open zone
						// is still checked as secure.
						if (collidingObjects[i] is GenericZone)
						{
							if (allowedGenericZones[j] == currentGenericZoneType)
							{
								isWithinGenericZoneStatus = true;
								break;
							}
						}
					}
				}
			}
			else
			{
				isWithinGenericZoneStatus = true;
			}

			if (mustBeWithinSpecificZone)
			{
				if (!isWithinSpecificZoneStatus)
				{
					for (int j = 0; j < allowedSpecificZones.Length; j++)
					{
						if (collidingObjects[i] is SpecificZone)
						{
							if (allowedSpecificZones[j] == currentSpecificZoneType)
							{
								isWithinSpecificZoneStatus = true;
								break;
							}
						}
					}
				}
			}
			else
			{
				isWithinSpecificZoneStatus = true;
			}
		}

		// Later failures overwrite earlier messages, so the placement-area message wins, then
		// specific zone, generic zone and room. Allowed names are appended with no separator
		// between them.
		if (!isWithinRoomStatus || !isWithinGenericZoneStatus || !isWithinSpecificZoneStatus || !isWithinItemPlacementAreaStatus)
		{
			if (!isWithinRoomStatus)
			{
				string roomNames = string.Empty;
				for (int i = 0; i < allowedRooms.Length; i++)
				{
					roomNames += string.Empty + Utils.ConvertEnumStringToReadableString(allowedRooms[i].ToString());
				}
				helperText = "MUST BE PLACED INSIDE " + roomNames;
			}
			if (!isWithinGenericZoneStatus)
			{
				string zoneNames = string.Empty;
				for (int i = 0; i < allowedGenericZones.Length; i++)
				{
					zoneNames += string.Empty + Utils.ConvertEnumStringToReadableString(allowedGenericZones[i].ToString());
				}
				helperText = "MUST BE PLACED INSIDE " + zoneNames;
			}
			if (!isWithinSpecificZoneStatus)
			{
				string zoneNames = string.Empty;
				for (int i = 0; i < allowedSpecificZones.Length; i++)
				{
					zoneNames += string.Empty + Utils.ConvertEnumStringToReadableString(allowedSpecificZones[i].ToString());
				}
				helperText = "MUST BE PLACED INSIDE " + zoneNames;
			}
			if (!isWithinItemPlacementAreaStatus)
			{
				if (itemPlacementArea == ItemPlacementArea.Both)
				{
					helperText = "MUST BE PLACED EITHER INSIDE OR OUTSIDE";
				}
				else
				{
					helperText = "MUST BE PLACED " + Utils.ConvertEnumStringToReadableString(itemPlacementArea.ToString());
				}
			}
			status = false;
		}
		if (status)
		{
			// The base placement checks run only after this item's own checks pass.
			return base.IsLegalPosition(positionArray, ref helperText);
		}

		return false;
	}

    public override void ChangeToPlaced(bool setFolder)
    {
        base.ChangeToPlaced(setFolder);

		// Items not loaded from save data get a numeric suffix: the count of items of this type
		// that BuildingController returns.
		if (!spawnFromSerializable)
		{
			ObjectName = ObjectName + " " + Singleton<BuildingController>.Instance.GetListOfSpecificItemType<PlaceableItem>(itemType).Count;

			// An item is queued for construction only when construction is simulated, it is not
			// yet built, and it is not a queue point. Otherwise it is built immediately.
			if (ConstructionController.Instance.simulateConstruction && !isBuilt && itemType != ItemType.QueuePoint)
			{
				ConstructionController.Instance.AddObjectToOperationsQueue(this, ConstructionOperation.Construct);
			}
			else
			{
				ChangeToBuilt(true);
			}
		}

		// Runs for both new and loaded items.
		boundary.ZoneAreas();
    }

	public override void ChangeToBuilt(bool activateOnBuild)
	{
		base.ChangeToBuilt(activateOnBuild);
	}

	public override void Remove()
	{
		// Conveyor belts unregister their node from the conveyor system before the base removal.
		if (itemType == ItemType.ConveyorBelt)
		{
			Singleton<ConveyorBeltSystemController>.Instance.RemoveConveyorBeltNode(GetComponent<ConveyorBeltNodeAttacher>().conveyorBeltNode);
		}

		base.Remove();
	}

	/// <summary>
	/// Uses the same zone resolution as IsLegalPosition, over the boundary's border positions and
	/// without any legality checks.
	/// </summary>
	public void UpdateItemZoneTypes()
	{
		collidingObjects = Singleton<GridController>.Instance.GetListOfAllObjectsFromVectorArray<PlaceableObject>(boundary.GetAllBorderPositions());
		ResetZoneAndRoomTypes();
		for (int i = 0; i < collidingObjects.Count; i++)
		{
			SetZoneAndRoomTypes(collidingObjects[i]);
		}
	}

	private void ResetZoneAndRoomTypes()
	{
		currentGenericZoneType = GenericZoneType.GlobalZone;
		currentSpecificZoneType = SpecificZoneType.None;
		currentRoomType = RoomType.None;
	}

	/// <summary>
	/// A SecureZone is sticky: once set, terminals and generic zones cannot change it. A terminal
	/// otherwise sets OpenZone, and the specific zone and room come from the last matching object.
	/// For example, a secure zone then a terminal stays SecureZone, while a terminal then an open
	/// zone gives OpenZone.
	/// </summary>
	private void SetZoneAndRoomTypes(PlaceableObject plo)
	{
		if (plo is PlaceableTerminal && currentGenericZoneType != GenericZoneType.SecureZone)
		{
			currentGenericZoneType = GenericZoneType.OpenZone;
		}

		if (plo is GenericZone && currentGenericZoneType != GenericZoneType.SecureZone)
		{
			currentGenericZoneType = (plo as GenericZone).genericZoneType;
		}

		if (plo is SpecificZone)
		{
			currentSpecificZoneType = (plo as SpecificZone).specificZoneType;
		}

		if (plo is PlaceableRoom)
		{
			currentRoomType = (plo as PlaceableRoom).roomType;
			parentRoomReferenceID = plo.GetReferenceID();
		}
	}

	protected override void UpdateObjectCleanliness()
	{
		base.UpdateObjectCleanliness();

		if (IsFilthy())
		{
			JobTaskRequestManager.AttemptRequestObjectCleaning(referenceID, transform.position, currentGenericZoneType);
		}
	}

	protected override void UpdateObjectFunctionality()
	{
		base.UpdateObjectFunctionality();

		if (isBroken)
		{
			JobTaskRequestManager.AttemptRequestObjectMaintenance(referenceID, transform.position, currentGenericZoneType);
		}
	}

	public void SetObjectFromSerializer(PlaceableItemSerializable plis)
	{
		base.SetObjectFromSerializer(plis);
		itemType = plis.itemType;
		isInside = plis.isInside;

		// Effects are enabled only after the item type and the inside flag are restored.
		AttemptEnableEffects();
	}
}
