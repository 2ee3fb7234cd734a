/*
 * Save-data form of a generic zone: the base object fields plus its generic zone type.
 */
using UnityEngine;
using static Enums;

[System.Serializable]
public class GenericZoneSerializable : PlaceableObjectSerializable
{
	public GenericZoneType genericZoneType;

    public void SetObjectForSerializer(GenericZone plz)
	{
		base.SetObjectForSerializer(plz);
		genericZoneType = plz.genericZoneType;
	}
}
