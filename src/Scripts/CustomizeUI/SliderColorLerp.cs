/*
 * Each frame, tints a slider's fill image from startColor to endColor by value divided by
 * maxValue, so a value of 5 out of 10 gives the midpoint color.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class SliderColorLerp : MonoBehaviour
{
    public Color startColor;

    public Color endColor;

    private Slider slider;

    private Image image;

	private void Awake ()
    {
        slider = GetComponent<Slider>();
        image  = transform.Find("Fill Area").Find("Fill").GetComponent<Image>();

        if (slider == null || image == null)
        {
            Debug.Log("SliderColorLerp is not correcty setup!");
        }
    }

    private void Update()
    {
        image.color = Color.Lerp(startColor, endColor, slider.value / slider.maxValue);
    }
}
