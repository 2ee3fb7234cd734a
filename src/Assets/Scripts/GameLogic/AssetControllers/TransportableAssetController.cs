using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using Nodes;

public class TransportableAssetController : AssetController
{
    #region CLASS VARIABLES

        //--- INTERNAL VARIABLES ---
        [Header("--- Transportable Asset Controller ---")]

            private Transform positioningTransform;
            /// <summary>
            /// Rebuilt from the model's description list, one entry per description in the same
            /// order.
            /// </summary>
            public List<ActionOrder> actionList;
            /// <summary>
            /// Set by a cargo destroyer or a full reset. The action loop or the belt traversal
            /// clears it when it stops.
            /// </summary>
            public bool shouldBreakListProcessing;

            public ConveyorBeltNode targetWaypoint;                         // 2D reference current target waypoint in the conveyor belt system
            public ConveyorBeltNode finalWaypoint;                          // 2D reference final waypoint (destination) in the conveyor belt system
            private ConveyorBeltNode currentNode;                           // 2D reference current waypoint in the conveyor belt system
            private ConveyorBeltNode nextNode;                             // 2D reference next waypoint in the conveyor belt system
            private List<ConveyorBeltNode> tiltTrayNeighbours;                                // 2D references neighboring waypoints in the conveyor belt system

            private bool passedScanner;
            private Vector3 originalRotation;
            /// <summary>
            /// Cycles 0 to 3 and selects the heading offset in AttemptGetAdjacentTravelableNode.
            /// </summary>
            private int rotationAttemptCounter;
            private Vector3 positioningReferencePosition;           // Position reference for launch through the conveyor belt system

            protected CommercialFlightModel currentFlight;
            protected CheckInDeskController currentCheckInDesk;
            protected SecurityStationController currentSecurityStation;
            protected ConveyorBeltScannerController currentScanner;
            protected CargoBayController currentCargoBay;
            protected PlaceableRoom currentCargoClaimArea;
            protected PlaceableObject tempPlaceableObject;
            private PersonController tempOwningPerson;
            private bool canAttemptPlotPath;
            /// <summary>
            /// Set while PlotPathToObject runs so the belt traversal does not start a second plot.
            /// </summary>
            private bool isPlottingPath;

            private Thought tempThought;
            private bool hasBeenReset;
            private int launchCounter;

            //--- REFERENCE VARIABLES ---
            public Enums.TransportableAssetAction currentAction;
            public List<Enums.TransportableAssetAction> currentActionDescriptionList;

            [Space]
            public int currentNodePathLength;
            public int currentTargetIndex;

            [Space]
            public Enums.TravelDirection travelDirectionReference;
            public bool isCheckedInReference;

            [Space]
            public List<Thought> thoughtsReferenceList;


        #endregion

        #region GETTERS / SETTERS

            public TransportableAssetModel TransportableAssetModel
            {
                get { return GetModel<TransportableAssetModel>(); }
            }

            /// <summary>
            /// Queried anew on each access, unlike the cached currentFlight field.
            /// </summary>
            private FlightModel CurrentFlight
            {
                get
                {
                    return Singleton<AirTrafficController>.Instance.GetFlightByReferenceID(TransportableAssetModel.destinationObjectReferenceID);
                }
            }

        #endregion

        #region METHODS

            public override void Initialize()
            {
                // Instantiate if not loading
                if (TransportableAssetModel == null)
                {
                    // Restored assets already carry a model, so one is only created when none is
                    // set.
                    assetModel = new TransportableAssetModel();
                }

                // Define TransportableAssetModel internals
                base.Initialize();

                // Requires a child named "DirectionTransform". Its rotation is the heading used
                // for every belt node lookup.
                positioningTransform = transform.Find("DirectionTransform").transform;
                actionList = new List<ActionOrder>();
                tiltTrayNeighbours = new List<ConveyorBeltNode>();
            }
        
            // Launching the TransportableAssetController into the routine
            public override void Launch()
            {
                // Must be set before SetAssetGraphics, which picks the belt sprite and sorting
                // layer from this flag.
                TransportableAssetModel.isInConveyorBeltSystem = true;
                SetAssetGraphics();

                // Enable selection if this is a bag
                if (this is BagController)
                {
                    SelectionController.Instance.AddClickableObjectToList(this);
                }

                #region DEBUGGING

                    // Counts launches. A bag launched more than once without a Reset in between
                    // prints the warning below.
                    launchCounter += 1;

                    if (this is BagController && !hasBeenReset && launchCounter > 1)
                    {
                        print("WARNING! " + transform.position + " and " + GetAssetReferenceID() + " and " + transform.parent);
                    }

                    // Cleared so the next relaunch again needs a Reset before it to stay silent.
                    hasBeenReset = false;

                #endregion

                // Unity cannot start a coroutine on an inactive GameObject, so the object is
                // activated first.
                gameObject.SetActive(true);
                StartCoroutine(ProcessActionList());
                base.Launch();

                // Update interal model variables for external user's viewing
                UpdateReferenceVariables();
            }

            // Reset TransportableAsset
            public override void Reset()
            {
                hasBeenReset = true;

                // Initialize is the only place here that assigns it again.
                positioningTransform = null;
                actionList.Clear();
                shouldBreakListProcessing = false;
                targetWaypoint = null;

                // The node is released before the reference is dropped. Otherwise it would stay
                // occupied under this asset's ID and block other bags.
                UnoccupyCurrentNode();

                currentNode = null;
                nextNode = null;
                tiltTrayNeighbours.Clear();
                passedScanner = false;

                currentCheckInDesk = null;
                currentSecurityStation = null;
                currentScanner = null;
                currentCargoBay = null;
                tempPlaceableObject = null;

                base.Reset();
            }

            // Process the action list (Routine)
            IEnumerator ProcessActionList()
            {
                // Wait for AirportController to load if loading
                while (!Singleton<SaveLoadGameDataController>.Instance.loadComplete)
                {
                    // Do not execute any further execution until load is completed
                    yield return null;
                }

                // Regenerate description list if this TransportableAssetModel is not being loaded (spawned by serializer)
                if (!TransportableAssetModel.spawnedFromSerializer || TransportableAssetModel.currentActionDescriptionList.Count == 0)
                {
                    GenerateActionDescriptionList();
                }

                // Update the route of the conveyor belt if it was restored
                else
                {
                    // At this point no target waypoint is set, so this only re-applies the sprite
                    // colour from the saved isOverground value.
                    UpdateGroundLevelPlacement();
                }

                // Debug where this transportableAsset is in the list
                Think("LAUNCH INTO SYSTEM");

                while (true)
                {
                    // Convert the current description list to actions
                    ConvertDescriptionsToActions();

                    // actionList[i] and the head of the model's description list describe the same
                    // step. Removing the head after each completed step leaves the saved list
                    // holding only the steps still to run, which is what a restored bag resumes
                    // from.
                    for (int i = 0; i < actionList.Count; i++)
                    {
                        // Update internal reference variables
                        UpdateReferenceVariables();

                        // Exit the daily progression if this transportableAsset is to be removed for any reason
                        if (ShouldExist() == false)
                        {
                            RemoveSelf();
                        }

                        // Process actions
                        if (shouldBreakListProcessing)
                        {
                            // The flag is cleared before exiting so the routine started by the
                            // next Launch does not stop on its first check.
                            shouldBreakListProcessing = false;
                            yield break;
                        }

                        if (actionList[i].coroutineAction != null)
                        {
                            yield return StartCoroutine(actionList[i].coroutineAction);
                        }
                        else if (actionList[i].directAction != null)
                        {
                            actionList[i].directAction();
                        }
                        else
                        {
                            // An ActionOrder with neither action set comes from a description that
                            // has no case in ConvertDescriptionsToActions. It ends processing, and
                            // the remaining descriptions are then cleared below.
                            break;
                        }

                        // Remove the action at the end of the iteration
                        if (TransportableAssetModel.currentActionDescriptionList.Count > 0)
                        {
                            // Guarded so an already emptied description list is never indexed.
                            TransportableAssetModel.currentActionDescriptionList.RemoveAt(0);
                        }
                    }

                    // Clear the action list
                    TransportableAssetModel.currentActionDescriptionList.Clear();

                    // Every pass of the outer loop ends here, so the description list is converted
                    // and run once per call to ProcessActionList.
                    yield break;
                }
            }

