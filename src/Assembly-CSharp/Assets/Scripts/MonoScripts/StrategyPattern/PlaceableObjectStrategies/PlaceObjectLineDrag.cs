/*
 * Runs a coroutine that places a straight line of objects by click-and-drag, or demolishes along
 * that line while Control is held. Before anchoring, the preview follows the snapped mouse. A left
 * click fixes startPos. For a queue point the start is instead locked to the attached queue's next
 * buildable position and anchors without a click. Each drag frame keeps only the longer axis,
 * computes cost, refreshes colours and the dragger, and rebuilds the grid positions in the static
 * vectorArray. A second left click places or demolishes tiles along the line, pays, then refreshes
 * neighbouring builders and returns to hovering.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PlacementStrategies
{
    public class PlaceObjectLineDrag : IPlaceableObjectStrategy
    {
        // Color
        Color defaultPanelColor = Singleton<DataPlaceholderColors>.Instance.defaultPanelColor;
        /// <summary>
        /// Field initializers run when the strategy instance is constructed, so these colours are
        /// read from the singleton once per instance rather than every frame.
        /// </summary>
        Color overlayGreen = Singleton<DataPlaceholderColors>.Instance.isLegalOverlayColor;
        Color overlayRed = Singleton<DataPlaceholderColors>.Instance.notLegalOverlayColor;
        Color demolishColor = Color.yellow;
        Color helperTextColor = Color.white;

        // Vectors
        private Vector2 startPos;
        /// <summary>
        /// A zero vector means no locked start has been fetched yet. The loop checks for zero each
        /// frame and re-reads the queue position when it finds it.
        /// </summary>
        private Vector2 lockedStartPos;
        private Vector2 endPos;
        /// <summary>
        /// Set to true only when the placed model is a QueuePointModel, and reset at the start of
        /// every PlaceObject call.
        /// </summary>
        private bool startPosLocked;
        /// <summary>
        /// Static, so every instance shares it. It is overwritten each frame with the grid cells
        /// covered by the current line.
        /// </summary>
        public static Vector3[] vectorArray;
        /// <summary>
        /// Recomputed every frame from startPos and endPos. Used for the grid range and, after a
        /// build, for the builder update range.
        /// </summary>
        private Vector2 alteredStartPos;
        private Vector2 alteredEndPos;
        bool rightMouseClicked = false;


        /// <summary>
        /// The outer loop runs until plo.isPlaced, one frame per pass. While a start is anchored,
        /// the inner loop drives the drag. Every exit path except a normal build ends the coroutine
        /// with yield break.
        /// </summary>
        public IEnumerator PlaceObject(GameObject currentObject, PlaceableObject plo, Action<GameObject, int> repeatPlacementAction)
        {

            //Temp Data
            DraggerManager draggerManager = null;
            // Taken once before the loop so mousePosition holds a value before the first frame
            // runs.
            Vector2 mousePosition = (Vector2)Singleton<CameraController>.Instance.GetMousePostionSnapped(plo.snapSize, plo.snapOffset);
            // Always computed as start minus end, so a positive x means the end lies left of the
            // start and a positive y means it lies below.
            Vector2 steps = Vector2.zero;
            var isLegalPosition = false;
            var isAnchoredLeftMouse = false;
            // Stays 0 until the first drag frame computes a real cost.
            var cost = 0f;

            // When placing new queue point, lock the starting point to the required point.
            // This will disable the dragger, and the place object will automatically swtich to non drag
            PlacementController.Instance.DisableDragger();
            // Stays null unless the model is a queue point. The later queue calls only run when
            // startPosLocked is true.
            QueueController attachedQueue = null;
            // The fields outlive a call on the same instance, so they are cleared here before the
            // new placement begins.
            startPosLocked = false;
            lockedStartPos = new Vector2();
            if (plo is QueuePointModel)
            {
                // Requires the selected object to be a DeskController with an attached queue,
                // because the cast result is dereferenced directly.
                attachedQueue = (PlacementController.Instance.selectedObject as DeskController).attachedQueue;
                lockedStartPos = attachedQueue.GetNextBuildableQueuePointPosition();
                startPosLocked = true;
            }

            // Each pass either hovers, anchors and drags, or exits. A completed build returns here
            // so another line can be drawn.
            while (!plo.isPlaced)
            {
                // Player Input handler
                PlacementController.Instance.CheckPlayerInput(plo);

                //If Temp Object is null, stop functions
                if (currentObject == null)
                {
                    // The preview object can be destroyed elsewhere, so the coroutine stops rather
                    // than touching a missing transform.
                    yield break;
                }

                mousePosition = (Vector2)Singleton<CameraController>.Instance.GetMousePostionSnapped(plo.snapSize, plo.snapOffset);

                // This uses the start and end from the previous frame, because they are updated
                // only after this line.
                steps = new Vector2(startPos.x - endPos.x, startPos.y - endPos.y);

                // While not anchored, start and end both follow the mouse, so the preview covers a
                // single cell.
                if (!isAnchoredLeftMouse)
                {
                    currentObject.transform.position = mousePosition;
                    endPos = mousePosition;

                    // A nonzero locked start pins startPos to the queue point instead of following
                    // the mouse.
                    if (startPosLocked && lockedStartPos != new Vector2())
                    {
                        startPos = lockedStartPos;
                    }
                    else if (startPosLocked && lockedStartPos == new Vector2())
                    {
                        // A zero lock means no position has been read yet. It is re-read rounded
                        // to integers, and the branch above applies from the next frame on.
                        lockedStartPos = attachedQueue.GetNextBuildableQueuePointPosition().RoundVectorToInt();
                    }
                    else
                    {
                        startPos = mousePosition;
                    }
                }

                // Reset Object to Zero before starting
                alteredStartPos = startPos.GetAlteredPositionForDrag(endPos, true);
                // The two calls differ only in the boolean flag. Their results are offset by half
                // the object grid size to give the corners passed to GetAllPositionsBetween.
                alteredEndPos = startPos.GetAlteredPositionForDrag(endPos, false);

                // Get Array of Grid positions from Start pos to End Pos, based on snapsize and footprintGridSize
                vectorArray = Utils.GetAllPositionsBetween(new Vector2(alteredStartPos.x + plo.objectGridSize.x / 2f, alteredStartPos.y + plo.objectGridSize.y / 2f), new Vector2(alteredEndPos.x - plo.objectGridSize.x / 2f, alteredEndPos.y - plo.objectGridSize.y / 2f));

                // Overall placement color handler
                PlacementController.Instance.SetPlacementColors(plo, cost, ref isLegalPosition, mousePosition, vectorArray, draggerManager, steps, false);

                // Anchor first mouse click and bind it to start pos
                if (Input.GetMouseButtonDown(0) || startPosLocked && lockedStartPos != new Vector2())
                {
                    // Because && binds tighter than ||, the enclosing check passes on any left
                    // click or whenever a nonzero locked start exists. Queue points therefore
                    // anchor on the first frame without a click, even over UI.
                    if (!Utils.IsMouseOverGameObject() || (startPosLocked && lockedStartPos != new Vector2()))
                    {
                        // From now on the drag loop below runs before this frame's yield.
                        isAnchoredLeftMouse = true;
                        
                        if (startPosLocked && lockedStartPos != new Vector2())
                        {
                            startPos = lockedStartPos;
                        }
                        else if (startPosLocked && lockedStartPos == new Vector2())
                        {
                            // Same zero-lock fallback as in the hover branch. On this frame
                            // startPos keeps whatever value it already held.
                            lockedStartPos = attachedQueue.GetNextBuildableQueuePointPosition().RoundVectorToInt();
                        }
                        else
                        {
                            startPos = mousePosition;
                        }

                        // Instantiate Dragger
                        draggerManager = PlacementController.Instance.GetDragger();
                        // Shows the preview sprite for the drag.
                        plo.ToggleSprite(true);
                    }
                    else
                    {
                        // A plain left click over UI abandons the placement entirely.
                        PlacementController.Instance.ResetObject(plo);
                        isAnchoredLeftMouse = false;
                        yield break;
                    }
                }

                // Player right clicked, cancel any actions/ object builds
                if (Input.GetMouseButtonDown(1) && !SelectionController.Instance.CheckRightMouseButtonClicked())
                {
                    // Cancels only when SelectionController does not claim the right click.
                    plo.placementInProgress = false;
                    PlacementController.Instance.DisableDragger();
                    PlacementController.Instance.ResetObject(plo);
                    isAnchoredLeftMouse = false;
                    yield break;
                }

                // Drag Handler
                while (isAnchoredLeftMouse)
                {
                    // Yields first, because GetMouseButtonDown stays true for the whole frame of
                    // the press. Without this, the anchoring click would also count as the
                    // finishing click.
                    yield return null;

                    // Either object can be destroyed while the coroutine is suspended.
                    if (plo == null || currentObject == null)
                    {
                        yield break;
                    }

                    // Player Input handler
                    PlacementController.Instance.CheckPlayerInput(plo);

                    // Calculate mouse pos, find diff steps, and then position the gameobject towards the closest vertice on Y or X
                    mousePosition = (Vector2)Singleton<CameraController>.Instance.GetMousePostionSnapped(plo.snapSize, plo.snapOffset);
                    endPos = mousePosition;
                    currentObject.transform.position = mousePosition;
                    steps = new Vector2(startPos.x - endPos.x, startPos.y - endPos.y);
                    // Only the longer axis is kept, and a tie goes to the vertical branch.
                    // Example: start (0,0), mouse (3,1) gives steps (-3,-1), so endPos becomes
                    // (3,0). With objectGridSize.x 1 and ObjectCost 10, the cost is 10*(3/1+1)=40.
                    if (Math.Abs(steps.x) > Math.Abs(steps.y))
                    {
                        endPos = new Vector2(mousePosition.x, startPos.y);
                        // The +1 counts both end cells, so the cost covers every tile in the
                        // inclusive line.
                        cost = plo.ObjectCost * ((Math.Abs(steps.x) / (plo.objectGridSize.x)) + 1);
                    }
                    else
                    {
                        endPos = new Vector2(startPos.x, mousePosition.y);
                        cost = plo.ObjectCost * ((Math.Abs(steps.y) / (plo.objectGridSize.y)) + 1);
                    }

                    // Reset Object to Zero before starting
                    alteredStartPos = startPos.GetAlteredPositionForDrag(endPos, true);
                    // Recomputed with the axis-locked endPos so the highlighted cells match the
                    // straight line rather than the raw mouse position.
                    alteredEndPos = startPos.GetAlteredPositionForDrag(endPos, false);

                    // Get Array of Grid positions from Start pos to End Pos, based on snapsize and footprintGridSize
                    vectorArray = Utils.GetAllPositionsBetween(new Vector2(alteredStartPos.x + plo.objectGridSize.x / 2f, alteredStartPos.y + plo.objectGridSize.y / 2f), new Vector2(alteredEndPos.x - plo.objectGridSize.x / 2f, alteredEndPos.y - plo.objectGridSize.y / 2f));

                    // Overall placement color handler
                    PlacementController.Instance.SetPlacementColors(plo, cost, ref isLegalPosition, mousePosition, vectorArray, draggerManager, steps, false);


                    // Update Dragger - Handles Line Width and Cost
                    if (draggerManager != null)
                    {
                        // When a dragger exists, the preview and endPos are also pulled onto the
                        // locked axis.
                        if (Math.Abs(steps.x) > Math.Abs(steps.y))
                        {
                            draggerManager.UpdateDragger(mousePosition, new Vector2(steps.x, steps.y), plo.snapOffset, plo.snapSize, plo.objectGridSize, true, startPos);
                            currentObject.transform.position = new Vector3(mousePosition.x, startPos.y, 0);
                            endPos = new Vector2(mousePosition.x, startPos.y);
                        }
                        else
                        {
                            draggerManager.UpdateDragger(mousePosition, new Vector2(steps.x, steps.y), plo.snapOffset, plo.snapSize, plo.objectGridSize, false, startPos);
                            currentObject.transform.position = new Vector3(startPos.x, mousePosition.y, 0);
                            endPos = new Vector2(startPos.x, mousePosition.y);
                        }
                    }

                    // Right Mouse Button to cancel actions and stop dragging and destroy draggers
                    if (Input.GetMouseButtonDown(1) && !SelectionController.Instance.CheckRightMouseButtonClicked())
                    {
                        // For queue points a right click ends the coroutine. Otherwise break
                        // clears the anchor and returns to hovering with the same preview.
                        isAnchoredLeftMouse = false;
                        PlacementController.Instance.DisableDragger();
                        plo.placementInProgress = false;
                        if (startPosLocked)
                        {
                            PlacementController.Instance.ResetObject(plo);
                            yield break;
                        }
                        break;
                    }

                    // Stop Dragging and Cancel Actions
                    if (Input.GetMouseButtonDown(0))
                    {
                        // If Left mouse button was clicked over UI, cancel actions
                        if (Utils.IsMouseOverGameObject())
                        {
                            // Clears the locked start so a later call does not reuse it.
                            isAnchoredLeftMouse = false;
                            lockedStartPos = new Vector2();
                            PlacementController.Instance.DisableDragger();
                            PlacementController.Instance.ResetObject(plo);
                            yield break;
                        }

                        // Cancel any actions if draggerHandler is missing
                        if (draggerManager == null)
                        {
                            // Placement and demolition both need the dragger, so the placement is
                            // reset instead.
                            PlacementController.Instance.ResetObject(plo);
                            yield break;
                        }

                        // If position is illegal or its now a demolishing action, cancel actions
                        if (!PlacementController.Instance.IsHoldingDownControl() && !isLegalPosition)
                        {
                            // isLegalPosition is false here, but isAnchoredLeftMouse stays true.
                            // After the outer loop's yield, the drag resumes from the same start
                            // and the click has no effect.
                            break;
                        }

                        // Marked as in progress for the duration of this build or demolish step.
                        // It is cleared again after the action completes.
                        plo.placementInProgress = true;
                        // Demolition
                        if (PlacementController.Instance.IsHoldingDownControl())
                        {
                            // For a locked queue, demolishing removes the last queue point, frees
                            // the previous point, and moves the start back to the next potential
                            // position.
                            if (startPosLocked)
                            {
                                attachedQueue.DestroyLastQueuePoint();
                                attachedQueue.GetLastQueuePoint().UnoccupyAllInteractionPoints();
                                lockedStartPos = attachedQueue.GetNextPotentialQueuePointPosition();
                                startPos = lockedStartPos;
                            }
                            else
                            {
                                // Demolition ignores legality, so the flag is forced true.
                                isLegalPosition = true;
                                List<PlaceableObject> allObjects = new List<PlaceableObject>();
                                endPos = mousePosition;
                                // The loops walk from startPos toward the end in grid steps,
                                // including both ends. Example: start x=5, mouse x=2, grid 1 gives
                                // steps.x=3, so i=0..3 visits x=5,4,3,2. With start 2 and mouse 5,
                                // i runs 0 to -3 and visits x=2..5.
                                if (Math.Abs(steps.x) > Math.Abs(steps.y))
                                {
                                    if (steps.x > 0)
                                    {
                                        for (float i = 0; i < steps.x + plo.objectGridSize.x; i += plo.objectGridSize.x)
                                        {
                                            PlacementController.Instance.GetRemovableObjects(plo, new Vector2((startPos.x - i), startPos.y), allObjects);
                                        }
                                    }
                                    else
                                    {
                                        for (float i = 0; i > steps.x - plo.objectGridSize.x; i -= plo.objectGridSize.x)
                                        {
                                            PlacementController.Instance.GetRemovableObjects(plo, new Vector2((startPos.x - i), startPos.y), allObjects);
                                        }
                                    }
                                    endPos = new Vector2(mousePosition.x, startPos.y);
                                }
                                else
                                {
                                    // The vertical loops also step by objectGridSize.x.
                                    if (steps.y > 0)
                                    {
                                        for (float i = 0; i < steps.y + plo.objectGridSize.x; i += plo.objectGridSize.x)
                                        {
                                            PlacementController.Instance.GetRemovableObjects(plo, new Vector2(startPos.x, (startPos.y - i)), allObjects);
                                        }
                                    }
                                    else
                                    {
                                        for (float i = 0; i > steps.y - (plo.objectGridSize.x); i -= plo.objectGridSize.x)
                                        {
                                            PlacementController.Instance.GetRemovableObjects(plo, new Vector2(startPos.x, (startPos.y - i)), allObjects);
                                        }
                                    }
                                    endPos = new Vector2(startPos.x, mousePosition.y);
                                }
                                // Every object collected along the line is demolished in one call.
                                DemolitionController.Instance.DemolishListOfObjects(allObjects, true);
                            }

                        }
                        // Placement
                        else
                        {
                            // The rotation follows the drag direction: 180 when the end lies left,
                            // 0 when right, 270 when below, 90 when above.
                            if (Math.Abs(steps.x) > Math.Abs(steps.y))
                            {
                                if (steps.x > 0)
                                {
                                    for (float i = 0; i < steps.x + plo.objectGridSize.x; i += plo.objectGridSize.x)
                                    {
                                        PlacementController.Instance.InstantiateTiles(plo, new Vector2((startPos.x - i), startPos.y), 180f);
                                    }
                                }
                                else
                                {
                                    for (float i = 0; i > (steps.x - plo.objectGridSize.x); i -= plo.objectGridSize.x)
                                    {
                                        PlacementController.Instance.InstantiateTiles(plo, new Vector2((startPos.x - i), startPos.y), 0f);
                                    }
                                }
                                endPos = new Vector2(mousePosition.x, startPos.y);
                                currentObject.transform.position = new Vector3(mousePosition.x, startPos.y);
                                var price =
                                    Singleton<BuildingController>.Instance.GetNearestObject<PlaceableObject>(
                                        currentObject.transform.position);
                                // Charges the whole line's cost once, using the transform of the
                                // PlaceableObject nearest to the end of the line.
                                EconomyController.Instance.PayForConstruction(cost, price.transform);
                            }
                            else
                            {
                                if (steps.y > 0)
                                {
                                    for (float i = 0; i < steps.y + plo.objectGridSize.x; i += plo.objectGridSize.x)
                                    {
                                        PlacementController.Instance.InstantiateTiles(plo, new Vector2(startPos.x, (startPos.y - i)), 270f);
                                    }
                                }
                                else
                                {
                                    for (float i = 0; i > steps.y - plo.objectGridSize.x; i -= plo.objectGridSize.x)
                                    {
                                        // A single-cell case: with grid size 1 and no movement,
                                        // steps is (0,0). The tie falls to the vertical branch,
                                        // steps.y-1 equals -1, and the tile keeps the template's
                                        // own z rotation instead of 90.
                                        if (steps.y - plo.objectGridSize.x == -1)
                                        {
                                            PlacementController.Instance.InstantiateTiles(plo, new Vector2(startPos.x, (startPos.y - i)), plo.transform.eulerAngles.z);
                                        }
                                        else
                                        {
                                            PlacementController.Instance.InstantiateTiles(plo, new Vector2(startPos.x, (startPos.y - i)), 90f);
                                        }
                                    }
                                }
                                endPos = new Vector2(startPos.x, mousePosition.y);
                                currentObject.transform.position = new Vector3(startPos.x, mousePosition.y);
                                var price =
                                    Singleton<BuildingController>.Instance.GetNearestObject<PlaceableObject>(
                                        currentObject.transform.position);
                                EconomyController.Instance.PayForConstruction(cost, price.transform);
                            }

                            // Waits one frame after instantiation before playing audio and
                            // refreshing neighbours.
                            yield return null;

                            AudioController.Instance.PlayAudioClip(Singleton<DataPlaceholderAudio>.Instance.placeObjectAudioClip, Enums.AudioOrigin.BuildingSimulation, 1f);


                            // plo.snapSize / 2 counters the pivot offset of the line drag
                            var startPosGrid = new Vector2(alteredStartPos.x + plo.snapSize / 2, alteredStartPos.y + plo.snapSize / 2);
                            // The half-snap offsets move the two altered corners inward so the
                            // update range spans exactly the dragged cells.
                            var endPosGrid = new Vector2(alteredEndPos.x - plo.snapSize / 2, alteredEndPos.y - plo.snapSize / 2);

                            // Only builders of the matching type inside the start-to-end range are
                            // refreshed: terminal walls for walls, fences for fences, and taxiway
                            // nodes for taxiway models.
                            if (plo is PlaceableStructure)
                            {
                                if (plo is PlaceableWall)
                                {
                                    Singleton<BuildingController>.Instance
                                        .UpdateBuildersByTypeAndPos<GenericBuilder, PlaceableStructure>(
                                            Singleton<BuildingController>.Instance.GetListOfSpecificStructureType(Enums.StructureType.TerminalWall),
                                            startPosGrid, endPosGrid, plo.snapSize);
                                }
                                else if ((plo as PlaceableStructure).structureType == Enums.StructureType.Fence)
                                {
                                    Singleton<BuildingController>.Instance
                                        .UpdateBuildersByTypeAndPos<GenericBuilder, PlaceableStructure>(
                                            Singleton<BuildingController>.Instance.GetListOfSpecificStructureType(Enums.StructureType.Fence),
                                            startPosGrid, endPosGrid, plo.snapSize);
                                }
                                else if (plo is TaxiwayNodeModel)
                                {
                                    // The taxiway system is recomputed before the taxiway builders
                                    // so the builders see the new nodes.
                                    TaxiwayController.Instance.UpdateAllTaxiways();
                                    Singleton<BuildingController>.Instance
                                        .UpdateBuildersByTypeAndPos<TaxiwayCenterBuilder, PlaceableStructure>(
                                            Singleton<BuildingController>.Instance.GetListOfSpecificStructureType(Enums.StructureType.TaxiwayNode),
                                            startPosGrid, endPosGrid, plo.snapSize);
                                }
                            }
                            else if (plo is ConveyorBeltModel)
                            {
                                // Belt nodes are refreshed first, then the belt builders within
                                // the dragged range.
                                Singleton<ConveyorBeltSystemController>.Instance.UpdateAllConveyorBeltNodes();
                                // Update all conveyor Belt neighbours
                                Singleton<BuildingController>.Instance.UpdateBuildersByTypeAndPos<ConveyorBeltBuilder, PlaceableItem>(
                                    Singleton<BuildingController>.Instance.GetListOfSpecificItemType<PlaceableItem>(Enums.ItemType.ConveyorBelt),
                                    startPosGrid, endPosGrid, plo.snapSize);
                            }

                            // Reset starting position after building
                            lockedStartPos = new Vector2();
                        }
                        // Both demolition and placement end here. The drag stops and the outer
                        // loop resumes hovering. For queue points, the cleared or moved
                        // lockedStartPos decides the next start.
                        isAnchoredLeftMouse = false;
                        PlacementController.Instance.DisableDragger();
                        plo.placementInProgress = false;
                        plo.ToggleSprite(true);
                    }
                }
                // One frame per outer pass, which also lets the un-anchored hover update once per
                // frame.
                yield return null;
            }
        }
    }
}
