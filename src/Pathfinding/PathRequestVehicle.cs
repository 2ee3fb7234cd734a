/*
 * Carries one queued vehicle path request: the original start position, the resolved start and
 * target nodes, the road type that sizes the search heap, and the callback that receives waypoints
 * and success.
 */
using Nodes;
using UnityEngine;

public struct PathRequestVehicle
{
    public Vector2 originalStartPos;
    public RoadNode startNode;
    public RoadNode targetNode;
    public Enums.RoadType roadType;
    public System.Action<RoadNode[], bool> callback;

    public PathRequestVehicle(Vector2 originalStartPos, RoadNode startNode, RoadNode targetNode, Enums.RoadType roadType, System.Action<RoadNode[], bool> callback)
    {
        this.originalStartPos = originalStartPos;
        this.startNode = startNode;
        this.targetNode = targetNode;
        this.roadType = roadType;
        this.callback = callback;
    }
}