            // Generate the list of actions corresponding to the lifespan of this TransportableAssetController
            private void GenerateActionDescriptionList()
            {
                // Clean the bag model's action description lisst
                Think("GENERATING LIST");
                // Descriptions run in the order added. A departure gets 6 steps, an arrival 5, and
                // an unchecked bag only PassThroughXRay. Any other travel direction gets just the
                // first two.
                TransportableAssetModel.currentActionDescriptionList.Clear();

                // This person has been checked in
                if (TransportableAssetModel.hasBeenCheckedIn)
                {
                    Think("IS CHECKED IN");
                    TransportableAssetModel.currentActionDescriptionList.Add(Enums.TransportableAssetAction.EnterConveyorBeltSystem);
                    TransportableAssetModel.currentActionDescriptionList.Add(Enums.TransportableAssetAction.HoldForConveyorBeltSystemEntry);

                    // Check if this bag should wait first (at the cargo warehouse, for example)
                    if (ShouldWait())
                    {
                        TransportableAssetModel.currentActionDescriptionList.Add(Enums.TransportableAssetAction.PlotPathToWaitObject);
                        TransportableAssetModel.currentActionDescriptionList.Add(Enums.TransportableAssetAction.PassThroughConveyorBeltSystem);
                        TransportableAssetModel.currentActionDescriptionList.Add(Enums.TransportableAssetAction.Wait);
                    }

                    // This person currently in a departure flight
                    if (TransportableAssetModel.travelDirection == Enums.TravelDirection.Departure)
                    {
                        Think("DEPARTURE ROUTE");
                        TransportableAssetModel.currentActionDescriptionList.Add(Enums.TransportableAssetAction.PlotPathToCargoBay);
                        TransportableAssetModel.currentActionDescriptionList.Add(Enums.TransportableAssetAction.PassThroughConveyorBeltSystem);

                        TransportableAssetModel.currentActionDescriptionList.Add(Enums.TransportableAssetAction.GetAvailableCargoBayParkingPath);
                        TransportableAssetModel.currentActionDescriptionList.Add(Enums.TransportableAssetAction.ParkAtCargoBay);


                    }

                    // This person is currently in an arrival flight
                    else if (TransportableAssetModel.travelDirection == Enums.TravelDirection.Arrival)
                    {
                        Think("ARRIVAL ROUTE");
                        TransportableAssetModel.currentActionDescriptionList.Add(Enums.TransportableAssetAction.PlotPathToCargoClaimArea);
                        TransportableAssetModel.currentActionDescriptionList.Add(Enums.TransportableAssetAction.PassThroughConveyorBeltSystem);
                        TransportableAssetModel.currentActionDescriptionList.Add(Enums.TransportableAssetAction.WaitForClaim);
                    }
                }

                // Go straight to the xray going to the belt (aka QUEUE FOR BAGGAGE EXAMINATION)
                else
                {
                    Think("PASS THROUGH");
                    TransportableAssetModel.currentActionDescriptionList.Add(Enums.TransportableAssetAction.PassThroughXRay);
                }
            }

            // Convert the list of descriptions to actions
            private void ConvertDescriptionsToActions()
            {
                // Clear the action list
                actionList.Clear();

                for (int i = 0; i < TransportableAssetModel.currentActionDescriptionList.Count; i++)
                {
                    // Generate a new action with the corresponding tasks
                    ActionOrder newAction = new ActionOrder();
                    // Enumerators created here do not start until ProcessActionList hands them to
                    // StartCoroutine. An unlisted description adds an empty ActionOrder.
                    switch (TransportableAssetModel.currentActionDescriptionList[i])
                    {
                        case Enums.TransportableAssetAction.PassThroughXRay:

                            newAction.coroutineAction = PassThroughXRay();
                            break;

                        case Enums.TransportableAssetAction.EnterConveyorBeltSystem:

                            newAction.coroutineAction = EnterConveyorBeltSystem();
                            break;

                        case Enums.TransportableAssetAction.HoldForConveyorBeltSystemEntry:

                            newAction.coroutineAction = HoldForConveyorBeltSystemEntry();
                            break;

                        case Enums.TransportableAssetAction.PassThroughConveyorBeltSystem:

                            newAction.coroutineAction = PassThroughConveryorBeltSystem(true);
                            break;

                        case Enums.TransportableAssetAction.PlotPathToWaitObject:

                            newAction.coroutineAction = PlotPathToObject(Enums.TransportableAssetTargetObjectType.CargoWarehouse);
                            break;

                        case Enums.TransportableAssetAction.Wait:

                            newAction.coroutineAction = Wait();
                            break;

                        case Enums.TransportableAssetAction.PlotPathToCargoBay:

                            newAction.coroutineAction = PlotPathToObject(Enums.TransportableAssetTargetObjectType.CargoBay);
                            break;

                        case Enums.TransportableAssetAction.GetAvailableCargoBayParkingPath:

                            newAction.directAction = GetAvailableCargoBayParkingPath;
                            break;

                        case Enums.TransportableAssetAction.ParkAtCargoBay:

                            newAction.coroutineAction = ParkAtCargoBay();
                            break;

                        case Enums.TransportableAssetAction.PlotPathToCargoClaimArea:

                            newAction.coroutineAction = PlotPathToObject(Enums.TransportableAssetTargetObjectType.CargoClaimArea);
                            break;

                        case Enums.TransportableAssetAction.WaitForClaim:

                            // Without a final destination the bag keeps circulating until it is
                            // handled, broken off or destroyed.
                            newAction.coroutineAction = PassThroughConveryorBeltSystem(false);
                            break;
                    }

                    // Add the newly generated action to the queue
                    actionList.Add(newAction);
                }
            }

            // Direct the passenger to go to a designated position
            public IEnumerator GoToPosition(Vector2 targetPosition)
            {
                // Move the person to a fixed position
                TransportableAssetModel.currentTargetPosition = targetPosition;
                yield return StartCoroutine(GoToPositionDirect());
            }

            // Direct the person to go to a designated position
            public IEnumerator GoToPosition(Vector2[] path)
            {
                // Move the person to a fixed position
                TransportableAssetModel.currentVector2Path = path;
                yield return StartCoroutine(MoveThroughVectorPath());
            }

            // Main method for moving through a path
            // NOTE: THIS DOES NOT HAVE PATHFINDING CORRECTION
            private IEnumerator MoveThroughVectorPath()
            {
                // Track index
                int index = 0;

                // The path must hold at least one point, because index 0 is read before any length
                // check. The loop ends once the last point is within acceptedTargetDistance.
                while (true)
                {
                    // Refresh index
                    if (Utils.IsPositionWithinArea(transform.position, TransportableAssetModel.acceptedTargetDistance, TransportableAssetModel.currentVector2Path[index]))
                    {
                        index += 1;
                        if (index >= TransportableAssetModel.currentVector2Path.Length)
                        {
                            break;
                        }
                    }

                    // Move to the position
                    MovementController.Move(transform, TransportableAssetModel.currentVector2Path[index], TransportableAssetModel.movementSpeed);

                    yield return null;
                }
            }

