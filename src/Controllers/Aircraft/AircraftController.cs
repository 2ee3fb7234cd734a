/*
 * Drives one aircraft through its airport life cycle as a chain of Unity coroutines: landing,
 * vacating the runway, taxiing to and parking at a stand, shutting down, starting up, pushing
 * back, taxiing out, entering the runway, taking off and lifting off. ActivityDispatcher polls the
 * shared AircraftModel each frame, and when its ready flag is set it starts the coroutine for the
 * current action. Each activity coroutine ends by writing the next action and raising the flag
 * again. Ground movement asks the aircraft path request manager for a route, waits for the
 * OnPathFound callback, then follows the smoothed path while reserving taxiway nodes under the
 * aircraft's reference ID. Runway use is gated by RequestRunwayEntry callbacks that set
 * canEnterRunway, and is released through ReportRunwayExit.
 */
using static Enums;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Also registers itself with SelectionController as a clickable object, and answers click queries
/// with its position and the model's hitboxes.
/// </summary>
public class AircraftController : MonoBehaviour, IGameWorldClickHandler
{
   [HeaderAttribute("Active Coroutine Monitoring")]
   #region Debugging Members

   public bool activityDispatcher = false;
   [SpaceAttribute]
   public bool landing = false;
   public bool vacateRunway = false;
   public bool taxiToStand = false;
   public bool shutDown = false;
   public bool startUp = false;
   public bool pushBack = false;
   public bool taxiToRunway = false;
   [SpaceAttribute]
   public bool goToPositionDirect = false;
   public bool goToPath = false;

   #endregion

   #region Aircraft Variables

   /// <summary>
   /// Holds every piece of per-aircraft state, including action, flags, speeds, reference IDs,
   /// position and velocity, that the save and load code restores from.
   /// </summary>
   public AircraftModel am;

   /// <summary>
   /// Not cached: each read looks the flight up in AirTrafficController by the reference ID stored
   /// in the model. The setter stores only the reference ID.
   /// </summary>
   public FlightModel FlightModel {
      get { return Singleton<AirTrafficController>.Instance.GetFlightByReferenceID(am.flightRefID); }
      set { am.flightRefID = value.referenceID; }
   }

   public float OperationalCondition {
      get {
         return am.operationalCondition;
      }
      // Clamped to the range 0 to 1, so RepairAircraft can add freely; for example 0.8 plus 0.5 is
      // stored as 1.
      set {
         am.operationalCondition = Utils.Clamp(value, 0, 1);
      }
   }

   public float ServiceCondition {
      get {
         return am.serviceCondition;
      }
      // Clamped to 0..1 in the same way; ServiceAircraft adds to it.
      set {
         am.serviceCondition = Utils.Clamp(value, 0, 1);
      }
   }

   public StandModel Stand {
      // Read from and written through the flight model, so the stand belongs to the flight and not
      // to the aircraft.
      get { return FlightModel.Stand; }
      set { FlightModel.Stand = value; }
   }

   public bool StandIsAssigned {
      get { return Stand != null; }
   }

   public bool StandIsOccupied {
      // True only when the stand holds a flight other than this aircraft's own flight. A stand
      // already occupied by this flight counts as free, which lets TaxiToStand continue.
      get {
         if (Stand != null && Stand.IsOccupied) {
            return !Stand.CurrentFlight.referenceID.Equals(FlightModel.referenceID);
         }
         return false;
      }
   }

   private RunwayModel RunwayModel {
      // Resolved on every read from the reference ID stored in the model. Clearing that ID, as
      // Parking does, makes the runway count as unassigned.
      get { return Singleton<BuildingController>.Instance.GetObjectByReferenceID<RunwayModel>(am.assignedRunwayRefID); }
      set {
         // A null value is ignored, so a failed runway request leaves any earlier assignment and
         // direction index in place. The direction index chosen here selects the spawn, touchdown
         // and takeoff points used later.
         if (value != null) {
            am.assignedRunwayRefID = value.GetReferenceID();
            am.runwayDirectionIndex = value.GetCurrentDirection();
         }
      }
   }

   public bool RunwayIsAssigned {
      get { return RunwayModel != null; }
   }

   /// <summary>
   /// Hides Component.transform with a cached lookup. The this != null test uses Unity's overloaded
   /// equality, which treats a destroyed object as null, so after destruction the getter returns
   /// whatever was cached instead of calling base.transform.
   /// </summary>
   public Transform transform {
      get {
         if (this != null && thisTransform == null) {
            thisTransform = base.transform;
         }
         return thisTransform;
      }
   }

   #endregion

   #region Object References

   private AircraftAudioManager aircraftAudioManager;
   private AircraftLightManager aircraftLightManager;
   private AircraftEffectsManager aircraftEffectsManager;
   private AircraftDoorManager aircraftDoorManager;
   private AircraftAnimationManager animationManager;

   #endregion

   #region Transforms

   /// <summary>
   /// Child point used for turn-boundary crossing checks in FollowPath and as the search origin for
   /// runway holding points. Boundary tests are therefore made at this point and not at the
   /// aircraft's pivot.
   /// </summary>
   public Transform turnPosition;

   #endregion

   #region Components

   //Hidden from inspector, these components are automatically given at start
   private Transform liveryTransform;
   private Transform sprite;

   #endregion

   #region Lists

   //This list holds all the points that employees can be assigned to.
   public List<Transform> employeeServicePoints;

   #endregion

   #region ServicePoints

   //each aircraft has these preset built in the prefab
   //and assigned on launch. These are the arrival points for
   //the repsective vehicles
   //These are autmoatically assigned by the aircraft on spawn
   public Transform serviceTruckPoint;
   /// <summary>
   /// Vehicle arrival points found by child name in Awake. The catering and belt-loader points are
   /// only looked up when the model says the aircraft type has them, so they may stay unassigned.
   /// </summary>
   public Transform fuelTruckPoint;
   public Transform cateringTruckPoint;
   public Transform beltLoaderPoint;
   public Transform cargoPoint;

   #endregion

   #region Waits

   /// <summary>
   /// One instance reused by every fixed-step yield in this class, so yielding does not create a
   /// new wait object.
   /// </summary>
   WaitForFixedUpdate waitForFixedUpdate = new WaitForFixedUpdate();

   #endregion   

   #region Private Vars

   /// <summary>
   /// Rolling log of status strings written by Think. The newest entry is shown as the aircraft
   /// status.
   /// </summary>
   public List<string> thoughts;
   private Transform thisTransform;
   private Rigidbody2D rb;
   private SpriteRenderer shadowSprite;
   private ShadowRotator[] shadows;
   /// <summary>
   /// Current smoothed route. It is replaced by OnPathFound and Parking, and cleared by
   /// AttemptPlotPath. Non-null on entry to TaxiToRunway means PushBack already planned the route.
   /// </summary>
   private SmoothPath<Nodes.TaxiwayNode> path;
   private UnityEngine.GameObject announcer;
   /// <summary>
   /// Set only by RunwayEntryCallback and cleared by ReportRunwayExit or before a new entry
   /// request. Landing, EnterRunway and runway crossings in FollowPath wait on it.
   /// </summary>
   public bool canEnterRunway;
   public bool canPushBack;
   public bool followPath;
   public bool pathAborted;
   public bool slowDownForPathEnd;
   /// <summary>
   /// Speed profile switches read by FollowPath when it starts and on each step. Callers set both
   /// before each GoToPath.
   /// </summary>
   public bool speedUpForPathStart;
   /// <summary>
   /// True from AttemptPlotPath until OnPathFound runs. Callers poll it each fixed step before
   /// reading am.pathFound.
   /// </summary>
   public bool pathRequestInProgress;
   /// <summary>
   /// Handle to the running FollowPath, so GoToPath and StopActivity can stop it.
   /// </summary>
   private Coroutine followPathRoutine;
   /// <summary>
   /// Stores only the Landing, VacateRunway, TaxiToStand and Parking routines. These are the states
   /// SendAwayAircraft interrupts through StopActivity.
   /// </summary>
   private Coroutine activityRoutine;

   /// <summary>
   /// Rotation rate passed to RotateTowards while following a path. turnDst and stoppingDst are
   /// handed to SmoothPath when it is built.
   /// </summary>
   private float turnSpeed = 1.8f;
   private float turnDst = 1f;
   private float stoppingDst = 1f;
   private bool announcerAttached;

   #endregion

