/*
 * Awake fills in a missing plo from the nearest parent PlaceableObject and a missing connector
 * from the object's own transform. It then allocates eight connector flags and eight positions,
 * which subclasses fill in; ConveyorBeltNodeAttacher fills them by probing the grid. The
 * GetConnectorStatus overloads read those flags by side or by corner.
 */
using UnityEngine;

/// <summary>
/// Base of the components that attach a path finding node to a placeable object. The eight connectors around the node are ordered
/// bottom left, left, top left, back, front, bottom right, right, top right.
/// </summary>
public class NodeAttacher : MonoBehaviour
{
    public PlaceableObject plo;
    public Transform connector;
    public bool nodeNonDriveable;
    public bool autoFindNeighbours;

    [HideInInspector]
    public bool[] connectors;
    [HideInInspector]
    public Vector2[] vectorArray;

    /// <summary>
    /// Subclasses that declare their own Awake must call base.Awake, or the arrays stay null.
    /// </summary>
    protected void Awake()
    {
        if (plo == null)
        {
            plo = GetComponentInParent<PlaceableObject>();
        }

        if (connector == null)
        {
            connector = transform;
        }

        // New arrays are made on each Awake, so every flag starts false.
        connectors = new bool[8];
        vectorArray = new Vector2[8];
    }

    public bool GetConnectorStatus(Enums.DirectionNonCompass direction)
    {
        switch (direction)
        {
            case Enums.DirectionNonCompass.Front:
                return connectors[4];
            case Enums.DirectionNonCompass.Right:
                return connectors[6];
            case Enums.DirectionNonCompass.Back:
                return connectors[3];
            default:
                // Left, and any value not handled above, reads index 1.
                return connectors[1];
        }
    }

    public bool GetConnectorStatus(Enums.CornerType cornerType)
    {
        switch (cornerType)
        {
            case Enums.CornerType.BottomLeft:
                return connectors[0];
            case Enums.CornerType.Left:
                return connectors[1];
            case Enums.CornerType.TopLeft:
                return connectors[2];
            case Enums.CornerType.Back:
                return connectors[3];
            case Enums.CornerType.Front:
                return connectors[4];
            case Enums.CornerType.BottomRight:
                return connectors[5];
            case Enums.CornerType.Right:
                return connectors[6];
            case Enums.CornerType.TopRight:
                return connectors[7];
            // Corner values outside the eight handled here report no connector.
            default:
                return false;
        }
    }
}
