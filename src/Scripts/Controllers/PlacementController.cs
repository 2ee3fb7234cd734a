/*
 * Drives object placement on the building grid. It reads rotate and cancel keys for the object
 * being placed, and it creates placed copies of a reference object, pooled or instantiated, or
 * updates a tile already on the grid instead of stacking a duplicate. Positions of newly placed
 * terminal foundations are collected in placedFloorVectorList, and CheckForWalls later rings them
 * with terminal walls and clears the list. It also gathers what a demolish action should remove,
 * and it colours the placement overlay, dragger and message panel by legality and cost.
 * Queue-point placement and reset both read selectedObject as a desk, so SetSelectedObject must
 * run first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlacementController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so other scripts can only reach this controller after that Awake has run.
    /// </summary>
    public static PlacementController Instance;

    public GameObject dragPlaceholder;

    /// <summary>
    /// Filled by InstantiateTiles whenever a TerminalFoundation is created, read by FindCorner and
    /// BuildWalls, and cleared only at the end of BuildWalls.
    /// </summary>
    List<Vector3> placedFloorVectorList;

    /// <summary>
    /// Cleared by ResetObject and by the runway branch of DetermineResetGameObject.
    /// </summary>
    [HideInInspector]
    public bool performedBuild;

    /// <summary>
    /// For queue points this must be an object carrying a DeskController, because InstantiateTiles
    /// and ResetObject fetch the desk's queue from it.
    /// </summary>
    [HideInInspector]
    public PlaceableObject selectedObject;

    Color defaultPanelColor;
    Color demolishColor = Color.yellow;
    Color overlayGreen;
    Color overlayRed;
    /// <summary>
    /// Holds the overlay colour last chosen by SetPlacementColors, and the extended overload reads
    /// it straight afterwards to tint the dragger.
    /// </summary>
    Color objectOverlayColor;
    Color messageBackgroundColor;
    Color helperTextColor = Color.white;

    /// <summary>
    /// Scratch position reused by every wall candidate in BuildWalls.
    /// </summary>
    Vector2 pos;

    /// <summary>
    /// Scratch result of the latest instantiation, overwritten on every InstantiateObject or
    /// InstantiateTiles call.
    /// </summary>
    PlaceableObject newPlo;
    /// <summary>
    /// Only BuildWalls uses this field, because the instantiation methods take a parameter of the
    /// same name that hides it.
    /// </summary>
    PlaceableObject referencePlo;

    GameObject newBuilding;

    /// <summary>
    /// Passed to ChangeToPlaced. It is reset to true on each InstantiateTiles call and turned off
    /// only for queue points.
    /// </summary>
    bool setFolder;

    /// <summary>
    /// Created once in Awake from dragPlaceholder, kept under this object and hidden until
    /// GetDragger activates it.
    /// </summary>
    GameObject dragger;
    DraggerManager draggerManager;

    Stopwatch sw = new Stopwatch();

    /// <summary>
    /// Reads its colours from DataPlaceholderColors.Instance, so that singleton must already be
    /// initialised when this Awake runs.
    /// </summary>
    void Awake()
    {
        Instance = this;
        placedFloorVectorList = new List<Vector3>();
        selectedObject = null;

        dragger = Instantiate<GameObject>(dragPlaceholder);
        dragger.transform.SetParent(transform);
        draggerManager = dragger.GetComponent<DraggerManager>();
        dragger.SetActive(false);
        defaultPanelColor = DataPlaceholderColors.Instance.defaultPanelColor;
        overlayGreen = DataPlaceholderColors.Instance.isLegalOverlayColor;
        overlayRed = DataPlaceholderColors.Instance.notLegalOverlayColor;
    }

    /// <summary>
    /// Does nothing unless keyboard input is allowed. Zones and rooms cannot be rotated, but Escape
    /// cancels any object type.
    /// </summary>
    public void CheckPlayerInput(PlaceableObject plo)
    {
        if (PlayerInputController.Instance.allowPlayerKeyboardInput)
        {
            if (plo.objectType != Enums.ObjectType.Zone && plo.objectType != Enums.ObjectType.Room)
            {
                // R, the middle mouse button and comma all turn the object -90 degrees, and period
                // turns it +90. Only one of these fires per call because of the else-if chain.
                if (Input.GetKeyDown(KeyCode.R) || Input.GetMouseButtonDown(2))
                {
                    plo.RotateObject(-90);
                }
                else if (Input.GetKeyDown(KeyCode.Comma))
                {
                    plo.RotateObject(-90);
                }
                else if (Input.GetKeyDown(KeyCode.Period))
                {
                    plo.RotateObject(90);
                }
            }

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // The ghost object is destroyed before the dragger is reset and hidden and the
                // placeable panel is asked to close.
                ResetObject(plo);
                DisableDragger();
                UIController.Instance.AttemptClosePlaceablePanel();
            }
        }
    }

    /// <summary>
    /// Maps a placeable object to the prefab that should be offered again after a placement. It
    /// returns null for runways, for any other unmatched type, and whenever the BuildingController
    /// lookup has nothing.
    /// </summary>
    public GameObject DetermineResetGameObject(PlaceableObject plo)
    {
        if (plo is PlaceableStructure)
        {
            // Roads and stands are checked inside the structure branch because their prefab also
            // depends on roadType or size, and the plain structureType lookup would not select a
            // variant.
            if (plo is PlaceableRoad)
            {
                return BuildingController.Instance.GetStructureGameObject((plo as PlaceableStructure).structureType, (plo as PlaceableRoad).roadType);
            }
            else if (plo is StandModel)
            {
                return BuildingController.Instance.GetStructureGameObject((plo as PlaceableStructure).structureType, (plo as StandModel).size);
            }
            else if (plo is RunwayModel)
            {
                // A runway produces no new prefab and instead clears both build flags.
                ObjectPlacementController.hasAttemptedBuild = false;
                performedBuild = false;
                return null;
            }
            else
            {
                return BuildingController.Instance.GetStructureGameObject((plo as PlaceableStructure).structureType);
            }
        }
        else if (plo is PlaceableItem)
        {
            return BuildingController.Instance.GetItemGameObject((plo as PlaceableItem).itemType);
        }
        else if (plo is GenericZone)
        {
            return BuildingController.Instance.GetZoneByType(Enums.ZoneType.GenericZoneType);
        }
        else if (plo is SpecificZone)
        {
            return BuildingController.Instance.GetZoneByType(Enums.ZoneType.SpecificZoneType);
        }
        else if (plo is PlaceableRoom)
        {
            return BuildingController.Instance.room;
        }

        return null;
    }

    /// <summary>
    /// Clones the reference at the position, turned about the Z axis by rotation degrees, then
    /// marks it placed with its folder applied.
    /// </summary>
    public PlaceableObject InstantiateObject(PlaceableObject referencePlo, Vector2 position, float rotation)
    {
        newBuilding = Instantiate(referencePlo.gameObject, position, Quaternion.Euler(new Vector3(0, 0, rotation)));
        newPlo = newBuilding.GetComponent<PlaceableObject>();
        newPlo.ChangeToPlaced(true);

        return newPlo;
    }

    /// <summary>
    /// Returns null when the reference is null or when a matching object already occupies the
    /// position. In the second case the existing object is updated in place, so callers must treat
    /// null as "nothing new was created".
    /// </summary>
    public PlaceableObject InstantiateTiles(PlaceableObject referencePlo, Vector2 position, float rotation)
    {
        if (referencePlo != null)
        {
            newBuilding = null;

            setFolder = true;

            bool objectExist = false;

            if (referencePlo is PlaceableStructure)
            {
                // Applies to every structure reference: the same structureType already present at
                // this position blocks creation.
                if (GridController.Instance.CheckIfStructureTypeExistOnPos(position, (referencePlo as PlaceableStructure).structureType))
                {
                    objectExist = true;
                }

                // Floor references never create an object here. A TerminalFoundation found at the
                // position gets its floor values re-applied from the current variation, and the
                // method returns null either way.
                if (referencePlo is PlaceableFloor)
                {
                    PlaceableTerminal floor = GridController.Instance.GetStructureByTypeFromPosition<PlaceableTerminal>(position, Enums.StructureType.TerminalFoundation);
                    if(floor != null)
                    {
                        floor.SetFloorValues(VariationsHandler.currentVariationArrayIndex, position);
                    }

                    objectExist = true;
                }
                else if (referencePlo is TaxiwayModel)
                {
                    TaxiwayModel taxiway = GridController.Instance.GetStructureByTypeFromPosition<TaxiwayModel>(position, Enums.StructureType.Taxiway);
                    if(taxiway != null)
                    {
                        // The variation index selects the FoundationType at that index of
                        // Enum.GetValues, which lists members by underlying value. For example,
                        // index 0 gives the member with the lowest value, and an index past the
                        // last member throws.
                        taxiway.SetFoundationType((Enums.FoundationType) (Enum.GetValues(typeof(Enums.FoundationType)).GetValue(VariationsHandler.currentVariationArrayIndex)));
                        objectExist = true;
                    }

                    // A runway on the tile also blocks a new taxiway, but it is left unchanged.
                    RunwayModel runway = GridController.Instance.GetStructureByTypeFromPosition<RunwayModel>(position, Enums.StructureType.Runway);
                    if(runway != null)
                    {
                        objectExist = true;
                    }
                }
            }
            else if (referencePlo is PlaceableItem)
            {
                if (GridController.Instance.CheckIfItemTypeExistOnPos(position, (referencePlo as PlaceableItem).itemType))
                {
                    objectExist = true;
                }
            }
            else if (referencePlo is PlaceableZone)
            {
                if (referencePlo is GenericZone)
                {
                    // An existing zone of the same class is retyped to the reference's zone type
                    // rather than duplicated.
                    GenericZone existingZone = GridController.Instance.GetZoneByTypeFromPosition<GenericZone>(position);
                    if (existingZone != null)
                    {
                        objectExist = true;
                        existingZone.SetZoneValues((referencePlo as GenericZone).genericZoneType);
                    }
                }
                else if (referencePlo is SpecificZone)
                {
                    SpecificZone existingZone = GridController.Instance.GetZoneByTypeFromPosition<SpecificZone>(position);
                    if (existingZone != null)
                    {
                        objectExist = true;
                        existingZone.SetZoneValues((referencePlo as SpecificZone).specificZoneType);
                    }
                }
            }

            if (objectExist)
                return null;

            // Pooling is used only when it is enabled globally and the reference is marked
            // poolable. Otherwise a fresh clone with zero rotation is created, so the rotation
            // argument never turns the transform in this method.
            if (ObjectPoolController.Instance.enableTileObjectPooling)
            {
                if (referencePlo.isPoolable)
                {
                    if (referencePlo is PlaceableStructure)
                    {
                        if (referencePlo is PlaceableRoad)
                        {
                            newBuilding = ObjectPoolController.Instance.GetObject(Enums.StructureType.Road, (referencePlo as PlaceableRoad).roadType, Enums.FoundationType.Unspecified, true);
                        }
                        else if (referencePlo is TaxiwayModel)
                        {
                            newBuilding = ObjectPoolController.Instance.GetObject(Enums.StructureType.Taxiway, Enums.RoadType.Unspecified, (referencePlo as TaxiwayModel).foundationType, true);
                        }
                        else
                        {
                            // The pool key is found by name: Enum.Parse needs an ObjectPoolType
                            // member spelled exactly like the structureType, or it throws
                            // ArgumentException.
                            newBuilding = ObjectPoolController.Instance.GetObject((Enums.ObjectPoolType)Enum.Parse(typeof(Enums.ObjectPoolType), (referencePlo as PlaceableStructure).structureType.ToString()), true);
                        }
                    }
                    else if (referencePlo is PlaceableItem)
                    {
                        newBuilding = ObjectPoolController.Instance.GetObject((Enums.ObjectPoolType)Enum.Parse(typeof(Enums.ObjectPoolType), (referencePlo as PlaceableItem).itemType.ToString()), true);
                    }
                    else if (referencePlo is PlaceableZone)
                    {
                        // Both zone kinds share one pool, so the zone type is copied from the
                        // reference further below.
                        newBuilding = ObjectPoolController.Instance.GetObject(Enums.ObjectPoolType.Zone, true);
                    }

                    // Pooled objects arrive without a position, so they are moved onto the tile
                    // here with z set to 0.
                    newBuilding.transform.position = new Vector3(position.x, position.y, 0);
                }
                else
                {
                    newBuilding = Instantiate(referencePlo.gameObject, position, Quaternion.Euler(Vector3.zero));
                }
            }
            else
            {
                newBuilding = Instantiate(referencePlo.gameObject, position, Quaternion.Euler(Vector3.zero));
            }

            newPlo = newBuilding.GetComponent<PlaceableObject>();

            // Objects with variations take the currently selected variation index.
            if (newPlo is IVariation)
            {
                ((IVariation)newPlo).SetVariation(VariationsHandler.currentVariationArrayIndex);
            }

            if (newPlo is PlaceableStructure)
            {
                if ((newPlo as PlaceableStructure).structureType == Enums.StructureType.TerminalFoundation)
                {
                    // This records the requested position, which is later compared exactly against
                    // the corners found by FindCorner.
                    placedFloorVectorList.Add(position);
                }
            }
            else if (newPlo is PlaceableItem)
            {
                // A queue point faces opposite the given rotation, so 90 becomes -90. It is then
                // attached to the selected desk's static queue and placed without its type folder.
                if ((newPlo as PlaceableItem).itemType == Enums.ItemType.QueuePoint)
                {
                    (newPlo as QueuePointModel).SetRotation((int)rotation - 180);
                    (newPlo as QueuePointModel).isBuilt = true;
                    selectedObject.GetComponent<DeskController>().attachedQueue.AddQueuePointToStaticQueue(newBuilding);
                    setFolder = false;
                }
                else if (newPlo is ConveyorBeltModel)
                {
                    (newPlo as ConveyorBeltModel).SetPlacementValues((int)rotation, referencePlo.GetComponent<ConveyorBeltBuilder>().GetConveyorBeltNode().conveyorBeltNodeType);
                }
            }
            else if (newPlo is PlaceableZone)
            {
                // Zone type is copied from the reference because pooled zones come from one shared
                // pool.
                if (newPlo is GenericZone)
                {
                    (newPlo as GenericZone).SetZoneValues((referencePlo as GenericZone).genericZoneType);
                }
                else if (newPlo is SpecificZone)
                {
                    (newPlo as SpecificZone).SetZoneValues((referencePlo as SpecificZone).specificZoneType);
                }

                newBuilding.transform.parent = newPlo.objectFolder;
            }

            // Rounds the x and y coordinates to two decimals and forces z to 0, so 3.14159 becomes
            // 3.14.
            newBuilding.transform.position = new Vector3((float)Math.Round(newBuilding.transform.position.x, 2), (float)Math.Round(newBuilding.transform.position.y, 2), 0);


            // Each structure or item type gets its own folder, and zones use the default folder.
            if (newPlo is PlaceableStructure)
            {
                newPlo.objectFolder = FolderController.Instance.GetFolder((newPlo as PlaceableStructure).structureType);
            }
            else if (newPlo is PlaceableItem)
            {
                newPlo.objectFolder = FolderController.Instance.GetFolder((newPlo as PlaceableItem).itemType);
            }
            else if (newPlo is PlaceableZone)
            {
                newPlo.objectFolder = FolderController.Instance.GetFolder();
            }

            // Marks the object placed. setFolder is false only for queue points.
            newPlo.ChangeToPlaced(setFolder);

            return newPlo;
        }

        return null;
    }

    /// <summary>
    /// Destroys the object and stops the grid drawing only when no placement is in progress. The
    /// overlays, build flag and message panel are cleared on every call.
    /// </summary>
    public void ResetObject(PlaceableObject plo)
    {
        if (!plo.placementInProgress)
        {
            EnvironmentController.Instance.StopDrawGrid();

            if (plo != null)
            {
                Destroy(plo.gameObject);
            }

            // If the game object is a desk, regenerate the queue since it was previously removed.
            if (plo is QueuePointModel)
            {
                (selectedObject as DeskController).attachedQueue.RegenerateRemovedQueuePoint();
            }
        }

        UIController.Instance.ToggleTaxiwayOverlay(false);
        UIController.Instance.ShowHideZones(false);
        UIController.Instance.ShowHideRooms(false);
        UIController.Instance.ShowHideQueueOverlays(false);
        UIController.Instance.ShowHideConveyorBelts(false);
        performedBuild = false;

        GameMessagePanelUI.Instance.HidePanel();
    }

    public void StandardPlacementActions()
    {
        AudioController.Instance.PlayAudioClip(DataPlaceholderAudio.Instance.placeObjectAudioClip, Enums.AudioOrigin.BuildingSimulation, 1.0f);
    }

    /// <summary>
    /// Needs at least one entry in placedFloorVectorList, since FindCorner uses Last and First,
    /// which throw on an empty sequence.
    /// </summary>
    public void CheckForWalls()
    {
        StartCoroutine(BuildWalls(FindCorner(Enums.CornerType.TopRight), FindCorner(Enums.CornerType.BottomLeft)));
    }

    /// <summary>
    /// For each recorded foundation that lies on an edge of the extent set by the two corners, lays
    /// four wall tiles along that edge. They sit 1.5 node diameters outward from the foundation
    /// position and are spaced one diameter apart. A tile at a corner matches two edges and gets
    /// both rows.
    /// </summary>
    IEnumerator BuildWalls(Vector2 topRight, Vector2 bottomLeft)
    {
        referencePlo = BuildingController.Instance.terminalWall.GetComponent<PlaceableObject>();

        for(int i = 0; i < placedFloorVectorList.Count; i++)
        {
            if (placedFloorVectorList[i].x == topRight.x)
            {
                for(int j = 0; j < 4; j++)
                {
                    // Right edge example with nodeDiameter 1 and a foundation at (10,5):
                    // candidates are x 11.5 and y 6.5, 5.5, 4.5, 3.5.
                    pos = new Vector2((placedFloorVectorList[i].x + GridController.nodeDiameter * 1.5f), placedFloorVectorList[i].y + GridController.nodeDiameter * 1.5f - j * GridController.nodeDiameter);

                    // A wall is skipped if one already sits at the candidate or one world unit
                    // further outward, which stops neighbouring foundations from adding a second
                    // row.
                    if (!GridController.Instance.CheckIfStructureTypeExistOnPos(pos, Enums.StructureType.TerminalWall)
                        && !GridController.Instance.CheckIfStructureTypeExistOnPos(pos + Vector2.right, Enums.StructureType.TerminalWall))
                    {
                        // Walls are TerminalWall structures, so InstantiateTiles does not add them
                        // back into placedFloorVectorList.
                        InstantiateTiles(referencePlo, pos, 0);
                    }
                }
            }

            if (placedFloorVectorList[i].y == topRight.y)
            {
                for (int j = 0; j < 4; j++)
                {
                    pos = new Vector2((placedFloorVectorList[i].x + GridController.nodeDiameter * 1.5f) - j * GridController.nodeDiameter, placedFloorVectorList[i].y + GridController.nodeDiameter * 1.5f);

                    if (!GridController.Instance.CheckIfStructureTypeExistOnPos(pos, Enums.StructureType.TerminalWall)
                        && !GridController.Instance.CheckIfStructureTypeExistOnPos(pos + Vector2.up, Enums.StructureType.TerminalWall))
                    {
                        InstantiateTiles(referencePlo, pos, 0);
                    }
                }
            }

            if (placedFloorVectorList[i].x == bottomLeft.x)
            {
                for (int j = 0; j < 4; j++)
                {
                    pos = new Vector2((placedFloorVectorList[i].x - GridController.nodeDiameter * 1.5f), placedFloorVectorList[i].y + GridController.nodeDiameter * 1.5f - j * GridController.nodeDiameter);

                    if (!GridController.Instance.CheckIfStructureTypeExistOnPos(pos, Enums.StructureType.TerminalWall)
                        && !GridController.Instance.CheckIfStructureTypeExistOnPos(pos + Vector2.left, Enums.StructureType.TerminalWall))
                    {
                        InstantiateTiles(referencePlo, pos, 0);
                    }
                }
            }

            if (placedFloorVectorList[i].y == bottomLeft.y)
            {
                for (int j = 0; j < 4; j++)
                {
                    pos = new Vector2((placedFloorVectorList[i].x + GridController.nodeDiameter* 1.5f) - j * GridController.nodeDiameter, placedFloorVectorList[i].y - GridController.nodeDiameter * 1.5f);

                    if (!GridController.Instance.CheckIfStructureTypeExistOnPos(pos, Enums.StructureType.TerminalWall)
                        && !GridController.Instance.CheckIfStructureTypeExistOnPos(pos + Vector2.down, Enums.StructureType.TerminalWall))
                    {
                        InstantiateTiles(referencePlo, pos, 0);
                    }
                }
            }
        }

        // Waits one frame, then refreshes the GenericBuilder for every cached structure before the
        // recorded positions are cleared.
        yield return null;

        BuildingController.Instance.UpdateBuilderByType<GenericBuilder, PlaceableStructure>(BuildingController.Instance.cachedStructures.Values.ToList());

        placedFloorVectorList.Clear();
    }

    public DraggerManager GetDragger()
    {
        dragger.SetActive(true);

        return draggerManager;
    }

    public void DisableDragger()
    {
        draggerManager.ResetDragger();
        Utils.AttemptEnableDisableGameObject(dragger, false);
    }

    /// <summary>
    /// Sorts the recorded positions. TopRight has the largest x, and the largest y among those.
    /// BottomLeft has the smallest x, and the smallest y among those. For (0,0), (0,4), (4,0) and
    /// (4,4) these are (4,4) and (0,0). TopLeft gives (0,4) and BottomRight gives (4,0).
    /// </summary>
    Vector3 FindCorner(Enums.CornerType cornerToFind)
    {
        switch (cornerToFind)
        {
            case Enums.CornerType.TopRight:
                return placedFloorVectorList.OrderBy(item => { return item.x; }).ThenBy(item2 => { return item2.y; }).Last();
            case Enums.CornerType.TopLeft:
                return placedFloorVectorList.OrderByDescending(item => { return item.x; }).ThenBy(item2 => { return item2.y; }).Last();
            case Enums.CornerType.BottomRight:
                return placedFloorVectorList.OrderBy(item => { return item.x; }).ThenByDescending(item2 => { return item2.y; }).Last();
            case Enums.CornerType.BottomLeft:
                return placedFloorVectorList.OrderBy(item => { return item.x; }).ThenBy(item2 => { return item2.y; }).First();
            default:
                return Vector3.zero;
        }
    }

    public void SetSelectedObject(PlaceableObject clickedObject)
    {
        this.selectedObject = clickedObject;
    }

    /// <summary>
    /// Appends to listToDestroy without clearing it or checking for duplicates. An object covering
    /// several probed cells can therefore be added more than once.
    /// </summary>
    public void GetRemovableObjects(PlaceableObject refPlo, Vector2 position, List<PlaceableObject> listToDestroy)
    {
        if (refPlo is PlaceableItem)
        {
            PlaceableItem obj = GridController.Instance.GetItemByTypeFromPosition<PlaceableItem>(position, (refPlo as PlaceableItem).itemType);
            // Fixed objects are never listed when matched by item type at the position.
            if (obj != null && !obj.isFixedObject)
            {
                // When both are conveyor belts, escalator and tilt-tray nodes are always removed.
                // Other nodes are removed only if their node type equals the reference's.
                if (obj is ConveyorBeltModel && refPlo is ConveyorBeltModel)
                {
                    if ((obj as ConveyorBeltModel).ConveyorBeltNode.conveyorBeltNodeType == Enums.ConveyorBeltNodeType.Escalator)
                    {
                        listToDestroy.Add(obj);
                    }
                    else if ((obj as ConveyorBeltModel).ConveyorBeltNode.conveyorBeltNodeType == Enums.ConveyorBeltNodeType.TiltTray)
                    {
                        listToDestroy.Add(obj);
                    }
                    else if ((obj as ConveyorBeltModel).ConveyorBeltNode.conveyorBeltNodeType == (refPlo as ConveyorBeltModel).ConveyorBeltNode.conveyorBeltNodeType)
                    {
                        listToDestroy.Add(obj);
                    }
                }
                else
                {
                    listToDestroy.Add(obj);
                }
            }
        }
        else if (refPlo is PlaceableStructure)
        {
            PlaceableStructure obj = GridController.Instance.GetStructureByTypeFromPosition<PlaceableStructure>(position, (refPlo as PlaceableStructure).structureType);
            if (obj != null && !obj.isFixedObject)
            {
                listToDestroy.Add(obj);
            }

            // A terminal foundation also clears a 4x4 block of cells: i and j run from -2 to 1,
            // offset by snapOffset. With position (10,10) and offset (0.5,0.5), x takes 8.5, 9.5,
            // 10.5 and 11.5. Walls, every item and every zone found there are listed without the
            // fixed-object check.
            if (refPlo is PlaceableTerminal)
            {
                PlaceableWall wall = null;
                
                for (int i = -2; i < 2; i++)
                {
                    for (int j = -2; j < 2; j++)
                    {
                        // Loop through all objects in a 4x4 area
                        Vector2 nPosition = new Vector2(position.x + i + refPlo.snapOffset.x, position.y + j + refPlo.snapOffset.y);
                        wall = GridController.Instance.GetStructureByTypeFromPosition<PlaceableWall>(nPosition, Enums.StructureType.TerminalWall);
                        if (wall != null)
                        {
                            listToDestroy.Add(wall);
                        }

                        List<PlaceableItem> nObjs = GridController.Instance.GetListOfAllObjectsFromVector<PlaceableItem>(nPosition);

                        for (int k = 0; k < nObjs.Count; k++)
                        {
                            if (nObjs[k] != null)
                            {
                                listToDestroy.Add(nObjs[k]);
                            }
                        }

                        List<PlaceableZone> zone = GridController.Instance.GetListOfAllObjectsFromVector<PlaceableZone>(nPosition);

                        for (int k = 0; k < zone.Count; k++)
                        {
                            if(zone[k] != null)
                            {
                                listToDestroy.Add(zone[k]);
                            }
                        }
                    }
                }
            }
        }
        else if (refPlo is PlaceableZone)
        {
            if (refPlo is GenericZone)
            {
                GenericZone obj = GridController.Instance.GetZoneByTypeFromPosition<GenericZone>(position);
                if (obj != null)
                {
                    listToDestroy.Add(obj);
                }
            }
            else if (refPlo is SpecificZone)
            {
                SpecificZone obj = GridController.Instance.GetZoneByTypeFromPosition<SpecificZone>(position);
                if (obj != null)
                {
                    listToDestroy.Add(obj);
                }
            }
        }
        else if (refPlo is PlaceableRoom)
        {
            // Only the first room found at the position is listed.
            List<PlaceableRoom> objs = GridController.Instance.GetListOfAllObjectsFromVector<PlaceableRoom>(position);

            if (objs.Count > 0)
            {
                listToDestroy.Add(objs[0]);
            }
        }
    }

    /// <summary>
    /// Chooses one of three states. With Control held it shows the demolition tool and leaves
    /// isLegalPosition untouched. A legal and affordable position shows green with the cost, or
    /// "LEGAL POSITION" for rooms and zones. Anything else shows red and sets isLegalPosition to
    /// false.
    /// </summary>
    public void SetPlacementColors(PlaceableObject plo, float cost, ref bool isLegalPosition, Vector2 mousePosition, Vector3[] vectorArray)
    {
        string displayText = string.Empty;

        if (IsHoldingDownControl())
        {
            displayText = "Demolition Tool";
            helperTextColor = Color.yellow;
            objectOverlayColor = DataPlaceholderColors.Instance.demolitionOverlayColor;
            messageBackgroundColor = defaultPanelColor;
        }
        else if (plo.IsLegalPosition(vectorArray, ref displayText) && EconomyController.Instance.CanAffordObject(cost))
        {
            helperTextColor = Color.white;
            isLegalPosition = true;

            if (plo is PlaceableRoom || plo is PlaceableZone)
            {
                displayText = "LEGAL POSITION";
            }
            else
            {
                // N0 drops decimals and adds group separators for the current culture, so 12500
                // shows as "COST $12,500" under an English culture.
                displayText = "COST $" + cost.ToString("N0");
            }

            objectOverlayColor = overlayGreen;
            messageBackgroundColor = defaultPanelColor;
        }
        else
        {
            if (!EconomyController.Instance.CanAffordObject(cost))
            {
                // A lack of funds replaces any reason given by IsLegalPosition.
                displayText = "INSUFFICIENT FUNDS";
            }
            helperTextColor = Color.white;
            objectOverlayColor = overlayRed;
            messageBackgroundColor = overlayRed;
            isLegalPosition = false;
        }

        plo.overlay.SetPlacementOverlayColor(objectOverlayColor);
        plo.overlay.TogglePlacementOverlayActivationStatus(true);
        // The object's sprite is hidden while Control is held, so only the demolition overlay
        // shows.
        plo.ToggleSprite(!IsHoldingDownControl());

        // The message follows the camera's mouse position, not the mousePosition argument.
        GameMessagePanelUI.Instance.ShowTextAtPos(displayText, helperTextColor, true, Singleton<CameraController>.Instance.GetMousePosition(), messageBackgroundColor);
    }

    // Added so that multiple moving objects can have their placement colors updated, without double updates when mouse is hovering
    //  Used for dragger and a placeholder floor
    public void SetPlacementColors(PlaceableObject plo, float cost, ref bool isLegalPosition, Vector2 mousePosition, Vector3[] vectorArray, DraggerManager draggerManager, Vector2 steps, bool updateDragger)
    {
        // Runs the base overload first so objectOverlayColor is current before the dragger is
        // tinted with it. Passing updateDragger false recolours the dragger without moving it.
        SetPlacementColors(plo, cost, ref isLegalPosition, mousePosition, vectorArray);

        if (draggerManager != null)
        {
            draggerManager.SetDraggerSpriteColor(objectOverlayColor);
            
            if(updateDragger)
                draggerManager.UpdateDragger(mousePosition, steps, plo.snapOffset, plo.snapSize, true);
        }
    }

    /// <summary>
    /// Delegates to PlayerInputController. Both colour overloads also use this to switch into
    /// demolition mode.
    /// </summary>
    public bool IsHoldingDownControl()
    {
        return PlayerInputController.Instance.IsHoldingDownControl();
    }
}
