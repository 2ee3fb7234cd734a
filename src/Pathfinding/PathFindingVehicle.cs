/*
 * Runs A* over RoadNode links, reusing its open heap, closed set and node fields between searches,
 * so it relies on PathRequestManagerVehicle feeding it one request at a time. FindPath first tries
 * a validated path from pathFinderCache. Otherwise it expands only the non-null, activated front,
 * right, back and left links, scoring each step as truncated distance plus the neighbour's
 * penalty, with the same distance to the target as heuristic. The whole search completes in the
 * coroutine's first step, and the single yield delays the retrace, cache insert and callback by
 * one frame. A cache hit calls back at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Nodes;

public class PathFindingVehicle : MonoBehaviour
{
    PathRequestManagerVehicle requestManager;

    Heap<RoadNode> openSet;
    HashSet<Vector3> closedSet;

    RoadNode currentNode;
    RoadNode[] waypoints;
    List<RoadNode> neighboursTest = new List<RoadNode>();
    List<RoadNode> neighbours = new List<RoadNode>();

    bool pathSuccess = false;

    RoadNode startNode;
    RoadNode targetNode;

    int newMovementCostToNeighbour;
    bool contains;

    public PathFinderCache<RoadNode> pathFinderCache;
    CachedPath<RoadNode> cachedPath;

    private void Awake()
    {
        pathFinderCache = new PathFinderCache<RoadNode>();
        requestManager = GetComponent<PathRequestManagerVehicle>();
        openSet = new Heap<RoadNode>(100000);
        closedSet = new HashSet<Vector3>();
        waypoints = new RoadNode[0];
    }

    public void StartFindPath(PathRequestVehicle request, System.Action<PathResult<RoadNode>> callback)
    {
        StopCoroutine("FindPath");
        StartCoroutine(FindPath(request, callback));
    }

    //Main algorithm method
    IEnumerator FindPath(PathRequestVehicle request, System.Action<PathResult<RoadNode>> callback)
    {
        cachedPath = pathFinderCache.TryGetCachedPath(request.startNode, request.targetNode);
        if(cachedPath != null && pathFinderCache.ValidateCachedPath(cachedPath))
        {
            callback(new PathResult<RoadNode>(cachedPath.path, true, request.callback));
            yield break;
        }

        currentNode = null;
        neighbours.Clear();

        // The heap is reset before each search using the node count that TrafficController reports
        // for this road type.
        openSet.ResetHeap(TrafficController.Instance.GetSizeOfListByRoadType(request.roadType));

        closedSet.Clear();
        System.Array.Clear(waypoints, 0, 0);
        pathSuccess = false;

        startNode = request.startNode;
        targetNode = request.targetNode;
        openSet.Add(startNode);

        while (openSet.Count > 0)
        {
            currentNode = openSet.RemoveFirst();

            // Closed nodes are tracked by position, so two nodes that share a worldPosition count
            // as one.
            closedSet.Add(currentNode.worldPosition);

            if (currentNode == targetNode)
            {
                pathSuccess = true;
                break;
            }

            neighbours.Clear();
            neighbours.Add(currentNode.frontNode);
            neighbours.Add(currentNode.rightNode);
            neighbours.Add(currentNode.backNode);
            neighbours.Add(currentNode.leftNode);

            for(int i = 0; i < neighbours.Count; i++)
            {
                if(neighbours[i] == null || !neighbours[i].activated)
                {
                    continue;
                }

                if (closedSet.Contains(neighbours[i].worldPosition))
                {
                    continue;
                }
                
                // gCost, hCost and parent live on the shared RoadNode objects and keep values from
                // earlier searches. The !contains test below overwrites them the first time a node
                // enters this search's open set, so a stale cost cannot block that entry.
                newMovementCostToNeighbour = currentNode.gCost + GetDistance(currentNode, neighbours[i]) + neighbours[i].penalty;
                contains = openSet.Contains(neighbours[i]);
                
                if (newMovementCostToNeighbour < neighbours[i].gCost || !contains)
                {
                    neighbours[i].gCost = newMovementCostToNeighbour;
                    neighbours[i].hCost = GetDistance(neighbours[i], targetNode);
                    neighbours[i].parent = currentNode;

                    if (!contains)
                    {
                        openSet.Add(neighbours[i]);
                    }
                    else
                    {
                        openSet.UpdateItem(neighbours[i]);
                    }
                }
            }
        }

        yield return null;
        if (pathSuccess)
        {
            waypoints = RetracePath(startNode, targetNode);
            pathFinderCache.AddToCachedPaths(waypoints);
        }
        callback(new PathResult<RoadNode>(waypoints, pathSuccess, request.callback));
    }

    /// <summary>
    /// Follows parent links back from the end, leaving the start node out. For S→A→T the list is
    /// [T, T, A], reversed to [A, T, T].
    /// </summary>
    RoadNode[] RetracePath(RoadNode startNode, RoadNode endNode)
    {
        List<RoadNode> path = new List<RoadNode>();
        RoadNode currentNode = endNode;

        path.Add(endNode); //This is to make sure that we are on the middle of the road when we arrive at our destination.
        while (currentNode != startNode)
        {
            path.Add(currentNode);
            currentNode = currentNode.parent as RoadNode;
        }

        

        RoadNode[] waypoints = path.ToArray();
        System.Array.Reverse(waypoints);
        return waypoints;
    }

    public int GetDistance(RoadNode nodeA, RoadNode nodeB)
    {
        // Casting truncates, so a distance of 1.9 counts as 1, and step costs and the heuristic
        // share this integer unit.
        return (int)Vector3.Distance(nodeA.worldPosition, nodeB.worldPosition);
    }

    private void OnDrawGizmos()
    {
        if(startNode != null)
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawSphere(startNode.worldPosition, 1);
        }

        if(targetNode != null)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawSphere(targetNode.worldPosition, 1);
        }
    }


}
