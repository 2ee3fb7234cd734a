/*
 * Connects a placeable road piece to the traffic graph and decides which neighbouring road nodes
 * its node may drive to. NotifyOnPlaced creates the node through TrafficController, passing
 * UpdateNodeAction as a callback, and samples the eight surrounding positions. NotifyOnBuild
 * activates the node, has BuildingController refresh the surroundings and then relinks this node.
 * UpdateNodeAction rebuilds one flag per surrounding position through SetConnectorPosition and
 * GetConnectors. It sorts the pattern into a full area, crossing, T-junction, corner, straight or
 * single end and sets the node's front, right, back and left links to match.
 */
using Nodes;
using System;
using System.Collections.Generic;
using UnityEngine;

public class RoadNodeAttacher : NodeAttacher, IObserverOnBuild, IObserverOnPlaced
{
    /// <summary>
    /// Null until NotifyOnPlaced; UpdateNodeAction checks for that, but NotifyOnBuild,
    /// RemoveThisNode and the occupancy methods do not.
    /// </summary>
    public RoadNode roadNode;
    public Enums.RoadType roadType;
    private RoadNode nodeFront;
    private RoadNode nodeBack;
    private RoadNode nodeRight;
    private RoadNode nodeLeft;
    private Vector2 positionLeft;
    private Vector2 positionBack;
    private Vector2 positionFront;
    private Vector2 positionRight;
    /// <summary>
    /// Copied onto the node once in NotifyOnPlaced; later changes here do not reach it.
    /// </summary>
    public int penalty;

    #region Observers Properties

    private List<IObserverOnBuild> observers = new List<IObserverOnBuild>();

    #endregion Observers Properties

    #region private

    #region Monobehaviours

    private void Awake()
    {
        base.Awake();
        if (plo != null)
        {
            plo.SubscribeToBuild(this);
            plo.SubscribeToPlaced(this);
        }
    }

    #endregion Monobehaviours

    #endregion private

    #region Observer Methods

    /// <summary>
    /// The node is activated first because UpdateNodeAction returns early on an inactive node.
    /// Surrounding builders and nodes are refreshed around this position before this node relinks
    /// itself.
    /// </summary>
    public void NotifyOnBuild()
    {
        roadNode.ToggleNode(true);
        Singleton<BuildingController>.Instance.UpdateSurroundingBuilders((Vector2)transform.position, plo);
        Singleton<BuildingController>.Instance.UpdateSurroundingNodes((Vector2)transform.position, plo);
        UpdateNodeAction();
    }

    public void NotifyOnPlaced()
    {
        // The node sits at the connector's x and y with z forced to 0, and UpdateNodeAction is
        // handed over as a callback.
        roadNode = Singleton<TrafficController>.Instance.CreateNewNode(new Vector3(connector.position.x, connector.position.y, 0), gameObject.name, roadType, nodeNonDriveable, UpdateNodeAction);
        roadNode.penalty = penalty;
        // Flags are computed here before activation, but links are built only later, in
        // UpdateNodeAction.
        SetConnectorPosition();
        GetConnectors(true);
    }

    #endregion Observer Methods

    #region public

    #region Main Methods

    /// <summary>
    /// Ignores a null or non-drivable target. Any direction other than Front, Right or Back is
    /// stored as the left link, and a later call for the same direction overwrites the earlier one.
    /// </summary>
    public void AddToAllowedNodesList(RoadNode rn,Enums.DirectionNonCompass direction)
    {
        if (rn != null)
        {
            if (rn.nodeNonDrivable == false)
            {
                if (direction == Enums.DirectionNonCompass.Front)
                {
                    this.roadNode.frontNode = rn;
                }
                else if (direction == Enums.DirectionNonCompass.Right)
                {
                    this.roadNode.rightNode = rn;
                }
                else if (direction == Enums.DirectionNonCompass.Back)
                {
                    this.roadNode.backNode = rn;
                }
                else
                {
                    this.roadNode.leftNode = rn;
                }
            }
        }
    }

