/*
 * Queues conveyor belt path requests and runs them one at a time on the PathFindingConveyorBelt on
 * the same GameObject; each FinishedProcessingPath call answers the current callback and starts
 * the next queued request. Instance is assigned in Awake, so the last awakened manager is the one
 * reachable through it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Nodes;

// Needs to be added to a game-object for the continuation of the MonoBehaviours. Call this through the instance.
public class PathRequestManagerConveyorBelt : MonoBehaviour
{
    // Singleton
    public static PathRequestManagerConveyorBelt Instance;

    PathRequest currentPathRequest;
    Queue<PathRequest> pathRequestQueue = new Queue<PathRequest>();

    PathFindingConveyorBelt pathFinding;

    /// <summary>
    /// Set while a search runs so new requests wait in the queue.
    /// </summary>
    bool isProcessingPath;

    PathRequest newRequest;

    struct PathRequest
    {
        public Vector2 pathStart;
        public Vector2 pathEnd;
        public Enums.ConveyorBeltNodeType conveyorBeltNodeType;
        public Action<ConveyorBeltNode[], bool> callback;


        public PathRequest(Vector2 _start, Vector2 _end, Enums.ConveyorBeltNodeType _conveyorBeltNodeType, Action<ConveyorBeltNode[], bool> _callback)
        {
            pathStart = _start;
            pathEnd = _end;
            conveyorBeltNodeType = _conveyorBeltNodeType;
            callback = _callback;
        }
    }

    void Awake()
    {
        Instance = this;

        // Pathfinding Component
        pathFinding = GetComponent<PathFindingConveyorBelt>();
    }

    public void RequestPath(Vector2 pathStart, Vector2 pathEnd, Enums.ConveyorBeltNodeType conveyorBeltNodeType, Action<ConveyorBeltNode[], bool> callback)
    {
        newRequest = new PathRequest(pathStart, pathEnd, conveyorBeltNodeType, callback);
        pathRequestQueue.Enqueue(newRequest);
        TryProcessNext();
    }

    void TryProcessNext()
    {
        if (!isProcessingPath && pathRequestQueue.Count > 0)
        {
            currentPathRequest = pathRequestQueue.Dequeue();
            isProcessingPath = true;
            pathFinding.StartFindPath(currentPathRequest.pathStart, currentPathRequest.pathEnd, currentPathRequest.conveyorBeltNodeType);
        }
    }

    public void FinishedProcessingPath(ConveyorBeltNode[] path, bool success) {
        // The success flag is passed on unchanged, even for an empty path.
        currentPathRequest.callback(path, success);
        // Cleared after the callback, so requests made inside it are started by the TryProcessNext
        // below.
        isProcessingPath = false;
        TryProcessNext();
    }
}
