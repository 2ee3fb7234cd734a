/*
 * Declares a Unity component that has no fields, methods or behaviour of its own.
 */
using UnityEngine;

public class GameTestVersionsLabelsHandler : MonoBehaviour
{
}
