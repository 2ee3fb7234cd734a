using System;
using UnityEngine;

[Serializable]
public class AssetModel
{
    public string referenceID = string.Empty;                                // The unique reference ID of the asset.
    public bool spawnedFromSerializer;                                      // Whether the asset was restored from a save.
    public bool shouldSerialize;                                            // Whether the asset is written to a save.

    public string owningParentReferenceID = string.Empty;                   // The person owning (having claimed) the asset.
    public string holdingParentReferenceID = string.Empty;                  // The person or trailer currently holding the asset.
    public string destinationObjectReferenceID = string.Empty;              // The flight or object the asset is heading to.

    public bool isClaimed;                                                  // Whether a person has claimed the asset.
    public bool isBeingHandled;                                             // Whether someone is currently handling the asset.
    public bool isBeingHandledByOwner;                                      // Whether the asset is held by its owner.
    public bool isOnTrailer;                                                // Whether the asset is loaded on a trailer.
    public bool isOnAircraft;                                               // Whether the asset has been loaded onto an aircraft.

    public Enums.AssetCarryType carryType;                                  // Where a person carries the asset.
    public Enums.DeliveryContainerType containerType;                       // The container type of the asset.
    public Enums.DeliveryContentType contentType;                           // The content of the asset.
    public Enums.TravelDirection travelDirection;                           // Whether the asset arrives or departs.
    public int threatLevel;                                                 // How dangerous the content is (0 is harmless).
    public float weightKG;                                                  // The weight of the asset.

    public Color spriteColor = Color.white;                                 // The color of the asset's sprite.
    public string originalSpriteSortingLayer = "Default";                   // The sprite's sorting layer when carried.
    public int originalSpriteSortingOrder;                                  // The sprite's sorting order when carried.

    public float movementSpeed;                                             // The speed the asset moves at on its own.
    public float acceptedTargetDistance;                                    // The distance at which a target counts as reached.
    public Vector2 currentTargetPosition;                                   // The position the asset is moving to.
    public Vector3 position;                                                // The saved position.
    public Quaternion rotation;                                             // The saved rotation.

    protected void Initialize()
    {
        if (!spawnedFromSerializer)
        {
            referenceID = Guid.NewGuid().ToString();
        }
        shouldSerialize = true;
    }

    protected void ResetAssetModel()
    {
        referenceID = string.Empty;
        spawnedFromSerializer = false;
        shouldSerialize = false;
        owningParentReferenceID = string.Empty;
        holdingParentReferenceID = string.Empty;
        destinationObjectReferenceID = string.Empty;
        isClaimed = false;
        isBeingHandled = false;
        isBeingHandledByOwner = false;
        isOnTrailer = false;
        isOnAircraft = false;
        carryType = Enums.AssetCarryType.Any;
        containerType = Enums.DeliveryContainerType.Unspecified;
        contentType = Enums.DeliveryContentType.Unspecified;
        travelDirection = Enums.TravelDirection.Arrival;
        threatLevel = 0;
        weightKG = 0f;
        spriteColor = Color.white;
        movementSpeed = 0f;
        acceptedTargetDistance = 0f;
        currentTargetPosition = Vector2.zero;
        position = Vector3.zero;
        rotation = new Quaternion();
    }
}
