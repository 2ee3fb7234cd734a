/*
 * A TaxiwayNode is one point of the taxiway graph that PathFindingAircraft searches.
 * UpdateTaxiwayNode rebuilds its up to four neighbours by asking TaxiwayController to search each
 * direction, and Penalty adds a runway surcharge plus a cost per occupant. Aircraft register by
 * reference ID in an ordered occupee list, and the first entry is treated as the holder of the
 * node. The fCost, HeapIndex and CompareTo members let nodes sit in the pathfinder's Heap.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Nodes;

namespace Nodes
{
    [Serializable]
    public class TaxiwayNode : Node, IHeapItem<TaxiwayNode>, IComparable<TaxiwayNode>
    {
        /// <summary>
        /// Only activated nodes are entered by PathFindingAircraft; ToggleNode sets this.
        /// </summary>
        public bool activated;
        public int penalty;
        public bool isHoldingPoint;

        [NonSerialized]
        private int heapIndex;

        [NonSerialized]
        public TaxiwayNode frontNode;
        [NonSerialized]
        public TaxiwayNode rightNode;
        [NonSerialized]
        public TaxiwayNode backNode;
        [NonSerialized]
        public TaxiwayNode leftNode;

        /// <summary>
        /// Not serialized; ClearAdjacentNodes and GetAdjacentTaxiwayNodes create a new list when
        /// this is null.
        /// </summary>
        [NonSerialized]
        private List<TaxiwayNode> adjacentTaxiwayNodes = new List<TaxiwayNode>();

        public Enums.StructureType structureType;

        public Enums.FoundationType foundationType;

        [NonSerialized]
        private LinkedList<string> occupeeRefs = new LinkedList<string>();

        public TaxiwayNode(Vector2 pos, Enums.StructureType structureType)
        {
            // Used to round the numbers to 0.5
            worldPosition = Utils.RoundVectorByValue(pos, 0.5f);

            this.structureType = structureType;

            // Runways start with a base penalty of 100 so penalised searches prefer taxiways;
            // UpdateTaxiwayNode resets the same value.
            if (structureType == Enums.StructureType.Runway)
            {
                penalty = 100;
            }
            else
            {
                penalty = 0;
            }
        }

        public int Penalty
        {
            get
            {
                // Each occupant adds 2: a runway node with three occupants gives 100 + 6 = 106, a
                // free taxiway node gives 0.
                return penalty + (GetOccupiedCount() * 2);
            }
        }

        public void UpdateTaxiwayNode()
        {
            if (this != null)
             {
                if (structureType == Enums.StructureType.Runway)
                {
                    penalty = 100;
                }
                else
                {
                    penalty = 0;
                }

                // The list is emptied first so neighbours that are gone no longer appear after an
                // update.
                ClearAdjacentNodes();

                // The same depth goes to all four SearchForNode calls; a direction that returns
                // null simply adds no neighbour.
                float searchDepth = 4f;
                frontNode = TaxiwayController.Instance.SearchForNode(searchDepth, Enums.DirectionNonCompass.Front, this);
                rightNode = TaxiwayController.Instance.SearchForNode(searchDepth, Enums.DirectionNonCompass.Right, this);
                backNode = TaxiwayController.Instance.SearchForNode(searchDepth, Enums.DirectionNonCompass.Back, this);
                leftNode = TaxiwayController.Instance.SearchForNode(searchDepth, Enums.DirectionNonCompass.Left, this);

                if (frontNode != null)
                {
                    AddToAllowedNodesList(frontNode);
                }

                if (rightNode != null)
                {
                    AddToAllowedNodesList(rightNode);
                }

                if (backNode != null)
                {
                    AddToAllowedNodesList(backNode);
                }

                if (leftNode != null)
                {
                    AddToAllowedNodesList(leftNode);
                }
            }
        }

        public void AddToAllowedNodesList(TaxiwayNode tn)
        {
            // Skips nulls and duplicates, so the list holds at most one entry per neighbour
            // object.
            if (tn != null && !adjacentTaxiwayNodes.Contains(tn))
            {
                adjacentTaxiwayNodes.Add(tn);
            }
        }

        private void ClearAdjacentNodes()
        {
            if (adjacentTaxiwayNodes == null)
            {
                adjacentTaxiwayNodes = new List<TaxiwayNode>();
            }
            else
            {
                adjacentTaxiwayNodes.Clear();
            }
        }

        /// <summary>
        /// Get list with all adjacent nodes of this node.
        /// </summary>
        /// <returns> List containing all adjacent nodes.</returns>
        public List<TaxiwayNode> GetAdjacentTaxiwayNodes()
        {
            if (adjacentTaxiwayNodes == null)
            {
                adjacentTaxiwayNodes = new List<TaxiwayNode>();
            }

            return adjacentTaxiwayNodes;
        }

        public LinkedList<string> GetOccupeeRefs()
        {
            return occupeeRefs;
        }

        public void RemoveFromOccupeeList(string referenceID) {
            occupeeRefs.Remove(referenceID);
        }

        public void AddToOccupeeList(string referenceID)
        {
            // An ID is added once, and arrival order is kept, which IsOccupiedByRef depends on.
            if (!(occupeeRefs.Contains(referenceID)))
            {
                occupeeRefs.AddLast(referenceID);
            }
        }

        public int GetOccupiedCount() {
            return (occupeeRefs.Count);
        }

        // Wipes this node's occupee list clean
        public void ClearAllOccupied()
        {
            // Makes sure the list exists so the Clear below has something to act on.
            InitiateLists();
            occupeeRefs.Clear();
        }

        public bool IsOccupied() {
            if (occupeeRefs.Count > 0) {
                return true;
            } else {
                return false;
            }
        }

        public bool IsOccupiedByRef(string referenceID) {
            // Only the first occupant counts as holder: with list [A, B], A gets false, B gets
            // true, and on an empty list every caller gets false.
            if (occupeeRefs.First == null)
            {
                return false;
            }
            else if (occupeeRefs.First.Value.Equals(referenceID))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        float GetDistanceToFirstAircraft(string refID)
        {
            // Fallback distance returned when the ID resolves to no aircraft.
            float distance = 100000000000;

            AircraftController aircraft = Singleton<AirTrafficController>.Instance.GetAircraftByReferenceID(refID);

            if (aircraft != null)
            {
                distance = Vector3.Distance(aircraft.transform.position, this.worldPosition);
            }

            return distance;
        }

        private void InitiateLists()
        {
            if (occupeeRefs == null)
            {
                occupeeRefs = new LinkedList<string>();
            }
        }

        public void ToggleNode(bool value)
        {
            activated = value;
        }

        public int fCost
        {
            get
            {
                return gCost + hCost;
            }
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

        public int CompareTo(TaxiwayNode nodeToCompare)
        {
            // Orders by fCost, then by hCost on a tie, and negates the result so the cheaper node
            // compares as greater.
            int compare = fCost.CompareTo(nodeToCompare.fCost);
            if (compare == 0)
            {
                compare = hCost.CompareTo(nodeToCompare.hCost);
            }
            return -compare;
        }
    }
}
