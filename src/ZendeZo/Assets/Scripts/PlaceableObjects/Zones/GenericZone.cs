/*
 * A zone marked as secure or open. SetZoneValues sets the sprite, the colour for secure zones, and
 * the tag on the first person-grid object of its boundary. Removal also clears its position from
 * the grid's zone areas.
 */
using UnityEngine;
using System.Collections.Generic;
using static Enums;

public class GenericZone : PlaceableZone
{
    public GenericZoneType genericZoneType;

    public override void Remove()
    {
        Singleton<GridController>.Instance.RemoveFromZoneArea(transform.position);
        base.Remove();
    }

    public void SetZoneValues(GenericZoneType genericZoneType)
    {
        this.genericZoneType = genericZoneType;
        spriteRenderer.sprite = Singleton<DataPlaceholder>.Instance.genericZoneSprite;

        // Open zones keep their current colour. Other types only receive the sprite and keep the
        // existing tag.
        switch (genericZoneType)
        {
            case GenericZoneType.SecureZone:
                spriteRenderer.color = Singleton<DataPlaceholderColors>.Instance.secureColor;
                boundary.GetAllPersonGrid()[0].gameObject.tag = "SecureZone";
                break;
            case GenericZoneType.OpenZone:
                boundary.GetAllPersonGrid()[0].gameObject.tag = "OpenZone";
                break;
        }
    }

	public void SetObjectFromSerializer(GenericZoneSerializable plzs)
	{
		base.SetObjectFromSerializer(plzs);
		genericZoneType = plzs.genericZoneType;
		SetZoneValues(genericZoneType);
	}
}