    /// <summary>
    /// Does nothing until the node exists and is activated. Otherwise it refreshes positions and
    /// flags, looks up the four side nodes and picks links from the flags; branches are tested in
    /// order, so the first match wins, and a node with no side flag set matches none and keeps no
    /// links.
    /// </summary>
    public void UpdateNodeAction()
    {
        if (connector != null && roadNode != null)
        {
            if (roadNode.activated == false)
            {
                return;
            }
            SetConnectorPosition();
            GetConnectors(true);

            // The order follows SetConnectorPosition, which steps x from left to right and, inside
            // that, y from bottom to top: 0 bottomLeft, 1 left, 2 topLeft, 3 back, 4 front, 5
            // bottomRight, 6 right, 7 topRight.
            bool bottomLeft = this.connectors[0]; bool left = this.connectors[1]; bool topLeft = this.connectors[2];
            bool back = this.connectors[3]; bool front = this.connectors[4]; bool bottomRight = this.connectors[5];
            bool right = this.connectors[6]; bool topRight = this.connectors[7];

            positionLeft = this.vectorArray[1]; positionBack = this.vectorArray[3]; positionFront = this.vectorArray[4]; positionRight = this.vectorArray[6];

            // These lookups do not filter by road type or activation; the flags do that, so a node
            // fetched here is linked only when its flag is set, except in the autoFindNeighbours
            // branch.
            nodeFront = Singleton<TrafficController>.Instance.GetNodeAtPosition(positionFront); nodeRight = Singleton<TrafficController>.Instance.GetNodeAtPosition(positionRight);
            nodeBack = Singleton<TrafficController>.Instance.GetNodeAtPosition(positionBack); nodeLeft = Singleton<TrafficController>.Instance.GetNodeAtPosition(positionLeft);

            // Cleared before the non-drivable exit, so that exit still runs the reset.
            this.roadNode.ClearAllowedNodesList();

            if (roadNode.nodeNonDrivable)
            {
                return;
            }
            else if (autoFindNeighbours)
            {
                // Links every side neighbour that exists, whatever its flag, road type or
                // activation; AddToAllowedNodesList still drops non-drivable ones.
                if (nodeFront != null)
                {
                    AddToAllowedNodesList(nodeFront, Enums.DirectionNonCompass.Front);
                }
                if (nodeRight != null)
                {
                    AddToAllowedNodesList(nodeRight, Enums.DirectionNonCompass.Right);
                }
                if (nodeBack != null)
                {
                    AddToAllowedNodesList(nodeBack, Enums.DirectionNonCompass.Back);
                }
                if (nodeLeft != null)
                {
                    AddToAllowedNodesList(nodeLeft, Enums.DirectionNonCompass.Left);
                }
            }
            else if (bottomLeft && left && topLeft && back && front && bottomRight && right && topRight)
            {
                // With all eight flags set the node links in all four directions.
                AddToAllowedNodesList(nodeFront, Enums.DirectionNonCompass.Front);
                AddToAllowedNodesList(nodeRight, Enums.DirectionNonCompass.Right);
                AddToAllowedNodesList(nodeBack, Enums.DirectionNonCompass.Back);
                AddToAllowedNodesList(nodeLeft, Enums.DirectionNonCompass.Left);
            }

            // CORNER PIECE COMBINATIONS!

            else if (front && right && back && left)
            {
                // All four sides are present and at least one corner is missing; each handled
                // pattern picks its own links, for example only topLeft missing links left and
                // back. The two patterns with just opposite corners present, topLeft with
                // bottomRight or topRight with bottomLeft, match no case and leave the node
                // unlinked.
                if (!topLeft && topRight && bottomLeft && bottomRight)
                {
                    AddToAllowedNodesList(nodeLeft, Enums.DirectionNonCompass.Left);
                    AddToAllowedNodesList(nodeBack, Enums.DirectionNonCompass.Back);
                }
                else if (topLeft && !topRight && bottomLeft && bottomRight)
                {
                    AddToAllowedNodesList(nodeLeft, Enums.DirectionNonCompass.Left);
                    AddToAllowedNodesList(nodeFront, Enums.DirectionNonCompass.Front);
                }
                else if (topLeft && topRight && !bottomLeft && bottomRight)
                {
                    AddToAllowedNodesList(nodeRight, Enums.DirectionNonCompass.Right);
                    AddToAllowedNodesList(nodeBack, Enums.DirectionNonCompass.Back);
                }
                else if (topLeft && topRight && bottomLeft && !bottomRight)
                {
                    AddToAllowedNodesList(nodeFront, Enums.DirectionNonCompass.Front);
                    AddToAllowedNodesList(nodeRight, Enums.DirectionNonCompass.Right);
                }
                else if (topLeft && !topRight && bottomLeft && !bottomRight)
                {
                    AddToAllowedNodesList(nodeFront, Enums.DirectionNonCompass.Front);
                    AddToAllowedNodesList(nodeRight, Enums.DirectionNonCompass.Right);
                    AddToAllowedNodesList(nodeLeft, Enums.DirectionNonCompass.Left);
                }
                else if (!topLeft && topRight && !bottomLeft && bottomRight)
                {
                    AddToAllowedNodesList(nodeBack, Enums.DirectionNonCompass.Back);
                    AddToAllowedNodesList(nodeLeft, Enums.DirectionNonCompass.Left);
                    AddToAllowedNodesList(nodeRight, Enums.DirectionNonCompass.Right);
                }
                else if (!topLeft && !topRight && bottomLeft && bottomRight)
                {
                    AddToAllowedNodesList(nodeLeft, Enums.DirectionNonCompass.Left);
                    AddToAllowedNodesList(nodeFront, Enums.DirectionNonCompass.Front);
                    AddToAllowedNodesList(nodeBack, Enums.DirectionNonCompass.Back);
                }
                else if (topLeft && topRight && !bottomLeft && !bottomRight)
                {
                    AddToAllowedNodesList(nodeRight, Enums.DirectionNonCompass.Right);
                    AddToAllowedNodesList(nodeBack, Enums.DirectionNonCompass.Back);
                    AddToAllowedNodesList(nodeFront, Enums.DirectionNonCompass.Front);
                }
                else if (!topLeft && !topRight && !bottomLeft && bottomRight)
                {
                    AddToAllowedNodesList(nodeFront, Enums.DirectionNonCompass.Front);
                    AddToAllowedNodesList(nodeLeft, Enums.DirectionNonCompass.Left);
                    AddToAllowedNodesList(nodeBack, Enums.DirectionNonCompass.Back);
                }
                else if (!topLeft && !topRight && bottomLeft && !bottomRight)
                {
                    AddToAllowedNodesList(nodeFront, Enums.DirectionNonCompass.Front);
                    AddToAllowedNodesList(nodeRight, Enums.DirectionNonCompass.Right);
                    AddToAllowedNodesList(nodeLeft, Enums.DirectionNonCompass.Left);
                }
                else if (!topLeft && topRight && !bottomLeft && !bottomRight)
                {
                    AddToAllowedNodesList(nodeLeft, Enums.DirectionNonCompass.Left);
                    AddToAllowedNodesList(nodeBack, Enums.DirectionNonCompass.Back);
                    AddToAllowedNodesList(nodeRight, Enums.DirectionNonCompass.Right);
                }
                else if (topLeft && !topRight && !bottomLeft && !bottomRight)
                {
                    AddToAllowedNodesList(nodeRight, Enums.DirectionNonCompass.Right);
                    AddToAllowedNodesList(nodeBack, Enums.DirectionNonCompass.Back);
                    AddToAllowedNodesList(nodeFront, Enums.DirectionNonCompass.Front);
                }
                else if (!topLeft && !topRight && !bottomLeft && !bottomRight)
                {
                    // No corners at all links all four sides.
                    AddToAllowedNodesList(nodeFront, Enums.DirectionNonCompass.Front);
                    AddToAllowedNodesList(nodeRight, Enums.DirectionNonCompass.Right);
                    AddToAllowedNodesList(nodeBack, Enums.DirectionNonCompass.Back);
                    AddToAllowedNodesList(nodeLeft, Enums.DirectionNonCompass.Left);
                }
            }
            else if (!front && right && back && left)
            {
                // Front is missing; the two back corners decide the links, for example bottomRight
                // present without bottomLeft links left and back.
                if (!bottomLeft && bottomRight)
                {
                    AddToAllowedNodesList(nodeLeft, Enums.DirectionNonCompass.Left);
                    AddToAllowedNodesList(nodeBack, Enums.DirectionNonCompass.Back);
                }
                else if (bottomLeft && !bottomRight)
                {
                    AddToAllowedNodesList(nodeRight, Enums.DirectionNonCompass.Right);
                    AddToAllowedNodesList(nodeLeft, Enums.DirectionNonCompass.Left);
                }
                else if (!bottomLeft && !bottomRight)
                {
                    AddToAllowedNodesList(nodeLeft, Enums.DirectionNonCompass.Left);
                    AddToAllowedNodesList(nodeRight, Enums.DirectionNonCompass.Right);
                    AddToAllowedNodesList(nodeBack, Enums.DirectionNonCompass.Back);
                }
                else
                {
                    AddToAllowedNodesList(nodeLeft, Enums.DirectionNonCompass.Left);
                    // Both back corners are present here. Because back is true, a node stood at
                    // that position during GetConnectors, so nodeBack is expected to be set; it is
                    // linked only when it is a corner piece.
                    if (nodeBack.roadPieceType == Enums.BuilderPieceType.Corner)
                    {
                        AddToAllowedNodesList(nodeBack, Enums.DirectionNonCompass.Back);
                    }
                }
            }
            else if (front && !right && back && left)
            {
                // This and the next two branches follow the one above for a missing right, back
                // and left side, each checking the two corners on the side opposite the missing
                // one.
                if (!topLeft && bottomLeft)
                {
                    AddToAllowedNodesList(nodeFront, Enums.DirectionNonCompass.Front);
                    AddToAllowedNodesList(nodeLeft, Enums.DirectionNonCompass.Left);
                }
                else if (topLeft && !bottomLeft)
                {
                    AddToAllowedNodesList(nodeFront, Enums.DirectionNonCompass.Front);
                    AddToAllowedNodesList(nodeBack, Enums.DirectionNonCompass.Back);
                }
                else if (!topLeft && !bottomLeft)
                {
                    AddToAllowedNodesList(nodeLeft, Enums.DirectionNonCompass.Left);
                    AddToAllowedNodesList(nodeFront, Enums.DirectionNonCompass.Front);
                    AddToAllowedNodesList(nodeBack, Enums.DirectionNonCompass.Back);
                }
                else
                {
                    AddToAllowedNodesList(nodeFront, Enums.DirectionNonCompass.Front);
                    if (nodeLeft.roadPieceType == Enums.BuilderPieceType.Corner)
                    {
                        AddToAllowedNodesList(nodeLeft, Enums.DirectionNonCompass.Left);
                    }
                }
            }
            else if (front && right && !back && left)
            {
                if (topRight && !topLeft)
                {
                    AddToAllowedNodesList(nodeRight, Enums.DirectionNonCompass.Right);
                    AddToAllowedNodesList(nodeLeft, Enums.DirectionNonCompass.Left);
                }
                else if (!topRight && topLeft)
                {
                    AddToAllowedNodesList(nodeFront, Enums.DirectionNonCompass.Front);
                    AddToAllowedNodesList(nodeRight, Enums.DirectionNonCompass.Right);
                }
                else if (!topRight && !topLeft)
                {
                    AddToAllowedNodesList(nodeLeft, Enums.DirectionNonCompass.Left);
                    AddToAllowedNodesList(nodeFront, Enums.DirectionNonCompass.Front);
                    AddToAllowedNodesList(nodeRight, Enums.DirectionNonCompass.Right);
                }
                else
                {
                    AddToAllowedNodesList(nodeRight, Enums.DirectionNonCompass.Right);
                    if (nodeFront.roadPieceType == Enums.BuilderPieceType.Corner)
                    {
                        AddToAllowedNodesList(nodeFront, Enums.DirectionNonCompass.Front);
                    }
                }
            }
            else if (front && right && back && !left)
            {
                if (topRight && !bottomRight)
                {
                    AddToAllowedNodesList(nodeBack, Enums.DirectionNonCompass.Back);
                    AddToAllowedNodesList(nodeRight, Enums.DirectionNonCompass.Right);
                }
                else if (!topRight && bottomRight)
                {
                    AddToAllowedNodesList(nodeFront, Enums.DirectionNonCompass.Front);
                    AddToAllowedNodesList(nodeBack, Enums.DirectionNonCompass.Back);
                }
                else if (!topRight && !bottomRight)
                {
                    AddToAllowedNodesList(nodeFront, Enums.DirectionNonCompass.Front);
                    AddToAllowedNodesList(nodeBack, Enums.DirectionNonCompass.Back);
                    AddToAllowedNodesList(nodeRight, Enums.DirectionNonCompass.Right);
                }
                else
                {
                    AddToAllowedNodesList(nodeBack, Enums.DirectionNonCompass.Back);
                    if (nodeRight.roadPieceType == Enums.BuilderPieceType.Corner)
                    {
                        AddToAllowedNodesList(nodeRight, Enums.DirectionNonCompass.Right);
                    }
                }
            }
            else if (!front && !right && back && left)
            {
                // Two adjacent sides form an L. When the corner between them is missing both sides
                // link, otherwise only one does: back and left without bottomLeft links left and
                // back, and with it only left.
                if (!bottomLeft)
                {
                    AddToAllowedNodesList(nodeLeft, Enums.DirectionNonCompass.Left);
                    AddToAllowedNodesList(nodeBack, Enums.DirectionNonCompass.Back);
                }
                else
                {
                    AddToAllowedNodesList(nodeLeft, Enums.DirectionNonCompass.Left);
                }
            }
            else if (front && !right && !back && left)
            {
                if (!topLeft)
                {
                    AddToAllowedNodesList(nodeFront, Enums.DirectionNonCompass.Front);
                    AddToAllowedNodesList(nodeLeft, Enums.DirectionNonCompass.Left);
                }
                else
                {
                    AddToAllowedNodesList(nodeFront, Enums.DirectionNonCompass.Front);
                }
            }
            else if (front && right && !back && !left)
            {
                if (!topRight)
                {
                    AddToAllowedNodesList(nodeFront, Enums.DirectionNonCompass.Front);
                    AddToAllowedNodesList(nodeRight, Enums.DirectionNonCompass.Right);
                }
                else
                {
                    AddToAllowedNodesList(nodeRight, Enums.DirectionNonCompass.Right);
                }
            }
            else if (!front && right && back && !left)
            {
                if (!bottomRight)
                {
                    AddToAllowedNodesList(nodeRight, Enums.DirectionNonCompass.Right);
                    AddToAllowedNodesList(nodeBack, Enums.DirectionNonCompass.Back);
                }
                else
                {
                    AddToAllowedNodesList(nodeBack, Enums.DirectionNonCompass.Back);
                }
            }
            // Straight combinations!
            // Vertical, Back and Front
            else if (front && !right && back && !left)
            {
                AddToAllowedNodesList(nodeFront, Enums.DirectionNonCompass.Front);
                AddToAllowedNodesList(nodeBack, Enums.DirectionNonCompass.Back);
            }
            // Horizontal, right and left
            else if (!front && right && !back && left)
            {
                AddToAllowedNodesList(nodeRight, Enums.DirectionNonCompass.Right);
                AddToAllowedNodesList(nodeLeft, Enums.DirectionNonCompass.Left);
            }

            // Single pieces!
            else if (front && right == false && back == false && left == false)
            {
                AddToAllowedNodesList(nodeFront, Enums.DirectionNonCompass.Front);
            }
            else if (front == false && right && back == false && left == false)
            {
                AddToAllowedNodesList(nodeRight, Enums.DirectionNonCompass.Right);
            }
            else if (front == false && right == false && back && left == false)
            {
                AddToAllowedNodesList(nodeBack, Enums.DirectionNonCompass.Back);
            }
            else if (front == false && right == false && back == false && left)
            {
                AddToAllowedNodesList(nodeLeft, Enums.DirectionNonCompass.Left);
            }
        }
    }

