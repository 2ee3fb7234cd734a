/*
 * Places a sprite shadow at an offset from referenceTransform that follows the sun, and fades it
 * with the sunlight. ActivateShadow must run first: it sets the distance modifier, fetches the
 * renderer and default color, and subscribes to TimeController, unless the shadow belongs to an
 * item that is inside. On each minute callback, the sun angle sets the offset, the sunlight
 * intensity scales the alpha, and the position or rotation is refreshed. Movable shadows also
 * refresh every frame through a coroutine.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class ShadowRotator : MonoBehaviour, IObserverMinutesTime
{
    private SpriteRenderer shadowSprite;

    [Space, Header("--- Shadow Controller ---")]
    public float shadowDistance;
    public bool fixedShadowRotation;
    public Transform referenceTransform;
    private Vector2 shadowOffsetVectorDistanceModifier;
    private Vector2 shadowOffsetVector;
    private int shadowOffsetRotation;
    public Color originalShadowColor;
    private Color currentShadowColor;
    public bool isMovable;

    public void ActivateShadow()
    {
        bool shadow = true;

        // Determine if this is a Placeable Item type, and Placeable Item type is outside.
        if (transform.GetComponentInParent<PlaceableObject>())
        {
            PlaceableObject placeable = transform.GetComponentInParent<PlaceableObject>();
            if (!(placeable is PlaceableStructure))
            {
                if ((placeable as PlaceableItem).isInside)
                {
                    shadow = false;
                }
            }
        }

        shadowOffsetVectorDistanceModifier = new Vector2(-shadowDistance, -shadowDistance);

        if (shadow)
        {
            UpdateShadowOffsetByToTimeOfDay();
        }

        shadowSprite = transform.GetComponent<SpriteRenderer>();
        // Replaces any originalShadowColor set in the Inspector with the shared default; later
        // alpha scaling is based on this color.
        originalShadowColor = Singleton<DataPlaceholderColors>.Instance.defaultShadowColor;
        shadowSprite.color = originalShadowColor;
        currentShadowColor = originalShadowColor;

        if (shadow)
        {
            Singleton<TimeController>.Instance.Subscribe(this);
            // StartCoroutine fails on an inactive game object, so the per-frame update starts only
            // while the object is active in the hierarchy.
            if (gameObject.activeInHierarchy)
            {
                if (isMovable) // Only a movable structure keeps its shadow position updated every frame.
                {
                    StartCoroutine(UpdateShadowPlacement());
                }
            }
        }
        else
        {
            // An item that is inside ignores the sun: the shadow is placed once at a positive
            // offset, so a distance of 0.5 puts it at the reference position plus (0.5, 0.5), and
            // no updates are scheduled.
            shadowOffsetVectorDistanceModifier = new Vector2(shadowDistance, shadowDistance);
            transform.position = new Vector3(referenceTransform.position.x + shadowOffsetVectorDistanceModifier.x, referenceTransform.position.y + shadowOffsetVectorDistanceModifier.y, 0f);
        }
    }

    private System.Collections.IEnumerator UpdateShadowPlacement()
    {
        while (true)
        {
            UpdateShadowPosition();
            // Yielding null resumes on the next frame, so the position is refreshed once per frame
            // until the object is disabled or destroyed.
            yield return null;
        }
    }

    private void UpdateShadowPosition()
    {
        if (fixedShadowRotation)
        {
            // With fixedShadowRotation, the shadow only turns to the sun angle and keeps its
            // position; Quaternion.identity.z is 0, so the angle is just shadowOffsetRotation.
            transform.eulerAngles = new Vector3(0f, 0f, Quaternion.identity.z + shadowOffsetRotation);
        }
        else
        {
            transform.position = new Vector3(referenceTransform.position.x + -shadowOffsetVector.x, referenceTransform.position.y - shadowOffsetVector.y, 0f);
        }
    }

    private void UpdateShadowOffsetByToTimeOfDay()
    {
        shadowOffsetRotation = Singleton<EnvironmentController>.Instance.GetCurrentSunAngle();
        // With shadowDistance 2, the modifier is (-2, -2). A sun angle of 90 gives sin(-90°) = -1
        // and cos(-90°) = 0, so the offset is (2, 0), and UpdateShadowPosition places the shadow
        // at the reference x minus 2.
        shadowOffsetVector = new Vector2(shadowOffsetVectorDistanceModifier.x * (float)Math.Sin(Utils.DegreeToRadian(-shadowOffsetRotation)), shadowOffsetVectorDistanceModifier.y * (float)Math.Cos(Utils.DegreeToRadian(-shadowOffsetRotation)));
    }

    private void UpdateShadowTransparencyBySunLightIntensity(float currentSunLightIntensity)
    {
        // Only alpha follows the sun. For example, an original alpha of 0.6 at intensity 0.5 gives
        // 0.3, and the color channels stay as they were.
        currentShadowColor.a = originalShadowColor.a * currentSunLightIntensity;
        shadowSprite.color = currentShadowColor;
    }

    public void NotifyMinuteHasPassed()
    {
        // Unity's destroyed-object check makes a destroyed shadow that is still subscribed to the
        // timer skip all updates.
        if (this != null)
        {
            UpdateShadowOffsetByToTimeOfDay();
            UpdateShadowTransparencyBySunLightIntensity(LightController.Instance.GetSunLightIntensity());
            UpdateShadowPosition();
        }
    }
}
