// Stand-in for the EZ Camera Shake plugin (EZCameraShake.CameraShaker); the game only imports its namespace.
using UnityEngine;

namespace EZCameraShake
{
    public class CameraShaker : MonoBehaviour
    {
    }
}
