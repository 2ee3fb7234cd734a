/*
 * Stores integer grid coordinates and a 2D position on a game object.
 */
using UnityEngine;

public class ReferenceGrid : MonoBehaviour
{
    public int gridX;
    public int gridY;
    public Vector2 pos = Vector3.zero;
}
