/*
 * Searches a conveyor belt route from the node nearest the start position to the nearest node of a
 * requested type, driven by PathRequestManagerConveyorBelt through StartFindPath and answered
 * through FinishedProcessingPath. The open list is a LinkedList taken from the front, with newly
 * found neighbours pushed to the front, so the search runs depth first rather than by lowest cost;
 * the neighbour at the belt's physical back goes to the end instead. Costs and parent links are
 * still written onto the shared nodes for RetracePath.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Nodes;

public class PathFindingConveyorBelt : MonoBehaviour
{
    PathRequestManagerConveyorBelt requestManager;
    LinkedList<ConveyorBeltNode> openSet;
    HashSet<ConveyorBeltNode> closedSet;
    ConveyorBeltNode currentProcessedNode;
    ConveyorBeltNode[] waypoints;
    bool pathSuccess;
    ConveyorBeltNode startNode;
    ConveyorBeltNode targetNode;
    List<ConveyorBeltNode> neighbours;

    private void Awake()
    {
        requestManager = GetComponent<PathRequestManagerConveyorBelt>();
        
        openSet = new LinkedList<ConveyorBeltNode>();
        closedSet = new HashSet<ConveyorBeltNode>();

        waypoints = new ConveyorBeltNode[0];
    }

    public void StartFindPath(Vector2 startPos, Vector2 targetPos, Enums.ConveyorBeltNodeType conveyorBeltNodeType) {
        StopCoroutine("FindPath");
        StartCoroutine(FindPath(startPos, targetPos, conveyorBeltNodeType));
    }

    IEnumerator FindPath(Vector2 startPos, Vector2 targetPos, Enums.ConveyorBeltNodeType conveyorBeltNodeType)
    {
        // Rebuilt per search and reused for each processed node; OnDrawGizmos draws whatever it
        // last held.
        neighbours = new List<ConveyorBeltNode>();

        currentProcessedNode = null;

        openSet.Clear();
        closedSet.Clear();

        Array.Clear(waypoints, 0, 0);

        pathSuccess = false;

        startNode = Singleton<ConveyorBeltSystemController>.Instance.GetNearestConveyorBeltNode(startPos);
        // Only the target is filtered by node type; the start is simply the nearest node.
        targetNode = Singleton<ConveyorBeltSystemController>.Instance.GetNearestConveyorBeltNodeByType(targetPos, conveyorBeltNodeType);

        openSet.AddFirst(startNode);

        while (openSet.Count > 0)
        {
            currentProcessedNode = openSet.First.Value;
            openSet.RemoveFirst();
            
            closedSet.Add(currentProcessedNode);

            // Success is tested by node reference.
            if (currentProcessedNode == targetNode)
            {
                pathSuccess = true;
                break;
            }

            neighbours.Clear();
            // All four links are added, nulls included; the loop below skips the nulls.
            neighbours.Add(currentProcessedNode.frontNode);
            neighbours.Add(currentProcessedNode.rightNode);
            neighbours.Add(currentProcessedNode.backNode);
            neighbours.Add(currentProcessedNode.leftNode);

            for (int i = 0; i < neighbours.Count; i++)
            {
                if (neighbours[i] == null)
                    continue;

                if (closedSet.Contains(neighbours[i]))
                    continue;
                
                int newMovementCostToNeighbour = currentProcessedNode.gCost + GetDistance(currentProcessedNode, neighbours[i]);

                // A node already in the list only has its gCost, hCost and parent rewritten; it
                // keeps its place in the list.
                if (newMovementCostToNeighbour < neighbours[i].gCost || !openSet.Contains(neighbours[i]))
                {
                    neighbours[i].gCost = newMovementCostToNeighbour;
                    neighbours[i].hCost = GetDistance(neighbours[i], targetNode);
                    neighbours[i].parent = currentProcessedNode;
                    
                    if (!openSet.Contains(neighbours[i]))
                    {
                        // If true, a U-turn combined with the switch further down will cause the pathfinding to loop forever.
                        // This is how we prevent the back tracking.
                        if (currentProcessedNode.TrueBackNode != null && neighbours[i].worldPosition == currentProcessedNode.TrueBackNode.worldPosition)
                        {
                            // Queued last, the back node is explored only after every other open
                            // node.
                            openSet.AddLast(neighbours[i]);
                        }
                        else
                        {
                            openSet.AddFirst(neighbours[i]);
                        }
                    }
                }
            }
        }

        // Delays the result one frame, so the callback never runs inside the StartFindPath call.
        yield return null;
        if (pathSuccess)
        {
            waypoints = RetracePath(startNode, targetNode);
        }
        requestManager.FinishedProcessingPath(waypoints, pathSuccess);

    }

    /// <summary>
    /// Walks parent links back from the end and stops before the start node, then reverses the list
    /// into travel order.
    /// </summary>
    ConveyorBeltNode[] RetracePath(ConveyorBeltNode startNode, ConveyorBeltNode endNode) {
        List<ConveyorBeltNode> path = new List<ConveyorBeltNode>();
        ConveyorBeltNode currentNode = endNode;
        
        path.Add(endNode);
        while (currentNode != startNode)
        {
            path.Add(currentNode);
            currentNode = currentNode.parent as ConveyorBeltNode;
        }

        ConveyorBeltNode[] waypoints = path.ToArray();
        Array.Reverse(waypoints);
        return waypoints;
    }



    /// <summary>
    /// Truncated to an integer, so a 0.7 unit step costs 0.
    /// </summary>
    public int GetDistance(ConveyorBeltNode nodeA, ConveyorBeltNode nodeB)
    {
        return (int)Vector3.Distance(nodeA.worldPosition, nodeB.worldPosition);
    }

    private void OnDrawGizmos()
    {
        // Debugging to mark where the start and destination nodes are.
        if (startNode != null)
        {
            // Start is drawn red, target green, and the last processed node's neighbours magenta.
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(startNode.worldPosition, 0.25f);
        }

        if (targetNode != null)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawSphere(targetNode.worldPosition, 0.25f);
        }

        if (neighbours != null)
        {
            foreach (ConveyorBeltNode node in neighbours)
            {
                if (node == null)
                    continue;

                Gizmos.color = Color.magenta;
                Gizmos.DrawSphere(node.worldPosition, 0.15f);
            }
        }
    }
}
