/*
 * Captures a placed room's state into a flat serializable record for saving.
 * SetPlaceableRoomForSerializer first fills the shared placeable fields through the base class. It
 * then copies the room type, the links to counters, flights, cargo bay and business, the value and
 * cleanliness percentages, the access rules and the grid extents.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
public class PlaceableRoomSerializable : PlaceableObjectSerializable
{
    public Enums.RoomType roomType;
    public List<string> attachedCountersReferenceIDs;
    public List<string> designatedFlightReferenceIDs;
    public string connectedCargoBayReferenceID;
    public float roomValuePercent;
    public float roomCleanlinessPercent;
    public Vector2 roomStartPos;
    public Vector2 roomEndPos;
    public Vector2 roomSize;
    public float nodesInRoom;
    public List<Enums.PersonType> allowedPersonType;
    public List<Enums.EmployeeType> allowedEmployeeTypes;
    public List<Enums.PersonWealthClass> allowedPassengerTypes;
    public Enums.Gender allowedGender;
    public string businessReferenceID = string.Empty;

    /// <summary>
    /// The parameterless constructor lets a serializer create an empty instance before it fills the
    /// public fields.
    /// </summary>
    public PlaceableRoomSerializable() { }

    public void SetPlaceableRoomForSerializer(PlaceableRoom plr)
    {
        // Base fields are filled first, so the room-specific assignments below go into an already
        // populated record.
        SetObjectForSerializer(plr);
        this.roomType = plr.roomType;

        this.businessReferenceID = plr.businessReferenceID;
        this.attachedCountersReferenceIDs = plr.attachedCountersReferenceIDs;
        this.designatedFlightReferenceIDs = plr.designatedFlightReferenceIDs;
        this.connectedCargoBayReferenceID = plr.connectedCargoBayReferenceID;
        this.roomValuePercent = plr.roomValuePercent;
        this.roomCleanlinessPercent = plr.roomCleanlinessPercent;
        this.allowedPersonType = plr.allowedPersonType;
        this.allowedEmployeeTypes = plr.allowedEmployeeTypes;
        this.allowedPassengerTypes = plr.allowedPassengerTypes;
        this.allowedGender = plr.allowedGender;
        this.roomStartPos = plr.roomStartPos;
        this.roomEndPos = plr.roomEndPos;
        this.roomSize = plr.roomSize;
        this.nodesInRoom = plr.nodesInRoom;
    }
}
