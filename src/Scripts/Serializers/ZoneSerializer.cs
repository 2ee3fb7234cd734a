/*
 * Saves placeable zones to a ZoneData.json file and restores them from it. Saving snapshots the
 * building controller's cached zones and splits them into generic and specific serializable lists.
 * Loading instantiates the matching zone prefab for each entry under a folder, sets its position
 * and rotation, applies the saved data, marks it placed with false, and then activates it. Like
 * the other serializers, the entry points set the static debug flag and save path used by the
 * private passes.
 */
using static Enums;
using System.Linq;
using UnityEngine;

namespace Serializers
{
    public static class ZoneSerializer
    {
        private static bool debugPrints;
        private static string savePath;

        public static void StartZoneSerializer(bool _debugPrints, string _savePath)
        {
            savePath = _savePath;
            debugPrints = _debugPrints;

            // ToList copies the cached zone values into a new list before the save loop starts.
            SerializeZones(Singleton<BuildingController>.Instance.cachedPlaceableZones.Values.ToList());
        }

        public static void StartZoneDeserializer(bool _debugPrints, string _savePath)
        {
            savePath = _savePath;
            debugPrints = _debugPrints;

            DeserializeZones();
        }

        private static void SerializeZones(System.Collections.Generic.List<PlaceableZone> zonesList)
        {
            ZoneArrayWrapper zoneArrayWrapper = new ZoneArrayWrapper();
            for(int i = 0;i < zonesList.Count; i++)
            {
                if (zonesList[i] == null) continue;

                // Zones that are neither GenericZone nor SpecificZone are not written.
                if(zonesList[i] is GenericZone)
                {
                    GenericZoneSerializable genericZoneSerializable = new GenericZoneSerializable();
                    genericZoneSerializable.SetObjectForSerializer(zonesList[i] as GenericZone);
                    zoneArrayWrapper.genericZones.Add(genericZoneSerializable);
                } else if(zonesList[i] is SpecificZone)
                {
                    SpecificZoneSerializable specificZoneSerializable = new SpecificZoneSerializable();
                    specificZoneSerializable.SetObjectForSerializer(zonesList[i] as SpecificZone);
                    zoneArrayWrapper.specificZones.Add(specificZoneSerializable);
                }
            }
            string json = UnityEngine.JsonUtility.ToJson(zoneArrayWrapper);
            Utils.WriteFileAsJson(json, Singleton<SaveLoadGameDataController>.Instance.GetUserSavedDataSearchPath() + savePath + "/ZoneData.json"); //save json file

            // Logs the snapshot's size, not the number written; for example, 5 entries with one
            // null log 5 although 4 were saved.
            if (debugPrints) Debug.Log(zonesList.Count + " Zones were serialized");
        }

        private static void DeserializeZones()
        {
            ZoneArrayWrapper zoneArrayWrapper = ZoneArrayWrapper.CreateFromJSON(Utils.ReadFileToJson(Singleton<SaveLoadGameDataController>.Instance.GetUserSavedDataSearchPath() + savePath + "/ZoneData.json")); //open json file
            GameObject zoneObject = null;
            GenericZone genericZone = null;
            SpecificZone specificZone = null;
            for(int i = 0;i < zoneArrayWrapper.genericZones.Count; i++) 
            {
                // The prefab comes from the zone type and is parented under FolderController's
                // default folder; position and rotation are set afterwards from the saved entry.
                zoneObject = GameObject.Instantiate(Singleton<BuildingController>.Instance.GetZoneByType(ZoneType.GenericZoneType), FolderController.Instance.GetFolder());
                zoneObject.transform.position = zoneArrayWrapper.genericZones[i].position;
                zoneObject.transform.rotation = zoneArrayWrapper.genericZones[i].rotation;
                genericZone = zoneObject.GetComponent<GenericZone>();
                genericZone.SetObjectFromSerializer(zoneArrayWrapper.genericZones[i]);
                // Zones call ChangeToPlaced with false, unlike structures, and are activated only
                // after their data and placed state are set.
                genericZone.ChangeToPlaced(false);
                zoneObject.SetActive(true);
            }

            for (int i = 0; i < zoneArrayWrapper.specificZones.Count; i++)
            {
                zoneObject = GameObject.Instantiate(Singleton<BuildingController>.Instance.GetZoneByType(ZoneType.SpecificZoneType), FolderController.Instance.GetFolder());
                zoneObject.transform.position = zoneArrayWrapper.specificZones[i].position;
                zoneObject.transform.rotation = zoneArrayWrapper.specificZones[i].rotation;
                specificZone = zoneObject.GetComponent<SpecificZone>();
                specificZone.SetObjectFromSerializer(zoneArrayWrapper.specificZones[i]);
                specificZone.ChangeToPlaced(false);
                zoneObject.SetActive(true);
            }

            // C# evaluates this from left to right, so the two counts are added before the string
            // is appended; for example, 2 and 3 log "5 Zones were deseraliazed".
            if (debugPrints) Debug.Log(zoneArrayWrapper.genericZones.Count + zoneArrayWrapper.specificZones.Count + " Zones were deseraliazed");
        }
    }
}

/// <summary>
/// Gives ZoneData.json its shape; both lists start empty so the save loop can add to them directly.
/// </summary>
[System.Serializable]
public class ZoneArrayWrapper
{
    public System.Collections.Generic.List<GenericZoneSerializable> genericZones;
    public System.Collections.Generic.List<SpecificZoneSerializable> specificZones;

    public ZoneArrayWrapper()
    {
        genericZones = new System.Collections.Generic.List<GenericZoneSerializable>();
        specificZones = new System.Collections.Generic.List<SpecificZoneSerializable>();
    }

    public static ZoneArrayWrapper CreateFromJSON(string jsonString)
    {
        return UnityEngine.JsonUtility.FromJson<ZoneArrayWrapper>(jsonString);
    }
}
