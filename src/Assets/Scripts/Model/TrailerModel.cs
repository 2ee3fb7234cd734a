/*
 * Serializable state of one trailer, read and written by TrailerController and kept across save
 * and load. Initialize gives a new GUID and an empty cargo list unless spawnedFromSerializer is
 * set, and in every case sets the capacity to 40 and restarts the loading cycle. ResetTrailerModel
 * empties the model for reuse.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TrailerModel
{
    public string referenceID = string.Empty;
    public bool spawnedFromSerializer = false;

    public Enums.TrailerType trailerType;

    public int maxNbrOfObjects;
    public List<string> currentlyLoadedObjectReferenceIDs;

    public Enums.TrailerConnectionType connectionType;
    public string parentObjectReferenceID;
    public bool hasAttachedChildTrailer;
    public string attachedChildTrailerReferenceID;
    public bool isParked = false;
    /// <summary>
    /// 1-based index of the last loading point used; 0 means no point has been used yet.
    /// </summary>
    public int loadingCycleCounter;

    public Vector3 position;
    public Quaternion rotation;
    public Vector2[] trailerHitboxes;

    public void Initialize()
    {
        if (!spawnedFromSerializer)
        {
            referenceID = Guid.NewGuid().ToString();
            currentlyLoadedObjectReferenceIDs = new List<string>();
        }

        maxNbrOfObjects = 40;
        // Restored trailers also restart at the first loading point, because this runs even when
        // the serializer flag is set.
        loadingCycleCounter = 0;
    }

    public void ResetTrailerModel()
    {
        referenceID = string.Empty;
        spawnedFromSerializer = false;
        maxNbrOfObjects = 0;
        currentlyLoadedObjectReferenceIDs.Clear();
        attachedChildTrailerReferenceID = string.Empty;
        hasAttachedChildTrailer = false;
        isParked = false;
        loadingCycleCounter = 0;
    }
}
