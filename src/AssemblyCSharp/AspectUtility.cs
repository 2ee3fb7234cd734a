using UnityEngine;

// Sits on the main camera and records the screen's aspect ratio the game started with
public class AspectUtility : MonoBehaviour
{
    public float originalAspectRatio;

    private void Awake()
    {
        originalAspectRatio = (float)Screen.width / Screen.height;
    }
}
