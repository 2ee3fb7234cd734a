/*
 * Captures a stand's state in a serializable form. SetObjectForSerializer runs the base class copy
 * first, then adds jetway data only when the stand has a jetway, along with its settings, string
 * reference IDs to linked desks, cargo bay, flight and service vehicles, and the pushback point
 * position.
 */
using UnityEngine;
using System.Collections.Generic;

using System;

/*
 * This file contains custom classes designed for saving individual parts of the terminal. 
 */

#region GateSerialization
[System.Serializable]
public class StandModelSerializable : PlaceableStructureSerializable
{
    public JetwayData jetwayData;
    public Enums.FoundationType foundationType;
    public Enums.ThreeStepScale size;
    public bool gaIsParked;

    /// <summary>
    /// Linked objects are recorded by string ID rather than by direct reference.
    /// </summary>
    public string currentFlightReferenceID;
    public string boardingDeskReferenceID;
    public List<string> boardingDeskReferenceIDs;
    public string connectedCargoBayReferenceID;
    public string currentFuelTruckReferenceID;
    public string currentServiceTruckReferenceID;
    public string currentCateringTruckReferenceID;
    public string currentBeltLoaderReferenceID;
    public string currentPushbackTruck;

    public bool acceptGA;
    public bool acceptCommercial;

    public Vector3 pushbackPoint;

    public StandModelSerializable()
    {
    }

    public void SetObjectForSerializer(StandModel sm)
    {
        base.SetObjectForSerializer(sm);

        // When the stand has no jetway, jetwayData keeps whatever value it already held.
        if (sm.hasJetway) //ignore empty arraybridges
        {
            jetwayData = new JetwayData();

            jetwayData = sm.jetway.GetJetwayData();
        }

        foundationType = sm.FoundationType;
        size = sm.size;
        gaIsParked = sm.gaIsParked;
        currentFlightReferenceID = sm.currentFlightReferenceID;
        // Assigning the list shares the stand's own list instead of copying it, so later changes
        // to the stand's list show up here too.
        boardingDeskReferenceIDs = sm.boardingDeskReferenceIDs;
        connectedCargoBayReferenceID = sm.connectedCargoBayReferenceID;
        currentFuelTruckReferenceID = sm.currentFuelTruckReferenceID;
        currentServiceTruckReferenceID = sm.currentServiceTruckReferenceID;
        currentCateringTruckReferenceID = sm.currentCateringTruckReferenceID;
        currentBeltLoaderReferenceID = sm.currentBeltLoaderReferenceID;
        currentPushbackTruck = sm.currentPushbackTruckReferenceID;
        acceptGA = sm.acceptGA;
        acceptCommercial = sm.acceptCommercial;
        // Stores the world position at the moment of saving, so pushbackPointTrans must be set.
        pushbackPoint = sm.pushbackPointTrans.position;
    }
}
#endregion
