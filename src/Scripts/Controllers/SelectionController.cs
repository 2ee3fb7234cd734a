/*
 * Turns mouse clicks in the game world into selections and runs the drag-to-demolish mode.
 * Clickable objects register in a shared list. On each click that list is sorted into type
 * buckets, so on left click people are tested before assets, vehicles, aircraft and placeables,
 * and each candidate's hitboxes are tested against the mouse world position. The Select* helpers
 * only fill a set of fields (transform, size, layer, colour, shape), which the caller then passes
 * to SelectionCanvas in one call, so they must run before that call. While demolition is active,
 * the per-frame loop hands control to a demolition coroutine and waits for it to finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SelectionController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently awakened instance; other code reaches the controller
    /// through it.
    /// </summary>
    public static SelectionController Instance;
    private Vector2 mousePosition;

    [HideInInspector]
    public GameObject selectedObject;
    [HideInInspector]
    public PlaceableObject previousHoverObject;
    /// <summary>
    /// Every registered clickable object, kept through AddClickableObjectToList and
    /// RemoveClickableObjectFromList and re-sorted into buckets on each click.
    /// </summary>
    private List<IGameWorldClickHandler> allClickableObjects;
    /// <summary>
    /// Six priority buckets refilled from allClickableObjects on each click, with lower indices
    /// tested first. Left click fills indices 0 to 4 by type; right click fills 1 for objects with
    /// options and 2 for objects that are only colourable.
    /// </summary>
    private List<List<IGameWorldClickHandler>> allClickableObjectsSorted;
    /// <summary>
    /// Scratch slots shared by the click loops and the sort methods; they hold whatever object was
    /// examined last.
    /// </summary>
    private IGameWorldClickHandler tempClickableObject;
    private GameWorldClickData tempGameWorldClickData;

    /// <summary>
    /// Result of the last SelectClickableObject call during a left-click scan; true stops the scan
    /// and shows the selection canvas.
    /// </summary>
    private bool panelLoaded;
    private Action<PlaceableRoom> loadPanelCallback;

    /// <summary>
    /// Selection-canvas parameters written by the Select* helpers and read together in the
    /// SetSelectionCanvas call that follows them.
    /// </summary>
    private Transform selectedTransformToFollow;
    private Vector2 selectionImageCanvasSize;
    private Color selectionImageColor;
    private bool shouldFollow;
    private string selectedLayerName;
    private int selectedLayerOrder;
    private bool roomSelected;
    private Enums.SelectionImage selectionImageType;
    private PlaceableObject currentPlo;
    /// <summary>
    /// Drag anchor and current end in snapped world space during demolition; the altered versions
    /// and vectorArray hold the adjusted corners and every grid position between them.
    /// </summary>
    private Vector2 startPos;
    private Vector2 endPos;
    private Vector3[] vectorArray;
    private Vector2 alteredStartPos;
    private Vector2 alteredEndPos;



    /// <summary>
    /// Creates the lists before any object can register. The six inner lists must exist because the
    /// sort methods index into them directly.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        allClickableObjects = new List<IGameWorldClickHandler>();
        allClickableObjectsSorted = new List<List<IGameWorldClickHandler>>();

        for (int i = 0; i < 6; i++)
        {
            allClickableObjectsSorted.Add(new List<IGameWorldClickHandler>());
        }
    }


    /// <summary>
    /// Starts the per-frame selection loop; each call starts another independent loop, so calling
    /// it twice would run two loops.
    /// </summary>
    public void InitializeSelectionController()
    {
        StartCoroutine(SelectionLoop());
    }

    /// <summary>
    /// Runs once per frame for the controller's lifetime. While demolition is active it does no
    /// selection and waits for CheckForDemolition to end.
    /// </summary>
    IEnumerator SelectionLoop()
    {
        while (true)
        {


            mousePosition = Singleton<CameraController>.Instance.GetWorldPositionOnPlane(Input.mousePosition, 0);

            if (!DemolitionController.Instance.demolitionActive)
            {
                // Left click is handled before right click, so in a frame with both pressed the
                // right-click handler can hide panels the left click just opened.
                CheckInspectionButtonClicked();
                CheckLeftMouseButtonClicked();
                CheckRightMouseButtonClicked();


            }
            else
            {

                // Selection is suspended here until the demolition coroutine yield-breaks; the
                // per-frame yield below then resumes normal selection.
                yield return StartCoroutine(CheckForDemolition());

            }
            yield return null;
        }
    }



    /// <summary>
    /// Left-click selection. Ignores clicks over UI or during a build or connection attempt, hides
    /// all panels and sorts the clickable objects into buckets. It then walks the buckets in
    /// priority order and selects an object whose hitbox contains the mouse.
    /// </summary>
    void CheckLeftMouseButtonClicked()
    {
        // With showUI false, left clicks select nothing.
        if (Input.GetMouseButtonDown(0) && Singleton<GameController>.Instance.showUI)
        {
            //if mouse clicked and pointer not over anything
            if (!Utils.IsMouseOverGameObject() && !ObjectPlacementController.hasAttemptedBuild && !Singleton<ConnectionLineHandler>.Instance.ConnectionAttempted)
            {
                // Panels close on any qualifying world click, even when nothing is hit, so
                // clicking empty ground clears the current panel.
                UIController.Instance.HideAllPanels();


                // Reset to the default colour because SelectRoom replaces it with the room's own
                // colour.
                selectionImageColor = Singleton<DataPlaceholderColors>.Instance.selectionCanvasColor;
                panelLoaded = false;
                mousePosition = Singleton<CameraController>.Instance.GetWorldPositionOnPlane(Input.mousePosition, 0);
                //sorting things found on mouse click
                SortClickableObjects();

                //clickable objects are sorted, check if we have placeable to check


                if (!PlacementController.Instance.performedBuild)
                {
                    // Reached only when performedBuild is false; otherwise the click just hides
                    // panels. Buckets are scanned in index order, so a person standing on a placed
                    // room is tested before the room.
                    for (int i = 0; i < allClickableObjectsSorted.Count; i++)
                    {
                        for (int j = 0; j < allClickableObjectsSorted[i].Count; j++)
                        {
                            tempClickableObject = allClickableObjectsSorted[i][j];
                            // Null entries, objects whose GameObject no longer exists, and objects
                            // without click data are skipped but not removed from the registry.
                            if (tempClickableObject == null) { continue; }

                            //if the game object doesn't exist, continue, or if the game world data is missing
                            if (!tempClickableObject.DoesGameObjectExist()) { continue; }
                            tempGameWorldClickData = tempClickableObject.GetGameWorldClickData();
                            if (tempGameWorldClickData == null) { continue; }

                            //if its a PLO, check to make sure its built and its not being deconstructed
                            if (tempClickableObject is PlaceableObject)
                            {
                                // Placeables that are not built yet or are being deconstructed
                                // cannot be selected, so the click falls through to the next
                                // candidate.
                                if (!(tempClickableObject as PlaceableObject).isBuilt || (tempClickableObject as PlaceableObject).deconstructionInProgress)
                                {
                                    continue;
                                }
                            }




                            if (tempGameWorldClickData.hitboxes != null)
                            {
                                for (int k = 0; k < tempGameWorldClickData.hitboxes.Length; k++)
                                {
                                    // A hit on any one hitbox is enough; each hitbox is tested
                                    // with the object's worldPosition as the reference point.
                                    if (Utils.IsPositionWithinArea(tempGameWorldClickData.worldPosition, tempGameWorldClickData.hitboxes[k], mousePosition))
                                    {
                                        //if clickable object panel is loaded, then stop looking for clickable objects
                                        panelLoaded = SelectClickableObject(tempClickableObject);
                                        // Leaves only the hitbox loop; the scan of the current
                                        // bucket continues with the next object.
                                        break;
                                    }
                                }
                            }
                        }

                        //if we have loaded the panel stop looking through any other objects to select
                        if (panelLoaded)
                        {
                            // The canvas is drawn from the fields the Select* helper just filled.
                            // If panelLoaded is false, for example when a vehicle, item or
                            // structure panel did not load, the scan moves on to lower-priority
                            // buckets.
                            SelectionCanvas.Instance.SetSelectionCanvas(selectedTransformToFollow, selectionImageCanvasSize, shouldFollow, selectedLayerName, selectedLayerOrder, selectionImageColor, selectionImageType);

                            break;
                        }
                    }
                }
            }
            else
            {
                //if nothing was selected (in the case of wall placement) hide the connection stub if the user just clicks on nothing
                if (!Singleton<ConnectionLineHandler>.Instance.IsEnabled)
                {
                    // Reached when the click is over UI or a build or connection attempt is
                    // active; a pending connection attempt is dropped unless the connection line
                    // handler is enabled.
                    Singleton<ConnectionLineHandler>.Instance.ResetConnectionAttempt();
                }
            }
        }
    }


    /// <summary>
    /// Right-click handling, where only placeables with options or a colour are candidates. A hit
    /// selects the object without loading its info panel, shows the selection canvas, and opens the
    /// option panel, the colour picker, or both. Returns whether anything was hit.
    /// </summary>
    public bool CheckRightMouseButtonClicked()
    {
        bool rightClickSelected = false;

        if (Input.GetMouseButtonDown(1) && Singleton<GameController>.Instance.showUI && !Utils.IsMouseOverGameObject())
        {
            //if right click and has selected build, reset the selection
            if ((!ObjectPlacementController.hasAttemptedBuild && !PlaceablePanelUI.Instance.isPanelOpen) || (!ObjectPlacementController.hasAttemptedBuild && PlaceablePanelUI.Instance.isPanelOpen))
            {
                UIController.Instance.HideAllPanels();
            }


            selectionImageColor = Singleton<DataPlaceholderColors>.Instance.selectionCanvasColor;
            panelLoaded = false;
            mousePosition = Singleton<CameraController>.Instance.GetWorldPositionOnPlane(Input.mousePosition, 0);
            //sorting things found on mouse click
            SortRightClickableObjects();

            // Only buckets 1 and 2 are filled here, so objects with options are tested before
            // objects that are only colourable. The casts below always yield a PlaceableObject
            // because only placeables are bucketed.
            for (int i = 0; i < allClickableObjectsSorted.Count; i++)
            {
                for (int j = 0; j < allClickableObjectsSorted[i].Count; j++)
                {
                    tempClickableObject = allClickableObjectsSorted[i][j];
                    tempGameWorldClickData = tempClickableObject.GetGameWorldClickData();

                    // Objects being deconstructed are skipped, even if they have options.
                    if ((tempClickableObject as PlaceableObject).deconstructionInProgress)
                    {
                        continue;
                    }
                    for (int k = 0; k < tempGameWorldClickData.hitboxes.Length; k++)
                    {
                        if (Utils.IsPositionWithinArea(tempGameWorldClickData.worldPosition, tempGameWorldClickData.hitboxes[k], mousePosition))
                        {
                            // Passing false keeps the info panel closed; only the selection fields
                            // are filled for the canvas calls below.
                            SelectClickableObject(tempClickableObject, false);

                            if ((tempClickableObject as PlaceableObject).HasOptions())
                            {
                                SelectionCanvas.Instance.SetSelectionCanvas(selectedTransformToFollow, selectionImageCanvasSize, shouldFollow, selectedLayerName, selectedLayerOrder, selectionImageColor, selectionImageType);
                                UIController.Instance.ToggleRightClickOptionPanel(tempClickableObject as PlaceableObject);
                            }

                            // An object with options that is also colourable opens both panels.
                            if ((tempClickableObject as PlaceableObject).isColorable)
                            {
                                SelectionCanvas.Instance.SetSelectionCanvas(selectedTransformToFollow, selectionImageCanvasSize, shouldFollow, selectedLayerName, selectedLayerOrder, selectionImageColor, selectionImageType);
                                UIController.Instance.ToggleColorPickerPanelInWorld(tempClickableObject as PlaceableObject, true);
                            }

                            rightClickSelected = true;
                            // Ends only the hitbox loop; the remaining candidates are still
                            // tested.
                            break;
                        }
                    }
                }
            }
        }

        return rightClickSelected;
    }

    void CheckInspectionButtonClicked()
    {
    }


    /// <summary>
    /// Drag-to-demolish coroutine. When idle it tracks the snapped mouse; a left click outside UI
    /// anchors a rectangle. Each frame while anchored it highlights the demolishable objects inside
    /// the rectangle in red. A second left click demolishes them. Right click or Escape before
    /// anchoring, or a click on UI, leaves demolition through ExitDemolition.
    /// </summary>
    IEnumerator CheckForDemolition()
    {
        DraggerManager draggerManager = null;
        Vector2 steps = Vector2.zero;

        bool isAnchoredLeftClick = false;
        bool containsOccupiedObjects = false;

        // Mouse positions are snapped to the grid node size with no offset.
        float nodeSize = GridController.nodeDiameter;
        Vector2 snapOffset = Vector2.zero;

        // Objects under the drag rectangle in the current frame; it can hold the same object more
        // than once when that object is found at several positions, hence the Distinct calls
        // before hiding overlays.
        List<PlaceableObject> listTmp = new List<PlaceableObject>();

        // The highlight colours are read once, when the coroutine starts.
        Color yellow = Singleton<DataPlaceholderColors>.Instance.objectSelectionCollor;
        Color red = Singleton<DataPlaceholderColors>.Instance.notLegalOverlayColor;


        while (true)
        { 
            mousePosition = Singleton<CameraController>.Instance.GetMousePostionSnapped(nodeSize, snapOffset);
            // Difference between the previous anchor and end; for example, start (2,3) and end
            // (5,1) give steps (-3,2).
            steps = new Vector2(startPos.x - endPos.x, startPos.y - endPos.y);
            // Until anchored, start and end both follow the cursor, so the rectangle collapses to
            // the hovered node.
            if (!isAnchoredLeftClick)
            {
                //if not draggin, the selected 
                endPos = mousePosition;
                startPos = mousePosition;
            }


            if (Input.GetMouseButtonDown(0) && !isAnchoredLeftClick)
            {
                //check if mouse button is clicked and pointer is not over any UI; lock the first position; set the lock to true

                if (!Utils.IsMouseOverGameObject())
                {
                    // The anchor is taken from this frame's snapped position. The dragger is
                    // fetched here; if it is null, a later confirming click leaves the drag
                    // without demolishing.
                    startPos = mousePosition;

                    isAnchoredLeftClick = true;

                    draggerManager = PlacementController.Instance.GetDragger();

                    GameMessagePanelUI.Instance.HidePanel();
                }
                else
                {
                    //disable whatever is disabed and exit
                    HideAllOverlayFromList(listTmp.Distinct().ToList());
                    // Overlays from an earlier drag are cleared before leaving, since listTmp can
                    // still hold highlighted objects.
                    isAnchoredLeftClick = false;

                    ExitDemolition();
                    yield break;
                }
            }


            // Cancelling while idle clears leftover highlights and ends the coroutine, which
            // returns control to SelectionLoop.
            if (Input.GetMouseButtonDown(1) || Input.GetKeyDown(KeyCode.Escape))
            {
                HideAllOverlayFromList(listTmp.Distinct().ToList());

                isAnchoredLeftClick = false;
                ExitDemolition();
                yield break;
            }


            // One iteration per frame while dragging; each iteration recomputes the whole
            // selection from the current rectangle.
            while (isAnchoredLeftClick)
            {
                //disable hover overlay for each object
                HideAllOverlayFromList(listTmp.Distinct().ToList());


                //update the mouse  pos and steps;
                mousePosition = Singleton<CameraController>.Instance.GetMousePostionSnapped(nodeSize, snapOffset);
                endPos = mousePosition;
                steps = new Vector2(startPos.x - endPos.x, startPos.y - endPos.y);


                //get the altered  start and end pos; based on these values get all of the positions between


                alteredStartPos = Utils.GetAlteredPositionForDrag(startPos, endPos, true);
                alteredEndPos = Utils.GetAlteredPositionForDrag(startPos, endPos, false);

                // Corners are moved half a node inward before positions are enumerated: with
                // nodeSize 1, altered corners (0,0) and (3,2) become (0.5,0.5) and (2.5,1.5).
                vectorArray = Utils.GetAllPositionsBetween(new Vector2(alteredStartPos.x + nodeSize / 2, alteredStartPos.y + nodeSize / 2), new Vector2(alteredEndPos.x - nodeSize / 2, alteredEndPos.y - nodeSize / 2));


                // A null dragger only skips the visual; collecting and highlighting objects still
                // happen.
                if (draggerManager != null)
                {
                    draggerManager.SetDraggerSpriteColor(yellow);
                    draggerManager.UpdateDragger(mousePosition, new Vector2(steps.x, steps.y), snapOffset, nodeSize, true);
                }


                //clear out the temp and add each object that is found
                listTmp.Clear();
                // listTmp is cleared only after the previous overlays were hidden above; clearing
                // it first would lose track of objects that left the rectangle and leave them red.
                for (int i = 0; i < vectorArray.Length; i++)
                {
                    //if we are in foundation removal mode only demolish specific objects
                    if (DemolitionController.Instance.foundationDemolisher)
                    {
                        List<PlaceableObject> plos = Singleton<GridController>.Instance.GetListOfAllObjectsFromVector<PlaceableObject>(vectorArray[i]);

                        for (int j = 0; j < plos.Count; j++)
                        {
                            if (plos[j] is PlaceableTerminal || plos[j] is PlaceableWall)
                            {
                                listTmp.Add(plos[j]);
                            }
                        }
                    }
                    else //the object isn't in foundation removal mode and shouldn't remove terminal or walls
                    {
                        List<PlaceableObject> plos = Singleton<GridController>.Instance.GetListOfAllObjectsFromVector<PlaceableObject>(vectorArray[i]);

                        for (int j = 0; j < plos.Count; j++)
                        {
                            if (!(plos[j] is PlaceableTerminal))
                            {
                                listTmp.Add(plos[j]);
                            }
                        }
                    }
                }


                //if any of the plos have occupants; all of the demolition buttons should be disabled
                if (DemolitionController.Instance.ContainsOccupiedObjects(listTmp))
                {
                    // A single occupied object blocks the whole drag: the warning follows the
                    // cursor, no red overlay is applied, and a confirming click is ignored while
                    // the flag is set.
                    GameMessagePanelUI.Instance.ShowTextAtPos("Cannot remove active or occupied objects!", Color.white, true, Singleton<CameraController>.Instance.GetMousePosition(), Singleton<DataPlaceholderColors>.Instance.notLegalOverlayColor);
                    containsOccupiedObjects = true;
                }
                else
                {
                    GameMessagePanelUI.Instance.HidePanel();
                    containsOccupiedObjects = false;

                    //if not occupied, set the overlay color

                    for (int i = 0; i < listTmp.Count; i++)
                    {
                        //set the color of this object to red if it can be demolished
                        if (DemolitionController.Instance.IsRemoveableObject(listTmp[i]) && listTmp[i].CanDemolish())
                        {
                            // Only objects that DemolitionController reports as removable and that
                            // return true from CanDemolish turn red; the others stay in listTmp.
                            listTmp[i].overlay.SetPlacementOverlayColor(red);
                        }
                    }
                }


                // Input is read after this yield, so cancel and confirm are checked in the next
                // frame, while listTmp still reflects the rectangle drawn before it.
                yield return null;

                //if we just exit while we are dragging, turn off the objects that are being hovered on
                if (Input.GetMouseButtonDown(1) || Input.GetKeyDown(KeyCode.Escape))
                {
                    // Cancelling a drag only drops the anchor; demolition mode stays active and
                    // the outer loop goes back to hovering.
                    HideAllOverlayFromList(listTmp.Distinct().ToList());

                    isAnchoredLeftClick = false;
                    PlacementController.Instance.DisableDragger();
                    GameMessagePanelUI.Instance.HidePanel();
                    break;
                }

                //if the mouse button is clicked

                if (Input.GetMouseButtonDown(0) && !containsOccupiedObjects)
                {
                    // Confirming needs a click outside UI; clicking UI while dragging leaves
                    // demolition mode instead.
                    if (!Utils.IsMouseOverGameObject())
                    {
                        //if a drag was not initiated at the same position at the same time, demolish

                        if (draggerManager == null)
                        {
                            // Without a dragger the click only breaks out of this loop; the anchor
                            // stays set, so dragging resumes on the next outer iteration and
                            // nothing is demolished.
                            break;
                        }

                        endPos = mousePosition;
                        steps = new Vector2(alteredStartPos.x - alteredEndPos.x, alteredStartPos.y - alteredEndPos.y);


                        // Receives all of listTmp as collected for the current rectangle.
                        DemolitionController.Instance.DemolishListOfObjects(listTmp, false);
                        PlacementController.Instance.DisableDragger();
                        AudioController.Instance.PlayAudioClip(Singleton<DataPlaceholderAudio>.Instance.placeObjectAudioClip, Enums.AudioOrigin.BuildingSimulation, 1f);
                        // Clearing the anchor ends the inner loop; the outer loop returns to
                        // hovering with demolition mode still on, so several areas can be removed
                        // in a row.
                        isAnchoredLeftClick = false;
                    }
                    else
                    {
                        isAnchoredLeftClick = false;

                        // Clicking UI mid-drag resets foundation mode and the build-attempt flag
                        // through ExitDemolition.
                        ExitDemolition();

                        //exit out the thing and lock ui
                        break;
                    }
                }
            }



            yield return null;
        }
    }

    /// <summary>
    /// Teardown used by the exit paths. It does not touch object overlays, so callers that need
    /// them hidden do that first.
    /// </summary>
    private void ExitDemolition()
    {
        //demolition is done.
        PlacementController.Instance.DisableDragger();
        GameMessagePanelUI.Instance.HidePanel();
        DemolitionController.Instance.ToggleFoundationDemolition(false);
        ObjectPlacementController.hasAttemptedBuild = false;
    }

    /// <summary>
    /// Turns off each object's placement overlay and skips null entries; callers pass a Distinct
    /// copy, so an object listed several times is toggled once.
    /// </summary>
    void HideAllOverlayFromList(List<PlaceableObject> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] == null)
            {
                continue;
            }
            list[i].overlay.TogglePlacementOverlayActivationStatus(false);
        }
    }

    // https://answers.unity.com/questions/1359861/how-do-i-make-object-selection-in-2d-top-down-rpg.html

    void SortClickableObjects()
    {
        // Rebuilds the buckets from scratch on each click: people in 0, assets in 1, vehicles in
        // 2, aircraft in 3, other placeables in 4. The if/else chain puts an object that matches
        // several types into the first matching bucket, and null entries are dropped.
        for (int i = 0; i < allClickableObjectsSorted.Count; i++)
        {
            allClickableObjectsSorted[i].Clear();
        }
        for (int i = 0; i < allClickableObjects.Count; i++)
        {
            tempClickableObject = allClickableObjects[i];
            if (tempClickableObject == null) { continue; }
            if (tempClickableObject is PersonController)
            {
                allClickableObjectsSorted[0].Add(tempClickableObject);
            }
            else if (tempClickableObject is AssetController)
            {
                allClickableObjectsSorted[1].Add(tempClickableObject);
            }
            else if (tempClickableObject is VehicleController)
            {
                allClickableObjectsSorted[2].Add(tempClickableObject);
            }
            else if (tempClickableObject is AircraftController)
            {
                allClickableObjectsSorted[3].Add(tempClickableObject);
            }
            else if (tempClickableObject is PlaceableObject)
            {
                allClickableObjectsSorted[4].Add(tempClickableObject);
            }
        }
    }

    //Sort for right click
    void SortRightClickableObjects()
    {
        // Right-click buckets: placeables with options go to 1, and colourable placeables without
        // options go to 2; every other entry, including non-placeables, is left out.
        for (int i = 0; i < allClickableObjectsSorted.Count; i++)
        {
            allClickableObjectsSorted[i].Clear();
        }

        for (int i = 0; i < allClickableObjects.Count; i++)
        {
            tempClickableObject = allClickableObjects[i];

            if (tempClickableObject is PlaceableObject)
            {
                if ((tempClickableObject as PlaceableObject).HasOptions())
                {
                    allClickableObjectsSorted[1].Add(tempClickableObject);
                }
                else if ((tempClickableObject as PlaceableObject).isColorable)
                {
                    allClickableObjectsSorted[2].Add(tempClickableObject);
                }
            }
        }
    }


    /// <summary>
    /// Dispatches to the Select* helper for the object's type and returns whether the left-click
    /// scan should stop. Vehicles, items and structures return their panel-load result, which is
    /// false when no panel was requested; people, assets, aircraft, rooms and any unmatched type
    /// return true.
    /// </summary>
    bool SelectClickableObject(IGameWorldClickHandler clickableObject, bool shouldLoadPanel = true)
    {
        if (clickableObject is PersonController)
        {
            SelectPerson(clickableObject as PersonController, shouldLoadPanel);
        }
        else if (clickableObject is AssetController)
        {
            SelectAsset(clickableObject as AssetController, shouldLoadPanel);

        }
        else if (clickableObject is VehicleController)
        {
            return SelectVehicle(clickableObject as VehicleController, shouldLoadPanel);

        }
        else if (clickableObject is AircraftController)
        {
            SelectAircraft(clickableObject as AircraftController, shouldLoadPanel);

        }
        else if (clickableObject is PlaceableItem)
        {
            // Items are tested before rooms and structures, so a subclass of an earlier type is
            // handled by the earlier branch.
            return SelectItem(clickableObject as PlaceableItem, shouldLoadPanel);
        }
        else if (clickableObject is PlaceableRoom)
        {
            SelectRoom(clickableObject as PlaceableRoom, shouldLoadPanel);
        }
        else if (clickableObject is PlaceableStructure)
        {
            return SelectStructure(clickableObject as PlaceableStructure, shouldLoadPanel);
        }

        return true;
    }


    /// <summary>
    /// Assets get a following circle below objects. Only transportable assets open a panel; other
    /// assets are selected without one.
    /// </summary>
    void SelectAsset(AssetController asset, bool shouldLoadPanel)
    {
        selectedObject = asset.gameObject;
        selectedTransformToFollow = asset.transform;
        // The first hitbox is used as the selection size, so the asset's click data needs at least
        // one hitbox; people, vehicles and aircraft below do the same.
        selectionImageCanvasSize = asset.GetGameWorldClickData().hitboxes[0];
        shouldFollow = true;
        selectedLayerName = "BelowObjects";
        selectedLayerOrder = -2;
        selectionImageColor = Singleton<DataPlaceholderColors>.Instance.selectionCanvasColor;
        selectionImageType = Enums.SelectionImage.Circle;


        if (shouldLoadPanel)
        {
            if (asset is TransportableAssetController)
            {
                UIController.Instance.assetPanel.LoadPanel(asset as TransportableAssetController);
            }
        }
    }

    /// <summary>
    /// Passengers open the passenger panel with their model; employees and contractors open the
    /// employee panel with the EmployeeModel component on the same GameObject; other people open no
    /// panel.
    /// </summary>
    void SelectPerson(PersonController person, bool shouldLoadPanel)
    {
        selectedObject = person.gameObject;
        selectedTransformToFollow = person.transform;
        selectionImageCanvasSize = person.GetGameWorldClickData().hitboxes[0];
        shouldFollow = true;
        selectedLayerName = "PersonBelow";
        selectedLayerOrder = -10;
        selectionImageColor = Singleton<DataPlaceholderColors>.Instance.selectionCanvasColor;
        selectionImageType = Enums.SelectionImage.Circle;

        if (shouldLoadPanel)
        {
            if (person is PassengerController)
            {
                UIController.Instance.passengerPanel.LoadPanel((person as PassengerController).PassengerModel);
            }
            else if (person is EmployeeController || person is ContractorController)
            {
                UIController.Instance.employeePanel.LoadPanel(person.GetComponent<EmployeeModel>());
            }
        }


    }

    /// <summary>
    /// Aircraft get a following square, and the flight information panel opens whenever a panel is
    /// requested.
    /// </summary>
    void SelectAircraft(AircraftController aircraft, bool shouldLoadPanel)
    {
        selectedObject = aircraft.gameObject;
        selectedTransformToFollow = aircraft.transform;
        selectionImageCanvasSize = aircraft.GetGameWorldClickData().hitboxes[0];
        shouldFollow = true;
        selectedLayerName = "Aircraft";
        selectedLayerOrder = -10;
        selectionImageColor = Singleton<DataPlaceholderColors>.Instance.selectionCanvasColor;
        selectionImageType = Enums.SelectionImage.Square;


        if (shouldLoadPanel)
        {
            FlightInformationDisplayUI.Instance.LoadPanel(aircraft);
        }
    }

    /// <summary>
    /// Returns the object panel's load result; without a panel request it returns false.
    /// </summary>
    bool SelectVehicle(VehicleController vehicle, bool shouldLoadPanel)
    {
        selectedObject = vehicle.gameObject;
        selectedTransformToFollow = vehicle.transform;
        selectionImageCanvasSize = vehicle.GetGameWorldClickData().hitboxes[0];
        shouldFollow = true;
        selectedLayerName = "VehicleBelow";
        selectedLayerOrder = -10;
        selectionImageColor = Singleton<DataPlaceholderColors>.Instance.selectionCanvasColor;
        selectionImageType = Enums.SelectionImage.Square;

        if (shouldLoadPanel)
        {
            return UIController.Instance.objectPanel.LoadPanel(vehicle);
        }
        return false;
    }

    /// <summary>
    /// Also registers the item with PlacementController. Placeables are sized by their grid size
    /// and get a fixed, non-following square on the Zones layer.
    /// </summary>
    bool SelectItem(PlaceableItem item, bool shouldLoadPanel)
    {
        selectedObject = item.gameObject;
        PlacementController.Instance.SetSelectedObject(item);
        selectedTransformToFollow = item.transform;
        selectionImageCanvasSize = item.objectGridSize;
        shouldFollow = false;
        selectedLayerName = "Zones";
        selectedLayerOrder = 10;
        selectionImageColor = Singleton<DataPlaceholderColors>.Instance.selectionCanvasColor;
        selectionImageType = Enums.SelectionImage.Square;

        if (shouldLoadPanel)
        {
            return UIController.Instance.objectPanel.LoadPanel(item);
        }
        return false;

    }

    void SelectRoom(PlaceableRoom room, bool shouldLoadPanel)
    {
        // Runs before currentColor is read below, so the selection colour reflects whatever this
        // call sets.
        room.SetColorAccordingToType(room.roomType);
        selectedObject = room.gameObject;
        selectedTransformToFollow = room.transform;
        selectionImageCanvasSize = room.objectGridSize;
        shouldFollow = false;
        selectedLayerName = "AboveObjects";
        selectedLayerOrder = -1;
        selectionImageColor = room.currentColor;
        selectionImageType = Enums.SelectionImage.Square;

        if (shouldLoadPanel)
        {
            // The room panel's result is not used; SelectClickableObject reports true for rooms in
            // every case.
            UIController.Instance.objectPanel.LoadPanel(room);
        }
    }


    bool SelectStructure(PlaceableStructure structure, bool shouldLoadPanel)
    {
        selectedObject = structure.gameObject;
        // Uses the structure's Transform property rather than the component's transform.
        selectedTransformToFollow = structure.Transform;
        selectionImageCanvasSize = structure.objectGridSize;
        shouldFollow = false;
        selectedLayerName = "BelowStructures";
        selectedLayerOrder = -2;
        selectionImageColor = Singleton<DataPlaceholderColors>.Instance.selectionCanvasColor;
        selectionImageType = Enums.SelectionImage.Square;

        if (shouldLoadPanel)
        {
            return UIController.Instance.objectPanel.LoadPanel(structure);
        }

        return false;
    }


    /// <summary>
    /// Duplicates are allowed in the registry, and List.Remove drops only the first occurrence.
    /// </summary>
    public void AddClickableObjectToList(IGameWorldClickHandler clickableObject)
    {
        allClickableObjects.Add(clickableObject);
    }

    public void RemoveClickableObjectFromList(IGameWorldClickHandler clickableObject)
    {
        allClickableObjects.Remove(clickableObject);
    }

    /// <summary>
    /// Empties the registry; the buckets keep old entries until the next click re-sorts them.
    /// </summary>
    public void ClearClickableObjectsList()
    {
        allClickableObjects.Clear();
    }
}






/// <summary>
/// Click geometry for one object: a reference position and one or more area sizes.
/// SelectionController tests each area against the mouse and uses the first one as the selection
/// image size.
/// </summary>
public class GameWorldClickData
{
    public Vector2 worldPosition;
    public Vector2[] hitboxes;

    public GameWorldClickData(Vector2 worldPosition, Vector2[] hitboxes)
    {

        this.worldPosition = worldPosition;
        this.hitboxes = hitboxes;
    }
}