   /// <summary>
   /// Runs before LaunchAircraft. It prepares the model, caches components and child transforms by
   /// fixed names, and registers the aircraft for clicks. A missing child named here throws on the
   /// Find chain before the connection check below is reached.
   /// </summary>
   private void Awake() {
      //Due to the way the aircraft are restored from file, some variables need to be initialized in a certain way during re-spawn
      //Ensure this functions as expected, otherwise save/load data structure
      //will be completely off.
      am.Initialize();
      // The game object is named after the model's registration number.
      transform.name = am.regNbr;
      thoughts = new List<string>();

      //Store Components
      aircraftEffectsManager = GetComponentInChildren<AircraftEffectsManager>();
      aircraftLightManager = GetComponentInChildren<AircraftLightManager>();
      animationManager = GetComponent<AircraftAnimationManager>();
      aircraftAudioManager = GetComponentInChildren<AircraftAudioManager>();
      aircraftDoorManager = GetComponentInChildren<AircraftDoorManager>();
      shadows = GetComponentsInChildren<ShadowRotator>();
      rb = GetComponent<Rigidbody2D>();

      //Store Sprite Object References
      sprite = transform.Find("Sprite");
      shadowSprite = sprite.Find("Shadow").GetComponent<SpriteRenderer>();
      liveryTransform = sprite.Find("Livery");
      // The night-window sprite is handed to LightController so it switches with the global
      // lighting mode.
      LightController.Instance.AddLightToList(sprite.Find("NightWindows").gameObject, LightingMode.Instant);

      Transform servicePointsTransform = transform.Find("ServicePoints").transform;

      Transform employeeServicePointsTransform = servicePointsTransform.Find("Employee").transform;
      Transform vehicleServicePointsTransform = servicePointsTransform.Find("Vehicle").transform;
      Transform cargoServicePointsBuildingTransform = servicePointsTransform.Find("Cargo").transform;

      //Get all stairs
      foreach (Transform stair in employeeServicePointsTransform) {
         // Every direct child of the Employee container becomes an employee service point, in
         // hierarchy order.
         employeeServicePoints.Add(stair);
      }

      serviceTruckPoint = vehicleServicePointsTransform.Find("ServiceTruck").transform;
      fuelTruckPoint = vehicleServicePointsTransform.Find("FuelTruck").transform;
      cargoPoint = cargoServicePointsBuildingTransform.Find("CargoPoint").transform;

      if (am.hasCateringDoor) {
         cateringTruckPoint = vehicleServicePointsTransform.Find("CateringTruck").transform;         
      }

      if (am.requiresBeltLoader) {
         beltLoaderPoint = vehicleServicePointsTransform.Find("BeltLoader").transform;
      }

      // Only logs a warning; execution continues, and a null component will fail when it is first
      // used.
      if (rb == null || aircraftEffectsManager == null || aircraftLightManager == null || animationManager == null || aircraftAudioManager == null || aircraftDoorManager == null
          || shadows == null || sprite == null || shadowSprite == null || liveryTransform == null) {
         Debug.Log("Error. Check aircraft connections!");
      }

      //Initialize aircraft settings
      aircraftLightManager.InitializeLights(am);
      //Vertical location (Z coordinates) are set in this function
      SetCorrectZTransformValue(am.zValue);

      // Registration here is matched by the removal in RemoveAircraft.
      SelectionController.Instance.AddClickableObjectToList(this);      
   }

   /// <summary>
   /// Puts a prepared aircraft into play. It joins the air traffic list, resets motion flags, turns
   /// the object on, applies livery and shadows, and starts the dispatcher. It then corrects
   /// restored states that no longer fit the flight.
   /// </summary>
   public void LaunchAircraft() {
      //Launch aircraft into the world

      Singleton<AirTrafficController>.Instance.AddToAircraftList(this);

      aircraftAudioManager.SetupSFX(am.aircraftEngineType);

      am.currentVelocitySpeed = am.taxiSpeed;
      am.canMove = true;
      // Setting the ready flag makes the dispatcher start the coroutine for whatever action the
      // model already holds, whether that is a new spawn or a restored save.
      am.readyForNextActivity = true;
      am.hasReachedPosition = true;
      am.isAlive = true;

      gameObject.SetActive(true);

      SetLivery();

      EnableDisableAircraftShadows(true);

      // Coroutines can only start on an active object, so the dispatcher is only started once
      // activation took effect in the hierarchy.
      if (gameObject.activeInHierarchy) {
         StartCoroutine(ActivityDispatcher());
      }

      //***Edge Cases
      if (FlightModel.isCanceled) {
         if (am.aircraftAction == AircraftAction.ShutDown) {
            StartUpAircraft();
         }
         if (am.aircraftAction == AircraftAction.TaxiingToStand) {
            StopCoroutine(TaxiToStand());
            Stand.Unoccupy(am.referenceID);
            am.readyForNextActivity = true;
            am.aircraftAction = AircraftAction.TaxiingToRunway;
         }

         if (am.aircraftAction == AircraftAction.VacateRunway) {
            StopCoroutine(VacateRunway());
            am.readyForNextActivity = true;
            am.aircraftAction = AircraftAction.TaxiingToRunway;
         }

         if (am.aircraftAction == AircraftAction.Landing) {
            StopCoroutine(Landing());
            am.readyForNextActivity = true;
            am.aircraftAction = AircraftAction.Liftoff;
         }
      }

      // A restored aircraft sitting shut down starts up when its flight has no stand, or when that
      // stand is missing, not handling a flight, or handling a flight assigned to another
      // aircraft.
      if (am.aircraftAction == AircraftAction.ShutDown) {
         if (FlightModel.Stand == null) {
            StartUpAircraft();
         }
         else {
            StandModel sm = Singleton<BuildingController>.Instance.GetObjectByReferenceID<StandModel>(FlightModel.Stand.GetReferenceID());
            if (sm == null || !sm.IsHandlingFlight || !sm.CurrentFlight.assignedAircraftReferenceID.Equals(this.am.referenceID)) {
               StartUpAircraft();
            }
         }
      }
   }

   public bool DoesGameObjectExist() {
      return this != null;
   }

   /// <summary>
   /// Returns null once the object has been destroyed, using Unity's null comparison.
   /// </summary>
   public GameWorldClickData GetGameWorldClickData() {
      if (this != null) {
         return new GameWorldClickData(transform.position, am.aircraftHitboxes);
      }
      return null;
   }

   /// <summary>
   /// Central state loop. After a random start delay of 0 to 5 seconds it runs once per frame for
   /// the aircraft's life. When the ready flag is set it starts the routine for the current action,
   /// configures lights, sets the travel direction, then clears the flag. If a routine ends without
   /// changing the action, the same routine is started again on the next pass.
   /// </summary>
   private IEnumerator ActivityDispatcher() {
      yield return new WaitForSeconds(Utils.RandomRangeF(0, 5));

      activityDispatcher = true;

      while (true) {
         // Called every frame before the ready check, so the model can change the action or the
         // flag before dispatch.
         am.ChangeActionStatus();

         if (am.readyForNextActivity)
         {
            switch (am.aircraftAction) {
               case AircraftAction.Landing:
                  activityRoutine = StartCoroutine(Landing());
                  aircraftLightManager.ConfigureLightsForActivity(AircraftAction.Landing);
                  am.travelDirection = TravelDirection.Arrival;
                  break;
               case AircraftAction.VacateRunway:
                  activityRoutine = StartCoroutine(VacateRunway());
                  aircraftLightManager.ConfigureLightsForActivity(AircraftAction.VacateRunway);
                  am.travelDirection = TravelDirection.Arrival;
                  break;
               case AircraftAction.TaxiingToStand:
                  activityRoutine = StartCoroutine(TaxiToStand());
                  aircraftLightManager.ConfigureLightsForActivity(AircraftAction.TaxiingToStand);
                  am.travelDirection = TravelDirection.Arrival;
                  break;
               case AircraftAction.Parking:
                  activityRoutine = StartCoroutine(Parking());
                  aircraftLightManager.ConfigureLightsForActivity(AircraftAction.Parking);
                  am.travelDirection = TravelDirection.Arrival;

                  break;
               case AircraftAction.ShutDown:
                  StartCoroutine(ShutDown());
                  aircraftLightManager.ConfigureLightsForActivity(AircraftAction.ShutDown);
                  am.travelDirection = TravelDirection.Arrival;

                  break;
               case AircraftAction.StartUp:
                  StartCoroutine(StartUp());
                  aircraftLightManager.ConfigureLightsForActivity(AircraftAction.StartUp);
                  am.travelDirection = TravelDirection.Departure;

                  break;
               case AircraftAction.PushBack:
                  StartCoroutine(PushBack());
                  aircraftLightManager.ConfigureLightsForActivity(AircraftAction.PushBack);
                  am.travelDirection = TravelDirection.Departure;

                  break;
               case AircraftAction.TaxiingToRunway:
                  StartCoroutine(TaxiToRunway());
                  aircraftLightManager.ConfigureLightsForActivity(AircraftAction.TaxiingToRunway);
                  am.travelDirection = TravelDirection.Departure;

                  break;
               case AircraftAction.EnterRunway:
                  StartCoroutine(EnterRunway());
                  aircraftLightManager.ConfigureLightsForActivity(AircraftAction.EnterRunway);
                  am.travelDirection = TravelDirection.Departure;
                  break;
               case AircraftAction.Takeoff:
                  StartCoroutine(TakeOff());
                  aircraftLightManager.ConfigureLightsForActivity(AircraftAction.Takeoff);
                  am.travelDirection = TravelDirection.Departure;
                  break;
               case AircraftAction.Liftoff:
                  StartCoroutine(LiftOff());
                  aircraftLightManager.ConfigureLightsForActivity(AircraftAction.Liftoff);
                  am.travelDirection = TravelDirection.Departure;
                  break;
               case AircraftAction.Test:
                  break;
               default:
                  break;
            }
            // Cleared after the switch, so a routine that sets the flag synchronously before its
            // first yield would have that flag cleared here.
            am.readyForNextActivity = false;            
         }
         yield return null;
      }
   }

