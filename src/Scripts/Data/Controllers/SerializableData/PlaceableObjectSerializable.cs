/*
 * A flat save record of the state shared by every placed object. SetObjectForSerializer copies
 * that state from a live PlaceableObject. Derived records, such as the road record, call it first
 * and then add their own fields.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]

public abstract class PlaceableObjectSerializable
{
    public string referenceID;

    public Vector3 position;

    public Quaternion rotation;

    public string objectName;

    public bool isFixedObject;

    public bool isPlaced;

    public bool isActivated;

    public bool shouldBeActivated;

    public bool isOperated;

    public bool isNotPlacedByPlayer;

    public bool isInside;

    public bool hasCreatedJobTasks;

    /// <summary>
    /// The regeneration time is kept as a string made by Utils.GetStringFromDateTime, not as a
    /// DateTime.
    /// </summary>
    public string timeToRegenerateJobTasksString;

    public int nbrOfStationedEmployees;

    public bool isBuilt;

    public bool hasBeenBuilt;

    public bool constructionInProgress;

    public bool deconstructionInProgress;

    public float constructionEnergyAdded;

    public float condition;

    public bool isBroken;

    public bool isBeingRepaired;

    public float cleanliness;

    /// <summary>
    /// Starts empty, and SetObjectForSerializer only appends to it, so each call adds one entry per
    /// non-null renderer.
    /// </summary>
    public List<Color> colors = new List<Color>();

    public void SetObjectForSerializer(PlaceableObject plo)
    {
        // Runs before position and rotation are read from plo below.
        plo.SetPositionAndRotation();

        this.referenceID = plo.GetReferenceID();

	    this.position = plo.position;

        this.rotation = plo.rotation;

        this.objectName = plo.ObjectName;

        this.isFixedObject = plo.isFixedObject;

        this.isPlaced = plo.isPlaced;

        this.isActivated = plo.isActivated;

        this.shouldBeActivated = plo.shouldBeActivated;

        this.isOperated = plo.isOperated;

        this.isNotPlacedByPlayer = plo.isNotPlacedByPlayer;

        this.isInside = plo.isInside;

        this.hasCreatedJobTasks = plo.hasCreatedJobTasks;

        this.timeToRegenerateJobTasksString = Utils.GetStringFromDateTime(plo.TimeToRegenerateJobTasks);

        this.nbrOfStationedEmployees = plo.nbrOfStationedEmployees;

        this.isBuilt = plo.isBuilt;

        this.hasBeenBuilt = plo.hasBeenBuilt;

        this.constructionInProgress = plo.constructionInProgress;

        this.deconstructionInProgress = plo.deconstructionInProgress;

        this.constructionEnergyAdded = plo.constructionEnergyAdded;

        this.condition = plo.Condition;

        this.isBroken = plo.isBroken;

        this.isBeingRepaired = plo.isBeingRepaired;
        
        this.cleanliness = plo.Cleanliness;

        // Null renderers are skipped, so when some are null the colors list is shorter than
        // colorableSprites and its indexes no longer line up with it.
        for (int i = 0; i < plo.colorableSprites.Length; i++)
        {
            SpriteRenderer spr = plo.colorableSprites[i];

            if (spr != null)
                this.colors.Add(spr.color);
        }
    }
}
