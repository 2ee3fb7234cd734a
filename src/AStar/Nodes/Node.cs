/*
 * A serializable path-finding node with a world position and path costs. fCost sums gCost and
 * hCost. The parent link is left out of serialization.
 */
using System;
using UnityEngine;

namespace Nodes
{
    [Serializable]
    public class Node
    {
        public Vector3 worldPosition;
        public int gCost;
        public int hCost;
        [NonSerialized] public Node parent;

        public int fCost
        {
            get { return gCost + hCost; }
        }
    }
}