   #region Arrival

   /// <summary>
   /// Arrival routine. It waits for a runway, places the aircraft at that runway's spawn point,
   /// waits for entry clearance, and flies to the touchdown zone while faking height. It then
   /// brakes with reverse thrust to taxi speed and hands over to VacateRunway.
   /// </summary>
   private IEnumerator Landing() {
      landing = true;
      canEnterRunway = false;
      animationManager.ExtendFlaps();
      aircraftAudioManager.SetEnginePitch(1.2f);

      // AssignRunway is retried once a second. While it fails it shows the announcer and a
      // critical notification.
      while (!AssignRunway()) {
         yield return Utils.oneSecondWait;
      }

      transform.position = RunwayModel.aircraftSpawnPoints[am.runwayDirectionIndex].position;
      transform.rotation = RunwayModel.aircraftSpawnPoints[am.runwayDirectionIndex].rotation;

      RunwayModel.RequestRunwayEntry(RunwayEntryCallback, am.aircraftAction, RunwayRequest.Arrival, am.referenceID);

      //if this aircraft is spawning from serialization file, load parameters
      if (am.spawnFromSerializable) {
         rb.velocity = am.currentRigidbodyVelocity;
         transform.position = am.position;
      }

      // The full approach length from spawn point to touchdown zone. It normalizes the current
      // distance into a 0..1 factor, where 1 is the start of the approach and 0 is touchdown.
      float distanceToRunwayStart = Vector3.Distance(RunwayModel.touchDownZones[am.runwayDirectionIndex].position
                                                    , RunwayModel.aircraftSpawnPoints[am.runwayDirectionIndex].position);

      while (!canEnterRunway) {
         yield return waitForFixedUpdate;
      }

      // A restored aircraft that had already touched down skips the air phase and goes straight to
      // braking.
      if (am.isFlying) {
         while (true) {
            am.currentRigidbodyVelocity = rb.velocity;
            am.currentVelocitySpeed = Utils.GetVelocityInDirection(rb.velocity, transform.right);

            float distanceToRunway = Vector3.Distance(RunwayModel.touchDownZones[am.runwayDirectionIndex].position, transform.position);
            //Shadow Sprite Animation
            float newLightPos = (distanceToRunway / distanceToRunwayStart * 100f) / 2;

            float distanceToRunwayLerp = distanceToRunway / distanceToRunwayStart;
            // Forward thrust is only applied below a speed of 175, which caps approach speed.
            if (am.currentVelocitySpeed < 175) {
               rb.AddRelativeForce(Vector2.right * (am.thrust * 750 * Time.deltaTime));
            }

            //Light shimmer effect
            aircraftLightManager.landingLight.intensity = Mathf.Lerp(2, -1f, distanceToRunwayLerp);

            //We want a 100m diameter for the shadow sprite renderer
            //Shadow Positioning
            shadowSprite.transform.localPosition = new Vector3(-newLightPos, Mathf.Lerp(-1, -100, distanceToRunwayLerp), 0);

            //set scales to create illusion of height
            float scale = Mathf.Lerp(1, 0.75f, distanceToRunwayLerp);
            // Scale shrinks to 0.75 at the start of the approach to suggest altitude. It is 0.875
            // at half distance and 1 at touchdown.
            transform.localScale = new Vector3(scale, scale, scale);

            //TOUCH DOWN
            //Touch Down
            if (Utils.IsPositionWithinArea(transform.position, 20, RunwayModel.touchDownZones[am.runwayDirectionIndex].position)) {
               aircraftAudioManager.touchDown.Play();
               am.isFlying = false;
               am.touchDown = true;
               aircraftEffectsManager.PlayTouchDownFX(am.currentVelocitySpeed);

               shadowSprite.transform.localPosition = Vector3.zero;
               transform.localScale = Vector3.one;

               RunwayModel.ReportLanding(am.weightClass);

               break;
            }

            //Check if aircraft Has overshot/missed the runway
            if (Math.Abs(transform.position.x) > Singleton<GridController>.Instance.WorldDiagonal * 1.5f
                || Mathf.Abs(transform.position.y) > Singleton<GridController>.Instance.WorldDiagonal * 1.5f) {
               transform.position = RunwayModel.aircraftSpawnPoints[am.runwayDirectionIndex].position;
               transform.rotation = RunwayModel.aircraftSpawnPoints[am.runwayDirectionIndex].rotation;
            }

            yield return null;
         }
      }

      //By default, thottle reverser engines are enabled at start.
      while (true) {
         am.currentRigidbodyVelocity = rb.velocity;
         am.currentVelocitySpeed = Utils.GetVelocityInDirection(rb.velocity, transform.right);
         aircraftAudioManager.reverserEngines.volume = am.currentVelocitySpeed / 100f;
         // Reverse thrust is half the forward multiplier. The loop ends once forward speed is
         // below taxi speed, and the reverser volume follows speed, for example 0.5 at a speed of
         // 50.
         rb.AddRelativeForce(Vector2.left * (am.thrust * 375 * Time.deltaTime));

         if (am.currentVelocitySpeed < am.taxiSpeed) {
            break;
         }

         yield return waitForFixedUpdate;
      }

      //Update AircraftModel data
      am.hasLanded = true;

      RecordTime(TravelDirection.Arrival);

      aircraftAudioManager.reverserEngines.Stop();

      rb.velocity = Vector2.zero;
      // Physics is turned off for ground taxiing, which moves the transform directly. TakeOff
      // turns physics back on.
      rb.simulated = false;

      am.aircraftAction = AircraftAction.VacateRunway;
      am.readyForNextActivity = true;
      landing = false;
   }

   /// <summary>
   /// Finds a runway holding point near turnPosition that leads toward the stand, or toward the
   /// aircraft itself if no stand is assigned. It plots and follows a path there, then reports the
   /// runway free.
   /// </summary>
   private IEnumerator VacateRunway() {
      vacateRunway = true;
      Nodes.TaxiwayNode tn = null;
      int attemptCounter = 0;
      // The heading at landing, turned into a compass direction, steers which holding point is
      // chosen.
      Direction landingDirection = Utils.GetDirectionBasedOnRotation((int)transform.eulerAngles.z);
      Think("Vacating runway");
      while (true) {
         //***********************************From Runway, Assign stand to arrival, then plot a path between both points.

         Vector3 targetPos = (StandIsAssigned ? Stand.transform.position : transform.position);

         //Get a holding point close to the aircraft's position that leads to the assigned ramp.
         tn = Singleton<AirTrafficController>.Instance.GetNearestRunwayHoldingPoint(TravelDirection.Arrival, turnPosition.position
                                                      , targetPos, am.referenceID, landingDirection);

         if (tn != null) {
            RemoveAnnoucer();
            AttemptPlotPath(transform.position, tn.worldPosition, false);
            while (pathRequestInProgress) {
               yield return waitForFixedUpdate;
            }

            if (am.pathFound) {
               break;
            }
         }
         Think("Cannot find a holding point");
         attemptCounter++;
         AddAnnouncer();
         // Gives up after 11 failed searches, about 11 seconds with one-second waits. It then
         // frees the runway and moves on to TaxiingToStand from where it stands.
         if (attemptCounter > 10) {
            ReportRunwayExit(RunwayModel);
            am.currentRigidbodyVelocity = Vector2.zero;
            am.aircraftAction = AircraftAction.TaxiingToStand;
            am.readyForNextActivity = true;
            vacateRunway = false;
            yield break;
         }
         yield return Utils.oneSecondWait;
      }

      slowDownForPathEnd = false;
      speedUpForPathStart = false;

      // Waits until the path completes or is aborted. In either case the code below runs and frees
      // the runway.
      yield return StartCoroutine(GoToPath(true));

      // Drops every node reservation held under this reference ID, including any left over from
      // the path just followed.
      TaxiwayController.Instance.ReleaseAllNodes(am.referenceID);

      //Runway Model reference is assigned at landing procedure start
      ReportRunwayExit(RunwayModel);

      //As the aircraft has now vacated the runway, stop its current velocity
      //This stops unsimulated movement towards the stand. The force is continually
      //applied onto clearing the runway, relusting in the aircraft smashing into its assigned ramp
      am.currentRigidbodyVelocity = Vector2.zero;

      am.aircraftAction = AircraftAction.TaxiingToStand;
      am.readyForNextActivity = true;
      vacateRunway = false;
   }

