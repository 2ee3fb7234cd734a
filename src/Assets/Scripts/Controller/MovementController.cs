using UnityEngine;

public static class MovementController
{
    /// <summary>
    /// Steps at most speed * deltaTime units toward the waypoint and never overshoots; the Vector2
    /// result sets z to 0.
    /// </summary>
    public static void Move(Transform currentTransform, Vector3 currentWaypoint, float speed)
    {
        currentTransform.position = Vector2.MoveTowards(currentTransform.position, currentWaypoint, speed * Time.deltaTime); // MOVE by using Vector2.MoveTowards method.
    }

    /// <summary>
    /// Covers the fraction speed * deltaTime of the remaining gap each frame, so it slows near the
    /// target; e.g. speed 5 at 0.02 s closes 10% per frame. Lerp clamps fractions above 1, and z
    /// becomes 0.
    /// </summary>
    public static void MoveLerp(Transform currentTransform, Vector2 currentWaypoint, float speed)
    {
        currentTransform.position = Vector2.Lerp(currentTransform.position, currentWaypoint, speed * Time.deltaTime); // MOVE by using Vector2.Lerp method. SLOWER!
    }

    /// <summary>
    /// Keeps z. Direction is used as given, so its length scales the speed.
    /// </summary>
    public static void MoveDirection(Transform currentTransform, Vector3 direction, float speed)
    {
        currentTransform.position += direction * Time.deltaTime * speed;
    }

    /// <summary>
    /// Translate moves in local space by default, so the step follows the object's current
    /// rotation.
    /// </summary>
    public static void TranslateDirection(Transform currentTransform, Vector2 direction, float speed)
    {
        currentTransform.Translate(direction * Time.deltaTime * speed);
    }

    /// <summary>
    /// Turns the local x axis toward the target in the XY plane. Atan2 gives -180..180 degrees,
    /// e.g. a target straight above gives 90. Slerp clamps its fraction at 1, so a large speed *
    /// deltaTime snaps to the target.
    /// </summary>
    public static void RotateTowards(Transform currentTransform, Vector3 rotationTarget, float speed)
    {
        // calculates the difference between these two vectors
        Vector3 dir = rotationTarget - currentTransform.position; // Aim at Waypoint
                                                                  // calculates the angle between two vectors in degrees with values ranging from -180 to 180
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg; // calculate angle in degrees and set it to the transform angle.
                                                                 // angle AXIS towards the screen and converts degrees in euler.
        Quaternion q = Quaternion.AngleAxis(angle, Vector3.forward); // calculates the rotation we actually want to do.
                                                                     // Slerp: when you want to move at the same speed towards a destination
                                                                     // Slerp starts slowly speeds up in the middle and then slows down.
                                                                     // this method will rotate it you will have rotation towards the waypoint(Vector3 direction)
        currentTransform.rotation = Quaternion.Slerp(currentTransform.rotation, q, speed * Time.deltaTime); // rotate by using the Quatertion.Sperical Interpolation method in degrees.
    }

    /// <summary>
    /// Negates the vector, so the local x axis points away from the target; the angle differs from
    /// RotateTowards by 180 degrees.
    /// </summary>
    public static void RotateTowardsBackwards(Transform currentTransform, Vector3 rotationTarget, float speed)
    {
        // calculates the difference between these two vectors
        Vector3 dir = rotationTarget - currentTransform.position; // Aim at Waypoint

        // calculates the angle between two vectors in degrees with values ranging from -180 to 180
        float angle = Mathf.Atan2(-dir.y, -dir.x) * Mathf.Rad2Deg; // calculate angle in degrees and set it to the transform angle.
        // angle AXIS towards the screen and converts degrees in euler.
        Quaternion rot = Quaternion.AngleAxis(angle, Vector3.forward); // calculates the rotation we actually want to do.

        // Slerp: when you want to move at the same speed towards a destination
        // Slerp starts slowly speeds up in the middle and then slows down.
        // this method will rotate it you will have rotation towards the waypoint(Vector3 direction)
        currentTransform.rotation = Quaternion.Slerp(currentTransform.rotation, rot, speed * Time.deltaTime); // rotate by using the Quatertion.Sperical Interpolation method in degrees.
    }

    /// <summary>
    /// Eases toward the given Euler angles by speed * deltaTime of the remaining turn each frame.
    /// </summary>
    public static void Rotate(Transform currentTransform, Vector3 rotation, float speed)
    {
        currentTransform.rotation = Quaternion.Slerp(currentTransform.rotation, Quaternion.Euler(rotation), Time.deltaTime * speed);
    }
}
