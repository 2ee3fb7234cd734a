/*
 * Finds the PlaceableObject description for a building choice. Structure, road and item lookups
 * ask the BuildingController singleton for a prefab and return its PlaceableObject component, or
 * null when no prefab comes back. Zone and room lookups instead search a list that the constructor
 * fills with the generic zone, specific zone and room components. BuildingController and those
 * three objects must therefore exist by the time the static instance is created.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectDescriptionController
{
    #region Instance

    private static readonly ObjectDescriptionController instance = new ObjectDescriptionController();

    public ObjectDescriptionController()
    {
        listOfObjects = new List<PlaceableObject>();
        GenerateZoneAndRoomDescriptions();
    }

    public static ObjectDescriptionController Instance
    {
        get
        {
            return instance;
        }
    }

    #endregion

    // List of all placeable objects in buildinController.
    private List<PlaceableObject> listOfObjects;

    public PlaceableObject GetObjectDescription(Enums.StructureType structureType, Enums.ThreeStepScale size)
    {
        GameObject structurePrefab = Singleton<BuildingController>.Instance.GetStructureGameObject(structureType, size);
        // Unity's implicit bool check on the prefab treats both a missing and a destroyed prefab
        // as absent, and in either case the method returns null.
        if(!structurePrefab)
        {
            return null;
        }

        return structurePrefab.GetComponent<PlaceableObject>();
    }

    public PlaceableObject GetObjectDescription(Enums.RoadType roadType)
    {
        GameObject roadPrefab = Singleton<BuildingController>.Instance.GetStructureGameObject(Enums.StructureType.Road, roadType);
        if (!roadPrefab)
        {
            return null;
        }

        return roadPrefab.GetComponent<PlaceableObject>();
    }

    public PlaceableObject GetObjectDescription(Enums.StructureType structureType)
    {
        GameObject structurePrefab = Singleton<BuildingController>.Instance.GetStructureGameObject(structureType);
        if (!structurePrefab)
        {
            return null;
        }

        return structurePrefab.GetComponent<PlaceableObject>();
    }

    public PlaceableObject GetObjectDescription(Enums.ItemType itemType)
    {
        GameObject itemPrefab = Singleton<BuildingController>.Instance.GetItemGameObject(itemType);
        if (!itemPrefab)
        {
            return null;
        }

        return itemPrefab.GetComponent<PlaceableObject>();
    }

    /// <summary>
    /// Writes the requested subtype onto the shared zone component before returning it, so every
    /// holder of that description sees the latest subtype. For example, a GenericZoneType request
    /// sets genericZoneType and ignores specificZoneType.
    /// </summary>
    public PlaceableObject GetObjectDescription(Enums.ZoneType zoneType, Enums.GenericZoneType genericZoneType, Enums.SpecificZoneType specificZoneType)
    {
        foreach (PlaceableObject zone in listOfObjects)
        {
            if (zone is PlaceableZone)
            {
                if (zone is GenericZone && zoneType == Enums.ZoneType.GenericZoneType)
                {
                    (zone as GenericZone).genericZoneType = genericZoneType;
                    return zone as GenericZone;
                }

                if (zone is SpecificZone && zoneType == Enums.ZoneType.SpecificZoneType)
                {
                    (zone as SpecificZone).specificZoneType = specificZoneType;
                    return zone as SpecificZone;
                }
            }
        }

        // Reached when zoneType matches neither branch, for example any value other than
        // GenericZoneType or SpecificZoneType.
        return null;
    }

    /// <summary>
    /// Returns the first PlaceableRoom in the list, which is the room component added during
    /// construction.
    /// </summary>
    public PlaceableObject GetObjectDescription(Enums.RoomType roomType)
    {
        foreach (PlaceableObject room in listOfObjects)
        {
            if (room is PlaceableRoom)
            {
                return room;
            }
        }

        return null;
    }

    #region Zone and Room generation

    /// <summary>
    /// The lookups above match entries by type, so with more entries of one type the first one
    /// added would win.
    /// </summary>
    private void GenerateZoneAndRoomDescriptions()
    {
        listOfObjects.Add(Singleton<BuildingController>.Instance.genericZone.GetComponent<GenericZone>());
        listOfObjects.Add(Singleton<BuildingController>.Instance.specificZone.GetComponent<SpecificZone>());
        listOfObjects.Add(Singleton<BuildingController>.Instance.room.GetComponent<PlaceableRoom>());
    }

    #endregion
}
