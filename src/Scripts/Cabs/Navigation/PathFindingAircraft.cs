/*
 * Finds taxi routes for aircraft with A* over the TaxiwayNode graph. PathRequestManagerAircraft
 * calls StartFindPath, the FindPath coroutine searches from the node nearest the start position to
 * the node nearest the target, and the result goes back through FinishedProcessingPath. Search
 * state (gCost, hCost, parent) is written onto the shared nodes themselves, so it carries over
 * between searches; a fresh open set per run makes each node's first visit overwrite the old
 * values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
 
using UnityEngine;
 
using Nodes;

public class PathFindingAircraft : MonoBehaviour
{
    PathRequestManagerAircraft requestManager;
    TaxiwayNode startNode;
    TaxiwayNode targetNode;
    TaxiwayNode currentProcessedNode;
    TaxiwayNode currentNeighbourNode;
    TaxiwayNode[] waypoints;
    List<TaxiwayNode> neighboursTest = new List<TaxiwayNode>();
    
    private void Awake() {
        requestManager = GetComponent<PathRequestManagerAircraft>();
        waypoints = new TaxiwayNode[0];
    }
    
    public void StartFindPath(Vector2 startPos, Vector2 targetPos, bool enablePenalty) {
        StopCoroutine("FindPath");
        StartCoroutine(FindPath(startPos, targetPos, enablePenalty));
    }

    IEnumerator FindPath(Vector2 startPos, Vector2 targetPos, bool enablePenalty)
    {
        // The heap is sized to the total node count so every node can be in it at once.
        Heap<TaxiwayNode> openSet = new Heap<TaxiwayNode>(TaxiwayController.Instance.GetTaxiwayNodeCount());
        HashSet<TaxiwayNode> closedSet = new HashSet<TaxiwayNode>();

        currentProcessedNode = null;
        currentNeighbourNode = null;
        
        waypoints = new TaxiwayNode[0];

        bool pathSuccess = false;

        startNode = TaxiwayController.Instance.GetNearestNode(startPos);
        targetNode = TaxiwayController.Instance.GetNearestNode(targetPos);
        openSet.Add(startNode);
        neighboursTest.Clear();

        while (openSet.Count > 0)
        {
            currentProcessedNode = openSet.RemoveFirst();
            closedSet.Add(currentProcessedNode);

            // The goal test compares positions, not node references.
            if (currentProcessedNode.worldPosition == targetNode.worldPosition)
            {
                pathSuccess = true;
                break;
            }

            for (int i = 0; i < currentProcessedNode.GetAdjacentTaxiwayNodes().Count; i++)
            {
                currentNeighbourNode = currentProcessedNode.GetAdjacentTaxiwayNodes()[i];
                
                // Check for tleftover nodes before a taxiways destruction
                if (currentNeighbourNode == null)
                    continue;
                
                if (!currentNeighbourNode.activated)
                    continue;

                if (closedSet.Contains(currentNeighbourNode))
                    continue;

                int newMovementCostToNeighbour;

                // With the penalty on, entering a node also costs its Penalty: stepping 3 units
                // onto a runway node with one occupant adds 3 + 100 + 2 = 105 instead of 3.
                if (enablePenalty)
                {
                    newMovementCostToNeighbour = currentProcessedNode.gCost + GetDistance(currentProcessedNode, currentNeighbourNode) 
                        + currentNeighbourNode.Penalty;
                }
                else
                {
                    newMovementCostToNeighbour = currentProcessedNode.gCost + GetDistance(currentProcessedNode, currentNeighbourNode);
                }
                
                // Nodes not yet in the open set always take the new cost, since their gCost may be
                // left over from an earlier search.
                if (newMovementCostToNeighbour < currentNeighbourNode.gCost || !openSet.Contains(currentNeighbourNode))
                {
                    currentNeighbourNode.gCost = newMovementCostToNeighbour;
                    currentNeighbourNode.hCost = GetDistance(currentNeighbourNode, targetNode);
                    currentNeighbourNode.parent = currentProcessedNode;

                    if (!openSet.Contains(currentNeighbourNode))
                    {
                        neighboursTest.Add(currentProcessedNode); 
                        openSet.Add(currentNeighbourNode);
                    }
                    else
                    {
                        // Re-sorts the node inside the heap after its cost dropped.
                        openSet.UpdateItem(currentNeighbourNode);
                    }
                }

            }
        }
        // Waits one frame before handing back the result, so the callback never runs inside the
        // StartFindPath call that queued the search.
        yield return null;
        if (pathSuccess)
        {
            waypoints = RetracePath(startNode, targetNode);
        }
        requestManager.FinishedProcessingPath(waypoints, pathSuccess);

    }

    /// <summary>
    /// Follows parent links back from the end node and stops before adding the start node, then
    /// reverses so the array runs from just after the start to the end.
    /// </summary>
    TaxiwayNode[] RetracePath(TaxiwayNode startNode, TaxiwayNode endNode) {
        List<TaxiwayNode> path = new List<TaxiwayNode>();
        TaxiwayNode currentNode = endNode;
        
        path.Add(endNode);
        while (currentNode != startNode)
        {
            path.Add(currentNode);
            currentNode = currentNode.parent as TaxiwayNode;
        }

        TaxiwayNode[] waypoints = path.ToArray();
        Array.Reverse(waypoints);
        return waypoints;
    }


    /// <summary>
    /// Straight-line distance truncated to an integer, so a 2.5 unit gap costs 2.
    /// </summary>
    public int GetDistance(TaxiwayNode nodeA, TaxiwayNode nodeB)
    {
        return (int)Vector3.Distance(nodeA.worldPosition, nodeB.worldPosition);
    }

    private void OnDrawGizmos()
    {
    }
}
