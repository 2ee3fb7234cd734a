using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TransportableAssetModel : AssetModel
{
    public bool hasBeenCheckedIn;                                           // A boolean value to determine whether the Transportable Asset has been checked in.

    public bool isInConveyorBeltSystem;                                     // A boolean value to determine whether the Transportable Asset is in the conveyor belt system.
    public bool hasEnteredConveyorBeltSystem;                               // A boolean value to determine whether the Transportable Asset has entered the conveyor belt system.
    public bool hasBeenScanned;                                             // A boolean value to determine whether the Transportable Asset has been scanned.
    public bool hasBeenRevokedFromFlight;                                   // A boolean value to determine whether the Transportable Asset has been revoked from flight.
    public bool isInCargoBay;                                               // A boolean value to determine whether the Transportable Asset is in the cargo bay.
    public bool hasArrivedToCargoClaimArea;                                 // A boolean value to determine whether the Transportable Asset has arrived to the cargo claim area.

    public LinkedList<Thought> thoughts;                                    // Transportable Asset's thoughts.
    public Thought currentThought;                                          // Current thought of the Transportable Asset.

    public Enums.TransportableAssetTargetObjectType currentTargetObjectType;// The current target object type of the Transportable Asset.

    public string checkInDeskReferenceID;                                   // The reference ID of the check-in desk.
    public string securityStationReferenceID;                               // The reference ID of the security station.
    public string cargoBayReferenceID;                                      // The reference ID of the cargo bay.
    public string cargoClaimAreaReferenceID;                                // The reference ID of the cargo claim area.

    public List<Enums.TransportableAssetAction> currentActionDescriptionList;// A list of the current action an Transportable Asset is assigned.

    public bool pathValidated;                                              // A boolean value to determine whether the path has been validated.
    public bool pathFound;                                                  // A boolean value to determine whether the path has been found.

    public bool hasBeenDiverted;                                            // A boolean value to determine whether the Transportable Asset has been diverted.

    public bool isOverground;                                               // A boolean value to determine whether the Transportable Asset is overground.
    public bool isMoving;                                                   // A boolean value to determine whether the Transportable Asset is moving.
    public Enums.ConveyorBeltNodeType currentConveyorBeltNodeType;          // The current conveyor belt node type.
    public Nodes.ConveyorBeltNode[] currentNodePath;                        // Transportable Asset's current path represented by node positions.
    public Vector2[] currentVector2Path;                                    // Transportable Asset's current path represented by vector2.

    public Vector3 positioningTransformRotation;                            // The angle the Transportable Asset has to turn after finishing a path.

    public int targetIndex;                                                 // The index of the target node.

    public TransportableAssetModel() { }

    /// <summary>
    /// This method is used for initialising default values.
    /// </summary>
    protected void Initialize()
    {
        // A deserialized asset keeps its loaded thoughts, reference IDs and action list.
        if (!this.spawnedFromSerializer)
        {
            thoughts = new LinkedList<Thought>();

            destinationObjectReferenceID = string.Empty;
            checkInDeskReferenceID = string.Empty;
            cargoBayReferenceID = string.Empty;
            cargoClaimAreaReferenceID = string.Empty;
            
            currentActionDescriptionList = new List<Enums.TransportableAssetAction>();

            isOverground = true;
        }
        // These two lines run on both paths, so a loaded asset always ends with 2.5 and 0.05,
        // whatever was saved.
        movementSpeed = 2.5f;
        acceptedTargetDistance = 0.05f;

        // The base defaults are applied after this model's own.
        base.Initialize();
    }

    /// <summary>
    /// This method is responsible for resetting the <see cref="TransportableAssetModel"/> back to its initial value.
    /// Used for ObjectPooling and at the start of the game.
    /// </summary>
    protected void ResetTransportableAssetModel()
    {
        hasBeenCheckedIn = false;

        isInConveyorBeltSystem = false;
        hasEnteredConveyorBeltSystem = false;
        hasBeenScanned = false;
        hasBeenRevokedFromFlight = false;
        isInCargoBay = false;
        hasArrivedToCargoClaimArea = false;

        // A reset asset targets CargoBay, not an unspecified type.
        currentTargetObjectType = Enums.TransportableAssetTargetObjectType.CargoBay;

        checkInDeskReferenceID = string.Empty;
        securityStationReferenceID = string.Empty;
        cargoBayReferenceID = string.Empty;
        cargoClaimAreaReferenceID = string.Empty;
        
        // Clear needs the list to exist, so Initialize or deserialization must have run before any
        // reset.
        currentActionDescriptionList.Clear();

        pathValidated = false;
        pathFound = false;

        hasBeenDiverted = false;

        // This is false after a reset, while a fresh Initialize sets it true.
        isOverground = false;
        isMoving = false;
        currentConveyorBeltNodeType = Enums.ConveyorBeltNodeType.Unspecified;
        // The paths are nulled rather than emptied, and targetIndex 0 starts the next path at its
        // first element.
        currentNodePath = null;
        currentVector2Path = null;
        positioningTransformRotation = Vector3.zero;
        targetIndex = 0;

        // thoughts and currentThought are not touched here and survive a reset. The base reset
        // runs last.
        this.ResetAssetModel();
    }
}