   /// <summary>
   /// Waits until no other flight holds the stand, claims it or asks for a free one, then plots to
   /// the stand's taxiway connector. Path plotting is retried every fixed step until it succeeds.
   /// </summary>
   private IEnumerator TaxiToStand() {
      animationManager.RetractFlaps();

      while (StandIsOccupied) {
         Think("Waiting for stand to become available");
         AddAnnouncer();
         yield return Utils.oneSecondWait;
      }
      if (StandIsAssigned) {
         Singleton<AirTrafficController>.Instance.ReportStandOccupation(this, Stand);
      }
      else {
         // Assigns a stand to this aircraft when the flight arrived without one. The path request
         // below reads Stand, so it needs this assignment to have succeeded.
         Singleton<AirTrafficController>.Instance.GetAndAssignAvailableStand(this);
      }

      while (true) {
         AttemptPlotPath(transform.position, Stand.taxiwayConnector.position, true);
         while (pathRequestInProgress) {
            yield return waitForFixedUpdate;
         }

         if (am.pathFound) {
            break;
         }

         Think("Cannot find a path to stand");
         AddAnnouncer();
         yield return waitForFixedUpdate;
      }

      Think("Taxi to stand");

      RemoveAnnoucer();

      slowDownForPathEnd = false;
      speedUpForPathStart = false;

      yield return StartCoroutine(GoToPath(true));

      // Parking is only chosen when the path was actually completed. After an abort the action
      // stays TaxiingToStand, and the dispatcher runs this routine again.
      if (am.hasReachedPosition) {
         am.aircraftAction = AircraftAction.Parking;
      }
      am.readyForNextActivity = true;
   }

   /// <summary>
   /// Builds the final approach directly from the stand's parking path points instead of using the
   /// pathfinder. It follows that path with braking at the end, then marks the aircraft parked and
   /// starts the flight's turnaround.
   /// </summary>
   private IEnumerator Parking() {
      Think("Parking");

      path = new SmoothPath<Nodes.TaxiwayNode>(Utils.ConvertTransformToVector(Stand.aircraftParkingPath), transform.position, turnDst, stoppingDst);

      speedUpForPathStart = false;
      slowDownForPathEnd = true;

      // false selects the plain point path, so FollowPath skips node reservation and lookahead
      // checks.
      yield return StartCoroutine(GoToPath(false));

      TaxiwayController.Instance.ReleaseAllNodes(am.referenceID);

      // Clearing the runway reference makes RunwayIsAssigned false, so departure requests a fresh
      // runway for its own travel direction.
      am.assignedRunwayRefID = string.Empty;

      Think("Parked");
      am.isAtStand = true;

      FlightModel.turnaroundInProgress = true;

      // ShutDown does not pass control on by itself. The aircraft stays in this state until
      // StartUpAircraft is called.
      am.aircraftAction = AircraftAction.ShutDown;
      am.readyForNextActivity = true;
   }

   #endregion

   #region Stand Services and Actions

   public void ShutDownAircraft() {
      StartCoroutine(ShutDown());
   }

   /// <summary>
   /// True for the whole time the aircraft waits at the stand, not only while the ShutDown routine
   /// runs.
   /// </summary>
   public bool IsAircraftShutDown {
      get { return am.aircraftAction == AircraftAction.ShutDown; }
   }

   /// <summary>
   /// Runs the shutdown effects in order: the parked ambiance and shutdown sound, the engine sound
   /// one frame later, then after three seconds exhaust and propeller off and doors open.
   /// </summary>
   private IEnumerator ShutDown() {
      shutDown = true;

      aircraftAudioManager.PlayStopParkedAmbiance(am.weightClass, true);
      aircraftAudioManager.audioShut.Play();

      yield return null;

      aircraftAudioManager.SetEngineSound(false);

      yield return Utils.threeSecondWait;

      aircraftEffectsManager.StartStopEngineExhaust(false);

      animationManager.SetProp(false);
      animationManager.OpenDoors();

      am.shutDown = true;
      shutDown = false;
   }

   /// <summary>
   /// Only changes the model. The dispatcher starts the StartUp routine on its next frame.
   /// </summary>
   public void StartUpAircraft() {
      am.readyForNextActivity = true;
      am.aircraftAction = AircraftAction.StartUp;
   }

   /// <summary>
   /// Closes doors and plays the start sound. After two seconds it starts the engine spool-up
   /// routine alongside, then after another five seconds hands over to PushBack.
   /// </summary>
   private IEnumerator StartUp() {
      startUp = true;
      aircraftAudioManager.PlayStartUp();
      animationManager.CloseDoors();
      yield return Utils.twoSecondWait;

      StartCoroutine(StartUpSound());
      aircraftAudioManager.PlayStopParkedAmbiance(am.weightClass, false);
      yield return Utils.fiveSecondWait;

      am.aircraftAction = AircraftAction.PushBack;
      am.readyForNextActivity = true;
      startUp = false;
   }

   /// <summary>
   /// Waits for the start-up audio to finish before switching on exhaust, propeller and the running
   /// engine sound. It also exits early if the aircraft has already reached TaxiingToRunway.
   /// </summary>
   private IEnumerator StartUpSound() {
      //Keep goint while starrt up plays.
      while (aircraftAudioManager.StartIsPlaying) {
         //Safety break, should exit be break condition is unknown
         if (am.aircraftAction == AircraftAction.TaxiingToRunway) {
            break;
         }

         yield return waitForFixedUpdate;
      }

      //When the start audio stops, gradually ramp the engine floar to max power.
      aircraftEffectsManager.StartStopEngineExhaust(true);
      animationManager.SetProp(true);
      aircraftAudioManager.SetEngineSound(true);
   }

   /// <summary>
   /// Without a stand there is nothing to push back from, so the aircraft goes straight to
   /// TaxiingToRunway. Otherwise it waits for the stand to connect to a taxiway and for a runway,
   /// then plans the full route from the pushback point to a departure holding point before moving.
   /// </summary>
   private IEnumerator PushBack() {
      if (!StandIsAssigned) {
         am.aircraftAction = AircraftAction.TaxiingToRunway;
         am.readyForNextActivity = true;
         pushBack = false;
         yield break;
      }
      pushBack = true;

      while (!Stand.HasTaxiwayConnection) {
         AddAnnouncer();
         yield return Utils.oneSecondWait;
      }

      RemoveAnnoucer();

      while (!AssignRunway()) {
         yield return Utils.oneSecondWait;
      }

      Vector2 pushPosition = Stand.pushbackPointTrans.position;

      while (true) {
         // The holding point is searched near the runway's takeoff point for the current direction
         // index, and the route starts at the pushback point rather than at the parked position.
         Nodes.TaxiwayNode tn = Singleton<AirTrafficController>.Instance.GetNearestRunwayHoldingPoint(TravelDirection.Departure, RunwayModel.takeoffPoints[am.runwayDirectionIndex].position
                                    , pushPosition, am.referenceID, Direction.N);

         if (tn != null) {
            AttemptPlotPath(pushPosition, tn.worldPosition, true);
            while (pathRequestInProgress) {
               yield return waitForFixedUpdate;
            }
            if (am.pathFound) {
               break;
            }
         }

         Think("Holding point not found");
         AddAnnouncer();
         yield return Utils.oneSecondWait;
      }

      // Waits a second at a time while the route's first node reports IsOccupiedByRef for this
      // aircraft's ID, before reserving the whole route.
      while (path.nodes[0].IsOccupiedByRef(am.referenceID)) {
         yield return Utils.oneSecondWait;
      }

      OccupyFullPath(path.nodes);
      // The airline fee is collected when the aircraft leaves the stand. Non-commercial flights
      // and flights without an airline pay nothing.
      ChargeFlightIncome();
      // Reverses in a straight line to the pushback point. Backwards rotation keeps the nose
      // pointed away from the target.
      yield return StartCoroutine(GoToPositionDirect(pushPosition, true));

      if (StandIsAssigned) {
         Stand.Unoccupy(FlightModel.referenceID);
      }

      aircraftAudioManager.audioStart.Stop();

      yield return Utils.twoSecondWait;

      am.aircraftAction = AircraftAction.TaxiingToRunway;
      am.readyForNextActivity = true;
      pushBack = false;
   }

