using System;
using Nodes;
using UnityEngine;

/// <summary>
/// Creates the conveyor belt node of a conveyor belt, or of a belt end attached to another item (check-in desk, scanner, cargo bay),
/// and links it to the nodes a bag can move on to from it.
/// </summary>
public class ConveyorBeltNodeAttacher : NodeAttacher, IObserverOnPlaced
{
    public ConveyorBeltNode conveyorBeltNode;
    public Enums.ConveyorBeltNodeType inputConveyorBeltNodeType;
    public Vector3 inputConveyorBeltRotation;

    private ConveyorBeltNode[] neighbourNodes;

    private void Awake()
    {
        base.Awake();

        neighbourNodes = new ConveyorBeltNode[4];
        conveyorBeltNode = new ConveyorBeltNode(connector.position, gameObject.name, GridController.nodeDiameter, inputConveyorBeltNodeType, UpdateNodeAction);
        conveyorBeltNode.beltRotation = inputConveyorBeltRotation;
        conveyorBeltNode.nodeNonDrivable = nodeNonDriveable;

        if (plo != null)
        {
            plo.SubscribeToPlaced(this);
        }
    }

    private void OnDestroy()
    {
        // Belt ends of other items leave the system together with their item
        if (conveyorBeltNode == null || !conveyorBeltNode.isActivated || Singleton<ConveyorBeltSystemController>.Instance == null)
        {
            return;
        }

        if (Singleton<ConveyorBeltSystemController>.Instance.GetConveyorBeltNodeAtPosition(conveyorBeltNode.worldPosition) == conveyorBeltNode)
        {
            Singleton<ConveyorBeltSystemController>.Instance.RemoveConveyorBeltNode(conveyorBeltNode);
        }
    }

    public void NotifyOnPlaced()
    {
        // The node is keyed by its position in the system, so drop it before it moves
        if (Singleton<ConveyorBeltSystemController>.Instance.GetConveyorBeltNodeAtPosition(conveyorBeltNode.worldPosition) == conveyorBeltNode)
        {
            Singleton<ConveyorBeltSystemController>.Instance.RemoveConveyorBeltNode(conveyorBeltNode);
        }

        conveyorBeltNode.worldPosition = GetRoundedPosition(connector.position);
        conveyorBeltNode.ActivateNode();

        UpdateNodeAction();

        ConveyorBeltNode[] neighbours = GetAllConveyorBeltNodesNeigbours();
        for (int i = 0; i < neighbours.Length; i++)
        {
            if (neighbours[i] != null && neighbours[i].updateNode != null)
            {
                neighbours[i].updateNode();
            }
        }
    }

    #region Main Methods

    public void AddToAllowedNodesList(ConveyorBeltNode cbn, Enums.DirectionNonCompass direction)
    {
        if (cbn == null || cbn.nodeNonDrivable)
        {
            return;
        }

        switch (direction)
        {
            case Enums.DirectionNonCompass.Front:
                conveyorBeltNode.frontNode = cbn;
                break;
            case Enums.DirectionNonCompass.Right:
                conveyorBeltNode.rightNode = cbn;
                break;
            case Enums.DirectionNonCompass.Back:
                conveyorBeltNode.backNode = cbn;
                break;
            default:
                conveyorBeltNode.leftNode = cbn;
                break;
        }
    }

    /// <summary>
    /// Links the node to the neighbour it carries bags on to and, for a tilt tray, to the side belts its sorting setting diverts to.
    /// A neighbour whose belt runs straight back into this node is never linked.
    /// </summary>
    public void UpdateNodeAction()
    {
        if (conveyorBeltNode == null || connector == null || !conveyorBeltNode.isActivated)
        {
            return;
        }

        // Belt ends attached to other items take their direction from the item, conveyor belts set their own
        if (!(plo is ConveyorBeltModel))
        {
            conveyorBeltNode.beltRotation = inputConveyorBeltRotation;
        }

        GetConnectors();

        conveyorBeltNode.frontNode = null;
        conveyorBeltNode.rightNode = null;
        conveyorBeltNode.backNode = null;
        conveyorBeltNode.leftNode = null;

        if (conveyorBeltNode.nodeNonDrivable)
        {
            return;
        }

        Enums.DirectionNonCompass heading = GetHeading(conveyorBeltNode.beltRotation);
        Enums.DirectionNonCompass rightSide = (Enums.DirectionNonCompass)(((int)heading + 1) % 4);
        Enums.DirectionNonCompass leftSide = (Enums.DirectionNonCompass)(((int)heading + 3) % 4);

        AttemptLinkNeighbour(heading);

        if (conveyorBeltNode.conveyorBeltNodeType == Enums.ConveyorBeltNodeType.TiltTray)
        {
            switch (conveyorBeltNode.conveyorBeltSortingSetting)
            {
                case Enums.ConveyorBeltSortingSetting.ForwardAndLeft:
                    AttemptLinkNeighbour(leftSide);
                    break;
                case Enums.ConveyorBeltSortingSetting.ForwardAndRight:
                    AttemptLinkNeighbour(rightSide);
                    break;
                case Enums.ConveyorBeltSortingSetting.LeftAndRight:
                case Enums.ConveyorBeltSortingSetting.ToDestination:
                    AttemptLinkNeighbour(leftSide);
                    AttemptLinkNeighbour(rightSide);
                    break;
            }
        }
    }

