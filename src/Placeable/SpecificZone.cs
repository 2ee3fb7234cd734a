/*
 * Turns a generic zone into a staff or priority zone. It tints the zone half-transparent in the
 * matching room colour and tags the first person grid object with the type's name. On load, the
 * type is restored and its look is applied again.
 */
using UnityEngine;

public class SpecificZone : PlaceableZone
{
    public Enums.SpecificZoneType specificZoneType;

    public SpecificZone() { }

    public void SetZoneValues(Enums.SpecificZoneType specificZoneType)
    {
        this.specificZoneType = specificZoneType;

        // Needs spriteRenderer from Awake and at least one person grid on boundary. Zone types
        // other than staff and priority only get the sprite.
        this.spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.specificZoneSprite;
        switch (specificZoneType)
        {
            case Enums.SpecificZoneType.StaffZone:
                spriteRenderer.color = Singleton<DataPlaceholderColors>.Instance.GetRoomColorByTypeAndOpacity(Enums.RoomType.StaffRoom, 0.5f);
                boundary.GetAllPersonGrid()[0].gameObject.tag = Enums.SpecificZoneType.StaffZone.ToString();
                break;
            case Enums.SpecificZoneType.PriorityZone:
                spriteRenderer.color = Singleton<DataPlaceholderColors>.Instance.GetRoomColorByTypeAndOpacity(Enums.RoomType.PriorityRoom, 0.5f);
                boundary.GetAllPersonGrid()[0].gameObject.tag = Enums.SpecificZoneType.PriorityZone.ToString();
                break;
        }
    }

    public void SetObjectFromSerializer(SpecificZoneSerializable plzs)
    {
        // The cast selects the base overload, and SetZoneValues then reapplies the colour and tag
        // from the restored type.
        SetObjectFromSerializer((PlaceableObjectSerializable)plzs);

        this.specificZoneType = plzs.specificZoneType;

        SetZoneValues(this.specificZoneType);
    }
}

[System.Serializable]
public class SpecificZoneSerializable : PlaceableObjectSerializable
{
    public Enums.SpecificZoneType specificZoneType;

    public SpecificZoneSerializable() { }

    public void SetObjectForSerializer(SpecificZone plz)
    {
        SetObjectForSerializer((PlaceableObject)plz);

        this.specificZoneType = plz.specificZoneType;
    }
}
