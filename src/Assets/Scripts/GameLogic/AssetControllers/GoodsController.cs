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

    // Carried out of the delivery vehicle to a spot at the delivery site
    public IEnumerator Deliver(Vector3 deliveryPosition)
    {
        transform.SetParent(FolderController.Instance.genericAssetFolder);
        GoodsModel.currentTargetPosition = deliveryPosition;
        GoodsModel.isBeingHandled = true;

        yield return StartCoroutine(GoToPositionDirect());

        GoodsModel.isBeingHandled = false;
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
