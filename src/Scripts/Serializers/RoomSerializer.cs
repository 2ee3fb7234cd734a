/*
 * Saves placed rooms from BuildingController.cachedRooms to RoomData.json and rebuilds them when a
 * save is loaded. The Start methods store the debug flag and save path in shared static fields.
 * Each room is converted to a PlaceableRoomSerializable and stored in the array of a Wrapper.
 * Loading instantiates the single room prefab once per saved entry, applies the saved data,
 * parents the object by room type, marks it placed and updates its zone types.
 */
using static Enums;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Serializers
{
    public class RoomSerializer
    {
        private static bool debugPrints;
        private static string savePath;



        public RoomSerializer()
        {

        }



        //// to trigger RoomSerializer Serialize
        public static void StartRoomSerializer(bool _debugPrints, string _savePath)
        {
            savePath = _savePath;
            debugPrints = _debugPrints;
            SerializeRooms(Singleton<BuildingController>.Instance.cachedRooms.Values.ToList());
        }

        //// to trigger Room Zone Deserialize
        public static void StartRoomDeserializer(bool _debugPrints, string _savePath)
        {
            savePath = _savePath;
            debugPrints = _debugPrints;
            DeserializeRooms();
        }



        /// <summary>
        /// Serialize all Placed Room models
        /// </summary>
        private static void SerializeRooms(List<PlaceableRoom> roomsList)
        {
            // Nulls are removed first so the array has no gaps: for example, five cached rooms
            // with one null give a four-element array, and the null check in the loop never fires.
            roomsList = roomsList.Where(r => r != null).ToList();
            // JsonUtility cannot serialize a bare array at top level, so the rooms go into the
            // array field of a Wrapper.
            Wrapper<PlaceableRoomSerializable> roomDataObject = new Wrapper<PlaceableRoomSerializable>();
            roomDataObject.array = new PlaceableRoomSerializable[roomsList.Count];
            PlaceableRoom room = null;
            PlaceableRoomSerializable roomSerizlizeable = null;
            for (int i = 0; i < roomsList.Count; i++)
            {
                if (roomsList[i] == null)
                    continue;

                room = roomsList[i];
                roomSerizlizeable = new PlaceableRoomSerializable();
                roomSerizlizeable.SetPlaceableRoomForSerializer(room);
                roomDataObject.array[i] = roomSerizlizeable;
            }

            string json = JsonUtility.ToJson(roomDataObject);
            Utils.WriteFileAsJson(json, Singleton<SaveLoadGameDataController>.Instance.GetUserSavedDataSearchPath() + savePath + "/RoomData.json");
            if (debugPrints)
                Debug.Log(roomsList.Count + " Room Data were serialized");            
        }




        private static void DeserializeRooms()
        {
            Wrapper<PlaceableRoomSerializable> roomDataObject = Wrapper<PlaceableRoomSerializable>.CreateFromJSON(Utils.ReadFileToJson(Singleton<SaveLoadGameDataController>.Instance.GetUserSavedDataSearchPath() + savePath + "/RoomData.json"));

            GameObject tempRoomObject = null;
            PlaceableRoom tempRoom = null;

            foreach (PlaceableRoomSerializable room in roomDataObject.array)
            {
                // Every room starts from the same BuildingController.room prefab; what makes rooms
                // differ comes only from the saved data.
                tempRoomObject = GameObject.Instantiate(Singleton<BuildingController>.Instance.room);
                tempRoom = tempRoomObject.GetComponent<PlaceableRoom>();
                tempRoom.SetPlaceableRoomFromSerializer(room);
                // The folder is chosen after the saved data is applied because it reads
                // tempRoom.roomType, which comes from that data.
                tempRoomObject.transform.parent = FolderController.Instance.GetFolder(tempRoom.roomType);
                tempRoom.ChangeToPlaced(false);

                // Zone types are updated room by room as each one is spawned, while the item
                // loader waits until all items exist.
                tempRoom.UpdateRoomZoneTypes();
            }
            // Reports the length of the loaded array, which is the number of rooms the file held.
            if (debugPrints)
                Debug.Log(roomDataObject.array.Length + " Zone Areas were deseraliazed");
        }
    }
}