   /// <summary>
   /// Follows the route planned during pushback. If no route exists, for example after a stand-less
   /// start, it plots one from the current position every three seconds until a holding point path
   /// is found.
   /// </summary>
   private IEnumerator TaxiToRunway() {
      taxiToRunway = true;
      slowDownForPathEnd = true;
      speedUpForPathStart = true;
      aircraftAudioManager.SetEngineVolume(0.5f);
      animationManager.ExtendFlaps();

      while (!AssignRunway()) {
         yield return Utils.oneSecondWait;
      }

      if (path == null) {
         while (true) {
            Nodes.TaxiwayNode tn = Singleton<AirTrafficController>.Instance.GetNearestRunwayHoldingPoint(TravelDirection.Departure, RunwayModel.takeoffPoints[am.runwayDirectionIndex].position
                                       , transform.position, am.referenceID, Direction.N);
            if (tn != null) {
               AttemptPlotPath(transform.position, tn.worldPosition, false);
               while (pathRequestInProgress) {
                  yield return waitForFixedUpdate;
               }

               if (am.pathFound) {
                  break;
               }
            }

            Think("Holding point not found");
            AddAnnouncer();
            yield return Utils.threeSecondWait;
         }
         RemoveAnnoucer();
      }
      yield return StartCoroutine(GoToPath(true));

      //We have reached the runway holding point
      if (am.hasReachedPosition) {
         am.aircraftAction = AircraftAction.EnterRunway;
      }
      am.readyForNextActivity = true;
      taxiToRunway = false;
   }

   #endregion

   #region Departure

   /// <summary>
   /// Requests departure entry and waits for clearance. With aircraft timeouts enabled it proceeds
   /// anyway after 120 one-second checks. It then plots to the takeoff point, follows that path,
   /// and finishes with a direct move onto the point.
   /// </summary>
   private IEnumerator EnterRunway() {
      int timeOutCounter = 0;

      canEnterRunway = false;
      am.readyForTakeoff = true;

      // The callback passed here sets canEnterRunway when the runway grants entry.
      RunwayModel.RequestRunwayEntry(RunwayEntryCallback, am.aircraftAction, RunwayRequest.Departure, am.referenceID);

      while (!canEnterRunway) {
         //If the aircraft has been set to continously request for runway access
         if (Singleton<AirTrafficController>.Instance.enableAircraftTimout) {
            timeOutCounter++;

            //We have waited for our entry request longer than expected
            //run out of time and move out of the way
            if (timeOutCounter > 120) {
               timeOutCounter = 0;
               break;
            }
         }
         yield return Utils.oneSecondWait;
      }

      while (true) {
         if (RunwayIsAssigned) {
            break;
         }

         Think("Runway not found!");
         yield return Utils.threeSecondWait;
      }

      TaxiwayController.Instance.ReleaseAllNodes(am.referenceID);

      slowDownForPathEnd = true;
      speedUpForPathStart = true;

      AttemptPlotPath(transform.position, RunwayModel.takeoffPoints[am.runwayDirectionIndex].position, false);

      // While no path has been found and no request is pending, it waits one second and asks
      // again. The fixed-step yield keeps the loop polling while a request is pending.
      while (!am.pathFound) {
         if (!pathRequestInProgress) {
            Think("Cannot find a path to takeoff point");
            yield return Utils.oneSecondWait;
            AttemptPlotPath(transform.position, RunwayModel.takeoffPoints[am.runwayDirectionIndex].position, false);
         }
         yield return waitForFixedUpdate;
      }

      yield return StartCoroutine(GoToPath(true));
      // The node path ends near the takeoff point, so the direct move lines the aircraft up
      // exactly on it.
      yield return StartCoroutine(GoToPositionDirect(RunwayModel.takeoffPoints[am.runwayDirectionIndex].position, false));

      if (am.hasReachedPosition) {
         am.aircraftAction = AircraftAction.Takeoff;
      }
      am.readyForNextActivity = true;
   }

   /// <summary>
   /// Turns physics on, aligns with the runway heading, then accelerates until lift-off speed. At
   /// that point it schedules the runway exit two seconds later and hands over to Liftoff.
   /// </summary>
   private IEnumerator TakeOff() {
      //***** IMPORTANT ORDER OF OPERATIONS !! ***** DO NOT CHANGE *****
      am.taxeOffCommence = true;

      TaxiwayController.Instance.ReleaseAllNodes(am.referenceID);

      rb.velocity = Vector2.zero;
      rb.simulated = true;

      float runwayRotation = RunwayModel.touchDownZones[am.runwayDirectionIndex].eulerAngles.z;
      float startRotation = transform.eulerAngles.z;

      float counter = 0;
      Vector2 liftOffPosition = Vector2.zero;

      float thurstMultiplier = 0;

      float pitchVariable = 0;

      while (true) {
         // For 51 fixed steps it turns toward the touchdown zone of the current direction, then
         // snaps to that zone's exact heading so the roll is straight.
         MovementController.RotateTowards(transform, RunwayModel.touchDownZones[am.runwayDirectionIndex].position, 2);
         if (counter > 50) {
            transform.eulerAngles = new Vector3(0, 0, RunwayModel.touchDownZones[am.runwayDirectionIndex].eulerAngles.z);
            break;
         }

         counter++;
         yield return waitForFixedUpdate;
      }
      counter = 0;

      if (am.spawnFromSerializable) {
         rb.velocity = am.currentRigidbodyVelocity;
      }

      // The roar starts 7 seconds into the roll.
      aircraftAudioManager.takeOffSound.PlayDelayed(7);

      while (true) {
         if (am.readyForTakeoff) {

            am.currentRigidbodyVelocity = rb.velocity;
            am.currentVelocitySpeed = Utils.GetVelocityInDirection(rb.velocity, transform.right);

            // Thrust grows with speed and is clamped at 50 and above. For example, a speed of 25
            // gives a multiplier of 1050.
            thurstMultiplier = Mathf.Lerp(100, 2000, am.currentVelocitySpeed / 50);
            //counter is with base and max values, thus max speed is employed midway through take-off roll 
            pitchVariable =  Mathf.Lerp(1, 1.8f, counter / 150);
            
            aircraftAudioManager.SetEnginePitch(pitchVariable);

            if (am.currentVelocitySpeed < am.liftOffSpeed) {
               rb.AddRelativeForce(Vector2.right * (am.thrust * thurstMultiplier) * Time.deltaTime);
            }
            else {
               StartCoroutine(ReportRunwayExitDelay(RunwayModel));
               am.readyForNextActivity = true;
               am.aircraftAction = AircraftAction.Liftoff;
               break;
            }

            if (counter < 150) {
               counter++;
            }
         }
         yield return waitForFixedUpdate;
      }
   }
   
   /// <summary>
   /// Keeps the runway marked in use for two seconds after the aircraft leaves the ground.
   /// </summary>
   private IEnumerator ReportRunwayExitDelay(RunwayModel rm){
      yield return Utils.twoSecondWait;
      ReportRunwayExit(rm);
   }

   /// <summary>
   /// Climb-out routine. It records the departure time and runway wear, then fakes height for the
   /// first 1000 units of travel and keeps accelerating until the aircraft is far enough away to be
   /// removed.
   /// </summary>
   private IEnumerator LiftOff() {
      float distanceToRunwayLerp = 0;
      float distanceFromRunway = 0;
      float originalLightPos = aircraftLightManager.landingLight.transform.localPosition.z;
      float startYPos = transform.position.y;
      float newScale = 0;

      Vector2 liftOffPos = transform.position;
      am.hasDeparted = true;

      RecordTime(TravelDirection.Departure);

      //Report that a takeoff has taken place (wear and tear on the runway surface)
      RunwayModel.ReportTakeoff(am.weightClass);
      //if this aircraft is spawning from serialization file, load parameters
      if (am.spawnFromSerializable) {
         rb.velocity = am.currentRigidbodyVelocity;
      }

      while (true) {
         distanceFromRunway = Math.Abs(Vector2.Distance(liftOffPos, transform.position));

         if (distanceFromRunway < 1000) {
            // The height factor runs from 0 at the lift-off point to 1 at 1000 units, for example
            // 0.4 at 400 units, and stays at 1 beyond that.
            distanceToRunwayLerp = distanceFromRunway / 1000;
         }
         else {
            distanceToRunwayLerp = 1;
         }
         //Light shimmer effect
         aircraftLightManager.landingLight.intensity = Mathf.Lerp(1, 0, distanceToRunwayLerp);
         //aircraft light & diameter increase over time to make it seem like the aircraft is getting bigger and biger
         //which is done by zooming in obviously
         aircraftLightManager.landingLight.transform.localPosition = new Vector3(aircraftLightManager.landingLight.transform.localPosition.x
                                                                                , distanceToRunwayLerp
                                                                                , Mathf.Lerp(originalLightPos, -50, distanceToRunwayLerp));

         // At full height the shadow sits 50 units back and 100 down, and the aircraft scale is
         // 0.75, matching the far end of the landing approach.
         shadowSprite.transform.localPosition = new Vector3(Mathf.Lerp(-1, -50, distanceToRunwayLerp), Mathf.Lerp(-1, -100, distanceToRunwayLerp), 0);

         newScale = Mathf.Lerp(1, 0.75f, distanceToRunwayLerp);
         transform.localScale = new Vector3(newScale, newScale, newScale);

         //We want to simulate the perspective effect, i.e. a vertical camera pan upwards, as such, we must accelearate the aircraft
         //by a small amount in the Y direction, howver, we want to maintain its accelearation in the X direction.
         rb.AddRelativeForce(Vector2.right * (am.thrust * distanceFromRunway) * Time.deltaTime);
         rb.AddForce(Singleton<CameraController>.Instance.GetCameraUpDirection() * ((am.thrust * distanceFromRunway) / 5) * Time.deltaTime);

         // Removal happens once the aircraft is more than one world diagonal from its lift-off
         // point.
         if (distanceFromRunway > Singleton<GridController>.Instance.WorldDiagonal) {
            RemoveAircraft();
         }

         yield return null;
      }
   }