            // Path to a CargoWarehouse object (aka the storage of the ramp)
            private IEnumerator PlotPathToObject(Enums.TransportableAssetTargetObjectType targetObjectType)
            {
                isPlottingPath = true;

                // Get the current flight
                SetCurrentFlight();

                TransportableAssetModel.currentTargetObjectType = targetObjectType;
                TransportableAssetModel.pathFound = false;
                TransportableAssetModel.targetIndex = 0;
                finalWaypoint = null;

                // Destination String for UI purposes
                string destinationString = string.Empty;

                // Retries until a path is found and never gives up. A destination that is missing
                // or unreachable keeps the bag here and keeps its notification up.
                while (TransportableAssetModel.pathFound == false)
                {
                    canAttemptPlotPath = false;

                    // Plotting a path towards the cargo bay
                    if (targetObjectType == Enums.TransportableAssetTargetObjectType.CargoBay)
                    {
                        // Set the text for the debugging notification
                        destinationString = "cargo bay";

                        // An empty cargoBayReferenceID means the bay has not been resolved yet, so
                        // it is looked up through the flight. Once set, later passes take the
                        // cheaper SetCurrentCargoBay route.
                        if (!TransportableAssetModel.cargoBayReferenceID.Equals(string.Empty))
                        {
                            SetCurrentCargoBay();
                        }
                        else
                        {
                            GetCargoBay();
                        }

                        // Establish the target position as the cargo cargo node
                        if (currentCargoBay != null)
                        {
                            // The target is the cargo bay's CargoBayDeparture belt node. The node
                            // type is passed to the path request along with the position.
                            TransportableAssetModel.currentTargetPosition = currentCargoBay.GetAttachedConveyorBeltNodePosition(Enums.ConveyorBeltNodeType.CargoBayDeparture).position;
                            TransportableAssetModel.currentConveyorBeltNodeType = Enums.ConveyorBeltNodeType.CargoBayDeparture;
                            canAttemptPlotPath = true;
                        }
                    }

                    // Plotting a path towards the cargo claim area
                    else if (targetObjectType == Enums.TransportableAssetTargetObjectType.CargoClaimArea)
                    {
                        // Set the text for the debugging notification
                        destinationString = "baggage claim area";

                        if (!TransportableAssetModel.cargoClaimAreaReferenceID.Equals(string.Empty))
                        {
                            SetCurrentCargoClaimArea();
                        }
                        else
                        {
                            GetCargoClaimArea();
                        }

                        // Establish the target position as the cargo node
                        if (currentCargoClaimArea != null)
                        {
                            // A random conveyor belt item in the claim area is picked, so repeated
                            // attempts may target different belt tiles of the same room.
                            TransportableAssetModel.currentTargetPosition = currentCargoClaimArea.GetRandomRoomItem(Enums.ItemType.ConveyorBelt).transform.position;
                            TransportableAssetModel.currentConveyorBeltNodeType = Enums.ConveyorBeltNodeType.OvergroundBelt;
                            canAttemptPlotPath = true;
                        }
                    }

                    // We can continue with our path plotting as long as this system contains the required source and destination
                    // I.E. there's a cargo bay / conveyor belt with cargo node, or cargo claim area / conveyor belt with proper assigning
                    if (canAttemptPlotPath)
                    {
                        TransportableAssetModel.pathValidated = false;
                        // pathValidated must be reset before the request is sent, because
                        // OnPathFound sets it to true. Resetting it afterwards could erase a
                        // result that had already arrived and leave the loop below waiting
                        // forever.
                        PathRequestManagerConveyorBelt.Instance.RequestPath(transform.position, TransportableAssetModel.currentTargetPosition, TransportableAssetModel.currentConveyorBeltNodeType, OnPathFound);

                        // Wait for path to generate
                        while (!TransportableAssetModel.pathValidated)
                        {
                            yield return null;
                        }
                    }

                    // Notify why the error was found if a path was not found
                    if (!TransportableAssetModel.pathFound)
                    {
                        // There was no belt connected to this object
                        if (canAttemptPlotPath)
                        {
                            // "Unreachable" means the destination exists but no belt path reaches
                            // it. It replaces any "NotFound" alert for the same flight, so at most
                            // one of the two is shown.
                            if (currentFlight != null && TransportableAssetModel.travelDirection == Enums.TravelDirection.Departure)
                            {
                                // Remove the flight number not found notification first
                                NotificationsController.Instance.AttemptRemoveNotification(currentFlight.referenceID + currentFlight.departureFlightNbr + "baggageDestinationNotFound");

                                // Silently remove any existing notifications and sound an alert; put a flag so we don't resound every single time
                                NotificationsController.Instance.AttemptSendNotification("A bag for flight " + currentFlight.departureFlightNbr + " can't be transported to its " + destinationString + "! Make sure it's properly connected via conveyor belts.", transform.position, Enums.NotificationType.Operations, Enums.MessageSeverity.Critical, currentFlight.referenceID + currentFlight.departureFlightNbr + "baggageDestinationUnreachable", GetAssetReferenceID(), Enums.NotificationObjectType.Asset);
                            }

                            else if (currentFlight != null && TransportableAssetModel.travelDirection == Enums.TravelDirection.Arrival)
                            {
                                // Remove the flight number not found notification first
                                NotificationsController.Instance.AttemptRemoveNotification(currentFlight.referenceID + currentFlight.arrivalFlightNbr + "baggageDestinationNotFound");

                                // Silently remove any existing notifications and sound an alert; put a flag so we don't resound every single time
                                NotificationsController.Instance.AttemptSendNotification("A bag from flight " + currentFlight.arrivalFlightNbr + " can't be transported to its " + destinationString + "! Make sure it's properly connected via conveyor belts.", transform.position, Enums.NotificationType.Operations, Enums.MessageSeverity.Critical, currentFlight.referenceID + currentFlight.arrivalFlightNbr + "baggageDestinationUnreachable", GetAssetReferenceID(), Enums.NotificationObjectType.Asset);
                            }
                        }

                        // Nothing is connected; ie there is no cargo node, or cargo claim area datas associated with this bag
                        else
                        {
                            // "NotFound" means no cargo bay or claim area could be resolved. It
                            // replaces the "Unreachable" alert for the same flight.
                            if (currentFlight != null && TransportableAssetModel.travelDirection == Enums.TravelDirection.Departure)
                            {
                                // Remove the flight number not found notification first
                                NotificationsController.Instance.AttemptRemoveNotification(currentFlight.referenceID + currentFlight.departureFlightNbr + "baggageDestinationUnreachable");

                                // Silently remove any existing notifications and sound an alert; put a flag so we don't resound every single time
                                NotificationsController.Instance.AttemptSendNotification("A bag for flight " + currentFlight.departureFlightNbr + " is not assigned to a " + destinationString + "! Make sure it's built and connected.", transform.position, Enums.NotificationType.Operations, Enums.MessageSeverity.Critical, currentFlight.referenceID + currentFlight.departureFlightNbr + "baggageDestinationNotFound", GetAssetReferenceID(), Enums.NotificationObjectType.Asset);
                            }

                            else if (currentFlight != null && TransportableAssetModel.travelDirection == Enums.TravelDirection.Arrival)
                            {
                                // Remove the flight number not found notification first
                                NotificationsController.Instance.AttemptRemoveNotification(currentFlight.referenceID + currentFlight.arrivalFlightNbr + "baggageDestinationUnreachable");

                                // Silently remove any existing notifications and sound an alert; put a flag so we don't resound every single time
                                NotificationsController.Instance.AttemptSendNotification("A bag from flight " + currentFlight.arrivalFlightNbr + " is not assigned to a " + destinationString + "! Make sure it's built and connected.", transform.position, Enums.NotificationType.Operations, Enums.MessageSeverity.Critical, currentFlight.referenceID + currentFlight.arrivalFlightNbr + "baggageDestinationNotFound", GetAssetReferenceID(), Enums.NotificationObjectType.Asset);
                            }
                        }

                        // A failed attempt waits here and again at the bottom of the loop, so
                        // retries come about 2 seconds apart (1 s + 1 s).
                        yield return Utils.oneSecondWait;
                    }

                    else
                    {
                        #region PATH FOUND

                            // Clear out notifications if there is any
                            if (currentFlight != null)
                            {
                                // Both directions and both alert kinds are cleared, because only
                                // the flight reference and number are known to match here.
                                NotificationsController.Instance.AttemptRemoveNotification(currentFlight.referenceID + currentFlight.departureFlightNbr + "baggageDestinationNotFound");
                                NotificationsController.Instance.AttemptRemoveNotification(currentFlight.referenceID + currentFlight.arrivalFlightNbr + "baggageDestinationNotFound");
                                NotificationsController.Instance.AttemptRemoveNotification(currentFlight.referenceID + currentFlight.departureFlightNbr + "baggageDestinationUnreachable");
                                NotificationsController.Instance.AttemptRemoveNotification(currentFlight.referenceID + currentFlight.arrivalFlightNbr + "baggageDestinationUnreachable");
                            }

                            // Set variables
                            TransportableAssetModel.hasBeenDiverted = false;
                            // The final waypoint is the last node of the found path. This relies
                            // on a found path holding at least one node.
                            finalWaypoint = TransportableAssetModel.currentNodePath[TransportableAssetModel.currentNodePath.Length - 1];
                            isPlottingPath = false;
                            yield break;

                        #endregion
                    }

                    yield return Utils.oneSecondWait;
                }

                isPlottingPath = false;
            }

            // Callback called when the path has been plotted (see pathRequestManagerConveyorBelt)
            public void OnPathFound(ConveyorBeltNode[] nodePath, bool pathFound)
            {
                // A path was found
                if (TransportableAssetModel != null)
                {
                    TransportableAssetModel.pathValidated = true;
                    
                    if (pathFound)
                    {
                        TransportableAssetModel.currentNodePath = nodePath;
                    }
                    else
                    {
						// An empty array rather than null keeps the Length checks in the belt
						// traversal and in UpdatePathDiversionStatus valid.
						TransportableAssetModel.currentNodePath = new ConveyorBeltNode[0];
                    }

                    TransportableAssetModel.pathFound = pathFound;
                }
            }

            // Enter the conveyor belt system
            protected IEnumerator EnterConveyorBeltSystem()
            {
                // Get the parent check-in desk
                if (TransportableAssetModel.travelDirection == Enums.TravelDirection.Departure)
                {
                    SetCurrentCheckInDesk();
                }
                else if (TransportableAssetModel.travelDirection == Enums.TravelDirection.Arrival)
                {
                    // Get the parent cargo bay and cargo claim area
                    SetCurrentCargoBay();
                    SetCurrentCargoClaimArea();
                }

                // Get the allocated exit point
                Transform exitWaypoint = null;

                if (TransportableAssetModel.travelDirection == Enums.TravelDirection.Departure)
                {
                    // Get nearest exit point
                    exitWaypoint = currentCheckInDesk.GetNearestBaggageExitPoint(transform);
                }
                else if (TransportableAssetModel.travelDirection == Enums.TravelDirection.Arrival)
                {
                    // Get nearest parking area
                    GetAvailableCargoBayParkingPath();
                    // The bag walks to a free parking spot before it is placed on the cargo bay's
                    // arrival node.
                    yield return StartCoroutine(GoToPosition(TransportableAssetModel.currentVector2Path));

                    // Get the second node's exit points (1st being parking, 2nd being the actual cargo bay node)
                    exitWaypoint = currentCargoBay.GetAttachedConveyorBeltNodePosition(Enums.ConveyorBeltNodeType.CargoBayArrival);
                }

                positioningTransform.localEulerAngles = exitWaypoint.eulerAngles;
                // Saved so RestoreAssetFromSerialier can put the heading back.
                TransportableAssetModel.positioningTransformRotation = positioningTransform.localEulerAngles;

                // Move to that point
                yield return GoToPosition(exitWaypoint.position);
            }

