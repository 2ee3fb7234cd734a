/*
 * Moves a light to follow the mouse across the z = 0 world plane while enabled. EnableLight turns
 * the light on and starts a per-frame coroutine, and DisableLight only clears a flag that the
 * coroutine checks before switching the light off itself.
 */
using System.Collections;
using UnityEngine;

public class MouseLightHandler : Singleton<MouseLightHandler>
{
    public bool isEnabled;

    private Light mouseLight;

    private Vector3 tempPosition;

    private void Awake()
    {
        base.Awake();

        mouseLight = transform.GetComponent<Light>();
        mouseLight.enabled = false;
    }

    public void EnableLight()
    {
        mouseLight.enabled = true;
        StartCoroutine(UpdateMouseLightPosition());
    }

    public void DisableLight()
    {
        // The light stays on until the coroutine sees this flag on its next frame and turns it
        // off.
        isEnabled = false;
    }

    IEnumerator UpdateMouseLightPosition()
    {
        isEnabled = true;

        while (true)
        {
            tempPosition = CameraController.Instance.GetWorldPositionOnPlane(Input.mousePosition, 0);
            // Follows the mouse point on the z = 0 plane but keeps the light at a fixed z of -65.
            mouseLight.transform.position = new Vector3(tempPosition.x, tempPosition.y, -65);

            // Checked after the move, so the light is repositioned once more before the loop
            // exits.
            if (!isEnabled)
            {
                break;
            }

            yield return null;
        }

        mouseLight.enabled = false;
    }
}
