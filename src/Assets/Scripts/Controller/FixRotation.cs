/*
 * Every frame sets this object's rotation to the camera's z angle, with x and y zeroed.
 */
using UnityEngine;

public class FixRotation : MonoBehaviour
{
    void Update()
    {
        transform.eulerAngles = new Vector3(0, 0, Singleton<CameraController>.Instance.transform.eulerAngles.z);
    }
}
