using UnityEngine;

// A turn boundary of a smoothed path: the line through pointOnLine that stands perpendicular to the
// direction in which it is approached (from pointBeforeLine). A mover has crossed it once it is on the far side.
public struct Line
{
    private Vector2 pointOnLine;
    private Vector2 approachDirection;
    private bool hasBeenPassed;

    public Line(Vector2 pointOnLine, Vector2 pointBeforeLine)
    {
        this.pointOnLine = pointOnLine;
        approachDirection = (pointOnLine - pointBeforeLine).normalized;
        hasBeenPassed = false;
    }

    public bool HasCrossedLine(Vector2 point)
    {
        return hasBeenPassed || Vector2.Dot(point - pointOnLine, approachDirection) >= 0f;
    }

    // Marks the boundary as left behind
    public void Passed()
    {
        hasBeenPassed = true;
    }

    public void DrawWithGizmos(float length)
    {
        Vector2 lineDirection = new Vector2(-approachDirection.y, approachDirection.x);
        Gizmos.DrawLine(pointOnLine - lineDirection * length / 2f, pointOnLine + lineDirection * length / 2f);
    }
}
