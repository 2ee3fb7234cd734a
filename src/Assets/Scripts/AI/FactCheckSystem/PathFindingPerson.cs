/*
 * Runs A* searches over the grid's PersonNode graph and hands each result to a callback as a
 * PathResult. FindPath is the entry point: it sizes the two heaps on first use, then starts one of
 * three searches. The bidirectional coroutine and the bidirectional synchronous search alternate
 * one expansion from the start with one from the target until the two frontiers touch. The
 * one-directional coroutine searches from the start only. Search state lives both in this
 * component's fields and on the nodes themselves (gCost, hCost, parent, openedBy, closed), so the
 * coroutines wait until calculationsOngoing is zero before they begin. The bidirectional searches
 * clear each touched node's flags when they finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Nodes;
using UnityEngine;

public class PathFindingPerson : MonoBehaviour {
    private Stopwatch sw = new Stopwatch();
    public bool printTimeLog = false;
    /// <summary>
    /// Caps the number of search-loop rounds counted in maxCounter; the search stops with whatever
    /// pathSuccess holds once the cap is passed.
    /// </summary>
    private float maxNodesToCalculate = 10000000;

    /// <summary>
    /// Frontier grown from the start node; endOpenSet below is the frontier grown from the target
    /// node.
    /// </summary>
    private Heap<PersonNode> startOpenSet;
    /// <summary>
    /// Holds world positions, not nodes, and is used only by the one-directional search.
    /// </summary>
    private HashSet<Vector3> startClosedSet;

    private Heap<PersonNode> endOpenSet;
    private HashSet<Vector3> endClosedSet;

    /// <summary>
    /// Replaced by the list GetNeighbours returns on each expansion, so the instance created in
    /// Awake is only a placeholder.
    /// </summary>
    private List<PersonNode> neighbours;
    private PersonNode currentNode;
    /// <summary>
    /// Result array handed to the callback; Awake gives it an empty array so it is never null
    /// before the first search.
    /// </summary>
    private PersonNode[] waypoints;
    /// <summary>
    /// Scratch list reused by every RetracePath call; its contents are copied out with ToArray
    /// before it is cleared again.
    /// </summary>
    private List<PersonNode> path = new List<PersonNode>();
    private bool pathSuccess = false;
    private PersonNode startNode;
    private PersonNode targetNode;


    //Debug variables
    private int countNeighbours;
    private int counter;
    private int maxCounter;
    /// <summary>
    /// Count of searches in progress; both coroutines wait while it is above zero, because the
    /// nodes carry search state that one search at a time may own.
    /// </summary>
    public int calculationsOngoing;
    [Space(15)]
    public int totalCalculatedPaths;
    public int totalCachedPaths;
    /// <summary>
    /// Sum of elapsed milliseconds, added to only while printTimeLog is set.
    /// </summary>
    private int totalTimePathCalculation;
    [Space(15)]
    public float averagePathTime;
    public float percentageCachedPaths;


    //Performance variables
    [Space(15)]
    private int dstX;
    private int dstY;
    private int newMovementCostToNeighbour;
    private bool contains;
    /// <summary>
    /// Iteration budget for the coroutines; once counter passes it they yield and reset counter to
    /// zero.
    /// </summary>
    public int nodesPerFrame = 500;


    //Local Pathfinding
    public PathFinderCache<PersonNode> pathFinderCache;
    private CachedPath<PersonNode> cachedPath;
    public bool enableCachedPaths;
    public bool enableBiSearch = true;
    public bool useCoroutinePathFinding;


    //Debug
    private PersonNode[] pathA;
    private PersonNode[] pathB;
    /// <summary>
    /// Every node whose openedBy or closed flag a bidirectional search may have set; it drives the
    /// reset after the search and the gizmo drawing.
    /// </summary>
    private List<PersonNode> expandedNodes = new List<PersonNode>();
    private Vector2 originalStartPos = Vector2.zero;


    //Astar variables
    private int BY_START = 1;
    private int BY_END = 2;
    /// <summary>
    /// About 0.414, the extra cost of a diagonal step over a straight one, used by Octile.
    /// </summary>
    double octileDiagonalFactor = Math.Sqrt(2) - 1.0;

    private List<PlaceableDoor> pldList;

    public Enums.AstarDistanceType distanceCalcType = Enums.AstarDistanceType.Greedy;

    /// <summary>
    /// Cached so each yield reuses one instance instead of allocating.
    /// </summary>
    WaitForFixedUpdate waitForFixed = new WaitForFixedUpdate();

    /// <summary>
    /// Heaps are not built here because their capacity comes from GridController.Instance.MaxSize,
    /// which FindPath reads later.
    /// </summary>
    private void Awake() {
        pathFinderCache = new PathFinderCache<PersonNode>();
        neighbours = new List<PersonNode>();
        startClosedSet = new HashSet<Vector3>();
        endClosedSet = new HashSet<Vector3>();
        waypoints = new PersonNode[0];
    }

    /// <summary>
    /// Heaps are created on the first call and reused afterwards; each search resets them to the
    /// grid's current MaxSize.
    /// </summary>
    public void FindPath(PathRequestPerson request, Action<PathResult<PersonNode>> callback) {
        if (startOpenSet == null)
            startOpenSet = new Heap<PersonNode>(GridController.Instance.MaxSize);
        if (endOpenSet == null)
            endOpenSet = new Heap<PersonNode>(GridController.Instance.MaxSize);

        if (enableBiSearch) {
            if (useCoroutinePathFinding) {
                StartCoroutine(FindBiPathCoroutine(request, callback));
            } else {
                FindBiPath(request, callback);
            }
        } else {
            StartCoroutine(FindPathCoroutine(request, callback));
        }
    }

    /// <summary>
    /// Bidirectional A* spread over fixed-update steps. Unlike FindBiPath, it does no cache lookup
    /// first, but it still stores successful paths in the cache.
    /// </summary>
    private IEnumerator FindBiPathCoroutine(PathRequestPerson request, Action<PathResult<PersonNode>> callback) {
        // Clamps a counter that has gone negative, so the wait below cannot be skipped or stalled
        // by a bad count.
        if (calculationsOngoing < 0)
            calculationsOngoing = 0;

        while (calculationsOngoing > 0) {
            yield return waitForFixed;
        }

        calculationsOngoing++;
        originalStartPos = request.originalStartPos;

        // The heaps, expandedNodes and per-search fields must be cleared before seeding, or nodes
        // from the previous search would linger in the frontiers.
        startOpenSet.ResetHeap(GridController.Instance.MaxSize);
        endOpenSet.ResetHeap(GridController.Instance.MaxSize);
        Array.Clear(waypoints, 0, 0);
        expandedNodes.Clear();
        neighbours.Clear();

        currentNode = null;
        startNode = null;
        targetNode = null;
        countNeighbours = 0;
        counter = 0;
        maxCounter = 0;
        pathSuccess = false;

        if (printTimeLog) {
            sw.Reset();
            sw.Start();
        }

        startNode = request.startNode;
        // Zero costs make each seed node the first item its own heap returns.
        startNode.gCost = 0;
        startNode.hCost = 0;
        startOpenSet.Add(startNode);
        expandedNodes.Add(startNode);
        startNode.openedBy = BY_START;

        targetNode = request.targetNode;
        targetNode.gCost = 0;
        targetNode.hCost = 0;
        endOpenSet.Add(targetNode);
        expandedNodes.Add(targetNode);
        targetNode.openedBy = BY_END;

        // An empty frontier on either side means no more nodes are reachable, and the loop ends
        // with pathSuccess still false.
        while (startOpenSet.Count > 0 && endOpenSet.Count > 0) {
            currentNode = startOpenSet.RemoveFirst();
            currentNode.closed = true;

            neighbours = GridController.Instance.GetNeighbours(currentNode, true);

            for (int a = 0; a < neighbours.Count; a++) {
                if (neighbours[a] == null) continue;
                // Nodes already expanded by either side are skipped.
                if (neighbours[a].closed) continue;
                if (!request.permissions.HasAccess(neighbours[a].genericZoneType, neighbours[a].specificZoneType)) continue;

                // The node is recorded before the meeting test so its flags get reset even if the
                // search ends here.
                countNeighbours++;
                expandedNodes.Add(neighbours[a]);

                // The forward side touched a node opened from the target, so the halves are
                // joined: start to currentNode through forward parents, and target to this
                // neighbour through backward parents.
                if (neighbours[a].openedBy == BY_END) {
                    waypoints = BiRetracePath(startNode, currentNode, targetNode, neighbours[a]);
                    pathSuccess = true;
                    break;
                }

                // Cost so far plus step distance plus the neighbour's penalty; with Manhattan
                // mode, g 20 plus a diagonal step 14 plus penalty 5 gives 39.
                newMovementCostToNeighbour = currentNode.gCost + GetDistance(currentNode, neighbours[a], distanceCalcType) + neighbours[a].MovementPenalty;
                // A nonzero openedBy here can only be BY_START, since BY_END was handled above.
                contains = neighbours[a].openedBy != 0;
                if (newMovementCostToNeighbour < neighbours[a].gCost || !contains) {
                    neighbours[a].gCost = newMovementCostToNeighbour;
                    neighbours[a].hCost = GetDistance(neighbours[a], targetNode, distanceCalcType);
                    neighbours[a].parent = currentNode;

                    if (!contains) {
                        startOpenSet.Add(neighbours[a]);
                        neighbours[a].openedBy = BY_START;
                    } else {
                        startOpenSet.UpdateItem(neighbours[a]);
                    }
                }
            }

            // counter rises once per forward and once per backward expansion. With the default 500
            // it passes 500 at 502, so about 251 rounds run before each yield.
            counter++;
            if (pathSuccess) break;

            // The backward half mirrors the forward one. Its hCost aims at startNode, and its
            // parent links point back toward the target.
            currentNode = endOpenSet.RemoveFirst();
            currentNode.closed = true;
            neighbours = GridController.Instance.GetNeighbours(currentNode, true);

            for (int a = 0; a < neighbours.Count; a++) {
                if (neighbours[a] == null) continue;
                if (neighbours[a].closed) continue;
                if (!request.permissions.HasAccess(currentNode.genericZoneType, currentNode.specificZoneType)) continue;

                expandedNodes.Add(neighbours[a]);
                countNeighbours++;

                if (neighbours[a].openedBy == BY_START) {
                    // Arguments are swapped relative to the forward meeting so the neighbour ends
                    // the start half and currentNode ends the target half.
                    waypoints = BiRetracePath(startNode, neighbours[a], targetNode, currentNode);
                    pathSuccess = true;
                    break;
                }

                newMovementCostToNeighbour = currentNode.gCost + GetDistance(currentNode, neighbours[a], distanceCalcType) + neighbours[a].MovementPenalty;
                contains = neighbours[a].openedBy != 0;
                if (newMovementCostToNeighbour < neighbours[a].gCost || !contains) {
                    neighbours[a].gCost = newMovementCostToNeighbour;
                    neighbours[a].hCost = GetDistance(neighbours[a], startNode, distanceCalcType);
                    neighbours[a].parent = currentNode;

                    if (!contains) {
                        endOpenSet.Add(neighbours[a]);
                        neighbours[a].openedBy = BY_END;
                    } else {
                        endOpenSet.UpdateItem(neighbours[a]);
                    }
                }
            }

            if (pathSuccess) break;

            counter++;
            maxCounter++;

            if (maxCounter > maxNodesToCalculate) {
                break;
            }

            if (counter > nodesPerFrame) {
                counter = 0;
                yield return waitForFixed;
            }
        }

        if (printTimeLog) {
            sw.Stop();
            totalTimePathCalculation += (int)sw.ElapsedMilliseconds;
            sw.Reset();
        }

        if (pathSuccess && enableCachedPaths) {
            pathFinderCache.AddToCachedPaths(waypoints);
        }

        // Nodes are shared between searches, so every recorded node gets its flags cleared before
        // the result is reported; the next search relies on openedBy being zero.
        for (int a = 0; a < expandedNodes.Count; a++) {
            expandedNodes[a].openedBy = 0;
            expandedNodes[a].closed = false;
        }

        // request.callback rides inside the result so the receiver can pass the path to the
        // original requester.
        callback(new PathResult<PersonNode>(waypoints, pathSuccess, request.callback));
        totalCalculatedPaths++;
        calculationsOngoing--;
    }

    /// <summary>
    /// Same bidirectional search, but it finishes within this one call, checks the cache before
    /// searching, and does not wait on calculationsOngoing.
    /// </summary>
    private void FindBiPath(PathRequestPerson request, Action<PathResult<PersonNode>> callback) {
        if (enableCachedPaths) {
            cachedPath = pathFinderCache.TryGetCachedPath(request.startNode, request.targetNode);
            // A cached path is used only if it passes validation against this request's
            // permissions; otherwise the search runs as usual.
            if (cachedPath != null && pathFinderCache.ValidatePersonCachedPath(cachedPath, request.permissions)) {
                callback(new PathResult<PersonNode>(cachedPath.path, true, request.callback));
                totalCachedPaths++;
                return;
            }
        }

        originalStartPos = request.originalStartPos;

        calculationsOngoing++;
        startOpenSet.ResetHeap(GridController.Instance.MaxSize);
        endOpenSet.ResetHeap(GridController.Instance.MaxSize);
        Array.Clear(waypoints, 0, 0);
        expandedNodes.Clear();
        neighbours.Clear();

        currentNode = null;
        startNode = null;
        targetNode = null;
        countNeighbours = 0;
        maxCounter = 0;
        pathSuccess = false;

        if (printTimeLog) {
            sw.Reset();
            sw.Start();
        }

        startNode = request.startNode;
        startNode.gCost = 0;
        startNode.hCost = 0;
        startOpenSet.Add(startNode);
        expandedNodes.Add(startNode);
        startNode.openedBy = BY_START;

        targetNode = request.targetNode;
        targetNode.gCost = 0;
        targetNode.hCost = 0;
        endOpenSet.Add(targetNode);
        expandedNodes.Add(targetNode);
        targetNode.openedBy = BY_END;

        while (startOpenSet.Count > 0 && endOpenSet.Count > 0) {
            currentNode = startOpenSet.RemoveFirst();
            currentNode.closed = true;

            neighbours = GridController.Instance.GetNeighbours(currentNode, true);

            for (int a = 0; a < neighbours.Count; a++) {
                if (neighbours[a] == null) continue;
                if (neighbours[a].closed) continue;
                if (!request.permissions.HasAccess(neighbours[a].genericZoneType, neighbours[a].specificZoneType)) continue;

                countNeighbours++;
                expandedNodes.Add(neighbours[a]);

                if (neighbours[a].openedBy == BY_END) {
                    waypoints = BiRetracePath(startNode, currentNode, targetNode, neighbours[a]);
                    pathSuccess = true;
                    break;
                }

                newMovementCostToNeighbour = currentNode.gCost + GetDistance(currentNode, neighbours[a], distanceCalcType) + neighbours[a].MovementPenalty;
                contains = neighbours[a].openedBy != 0;
                if (newMovementCostToNeighbour < neighbours[a].gCost || !contains) {
                    neighbours[a].gCost = newMovementCostToNeighbour;
                    neighbours[a].hCost = GetDistance(neighbours[a], targetNode, distanceCalcType);
                    neighbours[a].parent = currentNode;

                    if (!contains) {
                        startOpenSet.Add(neighbours[a]);
                        neighbours[a].openedBy = BY_START;
                    } else {
                        startOpenSet.UpdateItem(neighbours[a]);
                    }
                }
            }

            if (pathSuccess) break;

            currentNode = endOpenSet.RemoveFirst();
            currentNode.closed = true;
            neighbours = GridController.Instance.GetNeighbours(currentNode, true);

            for (int a = 0; a < neighbours.Count; a++) {
                if (neighbours[a] == null) continue;
                if (neighbours[a].closed) continue;
                if (!request.permissions.HasAccess(currentNode.genericZoneType, currentNode.specificZoneType)) continue;

                expandedNodes.Add(neighbours[a]);
                countNeighbours++;

                if (neighbours[a].openedBy == BY_START) {
                    waypoints = BiRetracePath(startNode, neighbours[a], targetNode, currentNode);
                    pathSuccess = true;
                    break;
                }

                newMovementCostToNeighbour = currentNode.gCost + GetDistance(currentNode, neighbours[a], distanceCalcType) + neighbours[a].MovementPenalty;
                contains = neighbours[a].openedBy != 0;
                if (newMovementCostToNeighbour < neighbours[a].gCost || !contains) {
                    neighbours[a].gCost = newMovementCostToNeighbour;
                    neighbours[a].hCost = GetDistance(neighbours[a], startNode, distanceCalcType);
                    neighbours[a].parent = currentNode;

                    if (!contains) {
                        endOpenSet.Add(neighbours[a]);
                        neighbours[a].openedBy = BY_END;
                    } else {
                        endOpenSet.UpdateItem(neighbours[a]);
                    }
                }
            }

            if (pathSuccess) break;
            maxCounter++;
            if (maxCounter > maxNodesToCalculate) {
                break;
            }
        }

        if (printTimeLog) {
            sw.Stop();
            totalTimePathCalculation += (int)sw.ElapsedMilliseconds;
            sw.Reset();
        }

        if (pathSuccess && enableCachedPaths) {
            pathFinderCache.AddToCachedPaths(waypoints);
        }

        // Diagnostic only: it prints when the joined path's first or last node is not at the
        // requested start or target position.
        if (pathSuccess) {
            if (startNode.worldPosition != waypoints[0].worldPosition) {
                print("START: " + startNode.worldPosition + "    PATH START: " + waypoints[0].worldPosition);
            }
            if (targetNode.worldPosition != waypoints[waypoints.Length - 1].worldPosition) {
                print("TARGET: " + targetNode.worldPosition + "    PATH TARGET: " + waypoints[waypoints.Length - 1].worldPosition);
            }
        }

        for (int a = 0; a < expandedNodes.Count; a++) {
            expandedNodes[a].openedBy = 0;
            expandedNodes[a].closed = false;
        }

        callback(new PathResult<PersonNode>(waypoints, pathSuccess, request.callback));
        totalCalculatedPaths++;
        calculationsOngoing--;
    }

    /// <summary>
    /// One-directional A* spread over frames. It tracks expanded nodes by position in
    /// startClosedSet and uses the heap's Contains instead of node flags, so no per-node reset is
    /// needed afterwards.
    /// </summary>
    private IEnumerator FindPathCoroutine(PathRequestPerson request, Action<PathResult<PersonNode>> callback) {
        if (calculationsOngoing < 0)
            calculationsOngoing = 0;

        while (calculationsOngoing > 0) {
            // Yielding null waits one frame, not one fixed step as in the bidirectional coroutine.
            yield return null;
        }

        calculationsOngoing++;

        if (enableCachedPaths) {
            cachedPath = pathFinderCache.TryGetCachedPath(request.startNode, request.targetNode);
            if (cachedPath != null && pathFinderCache.ValidatePersonCachedPath(cachedPath, request.permissions)) {
                callback(new PathResult<PersonNode>(cachedPath.path, true, request.callback));
                // The count was raised above, so it is lowered before the early exit, or later
                // searches would wait forever.
                calculationsOngoing--;
                yield break;
            }
        }

        originalStartPos = request.originalStartPos;

        startOpenSet.ResetHeap(GridController.Instance.MaxSize);
        startClosedSet.Clear();
        neighbours.Clear();
        Array.Clear(waypoints, 0, 0);

        currentNode = null;
        startNode = null;
        targetNode = null;
        countNeighbours = 0;
        counter = 0;
        maxCounter = 0;
        pathSuccess = false;

        if (printTimeLog) {
            sw.Reset();
            sw.Start();
        }

        startNode = request.startNode;
        targetNode = request.targetNode;
        startNode.hCost = 0;
        startNode.gCost = 0;
        startOpenSet.Add(startNode);

        while (startOpenSet.Count > 0) {
            currentNode = startOpenSet.RemoveFirst();
            // A node is closed as soon as it is popped, even if the permission check below then
            // skips expanding it.
            startClosedSet.Add(currentNode.worldPosition);

            if (!request.permissions.HasAccess(currentNode.genericZoneType, currentNode.specificZoneType)) continue;
            // The goal test happens on pop, so the target is reached only after it comes off the
            // heap with its lowest cost.
            if (currentNode == targetNode) {
                pathSuccess = true;
                break;
            }

            neighbours = GridController.Instance.GetNeighbours(currentNode, false);
            for (int a = 0; a < neighbours.Count; a++) {
                if (neighbours[a] == null) continue;
                if (startClosedSet.Contains(neighbours[a].worldPosition)) continue; // already processed

                countNeighbours++;
                if (!request.permissions.HasAccess(currentNode.genericZoneType, currentNode.specificZoneType)) continue;

                newMovementCostToNeighbour = currentNode.gCost + GetDistance(currentNode, neighbours[a], distanceCalcType) + neighbours[a].MovementPenalty;
                contains = startOpenSet.Contains(neighbours[a]);
                if (newMovementCostToNeighbour < neighbours[a].gCost || !contains) {
                    neighbours[a].gCost = newMovementCostToNeighbour;
                    neighbours[a].hCost = GetDistance(neighbours[a], targetNode, distanceCalcType);
                    neighbours[a].parent = currentNode;

                    if (!contains) {
                        startOpenSet.Add(neighbours[a]);
                    } else {
                        startOpenSet.UpdateItem(neighbours[a]);
                    }
                }

                if (currentNode == targetNode) {
                    pathSuccess = true;
                    break;
                }
            }

            counter++;
            maxCounter++;
            if (maxCounter > maxNodesToCalculate) {
                break;
            }

            if (counter > nodesPerFrame) {
                counter = 0;
                yield return null;
            }
        }

        if (pathSuccess) {
            waypoints = RetracePath(startNode, targetNode);
            // Success also requires RetracePath to have produced at least one node.
            pathSuccess = waypoints.Length > 0;
        }

        if (printTimeLog) {
            sw.Stop();
            totalTimePathCalculation += (int)sw.ElapsedMilliseconds;
            sw.Reset();
        }

        if (enableCachedPaths) {
            pathFinderCache.AddToCachedPaths(waypoints);
        }

        callback(new PathResult<PersonNode>(waypoints, pathSuccess, request.callback));
        totalCalculatedPaths++;
        calculationsOngoing--;
    }

    /// <summary>
    /// Joins two traced halves into one start-to-target array of length pathA + pathB + 2. For
    /// halves of 3 and 2 nodes: index 0 is the start, 1 to 3 hold pathA, 4 to 5 hold pathB, and 6
    /// is the target. Each RetracePath call builds a fresh array, so pathA survives the second
    /// call.
    /// </summary>
    private PersonNode[] BiRetracePath(PersonNode nodeAStart, PersonNode nodeATarget, PersonNode nodeBStart, PersonNode nodeBTarget) {
        pathA = RetracePath(nodeAStart, nodeATarget);
        pathB = RetracePath(nodeBStart, nodeBTarget);

        // RetracePath orders the target half from the target outward, so reversing it makes it run
        // from the meeting point toward the target.
        Array.Reverse(pathB);

        PersonNode[] path = new PersonNode[pathA.Length + pathB.Length + 2];
        path[0] = nodeAStart;
        pathA.CopyTo(path, 1);
        pathB.CopyTo(path, pathA.Length + 1);
        path[path.Length - 1] = nodeBStart;

        return path;
    }

    /// <summary>
    /// Walks parent links from targetNode back to startNode without adding startNode. Along the way
    /// it bumps NodeUsage and attaches the first non-null PlaceableDoor found at each position,
    /// then reverses the list so it runs start-side first. It overwrites the shared currentNode and
    /// waypoints fields.
    /// </summary>
    private PersonNode[] RetracePath(PersonNode startNode, PersonNode targetNode) {
        path.Clear();

        currentNode = targetNode;

        path.Add(targetNode);

        while (currentNode != startNode) {
            path.Add(currentNode);
            currentNode.NodeUsage++;

            pldList = GridController.Instance.GetListOfAllObjectsFromVector<PlaceableDoor>(currentNode.worldPosition);
            for (int i = 0; i < pldList.Count; i++) {
                if (pldList[i] != null) {
                    currentNode.iNodeInteractable = pldList[i];
                    break;
                }
            }

            // The loop relies on the parent chain reaching startNode.
            currentNode = currentNode.parent as PersonNode;
        }

        waypoints = path.ToArray();
        Array.Reverse(waypoints);
        return waypoints;
    }

    /// <summary>
    /// Coordinate differences are truncated to int before use. Greedy scales Octile by 1,000,000,
    /// applying it to both step cost and hCost, so the unscaled MovementPenalty weighs little in
    /// that mode. Manhattan uses 14 per diagonal and 10 per straight step: dx 5, dy 3 gives 14*3 +
    /// 10*2 = 62. Any other type returns a flat 10.
    /// </summary>
    public int GetDistance(PersonNode nodeA, PersonNode nodeB, Enums.AstarDistanceType astarDistanceType) {
        dstX = Abs((int)(nodeA.worldPosition.x - nodeB.worldPosition.x));
        dstY = Abs((int)(nodeA.worldPosition.y - nodeB.worldPosition.y));

        if (astarDistanceType == Enums.AstarDistanceType.Greedy) {
            return Octile(dstX, dstY) * 1000000;
        } else if (astarDistanceType == Enums.AstarDistanceType.Manhattan) {
            if (dstX > dstY) {
                return 14 * dstY + 10 * (dstX - dstY);
            }
            return 14 * dstX + 10 * (dstY - dstX);
        } else {
            return 10;
        }
    }

    /// <summary>
    /// Straight steps along the longer axis plus the diagonal surcharge on the shorter one. For dx
    /// 3 and dy 5, 0.414*3 + 5 = 6.24, which truncates to 6.
    /// </summary>
    private int Octile(int dx, int dy) {
        return (dx < dy ? (int)(octileDiagonalFactor * dx + dy) : (int)(octileDiagonalFactor * dy + dx));
    }

    /// <summary>
    /// Branch-free absolute value. For -5, x &gt;&gt; 31 is -1, -5 ^ -1 is 4, and 4 - (-1) is 5;
    /// for positive x the shift is 0 and x passes through. int.MinValue comes back unchanged.
    /// </summary>
    public int Abs(int x) { return (x ^ (x >> 31)) - (x >> 31); }

    /// <summary>
    /// Draws a short cyan tick at each recorded node once more than one neighbour was counted. It
    /// also draws spheres at the start and target and a line between them.
    /// </summary>
    private void OnDrawGizmos() {
        if (countNeighbours > 1) {
            for (int i = 0; i < expandedNodes.Count; i++) {
                Gizmos.color = Color.cyan;
                Gizmos.DrawLine(new Vector3(expandedNodes[i].worldPosition.x - 0.25f, expandedNodes[i].worldPosition.y - 0.25f),
                    new Vector3(expandedNodes[i].worldPosition.x + 0.25f, expandedNodes[i].worldPosition.y + 0.25f));
            }
        }

        if (startNode != null && targetNode != null) {
            Gizmos.color = Color.blue;
            Gizmos.DrawSphere(startNode.worldPosition, 0.4f);
            Gizmos.color = Color.green;
            Gizmos.DrawSphere(targetNode.worldPosition, 0.4f);
            Gizmos.color = Color.black;
            Gizmos.DrawLine(startNode.worldPosition, targetNode.worldPosition);
        }
    }
}
