/*
 * A grid cell for person pathfinding that also tracks who stands on or queues for it and how dirty
 * it has become. Cells are ordered in a heap by CompareTo on fCost and hCost, and each fetches its
 * eight surrounding cells from GridController on demand and caches them. Occupancy lives in three
 * lazily created sets that Occupy, IsOccupied and Unoccupy read and update together. Interact
 * wears down cleanliness outside the global zone until the cell turns filthy, spawns one dust tile
 * and requests floor cleaning, and Clean resets it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Nodes
{
    public class PersonNode : Node, IHeapItem<PersonNode>
    {
        public float cleanliness;
        public bool isWalkable;
        public Enums.GenericZoneType genericZoneType;
        public Enums.SpecificZoneType specificZoneType;
        public int openedBy = 0;
        public bool closed = false;
        public INodeInteractable iNodeInteractable;
        private PersonNode[] neighbours;
        private int x;
        private int y;
        private int compare = 0;
        /// <summary>
        /// Base cost set by the constructor or the MovementPenalty setter; the getter adds
        /// NodeUsage on top.
        /// </summary>
        private int movementPenalty;
        private int nodeUsage = 0;
        private int heapIndex;
        /// <summary>
        /// Occupant IDs, their target positions and queue IDs are three separate sets, not linked
        /// per occupant, so a value added by several callers is stored once. All three stay null
        /// until CheckIfShouldInstantiateHashSets runs.
        /// </summary>
        private HashSet<string> occupyingObjectReferenceIDs;
        private HashSet<Vector3> occupyingObjectsTargetNodePositions;
        private HashSet<string> queueObjectReferenceIDs;
        private GameObject filthTile;

        public int MovementPenalty
        {
            // Example: a base penalty of 10 with NodeUsage at 3 gives 13, and the extra never
            // exceeds 5 because NodeUsage is clamped.
            get { return movementPenalty + NodeUsage; }
            set { movementPenalty = value; }
        }

        public int NodeUsage
        {
            get { return nodeUsage; }
            // Setting 8 stores 5 and setting -2 stores 0.
            set { nodeUsage = Utils.Clamp(value, 0, 5); }
        }

        public PersonNode[] Neighbours
        {
            get { return neighbours; }
        }

        public int HeapIndex
        {
            get { return heapIndex; }
            set { heapIndex = value; }
        }

        /// <summary>
        /// Starts fully clean with no interactable and an empty neighbour cache; x and y are the
        /// world position truncated toward zero by the int cast.
        /// </summary>
        public PersonNode(Vector3 worldPos, int penalty, bool isWalkable, Enums.GenericZoneType genericZoneType, Enums.SpecificZoneType specificZoneType)
        {
            cleanliness = 1;
            worldPosition = worldPos;
            movementPenalty = penalty;
            this.isWalkable = isWalkable;
            this.genericZoneType = genericZoneType;
            this.specificZoneType = specificZoneType;
            iNodeInteractable = null;
            // Indexed clockwise from Front: 0 Front, 1 TopRight, 2 Right, 3 BottomRight, 4 Back, 5
            // BottomLeft, 6 Left, 7 TopLeft.
            neighbours = new PersonNode[8];
            x = (int)worldPosition.x;
            y = (int)worldPosition.y;
        }

        /// <summary>
        /// Fills the whole neighbour cache by asking for each direction once; the returned nodes
        /// are discarded.
        /// </summary>
        public void SetNeighbours()
        {
            GetNodeByNeighbour(Enums.CornerType.Front);
            GetNodeByNeighbour(Enums.CornerType.TopRight);
            GetNodeByNeighbour(Enums.CornerType.Right);
            GetNodeByNeighbour(Enums.CornerType.BottomRight);
            GetNodeByNeighbour(Enums.CornerType.Back);
            GetNodeByNeighbour(Enums.CornerType.BottomLeft);
            GetNodeByNeighbour(Enums.CornerType.Left);
            GetNodeByNeighbour(Enums.CornerType.TopLeft);
        }

        /// <summary>
        /// Looks the neighbour up from GridController one unit from the truncated position, which
        /// is recomputed on each call. A null result is not cached, so a cell at the grid edge
        /// queries again every time. Example: at (3.7, 2.2), TopRight asks for (4, 3). Any other
        /// CornerType returns null.
        /// </summary>
        public PersonNode GetNodeByNeighbour(Enums.CornerType cornerType)
        {
            x = (int)worldPosition.x;
            y = (int)worldPosition.y;

            switch (cornerType)
            {
                case Enums.CornerType.Front:
                    if (neighbours[0] == null)
                    {
                        neighbours[0] = Singleton<GridController>.Instance.GetPersonNodeFromPosition(new Vector2(x, y + 1));
                    }
                    return neighbours[0];
                case Enums.CornerType.TopRight:
                    if (neighbours[1] == null)
                    {
                        neighbours[1] = Singleton<GridController>.Instance.GetPersonNodeFromPosition(new Vector2(x + 1, y + 1));
                    }
                    return neighbours[1];
                case Enums.CornerType.Right:
                    if (neighbours[2] == null)
                    {
                        neighbours[2] = Singleton<GridController>.Instance.GetPersonNodeFromPosition(new Vector2(x + 1, y));
                    }
                    return neighbours[2];
                case Enums.CornerType.BottomRight:
                    if (neighbours[3] == null)
                    {
                        neighbours[3] = Singleton<GridController>.Instance.GetPersonNodeFromPosition(new Vector2(x + 1, y - 1));
                    }
                    return neighbours[3];
                case Enums.CornerType.Back:
                    if (neighbours[4] == null)
                    {
                        neighbours[4] = Singleton<GridController>.Instance.GetPersonNodeFromPosition(new Vector2(x, y - 1));
                    }
                    return neighbours[4];
                case Enums.CornerType.BottomLeft:
                    if (neighbours[5] == null)
                    {
                        neighbours[5] = Singleton<GridController>.Instance.GetPersonNodeFromPosition(new Vector2(x - 1, y - 1));
                    }
                    return neighbours[5];
                case Enums.CornerType.Left:
                    if (neighbours[6] == null)
                    {
                        neighbours[6] = Singleton<GridController>.Instance.GetPersonNodeFromPosition(new Vector2(x - 1, y));
                    }
                    return neighbours[6];
                case Enums.CornerType.TopLeft:
                    if (neighbours[7] == null)
                    {
                        neighbours[7] = Singleton<GridController>.Instance.GetPersonNodeFromPosition(new Vector2(x - 1, y + 1));
                    }
                    return neighbours[7];
                default:
                    return null;
            }
        }

        /// <summary>
        /// Ranks by fCost, breaks ties by hCost, and negates so the cheaper node compares as
        /// greater. Example: fCost 10 against 14 gives -1, returned as 1; equal fCost with hCost 3
        /// against 5 also returns 1. A null argument ranks as equal.
        /// </summary>
        public int CompareTo(PersonNode nodeToCompare)
        {
            if (nodeToCompare == null)
            {
                return 0;
            }

            compare = fCost.CompareTo(nodeToCompare.fCost);

            if (compare == 0)
            {
                compare = hCost.CompareTo(nodeToCompare.hCost);
            }

            return -compare;
        }

        /// <summary>
        /// Adding a value already present leaves that set unchanged.
        /// </summary>
        public void Occupy(string occupyingObjectReferenceID, Vector3 occupyingObjectsTargetNodePosition, string queueObjectReferenceID)
        {
            
            CheckIfShouldInstantiateHashSets();

            occupyingObjectReferenceIDs.Add(occupyingObjectReferenceID);
            occupyingObjectsTargetNodePositions.Add(occupyingObjectsTargetNodePosition);
            queueObjectReferenceIDs.Add(queueObjectReferenceID);
        }

        /// <summary>
        /// True only when the caller's queue ID is registered, someone occupies the cell, the
        /// caller is not an occupant and no stored target position equals the caller's. Example:
        /// queue Q registered and occupant B heading to (2, 3); caller A in Q heading to (5, 5)
        /// gets true, but heading to (2, 3) gets false.
        /// </summary>
        public bool IsOccupied(string occupyingObjectReferenceID, Vector3 occupyingObjectsTargetNodePosition, string queueObjectReferenceID)
        {

            CheckIfShouldInstantiateHashSets();

            if (queueObjectReferenceIDs.Contains(queueObjectReferenceID))
            {
                // `queueObjectReferenceIDs.Contains(queueObjectReferenceID)` Takes care of the case where we are apart of the queue. If we are apart of the queue, we own this node.
                // This means all we need to check for is whether anyone else occupies this node.
                if (occupyingObjectReferenceIDs.Count > 0)
                {
                    // If we occupy this node ourselves, we are not really occupied.
                    if (occupyingObjectReferenceIDs.Contains(occupyingObjectReferenceID))
                    {
                        return false;
                    }

                    // If someone else occupies this node, but the position of the occupying node is the same as ours, we are not really occupied.
                    if (occupyingObjectsTargetNodePositions.Contains(occupyingObjectsTargetNodePosition))
                    {
                        return false;
                    }

                    return true;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Acts only when the occupant ID is present, then also removes the given position and
        /// queue ID, even if another occupant added the same values.
        /// </summary>
        public void Unoccupy(string occupyingObjectReferenceID, Vector3 occupyingObjectsTargetNodePosition, string queueObjectReferenceID)
        {
            CheckIfShouldInstantiateHashSets();

            if (occupyingObjectReferenceIDs.Contains(occupyingObjectReferenceID))
            {
                occupyingObjectReferenceIDs.Remove(occupyingObjectReferenceID);
                occupyingObjectsTargetNodePositions.Remove(occupyingObjectsTargetNodePosition);
                queueObjectReferenceIDs.Remove(queueObjectReferenceID);
            }
        }

        public bool IsOccupiedBySelf(string occupyingObjectReferenceID)
        {
            CheckIfShouldInstantiateHashSets();

            return occupyingObjectReferenceIDs.Contains(occupyingObjectReferenceID);
        }

        /// <summary>
        /// Creates all three sets together but tests only the first, so they must never be assigned
        /// separately. Every occupancy method calls this first, and a cell that is never occupied
        /// allocates no sets.
        /// </summary>
        private void CheckIfShouldInstantiateHashSets()
        {
            if (occupyingObjectReferenceIDs == null)
            {
                occupyingObjectReferenceIDs = new HashSet<string>();
                occupyingObjectsTargetNodePositions = new HashSet<Vector3>();
                queueObjectReferenceIDs = new HashSet<string>();
            }
        }

        public bool IsOccupied()
        {
            CheckIfShouldInstantiateHashSets();

            return occupyingObjectReferenceIDs.Count > 0;
        }

        public List<string> GetOccupantReferenceIDs()
        {
            CheckIfShouldInstantiateHashSets();

            // ToList returns a new list, so callers may change it without touching the stored set.
            return occupyingObjectReferenceIDs.ToList();
        }

        /// <summary>
        /// Target positions are kept.
        /// </summary>
        public void SetAsUnoccupied()
        {
            CheckIfShouldInstantiateHashSets();

            occupyingObjectReferenceIDs.Clear();
            queueObjectReferenceIDs.Clear();
        }

        /// <summary>
        /// The interactable, if any, runs on every call; dirt builds up only when isInside is true.
        /// </summary>
        public void Interact(float multiplier, bool isInside)
        {
            if (iNodeInteractable != null)
            {
                iNodeInteractable.Interact();
            }

            if (isInside)
            {
                WalkOn(multiplier);
            }
        }

        /// <summary>
        /// Global-zone cells never get dirty. Each step subtracts 0.005 plus the multiplier with no
        /// lower bound: with multiplier 0.1 a clean cell turns filthy on its 5th step (0.895, 0.79,
        /// 0.685, 0.58, 0.475), and with 0 at about its 100th.
        /// </summary>
        private void WalkOn(float multiplier)
        {
            if (genericZoneType != Enums.GenericZoneType.GlobalZone)
            {
                cleanliness -= 0.005f + multiplier;
                // Every step on a filthy cell repeats the cleaning request, while the dust tile is
                // made only once because GenerateFilthTile checks for an existing one.
                if (IsFilthy())
                {
                    GenerateFilthTile();
                    JobTaskRequestManager.AttemptRequestFloorCleaning(worldPosition, genericZoneType);
                }
            }
        }

        private bool IsFilthy()
        {
            return cleanliness <= 0.5f;
        }

        public void GenerateFilthTile()
        {
            if (filthTile == null)
            {
                filthTile = Singleton<AirportController>.Instance.GetFilthTile(Enums.FilthTileType.Dust);
                filthTile.transform.position = worldPosition;
                filthTile.transform.eulerAngles = new Vector3(0, 0, Utils.RandomRangeI(0, 359));
            }
        }

        /// <summary>
        /// Clearing the reference lets the next filthy step spawn a fresh tile.
        /// </summary>
        public void Clean()
        {
            cleanliness = 1;
            ObjectPoolController.Instance.RestoreObjectToPool(filthTile);
            filthTile = null;
        }
    }
}
