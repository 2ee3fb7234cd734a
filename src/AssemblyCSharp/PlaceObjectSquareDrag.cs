/*
 * Runs one drag-to-fill placement as a coroutine over two nested loops. The outer loop moves the
 * preview with the snapped mouse until a left click outside the UI fixes the start corner. The
 * inner loop then follows the end corner each frame, recomputing the covered positions, cost and
 * overlay colours through PlacementController. A second left click either demolishes everything in
 * the rectangle when control is held, or builds it. Building scales a single object to the
 * rectangle for rooms and lays one tile per snap step for everything else, then pays and refreshes
 * roads, taxiways, the passenger grid, zones and floors. Right clicks cancel, and clicks over the
 * UI end the coroutine; listToDestroy is shared with DeleteRoomCallback, which runs after the
 * room-deletion question is answered.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PlacementStrategies
{
    /// <summary>
    /// Multiple building placement in square shape. 
    /// </summary>
    public class PlaceObjectSquareDrag : IPlaceableObjectStrategy
    {
        /// <summary>
        /// Corners of the drag in snapped world coordinates; while not anchored both equal the
        /// mouse position.
        /// </summary>
        Vector2 startPos;
        Vector2 endPos;

        /// <summary>
        /// Static, so it is shared across all instances and rewritten every frame with the
        /// positions the rectangle covers.
        /// </summary>
        public static Vector3[] vectorArray;

        /// <summary>
        /// Filled by the demolition pass and kept until DemolishListOfObjects runs, either at once
        /// or later from DeleteRoomCallback, so it must not be cleared in between.
        /// </summary>
        List<PlaceableObject> listToDestroy = new List<PlaceableObject>();

        /// <summary>
        /// Corners returned by Utils.GetAlteredPositionForDrag; the tile loops step from
        /// alteredStartPos by subtracting toward alteredEndPos, so they cover cells only when
        /// alteredStartPos holds the larger coordinates.
        /// </summary>
        Vector2 alteredStartPos;
        Vector2 alteredEndPos;

        Color defaultPanelColor = DataPlaceholderColors.Instance.defaultPanelColor;
        Color overlayGreen = DataPlaceholderColors.Instance.isLegalOverlayColor;
        Color overlayRed = DataPlaceholderColors.Instance.notLegalOverlayColor;
        Color demolishColor = Color.yellow;

        Color helperTextColor = Color.white;

        /// <summary>
        /// repeatPlacementAction is called only after a room is placed.
        /// </summary>
        public IEnumerator PlaceObject(GameObject currentObject, PlaceableObject plo, System.Action<GameObject, int> repeatPlacementAction)
        {
            // Stays null until the first anchoring click.
            DraggerManager draggerManager = null;

            Vector2 mousePosition = CameraController.Instance.GetMousePostionSnapped(plo.snapSize, plo.snapOffset);

            Vector2 steps = Vector2.zero;
            bool isLegalPosition = false;
            bool isAnchoredLeftMouse = false;
            float cost = 0f;

            PlacementController.Instance.DisableDragger();
            // Outer part of method. Before holding left mouse button. 
            while (!plo.isPlaced)
            {
                PlacementController.Instance.CheckPlayerInput(plo);

                // Unity's null check is also true for a destroyed object, so a preview removed by
                // CheckPlayerInput ends the coroutine.
                if (currentObject == null)
                {
                    yield break;
                }

                cost = plo.ObjectCost;

                mousePosition = CameraController.Instance.GetMousePostionSnapped(plo.snapSize, plo.snapOffset);

                // Computed from the previous frame's corners; before anchoring those are equal, so
                // steps is (0, 0).
                steps = new Vector2(startPos.x - endPos.x, startPos.y - endPos.y);

                if (!isAnchoredLeftMouse)
                {
                    endPos = mousePosition;
                    startPos = mousePosition;
                }
                currentObject.transform.position = mousePosition;

                alteredStartPos = Utils.GetAlteredPositionForDrag(startPos, endPos, true);
                alteredEndPos = Utils.GetAlteredPositionForDrag(startPos, endPos, false);

                // Each corner is moved by half the object's grid size before
                // Utils.GetAllPositionsBetween lists every position in the rectangle for
                // colouring.
                vectorArray = Utils.GetAllPositionsBetween(new Vector2(alteredStartPos.x + (plo.objectGridSize.x / 2f), alteredStartPos.y + (plo.objectGridSize.y / 2f)), new Vector2(alteredEndPos.x - (plo.objectGridSize.x / 2f), alteredEndPos.y - (plo.objectGridSize.y / 2f)));

                PlacementController.Instance.SetPlacementColors(plo, cost, ref isLegalPosition, mousePosition, vectorArray, draggerManager, steps, true);

                // GetMouseButtonDown is true only in the frame of the press, so this click anchors
                // and cannot also count as the placing click.
                if (Input.GetMouseButtonDown(0) && !isAnchoredLeftMouse)
                {
                    if (!Utils.IsMouseOverGameObject())
                    {
                        startPos = mousePosition;
                        isAnchoredLeftMouse = true;
                        draggerManager = PlacementController.Instance.GetDragger();
                    }
                    else
                    {
                        PlacementController.Instance.ResetObject(plo);
                        isAnchoredLeftMouse = false;
                        // This ends functionality. 
                        yield break;
                    }
                }

                // A right click before anchoring resets the object and ends placement.
                if (Input.GetMouseButtonDown(1))
                {
                    plo.placementInProgress = false;
                    PlacementController.Instance.DisableDragger();
                    PlacementController.Instance.ResetObject(plo);
                    isAnchoredLeftMouse = false;
                    yield break;
                }

                // Inner part of method. Left mouse button is held. 
                while (isAnchoredLeftMouse)
                {
                    // Yields before reading input, so the anchoring click's frame has passed
                    // before the next GetMouseButtonDown check.
                    yield return null;

                    if (plo == null || currentObject == null)
                    {
                        // This ends functionality. 
                        yield break;
                    }

                    PlacementController.Instance.CheckPlayerInput(plo);

                    mousePosition = CameraController.Instance.GetMousePostionSnapped(plo.snapSize, plo.snapOffset);

                    endPos = mousePosition;

                    steps = new Vector2(startPos.x - endPos.x, startPos.y - endPos.y);

                    currentObject.transform.position = mousePosition;
                    alteredStartPos = Utils.GetAlteredPositionForDrag(startPos, endPos, true);
                    alteredEndPos = Utils.GetAlteredPositionForDrag(startPos, endPos, false);

                    vectorArray = Utils.GetAllPositionsBetween(new Vector2(alteredStartPos.x + (plo.objectGridSize.x / 2f), alteredStartPos.y + (plo.objectGridSize.y / 2f)), new Vector2(alteredEndPos.x - (plo.objectGridSize.x / 2f), alteredEndPos.y - (plo.objectGridSize.y / 2f)));

                    // Cost grows with the cell count: ObjectCost 10, steps (4, 2) and grid size
                    // (2, 2) give 10 * (2 + 1) * (1 + 1) = 60.
                    cost = plo.ObjectCost * (Mathf.Abs(steps.x) / (plo.objectGridSize.x) + 1) * (Mathf.Abs(steps.y) / (plo.objectGridSize.y) + 1);

                    PlacementController.Instance.SetPlacementColors(plo, cost, ref isLegalPosition, mousePosition, vectorArray, draggerManager, steps, true);

                    // Cancel .
                    if (Input.GetMouseButtonDown(1))
                    {
                        isAnchoredLeftMouse = false;
                        PlacementController.Instance.DisableDragger();
                        plo.placementInProgress = false;
                        break;
                    }

                    // If mouse has been pressed down again, place and break out of loop.
                    if (Input.GetMouseButtonDown(0))
                    {
                        // Trying to place over UI. 
                        if (Utils.IsMouseOverGameObject())
                        {
                            isAnchoredLeftMouse = false;
                            PlacementController.Instance.ResetObject(plo);
                            PlacementController.Instance.DisableDragger();
                            // This ends functionality. 
                            yield break;
                        }

                        if (draggerManager == null)
                        {
                            PlacementController.Instance.ResetObject(plo);
                            // This ends functionality. 
                            yield break;
                        }

                        // Not a legal position and not demolishing.
                        if (!PlacementController.Instance.IsHoldingDownControl() && !isLegalPosition)
                        {
                            break;
                        }

                        plo.placementInProgress = true;

                        // Corners moved by half a snap step; these drive the grid, road and zone
                        // updates below.
                        Vector2 startPosGrid = new Vector2(alteredStartPos.x + plo.snapSize / 2f, alteredStartPos.y + plo.snapSize / 2f);
                        Vector2 endPosGrid = new Vector2(alteredEndPos.x - plo.snapSize / 2f, alteredEndPos.y - plo.snapSize / 2f);

                        // Recomputed from the altered corners for the loops; with snapSize 2 and
                        // steps.x 4, i runs 0, 2, 4, giving three columns.
                        steps = new Vector2(alteredStartPos.x - alteredEndPos.x, alteredStartPos.y - alteredEndPos.y);

                        endPos = mousePosition;

                        if (PlacementController.Instance.IsHoldingDownControl())
                        {
                            isLegalPosition = true;
                        }

                        // Control held means demolish: every snap cell in the rectangle is queried
                        // and its removable objects are gathered into listToDestroy.
                        if (PlacementController.Instance.IsHoldingDownControl())
                        {
                            listToDestroy.Clear();
                            for (float i = 0; i < steps.x + plo.snapSize; i += plo.snapSize)
                            {
                                for (float j = 0; j < steps.y + plo.snapSize; j += plo.snapSize)
                                {
                                    PlacementController.Instance.GetRemovableObjects(plo, new Vector2(alteredStartPos.x - i, alteredStartPos.y - j), listToDestroy);
                                }
                            }
                            // Rooms ask for confirmation first; the collected list then waits for
                            // DeleteRoomCallback.
                            if (plo is PlaceableRoom && listToDestroy.Count > 0)
                            {
                                DialogPanel.Instance.ShowQuestionPanel(DeleteRoomCallback, "Do you want to delete this " + Utils.ConvertEnumStringToReadableString(((plo as PlaceableRoom).roomType).ToString()) + ".", true);
                            }
                            else
                            {
                                DemolitionController.Instance.DemolishListOfObjects(listToDestroy, true);
                            }
                        }
                        else
                        {
                            if (plo is PlaceableRoom)
                            {
                                PlaceableRoom p = (plo as PlaceableRoom);
                                // A staff room also gets a SpecificZone tiled over the same cells
                                // as the room.
                                if (p.roomType == Enums.RoomType.StaffRoom)
                                {
                                    SpecificZone zone = GameObject.Instantiate(BuildingController.Instance.specificZone).GetComponent<SpecificZone>();
                                    zone.specificZoneType = Enums.SpecificZoneType.StaffZone;
                                    for (float i = 0; i < steps.x + plo.snapSize; i += plo.snapSize)
                                    {
                                        for (float j = 0; j < steps.y + plo.snapSize; j += plo.snapSize)
                                        {
                                            PlacementController.Instance.InstantiateTiles(zone, new Vector2(alteredStartPos.x - i, alteredStartPos.y - j), 0f);
                                        }
                                    }
                                }

                                // Rooms become one object centred on the raw drag: start (10, 4)
                                // and end (4, 0) give steps (6, 4) and centre (7, 2); with
                                // snapSize 2 the scale is (4, 3).
                                steps = new Vector2(startPos.x - endPos.x, startPos.y - endPos.y);

                                currentObject.transform.position = new Vector3(endPos.x + (steps.x / 2f), endPos.y + (steps.y / 2f), 0f);

                                float x = (Mathf.Abs(steps.x) / (plo.snapSize) + 1);
                                float y = (Mathf.Abs(steps.y) / (plo.snapSize) + 1);

                                currentObject.transform.localScale = new Vector3(x, y, 1);

                                p.roomSize = new Vector3(x, y, 1);
                                p.SetDefaultRoomProperties(startPos, endPos, p.roomType);

                                plo.ChangeToPlaced(true);

                                if (currentObject != null)
                                {
                                    // Receives the object from DetermineResetGameObject and the
                                    // placed object's z angle cut to an int.
                                    repeatPlacementAction(PlacementController.Instance.DetermineResetGameObject(plo), (int)currentObject.transform.eulerAngles.z);
                                }
                            }
                            else
                            {
                                // Utils.CheckCounter decides from counter and the limit of 200
                                // when to yield a frame, spreading large drags across frames.
                                int counter = 0;
                                int tilesBeforeWait = 200;

                                for (float i = 0; i < steps.x + plo.snapSize; i += plo.snapSize)
                                {
                                    for (float j = 0; j < steps.y + plo.snapSize; j += plo.snapSize)
                                    {
                                        PlacementController.Instance.InstantiateTiles(plo, new Vector2(alteredStartPos.x - i, alteredStartPos.y - j), 0f);
                                        if (Utils.CheckCounter(ref counter, tilesBeforeWait))
                                        {
                                            yield return null;
                                        }
                                    }
                                }
                                if (plo is PlaceableStructure && (plo as PlaceableStructure).structureType == Enums.StructureType.TerminalFoundation)
                                {
                                    PlacementController.Instance.CheckForWalls();
                                }

                            }

                            // The charge is tied to the placed object nearest the preview's
                            // position.
                            PlaceableObject ploTmp = Singleton<BuildingController>.Instance.GetNearestObject<PlaceableObject>(currentObject.transform.position);
                            EconomyController.Instance.PayForConstruction(cost, ploTmp.transform);

                            yield return null;

                            if (plo is PlaceableRoad)
                            {
                                TrafficController.Instance.UpdateRoadNodesBetween(startPosGrid, endPosGrid);
                                BuildingController.Instance.UpdateBuildersByTypeAndPos<RoadBuilder, PlaceableStructure>(BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.Road), startPosGrid, endPosGrid, plo.snapSize);
                            }

                            if (plo is TaxiwayModel)
                            {
                                TaxiwayController.Instance.UpdateAllTaxiwayBuilders();
                                TaxiwayController.Instance.UpdateAllTaxiways();
                                BuildingController.Instance.UpdateBuilderByType<TaxiwayCenterBuilder, PlaceableStructure>(BuildingController.Instance.GetListOfSpecificStructureType(Enums.StructureType.TaxiwayNode));
                            }

                            AudioController.Instance.PlayAudioClip(DataPlaceholderAudio.Instance.placeObjectAudioClip, Enums.AudioOrigin.BuildingSimulation, 1f);
                        }

                        // These updates sit outside the build branch, so they run after a
                        // demolition as well as after a build.
                        if (plo.affectsPassengerGrid)
                        {
                            GridController.Instance.UpdateGrid(startPosGrid, endPosGrid);
                            GridController.Instance.UpdateItemZoneTypesBetweenPos(startPosGrid, endPosGrid);
                            GridController.Instance.UpdateRoomsBetweenPos(startPosGrid, endPosGrid);
                        }

                        if (plo is GenericZone)
                        {
                            GridController.Instance.UpdateZoneArea(Utils.GetAllPositionsBetween(startPosGrid, endPosGrid));
                        }

                        if (plo is PlaceableTerminal || plo is PlaceableFloor)
                        {
                            Vector3[] pos = Utils.GetAllPositionsBetween(startPosGrid, endPosGrid);
                            Singleton<BuildingController>.Instance.MergeFloors(pos);
                        }

                        // Clearing the flags ends the inner loop; the outer loop then keeps
                        // running until plo.isPlaced is true or a yield break.
                        plo.placementInProgress = false;

                        // Reset buildmode flag.
                        PlacementController.Instance.performedBuild = false;
                        // Reset and disable dragger.
                        PlacementController.Instance.DisableDragger();
                        // Finish the iteration. 
                        isAnchoredLeftMouse = false;
                    }

                }
                yield return null;
            }
        }

        /// <summary>
        /// Both panels close whatever the answer, and only a yes demolishes the objects gathered by
        /// the last control-click.
        /// </summary>
        private void DeleteRoomCallback(bool callback)
        {
            DialogPanel.Instance.HidePanel();
            ObjectPanelUI.Instance.HidePanel();

            if (callback)
            {
                DemolitionController.Instance.DemolishListOfObjects(listToDestroy, true);
            }
        }
    }
}
