/*
 * Serializable snapshot of a transit structure. After the base call copies the shared placeable
 * fields, it records the reference IDs of the people queueing and boarding there, plus the
 * occupancy flag and the ID of the occupying object.
 * TransitStructureController.SetObjectFromSerializer reads these fields back.
 */
using System.Collections.Generic;
using System;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable()]
public class TransitStructureControllerSerializable : PlaceableStructureSerializable {

    public List<string> currentlyQueueingPersonReferenceIDs;
    public List<string> currentlyBoardingPersonRefIDs;
    public bool isOccupied;
    public string occupyingObjectReferenceID;
    public int nbrOfCurrentQueuers;

    public void SetObjectForSerializer(TransitStructureController tsc) {
        base.SetObjectForSerializer(tsc);
        // The lists are assigned by reference, so this snapshot shares them with the controller.
        currentlyQueueingPersonReferenceIDs = tsc.currentlyQueueingPersonReferenceIDs;
        currentlyBoardingPersonRefIDs = tsc.currentlyBoardingPersonReferenceIDs;
        isOccupied = tsc.isOccupied;
        occupyingObjectReferenceID = tsc.occupyingObjectReferenceID;
    }

}
