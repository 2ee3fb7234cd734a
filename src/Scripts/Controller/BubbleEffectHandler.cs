using UnityEngine;

// Makes the object swell and shrink around its size, e.g. to draw attention to a button or a selection
public class BubbleEffectHandler : MonoBehaviour
{
    public bool isEnabled;

    private Vector3 originalSize;
    private float sizeSpanPercentage;
    private float speed;
    private float effectTime;

    public void EnableBubbleEffect(float sizeSpanPercentage, float speed)
    {
        if (!isEnabled)
        {
            originalSize = transform.localScale;
            effectTime = 0f;
        }

        this.sizeSpanPercentage = sizeSpanPercentage;
        this.speed = speed;
        isEnabled = true;
    }

    public void DisableBubbleEffect()
    {
        ResetSize();
        isEnabled = false;
    }

    // The size the object had when the effect was enabled
    public void ResetSize()
    {
        if (isEnabled)
        {
            transform.localScale = originalSize;
            effectTime = 0f;
        }
    }

    private void Update()
    {
        if (!isEnabled)
            return;

        effectTime += Time.unscaledDeltaTime;
        transform.localScale = originalSize * (1f + sizeSpanPercentage * Mathf.Sin(effectTime * speed * Mathf.PI));
    }
}
