/*
 * Keeps a registry of every placed object, keyed by reference ID, and keeps a set of type-specific
 * dictionaries in step with it, so that queries can scan a narrower set. AddToObjectsList and
 * RemoveFromObjectList update both the master dictionary and the typed caches, and they also
 * register or unregister job-task objects with JobTaskController. The query methods walk these
 * dictionaries to test for existence, find the nearest or a random match, or pick an interaction
 * item and a free point for a person. The spawn methods map enum values onto the prefab fields and
 * pass the prefab to the ObjectPlacementController on the same GameObject. The update methods
 * re-run builder pieces and grid refreshes around a change. Several scratch lists created in Awake
 * are reused across calls, so some returned lists are overwritten by the next query.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Other scripts reach this class through Singleton&lt;BuildingController&gt;.Instance. This file
/// also calls itself that way, so there must be a single instance in the scene.
/// </summary>
public class BuildingController : Singleton<BuildingController> {

	/// <summary>
	/// Prefab references are assigned in the Inspector and returned by the GetStructureGameObject
	/// overloads and DetermineRoadType. If a field is unassigned, the matching spawn receives null
	/// and only logs a message.
	/// </summary>
	[Header("Structure GameObjects")]

	public GameObject smallRunway;
	/// <summary>
	/// The size overload of GetStructureGameObject returns this prefab for both Medium and Large
	/// runways. Only Small gets smallRunway.
	/// </summary>
	public GameObject largeRunway;
	public GameObject smallStand;
	/// <summary>
	/// Like largeRunway, this prefab serves both Medium and Large aircraft stands.
	/// </summary>
	public GameObject largeStand;
	/// <summary>
	/// Returned for StructureType.Taxiway, which has no size variant.
	/// </summary>
	public GameObject taxiwaySmall;
	public GameObject tarmac;
	/// <summary>
	/// DetermineRoadType picks this prefab for RoadType.NormalRoad and serviceRoad for
	/// RoadType.ServiceRoad.
	/// </summary>
	public GameObject road;
	public GameObject serviceRoad;
	public GameObject busStop;
	/// <summary>
	/// GetStructureGameObject maps StructureType.ContractorDeliverySite to this field.
	/// </summary>
	public GameObject contractorLoadingSite;
	public GameObject deliverySite;
	public GameObject taxiwayNode;
	public GameObject sidewalk;
	public GameObject basicFuelDepot;
	public GameObject advancedFuelDepot;
	public GameObject attachableFuelTank;
	public GameObject basicWeatherStation;
	public GameObject advancedWeatherStation;
	public GameObject basicVehicleDepot;
	public GameObject roadCheckPoint;
	public GameObject towerATCSmall;
	public GameObject carDropOff;
	public GameObject crosswalk;
	public GameObject papiLights;
	public GameObject vegetation;
	public GameObject fence;
	public GameObject lightPole;

	[Space(15f)]
	public GameObject terminalFoundation;
	public GameObject terminalWall;
	public GameObject floor;


	/// <summary>
	/// GetItemGameObject returns the item prefabs. The room and the two zone prefabs are not routed
	/// through it: SpawnRoom, SpawnZone, CreateNewZone and GetZoneByType use them directly, each
	/// paired with a type enum.
	/// </summary>
	[Header("Item GameObjects")]

	public GameObject room;
	/// <summary>
	/// A single prefab serves every specific zone type. The type is applied after instantiation, by
	/// CreateNewZone or by ObjectPlacementController.SetZone.
	/// </summary>
	public GameObject specificZone;
	public GameObject genericZone;

	[Space(15f)]
	public GameObject informationDesk;
	public GameObject checkInDesk;
	public GameObject boardingDesk;
	public GameObject queuePoint;
	public GameObject smallSecurityStation;
	public GameObject securityStation;
	public GameObject basicSecurityAreaExit;
	public GameObject advancedSecurityAreaExit;

	[Space(15f)]
	public GameObject busShelter;
	public GameObject smallDoor;
	public GameObject mediumDoor;
	public GameObject largeDoor;
	public GameObject gateSeating;
	public GameObject sofa;
	public GameObject armchair;
	public GameObject smallTable;
	public GameObject officeDesk;
	public GameObject sink;
	public GameObject toilet;
	public GameObject urinal;
	public GameObject shopCounter;
	public GameObject smallShelf;
	public GameObject mediumShelf;
	public GameObject largeShelf;
	public GameObject airportScreens;

	[Space(15f)]
	public GameObject smallPlant;
	public GameObject largePlant;
	public GameObject trashcan;

	// Food room items
	[Space(15f)]
	public GameObject cafeCounter;
	public GameObject cafeFridge;
	public GameObject cafeWorkBench;

	[Space(15f)]
	public GameObject movingWalkway;

	[Space(15f)]
	public GameObject conveyorBelt;
	/// <summary>
	/// GetItemGameObject maps the GenericConveyorBeltScanner and SpecificConveyorBeltScanner item
	/// types to these two fields.
	/// </summary>
	public GameObject genericBaggageScanner;
	public GameObject specificBaggageScanner;
	public GameObject baggageScanningStation;
	public GameObject conveyorBeltCargoDestroyer;
	public GameObject cargoBay;
    /// <summary>
    /// Fetched with GetComponent in Awake, so that component must sit on the same GameObject. Every
    /// Spawn method passes its prefab to it.
    /// </summary>
    private ObjectPlacementController objectPlacementController;


    // Accessed dictionaries that contain game objects (with PlaceableObject script as reference) accessible by any script

    private Dictionary<string, PlaceableObject> allPlaceableObjectsList = new Dictionary<string, PlaceableObject>();

    // Specific lists that are cached for better performance
    [HideInInspector]
    public Dictionary<string, PlaceableStructure> cachedStructures = new Dictionary<string, PlaceableStructure>();
    /// <summary>
    /// The road, transit and fuel-depot dictionaries hold subsets of cachedStructures. A structure
    /// can appear in several of them, because AddToCachedLists tests each subtype with a separate
    /// if.
    /// </summary>
    [HideInInspector]
    public Dictionary<string, PlaceableRoad> cachedRoads = new Dictionary<string, PlaceableRoad>();
    [HideInInspector]
    public Dictionary<string, TransitStructureController> cachedTransitStructures = new Dictionary<string, TransitStructureController>();
    [HideInInspector]
    public Dictionary<string, FuelDepotController> cachedFuelDepots = new Dictionary<string, FuelDepotController>();
    /// <summary>
    /// Items are cached here and also in any item subset they match below. An object that is a
    /// PlaceableStructure never reaches this branch, because AddToCachedLists uses else-if between
    /// the structure, item, zone and room cases.
    /// </summary>
    [HideInInspector]
    public Dictionary<string, PlaceableItem> cachedItems = new Dictionary<string, PlaceableItem>();
    [HideInInspector]
    public Dictionary<string, ConveyorBeltModel> cachedConveyorBelts = new Dictionary<string, ConveyorBeltModel>();
    [HideInInspector]
    public Dictionary<string, InteractionItemModel> cachedInteractionItems = new Dictionary<string, InteractionItemModel>();
    [HideInInspector]
    public Dictionary<string, QueuePointModel> cachedQueuePoints = new Dictionary<string, QueuePointModel>();
    [HideInInspector]
    public Dictionary<string, PlaceableDoor> cachedPlaceableDoors = new Dictionary<string, PlaceableDoor>();
    /// <summary>
    /// Zones and rooms are cached only when the object is neither a structure nor an item,
    /// following the else-if order in AddToCachedLists.
    /// </summary>
    [HideInInspector]
    public Dictionary<string, PlaceableZone> cachedPlaceableZones = new Dictionary<string, PlaceableZone>();
    [HideInInspector]
    public Dictionary<string, PlaceableRoom> cachedRooms = new Dictionary<string, PlaceableRoom>();

	// Holds all objects that need to be deleted
	private List<PlaceableObject> listToDestroy;

	// Helper lists for the building process
	private List<PlaceableObject> listOfObjects;
	/// <summary>
	/// Both lists are reassigned by the nearest and random queries instead of being filled. After a
	/// call they point at whatever list the query returned.
	/// </summary>
	private List<PlaceableStructure> listOfStructures;
	private List<PlaceableItem> listOfItems;

	/// <summary>
	/// Shared out-variable for the reference-ID lookups. Each lookup resets it to null before use,
	/// so its value means something only until the next lookup.
	/// </summary>
	private PlaceableObject plo;

    /// <summary>
    /// base.Awake runs the singleton setup first. The helper lists are then created, which replaces
    /// any lists made by field initialisers. They must exist before a query runs, and tmpPosList
    /// must exist before OnDrawGizmos can draw anything.
    /// </summary>
    void Awake()
    {
        base.Awake();

        // Set object variables
        objectPlacementController = GetComponent<ObjectPlacementController>();

        listOfObjects = new List<PlaceableObject>();
        listOfStructures = new List<PlaceableStructure>();
        listOfItems = new List<PlaceableItem>();
		listToDestroy = new List<PlaceableObject>();
		structureListToReturn = new List<PlaceableStructure>();
		itemListToReturn = new List<PlaceableItem>();
		roomListToReturn = new List<PlaceableRoom>();
		tmpPosList = new List<Vector3>();
		// Starts as an empty package. GetInteractionItemByInteractionItemGroup replaces it with a
		// new package on every call anyway.
		returnPackage = new InteractionItemAndPointPackage();
		possibleInteractionItemTypes = new List<Enums.ItemType>();
    }

    // Helper Class for Caching Based on Model Script

    public void AddToCachedLists(PlaceableObject plo)
    {
        // The job-task registration is guarded with ContainsKey, so adding it twice does not
        // throw. The typed dictionaries below use Add, which throws ArgumentException for a
        // reference ID that is already present, so an object must be cached only once between
        // removals.
        if (plo is IJobTaskObject)
        {
            if (!JobTaskController.Instance.iJobTaskModelDict.ContainsKey(plo.GetReferenceID()))
            {
                JobTaskController.Instance.iJobTaskModelDict.Add(plo.GetReferenceID(), plo as IJobTaskObject);
            }
        }
        // The type tests split into exclusive branches (structure, item, zone, room). Inside the
        // structure and item branches, each subtype check is independent, so one object can enter
        // several subset dictionaries.
        if (plo is PlaceableStructure)
        {
            cachedStructures.Add(plo.GetReferenceID(), plo as PlaceableStructure);

            if (plo is PlaceableRoad)
            {
                cachedRoads.Add(plo.GetReferenceID(), plo as PlaceableRoad);
            }
            if (plo is TransitStructureController)
            {
                cachedTransitStructures.Add(plo.GetReferenceID(), plo as TransitStructureController);
            }
            if (plo is FuelDepotController)
            {
                cachedFuelDepots.Add(plo.GetReferenceID(), plo as FuelDepotController);
            }
        }
        else if (plo is PlaceableItem)
        {
            cachedItems.Add(plo.GetReferenceID(), plo as PlaceableItem);

            if (plo is ConveyorBeltModel)
            {
                cachedConveyorBelts.Add(plo.GetReferenceID(), plo as ConveyorBeltModel);
            }
            if (plo is InteractionItemModel)
            {
                cachedInteractionItems.Add(plo.GetReferenceID(), plo as InteractionItemModel);
            }
            if (plo is QueuePointModel)
            {
                cachedQueuePoints.Add(plo.GetReferenceID(), plo as QueuePointModel);
            }
            if (plo is PlaceableDoor)
            {
                cachedPlaceableDoors.Add(plo.GetReferenceID(), plo as PlaceableDoor);
            }
        }
        else if (plo is PlaceableZone)
        {
            cachedPlaceableZones.Add(plo.GetReferenceID(), plo as PlaceableZone);
        }
        else if (plo is PlaceableRoom)
        {
            cachedRooms.Add(plo.GetReferenceID(), plo as PlaceableRoom);
        }
    }

    /// <summary>
    /// Mirrors AddToCachedLists branch for branch. Dictionary.Remove returns false for a missing
    /// key instead of throwing, so removing an object that was never cached does nothing.
    /// </summary>
    public void RemoveFromCachedLists(PlaceableObject plo)
    {
        if (plo is IJobTaskObject)
        {
            JobTaskController.Instance.iJobTaskModelDict.Remove(plo.GetReferenceID());
        }
        if (plo is PlaceableStructure)
        {
            cachedStructures.Remove(plo.GetReferenceID());

            if (plo is PlaceableRoad)
            {
                cachedRoads.Remove(plo.GetReferenceID());
            }
            if (plo is TransitStructureController)
            {
                cachedTransitStructures.Remove(plo.GetReferenceID());
            }
            if (plo is FuelDepotController)
            {
                cachedFuelDepots.Remove(plo.GetReferenceID());
            }
        }
        else if (plo is PlaceableItem)
        {
            cachedItems.Remove(plo.GetReferenceID());

            if (plo is ConveyorBeltModel)
            {
                cachedConveyorBelts.Remove(plo.GetReferenceID());
            }
            if (plo is InteractionItemModel)
            {
                cachedInteractionItems.Remove(plo.GetReferenceID());
            }
            if (plo is QueuePointModel)
            {
                cachedQueuePoints.Remove(plo.GetReferenceID());
            }
            if (plo is PlaceableDoor)
            {
                cachedPlaceableDoors.Remove(plo.GetReferenceID());
            }
        }
        else if (plo is PlaceableZone)
        {
            cachedPlaceableZones.Remove(plo.GetReferenceID());
        }
        else if (plo is PlaceableRoom)
        {
            cachedRooms.Remove(plo.GetReferenceID());
        }
    }

    /// <summary>
    /// Rebuilds the typed caches from the master dictionary in one pass each. Every
    /// GetListOfObjectType call builds a new dictionary, so code that kept a reference to an old
    /// cache dictionary will not see the new contents.
    /// </summary>
    public void UpdateAllPlaceableObjectCaches()
    {
        // Job-task objects are only added here, never removed. Entries for objects that have left
        // the master dictionary stay in iJobTaskModelDict unless ClearAllCachedLists runs first.
        Dictionary<string, PlaceableObject>.Enumerator iterator = Singleton<BuildingController>.Instance.GetListOfAllObjects().GetEnumerator();
        while (iterator.MoveNext())
        {
            if (iterator.Current.Value is IJobTaskObject)
            {
                if (!JobTaskController.Instance.iJobTaskModelDict.ContainsKey(iterator.Current.Value.GetReferenceID()))
                {
                    JobTaskController.Instance.iJobTaskModelDict.Add(iterator.Current.Value.GetReferenceID(), iterator.Current.Value as IJobTaskObject);
                }
            }
        }

        // cachedRoads is not among the rebuilt caches. It keeps whatever AddToCachedLists and
        // RemoveFromCachedLists last left in it.
        cachedConveyorBelts = Singleton<BuildingController>.Instance.GetListOfObjectType<ConveyorBeltModel>();
        cachedPlaceableZones = Singleton<BuildingController>.Instance.GetListOfObjectType<PlaceableZone>();
        cachedRooms = Singleton<BuildingController>.Instance.GetListOfObjectType<PlaceableRoom>();
        cachedInteractionItems = Singleton<BuildingController>.Instance.GetListOfObjectType<InteractionItemModel>();
        cachedQueuePoints = Singleton<BuildingController>.Instance.GetListOfObjectType<QueuePointModel>();
        cachedItems = Singleton<BuildingController>.Instance.GetListOfObjectType<PlaceableItem>();
        cachedStructures = Singleton<BuildingController>.Instance.GetListOfObjectType<PlaceableStructure>();
        cachedPlaceableDoors = Singleton<BuildingController>.Instance.GetListOfObjectType<PlaceableDoor>();
        cachedTransitStructures = Singleton<BuildingController>.Instance.GetListOfObjectType<TransitStructureController>();
        cachedFuelDepots = Singleton<BuildingController>.Instance.GetListOfObjectType<FuelDepotController>();
    }

    /// <summary>
    /// Empties the typed caches and the job-task registry but leaves allPlaceableObjectsList
    /// untouched. UpdateAllPlaceableObjectCaches can then rebuild everything except cachedRoads
    /// from it.
    /// </summary>
    public void ClearAllCachedLists()
    {
        cachedConveyorBelts.Clear();
        cachedPlaceableZones.Clear();
        cachedRooms.Clear();
        cachedInteractionItems.Clear();
        cachedQueuePoints.Clear();
        cachedItems.Clear();
        cachedStructures.Clear();
        cachedPlaceableDoors.Clear();
        cachedTransitStructures.Clear();
        cachedFuelDepots.Clear();
        cachedRoads.Clear();
        JobTaskController.Instance.iJobTaskModelDict.Clear();
    }

	// Helper methods for building process

	public bool CheckIfObjectExists(string referenceID)
	{
		// A null ID yields false, because GetObjectByReferenceID skips the lookup and returns
		// null.
		return GetObjectByReferenceID<PlaceableObject>(referenceID) != null;
	}

	public bool CheckIfStructureTypeExistInWorld(Enums.StructureType structureType)
	{
        // Linear scan of cachedStructures that returns on the first match. Unbuilt structures
        // count as well, since isBuilt is not checked.
        Dictionary<string, PlaceableStructure>.Enumerator structureIterator = cachedStructures.GetEnumerator();
        while (structureIterator.MoveNext())
        {
            if (structureIterator.Current.Value.structureType == structureType)
            {
                return true;
            }
        }
        return false;
    }

	/// <summary>
	/// Compares positions with Vector2 ==, which in Unity counts points closer than about 1e-5 as
	/// equal. Only a structure of that type sitting exactly on the given snapped position matches.
	/// </summary>
	public bool CheckIfObjectExistAtPosition(Enums.StructureType structureType, Vector2 pos)
	{
        Dictionary<string, PlaceableStructure>.Enumerator structureIterator = cachedStructures.GetEnumerator();
        while (structureIterator.MoveNext())
        {
            if (structureIterator.Current.Value.structureType == structureType)
            {
                if (Utils.ConvertToVector2(structureIterator.Current.Value.transform.position) == pos)
                {
                    return true;
                }
            }
        }
        return false;
    }

	/// <summary>
	/// Same test for items, run against cachedItems. It returns on the first match, so several
	/// items stacked on one spot still give a single true.
	/// </summary>
	public bool CheckIfObjectExistAtPosition(Enums.ItemType itemType, Vector2 pos)
	{
        Dictionary<string, PlaceableItem>.Enumerator itemIterator = cachedItems.GetEnumerator();
        while (itemIterator.MoveNext())
        {
            if (itemIterator.Current.Value.itemType == itemType)
            {
                if (Utils.ConvertToVector2(itemIterator.Current.Value.transform.position) == pos)
                {
                    return true;
                }
            }
        }
        return false;
    }

	/// <summary>
	/// The item type and the generic zone type the item currently stands in must both match. An
	/// item of the right type in another zone does not count.
	/// </summary>
	public bool CheckIfItemTypeExistInWorld(Enums.ItemType itemType, Enums.GenericZoneType genericZoneType)
	{
        Dictionary<string, PlaceableItem>.Enumerator itemIterator = cachedItems.GetEnumerator();
        while (itemIterator.MoveNext())
        {
            if (itemIterator.Current.Value.itemType == itemType)
            {
                if (itemIterator.Current.Value.currentGenericZoneType == genericZoneType)
                {
                    return true;
                }
            }
        }
        return false;
    }

	public bool CheckIfItemTypeExistInWorld(Enums.ItemType itemType)
	{
        Dictionary<string, PlaceableItem>.Enumerator itemIterator = cachedItems.GetEnumerator();
        while (itemIterator.MoveNext())
        {
            if (itemIterator.Current.Value.itemType == itemType)
            {
                return true;
            }
        }
        return false;
    }

	/// <summary>
	/// Matches on both room type and generic zone type and returns true on the first room that
	/// satisfies both. Whether the room is activated is not checked here.
	/// </summary>
	public bool CheckIfRoomExistsInWorld(Enums.RoomType roomType, Enums.GenericZoneType genericZoneType, bool openStatus)
	{
        Dictionary<string, PlaceableRoom>.Enumerator roomIterator = cachedRooms.GetEnumerator();
        while (roomIterator.MoveNext())
        {
            if (roomIterator.Current.Value.roomType == roomType)
            {
                if (roomIterator.Current.Value.genericZoneType == genericZoneType)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public bool CheckIfRoomExistsInWorld(Enums.RoomType roomType)
    {
        Dictionary<string, PlaceableRoom>.Enumerator roomIterator = cachedRooms.GetEnumerator();
        while (roomIterator.MoveNext())
        {
            if (roomIterator.Current.Value.roomType == roomType)
            {
                return true;
            }
        }
        return false;
    }

	/// <summary>
	/// Adds an isActivated check to the plain room-type test. A room of that type that exists but
	/// is toggled off gives false.
	/// </summary>
	public bool CheckIfOpenRoomExistsInWorld(Enums.RoomType roomType)
	{
        Dictionary<string, PlaceableRoom>.Enumerator roomIterator = cachedRooms.GetEnumerator();
        while (roomIterator.MoveNext())
        {
            if (roomIterator.Current.Value.roomType == roomType)
            {
                if (roomIterator.Current.Value.isActivated)
                {
                    return true;
                }
            }
        }
        return false;
    }
		
	/// <summary>
	/// The as-cast returns null both when the ID is missing and when the object is not a T, so
	/// callers cannot tell these two cases apart.
	/// </summary>
	public T GetObjectByReferenceID<T>(string referenceID) where T : PlaceableObject
	{
		plo = null;

		// Dictionary.TryGetValue throws on a null key, so this check is what lets a null ID return
		// null instead of throwing.
		if (referenceID != null)
		{
			allPlaceableObjectsList.TryGetValue(referenceID, out plo);
		}

		return plo as T;
	}

	/// <summary>
	/// checkIfActivated takes precedence over checkIfOperated. For example, (id, true, true) on an
	/// object that is activated but not operated returns true, and isOperated is never read. With
	/// both flags false, presence alone gives true.
	/// </summary>
	public bool DoesObjectExistByReferenceID(string referenceID, bool checkIfActivated, bool checkIfOperated)
	{
		plo = null;

		if (referenceID != null)
		{
			allPlaceableObjectsList.TryGetValue(referenceID, out plo);
		}

		if (plo != null)
		{
			if (checkIfActivated)
			{
				return plo.isActivated;
			}
			else if (checkIfOperated)
			{
				return plo.isOperated;
			}
			else
			{
				return true;
			}
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Missing IDs are skipped, so the result can be shorter than referenceIDs and its indexes need
	/// not line up with the input. An object found under an ID but not of type T is added as a null
	/// entry by the as-cast. Entries in referenceIDs must be non-null, because there is no null
	/// check before TryGetValue.
	/// </summary>
	public List<T> GetObjectListByReferenceIDs<T>(List<string> referenceIDs) where T : PlaceableObject
	{
		List<T> returnListOfObjects = new List<T>();

		for (int i = 0; i < referenceIDs.Count; i++)
		{
			plo = null;

			allPlaceableObjectsList.TryGetValue(referenceIDs[i], out plo);

			if (plo != null)
			{
				returnListOfObjects.Add(plo as T);
			}
		}

		return returnListOfObjects;
	}

	/// <summary>
	/// Returns the first T found in dictionary enumeration order whose position equals
	/// referencePosition under Unity's approximate Vector3 ==, and null if there is none.
	/// Subclasses of T also match.
	/// </summary>
	public T GetObjectAtPosition<T>(Vector3 referencePosition) where T : PlaceableObject
	{
		Dictionary<string, PlaceableObject>.Enumerator iterator = allPlaceableObjectsList.GetEnumerator();

		while (iterator.MoveNext())
		{
			if (iterator.Current.Value is T)
			{
				if (iterator.Current.Value.transform.position == referencePosition)
				{
					return iterator.Current.Value as T;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the live master dictionary, not a copy. Adding or removing through it bypasses the
	/// typed caches, and changing it while another method here is enumerating it makes that
	/// enumeration throw.
	/// </summary>
	public Dictionary<string, PlaceableObject> GetListOfAllObjects()
	{
		return allPlaceableObjectsList;
	}

	/// <summary>
	/// Builds a new dictionary on each call by testing every registered object with is. Subclasses
	/// are therefore included: asking for PlaceableItem also returns conveyor belts, doors and
	/// queue points.
	/// </summary>
	public Dictionary<string, T> GetListOfObjectType<T>() where T : PlaceableObject
	{
		Dictionary<string, T> returnObjectOfSpecifiedObjectType = new Dictionary<string, T>();

		Dictionary<string, PlaceableObject>.Enumerator iterator = allPlaceableObjectsList.GetEnumerator();

		while (iterator.MoveNext())
		{
			if (iterator.Current.Value is T)
			{
				returnObjectOfSpecifiedObjectType.Add(iterator.Current.Value.GetReferenceID(), iterator.Current.Value as T);
			}
		}

		return returnObjectOfSpecifiedObjectType;
	}

    /// <summary>
    /// Reused by GetListOfSpecificStructureType, which clears and returns this same instance. A
    /// second call wipes the first caller's result. GetRandomStructureByType also shuffles it in
    /// place.
    /// </summary>
    List<PlaceableStructure> structureListToReturn = new List<PlaceableStructure>();
    public List<PlaceableStructure> GetListOfSpecificStructureType(Enums.StructureType structureType)
    {
        structureListToReturn.Clear();

        Dictionary<string, PlaceableStructure>.Enumerator structureIterator = cachedStructures.GetEnumerator();
        while (structureIterator.MoveNext())
        {
            if (structureIterator.Current.Value.structureType == structureType)
            {
                structureListToReturn.Add(structureIterator.Current.Value);
            }
        }

        return structureListToReturn;
    }

    /// <summary>
    /// Scratch list for GetNearestItems, GetApproxNearestItems and
    /// GetInteractionItemByInteractionItemGroup. The first two clear it, fill it and return a
    /// sorted copy made by ToList, so their callers get a list of their own.
    /// </summary>
    List<PlaceableItem> itemListToReturn = new List<PlaceableItem>();
    /// <summary>
    /// Unlike the structure and room versions, this one allocates a new list on each call, so its
    /// result is not overwritten by later calls. The C# type T and the itemType enum must both
    /// match.
    /// </summary>
    public List<T> GetListOfSpecificItemType<T>(Enums.ItemType itemType) where T : PlaceableItem
    {
        List<T> returnListOfItems = new List<T>();

        Dictionary<string, PlaceableItem>.Enumerator itemIterator = cachedItems.GetEnumerator();
        while (itemIterator.MoveNext())
        {
            if (itemIterator.Current.Value is T)
            {
                if (itemIterator.Current.Value.itemType == itemType)
                {
                    returnListOfItems.Add(itemIterator.Current.Value as T);
                }
            }
        }

        return returnListOfItems;
    }

    /// <summary>
    /// Same reuse rule as structureListToReturn: GetListOfSpecificRoomType always hands back this
    /// one instance after clearing it.
    /// </summary>
    List<PlaceableRoom> roomListToReturn = new List<PlaceableRoom>();
    public List<PlaceableRoom> GetListOfSpecificRoomType(Enums.RoomType roomType)
    {
        roomListToReturn.Clear();

        Dictionary<string, PlaceableRoom>.Enumerator roomIterator = cachedRooms.GetEnumerator();
        while (roomIterator.MoveNext())
        {
            if (roomIterator.Current.Value.roomType == roomType)
            {
                roomListToReturn.Add(roomIterator.Current.Value);
            }
        }

        return roomListToReturn;
    }

    /// <summary>
    /// Copies the master dictionary's values into listOfObjects and keeps the closest T. The search
    /// starts at the world diagonal, so anything farther away is never picked. Because the test is
    /// &lt;=, the later of two equally distant objects wins: with A and B both 3 units away, B is
    /// returned if it comes later.
    /// </summary>
    public T GetNearestObject<T>(Vector3 refPosition) where T : PlaceableObject
    {
        listOfObjects = allPlaceableObjectsList.Values.ToList();

		float shortestDist = Singleton<GridController>.Instance.WorldDiagonal;
		float distance = 0;
		PlaceableObject nearestObject = null;

		for (int i = 0; i < listOfObjects.Count; i++)
		{
			// Unity's overloaded null check also skips components whose GameObject has been
			// destroyed but that are still held in the dictionary.
			if (listOfObjects[i] != null)
			{
				if (listOfObjects[i] is T)
				{
					distance = Vector3.Distance(listOfObjects[i].transform.position, refPosition);

					if (distance <= shortestDist)
					{
						shortestDist = distance;
						nearestObject = listOfObjects[i];
					}
				}
			}
		}

		return nearestObject as T;
    }

	/// <summary>
	/// Only built structures count. The bound starts at twice the world diagonal, and the strict
	/// &lt; keeps the first of several equally distant structures. Vector2.Distance converts both
	/// Vector3 positions implicitly, so z is ignored.
	/// </summary>
	public PlaceableStructure GetNearestStructure(Enums.StructureType structureType, Vector3 referencePosition)
	{
		listOfStructures = GetListOfSpecificStructureType(structureType);

		PlaceableStructure nearestStructureToReference = null;

		float shortestDist = Singleton<GridController>.Instance.WorldDiagonal * 2;

		for (int i = 0; i < listOfStructures.Count; i++)
		{
			if (!listOfStructures[i].isBuilt) continue;

			float dist = Vector2.Distance(referencePosition, listOfStructures[i].transform.position);

			if (dist < shortestDist)
			{
				shortestDist = dist;
				nearestStructureToReference = listOfStructures[i];
			}
		}

		return nearestStructureToReference;
	}

    /// <summary>
    /// Shuffles the shared structure list in place, then returns the first built entry, so every
    /// built structure of the type has a chance. Returns null when none of that type is built.
    /// </summary>
    public PlaceableStructure GetRandomStructureByType(Enums.StructureType structureType)
    {
        listOfStructures = GetListOfSpecificStructureType(structureType);
        Utils.ShuffleList(listOfStructures);

        for (int i = 0; i < listOfStructures.Count; i++)
        {
            if (!listOfStructures[i].isBuilt) continue;
            return listOfStructures[i];
        }

        return null;
    }

    /// <summary>
    /// An item passes the filters if it is in the requested generic zone, its specific zone is None
    /// or equals the requested one, and it is not inside a room. Items in rooms are reached through
    /// the PlaceableRoom methods in GetInteractionItemByInteractionItemGroup.
    /// </summary>
    public List<PlaceableItem> GetNearestItems(Enums.ItemType itemType, Vector3 referencePosition, Enums.GenericZoneType genericZoneType, Enums.SpecificZoneType specificZoneType)
    {
		itemListToReturn.Clear();

        listOfItems = GetListOfSpecificItemType<PlaceableItem>(itemType);

		for (int i = 0; i < listOfItems.Count; i++)
		{
			if (listOfItems[i] == null) continue;
			if (listOfItems[i].currentGenericZoneType != genericZoneType) continue;
			// For example, when specific zone A is requested, an item whose specific zone is None
			// or A passes, and an item in specific zone B is skipped.
			if (listOfItems[i].currentSpecificZoneType != Enums.SpecificZoneType.None && listOfItems[i].currentSpecificZoneType != specificZoneType) continue;
			if (listOfItems[i].currentRoomType != Enums.RoomType.None) continue;

			itemListToReturn.Add(listOfItems[i]);
		}

        // Sorts by 2D distance with OrderBy, which is stable, so ties keep their dictionary order.
        // ToList returns a new list that the next Clear of itemListToReturn cannot affect.
        return itemListToReturn.OrderBy(item => Vector2.Distance(referencePosition, item.transform.position)).ToList();
    }

    /// <summary>
    /// Applies the same filters as GetNearestItems and adds two more: interaction items for which
    /// IsOccupied(string.Empty) returns true are skipped, and anything farther than maxRange in 2D
    /// is dropped. The survivors are still sorted nearest first.
    /// </summary>
    public List<PlaceableItem> GetApproxNearestItems(Enums.ItemType itemType, Vector3 referencePosition, Enums.GenericZoneType genericZoneType, Enums.SpecificZoneType specificZoneType, float maxRange)
    {
        itemListToReturn.Clear();

        listOfItems = GetListOfSpecificItemType<PlaceableItem>(itemType);

        for (int i = 0; i < listOfItems.Count; i++)
        {
            if (listOfItems[i] == null) continue;
            if (listOfItems[i].currentGenericZoneType != genericZoneType) continue;
            if (listOfItems[i].currentSpecificZoneType != Enums.SpecificZoneType.None && listOfItems[i].currentSpecificZoneType != specificZoneType) continue;
            if (listOfItems[i].currentRoomType != Enums.RoomType.None) continue;
            if (listOfItems[i] is InteractionItemModel)
            {
                if ((listOfItems[i] as InteractionItemModel).IsOccupied(string.Empty))
                {
                    continue;
                }
            }
            // Only distances greater than maxRange are rejected. With the 15 passed by
            // GetInteractionItemByInteractionItemGroup, an item exactly 15 units away is kept and
            // one 15.1 away is dropped.
            if (Vector2.Distance(referencePosition, listOfItems[i].transform.position) > maxRange) continue;

            itemListToReturn.Add(listOfItems[i]);
        }

        return itemListToReturn.OrderBy(item => Vector2.Distance(referencePosition, item.transform.position)).ToList();
    }

	/// <summary>
	/// Assigned a new package at the start of each GetInteractionItemByInteractionItemGroup call,
	/// so a package returned earlier keeps its content after later calls.
	/// </summary>
	InteractionItemAndPointPackage returnPackage;
	Transform tempInteractionPoint;

	/// <summary>
	/// Candidate item types for one request. It is cleared and refilled per call, and possibly
	/// shuffled, which sets the order in which the types are tried.
	/// </summary>
	List<Enums.ItemType> possibleInteractionItemTypes;

	/// <summary>
	/// Builds the candidate item types for the group, then tries each type in turn. For each type
	/// it gathers items from the given room or from the zone-filtered searches and returns the
	/// first activated interaction item that offers an available interaction point. If nothing
	/// qualifies, the empty package from the start is returned.
	/// </summary>
	public InteractionItemAndPointPackage GetInteractionItemByInteractionItemGroup(Enums.InteractionItemGroup interactionGroup, Enums.DistanceType distanceType, Vector3 referencePosition, PersonModel requestingPerson, PlaceableRoom relevantRoom)
    {
		returnPackage = new InteractionItemAndPointPackage();

		itemListToReturn.Clear();
		tempInteractionPoint = null;
		possibleInteractionItemTypes.Clear();

		switch (interactionGroup)
		{
			case Enums.InteractionItemGroup.Seats:

                possibleInteractionItemTypes.Add(Enums.ItemType.Armchair);
                possibleInteractionItemTypes.Add(Enums.ItemType.Sofa);
                possibleInteractionItemTypes.Add(Enums.ItemType.GateSeating);

                // Employees may also use office desks as seats. Every other person type gets only
                // armchairs, sofas and gate seating.
                if (requestingPerson.personType == Enums.PersonType.Employee)
                {
                    possibleInteractionItemTypes.Add(Enums.ItemType.OfficeDesk);
                }
                break;
			case Enums.InteractionItemGroup.ReliefItems:
				// A gender other than Female or Male leaves the list empty, so the loop below
				// never runs and the empty package is returned.
				if (requestingPerson.gender == Enums.Gender.Female)
				{
					possibleInteractionItemTypes.Add(Enums.ItemType.Toilet);
				}
				else if (requestingPerson.gender == Enums.Gender.Male)
				{
					possibleInteractionItemTypes.Add(Enums.ItemType.Toilet);
					possibleInteractionItemTypes.Add(Enums.ItemType.Urinal);
				}
				break;
			case Enums.InteractionItemGroup.WashItems:
				possibleInteractionItemTypes.Add(Enums.ItemType.Sink);
				break;
			case Enums.InteractionItemGroup.Desks:
				// The counter type depends on the room type, so a Desks request without a room
				// returns the empty package at once. Room types other than FoodRoom and ShopRoom
				// add no type and also end with an empty package.
				if (relevantRoom == null)
				{
					return returnPackage;
				}

				switch (relevantRoom.roomType)
				{
					case Enums.RoomType.FoodRoom:
						possibleInteractionItemTypes.Add(Enums.ItemType.CafeCounter);
						break;
					case Enums.RoomType.ShopRoom:
						possibleInteractionItemTypes.Add(Enums.ItemType.ShopCounter);
						break;
				}
				break;
			case Enums.InteractionItemGroup.Shelves:
				possibleInteractionItemTypes.Add(Enums.ItemType.SmallShelf);
				possibleInteractionItemTypes.Add(Enums.ItemType.MediumShelf);
				possibleInteractionItemTypes.Add(Enums.ItemType.LargeShelf);
				break;
			case Enums.InteractionItemGroup.ConveyorBelts:
				possibleInteractionItemTypes.Add(Enums.ItemType.ConveyorBelt);
				break;
			case Enums.InteractionItemGroup.InformationItems:
				possibleInteractionItemTypes.Add(Enums.ItemType.InformationDesk);
				possibleInteractionItemTypes.Add(Enums.ItemType.AirportScreens);
				break;
		}

        // Passengers at the gate area keep the order in which the types were added; for Seats that
        // is Armchair, then Sofa, then GateSeating. Everyone else gets the types in random order.
        if (requestingPerson is PassengerModel && (requestingPerson as PassengerModel).isAtGateArea)
        {
            // Don't shuffle for some cases
        }
        else
        {
            Utils.ShuffleList(possibleInteractionItemTypes);
        }

		// The first type that yields an item with an available point wins. Later types are tried
		// only when every item of the earlier ones fails.
		for (int i = 0; i < possibleInteractionItemTypes.Count; i++)
		{
			itemListToReturn.Clear();

			if (relevantRoom != null)
			{
				// Inside a room, Nearest and ApproximatelyNearest both use the room's nearest-item
				// search, and Random uses its random search. Desks ignore distanceType and take
				// the single least occupied item of that type.
				if (interactionGroup != Enums.InteractionItemGroup.Desks)
				{
					switch (distanceType)
					{
						case Enums.DistanceType.Nearest:
						case Enums.DistanceType.ApproximatelyNearest:
							itemListToReturn = relevantRoom.GetNearestRoomItems(possibleInteractionItemTypes[i], referencePosition);
							break;
						case Enums.DistanceType.Random:
							itemListToReturn = relevantRoom.GetRandomRoomItems(possibleInteractionItemTypes[i]);
							break;
					}
				}
				else if (interactionGroup == Enums.InteractionItemGroup.Desks)
				{
					itemListToReturn.Add(relevantRoom.GetLeastOccupiedRoomItem(possibleInteractionItemTypes[i]));
				}
			}
			else
			{
				// Outside a room, Random matches neither branch. The list stays empty after the
				// Clear above, and this type yields nothing. ApproximatelyNearest searches within
				// 15 units.
				if (distanceType == Enums.DistanceType.Nearest)
				{
					itemListToReturn = GetNearestItems(possibleInteractionItemTypes[i], referencePosition, requestingPerson.currentGenericZoneType, requestingPerson.currentSpecificZoneType);
				}
				else if (distanceType == Enums.DistanceType.ApproximatelyNearest)
				{
					itemListToReturn = GetApproxNearestItems(possibleInteractionItemTypes[i], referencePosition, requestingPerson.currentGenericZoneType, requestingPerson.currentSpecificZoneType, 15f);
				}
			}
	
			for (int j = 0; j < itemListToReturn.Count; j++)
			{
				// Only activated InteractionItemModel instances can be returned. Null entries and
				// plain PlaceableItems are passed over.
				if (itemListToReturn[j] != null && itemListToReturn[j] is InteractionItemModel)
				{
					if (!itemListToReturn[j].isActivated) continue;

					// In the secure zone, the item must lie in the same security area number as
					// referencePosition; otherwise it is skipped, even when it is the nearest.
					if (requestingPerson.currentGenericZoneType == Enums.GenericZoneType.SecureZone)
					{
						if (Singleton<GridController>.Instance.GetSecurityAreaNumberFromPosition(referencePosition) != Singleton<GridController>.Instance.GetSecurityAreaNumberFromPosition(itemListToReturn[j].transform.position))
						{
							continue;
						}
					}

					// Desks call GetAvailableInteractionPoint with false as the second argument,
					// and every other group calls it with true. Both pass the person's type and
					// reference ID.
					if (interactionGroup != Enums.InteractionItemGroup.Desks)
					{
						tempInteractionPoint = (itemListToReturn[j] as InteractionItemModel).GetAvailableInteractionPoint(requestingPerson.personType, true, requestingPerson.referenceID);
					}
					else
					{
						tempInteractionPoint = (itemListToReturn[j] as InteractionItemModel).GetAvailableInteractionPoint(requestingPerson.personType, false, requestingPerson.referenceID);
					}

					if (tempInteractionPoint != null)
					{
						// The search ends at the first item with a point, so a nearer item of a
						// later type in the list is never considered.
						returnPackage.SetPackageContent((itemListToReturn[j] as InteractionItemModel), tempInteractionPoint);

						return returnPackage;
					}
				}
			}
		}

		return returnPackage;
    }

    /// <summary>
    /// Unloading skips depots whose load is 0 or less, and Loading skips those at 1 or more, so the
    /// load is treated as a fraction from 0 to 1. A depot at 0.5 passes for both directions. Any
    /// other direction skips neither check. The fuel type must then match, and the nearest depot
    /// within the world diagonal is returned.
    /// </summary>
    public FuelDepotController GetAvailableFuelDepot(Vector2 referencePosition, Enums.TransitDirection loadingDirection, Enums.FuelType fuelType)
    {
		float shortestDist = Singleton<GridController>.Instance.WorldDiagonal;
		float distance = 0;
		FuelDepotController nearestObject = null;

        using (Dictionary<string, FuelDepotController>.ValueCollection.Enumerator transitIterator = cachedFuelDepots.Values.GetEnumerator())
        {
            while (transitIterator.MoveNext())
            {
                if (transitIterator.Current != null)
                {
                    if (loadingDirection == Enums.TransitDirection.Unloading && transitIterator.Current.GetTotalFuelDepotLoadInPercent() <= 0)
                    {
                        continue;
                    }
                    else if (loadingDirection == Enums.TransitDirection.Loading && transitIterator.Current.GetTotalFuelDepotLoadInPercent() >= 1)
                    {
                        continue;
                    }

                    if (transitIterator.Current.GetDepotFuelType() != fuelType)
                    {
                        continue;
                    }

                    distance = Vector2.Distance(transitIterator.Current.transform.position, referencePosition);

                    // Because the test is <=, the later of two equally near depots in enumeration
                    // order wins.
                    if (distance <= shortestDist)
                    {
                        shortestDist = distance;
                        nearestObject = transitIterator.Current;
                    }
                }
            }
        }

        return nearestObject;
    }

    /// <summary>
    /// Null is ignored. ContainsKey stops a second add from throwing on the master dictionary, but
    /// AddToCachedLists still runs, and its typed Add calls throw for an ID that is already cached.
    /// </summary>
    public void AddToObjectsList(PlaceableObject plo)
    {
        if (plo != null)
        {
            if (!allPlaceableObjectsList.ContainsKey(plo.GetReferenceID()))
            {
                allPlaceableObjectsList.Add(plo.GetReferenceID(), plo);
            }

            AddToCachedLists(plo);
        }
    }

    /// <summary>
    /// plo must be non-null, because its reference ID is read first. Removing an unknown ID from
    /// either the master dictionary or the caches does nothing.
    /// </summary>
    public void RemoveFromObjectList(PlaceableObject plo)
	{
		allPlaceableObjectsList.Remove(plo.GetReferenceID());
        RemoveFromCachedLists(plo);
	}

	public int GetObjectListCount()
	{
		return allPlaceableObjectsList.Count;
	}

	/// <summary>
	/// Counts registered objects of type T, subclasses included, whose isBuilt is false. Returns 0
	/// when all are built or none exist.
	/// </summary>
	public int GetNbrToBuildByType<T>() where T : PlaceableObject
	{
		int amountToBuild = 0;

		Dictionary<string, PlaceableObject>.Enumerator iterator = allPlaceableObjectsList.GetEnumerator();

		while (iterator.MoveNext())
		{
			if (iterator.Current.Value is T)
			{
				if (!iterator.Current.Value.isBuilt)
				{
					amountToBuild++;
				}
			}
		}

		return amountToBuild;
	}

	/// <summary>
	/// Refreshes road nodes, taxiways and conveyor nodes through their own controllers first. It
	/// then runs UpdatePiece on every terminal wall, road, conveyor belt and taxiway-node builder,
	/// and refreshes the walkable grid for pieces that affect it.
	/// </summary>
	public void UpdateAllChangable()
	{
		Singleton<TrafficController>.Instance.UpdateAllRoadNodes();
		TaxiwayController.Instance.UpdateAllTaxiways();
		TaxiwayController.Instance.UpdateAllTaxiwayBuilders();
		Singleton<ConveyorBeltSystemController>.Instance.UpdateAllConveyorBeltNodes();

        UpdateBuilderByType<GenericBuilder, PlaceableStructure>(GetListOfSpecificStructureType(Enums.StructureType.TerminalWall));
        UpdateBuilderByType<RoadBuilder, PlaceableStructure>(GetListOfSpecificStructureType(Enums.StructureType.Road));
        UpdateBuilderByType<ConveyorBeltBuilder, PlaceableItem>(GetListOfSpecificItemType<PlaceableItem>(Enums.ItemType.ConveyorBelt));
        UpdateBuilderByType<TaxiwayCenterBuilder, PlaceableStructure>(GetListOfSpecificStructureType(Enums.StructureType.TaxiwayNode));
    }

    /// <summary>
    /// T is the builder component fetched from each piece. A piece without that component still
    /// gets its boundary refreshed in the main grid when affectsPassengerGrid is set.
    /// </summary>
    public void UpdateBuilderByType<T, P>(List<P> listToUpdate) where T : IBuilderObject where P : PlaceableObject
    {
        for (int i = 0; i < listToUpdate.Count; i++)
        {
            if (listToUpdate[i] != null)
            {
                T builder = listToUpdate[i].GetComponent<T>();
                if (builder != null)
                {
                    builder.UpdatePiece();
                }
                if (listToUpdate[i].affectsPassengerGrid)
                {
                    Singleton<GridController>.Instance.UpdateWalkableAreaInMainGrid(listToUpdate[i].boundary);
                }
            }
        }
    }

    /// <summary>
    /// Holds the candidate grid points from the last UpdateBuildersByTypeAndPos call. It persists
    /// afterwards and is drawn by OnDrawGizmos.
    /// </summary>
    List<Vector3> tmpPosList;

    /// <summary>
    /// Builds a grid of points that covers the span between the two corners plus one node beyond
    /// each side. It then updates every piece whose position equals one of those points.
    /// </summary>
    public void UpdateBuildersByTypeAndPos<T, P>(List<P> listToUpdate, Vector2 firstPos, Vector2 secondPos, float nodeDiameter) where T : IBuilderObject where P : PlaceableObject
    {
        tmpPosList.Clear();

        // firstPos is moved half a node down-left and secondPos half a node up-right, and each
        // coordinate is then rounded with Utils.RoundToNearestGivenNumber and 0.5.
        firstPos = new Vector2(Utils.RoundToNearestGivenNumber(firstPos.x - nodeDiameter / 2f, 0.5f), Utils.RoundToNearestGivenNumber(firstPos.y - nodeDiameter / 2f, 0.5f));
        secondPos = new Vector2(Utils.RoundToNearestGivenNumber(secondPos.x + nodeDiameter / 2f, 0.5f), Utils.RoundToNearestGivenNumber(secondPos.y + nodeDiameter / 2f, 0.5f));

        // Suppose the adjusted corners are (12.5,12.5) and (9.5,9.5) with a diameter of 1. Then
        // xAmount = round(3) = 3 and amounts = (4,4), so j and k each run from -1 to 4. That gives
        // 36 points whose x and y go from 13.5 down to 8.5.
        float xAmount = (float)Math.Round((firstPos.x - secondPos.x) / nodeDiameter);
        float yAmount = (float)Math.Round((firstPos.y - secondPos.y) / nodeDiameter);

        Vector2 amounts = new Vector2(Math.Abs(xAmount) + 1, Math.Abs(yAmount) + 1);

        for (int j = -1; j < amounts.x + 1; j++)
        {
            for (int k = -1; k < amounts.y + 1; k++)
            {
                // Points step away from firstPos by subtracting j times the diameter. The Vector2
                // becomes a Vector3 with z = 0, so only pieces whose transform sits at z = 0 can
                // match in the comparison below.
                tmpPosList.Add(new Vector2(firstPos.x - j * nodeDiameter, firstPos.y - k * nodeDiameter));
            }
        }

        int updateCount = 0;
        
        for (int i = 0; i < listToUpdate.Count; i++)
        {
            // Every piece is compared with every point. Since the points are distinct, a piece
            // matches at most once and is updated once.
            for (int j = 0; j < tmpPosList.Count; j++)
            {
                if (listToUpdate[i] == null) continue;

                if (listToUpdate[i].transform.position == tmpPosList[j])
                {
                    T builder = listToUpdate[i].GetComponent<T>();
                    if (builder != null)
                    {
                        updateCount++;
                        builder.UpdatePiece();
                    }
                    if (listToUpdate[i].affectsPassengerGrid)
                    {
                        Singleton<GridController>.Instance.UpdateWalkableAreaInMainGrid(listToUpdate[i].boundary);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Delegates the area test to Utils.IsPositionWithinArea. Each piece in range gets UpdatePiece
    /// and, if it affects the passenger grid, a walkable-area refresh.
    /// </summary>
    public void UpdateBuildersByTypeAndWithinPos<T, P>(List<P> listToUpdate, Vector2 position, float range) where T : IBuilderObject where P : PlaceableObject
    {
        for (int i = 0; i < listToUpdate.Count; i++)
        {
            if (listToUpdate[i] == null) continue;

            if (Utils.IsPositionWithinArea(listToUpdate[i].transform.position, range, position))
            {
                T builder = listToUpdate[i].GetComponent<T>();
                if (builder != null)
                {
                    builder.UpdatePiece();
                }
                if (listToUpdate[i].affectsPassengerGrid)
                {
                    Singleton<GridController>.Instance.UpdateWalkableAreaInMainGrid(listToUpdate[i].boundary);
                }
            }
        }
    }

    /// <summary>
    /// Only roads, walls, taxiways, conveyor belts and taxiway nodes reach the update. The corners
    /// start one snap step up-right and down-left of pos; for example, pos (5,5) with snap 1 gives
    /// (6,6) and (4,4) before GetAlteredPositionForDrag adjusts them.
    /// </summary>
    public void UpdateSurroundingBuilders(Vector2 pos, PlaceableObject plo)
    {
        if (plo is PlaceableRoad || plo is PlaceableWall || plo is TaxiwayModel || plo is ConveyorBeltModel || plo is TaxiwayNodeModel)
        {
            Vector2 firstPos = new Vector2(pos.x + plo.snapSize, pos.y + plo.snapSize);
            Vector2 secondPos = new Vector2(pos.x - plo.snapSize, pos.y - plo.snapSize);

            Vector2 alteredPositionX = Utils.GetAlteredPositionForDrag(firstPos, secondPos, true);
            Vector2 alteredPositionY = Utils.GetAlteredPositionForDrag(firstPos, secondPos, false);

            // finalPos1 moves half a snap down-left and finalPos2 half a snap up-right.
            // UpdateBuildersByTypeAndPos then shifts each by another half node in the same
            // direction, a full snap in total.
            Vector2 finalPos1 = new Vector2(alteredPositionX.x - plo.snapSize / 2f, alteredPositionX.y - plo.snapSize / 2f);
            Vector2 finalPos2 = new Vector2(alteredPositionY.x + plo.snapSize / 2f, alteredPositionY.y + plo.snapSize / 2f);
            
            // Each object type refreshes only its own kind of builder on its own structure or item
            // list, so a new road never triggers wall or conveyor updates.
            if (plo is PlaceableRoad)
            {
                UpdateBuildersByTypeAndPos<RoadBuilder, PlaceableStructure>(GetListOfSpecificStructureType(Enums.StructureType.Road), finalPos1, finalPos2, plo.snapSize);
            }
            else if (plo is PlaceableWall)
            {
                UpdateBuildersByTypeAndPos<GenericBuilder, PlaceableStructure>(GetListOfSpecificStructureType(Enums.StructureType.TerminalWall), finalPos1, finalPos2, plo.snapSize);
            }
            else if (plo is TaxiwayModel)
            {
                UpdateBuildersByTypeAndPos<TaxiwayBuilderNode, PlaceableStructure>(GetListOfSpecificStructureType(Enums.StructureType.Taxiway), finalPos1, finalPos2, plo.snapSize);
            }
            else if (plo is ConveyorBeltModel)
            {
                UpdateBuildersByTypeAndPos<ConveyorBeltBuilder, PlaceableItem>(GetListOfSpecificItemType<PlaceableItem>(Enums.ItemType.ConveyorBelt), finalPos1, finalPos2, plo.snapSize);
            }
            else if (plo is TaxiwayNodeModel)
            {
                UpdateBuildersByTypeAndPos<TaxiwayCenterBuilder, PlaceableStructure>(GetListOfSpecificStructureType(Enums.StructureType.TaxiwayNode), finalPos1, finalPos2, plo.snapSize);
            }
            else if (plo is PlaceableStructure)
            {
                if ((plo as PlaceableStructure).structureType == Enums.StructureType.Fence)
                {
                    UpdateBuildersByTypeAndPos<GenericBuilder, PlaceableStructure>(GetListOfSpecificStructureType(Enums.StructureType.Fence), finalPos1, finalPos2, plo.snapSize);
                }
            }
        }
    }

    /// <summary>
    /// Invokes updateNode on the road nodes at pos and at its eight neighbours one snap step away.
    /// For example, pos (5,5) with snapSize 1 checks x and y in 4, 5 and 6. Positions without a
    /// node are skipped.
    /// </summary>
    public void UpdateSurroundingNodes(Vector2 pos, PlaceableObject plo)
    {
        for (int i = -1; i <= 1; i++)
        {
            for (int j = -1; j <= 1; j++)
            {
                Nodes.RoadNode node = Singleton<TrafficController>.Instance.GetNodeAtPosition(new Vector2(pos.x + (plo.snapSize * i), pos.y + (plo.snapSize * j)));
                if (node != null)
                {
                    node.updateNode.Invoke();
                }
            }
        }
    }

    /// <summary>
    /// Calls ToggleActivation with each room's current isActivated value, re-applying the state it
    /// already has. The effect depends on PlaceableRoom.
    /// </summary>
    public void AttemptReopenAllRooms()
    {
        Dictionary<string, PlaceableRoom>.Enumerator roomIterator = cachedRooms.GetEnumerator();
        while (roomIterator.MoveNext())
        {
            roomIterator.Current.Value.ToggleActivation(roomIterator.Current.Value.isActivated);
        }
    }

	/// <summary>
	/// Places a generic zone directly instead of going through ObjectPlacementController. It
	/// instantiates the prefab under FolderController's folder, marks it placed and sets its type
	/// before SetZoneValues reads it.
	/// </summary>
	public void CreateNewZone(Vector3 position, Enums.GenericZoneType genericZoneType)
	{
		GameObject go = Instantiate(genericZone, FolderController.Instance.GetFolder());

		go.transform.position = position;

		GenericZone gZ = go.GetComponent<GenericZone>();

		gZ.ChangeToPlaced(true);
		gZ.genericZoneType = genericZoneType;

		gZ.SetZoneValues(genericZoneType);

		// The grid is refreshed only after the zone has been placed and typed, so the update sees
		// its final state.
		Singleton<GridController>.Instance.UpdateGridAtPosition(position);

		// Sprite visibility follows the UI's zone toggle, so a zone created while zones are hidden
		// stays hidden.
		if (UIController.Instance.toggledZones)
		{
			gZ.ToggleSprite(true);
		}
		else
		{
			gZ.ToggleSprite(false);
		}
	}

	/// <summary>
	/// Same sequence as the generic overload, using the specific-zone prefab and type.
	/// </summary>
	public void CreateNewZone(Vector3 position, Enums.SpecificZoneType specificZoneType)
	{
		GameObject go = Instantiate(specificZone, FolderController.Instance.GetFolder());

		go.transform.position = position;

		SpecificZone sZ = go.GetComponent<SpecificZone>();

		sZ.ChangeToPlaced(true);
		sZ.specificZoneType = specificZoneType;

		sZ.SetZoneValues(specificZoneType);

		Singleton<GridController>.Instance.UpdateGridAtPosition(position);

		if (UIController.Instance.toggledZones)
		{
			sZ.ToggleSprite(true);
		}
		else
		{
			sZ.ToggleSprite(false);
		}
	}

	/// <summary>
	/// The overloads differ only in how the prefab is chosen. Each passes it to
	/// TryToSpawnStructure, which hands it to ObjectPlacementController.SetStructure.
	/// </summary>
	public void SpawnStructure(Enums.StructureType structureType)
	{
		TryToSpawnStructure(GetStructureGameObject(structureType));
	}

    /// <summary>
    /// Only Runway and AircraftStand resolve here, and Medium and Large share the large prefab.
    /// </summary>
    public void SpawnStructure(Enums.StructureType structureType, Enums.ThreeStepScale size)
    {
        TryToSpawnStructure(GetStructureGameObject(structureType, size));
    }

    /// <summary>
    /// Only StructureType.Road resolves. The road type then picks between the normal and service
    /// road prefabs.
    /// </summary>
    public void SpawnStructure(Enums.StructureType structureType, Enums.RoadType roadType)
    {
        TryToSpawnStructure(GetStructureGameObject(structureType, roadType));
    }

	/// <summary>
	/// A null prefab, from an unmapped enum or an unassigned field, is only logged, so the spawn
	/// request has no effect in the world.
	/// </summary>
	private void TryToSpawnStructure(GameObject objectToPlace)
	{
		if (objectToPlace != null)
		{
			objectPlacementController.SetStructure(objectToPlace, 0);
		}
		else
		{
			Debug.Log("Object is NULL, can not spawn NULL in world. Are you Jordan?");
		}
	}

	public void SpawnItem(Enums.ItemType itemType)
	{
		TryToSpawnItem(GetItemGameObject(itemType));
	}

	/// <summary>
	/// Same guard as TryToSpawnStructure, but routed to ObjectPlacementController.SetItem.
	/// </summary>
	private void TryToSpawnItem(GameObject objectToPlace)
	{
		if (objectToPlace != null)
		{
			objectPlacementController.SetItem(objectToPlace, 0);
		}
		else
		{
			Debug.Log("Object is NULL, can not spawn NULL in world. Are you Jordan?");
		}
	}

	/// <summary>
	/// Zones and rooms pass their type enum along with the prefab, because one prefab serves every
	/// zone or room type.
	/// </summary>
	public void SpawnZone(Enums.GenericZoneType genericZoneType)
	{
		objectPlacementController.SetZone(genericZone, genericZoneType);
	}

	public void SpawnZone(Enums.SpecificZoneType specificZoneType)
	{
		objectPlacementController.SetZone(specificZone, specificZoneType);
	}

	public void SpawnRoom(Enums.RoomType roomType)
	{
		objectPlacementController.SetRoom(room, roomType);
	}

	/// <summary>
	/// Passes the existing object's own GameObject to the matching spawn helper. Objects that are
	/// neither structures nor items are ignored.
	/// </summary>
	public void SpawnByType(PlaceableObject plo)
	{
		if (plo is PlaceableStructure)
		{
			TryToSpawnStructure(plo.gameObject);
		}
		else if (plo is PlaceableItem)
        {
            TryToSpawnItem(plo.gameObject);
		}
	}

	/// <summary>
	/// Any road type other than ServiceRoad and NormalRoad logs here and returns null, which
	/// TryToSpawnStructure then logs again.
	/// </summary>
	private GameObject DetermineRoadType(Enums.RoadType roadType)
	{
		if (roadType == Enums.RoadType.ServiceRoad)
		{
			return serviceRoad;
		}
		else if (roadType == Enums.RoadType.NormalRoad)
		{
			return road;
		}

		Debug.Log("DetermineRoadType returned a null value.");
		return null;
	}

	/// <summary>
	/// Maps each item enum to its prefab field. Types with no case return null and end in
	/// TryToSpawnItem's log message.
	/// </summary>
	public GameObject GetItemGameObject(Enums.ItemType itemType)
	{
		switch (itemType)
		{
			case Enums.ItemType.CheckInDesk:
				return checkInDesk;
			case Enums.ItemType.QueuePoint:
				return queuePoint;
			case Enums.ItemType.LargeDoor:
				return largeDoor;
			case Enums.ItemType.MediumDoor:
				return mediumDoor;
			case Enums.ItemType.SmallDoor:
				return smallDoor;
			case Enums.ItemType.LargePlant:
				return largePlant;
			case Enums.ItemType.SmallPlant:
				return smallPlant;
			case Enums.ItemType.InformationDesk:
				return informationDesk;
			case Enums.ItemType.MovingWalkway:
				return movingWalkway;
			case Enums.ItemType.Sofa:
				return sofa;
			case Enums.ItemType.Trashcan:
				return trashcan;
			case Enums.ItemType.BusShelter:
				return busShelter;
			case Enums.ItemType.GateSeating:
				return gateSeating;
			case Enums.ItemType.Armchair:
				return armchair;
			case Enums.ItemType.SmallTable:
				return smallTable;
			case Enums.ItemType.SmallSecurityStation:
				return smallSecurityStation;
			case Enums.ItemType.SecurityStation:
				return securityStation;
			case Enums.ItemType.BasicSecurityAreaExit:
				return basicSecurityAreaExit;
			case Enums.ItemType.AdvancedSecurityAreaExit:
				return advancedSecurityAreaExit;
			case Enums.ItemType.ConveyorBelt:
				return conveyorBelt;
			case Enums.ItemType.OfficeDesk:
				return officeDesk;
			case Enums.ItemType.BoardingDesk:
				return boardingDesk;
			case Enums.ItemType.Sink:
				return sink;
			case Enums.ItemType.Toilet:
				return toilet;
			case Enums.ItemType.Urinal:
				return urinal;
			case Enums.ItemType.ShopCounter:
				return shopCounter;
			case Enums.ItemType.SmallShelf:
				return smallShelf;
			case Enums.ItemType.MediumShelf:
				return mediumShelf;
			case Enums.ItemType.LargeShelf:
				return largeShelf;
			case Enums.ItemType.CafeCounter:
				return cafeCounter;
			case Enums.ItemType.CafeFridge:
				return cafeFridge;
			case Enums.ItemType.CafeWorkBench:
				return cafeWorkBench;
			// The enum names and field names differ for the scanner items; each scanner enum maps
			// to its baggage-scanner field.
			case Enums.ItemType.GenericConveyorBeltScanner:
				return genericBaggageScanner;
			case Enums.ItemType.SpecificConveyorBeltScanner:
				return specificBaggageScanner;
			case Enums.ItemType.ConveyorBeltScanningStation:
				return baggageScanningStation;
			case Enums.ItemType.CargoBay:
				return cargoBay;
			case Enums.ItemType.AirportScreens:
				return airportScreens;
			case Enums.ItemType.ConveyorBeltCargoDestroyer:
				return conveyorBeltCargoDestroyer;
			default:
				return null;
		}
	}

	/// <summary>
	/// StructureType.Runway returns only the small runway here. Types that need a size or road
	/// type, such as AircraftStand and Road, return null from this overload.
	/// </summary>
	public GameObject GetStructureGameObject(Enums.StructureType structureType)
	{
		switch (structureType)
		{
			case Enums.StructureType.BusStop:
				return busStop;
			case Enums.StructureType.ContractorDeliverySite:
				return contractorLoadingSite;
			case Enums.StructureType.DeliverySite:
				return deliverySite;
			case Enums.StructureType.Tarmac:
				return tarmac;
			case Enums.StructureType.TerminalFoundation:
				return terminalFoundation;
			case Enums.StructureType.TerminalWall:
				return terminalWall;
			case Enums.StructureType.SideWalk:
				return sidewalk;
			case Enums.StructureType.Floor:
				return floor;
			case Enums.StructureType.BasicWeatherStation:
				return basicWeatherStation;
			case Enums.StructureType.AdvancedWeatherStation:
				return advancedWeatherStation;
			case Enums.StructureType.BasicFuelDepot:
				return basicFuelDepot;
			case Enums.StructureType.AdvancedFuelDepot:
				return advancedFuelDepot;
			case Enums.StructureType.AttachableFuelTank:
				return attachableFuelTank;
			case Enums.StructureType.BasicVehicleDepot:
				return basicVehicleDepot;
			case Enums.StructureType.RoadCheckPoint:
				return roadCheckPoint;
			case Enums.StructureType.SmallATCTower:
				return towerATCSmall;
			case Enums.StructureType.Crosswalk:
				return crosswalk;
			case Enums.StructureType.CarDropOff:
				return carDropOff;
			case Enums.StructureType.Vegetation:
				return vegetation;
			case Enums.StructureType.Taxiway:
				return taxiwaySmall;
			case Enums.StructureType.TaxiwayNode:
				return taxiwayNode;
			case Enums.StructureType.Runway:
				return smallRunway;
			case Enums.StructureType.PAPI:
				return papiLights;
			case Enums.StructureType.Fence:
				return fence;
			case Enums.StructureType.LightPole:
				return lightPole;
			default:
				return null;
		}
	}
		
	/// <summary>
	/// Only the two zone kinds map to prefabs; any other ZoneType returns null.
	/// </summary>
	public GameObject GetZoneByType(Enums.ZoneType zoneType)
	{
		switch (zoneType)
		{
			case Enums.ZoneType.GenericZoneType:
				return genericZone;
			case Enums.ZoneType.SpecificZoneType:
				return specificZone;
			default:
				return null;
		}
	}

	/// <summary>
	/// Medium and Large fall through to the same case, so each kind has two prefabs, not three.
	/// </summary>
	public GameObject GetStructureGameObject(Enums.StructureType structureType, Enums.ThreeStepScale size)
	{
		switch (structureType)
		{
			case Enums.StructureType.Runway:
				switch (size)
				{
					case Enums.ThreeStepScale.Small:
						return smallRunway;
					case Enums.ThreeStepScale.Medium:
					case Enums.ThreeStepScale.Large:
						return largeRunway;
					default:
						return null;
				}
			case Enums.StructureType.AircraftStand:
				switch (size)
				{
					case Enums.ThreeStepScale.Small:
						return smallStand;
					case Enums.ThreeStepScale.Medium:
					case Enums.ThreeStepScale.Large:
						return largeStand;
					default:
						return null;
				}
			default:
				return null;
		}
	}

	/// <summary>
	/// Only Road is handled, and the choice is delegated to DetermineRoadType.
	/// </summary>
	public GameObject GetStructureGameObject(Enums.StructureType structureType, Enums.RoadType roadType)
	{
		switch (structureType)
		{
			case Enums.StructureType.Road:
				return DetermineRoadType(roadType);
			default:
				return null;
		}
	}

	/// <summary>
	/// Walks cachedInteractionItems, so only items that were cached through AddToCachedLists or a
	/// rebuild have their points freed.
	/// </summary>
	public void ResetAllPersonInteractionItems()
	{
        Dictionary<string, InteractionItemModel>.Enumerator interactionIterator = cachedInteractionItems.GetEnumerator();
        while (interactionIterator.MoveNext())
        {
            interactionIterator.Current.Value.UnoccupyAllInteractionPoints();
        }
    }

	/// <summary>
	/// The type checks are separate ifs, so a structure matching several types gets each reset.
	/// Vehicle depots lose their stored vehicle IDs and get currentCapacity set to 20. Fuel depots
	/// free their parking spaces, and stands unpark their vehicles.
	/// </summary>
	public void ResetAllVehicleInteractionObjects()
	{
        Dictionary<string, PlaceableStructure>.Enumerator structureIterator = cachedStructures.GetEnumerator();
        while (structureIterator.MoveNext())
        {
            if (structureIterator.Current.Value is VehicleDepotController)
            {
                (structureIterator.Current.Value as VehicleDepotController).storedVehiclesReferenceIDs.Clear();
                (structureIterator.Current.Value as VehicleDepotController).currentCapacity = 20;
            }
            if (structureIterator.Current.Value is FuelDepotController)
            {
                (structureIterator.Current.Value as FuelDepotController).UnoccupyAllParkingSpaces();
            }
            if (structureIterator.Current.Value is StandModel)
            {
                (structureIterator.Current.Value as StandModel).UnparkAllVehicles();
            }
        }

        // Cargo bays are items, so they are reset from cachedItems rather than from the structure
        // cache.
        Dictionary<string, PlaceableItem>.Enumerator itemIterator = cachedItems.GetEnumerator();
        while (itemIterator.MoveNext())
        {
            if (itemIterator.Current.Value is CargoBayController)
            {
                (itemIterator.Current.Value as CargoBayController).UnparkAllVehicles();
            }
        }

        // Transit structures are marked unoccupied and their occupier ID is cleared.
        Dictionary<string, TransitStructureController>.Enumerator transitIterator = cachedTransitStructures.GetEnumerator();
        while (transitIterator.MoveNext())
        {
            transitIterator.Current.Value.isOccupied = false;
            transitIterator.Current.Value.occupyingObjectReferenceID = string.Empty;
        }
    }

	public void ResetAllAircraftInteractionObjects()
	{
        Dictionary<string, PlaceableStructure>.Enumerator structureIterator = cachedStructures.GetEnumerator();
        while (structureIterator.MoveNext())
        {
            // TerminateTurnaround runs while currentFlightReferenceID is still set; the ID is
            // cleared only afterwards.
            if (structureIterator.Current.Value is StandModel)
            {
                (structureIterator.Current.Value as StandModel).TerminateTurnaround();
                (structureIterator.Current.Value as StandModel).currentFlightReferenceID = string.Empty;
            }
        }
	}

	/// <summary>
	/// Sums ObjectCost over the master dictionary, so every registered object counts, built or not.
	/// Returns 0 when nothing is registered.
	/// </summary>
	public float GetTotalAirportWorth()
	{
		float totalWorth = 0;

		Dictionary<string, PlaceableObject>.Enumerator objectIterator = allPlaceableObjectsList.GetEnumerator();

        while (objectIterator.MoveNext())
        {
            totalWorth += objectIterator.Current.Value.ObjectCost;
        }

		return totalWorth;
	}

	/// <summary>
	/// Asks each PlaceableTerminal among the cached structures to merge its own floors.
	/// </summary>
	public void MergeAllFloors()
	{
        Dictionary<string, PlaceableStructure>.Enumerator structureIterator = cachedStructures.GetEnumerator();
        while (structureIterator.MoveNext())
        {
            if (structureIterator.Current.Value is PlaceableTerminal)
            {
                (structureIterator.Current.Value as PlaceableTerminal).MergeFloors();
            }
        }
    }

	public void MergeFloors(Vector3[] array)
	{
	}

    /// <summary>
    /// Draws the grid from the last UpdateBuildersByTypeAndPos call as spheres of radius 0.2. The
    /// null check covers the editor drawing gizmos before Awake has created the list.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (tmpPosList != null)
        {
            for (int i = 0; i < tmpPosList.Count; i++)
            {
                Gizmos.DrawSphere(tmpPosList[i], 0.2f);
            }
        }
    }
}
