using System;

using UnityEngine;

namespace Nodes
{
    /// <summary>
    /// Conveyor belt graph node. It also carries occupancy and the alternating sort state used when
    /// diverting cargo.
    /// </summary>
    [Serializable]
    public class ConveyorBeltNode : Node, IHeapItem<ConveyorBeltNode>, IComparable<ConveyorBeltNode>
    {
        public bool isOperational = false;

        // Neighbours
        [NonSerialized]
        public ConveyorBeltNode frontNode;
        public ConveyorBeltNode rightNode;
        public ConveyorBeltNode backNode;
        public ConveyorBeltNode leftNode;

        public Enums.BuilderPieceType conveyorBeltPieceType;

        // When diverging and merging each node may only be visited once.
        public bool hasDivertedCargo;

        public Vector3 beltRotation;

        public Enums.ConveyorBeltNodeType conveyorBeltNodeType;

        public Enums.ConveyorBeltSortingSetting conveyorBeltSortingSetting;

        public Enums.DirectionNonCompass diversionDirection;

        // Heap Item as per http://www.raywenderlich.com/3016/how-to-speed-up-your-game-with-a-heap-unity-part-1
        private int heapIndex;

        // Needed for editor
        public string objectName = null;

        public bool isActivated = false;

        public bool nodeNonDrivable = false;

        // This property always returns the physical backnode regardless of sortation setup.
        public ConveyorBeltNode TrueBackNode
        {
            get
            {
                if (beltRotation.z == 0)
                {
                    return leftNode;
                }
                else if (beltRotation.z == 90)
                {
                    return backNode;
                }
                else if (beltRotation.z == 180)
                {
                    return rightNode;
                }
                else if (beltRotation.z == 270)
                {
                    return frontNode;
                }
                else {
                    return null;
                }
            }
        }

        public System.Action updateNode = null;

        ConveyorBeltModel parentConveyorBelt = null;

        public float offset = 10f;

        public string occupyingObjectReferenceID = string.Empty;

        public ConveyorBeltNode(Vector2 worldPos, string name, float offset, Enums.ConveyorBeltNodeType conveyorBeltNodeType, System.Action updateNode) {
            // Rounded to two decimals, so (3.14159, 2.71828) becomes (3.14, 2.72) and nodes built
            // from slightly different floats share a position.
            worldPosition = new Vector2(((float)System.Math.Round(worldPos.x,2)), ((float)System.Math.Round(worldPos.y, 2)));
            this.objectName = name;
            this.offset = offset;
            this.conveyorBeltNodeType = conveyorBeltNodeType;
            this.updateNode = updateNode;
        }

        // Heap Item as per http://www.raywenderlich.com/3016/how-to-speed-up-your-game-with-a-heap-unity-part-1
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
        /// Registers with the system controller before setting the flag.
        /// </summary>
        public void ActivateNode()
        {
            Singleton<ConveyorBeltSystemController>.Instance.AddConveyorBeltNode(this);
            isActivated = true;
        }

        /// <summary>
        /// Stores the conveyor belt from which the node is made as reference to call UseObject.
        /// </summary>
        public void LoadParentConveyorBelt(ConveyorBeltModel parentConveyorBelt)
        {
            this.parentConveyorBelt = parentConveyorBelt;
        }

        /// <summary>
        /// Needs LoadParentConveyorBelt to have been called first, since parentConveyorBelt starts
        /// as null.
        /// </summary>
        public void Interact()
        {           
            parentConveyorBelt.UseObject(0, true, false);
        }

        /// <summary>
        /// Same ordering as TaxiwayNode: lower fCost compares as greater, and ties go to lower
        /// hCost.
        /// </summary>
        public int CompareTo(ConveyorBeltNode nodeToCompare)
        {
            int compare = fCost.CompareTo(nodeToCompare.fCost);

            if (compare == 0)
            {
                compare = hCost.CompareTo(nodeToCompare.hCost);
            }
            return -compare;
        }

