/*
 * Describes the saved shape of bags, tools and commodities as three typed model lists, with a
 * combined count and a JsonUtility loader.
 */
using UnityEngine;

[System.Serializable]
public class AssetWrapper
{
    public System.Collections.Generic.List<BagModel> bags;
    public System.Collections.Generic.List<ToolModel> tools;
    public System.Collections.Generic.List<GoodsModel> commodities;

    private int totalObjectsCount;

    public AssetWrapper()
    {
        bags = new System.Collections.Generic.List<BagModel>();
        tools = new System.Collections.Generic.List<ToolModel>();
        commodities = new System.Collections.Generic.List<GoodsModel>();
    }

    /// <summary>
    /// Sums the three lists; for example, 2 bags, 1 tool and 4 commodities give 7.
    /// </summary>
    public int TotalObjectsCount
    {
        get { return bags.Count + tools.Count + commodities.Count; }
    }

    public static AssetWrapper CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<AssetWrapper>(jsonString);
    }
}
