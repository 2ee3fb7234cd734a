/*
 * Writes bag, tool and goods models to AssetData.json and restores them as pooled objects on load.
 * As in the aircraft serializer, the public entry points set the shared static debug flag and save
 * folder name before calling the private worker that builds the path from them. Saving sorts each
 * eligible model into one of three lists on an AssetWrapper by its runtime type. Loading walks
 * those lists in the order bags, tools, goods, taking each object from the ObjectPoolController
 * and rebuilding it from its stored model.
 */
#region

using System.Collections.Generic;
using System.Linq;
using UnityEngine;
#endregion

namespace Serializers {
public class AssetSerializer
{
    private static bool debugPrints;
    private static string savePath;

    public static void StartAssetSerializer(bool _debugPrints, string _savePath)
    {
        savePath = _savePath;
        debugPrints = _debugPrints;
        SerializeAssets(AirportController.Instance.GetAssetList().Values.ToList());
    }

    public static void StartAssetDeserializer(bool _debugPrints, string _savePath)
    {
        savePath = _savePath;
        debugPrints = _debugPrints;
        DeserializeAssets();
    }
    private static void SerializeAssets(List<AssetController> assetList)
    {
        var all = new AssetWrapper();
        for (var index = 0; index < assetList.Count; index++)
        {
            // Assets without a controller or model, or whose model has shouldSerialize cleared,
            // are left out of the file.
            if (assetList[index] == null || assetList[index].GetModel<AssetModel>() == null) continue;

            if (!assetList[index].GetModel<AssetModel>().shouldSerialize) continue;

            assetList[index].SetPositionAndRotation();
            // A model that is none of the three types is not added to any list and so is not
            // saved.
            if (assetList[index].GetModel<AssetModel>() is BagModel)
                all.bags.Add(assetList[index].GetModel<BagModel>());
            else if (assetList[index].GetModel<AssetModel>() is ToolModel)
                all.tools.Add(assetList[index].GetModel<ToolModel>());
            else if (assetList[index].GetModel<AssetModel>() is GoodsModel)
                all.commodities.Add(assetList[index].GetModel<GoodsModel>());
        }

        var tempData = JsonUtility.ToJson(all);
        Utils.WriteFileAsJson(tempData,
            SaveLoadGameDataController.Instance.GetUserSavedDataSearchPath() + savePath + "/AssetData.json");

        if (debugPrints)
            Debug.Log(all.TotalObjectsCount + " assets were serialized!");
    }
    private static void DeserializeAssets()
    {
        var tempSave =
            AssetWrapper.CreateFromJSON(Utils.ReadFileToJson(
                   SaveLoadGameDataController.Instance.GetUserSavedDataSearchPath() + savePath+ "/AssetData.json"
               ));

        GameObject tempObject = null;
        BagController bg = null;
        ToolController tc = null;
        GoodsController gc = null;
        for (var index = 0; index < tempSave.bags.Count; index++)
        {
            tempObject = ObjectPoolController.Instance.GetObject(Enums.ObjectPoolType.Bag, true);
            bg = tempObject.GetComponent<BagController>();
            bg.Initialize();
            bg.RestoreAssetFromSerialier(tempSave.bags[index]);
            // A bag whose owning person cannot be found by reference ID goes straight back to the
            // pool, so persons must already be loaded; the load coroutine runs the person
            // deserializer before this one.
            if (AirportController.Instance.GetPersonByReferenceID<PersonController>(bg.GetModel<AssetModel>().owningParentReferenceID) == null)
            {
                ObjectPoolController.Instance.RestoreObjectToPool(tempObject);
                continue;
            }
            // A bag on a belt is relaunched, and one on an aircraft is kept but hidden; any other
            // bag stays active where it was restored.
            if (tempSave.bags[index].isInConveyorBeltSystem)
                bg.Launch();
            else if (tempSave.bags[index].isOnAircraft)
            {
                bg.gameObject.SetActive(false);
            }
        }
        for (var index = 0; index < tempSave.tools.Count; index++)
        {
            tempObject = ObjectPoolController.Instance.GetObject(Enums.ObjectPoolType.Tool, true);
            tc = tempObject.GetComponent<ToolController>();
            tc.Initialize();
            tc.RestoreAssetFromSerialier(tempSave.tools[index]);
            // Set after the restore, so every loaded tool ends with container type Tool whatever
            // the file held.
            tc.GetModel<ToolModel>().containerType = Enums.DeliveryContainerType.Tool;

            if (tempSave.tools[index].isInConveyorBeltSystem)
                tc.Launch();

            // Here the owner check comes after any relaunch, so a tool with no owner is returned
            // to the pool even if it was just launched.
            if (AirportController.Instance.GetPersonByReferenceID<PersonController>(
                tc.ToolModel.owningParentReferenceID
            ) == null)
                ObjectPoolController.Instance.RestoreObjectToPool(tempObject);
        }
        // Goods get no owner check and are always kept, with their container type forced to
        // DeliveryBox after the restore.
        for (var index = 0; index < tempSave.commodities.Count; index++)
        {
            tempObject = ObjectPoolController.Instance.GetObject(Enums.ObjectPoolType.Goods, true);
            gc = tempObject.GetComponent<GoodsController>();
            gc.Initialize();
            gc.RestoreAssetFromSerialier(tempSave.commodities[index]);
            gc.GetModel<GoodsModel>().containerType = Enums.DeliveryContainerType.DeliveryBox;
        }

        if (debugPrints)
            Debug.Log(tempSave.TotalObjectsCount + " assets were deseraliazed!");
    }
}
}
