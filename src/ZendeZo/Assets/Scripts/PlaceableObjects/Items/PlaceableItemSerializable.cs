/*
 * Save-data form of a placeable item: the base object fields plus its item type.
 */
using UnityEngine;
using static Enums;

[System.Serializable]
public class PlaceableItemSerializable : PlaceableObjectSerializable
{
	public ItemType itemType;

	public void SetObjectForSerializer(PlaceableItem pli)
	{
		base.SetObjectForSerializer(pli);
		itemType = pli.itemType;
	}
}
