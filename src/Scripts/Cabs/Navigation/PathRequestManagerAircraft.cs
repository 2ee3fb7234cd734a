/*
 * Serializes aircraft path requests: RequestPath queues each request and TryProcessNext hands one
 * at a time to the PathFindingAircraft on the same GameObject, whose FinishedProcessingPath call
 * answers the current request's callback and starts the next. Instance is set in Awake, so the
 * last awakened manager wins.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Nodes;

public class PathRequestManagerAircraft : MonoBehaviour {
    // Singleton
    public static PathRequestManagerAircraft Instance;

    PathRequest currentPathRequest;
 
    PathFindingAircraft pathFinding;

    /// <summary>
    /// True while a search is running; blocks TryProcessNext until FinishedProcessingPath clears
    /// it.
    /// </summary>
    bool isProcessingPath;

    PathRequest newRequest;

    Queue<PathRequest> pathRequestQueue = new Queue<PathRequest>();
    struct PathRequest
    {
        public Vector2 pathStart;
        public Vector2 pathEnd;
        public Action<TaxiwayNode[], bool> callback;
        public bool enablePenalty;
        
        
        public PathRequest(Vector2 start, Vector2 end, Action<TaxiwayNode[], bool> callback, bool enablePenalty)
        {
            pathStart = start;
            pathEnd = end;
            this.callback = callback;
            this.enablePenalty = enablePenalty;
        }
    }

    private void Awake()
    {
        Instance = this;

        // Pathfinding Component
        pathFinding = GetComponent<PathFindingAircraft>();
    }

    public void RequestPath(Vector2 pathStart, Vector2 pathEnd, Action<TaxiwayNode[], bool> callback, bool enablePenalty)
    {
        newRequest = new PathRequest(pathStart, pathEnd, callback, enablePenalty);
        pathRequestQueue.Enqueue(newRequest);
        TryProcessNext();
    }

    void TryProcessNext() {
        if (!isProcessingPath && pathRequestQueue.Count > 0)
        {
            currentPathRequest = pathRequestQueue.Dequeue();
            isProcessingPath = true;
            pathFinding.StartFindPath(currentPathRequest.pathStart, currentPathRequest.pathEnd, currentPathRequest.enablePenalty);
        }
    }

    public void FinishedProcessingPath(TaxiwayNode[] path, bool success) {
        // An empty path counts as failure even if the search reported success.
        success = success && (path.Length > 0);
        currentPathRequest.callback(path, success);
        // The flag is cleared after the callback, so a request made from inside the callback is
        // queued and then started by the TryProcessNext below.
        isProcessingPath = false;
        TryProcessNext();
    }
}
