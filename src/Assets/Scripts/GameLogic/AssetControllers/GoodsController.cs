using UnityEngine;
using System.Collections;

public class GoodsController : AssetController
{
    public GoodsModel GoodsModel
    {
        get { return GetModel<GoodsModel>(); }
    }

    public override void Initialize()
    {
        if (GoodsModel == null)
        {
            assetModel = new GoodsModel();
        }
        GoodsModel.Initialize();

        base.Initialize();
    }

    public void SetValues(Enums.DeliveryContentType contentType)
    {
        GoodsModel.contentType = contentType;
        SetAssetGraphics();
    }

    // Carried out of the delivery vehicle to a spot at the delivery site, until a person picks it up on the way
    // (or it is used up and back in the pool)
    public IEnumerator Deliver(Vector3 deliveryPosition)
    {
        transform.SetParent(FolderController.Instance.genericAssetFolder);
        GoodsModel.currentTargetPosition = deliveryPosition;

        while (GoodsModel != null && !GoodsModel.isBeingHandled && !Utils.IsPositionWithinArea(transform.position, GoodsModel.acceptedTargetDistance, deliveryPosition))
        {
            MovementController.Move(transform, deliveryPosition, GoodsModel.movementSpeed);
            yield return null;
        }
    }

    // The object (e.g. a construction) these goods are meant for
    public void AssignContentDestinationObject(string objectReferenceID)
    {
        GoodsModel.destinationObjectReferenceID = objectReferenceID;
    }

    public string GetContentDestinationObject()
    {
        return GoodsModel.destinationObjectReferenceID;
    }

    public override void SetAssetGraphics()
    {
        Sprite[] boxSprites = Singleton<DataPlaceholder>.Instance.boxSprite;
        if (spriteRenderer != null && boxSprites != null && boxSprites.Length > 0)
        {
            spriteRenderer.sprite = boxSprites[0];
        }

        base.SetAssetGraphics();
    }
}
