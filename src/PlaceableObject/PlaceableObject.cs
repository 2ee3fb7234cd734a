/*
 * Base behaviour for an object placed on the grid. It moves through placement (ChangeToPlaced),
 * construction (ConstructObject adding energy, then ChangeToBuilt) and removal (Remove),
 * registering with the building, selection, grid, traffic and light controllers along the way and
 * unregistering from them again. Condition and cleanliness pass through Utils.Clamp with bounds 0
 * and 1; UseObject, RepairObject and CleanObject change them and then resync the broken flag,
 * activation and the pooled damage and filth tiles drawn over the sprite. Awake must run first: it
 * finds child transforms such as Sprite, Overlay, Particles and Lights by name and creates the
 * collections the other methods use. Loading goes through SetObjectFromSerializer, which restores
 * saved state and then replays activation and visuals.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class PlaceableObject : MonoBehaviour, ISubjectOnPlaced, ISubjectOnBuild, IPoolableObject, IGameWorldClickHandler, IRemovableObject, INameableObject
{
    [Space]
    [Header("--- Placeable Object ---")]
    [SerializeField]
    protected string referenceID = string.Empty;

    /// <summary>
    /// position and rotation are filled only by SetPositionAndRotation; nothing else in this class
    /// keeps them in step with the transform.
    /// </summary>
    [HideInInspector]
    public Vector3 position;
    [HideInInspector]
    public Quaternion rotation;
    [HideInInspector]
    public Transform spriteTransform;
    [HideInInspector]
    public OverlayHandler overlay;
    [HideInInspector]
    public Transform objectFolder;
    [HideInInspector]
    public BoundaryHandler boundary;

    public string objectName;
    [TextArea]
    public string objectDescription;
    public bool hasVariations;

    [Header("--- Object Information ---")]
    public Enums.ObjectType objectType;
    public Enums.PlacementType placementType;
    public float objectCost;
    public float operationsCost;
    public bool spawnFromSerializable;
    /// <summary>
    /// Fixed objects count as built when placed, are never nameable, notify build observers in
    /// Start and never set PlacementController.performedBuild.
    /// </summary>
    public bool isFixedObject;
    public bool isPlaced;
    public bool isActivated;
    /// <summary>
    /// Remembers the requested on state. ToggleActivation leaves it unchanged while broken, so
    /// UpdateObjectFunctionality can switch the object back on once it is repaired; isActivated
    /// tracks the current state.
    /// </summary>
    public bool shouldBeActivated;
    public bool isOperated;
    public bool isNotPlacedByPlayer;
    public bool affectsPassengerGrid;
    public bool affectsRoadNodes;
    public bool placementInProgress;
    public bool isPoolable;
    public bool isInside;

    [Space]
    public Vector2 objectGridSize;
    /// <summary>
    /// Swapped x for y by the rotation methods so it follows the rotated footprint.
    /// </summary>
    public Vector2 snapOffset;
    public float snapSize = 10;

    // The area size e.g. x and y multiplied
    private int objectAreaSize;

    // --- INTERACTION VARS
    [Space]
    [Header("--- Interaction Variables ---")]
    public bool shouldAnnounce;

    [Space]
    public bool hasOverlaySprite;
    public bool isClickable;
    public bool isNotNameable;
    public Enums.ObjectPoolType objectPoolType;

    [Space]
    public bool isColorable;
    public SpriteRenderer[] colorableSprites;

    [Space]
    public bool hasAdjustableObjects;
    /// <summary>
    /// Both ranges are forced into bounds on each enabling call of EnableDisableAdjustableObjects:
    /// negatives become 0 and a rotation range above 360 becomes 360.
    /// </summary>
    public float adjustmentPositionRange;
    public float adjustmentRotationRange;
    public Transform[] adjustableTransforms;

    // Used to adjust the shadows
    private ShadowRotator[] shadows;

    // --- JOB TASK VARS
    [Space]
    [Header("--- Job Tasks ---")]
    public bool hasCreatedJobTasks;
    /// <summary>
    /// Restored from save in SetObjectFromSerializer. For job task objects there are fallbacks,
    /// first to the job task controller's completion time and then to the current continuous time.
    /// </summary>
    private DateTime timeToRegenerateJobTasks;

    /// <summary>
    /// This is how many employees are stationed at this job
    /// </summary>
    public int nbrOfStationedEmployees;

    // --- EFFECTS VARS
    [Space]
    [Header("--- Effects ---")]
    public bool hasParticles;
    public bool hasAnimators;
    public bool hasAudio;
    public bool hasLights;
    [HideInInspector]
    public bool hasEffects;

    // --- CONSTRUCTION
    [Space]
    [Header("--- Construction ---")]
    public bool isBuilt;
    public bool hasBeenBuilt;
    public bool constructionInProgress;
    public bool deconstructionInProgress;
    public int nbrOfContractorsPossible;
    /// <summary>
    /// Divisor for GetConstructionCompletionPercentage. Awake raises 0 to 1, and ChangeToBuilt
    /// copies this value into constructionEnergyAdded so a built object reads as complete.
    /// </summary>
    public int constructionEnergyRequired;
    /// <summary>
    /// When set, the sprite is hidden while construction or deconstruction is in progress and is
    /// shown again in ChangeToBuilt.
    /// </summary>
    public bool shouldToggleSprite;
    /// <summary>
    /// Skips the material update only in ChangeToPlaced; ChangeToBuilt and SetObjectFromSerializer
    /// update materials regardless of this flag.
    /// </summary>
    public bool ignoreSpriteMaterialUpdate;
    [HideInInspector]
    public float constructionEnergyAdded;

    //------------- INTERACTION VARIABLES
    [Space]
    [Header("--- Interaction ---")]
    public float conditionReductionRate;
    public float cleanlinessReductionRate;
    [Space]
    public float condition;
    /// <summary>
    /// Set when condition reaches 0 and held true while isBeingRepaired is set, so a partly
    /// repaired object stays broken until RepairObject brings condition to 1.
    /// </summary>
    public bool isBroken;
    public bool isBeingRepaired;
    public float cleanliness;

    // ------ EFFECTS REFERENCES
    [HideInInspector]
    public Transform particlesTransform;
    [HideInInspector]
    public Transform animatorsTransform;
    [HideInInspector]
    public Transform audioTransform;
    [HideInInspector]
    public Transform lightsTransform;

    // Controls list for updating colors if with material
    protected List<PlaceableObject> collidingObjects;

    //------------- OBSERVERS
    List<IObserverOnPlaced> observerList;
    List<IObserverOnBuild> observerOnBuildList;

    //------------- FILTH TILES
    List<SpriteRenderer> filthTiles;
    /// <summary>
    /// Pooled sprites drawn over the object, damage tiles for low condition and filthTiles for low
    /// cleanliness. tilesToRemove is scratch for removing from either list in two passes, and
    /// tempTile holds the tile being set up.
    /// </summary>
    List<SpriteRenderer> damageTiles;
    GameObject tempTile;
    List<SpriteRenderer> tilesToRemove;

    // ------------ COST DATA
    private Vector2 startCorner;
    private Vector2 endCorner;
    /// <summary>
    /// Scratch values reused by the area helpers below. Each call overwrites them, so a subclass
    /// reading them must do so straight after the call that filled them.
    /// </summary>
    protected Vector3[] vectorArray;
    protected Vector2 alteredStartPos;
    protected Vector2 alteredEndPos;
    private Vector2 startPosition;
    private Vector2 endPosition;
    private Vector2 tempPosition;
    private List<Vector2> tempPositions;
    private Vector2[] tempPositionsArray;
    private Vector2 tempSize;

    // ------ COMPONENTS
    protected GameObject announcer;

    // ------ PROPERTIES -------

    public virtual string ObjectName
    {
        set
        {
            objectName = value;
        }

        get
        {
            return objectName;
        }
    }

    /// <summary>
    /// Fixed objects are never nameable, whatever isNotNameable says.
    /// </summary>
    public bool IsNameable
    {
        get
        {
            if (isFixedObject)
            {
                return false;
            }

            return !isNotNameable;
        }
    }

    public virtual float ObjectCost
    {
        get
        {
            return objectCost;
        }

        private set
        {
            objectCost = value;
        }
    }

    public virtual float OperationsCost
    {
        get
        {
            return operationsCost;
        }
    }

    public DateTime TimeToRegenerateJobTasks
    {
        get
        {
            return timeToRegenerateJobTasks;
        }

        set
        {
            timeToRegenerateJobTasks = value;
        }
    }

    /// <summary>
    /// The condition and cleanliness setters both pass the value through Utils.Clamp with 0 and 1
    /// as bounds. RepairObject's comparison with 1 and the 0.5 filth threshold both work on that 0
    /// to 1 scale.
    /// </summary>
    public float Condition
    {
        set
        {
            condition = Utils.Clamp(value, 0f, 1f);
        }

        get
        {
            return condition;
        }
    }

    public float Cleanliness
    {
        set
        {
            cleanliness = Utils.Clamp(value, 0f, 1f);
        }

        get
        {
            return cleanliness;
        }
    }

    public virtual float ConditionReductionRate
    {
        get
        {
            return conditionReductionRate;
        }
    }

    public virtual float CleanlinessReductionRate
    {
        get
        {
            return cleanlinessReductionRate;
        }
    }

    /// <summary>
    /// Defaults to dust. Subclasses can override this to change which filth tile AirportController
    /// hands out in UpdateCleanlinessVisualization.
    /// </summary>
    public virtual Enums.FilthTileType ObjectFilthTileType
    {
        get
        {
            return Enums.FilthTileType.Dust;
        }
    }

    public virtual Transform Transform
    {
        get
        {
            return transform;
        }
    }

    // Use this for initialization
    protected virtual void Awake()
    {
        // Gathers child references, silences effects, adjustable objects and shadows until
        // placement, and builds the collections. Later methods assume all of this has already run.
        boundary = GetComponentInChildren<BoundaryHandler>();

        if (boundary == null)
        {
            Debug.Log("Boundary returned null");
        }

        // If the gameobject doesn't have a reference already and hasn't been built, create a new one. If buit, it doesn't matter as the references won't be saved
        if (!spawnFromSerializable || referenceID.Equals(string.Empty))
        {
            referenceID = Guid.NewGuid().ToString();
        }

        if (transform.Find("Sprite") != null)
        {
            spriteTransform = transform.Find("Sprite").transform;
        }

        if (hasOverlaySprite)
        {
            // When hasOverlaySprite is set, an Overlay child carrying an OverlayHandler must
            // exist, or this line throws.
            overlay = transform.Find("Overlay").GetComponent<OverlayHandler>();
            Utils.AttemptEnableDisableGameObject(overlay.gameObject, true);
        }

        if (hasParticles)
        {
            particlesTransform = transform.Find("Particles");
        }

        if (hasAnimators)
        {
            // Animators are searched under the Sprite child, so an object with hasAnimators also
            // needs a Sprite child.
            animatorsTransform = spriteTransform.Find("Animators");
        }

        if (hasAudio)
        {
            audioTransform = transform.Find("Audio");
        }

        if (hasLights)
        {
            lightsTransform = transform.Find("Lights");
        }

        if (hasParticles || hasAnimators || hasAudio || hasLights)
        {
            hasEffects = true;
        }

        // hasEffects must be computed before this block. All effects start off, then lights are
        // switched on again when LightController reports that outside lights should be on. When
        // isBuilt is false at this point, EnableDisableLights toggles the light GameObjects
        // directly rather than going through LightController.
        if (hasEffects)
        {
            EnableDisableAllEffects(false);

            if (hasLights && LightController.Instance.OutsideLightsShouldBeTurnedOn())
            {
                EnableDisableLights(true);
            }
        }

        if (hasAdjustableObjects)
        {
            EnableDisableAdjustableObjects(false);
        }

        // Inactive children are included, so shadows disabled in the prefab are still found and
        // toggled later.
        shadows = GetComponentsInChildren<ShadowRotator>(true);

        if (shadows.Length > 0)
        {
            EnableDisableShadows(false);
        }

        // These collections are created after the effect and shadow calls above, which do not use
        // them. SubscribeToPlaced and SubscribeToBuild also create the observer lists themselves
        // if a subscriber arrives before Awake.
        observerList = new List<IObserverOnPlaced>();
        observerOnBuildList = new List<IObserverOnBuild>();
        collidingObjects = new List<PlaceableObject>();
        filthTiles = new List<SpriteRenderer>();
        damageTiles = new List<SpriteRenderer>();
        tilesToRemove = new List<SpriteRenderer>();
        tempPositions = new List<Vector2>();
        tempPositionsArray = new Vector2[2];
        nbrOfStationedEmployees = 1;
        constructionEnergyAdded = 0;
        // Every new object starts at full condition and cleanliness. objectAreaSize is fixed here
        // from the unrotated grid size, so a 3 by 2 object allows at most 6 damage or filth tiles.
        Condition = 1.0f;
        Cleanliness = 1.0f;
        objectAreaSize = (int)(objectGridSize.x * objectGridSize.y);

        // Make sure there's no divide by 0
        if (constructionEnergyRequired == 0)
        {
            constructionEnergyRequired = 1;
        }
    }

    protected virtual void Start()
    {
        // Objects loaded as built, and fixed objects, skip ChangeToBuilt, so their build observers
        // are told here instead. SetObjectFromSerializer also notifies when isBuilt, so a loaded
        // built object can notify once from each of the two calls.
        if ((spawnFromSerializable && isBuilt) || isFixedObject)
        {
            NotifyObserversOnBuild();
        }
    }

    // ------ INTERFACE -------

    public void Initialize()
    {

    }

    public void Launch()
    {

    }

    // Can be overriden if the inheriting script has pooled things
    public virtual void Reset()
    {
        // Pool reset only removes this object from BuildingController's object list; grid,
        // selection and observer registrations are left as they are.
        BuildingController.Instance.RemoveFromObjectList(this);
    }

    // ------ INTERFACE -------

    // New to conform with IPoolable object interface
    public Enums.ObjectPoolType ObjectPoolType
    {
        get
        {
            return objectPoolType;
        }
    }

    /// <summary>
    /// Duplicate subscriptions are ignored, so each observer is notified at most once per
    /// NotifyObserversOnPlaced call.
    /// </summary>
    public void SubscribeToPlaced(IObserverOnPlaced observer)
    {
        if (observerList == null)
        {
            observerList = new List<IObserverOnPlaced>();
        }

        if (!observerList.Contains(observer))
        {
            observerList.Add(observer);
        }
    }

    // This function is used to notify all the observers about the change. There is no need to pass the information java style in this callback reg, as C# is not java
    public void NotifyObserversOnPlaced()
    {
        // Unlike the subscribe methods, this assumes Awake has already created the list.
        observerList.ForEach((o) =>
        {
            o.NotifyOnPlaced();
        });
    }

    // Unsubscribes the observer
    public void UnsubscribeFromPlaced(IObserverOnPlaced observer)
    {
        // Removing an observer that was never subscribed leaves the list unchanged.
        observerList.Remove(observer);
    }

    public int GetObserverCount()
    {
        // Counts only the placed observers; build observers are not included.
        return observerList.Count;
    }


    public void NotifyObserversOnBuild()
    {
        // Called from Start, ChangeToBuilt and SetObjectFromSerializer. In ChangeToBuilt the
        // observers are told after the built state, effects and activation have been set.
        observerOnBuildList.ForEach((o) =>
        {
            o.NotifyOnBuild();
        });
    }

    public void SubscribeToBuild(IObserverOnBuild observer)
    {
        if (observerOnBuildList == null)
        {
            observerOnBuildList = new List<IObserverOnBuild>();
        }

        if (!observerOnBuildList.Contains(observer))
        {
            observerOnBuildList.Add(observer);
        }
    }

    public void UnsubscribeFromBuild(IObserverOnBuild observer)
    {
        observerOnBuildList.Remove(observer);
    }

    public virtual void Remove()
    {
        // Avoid errors (caused when clients are quitting, but havn't received all info on object despawn)
        if (transform == null)
        {
            return;
        }

        // If this is a job task object
        if (this is IJobTaskObject)
        {
            // Job tasks tied to this reference ID are closed before the object leaves the grid,
            // with false as the second argument.
            JobTaskController.Instance.CompleteJobTaskByObject(GetReferenceID(), false);
        }

        if (affectsRoadNodes)
        {
            // Road node children, including inactive ones, are detached first. Only then are
            // traffic nodes and road builders recalculated, so the recalculation no longer sees
            // this object's nodes.
            RoadNodeAttacher[] nodes = GetComponentsInChildren<RoadNodeAttacher>(true);

            for (int i = 0; i < nodes.Length; i++)
            {
                nodes[i].RemoveThisNode();
            }

            TrafficController.Instance.UpdateAllRoadNodes();
            BuildingController.Instance.UpdateBuilderByType<RoadBuilder, PlaceableStructure>(BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.Road));
        }

        SelectionController.Instance.RemoveClickableObjectFromList(this);

        BuildingController.Instance.RemoveFromObjectList(this);

        // Clears this object's reference ID from the main grid under its boundary. The walkable
        // area update below runs after this, so it sees those cells freed.
        GridController.Instance.RemoveReferenceFromMainGrid(boundary, GetReferenceID(), "O");

        BuildingController.Instance.UpdateSurroundingBuilders(transform.position, this);

        if (affectsPassengerGrid)
        {
            GridController.Instance.UpdateWalkableAreaInMainGrid(boundary);
        }

        // Pooled objects only have their sprite and shadows hidden; nothing in this method
        // destroys or deactivates the GameObject itself.
        if (isPoolable)
        {
            ToggleSprite(false);
            EnableDisableShadows(false);
        }
    }

    public virtual bool CanDemolish()
    {
        return true;
    }

    public virtual bool IsLegalPosition(Vector3[] positionArray, ref string helperText)
    {
        // Subclasses can add their own rules on top of the world checks. The ref helperText
        // carries the message for the first failed check back to the caller.
        return IsLegalWorldPosition(positionArray, ref helperText);
    }

    /// <summary>
    /// Every position must lie inside the world before unlocks are checked, so a position outside
    /// the world reports that message even if it is also locked. An empty array passes both checks
    /// and returns true.
    /// </summary>
    protected bool IsLegalWorldPosition(Vector3[] positionArray, ref string helperText)
    {
        // 1. Is within game world limitations
        for (int i = 0; i < positionArray.Length; i++)
        {
            if (!GridController.Instance.IsWithinGameWorld(positionArray[i]))
            {
                helperText = "Object must be within world";
                return false;
            }
        }

        // 2. Check if it is within unlockable grounds
        Enums.CornerType[] cornerTypes = new Enums.CornerType[positionArray.Length];

        for (int j = 0; j < positionArray.Length; j++)
        {
            // Each position is mapped to the unlock zone it falls in, and every one of those zones
            // must be unlocked in AirportData.
            cornerTypes[j] = GridController.Instance.GetUnlockableZone(positionArray[j]);
        }

        for (int x = 0; x < cornerTypes.Length; x++)
        {
            if (!AirportController.Instance.AirportData.HasUnlock(cornerTypes[x]))
            {
                helperText = "You have not unlocked this area yet";
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Commits a placement. It rounds the rotation, parents the object under objectFolder, sets
    /// construction visuals from the in-progress flags, and registers with the building, grid and
    /// selection controllers before notifying observers. isPlaced is set only after
    /// NotifyObserversOnPlaced, so observers still read false during their callback.
    /// </summary>
    public virtual void ChangeToPlaced(bool setFolder)
    {
        if (isFixedObject)
        {
            isBuilt = true;
        }

        // The int cast truncates the z angle, so 89.99 becomes 89. This matters because
        // GetCorrectGridSizeBasedOnRoation compares the angle with 90 and 270 exactly.
        transform.eulerAngles = new Vector3(0f, 0f, (int)transform.eulerAngles.z);

        if (setFolder)
        {
            transform.SetParent(objectFolder);
        }

        // The suffix is the list count before this object is added below. SetObjectFromSerializer
        // later cuts names to 20 characters.
        gameObject.name = gameObject.name + BuildingController.Instance.GetObjectListCount();

        if (hasOverlaySprite)
        {
            overlay.TogglePlacementOverlayActivationStatus(false);
        }

        if (!ignoreSpriteMaterialUpdate)
        {
            UpdateSpriteMaterials();
        }

        // There are three cases. With only construction in progress, the sprite is hidden, the
        // construct overlay is shown and effects and shadows are turned off. With only
        // deconstruction, the same happens with the deconstruct overlay, but shadows are left as
        // they are. Anything else, including both flags set, counts as finished and shows
        // adjustable objects and shadows.
        if (constructionInProgress && !deconstructionInProgress)
        {
            if (shouldToggleSprite)
            {
                ToggleSprite(false);
            }

            if (hasOverlaySprite)
            {
                overlay.SetConstructionOverlayByConstructionOperation(Enums.ConstructionOperation.Construct, hasBeenBuilt);
            }

            EnableDisableAllEffects(false);
            EnableDisableShadows(false);
        }
        else if (!constructionInProgress && deconstructionInProgress)
        {
            if (shouldToggleSprite)
            {
                ToggleSprite(false);
            }

            if (hasOverlaySprite)
            {
                overlay.SetConstructionOverlayByConstructionOperation(Enums.ConstructionOperation.Deconstruct, hasBeenBuilt);
            }

            EnableDisableAllEffects(false);
        }
        else
        {
            if (hasOverlaySprite)
            {
                overlay.ToggleConstructionOverlayActivationStatus(false);
            }

            if (hasAdjustableObjects)
            {
                EnableDisableAdjustableObjects(true);
            }

            EnableDisableShadows(true);
        }

        // Only player placements mark a build on PlacementController; loaded, fixed and
        // isNotPlacedByPlayer objects do not.
        if (!spawnFromSerializable && !isFixedObject && !isNotPlacedByPlayer)
        {
            PlacementController.Instance.performedBuild = true;
        }

        // Add to objects list
        BuildingController.Instance.AddToObjectsList(this);

        // Add reference to the grid
        GridController.Instance.AddObjectToMainGrid(boundary, GetReferenceID());

        // Registered for clicks if clickable, colorable or offering options, while Remove
        // unregisters without checking these flags.
        if (isClickable || isColorable || HasOptions())
        {
            SelectionController.Instance.AddClickableObjectToList(this);
        }

        NotifyObserversOnPlaced();

        isPlaced = true;
    }

    /// <summary>
    /// Finishes construction. isBuilt is set first because ToggleActivation forces an unbuilt
    /// object off, and EnableDisableLights routes lights through LightController only once the
    /// object is built. Effects are switched on here, then ToggleActivation(activateOnBuild) may
    /// switch them off again.
    /// </summary>
    public virtual void ChangeToBuilt(bool activateOnBuild)
    {
        isBuilt = true;
        constructionInProgress = false;
        deconstructionInProgress = false;
        // Filling the energy makes GetConstructionCompletionPercentage read complete, for example
        // 50 of 50.
        constructionEnergyAdded = constructionEnergyRequired;

        EnvironmentController.Instance.AttemptRemoveEarthPatches(this);

        if (shouldToggleSprite)
        {
            ToggleSprite(true);
        }

        if (hasEffects)
        {
            AttemptEnableEffects();
        }

        UpdateSpriteMaterials();

        if (hasAdjustableObjects)
        {
            EnableDisableAdjustableObjects(true);
        }

        // The placement effect is skipped for fixed objects and whenever GameController has not
        // yet reported gameLaunched.
        if (!isFixedObject && hasOverlaySprite && GameController.Instance.gameLaunched)
        {
            overlay.TriggerPlacementEffect();
        }

        if (this is IJobTaskObject)
        {
            (this as IJobTaskObject).CreateJobTasks(false);
        }

        if (affectsPassengerGrid)
        {
            GridController.Instance.UpdateWalkableAreaInMainGrid(boundary);
        }

        shouldBeActivated = activateOnBuild;
        ToggleActivation(activateOnBuild);

        // Notify observers
        NotifyObserversOnBuild();

        EnableDisableShadows(true);
    }


    /// <summary>
    /// This function is used to construct an object
    /// </summary>
    /// <param name="constructionEnergyQuota">The quota for this gameobject </param>
    public void ConstructObject(float constructionEnergyQuota, Enums.ConstructionOperation constructionDirection)
    {
        // Energy is not bounded: it can pass constructionEnergyRequired or drop below zero, and
        // any other direction value leaves it unchanged. With 40 required, quotas of 10 then 15
        // give 25, which GetConstructionCompletionPercentage measures against 40.
        if (constructionDirection == Enums.ConstructionOperation.Construct)
        {
            constructionEnergyAdded = constructionEnergyAdded + constructionEnergyQuota;
        }
        else if (constructionDirection == Enums.ConstructionOperation.Deconstruct)
        {
            constructionEnergyAdded = constructionEnergyAdded - constructionEnergyQuota;
        }
    }

    public float GetConstructionCompletionPercentage()
    {
        return Utils.CalculatePercentage(constructionEnergyAdded, constructionEnergyRequired);
    }

    /// <summary>
    /// An unbuilt object is always forced off, yet its effects still follow status. While the
    /// object is broken, shouldBeActivated keeps its previous value so UpdateObjectFunctionality
    /// can restore it after repair.
    /// </summary>
    public virtual void ToggleActivation(bool status)
    {
        if (!isBuilt)
        {
            isActivated = false;
            shouldBeActivated = false;
        }
        else
        {
            isActivated = status;

            if (!isBroken)
            {
                shouldBeActivated = status;
            }
        }

        EnableDisableAllEffects(status);

        // Turning on clears the icon and the broken notification. Turning off while broken shows
        // the tools icon and a high-severity notification keyed by the reference ID plus "broken".
        // Turning off a working built object shows the cross icon. Because AddAnnouncer does
        // nothing while an announcer exists, an icon already shown is kept rather than swapped.
        if (shouldAnnounce)
        {
            if (status)
            {
                RemoveAnnouncer();
                NotificationsController.Instance.AttemptRemoveNotification(GetReferenceID() + "broken");
            }
            else
            {
                if (isBroken)
                {
                    AddAnnouncer(DataPlaceholderUI.Instance.UITools);
                    NotificationsController.Instance.AttemptSendNotification("An item is broken!", transform.position,
                        Enums.NotificationType.Operations, Enums.MessageSeverity.High, GetReferenceID() + "broken", GetReferenceID(), Enums.NotificationObjectType.PlaceableObject);
                }
                else
                {
                    NotificationsController.Instance.AttemptRemoveNotification(GetReferenceID() + "broken");

                    if (isBuilt)
                    {
                        AddAnnouncer(DataPlaceholderUI.Instance.UICross);
                    }
                }
            }
        }
    }

    // ----- CONDITION -----

    public void UseObject(float multiplier, bool affectCondition, bool affectCleanliness)
    {
        // The rate and the multiplier are added before subtracting, so rate 0.01 with multiplier
        // 0.02 takes condition from 1.0 to 0.97. The setter then bounds the result at 0.
        if (affectCondition)
        {
            Condition -= ConditionReductionRate + multiplier;
        }

        if (affectCleanliness)
        {
            Cleanliness -= CleanlinessReductionRate + multiplier;
        }

        // Both updates run even when neither flag is set, which also refreshes activation and the
        // tile visuals.
        UpdateObjectFunctionality();
        UpdateObjectCleanliness();
    }

    public void RepairObject(float multiplier)
    {
        // Each call adds 0.05 plus the multiplier. The setter passes the sum through Utils.Clamp
        // with an upper bound of 1, so 0.97 plus 0.05 is stored as 1 and the exact comparison
        // clears isBeingRepaired. Below 1 the flag stays set, which keeps the object broken in
        // UpdateObjectFunctionality.
        Condition += 0.05f + multiplier;

        if (Condition == 1)
        {
            isBeingRepaired = false;
        }
        else
        {
            isBeingRepaired = true;
        }

        UpdateObjectFunctionality();
    }

    /// <summary>
    /// Used to set various vars based on the current condition value
    /// </summary>
    protected virtual void UpdateObjectFunctionality()
    {
        // 1. Check if it is broken
        if (Condition <= 0)
        {
            // Reaching 0 breaks the object. A positive condition clears the flag only when no
            // repair is running, so a repair must finish before the object works again.
            isBroken = true;
        }
        else if (Condition > 0 && !isBeingRepaired)
        {
            isBroken = false;
        }

        // Now, if broken, toggle off. If not broken and should be activated, set to true
        if (isBroken)
        {
            // A broken active object is switched off. A working inactive object is switched on
            // only if shouldBeActivated still asks for it.
            if (isActivated)
            {
                ToggleActivation(false);
            }
        }
        else
        {
            if (!isActivated && shouldBeActivated)
            {
                ToggleActivation(true);
            }
        }

        // Now update the visualization
        UpdateConditionVisualization();
    }

    public float GetConditionPercentage()
    {
        // Divides by 1 because condition and cleanliness are already on a 0 to 1 scale.
        return Utils.CalculatePercentage(Condition, 1);
    }

    /// <summary>
    /// Keeps the number of damage tiles in step with condition while the object is broken, and
    /// returns every one of them to the pool once it works again.
    /// </summary>
    private void UpdateConditionVisualization()
    {
        if (isBroken)
        {
            // The target count is the area scaled by Utils.ReversePercentageValue of condition and
            // truncated to an int; for an area of 6, a factor of 0.5 gives 3 tiles.
            int damageAmount = (int)(((float)objectAreaSize) * Utils.ReversePercentageValue(Condition));

            if (damageAmount > damageTiles.Count)
            {
                int tilesToAdd = damageAmount - damageTiles.Count;

                for (int i = 0; i < tilesToAdd; i++)
                {
                    // New tiles are parented under the sprite, placed at a random spot within the
                    // border and given a random z rotation between 0 and 359.
                    tempTile = AirportController.Instance.GetDamageTile();
                    tempTile.transform.SetParent(spriteTransform);
                    tempTile.transform.position = GetRandomPositionWithinBorder();
                    tempTile.transform.eulerAngles = new Vector3(0, 0, Utils.RandomRangeI(0, 359));
                    damageTiles.Add(tempTile.GetComponent<SpriteRenderer>());
                }
            }
            else if (damageTiles.Count > damageAmount)
            {
                // Removal takes two passes so damageTiles keeps its size while the first loop
                // runs, which keeps the loop bound of Count minus damageAmount fixed. With 5 tiles
                // and a target of 2, indices 0 to 2 are pooled and then dropped from the list,
                // leaving 2.
                for (int i = 0; i < damageTiles.Count - damageAmount; i++)
                {
                    tilesToRemove.Add(damageTiles[i]);
                    ObjectPoolController.Instance.RestoreObjectToPool(damageTiles[i].gameObject);
                }

                for (int i = 0; i < tilesToRemove.Count; i++)
                {
                    damageTiles.Remove(tilesToRemove[i]);
                }

                tilesToRemove.Clear();
            }
        }
        else
        {
            // Once the object is no longer broken, every damage tile is pooled and the list is
            // emptied.
            for (int i = 0; i < damageTiles.Count; i++)
            {
                ObjectPoolController.Instance.RestoreObjectToPool(damageTiles[i].gameObject);
            }

            damageTiles.Clear();
        }
    }

    public bool IsFilthy()
    {
        // Filth tiles only appear below 0.5 cleanliness; at or above that value all of them are
        // pooled.
        return Cleanliness < 0.5f;
    }

    // ------ CLEANLINESS ------
    public void CleanObject(float multuplier)
    {
        // Adds 0.1 plus the multiplier, bounded at 1 by the setter, and redraws the tiles
        // directly, so an override of UpdateObjectCleanliness is not run by cleaning.
        Cleanliness += 0.1f + multuplier;
        UpdateCleanlinessVisualization();
    }

    /// <summary>
    /// Used to set various vars based on the current cleanliness value
    /// </summary>
    protected virtual void UpdateObjectCleanliness()
    {
        // Hook run by UseObject; subclasses can extend it around the tile update.
        UpdateCleanlinessVisualization();
    }

    public float GetCleanlinessPercentage()
    {
        return Utils.CalculatePercentage(Cleanliness, 1);
    }

    private void UpdateCleanlinessVisualization()
    {
        if (IsFilthy())
        {
            // Works the same way as the damage tiles. The count is the area times
            // Utils.ReversePercentageValue of cleanliness, the tile kind comes from
            // ObjectFilthTileType, and removal takes two passes over tilesToRemove, which both
            // tile updates share and clear after use.
            int filthAmount = (int)(((float)objectAreaSize) * Utils.ReversePercentageValue(Cleanliness));

            if (filthAmount > filthTiles.Count)
            {
                int tilesToAdd = filthAmount - filthTiles.Count;

                for (int i = 0; i < tilesToAdd; i++)
                {
                    tempTile = AirportController.Instance.GetFilthTile(ObjectFilthTileType);
                    tempTile.transform.SetParent(spriteTransform);
                    tempTile.transform.position = GetRandomPositionWithinBorder();
                    tempTile.transform.eulerAngles = new Vector3(0, 0, Utils.RandomRangeI(0, 359));
                    filthTiles.Add(tempTile.GetComponent<SpriteRenderer>());
                }
            }
            else if (filthTiles.Count > filthAmount)
            {
                for (int i = 0; i < filthTiles.Count - filthAmount; i++)
                {
                    tilesToRemove.Add(filthTiles[i]);
                    ObjectPoolController.Instance.RestoreObjectToPool(filthTiles[i].gameObject);
                }

                for (int i = 0; i < tilesToRemove.Count; i++)
                {
                    filthTiles.Remove(tilesToRemove[i]);
                }

                tilesToRemove.Clear();
            }
        }
        else
        {
            for (int i = 0; i < filthTiles.Count; i++)
            {
                ObjectPoolController.Instance.RestoreObjectToPool(filthTiles[i].gameObject);
            }

            filthTiles.Clear();
        }
    }

    // ------ UTILS OPERATIONS -----

    public void ToggleSprite(bool value)
    {
        // Needs spriteTransform, so it throws for objects without a Sprite child.
        Utils.AttemptEnableDisableGameObject(spriteTransform.gameObject, value);
    }

    protected void AddAnnouncer(Sprite announcerSprite)
    {
        // Does nothing while an announcer exists. The scale is the smaller grid dimension times
        // 0.1, so a 4 by 2 object gives 0.2.
        if (announcer == null)
        {
            RemoveAnnouncer();
            announcer = Instantiate(DataPlaceholderUI.Instance.announcer, transform);
            announcer.transform.localPosition = Vector3.zero;

            float calcSize = 0;

            // Set the size according to the object area
            if (objectGridSize.x < objectGridSize.y)
            {
                calcSize = objectGridSize.x;
            }
            else
            {
                calcSize = objectGridSize.y;
            }

            announcer.GetComponent<Announcer>().SetAnnouncer(announcerSprite, calcSize * 0.1f, 0.1f);
        }
    }

    protected void RemoveAnnouncer()
    {
        if (announcer != null)
        {
            // The announcer is its own instance, so it is destroyed and the field is cleared,
            // which lets AddAnnouncer create a new one.
            Destroy(announcer);
            announcer = null;
        }
    }

    // ------- UTILS EFFECTS -------
    public void AttemptEnableEffects()
    {
        // Unlike EnableDisableAllEffects, this can only switch effects on. Each effect type still
        // depends on its own flag because the matching child transform is found in Awake only
        // under that flag.
        if (hasParticles)
        {
            EnableDisableParticles(true);
        }

        if (hasAnimators)
        {
            EnableDisableAnimators(true);
        }

        if (hasAudio)
        {
            EnableDisableAudio(true);
        }

        if (hasLights)
        {
            EnableDisableLights(true);
        }
    }

    public void EnableDisableAllEffects(bool status)
    {
        if (hasParticles)
        {
            EnableDisableParticles(status);
        }

        if (hasAnimators)
        {
            EnableDisableAnimators(status);
        }

        if (hasAudio)
        {
            EnableDisableAudio(status);
        }

        if (hasLights)
        {
            EnableDisableLights(status);
        }
    }

    private void EnableDisableParticles(bool status)
    {
        // Each child of Particles must carry a ParticleSystem, and likewise each child of the
        // animator and audio folders an Animator or AudioSource, or the GetComponent result is
        // null and the call throws.
        for (int i = 0; i < particlesTransform.childCount; i++)
        {
            particlesTransform.GetChild(i).GetComponent<ParticleSystem>().EnableEmission(status);
        }
    }

    private void EnableDisableAnimators(bool status)
    {
        for (int i = 0; i < animatorsTransform.childCount; i++)
        {
            animatorsTransform.GetChild(i).GetComponent<Animator>().enabled = status;
        }
    }

    private void EnableDisableAudio(bool status)
    {
        for (int i = 0; i < audioTransform.childCount; i++)
        {
            audioTransform.GetChild(i).GetComponent<AudioSource>().enabled = status;
        }
    }

    private void EnableDisableLights(bool status)
    {
        // Built objects hand their light children to LightController in Timed mode. Unbuilt
        // objects switch the child GameObjects directly.
        if (isBuilt)
        {
            if (status)
            {
                AddLightsToLightContoller();
            }
            else
            {
                RemoveLightsFromLightContoller();
            }
        }
        else
        {
            for (int i = 0; i < lightsTransform.childCount; i++)
            {
                Utils.AttemptEnableDisableGameObject(lightsTransform.GetChild(i).gameObject, status);
            }
        }
    }

    public void AddLightsToLightContoller()
    {
        // The null check lets these be called on objects that have no Lights child.
        if (lightsTransform != null)
        {
            for (int i = 0; i < lightsTransform.childCount; i++)
            {
                LightController.Instance.AddLightToList(lightsTransform.GetChild(i).gameObject, Enums.LightingMode.Timed);
            }
        }
    }

    public void RemoveLightsFromLightContoller()
    {
        if (lightsTransform != null)
        {
            for (int i = 0; i < lightsTransform.childCount; i++)
            {
                LightController.Instance.RemoveLightFromList(lightsTransform.GetChild(i).gameObject);
            }
        }
    }

    // ------ UTILS ADJUSTABLE OBJECTS ----
    public void EnableDisableAdjustableObjects(bool status)
    {
        // Make sure that they are disabled if regardless if it is built
        if (!status)
        {
            // Disabling only hides the objects; offsets applied earlier stay on the transforms.
            for (int i = 0; i < adjustableTransforms.Length; i++)
            {
                Utils.AttemptEnableDisableGameObject(adjustableTransforms[i].gameObject, false);
            }
        }
        else
        {
            // Correct for errors
            if (adjustmentPositionRange < 0)
            {
                adjustmentPositionRange = 0;
            }

            if (adjustmentRotationRange < 0)
            {
                adjustmentRotationRange = 0;
            }
            else if (adjustmentRotationRange > 360)
            {
                adjustmentRotationRange = 360;
            }

            // Each enabling call shifts x and y by up to the range either way from the current
            // position and adds up to the rotation range to z, so repeated calls add up. Assigning
            // a Vector2 sets z to 0. With a range of 0.5 at x 10, x lands between 9.5 and 10.5.
            for (int i = 0; i < adjustableTransforms.Length; i++)
            {
                Utils.AttemptEnableDisableGameObject(adjustableTransforms[i].gameObject, true);
                adjustableTransforms[i].position = new Vector2(adjustableTransforms[i].position.x + Utils.RandomRangeF(-adjustmentPositionRange, adjustmentPositionRange),
                        adjustableTransforms[i].position.y + Utils.RandomRangeF(-adjustmentPositionRange, adjustmentPositionRange));

                adjustableTransforms[i].eulerAngles = new Vector3(0,
                        0,
                        adjustableTransforms[i].eulerAngles.z + Utils.RandomRangeF(-adjustmentRotationRange, adjustmentRotationRange));
            }
        }
    }


    public void EnableDisableShadows(bool status)
    {
        for (int i = 0; i < shadows.Length; i++)
        {
            Utils.AttemptEnableDisableGameObject(shadows[i].gameObject, status);

            // ActivateShadow runs only after the shadow is enabled; disabling just hides it.
            if (status)
            {
                shadows[i].ActivateShadow();
            }
        }
    }

    // ------- ROTATION -------
    private void ReverseSnapOffset()
    {
        // Swapping x and y matches a quarter turn, so (1, 0) becomes (0, 1).
        snapOffset = new Vector2(snapOffset.y, snapOffset.x);
    }

    private Vector2 GetReversedGridSize()
    {
        return new Vector2(objectGridSize.y, objectGridSize.x);
    }

    public Vector2 GetCorrectGridSizeBasedOnRoation()
    {
        // The angle is compared exactly. ChangeToPlaced, CorrectObjectRotation and RotateObject
        // write whole-number angles, and a 3 by 1 object at 90 degrees reports 1 by 3.
        if (transform.eulerAngles.z == 90 || transform.eulerAngles.z == 270)
        {
            return GetReversedGridSize();
        }
        else
        {
            return objectGridSize;
        }
    }

    public void CorrectObjectRotation(int rotation)
    {
        // Only 90 and 270 swap the offset; at 0 or 180 it is left as it is.
        if (rotation == 90 || rotation == 270)
        {
            ReverseSnapOffset();
        }

        transform.eulerAngles = new Vector3(0f, 0f, rotation);
    }

    public void RotateObject(int degree)
    {
        // Swaps the offset on every call, whatever degree is passed, so snapOffset stays in step
        // only with quarter-turn rotations.
        ReverseSnapOffset();
        transform.eulerAngles = new Vector3(0f, 0f, (int)(transform.eulerAngles.z + degree));
    }

    protected void UpdateSpriteMaterials()
    {
        // isInside is refreshed first. Then every sprite renderer under the Sprite child,
        // including inactive ones, gets the unlit material when inside or the general diffuse
        // material outside, and the overlay follows.
        CheckIfPlacedInside();

        SpriteRenderer[] renderers = spriteTransform.GetComponentsInChildren<SpriteRenderer>(true);

        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].material = isInside ? DataPlaceholder.Instance.nonLitMateral : DataPlaceholder.Instance.generalDiffuseMaterial;
        }

        if (hasOverlaySprite)
        {
            overlay.UpdateOverlaySpriteMaterial(isInside);
        }
    }

    protected void UpdateAllObjectSpriteMaterialsWithinArea()
    {
        // Refreshes materials on every placeable object found on the grid within this boundary, so
        // those objects recheck whether they are inside.
        if (boundary != null)
        {
            // 1. Get the positions
            alteredStartPos = Utils.GetAlteredPositionForDrag(boundary.GetBorder()[0].position, boundary.GetBorder()[1].position, true);
            alteredEndPos = Utils.GetAlteredPositionForDrag(boundary.GetBorder()[0].position, boundary.GetBorder()[1].position, false);

            // 2. Get the positions between
            vectorArray = Utils.GetAllPositionsBetween(alteredStartPos, alteredEndPos);

            // 3. Check if they collide with others
            collidingObjects = GridController.Instance.GetListOfAllObjectsFromVectorArray<PlaceableObject>(vectorArray);

            // 4. Update their sprite materials
            for (int i = 0; i < collidingObjects.Count; i++)
            {
                collidingObjects[i].UpdateSpriteMaterials();
            }
        }
    }

    protected void CheckIfPlacedInside()
    {
        // If it is a terminal, the check for terminal collider will be completed when after it's built if it is inside
        if (this is PlaceableTerminal)
        {
            isInside = isBuilt;
            return;
        }

        if (boundary != null)
        {
            // 1. Get the positions
            alteredStartPos = Utils.GetAlteredPositionForDrag(boundary.GetBorder()[0].position, boundary.GetBorder()[1].position, true);
            alteredEndPos = Utils.GetAlteredPositionForDrag(boundary.GetBorder()[0].position, boundary.GetBorder()[1].position, false);

            // 2. Get the positions between
            vectorArray = Utils.GetAllPositionsBetween(alteredStartPos, alteredEndPos);

            // 3. Check if they collide with others
            collidingObjects = GridController.Instance.GetListOfAllObjectsFromVectorArray<PlaceableObject>(vectorArray);

            // 4. Check for compartments
            for (int i = 0; i < collidingObjects.Count; i++)
            {
                // Only a built terminal within the boundary marks the object inside. This path
                // never sets isInside to false, so when no such terminal is found, or boundary is
                // missing, the previous value is kept.
                if (collidingObjects[i] is PlaceableTerminal && collidingObjects[i].isBuilt)
                {
                    isInside = true;
                    break;
                }
            }
        }
    }

    // Used to get the position of all the blocked up tiles
    // Only applicable if the area is not contained withing one block
    // A object with size 1x1 must use the position of the single border
    public Vector2 GetAdjustedObjectAreaSize()
    {
        // Unity's overloaded equality reports a destroyed object as null, so a destroyed object
        // gets a size of 1 by 1.
        if (gameObject == null)
        {
            return Vector2.one;
        }

        // 1. Get the positions
        alteredStartPos = Utils.GetAlteredPositionForDrag(boundary.GetBorder()[0].position, boundary.GetBorder()[1].position, true);
        // The size is start minus end on each axis, so its sign follows the order in which
        // Utils.GetAlteredPositionForDrag returns the two corners. Callers compare it with 1 to
        // find single-cell objects.
        alteredEndPos = Utils.GetAlteredPositionForDrag(boundary.GetBorder()[0].position, boundary.GetBorder()[1].position, false);

        // 2. Get the size of the area
        return new Vector2(alteredStartPos.x - alteredEndPos.x, alteredStartPos.y - alteredEndPos.y);
    }

    // Used to determin exact boundary issues when searching for node etc
    public Vector2[] GetAdjustedObjectArea()
    {
        // 1. Get the adjusted borders
        alteredStartPos = Utils.GetAlteredPositionForDrag(boundary.GetBorder()[0].position, boundary.GetBorder()[1].position, true);
        alteredEndPos = Utils.GetAlteredPositionForDrag(boundary.GetBorder()[0].position, boundary.GetBorder()[1].position, false);

        // Returns the adjusted start and end corners, which are also left in alteredStartPos and
        // alteredEndPos.
        return new Vector2[] { alteredStartPos, alteredEndPos };
    }

    public Vector2[] GetWalkableObjectArea()
    {
        // 1. Get the adjusted borders
        alteredStartPos = Utils.GetAlteredPositionForDrag(boundary.GetWalkableBoundary()[0].position, boundary.GetWalkableBoundary()[1].position, true);
        alteredEndPos = Utils.GetAlteredPositionForDrag(boundary.GetWalkableBoundary()[0].position, boundary.GetWalkableBoundary()[1].position, false);

        // Same as GetAdjustedObjectArea, but built from the boundary's walkable corners.
        return new Vector2[] { alteredStartPos, alteredEndPos };
    }

    /// <summary>
    /// Used to get a random position somewhere within the border.
    /// </summary>
    public Vector3 GetRandomPositionWithinBorder()
    {
        // A 1 by 1 object returns its own position; otherwise the result is a random point between
        // the adjusted corners. The Vector2 result is widened to a Vector3 with z 0.
        tempSize = GetAdjustedObjectAreaSize();

        // If the size is 1 on all axes
        if (tempSize.x == 1 && tempSize.y == 1)
        {
            // Return the position of the object
            return transform.position;
        }

        // 1. Get the adjusted borders
        alteredStartPos = Utils.GetAlteredPositionForDrag(boundary.GetBorder()[0].position, boundary.GetBorder()[1].position, true);
        alteredEndPos = Utils.GetAlteredPositionForDrag(boundary.GetBorder()[0].position, boundary.GetBorder()[1].position, false);

        return new Vector2(Utils.RandomRangeI(alteredStartPos.x, alteredEndPos.x), Utils.RandomRangeI(alteredStartPos.y, alteredEndPos.y));
    }

    /// <summary>
    /// Used to get a random position somewhere within the border.
    /// </summary>
    public Vector2 GetRandomWalkablePositionWithinBorder()
    {
        // 1 by 1 objects use the world position of the nearest grid node. Larger objects pick a
        // point in the walkable area widened by 1 on every side, so corners (2, 2) and (5, 4) pass
        // x from 1 to 6 and y from 1 to 5 to RandomRangeI.
        tempSize = GetAdjustedObjectAreaSize();

        // If the size is 1 on all axes, return the nearest node
        if (tempSize.x == 1 && tempSize.y == 1)
        {
            // Return the position of the object
            return GridController.Instance.GetNearestNode(transform.position).worldPosition;
        }

        tempPositionsArray = GetWalkableObjectArea();

        startPosition = tempPositionsArray[0];
        endPosition = tempPositionsArray[1];

        return new Vector2(Utils.RandomRangeI(startPosition.x - 1, endPosition.x + 1), Utils.RandomRangeI(startPosition.y - 1, endPosition.y + 1));
    }

    /// <summary>
    /// Used to get a random position somewhere within a close range
    /// </summary>
    public Vector2 GetNearRandomPositionWithinBorder(Vector2 referencePosition)
    {
        // Unlike the other helpers, this returns the object's position when either axis is 1.
        tempSize = GetAdjustedObjectAreaSize();

        // If the size is 1 on any axis

        if (tempSize.x == 1 || tempSize.y == 1)
        {
            // Return the position of the object
            return transform.position;
        }

        // The area is centred on the transform, so position (10, 10) and size 4 by 2 give corners
        // (8, 9) and (12, 11).
        startPosition = new Vector2(transform.position.x - (tempSize.x / 2), transform.position.y - (tempSize.y / 2));
        endPosition = new Vector2(transform.position.x + (tempSize.x / 2), transform.position.y + (tempSize.y / 2));

        tempPosition = new Vector2(Utils.RandomRangeI(startPosition.x, endPosition.x), Utils.RandomRangeI(startPosition.y, endPosition.y));

        // Return position if It's close
        if (Vector2.Distance(referencePosition, tempPosition) < 25)
        {
            return tempPosition;
        }

        // Else, return any other position + or - 2
        if (Utils.RandomRangeF(0, 1) < 0.5f)
        {
            // Otherwise the result is built from the reference position rather than the border. A
            // coin flip picks which axis gets the RandomRangeI(-2, 1) offset and which gets
            // RandomRangeI(1, 2).
            return new Vector2(referencePosition.x + Utils.RandomRangeI(-2, 1), referencePosition.y + Utils.RandomRangeI(1, 2));
        }
        else
        {
            return new Vector2(referencePosition.x + Utils.RandomRangeI(1, 2), referencePosition.y + Utils.RandomRangeI(-2, 1));
        }
    }

    /// <summary>
    /// Used to get a random position along the border edge
    /// </summary>
    public Vector3 GetRandomPositionOutsideBorderEdge()
    {
        tempSize = GetAdjustedObjectAreaSize();

        float posX;
        float posY;

        // The corners come from the transform plus or minus half the adjusted size. One axis is
        // picked at random to run along an edge, and the other is set half a unit beyond it.
        // Centre (10, 10) and size 4 by 2 give x between 8 and 12 with y at 8.5 or 11.5, or y
        // between 9 and 11 with x at 7.5 or 12.5.
        startPosition = new Vector2(transform.position.x - (tempSize.x / 2), transform.position.y - (tempSize.y / 2));
        endPosition = new Vector2(transform.position.x + (tempSize.x / 2), transform.position.y + (tempSize.y / 2));

        if (Utils.RandomRangeF(0, 1) < 0.5f)
        {
            posX = Utils.RandomRangeI(startPosition.x, endPosition.x);

            if (Utils.RandomRangeF(0, 1) < 0.5f)
            {
                posY = startPosition.y - 0.5f;
            }
            else
            {
                posY = endPosition.y + 0.5f;
            }
        }
        else
        {
            posY = Utils.RandomRangeI(startPosition.y, endPosition.y);

            if (Utils.RandomRangeF(0, 1) < 0.5f)
            {
                posX = startPosition.x - 0.5f;
            }
            else
            {
                posX = endPosition.x + 0.5f;
            }
        }

        return new Vector2(posX, posY);
    }

    public string GetReferenceID()
    {
        return referenceID;
    }

    public bool DoesGameObjectExist()
    {
        // Compares through Unity's overloaded equality, so it returns false once the object has
        // been destroyed, even while a C# reference to it remains.
        return this != null;
    }

    public virtual GameWorldClickData GetGameWorldClickData()
    {
        // Click data uses the border centre and the rotation-corrected grid size.
        return new GameWorldClickData(boundary.GetBorderCenter(), new Vector2[] { GetCorrectGridSizeBasedOnRoation() });
    }

    // Used by some classes who inherit from this one to display object options in the infobar
    public virtual bool HasOptions()
    {
        // Base objects offer no options. This value also decides in ChangeToPlaced whether the
        // object is registered as clickable.
        return false;
    }

    public virtual List<RightClickOption> GetObjectOptions()
    {
        return null;
    }

    public virtual void SetObjectFromSerializer(PlaceableObjectSerializable plos)
    {
        // Override this in child classes
        referenceID = plos.referenceID;
        // The saved reference ID above replaces the one Awake generated. Rotation is truncated to
        // a whole angle, as in ChangeToPlaced.
        transform.position = plos.position;
        transform.eulerAngles = new Vector3(0f, 0f, (int)plos.rotation.eulerAngles.z);
        objectName = plos.objectName;
        isFixedObject = plos.isFixedObject;
        isPlaced = plos.isPlaced;
        isActivated = plos.isActivated;
        shouldBeActivated = plos.shouldBeActivated;
        isOperated = plos.isOperated;
        isNotPlacedByPlayer = plos.isNotPlacedByPlayer;
        isInside = plos.isInside;

        // Job Task Controller variables
        hasCreatedJobTasks = plos.hasCreatedJobTasks;
        TimeToRegenerateJobTasks = Utils.GetDateTimeFromString(plos.timeToRegenerateJobTasksString);
        nbrOfStationedEmployees = plos.nbrOfStationedEmployees;

        if (this is IJobTaskObject)
        {
            // For job task objects with no saved regeneration time, the controller's completion
            // time is tried when the object is active, and the current continuous time is the last
            // fallback.
            if (TimeToRegenerateJobTasks == default(DateTime) && (this as IJobTaskObject).JobTaskObjectActive)
            {
                TimeToRegenerateJobTasks = JobTaskController.Instance.AttemptGetJobTaskCompletionTimeByObjectReferenceID(referenceID);
            }

            // If still not og the objects job tasks
            if (TimeToRegenerateJobTasks == default(DateTime))
            {
                TimeToRegenerateJobTasks = TimeController.Instance.GetCurrentContinuousTime();
            }
        }

        // Has to have at least one stationed there
        if (nbrOfStationedEmployees <= 0)
        {
            nbrOfStationedEmployees = 1;
        }

        // Construction Controller variables
        isBuilt = plos.isBuilt;
        hasBeenBuilt = plos.hasBeenBuilt;
        constructionInProgress = plos.constructionInProgress;
        deconstructionInProgress = plos.deconstructionInProgress;
        constructionEnergyAdded = plos.constructionEnergyAdded;

        // Operation Variables
        Condition = plos.condition;
        isBroken = plos.isBroken;
        isBeingRepaired = plos.isBeingRepaired;
        Cleanliness = plos.cleanliness;

        // Set colors if any
        if (plos.colors != null && plos.colors.Count > 0)
        {
            // Colors are applied by index, up to the shorter of colorableSprites and the saved
            // list; null sprite slots are skipped.
            for (int i = 0; i < colorableSprites.Length; i++)
            {
                if (i > plos.colors.Count - 1)
                {
                    break;
                }

                SpriteRenderer colorSprite = colorableSprites[i];

                if (colorSprite != null)
                {
                    colorSprite.color = plos.colors[i];
                }
            }
        }

        // Some methods needs this
        spawnFromSerializable = true;

        // Notify observers
        if (isBuilt)
        {
            NotifyObserversOnBuild();
        }

        // Activation and visuals run last because they read the restored flags: ToggleActivation
        // needs isBuilt and isBroken, and the tile updates need condition, cleanliness and the
        // Sprite child.
        ToggleActivation(isActivated);

        UpdateSpriteMaterials();
        UpdateCleanlinessVisualization();
        UpdateConditionVisualization();

        // Correct name
        gameObject.name = gameObject.name.SafeSubstring(0, 20);
    }

    public void SetPositionAndRotation()
    {
        // Copies the transform into the public position and rotation fields; later moves of the
        // transform are not reflected until this is called again.
        position = transform.position;
        rotation = transform.rotation;
    }
}
