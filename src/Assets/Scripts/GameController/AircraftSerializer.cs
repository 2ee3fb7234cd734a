/*
 * Saves the live aircraft models to AircraftData.json in a save folder, and rebuilds aircraft
 * GameObjects from that file. Each public entry point first stores the debug flag and the save
 * folder name in shared static fields. It then calls the private worker, which reads those fields
 * to build the file path. Saving walks the air traffic controller's aircraft list; loading clears
 * that list, then spawns, initializes and launches one aircraft for each stored model.
 */
#region

using System.Collections.Generic;
using UnityEngine;

#endregion

namespace Serializers {
public static class AircraftSerializer
{
    private static bool debugPrints;
    private static string savePath;

    public static void StartAircraftSerializer(bool _debugPrints, string _savePath)
    {
        savePath = _savePath;
        debugPrints = _debugPrints;
        SerializeAircrafts();
    }

    public static void StartAircraftDeserializer(bool _debugPrints, string _savePath)
    {
        savePath = _savePath;
        debugPrints = _debugPrints;
        DeserializeAircrafts();
    }

    private static void SerializeAircrafts()
    {
        var tempAirportDataAircraftModels = new List<AircraftModel>();
        foreach (var aircraftController in AirTrafficController.Instance.GetAircraftList())
        {
            // Entries with no controller or no model are skipped, so the saved count can be lower
            // than the list size.
            if (aircraftController.Value == null || aircraftController.Value.am == null) continue;
            aircraftController.Value.SetPositionAndRotation();
            tempAirportDataAircraftModels.Add(aircraftController.Value.am);
        }

        // JsonUtility cannot write a bare array at the top level, so the models go inside a
        // Wrapper's array field.
        var tempData = JsonUtility.ToJson(new Wrapper<AircraftModel>{array = tempAirportDataAircraftModels.ToArray()});
        Utils.WriteFileAsJson(tempData,
            SaveLoadGameDataController.Instance.GetUserSavedDataSearchPath() + savePath + "/AircraftData.json");

        if (debugPrints)
            Debug.Log(tempAirportDataAircraftModels.Count + " Aircraft were serialized");
    }
    private static void DeserializeAircrafts()
    {
        // Clearing first keeps aircraft already in the list from mixing with the loaded ones.
        AirTrafficController.Instance.ClearAircraftList();
        var tempSave =
            Wrapper<AircraftModel>.CreateFromJSON(
                Utils.ReadFileToJson(SaveLoadGameDataController.Instance.GetUserSavedDataSearchPath() + savePath +"/AircraftData.json"));

        foreach (var aircraftModel in tempSave.array)
        {
            var tempAircraftGameObject =
                Object.Instantiate(
                    AirTrafficController.Instance.GetAircraftGameObject(aircraftModel.aircraftType)
                    , aircraftModel.position
                    , aircraftModel.rotation
                );
            // Needs a scene object named Aircraft; otherwise GameObject.Find returns null and this
            // line throws.
            tempAircraftGameObject.transform.SetParent(GameObject.Find("Aircraft").transform);
            var ac = tempAircraftGameObject.GetComponent<AircraftController>();
            ac.am = aircraftModel;
            ac.am.spawnFromSerializable = true;
            ac.am.Initialize();

            // Restoring position and rotation runs only after the aircraft is launched.
            ac.LaunchAircraft();
            ac.RestorePositionAndRotation();
        }
        if (debugPrints)
            Debug.Log(tempSave.array.Length + " Aircraft were deseraliazed");
    }
}
}