        /// <summary>
        /// Determines if cargo should divert at this node. Each call toggles whether the node diverts.
        /// </summary>
        public bool ShouldDivert()
        {
            if (conveyorBeltSortingSetting != Enums.ConveyorBeltSortingSetting.None)
            {
                if (!hasDivertedCargo)
                {
                    hasDivertedCargo = true;
                }
                else
                {
                    hasDivertedCargo = false;
                }

                return hasDivertedCargo;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the direction the given cargo load will be diverted. Works hand in hand with ShouldDivert.
        /// </summary>
        public Enums.DirectionNonCompass GetDiversionDirection()
        {
            if (conveyorBeltSortingSetting == Enums.ConveyorBeltSortingSetting.LeftAndRight)
            {
                if (diversionDirection == Enums.DirectionNonCompass.Left)
                {
                    diversionDirection = Enums.DirectionNonCompass.Right;
                }
                else
                {
                    diversionDirection = Enums.DirectionNonCompass.Left;
                }
            }
            else if (conveyorBeltSortingSetting == Enums.ConveyorBeltSortingSetting.ForwardAndLeft)
            {
                if (diversionDirection == Enums.DirectionNonCompass.Front)
                {
                    diversionDirection = Enums.DirectionNonCompass.Left;
                }
                else
                {
                    diversionDirection = Enums.DirectionNonCompass.Front;
                }
            }
            else if (conveyorBeltSortingSetting == Enums.ConveyorBeltSortingSetting.ForwardAndRight)
            {
                if (diversionDirection == Enums.DirectionNonCompass.Front)
                {
                    diversionDirection = Enums.DirectionNonCompass.Right;
                }
                else
                {
                    diversionDirection = Enums.DirectionNonCompass.Front;
                }
            }
            else if (conveyorBeltSortingSetting == Enums.ConveyorBeltSortingSetting.None)
            {
                diversionDirection = Enums.DirectionNonCompass.Front;
            }

            return diversionDirection;
        }

        #region Occupation

        /// <summary>
        /// Occupes the node if it is unoccupied.
        /// </summary>
        /// <param name="occupyingObjectReferenceID">The unique ID of the object that occupies the node.</param>
        public void Occupy(string occupyingObjectReferenceID)
        {
            // First come wins. A second ID is ignored until the holder calls Unoccupy. An empty ID
            // stands for free, so occupying with it leaves the node free.
            if (this.occupyingObjectReferenceID.Equals(string.Empty))
            {
                this.occupyingObjectReferenceID = occupyingObjectReferenceID;
            }
        }

        /// <summary>
        /// Determines if the node is occupied by anything else than the object itself.
        /// </summary>
        /// <param name="occupyingObjectReferenceID">The unique ID of the object that calls the method.</param>
        public bool IsOccupied(string occupyingObjectReferenceID)
        {
            // A free node, or one held by the caller, counts as unoccupied.
            if (this.occupyingObjectReferenceID.Equals(occupyingObjectReferenceID) || this.occupyingObjectReferenceID.Equals(string.Empty))
            {
                return false;
            }
            else
            {
                return true;
            }        
        }

        /// <summary>
        /// Unoccupes the node if occupied by the appropriate object.
        /// </summary>
        /// <param name="occupyingObjectReferenceID">The unique ID of the object that occupies the node.</param>
        public void Unoccupy(string occupyingObjectReferenceID)
        {
            // Calls from any ID other than the holder's are ignored.
            if (this.occupyingObjectReferenceID.Equals(occupyingObjectReferenceID))
            {
                this.occupyingObjectReferenceID = string.Empty;
            }        
        }

        /// <summary>
        /// Determines if the node is occupied by the object that calls it.
        /// </summary>
        /// <param name="occupyingObjectReferenceID">The unique ID of the object that calls the method.</param>
        public bool IsOccupiedBySelf(string occupyingObjectReferenceID)
        {
            if (this.occupyingObjectReferenceID.Equals(occupyingObjectReferenceID))
            {
                return true;
            }
            else
            {
                return false;
            }        
        }

        /// <summary>
        /// Unoccupies the node forcibly. Not to be used except to fix an occupation error.
        /// </summary>
        public void SetAsUnoccupied()
        {
            occupyingObjectReferenceID = string.Empty;
        }

        public string GetOccupantReferenceID()
        {
            return occupyingObjectReferenceID;
        }

        #endregion
    }
}
