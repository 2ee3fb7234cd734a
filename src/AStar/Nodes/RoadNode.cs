/*
 * Road graph node for vehicle A* search that also works as a single-occupant lock for traffic.
 * PathFindingVehicle orders nodes through CompareTo, treats the four direction links as the only
 * allowed moves, skips nodes whose activated flag is false, and adds penalty to each step's cost.
 * Occupancy is held as a string ID that Occupy, IsOccupied, Unoccupy and SetAsUnoccupied share.
 */
using UnityEngine;

namespace Nodes
{
    [System.Serializable]
    public class RoadNode : Node, IHeapItem<RoadNode>, System.IComparable<RoadNode>
    {
        /// <summary>
        /// The initializer runs before the constructor body, and the constructor then overwrites
        /// this with its offset argument.
        /// </summary>
        public float offset = TrafficController.globalRoadNodeOffset;
        int heapIndex;
        // If a node is occupied, we won't allow for other vehicles to enter it.

        public int penalty;
        public string objectName;
        /// <summary>
        /// An empty string means the node is free; any other value is the ID of the current
        /// occupant.
        /// </summary>
        private string occupyingObjectReferenceID = string.Empty;
        public bool activated;
        public bool nodeNonDrivable;
        public Enums.RoadType roadType;
        public Enums.BuilderPieceType roadPieceType;
        public System.Action updateNode;

        /// <summary>
        /// These links are left out of serialization. A null link is skipped by the pathfinder.
        /// </summary>
        [System.NonSerialized] public RoadNode frontNode;
        [System.NonSerialized] public RoadNode rightNode;
        [System.NonSerialized] public RoadNode backNode;
        [System.NonSerialized] public RoadNode leftNode;

        public RoadNode(Vector2 worldPos, string name, Enums.RoadType roadType, float offset, bool nodeNonDrivable, System.Action updateNode)
        {
            this.worldPosition = new Vector3(worldPos.x, worldPos.y);
            this.objectName = name;
            this.roadType = roadType;
            this.nodeNonDrivable = nodeNonDrivable;
            this.offset = offset;
            this.updateNode = updateNode;
            this.occupyingObjectReferenceID = string.Empty;
        }

        public int HeapIndex
        {
            get
            {
                return heapIndex;
            }
            set
            {
                heapIndex = value;
            }
        }

        /// <summary>
        /// With every link nulled, the pathfinder can expand nothing from this node, but other
        /// nodes that link here can still reach it.
        /// </summary>
        public void ClearAllowedNodesList()
        {
            frontNode = null;
            rightNode = null;
            backNode = null;
            leftNode = null;
        }

        public void ToggleNode(bool value)
        {
            this.activated = value;
        }

        public int CompareTo(RoadNode nodeToCompare)
        {
            // The smaller fCost wins and ties go to the smaller hCost, with the sign flipped so
            // the cheaper node compares as greater. For fCosts 10 and 14, 10.CompareTo(14) is -1,
            // so the method returns 1.
            int compare = fCost.CompareTo(nodeToCompare.fCost);
            if (compare == 0)
            {
                compare = hCost.CompareTo(nodeToCompare.hCost);
            }
            return -compare;
        }

        public void Occupy(string occupyingObjectReferenceID)
        {
            // Only an empty node can be claimed, so a later Occupy with any ID leaves the first
            // occupant in place.
            if (this.occupyingObjectReferenceID.Equals(string.Empty))
            {
                this.occupyingObjectReferenceID = occupyingObjectReferenceID;
            }
        }

        /// <summary>
        /// Returns TRUE is the node is occupied by another vehicle.
        /// </summary>
        /// <param name="occupyingObjectReferenceID"></param>
        /// <returns></returns>
        public bool IsOccupied(string occupyingObjectReferenceID)
        {
            // A node held by the caller or by nobody counts as free, so a vehicle is never blocked
            // by its own claim.
            return !this.occupyingObjectReferenceID.Equals(occupyingObjectReferenceID) && !this.occupyingObjectReferenceID.Equals(string.Empty);
        }

        public void Unoccupy(string occupyingObjectReferenceID)
        {
            // A release from any ID other than the holder's is ignored, while SetAsUnoccupied
            // below clears it regardless.
            if (this.occupyingObjectReferenceID.Equals(occupyingObjectReferenceID))
            {
                this.occupyingObjectReferenceID = string.Empty;
            }
        }

        /// <summary>
        /// Returns TRUE is the node is occupied by the given vehicle.
        /// </summary>
        /// <param name="occupyingObjectReferenceID"></param>
        /// <returns></returns>
        public bool IsOccupiedBySelf(string occupyingObjectReferenceID)
        {
            return this.occupyingObjectReferenceID.Equals(occupyingObjectReferenceID);
        }

        public void SetAsUnoccupied()
        {
            occupyingObjectReferenceID = string.Empty;
        }

        public string GetOccupantReferenceID()
        {
            return this.occupyingObjectReferenceID;
        }
    }
}