            // Position the bag over the first designated conveyor belt node and wait until it is moving
            protected IEnumerator HoldForConveyorBeltSystemEntry()
            {
                targetWaypoint = ConveyorBeltSystemController.Instance.GetTravelableConveyorBeltNode(positioningTransform);

                // Polls until a travelable node lies ahead of the exit heading.
                while (targetWaypoint == null)
                {
                    targetWaypoint = ConveyorBeltSystemController.Instance.GetTravelableConveyorBeltNode(positioningTransform);
                    yield return Utils.veryShortWait;
                }

                // Get the known nextNode
                nextNode = ConveyorBeltSystemController.Instance.GetConveyorBeltNodeAtPosition(targetWaypoint.worldPosition);

                // Hold the bag until the target node is no longer occupied
                while (nextNode.IsOccupied(GetAssetReferenceID()))
                {
                    yield return Utils.veryShortWait;
                }

                currentNode = nextNode;
                // The entry node is occupied so bags behind wait on it.
                currentNode.Occupy(GetAssetReferenceID());
			}

            // Travel through the conveyor belt system
            private IEnumerator PassThroughConveryorBeltSystem(bool hasFinalDestination)
            {
                #region ASSIGN INITIAL TARGET WAYPOINT

                // Get the flight model
                SetCurrentFlight();

                // Check the path to grab the destination (this would be where a pursuing tiltTray would programatically turn / or it's the first path)
                if (TransportableAssetModel.currentNodePath.Length > 0)
                {
                    // NOTE: NOT NECESSARILY USED WHEN WE'RE JUST REGENERATING THE ACTION LIST
                    finalWaypoint = TransportableAssetModel.currentNodePath[TransportableAssetModel.currentNodePath.Length - 1];
                }

                // Assign the target waypoint
                if (!TransportableAssetModel.hasEnteredConveyorBeltSystem)
                {
                    // Make sure the bag is at proper positioning just in case it has issues
                    transform.position = Utils.RoundVectorToInt(transform.position);

                    // Get the corresponding target waypoint from the bag's direction heading
                    // Get the first target waypoint from the initial launching position
                    targetWaypoint = ConveyorBeltSystemController.Instance.GetTravelableConveyorBeltNode(positioningTransform);

                    while (targetWaypoint == null)
                    {
                        AttemptGetAdjacentTravelableNode();
                        yield return Utils.veryShortWait;
                    }
                }

                // The bag has already entered the system (previously saved, or at test level as it's being loaded backit)
                else
                {
                    // First find the nearest node
                    currentNode = ConveyorBeltSystemController.Instance.GetNearestConveyorBeltNode(transform.position);

                    if (currentNode == null)
                    {
                        // Falls back to the absolute nearest node when the regular nearest-node
                        // lookup finds none.
                        currentNode = ConveyorBeltSystemController.Instance.GetAbsoluteNearestConveyorBeltNode(transform.position);
                    }

                    // The node is occupied before moving so other bags wait behind this one.
                    currentNode.Occupy(GetAssetReferenceID());

                    // Update the positioning
                    transform.position = currentNode.worldPosition;
                    positioningTransform.localEulerAngles = currentNode.beltRotation;

                    // Get the required target waypoint from the current positionTransform
                    targetWaypoint = ConveyorBeltSystemController.Instance.GetTravelableConveyorBeltNode(positioningTransform);

                    while (targetWaypoint == null)
                    {
                        // Bag has reached its destination
                        if (hasFinalDestination && IsPathCompleted())
                        {
                            ResetTransportableAssetActivity(true);
                            yield break;
                        }

                        AttemptGetAdjacentTravelableNode();
                        yield return Utils.veryShortWait;
                    }

                    nextNode = ConveyorBeltSystemController.Instance.GetNearestConveyorBeltNode(targetWaypoint.worldPosition);

                    // Restored bags re-plot from where they now stand before continuing.
                    yield return StartCoroutine(PlotPathToObject(TransportableAssetModel.currentTargetObjectType));
                }

                #endregion

                // Update Position
                positioningReferencePosition = transform.position;

                while (true)
                {
                    // Update internal reference variables
                    UpdateReferenceVariables();

                    // Update bag rotation
                    positioningTransform.localEulerAngles = targetWaypoint.beltRotation;

                    // Bag is being handled by another procedure (thrown, grabbed, etc)
                    if (TransportableAssetModel.isBeingHandled || shouldBreakListProcessing)
                    {
                        // A full reset sets shouldBreakListProcessing, so ProcessActionList stops
                        // at its next check instead of running the remaining steps.
                        ResetTransportableAssetActivity(false);
                        yield break;
                    }

                    // Bag has reached its destination
                    if (hasFinalDestination && IsPathCompleted())
                    {
                        // Only the navigation state is reset, so isInConveyorBeltSystem stays set
                        // and the action list goes on to its next step.
                        ResetTransportableAssetActivity(true);
                        yield break;
                    }

                    // If the position is close to the target, then use it as our gotopos
                    if (Utils.IsPositionWithinArea(transform.position, TransportableAssetModel.acceptedTargetDistance, targetWaypoint.worldPosition))
                    {
                        #region ENTERED WAYPOINT PROCESSING
                        // This bag has entered the conveyor belt system
                        if (!TransportableAssetModel.hasEnteredConveyorBeltSystem)
                        {
                            TransportableAssetModel.hasEnteredConveyorBeltSystem = true;
                        }

                        // Change the bag to be instantaneously on target
                        transform.position = targetWaypoint.worldPosition;

                        // Update ground level visibility
                        UpdateGroundLevelPlacement();

                        // Only update the target if this bag has passed necessary procedures (in other words, only do this if the action list is ending)
                        if (IsPassingScanner() == false && IsInteractingWithTiltTray(false) == false)
                        {
                            // Break condition
                            if (shouldBreakListProcessing)
                            {
                                shouldBreakListProcessing = false;
                                yield break;
                            }

                            // Save original rotation
                            while (targetWaypoint == null)
                            {
                                AttemptGetAdjacentTravelableNode();
                                yield return Utils.veryShortWait;
                            }

                            // The belt rotation of the waypoint just reached becomes the base
                            // heading for AttemptGetAdjacentTravelableNode. Resetting the counter
                            // makes its first retry use that heading unchanged.
                            originalRotation = targetWaypoint.beltRotation;
                            rotationAttemptCounter = 0;

                            // Target the next waypoint
                            targetWaypoint = ConveyorBeltSystemController.Instance.GetTravelableConveyorBeltNode(positioningTransform);

                            while (targetWaypoint == null)
                            {
                                AttemptGetAdjacentTravelableNode();
                                yield return Utils.veryShortWait;
                            }

                            nextNode = ConveyorBeltSystemController.Instance.GetNearestConveyorBeltNode(targetWaypoint.worldPosition);
                        }

                        // This bag has been diverted from its original track, plot the path again
                        if (TransportableAssetModel.hasBeenDiverted && !isPlottingPath)
                        {   
                            yield return StartCoroutine(PlotPathToObject(TransportableAssetModel.currentTargetObjectType));
                        }

                        // Update Path Diversion status now that we have an updated target waypoint
                        UpdatePathDiversionStatus();

                        #endregion

                        // Both nodes are needed before moving on. Polling continues until a
                        // travelable node lies ahead of positioningTransform.
                        while (targetWaypoint == null || nextNode == null)
                        {
                            yield return Utils.veryShortWait;

                            // Get the required target waypoint from the current positionTransform
                            targetWaypoint = ConveyorBeltSystemController.Instance.GetTravelableConveyorBeltNode(positioningTransform);
                            nextNode = targetWaypoint != null ? ConveyorBeltSystemController.Instance.GetNearestConveyorBeltNode(targetWaypoint.worldPosition) : null;
                        }

                        // Moving to the next waypoint, so unoccupy the current waypoint and wait
                        while (nextNode.IsOccupied(GetAssetReferenceID()))
                        {
                            yield return Utils.veryShortWait;
                        }

                        // If we successfully move to the next waypoint, then update the nodes
                        if (currentNode != null)
                        {
                            currentNode.Unoccupy(GetAssetReferenceID());
                        }

                        // Index it along the path
                        TransportableAssetModel.targetIndex += 1;

                        currentNode = nextNode;
                        currentNode.Occupy(GetAssetReferenceID());

                        if (TransportableAssetModel.currentTargetObjectType == Enums.TransportableAssetTargetObjectType.CargoClaimArea)
                        {
                            AttemptAlertCargoClaimAreaOfPrecense();
                        }
                    }

                    // Update actual positioning for maneuvering and animating
                    TransportableAssetModel.isMoving = transform.position != positioningReferencePosition;
                    positioningReferencePosition = transform.position;

                    MovementController.Move(transform, targetWaypoint.worldPosition, TransportableAssetModel.movementSpeed);

                    // Rotation is skipped within 0.125 units of the waypoint so the bag does not
                    // spin on the spot. It turns at twice its movement speed.
                    if (targetWaypoint != null && Vector2.Distance(targetWaypoint.worldPosition, transform.position) > 0.125f)
                    {
                        MovementController.RotateTowards(transform, targetWaypoint.worldPosition, TransportableAssetModel.movementSpeed * 2.0f);
                    }

                    yield return null;
                }
            }