   /// <summary>
   /// Control over aircraft removal, 
   /// </summary>
   private void RemoveAircraft() {
      // Completes the flight, then unregisters from air traffic and selection before destroying
      // the object, so neither list keeps a reference to a destroyed aircraft.
      FlightModel.CompleteFlight();
      Singleton<AirTrafficController>.Instance.RemoveFromAircraftList(this.am.referenceID);

      SelectionController.Instance.RemoveClickableObjectFromList(this);


      Destroy(gameObject);
   }

   #endregion

   #region FollowPath

   /// <summary>
   /// Callback for the path request manager. It stores the result flag, builds a smoothed path from
   /// the waypoints only on success, and clears the in-progress flag that callers are polling.
   /// </summary>
   public void OnPathFound(Nodes.TaxiwayNode[] waypoints, bool pathSuccessful) {
      am.pathFound = pathSuccessful;

      if (am.pathFound) {
         Think("Path successful");
         path = new SmoothPath<Nodes.TaxiwayNode>(waypoints, transform.position, turnDst, stoppingDst);
      }
      
      pathRequestInProgress = false;
   }

   /// <summary>
   /// Moves the aircraft along the current smoothed path one fixed step at a time, controlling
   /// speed and heading. For node paths it reserves nodes, waits behind blocked nodes, and asks for
   /// runway crossings. It sets am.hasReachedPosition on completion, or pathAborted when nodes
   /// vanish.
   /// </summary>
   private IEnumerator FollowPath(bool followingNodeBasedPath) {
      Think("Start path following");

      followPath = true;
      pathAborted = false;

      int timeOutCounter = 0;

      bool followingPath = true;
      bool shouldBreakForObject = false;
      bool shouldBreakPathEnd = false;
      bool holdingShortOfRunway = false;

      //The controlling aircraft variable
      float currentTaxiSpeed = 0;

      float targetSpeed = am.taxiSpeed;
      float tVal = 0;

      // Braking distance is three times taxi speed. For example, a taxi speed of 10 starts braking
      // 30 units before the finish.
      float breakDistance = (targetSpeed) * 3;
      float accelerator = 0.01f;

      int targetIndex = 0;

      //RunwayModel reference if required
      RunwayModel rm = null;

      //Lookaheads positions for NodeBased Paths
      Nodes.TaxiwayNode farLookAheadNode = null;
      Nodes.TaxiwayNode lookAheadNode = null;
      Nodes.TaxiwayNode lookBackNode = null;
      Nodes.TaxiwayNode currentNode = null;

      //If bools are equal, or if they're both false
      if ((slowDownForPathEnd && !speedUpForPathStart) || (slowDownForPathEnd == false && speedUpForPathStart == false)) {
         tVal = 1;
         currentTaxiSpeed = targetSpeed;
      }

      //Taxying to gate
      if (followingNodeBasedPath) {
         //Start at the beginnning of the path.
         targetIndex = Utils.Clamp(targetIndex, 0, path.nodes.Length - 1);
         // The whole route is reserved at the start. Nodes are then released one at a time behind
         // the aircraft as turn boundaries are passed.
         OccupyFullPath(path.nodes);

         //Set Lookaheads
         int currentLookAheadCount = Mathf.Clamp(am.lookAheadCount, 0, path.nodes.Length - 1);
         // For example, with 10 nodes and a lookahead count of 2, the first node checked for
         // blocking is nodes[2].
         lookAheadNode = path.nodes[currentLookAheadCount];
         lookBackNode = path.nodes[targetIndex];
         currentNode = path.nodes[targetIndex];
      }

      while (followingPath) {
         float distanceToTarget = Vector3.Distance(path.lookPoints[path.finishLineIndex], transform.position);

         breakDistance = (targetSpeed) * 3;

         if (followingNodeBasedPath) {
            // If any tracked node has been removed from the taxiway network, the route is
            // abandoned and every reservation under this ID is released.
            if (!TaxiwayController.Instance.TaxiwayNodeExist(lookAheadNode)
                || !TaxiwayController.Instance.TaxiwayNodeExist(currentNode)
                || !TaxiwayController.Instance.TaxiwayNodeExist(lookBackNode)) {
               Think("Node is null!");
               pathAborted = true;
               followPath = false;
               TaxiwayController.Instance.ReleaseAllNodes(am.referenceID);
               yield break;
            }


            // Stays here while the lookahead node reports IsOccupiedByRef for this aircraft's ID,
            // unless the aircraft is in a runway action. The aircraft slows by 0.01 of tVal each
            // step while it waits and holds its position.
            while (true) {
               //If the next node in my path has an occupee in its list and is not the current path holder
               if (lookAheadNode.IsOccupiedByRef(am.referenceID) && !RunwayActions()) {
                  if (!TaxiwayController.Instance.TaxiwayNodeExist(currentNode)) {
                     pathAborted = true;
                     followPath = false;
                     Think("Node is null!");
                     targetIndex = 0;
                     yield break;
                  }

                  Think("Path is blocked");
                  shouldBreakForObject = true;

                  //For circumstances where destination is overcrowded and
                  //the aircraft can't find an alternative way there.
                  timeOutCounter++;
               }
               else {
                  shouldBreakForObject = false;
                  break;
               }

               if (shouldBreakForObject) {
                  tVal -= accelerator;
                  tVal = Utils.Clamp(tVal, 0, 1);
                  currentTaxiSpeed = Mathf.Lerp(0, targetSpeed, 1 - tVal);
               }

               // After 120 blocked steps with timeouts enabled, the reservations are dropped and
               // taken again. The counter resets, and the wait continues.
               if (Singleton<AirTrafficController>.Instance.enableAircraftTimout && timeOutCounter > 120) {
                  timeOutCounter = 0;
                  shouldBreakForObject = false;
                  shouldBreakPathEnd = false;
                  //Avoid double occupy error and deadlocks by unoccupying first
                  UnoccupyFullPath(path.nodes);
                  OccupyFullPath(path.nodes);
                  Debug.LogWarning(gameObject.name + " timed out!");
                  Think("A path was timed out");
               }

               yield return waitForFixedUpdate;
            }

         }

         //Reached turn position
         //Check if we went past the point, in which case we need to change the direction
         if (path.turnBoundaries[targetIndex].HasCrossedLine(turnPosition.position)) {

            //Turned updated
            if (targetIndex == path.finishLineIndex) {
               Think("Path Complete");
               followingPath = false;
               am.hasReachedPosition = true;
               break;
            }
            else {
               path.turnBoundaries[targetIndex].Passed();
               targetIndex++;
               targetIndex = Utils.Clamp(targetIndex, 0, path.turnBoundaries.Length - 1);

               if (followingNodeBasedPath) {
                  //Update path reservations
                  lookBackNode.RemoveFromOccupeeList(am.referenceID);

                  //Set Lookaheads
                  int currentLookBackCount = Mathf.Clamp((targetIndex - am.lookBackCount), 0, path.nodes.Length);
                  // For example, with 10 nodes, targetIndex 3 and counts of 1 back and 2 ahead,
                  // the nodes tracked are lookBack 2, lookAhead 4 and farLookAhead 5.
                  lookBackNode = path.nodes[currentLookBackCount];
                  int currentLookAheadCount = Mathf.Clamp(am.lookAheadCount, 0, path.nodes.Length - targetIndex);
                  lookAheadNode = path.nodes[(targetIndex + currentLookAheadCount) - 1];
                  int currentFarLookAheadCount = Mathf.Clamp(am.lookAheadCount + 1, 0, path.nodes.Length - (targetIndex + 1));
                  farLookAheadNode = path.nodes[(targetIndex + currentFarLookAheadCount) - 1];
                  currentNode = path.nodes[targetIndex];

                  //if is vacating the runway,
                  //or is shutting down, i.e. the aircraft has vacated the runway
                  //then attempt to call this method

                  if ((currentNode.structureType == StructureType.Runway || farLookAheadNode.structureType == StructureType.Runway)
                      && (am.aircraftAction == AircraftAction.TaxiingToRunway || am.aircraftAction == AircraftAction.TaxiingToStand)) {

                     //We're entering one of the runways
                     //Check if we're already holding from approaching another runway.
                     if (!holdingShortOfRunway) {
                        Think("Runway ahead");
                        holdingShortOfRunway = true;
                        //Do the same as we did for for RunwayThresholdPoint
                        rm = Singleton<GridController>.Instance.GetStructureByTypeFromPosition<RunwayModel>(farLookAheadNode.worldPosition, StructureType.Runway);

                        if (rm != null) {
                           canEnterRunway = false;
                           //lookahead is a runway as of the current assignment.
                           //so request entry, the callback function will take care of updating the variable
                           rm.RequestRunwayEntry(RunwayEntryCallback, am.aircraftAction, RunwayRequest.Cross, am.referenceID);
                        }
                        else {
                           // No runway structure at that position means nothing to ask, so the
                           // aircraft proceeds.
                           canEnterRunway = true;
                        }

                        //if the threshold point has not been confirmed, then hold the aircrafts procedures here
                        Think("Waiting to enter runway.");
                        while (!canEnterRunway) {
                           yield return waitForFixedUpdate;
                        }

                        Think("I can now enter runway.");
                     }
                  }
                  else {
                     // The first node past a runway stretch reports the crossed runway free again.
                     if (holdingShortOfRunway) {
                        Think("I will now exit the runway.");
                        ReportRunwayExit(rm);
                     }

                     holdingShortOfRunway = false;
                  }

                  if (!TaxiwayController.Instance.TaxiwayNodeExist(currentNode)) {
                     pathAborted = true;
                     break;
                  }
               }
            }
         }

         //if the speedDown bool is activated, and targetIndex is on its second to last step.
         if (slowDownForPathEnd && path.lookPoints.Length - targetIndex < 3) {
            if (distanceToTarget < breakDistance) {
               shouldBreakPathEnd = true;
            }
            if (shouldBreakPathEnd) {
               tVal -= accelerator;
               tVal = Utils.Clamp(tVal, 0, 1);
               currentTaxiSpeed = Mathf.Lerp(0, targetSpeed, distanceToTarget / breakDistance);
            }
         }

         // Ramps speed up by 0.01 of tVal per step when not blocked, reaching full taxi speed
         // after 100 steps from standstill. This block runs last, so its speed is the one used
         // when it applies.
         if (speedUpForPathStart && !shouldBreakForObject) {
            tVal += accelerator;
            tVal = Utils.Clamp(tVal, 0, 1);
            currentTaxiSpeed = Mathf.Lerp(0, targetSpeed, tVal);
         }

         MovementController.TranslateDirection(transform, Vector2.right, currentTaxiSpeed);
         // Movement is always along the aircraft's local right axis. Steering comes only from
         // rotating toward the current look point.
         MovementController.RotateTowards(transform, path.lookPoints[targetIndex], turnSpeed);

         //make some noise when moving
         aircraftAudioManager.SetEnginePitch(currentTaxiSpeed / 125 + 1 + tVal / 50);
        
         yield return waitForFixedUpdate;
      }
      
      followPath = false;
   }