    public void RemoveThisNode()
    {
        Singleton<TrafficController>.Instance.RemoveNode(roadNode);
    }

    #endregion Main Methods

    #region Connector / Faux Connector Methods

    /// <summary>
    /// Every flag is reset first, so no result survives from an earlier pass. A flag is set only
    /// for an activated node of this roadType found at the rounded sample whose worldPosition
    /// matches it, and when enableNonDrive is true non-drivable nodes are skipped too. connectors
    /// must be at least as long as vectorArray.
    /// </summary>
    public void GetConnectors(bool enableNonDrive)
    {
        // Looks in a 3x3 square around ourself for existing, activated road nodes of the same road type
        for (int i = 0; i < vectorArray.Length; i++)
        {
            Vector3 v = Utils.RoundVectorByValue(vectorArray[i], 0.5f);

            connectors[i] = false;

            var n = Singleton<TrafficController>.Instance.GetNodeAtPosition(v);

            if (n == null || n.activated == false)
            {
                continue;
            }

            if (enableNonDrive && n.nodeNonDrivable)
            {
                continue;
            }

            if (n.roadType != roadType)
            {
                continue;
            }

            if (n.worldPosition == v)
            {
                connectors[i] = true;
            }
        };
    }

    /// <summary>
    /// Fills vectorArray slots 0 to 7 with points one globalRoadNodeOffset away in each of the
    /// eight directions, rounded to 0.5; x steps on the outer loop and y on the inner, which fixes
    /// the index order the flags rely on. Example: with an offset of 1 and the connector at (10,
    /// 4), index 0 is (9, 3) and index 4 is (10, 5). Without a connector the array keeps its old
    /// values.
    /// </summary>
    public void SetConnectorPosition()
    {
        // Sets the positions of the eight surrounding connector points used to detect neighbouring road nodes
        int len = 0;
        int tiles = TrafficController.globalRoadNodeOffset;
        if (connector != null)
        {
            for (float i = -1; i <= 1; i++)
            {
                for (float j = -1; j <= 1; j++)
                {
                    if (i == 0 && j == 0)
                    {
                        continue;
                    }

                    vectorArray[len] = Utils.RoundVectorByValue(new Vector2(connector.position.x + (tiles * i), connector.position.y + (tiles * j)), 0.5f);
                    len++;
                }
            }
        }
    }

    #endregion Connector and Faux Connector Methods

    public void SetNodeOccupied(bool status)
    {
        roadNode.Occupy(plo.GetReferenceID());
    }

    public void SetNodeUnoccupied(bool status)
    {
        roadNode.Unoccupy(plo.GetReferenceID());
    }

    /// <summary>
    /// Returns a new array built from the placed object's person grid boundaries.
    /// </summary>
    public Boundary[] GetAllPersonBoundaries()
    {
        return plo.boundary.GetAllPersonGrid().ToArray();
    }

    #endregion public
}
