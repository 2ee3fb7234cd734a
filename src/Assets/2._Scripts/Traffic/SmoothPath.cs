/*
 * Turns waypoints into look points and one boundary line per point, set turnDst before that point
 * along the incoming direction. The last line sits on the final point itself and is indexed by
 * finishLineIndex. Initialize also finds slowDownIndex, the earliest look point lying within
 * stoppingDst of the end.
 */
using UnityEngine;
using Nodes;

public class SmoothPath<T> where T: Nodes.Node
{
    public Vector2[] lookPoints;
    public Line[] turnBoundaries;
    public int finishLineIndex;
    public int slowDownIndex;

    public T[] nodes;

    public SmoothPath(T[] waypoints, Vector2 startPos, float turnDst, float stoppingDst)
    {
        nodes = waypoints;
        lookPoints = Utils.ConvertNodesToVectors2(waypoints);
        Initialize(startPos, turnDst, stoppingDst);
    }

    public SmoothPath(Vector2[] waypoints, Vector2 startPos, float turnDst, float stoppingDst)
    {
        lookPoints = waypoints;
        Initialize(startPos, turnDst, stoppingDst);
    }

    /// <summary>
    /// previousPoint advances to each boundary point, not the look point, so the next direction is
    /// measured from the last boundary. Example for slowDownIndex: look points at x = 0, 2, 4, 6
    /// with stoppingDst 3 give 2 (running sums 2, then 4 &gt; 3); if the whole path is no longer
    /// than stoppingDst it stays 0.
    /// </summary>
    private void Initialize(Vector2 startPos, float turnDst, float stoppingDst)
    {
        turnBoundaries = new Line[lookPoints.Length];
        finishLineIndex = turnBoundaries.Length - 1;

        Vector2 previousPoint = startPos;

        for (int i = 0; i < lookPoints.Length; i++)
        {
            Vector2 currentPoint = lookPoints[i];
            Vector2 dirToCurrentPoint = (currentPoint - previousPoint).normalized;
            Vector2 turnBoundaryPoint = (i == finishLineIndex) ? currentPoint : currentPoint - dirToCurrentPoint * turnDst;
            turnBoundaries[i] = new Line(turnBoundaryPoint, previousPoint - dirToCurrentPoint * turnDst);
            previousPoint = turnBoundaryPoint;
        }

        float dstFromEndPoint = 0;

        for (int i = lookPoints.Length - 1; i > 0; i--)
        {
            dstFromEndPoint += Vector2.Distance(lookPoints[i], lookPoints[i - 1]);
            if (dstFromEndPoint > stoppingDst)
            {
                slowDownIndex = i;
                break;
            }
        }
    }

    public void DrawWithGizmos()
    {

        Gizmos.color = Color.black;

        foreach (Vector3 p in lookPoints)
        {
            Gizmos.DrawCube(p, Vector3.one);
        }

        Gizmos.color = Color.white;
        foreach (Line l in turnBoundaries)
        {
            l.DrawWithGizmos(5);
        }
    }
}