   /// <summary>
   /// Wrapper that starts a fresh FollowPath and waits until it reports arrival or abort. Any
   /// earlier follow routine is stopped first, so two never drive the aircraft at once.
   /// </summary>
   private IEnumerator GoToPath(bool followingNodeBasedPath) {
      goToPath = true;

      am.hasReachedPosition = false;
      pathAborted = false;

      Think("Start follow path");

      //if this function is called multiple times, which will be the case when navigating far around an airport
      //Ensure the code momentarilly stop the current navigation iteration in favour of a new one

      if (followPathRoutine != null) {
         StopCoroutine(followPathRoutine);
      }

      followPathRoutine = StartCoroutine(FollowPath(followingNodeBasedPath));

      // Callers check am.hasReachedPosition afterwards to tell a completed path from an aborted
      // one.
      while (!am.hasReachedPosition) {
         //while still not there and there is still time available
         if (pathAborted) {
            break;
         }
         yield return waitForFixedUpdate;
      }

      goToPath = false;
   }

   #endregion

   #region PathFinding

   /// <summary>
   /// Resets the arrival and path state, then issues the request. The result arrives later through
   /// OnPathFound, and callers poll pathRequestInProgress until then. The penalty flag is passed
   /// through to the pathfinder unchanged.
   /// </summary>
   void AttemptPlotPath(Vector3 requestPostition, Vector3 targetPosition, bool enablePenalty) {
      pathRequestInProgress = true;
      am.hasReachedPosition = false;
      pathAborted = false;
      am.pathFound = false;
      path = null;
      PathRequestManagerAircraft.Instance.RequestPath(requestPostition, targetPosition, OnPathFound, enablePenalty);
   }

   #endregion

   #region GoToPosition

   /// <summary>
   /// Moves straight to a point without pathfinding, at a third of taxi speed and turning at a
   /// tenth of it, and stops within 1 unit. Reverse mode is used for pushback.
   /// </summary>
   private IEnumerator GoToPositionDirect(Vector2 targetPosition, bool backwards) {
      goToPositionDirect = true;

      float speed = am.taxiSpeed / 10;
      while (true) {
         if (Utils.IsPositionWithinArea(transform.position, 1, targetPosition)) {
            break;
         }

         MovementController.Move(transform, targetPosition, am.taxiSpeed / 3);
         if (backwards) {
            MovementController.RotateTowardsBackwards(transform, targetPosition, speed);
         }
         else {
            MovementController.RotateTowards(transform, targetPosition, speed);
         }
         yield return waitForFixedUpdate;
      }

      goToPositionDirect = false;
   }

   /// <summary>
   /// Visits the points in order, moving to the next once within 1 unit, and ends after the last.
   /// Movement pauses while am.canMove is false, and the turn rate is a fifth of the move speed.
   /// </summary>
   private IEnumerator GoToPositionVectorArray(Vector2[] pathArray, bool backwards) {
      float speed = am.taxiSpeed / 2;
      int index = 0;
      while (true) {
         if (Utils.IsPositionWithinArea(transform.position, 1, pathArray[index])) {
            index++;
            if (index >= pathArray.Length) {
               break;
            }
         }

         if (am.canMove) {
            MovementController.Move(transform, pathArray[index], speed);
            if (backwards) {
               MovementController.RotateTowardsBackwards(transform, pathArray[index], speed / 5);
            }
            else {
               MovementController.RotateTowards(transform, pathArray[index], speed / 5);
            }
         }
         yield return waitForFixedUpdate;
      }
   }

   #endregion

   #region Node Actions

   /// <summary>
   /// Adds this aircraft's reference ID to each node's occupee list. UnoccupyFullPath below removes
   /// it the same way.
   /// </summary>
   private void OccupyFullPath(Nodes.TaxiwayNode[] path) {
      for (int i = 0; i < path.Length; i++) {
         path[i].AddToOccupeeList(am.referenceID);
      }
   }

   private void UnoccupyFullPath(Nodes.TaxiwayNode[] path) {
      for (int i = 0; i < path.Length; i++) {
         path[i].RemoveFromOccupeeList(am.referenceID);
      }
   }

   /// <summary>
   /// Actions during which FollowPath ignores blocked lookahead nodes, so runway movements are not
   /// held up by taxiway reservations.
   /// </summary>
   private bool RunwayActions() {
      switch (am.aircraftAction) {
         case AircraftAction.EnterRunway:
         case AircraftAction.Takeoff:
         case AircraftAction.Liftoff:
         case AircraftAction.Landing:
         case AircraftAction.VacateRunway:
            return true;
         default:
            break;
      }
      return false;
   }
   #endregion

   #region Assignments & Callbacks

   /// <summary>
   /// Returns true if a runway is already held, or if AirTrafficController grants one for the
   /// current travel direction. On failure it shows the announcer and a critical notification keyed
   /// by this aircraft's ID, which a later success removes.
   /// </summary>
   private bool AssignRunway() {
      Think("Getting assigned runway");
      if (RunwayIsAssigned) {
         Think("Runway already assigned");
         RemoveAnnoucer();
         return true;
      }

      Think("Try to assign runway");
      RunwayModel = Singleton<AirTrafficController>.Instance.RequestRunway(am.travelDirection, FlightModel);

      if (RunwayIsAssigned) {
         Think("Runway found");
         RemoveAnnoucer();
         NotificationsController.Instance.AttemptRemoveNotification(am.referenceID + "noSuitableRunwayFound");
         return true;
      }
      AddAnnouncer();
      NotificationsController.Instance.AttemptSendNotification("No suitable runway found for " + FlightModel.CurrentFlightNumber
                                       , NotificationType.Operations, MessageSeverity.Critical, am.referenceID + "noSuitableRunwayFound", false);
      Think("Runway not found");
      return false;
   }

   /// <summary>
   /// Passed to every RequestRunwayEntry call. It is the only place that grants runway access.
   /// </summary>
   private void RunwayEntryCallback() {
      canEnterRunway = true;
   }

