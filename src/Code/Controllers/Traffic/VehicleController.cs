/*
 * Drives a pooled traffic vehicle through its life: components are looked up in Initialize, Launch
 * starts the per-frame state and lighting loops from a model that must already be assigned, and
 * Reset stops movement and clears references before the object goes back to the pool. Path moves
 * request a route asynchronously, wait for OnPathFound to fill vehiclePathSmooth, then step
 * through it in FollowPath once per physics step. While moving, nodes along the route are occupied
 * and released through a queue, which other vehicles read to decide whether to brake. Trailer
 * calls look the trailer up again by the reference ID in the model and pass the work to the first
 * trailer in the chain. The model holds position, speed, lights, doors and thoughts so a vehicle
 * can be saved and restored.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using Nodes;

public abstract class VehicleController : MonoBehaviour, IPoolableObject, IGameWorldClickHandler, INameableObject
{
    #region Model Access
    /// <summary>
    /// Backing model for every model accessor; it is null between Reset and the next model
    /// assignment, and any access through VehicleModel in that window logs an error.
    /// </summary>
    protected VehicleModel model;
    public VehicleModel VehicleModel
    {
        get
        {
            // Goes through GetModel so a missing model is logged rather than failing silently.
            return GetModel<VehicleModel>();
        }
    }

    public string ReferenceID
    {
        get
        {
            return VehicleModel.referenceID;
        }
    }

    public Enums.ObjectPoolType ObjectPoolType
    {
        get
        {
            // Picks the pool the object returns to; ContractorShuttle shares the Bus pool, and
            // SecurityCar and any type not listed fall to Unspecified.
            switch (VehicleModel.vehicleType)
            {
                case Enums.VehicleType.ContractorShuttle:
                case Enums.VehicleType.Bus:
                    return Enums.ObjectPoolType.Bus;
                case Enums.VehicleType.DeliveryTruck:
                    return Enums.ObjectPoolType.DeliveryTruck;
                case Enums.VehicleType.PersonCar:
                    return Enums.ObjectPoolType.PersonCar;
                case Enums.VehicleType.SecurityCar:
                default:
                    return Enums.ObjectPoolType.Unspecified;
            }
        }
    }
    #endregion

    #region INameableObject Implementation
    public string ObjectName
    {
        get
        {
            // Reads the field directly instead of VehicleModel, so a null model throws here
            // instead of being logged.
            return model.vehicleName;
        }
        set
        {
            model.vehicleName = value;
        }
    }

    public bool IsNameable
    {
        get
        {
            // Only vehicles owned by the airport can be renamed.
            return model.isOwnedByAirport;
        }
    }
    #endregion

    #region Vehicle Controller Variables

    /// <summary>
    /// Component references below are filled by Initialize from named children and cleared again by
    /// Reset.
    /// </summary>
    [Header("--- Vehicle Controller ---")]
    [Space]
    [Header("Controlling Components")]
    public VehicleLightManager vlm;
    public VehicleAudioManager vam;
    public VehicleDoorManager vdm;
    public ParticleSystem exhaust;
    public ShadowRotator[] shadows;
    public BoundaryHandler boundary;
    [Header("Positioning Variables")]
    protected Vector3 currentWaypoint;
    /// <summary>
    /// Nodes this vehicle currently occupies, oldest first; CycleNodes keeps at most nodesToOccupy
    /// entries and ReleaseAllNodes empties it.
    /// </summary>
    public Queue<RoadNode> currentNodes;
    /// <summary>
    /// Node just ahead of the current one; FollowPath checks it for other vehicles and measures
    /// braking distance to it when the route is blocked.
    /// </summary>
    protected RoadNode nextNode;
    protected RoadNode adjourningNode;
    public Vector3 targetPosition;
    /// <summary>
    /// Active route; FollowPath reads this field on every step, so replacing it in OnPathFound
    /// changes the route under a running loop.
    /// </summary>
    protected SmoothPath<RoadNode> vehiclePathSmooth;
    /// <summary>
    /// Set by OnPathFound once the path request has answered, whether or not a route was found;
    /// GoToPositionPath polls it.
    /// </summary>
    public bool pathValidated;
    public bool pathFound;
    public bool pathDisruptedByRoad;
    public bool pathDisruptedByVehicle;
    public bool isStandingStill;
    /// <summary>
    /// Continuous game time at which the vehicle last came to a halt; used to time the 2.5-minute
    /// reroute check.
    /// </summary>
    private DateTime timeStartedStandingStill;
    private TimeSpan standStillTimeSpan;
    /// <summary>
    /// Index into the route's lookPoints, turnBoundaries and nodes, all advanced together.
    /// </summary>
    protected int targetIndex;
    /// <summary>
    /// Point tested against turn boundaries and the exit area; Initialize guarantees it exists.
    /// </summary>
    public Transform turnPosition;
    /// <summary>
    /// Called with a reason string when a path request fails; it is invoked without a null check,
    /// so it must be set before GoToPositionPath runs.
    /// </summary>
    protected Action<string> cancellationAction;
    [Header("Graphic Variables")]
    public SpriteRenderer[] colorableParts;
    public Transform[] cargoDoors;
    public SpriteRenderer[] allSprites;

    private Transform trailerHitchTransform;
    private Transform trailerAttachmentPoint;
    private Transform trailerRotationPoint;
    protected TrailerController currentAttachedTrailer;

    /// <summary>
    /// Scratch fields reused between calls instead of being declared as locals.
    /// </summary>
    protected Thought tempThought;
    private Vector3 tempTargetAngle;
    protected TimeSpan tempTimeSpan;
    private PlaceableObject tempCollidingObject;
    /// <summary>
    /// Wait between lighting checks, chosen once per Initialize, so vehicles do not all switch
    /// lights on the same frame.
    /// </summary>
    protected WaitForSeconds randomMediumWait;
    /// <summary>
    /// One cached instance reused by every fixed-step loop.
    /// </summary>
    WaitForFixedUpdate waitForFixedUpdate = new WaitForFixedUpdate();

    /// <summary>
    /// Turn and stopping distances handed to SmoothPath for road routes; MoveThroughDirectPath
    /// passes 0 for both.
    /// </summary>
    private float turnDst = 2;
    private float stoppingDst = 1;
    #endregion

    #region Debugging Variables
    /// <summary>
    /// Inspector mirrors of model values, refreshed by UpdateReferenceVariables while the vehicle
    /// moves.
    /// </summary>
    [Header("Vehicle Model Reference Variables")]
    public string referenceIDReference;
    public List<Thought> thoughtsReferenceList;
    [Space]
    public float topSpeedReference;
    public float currentSpeedReference;
    [Space]
    public bool shouldDecelerateReference;
    public bool isDeceleratingReference;
    public Enums.Direction directionReference;
    [Space]
    public string errorReference;
    #endregion

    #region General Functions
    // This function initializes the vehicle's components
    public virtual void Initialize()
    {
        // Lights, Audio, Exhaust, Boundary and TrailerHitch children must exist or this method
        // throws; Doors and TurnPosition are optional.
        vlm = transform.Find("Lights").GetComponent<VehicleLightManager>();
        vam = transform.Find("Audio").GetComponent<VehicleAudioManager>();
        if(transform.Find("Doors") != null)
        {
            vdm = transform.Find("Doors").GetComponent<VehicleDoorManager>();
        }
        exhaust = transform.Find("Exhaust").GetComponent<ParticleSystem>();
        shadows = transform.GetComponentsInChildren<ShadowRotator>();
        boundary = transform.Find("Boundary").GetComponent<BoundaryHandler>();
        turnPosition = transform.Find("TurnPosition");
        if(turnPosition == null)
        {
            // With no TurnPosition child, an empty child is created so turnPosition is never null
            // in the movement code.
            turnPosition = Instantiate(new GameObject(), transform).transform;
        }
        

        trailerHitchTransform = transform.Find("TrailerHitch");
        // Both trailer points are looked up under TrailerHitch, so a missing hitch child fails
        // here.
        trailerAttachmentPoint = trailerHitchTransform.Find("TrailerAttachmentPoint");
        trailerRotationPoint = trailerHitchTransform.Find("TrailerRotationPoint");

        // A fresh queue is needed because Reset sets currentNodes to null.
        currentNodes = new Queue<RoadNode>();
        // Random 5 to 10 second interval used by UpdateVehicleLighting.
        randomMediumWait = new WaitForSeconds(Utils.RandomRangeF(5, 10));
    }

    // This function launches the vehicle when sent from the pool
    public virtual void Launch()
    {
        // Activating comes first, because coroutines cannot start on an inactive object.
        gameObject.SetActive(true);

        // The model must already be assigned before Launch; the first access is here.
        VehicleModel.shouldSerialize = true;
        

        StartCoroutine(UpdateVehicleStates());
        StartCoroutine(UpdateVehicleLighting());

        // Sprites are collected before UpdateSpriteMaterials, which iterates allSprites.
        GetAllSpritesInObject();

        EnableDisableVehicleShadows(true);
        ColorVehicle();

        UpdateSpriteMaterials();
        // Restores door visuals from the saved doorsOpen flag; vdm must exist here, since it is
        // called without a null check.
        SetVehicleAnimationState();

        if (VehicleModel.isParked)
        {
            // A vehicle saved as parked is parked again so its trailer is parked too.
            Park();
        }

        // Registers the vehicle so clicks on it reach GetGameWorldClickData.
        SelectionController.Instance.AddClickableObjectToList(this);
    }

    // This function resets the vehicle
    public virtual void Reset()
    {
        StopCoroutine("UpdateEffects");
        StopCoroutine("UpdateVehicleRotation");
        StopCoroutine("FollowPath");
        StopCoroutine("GoToPosition");
        StopCoroutine("GoToPositionPath");
        StopCoroutine("GoToPositionDirect");
        StopCoroutine("GoToVehicleDepot");
        StopCoroutine("PassCheckpoint");

        // Lights and shadows are switched off while vlm and shadows are still set, because they
        // are cleared just below.
        vlm.DeactivateLights();
        EnableDisableVehicleShadows(false);

        // After this, Initialize must run again before Launch, since the component references and
        // currentNodes are null.
        model = null;
        vlm = null;
        vam = null;
        vdm = null;
        exhaust = null;
        shadows = null;

        currentWaypoint = Vector2.zero;
        currentNodes = null;
        nextNode = null;
        targetPosition = Vector2.zero;
        vehiclePathSmooth = null;
        pathValidated = false;
        pathFound = false;
        pathDisruptedByRoad = false;
        pathDisruptedByVehicle = false;
        isStandingStill = false;
        timeStartedStandingStill = new DateTime();
        standStillTimeSpan = new TimeSpan();
        targetIndex = 0;
        cancellationAction = null;

        topSpeedReference = 0;
        currentSpeedReference = 0;
    }

    // This function returns a strongly typed model for the vehicle to be used in a serialization process
    public T GetModel<T>() where T : VehicleModel
    {
        if (model == null)
        {
            // Both error branches still fall through and return null, so callers reading a field
            // from the result get a null reference.
            Debug.LogError("Model for " + gameObject.name + " has not been initialized!");
        }
        else if (model as T == null)
        {
            Debug.LogError("An incorrect type (" + typeof(T).ToString() + ") for " + gameObject.name + " was entered!");
        }

        // The as cast returns null instead of throwing when the stored model is a different
        // VehicleModel subclass.
        return model as T;
    }

    // This function applies the vehicle model that had been derived from serialization onto the instance
    public void RestoreVehicleFromSerialization(VehicleModel vm)
    {
        // The model is assigned before any VehicleModel access so the position, rotation and light
        // reads below find it.
        model = vm;
        transform.position = VehicleModel.position;
        transform.rotation = VehicleModel.rotation;

        if (VehicleModel.lightsActivated)
        {
            // Lights saved as on are turned on without waiting for the next UpdateVehicleLighting
            // cycle.
            vlm.ActivateLights();
        }
    }

    // This function initializes the vehicle model for serialization
    public void SetVehicleForSerialization()
    {
        // Marks the model so that ColorVehicle keeps the saved colour on the next spawn instead of
        // picking a new one.
        VehicleModel.spawnFromSerializer = true;
        VehicleModel.position = transform.position;
        VehicleModel.rotation = transform.rotation;
    }

    public bool DoesGameObjectExist()
    {
        // Unity's overloaded equality reports a destroyed object as equal to null, so this returns
        // false once the object is destroyed.
        return this != null;
    }

    public GameWorldClickData GetGameWorldClickData()
    {
        return new GameWorldClickData(transform.position, VehicleModel.vehicleHitboxes);
    }
    #endregion

    #region Movement Functions
    // This function dispatches the vehicle to a specified location via a specified pathing method
    protected IEnumerator GoToPosition(Enums.MovementMethod movementMethod, Vector2 targetPosition)
    {
        // Stored in the field because the direct and path coroutines read targetPosition, not a
        // parameter.
        this.targetPosition = targetPosition;

        if (movementMethod == Enums.MovementMethod.Direct)
        {
            // Any other movement method falls through and the coroutine ends at once.
            yield return StartCoroutine(GoToPositionDirect());
        }
        else if (movementMethod == Enums.MovementMethod.Path)
        {
            yield return StartCoroutine(GoToPositionPath());
        }
    }

    // This function moves the vehicle to the specified position using direct vector movement
    private IEnumerator GoToPositionDirect()
    {
        // Direct moves run at a fixed third of top speed, with no acceleration or braking.
        VehicleModel.currentSpeed = VehicleModel.topSpeed / 3;

        while (true)
        {
            UpdateReferenceVariables();

            // Arrival means within 0.25 units of the target.
            if (Utils.IsPositionWithinArea(transform.position, 0.25f, targetPosition))
            {
                break;
            }
                

            MovementController.Move(transform, targetPosition, VehicleModel.currentSpeed);
            // Rotation is skipped near the target so the vehicle does not spin over the point; it
            // turns at half its move speed.
            if (Vector2.Distance(targetPosition, transform.position) > 0.25f)
            {
                MovementController.RotateTowards(transform, targetPosition, VehicleModel.currentSpeed * 0.5f);
            }

            yield return null;
        }
    }

    // This function moves the vehicle to the specified position using a pathfinding grid
    private IEnumerator GoToPositionPath()
    {
        pathFound = false;
        pathValidated = false;
        // The answer comes back through OnPathFound, possibly on a later frame, which is why the
        // loop below polls pathValidated.
        Singleton<PathRequestManagerVehicle>.Instance.RequestPath(transform.position, targetPosition, VehicleModel.roadType, OnPathFound);

        while (!pathValidated)
        {
            yield return null;
        }

        if (!pathFound)
        {
            // A failed request waits three seconds before cancelling the task.
            yield return Utils.threeSecondWait;
            cancellationAction("Path Not Found");
            yield break;
        }

        // Stops a FollowPath started by name elsewhere before starting a new one.
        StopCoroutine("FollowPath");

        yield return StartCoroutine(FollowPath(true));
    }

    // This function splits the pathfinding into certain nodes that act as precursors for checkpoint crossing
    public void OnPathFound(RoadNode[] newPath, bool pathSuccessful)
    {
        // Set even on failure so GoToPositionPath stops waiting and can read pathFound.
        pathValidated = true;

        if (pathSuccessful)
        {
            pathFound = pathSuccessful;
            // Building the smoothed route replaces vehiclePathSmooth, which a FollowPath already
            // running picks up on its next step.
            vehiclePathSmooth = new SmoothPath<RoadNode>(newPath, transform.position, turnDst, stoppingDst);

            // A vehicle halted by a disruption is being rerouted mid-drive, so its index and
            // targets are reset to the new route at once; a new route of one node is not applied
            // this way.
            if (isStandingStill)
            {
                if (vehiclePathSmooth.nodes.Length > 1)
                {
                    targetIndex = 0;
                    currentWaypoint = vehiclePathSmooth.nodes[targetIndex].worldPosition;
                    targetPosition = vehiclePathSmooth.nodes[vehiclePathSmooth.nodes.Length - 1].worldPosition;

                    // Occupies the first node of the new route and updates nextNode.
                    CycleNodes(targetIndex);
                }
            }
        }
    }

    // This function is meant to illustrate how the vehicle is supposed to traverse the pathway, which are represented as turnBoundaries
    private IEnumerator FollowPath(bool followingNodeBasedPath)
    {
        // canMove is false while time is fast-forwarding; speed is still computed then, but the
        // vehicle is not moved.
        bool canMove = true;
        float tVal = 0;
        float breakValueReference = 0;
        float distanceToTarget = 0;
        float breakForceValue = 0;

        // Cache Common Components
        VehicleModel cachedVehicleModel = VehicleModel;

        // Cache Common Variables
        float targetSpeed = cachedVehicleModel.topSpeed;

        // An empty route ends the move at once.
        if (vehiclePathSmooth.turnBoundaries.Length <= 0 || vehiclePathSmooth.lookPoints.Length <= 0)
        {
            yield break;
        }

        if (vehiclePathSmooth.turnBoundaries.Length != vehiclePathSmooth.lookPoints.Length)
        {
            print("TurnBoundaries does not match lookPoints");
        }

        targetIndex = 0;
        // The first waypoint steers, and the last look point becomes the final targetPosition.
        currentWaypoint = vehiclePathSmooth.lookPoints[targetIndex];
        targetPosition = vehiclePathSmooth.lookPoints[vehiclePathSmooth.lookPoints.Length - 1];


        if (cachedVehicleModel.hasAttachedTrailer)
        {
            // The trailer is looked up once here because the loop below calls it on every turn.
            SetCurrentAttachedTrailer();
        }

        if (followingNodeBasedPath)
        {
            // Road routes occupy their first node before the first step; direct waypoint routes
            // skip node occupancy.
            CycleNodes(targetIndex);
        }

        while (true)
        {
            UpdateReferenceVariables();

            if(vehiclePathSmooth.lookPoints == null)
            {
                yield break;
            }

            if (vehiclePathSmooth.turnBoundaries.Length == 0)
            {
                cachedVehicleModel.shouldDecelerate = false;
                cachedVehicleModel.isDecelerating = false;
                yield break;
            }

            // The turn boundary is tested with turnPosition rather than the vehicle origin, so the
            // waypoint advances once that point crosses the line.
            if (vehiclePathSmooth.turnBoundaries[targetIndex].HasCrossedLine(turnPosition.position))
            {
                // Crossing the finish line ends the move and clears the braking flags so lights
                // and sounds return to normal.
                if (targetIndex == vehiclePathSmooth.finishLineIndex)
                {
                    cachedVehicleModel.shouldDecelerate = false;
                    cachedVehicleModel.isDecelerating = false;
                    yield break;
                }
                else
                {
                    // The crossed boundary is marked, and the index advances but is held within
                    // the array bounds.
                    vehiclePathSmooth.turnBoundaries[targetIndex].Passed();
                    targetIndex++;

                    targetIndex = Utils.Clamp(targetIndex, 0, vehiclePathSmooth.turnBoundaries.Length - 1);

                    if (followingNodeBasedPath)
                    {
                        CycleNodes(targetIndex);
                    }

                    currentWaypoint = vehiclePathSmooth.lookPoints[targetIndex];

                    // Materials are updated only on each turn, as the vehicle may have moved under
                    // or out of a terminal.
                    UpdateSpriteMaterials();

                    if (cachedVehicleModel.hasAttachedTrailer)
                    {
                        currentAttachedTrailer.UpdateSpriteMaterials(true);
                    }
                }
            }

            distanceToTarget = Vector2.Distance(currentWaypoint, transform.position);

            // shouldDecelerate is recomputed from scratch on every step by the checks below.
            cachedVehicleModel.shouldDecelerate = false;

#region Time Scale Checker
            // This region is dedicated to helping the vehicle gradually come to a full stop during system fastforwarding
            if (Singleton<TimeController>.Instance.isAdvancingTime)
            {
                canMove = false;
            }
            else
            {
                canMove = true;
            }
#endregion

#region Breaks
            // This region is meant to illustrate that there are instances when a vehicle must stop at certain other nodes that are not the ending one
            if (targetIndex < vehiclePathSmooth.lookPoints.Length - 1 && targetIndex != 0)
            {
                if (cachedVehicleModel.direction == Enums.Direction.N || cachedVehicleModel.direction == Enums.Direction.S)
                {
                    if (currentWaypoint.x != vehiclePathSmooth.lookPoints[Utils.Clamp(targetIndex + 1, 0, vehiclePathSmooth.lookPoints.Length)].x)
                    {
                        cachedVehicleModel.shouldDecelerate = true;
                    }
                }
                else if (cachedVehicleModel.direction == Enums.Direction.W || cachedVehicleModel.direction == Enums.Direction.E)
                {
                    if (currentWaypoint.y != vehiclePathSmooth.lookPoints[Utils.Clamp(targetIndex + 1, 0, vehiclePathSmooth.lookPoints.Length)].y)
                    {
                        cachedVehicleModel.shouldDecelerate = true;
                    }
                }
            }

            // This section lets the vehicle know when it should start slowing down
            if (targetIndex >= vehiclePathSmooth.lookPoints.Length - 2)
            {
                cachedVehicleModel.shouldDecelerate = true;
            }

            if (followingNodeBasedPath)
            {
                // Another vehicle occupying the next node blocks the path; the reference ID lets
                // the node leave out this vehicle's own claim.
                if (nextNode.IsOccupied(cachedVehicleModel.referenceID))
                {
                    pathDisruptedByVehicle = true;
                }
                else
                {
                    pathDisruptedByVehicle = false;
                }

                // Each of the next nodesToOccupy route nodes must still have a road node at its
                // position; if one is missing, the road was removed and the route is blocked.
                if (targetIndex < vehiclePathSmooth.nodes.Length - cachedVehicleModel.nodesToOccupy)
                {
                    for (int i = 0; i < cachedVehicleModel.nodesToOccupy; i++)
                    {
                        if (Singleton<TrafficController>.Instance.GetNodeAtPosition(vehiclePathSmooth.nodes[Utils.Clamp(targetIndex + i, 0, vehiclePathSmooth.nodes.Length)].worldPosition) == null)
                        {
                            pathDisruptedByRoad = true;
                            break;
                        }
                        else
                        {
                            pathDisruptedByRoad = false;
                        }
                    }
                }
                else
                {
                    pathDisruptedByRoad = false;
                }
            }



            // This section decreases the current speed of the vehicle to help imitate realistic deceleration
            if (!pathDisruptedByRoad && !pathDisruptedByVehicle) // Only checks for decceleration if the pathway is clear
            {
                if (cachedVehicleModel.shouldDecelerate)
                {
                    cachedVehicleModel.isDecelerating = true;
                    tVal = 0;
                    breakValueReference = 5;

                    // Braking force grows with the game speed so the vehicle can stop in fewer
                    // fixed steps while time runs faster; another time state keeps the previous
                    // force.
                    switch (Singleton<TimeController>.Instance.GetCurrentTimeState())
                    {
                        case Enums.TimeState.Normal:
                            breakForceValue = .25f;
                            break;
                        case Enums.TimeState.Double:
                            breakForceValue = 1f;
                            break;
                        case Enums.TimeState.Triple:
                            breakForceValue = 1.75f;
                            break;
                    }

                    cachedVehicleModel.currentSpeed = Mathf.Lerp(breakValueReference, cachedVehicleModel.currentSpeed - breakForceValue, distanceToTarget / cachedVehicleModel.currentSpeed);


                    // Planned braking never drops below 2.5, so the vehicle keeps rolling into a
                    // turn or the end of its route.
                    if (cachedVehicleModel.currentSpeed < 2.5f)
                    {
                        cachedVehicleModel.currentSpeed = 2.5f;
                    }
                }
            }

            // This section decreases speed of the vehicle when there is an issue with the pathway
            if (pathDisruptedByRoad || pathDisruptedByVehicle)
            {
                cachedVehicleModel.isDecelerating = true;
                tVal = 0;
                breakValueReference = 0;
                distanceToTarget = Vector2.Distance(nextNode.worldPosition, transform.position);

                switch (Singleton<TimeController>.Instance.GetCurrentTimeState())
                {
                    case Enums.TimeState.Normal:
                        breakForceValue = .25f;
                        break;
                    case Enums.TimeState.Double:
                        breakForceValue = 1f;
                        break;
                    case Enums.TimeState.Triple:
                        breakForceValue = 1.5f;
                        break;
                }

                cachedVehicleModel.currentSpeed = Mathf.Lerp(breakValueReference, cachedVehicleModel.currentSpeed - breakForceValue, distanceToTarget / cachedVehicleModel.currentSpeed);

                // Below 1 the vehicle stops fully, and the time it halted is recorded once.
                if (cachedVehicleModel.currentSpeed < 1)
                {
                    cachedVehicleModel.currentSpeed = 0;

                    if (!isStandingStill)
                    {
                        isStandingStill = true;
                        timeStartedStandingStill = Singleton<TimeController>.Instance.GetCurrentContinuousTime();
                    }
                }

                if (followingNodeBasedPath)
                {
                    if (isStandingStill)
                    {
                        if (pathDisruptedByRoad || pathDisruptedByVehicle)
                        {
                            // Start minus now is negative, so it reaches -2.5 minutes once the
                            // vehicle has been halted that long; the start is then reset so the
                            // next retry waits another 2.5 minutes.
                            standStillTimeSpan = timeStartedStandingStill - Singleton<TimeController>.Instance.GetCurrentContinuousTime();

                            // It has been about 2.5 in game minutes since vehicle is standing still
                            if (standStillTimeSpan.TotalMinutes <= -2.5)
                            {
                                timeStartedStandingStill = Singleton<TimeController>.Instance.GetCurrentContinuousTime();

                                if (pathDisruptedByRoad)
                                {
                                    // A road gap asks for a new route to the same target; the
                                    // answer arrives through OnPathFound.
                                    Singleton<PathRequestManagerVehicle>.Instance.RequestPath(transform.position, targetPosition, cachedVehicleModel.roadType, OnPathFound);
                                }
                                else if (pathDisruptedByVehicle)
                                {
                                    // A vehicle blocking the way triggers a detour to a random
                                    // node of the same road type, but only where the model allows
                                    // it.
                                    if (VehicleModel.isAllowedToDivertToRandomPath)
                                    {
                                        VehicleModel.hasDivertedToRandomPosition = true;
                                        Singleton<PathRequestManagerVehicle>.Instance.RequestPath(transform.position, Singleton<TrafficController>.Instance.GetRanomNodeByRoadType(VehicleModel.roadType).worldPosition, cachedVehicleModel.roadType, OnPathFound);
                                    }
                                }

                            }
                        }
                    }
                }
            }
            else if (cachedVehicleModel.shouldDecelerate == false && !pathDisruptedByRoad && !pathDisruptedByVehicle)
            {
                // Clear road with no braking: accelerates toward top speed. tVal grows by 0.01 per
                // step and is divided by top speed, so with top speed 10 the first step has t =
                // 0.001, which makes a slow start; tVal goes back to 0 whenever braking happens.
                if (cachedVehicleModel.currentSpeed < targetSpeed)
                {
                    cachedVehicleModel.isDecelerating = false;
                    isStandingStill = false;

                    tVal += .01f;
                    cachedVehicleModel.currentSpeed = Mathf.Lerp(cachedVehicleModel.currentSpeed, targetSpeed, tVal / targetSpeed);
                }
            }

#endregion


            if (canMove)
            {
                // Moves along the local x axis, which the rotation below keeps pointed at the
                // current look point.
                MovementController.TranslateDirection(transform, Vector2.right, cachedVehicleModel.currentSpeed);
            }

            // Steering is skipped when nearly stopped or within 0.25 of the waypoint, so the
            // vehicle does not turn on the spot.
            if (cachedVehicleModel.currentSpeed > .1f)
            {
                if (Vector2.Distance(currentWaypoint, transform.position) > 0.25f)
                {
                    MovementController.RotateTowards(transform, vehiclePathSmooth.lookPoints[targetIndex], cachedVehicleModel.currentSpeed * 0.75f);
                }
            }

            // Movement runs on the physics step rather than every rendered frame.
            yield return waitForFixedUpdate;
        }
    }

    // This function resets the path of the vehicle
    protected void ResetPath()
    {
        vehiclePathSmooth = null;
        targetIndex = 0;
    }

    // This function manages the nodes as the vehicle passes thru them
    private void CycleNodes(int targetIndex)
    {
        // Occupies the node just reached; once more than nodesToOccupy are held, the oldest is
        // released. Example with nodesToOccupy 2: after indices 0, 1 and 2, nodes 1 and 2 are held
        // and node 0 is freed.
        currentNodes.Enqueue(vehiclePathSmooth.nodes[targetIndex]);
        vehiclePathSmooth.nodes[targetIndex].Occupy(VehicleModel.referenceID);

        if (currentNodes.Count > VehicleModel.nodesToOccupy)
        {
            currentNodes.Dequeue().Unoccupy(VehicleModel.referenceID);
        }

        // nextNode is the following node, or the last node itself at the end of the route.
        if (targetIndex < vehiclePathSmooth.nodes.Length - 1)
        {
            nextNode = vehiclePathSmooth.nodes[targetIndex + 1];
        }
        else
        {
            nextNode = vehiclePathSmooth.nodes[targetIndex];
        }
    }

    // This function removes the vehicle from an occupation upon needing to being actively dragged by the user
    public void ReleaseAllNodes()
    {
        // The count is taken first because Dequeue shrinks the queue during the loop.
        int nodeQueueCount = currentNodes.Count;

        for (int i = 0; i < nodeQueueCount; i++)
        {
            currentNodes.Dequeue().Unoccupy(VehicleModel.referenceID);
        }
    }

    // This function is meant for specific node dependant movement, since in certian situatiuons we need to move from one pathway to another for realistic operation
    protected IEnumerator MoveThroughDirectPath(List<Transform> path, Enums.PathDirection direction)
    {
        // Backward direction reverses the waypoint order so the same transforms can be driven
        // either way.
        Vector2[] waypoints = Utils.ConvertTransformToVector(path);

        if (direction == Enums.PathDirection.Backward)
        {
            Array.Reverse(waypoints);
        }

        // Zero turn and stopping distances, and FollowPath(false) skips node occupancy, so
        // nextNode is not read for these moves.
        vehiclePathSmooth = new SmoothPath<RoadNode>(waypoints, transform.position, 0, 0);

        yield return StartCoroutine(FollowPath(false));
    }

    // This function perfoms a single rotation on the vehicle for entering a parking position
    protected IEnumerator PerformSingleRotation(Vector3 finalRotationVector)
    {
        // The target angle is truncated to whole degrees so that the snap below lands on an exact
        // value.
        tempTargetAngle = new Vector3(0, 0, (int)finalRotationVector.z);

        while (true)
        {
            MovementController.Rotate(transform, tempTargetAngle, 7f);

            int tempTransformAngle = (int)transform.eulerAngles.z;

            // Once the angles match, the rotation is snapped exactly to the target to remove
            // leftover drift.
            if(Utils.AnglesAlign(tempTargetAngle.z, transform.eulerAngles.z))
            {
                transform.eulerAngles = tempTargetAngle;
                yield break;
            }

            yield return null;
        }
    }

    // Parks the vehicle, effectively allowing the vehicle to stay in one position
    protected void Park()
    {
        VehicleModel.isParked = true;

        // The trailer is found by its saved reference ID so that a restored vehicle parks its
        // trailer too.
        if (VehicleModel.hasAttachedTrailer)
        {
            SetCurrentAttachedTrailer();

            if (currentAttachedTrailer != null)
            {
                currentAttachedTrailer.Park();
            }
        }
    }

    // Unparks the vehicle
    protected void Unpark()
    {
        VehicleModel.isParked = false;

        if (VehicleModel.hasAttachedTrailer)
        {
            SetCurrentAttachedTrailer();

            if (currentAttachedTrailer != null)
            {
                currentAttachedTrailer.Unpark();
            }
        }
    }
#endregion

#region Trailer Management
    // This function updates the tailer positioning process based on the movement of the vehicle, done when needing to attach a trailer while the vehicle is already moving
    protected IEnumerator UpdateAttachedTrailerPositioning()
    {
        // Trailer updates are sent only when the vehicle has moved since the last physics step, so
        // a standing vehicle sends nothing.
        Vector3 referencePosition = transform.position;

        while (true)
        {
            // Assumes the model is a ServiceVehicleModel; GetModel returns null for other model
            // types.
            if (GetModel<ServiceVehicleModel>().hasAttachedTrailer)
            {
                if (referencePosition != transform.position)
                {
                    referencePosition = transform.position;

                    if (currentAttachedTrailer == null)
                    {
                        SetCurrentAttachedTrailer();
                    }

                    // The trailer is given the hitch point and pivot so it can follow behind, at
                    // the vehicle's speed.
                    currentAttachedTrailer.NotifyMovement(trailerAttachmentPoint.position, trailerRotationPoint, VehicleModel.currentSpeed);
                }
            }

            yield return waitForFixedUpdate;
        }
    }

    // This function is called in order to attach a trailer
    public void AttachTrailer(Enums.TrailerType trailerType, int nbrOftrailersToAttach)
    {
        // Spawns the first trailer and passes the remaining count down the chain. Example: 3
        // spawns one trailer here and asks it to attach 2 more.
        if (nbrOftrailersToAttach > 0)
        {
            currentAttachedTrailer = Singleton<TrafficController>.Instance.SpawnTrailer(trailerType);
            // The vehicle and trailer keep each other's reference IDs so the link can be found
            // again after loading.
            GetModel<ServiceVehicleModel>().attachedTrailerReferenceID = currentAttachedTrailer.GetModel<TrailerModel>().referenceID;
            GetModel<ServiceVehicleModel>().hasAttachedTrailer = true;
            currentAttachedTrailer.GetModel<TrailerModel>().connectionType = Enums.TrailerConnectionType.Vehicle;
            currentAttachedTrailer.GetModel<TrailerModel>().parentObjectReferenceID = GetModel<ServiceVehicleModel>().referenceID;
            currentAttachedTrailer.transform.position = trailerAttachmentPoint.position;
            nbrOftrailersToAttach--;

            if (nbrOftrailersToAttach > 0)
            {
                currentAttachedTrailer.AttachTrailer(nbrOftrailersToAttach);
            }

            // Started by name so that RemoveAttachedTrailer's StopCoroutine by name can stop it.
            StartCoroutine("UpdateAttachedTrailerPositioning");
        }
    }

    // This function is called in order to remove a trailer
    public void RemoveAttachedTrailer()
    {
        if (GetModel<ServiceVehicleModel>().hasAttachedTrailer)
        {
            SetCurrentAttachedTrailer();

            if (currentAttachedTrailer != null)
            {
                // The trailer detaches its own chain first, and only then is it unregistered and
                // returned to the pool.
                currentAttachedTrailer.RemoveAttachedTrailer();

                Singleton<TrafficController>.Instance.RemoveTrailerFromList(currentAttachedTrailer);

                ObjectPoolController.Instance.RestoreObjectToPool(currentAttachedTrailer.gameObject);

                GetModel<ServiceVehicleModel>().attachedTrailerReferenceID = string.Empty;
                GetModel<ServiceVehicleModel>().hasAttachedTrailer = false;
                currentAttachedTrailer = null;
            }
        }
        
        // Runs whether or not a trailer was found, so the follow loop always ends.
        StopCoroutine("UpdateAttachedTrailerPositioning");
    }

    // This function reattaches a trailer which was previously detached, seen in the context of reattaching when an activity is dispatched from the command center
    public void ReattachTrailer(TrailerController trailer)
    {
        currentAttachedTrailer = trailer;
        // Unlike AttachTrailer, the model's link fields are left unchanged here.
        currentAttachedTrailer.transform.position = trailerAttachmentPoint.position;
        StartCoroutine("UpdateAttachedTrailerPositioning");
    }

    protected void SetCurrentAttachedTrailer()
    {
        // Refreshes the cached trailer from the model's reference ID; the result may be null.
        currentAttachedTrailer = Singleton<TrafficController>.Instance.GetTrailerByReferenceID<TrailerController>(GetModel<ServiceVehicleModel>().attachedTrailerReferenceID);
    }

    protected int GetNbrOfAttachedTrailers()
    {
        SetCurrentAttachedTrailer();

        if (currentAttachedTrailer != null)
        {
            // The count comes from the head trailer, starting from 0; 0 is returned when no
            // trailer is found.
            return currentAttachedTrailer.GetNbrOfAttachedTrailers(0);
        }

        return 0;
    }

    public int GetNbrOfHauledAssets()
    {
        SetCurrentAttachedTrailer();

        if (currentAttachedTrailer != null)
        {
            // Hauled assets are counted by the head trailer, starting from 0.
            return currentAttachedTrailer.GetNbrOfHauledAssets(0);
        }

        return 0;
    }

    public bool AttemptLoadAsset(AssetController asset)
    {
        if (GetModel<ServiceVehicleModel>().hasAttachedTrailer)
        {
            SetCurrentAttachedTrailer();

            if(currentAttachedTrailer != null)
            {
                // Loading is passed to the head trailer; false with no trailer flag or no trailer
                // found.
                return currentAttachedTrailer.AttemptLoadAsset(asset);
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

    public AssetController AttemptUnloadAsset()
    {
        if (GetModel<ServiceVehicleModel>().hasAttachedTrailer)
        {
            SetCurrentAttachedTrailer();

            if (currentAttachedTrailer != null)
            {
                // Returns null when there is no trailer or nothing could be unloaded.
                return currentAttachedTrailer.AttemptUnloadAsset();
            }
            else
            {
                return null;
            }
        }
        else
        {
            return null;
        }
    }

    // This function gives back the attachment position of the last trailer in the chain of trailers, used for transfer indication
    public Transform GetPresumptiveTransferPosition(Enums.TransitDirection transitDirection)
    {
        if (VehicleModel.hasAttachedTrailer)
        {
            SetCurrentAttachedTrailer();

            if (currentAttachedTrailer != null)
            {
                // Asks the head trailer for the transfer position in the chain.
                return currentAttachedTrailer.GetPresumptiveTransferPosition(transitDirection);
            }
            else
            {
                return null;
            }
        }
        else
        {
            return null;
        }
    }
    #endregion

    #region Locational Querrying
    // This function checks to see if the vehicle is currently inside an aerogrid boundary
    private bool IsInside()
    {
        // Finds a terminal foundation under the vehicle; a built one or one being taken down
        // counts as inside.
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
    #endregion

#region Misc.
    // This function determines if the vehicle is hauling cargo via the attached trailer
    public bool IsHaulingCargo()
    {
        // Cargo checks go through the trailer chain; a vehicle without a trailer is never hauling.
        if (VehicleModel.hasAttachedTrailer)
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
#endregion

#region Visual
    // This function enables the vehicle to visually indicate current thought, thus performing a certain action
    protected void Think(string thoughtText)
    {
        // The list is created on first use, so models without thoughts work.
        if(VehicleModel.thoughts == null)
        {
            VehicleModel.thoughts = new LinkedList<Thought>();
        }

        if (VehicleModel.thoughts.Count > 0)
        {
            tempThought = VehicleModel.thoughts.Last();

            // A repeat of the latest thought raises its count instead of adding a new entry.
            if (tempThought != null && tempThought.thoughtText.Equals(thoughtText))
            {
                tempThought.IncreaseThoughtOccurance();
            }
            else
            {
                tempThought = new Thought(thoughtText);
                VehicleModel.thoughts.AddLast(tempThought);

                // Holds at most 150 entries by dropping the oldest whenever a new one pushes the
                // count past that.
                if (VehicleModel.thoughts.Count > 150)
                {
                    VehicleModel.thoughts.RemoveFirst();
                }
            }
        }
        else
        {
            tempThought = new Thought(thoughtText);
            VehicleModel.thoughts.AddLast(tempThought);
        }

        VehicleModel.currentThought = tempThought;
    }

    // This function monitors the changing vehicle states
    protected IEnumerator UpdateVehicleStates()
    {
        while (true)
        {
            // Direction comes from rotation and is read by FollowPath's turn braking.
            VehicleModel.direction = Utils.GetDirectionBasedOnRotation((int)transform.eulerAngles.z);
            // Engine pitch rises with speed: at speed 25 the pitch is 25/50 + 1 = 1.5.
            vam.persistentEngineAudioSource.pitch = (VehicleModel.currentSpeed / 50) + 1;

            // Exhaust is visible only when idling at speed 1 or less, and none shows while
            // driving.
            if (VehicleModel.currentSpeed > 1)
            {
                exhaust.SetEmissionRate(0);
            }
            else
            {
                exhaust.SetEmissionRate(25);
                var main = exhaust.main;
                main.startLifetime = 2;
            }

            // The flashing flag stops a second warning-light coroutine from starting while one
            // runs.
            if (vlm.shouldFlashWarningLights && !vlm.warningLightsFlashing)
            {
                StartCoroutine(vlm.FlashWarningLights());
            }

            // Brake lights and sound follow the deceleration flag set in FollowPath; the rear
            // lights are reset only when they were changed.
            if (VehicleModel.isDecelerating)
            {
                vlm.FlashBreakLights();
                vam.PlayBreakSound();
            }
            else if (vlm.rearIntensityHasChanged)
            {
                vlm.ResetBreakLights();
            }

            yield return null;
        }
    }

    // This function monitors the state of the vehicle lighting
    private IEnumerator UpdateVehicleLighting()
    {
        while (true)
        {
            // Operated vehicles follow the outdoor light schedule; the flag keeps ActivateLights
            // and DeactivateLights from being called on every check.
            if (VehicleModel.isOperated)
            {
                if (VehicleModel.lightsActivated == false && LightController.Instance.OutsideLightsShouldBeTurnedOn())
                {
                    VehicleModel.lightsActivated = true;
                    vlm.ActivateLights();
                }
                else if (VehicleModel.lightsActivated == true && !LightController.Instance.OutsideLightsShouldBeTurnedOn())
                {
                    VehicleModel.lightsActivated = false;
                    vlm.DeactivateLights();
                }
            }
            else if (!VehicleModel.isOperated)
            {
                // Unoperated vehicles get their lights switched off, but lightsActivated is left
                // unchanged.
                if (VehicleModel.lightsActivated)
                {
                    vlm.DeactivateLights();
                }
            }

            // Checks every 5 to 10 seconds, not every frame.
            yield return randomMediumWait;
        }
    }

    // This function opens the vehicle doors in order to either load or allow in passengers
    protected IEnumerator OpenDoors()
    {
        // Cargo doors are shown before the door animation starts, then a one-second wait lets it
        // play.
        VehicleModel.doorsOpen = true;

        for(int i = 0; i < cargoDoors.Length; i++)
        {
            Utils.AttemptEnableDisableGameObject(cargoDoors[i].gameObject, true);
        }
        vdm.OpenDoors();

        yield return new WaitForSeconds(1);
    }

    // This function closes the vehicle doors in order to either load or let passengers out
    protected IEnumerator CloseDoors()
    {
        VehicleModel.doorsOpen = false;

        // The one-second wait lets the close animation finish before the cargo doors are hidden.
        vdm.CloseDoors();
        yield return new WaitForSeconds(1);

        for (int i = 0; i < cargoDoors.Length; i++)
        {
            Utils.AttemptEnableDisableGameObject(cargoDoors[i].gameObject, false);
        }
    }

    private void SetVehicleAnimationState()
    {
        bool visibility;

        if (VehicleModel.doorsOpen)
        {
            // Applies the saved door state at launch so the door visuals match doorsOpen.
            vdm.OpenDoors(-1, 1f);
            visibility = true;
        }
        else
        {
            vdm.CloseDoors(-1, 1f);
            visibility = false;
        }

        for (int i = 0; i < cargoDoors.Length; i++)
        {
            Utils.AttemptEnableDisableGameObject(cargoDoors[i].gameObject, visibility);
        }
    }

    // This function enables and disables the shadow on the vehicle based on several conditions
    protected void EnableDisableVehicleShadows(bool status)
    {
        for (int i = 0; i < shadows.Length; i++)
        {
            // Each shadow's active state is set first; when enabling, it is activated again if
            // still not active in the hierarchy, and then ActivateShadow is called.
            shadows[i].gameObject.SetActive(status);

            if (status == true)
            {
                if (shadows[i].gameObject.activeInHierarchy != true)
                {
                    shadows[i].gameObject.SetActive(true);
                }

                shadows[i].ActivateShadow();
            }
            else
            {
                if (shadows[i].gameObject.activeInHierarchy)
                {
                    shadows[i].gameObject.SetActive(false);
                }
            }
        }
    }

    // This function colors an instance of the vehicle based on its vehicle type
    protected void ColorVehicle()
    {
        // A colour is picked only for new spawns; serialized vehicles keep their saved colour.
        if (!VehicleModel.spawnFromSerializer)
        {
            if (VehicleModel.vehicleType == Enums.VehicleType.ContractorShuttle)
            {
                VehicleModel.vehicleColor = Singleton<DataPlaceholder>.Instance.yellowColor;
            }
            else if (VehicleModel.vehicleType == Enums.VehicleType.AviationFuelSupplyTruck)
            {
                VehicleModel.vehicleColor = Singleton<DataPlaceholder>.Instance.yellowColor;
            }
            else if (VehicleModel.randomizeColor)
            {
                // Vehicles not given a fixed yellow and allowed a random colour get an entry from
                // the chassis colour table.
                VehicleModel.vehicleColor = Singleton<DataPlaceholder>.Instance.vehicleChassieColors[Utils.RandomRangeI(0, Singleton<DataPlaceholder>.Instance.vehicleChassieColors.Length - 1)];
            }
            else
            {
                VehicleModel.vehicleColor = Singleton<DataPlaceholder>.Instance.whiteColor;
            }
        }

        // Once color has been determined at creation, it will be given a color upon spawning from a serialization process
        for (int i = 0; i < colorableParts.Length; i++)
        {
            colorableParts[i].color = VehicleModel.vehicleColor;
        }
    }

    // This function adjusts the vehicle sprite material based on what is occuring around it
    private void UpdateSpriteMaterials()
    {
        // Vehicles inside a terminal get the unlit material; all others get the general diffuse
        // one.
        Material finalMat = IsInside() ? Singleton<DataPlaceholder>.Instance.nonLitMateral : Singleton<DataPlaceholder>.Instance.generalDiffuseMaterial;

        for (int i = 0; i < allSprites.Length; i++)
        {
            allSprites[i].material = finalMat;
        }
    }

    // This function monitors all reference variables to associate debug variables with current vehicle model values
    private void UpdateReferenceVariables()
    {
        // Copies model values into the inspector fields; called on every movement step.
        referenceIDReference = VehicleModel.referenceID;

        topSpeedReference = VehicleModel.topSpeed;
        currentSpeedReference = VehicleModel.currentSpeed;

        shouldDecelerateReference = VehicleModel.shouldDecelerate;
        isDeceleratingReference = VehicleModel.isDecelerating;
        directionReference = VehicleModel.direction;
    }
#endregion

#region Helper Methods
    // This function collects all sprites in the vehicle object so that material can be updated for certain changes
    protected void GetAllSpritesInObject()
    {
        // Inactive children are included so hidden parts such as cargo doors get the same
        // material.
        allSprites = transform.GetComponentsInChildren<SpriteRenderer>(true);
    }

    // This function is meant to draw Gizmo lines to monitor traversal
    protected void OnDrawGizmos()
    {
        if (vehiclePathSmooth != null)
        {
            int startIndex;
            // Drawing starts up to nodesToOccupy nodes behind the target so held nodes show too.
            // Example: targetIndex 5, nodesToOccupy 2, start 3.
            if (targetIndex > VehicleModel.nodesToOccupy)
            {
                startIndex = targetIndex - VehicleModel.nodesToOccupy;
            }
            else
            {
                startIndex = targetIndex;
            }

            if (vehiclePathSmooth.nodes != null)
            {
                for (int i = startIndex; i < vehiclePathSmooth.nodes.Length; i++)
                {
                    // Red marks a node held by another vehicle, blue one held by this vehicle, and
                    // green a free one.
                    if (vehiclePathSmooth.nodes[i].IsOccupied(VehicleModel.referenceID))
                    {
                        Gizmos.color = Color.red;
                    }
                    else if (vehiclePathSmooth.nodes[i].IsOccupiedBySelf(VehicleModel.referenceID))
                    {
                        Gizmos.color = Color.blue;
                    }
                    else
                    {
                        Gizmos.color = Color.green;
                    }

                    Gizmos.DrawCube(vehiclePathSmooth.nodes[i].worldPosition, Vector3.one);

                    // The target node is linked to the vehicle, and each other node to the node
                    // before it.
                    if (i == targetIndex)
                    {
                        Gizmos.DrawLine(transform.position, vehiclePathSmooth.nodes[i].worldPosition);
                    }
                    else
                    {
                        Gizmos.DrawLine(vehiclePathSmooth.nodes[i - 1].worldPosition, vehiclePathSmooth.nodes[i].worldPosition);
                    }
                }
            }
        }
    }
    #endregion

    #region World Exit Popup Movement Push
    protected IEnumerator MoveToWorldExit()
    {
        // Drives to the assigned exit by road and waits until that move finishes.
        yield return StartCoroutine(GoToPosition(Enums.MovementMethod.Path, VehicleModel.assignedExitPoint));

        // The vehicle goes back to the traffic controller only if turnPosition ended within 20
        // node diameters of the exit; otherwise it stays where it stopped.
        if (Utils.IsPositionWithinArea(turnPosition.position, GridController.nodeDiameter * 20, VehicleModel.assignedExitPoint))
        {
            Singleton<TrafficController>.Instance.ReturnVehicle(this);
        }
    }
    #endregion
}
