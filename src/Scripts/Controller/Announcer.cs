/*
 * Shows a sprite on this object, scales it uniformly and starts its bubble zoom effect. The
 * RequireComponent attributes keep the FixRotation and bubble handler components beside it.
 */
using UnityEngine;
[RequireComponent(typeof(SpriteRenderer))]
[RequireComponent(typeof(FixRotation))]
[RequireComponent(typeof(BubbleEffectHandler))]
public class Announcer : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;
    private BubbleEffectHandler zoomInOutEffect;

    void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        zoomInOutEffect = GetComponent<BubbleEffectHandler>();
    }

    public void SetAnnouncer(Sprite sprite, float worldSizePercentage, float sizeSpanPercentage)
    {
        if(spriteRenderer != null)
        {
            spriteRenderer.sprite = sprite;
        }
        // Scale is uniform: a worldSizePercentage of 0.5 gives a local scale of (0.5, 0.5, 0.5).
        transform.localScale = Vector3.one * worldSizePercentage;
        if(zoomInOutEffect != null)
        {
            zoomInOutEffect.EnableBubbleEffect(sizeSpanPercentage, 3);
        }
    }
}