            // Get an adjacent travelable node attached to this asset. This performs the below steps:
            // 1. Uses the given payload waypoint as a basis.
            // 2. Try to get an adjacent waypoint. If not successful, try the next rotation.
            private void AttemptGetAdjacentTravelableNode()
            {
                // We have to force rotation here to make sure it doesn't get into weird rotation limbo ("In-Between Land")
                positioningTransform.localEulerAngles = Utils.RoundVectorToInt(originalRotation);

                if (rotationAttemptCounter == 0)
                {
                    positioningTransform.localEulerAngles = Utils.RoundVectorToInt(originalRotation);
                }
                else if (rotationAttemptCounter == 1)
                {
                    positioningTransform.localEulerAngles = Utils.RoundVectorToInt(new Vector3(0, 0, positioningTransform.localEulerAngles.z + 90f));
                }
                else if (rotationAttemptCounter == 2)
                {
                    positioningTransform.localEulerAngles = Utils.RoundVectorToInt(new Vector3(0, 0, positioningTransform.localEulerAngles.z + 180f));
                }
                else if (rotationAttemptCounter == 3)
                {
                    positioningTransform.localEulerAngles = Utils.RoundVectorToInt(new Vector3(0, 0, positioningTransform.localEulerAngles.z + 270f));
                }

                targetWaypoint = ConveyorBeltSystemController.Instance.GetTravelableConveyorBeltNode(positioningTransform);

                // Make sure that what we don't get caught traveling in reverse too
                if (targetWaypoint != null)
                {
                    // Rejects a node that points straight back at the bag. Both angles are cast to
                    // int and passed through CorrectNegativeAngleValue, and only an exact
                    // difference of 180 counts. For example, a heading of 90 against a belt
                    // rotation of 270 gives |90 - 270| = 180, so the node is dropped and the next
                    // rotation is tried on the following call.
                    if (Math.Abs(Utils.CorrectNegativeAngleValue((int)positioningTransform.localEulerAngles.z) - Utils.CorrectNegativeAngleValue((int)targetWaypoint.beltRotation.z)) == 180)
                    {
                        targetWaypoint = null;
                    }
                }

                // The counter cycles 0, 1, 2, 3, 0, so the callers' retry loops keep sweeping all
                // four headings until one of them yields a travelable node.
                rotationAttemptCounter += 1;

                if (rotationAttemptCounter == 4)
                {
                    rotationAttemptCounter = 0;
                }

                // If the root starting point does not have a route, this bag should be stuck
                if (currentFlight != null)
                {
                    if (targetWaypoint == null)
                    {
                        if (TransportableAssetModel.travelDirection == Enums.TravelDirection.Departure)
                        {
                            // Silently remove any existing notifications and sound an alert; put a flag so we don't resound every single time
                            NotificationsController.Instance.AttemptSendNotification("A bag for flight " + currentFlight.departureFlightNbr + " is stuck on the conveyor belt!", transform.position, Enums.NotificationType.Operations, Enums.MessageSeverity.Critical, currentFlight.referenceID + currentFlight.departureFlightNbr + "baggageStuck", GetAssetReferenceID(), Enums.NotificationObjectType.Asset);
                        }
                        else if (TransportableAssetModel.travelDirection == Enums.TravelDirection.Arrival)
                        {
                            // Silently remove any existing notifications and sound an alert; put a flag so we don't resound every single time
                            NotificationsController.Instance.AttemptSendNotification("A bag for flight " + currentFlight.arrivalFlightNbr + " is stuck on the conveyor belt!", transform.position, Enums.NotificationType.Operations, Enums.MessageSeverity.Critical, currentFlight.referenceID + currentFlight.arrivalFlightNbr + "baggageStuck", GetAssetReferenceID(), Enums.NotificationObjectType.Asset);
                        }
                    }
                    else
                    {
                        NotificationsController.Instance.AttemptRemoveNotification(currentFlight.referenceID + currentFlight.departureFlightNbr + "baggageStuck");
                        NotificationsController.Instance.AttemptRemoveNotification(currentFlight.referenceID + currentFlight.arrivalFlightNbr + "baggageStuck");
                    }
                }
            }

            // Clean current nodes out
            public void UnoccupyCurrentNode()
            {
                if (currentNode != null)
                {
                    currentNode.Unoccupy(GetAssetReferenceID());
                }
            }

            // Returns true if the path has been completely traversed
            private bool IsPathCompleted()
            {
                if (finalWaypoint != null)
                {
                    return Vector2.Distance(new Vector2(transform.position.x, transform.position.y), new Vector2(finalWaypoint.worldPosition.x, finalWaypoint.worldPosition.y)) < 1.0f;
                }

                return false;
            }

            // Update ground level placement (sort layer rotation
            public void UpdateGroundLevelPlacement()
            {
                // Get the overground / underground status from the next target waypoint's conveyor belt node type
                if (targetWaypoint != null)
                {
                    // An escalator flips the level. An overground bag goes underground, and an
                    // underground bag comes back overground.
                    if (targetWaypoint.conveyorBeltNodeType == Enums.ConveyorBeltNodeType.UndergroundBelt || 
                        (targetWaypoint.conveyorBeltNodeType == Enums.ConveyorBeltNodeType.Escalator && TransportableAssetModel.isOverground == true))
                    {
                        TransportableAssetModel.isOverground = false;
                    }
                    else
                    {
                        TransportableAssetModel.isOverground = true;
                    }
                }

                // If underground assets are hidden, set assets accordingly
                if (spriteRenderer != null)
                {
                    // Shown underground assets are drawn as a dark 30% alpha silhouette. Hidden
                    // ones keep their colour at zero alpha, and overground ones use the model
                    // colour.
                    if (Singleton<AirportController>.Instance.showUndergroundAssets == true && !TransportableAssetModel.isOverground)
                    {
                        spriteRenderer.color = new Color(0, 0, 0, 0.3f);
                    }
                    else if (Singleton<AirportController>.Instance.showUndergroundAssets == false && !TransportableAssetModel.isOverground)
                    {
                        spriteRenderer.color = new Color(TransportableAssetModel.spriteColor.r, TransportableAssetModel.spriteColor.g, TransportableAssetModel.spriteColor.b, 0f);
                    }
                    else
                    {
                        spriteRenderer.color = TransportableAssetModel.spriteColor;
                    }
                }
            }

            // Indicates if this bag has reached a stopping point (i.e. is on top of a conveyor belt with a scanner on top or it a scanning station on top)
            private bool IsPassingScanner()
            {
                // Reset on every call so a scanner passed earlier does not carry over.
                passedScanner = false;

                // This bag has entered a conveyor belt scanner
                if (targetWaypoint.conveyorBeltNodeType == Enums.ConveyorBeltNodeType.Scanner || 
                    targetWaypoint.conveyorBeltNodeType == Enums.ConveyorBeltNodeType.ScanningStation ||
                    targetWaypoint.conveyorBeltNodeType == Enums.ConveyorBeltNodeType.CargoDestroyer)
                {
                    // Get the immediate scanner that this bag just passed through
                    if (targetWaypoint.conveyorBeltNodeType == Enums.ConveyorBeltNodeType.Scanner)
                    {
                        currentScanner = Singleton<BuildingController>.Instance.GetNearestObject<ConveyorBeltScannerController>(targetWaypoint.worldPosition);
                        if (currentScanner != null)
                        {
                            passedScanner = currentScanner.InteractWithAsset(this);
                        }
                    }

                    // Get the immediate scanner that this bag passed through
                    else if (targetWaypoint.conveyorBeltNodeType == Enums.ConveyorBeltNodeType.ScanningStation)
                    {
                        currentScanner = Singleton<BuildingController>.Instance.GetNearestObject<ConveyorBeltScanningStationController>(targetWaypoint.worldPosition);
                        if (currentScanner != null)
                        {
                            passedScanner = (currentScanner as ConveyorBeltScanningStationController).InteractWithAsset(this);
                        }
                    }

                    // Get the immediate destroyer that this bag just passed through
                    else if (targetWaypoint.conveyorBeltNodeType == Enums.ConveyorBeltNodeType.CargoDestroyer)
                    {
                        currentScanner = Singleton<BuildingController>.Instance.GetNearestObject<ConveyorBeltCargoDestroyerController>(targetWaypoint.worldPosition);
                        if (currentScanner != null)
                        {
                            (currentScanner as ConveyorBeltCargoDestroyerController).InteractWithAsset(this);
                        }

                        // A destroyer always stops processing. It returns false so the caller
                        // reaches its break check on the same frame.
                        shouldBreakListProcessing = true;
                        return false;
                    }

                    // Passed the scanner without any complications
                    if (passedScanner)
                    {
                        TransportableAssetModel.hasBeenScanned = true;
                        // Returns false so the caller picks the next node straight ahead.
                        return false;
                    }

                    // Get a new target waypoint after getting diverted by the scanner
                    else
                    {
                        // A failed scan sends the bag out along the heading of the scanner's
                        // diverted output node.
                        TransportableAssetModel.hasBeenDiverted = true;

                        // Update the positioning transform and update
                        positioningTransform.localEulerAngles = currentScanner.outputDivertedConveyorBeltNode.conveyorBeltNode.beltRotation;
                        TransportableAssetModel.positioningTransformRotation = positioningTransform.localEulerAngles;
                        targetWaypoint = ConveyorBeltSystemController.Instance.GetTravelableConveyorBeltNode(positioningTransform);

                        if (targetWaypoint == null)
                        {
                            // With no node on the diverted heading, targetWaypoint stays null and
                            // the caller's retry loop searches with
                            // AttemptGetAdjacentTravelableNode.
                            return false;
                        }

                        nextNode = ConveyorBeltSystemController.Instance.GetNearestConveyorBeltNode(targetWaypoint.worldPosition);
                        return true;
                    }
                }

                return false;
            }

