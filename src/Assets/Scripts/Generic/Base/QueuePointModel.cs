using System.Collections.Generic;
using UnityEngine;

public class QueuePointModel : InteractionItemModel
{
    [Space]
    [Header("--- Queue Point ---")]
    public SpriteRenderer sprite;
    public SpriteRenderer directionArrow;

    private Transform queueOverlay;

    protected new void Awake()
    {
        // A queue point is its own single interaction point
        interactionPoints = new List<Transform> { transform };
        interactionPointPersonTypes = new List<Enums.PersonType> { Enums.PersonType.Any };

        base.Awake();

        queueOverlay = transform.Find("QueueOverlay");
    }

    /// <summary>
    /// The direction the queue moves in at this point (0, 90, 180 or 270 degrees).
    /// </summary>
    public Vector3 GetRotation()
    {
        return new Vector3(0f, 0f, (Mathf.RoundToInt(transform.eulerAngles.z) % 360 + 360) % 360);
    }

    public void SetRotation(int rotation)
    {
        transform.eulerAngles = new Vector3(0f, 0f, Utils.CorrectNegativeAngleValue(rotation));
    }

    public void SetLocalScale(float x, float y)
    {
        sprite.transform.localScale = new Vector3(x, y, 1f);
    }

    /// <summary>
    /// Resets the point to the straight queue sprite; the queue bends it afterwards from the point ahead of it.
    /// </summary>
    public void UpdateSprites()
    {
        sprite.sprite = Singleton<DataPlaceholder>.Instance.queueSprite[0];
        directionArrow.sprite = Singleton<DataPlaceholder>.Instance.smallArrowDirectionStraight;
        SetLocalScale(0.5f, 0.5f);
    }

    public bool IsQueueOverlayActivated()
    {
        return queueOverlay != null && queueOverlay.gameObject.activeSelf;
    }

    public void ToggleQueueOverlay(bool status)
    {
        if (queueOverlay != null)
        {
            Utils.AttemptEnableDisableGameObject(queueOverlay.gameObject, status);
        }
    }

    /// <summary>
    /// Releases the point if it is held by the given person.
    /// </summary>
    public void ResetOccupancy(string referenceID)
    {
        ReleaseInteractionPoint(transform, referenceID);
    }

    public void SetObjectFromSerializer(QueuePointModelSerializeable qpms)
    {
        base.SetObjectFromSerializer(qpms);
    }
}

[System.Serializable]
public class QueuePointModelSerializeable : InteractionItemSerializable
{
    public void SetObjectForSerializer(QueuePointModel qpm)
    {
        base.SetObjectForSerializer(qpm);
    }
}
