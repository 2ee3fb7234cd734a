/*
 * Each frame writes the current FPS, to one decimal place, into the text.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSManager : MonoBehaviour
{
    public Text text;

    void Update()
    {
        text.text = DevelopmentActionController.Instance.GetFPS().ToString("N1") + " FPS";
    }
}