            // Overloading the method if we just want to check if a conveyor belt is a tilt tray
            private bool IsInteractingWithTiltTray(bool checkIfOnTopOfTiltTray)
            {
                // If we can just check if we're on top of a tilt tray
                if (targetWaypoint == null)
                {
                    if (checkIfOnTopOfTiltTray)
                    {
                        targetWaypoint = ConveyorBeltSystemController.Instance.GetNearestConveyorBeltNode(transform.position);
                        if (targetWaypoint == null || targetWaypoint.conveyorBeltNodeType != Enums.ConveyorBeltNodeType.TiltTray)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }

                if (targetWaypoint.conveyorBeltNodeType == Enums.ConveyorBeltNodeType.TiltTray)
                {
                    // Any tilt tray marks the bag as diverted, so a path re-plot follows at this
                    // waypoint.
                    TransportableAssetModel.hasBeenDiverted = true;

                    #region DIVERSION PROCESSING

                    // Clear the deck and recreate neighbors
                    tiltTrayNeighbours.Clear();

                    // Get the first target point
                    if (targetWaypoint.beltRotation.z == 0 || targetWaypoint.beltRotation.z == 180)
                    {
                        if (targetWaypoint.frontNode != null)
                        {
                            tiltTrayNeighbours.Add(targetWaypoint.frontNode);
                        }

                        if (targetWaypoint.backNode != null)
                        {
                            tiltTrayNeighbours.Add(targetWaypoint.backNode);
                        }
                    }
                    else if (targetWaypoint.beltRotation.z == 90 || targetWaypoint.beltRotation.z == 270)
                    {
                        if (targetWaypoint.rightNode != null)
                        {
                            tiltTrayNeighbours.Add(targetWaypoint.rightNode);
                        }

                        if (targetWaypoint.leftNode != null)
                        {
                            tiltTrayNeighbours.Add(targetWaypoint.leftNode);
                        }
                    }

                    #region SORTING VIA FLIGHT INFO

                        // ToDestination follows the plotted path. The single-line settings use the
                        // tray's own diversion direction, and None keeps the bag going straight.
                        if (targetWaypoint.conveyorBeltSortingSetting == Enums.ConveyorBeltSortingSetting.ToDestination)
                        {
                            if (CanDivertByFlight((int)targetWaypoint.beltRotation.z))
                            {
                                return true;
                            }

                            return false;
                        }

                    #endregion

                    #region SORTING VIA SINGLE TRAVERSEABLE LINE OVERRIDE

                        else if (targetWaypoint.conveyorBeltSortingSetting == Enums.ConveyorBeltSortingSetting.ForwardAndLeft ||
                                targetWaypoint.conveyorBeltSortingSetting == Enums.ConveyorBeltSortingSetting.ForwardAndRight ||
                                targetWaypoint.conveyorBeltSortingSetting == Enums.ConveyorBeltSortingSetting.LeftAndRight)
                        {
                            if (CanDivert(targetWaypoint, (int)targetWaypoint.beltRotation.z))
                            {
                                return true;
                            }

                            return false;
                        }

                        else if (targetWaypoint.conveyorBeltSortingSetting == Enums.ConveyorBeltSortingSetting.None)
                        {
                            return false;
                        }

                    #endregion

                    #endregion
                }

                // Also reached for sorting settings not listed above, which then leave the bag
                // going straight.
                return false;
            }

            // Can divert by the port number on the conveyor belt, and the port number on the flight
            private bool CanDivertByFlight(int rotation)
            {
                // Find the matching waypoint going in through the plotted path and the nearest neighbors here
                if (TransportableAssetModel.currentNodePath != null)
                {
                    // Path nodes are scanned in order. For each node, neighbour 0 is tested before
                    // neighbour 1, and a match needs the positions within 0.125 units.
                    for (int i = 0; i < TransportableAssetModel.currentNodePath.Length; i++)
                    {
                        if (rotation == 0 || rotation == 180)
                        {
                            if (tiltTrayNeighbours.Count >= 1 && Utils.IsPositionWithinArea(TransportableAssetModel.currentNodePath[i].worldPosition, 0.125f, tiltTrayNeighbours[0].worldPosition))
                            {
                                // Update description
                                targetWaypoint = tiltTrayNeighbours[0];
                                nextNode = ConveyorBeltSystemController.Instance.GetConveyorBeltNodeAtPosition(targetWaypoint.worldPosition);

                                return true;
                            }
                            else if (tiltTrayNeighbours.Count >= 2 && Utils.IsPositionWithinArea(TransportableAssetModel.currentNodePath[i].worldPosition, 0.125f, tiltTrayNeighbours[1].worldPosition))
                            {
                                // Update description
                                targetWaypoint = tiltTrayNeighbours[1];
                                nextNode = ConveyorBeltSystemController.Instance.GetConveyorBeltNodeAtPosition(targetWaypoint.worldPosition);

                                return true;
                            }
                        }
                        else if (rotation == 90 || rotation == 270)
                        {
                            if (tiltTrayNeighbours.Count >= 1 && Utils.IsPositionWithinArea(TransportableAssetModel.currentNodePath[i].worldPosition, 0.125f, tiltTrayNeighbours[0].worldPosition))
                            {
                                // Update description
                                targetWaypoint = tiltTrayNeighbours[0];
                                nextNode = ConveyorBeltSystemController.Instance.GetConveyorBeltNodeAtPosition(targetWaypoint.worldPosition);

                                return true;
                            }
                            else if (tiltTrayNeighbours.Count >= 2 && Utils.IsPositionWithinArea(TransportableAssetModel.currentNodePath[i].worldPosition, 0.125f, tiltTrayNeighbours[1].worldPosition))
                            {
                                // Update description
                                targetWaypoint = tiltTrayNeighbours[1];
                                nextNode = ConveyorBeltSystemController.Instance.GetConveyorBeltNodeAtPosition(targetWaypoint.worldPosition);

                                return true;
                            }
                        }
                    }
                }

                // No neighbour lies on the plotted path, so the bag goes straight on.
                return false;
            }

            // Can divert only through a single neighbor belt
            private bool CanDivert(ConveyorBeltNode tiltTray, int rotation)
            {
                // Right prefers neighbour 0 and Left prefers neighbour 1, each falling back to the
                // other. With the single-neighbour list [back], both directions pick the back
                // node.
                Enums.DirectionNonCompass divertDirection = tiltTray.GetDiversionDirection();

                if (rotation == 0 || rotation == 180)
                {
                    if (divertDirection == Enums.DirectionNonCompass.Right)
                    {
                        // Update description
                        if (tiltTrayNeighbours.Count >= 1)
                        {
                            targetWaypoint = tiltTrayNeighbours[0];

                            // Now check if we're on a valid waypoint
                            if (targetWaypoint != null)
                            {
                                nextNode = ConveyorBeltSystemController.Instance.GetConveyorBeltNodeAtPosition(targetWaypoint.worldPosition);
                                return true;
                            }
                        }

                        if (tiltTrayNeighbours.Count >= 2)
                        {
                            targetWaypoint = tiltTrayNeighbours[1];

                            // Now check if we're on a valid waypoint
                            if (targetWaypoint != null)
                            {
                                nextNode = ConveyorBeltSystemController.Instance.GetConveyorBeltNodeAtPosition(targetWaypoint.worldPosition);
                                return true;
                            }
                        }

                        return false;
                    }
                    else if (divertDirection == Enums.DirectionNonCompass.Left)
                    {
                        // Update description
                        if (tiltTrayNeighbours.Count >= 2)
                        {
                            targetWaypoint = tiltTrayNeighbours[1];

                            // Now check if we're on a valid waypoint
                            if (targetWaypoint != null)
                            {
                                nextNode = ConveyorBeltSystemController.Instance.GetConveyorBeltNodeAtPosition(targetWaypoint.worldPosition);
                                return true;
                            }
                        }

                        if (tiltTrayNeighbours.Count >= 1)
                        {
                            targetWaypoint = tiltTrayNeighbours[0];

                            // Now check if we're on a valid waypoint
                            if (targetWaypoint != null)
                            {
                                nextNode = ConveyorBeltSystemController.Instance.GetConveyorBeltNodeAtPosition(targetWaypoint.worldPosition);
                                return true;
                            }
                        }

                        return false;
                    }

                    // A divert direction other than Right or Left never diverts.
                    return false;
                }
                else if (rotation == 90 || rotation == 270)
                {
                    if (divertDirection == Enums.DirectionNonCompass.Right)
                    {
                        // Update description
                        if (tiltTrayNeighbours.Count >= 1)
                        {
                            targetWaypoint = tiltTrayNeighbours[0];

                            // Now check if we're on a valid waypoint
                            if (targetWaypoint != null)
                            {
                                nextNode = ConveyorBeltSystemController.Instance.GetConveyorBeltNodeAtPosition(targetWaypoint.worldPosition);
                                return true;
                            }
                        }

                        if (tiltTrayNeighbours.Count >= 2)
                        {
                            targetWaypoint = tiltTrayNeighbours[1];

                            // Now check if we're on a valid waypoint
                            if (targetWaypoint != null)
                            {
                                nextNode = ConveyorBeltSystemController.Instance.GetConveyorBeltNodeAtPosition(targetWaypoint.worldPosition);
                                return true;
                            }
                        }

                        return false;
                    }
                    else if (divertDirection == Enums.DirectionNonCompass.Left)
                    {
                        // Update description
                        if (tiltTrayNeighbours.Count >= 2)
                        {
                            targetWaypoint = tiltTrayNeighbours[1];

                            // Now check if we're on a valid waypoint
                            if (targetWaypoint != null)
                            {
                                nextNode = ConveyorBeltSystemController.Instance.GetNearestConveyorBeltNode(targetWaypoint.worldPosition);
                                return true;
                            }
                        }

                        if (tiltTrayNeighbours.Count >= 1)
                        {
                            targetWaypoint = tiltTrayNeighbours[0];

                            // Now check if we're on a valid waypoint
                            if (targetWaypoint != null)
                            {
                                nextNode = ConveyorBeltSystemController.Instance.GetNearestConveyorBeltNode(targetWaypoint.worldPosition);
                                return true;
                            }
                        }

                        return false;
                    }

                    return false;
                }
                else
                {
                    return false;
                }
            }

            // Update the pathDiversionStatus
            private void UpdatePathDiversionStatus()
            {
                // Check if this bag has reached its path on a track
                if (!TransportableAssetModel.hasArrivedToCargoClaimArea)
                {
                    // Overwrite temporary values
                    TransportableAssetModel.hasBeenDiverted = true;

                    // Any path node within 1 unit of the bag means it is still on track. An empty
                    // path leaves it marked as diverted.
                    for (int i = 0; i < TransportableAssetModel.currentNodePath.Length; i++)
                    {
                        if (Utils.IsPositionWithinArea(transform.position, 1f, TransportableAssetModel.currentNodePath[i].worldPosition))
                        {
                            TransportableAssetModel.hasBeenDiverted = false;
                            break;
                        }
                    }
                }

                // If it's inside the cargo claim area, skip the aspect of this bag being diverted and going backwards in the system
                else
                {
                    // Once inside the claim area, the bag is no longer treated as diverted.
                    TransportableAssetModel.hasBeenDiverted = false;
                }
            }

            // Travel through a security station
            public IEnumerator PassThroughXRay()
            {
                SetCurrentSecurityStation();

                while (true)
                {
                    // The end point is checked before the scanning point, so reaching the end wins
                    // even when both are within range.
                    if (Utils.IsPositionWithinArea(transform.position, TransportableAssetModel.acceptedTargetDistance, currentSecurityStation.XRaySystemAssetEndPoint.position))
                    {
                        TransportableAssetModel.isInConveyorBeltSystem = false;
                        break;
                    }
                    else if (Utils.IsPositionWithinArea(transform.position, TransportableAssetModel.acceptedTargetDistance, currentSecurityStation.XRaySystemScanningPoint.position))
                    {
                        // ScanAsset is called on every frame the bag is within range of the
                        // scanning point, not just once.
                        currentSecurityStation.ScanAsset(TransportableAssetModel);
                    }

                    MovementController.Move(transform, currentSecurityStation.XRaySystemAssetEndPoint.position, TransportableAssetModel.movementSpeed);

                    yield return null;
                }
            }

            // Alert the XRay station that an asset is ready to be processed at the end of the station
            public void ProcessAssetInXRayScanner(Transform bagDropPosition, string securityStationReferenceID)
            {
				transform.position = bagDropPosition.position;
                // A random z angle is given to the dropped bag.
                transform.eulerAngles = new Vector3(0f, 0f, (float)Utils.RandomRangeI(0, 360));
                TransportableAssetModel.securityStationReferenceID = securityStationReferenceID;

                // Layer ordering
                spriteRenderer.sortingLayerName = "PersonAbove";
                spriteRenderer.sortingOrder = 0;

                // Asset info
                Launch();
            }

            // Check if this bag should wait
            private bool ShouldWait()
            {
                return false;
            }

            // Wait
            private IEnumerator Wait()
            {
                yield return null;
            }

            // Get an available cargo bay parking spot
            private void GetAvailableCargoBayParkingPath()
            {
                SetCurrentCargoBay();
                // Fills currentVector2Path. ParkAtCargoBay walks this path, so this step must run
                // before it.
                TransportableAssetModel.currentVector2Path = currentCargoBay.GetAvailableCargoParkingPath(TransportableAssetModel.travelDirection, transform.position);
            }

            // Park at the cargo bay
            private IEnumerator ParkAtCargoBay()
            {
                SetCurrentCargoBay();
                // Walks the path left by GetAvailableCargoBayParkingPath.
                yield return StartCoroutine(GoToPosition(TransportableAssetModel.currentVector2Path));

                // Add asset to the cargo bay list
                currentCargoBay.AddAssetToContainedList(TransportableAssetModel.referenceID);

                // Make the bag stationary at the cargo bay
                TransportableAssetModel.isInConveyorBeltSystem = false;
                // isInCargoBay keeps the belt sprite and sorting layer in SetAssetGraphics after
                // the bag has left the belt system.
                TransportableAssetModel.isInCargoBay = true;
            }

            // Attempt to inform the cargoClaimArea of the presence of this transportable asset
            private void AttemptAlertCargoClaimAreaOfPrecense()
            {
                // Get the flight model
                SetCurrentFlight();
                SetCurrentCargoClaimArea();

                // If this transportable asset is in the right cargo claim area, set this flag
                if (currentFlight != null && currentCargoClaimArea != null && !TransportableAssetModel.hasArrivedToCargoClaimArea && IsTransportableAssetInCurrentCargoClaimArea())
                {
                    TransportableAssetModel.hasArrivedToCargoClaimArea = true;

                    // Inform the flight controller
                    if (!currentFlight.cargoHasArrivedToCargoClaimArea)
                    {
                        currentFlight.cargoHasArrivedToCargoClaimArea = true;
                    }
                }
            }

            // Get the baggage warehouse
            private void GetBaggageWarehouse()
            {
            }

            // Get the associated associated cargoBay for the bag regarding its departure flight
            private void GetCargoBay()
            {
                if (!TransportableAssetModel.destinationObjectReferenceID.Equals(string.Empty))
                {
                    // The flight must be a CommercialFlightModel. Its departure cargo bay ID
                    // resolves the placeable object.
                    if (Singleton<AirTrafficController>.Instance.GetFlightByReferenceIDAndType<CommercialFlightModel>(TransportableAssetModel.destinationObjectReferenceID) != null)
					{
						tempPlaceableObject = Singleton<BuildingController>.Instance.GetObjectByReferenceID<PlaceableObject>(Singleton<AirTrafficController>.Instance.GetFlightByReferenceIDAndType<CommercialFlightModel>(TransportableAssetModel.destinationObjectReferenceID).departureCargoBayReferenceID);
                    }
                }

                if (tempPlaceableObject != null)
                {
                    // Caching the bay's ID on the model lets later plotting passes skip this
                    // lookup.
                    TransportableAssetModel.cargoBayReferenceID = tempPlaceableObject.GetReferenceID();
                    SetCurrentCargoBay();
                }
            }

            private void GetCargoClaimArea()
            {
                if (!TransportableAssetModel.destinationObjectReferenceID.Equals(string.Empty))
                {
                    if (Singleton<AirTrafficController>.Instance.GetFlightByReferenceIDAndType<CommercialFlightModel>(TransportableAssetModel.destinationObjectReferenceID) != null)
                    {
                        tempPlaceableObject = Singleton<BuildingController>.Instance.GetObjectByReferenceID<PlaceableObject>(Singleton<AirTrafficController>.Instance.GetFlightByReferenceIDAndType<CommercialFlightModel>(TransportableAssetModel.destinationObjectReferenceID).cargoClaimAreaReferenceID);
                    }
                }

                if (tempPlaceableObject != null)
                {
                    // Caching the area's ID on the model lets later plotting passes skip this
                    // lookup.
                    TransportableAssetModel.cargoClaimAreaReferenceID = tempPlaceableObject.GetReferenceID();
                    SetCurrentCargoClaimArea();
                }
            }

            // Set the current flight
            private void SetCurrentFlight()
            {
                currentFlight = Singleton<AirTrafficController>.Instance.GetFlightByReferenceIDAndType<CommercialFlightModel>(TransportableAssetModel.destinationObjectReferenceID);;
            }

            // Set the current checkIn desk
            private void SetCurrentCheckInDesk()
            {
                currentCheckInDesk = Singleton<BuildingController>.Instance.GetObjectByReferenceID<CheckInDeskController>(TransportableAssetModel.checkInDeskReferenceID);
            }

            // Get the current security station the bag is being processed by
            private void SetCurrentSecurityStation()
            {
                currentSecurityStation = Singleton<BuildingController>.Instance.GetObjectByReferenceID<PlaceableItem>(TransportableAssetModel.securityStationReferenceID) as SecurityStationController;
            }

            // Get the current cargo the bag should be placed in
            private void SetCurrentCargoBay()
            {
                currentCargoBay = Singleton<BuildingController>.Instance.GetObjectByReferenceID<CargoBayController>(TransportableAssetModel.cargoBayReferenceID);
            }

            // Get the cargo claim area that this transportable asset can claim
            private void SetCurrentCargoClaimArea()
            {
                currentCargoClaimArea = Singleton<BuildingController>.Instance.GetObjectByReferenceID<PlaceableRoom>(TransportableAssetModel.cargoClaimAreaReferenceID);
			}

            // Reset the bag activity
            public void ResetTransportableAssetActivity(bool onlyResetNavigationVariables)
            {
                // Unoccupy current nodes
                UnoccupyCurrentNode();

                // The next node is released too, since the bag may have been waiting on it.
                if (nextNode != null)
                {
                    nextNode.Unoccupy(GetAssetReferenceID());
                }

                // Reset waypoint variables
                TransportableAssetModel.currentNodePath = new ConveyorBeltNode[0];
                TransportableAssetModel.targetIndex = 0;

                // Resetting the asset, making it inactive in the system
                if (!onlyResetNavigationVariables)
                {
                    TransportableAssetModel.isInConveyorBeltSystem = false;
                    shouldBreakListProcessing = true;
                }
            }

            // Return true if this transportable asset should remain in the game
            public bool ShouldExist()
            {
                // Departed bags always exist
                if (TransportableAssetModel.travelDirection == Enums.TravelDirection.Departure)
                {
                    // Departure bags are kept regardless of who owns them.
                    return true;
                }

                // Arrival bags should exist if there is a reference
                else
                {
                    tempOwningPerson = Singleton<AirportController>.Instance.GetPersonByReferenceID<PersonController>(TransportableAssetModel.owningParentReferenceID);
                    // An arrival bag exists only while its owning person is still found by ID.
                    return tempOwningPerson != null;
                }
            }

            // Remove this object from the system
            public void RemoveSelf()
            {
                // Nodes are released and processing is flagged to stop before the object is
                // deregistered and pooled.
                ResetTransportableAssetActivity(false);

                Singleton<AirportController>.Instance.RemoveFromAssetList(this);
                SelectionController.Instance.RemoveClickableObjectFromList(this);
                ObjectPoolController.Instance.RestoreObjectToPool(gameObject);
            }

            // Check if the transportable asset is in the current cargo claim area
            protected bool IsTransportableAssetInCurrentCargoClaimArea()
            {
                // Make sure all variables are updated first
                SetCurrentCargoClaimArea();

                if (currentCargoClaimArea != null)
                {   
                    // The asset counts as inside when it is within roomSize of the room's centre
                    // point.
                    return Utils.IsPositionWithinArea(transform.position, currentCargoClaimArea.roomSize, Utils.GetCenterPoint(currentCargoClaimArea.roomStartPos, currentCargoClaimArea.roomEndPos));
                }

                return false;
            }

            // Set graphic values as assigned by its modelData
            public override void SetAssetGraphics()
            {
                base.SetAssetGraphics();

                // Set the bag sprite if we're specifically dealing with bags
                if (TransportableAssetModel.isInConveyorBeltSystem || TransportableAssetModel.isOnTrailer || TransportableAssetModel.isInCargoBay)
                {
                    // Enable rendering for a transportable asset in a conveyor belt system
                    spriteRenderer.sortingLayerName = "BelowObjects";
                    spriteRenderer.sortingOrder = 3;

                    if (TransportableAssetModel is BagModel)
                    {
                        if (GetModel<BagModel>().bagModelType == Enums.BagModelType.Briefcase)
                        {
                            // Indices 0 to 3 map to the four bag types, so checkedInBaggageSprites
                            // needs at least four entries.
                            spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.checkedInBaggageSprites[0];
                        }
                        else if (GetModel<BagModel>().bagModelType == Enums.BagModelType.Backpack)
                        {
                            spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.checkedInBaggageSprites[1];
                        }
                        else if (GetModel<BagModel>().bagModelType == Enums.BagModelType.SmallRollBag)
                        {
                            spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.checkedInBaggageSprites[2];
                        }
                        else if (GetModel<BagModel>().bagModelType == Enums.BagModelType.BigRollBag)
                        {
                            spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.checkedInBaggageSprites[3];
                        }
                    }

                    // Show only if it's a ground-level conveyor belt
                    if (!TransportableAssetModel.isOverground)
                    {
                        spriteRenderer.enabled = true;
                    }
                }
            }

            // Marks the bag as needing rescue to TransportableAssetController
            public void MarkForRescue()
            {
                // Do nothing for now
            }

            // Mark for removal to TransportableAssetController
            public void MarkForRemoval()
            {
                // Proceed to the closest non-conveyor belt position (NOTE: Very ugly way to implement this !)
                ResetTransportableAssetActivity(false);
                TransportableAssetModel.hasBeenRevokedFromFlight = true;

                // Direct the person to go to a designated position
                GetModel<AssetModel>().currentTargetPosition = Singleton<ConveyorBeltSystemController>.Instance.GetNearestNonConveyorBeltNodePosition(transform.position);
                StartCoroutine(GoToPositionDirect());

                // Get the current generic zone status
                GenericZone currentGenericZone = Singleton<GridController>.Instance.GetZoneByTypeFromPosition<GenericZone>(Utils.RoundVectorToInt(transform.position));
                Enums.GenericZoneType genericZoneType;
                if (currentGenericZone != null)
                {
                    genericZoneType = currentGenericZone.genericZoneType;
                }
                else
                {
                    // Positions outside any generic zone count as an open zone.
                    genericZoneType = Enums.GenericZoneType.OpenZone;
                }

                // Attempt to instantiate a bag removal cleaning job, and a garbage removal jaob
                JobTaskRequestManager.AttemptRequestTransportableAssetRemoval(this, genericZoneType);
            }

            // Record my thoughts
            protected void Think(string thoughtText)
            {
                // Instantiate thoughtLog if configuration hasn't been done yet
                if (TransportableAssetModel.thoughts == null)
                {
                    // Created lazily for models that carry no thought log yet.
                    TransportableAssetModel.thoughts = new LinkedList<Thought>();
                }

                // Add a new thought from scratch if the list does not have any thoughts
                if (TransportableAssetModel.thoughts.Count > 0)
                {
                    // Increase thought occurance if there's already a matching thought in the list
                    tempThought = TransportableAssetModel.thoughts.Last<Thought>();

                    // Increase the latest thought occurance if it matches with the same from the back
                    if (tempThought != null && tempThought.thoughtText.Equals(thoughtText))
                    {
                        tempThought.IncreaseThoughtOccurance();
                    }

                    // Add a new thought if the given emotion doesn't exist in the back
                    else
                    {
                        tempThought = new Thought(thoughtText);
                        TransportableAssetModel.thoughts.AddLast(tempThought);

						#region THOUGHTS LIMITER
						// Remove the first thought from the top if the list is past its limit
						if (TransportableAssetModel.thoughts.Count > 150)
						{
							TransportableAssetModel.thoughts.RemoveFirst();
						}
						#endregion
					}
                }
                else
                {
                    tempThought = new Thought(thoughtText);
                    TransportableAssetModel.thoughts.AddLast(tempThought);
                }

                // Update the description for this person
                TransportableAssetModel.currentThought = tempThought;
            }

            // Restore the asset's variables required for system to run through the elegant way of saving it into a JSON file
            public void RestoreAssetFromSerialier(AssetModel transportableAssetModel)
            {
                base.RestoreAssetFromSerialier(transportableAssetModel);

                // Restores the heading saved in positioningTransformRotation when entering the
                // belt or when diverted by a scanner.
                positioningTransform.localEulerAngles = TransportableAssetModel.positioningTransformRotation;
                SetAssetGraphics();

                // Add the flight number to this bag that has been checked in to the destination flight
                if (CurrentFlight != null)
                {
                    if (CurrentFlight is CommercialFlightModel)
                    {
                        // Only checked-in bags are re-added to their flight. The destination ID is
                        // rewritten to the flight's own referenceID either way.
                        if (TransportableAssetModel.hasBeenCheckedIn)
                        {
                            (CurrentFlight as CommercialFlightModel).AddBagToFlight(GetAssetReferenceID(), TransportableAssetModel.travelDirection);
                        }

                        TransportableAssetModel.destinationObjectReferenceID = CurrentFlight.referenceID;
                    }
                }
            }

            // Adapter method from interface
            public override void UpdateReferenceVariables()
            {
            }

            protected void OnDrawGizmos()
            {
                if (Application.isPlaying && GetModel<AssetModel>() is TransportableAssetModel)
                {
                    if (TransportableAssetModel.currentNodePath != null)
                    {
                        for (int i = TransportableAssetModel.targetIndex; i < TransportableAssetModel.currentNodePath.Length; i++)
                        {
                            Gizmos.color = Color.red;
                            Gizmos.DrawCube(TransportableAssetModel.currentNodePath[i].worldPosition, new Vector3(.15f, .15f, .15f));

                            // The first segment runs from the bag to its current target, and each
                            // later one from the previous node. i - 1 is only read when i >
                            // targetIndex, so it is never below targetIndex.
                            if (i == TransportableAssetModel.targetIndex)
                            {
                                Gizmos.DrawLine(transform.position, TransportableAssetModel.currentNodePath[i].worldPosition);
                            }
                            else
                            {
                                Gizmos.DrawLine(TransportableAssetModel.currentNodePath[i - 1].worldPosition, TransportableAssetModel.currentNodePath[i].worldPosition);                    
                            }
                        }
                    }
                }
            }

        #endregion
}
