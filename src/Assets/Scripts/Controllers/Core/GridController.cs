/*
 * Keeps the airport's cell grid. It is a GridReference array sized from AirportController's world
 * size. Each cell records which placed objects and vehicles cover it as category and reference-ID
 * entries, and holds a PersonNode with walkability, zone types and a passenger counter. Initialize
 * must run first: it allocates the array and creates cells only in the centre block and in
 * whichever of the five corner blocks AirportData reports unlocked. Objects register their border
 * cells, and lookups turn "O" entries back into typed objects through BuildingController. The
 * Update methods recompute each node's walkability and zones from the tags and layers of built
 * objects' boundaries, and secure-zone nodes are then flood-filled into numbered ZoneAreas that
 * collect checkpoints and exits and merge when they touch. Most methods share scratch fields such
 * as gridRef, personNode and neighbours, so calls must not interleave, and a returned scratch list
 * is overwritten by the next call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Threading;
using Nodes;

public class GridController : Singleton<GridController>
{
    /// <summary>
    /// Names matched against Unity layers and tags. The walkable and unwalkable names are turned
    /// into layer indices in Initialize. The secure, open, restricted and staff zone names are
    /// compared with boundary objects' tags in UpdateGridReference.
    /// </summary>
    public const string untaggedString = "Untagged";
    private const string unWalkableString = "UnWalkable";
    private const string walkableString = "Walkable";
    private const string staffZoneString = "StaffZone";
    private const string secureZoneString = "SecureZone";
    private const string priorityZoneString = "PriorityZone";
    private const string openZoneString = "OpenZone";
    private const string restrictedZoneString = "RestrictedZone";
                        
    /// <summary>
    /// Inspector switches for the editor drawing in OnDrawGizmos. enableNodeReader also makes the
    /// NodeReader coroutine print details of the node under the mouse.
    /// </summary>
    public bool displayPersonGridGizmos;
    public bool displayMainGridGizmos;
    public bool printTimeLog;
    public bool enableNodeReader;
    public bool displayPersonCounterGizmos;
    /// <summary>
    /// Snap size passed to CameraController when the node reader picks the cell under the mouse.
    /// </summary>
    public static float nodeDiameter = 1.0f;
    /// <summary>
    /// Read from AirportController's data on every access, so each loop bound below uses the
    /// current world size rather than a cached one.
    /// </summary>
    public Vector2 WorldSize
    {
        get
        {
            return Singleton<AirportController>.Instance.AirportData.worldSize;
        }
    }
    public Vector2 WorldCenter
    {
        get
        {
            return new Vector2(WorldSize.x / 2, WorldSize.y / 2);
        }
    }
    /// <summary>
    /// Area of one sixth of the world times the number of open blocks: the centre block counts as
    /// one, and each of the five unlockable corners adds one. The expression evaluates left to
    /// right with integer division. For example, a 90 x 60 world gives 90 / 3 = 30, then 30 * 60 =
    /// 1800, then 1800 / 2 = 900 cells per block, so the centre plus two corners gives 2700.
    /// UpdateSecureAreas passes this as CreateZoneArea's maxSize argument.
    /// </summary>
    public int MaxSize
    {
        get
        {
            int cornersUnlocked = 1;
            if (Singleton<AirportController>.Instance.AirportData.HasUnlock(Enums.CornerType.Left))
            {
                cornersUnlocked++;
            }
            if (Singleton<AirportController>.Instance.AirportData.HasUnlock(Enums.CornerType.TopLeft))
            {
                cornersUnlocked++;
            }
            if (Singleton<AirportController>.Instance.AirportData.HasUnlock(Enums.CornerType.Front))
            {
                cornersUnlocked++;
            }
            if (Singleton<AirportController>.Instance.AirportData.HasUnlock(Enums.CornerType.TopRight))
            {
                cornersUnlocked++;
            }
            if (Singleton<AirportController>.Instance.AirportData.HasUnlock(Enums.CornerType.Right))
            {
                cornersUnlocked++;
            }
            return cornersUnlocked * ((int)WorldSize.x / 3 * (int)WorldSize.y / 2);
        }
    }
    /// <summary>
    /// Length of the world's diagonal, truncated. A 90 x 60 world gives sqrt(8100 + 3600) = 108.17,
    /// returned as 108.
    /// </summary>
    public int WorldDiagonal
    {
        get
        {
            return (int)Math.Sqrt(Math.Pow(WorldSize.x, 2) + Math.Pow(WorldSize.y, 2));
        }
    }

    /// <summary>
    /// Layer indices set in Initialize from LayerMask.NameToLayer, which gives -1 when no layer has
    /// that name. UpdateGridReference compares boundary layers against unWalkableLayer.
    /// </summary>
    [HideInInspector]
    public int unWalkableLayer;
    [HideInInspector]
    public int walkableLayer;

    /// <summary>
    /// Cells are indexed [x, y, 0], with a third dimension of size 1. An entry stays null outside
    /// created blocks until AddToMainGrid fills it in.
    /// </summary>
    GridReference[,,] mainGrid;
    /// <summary>
    /// Positions drawn as red spheres in OnDrawGizmos. MergeZoneAreas also uses this list as
    /// scratch for copying tiles and clears it before returning.
    /// </summary>
    List<Vector3> tmpPosList = new List<Vector3>();
    List<PlaceableObject> listOfPlo = new List<PlaceableObject>();
    PlaceableObject ploTemp;
    /// <summary>
    /// Shared scratch cell. GetGridReferenceFromPosition writes every result here as a side effect,
    /// so any lookup overwrites what a caller stored in it.
    /// </summary>
    private GridReference gridRef;    

    /// <summary>
    /// Reused result list of SortOutNonWalkableCorners. It is cleared at the start of each call, so
    /// callers that keep the neighbours must copy them before asking again.
    /// </summary>
    List<Nodes.PersonNode> neighbours;
    Nodes.PersonNode personNode;
    List<GridReference> tmpList = new List<GridReference>();
    Vector3 pos;
    /// <summary>
    /// Scratch for the ring searches in GetNearestNode and GetNearestNodeWithAccess.
    /// searchedPositions holds every position already tested, and currentList holds the untested
    /// positions of the current ring.
    /// </summary>
    HashSet<Vector3> searchedPositions = new HashSet<Vector3>();
    List<Vector3> currentList = new List<Vector3>();

    /// <summary>
    /// Filled by UpdateGridReference with the boundary objects that one placed object has at the
    /// cell being recomputed.
    /// </summary>
    List<Boundary> listOfBoundary = new List<Boundary>();

    /// <summary>
    /// Corners of a rectangle derived by Utils from a boundary's two border points; the positions
    /// between them are enumerated by Utils.GetAllPositionsBetween.
    /// </summary>
    Vector2 alteredStartPos;
    Vector2 alteredEndPos;
    List<Vector3> vectorList;
    Vector3[] vectorsArray;
    /// <summary>
    /// Registered secure areas. The lookups below return the first entry containing a position, so
    /// list order decides the result if two entries share a tile.
    /// </summary>
    public List<ZoneArea> listOfZoneAreas = new List<ZoneArea>();

    /// <summary>
    /// Scratch nodes for GetNearestRandomWalkablePosition.
    /// </summary>
    PersonNode tempNode;
    PersonNode[] tempNodeArray;

    /// <summary>
    /// Scratch node for SortOutNonWalkableCorners.
    /// </summary>
    PersonNode pNode;

    #region Main Grid
    /// <summary>
    /// Must run before the other methods, since they all read mainGrid. Cells are created in a
    /// layout of three columns by two rows of blocks, each WorldSize.x / 3 wide and WorldSize.y / 2
    /// tall, using integer division. The method ends with a sanity check and starts the NodeReader
    /// coroutine.
    /// </summary>
    public void Initialize()
    {
        unWalkableLayer = LayerMask.NameToLayer(unWalkableString);
        walkableLayer = LayerMask.NameToLayer(walkableString);

        // The truncated world size gives the array bounds; a 90 x 60 world allows x 0 to 89 and y
        // 0 to 59.
        mainGrid = new GridReference[(int)WorldSize.x, (int)WorldSize.y, 1];

        tmpPosList = new List<Vector3>();

        neighbours = new List<PersonNode>();

        int xDivSize = (int)WorldSize.x / 3;
        int yDivSize = (int)WorldSize.y / 2;

        // Reset for each cell. Each corner test below runs only while no earlier test has claimed
        // the cell, so a cell on a shared edge is created once and HasUnlock is not asked again.
        bool _createGridRef = false;

        for (int x = 0; x < WorldSize.x; x++)
        {
            for (int y = 0; y < WorldSize.y; y++)
            {
                _createGridRef = false;

                #region Initial Check
                // The centre block is created whether or not anything is unlocked. For a 90 x 60
                // world (xDivSize 30, yDivSize 30) it covers x 30 to 60 and y 0 to 30, both ends
                // inclusive, so its edge columns and rows also fall inside neighbouring blocks'
                // ranges.
                if (x >= xDivSize && x <= (WorldSize.x - xDivSize))
                {
                    if (y <= WorldSize.y - yDivSize)
                    {
                        _createGridRef = true;
                    }
                }
                #endregion

                #region Corner Checks
                #region Left Corner
                // Left block: x from 0 to WorldSize.x - 2 * xDivSize, and y up to WorldSize.y -
                // yDivSize. For 90 x 60 that is x 0 to 30 and y 0 to 30.
                if (!_createGridRef && Singleton<AirportController>.Instance.AirportData.HasUnlock(Enums.CornerType.Left))
                {
                    if (x <= (WorldSize.x - (xDivSize * 2)))
                    {
                        if (y <= WorldSize.y - yDivSize)
                        {
                            _createGridRef = true;
                        }
                    }
                }
                #endregion

                #region TopLeft Corner
                // TopLeft block: the same columns as Left, with y from yDivSize upward. For 90 x
                // 60 that is x 0 to 30 and y 30 to 59.
                if (!_createGridRef && Singleton<AirportController>.Instance.AirportData.HasUnlock(Enums.CornerType.TopLeft))
                {
                    if (x <= (WorldSize.x - (xDivSize * 2)) && y >= yDivSize)
                    {
                        _createGridRef = true;
                    }
                }
                #endregion

                #region Front Corner
                // Front block: the centre's columns with y from yDivSize upward. For 90 x 60 that
                // is x 30 to 60 and y 30 to 59.
                if (!_createGridRef && Singleton<AirportController>.Instance.AirportData.HasUnlock(Enums.CornerType.Front))
                {
                    if (x >= xDivSize && x <= (WorldSize.x - xDivSize))
                    {
                        if (y >= yDivSize)
                        {
                            _createGridRef = true;
                        }
                    }

                }
                #endregion

                #region TopRight Corner
                // TopRight block: x from 2 * xDivSize and y from yDivSize. For 90 x 60 that is x
                // 60 to 89 and y 30 to 59.
                if (!_createGridRef && Singleton<AirportController>.Instance.AirportData.HasUnlock(Enums.CornerType.TopRight))
                {
                    if (x >= (xDivSize * 2) && y >= yDivSize)
                    {
                        _createGridRef = true;
                    }
                }
                #endregion

                #region Right Corner
                // Right block: x from 2 * xDivSize and y up to WorldSize.y - yDivSize. For 90 x 60
                // that is x 60 to 89 and y 0 to 30.
                if (!_createGridRef && Singleton<AirportController>.Instance.AirportData.HasUnlock(Enums.CornerType.Right))
                {
                    if (x >= (xDivSize * 2))
                    {
                        if (y <= (WorldSize.y - yDivSize))
                        {
                            _createGridRef = true;
                        }
                    }
                }
                #endregion
                #endregion

                // Cells in locked blocks stay null, so lookups there return null and those
                // positions have no PersonNode.
                if (_createGridRef)
                {
                    mainGrid[x, y, 0] = new GridReference(new Vector3(x, y, 0));
                }


            }
        }

        // Checks the cell at the world's middle, (45, 30) for 90 x 60, which lies in the
        // always-created centre block. A null here means the array was not filled.
        gridRef = GetGridReferenceFromPosition(new Vector3((int)WorldSize.x / 2, (int)WorldSize.y / 2, 0), true);
        if (gridRef == null)
        {
            Debug.LogError("Grid unit test failed. Grid was not created successfully.");
        }

        vectorList = new List<Vector3>();

        StartCoroutine(NodeReader());
    }

    /// <summary>
    /// Tags every border position of the boundary with an "O" entry holding the reference ID. Only
    /// "O" entries are resolved back into objects by the lookups below.
    /// </summary>
    public void AddObjectToMainGrid(BoundaryHandler boundary, string objectReferenceID)
    {
        vectorsArray = boundary.GetAllBorderPositions();

        for (int i = 0; i < vectorsArray.Length; i++)
        {
            AddToMainGrid(vectorsArray[i], "O", objectReferenceID);
        }
    }

    /// <summary>
    /// Same registration with category "V". GetListOfAllObjectsFromGridReference reads only "O"
    /// entries, so these are never turned into objects there.
    /// </summary>
    public void AddVehicleToMainGrid(BoundaryHandler boundary, string vehicleReferenceID)
    {
        vectorsArray = boundary.GetAllBorderPositions();

        for (int i = 0; i < vectorsArray.Length; i++)
        {
            AddToMainGrid(vectorsArray[i], "V", vehicleReferenceID);
        }
    }

    /// <summary>
    /// Coordinates are truncated to ints. Column 0, row 0 and anything at or past the world size
    /// are ignored without notice; for example (0.7, 5) truncates to x 0 and is dropped. A missing
    /// cell inside the bounds, as in a locked block, is created on demand so the entry has
    /// somewhere to go.
    /// </summary>
    private void AddToMainGrid(Vector3 position, string category, string _information)
    {

        if ((int)position.x > 0 && (int)position.x < (int)WorldSize.x)
        {
            if ((int)position.y > 0 && (int)position.y < (int)WorldSize.y)
            {
                gridRef = GetGridReferenceFromPosition(position, true);

                if (gridRef == null)
                {
                    gridRef = new GridReference(new Vector3((int)position.x, (int)position.y, 0));
                    mainGrid[(int)position.x, (int)position.y, 0] = gridRef;
                }

                gridRef.AddToInformation(category, _information);
            }
        }
    }

    /// <summary>
    /// Increments the cell's passenger counter, which OnDrawGizmos shows as a green heat map.
    /// Positions without a cell are ignored.
    /// </summary>
    public void AddPersonToGridCounter(Vector3 pos)
    {
        gridRef = GetGridReferenceFromPosition(pos, true);
        if (gridRef != null)
        {
            gridRef.AddPaxCounter();
        }
    }

    /// <summary>
    /// Removes the entry with this category and ID from every cell of the rectangle that Utils
    /// derives from the boundary's first two border points.
    /// </summary>
    public void RemoveReferenceFromMainGrid(BoundaryHandler boundary, string objectReferenceID, string category)
    {
        vectorList.Clear();
        alteredStartPos = Utils.GetAlteredPositionForDrag(boundary.GetBorder()[0].position, boundary.GetBorder()[1].position, true);
        alteredEndPos = Utils.GetAlteredPositionForDrag(boundary.GetBorder()[0].position, boundary.GetBorder()[1].position, false);

        vectorList.AddRange(Utils.GetAllPositionsBetween(new Vector2(alteredStartPos.x, alteredStartPos.y), new Vector2(alteredEndPos.x, alteredEndPos.y)));

        for (int i = 0; i < vectorList.Count; i++)
        {
            Singleton<GridController>.Instance.RemoveReferenceFromMainGrid(vectorList[i], objectReferenceID, category);
        }
    }

    /// <summary>
    /// Tests every cell of the world against Utils.IsPositionWithinArea, so the cost grows with
    /// width times height whatever the range. Each matching cell loses the entry with the given
    /// category and ID.
    /// </summary>
    public void RemoveReferenceFromMainGrid(string objectReferenceID, string category, Vector3 postition, float range)
    {
        Vector3 tempPos;

        for (int x = 0; x < WorldSize.x; x++)
        {
            for (int y = 0; y < WorldSize.y; y++)
            {
                tempPos = new Vector3(x, y);

                if (Utils.IsPositionWithinArea(postition, range, tempPos))
                {
                    Singleton<GridController>.Instance.RemoveReferenceFromMainGrid(tempPos, objectReferenceID, category);
                }
            }
        }
    }

    /// <summary>
    /// Only removes from an existing cell; positions without a cell are skipped.
    /// </summary>
    private void RemoveReferenceFromMainGrid(Vector3 position, string refPlo, string category)
    {
        gridRef = GetGridReferenceFromPosition(position, true);

        if (gridRef != null)
        {
            gridRef.RemoveFromInformation(category, refPlo);
        }
    }

    /// <summary>
    /// Results are gathered cell by cell without removing duplicates, so an object covering three
    /// of the given positions appears three times.
    /// </summary>
    public List<T> GetListOfAllObjectsFromVectorArray<T>(Vector3[] positions) where T : PlaceableObject
    {
        List<GridReference> listOfGridRefs = GetGridReferencesFromPositions(positions);

        return GetListOfAllObjectsFromListGridReference<T>(listOfGridRefs);
    }

    public List<T> GetListOfAllObjectsFromVector<T>(Vector3 position) where T : PlaceableObject
    {
        GridReference gridRef = GetGridReferenceFromPosition(position, true);

        return GetListOfAllObjectsFromGridReference<T>(gridRef);
    }

    /// <summary>
    /// Each information entry is read as a pair: index 0 is the category and index 1 the reference
    /// ID. Only "O" entries are resolved, through BuildingController, and entries whose lookup
    /// returns null are left out. A null cell yields an empty list.
    /// </summary>
    private List<T> GetListOfAllObjectsFromGridReference<T>(GridReference gridRef) where T : PlaceableObject
    {
        List<T> listOfPlaceableObjects = new List<T>();
        T placeable = null;

        if (gridRef != null)
        {
            for (int i = 0; i < gridRef.information.Count; i++)
            {
                if (gridRef.information[i][0].Equals("O"))
                {
                    placeable = Singleton<BuildingController>.Instance.GetObjectByReferenceID<T>(gridRef.information[i][1]);
                    if (placeable == null)
                    {
                        continue;
                    }
                    listOfPlaceableObjects.Add(placeable);
                }
            }
        }

        return listOfPlaceableObjects;
    }

    /// <summary>
    /// Concatenates the per-cell results in position order; null cells contribute nothing.
    /// </summary>
    private List<T> GetListOfAllObjectsFromListGridReference<T>(List<GridReference> gridRefs) where T : PlaceableObject
    {
        List<T> listOfObjects = new List<T>();

        for (int i = 0; i < gridRefs.Count; i++)
        {
            listOfObjects.AddRange(GetListOfAllObjectsFromGridReference<T>(gridRefs[i]));
        }

        return listOfObjects;
    }

    /// <summary>
    /// Truncates the coordinates to indices, so (3.9, 7.2) reads mainGrid[3, 7, 0], and values
    /// between -1 and 0 read index 0. Any exception, such as an out-of-range index or an array not
    /// yet allocated, is swallowed and gives null, as does a cell that was never created. The
    /// result is also stored in the shared gridRef field.
    /// </summary>
    private GridReference GetGridReferenceFromPosition(Vector3 position, bool createIfNotExists)
    {
        try
        {
            gridRef = mainGrid[(int)position.x, (int)position.y, 0];
        }
        catch
        {
            gridRef = null;
        }

        return gridRef;
    }

    /// <summary>
    /// Returns the shared tmpList, which is cleared on each call. It has one slot per position,
    /// with null where no cell exists.
    /// </summary>
    private List<GridReference> GetGridReferencesFromPositions(Vector3[] positions)
    {
        tmpList.Clear();

        for (int i = 0; i < positions.Length; i++)
        {
            tmpList.Add(GetGridReferenceFromPosition(positions[i], true));
        }

        return tmpList;
    }

    /// <summary>
    /// Returns the first object of type T on the cell whose itemType matches, or null. Order
    /// follows the cell's information entries.
    /// </summary>
    public T GetItemByTypeFromPosition<T>(Vector3 position, Enums.ItemType itemType) where T : PlaceableItem
    {
        List<T> listOfItems = GetListOfAllObjectsFromVector<T>(position);

        for (int i = 0; i < listOfItems.Count; i++)
        {
            if (listOfItems[i] == null)
            {
                continue;
            }

            if (listOfItems[i].itemType == itemType)
            {
                return listOfItems[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first non-null T found on the cell, or null.
    /// </summary>
    public T GetItemByTypeFromPosition<T>(Vector3 position) where T : PlaceableItem
    {
        List<T> listOfItems = GetListOfAllObjectsFromVector<T>(position);

        for (int i = 0; i < listOfItems.Count; i++)
        {
            if (listOfItems[i] == null)
            {
                continue;
            }

            if (listOfItems[i] is T)
            {
                return listOfItems[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Same as the item lookup, but matched on structureType.
    /// </summary>
    public T GetStructureByTypeFromPosition<T>(Vector3 position, Enums.StructureType structureType) where T : PlaceableStructure
    {
        List<T> listOfStructures = GetListOfAllObjectsFromVector<T>(position);

        for (int i = 0; i < listOfStructures.Count; i++)
        {
            if (listOfStructures[i] == null)
            {
                continue;
            }

            if (listOfStructures[i].structureType == structureType)
            {
                return listOfStructures[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Unlike the other lookups, the position first goes through Utils.RoundVectorToInt before the
    /// cell lookup truncates it.
    /// </summary>
    public T GetZoneByTypeFromPosition<T>(Vector3 position) where T : PlaceableZone
    {
        List<T> listOfZones = GetListOfAllObjectsFromVector<T>(Utils.RoundVectorToInt(position));

        for (int i = 0; i < listOfZones.Count; i++)
        {
            if (listOfZones[i] == null)
            {
                continue;
            }

            if (listOfZones[i] is T)
            {
                return listOfZones[i];
            }
        }

        return null;
    }

    /// <summary>
    /// First GenericZone on the cell with the requested genericZoneType, or null.
    /// </summary>
    public GenericZone GetZoneByTypeFromPosition(Vector3 position, Enums.GenericZoneType zoneType)
    {
        List<GenericZone> listOfZones = GetListOfAllObjectsFromVector<GenericZone>(position);

        for (int i = 0; i < listOfZones.Count; i++)
        {
            if (listOfZones[i] == null)
            {
                continue;
            }

            if (listOfZones[i].genericZoneType == zoneType)
            {
                return listOfZones[i];
            }
        }

        return null;
    }

    /// <summary>
    /// First SpecificZone on the cell with the requested specificZoneType, or null.
    /// </summary>
    public SpecificZone GetZoneByTypeFromPosition(Vector3 position, Enums.SpecificZoneType zoneType)
    {
        List<SpecificZone> listOfZones = GetListOfAllObjectsFromVector<SpecificZone>(position);

        for (int i = 0; i < listOfZones.Count; i++)
        {
            if (listOfZones[i] == null)
            {
                continue;
            }

            if (listOfZones[i].specificZoneType == zoneType)
            {
                return listOfZones[i];
            }
        }

        return null;
    }

    #endregion

    #region Person Grid
    /// <summary>
    /// The Vector2 becomes a Vector3 with z 0. Returns null when the position has no cell.
    /// </summary>
    public PersonNode GetPersonNodeFromPosition(Vector2 worldPosition)
    {
        gridRef = GetGridReferenceFromPosition(worldPosition, true);
        if (gridRef != null)
        {
            return gridRef.personNode;
        }
        return null;
    }

    /// <summary>
    /// Returns the shared neighbours list filled by SortOutNonWalkableCorners.
    /// </summary>
    public List<PersonNode> GetNeighbours(PersonNode node, bool allowDiagonalCrossing)
    {
        return SortOutNonWalkableCorners(node, allowDiagonalCrossing);
    }

    /// <summary>
    /// Returns the node at the rounded position if it is walkable. Otherwise it searches square
    /// rings of growing radius around that position. Ring 1 tests the 8 surrounding cells; ring 2
    /// tests only the 16 new ones (5 x 5 minus the inner 3 x 3), because searchedPositions filters
    /// out positions already tested. Within a ring, cells are tested column by column from the
    /// lowest x, so the first walkable hit can be a ring corner rather than the closest cell by
    /// straight-line distance.
    /// </summary>
    public PersonNode GetNearestNode(Vector3 position)
    {
        personNode = null;
        position = Utils.RoundVectorToInt(position);

        // Get if exist
        personNode = GetPersonNodeFromPosition(position);
        if (personNode != null && personNode.isWalkable)
        {
            return personNode;
        }

        searchedPositions.Clear();
        currentList.Clear();

        int iterationCount = 0;

        // Up to 999 rings, about 1999 x 1999 positions, are tested before null is returned.
        for (int range = 1; range < 1000; range++)
        {
            currentList.Clear();
            for (int x = -range; x <= range; x++)
            {
                for (int y = -range; y <= range; y++)
                {
                    if (x == 0 && y == 0)
                    {
                        continue;
                    }

                    pos = new Vector3(position.x + x, position.y + y);

                    if (!searchedPositions.Contains(pos))
                    {
                        currentList.Add(pos);
                    }

                }
            }

            // Positions outside the grid yield null nodes and are only marked as searched.
            for (int i = 0; i < currentList.Count; i++)
            {
                searchedPositions.Add(currentList[i]);
                iterationCount++;
                personNode = GetPersonNodeFromPosition(currentList[i]);
                if (personNode != null)
                {
                    if (personNode.isWalkable)
                    {
                        return personNode;
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Like GetNearestNode, but a node also needs permissions.HasAccess for its generic and
    /// specific zone types. Only rings 1 to 9 are searched, at most 19 x 19 - 1 = 360 positions.
    /// Returns null if none qualifies.
    /// </summary>
    public PersonNode GetNearestNodeWithAccess(Vector3 position, PersonPermissions permissions)
    {
        personNode = null;
        position = Utils.RoundVectorToInt(position);

        // Get if exist
        personNode = GetPersonNodeFromPosition(position);
        if (personNode != null)
        {
            if (personNode.isWalkable)
            {
                if (permissions.HasAccess((personNode.genericZoneType), personNode.specificZoneType))
                {
                    return personNode;
                }
            }
        }

        searchedPositions.Clear();
        currentList.Clear();

        int iterationCount = 0;

        for (int range = 1; range < 10; range++)
        {
            currentList.Clear();
            for (int x = -range; x <= range; x++)
            {
                for (int y = -range; y <= range; y++)
                {
                    if (x == 0 && y == 0)
                    {
                        continue;
                    }

                    pos = new Vector3(position.x + x, position.y + y);

                    if (!searchedPositions.Contains(pos))
                    {
                        currentList.Add(pos);
                    }

                }
            }

            // Shuffled before testing, so among several acceptable cells in the same ring the
            // choice is random.
            Utils.ShuffleList<Vector3>(currentList);

            for (int i = 0; i < currentList.Count; i++)
            {
                searchedPositions.Add(currentList[i]);
                iterationCount++;
                personNode = GetPersonNodeFromPosition(currentList[i]);
                if (personNode != null)
                {
                    if (personNode.isWalkable)
                    {
                        if (permissions.HasAccess((personNode.genericZoneType), personNode.specificZoneType))
                        {
                            return personNode;
                        }
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Picks a neighbour of the nearest walkable node that is walkable and has the same generic and
    /// specific zone types. It shuffles the array returned by Neighbours and takes the first match.
    /// When no neighbour matches, the nearest node's own position is returned.
    /// </summary>
    public Vector2 GetNearestRandomWalkablePosition(Vector2 referencePosition, PersonPermissions permissions)
    {
        tempNode = GetNearestNode(referencePosition);
        tempNodeArray = tempNode.Neighbours;
        Utils.ShuffleList<Nodes.PersonNode>(tempNodeArray);

        for (int i = 0; i < tempNodeArray.Length; i++)
        {
            if (tempNodeArray[i] == null)
            {
                continue;
            }

            if (AreNodePermissionsCompatible(tempNode, tempNodeArray[i]))
            {
                tempNode = tempNodeArray[i];
                break;
            }
        }

        return tempNode.worldPosition;
    }

    /// <summary>
    /// True as soon as any PlaceableItem on the cell has the given itemType.
    /// </summary>
    public bool CheckIfItemTypeExistOnPos(Vector3 position, Enums.ItemType itemType)
    {
        List<PlaceableItem> listOfItems = GetListOfAllObjectsFromVector<PlaceableItem>(position);

        for (int i = 0; i < listOfItems.Count; i++)
        {
            if (listOfItems[i] == null)
            {
                continue;
            }

            if (listOfItems[i].itemType == itemType)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True as soon as any PlaceableStructure on the cell has the given structureType.
    /// </summary>
    public bool CheckIfStructureTypeExistOnPos(Vector3 position, Enums.StructureType structureType)
    {
        List<PlaceableStructure> listOfStructures = GetListOfAllObjectsFromVector<PlaceableStructure>(position);

        for (int i = 0; i < listOfStructures.Count; i++)
        {
            if (listOfStructures[i] == null)
            {
                continue;
            }

            if (listOfStructures[i].structureType == structureType)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True as soon as any GenericZone on the cell has the given genericZoneType.
    /// </summary>
    public bool CheckIfGenericZoneTypeExistOnPos(Vector3 position, Enums.GenericZoneType genericZoneType)
    {
        List<GenericZone> listOfGz = GetListOfAllObjectsFromVector<GenericZone>(position);

        for (int i = 0; i < listOfGz.Count; i++)
        {
            if (listOfGz[i] == null)
            {
                continue;
            }

            if (listOfGz[i].genericZoneType == genericZoneType)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True as soon as any SpecificZone on the cell has the given specificZoneType.
    /// </summary>
    public bool CheckIfSpecificZoneTypeExistOnPos(Vector3 position, Enums.SpecificZoneType specificZoneType)
    {
        List<SpecificZone> listOfSz = GetListOfAllObjectsFromVector<SpecificZone>(position);

        for (int i = 0; i < listOfSz.Count; i++)
        {
            if (listOfSz[i] == null)
            {
                continue;
            }

            if (listOfSz[i].specificZoneType == specificZoneType)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Inside and Both placements need a walkable node whose generic zone equals the requested one;
    /// Outside needs only a walkable node. For example, an Inside request for OpenZone on a
    /// walkable SecureZone node gives false, while an Outside request on that node gives true.
    /// Missing nodes and any other placement value give false.
    /// </summary>
    public bool IsPositionWalkable(Vector2 requestedPosition, Enums.ItemPlacementArea requestedPlacementArea, Enums.GenericZoneType genericZoneType)
    {
        personNode = GetPersonNodeFromPosition(requestedPosition);
        if (personNode == null)
        {
            return false;
        }

        if (requestedPlacementArea == Enums.ItemPlacementArea.Inside || requestedPlacementArea == Enums.ItemPlacementArea.Both)
        {
            if (personNode.isWalkable)
            {
                if (personNode.genericZoneType == genericZoneType)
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
        else if (requestedPlacementArea == Enums.ItemPlacementArea.Outside)
        {
            if (personNode.isWalkable)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        return false;
    }

    /// <summary>
    /// Only the comparer's walkability is checked, and both zone types must be equal on the two
    /// nodes.
    /// </summary>
    private bool AreNodePermissionsCompatible(PersonNode currentNode, PersonNode comparerNode)
    {
        return comparerNode.isWalkable && (currentNode.genericZoneType == comparerNode.genericZoneType) && (currentNode.specificZoneType == comparerNode.specificZoneType);
    }

    /// <summary>
    /// Passes the arguments to Unoccupy on every existing cell's node, so the cost is the full grid
    /// size.
    /// </summary>
    public void UnoccupyAll(string referenceID, Vector3 occupyingObjectsTargetNodePosition, string queueObjectReferenceID)
    {
        foreach (GridReference gridRef in mainGrid)
        {
            if (gridRef == null)
            {
                continue;
            }

            gridRef.personNode.Unoccupy(referenceID, occupyingObjectsTargetNodePosition, queueObjectReferenceID);
        }
    }

    /// <summary>
    /// Positions come from the rectangle between the two points. A built item covering several of
    /// them has UpdateItemZoneTypes called once per covered cell, and unbuilt items are skipped.
    /// </summary>
    public void UpdateItemZoneTypesBetweenPos(Vector3 firstPos, Vector3 secondPos)
    {
        Vector3[] positions = Utils.GetAllPositionsBetween(firstPos, secondPos);

        for (int i = 0; i < positions.Length; i++)
        {
            gridRef = GetGridReferenceFromPosition(positions[i], true);
            List<PlaceableItem> listOfPlo = GetListOfAllObjectsFromGridReference<PlaceableItem>(gridRef);
            for (int j = 0; j < listOfPlo.Count; j++)
            {
                if (listOfPlo[j] == null || !listOfPlo[j].isBuilt)
                {
                    continue;
                }
                listOfPlo[j].UpdateItemZoneTypes();
            }
        }
    }

    /// <summary>
    /// Same per-cell pass for built rooms, calling UpdateRoomZoneTypes.
    /// </summary>
    public void UpdateRoomsBetweenPos(Vector3 firstPos, Vector3 secondPos)
    {
        Vector3[] positions = Utils.GetAllPositionsBetween(firstPos, secondPos);

        for (int i = 0; i < positions.Length; i++)
        {
            gridRef = GetGridReferenceFromPosition(positions[i], true);
            List<PlaceableRoom> listOfPlo = GetListOfAllObjectsFromGridReference<PlaceableRoom>(gridRef);
            for (int j = 0; j < listOfPlo.Count; j++)
            {
                if (listOfPlo[j] == null || !listOfPlo[j].isBuilt)
                {
                    continue;
                }
                listOfPlo[j].UpdateRoomZoneTypes();
            }
        }
    }

    /// <summary>
    /// Does nothing when either of the boundary's first two border entries is null. Otherwise it
    /// recomputes every cell of the rectangle derived from them.
    /// </summary>
    public void UpdateWalkableAreaInMainGrid(BoundaryHandler boundary)
    {
        if (boundary.GetBorder()[0] == null || boundary.GetBorder()[1] == null)
            return;
        alteredStartPos = Utils.GetAlteredPositionForDrag(boundary.GetBorder()[0].position, boundary.GetBorder()[1].position, true);
        alteredEndPos = Utils.GetAlteredPositionForDrag(boundary.GetBorder()[0].position, boundary.GetBorder()[1].position, false);

        UpdateGrid(alteredStartPos, alteredEndPos);
    }

    /// <summary>
    /// Recomputes walkability and zones of the existing cells in the rectangle. Unlike
    /// UpdateFullGrid, it neither refreshes neighbour links nor rebuilds zone areas.
    /// </summary>
    public void UpdateGrid(Vector3 firstPos, Vector3 secondPos)
    {
        UpdateGridThread(Utils.GetAllPositionsBetween(firstPos, secondPos));
    }

    /// <summary>
    /// Runs on the calling thread; cells that do not exist are skipped.
    /// </summary>
    private void UpdateGridThread(Vector3[] array)
    {
        for (int i = 0; i < array.Length; i++)
        {
            gridRef = GetGridReferenceFromPosition(array[i], true);
            if (gridRef != null)
            {
                UpdateGridReference(gridRef);
            }
        }
    }

    /// <summary>
    /// Invoking the ThreadStart delegate directly just calls it on the current thread, so the areas
    /// are updated before this method returns.
    /// </summary>
    public void UpdateZoneArea(Vector3[] array)
    {
        ThreadStart threadStart = delegate { UpdateZoneAreaThread(array); };
        threadStart.Invoke();

    }
    /// <summary>
    /// For each given position whose node is in a SecureZone and not yet in an area, flood-fills a
    /// new area numbered after the highest existing one, passing the array length as maxSize. Later
    /// positions reached by that fill are skipped, because ZoneAreaExists then finds them.
    /// </summary>
    public void UpdateZoneAreaThread(Vector3[] array)
    {
        for (int i = 0; i < array.Length; i++)
        {
            gridRef = GetGridReferenceFromPosition(array[i], false);
            if (gridRef == null)
            {
                continue;
            }

            if (gridRef.personNode.genericZoneType != Enums.GenericZoneType.SecureZone)
            {
                continue;
            }

            if (!ZoneAreaExists(gridRef.personNode.worldPosition))
            {
                CreateZoneArea(gridRef.personNode, new ZoneArea(GetNextZoneAreaNbr()), array.Length);
            }
        }
    }

    /// <summary>
    /// Same as UpdateZoneAreaThread for every cell of the world, with MaxSize as maxSize. Entries
    /// already in listOfZoneAreas are kept, so secure cells that already belong to an area are not
    /// filled again.
    /// </summary>
    private void UpdateSecureAreas()
    {
        for (int x = 0; x < WorldSize.x; x++)
        {
            for (int y = 0; y < WorldSize.y; y++)
            {
                gridRef = GetGridReferenceFromPosition(new Vector3(x, y), false);
                if (gridRef == null)
                {
                    continue;
                }

                if (gridRef.personNode.genericZoneType != Enums.GenericZoneType.SecureZone)
                {
                    continue;
                }

                if (!ZoneAreaExists(gridRef.personNode.worldPosition))
                {
                    CreateZoneArea(gridRef.personNode, new ZoneArea(GetNextZoneAreaNbr()), MaxSize);
                }
            }
        }
    }

    /// <summary>
    /// The delegate is invoked directly, so the full recompute runs synchronously on the caller's
    /// thread.
    /// </summary>
    public void UpdateFullGrid()
    {
        ThreadStart threadStart = delegate { UpdateFullGridThread(); };
        threadStart.Invoke();
    }

    /// <summary>
    /// Recomputes each cell and refreshes its neighbour links, then builds secure areas. The areas
    /// come last because CreateZoneArea follows the genericZoneType values that the recompute sets.
    /// </summary>
    private void UpdateFullGridThread()
    {
        for (int x = 0; x < WorldSize.x; x++)
        {
            for (int y = 0; y < WorldSize.y; y++)
            {
                gridRef = GetGridReferenceFromPosition(new Vector3(x, y), false);
                if (gridRef != null)
                {
                    UpdateGridReference(gridRef);
                    gridRef.personNode.SetNeighbours();
                }
            }
        }

        ThreadStart threadStart = delegate { UpdateSecureAreas(); };
        threadStart.Invoke();
    }

    /// <summary>
    /// Recomputes one cell only; neighbours and zone areas are left as they are.
    /// </summary>
    public void UpdateGridAtPosition(Vector3 position)
    {
        gridRef = GetGridReferenceFromPosition(position, true);
        if (gridRef != null)
        {
            UpdateGridReference(gridRef);
        }
    }

    /// <summary>
    /// Starts from walkable, GlobalZone and no specific zone, then folds in every active boundary
    /// object that built objects on this cell have at its position. Any one on the unwalkable layer
    /// makes the node unwalkable, and its tags are ignored. SecureZone wins over OpenZone in either
    /// order: open then secure, and secure then open, both end as SecureZone. Between StaffZone and
    /// RestrictedZone the last boundary seen wins, and other tags never clear either of them.
    /// </summary>
    private void UpdateGridReference(GridReference gr)
    {
        ResetGridReference(gr);

        listOfPlo = GetListOfAllObjectsFromGridReference<PlaceableObject>(gr);
        bool walkable = true;

        for (int i = 0; i < listOfPlo.Count; i++)
        {
            if (listOfPlo[i] == null || !listOfPlo[i].isBuilt)
            {
                continue;
            }

            // Uses the shared gridRef field's position. Every caller in this class sets that field
            // to the cell passed as gr just before the call, and this line depends on that.
            listOfBoundary = listOfPlo[i].boundary.GetAllPersonGridAtPos(gridRef.position);

            for (int j = 0; j < listOfBoundary.Count; j++)
            {
                if (!listOfBoundary[j].gameObject.activeInHierarchy)
                {
                    continue;
                }

                if (listOfBoundary[j].gameObject.layer == unWalkableLayer)
                {
                    walkable = false;
                }
                else
                {
                    if (listOfBoundary[j].gameObject.CompareTag(secureZoneString))
                    {
                        gr.personNode.genericZoneType = Enums.GenericZoneType.SecureZone;
                    }
                    else if (listOfBoundary[j].gameObject.CompareTag(openZoneString) && gr.personNode.genericZoneType != Enums.GenericZoneType.SecureZone)
                    {
                        gr.personNode.genericZoneType = Enums.GenericZoneType.OpenZone;
                    }

                    if (listOfBoundary[j].gameObject.CompareTag(restrictedZoneString))
                    {
                        gr.personNode.specificZoneType = Enums.SpecificZoneType.RestrictedZone;
                    }
                    else if (listOfBoundary[j].gameObject.CompareTag(staffZoneString))
                    {
                        gr.personNode.specificZoneType = Enums.SpecificZoneType.StaffZone;
                    }
                    else if (gr.personNode.specificZoneType != Enums.SpecificZoneType.StaffZone && gr.personNode.specificZoneType != Enums.SpecificZoneType.RestrictedZone)
                    {
                        gr.personNode.specificZoneType = Enums.SpecificZoneType.None;
                    }
                }
            }
        }

        // Written after the loop, so a later walkable boundary cannot undo an earlier unwalkable
        // one.
        gr.personNode.isWalkable = walkable;
    }

    /// <summary>
    /// Resets zones and walkability of every cell; null cells are skipped by ResetGridReference.
    /// Counters, information entries and zone areas are untouched.
    /// </summary>
    public void ResetFullGrid()
    {
        foreach (GridReference gridRef in mainGrid)
        {
            ResetGridReference(gridRef);
        }
    }

    private void ResetGridReference(GridReference gr)
    {
        if (gr != null)
        {
            gr.personNode.isWalkable = true;
            gr.personNode.genericZoneType = Enums.GenericZoneType.GlobalZone;
            gr.personNode.specificZoneType = Enums.SpecificZoneType.None;
        }
    }

    /// <summary>
    /// Sets the movement penalty of an existing cell's node. The main-grid gizmo marks cells with a
    /// positive penalty and at least one information entry in red.
    /// </summary>
    public void SetPenalty(Vector3 position, int movementPenalty)
    {
        gridRef = GetGridReferenceFromPosition(position, false);
        if (gridRef != null)
        {
            gridRef.personNode.MovementPenalty = movementPenalty;
        }
    }

    /// <summary>
    /// Collects walkable neighbours: the four orthogonal ones first (Back, Right, Front, Left,
    /// flagged A to D), then the diagonals. Without diagonal crossing, a diagonal is kept only when
    /// both orthogonals beside it are walkable: BottomLeft needs Left and Back, BottomRight needs
    /// Back and Right, TopRight needs Right and Front, and TopLeft needs Front and Left. For
    /// example, with Back walkable but Left blocked, BottomLeft is dropped even if it is walkable
    /// itself.
    /// </summary>
    public List<PersonNode> SortOutNonWalkableCorners(PersonNode node, bool allowDiagonalCrossing)
    {
        neighbours.Clear();
        pNode = null;
        bool isAWalkable = false;
        bool isBWalkable = false;
        bool isCWalkable = false;
        bool isDWalkable = false;

        bool _bottomLeft;
        bool _bottomRight;
        bool _topRight;
        bool _topLeft;

        pNode = node.GetNodeByNeighbour(Enums.CornerType.Back);
        if (pNode != null)
        {
            if (pNode.isWalkable)
            {
                neighbours.Add(pNode);
                isAWalkable = true;
            }
        }

        pNode = node.GetNodeByNeighbour(Enums.CornerType.Right);
        if (pNode != null)
        {
            if (pNode.isWalkable)
            {
                neighbours.Add(pNode);
                isBWalkable = true;
            }
        }

        pNode = node.GetNodeByNeighbour(Enums.CornerType.Front);
        if (pNode != null)
        {
            if (pNode.isWalkable)
            {
                neighbours.Add(pNode);
                isCWalkable = true;
            }
        }

        pNode = node.GetNodeByNeighbour(Enums.CornerType.Left);
        if (pNode != null)
        {
            if (pNode.isWalkable)
            {
                neighbours.Add(pNode);
                isDWalkable = true;
            }
        }

        // With diagonal crossing, every walkable diagonal is kept, even when both orthogonals
        // beside it are blocked.
        if (allowDiagonalCrossing)
        {
            _bottomLeft = true;
            _bottomRight = true;
            _topRight = true;
            _topLeft = true;
        }
        else
        {
            _bottomLeft = isDWalkable && isAWalkable;
            _bottomRight = isAWalkable && isBWalkable;
            _topRight = isBWalkable && isCWalkable;
            _topLeft = isCWalkable && isDWalkable;
        }

        pNode = node.GetNodeByNeighbour(Enums.CornerType.BottomLeft);
        if (_bottomLeft && pNode != null)
        {
            if (pNode.isWalkable)
            {
                neighbours.Add(pNode);
            }
        }

        pNode = node.GetNodeByNeighbour(Enums.CornerType.BottomRight);
        if (_bottomRight && pNode != null)
        {
            if (pNode.isWalkable)
            {
                neighbours.Add(pNode);
            }
        }

        pNode = node.GetNodeByNeighbour(Enums.CornerType.TopRight);
        if (_topRight && pNode != null)
        {
            if (pNode.isWalkable)
            {
                neighbours.Add(pNode);
            }
        }

        pNode = node.GetNodeByNeighbour(Enums.CornerType.TopLeft);
        if (_topLeft && pNode != null)
        {
            if (pNode.isWalkable)
            {
                neighbours.Add(pNode);
            }
        }

        return neighbours;
    }

    /// <summary>
    /// Accepts x from 1 up to and including WorldSize.x, and the same for y. In a 90 x 60 world,
    /// (0.5, 10) is outside while (90, 60) is inside.
    /// </summary>
    public bool IsWithinGameWorld(Vector3 position)
    {
        if (position.x < 1 || position.x > WorldSize.x || position.y < 1 || position.y > WorldSize.y)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Uses float division and tests the blocks in a fixed order, returning the first match, so
    /// overlapping edges go to the earlier block. In a 90 x 60 world (xDiv 30, yDiv 30), (45, 10)
    /// is Center. (30.5, 30.5) fails Center because y is not below 30, and matches Left because x
    /// and y are both below 31. (60, 10) falls through to Right. (0, 10), or any point outside the
    /// world, matches nothing and returns Back.
    /// </summary>
    public Enums.CornerType GetUnlockableZone(Vector3 position)
    {
        float yDiv = WorldSize.y / 2;
        float xDiv = WorldSize.x / 3;

        //CENTER
        if (position.x > xDiv && position.x < WorldSize.x - xDiv && position.y > 0 && position.y < WorldSize.y - yDiv)
        {
            return Enums.CornerType.Center; ;
        }

        //LEFT
        if (position.x > 0 && position.x < WorldSize.x - (xDiv * 2) + 1 && position.y > 0 && position.y < WorldSize.y - (yDiv) + 1)
        {
            return Enums.CornerType.Left;
        }

        //TOP LEFT
        if (position.x > 0 && position.x < WorldSize.x - (xDiv * 2) + 1 && position.y > yDiv && position.y < WorldSize.y)
        {
            return Enums.CornerType.TopLeft;
        }

        //FRONT
        if (position.x > xDiv && position.x < WorldSize.x - xDiv && position.y > yDiv - 1 && position.y < WorldSize.y)
        {
            return Enums.CornerType.Front;
        }

        //TOP RIGHT
        if (position.x > (xDiv * 2) - 1 && position.x < WorldSize.x && position.y > yDiv - 1 && position.y < WorldSize.y)
        {
            return Enums.CornerType.TopRight;
        }

        //RIGHT
        if (position.x > (xDiv * 2) - 1 && position.x < WorldSize.x && position.y > 0 && position.y < WorldSize.y - yDiv)
        {
            return Enums.CornerType.Right;
        }

        //BACK
        return Enums.CornerType.Back;
    }

    /// <summary>
    /// Calls SetAsUnoccupied on the node of every existing cell.
    /// </summary>
    public void UnoccupyAllPersonNodes()
    {
        for (int x = 0; x < WorldSize.x; x++)
        {
            for (int y = 0; y < WorldSize.y; y++)
            {
                gridRef = GetGridReferenceFromPosition(new Vector3(x, y), false);
                if (gridRef != null)
                {
                    gridRef.personNode.SetAsUnoccupied();
                }
            }
        }
    }
    #endregion

    #region Debug

    /// <summary>
    /// Editor drawing, with each part switched on by its own flag.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (displayPersonCounterGizmos)
        {
            foreach (GridReference gridRef in mainGrid)
            {
                if (gridRef != null && gridRef.paxCounter > 0)
                {
                    // Color.Lerp clamps its factor, so a counter of 50 draws halfway from the
                    // reference colour to green, and 100 or more draws full green.
                    Gizmos.color = Color.Lerp(Singleton<DataPlaceholder>.Instance.invisibleColorReference, Color.green, gridRef.paxCounter / 100f);
                    Gizmos.DrawCube(gridRef.position, Vector3.one);
                }
            }
        }

        // Skipped until Initialize has allocated mainGrid.
        if (displayPersonGridGizmos && mainGrid != null)
        {
            foreach (GridReference gridRef in mainGrid)
            {
                if (gridRef == null)
                {
                    continue;
                }

                if (gridRef.personNode == null)
                {
                    continue;
                }

                // Unwalkable nodes get a black cross. Walkable ones get a rising stroke for a
                // secure or open generic zone and a falling stroke for a staff or restricted
                // specific zone, so one cell can show both.
                if (!gridRef.personNode.isWalkable)
                {
                    Gizmos.color = Singleton<DataPlaceholder>.Instance.blackColor;
                    Gizmos.DrawLine(new Vector3(gridRef.personNode.worldPosition.x - 0.25f, gridRef.personNode.worldPosition.y - 0.25f), new Vector3(gridRef.personNode.worldPosition.x + 0.25f, gridRef.personNode.worldPosition.y + 0.25f));
                    Gizmos.DrawLine(new Vector3(gridRef.personNode.worldPosition.x - 0.25f, gridRef.personNode.worldPosition.y + 0.25f), new Vector3(gridRef.personNode.worldPosition.x + 0.25f, gridRef.personNode.worldPosition.y - 0.25f));
                }
                else
                {
                    if (gridRef.personNode.genericZoneType == Enums.GenericZoneType.SecureZone)
                    {
                        Gizmos.color = Singleton<DataPlaceholder>.Instance.lightRedColor;
                        Gizmos.DrawLine(new Vector3(gridRef.personNode.worldPosition.x - 0.25f, gridRef.personNode.worldPosition.y - 0.25f), new Vector3(gridRef.personNode.worldPosition.x + 0.25f, gridRef.personNode.worldPosition.y + 0.25f));
                    }
                    else if (gridRef.personNode.genericZoneType == Enums.GenericZoneType.OpenZone)
                    {
                        Gizmos.color = Singleton<DataPlaceholder>.Instance.lightGreenColor;
                        Gizmos.DrawLine(new Vector3(gridRef.personNode.worldPosition.x - 0.25f, gridRef.personNode.worldPosition.y - 0.25f), new Vector3(gridRef.personNode.worldPosition.x + 0.25f, gridRef.personNode.worldPosition.y + 0.25f));
                    }

                    if (gridRef.personNode.specificZoneType == Enums.SpecificZoneType.StaffZone)
                    {
                        Gizmos.color = Singleton<DataPlaceholder>.Instance.orangeColor;
                        Gizmos.DrawLine(new Vector3(gridRef.personNode.worldPosition.x - 0.25f, gridRef.personNode.worldPosition.y + 0.25f), new Vector3(gridRef.personNode.worldPosition.x + 0.25f, gridRef.personNode.worldPosition.y - 0.25f));
                    }
                    else if (gridRef.personNode.specificZoneType == Enums.SpecificZoneType.RestrictedZone)
                    {
                        Gizmos.color = Color.blue;
                        Gizmos.DrawLine(new Vector3(gridRef.personNode.worldPosition.x - 0.25f, gridRef.personNode.worldPosition.y + 0.25f), new Vector3(gridRef.personNode.worldPosition.x + 0.25f, gridRef.personNode.worldPosition.y - 0.25f));
                    }
                }
            }
        }

        if (displayMainGridGizmos)
        {
            foreach (GridReference gridRef in mainGrid)
            {
                if (gridRef == null)
                {
                    continue;
                }

                // The penalty mark is drawn once per information entry, so cells without entries
                // never show it, even with a positive penalty.
                for (int i = 0; i < gridRef.information.Count; i++)
                {

                    if (gridRef.personNode != null && gridRef.personNode.MovementPenalty > 0)
                    {
                        Gizmos.color = Color.red;
                        Gizmos.DrawLine(new Vector3(gridRef.position.x - 0.25f, gridRef.position.y - 0.25f), new Vector3(gridRef.position.x + 0.25f, gridRef.position.y + 0.25f));
                    }
                }
            }
        }

        // Colours a cube at the snapped mouse cell by priority: unwalkable black, then GlobalZone
        // white, StaffZone orange, SecureZone red, RestrictedZone blue and OpenZone green. If none
        // applies, the colour left from earlier drawing is used.
        if (enableNodeReader)
        {
            PersonNode _tempNode = GetPersonNodeFromPosition(Singleton<CameraController>.Instance.GetMousePostionSnapped(nodeDiameter, Vector2.zero));
            if (!_tempNode.isWalkable)
            {
                Gizmos.color = Color.black;
            }
            else
            {
                if (_tempNode.genericZoneType == Enums.GenericZoneType.GlobalZone)
                {
                    Gizmos.color = Color.white;
                }
                else if (_tempNode.specificZoneType == Enums.SpecificZoneType.StaffZone)
                {
                    Gizmos.color = Singleton<DataPlaceholder>.Instance.orangeColor;
                }
                else if (_tempNode.genericZoneType == Enums.GenericZoneType.SecureZone)
                {
                    Gizmos.color = Color.red;
                }
                else if (_tempNode.specificZoneType == Enums.SpecificZoneType.RestrictedZone)
                {
                    Gizmos.color = Color.blue;
                }
                else if (_tempNode.genericZoneType == Enums.GenericZoneType.OpenZone)
                {
                    Gizmos.color = Color.green;
                }
            }

            Gizmos.DrawCube(Singleton<CameraController>.Instance.GetMousePostionSnapped(nodeDiameter, Vector2.zero), new Vector3(1, 1, 0));
        }


        // Marks the positions held in tmpPosList, which MergeZoneAreas fills and then clears.
        if (tmpPosList != null)
        {
            for (int i = 0; i < tmpPosList.Count; i++)
            {
                Gizmos.color = Color.red;
                Gizmos.DrawSphere(tmpPosList[i], 0.4f);
            }
        }
    }

    /// <summary>
    /// Started by Initialize and loops forever. While the reader is enabled, it prints the node
    /// under the mouse and waits Utils.veryShortWait; otherwise it checks the flag again after
    /// Utils.threeSecondWait.
    /// </summary>
    private IEnumerator NodeReader()
    {
        while (true)
        {
            if (enableNodeReader == true)
            {
                PersonNode _tempNode = GetPersonNodeFromPosition(Singleton<CameraController>.Instance.GetMousePostionSnapped(nodeDiameter, Vector2.zero));

                // Each occupant ID is appended after ", ", so the text starts with a separator, as
                // in ", a, b".
                string occupants = string.Empty;
                for (int i = 0; i < _tempNode.GetOccupantReferenceIDs().Count; i++)
                {
                    occupants = occupants + ", " + _tempNode.GetOccupantReferenceIDs()[i];
                }

                print("POSITION: " + _tempNode.worldPosition + " | Walkable: " + _tempNode.isWalkable + " | Generic: " + _tempNode.genericZoneType + " | Specific: " + _tempNode.specificZoneType + " | Occupied: " + _tempNode.IsOccupied() + " by " + occupants);
                yield return Utils.veryShortWait;
            }
            else
            {
                yield return Utils.threeSecondWait;
            }
        }
    }
    #endregion

    #region ZoneArea
    /// <summary>
    /// Linear scan over all registered areas.
    /// </summary>
    public bool ZoneAreaExists(Vector3 position)
    {
        for (int i = 0; i < listOfZoneAreas.Count; i++)
        {
            if (listOfZoneAreas[i].ContainsPosition(position))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The next number is one above the highest in use, or 0 for an empty list; areas numbered 0
    /// and 2 give 3. A number freed by a merge comes back only if it was above every remaining one.
    /// </summary>
    private int GetNextZoneAreaNbr()
    {
        return listOfZoneAreas.Count == 0 ? 0 : listOfZoneAreas.Max(z => z.nbr) + 1;
    }

    /// <summary>
    /// Removes the tile from the first area containing it. The area stays registered even if this
    /// leaves it empty.
    /// </summary>
    public void RemoveFromZoneArea(Vector3 position)
    {
        ZoneArea zoneArea = GetZoneAreaFromPosition(position);
        if (zoneArea != null)
        {
            zoneArea.RemoveZoneTile(position);
        }
    }

    /// <summary>
    /// Returns the first registered area containing the position, or null.
    /// </summary>
    public ZoneArea GetZoneAreaFromPosition(Vector3 position)
    {
        for (int i = 0; i < listOfZoneAreas.Count; i++)
        {
            if (listOfZoneAreas[i].ContainsPosition(position))
            {
                return listOfZoneAreas[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Folds newZoneArea into existingZoneArea, which survives and keeps the lower of the two
    /// numbers. Merging area 3 into area 1 leaves number 1, while merging area 0 into area 2
    /// renumbers it 0. Exits, checkpoints and tiles are copied across, newZoneArea is dropped from
    /// the list if it was registered, and existingZoneArea is returned.
    /// </summary>
    public ZoneArea MergeZoneAreas(ZoneArea newZoneArea, ZoneArea existingZoneArea)
    {
        if (newZoneArea.nbr < existingZoneArea.nbr)
        {
            existingZoneArea.nbr = newZoneArea.nbr;
        }

        for (int i = 0; i < newZoneArea.securityExits.Count; i++)
        {
            existingZoneArea.AddSecurityExit(newZoneArea.securityExits[i]);
        }

        for (int i = 0; i < newZoneArea.securityCheckpoints.Count; i++)
        {
            existingZoneArea.AddSecurityCheckpoint(newZoneArea.securityCheckpoints[i]);
        }

        // The tiles are copied into tmpPosList before being added, and that list is cleared
        // afterwards.
        tmpPosList = newZoneArea.zoneTiles.ToList();
        for (int i = 0; i < tmpPosList.Count; i++)
        {
            existingZoneArea.AddZoneTile(tmpPosList[i]);
        }

        if (listOfZoneAreas.Contains(newZoneArea))
        {
            listOfZoneAreas.Remove(newZoneArea);
        }

        tmpPosList.Clear();
        return existingZoneArea;
    }

    /// <summary>
    /// Builds a holder area from the object's border positions, numbered after the highest existing
    /// area. Border positions already inside another area mark that area for merging instead of
    /// becoming holder tiles. The holder is then merged into each marked area in turn, each result
    /// becoming the next holder, so everything ends in the last marked area, carrying the lowest
    /// number among them. When no area is marked, the holder is not added to listOfZoneAreas here.
    /// </summary>
    public void TryCreateAreaFromItem(PlaceableObject plo)
    {
        ZoneArea holderArea = new ZoneArea(GetNextZoneAreaNbr());
        ZoneArea zoneArea;
        Vector3[] positions = plo.boundary.GetAllBorderPositions();

        List<ZoneArea> listOfZoneAreasToBeMerged = new List<ZoneArea>();

        // Security exits and stations register their own ID with the holder; other objects
        // contribute only tiles.
        if (plo is SecurityAreaExitController)
        {
            holderArea.AddSecurityExit(plo.GetReferenceID());
        }
        else if (plo is SecurityStationController)
        {
            holderArea.AddSecurityCheckpoint(plo.GetReferenceID());
        }

        for (int i = 0; i < positions.Length; i++)
        {
            zoneArea = GetZoneAreaFromPosition(positions[i]);
            if (zoneArea != null && zoneArea.nbr != holderArea.nbr)
            {
                if (!listOfZoneAreasToBeMerged.Contains(zoneArea))
                {
                    listOfZoneAreasToBeMerged.Add(zoneArea);
                }
            }
            else
            {
                holderArea.AddZoneTile(positions[i]);

            }
        }

        for (int i = 0; i < listOfZoneAreasToBeMerged.Count; i++)
        {
            holderArea = MergeZoneAreas(holderArea, listOfZoneAreasToBeMerged[i]);
        }
    }

    /// <summary>
    /// Rounds the position and returns the number of the first area containing it, or 0 when none
    /// does.
    /// </summary>
    public int GetSecurityAreaNumberFromPosition(Vector3 position)
    {
        for (int i = 0; i < listOfZoneAreas.Count; i++)
        {
            if (listOfZoneAreas[i].ContainsPosition(Utils.RoundVectorToInt(position)))
            {
                return listOfZoneAreas[i].nbr;
            }
        }

        return 0;
    }

    public List<string> GetListOfSecurityCheckpointsFromPosition(Vector3 position)
    {
        return GetListOfSecurityCheckpointsInZoneArea(GetSecurityAreaNumberFromPosition(position));
    }

    /// <summary>
    /// Returns the checkpoint IDs of the first area with that number, or a new empty list when none
    /// has it.
    /// </summary>
    public List<string> GetListOfSecurityCheckpointsInZoneArea(int nbr)
    {
        for (int i = 0; i < listOfZoneAreas.Count; i++)
        {
            if (listOfZoneAreas[i].nbr == nbr)
            {
                return listOfZoneAreas[i].securityCheckpoints;
            }
        }
        return new List<string>();
    }

    public List<string> GetListOfSecurityExitsFromPosition(Vector3 position)
    {
        return GetListOfSecurityExitsInZoneArea(GetSecurityAreaNumberFromPosition(position));
    }

    /// <summary>
    /// Returns the exit IDs of the first area with that number, or a new empty list when none has
    /// it.
    /// </summary>
    private List<string> GetListOfSecurityExitsInZoneArea(int nbr)
    {
        for (int i = 0; i < listOfZoneAreas.Count; i++)
        {
            if (listOfZoneAreas[i].nbr == nbr)
            {
                return listOfZoneAreas[i].securityExits;
            }
        }
        return new List<string>();
    }

    /// <summary>
    /// Breadth-first fill from pn through neighbours whose generic zone is SecureZone. openSet is
    /// the first-in, first-out queue and closedSet holds the positions already expanded. If pn
    /// already lies in an area, that area is extended instead of the one passed in. Each newly
    /// queued cell becomes a tile, and any security station or exit found on it adds its ID; pn
    /// itself becomes a tile without these checks. A queued cell that belongs to another area marks
    /// that area for merging.
    /// </summary>
    public void CreateZoneArea(PersonNode pn, ZoneArea zoneArea, int maxSize)
    {
        var closedSet = new HashSet<Vector3>();
        var openSet = new LinkedList<PersonNode>();
        PersonNode[] neighbours = null;
        PersonNode currentNode = pn;
        SecurityStationController ssc = null;
        SecurityAreaExitController saec = null;
        bool areaMerged = false;
        ZoneArea zoneAreaHolder = null;
        List<ZoneArea> zoneAreasToBeMerged = new List<ZoneArea>();

        if (ZoneAreaExists(pn.worldPosition))
        {
            zoneArea = GetZoneAreaFromPosition(pn.worldPosition);
        }

        openSet.AddLast(currentNode);
        zoneArea.AddZoneTile(pn.worldPosition);

        while (openSet.Count > 0)
        {
            currentNode = openSet.First.Value;
            openSet.RemoveFirst();
            closedSet.Add(currentNode.worldPosition);

            neighbours = currentNode.Neighbours;
            for (int i = 0; i < neighbours.Length; i++)
            {
                if (neighbours[i] == null)
                {
                    continue;
                }

                if (closedSet.Contains(neighbours[i].worldPosition))
                {
                    continue;
                }

                if (neighbours[i].genericZoneType != Enums.GenericZoneType.SecureZone)
                {
                    continue;
                }

                // A neighbour is queued only once: closedSet covers expanded nodes, and this
                // linear Contains check covers nodes still waiting.
                if (!openSet.Contains(neighbours[i]))
                {
                    zoneAreaHolder = GetZoneAreaFromPosition(neighbours[i].worldPosition);
                    if (zoneAreaHolder != null && zoneAreaHolder.nbr != zoneArea.nbr)
                    {
                        if (!zoneAreasToBeMerged.Contains(zoneAreaHolder))
                        {
                            zoneAreasToBeMerged.Add(zoneAreaHolder);
                        }
                        areaMerged = true;
                    }

                    openSet.AddLast(neighbours[i]);
                    zoneArea.AddZoneTile(neighbours[i].worldPosition);

                    ssc = GetItemByTypeFromPosition<SecurityStationController>(neighbours[i].worldPosition);
                    if (ssc != null)
                    {
                        zoneArea.AddSecurityCheckpoint(ssc.GetReferenceID());
                    }

                    saec = GetItemByTypeFromPosition<SecurityAreaExitController>(neighbours[i].worldPosition);
                    if (saec != null)
                    {
                        zoneArea.AddSecurityExit(saec.GetReferenceID());
                    }
                }
            }
        }

        // Each merge folds the current area into the next marked one, so the result is the last
        // marked area, carrying the lowest number. Example: filling from (5, 5) as new area 3
        // through (6, 5) into (7, 5), a tile of area 2, marks area 2. Area 3 then merges into area
        // 2, which keeps number 2 and gains the filled tiles.
        for (int i = 0; i < zoneAreasToBeMerged.Count; i++)
        {
            zoneArea = MergeZoneAreas(zoneArea, zoneAreasToBeMerged[i]);
        }

        // Marked areas came from listOfZoneAreas, so a merged result is already registered. Only
        // an area that touched no other is added here.
        if (!areaMerged)
        {
            listOfZoneAreas.Add(zoneArea);
        }
    }
    #endregion
}
