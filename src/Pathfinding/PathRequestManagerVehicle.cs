/*
 * Accepts vehicle path requests, maps start and end positions to the nearest road nodes, and runs
 * searches through PathFindingVehicle one at a time. Requests that need no search or cannot be
 * searched are answered immediately. The rest are queued, and each finished search relays its
 * result to the requester and starts the next.
 */
using Nodes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PathRequestManagerVehicle : Singleton<PathRequestManagerVehicle>
{
    Queue<PathRequestVehicle> pathRequestQueue = new Queue<PathRequestVehicle>();
    PathRequestVehicle currentPathRequest;

    PathFindingVehicle pathFinding;
    bool isProcessingPath;
    PathRequestVehicle newRequest;

    RoadNode startNode;
    RoadNode targetNode;

    private void Awake()
    {
        base.Awake();
        pathFinding = GetComponent<PathFindingVehicle>();
    }

    public void RequestPath(Vector2 pathStart, Vector2 pathEnd, Enums.RoadType roadType, System.Action<RoadNode[], bool> callback)
    {
        startNode = TrafficController.Instance.GetNearestNode(pathStart, roadType);
        targetNode = TrafficController.Instance.GetNearestNode(pathEnd, roadType);

        // A vehicle already at its goal node gets success with zero waypoints, without queueing.
        if (startNode != null && targetNode != null && startNode.worldPosition == targetNode.worldPosition)
        {
            callback(new RoadNode[0], true);
            return;
        }

        if (startNode != null && targetNode != null)
        {
            // Nodes of different road types cannot share a path, so this fails at once with a null
            // path.
            if (startNode.roadType != targetNode.roadType)
            {
                Debug.Log("Start node road type does not match target node road typ!");
                callback(null, false);
            }
            else
            {
                newRequest = new PathRequestVehicle(pathStart, startNode, targetNode, roadType, callback);

                pathRequestQueue.Enqueue(newRequest);
                TryProcessNext();
            }
        }
        else
        {
            Debug.Log("Could not start pathfinding for vehicle, a node was null!");
            callback(null, false);
        }
    }

    void TryProcessNext()
    {
        if (!isProcessingPath && pathRequestQueue.Count > 0)
        {
            currentPathRequest = pathRequestQueue.Dequeue();
            // The flag is set before StartFindPath because a cache hit calls
            // FinishedProcessingPath synchronously, which clears it and moves on to the next
            // request within this same call.
            isProcessingPath = true;
            pathFinding.StartFindPath(currentPathRequest, Singleton<PathRequestManagerVehicle>.Instance.FinishedProcessingPath);
        }
    }

    public void FinishedProcessingPath(PathResult<RoadNode> result)
    {
        // currentPathRequest still refers to the request being finished, because the next one is
        // dequeued only after this relay.
        currentPathRequest.callback(result.path, result.success);
        isProcessingPath = false;
        TryProcessNext();
    }

    //Debugging the cached paths
    private void OnDrawGizmos()
    {
        if (pathFinding != null)
        {
            foreach (CachedPath<RoadNode> cachedPath in pathFinding.pathFinderCache.GetCachedPaths())
            {
                if (cachedPath.nbrOfTimesPathUsed < 1)
                {
                    continue;
                }

                // The usage count maps from green to red, clamped by Color.Lerp: 5 uses gives the
                // halfway colour and 10 or more gives pure red. Paths never used were skipped
                // above.
                Gizmos.color = Color.Lerp(Color.green, Color.red, cachedPath.nbrOfTimesPathUsed / 10f);
                Gizmos.DrawWireSphere(cachedPath.startNode.worldPosition, 0.5f);
                Gizmos.DrawWireSphere(cachedPath.targetNode.worldPosition, 0.5f);

                for (int i = 0; i < cachedPath.path.Length; i++)
                {
                    if (i == 0)
                    {
                        continue;
                    }
                    else
                    {
                        Gizmos.DrawLine(cachedPath.path[i - 1].worldPosition, cachedPath.path[i].worldPosition);
                    }
                }
            }
        }
    }
}
