/*
 * Drives one pooled person character. Initialize caches child sprite and inventory transforms,
 * Launch activates the object, and Reset clears every field. All movement goes through
 * GoToPosition, which either steps straight at a point on each fixed update or follows a node path
 * from PathRequestManagerPerson, claiming and passing on grid nodes while the model's isQueueing
 * flag is set. The protected coroutines are single steps for desk queues, security, resting and
 * transit; each first re-resolves its target from a reference ID on the model, so a person
 * restored from a save can resume. Steps share the model's movement flags and reused scratch
 * fields, and steps that give up call cancellationAction, which must already be assigned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Shared base for the person subclasses that ObjectPoolType tells apart; it implements the pool
/// hooks Initialize, Launch and Reset, and the click handler that reports position and hitboxes.
/// </summary>
public abstract class PersonController : MonoBehaviour, IPoolableObject, IGameWorldClickHandler
{
    /// <summary>
    /// Serialized backing field for the model; the PersonModel property reads it through GetModel,
    /// and the SetCurrent helpers resolve live objects from the reference IDs stored on it.
    /// </summary>
    [Header("--- Person Controller ---")]
    public PersonModel personModel;

    /// <summary>
    /// currentPath holds the node path from the last successful path request, or null when there is
    /// none; a non-null value at the start of a Path move is followed as it is instead of
    /// requesting a new one.
    /// </summary>
    [Header("Positioning Variables")]
    Nodes.PersonNode[] currentPath;
    /// <summary>
    /// Index into currentPath of the waypoint being walked to; it counts up as waypoints are
    /// reached and is -1 after ResetMovementVariables.
    /// </summary>
    int currentWaypointIndex;
    /// <summary>
    /// World position of currentPath[currentWaypointIndex], kept so the per-tick loop compares
    /// against a Vector3 instead of indexing the path each time.
    /// </summary>
    Vector3 currentWaypoint;

    /// <summary>
    /// Grid node this person holds occupancy on while queueing; StopFollowPath sets it back to null
    /// when the person is not queueing.
    /// </summary>
    public Nodes.PersonNode currentNode;
    /// <summary>
    /// Node the person is about to step onto in a queue; AttemptCycleNode moves occupancy from
    /// currentNode to this one once no one else holds it.
    /// </summary>
    public Nodes.PersonNode nextNode;
    /// <summary>
    /// pathFound and pathValidated form a handshake with the path callbacks: the caller clears
    /// both, issues RequestPath, yields until pathValidated turns true, then reads pathFound for
    /// the outcome.
    /// </summary>
    [Space]
    public bool pathFound;
    public bool pathValidated;

    /// <summary>
    /// attemptedTargetNode is the final node of the last successful AttemptPlotToTarget request, or
    /// the node under the person when that path was empty; it is null after a failed attempt.
    /// </summary>
    [Space]
    protected Nodes.PersonNode attemptedTargetNode;
    protected bool shouldBreakActionListCoroutine;
    protected string breakActionListReason;
    /// <summary>
    /// Set to true when Rest begins; apart from Reset nothing in this class clears it.
    /// </summary>
    protected bool isPerformingActivityByTimeMesaure;
    /// <summary>
    /// Set from outside to end Rest early; Rest waits randomLongWait, clears it again and returns.
    /// </summary>
    public bool shouldBreakTimedActivity;
    protected Transform currentInteractionPoint;
    protected InteractionItemModel currentQueuePoint;
    protected InteractionItemModel nextQueuePoint;
    protected TransitStructureController currentTransitStructure;
    protected InteractionItemModel currentInteractionItem;
    protected PlaceableRoom currentRoom;
    protected SecurityAreaExitController currentSecureZoneExit;
    /// <summary>
    /// Object whose reference ID is passed as the owner to every node Occupy, Unoccupy and
    /// IsOccupied call, so occupancy is tracked per queue; the SetCurrent helpers for interaction
    /// items, security stations and transit structures each assign it.
    /// </summary>
    protected PlaceableObject currentQueueingObject;
    protected int nbrOfAllowedActivityAttempts;
    /// <summary>
    /// activityCompletionTime serves two timers, the 20-minute stall limit in AttemptCycleNode and
    /// the rest duration in Rest; whichever sets it last decides its value.
    /// </summary>
    protected DateTime activityCompletionTime;
    protected TimeSpan activityDurationTime;
    protected TimeSpan activityCompletionSpan;
    /// <summary>
    /// Invoked with a short reason string whenever a step gives up (no path, closed desk, shut
    /// structure); it is called without a null check, so it must be assigned before any step that
    /// can fail runs.
    /// </summary>
    protected Action<string> cancellationAction;
    /// <summary>
    /// Invoked just before falling back to Wander when the static queue a person is in changes
    /// under them; it is also called without a null check.
    /// </summary>
    protected Action restartStaticQueueingAction;

    //---Controllers
    protected PersonAnimationManager animationManager;

    /// <summary>
    /// Click areas passed to GameWorldClickData; Initialize sets a single 1 by 1 box.
    /// </summary>
    [HideInInspector]
    public Vector2[] personHitboxes;

    //---Graphics References
    Transform rightHandInventory;
    Transform leftHandInventory;
    Transform backInventory;
    Transform frontInventory;
    protected ProgressBarUI progressBar;
    protected InteractionEffectHandler interactionEffect;
    protected SpeechBubbleUI speechBubble;
    Transform spriteTransform;
    [HideInInspector]
    public SpriteRenderer headWear;
    [HideInInspector]
    public SpriteRenderer headTopDown;
    [HideInInspector]
    public SpriteRenderer hairTopDown;
    [HideInInspector]
    public SpriteRenderer torso;
    [HideInInspector]
    public SpriteRenderer leftUpperArm;
    [HideInInspector]
    public SpriteRenderer rightUpperArm;
    [HideInInspector]
    public SpriteRenderer leftUnderArm;
    [HideInInspector]
    public SpriteRenderer rightUnderArm;
    [HideInInspector]
    public SpriteRenderer leftHand;
    [HideInInspector]
    public SpriteRenderer rightHand;
    [HideInInspector]
    public SpriteRenderer leftUpperLeg;
    [HideInInspector]
    public SpriteRenderer rightUpperLeg;
    [HideInInspector]
    public SpriteRenderer leftLowerLeg;
    [HideInInspector]
    public SpriteRenderer rightLowerLeg;
    [HideInInspector]
    public SpriteRenderer rightFoot;
    [HideInInspector]
    public SpriteRenderer leftFoot;
    [HideInInspector]
    public SpriteRenderer rightEye;
    [HideInInspector]
    public SpriteRenderer leftEye;

    [HideInInspector]
    public Sprite photoFace;
    [HideInInspector]
    public Sprite photoHair;
    [HideInInspector]
    public Sprite photoNose;
    [HideInInspector]
    public Sprite photoMouth;
    [HideInInspector]
    public Sprite photoEye;
    [HideInInspector]
    public Sprite photoCloths;

    /// <summary>
    /// Cached yield instructions, so coroutines do not allocate a new WaitForSeconds on every
    /// pause.
    /// </summary>
    protected WaitForSeconds veryShortWait = new WaitForSeconds(.1f);
    protected WaitForSeconds oneSecondWait = new WaitForSeconds(1f);
    protected WaitForSeconds twoSecondWait = new WaitForSeconds(2f);
    protected WaitForSeconds threeSecondWait = new WaitForSeconds(3f);
    protected WaitForSeconds fiveSecondWait = new WaitForSeconds(5f);
    protected WaitForFixedUpdate waitForFixed = new WaitForFixedUpdate();

    /// <summary>
    /// Scratch fields reused by many methods in place of locals. A value left in one is overwritten
    /// by the next method that uses the same field, including another coroutine that runs while the
    /// first is suspended at a yield.
    /// </summary>
    Vector3 tempTargetWaypoint;
    Nodes.PersonNode tempPersonNode;
    List<Nodes.PersonNode> tempPersonNodeList;
    Thought tempThought;
    Vector3 tempTargetAngle;
    protected Transform tempTransformPosition;
    bool tempIsInside;
    Material tempMaterial;
    Enums.MovementMethod tempMovementMethod;
    AssetController tempAsset;
    List<Enums.AssetCarryType> tempAssetCarryingTypeList;
    TransportationVehicleController tempTransportationVehicle;
    FranchiseModel tempFranchise;
    PlaceableObject tempCollidingObject;
    InteractionItemAndPointPackage tempInteractionItemAndPointPackage;
    List<PlaceableItem> tempPlaceableItems;
    Transform thisTransform;
    protected int tempCounter;
    /// <summary>
    /// Per-person random pause lengths, rolled once in Initialize, so people idle for slightly
    /// different times while each person's pauses keep a fixed length.
    /// </summary>
    protected WaitForSeconds randomVeryShortWait;
    protected WaitForSeconds randomShortWait;
    protected WaitForSeconds randomMediumWait;
    protected WaitForSeconds randomLongWait;

    public List<Thought> thoughtsReferenceList;

    /// <summary>
    /// Returns personModel typed as the base model; it is null while the field is null.
    /// </summary>
    public PersonModel PersonModel
    {
        get
        {
            return GetModel<PersonModel>();
        }
    }
    /// <summary>
    /// Maps the runtime subclass to the pool it belongs to; any other subclass reports Unspecified.
    /// </summary>
    public Enums.ObjectPoolType ObjectPoolType
    {
        get
        {
            if (this is PassengerController)
            {
                return Enums.ObjectPoolType.Passenger;
            }
            else if (this is EmployeeController)
            {
                return Enums.ObjectPoolType.Employee;
            }
            else if (this is ContractorController)
            {
                return Enums.ObjectPoolType.Contractor;
            }
            else
            {
                return Enums.ObjectPoolType.Unspecified;
            }
        }
    }
    /// <summary>
    /// Hides Component.transform with a cached lookup; Reset clears the cache, so the next access
    /// fetches base.transform again.
    /// </summary>
    public new Transform transform
    {
        get
        {
            if (thisTransform == null)
            {
                thisTransform = base.transform;
            }
            return thisTransform;
        }
    }

    /// <summary>
    /// Called once when in an object pool, even before it has been launched for the first time.
    /// </summary>
    public virtual void Initialize()
    {
        // Every child is found by a fixed hierarchy name, so the prefab must contain a Sprite
        // child with ProgressBar, InteractionEffect, SpeechBubble, Head, Shoulders and Legs
        // branches; a missing child makes Find return null and the following GetComponent call
        // throws.
        animationManager = GetComponent<PersonAnimationManager>();

        personHitboxes = new Vector2[]
        {
            new Vector2(1,1)
        };

        progressBar = transform.Find("Sprite").Find("ProgressBar").GetComponent<ProgressBarUI>();
        progressBar.Initialize(this.transform);

        interactionEffect = transform.Find("Sprite").Find("InteractionEffect").GetComponent<InteractionEffectHandler>();
        speechBubble = transform.Find("Sprite").Find("SpeechBubble").GetComponent<SpeechBubbleUI>();

        spriteTransform = transform.Find("Sprite");
        // The head wear and eyes hang under Head, and the arm chain runs torso, upper arm, under
        // arm, hand, so each of these lookups depends on the renderer found before it.
        headWear = spriteTransform.Find("Head").Find("HeadWear").GetComponent<SpriteRenderer>();
        headTopDown = spriteTransform.Find("Head").GetComponent<SpriteRenderer>();
        leftEye = spriteTransform.Find("Head").Find("LeftEye").GetComponent<SpriteRenderer>();
        rightEye = spriteTransform.Find("Head").Find("RightEye").GetComponent<SpriteRenderer>();
        hairTopDown = headTopDown.transform.Find("Hair").GetComponent<SpriteRenderer>();

        torso = spriteTransform.Find("Shoulders").GetComponent<SpriteRenderer>();
        rightUpperArm = torso.transform.Find("UpperArm").GetComponent<SpriteRenderer>();
        leftUpperArm = torso.transform.Find("UpperArmLeft").GetComponent<SpriteRenderer>();
        rightUnderArm = rightUpperArm.transform.Find("RightUnderArm").GetComponent<SpriteRenderer>();
        leftUnderArm = leftUpperArm.transform.Find("LeftUnderArm").GetComponent<SpriteRenderer>();

        rightHand = rightUnderArm.transform.Find("RightHand").GetComponent<SpriteRenderer>();
        leftHand = leftUnderArm.transform.Find("LeftHand").GetComponent<SpriteRenderer>();

        rightUpperLeg = spriteTransform.Find("Legs").Find("Right").Find("RightUpperLeg").GetComponent<SpriteRenderer>();
        leftUpperLeg = spriteTransform.Find("Legs").Find("Left").Find("LeftUpperLeg").GetComponent<SpriteRenderer>();
        rightLowerLeg = spriteTransform.Find("Legs").Find("Right").Find("RightLowerLeg").GetComponent<SpriteRenderer>();
        leftLowerLeg = spriteTransform.Find("Legs").Find("Left").Find("LeftLowerLeg").GetComponent<SpriteRenderer>();
        rightFoot = spriteTransform.Find("Legs").Find("Right").Find("RightFoot").GetComponent<SpriteRenderer>();
        leftFoot = spriteTransform.Find("Legs").Find("Left").Find("LeftFoot").GetComponent<SpriteRenderer>();

        // Carried assets are parented to these Inventory children, so a hand-held item follows the
        // hand's animation; SetAssetInventoryParent relies on all four being set.
        rightHandInventory = rightHand.transform.Find("Inventory").transform;
        leftHandInventory = leftHand.transform.Find("Inventory").transform;
        backInventory = torso.transform.Find("BackInventory").transform;
        frontInventory = torso.transform.Find("FrontInventory").transform;

        // For example randomShortWait lasts somewhere between 0.25 and 0.6 seconds and keeps that
        // length for this person until these lines run again.
        randomVeryShortWait = new WaitForSeconds(Utils.RandomRangeF(.05f, .15f));
        randomShortWait = new WaitForSeconds(Utils.RandomRangeF(.25f, .6f));
        randomMediumWait = new WaitForSeconds(Utils.RandomRangeF(.5f, 2f));
        randomLongWait = new WaitForSeconds(Utils.RandomRangeF(1.5f, 2.5f));

        // The interaction effect starts hidden.
        interactionEffect.gameObject.SetActive(false);

        // Allocated once here; GetPossibleCarryingPositions clears and refills it on each call
        // instead of creating a new list.
        tempAssetCarryingTypeList = new List<Enums.AssetCarryType>();
    }

    /// <summary>
    /// Called on launch of an object from the pool.
    /// </summary>
    public virtual void Launch()
    {
        gameObject.SetActive(true);

        // The model must already be assigned here, since the arrival time is written to it; the
        // material update then matches whether the spawn point lies inside a terminal.
        PersonModel.timeArrivedAtAirport = Singleton<TimeController>.Instance.GetCurrentWorldTime();

        UpdateSpriteMaterials();
    }

    /// <summary>
    /// Called immediatly after the object has been restored to the pool. This method should reset all values back to their defaults.
    /// </summary>
    public virtual void Reset()
    {
        // Clears the cached child references and animationManager as well as the runtime state, so
        // anything that touches sprites, inventories or animation needs those references assigned
        // again before it is next used.
        personModel = null;
        currentNode = null;
        nextNode = null;
        pathFound = false;
        pathValidated = false;
        attemptedTargetNode = null;
        shouldBreakActionListCoroutine = false;
        breakActionListReason = string.Empty;
        isPerformingActivityByTimeMesaure = false;
        shouldBreakTimedActivity = false;
        currentInteractionPoint = null;
        currentQueuePoint = null;
        nextQueuePoint = null;
        currentTransitStructure = null;
        currentInteractionItem = null;
        currentRoom = null;
        currentSecureZoneExit = null;
        currentQueueingObject = null;
        activityCompletionTime = new DateTime();
        activityDurationTime = new TimeSpan();
        activityCompletionSpan = new TimeSpan();
        cancellationAction = null;
        animationManager = null;
        personHitboxes = null;
        rightHandInventory = null;
        leftHandInventory = null;
        backInventory = null;
        frontInventory = null;
        progressBar = null;
        interactionEffect = null;
        speechBubble = null;
        spriteTransform = null;
        headWear = null;
        headTopDown = null;
        hairTopDown = null;
        torso = null;
        leftUpperArm = null;
        rightUpperArm = null;
        leftUnderArm = null;
        rightUnderArm = null;
        leftHand = null;
        rightHand = null;
        leftUpperLeg = null;
        rightUpperLeg = null;
        leftLowerLeg = null;
        rightLowerLeg = null;
        rightFoot = null;
        leftFoot = null;
        rightEye = null;
        leftEye = null;
        photoFace = null;
        photoHair = null;
        photoNose = null;
        photoMouth = null;
        photoEye = null;
        photoCloths = null;
        tempTargetWaypoint = Vector3.zero;
        tempPersonNode = null;
        tempPersonNodeList = null;
        tempThought = null;
        tempTargetAngle = Vector3.zero;
        tempTransformPosition = null;
        tempIsInside = false;
        tempMaterial = null;
        tempMovementMethod = Enums.MovementMethod.Direct;
        tempAsset = null;
        // GetPossibleCarryingPositions calls Clear on this list, so it has to be allocated again,
        // as Initialize does, before that method runs.
        tempAssetCarryingTypeList = null;
        tempTransportationVehicle = null;
        tempFranchise = null;
        tempCollidingObject = null;
        tempInteractionItemAndPointPackage = null;
        tempPlaceableItems = null;
        thisTransform = null;
        tempCounter = 0;
        thoughtsReferenceList = null;
    }

    /// <summary>
    /// The as cast gives null instead of throwing when the stored model is not a T, so asking for a
    /// subclass model on another person type yields null.
    /// </summary>
    public T GetModel<T>() where T : PersonModel
    {
        return personModel as T;
    }
    public string GetPersonReferenceID()
    {
        return personModel.referenceID;
    }
    /// <summary>
    /// Uses UnityEngine.Object's overloaded equality, which treats a destroyed object as null, so
    /// this returns false once the GameObject is destroyed even while C# references to it remain.
    /// </summary>
    public bool DoesGameObjectExist()
    {
        return !(this == null);
    }
    /// <summary>
    /// Built fresh on each query from the current position and the hitboxes.
    /// </summary>
    public GameWorldClickData GetGameWorldClickData()
    {
        return new GameWorldClickData(transform.position, personHitboxes);
    }

    /// <summary>
    /// Sets a suitable path to target by trying all neighbours of target and returns when a path has been found. <see cref="PathRequestManagerPerson.RequestPath(PersonRequest)"/> returns a false path if a path couldn't be found.
    /// </summary>
    /// <param name="targetVector"></param>
    /// <returns></returns>
    public IEnumerator AttemptPlotToTarget(Vector3 targetVector)
    {
        // Only the neighbours of the node at targetVector are tried, never that node itself;
        // shuffling them makes the person reach a random side of the target instead of always the
        // same one.
        tempPersonNode = Singleton<GridController>.Instance.GetPersonNodeFromPosition(targetVector);
        tempPersonNodeList = tempPersonNode.Neighbours.ToList();
        Utils.ShuffleList(tempPersonNodeList);

        // Null neighbours and nodes with a movement penalty above 100 are skipped. If no neighbour
        // yields a path, the loop just ends with pathFound false and currentPath null, and the
        // caller has to check for that.
        for (int i = 0; i < tempPersonNodeList.Count; i++)
        {
            if (tempPersonNodeList[i] == null)
            {
                continue;
            }

            if (tempPersonNodeList[i].MovementPenalty > 100)
            {
                continue;
            }

            // Cleared before every request so the wait below cannot end on the previous attempt's
            // result.
            pathFound = false;
            pathValidated = false;
            currentPath = null;
            currentWaypointIndex = 0;

            Singleton<PathRequestManagerPerson>.Instance.RequestPath(transform.position, tempPersonNodeList[i].worldPosition, OnPathAttemptFound, PersonModel.permissions);

            // Polls once per frame until OnPathAttemptFound sets pathValidated.
            while (!pathValidated)
            {
                yield return null;
            }

            if (pathFound)
            {
                yield break;
            }
        }
    }
    /// <summary>
    /// Callback for AttemptPlotToTarget requests. Unlike OnPathFound it leaves the model's
    /// finalPosition alone and records attemptedTargetNode instead.
    /// </summary>
    void OnPathAttemptFound(Nodes.PersonNode[] newPath, bool pathFound)
    {
        this.pathValidated = true;
        this.pathFound = pathFound;

        if (pathFound)
        {
            // A successful but empty path means the person already stands at the destination, so
            // the node under the current position becomes the target.
            if (newPath.Length > 0) //Only for destination validation.
            {
                attemptedTargetNode = newPath[newPath.Length - 1];
            }
            else
            {
                attemptedTargetNode = Singleton<GridController>.Instance.GetPersonNodeFromPosition(new Vector2(transform.position.x, transform.position.y));
            }

            this.currentPath = newPath;
        }
        else
        {
            attemptedTargetNode = null;
            currentPath = null;
        }
    }

    /// <summary>
    /// Moves Person GameObject to target position using selected MovementMethod and MovementType.
    /// </summary>
    public IEnumerator GoToPosition(Enums.MovementMethod movementMethod, Enums.MovementType movementType, Vector3 targetVector, Vector3 targetRotation, bool shouldRotate = true)
    {
        //Save variables for person searialization.
        this.PersonModel.finalPosition = targetVector;
        // The target, movement type and rotation flag are written to the model before anything
        // else, so a save taken mid-move stores where the person was heading.
        this.PersonModel.finalRotation = targetRotation;
        this.PersonModel.currentMovementType = movementType;
        this.PersonModel.shouldRotate = shouldRotate;

        //Finalize the target vector as needed.
        if (movementType == Enums.MovementType.ExactTarget)
        {
            //Keep vector the same, no operations needed.
        }
        else if (movementType == Enums.MovementType.AlmostOnTarget)
        {
            // AlmostOnTarget jitters the goal by up to half a unit on each axis; a target at (10,
            // 4) lands anywhere in x 9.5 to 10.5 and y 3.5 to 4.5. The two-argument Vector3
            // constructor sets z to 0.
            this.PersonModel.finalPosition = new Vector3(Utils.RandomRangeF(targetVector.x - .5f, targetVector.x + .5f), Utils.RandomRangeF(targetVector.y - .5f, targetVector.y + .5f));
        }
        else if (movementType == Enums.MovementType.NearTarget)
        {
            // NearTarget swaps the goal for a random walkable position near it that the person's
            // permissions allow.
            this.PersonModel.finalPosition = Singleton<GridController>.Instance.GetNearestRandomWalkablePosition(this.PersonModel.finalPosition, PersonModel.permissions);
        }

        // Arrival tolerance of 0.1 units, used by both branches below and by
        // MoveThroughStaticQueue.
        this.PersonModel.currentAcceptedTargetDistance = .1f;

        // Direct movement ignores the grid and pathfinding and heads straight for the goal.
        if (movementMethod == Enums.MovementMethod.Direct)
        {
            // canMove is forced on at the start; if the model's flag is turned off mid-walk the
            // person stands still and the loop keeps waiting until it is on again.
            this.PersonModel.canMove = true;

            while (true)
            {
                // Checked before moving, so a person already within tolerance finishes at once.
                if (Utils.IsPositionWithinArea(transform.position, this.PersonModel.currentAcceptedTargetDistance, this.PersonModel.finalPosition))
                {
                    animationManager.ToggleWalk(false);
                    break;
                }
                else
                {
                    //Move towards the target.
                    if (this.PersonModel.canMove)
                    {
                        animationManager.ToggleWalk(true);

                        MovementController.Move(transform, this.PersonModel.finalPosition, this.PersonModel.currentWalkSpeed);
                        // Turning stops within 0.25 units of the goal so the person does not spin
                        // on the spot while closing the last gap; turning speed is twice the walk
                        // speed.
                        if (Vector2.Distance(this.PersonModel.finalPosition, transform.position) > .25f)
                        {
                            MovementController.RotateTowards(transform, this.PersonModel.finalPosition, this.PersonModel.currentWalkSpeed * 2f);
                        }
                    }
                    else
                    {
                        animationManager.ToggleWalk(false);
                    }
                }

                // Advances one step per fixed update.
                yield return waitForFixed;
            }

            // The final turn uses the model's stored flag and rotation, which were set from the
            // arguments above.
            if (this.PersonModel.shouldRotate)
            {
                yield return StartCoroutine(PerformSingleRotation(this.PersonModel.finalRotation));
            }
        }
        else if (movementMethod == Enums.MovementMethod.Path)
        {
            // Any outstanding can't-move notification for this person is cleared each time a Path
            // move starts.
            ResolvePersonProblem(Enums.PersonProblem.CanNotMove, GetPersonReferenceID());

            // A path already left in currentPath, for example by AttemptPlotToTarget, is followed
            // without a new request; a request is made only when none exists.
            if (currentPath == null)
            {
                pathFound = false;
                pathValidated = false;

                Singleton<PathRequestManagerPerson>.Instance.RequestPath(transform.position, this.PersonModel.finalPosition, OnPathFound, PersonModel.permissions);

                while (!pathValidated)
                {
                    yield return null;
                }

                // Failure ends the step: the person thinks, cancellationAction receives Path
                // Issue, and zone types and permissions are recomputed from the current position.
                if (!pathFound)
                {
                    Think("I can't find a proper path!");
                    cancellationAction("Path Issue");

                    UpdateCurrentZoneTypes();
                    yield break;
                }
            }

            // OnPathFound leaves currentPath null for an empty path, which means the person
            // already stands at the destination and there is nothing to walk.
            if (currentPath == null)
            {
                yield break;
            }

            // This also rewrites finalPosition to the last node of the path, so arrival is judged
            // at a grid node rather than at the requested point.
            StartFollowPath();

            // In a queue the person first waits until no one else holds its node for this queue
            // object, then claims it with the first waypoint as its heading and makes that
            // waypoint nextNode.
            if (this.PersonModel.isQueueing)
            {
                while (currentNode.IsOccupied(GetPersonReferenceID(), currentNode.worldPosition, currentQueueingObject.GetReferenceID()))
                {
                    yield return randomVeryShortWait;
                }

                currentNode.Occupy(GetPersonReferenceID(), currentPath[currentWaypointIndex].worldPosition, currentQueueingObject.GetReferenceID());
                nextNode = currentPath[currentWaypointIndex];
            }

            // Main walk loop, one pass per fixed update: advance waypoints, check for blockage,
            // handle queue occupancy, then move.
            while (true)
            {
                // On reaching a waypoint the grid counter for that spot is raised and the index
                // moves on; with a three-node path the walk ends when the index reaches 3.
                if (Utils.IsPositionWithinArea(transform.position, this.PersonModel.currentAcceptedTargetDistance, currentWaypoint))
                {
                    Singleton<GridController>.Instance.AddPersonToGridCounter(currentWaypoint);

                    //Reached the last waypoint in the path.
                    currentWaypointIndex++;
                    if (currentPath == null || currentWaypointIndex == currentPath.Length)
                    {
                        StopFollowPath();

                        if (this.PersonModel.shouldRotate)
                        {
                            yield return StartCoroutine(PerformSingleRotation(this.PersonModel.finalRotation));
                        }
                        yield break;
                    }

                    // While queueing, nextNode follows the waypoint so AttemptCycleNode knows
                    // which node to claim next.
                    if (this.PersonModel.isQueueing)
                    {
                        nextNode = currentPath[currentWaypointIndex];
                    }

                    currentWaypoint = currentPath[currentWaypointIndex].worldPosition;

                    // Materials are refreshed at each waypoint because a walk can cross between
                    // inside and outside a terminal; the call also refreshes tempIsInside, which
                    // the node interaction below receives.
                    UpdateSpriteMaterials();

                    currentPath[currentWaypointIndex].Interact(0, tempIsInside);
                    // Lowers the usage count of the node now being approached.
                    currentPath[currentWaypointIndex].NodeUsage--;
                }

                // Runs every pass, so a node that became unwalkable after the path was planned is
                // noticed before the person steps onto it.
                CheckForPathDisruption();

                if (this.PersonModel.isQueueing)
                {
                    // For a static-queue desk whose entry point has moved since the goal was set,
                    // the goal is pointed at the new entry point and pathDisrupted forces a new
                    // path request further down.
                    if (currentInteractionItem != null && (currentInteractionItem as DeskController).attachedQueue.queueType == Enums.QueueType.Static && this.PersonModel.finalPosition != (currentInteractionItem as DeskController).attachedQueue.GetQueueEntryPoint())
                    {
                        //Force path check.
                        this.PersonModel.pathDisrupted = true;

                        this.PersonModel.finalPosition = (currentInteractionItem as DeskController).attachedQueue.GetQueueEntryPoint();
                    }
                    else
                    {
                        if (currentTransitStructure != null)
                        {
                            // A queue toward a transit structure is abandoned once that structure
                            // is deactivated.
                            if (!currentTransitStructure.isActivated)
                            {
                                cancellationAction("Transit Structure Deactivated");
                                yield break;
                            }
                        }

                        // Otherwise occupancy is handed forward; this sets canMove false when
                        // someone else holds the next node.
                        AttemptCycleNode();
                    }
                }

                // Set by AttemptCycleNode after a long stall: the person drops its claim on its
                // node, waits briefly, then waits until the node is free for it again and reclaims
                // it. The flag stays set until AttemptCycleNode gets the person moving or
                // StopFollowPath ends the walk, so this repeats on each stalled pass.
                if (this.PersonModel.shouldBreakDynamicQueue)
                {
                    currentNode.Unoccupy(GetPersonReferenceID(), nextNode.worldPosition, currentQueueingObject.GetReferenceID());

                    yield return veryShortWait;

                    while (currentNode.IsOccupied(GetPersonReferenceID(), nextNode.worldPosition, currentQueueingObject.GetReferenceID()))
                    {
                        yield return randomVeryShortWait;
                    }

                    currentNode.Occupy(GetPersonReferenceID(), nextNode.worldPosition, currentQueueingObject.GetReferenceID());
                }

                // A new path is requested when the person was stopped outside a queue or the path
                // was marked disrupted; a queueing person stopped only because the next node is
                // taken just waits.
                if ((!this.PersonModel.canMove && !this.PersonModel.isQueueing) || this.PersonModel.pathDisrupted)
                {
                    animationManager.ToggleWalk(false);

                    //Try one more time to find a path.
                    pathFound = false;
                    pathValidated = false;
                    // The index goes back to 0 because OnPathFound starts the new path from its
                    // first node.
                    currentWaypointIndex = 0;

                    Singleton<PathRequestManagerPerson>.Instance.RequestPath(transform.position, this.PersonModel.finalPosition, OnPathFound, PersonModel.permissions);
                    // Polls with this person's short random pause instead of every frame.
                    while (!pathValidated)
                    {
                        yield return randomShortWait;
                    }

                    if (pathFound)
                    {
                        this.PersonModel.pathDisrupted = false;
                        this.PersonModel.canMove = true;

                        // A successful but empty result means the person is already at the goal,
                        // so the walk ends here.
                        if (currentPath == null)
                        {
                            StopFollowPath();

                            if (this.PersonModel.shouldRotate)
                            {
                                yield return StartCoroutine(PerformSingleRotation(this.PersonModel.finalRotation));
                            }
                            yield break;
                        }
                    }
                    else
                    {
                        //Reset status
                        if (this.PersonModel.isQueueing)
                        {
                            // On failure a queueing person gives up its node before the step is
                            // cancelled.
                            currentNode.Unoccupy(GetPersonReferenceID(), nextNode.worldPosition, currentQueueingObject.GetReferenceID());
                        }
                        cancellationAction("Path Issue");

                        UpdateCurrentZoneTypes();

                        yield break;
                    }
                }
                else
                {
                    //if statements should be redundant for last bool check, but kept for safety.
                    if (this.PersonModel.canMove && !this.PersonModel.pathDisrupted)
                    {
                        MovementController.Move(transform, currentWaypoint, this.PersonModel.currentWalkSpeed);
                        if (Vector2.Distance(currentWaypoint, transform.position) > .25f)
                        {
                            //Move towards direction.
                            MovementController.RotateTowards(transform, currentWaypoint, this.PersonModel.currentWalkSpeed * 2f);
                        }
                    }
                }

                //Update animations.
                if (this.PersonModel.canMove)
                {
                    animationManager.ToggleWalk(true);
                }
                else if (!this.PersonModel.canMove)
                {
                    animationManager.ToggleWalk(false);

                    // While stopped, the loop waits longer before checking again: the short random
                    // pause in the Normal and Double time states, the medium one in Triple, and no
                    // extra wait in any other state.
                    switch (Singleton<TimeController>.Instance.GetCurrentTimeState())
                    {
                        case Enums.TimeState.Normal:
                        case Enums.TimeState.Double:
                            yield return randomShortWait;
                            break;
                        case Enums.TimeState.Triple:
                            yield return randomMediumWait;
                            break;
                        default:
                            break;
                    }
                }

                yield return waitForFixed;
            }
        }
    }
    /// <summary>
    /// Callback for GoToPosition requests. Besides storing the path it moves finalPosition to the
    /// last node and restarts the walk at the first waypoint; an empty or failed result leaves
    /// currentPath null, which GoToPosition reads as already there or as failed depending on
    /// pathFound.
    /// </summary>
    void OnPathFound(Nodes.PersonNode[] newPath, bool pathFound)
    {
        if (pathFound && newPath.Length > 0) //Only pass through the move section if there is a path. Person might already stand in a good spot.
        {
            currentPath = newPath;
            this.PersonModel.finalPosition = currentPath[currentPath.Length - 1].worldPosition;
            currentWaypointIndex = 0;
            currentWaypoint = currentPath[currentWaypointIndex].worldPosition;
        }
        else
        {
            currentPath = null;
        }

        pathValidated = true;
        this.pathFound = pathFound;
    }

    /// <summary>
    /// Moves Person GameObject to target transforms using GoToPosition.
    /// </summary>
    /// <param name="path"></param>
    /// <param name="direction"></param>
    /// <returns></returns>
    protected IEnumerator MoveThroughDirectPath(List<Transform> path, Enums.PathDirection direction)
    {
        // Visits each transform in turn with exact Direct moves and no final turn; Backward walks
        // the same list from its last element to its first, and any other direction value does
        // nothing.
        if (direction == Enums.PathDirection.Forward)
        {
            for (int i = 0; i < path.Count; i++)
            {
                yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Direct, Enums.MovementType.ExactTarget, path[i].transform.position, path[i].transform.eulerAngles, false));
            }
        }
        else if (direction == Enums.PathDirection.Backward)
        {
            for (int i = path.Count - 1; i >= 0; i--)
            {
                yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Direct, Enums.MovementType.ExactTarget, path[i].transform.position, path[i].transform.eulerAngles, false));
            }
        }
    }

    /// <summary>
    /// Needs a non-null, non-empty currentPath. A queueing person records the grid node nearest to
    /// it as its current node before stepping off.
    /// </summary>
    void StartFollowPath()
    {
        //Update target position.
        this.PersonModel.finalPosition = currentPath[currentPath.Length - 1].worldPosition;
        currentWaypointIndex = 0;
        currentWaypoint = currentPath[currentWaypointIndex].worldPosition;

        if (this.PersonModel.isQueueing)
        {
            currentNode = Singleton<GridController>.Instance.GetNearestNode(transform.position);
        }
    }
    /// <summary>
    /// A queueing person keeps currentNode, so the node it still occupies stays known to later
    /// steps, while everyone else drops it. The stall flags are cleared so the next walk starts
    /// without a pending queue break.
    /// </summary>
    void StopFollowPath()
    {
        animationManager.ToggleWalk(false);

        if (!this.PersonModel.isQueueing)
        {
            currentNode = null;
        }

        this.currentPath = null;
        this.nextNode = null;
        this.PersonModel.isStandingStill = false;
        this.PersonModel.shouldBreakDynamicQueue = false;
    }
    /// <summary>
    /// nextNode is checked for occupancy by anyone else for this queue object; if it is taken the
    /// person halts, otherwise occupancy moves from currentNode to nextNode and walking resumes.
    /// </summary>
    void AttemptCycleNode()
    {
        if (nextNode.IsOccupied(GetPersonReferenceID(), currentNode.worldPosition, currentQueueingObject.GetReferenceID()))
        {
            this.PersonModel.canMove = false;
        }
        else
        {
            //Cycle node between this and next node. This node becomes free, and the next node becomes occupoied by this.
            if (currentNode != nextNode)
            {
                currentNode.Unoccupy(GetPersonReferenceID(), currentPath[currentWaypointIndex].worldPosition, currentQueueingObject.GetReferenceID());
                currentNode = nextNode;
                currentNode.Occupy(GetPersonReferenceID(), currentPath[currentWaypointIndex].worldPosition, currentQueueingObject.GetReferenceID());
            }

            this.PersonModel.canMove = true;
            this.PersonModel.isStandingStill = false;
            this.PersonModel.shouldBreakDynamicQueue = false;
        }

        // The first stalled pass starts a 20-minute limit on the continuous game clock, so a
        // person blocked at 10:00 game time has until 10:20.
        if (!this.PersonModel.canMove && !this.PersonModel.isStandingStill)
        {
            this.PersonModel.isStandingStill = true;
            activityCompletionTime = Singleton<TimeController>.Instance.GetCurrentContinuousTime().Add(new TimeSpan(0, 20, 0)); //If a person stands still in a queue for 20 ingame minutes it shall break free from the queue.
        }

        // Each later stalled pass recomputes the time left; at 10:20 the span reaches zero and
        // shouldBreakDynamicQueue is raised for GoToPosition to act on.
        if (this.PersonModel.isStandingStill)
        {
            activityCompletionSpan = activityCompletionTime - Singleton<TimeController>.Instance.GetCurrentContinuousTime();
            if (activityCompletionSpan.TotalMinutes <= 0)
            {
                this.PersonModel.shouldBreakDynamicQueue = true;
            }
        }
    }
    /// <summary>
    /// Only the node being approached is checked: if it became unwalkable the person stops and
    /// pathDisrupted makes GoToPosition plan again. An index past the end of the path counts as
    /// undisturbed.
    /// </summary>
    void CheckForPathDisruption()
    {
        if (currentWaypointIndex <= currentPath.Length - 1)
        {
            if (!currentPath[currentWaypointIndex].isWalkable)
            {
                this.PersonModel.pathDisrupted = true;
                this.PersonModel.canMove = false;
            }
            else
            {
                this.PersonModel.pathDisrupted = false;
            }
        }
        else
        {
            this.PersonModel.pathDisrupted = false;
        }
    }
    /// <summary>
    /// Only the z angle is used, truncated to a whole degree, so 89.7 becomes 89. The turn advances
    /// once per frame and, because it may never hit the exact angle, stops when AnglesAlign reports
    /// a match and then snaps to the target.
    /// </summary>
    protected IEnumerator PerformSingleRotation(Vector3 finalRotationVector)
    {
        tempTargetAngle = new Vector3(0, 0, (int)finalRotationVector.z);
        while (true)
        {
            MovementController.Rotate(transform, tempTargetAngle, 7f); //Rotation never settles directly on intended rotation, hence multiple checks are needed.
            if (Utils.AnglesAlign(tempTargetAngle.z, transform.eulerAngles.z))
            {
                transform.eulerAngles = tempTargetAngle; //Round off to clamp to correct rotation.
                yield break;
            }
            yield return null;
        }
    }
    protected Vector3 GetPositionInLocalDirectionAndRange(Enums.DirectionNonCompass direction, float range)
    {
        // The facing is normalised and then sorted into four quarters; within each, the requested
        // direction becomes an offset along one world axis. At a facing near 0 degrees, +x is
        // front and -y is right.
        float rot = Utils.CorrectNegativeAngleValueAlt(transform.eulerAngles.z);

        // Boundaries belong to the lower quarter: exactly 45 falls in this first bucket, 135 in
        // the second, and so on.
        if ((rot > 315 && rot <= 360) || (rot >= 0 && rot <= 45))
        {
            switch (direction)
            {
                case Enums.DirectionNonCompass.Right:
                    return new Vector3(transform.position.x, transform.position.y - range, 0);
                case Enums.DirectionNonCompass.Front:
                    return new Vector3(transform.position.x + range, transform.position.y, 0);
                case Enums.DirectionNonCompass.Left:
                    return new Vector3(transform.position.x, transform.position.y + range, 0);
                case Enums.DirectionNonCompass.Back:
                    return new Vector3(transform.position.x - range, transform.position.y, 0);
            }
        }
        else if (rot > 45 && rot <= 135)
        {
            // Facing about 90 degrees, front is +y; a person at (5, 5) with range 1 gets (5, 6)
            // for Front and (4, 5) for Left.
            switch (direction)
            {
                case Enums.DirectionNonCompass.Right:
                    return new Vector3(transform.position.x + range, transform.position.y, 0);
                case Enums.DirectionNonCompass.Front:
                    return new Vector3(transform.position.x, transform.position.y + range, 0);
                case Enums.DirectionNonCompass.Left:
                    return new Vector3(transform.position.x - range, transform.position.y, 0);
                case Enums.DirectionNonCompass.Back:
                    return new Vector3(transform.position.x, transform.position.y - range, 0);
            }
        }
        else if (rot > 135 && rot <= 225)
        {
            switch (direction)
            {
                case Enums.DirectionNonCompass.Right:
                    return new Vector3(transform.position.x, transform.position.y + range, 0);
                case Enums.DirectionNonCompass.Front:
                    return new Vector3(transform.position.x - range, transform.position.y, 0);
                case Enums.DirectionNonCompass.Left:
                    return new Vector3(transform.position.x, transform.position.y - range, 0);
                case Enums.DirectionNonCompass.Back:
                    return new Vector3(transform.position.x + range, transform.position.y, 0);
            }
        }
        else if (rot > 225 && rot <= 315)
        {
            switch (direction)
            {
                case Enums.DirectionNonCompass.Right:
                    return new Vector3(transform.position.x - range, transform.position.y, 0);
                case Enums.DirectionNonCompass.Front:
                    return new Vector3(transform.position.x, transform.position.y - range, 0);
                case Enums.DirectionNonCompass.Left:
                    return new Vector3(transform.position.x + range, transform.position.y, 0);
                case Enums.DirectionNonCompass.Back:
                    return new Vector3(transform.position.x, transform.position.y + range, 0);
            }
        }

        //No match for parameters, return current position.
        return transform.position;
    }

    /// <summary>
    /// Adds the asset to the assets currently being carried by the person.
    /// </summary>
    /// <param name="asset"></param>
    /// <param name="hasBeenCarriedBefore"></param>
    /// <param name="activateAsset"></param>
    public void StartCarryAsset(AssetController asset, bool hasBeenCarriedBefore = false, bool activateAsset = true)
    {
        // A first pickup adds the ID to the carried list, at most once; a repeat pickup, as after
        // the X-ray belt, leaves the list alone and restores the asset's original sorting layer
        // and order instead.
        if (!hasBeenCarriedBefore)
        {
            if (!personModel.carriedAssetsReferenceList.Contains(asset.GetAssetReferenceID()))
            {
                personModel.carriedAssetsReferenceList.Add(asset.GetAssetReferenceID());
            }
        }
        else
        {
            asset.spriteRenderer.sortingLayerName = asset.GetModel<AssetModel>().originalSpriteSortingLayer;
            asset.spriteRenderer.sortingOrder = asset.GetModel<AssetModel>().originalSpriteSortingOrder;
        }

        // The model slot for the asset's carry type is filled, replacing any ID already in it.
        switch (asset.GetModel<AssetModel>().carryType)
        {
            case Enums.AssetCarryType.RightHand:
                personModel.carriedAssetRightHandReferenceID = asset.GetAssetReferenceID();
                break;
            case Enums.AssetCarryType.LeftHand:
                personModel.carriedAssetLeftHandReferenceID = asset.GetAssetReferenceID();
                break;
            case Enums.AssetCarryType.AnyHand:
                // AnyHand picks the left hand when a coin flip of 0.5 or below finds it free, or
                // whenever the left is free and the right is taken; in every other case the right
                // slot is used. With both hands free and a roll of 0.7 the asset goes right.
                if ((Utils.RandomRangeF(0, 1) <= .5f && personModel.carriedAssetLeftHandReferenceID.Equals(string.Empty)) || (personModel.carriedAssetLeftHandReferenceID.Equals(string.Empty) && !personModel.carriedAssetRightHandReferenceID.Equals(string.Empty)))
                {
                    personModel.carriedAssetLeftHandReferenceID = asset.GetAssetReferenceID();
                }
                else
                {
                    personModel.carriedAssetRightHandReferenceID = asset.GetAssetReferenceID();
                }

                break;
            case Enums.AssetCarryType.Front:
                personModel.carriedAssetFrontReferenceID = asset.GetAssetReferenceID();
                break;
            case Enums.AssetCarryType.Back:
                personModel.carriedAssetBackReferenceID = asset.GetAssetReferenceID();
                break;
        }

        // Parenting reads the slot just set, so it has to come after the switch.
        SetAssetInventoryParent(asset);

        // A carried transportable asset is in none of its other locations, so those flags are
        // cleared before its graphics are refreshed.
        if (asset is TransportableAssetController)
        {
            asset.GetModel<TransportableAssetModel>().isInCargoBay = false;
            asset.GetModel<TransportableAssetModel>().isInConveyorBeltSystem = false;
            asset.GetModel<TransportableAssetModel>().isOnTrailer = false;
            (asset as TransportableAssetController).SetAssetGraphics();
        }
        asset.PickUpAsset(GetPersonReferenceID());

        // Runs after SetAssetInventoryParent, so for employees it replaces the visibility chosen
        // there with activateAsset.
        ActivateDeactivateCarriedAssets(activateAsset);
    }
    /// <summary>
    /// Attaches the asset to the matching inventory child and zeroes its local position. For
    /// AnyHand the hand is whichever slot already holds this asset's ID, so the slot has to be set
    /// first; if neither hand holds it, the asset is not reparented but its local position is still
    /// zeroed.
    /// </summary>
    public void SetAssetInventoryParent(AssetController asset)
    {
        switch (asset.GetModel<AssetModel>().carryType)
        {
            case Enums.AssetCarryType.AnyHand:
                if (personModel.carriedAssetRightHandReferenceID.Equals(asset.GetModel<AssetModel>().referenceID))
                {
                    asset.transform.SetParent(rightHandInventory);
                    // Hand-held items get a fixed local rotation of (0, -90, 90); back and front
                    // items use no local rotation.
                    asset.transform.localEulerAngles = new Vector3(0, -90, 90);
                }
                else if (personModel.carriedAssetLeftHandReferenceID.Equals(asset.GetModel<AssetModel>().referenceID))
                {
                    asset.transform.SetParent(leftHandInventory);
                    asset.transform.localEulerAngles = new Vector3(0, -90, 90);
                }
                break;
            case Enums.AssetCarryType.RightHand:
                asset.transform.SetParent(rightHandInventory);
                asset.transform.localEulerAngles = new Vector3(0, -90, 90);
                break;
            case Enums.AssetCarryType.LeftHand:
                asset.transform.SetParent(leftHandInventory);
                asset.transform.localEulerAngles = new Vector3(0, -90, 90);
                break;
            case Enums.AssetCarryType.Back:
                asset.transform.SetParent(backInventory);
                asset.transform.localEulerAngles = Vector3.zero;
                break;
            case Enums.AssetCarryType.Front:
                asset.transform.SetParent(frontInventory);
                asset.transform.localEulerAngles = Vector3.zero;
                break;
            default:
                break;
        }
        asset.transform.localPosition = Vector3.zero;

        // Employees show carried assets only while their activity is Work and they hold a tool.
        if (this.PersonModel is EmployeeModel)
        {
            ActivateDeactivateCarriedAssets((this.PersonModel as EmployeeModel).currentActivity == Enums.EmployeeActivity.Work && (this.PersonModel as EmployeeModel).HasTool);
        }
    }

    /// <summary>
    /// If assets are being carried, and they match the content type, put them down.
    /// </summary>
    public void PutDownAssetByContent(Enums.DeliveryContentType contentType)
    {
        // Unspecified matches every asset. Each match is handed to PutDownAssetByReferenceID; this
        // method does not change the carried list or the slots itself, and IDs that no longer
        // resolve to an asset are skipped.
        for (int i = 0; i < personModel.carriedAssetsReferenceList.Count; i++)
        {
            tempAsset = Singleton<AirportController>.Instance.GetAssetByReferenceID(personModel.carriedAssetsReferenceList[i]);

            if (tempAsset != null)
            {
                if (tempAsset.GetModel<AssetModel>().contentType == contentType || contentType == Enums.DeliveryContentType.Unspecified)
                {
                    PutDownAssetByReferenceID(personModel.carriedAssetsReferenceList[i]);
                }
            }
        }
    }

    /// <summary>
    /// If asset is being carried, and matches the reference ID, put it down.
    /// </summary>
    /// <param name="assetReferenceID"></param>
    public void PutDownAssetByReferenceID(string assetReferenceID)
    {
        // The ID must resolve to a loaded asset, since the result is used without a null check;
        // the asset is dropped at the person's position.
        tempAsset = Singleton<AirportController>.Instance.GetAssetByReferenceID(assetReferenceID);
        tempAsset.PutDownAsset(transform.position);
    }

    /// <summary>
    /// If assets are being carried, and they match the content type, stop carrying them.
    /// </summary>
    /// <param name="contentType"></param>
    /// <param name="abandonAsset"></param>
    public void StopCarryingAssetByContentType(Enums.DeliveryContentType contentType, bool abandonAsset, bool destroyAsset)
    {
        // Iterates from the end because StopCarryingAssetByReferenceID removes the entry from this
        // list; walking forward would skip the element that shifts into the removed place.
        for (int i = personModel.carriedAssetsReferenceList.Count - 1; i >= 0; i--)
        {
            tempAsset = Singleton<AirportController>.Instance.GetAssetByReferenceID(personModel.carriedAssetsReferenceList[i]);

            if (tempAsset != null)
            {
                if (tempAsset.GetModel<AssetModel>().contentType == contentType || contentType == Enums.DeliveryContentType.Unspecified)
                {
                    StopCarryingAssetByReferenceID(tempAsset.GetAssetReferenceID(), abandonAsset, destroyAsset);
                }
            }
        }
    }

    /// <summary>
    /// If assets are being carried, and they match the container type, stop carrying them.
    /// </summary>
    /// <param name="containerType"></param>
    /// <param name="abandonAsset"></param>
    public void StopCarryingAssetByContainerType(Enums.DeliveryContainerType containerType, bool abandonAsset, bool destroyAsset)
    {
        // Same reverse walk as the content-type variant, matching on container type instead;
        // Unspecified matches all.
        for (int i = personModel.carriedAssetsReferenceList.Count - 1; i >= 0; i--)
        {
            tempAsset = Singleton<AirportController>.Instance.GetAssetByReferenceID(personModel.carriedAssetsReferenceList[i]);

            if (tempAsset != null)
            {
                if (tempAsset.GetModel<AssetModel>().containerType == containerType || containerType == Enums.DeliveryContainerType.Unspecified)
                {
                    StopCarryingAssetByReferenceID(tempAsset.GetAssetReferenceID(), abandonAsset, destroyAsset);
                }
            }
        }
    }

    /// <summary>
    /// If asset is being carried, and matches the reference ID, stop carrying it.
    /// </summary>
    /// <param name="placeableReferenceID"></param>
    /// <param name="abandonAsset"></param>
    public void StopCarryingAssetByReferenceID(string assetReferenceID, bool abandonAsset, bool destroyAsset)
    {
        tempAsset = Singleton<AirportController>.Instance.GetAssetByReferenceID(assetReferenceID);
        if (tempAsset == null) //This happens when an operator has accepted to receive a transportable useless object, hence there's no physical representation loaded.
        {
            // With no loaded asset only the ID lists are updated; the slots and the release are
            // skipped.
            personModel.carriedAssetsReferenceList.Remove(assetReferenceID);
            personModel.ownedAssetsReferenceList.Remove(assetReferenceID);

            return;
        }

        // Only the first slot holding this ID is cleared, checked in the order right, left, front,
        // back.
        if (assetReferenceID.Equals(personModel.carriedAssetRightHandReferenceID))
        {
            personModel.carriedAssetRightHandReferenceID = string.Empty;
        }
        else if (assetReferenceID.Equals(personModel.carriedAssetLeftHandReferenceID))
        {
            personModel.carriedAssetLeftHandReferenceID = string.Empty;
        }
        else if (assetReferenceID.Equals(personModel.carriedAssetFrontReferenceID))
        {
            personModel.carriedAssetFrontReferenceID = string.Empty;
        }
        else if (assetReferenceID.Equals(personModel.carriedAssetBackReferenceID))
        {
            personModel.carriedAssetBackReferenceID = string.Empty;
        }

        personModel.carriedAssetsReferenceList.Remove(assetReferenceID);

        // abandonAsset also drops ownership, and it is passed on to ReleaseAsset.
        if (abandonAsset)
        {
            personModel.ownedAssetsReferenceList.Remove(assetReferenceID);
        }

        tempAsset.ReleaseAsset(transform.position, abandonAsset);

        // Destruction removes the asset from the airport's asset list before returning its
        // GameObject to the pool.
        if (destroyAsset)
        {
            Singleton<AirportController>.Instance.RemoveFromAssetList(tempAsset);
            ObjectPoolController.Instance.RestoreObjectToPool(tempAsset.gameObject);
        }
    }

    /// <summary>
    /// Activate/Deactivate all carried assets. Typically used when entering/exiting the terminal.
    /// </summary>
    /// <param name="status"></param>
    public void ActivateDeactivateCarriedAssets(bool status)
    {
        // Assets are toggled only when their active state differs from the requested one; IDs
        // without a loaded asset are ignored.
        for (int i = 0; i < personModel.carriedAssetsReferenceList.Count; i++)
        {
            tempAsset = Singleton<AirportController>.Instance.GetAssetByReferenceID(personModel.carriedAssetsReferenceList[i]);

            if (tempAsset == null)
            {
                continue;
            }

            if (status)
            {
                if (!tempAsset.gameObject.activeInHierarchy)
                {
                    tempAsset.gameObject.SetActive(true);
                }
            }
            else
            {
                if (tempAsset.gameObject.activeInHierarchy)
                {
                    tempAsset.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Returns a list of all posible carry positions based on what other objects are being carried. 
    /// </summary>
    /// <returns></returns>
    public List<Enums.AssetCarryType> GetPossibleCarryingPositions()
    {
        // Returns the shared scratch list, which the next call clears, so a caller that keeps the
        // result must copy it. Both hands free offers AnyHand, RightHand and LeftHand; with one
        // hand busy only the other is offered and AnyHand is left out. Right busy, left free, back
        // free, front busy gives LeftHand, Back.
        tempAssetCarryingTypeList.Clear();

        if (personModel.carriedAssetRightHandReferenceID.Equals(string.Empty) && personModel.carriedAssetLeftHandReferenceID.Equals(string.Empty))
        {
            tempAssetCarryingTypeList.Add(Enums.AssetCarryType.AnyHand);
            tempAssetCarryingTypeList.Add(Enums.AssetCarryType.RightHand);
            tempAssetCarryingTypeList.Add(Enums.AssetCarryType.LeftHand);
        }
        else
        {
            if (personModel.carriedAssetRightHandReferenceID.Equals(string.Empty))
            {
                tempAssetCarryingTypeList.Add(Enums.AssetCarryType.RightHand);
            }
            if (personModel.carriedAssetLeftHandReferenceID.Equals(string.Empty))
            {
                tempAssetCarryingTypeList.Add(Enums.AssetCarryType.LeftHand);
            }
        }

        if (personModel.carriedAssetBackReferenceID.Equals(string.Empty))
        {
            tempAssetCarryingTypeList.Add(Enums.AssetCarryType.Back);
        }
        if (personModel.carriedAssetFrontReferenceID.Equals(string.Empty))
        {
            tempAssetCarryingTypeList.Add(Enums.AssetCarryType.Front);
        }

        return tempAssetCarryingTypeList;
    }

    /// <summary>
    /// Returns if the person can carry an asset based on whether they have any free carry positions.
    /// </summary>
    /// <returns></returns>
    public bool CanCarryAsset()
    {
        // This ignores the carry type of the asset about to be picked up, so true means some slot
        // is free, not that a given asset fits.
        return (GetPossibleCarryingPositions().Count > 0);
    }

    /// <summary>
    /// Returns whether or not an asset matching the content type is being carried. 
    /// </summary>
    /// <param name="contentType"></param>
    /// <returns></returns>
    public bool IsCarryingAssetByContent(Enums.DeliveryContentType contentType)
    {
        // Returns on the first match; with Unspecified it is true as soon as any carried ID
        // resolves to a loaded asset.
        for (int i = 0; i < personModel.carriedAssetsReferenceList.Count; i++)
        {
            tempAsset = Singleton<AirportController>.Instance.GetAssetByReferenceID(personModel.carriedAssetsReferenceList[i]);

            if (tempAsset != null)
            {
                if (tempAsset.GetModel<AssetModel>().contentType == contentType || contentType == Enums.DeliveryContentType.Unspecified)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns whether or not an asset matching the container type is being carried. 
    /// </summary>
    /// <param name="containerType"></param>
    /// <returns></returns>
    public bool IsCarryingAssetByContainer(Enums.DeliveryContainerType containerType)
    {
        for (int i = 0; i < personModel.carriedAssetsReferenceList.Count; i++)
        {
            tempAsset = Singleton<AirportController>.Instance.GetAssetByReferenceID(personModel.carriedAssetsReferenceList[i]);

            if (tempAsset != null)
            {
                if (tempAsset.GetModel<AssetModel>().containerType == containerType || containerType == Enums.DeliveryContainerType.Unspecified)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns whether or not an asset that has been checked in is being carried. 
    /// </summary>
    /// <returns></returns>
    public bool IsCarryingCheckedInAsset()
    {
        // Only transportable assets can count, and only once they are flagged as checked in.
        for (int i = 0; i < personModel.carriedAssetsReferenceList.Count; i++)
        {
            tempAsset = Singleton<AirportController>.Instance.GetAssetByReferenceID(personModel.carriedAssetsReferenceList[i]);

            if (tempAsset != null)
            {
                if (tempAsset is TransportableAssetController && tempAsset.GetModel<TransportableAssetModel>().hasBeenCheckedIn)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns whether or not an asset that matches the reference ID is being carried. 
    /// </summary>
    /// <returns></returns>
    public bool IsCarryingAssetByReferenceID(string assetReferenceID)
    {
        // Checks the ID list only, so it is true even when the asset is not loaded.
        return personModel.carriedAssetsReferenceList.Contains(assetReferenceID);
    }

    /// <summary>
    /// Returns the first asset that matches the container type being carried. 
    /// </summary>
    /// <returns></returns>
    public AssetController GetCarriedAssetByContainer(Enums.DeliveryContainerType containerType)
    {
        // First match in carried-list order; Unspecified returns the first loaded asset, and the
        // result is null when nothing matches.
        for (int i = 0; i < personModel.carriedAssetsReferenceList.Count; i++)
        {
            tempAsset = Singleton<AirportController>.Instance.GetAssetByReferenceID(personModel.carriedAssetsReferenceList[i]);

            if (tempAsset != null)
            {
                if (tempAsset.GetModel<AssetModel>().containerType == containerType || containerType == Enums.DeliveryContainerType.Unspecified)
                {
                    return tempAsset;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the number of assets currently being carried. 
    /// </summary>
    /// <returns></returns>
    public int GetNumberOfCarriedAssets()
    {
        // Counts only IDs that resolve to a loaded asset, so the result can be lower than the
        // carried list's length.
        int count = 0;
        for (int i = 0; i < personModel.carriedAssetsReferenceList.Count; i++)
        {
            tempAsset = Singleton<AirportController>.Instance.GetAssetByReferenceID(personModel.carriedAssetsReferenceList[i]);

            if (tempAsset != null)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Moves person to the first queue point of an interaction object's queue. Used to allow multiple people to queueing to an interation point simoultaniously without blocking eachother.
    /// </summary>
    protected IEnumerator MoveToQueueEntryPoint()
    {
        // isQueueing is on only for this walk, so GoToPosition handles node occupancy on the way;
        // the current item has to be a desk, since its attached queue supplies the entry point.
        SetCurrentInteractionItem();

        this.PersonModel.isQueueing = true;
        yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Path, Enums.MovementType.ExactTarget, (currentInteractionItem as DeskController).attachedQueue.GetQueueEntryPoint(), Vector3.zero, false));
        this.PersonModel.isQueueing = false;
    }

    /// <summary>
    /// Appends person to the end of a queue at an interation point. Waits until there is room in the queue.
    /// </summary>
    protected IEnumerator EnterQueue()
    {
        SetCurrentInteractionItem();

        if (currentNode == null)
        {
            // A person not yet on a node claims the node under its truncated position; the int
            // casts cut toward zero, so (3.7, -1.2) looks up (3, -1).
            currentNode = Singleton<GridController>.Instance.GetPersonNodeFromPosition(new Vector2((int)transform.position.x, (int)transform.position.y));
            currentNode.Occupy(GetPersonReferenceID(), currentNode.worldPosition, currentInteractionItem.GetReferenceID());
        }

        // The last element of the queue's point list is where a new queuer enters.
        nextQueuePoint = (currentInteractionItem as DeskController).attachedQueue.queuePointList.ElementAt((currentInteractionItem as DeskController).attachedQueue.queuePointList.Count - 1);
        // Waits while someone else holds that point. If the queue's last point changes meanwhile,
        // the static queue is restarted and the person wanders off instead.
        while (nextQueuePoint.IsOccupied(GetPersonReferenceID()))
        {
            if (nextQueuePoint == null || nextQueuePoint != (currentInteractionItem as DeskController).attachedQueue.GetLastQueuePoint())
            {
                restartStaticQueueingAction();
                yield return StartCoroutine(Wander());
                break;
            }

            yield return randomShortWait;
        }

        // Claiming the point, counting the queuer and then releasing the node makes the queue
        // point, not the grid node, what holds this person's place.
        currentQueuePoint = nextQueuePoint;
        currentQueuePoint.OccupyByIndex(0, GetPersonReferenceID());

        (currentInteractionItem as DeskController).attachedQueue.currentQueuers++;
        currentNode.Unoccupy(GetPersonReferenceID(), currentNode.worldPosition, currentInteractionItem.GetReferenceID());
    }
    /// <summary>
    /// Move person through a static queue. Person moves to each queue point in order.
    /// </summary>
    protected IEnumerator MoveThroughStaticQueue()
    {
        // The person's place is tracked by currentQueuePointIndex, which counts down from the last
        // list element toward 0 as each point is reached; the person walks toward
        // currentQueuePoint, the point it has claimed, while nextQueuePoint is the one it waits to
        // be free.
        SetCurrentInteractionItem();

        this.PersonModel.isMovingThroughStaticQueue = true;

        // -1 is the value set by InitiatePassSecurity and ResetMovementVariables, so a new queuer
        // starts at the end of the list.
        if (this.PersonModel.currentQueuePointIndex == -1)
        {
            //Person has just joined queue.
            this.PersonModel.currentQueuePointIndex = (currentInteractionItem as DeskController).attachedQueue.queuePointList.Count - 1;
        }

        bool shouldBreakQueueing = false;
        // After loading a save, the claimed and target points are rebuilt from the stored index.
        if (this.PersonModel.spawnedFromSerializer)
        {
            //The model was loaded from save and the person already had exchanged nextQueuePoint with currentQueuePoint sometime during the queueing process.

            //Person is first in queue, proceed with queueing.
            if (this.PersonModel.currentQueuePointIndex == (currentInteractionItem as DeskController).attachedQueue.queuePointList.Count - 1)
            {
                nextQueuePoint = (currentInteractionItem as DeskController).attachedQueue.queuePointList.ElementAt(this.PersonModel.currentQueuePointIndex);
                currentQueuePoint = nextQueuePoint;
            }
            //Queue already passed, return to wandering.
            else if (this.PersonModel.currentQueuePointIndex + 1 >= (currentInteractionItem as DeskController).attachedQueue.queuePointList.Count)
            {
                // This branch is reached with an index at or past Count, meaning the queue now has
                // fewer points than when the person joined, so queueing restarts.
                restartStaticQueueingAction();
                yield return StartCoroutine(Wander());
                shouldBreakQueueing = true;
            }
            //Person is in middle of queue, needs to proceed to next queue point from the current point.
            else
            {
                // Middle of the queue: the claimed point is the one after the stored index and the
                // target is the stored index itself, so the walk resumes between them.
                currentQueuePoint = (currentInteractionItem as DeskController).attachedQueue.queuePointList.ElementAt(Utils.Clamp(this.PersonModel.currentQueuePointIndex + 1, 0, (currentInteractionItem as DeskController).attachedQueue.queuePointList.Count));
                nextQueuePoint = (currentInteractionItem as DeskController).attachedQueue.queuePointList.ElementAt(Utils.Clamp(this.PersonModel.currentQueuePointIndex, 0, (currentInteractionItem as DeskController).attachedQueue.queuePointList.Count));
            }
        }

        while (true)
        {
            if (shouldBreakQueueing)
            {
                yield break;
            }

            // Yields before the checks, so each pass costs one frame.
            yield return null;

            // A target point that no longer exists ends queueing and sends the person wandering.
            if (nextQueuePoint == null)
            {
                restartStaticQueueingAction();
                yield return StartCoroutine(Wander());
                break;
            }

            // A target held by someone else halts the person; once it is free, occupancy moves
            // from the claimed point to the target.
            if (nextQueuePoint.IsOccupied(GetPersonReferenceID()))
            {
                this.PersonModel.canMove = false;
            }
            else
            {
                if (currentQueuePoint == null) //Last ReAssigned currentQueuePoint might have been destroyed when used as nextQueuePoint during queueing process.
                {
                    currentQueuePoint = nextQueuePoint;
                }

                if (currentQueuePoint != nextQueuePoint)
                {
                    currentQueuePoint.ReleaseInteractionPoint(currentQueuePoint.transform, GetPersonReferenceID());
                    currentQueuePoint = nextQueuePoint;
                    currentQueuePoint.OccupyByIndex(0, GetPersonReferenceID());
                }

                this.PersonModel.canMove = true;
            }

            // Reaching the target moves the index one step toward 0. With three points: index 2
            // targets point 2, then 1, then 0; reaching point 0 makes the index -1 and claims it,
            // and the next pass, still within tolerance, makes it -2 and leaves the loop.
            if (Utils.IsPositionWithinArea(transform.position, this.PersonModel.currentAcceptedTargetDistance, nextQueuePoint.transform.position))
            {
                this.PersonModel.currentQueuePointIndex--;

                if (this.PersonModel.currentQueuePointIndex >= 0)
                {
                    // An index beyond the list means points were removed while queueing, so
                    // queueing restarts.
                    if (this.PersonModel.currentQueuePointIndex >= (currentInteractionItem as DeskController).attachedQueue.queuePointList.Count)
                    {
                        restartStaticQueueingAction();
                        yield return StartCoroutine(Wander());
                        break;
                    }

                    nextQueuePoint = (currentInteractionItem as DeskController).attachedQueue.queuePointList.ElementAt(this.PersonModel.currentQueuePointIndex);
                }
                else if (this.PersonModel.currentQueuePointIndex == -1)
                {
                    currentQueuePoint = nextQueuePoint;
                    currentQueuePoint.OccupyByIndex(0, GetPersonReferenceID());
                }
                else
                {
                    break;
                }
            }

            if (this.PersonModel.canMove)
            {
                animationManager.ToggleWalk(true);

                // Turning here runs at four times the walk speed, faster than in GoToPosition.
                MovementController.Move(transform, currentQueuePoint.transform.position, this.PersonModel.currentWalkSpeed);
                if (Vector2.Distance(currentQueuePoint.transform.position, transform.position) > .25f)
                {
                    MovementController.RotateTowards(transform, currentQueuePoint.transform.position, this.PersonModel.currentWalkSpeed * 4f);
                }
            }
            else
            {
                animationManager.ToggleWalk(false);
                yield return randomShortWait;
            }
        }

        animationManager.ToggleWalk(false);

        // At the end of the queue the person waits for the desk to be operated; if the desk stops
        // letting people wait, the person steps one unit to its left and the step is cancelled.
        while (!currentInteractionItem.isOperated)
        {
            if (!(currentInteractionItem as DeskController).queuersShouldWait)
            {
                yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Direct, Enums.MovementType.ExactTarget, GetPositionInLocalDirectionAndRange(Enums.DirectionNonCompass.Left, 1f), Vector3.zero, false)); //Person will wait in queue side alley.
                cancellationAction("The desk I was queueing to was closed!");
                break;
            }
            else
            {
                yield return randomShortWait;
            }
        }

        // Security stations lose their queuer count here; other desks lower it in
        // InteractWithDesk.
        if (currentInteractionItem is SecurityStationController)
        {
            (currentInteractionItem as DeskController).attachedQueue.currentQueuers--;
        }

        this.PersonModel.isMovingThroughStaticQueue = false;
    }

    /// <summary>
    /// Removes person from current queue (if there is one) and moves to the back of a queue at an interation point. Stops when at end of queue.
    /// </summary>
    protected IEnumerator MoveThroughDynamicQueue()
    {
        // The queuer count goes up before walking, and isQueueing makes the path walk claim and
        // pass on grid nodes so people line up one behind another.
        SetCurrentInteractionItem();

        this.PersonModel.isQueueing = true;

        (currentInteractionItem as DeskController).attachedQueue.currentQueuers++;

        tempTransformPosition = (currentInteractionItem as DeskController).GetEntryPoint();
        yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Path, Enums.MovementType.ExactTarget, tempTransformPosition.position, tempTransformPosition.eulerAngles, false));

        this.PersonModel.isQueueing = false;
    }

    /// <summary>
    /// Awaits the current interaction item to become available and sets the person on the right position to interact with it.
    /// </summary>
    protected IEnumerator WaitForDeskInteractionPoint()
    {
        // Static queues hold the person's place with a queue point and dynamic ones with a grid
        // node; whichever applies is claimed here if not already held, before waiting.
        SetCurrentInteractionItem();

        if ((currentInteractionItem as DeskController).attachedQueue.queueType == Enums.QueueType.Static)
        {
            if (currentQueuePoint == null)
            {
                // Takes the queue's GetFirstQueuePoint result when no point was held yet.
                SetCurrentQueuePointAsLast();
            }

            currentQueuePoint.OccupyByIndex(0, GetPersonReferenceID());
        }
        else if ((currentInteractionItem as DeskController).attachedQueue.queueType == Enums.QueueType.Dynamic)
        {
            //If nudged wasen't set up the first time on nodes.
            if (currentNode == null)
            {
                currentNode = Singleton<GridController>.Instance.GetPersonNodeFromPosition(new Vector2((int)transform.position.x, (int)transform.position.y));
                currentNode.Occupy(GetPersonReferenceID(), currentNode.worldPosition, currentInteractionItem.GetReferenceID());
            }
        }

        Think("It's almost my turn.");

        //Stand still at end of queue until first in queue has been completed.
        while (!currentInteractionItem.isOperated)
        {
            // Same closed-desk exit as in MoveThroughStaticQueue, except that this step returns
            // straight away.
            if (!(currentInteractionItem as DeskController).queuersShouldWait)
            {
                yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Direct, Enums.MovementType.ExactTarget, GetPositionInLocalDirectionAndRange(Enums.DirectionNonCompass.Left, 1f), Vector3.zero, false)); //Person will wait in queue side alley.
                cancellationAction("The desk I was queueing to was closed!");
                yield break;
            }
            else
            {
                yield return randomShortWait;
            }
        }

        currentInteractionPoint = null;

        // Polls every 0.1 seconds until the desk hands out a free point for this person type,
        // recording its index on the model so it can be found again after restoring.
        while (currentInteractionPoint == null)
        {
            currentInteractionPoint = currentInteractionItem.GetAvailableInteractionPoint(this.PersonModel.personType, true, GetPersonReferenceID());

            if (currentInteractionPoint != null)
            {
                this.PersonModel.currentInteractionPointIndex = currentInteractionItem.GetInteractionPointIndexByTransform(currentInteractionPoint);
            }

            yield return veryShortWait;
        }
    }

    /// <summary>
    /// Performs an interaction with the proper position. waits at current desk until interaction is complete.
    /// </summary>
    protected IEnumerator InteractWithDesk()
    {
        // Gives up the place in line (queue point or grid node), lowers the queuer count, then
        // walks and turns onto the interaction point; every item but a boarding desk adds a
        // one-second pause before payment is tried.
        SetCurrentInteractionItem();
        SetCurrentInteractionItemPoint();

        if ((currentInteractionItem as DeskController).attachedQueue.queueType == Enums.QueueType.Static)
        {
            if (currentQueuePoint == null)
            {
                SetCurrentQueuePointAsLast();
            }

            currentQueuePoint.ReleaseInteractionPoint(currentQueuePoint.transform, GetPersonReferenceID());
        }
        else if ((currentInteractionItem as DeskController).attachedQueue.queueType == Enums.QueueType.Dynamic)
        {
            if (currentNode != null)
            {
                currentNode.Unoccupy(GetPersonReferenceID(), currentNode.worldPosition, currentInteractionItem.GetReferenceID());
            }
        }

        (currentInteractionItem as DeskController).attachedQueue.currentQueuers--;
        Think("It's my turn.");

        yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Direct, Enums.MovementType.ExactTarget, currentInteractionPoint.position, currentInteractionPoint.eulerAngles, true));

        if (currentInteractionItem.itemType != Enums.ItemType.BoardingDesk)
        {
            yield return oneSecondWait;
        }

        // Payment happens only when the person's cached room belongs to a franchise.
        AttemptPay();
    }

    /// <summary>
    /// Releases current interaction point from the given interaction item and resets person model for interaction for a fresh start.
    /// </summary>
    protected IEnumerator LeaveQueue()
    {
        // Frees the interaction point before wandering away from it.
        SetCurrentInteractionItem();
        SetCurrentInteractionItemPoint();

        currentInteractionItem.ReleaseInteractionPoint(currentInteractionPoint, GetPersonReferenceID());
        yield return StartCoroutine(Wander());

        //Reset to default for next search.
        if ((currentInteractionItem as DeskController).itemType == Enums.ItemType.CafeCounter)
        {
            // After a cafe counter the dependency switches to seats and the old item and point are
            // forgotten, so a later search by dependency looks for seats.
            this.PersonModel.currentInteractionItemGroupDependency = Enums.InteractionItemGroup.Seats;
            this.PersonModel.currentInteractionItemReferenceID = string.Empty;
            this.PersonModel.currentInteractionPointIndex = -1;

            currentInteractionItem = null;
            currentInteractionPoint = null;
        }
    }

    /// <summary>
    /// Moves person to transportation vehicle deboarding point.
    /// </summary>
    protected IEnumerator DeboardTransportationVehicle()
    {
        // The transit structure is re-resolved from the model, and the person walks straight to
        // its deboarding point.
        SetCurrentTransitStructureController();

        //The model is now spawned within the airport.
        this.PersonModel.isAtAirport = true;

        tempTransformPosition = currentTransitStructure.GetPersonDeboardingPoint();
        yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Direct, Enums.MovementType.ExactTarget, tempTransformPosition.position, tempTransformPosition.eulerAngles, false));
    }

    /// <summary>
    /// Moves person to a random walkable position near the transit structure after deboarding.
    /// </summary>
    protected IEnumerator MoveToTransitStructureControllerDeboarding()
    {
        SetCurrentTransitStructureController();

        Think("I have arrived at the airport.");

        // Leaves along a path to a walkable spot near a random position inside the structure's
        // border, and only then counts as deboarded.
        yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Path, Enums.MovementType.NearTarget, currentTransitStructure.GetRandomWalkablePositionWithinBorder(), Vector3.zero, false));
        this.PersonModel.hasDeboarded = true;
    }

    /// <summary>
    /// Moves person to the boarding point of transit structure.
    /// </summary>
    protected IEnumerator MoveToTransitStructureControllerBoardingPoint()
    {
        SetCurrentTransitStructureController();

        Think("I'm leaving the airport.");

        // Joins the structure's queueing list and walks the path with isQueueing on, so people
        // line up node by node toward the boarding point; isLeaving is set only after arrival.
        this.PersonModel.isQueueing = true;

        currentTransitStructure.AddPersonToQueueingList(GetPersonReferenceID());
        yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Path, Enums.MovementType.ExactTarget, currentTransitStructure.GetPersonBoardingPoint().position, Vector3.zero, false));
        this.PersonModel.isLeaving = true;

        this.PersonModel.isQueueing = false;
    }

    /// <summary>
    /// Person waits for transit structure to supply a transportation vehicle for boarding.
    /// </summary>
    protected IEnumerator WaitForTransportationVehicle()
    {
        SetCurrentTransitStructureController();

        // A person not yet holding a node claims the one under it, owned by the transit structure,
        // and releases it once a vehicle is available.
        if (currentNode == null)
        {
            currentNode = Singleton<GridController>.Instance.GetPersonNodeFromPosition(new Vector2((int)transform.position.x, (int)transform.position.y));
            currentNode.Occupy(GetPersonReferenceID(), currentNode.worldPosition, currentQueueingObject.GetReferenceID());
        }

        while (!currentTransitStructure.IsVehicleAvailable())
        {
            // If the structure shuts down while the person waits, the step is cancelled.
            if (!currentTransitStructure.isActivated)
            {
                cancellationAction("Transit structure was shut down!");
                yield break;
            }
            else
            {
                yield return randomShortWait;
            }
        }

        currentNode.Unoccupy(GetPersonReferenceID(), currentNode.worldPosition, currentQueueingObject.GetReferenceID());
    }

    /// <summary>
    /// Person moves to the transportation vehicle's drivers entry.
    /// </summary>
    protected IEnumerator BoardTransportationVehicle()
    {
        SetCurrentTransitStructureController();

        // The vehicle is the object currently occupying the structure, and its driver's-door
        // boarding point is the target.
        tempTransportationVehicle = Singleton<TrafficController>.Instance.GetVehicleByReferenceID<TransportationVehicleController>(currentTransitStructure.occupyingObjectReferenceID);

        Think("I'm boarding a transportation vehicle.");
        currentTransitStructure.AddPersonToBoardingList(GetPersonReferenceID());

        tempTransformPosition = tempTransportationVehicle.vdm.GetBoardingPoint(Enums.VehicleDoorType.DriversDoor);
        yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Direct, Enums.MovementType.ExactTarget, tempTransformPosition.position, tempTransformPosition.eulerAngles, false));

        // Boarding is requested from the structure only after the person has reached the door
        // point.
        currentTransitStructure.RequestBoarding(this);
    }

    /// <summary>
    /// Handles the initiation of passenger security.
    /// </summary>
    protected void InitiatePassSecurity()
    {
        // Resetting the queue index makes MoveThroughStaticQueue start this person at the end of
        // the security queue, and the dependency switches interaction searches to desks.
        this.PersonModel.currentQueuePointIndex = -1;
        this.PersonModel.currentInteractionItemGroupDependency = Enums.InteractionItemGroup.Desks;

        this.Think("I'm going to the security queue.");

        speechBubble.Speak(Enums.IconType.SecurityIcon, true);
    }

    /// <summary>
    /// Person waits for XRay drop bag point availability and progresses through alert check (if they have one) to XRay conveyor belt.
    /// </summary>
    protected IEnumerator WaitForXRayDropBagPointAvailability()
    {
        // Claims a queue point if none is held, waits for the station to be operated, then waits
        // for the X-ray system to free up; the flag is taken after a short random pause, and then
        // every queue point this person holds is released.
        SetCurrentSecurityStation();

        if (currentQueuePoint == null)
        {
            SetCurrentQueuePointAsLast();

            currentQueuePoint.OccupyByIndex(0, GetPersonReferenceID());
        }

        while (!currentInteractionItem.isOperated)
        {
            // A station that stops letting people wait sends the person one unit to the left and
            // cancels the step.
            if (!(currentInteractionItem as DeskController).queuersShouldWait)
            {
                yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Direct, Enums.MovementType.ExactTarget, GetPositionInLocalDirectionAndRange(Enums.DirectionNonCompass.Left, 1f), Vector3.zero, false)); //Person will wait in queue side alley.
                cancellationAction("Security check-point was shut down!");
                yield break;
            }
            else
            {
                yield return randomShortWait;
            }
        }

        // Checked every frame; the flag is released by the person ahead in
        // WaitForMetalDetectorAvailability, or when a station closes there.
        while ((currentInteractionItem as SecurityStationController).XRaySystemOccupied)
        {
            yield return null;
        }

        yield return randomShortWait;

        (currentInteractionItem as SecurityStationController).XRaySystemOccupied = true;

        if (currentQueuePoint != null)
        {
            currentQueuePoint.ReleaseInteractionPoint(currentQueuePoint.transform, GetPersonReferenceID());
        }

        (currentInteractionItem as SecurityStationController).attachedQueue.ReleaseAllQueuePoints(GetPersonReferenceID());
    }

    /// <summary>
    /// Walks to the last passable point infront of drop bag point.
    /// </summary>
    protected IEnumerator GoToXRayDropBagPoint()
    {
        SetCurrentSecurityStation();

        tempTransformPosition = (currentInteractionItem as SecurityStationController).XRaySystemPersonAssetDropPoint;
        yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Direct, Enums.MovementType.ExactTarget, tempTransformPosition.position, tempTransformPosition.eulerAngles, false));
    }

    /// <summary>
    /// Person drops all transportable assets not yet checked in at the XRay drop bag point. 
    /// </summary>
    protected IEnumerator DropBagAtXRay()
    {
        // Every carried transportable asset not yet checked in is put down and sent into the
        // scanner at the station's start point; the as cast turns other asset types into null, and
        // they are skipped. Passengers' items are retagged as carry-on baggage first.
        SetCurrentSecurityStation();

        yield return randomShortWait;

        for (int i = 0; i < PersonModel.carriedAssetsReferenceList.Count; i++)
        {
            tempAsset = Singleton<AirportController>.Instance.GetAssetByReferenceID(PersonModel.carriedAssetsReferenceList[i]) as TransportableAssetController;

            if (tempAsset != null)
            {
                if (!tempAsset.GetModel<TransportableAssetModel>().hasBeenCheckedIn)
                {
                    if (this is PassengerController)
                    {
                        tempAsset.GetModel<TransportableAssetModel>().containerType = Enums.DeliveryContainerType.CarryOnBaggage;
                    }

                    PutDownAssetByReferenceID(tempAsset.GetAssetReferenceID());
                    (tempAsset as TransportableAssetController).ProcessAssetInXRayScanner((currentInteractionItem as SecurityStationController).XRaySystemAssetStartPoint, currentInteractionItem.GetReferenceID());

                    // A short random pause separates each item.
                    yield return randomShortWait;
                }
            }
        }
    }

    /// <summary>
    /// Person waits until metal detector point is available to progress to. 
    /// </summary>
    protected IEnumerator WaitForMetalDetectorAvailability()
    {
        // Claims the rear queue point if none is held, then waits for operation; if the station
        // closes, the person frees the X-ray system, collects each unchecked item once it has left
        // the belt, walks to the open exit and cancels.
        SetCurrentSecurityStation();

        if (currentQueuePoint == null)
        {
            SetCurrentQueuePointAsLast();

            currentQueuePoint.GetAvailableInteractionPoint(PersonModel.personType, true, GetPersonReferenceID());
        }

        while (!currentInteractionItem.isOperated)
        {
            if (!(currentInteractionItem as DeskController).queuersShouldWait)
            {
                (currentInteractionItem as SecurityStationController).XRaySystemOccupied = false;

                for (int i = 0; i < PersonModel.carriedAssetsReferenceList.Count; i++)
                {
                    tempAsset = Singleton<AirportController>.Instance.GetAssetByReferenceID(PersonModel.carriedAssetsReferenceList[i]);

                    if (tempAsset != null)
                    {
                        if (!tempAsset.GetModel<TransportableAssetModel>().hasBeenCheckedIn)
                        {
                            // Items still on the belt are waited for each frame before being
                            // carried again.
                            while (tempAsset.GetModel<TransportableAssetModel>().isInConveyorBeltSystem)
                            {
                                yield return null;
                            }

                            StartCarryAsset(tempAsset, true, true);
                            yield return veryShortWait;
                        }
                    }
                }

                yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Direct, Enums.MovementType.ExactTarget, (currentInteractionItem as SecurityStationController).XRaySystemOpenExitPoint.position, Vector3.zero, false));
                cancellationAction("Security check-point was shut down.");
                yield break;
            }
            else
            {
                yield return randomShortWait;
            }
        }

        // Waits for the metal detector to be free, then releases the X-ray system and claims the
        // detector together.
        while ((currentInteractionItem as SecurityStationController).metalDetectorOccupied)
        {
            yield return null;
        }

        yield return randomShortWait;

        (currentInteractionItem as SecurityStationController).XRaySystemOccupied = false;
        (currentInteractionItem as SecurityStationController).metalDetectorOccupied = true;
    }

    /// <summary>
    /// Person walks to the metal detector point.
    /// </summary>
    protected IEnumerator GoToMetalDetectorEntryPoint()
    {
        SetCurrentSecurityStation();

        // With nothing carried (Unspecified matches any asset) the person releases its queue point
        // here; otherwise the point stays held.
        if (!IsCarryingAssetByContainer(Enums.DeliveryContainerType.Unspecified))
        {
            if (currentQueuePoint == null)
            {
                SetCurrentQueuePointAsLast();
            }

            currentQueuePoint.ReleaseInteractionPoint(currentQueuePoint.transform, GetPersonReferenceID());
        }

        // Records which checkpoint the person went through.
        this.PersonModel.passedSecurityCheckpointReferenceID = currentInteractionItem.GetReferenceID();

        tempTransformPosition = (currentInteractionItem as SecurityStationController).metalDetectorEntryPoint;
        yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Direct, Enums.MovementType.ExactTarget, tempTransformPosition.position, tempTransformPosition.eulerAngles, false));
    }

    /// <summary>
    /// Person is scanned by the metal detector.
    /// </summary>
    protected IEnumerator EnterMetalDetector()
    {
        SetCurrentSecurityStation();

        Think("Going through detector.");

        tempTransformPosition = (currentInteractionItem as SecurityStationController).metalDetectorDetectionPoint;
        yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Direct, Enums.MovementType.ExactTarget, tempTransformPosition.position, tempTransformPosition.eulerAngles, false));
    }

    /// <summary>
    /// Person goes through metal detector scan and gets searched if suspected.
    /// </summary>
    protected IEnumerator GoThroughMetalDetector()
    {
        SetCurrentSecurityStation();

        // The station decides whether the person is searched. In both outcomes the detector is
        // released only after the person has walked off it, at the search point or the exit point.
        bool passedMetalDetector = (currentInteractionItem as SecurityStationController).RequestMetalDetectionAnalysis();
        if (!passedMetalDetector)
        {
            Think("I'm getting searched.");

            tempTransformPosition = (currentInteractionItem as SecurityStationController).metalDetectorPassengerSearchPoint;
            yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Direct, Enums.MovementType.ExactTarget, tempTransformPosition.position, tempTransformPosition.eulerAngles, true));
            yield return new WaitForSeconds(Utils.RandomRangeI(1, 2));
            (currentInteractionItem as SecurityStationController).metalDetectorOccupied = false;
        }
        else
        {
            Think("I didn't get searched.");

            tempTransformPosition = (currentInteractionItem as SecurityStationController).metalDetectorExitPoint;
            yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Direct, Enums.MovementType.ExactTarget, tempTransformPosition.position, tempTransformPosition.eulerAngles, false));
            (currentInteractionItem as SecurityStationController).metalDetectorOccupied = false;
        }
    }

    /// <summary>
    /// Person goes to the XRay pick up point. 
    /// </summary>
    protected IEnumerator GoToXRayBagPickUpPoint()
    {
        SetCurrentSecurityStation();

        tempTransformPosition = (currentInteractionItem as SecurityStationController).XRaySystemPersonAssetPickupPoint;
        yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Direct, Enums.MovementType.ExactTarget, tempTransformPosition.position, tempTransformPosition.eulerAngles, false));
    }

    /// <summary>
    /// Person collects all transportable assets not yet checked in at the XRay pick up point.
    /// </summary>
    protected IEnumerator PickUpBagAtXRay()
    {
        SetCurrentSecurityStation();

        // Waits for each unchecked item to leave the belt, then picks it up again with
        // hasBeenCarriedBefore set, which reassigns its slot and restores its sorting without
        // touching the carried list.
        for (int i = 0; i < PersonModel.carriedAssetsReferenceList.Count; i++)
        {
            tempAsset = Singleton<AirportController>.Instance.GetAssetByReferenceID(PersonModel.carriedAssetsReferenceList[i]);

            if (tempAsset != null)
            {
                if (!tempAsset.GetModel<TransportableAssetModel>().hasBeenCheckedIn)
                {
                    while (tempAsset.GetModel<TransportableAssetModel>().isInConveyorBeltSystem)
                    {
                        yield return null;
                    }

                    StartCarryAsset(tempAsset, true, true);

                    yield return randomShortWait;
                }
            }
        }
    }

    /// <summary>
    /// Marks the person as having passed security and walks them to the secure exit point of the security station.
    /// </summary>
    protected IEnumerator LeaveSecurity()
    {
        SetCurrentSecurityStation();

        // Permissions flip from open to secure before the walk, so any path request made
        // afterwards is planned for the secure zone.
        this.PersonModel.hasPassedSecurity = true;

        this.PersonModel.currentGenericZoneType = Enums.GenericZoneType.SecureZone;
        this.PersonModel.permissions.RemoveAllowedGenericZoneType(Enums.GenericZoneType.OpenZone);
        this.PersonModel.permissions.AddToAllowedGenericZoneType(Enums.GenericZoneType.SecureZone);

        Think("I have passed security.");
        yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Direct, Enums.MovementType.ExactTarget, (currentInteractionItem as SecurityStationController).XRaySystemSecureExitPoint.position, Vector3.zero, false));
    }

    /// <summary>
    /// Walks the person to the entry point of the current security area exit. 
    /// </summary>
    protected IEnumerator MoveToSecureZoneExitEntryPoint()
    {
        SetCurrentSecureZoneExit();

        // The exit's entry point index is stored on the model so MoveThroughSecureZoneExit uses
        // the matching exit point. The Path walk ends on a grid node, so a Direct move to the same
        // point follows to land exactly on it; only then does the exit count the person as
        // passing.
        this.PersonModel.currentInteractionPointIndex = currentSecureZoneExit.GetEntryExitPointIndex();

        tempTransformPosition = currentSecureZoneExit.GetEntryPointByIndex(this.PersonModel.currentInteractionPointIndex);
        yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Path, Enums.MovementType.ExactTarget, tempTransformPosition.position, tempTransformPosition.eulerAngles, false));
        yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Direct, Enums.MovementType.ExactTarget, tempTransformPosition.position, tempTransformPosition.eulerAngles, false));
        currentSecureZoneExit.passingPersons++;
    }

    /// <summary>
    /// Walks the person to the open zone side of the security area exit.
    /// </summary>
    protected IEnumerator MoveThroughSecureZoneExit()
    {
        SetCurrentSecureZoneExit();

        tempTransformPosition = (currentSecureZoneExit as SecurityAreaExitController).GetExitPointByIndex(this.PersonModel.currentInteractionPointIndex);
        yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Direct, Enums.MovementType.ExactTarget, tempTransformPosition.position, tempTransformPosition.eulerAngles, false));
        // Leaving the exit lowers its passing count, and permissions flip back from secure to
        // open.
        currentSecureZoneExit.passingPersons--;

        this.PersonModel.currentGenericZoneType = Enums.GenericZoneType.OpenZone;
        this.PersonModel.permissions.RemoveAllowedGenericZoneType(Enums.GenericZoneType.SecureZone);
        this.PersonModel.permissions.AddToAllowedGenericZoneType(Enums.GenericZoneType.OpenZone);
    }

    /// <summary>
    /// Walks the person to the nearest navigatable node from the open zone side of the security area exit.
    /// </summary>
    protected IEnumerator LeaveSecureZoneExitArea()
    {
        SetCurrentSecureZoneExit();

        // The exit is re-resolved from the model before the person wanders away from it.
        yield return StartCoroutine(Wander());
    }

    /// <summary>
    /// Walks the person to a suitable resting item where they will stand still aligned with its rotation. The current resting item and its entry direction needs to be set prior to calling this function.
    /// </summary>
    protected IEnumerator GoToRestingItem()
    {
        SetCurrentInteractionItem();
        SetCurrentInteractionItemPoint();

        Think("I'm going to rest.");
        speechBubble.Speak(Enums.IconType.RestingIcon, true);

        // Front entry walks a path to the nearest node half a unit in front of the point; Back
        // entry walks to the item's entry point; any other entry type leaves the person where it
        // is.
        if (currentInteractionItem.entryDirection == Enums.InteractionItemEntryType.Front)
        {
            yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Path, Enums.MovementType.ExactTarget, Utils.GetNearestNodePositionInFront(currentInteractionPoint.transform, .5f), Vector3.zero, false));
        }
        else if (currentInteractionItem.entryDirection == Enums.InteractionItemEntryType.Back)
        {
            yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Path, Enums.MovementType.ExactTarget, currentInteractionItem.GetInteractionEntryPoint().position, currentInteractionItem.GetInteractionEntryPoint().eulerAngles, false));
        }
    }

    /// <summary>
    /// Walks the person a slight distance forward or backwards and aligns them perfectly with the resting items transform and rotation.
    /// </summary>
    protected IEnumerator AdjustRestingItemPositioning()
    {
        SetCurrentInteractionItem();
        SetCurrentInteractionItemPoint();

        // A Direct move onto the point itself, turning to the point's rotation on arrival.
        yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Direct, Enums.MovementType.ExactTarget, currentInteractionPoint.transform.position, currentInteractionPoint.transform.eulerAngles, true));
    }

    /// <summary>
    /// Has the person stay at the resting item until rested or until the waiting time has passed. 
    /// </summary>
    protected IEnumerator Rest()
    {
        SetCurrentInteractionItem();
        SetCurrentInteractionItemPoint();

        // Office desks play the work animation, anything else the sitting one.
        if (currentInteractionItem.itemType == Enums.ItemType.OfficeDesk)
        {
            animationManager.ToogleWork(true);
        }
        else
        {
            animationManager.SitDown();
        }

        // Tiredness is read once at the start: a tired person stays until Energy reaches 100,
        // anyone else for 30 to 60 game minutes measured on the continuous clock.
        bool isResting = this.PersonModel.isTired ? true : false;
        currentInteractionItem.Interact(true, string.Empty, null, 0);

        activityDurationTime = new TimeSpan(0, Utils.RandomRangeI(30, 60), 0);
        activityCompletionTime = Singleton<TimeController>.Instance.GetCurrentContinuousTime().Add(activityDurationTime);
        if (isResting)
        {
            Think("I'm resting.");
        }
        else
        {
            Think("I'm waiting.");
        }

        activityCompletionSpan = activityCompletionTime - Singleton<TimeController>.Instance.GetCurrentContinuousTime();
        isPerformingActivityByTimeMesaure = true;

        while (true)
        {
            // Each pass of about one second adds 0.5 energy, and 0.1 stress for employees;
            // starting from Energy 40, a tired person needs 120 passes to reach 100.
            this.PersonModel.Energy += .5f;

            activityCompletionSpan = activityCompletionTime - Singleton<TimeController>.Instance.GetCurrentContinuousTime();

            if (this.PersonModel is EmployeeModel)
            {
                (this.PersonModel as EmployeeModel).Stress += .1f;
            }

            if (isResting)
            {
                if (this.PersonModel.Energy >= 100)
                {
                    break;
                }
            }
            else
            {
                if (activityCompletionSpan.TotalMinutes <= 0)
                {
                    break;
                }
            }

            // An outside break request takes effect after a longer random pause, and the flag is
            // cleared for next time.
            if (shouldBreakTimedActivity)
            {
                yield return randomLongWait;
                shouldBreakTimedActivity = false;
                break;
            }

            // A broken item ends the rest: cancel, stand up, pause, and wander off.
            if (currentInteractionItem.isBroken)
            {
                cancellationAction("Rest Item Broke");
                animationManager.StandUp();

                yield return oneSecondWait;

                yield return StartCoroutine(Wander());
                break;
            }

            yield return oneSecondWait;
        }
    }

    /// <summary>
    /// Person stands up from its interaction item and walks away from it.
    /// </summary>
    protected IEnumerator LeaveRestingItem()
    {
        SetCurrentInteractionItem();
        SetCurrentInteractionItemPoint();

        // Standing up is followed by a one-second pause before stepping off the item on the same
        // side it was entered from.
        if (currentInteractionItem.itemType == Enums.ItemType.OfficeDesk)
        {
            animationManager.ToogleWork(false);
        }
        else
        {
            animationManager.StandUp();
        }

        yield return oneSecondWait;


        if (currentInteractionItem.entryDirection == Enums.InteractionItemEntryType.Front)
        {
            yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Direct, Enums.MovementType.ExactTarget, Utils.GetNearestNodePositionInFront(currentInteractionPoint.transform, .5f), Vector3.zero, false));
        }
        else if (currentInteractionItem.entryDirection == Enums.InteractionItemEntryType.Back)
        {
            yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Direct, Enums.MovementType.ExactTarget, currentInteractionItem.GetInteractionEntryPoint().position, currentInteractionItem.GetInteractionEntryPoint().eulerAngles, false));
        }

        Think("I've finished resting.");
        // The interaction point is freed only after the person has stepped off.
        currentInteractionItem.ReleaseInteractionPoint(currentInteractionPoint, GetPersonReferenceID());
    }

    /// <summary>
    /// Lets the person move around randomly within the room that they are currently standing in. If not in a room, choose from any nearby random walkable point.
    /// </summary>
    protected IEnumerator Wander()
    {
        // Inside its current room the person walks a path to a random walkable room position;
        // otherwise it makes a Direct move to a nearby random walkable position its permissions
        // allow. Nothing happens when the chosen point equals the current position.
        SetCurrentRoom();

        tempTargetWaypoint = transform.position;
        if (currentRoom != null && IsPersonInCurrentRoom())
        {
            tempTargetWaypoint = (Vector3)currentRoom.GetRandomWalkableRoomPosition();
            tempMovementMethod = Enums.MovementMethod.Path;
        }
        else
        {
            tempTargetWaypoint = Singleton<GridController>.Instance.GetNearestRandomWalkablePosition(transform.position, personModel.permissions);
            tempMovementMethod = Enums.MovementMethod.Direct;
        }

        if (tempTargetWaypoint != transform.position)
        {
            yield return StartCoroutine(GoToPosition(tempMovementMethod, Enums.MovementType.ExactTarget, tempTargetWaypoint, Vector3.zero, false));
        }
    }

    /// <summary>
    /// Person will stand still for a few seconds.
    /// </summary>
    protected IEnumerator StandStill()
    {
        // Waits a random 2 to 5 seconds as returned by Utils.RandomRangeI.
        yield return new WaitForSeconds(Utils.RandomRangeI(2, 5));
    }

    /// <summary>
    /// Returns whether or not inside the terminal.
    /// </summary>
    /// <returns></returns>
    protected bool IsInside()
    {
        // The terminal foundation under the person decides: built, or unbuilt but being
        // deconstructed, counts as inside, while no foundation or an unbuilt one not being
        // deconstructed counts as outside. The result is also kept in tempIsInside for
        // GoToPosition's node interaction.
        tempCollidingObject = Singleton<GridController>.Instance.GetStructureByTypeFromPosition<PlaceableTerminal>(transform.position, Enums.StructureType.TerminalFoundation);
        if (tempCollidingObject != null)
        {
            if (tempCollidingObject.isBuilt)
            {
                tempIsInside = true;
            }
            else
            {
                if (tempCollidingObject.deconstructionInProgress)
                {
                    tempIsInside = true;
                }
                else
                {
                    tempIsInside = false;
                }
            }
        }
        else
        {
            tempIsInside = false;
        }

        return tempIsInside;
    }

    /// <summary>
    /// Returns whether or not person is in current room.
    /// </summary>
    /// <returns></returns>
    protected bool IsPersonInCurrentRoom()
    {
        // Re-resolves the room first, so the model's room ID must resolve; the test is whether the
        // person lies within roomSize of the room's centre.
        SetCurrentRoom();
        return Utils.IsPositionWithinArea(transform.position, currentRoom.roomSize, Utils.GetCenterPoint(currentRoom.roomStartPos, currentRoom.roomEndPos));
    }

    protected void UpdateNeeds()
    {
        // Mood comes from the total score before this tick's decay: 30 to 40 extremely satisfied,
        // 20 up to 30 somewhat satisfied, 10 up to 20 somewhat unsatisfied, 0 up to 10 extremely
        // unsatisfied; a score outside 0 to 40 leaves mood unchanged.
        float lastTotalNeedScore = PersonModel.TotalNeedScore;

        // Each tick drains energy and bladder by 0.02 to 0.05 and hunger and fun by 0.01 to 0.03.
        PersonModel.Energy -= Utils.RandomRangeF(.02f, .05f);
        PersonModel.Hunger -= Utils.RandomRangeF(.01f, .03f);
        PersonModel.Bladder -= Utils.RandomRangeF(.02f, .05f);
        PersonModel.Fun -= Utils.RandomRangeF(.01f, .03f);

        if (lastTotalNeedScore <= 40 && lastTotalNeedScore >= 30)
        {
            PersonModel.mood = Utils.extremelySatisfiedString;
        }
        else if (lastTotalNeedScore < 30 && lastTotalNeedScore >= 20)
        {
            PersonModel.mood = Utils.somewhatSatisfiedString;
        }
        else if (lastTotalNeedScore < 20 && lastTotalNeedScore >= 10)
        {
            PersonModel.mood = Utils.somewhatUnsatisfiedString;
        }
        else if (lastTotalNeedScore < 10 && lastTotalNeedScore >= 0)
        {
            PersonModel.mood = Utils.extremelyUnsatisfiedString;
        }

        // A need counts as pressing at 50 or below, so Hunger 50 sets isHungry and 50.1 does not.
        PersonModel.isInNeedOfBathroom = IsInNeedOf(PersonModel.Bladder, 50);
        PersonModel.isHungry = IsInNeedOf(PersonModel.Hunger, 50);
        PersonModel.isTired = IsInNeedOf(PersonModel.Energy, 50);
        PersonModel.isBored = IsInNeedOf(PersonModel.Fun, 50);

        if (PersonModel.isInNeedOfBathroom || PersonModel.isHungry || PersonModel.isTired || PersonModel.isBored)
        {
            PersonModel.feelsFine = false;

            // Any need at 25 or below marks the state critical. needIsCritical is cleared only
            // when all four needs are above 50, so it stays set while the lowest need sits between
            // 25 and 50.
            if (PersonModel.Bladder <= 25 || PersonModel.Hunger <= 25 || PersonModel.Energy <= 25 || PersonModel.Fun <= 25)
            {
                PersonModel.needIsCritical = true;
            }
        }
        else
        {
            PersonModel.feelsFine = true;
            PersonModel.needIsCritical = false;
        }
    }
    /// <summary>
    /// Inclusive threshold test: equal values count as in need.
    /// </summary>
    bool IsInNeedOf(float value, float comparer)
    {
        if (value <= comparer)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Should only be called whenever the person has to think.
    /// </summary>
    /// <param name="thoughtText"></param>
    protected void Think(string thoughtText)
    {
        // The thought list is created on first use.
        if (PersonModel.thoughts == null)
        {
            PersonModel.thoughts = new LinkedList<Thought>();
        }

        // Only the latest thought is compared: a repeat of it raises its occurrence count instead
        // of adding an entry. After A then B, thinking B again raises B's count, while thinking A
        // adds a new A.
        if (PersonModel.thoughts.Count > 0)
        {
            tempThought = PersonModel.thoughts.Last();
            if (tempThought != null && tempThought.thoughtText.Equals(thoughtText))
            {
                tempThought.IncreaseThoughtOccurance();
            }
            else
            {
                tempThought = new Thought(thoughtText);
                PersonModel.thoughts.AddLast(tempThought);

                // The history is capped at 150 entries by dropping the oldest.
                if (PersonModel.thoughts.Count > 150)
                {
                    PersonModel.thoughts.RemoveFirst();
                }
            }
        }
        else
        {
            tempThought = new Thought(thoughtText);
            PersonModel.thoughts.AddLast(tempThought);
        }

        // currentThought ends up as the new or repeated thought in every branch.
        PersonModel.currentThought = tempThought;
    }

    /// <summary>
    /// If the person is in a room being controlled by a franchise, attempts to pay for a random product in that franchise. 
    /// </summary>
    protected void AttemptPay()
    {
        // Uses the cached currentRoom without re-resolving it. A random product's price times the
        // franchise's passenger percentage goes to the economy controller, and the value it
        // returns is recorded as a sale; a price of 10 with a percentage of 0.2 passes 2.
        if (currentRoom != null)
        {
            tempFranchise = currentRoom.CurrentBusiness as FranchiseModel;
            if (tempFranchise != null)
            {
                Product tempProduct = tempFranchise.GetRandomProduct();
                if (tempProduct != null)
                {
                    tempFranchise.AddSale(EconomyController.Instance.CollectFranchiseFoodSalesCut(tempProduct.pricePerUnit * tempFranchise.PassengerSalesPercentage, transform));
                    Think("I payed $" + tempProduct.pricePerUnit + " for " + tempProduct.GetProductName());
                }
            }
        }
    }

    /// <summary>
    /// Reports person problem incident and adds it to a notification based on problem type.
    /// </summary>
    /// <param name="personProblem"></param>
    /// <returns></returns>
    protected void ReportPersonProblem(Enums.PersonProblem personProblem, string identifyingReferenceID)
    {
        // Each notification is keyed by the given ID plus a per-problem suffix, which
        // ResolvePersonProblem uses to remove it. Some problems only show a speech bubble and send
        // no notification, and the staff-room problem sends a medium-severity notification with no
        // bubble.
        switch (personProblem)
        {
            case Enums.PersonProblem.CanNotMove:
                NotificationsController.Instance.AttemptSendNotification("A person can't move about the terminal!", transform.position, Enums.NotificationType.Operations, Enums.MessageSeverity.Critical, identifyingReferenceID + "personMovementProblem", GetPersonReferenceID(), Enums.NotificationObjectType.Person, personProblem);
                speechBubble.Speak(Enums.IconType.Confused, false);
                break;
            case Enums.PersonProblem.CanNotCheckIn:
                NotificationsController.Instance.AttemptSendNotification("A passenger can't find it's check-in desk!", transform.position, Enums.NotificationType.Operations, Enums.MessageSeverity.Critical, identifyingReferenceID + "passengerCheckInProblem", GetPersonReferenceID(), Enums.NotificationObjectType.Person, personProblem);
                speechBubble.Speak(Enums.IconType.TimeIcon, false);
                break;
            case Enums.PersonProblem.CanNotPassSecurity:
                NotificationsController.Instance.AttemptSendNotification("A person can't find a suitable security check-point!", transform.position, Enums.NotificationType.Operations, Enums.MessageSeverity.Critical, identifyingReferenceID + "personPassSecurityProblem", GetPersonReferenceID(), Enums.NotificationObjectType.Person, personProblem);
                speechBubble.Speak(Enums.IconType.SecurityIcon, false);
                break;
            case Enums.PersonProblem.CanNotReachStaffRoom:
                NotificationsController.Instance.AttemptSendNotification("An employee can't find a suitable staff room!", transform.position, Enums.NotificationType.Operations, Enums.MessageSeverity.Medium, identifyingReferenceID + "employeeStaffRoomProblem", GetPersonReferenceID(), Enums.NotificationObjectType.Person, personProblem);
                break;
            case Enums.PersonProblem.CanNotReachWorkPosition:
                NotificationsController.Instance.AttemptSendNotification("An employee can't reach it's work position!", transform.position, Enums.NotificationType.Operations, Enums.MessageSeverity.Critical, identifyingReferenceID + "employeeWorkPositionProblem", GetPersonReferenceID(), Enums.NotificationObjectType.Person, personProblem);
                speechBubble.Speak(Enums.IconType.Confused, false);
                break;
            case Enums.PersonProblem.CanNotRelievSelf:
                speechBubble.Speak(Enums.IconType.BathroomIcon, false);
                break;
            case Enums.PersonProblem.CanNotEat:
                speechBubble.Speak(Enums.IconType.RestaurantIcon, false);
                break;
            case Enums.PersonProblem.CanNotRest:
                speechBubble.Speak(Enums.IconType.RestingIcon, false);
                break;
            case Enums.PersonProblem.CanNotHaveFun:
                speechBubble.Speak(Enums.IconType.ShoppingIcon, false);
                break;
            case Enums.PersonProblem.CanNotBoard:
                NotificationsController.Instance.AttemptSendNotification("A passenger can't board!", transform.position, Enums.NotificationType.Operations, Enums.MessageSeverity.Critical, identifyingReferenceID + "passengerBoardProblem", GetPersonReferenceID(), Enums.NotificationObjectType.Person, personProblem);
                speechBubble.Speak(Enums.IconType.TimeIcon, false);
                break;
            case Enums.PersonProblem.CanNotLeaveSecurity:
                NotificationsController.Instance.AttemptSendNotification("A person can't leave the secure zone!", transform.position, Enums.NotificationType.Operations, Enums.MessageSeverity.Critical, identifyingReferenceID + "personLeaveSecurityProblem", GetPersonReferenceID(), Enums.NotificationObjectType.Person, personProblem);
                speechBubble.Speak(Enums.IconType.SecurityIcon, false);
                break;
            case Enums.PersonProblem.CanNotClaimBaggage:
                NotificationsController.Instance.AttemptSendNotification("A passenger can't claim their baggage!", transform.position, Enums.NotificationType.Operations, Enums.MessageSeverity.Critical, identifyingReferenceID + "passengerClaimBaggageProblem", GetPersonReferenceID(), Enums.NotificationObjectType.Person, personProblem);
                speechBubble.Speak(Enums.IconType.BaggageIcon, false);
                break;
            case Enums.PersonProblem.CanNotPassCustoms:
                NotificationsController.Instance.AttemptSendNotification("A passenger can't pass customs!", transform.position, Enums.NotificationType.Operations, Enums.MessageSeverity.Critical, identifyingReferenceID + "passengerPassCustomsProblem", GetPersonReferenceID(), Enums.NotificationObjectType.Person, personProblem);
                speechBubble.Speak(Enums.IconType.SecurityIcon, false);
                break;
            case Enums.PersonProblem.CanNotLeaveAirport:
                speechBubble.Speak(Enums.IconType.TimeIcon, false);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Resolves person problem incident and removes a notification based on problem type.
    /// </summary>
    /// <param name="personProblem"></param>
    /// <returns></returns>
    protected void ResolvePersonProblem(Enums.PersonProblem personProblem, string identifyingReferenceID)
    {
        // Removes by the same ID plus suffix pattern used in ReportPersonProblem; GoToPosition
        // calls this with CanNotMove each time a Path move begins.
        switch (personProblem)
        {
            case Enums.PersonProblem.CanNotMove:
                NotificationsController.Instance.AttemptRemoveNotification(identifyingReferenceID + "personMovementProblem", personProblem);
                break;
            case Enums.PersonProblem.CanNotCheckIn:
                NotificationsController.Instance.AttemptRemoveNotification(identifyingReferenceID + "passengerCheckInProblem", personProblem);
                break;
            case Enums.PersonProblem.CanNotPassSecurity:
                NotificationsController.Instance.AttemptRemoveNotification(identifyingReferenceID + "personPassSecurityProblem", personProblem);
                break;
            case Enums.PersonProblem.CanNotReachStaffRoom:
                NotificationsController.Instance.AttemptRemoveNotification(identifyingReferenceID + "employeeStaffRoomProblem", personProblem);
                break;
            case Enums.PersonProblem.CanNotReachWorkPosition:
                NotificationsController.Instance.AttemptRemoveNotification(identifyingReferenceID + "employeeWorkPositionProblem", personProblem);
                break;
            case Enums.PersonProblem.CanNotRelievSelf:
                NotificationsController.Instance.AttemptRemoveNotification(identifyingReferenceID + "personRelievSelfProblem", personProblem);
                break;
            case Enums.PersonProblem.CanNotEat:
                NotificationsController.Instance.AttemptRemoveNotification(identifyingReferenceID + "passengerEatProblem", personProblem);
                break;
            case Enums.PersonProblem.CanNotRest:
                NotificationsController.Instance.AttemptRemoveNotification(identifyingReferenceID + "personRestProblem", personProblem);
                break;
            case Enums.PersonProblem.CanNotHaveFun:
                NotificationsController.Instance.AttemptRemoveNotification(identifyingReferenceID + "passengerShopProblem", personProblem);
                break;
            case Enums.PersonProblem.CanNotBoard:
                NotificationsController.Instance.AttemptRemoveNotification(identifyingReferenceID + "passengerBoardProblem", personProblem);
                break;
            case Enums.PersonProblem.CanNotLeaveSecurity:
                NotificationsController.Instance.AttemptRemoveNotification(identifyingReferenceID + "personLeaveSecurityProblem", personProblem);
                break;
            case Enums.PersonProblem.CanNotClaimBaggage:
                NotificationsController.Instance.AttemptRemoveNotification(identifyingReferenceID + "passengerClaimBaggageProblem", personProblem);
                break;
            case Enums.PersonProblem.CanNotPassCustoms:
                NotificationsController.Instance.AttemptRemoveNotification(identifyingReferenceID + "passengerPassCustomsProblem", personProblem);
                break;
            case Enums.PersonProblem.CanNotLeaveAirport:
                NotificationsController.Instance.AttemptRemoveNotification(identifyingReferenceID + "personLeaveAirportProblem", personProblem);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// When person is stopped in the middle of a GoToPosition coroutine, some variables need to be reset.
    /// </summary>
    protected void ResetMovementVariables()
    {
        // Puts every movement and queue field back to idle after an interrupted GoToPosition. It
        // releases no nodes or queue points; AttemptResetQueueingInteraction does that and reads
        // currentNode, so it has to run before this clears currentNode.
        currentWaypoint = Vector3.zero;
        this.PersonModel.finalPosition = Vector3.zero;
        currentPath = null;
        currentWaypointIndex = -1;
        this.PersonModel.currentQueuePointIndex = -1;
        this.PersonModel.canMove = false;
        this.PersonModel.isQueueing = false;
        this.PersonModel.isMovingThroughStaticQueue = false;
        this.PersonModel.pathDisrupted = false;
        this.PersonModel.shouldRotate = false;
        this.PersonModel.isStandingStill = false;
        this.PersonModel.shouldBreakDynamicQueue = false;
        currentNode = null;
        nextNode = null;
        pathFound = false;
        pathValidated = false;
        attemptedTargetNode = null;
    }

    /// <summary>
    /// Releases all nodes and queue points the person might be occupying when coroutine is interupted.
    /// </summary>
    protected void AttemptResetQueueingInteraction()
    {
        // Without a queueing object the node is released with an empty owner ID.
        if (currentNode != null)
        {
            if (currentQueueingObject != null)
            {
                currentNode.Unoccupy(GetPersonReferenceID(), currentNode.worldPosition, currentQueueingObject.GetReferenceID());
            }
            else
            {
                currentNode.Unoccupy(GetPersonReferenceID(), currentNode.worldPosition, string.Empty);
            }
        }

        if (currentQueuePoint != null)
        {
            currentQueuePoint.ReleaseInteractionPoint(currentQueuePoint.transform, GetPersonReferenceID());
        }
    }

    /// <summary>
    /// Releases the persons occupancy by current interaction item. Used when interrupted after the interaction point has been aquired.
    /// </summary>
    public void AttemptResetInteractionItemOccupancy()
    {
        // Releases only when the model still records a point index above -1.
        SetCurrentInteractionItem();

        if (currentInteractionItem != null)
        {
            if (this.PersonModel.currentInteractionPointIndex > -1)
            {
                SetCurrentInteractionItemPoint();

                if (currentInteractionPoint != null)
                {
                    currentInteractionItem.ReleaseInteractionPoint(currentInteractionPoint, GetPersonReferenceID());
                }
            }
        }
    }

    /// <summary>
    /// Updates the generic zone type and specific zone type that the person resides in, then updates its permissions accordingly.
    /// </summary>
    void UpdateCurrentZoneTypes()
    {
        // People with global or unrestricted access keep their permissions untouched. For others
        // the zone under the person is looked up; with no generic zone the person counts as in the
        // open zone, and with no specific zone the type is None.
        if (!(PersonModel.permissions.globalAccess || PersonModel.permissions.unrestrictedAccess))
        {
            GenericZone gz = Singleton<GridController>.Instance.GetZoneByTypeFromPosition<GenericZone>(transform.position);
            if (gz != null)
            {
                PersonModel.currentGenericZoneType = gz.genericZoneType;
            }
            else
            {
                PersonModel.currentGenericZoneType = Enums.GenericZoneType.OpenZone;
            }

            SpecificZone sz = Singleton<GridController>.Instance.GetZoneByTypeFromPosition<SpecificZone>(transform.position);
            if (sz != null)
            {
                PersonModel.currentSpecificZoneType = sz.specificZoneType;
            }
            else
            {
                PersonModel.currentSpecificZoneType = Enums.SpecificZoneType.None;
            }

            // Exactly one of open and secure is left allowed, matching where the person stands;
            // other generic zone types change no permissions.
            if (PersonModel.currentGenericZoneType == Enums.GenericZoneType.OpenZone)
            {
                PersonModel.permissions.RemoveAllowedGenericZoneType(Enums.GenericZoneType.SecureZone);
                PersonModel.permissions.AddToAllowedGenericZoneType(Enums.GenericZoneType.OpenZone);
            }
            else if (PersonModel.currentGenericZoneType == Enums.GenericZoneType.SecureZone)
            {
                PersonModel.permissions.RemoveAllowedGenericZoneType(Enums.GenericZoneType.OpenZone);
                PersonModel.permissions.AddToAllowedGenericZoneType(Enums.GenericZoneType.SecureZone);
            }
        }
    }

    /// <summary>
    /// Gets an available suitable transit structure that the person can use, picked at random or by distance depending on the person type.
    /// </summary>
    protected void GetTransitStructure()
    {
        // Passengers and employees pick a transit structure at random and contractors the nearest;
        // other person types leave the field as it was, and the ID is stored on the model only
        // when a structure was found.
        if (this is PassengerController || this is EmployeeController)
        {
            currentTransitStructure = Singleton<AirportController>.Instance.GetAvailableTransitStructure(this.PersonModel, Enums.QueueableObjectPreferenceType.Random, transform.position);
        }
        else if (this is ContractorController)
        {
            currentTransitStructure = Singleton<AirportController>.Instance.GetAvailableTransitStructure(this.PersonModel, Enums.QueueableObjectPreferenceType.Nearest, transform.position);
        }

        if (currentTransitStructure != null)
        {
            this.PersonModel.currentTransitStructureReferenceID = currentTransitStructure.GetReferenceID();
        }
    }

    /// <summary>
    /// Gets the first available suitable security station item that the person can use based on distance.
    /// </summary>
    protected void GetSecurityStation(Vector3 targetPosition)
    {
        // The ID is saved only when a station was found; otherwise the model keeps its previous
        // ID.
        currentInteractionItem = Singleton<AirportController>.Instance.GetAvailableSecurityStation(this.PersonModel.personType, targetPosition);

        if (currentInteractionItem != null)
        {
            this.PersonModel.currentInteractionItemReferenceID = currentInteractionItem.GetReferenceID();
        }
    }

    /// <summary>
    /// Gets the room closest to the person that matches the requested room type.
    /// </summary>
    protected void GetRoom(Enums.RoomType roomType)
    {
        // Nearest open room of the given type; the model ID is stored only on success.
        currentRoom = Singleton<AirportController>.Instance.GetNearestOpenRoom(roomType, transform.position, this.PersonModel);

        if (currentRoom != null)
        {
            this.PersonModel.currentRoomReferenceID = currentRoom.GetReferenceID();
        }
    }

    /// <summary>
    /// Gets the first available suitable interaction item that the person can use based on the interaction item group dependency.
    /// </summary>
    protected void GetInteractionItem(Enums.InteractionItemGroup interactionItemGroup, Enums.DistanceType distanceType, PlaceableRoom currentRoom)
    {
        // On success the item and point are cached and their ID and index saved for later
        // re-resolution; on failure all four are cleared, so no old target survives.
        tempInteractionItemAndPointPackage = Singleton<BuildingController>.Instance.GetInteractionItemByInteractionItemGroup(interactionItemGroup, distanceType, transform.position, this.PersonModel, currentRoom);

        if (tempInteractionItemAndPointPackage.retrievalSuccessful)
        {
            currentInteractionItem = tempInteractionItemAndPointPackage.interactionItem;
            currentInteractionPoint = tempInteractionItemAndPointPackage.interactionPoint;

            this.PersonModel.currentInteractionItemReferenceID = currentInteractionItem.GetReferenceID();
            this.PersonModel.currentInteractionPointIndex = currentInteractionItem.GetInteractionPointIndexByTransform(currentInteractionPoint);
        }
        else
        {
            currentInteractionItem = null;
            currentInteractionPoint = null;

            this.PersonModel.currentInteractionItemReferenceID = string.Empty;
            this.PersonModel.currentInteractionPointIndex = -1;
        }
    }

    /// <summary>
    /// Gets the first available suitable secure zone exit that the person can use based on its permissions.
    /// </summary>
    protected void GetSecureZoneExit(PersonPermissions permissions)
    {
        // Exits near the person are shuffled, and the first one that is built and lies in zones
        // the permissions allow is chosen. If none qualifies, currentSecureZoneExit keeps what it
        // held before, and that exit's ID is stored.
        tempPlaceableItems = Singleton<BuildingController>.Instance.GetObjectListByReferenceIDs<PlaceableItem>(Singleton<GridController>.Instance.GetListOfSecurityExitsFromPosition(transform.position));
        Utils.ShuffleList(tempPlaceableItems);

        for (int i = 0; i < tempPlaceableItems.Count; i++)
        {
            if (!tempPlaceableItems[i].isBuilt)
            {
                continue;
            }

            if (!permissions.HasAccess(tempPlaceableItems[i].currentGenericZoneType, tempPlaceableItems[i].currentSpecificZoneType))
            {
                continue;
            }

            currentSecureZoneExit = tempPlaceableItems[i] as SecurityAreaExitController;
            break;
        }

        if (currentSecureZoneExit != null)
        {
            this.PersonModel.currentSecureZoneExitReferenceID = currentSecureZoneExit.GetReferenceID();
        }
    }

    /// <summary>
    /// Sets the current interaction item variable by reference ID saved on person model.
    /// </summary>
    protected void SetCurrentInteractionItem()
    {
        // Resolves the item from the model's stored ID; the as cast yields null when the resolved
        // object is missing or not an interaction item. The same object becomes the queueing owner
        // used for node occupancy.
        currentInteractionItem = Singleton<BuildingController>.Instance.GetObjectByReferenceID<PlaceableItem>(this.PersonModel.currentInteractionItemReferenceID) as InteractionItemModel;
        currentQueueingObject = currentInteractionItem as InteractionItemModel;
    }

    /// <summary>
    /// Sets the current interaction item point variable by index saved on person model.
    /// </summary>
    protected void SetCurrentInteractionItemPoint()
    {
        SetCurrentInteractionItem();

        if (currentInteractionItem != null)
        {
            // The point is looked up by the stored index, so that index must belong to this item.
            currentInteractionPoint = currentInteractionItem.GetInteractionPointByIndex(this.PersonModel.currentInteractionPointIndex);
        }
    }

    /// <summary>
    /// Sets the current queue point variable as the last in the queue of the current interaction item variable.
    /// </summary>
    protected void SetCurrentQueuePointAsLast()
    {
        SetCurrentInteractionItem();

        if (currentInteractionItem != null)
        {
            // Assigns the queue's GetFirstQueuePoint result as the current queue point.
            currentQueuePoint = (currentInteractionItem as DeskController).attachedQueue.GetFirstQueuePoint();
        }
    }

    /// <summary>
    /// Sets the current security station variable by reference ID saved on person model.
    /// </summary>
    protected void SetCurrentSecurityStation()
    {
        // Resolves like SetCurrentInteractionItem but keeps only security stations; any other item
        // type leaves both fields null.
        currentInteractionItem = Singleton<BuildingController>.Instance.GetObjectByReferenceID<PlaceableItem>(this.PersonModel.currentInteractionItemReferenceID) as SecurityStationController;
        currentQueueingObject = currentInteractionItem as SecurityStationController;
    }

    /// <summary>
    /// Sets the current room variable by reference ID saved on person model.
    /// </summary>
    protected void SetCurrentRoom()
    {
        currentRoom = Singleton<BuildingController>.Instance.GetObjectByReferenceID<PlaceableRoom>(PersonModel.currentRoomReferenceID);
    }

    /// <summary>
    /// Sets the current secure zone exit variable by reference ID saved on person model.
    /// </summary>
    protected void SetCurrentSecureZoneExit()
    {
        currentSecureZoneExit = Singleton<BuildingController>.Instance.GetObjectByReferenceID<PlaceableItem>(this.PersonModel.currentSecureZoneExitReferenceID) as SecurityAreaExitController;
    }

    /// <summary>
    /// Sets the current transit structure variable by reference ID saved on person model.
    /// </summary>
    protected void SetCurrentTransitStructureController()
    {
        // The transit structure also becomes the queueing owner, so node occupancy while boarding
        // is tracked under its ID.
        currentTransitStructure = Singleton<BuildingController>.Instance.GetObjectByReferenceID<PlaceableStructure>(this.PersonModel.currentTransitStructureReferenceID) as TransitStructureController;
        currentQueueingObject = currentTransitStructure as TransitStructureController;
    }


    /// <summary>
    /// Sets the sprite graphics for person body and clothes.
    /// </summary>
    public void SetPersonGraphicSprites()
    {
        // Each appearance index is clamped into its sprite array, so an out-of-range index picks
        // the nearest end: hair index 12 with 8 styles uses style 7. Both feet share one shoe
        // sprite, and the hands take the skin colour.
        headTopDown.sprite = Singleton<DataPlaceholderPerson>.Instance.headTypes[Utils.Clamp(PersonModel.personApperance.headTopDownIndex, 0, Singleton<DataPlaceholderPerson>.Instance.headTypes.Length - 1)];
        headTopDown.color = PersonModel.personApperance.personSkinColor;
        hairTopDown.sprite = Singleton<DataPlaceholderPerson>.Instance.hairStyles[Utils.Clamp(PersonModel.personApperance.hairTopDownIndex, 0, Singleton<DataPlaceholderPerson>.Instance.hairStyles.Length - 1)];
        hairTopDown.color = PersonModel.personApperance.personHairColor;

        rightFoot.sprite = Singleton<DataPlaceholderPerson>.Instance.personShoes[Utils.Clamp(PersonModel.personApperance.footwearIndex, 0, Singleton<DataPlaceholderPerson>.Instance.personShoes.Length - 1)];
        leftFoot.sprite = Singleton<DataPlaceholderPerson>.Instance.personShoes[Utils.Clamp(PersonModel.personApperance.footwearIndex, 0, Singleton<DataPlaceholderPerson>.Instance.personShoes.Length - 1)];

        leftHand.color = PersonModel.personApperance.personSkinColor;
        rightHand.color = PersonModel.personApperance.personSkinColor;
    }

    /// <summary>
    /// Disables or enables the persons animator depending on whether they are visible or not. This saves performance on drawing calls. 
    /// </summary>
    protected void MonitorAnimations()
    {
        // The animator is switched off whenever the camera's z position is below -85, for example
        // at -100, and back on at -85 or above.
        if (Singleton<CameraController>.Instance.transform.position.z < -85f)
        {
            if (animationManager.animator.enabled)
            {
                this.animationManager.animator.enabled = false;
            }
        }
        else
        {
            if (!animationManager.animator.enabled)
            {
                this.animationManager.animator.enabled = true;
            }
        }
    }

    protected void UpdateReferenceVariables()
    {

    }

    void UpdateSpriteMaterials()
    {
        // Inside a terminal the body uses the non-lit material, outside the general diffuse one;
        // the same choice goes to every body part and to all four carried-asset slots.
        tempMaterial = IsInside() ? Singleton<DataPlaceholder>.Instance.nonLitMateral : Singleton<DataPlaceholder>.Instance.generalDiffuseMaterial;

        SetSpriteMaterials(headWear, tempMaterial);
        SetSpriteMaterials(headTopDown, tempMaterial);
        SetSpriteMaterials(hairTopDown, tempMaterial);
        SetSpriteMaterials(torso, tempMaterial);
        SetSpriteMaterials(leftUpperArm, tempMaterial);
        SetSpriteMaterials(rightUpperArm, tempMaterial);
        SetSpriteMaterials(leftUnderArm, tempMaterial);
        SetSpriteMaterials(rightUnderArm, tempMaterial);
        SetSpriteMaterials(leftHand, tempMaterial);
        SetSpriteMaterials(rightHand, tempMaterial);
        SetSpriteMaterials(leftUpperLeg, tempMaterial);
        SetSpriteMaterials(rightUpperLeg, tempMaterial);
        SetSpriteMaterials(leftLowerLeg, tempMaterial);
        SetSpriteMaterials(rightLowerLeg, tempMaterial);
        SetSpriteMaterials(rightFoot, tempMaterial);
        SetSpriteMaterials(leftFoot, tempMaterial);
        SetSpriteMaterials(leftEye, tempMaterial);
        SetSpriteMaterials(rightEye, tempMaterial);

        // Slots that yield no asset are skipped by SetAssetMaterial's null check.
        SetAssetMaterial(Singleton<AirportController>.Instance.GetAssetByReferenceID(personModel.carriedAssetRightHandReferenceID), tempMaterial);
        SetAssetMaterial(Singleton<AirportController>.Instance.GetAssetByReferenceID(personModel.carriedAssetBackReferenceID), tempMaterial);
        SetAssetMaterial(Singleton<AirportController>.Instance.GetAssetByReferenceID(personModel.carriedAssetLeftHandReferenceID), tempMaterial);
        SetAssetMaterial(Singleton<AirportController>.Instance.GetAssetByReferenceID(personModel.carriedAssetFrontReferenceID), tempMaterial);
    }
    void SetAssetMaterial(AssetController ac, Material mat)
    {
        if (ac != null)
        {
            ac.SetMaterial(mat);
        }
    }
    void SetSpriteMaterials(SpriteRenderer spriteRend, Material mat)
    {
        // Unity's overloaded null check also skips destroyed renderers, and Reset leaves all of
        // these null.
        if (spriteRend != null)
        {
            spriteRend.material = mat;
        }
    }

    /// <summary>
    /// Returns the amount of additional waypoints the person must pass through before the final path destination is reached.
    /// </summary>
    /// <returns></returns>
    int GetRemainingPathLength()
    {
        // Counts waypoints still ahead, including the current one: a 6-node path at index 2 gives
        // 4. -1 means there is no path.
        if (currentPath != null)
        {
            return currentPath.Length - currentWaypointIndex;
        }
        else
        {
            return -1;
        }
    }

    //--Serialization
    public void SetPersonModelFromSerializer(PersonModelSerializable pms)
    {
        // Restores the transform and then the model field by field from the saved snapshot; the
        // controller's waypoint and index are restored, but currentPath itself is not.
        transform.position = pms.position;
        transform.rotation = pms.rotation;

        PersonModel.referenceID = pms.referenceID;
        PersonModel.fullName = pms.fullName;
        PersonModel.personType = pms.personType;
        PersonModel.wealthClass = pms.wealthClass;
        PersonModel.gender = pms.gender;
        PersonModel.firstName = pms.firstName;
        PersonModel.middleName = pms.middleName;
        PersonModel.lastName = pms.lastName;
        PersonModel.personIDNbr = pms.personIDNbr;
        PersonModel.origin = pms.origin;
        // Date fields are saved as strings and parsed back here.
        PersonModel.birthDate = Utils.GetDateTimeFromString(pms.birthDateString);
        PersonModel.age = pms.age;
        PersonModel.weight = pms.weight;
        PersonModel.height = pms.height;
        PersonModel.Energy = pms.energy;
        PersonModel.Hunger = pms.hunger;
        PersonModel.Bladder = pms.bladder;
        PersonModel.Fun = pms.fun;
        PersonModel.Surroundings = pms.surroundings;
        PersonModel.mood = pms.mood;
        PersonModel.isOccupied = pms.isOccupied;
        PersonModel.feelsFine = pms.feelsFine;
        PersonModel.needIsCritical = pms.needIsCritical;
        PersonModel.isInNeedOfBathroom = pms.isInNeedOfBathroom;
        PersonModel.isHungry = pms.isHungry;
        PersonModel.isTired = pms.isTired;
        PersonModel.isBored = pms.isBored;
        PersonModel.isInNeedOfBetterSurroundings = pms.isInNeedOfBetterSurroundings;
        PersonModel.thoughts = pms.thoughts;
        PersonModel.currentThought = pms.currentThought;
        PersonModel.permissions = pms.permissions;
        PersonModel.hasDeboarded = pms.hasDeboarded;
        PersonModel.isAtAirport = pms.isAtAirport;
        PersonModel.isAllowedToPassSecurity = pms.isAllowedToPassSecurity;
        PersonModel.hasPassedSecurity = pms.hasPassedSecurity;
        PersonModel.isBoardingTransport = pms.isBoardingTransport;
        PersonModel.shouldLeaveAirport = pms.shouldLeaveAirport;
        PersonModel.isLeaving = pms.isLeaving;
        PersonModel.hasLeft = pms.hasLeft;
        PersonModel.shouldSerialize = pms.shouldSerialize;
        // spawnedFromSerializer selects the resume branch in MoveThroughStaticQueue.
        PersonModel.spawnedFromSerializer = pms.spawnedFromSerializer;
        PersonModel.timeArrivedAtAirport = pms.timeArrivedAtAirport;
        PersonModel.maxActivityWaitingTimeMinutes = pms.maxActivityWaitingTimeMinutes;
        PersonModel.timeStartedWaitingForActivity = Utils.GetDateTimeFromString(pms.timeStartedWaitingForActivityString);
        PersonModel.currentTransitStructureReferenceID = pms.currentTransitStructureReferenceID;
        PersonModel.currentInteractionItemReferenceID = pms.currentInteractionItemReferenceID;
        PersonModel.currentInteractionItemGroupDependency = pms.currentInteractionItemGroupDependency;
        PersonModel.currentInteractionPointIndex = pms.currentInteractionPointIndex;
        PersonModel.currentRoomReferenceID = pms.currentRoomReferenceID;
        PersonModel.currentSecureZoneExitReferenceID = pms.currentSecureZoneExitReferenceID;
        PersonModel.currentGenericZoneType = pms.currentGenericZoneType;
        PersonModel.currentSpecificZoneType = pms.currentSpecificZoneType;
        PersonModel.currentRoomType = pms.currentRoomType;
        currentWaypoint = pms.currentWaypoint;
        PersonModel.finalPosition = pms.finalPosition;
        PersonModel.currentMovementType = pms.currentMovementType;
        currentWaypointIndex = pms.currentWaypointIndex;
        PersonModel.currentQueuePointIndex = pms.currentQueuePointIndex;
        PersonModel.currentAcceptedTargetDistance = pms.currentAcceptedTargetDistance;
        PersonModel.currentWalkSpeed = pms.currentWalkSpeed;
        PersonModel.finalRotation = pms.finalRotation;
        PersonModel.canMove = pms.canMove;
        PersonModel.isQueueing = pms.isQueueing;
        PersonModel.isMovingThroughStaticQueue = pms.isMovingThroughStaticQueue;
        PersonModel.pathDisrupted = pms.pathDisrupted;
        PersonModel.shouldRotate = pms.shouldRotate;
        PersonModel.debugMode = pms.debugMode;
        PersonModel.allowPlayerControl = pms.allowPlayerControl;
        PersonModel.ownedAssetsReferenceList = pms.ownedAssetsReferenceList;
        PersonModel.carriedAssetsReferenceList = pms.carriedAssetsReferenceList;
        PersonModel.carriedAssetRightHandReferenceID = pms.carriedAssetRightHandReferenceID;
        PersonModel.carriedAssetLeftHandReferenceID = pms.carriedAssetLeftHandReferenceID;
        PersonModel.carriedAssetBackReferenceID = pms.carriedAssetBackReferenceID;
        PersonModel.carriedAssetFrontReferenceID = pms.carriedAssetFrontReferenceID;
        PersonModel.personApperance = pms.personApperance;
    }

    void ShowTrail()
    {
        // Expects a Trail component on this object or one of its children.
        GetComponentInChildren<Trail>().ShowTrail();
    }
    void HideTrail()
    {
        GetComponentInChildren<Trail>().HideTrail();
    }

    /// <summary>
    /// Editor gizmos for the remaining path: wire spheres at each node, larger for nodes with an
    /// interactable, joined by lines starting from the person. While queueing, nodes held by others
    /// are red, nodes held by this person blue, and free ones green.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (personModel != null)
        {
            if (currentPath != null)
            {
                // Starts at the current waypoint, so nodes already passed are not drawn.
                for (int i = currentWaypointIndex; i < currentPath.Length; i++)
                {
                    if (personModel.isQueueing && currentQueueingObject != null)
                    {
                        if (currentPath[i].IsOccupied(GetPersonReferenceID(), currentNode.worldPosition, currentQueueingObject.GetReferenceID()))
                        {
                            Gizmos.color = Color.red;
                        }
                        else if (currentPath[i].IsOccupiedBySelf(GetPersonReferenceID()))
                        {
                            Gizmos.color = Color.blue;
                        }
                        else
                        {
                            Gizmos.color = Color.green;
                        }
                    }
                    else
                    {
                        Gizmos.color = Color.green;
                    }

                    if (currentPath[i].iNodeInteractable != null)
                    {
                        Gizmos.DrawWireSphere(currentPath[i].worldPosition, .3f);
                    }
                    else
                    {
                        Gizmos.DrawWireSphere(currentPath[i].worldPosition, .1f);
                    }

                    // The first segment runs from the person; later ones join consecutive nodes,
                    // and i - 1 is in range because i is above currentWaypointIndex there.
                    if (i == currentWaypointIndex)
                    {
                        Gizmos.DrawLine(transform.position, currentPath[i].worldPosition);
                    }
                    else
                    {
                        Gizmos.DrawLine(currentPath[i - 1].worldPosition, currentPath[i].worldPosition);
                    }
                }
            }
        }
    }
}
