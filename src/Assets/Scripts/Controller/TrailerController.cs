/*
 * Controls one pooled trailer that can pull a chain of further trailers, each linked to the next
 * through a reference ID stored in its TrailerModel. Initialize creates or keeps the model and
 * caches named child transforms for the inventory, the hitch and the loading points. Launch
 * activates the trailer and sets its sprite materials, and Reset drops the cached state so the
 * object can be pooled. Movement, counting, loading, unloading, clearing and material updates walk
 * the chain recursively: each trailer handles its own part, then resolves its child through
 * TrafficController by ID and passes the call on. Assets fill one trailer up to maxNbrOfObjects
 * before moving to the next, and unloading takes the last-loaded asset first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TrailerController : MonoBehaviour, IPoolableObject, IGameWorldClickHandler {
    protected TrailerModel model;

    public TrailerModel TrailerModel
    {
        get
        {
            return GetModel<TrailerModel>();
        }
    }

    public Enums.ObjectPoolType ObjectPoolType
    {
        get
        {
            // Returns BaggageCart for every instance, whatever trailerType the model holds.
            return Enums.ObjectPoolType.BaggageCart;
        }
    }

    BoundaryHandler boundary;

    SpriteRenderer[] allSprites;

    public Transform inventoryTransform;
    Transform attachmentPointsTransform;
    Transform endAttachmentPoint;
    Transform endRotationPoint;
    Transform loadingInteractionPoints;
    Transform loadingPoint;
    Transform unloadingPoint;
    List<Transform> loadingPoints;

    /// <summary>
    /// Cached child in the chain, refreshed from attachedChildTrailerReferenceID by
    /// SetCurrentAttachedTrailer. It can be null even while the model's hasAttachedChildTrailer is
    /// true.
    /// </summary>
    TrailerController currentAttachedTrailer;
    AssetController tempAsset;
    PlaceableObject tempCollidingObject;
    Transform tempTransform;
    /// <summary>
    /// Scratch list that ClearTrailer fills and empties on each call.
    /// </summary>
    List<Transform> tempLoadedObjectTransforms;

    public string referenceIDReference;
    /// <summary>
    /// After each load or unload this is assigned the model's own list object, not a copy, so it
    /// shows the live cargo IDs.
    /// </summary>
    public List<string> currentlyLoadedObjectReferenceIDsReferenceList;

    public virtual void Initialize()
    {
        // A model set earlier by RestoreTrailerFromSerialization is kept; a new one is only
        // created when none exists.
        if (model == null)
        {
            model = new TrailerModel();
        }

        // When the model carries spawnedFromSerializer, this keeps its referenceID and cargo list,
        // so a restored trailer keeps its identity and its links.
        model.Initialize();

        boundary = transform.Find("Boundary").GetComponent<BoundaryHandler>();
        referenceIDReference = model.referenceID;

        //Initialize attachment points
        if ((UnityEngine.Object)transform == (UnityEngine.Object)null)
        {
            print("null");
        }

        if ((UnityEngine.Object)transform.Find("Inventory") == (UnityEngine.Object)null)
        {
            print("NULL! " + model.referenceID);
        }
        if ((UnityEngine.Object)transform.Find("Inventory").transform == (UnityEngine.Object)null)
        {
            print("balubla");
        }

        // Each named child must exist under the prefab, because every Find result is dereferenced
        // at once.
        inventoryTransform = transform.Find("Inventory").transform;
        attachmentPointsTransform = transform.Find("AttachmentPoints").transform;
        endAttachmentPoint = attachmentPointsTransform.Find("EndAttachmentPoint").transform;
        endRotationPoint = attachmentPointsTransform.Find("EndRotationPoint").transform;
        loadingInteractionPoints = attachmentPointsTransform.Find("LoadingInteractionPoints").transform;
        loadingPoint = loadingInteractionPoints.Find("LoadingPoint").transform;
        unloadingPoint = loadingInteractionPoints.Find("UnloadingPoint").transform;

        loadingPoints = new List<Transform>();

        // loadingPoints follows the child order of LoadingPoints, and GetNextLoadingPoint cycles
        // through them in that order.
        for (int i = 0; i < loadingInteractionPoints.Find("LoadingPoints").childCount; i++)
        {
            loadingPoints.Add(loadingInteractionPoints.Find("LoadingPoints").GetChild(i).transform);
        }

        // Only created here; Reset keeps it, so ClearTrailer relies on Initialize having run.
        tempLoadedObjectTransforms = new List<Transform>();
    }

    public virtual void Launch()
    {
        gameObject.SetActive(true);
        // allSprites must be filled before UpdateSpriteMaterials loops over it. Passing false
        // restyles only this trailer, not its children.
        GetAllSpritesInObject();
        UpdateSpriteMaterials(false);

        // isParked may come from a restored model. Park passes the flag only to a child already
        // cached in currentAttachedTrailer.
        if (TrailerModel.isParked)
        {
            Park();
        }
    }

    /// <summary>
    /// Empties the model and drops the cached transforms and the child reference, but keeps
    /// inventoryTransform and the scratch list. Initialize has to run again before the trailer is
    /// used.
    /// </summary>
    public virtual void Reset()
    {
        TrailerModel.ResetTrailerModel();
        allSprites = new SpriteRenderer[0];

        attachmentPointsTransform = null;
        endAttachmentPoint = null;
        endRotationPoint = null;
        loadingInteractionPoints = null;
        loadingPoint = null;
        unloadingPoint = null;
        loadingPoints.Clear();

        currentAttachedTrailer = null;
        tempAsset = null;
        tempCollidingObject = null;

        currentlyLoadedObjectReferenceIDsReferenceList.Clear();
    }

    /// <summary>
    /// When the model is missing or of another type, this logs an error and still returns model as
    /// T, which is null in both cases.
    /// </summary>
    public T GetModel<T>() where T : TrailerModel
    {
        if (model == null)
        {
            Debug.LogError("Model for " + gameObject.name + " has not been initialized!");
        }
        else if ((model as T) == null)
        {
            Debug.LogError("An incorrect type (" + typeof(T).ToString() + ") for " + gameObject.name + " was entered!");
        }
        return model as T;
    }


    #region Serialization
    public void RestoreTrailerFromSerialization(TrailerModel trailerModel)
    {
        // Replaces the whole model and then moves the object to the saved pose. A model saved
        // after SetTrailerForSerialization has spawnedFromSerializer set, so a later Initialize
        // keeps its ID and cargo.
        model = trailerModel;

        transform.position = GetModel<TrailerModel>().position;
        transform.rotation = GetModel<TrailerModel>().rotation;
    }

    public void SetTrailerForSerialization()
    {
        GetModel<TrailerModel>().spawnedFromSerializer = true;

        GetModel<TrailerModel>().position = transform.position;
        GetModel<TrailerModel>().rotation = transform.rotation;
    }
    #endregion

    #region Trailer control
    /// <summary>
    /// Unity overloads == for its objects, so this turns false once the component has been
    /// destroyed, even while the C# reference still exists.
    /// </summary>
    public bool DoesGameObjectExist()
    {
        return this != null;
    }

    public GameWorldClickData GetGameWorldClickData()
    {
        return new GameWorldClickData(transform.position, GetModel<TrailerModel>().trailerHitboxes);
    }

    public void NotifyMovement(Vector3 position, Transform rotationPoint, float currentSpeed)
    {
        // Each link scales the speed: a caller speed of 8 moves this trailer at 10 and rotates it
        // at 2.8. It then passes 9 to its child, which moves at 11.25.
        MovementController.Move(transform, position, currentSpeed * 1.25f);
        MovementController.RotateTowards(transform, rotationPoint.position, currentSpeed * 0.35f);

        if (GetModel<TrailerModel>().hasAttachedChildTrailer)
        {
            // The child is resolved by ID only when it is not cached yet; after that the cached
            // reference is reused.
            if (currentAttachedTrailer == null)
            {
                SetCurrentAttachedTrailer();
            }


            currentAttachedTrailer.NotifyMovement(endAttachmentPoint.position, endRotationPoint, currentSpeed * 1.125f);
        }

    }

    public void Park()
    {
        TrailerModel.isParked = true;

        if (currentAttachedTrailer != null)
        {
            currentAttachedTrailer.Park();
        }
    }

    public void Unpark()
    {
        TrailerModel.isParked = false;

        if (currentAttachedTrailer != null)
        {
            currentAttachedTrailer.Unpark();
        }

        // Refreshes the sprite list, including inactive children, after unparking.
        allSprites = GetComponentsInChildren<SpriteRenderer>(true);
    }

    /// <summary>
    /// Recursive: each call spawns one baggage cart, links parent and child both ways by reference
    /// ID, places the child at the hitch, then asks the child to attach the rest. Passing 3 adds
    /// three trailers behind this one; passing 0 or less does nothing.
    /// </summary>
    public void AttachTrailer(int nbrOfTrailersToAttach)
    {
        if (nbrOfTrailersToAttach > 0)
        {
            currentAttachedTrailer = Singleton<TrafficController>.Instance.SpawnTrailer(Enums.TrailerType.BaggageCart);
            GetModel<TrailerModel>().attachedChildTrailerReferenceID = currentAttachedTrailer.GetModel<TrailerModel>().referenceID;
            GetModel<TrailerModel>().hasAttachedChildTrailer = true;
            currentAttachedTrailer.GetModel<TrailerModel>().connectionType = Enums.TrailerConnectionType.Trailer;
            currentAttachedTrailer.GetModel<TrailerModel>().parentObjectReferenceID = GetModel<TrailerModel>().referenceID;
            currentAttachedTrailer.transform.position = endAttachmentPoint.position;
            nbrOfTrailersToAttach--;

            if (nbrOfTrailersToAttach > 0)
            {
                currentAttachedTrailer.AttachTrailer(nbrOfTrailersToAttach);
            }
        }
    }

    /// <summary>
    /// Looks up the parent by parentObjectReferenceID, as a vehicle or a trailer depending on
    /// connectionType, and has it cache this trailer again as its attachment.
    /// </summary>
    public void ReattachTrailer()
    {
        if (GetModel<TrailerModel>().connectionType == Enums.TrailerConnectionType.Vehicle)
        {
            Singleton<TrafficController>.Instance.GetVehicleByReferenceID<VehicleController>(GetModel<TrailerModel>().parentObjectReferenceID).GetComponent<ServiceVehicleController>().ReattachTrailer(this);
        }
        else if (GetModel<TrailerModel>().connectionType == Enums.TrailerConnectionType.Trailer)
        {
            Singleton<TrafficController>.Instance.GetTrailerByReferenceID<TrailerController>(GetModel<TrailerModel>().parentObjectReferenceID).ReattachTrailer(this);
        }
    }

    /// <summary>
    /// Removes the chain from the tail forward: the child first removes its own child, then it is
    /// taken off the TrafficController list and returned to the pool, and only then is the link
    /// cleared here.
    /// </summary>
    public void RemoveAttachedTrailer()
    {
        if (GetModel<TrailerModel>().hasAttachedChildTrailer)
        {
            SetCurrentAttachedTrailer();

            if (currentAttachedTrailer != null)
            {
                currentAttachedTrailer.RemoveAttachedTrailer();
                Singleton<TrafficController>.Instance.RemoveTrailerFromList(currentAttachedTrailer);
                ObjectPoolController.Instance.RestoreObjectToPool(currentAttachedTrailer.gameObject);

                GetModel<TrailerModel>().attachedChildTrailerReferenceID = string.Empty;
                GetModel<TrailerModel>().hasAttachedChildTrailer = false;
                currentAttachedTrailer = null;
            }
        }
    }

    /// <summary>
    /// Sets only the cached reference and the position; the model's child ID and
    /// hasAttachedChildTrailer stay as they are.
    /// </summary>
    public void ReattachTrailer(TrailerController trailer)
    {
        currentAttachedTrailer = trailer;
        currentAttachedTrailer.transform.position = endAttachmentPoint.position;
    }

    /// <summary>
    /// Counts the trailers from this one to the end of the chain. Called with 0 on a chain of
    /// three, it returns 3. If a child ID cannot be resolved, the whole result is 0.
    /// </summary>
    public int GetNbrOfAttachedTrailers(int inputValue)
    {
        inputValue++;

        if (GetModel<TrailerModel>().hasAttachedChildTrailer)
        {
            SetCurrentAttachedTrailer();

            if (currentAttachedTrailer != null)
            {
                return currentAttachedTrailer.GetNbrOfAttachedTrailers(inputValue);
            }
            else
            {
                return 0;
            }
        }
        else
        {
            return inputValue;
        }
    }

    /// <summary>
    /// Adds up the loaded asset counts down the chain; as in GetNbrOfAttachedTrailers, an
    /// unresolved child makes the result 0.
    /// </summary>
    public int GetNbrOfHauledAssets(int inputValue)
    {
        inputValue += TrailerModel.currentlyLoadedObjectReferenceIDs.Count;

        if (GetModel<TrailerModel>().hasAttachedChildTrailer)
        {
            SetCurrentAttachedTrailer();

            if (currentAttachedTrailer != null)
            {
                return currentAttachedTrailer.GetNbrOfHauledAssets(inputValue);
            }
            else
            {
                return 0;
            }
        }
        else
        {
            return inputValue;
        }
    }

    public bool IsHaulingCargo()
    {
        if (TrailerModel.currentlyLoadedObjectReferenceIDs.Count > 0)
        {
            return true;
        }
        else if (TrailerModel.hasAttachedChildTrailer)
        {
            SetCurrentAttachedTrailer();

            if (currentAttachedTrailer != null)
            {
                return currentAttachedTrailer.IsHaulingCargo();
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    public bool LoadingPossible() //If it returns false, the next trailer in chain should be tried
    {
        // With the capacity of 40 set by TrailerModel.Initialize, this is true for 0 to 39 loaded
        // assets and false at 40.
        if (GetModel<TrailerModel>().currentlyLoadedObjectReferenceIDs.Count < GetModel<TrailerModel>().maxNbrOfObjects)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Loads here when there is room; otherwise it passes the asset to the child. It returns false
    /// only when the child ID cannot be resolved.
    /// </summary>
    public bool AttemptLoadAsset(AssetController asset)
    {
        if (LoadingPossible())
        {
            LoadAsset(asset);
            currentlyLoadedObjectReferenceIDsReferenceList = GetModel<TrailerModel>().currentlyLoadedObjectReferenceIDs;
            return true;
        }
        else if (GetModel<TrailerModel>().hasAttachedChildTrailer)
        {
            SetCurrentAttachedTrailer();

            if (currentAttachedTrailer != null)
            {
                return currentAttachedTrailer.AttemptLoadAsset(asset);
            }
            else
            {
                //Can't load, reached terminus
                return false;
            }
        }
        else
        {
            // With no child to pass to, the asset is loaded here even past maxNbrOfObjects, so the
            // call returns true whenever the chain ends at this trailer.
            LoadAsset(asset);
            currentlyLoadedObjectReferenceIDsReferenceList = GetModel<TrailerModel>().currentlyLoadedObjectReferenceIDs;
            return true;
        }
    }

    public bool UnloadingPossible() //If it returns false, the next trailer in chain should be tried
    {
        if (GetModel<TrailerModel>().currentlyLoadedObjectReferenceIDs.Count > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public AssetController AttemptUnloadAsset()
    {
        // tempAsset is a field shared with UnloadAsset. Setting it to null first makes an empty
        // chain return null rather than an earlier asset.
        tempAsset = null;
        // This trailer is emptied before its child is touched, so unloading works from the front
        // of the chain backward.
        if (UnloadingPossible())
        {
            tempAsset = UnloadAsset();
            currentlyLoadedObjectReferenceIDsReferenceList = GetModel<TrailerModel>().currentlyLoadedObjectReferenceIDs;
        }
        else if (GetModel<TrailerModel>().hasAttachedChildTrailer)
        {
            SetCurrentAttachedTrailer();

            if (currentAttachedTrailer != null)
            {
                tempAsset = currentAttachedTrailer.AttemptUnloadAsset();
            }
        }

        return tempAsset;
    }

    private void LoadAsset(AssetController asset)
    {
        // Spreads assets across the loading points in turn.
        tempTransform = GetNextLoadingPoint();

        asset.transform.position = tempTransform.position;
        asset.transform.eulerAngles = new Vector3(0, 0, tempTransform.eulerAngles.z + Utils.RandomRangeI(-5f, 5f));
        asset.SetHoldingParentReferenceID(GetModel<TrailerModel>().referenceID);
        asset.SetParentTransform();
        asset.AssetModel.isOnTrailer = true;
        asset.SetAssetGraphics();

        // New IDs go at the end of the list, and UnloadAsset takes the last one, so unloading is
        // last in, first out.
        GetModel<TrailerModel>().currentlyLoadedObjectReferenceIDs.Add(asset.GetAssetReferenceID());
    }

    private AssetController UnloadAsset()
    {
        // If AirportController finds no asset for the last ID, null is returned and that ID stays
        // in the list.
        tempAsset = Singleton<AirportController>.Instance.GetAssetByReferenceID(GetModel<TrailerModel>().currentlyLoadedObjectReferenceIDs[GetModel<TrailerModel>().currentlyLoadedObjectReferenceIDs.Count - 1]);

        if (tempAsset != null)
        {
            tempAsset.GetModel<AssetModel>().isBeingHandled = true;
            tempAsset.GetModel<AssetModel>().isOnTrailer = false;

            GetModel<TrailerModel>().currentlyLoadedObjectReferenceIDs.Remove(tempAsset.GetAssetReferenceID());
        }

        return tempAsset;
    }

    /// <summary>
    /// The counter is 1-based and stored in the model. With 4 points it runs 1, 2, 3, 4, 1, and so
    /// on, and the index is counter minus 1; from 0 after Initialize, the first call returns point
    /// 0.
    /// </summary>
    private Transform GetNextLoadingPoint()
    {
        TrailerModel.loadingCycleCounter++;

        if (TrailerModel.loadingCycleCounter > loadingPoints.Count)
        {
            TrailerModel.loadingCycleCounter = 1;
        }

        return loadingPoints[TrailerModel.loadingCycleCounter - 1];
    }

    public Transform GetPresumptiveTransferPosition(Enums.TransitDirection transitDirection)
    {
        // Capacity is checked with LoadingPossible in both directions, so the result is the first
        // trailer in the chain that still has room, and null when none has.
        if (LoadingPossible())
        {
            switch (transitDirection)
            {
                case Enums.TransitDirection.Unloading:
                    return unloadingPoint;

                case Enums.TransitDirection.Loading:
                    return loadingPoint;

                default:
                    return transform;
            }
        }
        else if (GetModel<TrailerModel>().hasAttachedChildTrailer)
        {
            SetCurrentAttachedTrailer();

            if (currentAttachedTrailer != null)
            {
                return currentAttachedTrailer.GetPresumptiveTransferPosition(transitDirection);
            }
            else
            {
                //Hypothetical reached end of chain, this should/could be harnessed by the calling controller as an indicator that the iteration has reached its end
                return null;
            }
        }
        else
        {
            //Hypothetical reached end of chain, this should/could be harnessed by the calling controller as an indicator that the iteration has reached its end
            return null;
        }
    }
    #endregion

    /// <summary>
    /// Inventory children are copied to a list first because SetParent moves each one out of
    /// inventoryTransform, which would shift the child indexes during a single loop.
    /// </summary>
    public void ClearTrailer()
    {
        tempLoadedObjectTransforms.Clear();

        for (int i = 0; i < inventoryTransform.childCount; i++)
        {
            tempLoadedObjectTransforms.Add(inventoryTransform.GetChild(i).GetComponent<Transform>());
        }

        for (int i = 0; i < tempLoadedObjectTransforms.Count; i++)
        {
            // Each loaded object is deactivated, moved under the generic asset folder and set to
            // the origin; then the IDs are cleared and the child trailer is cleared in turn.
            tempLoadedObjectTransforms[i].gameObject.SetActive(false);
            tempLoadedObjectTransforms[i].SetParent(FolderController.Instance.genericAssetFolder);
            tempLoadedObjectTransforms[i].position = new Vector3(0, 0, 0);
        }

        TrailerModel.currentlyLoadedObjectReferenceIDs.Clear();
        tempLoadedObjectTransforms.Clear();

        if (GetModel<TrailerModel>().hasAttachedChildTrailer)
        {
            SetCurrentAttachedTrailer();

            if (currentAttachedTrailer != null)
            {
                currentAttachedTrailer.ClearTrailer();
            }
        }
    }

    /// <summary>
    /// Looks the child up by ID on every call; the result is null when no trailer with that ID is
    /// found.
    /// </summary>
    private void SetCurrentAttachedTrailer()
    {
        currentAttachedTrailer = Singleton<TrafficController>.Instance.GetTrailerByReferenceID<TrailerController>(GetModel<TrailerModel>().attachedChildTrailerReferenceID);
    }

    /// <summary>
    /// Counts as inside when a terminal foundation at this position is either built or being
    /// deconstructed.
    /// </summary>
    private bool IsInside()
    {
        tempCollidingObject = Singleton<GridController>.Instance.GetStructureByTypeFromPosition<PlaceableTerminal>(transform.position, Enums.StructureType.TerminalFoundation);

        if (tempCollidingObject != null)
        {
            if (tempCollidingObject.isBuilt)
            {
                return true;
            }
            else if (tempCollidingObject.deconstructionInProgress)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// The non-lit material is used inside and the diffuse one outside. The call only goes down the
    /// chain when calledFromParentAttachmentObject is true.
    /// </summary>
    public void UpdateSpriteMaterials(bool calledFromParentAttachmentObject)
    {
        Material material;

        if (IsInside())
        {
            material = Singleton<DataPlaceholder>.Instance.nonLitMateral;
        }
        else
        {
            material = Singleton<DataPlaceholder>.Instance.generalDiffuseMaterial;
        }


        for (int i = 0; i < allSprites.Length; i++)
        {
            allSprites[i].material = material;
        }

        if (model.hasAttachedChildTrailer && calledFromParentAttachmentObject)
        {
            SetCurrentAttachedTrailer();

            if (currentAttachedTrailer != null)
            {
                currentAttachedTrailer.UpdateSpriteMaterials(true);
            }

        }
    }

    /// <summary>
    /// The true argument includes sprites on inactive children.
    /// </summary>
    protected void GetAllSpritesInObject()
    {
        allSprites = GetComponentsInChildren<SpriteRenderer>(true);
    }
}
