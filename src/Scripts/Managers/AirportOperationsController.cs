/*
 * Serializable record holding, for one queued aircraft, a parameterless callback, an
 * AircraftAction, a RunwayRequest and a string reference ID, all assigned by its single
 * constructor.
 */
using UnityEngine;
using static Enums;
using System;

[System.Serializable]
public class AircraftQueueItem {
    public Action runwayEntryCallback;
    public AircraftAction aircraftAction;
    public RunwayRequest runwayRequest;
    public string referenceID = string.Empty;

    public AircraftQueueItem (Action entryCallback, AircraftAction aircraftAction, RunwayRequest runwayRequest, string referenceID) {
        this.runwayEntryCallback = entryCallback;
        this.aircraftAction = aircraftAction;
        this.runwayRequest = runwayRequest;
        this.referenceID = referenceID;
    }
}
