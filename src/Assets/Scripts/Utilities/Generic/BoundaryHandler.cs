/*
 * Manages rectangular areas, each defined by a child object that holds a start corner and an end
 * corner: a Border outlining the whole area, and PersonGrid rectangles whose tag names a zone and
 * whose layer marks them walkable or not. Boundaries are collected from the children at Awake and
 * added by CreateNewBoundary. Queries expand a rectangle's corners into grid positions through
 * Utils.GetAlteredPositionForDrag and Utils.GetAllPositionsBetween. ZoneAreas and
 * AttemptRemoveSpecificZone walk those positions to create or demolish zones through the grid,
 * building and demolition controllers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BoundaryHandler : MonoBehaviour
{
    public enum BoundaryType {Border, PersonGrid};
    public BoundaryType boundaryType;

    /// <summary>
    /// Layer mask for new PersonGrid objects; only its lowest set bit is used, as a layer index.
    /// </summary>
    public LayerMask layer;

    /// <summary>
    /// Its name becomes the tag of new PersonGrid objects, which ZoneAreas later parses back into
    /// zone enums.
    /// </summary>
    public Enums.ZoneType zoneType;

    [Space(10f)]
    public bool showGizmos;



    /// <summary>
    /// All boundaries, first those found among the children at Awake in child order, then those
    /// added by CreateNewBoundary.
    /// </summary>
    private List<Boundary> listOfBoundaries = new List<Boundary>();
    /// <summary>
    /// Shared result buffer for GetAllPersonGrid and GetAllPersonGridAtPos: each call clears and
    /// refills it, so a caller that keeps a result across calls must copy it.
    /// </summary>
    private List<Boundary> list = new List<Boundary>();

    private Vector3[] vectorArray;
    private Vector3 alteredStartPos, alteredEndPos;

    #region UNITY/CUSTOM EVENTS

    void Awake() {
        listOfBoundaries.Clear();

        // A child whose name starts with Border becomes a Border and one starting with Person
        // becomes a PersonGrid, matching the names CreateNewBoundary gives. The child's first two
        // children are taken as start and end corner, so a child with fewer than two children
        // makes GetChild throw.
        for (int i = 0; i < transform.childCount; i++) {
            if (transform.GetChild(i).name.StartsWith("Border")) {
                listOfBoundaries.Add(new Boundary(BoundaryType.Border, transform.GetChild(i).GetChild(0), transform.GetChild(i).GetChild(1), transform.GetChild(i).gameObject));
            }

            if (transform.GetChild(i).name.StartsWith("Person")) {
                listOfBoundaries.Add(new Boundary(BoundaryType.PersonGrid, transform.GetChild(i).GetChild(0), transform.GetChild(i).GetChild(1), transform.GetChild(i).gameObject));
            }
        }
    }

    #endregion

    /// <summary>
    /// Creates a child at the handler's origin with StartPos and EndPos corners, also at the
    /// origin, and registers it. For a Border it first looks for any child whose name starts with
    /// Border and only logs if one exists; PersonGrid rectangles are never refused.
    /// </summary>
    public void CreateNewBoundary() {

        bool isCreated = false;

        if(boundaryType == BoundaryType.Border) {
            foreach (Transform boundary in this.gameObject.transform) {
                if (boundary.name.StartsWith("Border")) {
                    isCreated = true;
                    break;
                }
            }
        }

        if (!isCreated) {
            GameObject parentGO = new GameObject();
            parentGO.transform.SetParent(transform);
            parentGO.name = boundaryType.ToString();
            parentGO.transform.localPosition = Vector3.zero;

            // Only grid rectangles get the zone tag and the layer; a Border keeps the default tag
            // and layer.
            if(boundaryType == BoundaryType.PersonGrid) {
                parentGO.tag = zoneType.ToString();
                parentGO.layer = LayerIndexFromMask(layer.value);
            }

            GameObject startPos = new GameObject();
            startPos.transform.SetParent(parentGO.transform);
            startPos.name = "StartPos";
            startPos.transform.localPosition = Vector3.zero;

            GameObject endPos = new GameObject();
            endPos.transform.SetParent(parentGO.transform);
            endPos.name = "EndPos";
            endPos.transform.localPosition = Vector3.zero;

            listOfBoundaries.Add(new Boundary(boundaryType, startPos.transform, endPos.transform, parentGO));
        } else {
            Debug.Log("Border already exists.");
        }

    }

    public List<Boundary> GetBoundaries() {
        return listOfBoundaries;
    }

    /// <summary>
    /// Returns the corners of the first PersonGrid currently on GridController's walkable layer, as
    /// [start, end], or null when there is none.
    /// </summary>
    public Transform[] GetWalkableBoundary() {
        for (int i = 0; i < listOfBoundaries.Count; i++) {
            if (listOfBoundaries[i].boundaryType == BoundaryType.PersonGrid && listOfBoundaries[i].gameObject.layer == Singleton<GridController>.Instance.walkableLayer) {
                return new Transform[] { listOfBoundaries[i].startPos, listOfBoundaries[i].endPos };
            }
        }
        return null;
    }

    /// <summary>
    /// Gives the Border's X/Y diagonal, truncated: corners at (0,0) and (3,4) give 5, while (0,0)
    /// and (1,1) give 1.41, returned as 1. With no Border it returns 1.
    /// </summary>
    public int BorderDiagonalLength { get {
            Transform[] borders = GetBorder();

            if (borders != null && borders.Length > 0) {

                float maxX = Utils.GetMaxFloat(borders[0].position.x, borders[1].position.x);
                float minX = Utils.GetMinFloat(borders[0].position.x, borders[1].position.x);
                float maxY = Utils.GetMaxFloat(borders[0].position.y, borders[1].position.y);
                float minY = Utils.GetMinFloat(borders[0].position.y, borders[1].position.y);

                return (int)Math.Sqrt(Math.Pow(maxX - minX, 2.0) + Math.Pow(maxY - minY, 2.0));
            } else {
                return 1;
            }
        }
    }

    /// <summary>
    /// Returns the midpoint of the Border's two corners. A Border must exist, since GetBorder
    /// returns null without one and indexing that throws.
    /// </summary>
    public Vector3 GetBorderCenter() {
        return Vector3.Lerp(GetBorder()[0].position, GetBorder()[1].position, 0.5f);
    }

    /// <summary>
    /// Returns the first Border's corners as a new [start, end] array, or null; the other members
    /// rely on that order.
    /// </summary>
    public Transform[] GetBorder() {
        for(int i = 0; i < listOfBoundaries.Count; i++) {
            if (listOfBoundaries[i].boundaryType == BoundaryType.Border) {
                return new Transform[] { listOfBoundaries[i].startPos, listOfBoundaries[i].endPos };
            }
        }
        return null;
    }

    public Vector3[] GetAllBorderPositions() {

        // this != null goes through Unity's object comparison, so a destroyed handler also returns
        // the empty array. With a Border, every grid position the adjusted corners span is
        // returned.
        if(this != null && GetBorder() != null) {
            Vector3 alteredStartPos = Utils.GetAlteredPositionForDrag(GetBorder()[0].position, GetBorder()[1].position, true);
            Vector3 alteredEndPos = Utils.GetAlteredPositionForDrag(GetBorder()[0].position, GetBorder()[1].position, false);

            return Utils.GetAllPositionsBetween(alteredStartPos, alteredEndPos);
        }
        return new Vector3[0];
    }

    /// <summary>
    /// Moves the Border's corner transforms in world space; a Border must exist.
    /// </summary>
    public void SetBorder(Vector3 startPos, Vector3 endPos) {
        GetBorder()[0].position = startPos;
        GetBorder()[1].position = endPos;
    }

    public List<Boundary> GetAllPersonGrid() {
        list.Clear();
        for (int i = 0; i < listOfBoundaries.Count; i++) {
            if (listOfBoundaries[i].boundaryType == BoundaryType.PersonGrid) {
                list.Add(listOfBoundaries[i]);
            }
        }
        return list;
    }

    /// <summary>
    /// Returns the PersonGrid rectangles whose expanded positions include the given one, compared
    /// with Unity's approximate Vector3 equality. The break stops at the first match, so each
    /// rectangle is added at most once.
    /// </summary>
    public List<Boundary> GetAllPersonGridAtPos(Vector3 position) {
        list.Clear();
        for (int i = 0; i < listOfBoundaries.Count; i++) {
            if (listOfBoundaries[i].boundaryType == BoundaryType.PersonGrid) {
                alteredStartPos = Utils.GetAlteredPositionForDrag(listOfBoundaries[i].startPos.position, listOfBoundaries[i].endPos.position, true);
                alteredEndPos = Utils.GetAlteredPositionForDrag(listOfBoundaries[i].startPos.position, listOfBoundaries[i].endPos.position, false);

                vectorArray = Utils.GetAllPositionsBetween(alteredStartPos, alteredEndPos);
                for (int j = 0; j < vectorArray.Length; j++) {
                    if(vectorArray[j] == position && !list.Contains(listOfBoundaries[i])) {
                        list.Add(listOfBoundaries[i]);
                        break;
                    }
                }
            }
        }
        return list;
    }

    public void SetAllPersonGridValue(bool isWalkable) {
        // Switches every PersonGrid between GridController's walkable and unwalkable layers, which
        // GetWalkableBoundary reads back.
        Boundary[] boundaries =  GetAllPersonGrid().ToArray();
        for (int i = 0; i < boundaries.Length; i++) {
            if (isWalkable) {
                boundaries[i].gameObject.layer = Singleton<GridController>.Instance.walkableLayer;
            } else {
                boundaries[i].gameObject.layer = Singleton<GridController>.Instance.unWalkableLayer;
            }
        }
    }

    public void SetAllPersonGridTag(string tag) {
        Boundary[] boundaries = GetAllPersonGrid().ToArray();
        for (int i = 0; i < boundaries.Length; i++) {
            boundaries[i].gameObject.tag = tag;
        }
    }

    /// <summary>
    /// Turns tagged PersonGrid rectangles into zones on every position they cover. The tag is
    /// parsed against both zone enums. A SecureZone tag creates generic zones, and any specific
    /// zone other than RestrictedZone creates specific ones. Positions that already hold a zone of
    /// that type are skipped, so running this again adds nothing new.
    /// </summary>
    public void ZoneAreas() {

        List<Boundary> list = GetAllPersonGrid();

        for (int i = 0; i < list.Count; i++) {
            if (!list[i].gameObject.CompareTag(GridController.untaggedString)) {

                Enums.GenericZoneType genericZoneType = Enums.GenericZoneType.GlobalZone;
                Enums.SpecificZoneType specificZoneType = Enums.SpecificZoneType.None;

                // Enum.Parse throws on a tag that is not a member name (case-sensitive), and the
                // empty catch keeps the default. A tag that names only a specific zone therefore
                // leaves GlobalZone, which creates nothing here, and the reverse leaves None.
                try {
                    genericZoneType = ParseToGenericZone(list[i].gameObject.tag);
                } catch (Exception) {
                }
                try {
                    specificZoneType = ParseToSpecificZone(list[i].gameObject.tag);
                } catch (Exception) {
                }

                vectorArray = Utils.GetAllPositionsBetween(
                    Utils.GetAlteredPositionForDrag(list[i].startPos.position, list[i].endPos.position, true),
                    Utils.GetAlteredPositionForDrag(list[i].startPos.position, list[i].endPos.position, false)
                );

                for (int j = 0; j < vectorArray.Length; j++) {

                    if (genericZoneType == Enums.GenericZoneType.SecureZone && Singleton<GridController>.Instance.GetZoneByTypeFromPosition(vectorArray[j], genericZoneType) == null) {
                        Singleton<BuildingController>.Instance.CreateNewZone(vectorArray[j], genericZoneType);
                    }

                    if (specificZoneType != Enums.SpecificZoneType.RestrictedZone && specificZoneType != Enums.SpecificZoneType.None && Singleton<GridController>.Instance.GetZoneByTypeFromPosition(vectorArray[j], specificZoneType) == null) {
                        Singleton<BuildingController>.Instance.CreateNewZone(vectorArray[j], specificZoneType);
                    }
                }
            }
        }
    }

    private Enums.SpecificZoneType ParseToSpecificZone(string zoneType) {
        return (Enums.SpecificZoneType) System.Enum.Parse(typeof(Enums.SpecificZoneType), zoneType);
    }

    /// <summary>
    /// Returns the index of the lowest set bit: mask 8 gives 3, mask 72 (8 + 64) also gives 3, and
    /// mask 0 gives 0.
    /// </summary>
    private int LayerIndexFromMask(int mask) {
        for (int i = 0; i < 32; i++) {
            if ((mask & (1 << i)) != 0) {
                return i;
            }
        }
        return 0;
    }

    private Enums.GenericZoneType ParseToGenericZone(string zoneType) {
        return (Enums.GenericZoneType)System.Enum.Parse(typeof(Enums.GenericZoneType), zoneType);
    }


    /// <summary>
    /// Collects the specific zone, other than RestrictedZone, found at each position of every
    /// tagged PersonGrid, then demolishes them all in one call. Generic zones such as SecureZone
    /// are left in place.
    /// </summary>
    public void AttemptRemoveSpecificZone() {

        List<Boundary> list = GetAllPersonGrid();
        List<PlaceableObject> listOfObjects = new List<PlaceableObject>();

        for (int i = 0; i < list.Count; i++) {
            if (!list[i].gameObject.CompareTag(GridController.untaggedString)) {

                Enums.SpecificZoneType specificZoneType = Enums.SpecificZoneType.None;
                try {
                    specificZoneType = ParseToSpecificZone(list[i].gameObject.tag);
                } catch (Exception) {
                }

                vectorArray = Utils.GetAllPositionsBetween(
                    Utils.GetAlteredPositionForDrag(list[i].startPos.position, list[i].endPos.position, true),
                    Utils.GetAlteredPositionForDrag(list[i].startPos.position, list[i].endPos.position, false)
                );

                for (int j = 0; j < vectorArray.Length; j++) {

                    if (specificZoneType != Enums.SpecificZoneType.RestrictedZone && specificZoneType != Enums.SpecificZoneType.None) {
                        SpecificZone specificZone = Singleton<GridController>.Instance.GetZoneByTypeFromPosition(vectorArray[j], specificZoneType);
                        if(specificZone != null) {
                            listOfObjects.Add(specificZone);
                        }
                    }
                }
            }
        }
        DemolitionController.Instance.DemolishListOfObjects(listOfObjects, true);
    }

    /// <summary>
    /// Draws each active PersonGrid as a green rectangle from its two corners; the Border is not
    /// drawn.
    /// </summary>
    void OnDrawGizmos() {
        if (showGizmos) {
            if (this.listOfBoundaries == null) return;
            for (int i = 0; i < listOfBoundaries.Count; i++) {
                if (listOfBoundaries[i].gameObject.activeInHierarchy) {
                    if (listOfBoundaries[i].boundaryType == BoundaryType.PersonGrid) {
                        Gizmos.color = Color.green;

                        // The other two corners mix start and end coordinates and are built from
                        // Vector2, so their z is 0.
                        Vector3 topLine = new Vector2(listOfBoundaries[i].startPos.position.x, listOfBoundaries[i].endPos.position.y);
                        Vector3 rightLine = new Vector2(listOfBoundaries[i].endPos.position.x, listOfBoundaries[i].startPos.position.y);

                        Gizmos.DrawLine(listOfBoundaries[i].startPos.position, topLine);
                        Gizmos.DrawLine(listOfBoundaries[i].startPos.position, rightLine);
                        Gizmos.DrawLine(listOfBoundaries[i].endPos.position, topLine);
                        Gizmos.DrawLine(listOfBoundaries[i].endPos.position, rightLine);
                    }
                }
            }
        }
    }
}

/// <summary>
/// Plain holder pairing a boundary's type with its corner transforms and root object;
/// ToggleBoundary enables or disables that root through Utils.
/// </summary>
public class Boundary {
    public BoundaryHandler.BoundaryType boundaryType;
    public Transform startPos;
    public Transform endPos;
    public GameObject gameObject;

    public Boundary(BoundaryHandler.BoundaryType boundaryType, Transform startPos, Transform endPos, GameObject gameObject) {
        this.boundaryType = boundaryType;
        this.startPos = startPos;
        this.endPos = endPos;
        this.gameObject = gameObject;
    }

    public void ToggleBoundary(bool value) {
        Utils.AttemptEnableDisableGameObject(this.gameObject, value);
    }


}