   #endregion

   #region Runway Actions

   /// <summary>
   /// Always clears canEnterRunway, even when no runway model is given, so the next runway use must
   /// request entry again.
   /// </summary>
   private void ReportRunwayExit(RunwayModel rm) {
      if (rm != null) {
         rm.ReportRunwayExit();
      }

      canEnterRunway = false;
   }

   /// <summary>
   /// Stamps the flight with the continuous game time: arrival after the landing roll, departure at
   /// lift-off.
   /// </summary>
   private void RecordTime(TravelDirection direction) {
      if (direction == TravelDirection.Arrival) {
         FlightModel.recordedArrivalTime = Singleton<TimeController>.Instance.GetCurrentContinuousTime();
      }
      else {
         FlightModel.recordedDepartureTime = Singleton<TimeController>.Instance.GetCurrentContinuousTime();
      }
   }

   /// <summary>
   /// Copies the live transform into the model for saving. RestorePositionAndRotation does the
   /// reverse.
   /// </summary>
   public void SetPositionAndRotation() {
      am.position = transform.position;
      am.rotation = transform.rotation;
   }

   public void RestorePositionAndRotation() {
      transform.position = am.position;
      transform.rotation = am.rotation;
   }

   #endregion

   #region Shadow Rotations

   void EnableDisableAircraftShadows(bool status) {
      for (int i = 0; i < shadows.Length; i++) {
         shadows[i].gameObject.SetActive(status);
         // Each shadow is reactivated only when enabling. Disabling just hides the objects.
         if (status) {
            shadows[i].ActivateShadow();
         }
      }
   }

   #endregion

   #region Announcers

   /// <summary>
   /// The attached flag keeps retry loops that call this every second from stacking announcers.
   /// Only one exclamation marker exists, parented to the aircraft at its origin.
   /// </summary>
   void AddAnnouncer() {
      if (!announcerAttached) {
         RemoveAnnoucer();
         announcerAttached = true;
         announcer = Instantiate(DataPlaceholderUI.Instance.announcer);
         announcer.transform.SetParent(transform);
         announcer.transform.localPosition = Vector3.zero;
         announcer.transform.localScale = Vector3.one;
         announcer.GetComponent<Announcer>().SetAnnouncer(DataPlaceholderUI.Instance.UIExclamation
                                                          , 1
                                                          , 1);
      }
   }

   /// <summary>
   /// Safe to call when nothing is attached; it only resets the flag.
   /// </summary>
   void RemoveAnnoucer() {
      if (announcer != null) {
         Destroy(announcer);
         announcer = null;
      }
      announcerAttached = false;
   }
   #endregion

   #region ThoughtStream & Debugging

   /// <summary>
   /// When the log holds more than 100 entries, the oldest 10 are dropped first. A thought equal to
   /// the latest entry is not added again, so polling loops do not flood the log.
   /// </summary>
   void Think(string thought) {
      if (thoughts.Count > 100) {
         thoughts.RemoveRange(0, 10);
      }

      if (thoughts.Count > 0) {
         if (thoughts[thoughts.Count - 1].Equals(thought)) {
            return;
         }
      }

      thoughts.Add(thought);
   }

   #endregion

   #region View & Formatting

   /// <summary>
   /// Pushes the sprite, light and effects containers to the model's z value, which is kept in the
   /// model so a reloaded aircraft keeps the same depth.
   /// </summary>
   private void SetCorrectZTransformValue(float zValue) {
      //Z Fighting Fix
      //Z values are assigned to avoid z-fighting with other game objects
      //Z transform is saved in the AircraftModel so it can be restored upon re-load
      //Z sorting is not enough to fix Z-fighting when 2D objects overlap
      //All aircraft sprites need to be set to a higher Z-Axis value, then the background (-10 Z Axis)

      sprite.localPosition = new Vector3(sprite.localPosition.x, sprite.localPosition.y, am.zValue);

      //Z Fighting Fix, Aircraft VFX Local scaling effect similar to Aircraft Sprite for illusion of height
      aircraftLightManager.transform.localPosition = new Vector3(aircraftLightManager.transform.localPosition.x, aircraftLightManager.transform.localPosition.y, am.zValue);

      //Z Fighting Fix, aircraft VFX local scaling effect similar to Aircraft Sprite for illusion of height, Exhause
      aircraftEffectsManager.transform.localPosition = new Vector3(aircraftEffectsManager.transform.localPosition.x, aircraftEffectsManager.transform.localPosition.y, am.zValue);

   }

   private void ChargeFlightIncome() {
      if (FlightModel == null) {
         return;
      }

      // Only commercial flights with an airline pay; the fee is the airline's payment per flight,
      // collected at the aircraft's position.
      if (FlightModel is CommercialFlightModel && (FlightModel as CommercialFlightModel).Airline != null) {
         EconomyController.Instance.CollectFlightCompletionFee((FlightModel as CommercialFlightModel).Airline.paymentPerFlight, transform);
      }
   }

   #endregion

   #region Interface

   /// <summary>
   /// Player command to turn the aircraft away, handled by state. On approach it goes around; after
   /// touchdown, on the runway exit or on the way in it taxis back out; at the stand it starts up.
   /// Other states are unaffected.
   /// </summary>
   public void SendAwayAircraft() {
      switch (am.aircraftAction) {
         case AircraftAction.Landing:
            StopActivity();
            // Frees the runway only when entry had already been granted.
            if (canEnterRunway) ReportRunwayExit(RunwayModel);
            //Abort landing, if touchdown has not occured
            //otherwise if landing has already occured, vacate runway
            if (!am.touchDown) {
               am.readyForNextActivity = true;
               am.aircraftAction = AircraftAction.Liftoff;
            }
            else {
               // After touchdown the physics body is stopped and turned off so ground taxiing can
               // take over.
               rb.velocity = Vector2.zero;
               rb.simulated = false;
               am.readyForNextActivity = true;
               am.aircraftAction = AircraftAction.TaxiingToRunway;
               am.travelDirection = TravelDirection.Departure;
            }
            break;
         case AircraftAction.VacateRunway:
            StopActivity();
            if (canEnterRunway) ReportRunwayExit(RunwayModel);
            am.readyForNextActivity = true;
            am.aircraftAction = AircraftAction.TaxiingToRunway;
            am.travelDirection = TravelDirection.Departure;
            break;
         case AircraftAction.TaxiingToStand:
            StopActivity();
            am.readyForNextActivity = true;
            am.aircraftAction = AircraftAction.TaxiingToRunway;
            am.travelDirection = TravelDirection.Departure;
            break;
         case AircraftAction.Parking:
            StopActivity();
            StartUpAircraft();
            break;
         case AircraftAction.ShutDown:
            StartUpAircraft();
            break;
         default:
            break;
      }
   }

   /// <summary>
   /// Stops the stored arrival routine and any running path follower. Routines started without a
   /// stored handle are unaffected.
   /// </summary>
   private void StopActivity() {
      if (activityRoutine != null) {
         StopCoroutine(activityRoutine);
      }
      if (followPathRoutine != null) {
         StopCoroutine(followPathRoutine);
      }
   }

   public void RepairAircraft(float value) {
      OperationalCondition += value;
   }

   public void ServiceAircraft(float value) {
      ServiceCondition += value;
   }

   #endregion

   #region Object Component Getters

   public Transform GetDoorPoint(Enums.VehicleDoorType doorType) {
      return aircraftDoorManager.GetDoorPoint(doorType);
   }

   public Transform GetCargoPoint() {
      return cargoPoint;
   }

   /// <summary>
   /// Returns the latest thought, or "Unknown" before any has been logged.
   /// </summary>
   public string GetAircraftStatus() {
      if (thoughts.Count > 0) {
         return thoughts[thoughts.Count - 1];
      }
      return "Unknown";
   }

   #endregion

   #region Livery

   /// <summary>
   /// Instantiates the livery prefab for the aircraft type and the airline's business name, or the
   /// "GA" key for non-commercial flights. A commercial flight without an airline gets no livery.
   /// The copy is placed at the Livery child's origin with zero rotation.
   /// </summary>
   public void SetLivery() {
      UnityEngine.GameObject livery = null;
      
      //Get the comemrcial livery texture
      if (FlightModel is CommercialFlightModel) {
         AirlineModel airline = (FlightModel as CommercialFlightModel).GetAirline();
         if (airline != null) {
            livery = Instantiate(Singleton<LiveryController>.Instance.GetLivery(am.aircraftType, airline.businessName));
         }
      }
      else {
         livery = Instantiate(Singleton<LiveryController>.Instance.GetLivery(am.aircraftType, "GA"));
      }

      if (livery != null) {
         livery.transform.SetParent(liveryTransform);
         livery.transform.localPosition = Vector3.zero;
         livery.transform.localEulerAngles = Vector3.zero;
      }
   }

   #endregion
}
