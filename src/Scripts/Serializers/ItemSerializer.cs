/*
 * Saves placed build items to ItemData.json and rebuilds them in the scene when a save is loaded.
 * The Start methods store the debug flag and save path in shared static fields, and saving takes
 * the values of BuildingController.cachedItems. Each item is turned into the serializable form of
 * its concrete type, with PlaceableItemSerializable as the fallback, and grouped into the typed
 * lists of an ItemWrapper. Loading instantiates the prefab for each saved itemType at the saved
 * position and rotation, parents it under a folder, applies the saved state and marks it placed.
 * Once every list is spawned, each cached item recalculates its zone types.
 */
using static Enums;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Serializers
{
    public class ItemSerializer
    {

        /// <summary>
        /// Shared by both passes and overwritten by each Start call; it only gates the closing
        /// Debug.Log.
        /// </summary>
        private static bool debugPrints;
        /// <summary>
        /// Folder inserted between the user save search path and "/ItemData.json"; saving and
        /// loading must use the same value.
        /// </summary>
        private static string savePath;



        /// <summary>
        /// Holds no state of its own; every member it works with is static.
        /// </summary>
        public ItemSerializer()
        {

        }



        //// to trigger GameData Serialize of placed Item
        public static void StartItemSeralizer(bool _debugPrints, string _savePath)
        {
            savePath = _savePath;
            debugPrints = _debugPrints;
            // ToList copies the dictionary values into a new list before the pass walks it.
            SerializeItems(Singleton<BuildingController>.Instance.cachedItems.Values.ToList<PlaceableItem>());
        }

        //// to trigger GameData Deserialize of placed items
        public static void StartItemDeserializer(bool _debugPrints, string _savePath)
        {
            savePath = _savePath;
            debugPrints = _debugPrints;
            DeserializeItems();
        }

        /// <summary>
        /// Serialize all placed Item models. This function checks to make sure the object is not a fixed object so that we do not spawn fixeditem
        /// prefab twice. The fixed object "non-serializable" variables already exist in the scene. 
        /// </summary>
        private static void SerializeItems(List<PlaceableItem> itemList)
        {
            ItemWrapper ItemObject = new ItemWrapper();

            // One variable is reused for each entry of the loop.
            PlaceableItem placeable = null;

            for (int i = 0; i < itemList.Count; i++)
            {
                placeable = itemList[i];

                if (placeable == null)
                    continue;

                if (placeable.isFixedObject)
                    continue;

                // Queue points are never written, so DeserializeItems never recreates them from
                // this file.
                if (placeable.itemType == ItemType.QueuePoint)
                    continue;

                // Each match adds one entry and jumps to the next item with continue, so an item
                // matching several checks is saved only under the first. An item matching none
                // falls through to the generic list at the bottom.
                if (placeable is CheckInDeskController)
                {
                    CheckInDeskSerializable temp = new CheckInDeskSerializable();
                    temp.SetObjectForSerializer(placeable as CheckInDeskController);
                    ItemObject.checkInDesks.Add(temp);
                    continue;
                }

                if (placeable is BoardingDeskController)
                {
                    BoardingDeskSeralizable temp = new BoardingDeskSeralizable();
                    temp.SetObjectForSerializer(placeable as BoardingDeskController);
                    ItemObject.boardingDesks.Add(temp);
                    continue;
                }

                if (placeable is SecurityStationController)
                {
                    SecurityStationSerializable temp = new SecurityStationSerializable();
                    temp.SetObjectForSerializer(placeable as SecurityStationController);
                    ItemObject.securityStations.Add(temp);
                    continue;
                }

                if (placeable is ConveyorBeltModel)
                {
                    ConveyorBeltModelSerializable temp = new ConveyorBeltModelSerializable();
                    temp.SetObjectForSerializer(placeable as ConveyorBeltModel);
                    ItemObject.conveyorBelts.Add(temp);
                    continue;
                }
                if (placeable is ConveyorBeltScannerController)
                {
                    ConveyorBeltScannerControllerSerializable temp = new ConveyorBeltScannerControllerSerializable();
                    temp.SetObjectForSerializer(placeable as ConveyorBeltScannerController);
                    ItemObject.conveyorBeltScanners.Add(temp);
                    continue;
                }

                if (placeable is CargoBayController)
                {
                    CargoBaySerializeable temp = new CargoBaySerializeable();
                    temp.SetObjectForSerializer(placeable as CargoBayController);
                    ItemObject.cargoBays.Add(temp);
                    continue;
                }

                if (placeable is InteractionItemModel)
                {
                    InteractionItemSerializable temp = new InteractionItemSerializable();
                    temp.SetObjectForSerializer(placeable as InteractionItemModel);
                    ItemObject.interactionItems.Add(temp);
                    continue;
                }


                // The fallback for every non-fixed, non-queue item not claimed above; it keeps
                // only what PlaceableItemSerializable captures.
                PlaceableItemSerializable tempPlaceableItem = new PlaceableItemSerializable();
                tempPlaceableItem.SetObjectForSerializer(placeable);
                ItemObject.items.Add(tempPlaceableItem);
            }


            // JsonUtility writes each typed list of the wrapper as its own array.
            string json = JsonUtility.ToJson(ItemObject);
            Utils.WriteFileAsJson(json, Singleton<SaveLoadGameDataController>.Instance.GetUserSavedDataSearchPath() + savePath + "/ItemData.json");
            if (debugPrints)
                Debug.Log(ItemObject.TotalObjectsCount + " Items were serialized");
        }



        /// <summary>
        /// DeSerialize all placed Item models
        /// </summary>
        private static void DeserializeItems()
        {
            // Reads the same path SerializeItems writes, so the file name must stay in step with
            // it.
            ItemWrapper ItemObject = ItemWrapper.CreateFromJSON(Utils.ReadFileToJson(Singleton<SaveLoadGameDataController>.Instance.GetUserSavedDataSearchPath() + savePath + "/ItemData.json"));

            // These locals are reused for every spawned object in the loops below.
            GameObject temp = null;
            PlaceableItem tempItem = null;
            SecurityStationController tempSecurityStation = null;
            CheckInDeskController tempCheckInDesk = null;
            BoardingDeskController tempBoardingDesk = null;
            InteractionItemModel tempInteractionItem = null;
            ConveyorBeltModel tempConveyorBelt = null;
            ConveyorBeltScannerController tempConveyorBeltScanner = null;
            CargoBayController tempCargoBay = null;

            foreach (PlaceableItemSerializable item in ItemObject.items)
            {
                // GetItemGameObject supplies the prefab for the saved itemType, and Instantiate
                // places it at the saved position and rotation in one step.
                temp = GameObject.Instantiate(Singleton<BuildingController>.Instance.GetItemGameObject(item.itemType), item.position, item.rotation);
                // Precondition: the prefab for this itemType must carry a PlaceableItem component,
                // because the next lines dereference it.
                tempItem = temp.GetComponent<PlaceableItem>();
                // In this loop and the next three, the folder is chosen from the spawned
                // component's itemType; the last three loops use the saved entry's itemType
                // instead.
                temp.transform.parent = FolderController.Instance.GetFolder(tempItem.itemType);
                // The saved state is applied before ChangeToPlaced(false) runs, and every loop
                // below keeps this same order.
                tempItem.SetObjectFromSerializer(item);
                tempItem.ChangeToPlaced(false);
            }


            // Each specialised list repeats the generic spawn steps with its own component type,
            // which the prefab for that itemType must carry.
            foreach (SecurityStationSerializable item in ItemObject.securityStations)
            {
                temp = GameObject.Instantiate(Singleton<BuildingController>.Instance.GetItemGameObject(item.itemType), item.position, item.rotation);
                tempSecurityStation = temp.GetComponent<SecurityStationController>();
                temp.transform.parent = FolderController.Instance.GetFolder(tempSecurityStation.itemType);
                tempSecurityStation.SetObjectFromSerializer(item);
                tempSecurityStation.ChangeToPlaced(false);
            }

            foreach (CheckInDeskSerializable item in ItemObject.checkInDesks)
            {
                temp = GameObject.Instantiate(Singleton<BuildingController>.Instance.GetItemGameObject(item.itemType), item.position, item.rotation);
                tempCheckInDesk = temp.GetComponent<CheckInDeskController>();
                temp.transform.parent = FolderController.Instance.GetFolder(tempCheckInDesk.itemType);
                tempCheckInDesk.SetObjectFromSerializer(item);
                tempCheckInDesk.ChangeToPlaced(false);
            }

            foreach (BoardingDeskSeralizable item in ItemObject.boardingDesks)
            {
                temp = GameObject.Instantiate(Singleton<BuildingController>.Instance.GetItemGameObject(item.itemType), item.position, item.rotation);
                tempBoardingDesk = temp.GetComponent<BoardingDeskController>();
                temp.transform.parent = FolderController.Instance.GetFolder(tempBoardingDesk.itemType);
                tempBoardingDesk.SetObjectFromSerializer(item);
                tempBoardingDesk.ChangeToPlaced(false);
            }

            foreach (InteractionItemSerializable item in ItemObject.interactionItems)
            {
                temp = GameObject.Instantiate(Singleton<BuildingController>.Instance.GetItemGameObject(item.itemType), item.position, item.rotation);
                tempInteractionItem = temp.GetComponent<InteractionItemModel>();
                temp.transform.parent = FolderController.Instance.GetFolder(item.itemType);
                tempInteractionItem.SetObjectFromSerializer(item);
                tempInteractionItem.ChangeToPlaced(false);
            }

            foreach (ConveyorBeltModelSerializable item in ItemObject.conveyorBelts)
            {
                temp = GameObject.Instantiate(Singleton<BuildingController>.Instance.GetItemGameObject(item.itemType), item.position, item.rotation);
                tempConveyorBelt = temp.GetComponent<ConveyorBeltModel>();
                temp.transform.parent = FolderController.Instance.GetFolder(item.itemType);
                tempConveyorBelt.SetObjectFromSerializer(item);
                tempConveyorBelt.ChangeToPlaced(false);
            }

            foreach (ConveyorBeltScannerControllerSerializable item in ItemObject.conveyorBeltScanners)
            {
                temp = GameObject.Instantiate(Singleton<BuildingController>.Instance.GetItemGameObject(item.itemType), item.position, item.rotation);
                tempConveyorBeltScanner = temp.GetComponent<ConveyorBeltScannerController>();
                temp.transform.parent = FolderController.Instance.GetFolder(item.itemType);
                tempConveyorBeltScanner.SetObjectFromSerializer(item);
                tempConveyorBeltScanner.ChangeToPlaced(false);
            }

            foreach (CargoBaySerializeable item in ItemObject.cargoBays)
            {
                temp = GameObject.Instantiate(Singleton<BuildingController>.Instance.GetItemGameObject(item.itemType), item.position, item.rotation);
                tempCargoBay = temp.GetComponent<CargoBayController>();
                temp.transform.parent = FolderController.Instance.GetFolder(item.itemType);
                tempCargoBay.SetObjectFromSerializer(item);
                tempCargoBay.ChangeToPlaced(false);
            }


            // this action needs to be done after all items are spawned in there positions.  it is responsilbe for updating how models handle zones.
            Dictionary<string, PlaceableItem>.Enumerator dictionaryEnumerator = Singleton<BuildingController>.Instance.cachedItems.GetEnumerator();
            // Walks every entry in BuildingController.cachedItems, not only the items spawned
            // above. The dictionary must not gain or lose entries during the walk, or MoveNext
            // throws.
            while (dictionaryEnumerator.MoveNext())
            {
                dictionaryEnumerator.Current.Value.UpdateItemZoneTypes();
            }


            // TotalObjectsCount is read from the loaded wrapper, so it reports what the file held
            // and not what was spawned.
            if (debugPrints)
                Debug.Log(ItemObject.TotalObjectsCount + " Items were deseraliazed");
        }

    }
}