    private void AttemptLinkNeighbour(Enums.DirectionNonCompass direction)
    {
        ConveyorBeltNode neighbour = neighbourNodes[(int)direction];

        if (neighbour == null)
        {
            return;
        }

        // A belt running back into this one can't be entered
        if (GetHeading(neighbour.beltRotation) == (Enums.DirectionNonCompass)(((int)direction + 2) % 4))
        {
            return;
        }

        // A side belt must lead away from this one
        if (direction != GetHeading(conveyorBeltNode.beltRotation) && GetHeading(neighbour.beltRotation) != direction)
        {
            return;
        }

        AddToAllowedNodesList(neighbour, direction);
    }

    #endregion

    #region Connector Methods

    /// <summary>
    /// Looks in a 3x3 square around the connector for conveyor belt nodes in the system.
    /// </summary>
    public void GetConnectors()
    {
        SetConnectorPosition();

        for (int i = 0; i < vectorArray.Length; i++)
        {
            connectors[i] = Singleton<ConveyorBeltSystemController>.Instance.GetConveyorBeltNodeAtPosition(vectorArray[i]) != null;
        }

        neighbourNodes[(int)Enums.DirectionNonCompass.Front] = Singleton<ConveyorBeltSystemController>.Instance.GetConveyorBeltNodeAtPosition(vectorArray[4]);
        neighbourNodes[(int)Enums.DirectionNonCompass.Right] = Singleton<ConveyorBeltSystemController>.Instance.GetConveyorBeltNodeAtPosition(vectorArray[6]);
        neighbourNodes[(int)Enums.DirectionNonCompass.Back] = Singleton<ConveyorBeltSystemController>.Instance.GetConveyorBeltNodeAtPosition(vectorArray[3]);
        neighbourNodes[(int)Enums.DirectionNonCompass.Left] = Singleton<ConveyorBeltSystemController>.Instance.GetConveyorBeltNodeAtPosition(vectorArray[1]);
    }

    public void SetConnectorPosition()
    {
        int len = 0;
        float tiles = GridController.nodeDiameter;

        for (float i = -1; i <= 1; i++)
        {
            for (float j = -1; j <= 1; j++)
            {
                if (i == 0 && j == 0)
                {
                    continue;
                }

                vectorArray[len] = GetRoundedPosition(new Vector2(connector.position.x + (tiles * i), connector.position.y + (tiles * j)));
                len++;
            }
        }
    }

    /// <summary>
    /// Gets the neighbouring node in the given direction; front is up, right is right, back is down and left is left.
    /// </summary>
    public ConveyorBeltNode GetNeigbourConveyorBeltNode(Enums.DirectionNonCompass direction)
    {
        GetConnectors();
        return neighbourNodes[(int)direction];
    }

    /// <summary>
    /// Gets the neighbouring nodes ordered front, right, back, left; missing ones are null.
    /// </summary>
    public ConveyorBeltNode[] GetAllConveyorBeltNodesNeigbours()
    {
        GetConnectors();
        return (ConveyorBeltNode[])neighbourNodes.Clone();
    }

    #endregion

    // Belt rotation 0 runs to the right, 90 up, 180 to the left and 270 down.
    private static Enums.DirectionNonCompass GetHeading(Vector3 beltRotation)
    {
        int quarter = Mathf.RoundToInt(beltRotation.z / 90f);
        return (Enums.DirectionNonCompass)(((1 - quarter) % 4 + 4) % 4);
    }

    private static Vector2 GetRoundedPosition(Vector2 position)
    {
        return new Vector2((float)Math.Round(position.x, 2), (float)Math.Round(position.y, 2));
    }
}
