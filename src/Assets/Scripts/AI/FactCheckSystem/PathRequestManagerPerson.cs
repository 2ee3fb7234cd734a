/*
 * Singleton front end for person path requests. It rounds two positions to nodes and answers
 * same-node requests and valid cached paths at once; otherwise it hands a PathRequestPerson to the
 * PathFindingPerson on the same GameObject. Results come back through FinishedProcessingPath into
 * a locked queue, and Update drains that queue, calling each request's own callback. The Start and
 * End child transforms drive a test request, on demand or every frame.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Nodes;
using UnityEngine;

public class PathRequestManagerPerson : Singleton<PathRequestManagerPerson> {
    private PathFindingPerson pathFinding;
    /// <summary>
    /// Guarded by a lock wherever it is enqueued or dequeued.
    /// </summary>
    private Queue<PathResult<PersonNode>> results = new Queue<PathResult<PersonNode>>();
    private PersonNode startNode;
    private PersonNode targetNode;
    private Vector2 startPos = Vector2.zero;

    public int cachedPathsCount;
    public List<CachedPath<PersonNode>> listOfPaths;
    private Vector3 pathStart;
    private Vector3 pathEnd;
    private Transform start;
    private Transform end;
    public PersonPermissions permissions;
    private CachedPath<PersonNode> cachedPath;
    private PersonNode[] path;
    public bool continuousTest;

    private void Awake() {
        base.Awake();
        // Expects a PathFindingPerson component on the same object and children named Start and
        // End.
        pathFinding = GetComponent<PathFindingPerson>();
        start = transform.Find("Start");
        end = transform.Find("End");
    }

    public void TestPathFinding() {
        Test();
    }

    /// <summary>
    /// Delivers queued results, then copies cache contents and size into public fields so they can
    /// be seen in the inspector.
    /// </summary>
    void Update() {
        if (results.Count > 0) {
            lock (results) {
                for (int i = 0; i < results.Count; i++) {
                    PathResult<PersonNode> result = results.Dequeue();
                    result.callback(result.path, result.success);
                }
            }
        }

        listOfPaths = pathFinding.pathFinderCache.GetCachedPaths();
        cachedPathsCount = pathFinding.pathFinderCache.GetCachedSize();

        if (continuousTest) {
            Test();
        }
    }

    /// <summary>
    /// Positions are rounded to whole units. The nearest node the permissions allow is preferred,
    /// with the nearest node of any kind as a fallback.
    /// </summary>
    public void RequestPath(Vector2 pathStart, Vector2 pathEnd, Action<PersonNode[], bool> callback, PersonPermissions permissions) {
        startPos = pathEnd;

        Vector2 newStart = Utils.RoundVectorToInt(pathStart);
        Vector2 newEnd = Utils.RoundVectorToInt(pathEnd);

        this.pathStart = (Vector3)newStart;
        this.pathEnd = (Vector3)newEnd;

        startNode = null;
        targetNode = null;

        startNode = GridController.Instance.GetNearestNodeWithAccess(this.pathStart, permissions);
        targetNode = GridController.Instance.GetNearestNodeWithAccess(this.pathEnd, permissions);

        if (startNode == null) startNode = GridController.Instance.GetNearestNode(this.pathStart);
        if (targetNode == null) targetNode = GridController.Instance.GetNearestNode(this.pathEnd);

        // Start and target are the same node, so the answer is a one-node path holding just the
        // target.
        if (startNode.worldPosition == targetNode.worldPosition || startNode == targetNode) { //basically, check if the person is trying to interact with the unit they are in, if so, return just the target node's world position
            callback(new PersonNode[] { targetNode }, true);
            return;
        }

        if (startNode != null && targetNode != null) {
            cachedPath = pathFinding.pathFinderCache.TryGetCachedPath(startNode, targetNode);
            if (cachedPath != null && pathFinding.pathFinderCache.ValidatePersonCachedPath(cachedPath, permissions)) {
                pathFinding.totalCachedPaths++;
                callback(cachedPath.path, true);
                return;
            }

            // pathStart here is the Vector2 parameter, not the rounded field, and the constructor
            // stores its x and y.
            PathRequestPerson request = new PathRequestPerson(startNode, targetNode, callback, permissions, pathStart);
            ThreadStart threadStart = delegate {
                Instance.pathFinding.FindPath(request, Instance.FinishedProcessingPath);
            };
            // The delegate is invoked directly, so FindPath starts on the calling thread. In every
            // mode the caller's callback later runs from Update's drain of the queue.
            threadStart();
        } else {
            callback(null, false);
        }
    }

    /// <summary>
    /// Receives each finished search and queues it for Update rather than calling the requester at
    /// once.
    /// </summary>
    public void FinishedProcessingPath(PathResult<PersonNode> result) {
        lock (results) {
            results.Enqueue(result);
        }
    }

    /// <summary>
    /// Builds a request between the Start and End child positions rounded to whole units.
    /// </summary>
    public void Test() {
        path = null;
        Vector2 pathStart = ((Vector2)start.transform.position).RoundVectorByValue(1f);
        Vector2 pathEnd = ((Vector2)end.transform.position).RoundVectorByValue(1f);
        RequestPath(pathStart, pathEnd, Callback, permissions);
    }

    /// <summary>
    /// Keeps the last successful test path in the path field; failures only print a message.
    /// </summary>
    private void Callback(PersonNode[] path, bool pathFound) {
        if (!pathFound) {
            print("Test path was error!");
            return;
        } else {
            this.path = path;
        }
    }

    public void ShowHideTestSprites() {
        if (start.gameObject.activeInHierarchy) {
            start.gameObject.AttemptEnableDisableGameObject(false);
            end.gameObject.AttemptEnableDisableGameObject(false);
        } else {
            start.gameObject.AttemptEnableDisableGameObject(true);
            end.gameObject.AttemptEnableDisableGameObject(true);
        }
    }
}

/// <summary>
/// Carries a search result together with the original requester's callback, which Update invokes
/// with path and success.
/// </summary>
public struct PathResult<T> where T : Node {
    public T[] path;
    public bool success;
    public Action<T[], bool> callback;

    public PathResult(T[] path, bool success, Action<T[], bool> callback) {
        this.path = path;
        this.success = success;
        this.callback = callback;
    }
}

/// <summary>
/// Request data passed to PathFindingPerson; the constructor takes the start position as a Vector3
/// and keeps only its x and y.
/// </summary>
public struct PathRequestPerson {
    public Vector2 originalStartPos;
    public PersonNode startNode;
    public PersonNode targetNode;
    public Action<PersonNode[], bool> callback;
    public PersonPermissions permissions;

    public PathRequestPerson(PersonNode _start, PersonNode _end, Action<PersonNode[], bool> _callback, PersonPermissions _permissions, Vector3 _originalStartPos) {
        this.startNode = _start;
        this.targetNode = _end;
        this.callback = _callback;
        this.permissions = _permissions;
        this.originalStartPos = (Vector2)_originalStartPos;
    }
}
