/*
 * A save record for a road that adds its road type and foundation to the structure fields, copying
 * them after the base fields are filled.
 */
using System;
using UnityEngine;

[Serializable]

public class PlaceableRoadSerializable : PlaceableStructureSerializable
{
    public Enums.RoadType roadType;
    public Enums.FoundationType foundationType;

    public void SetObjectForSerializer(PlaceableRoad plr)
    {
        base.SetObjectForSerializer(plr);

        this.roadType = plr.roadType;
        this.foundationType = plr.foundationType;
    }
}
