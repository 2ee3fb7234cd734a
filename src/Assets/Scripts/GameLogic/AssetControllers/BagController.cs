/*
 * A bag asset. Initialize keeps an existing model, such as one restored from a save, or creates a
 * new one, and it sets the model up before the base class reads it. SetBagValues rolls a bag's
 * weight, threat, content and color. Dispatch places the bag at a belt drop point, and the
 * graphics choose a sprite by bag type.
 */
using UnityEngine;

public class BagController : TransportableAssetController
{
    public BagModel BagModel
    {
        get { return GetModel<BagModel>(); }
    }

    public override void Initialize()
    {
        // Reset sets the model to null, so a pooled bag gets a new model here. The base Initialize
        // then writes sorting data into this model, so the model must exist first.
        if (BagModel == null)
        {
            assetModel = new BagModel();
        }
        BagModel.Initialize();

        base.Initialize();
    }

    // Give a freshly generated bag its kind, and with it carry type, weight, content and color
    public void SetBagValues(Enums.BagModelType bagModelType)
    {
        BagModel.bagModelType = bagModelType;
        // Only backpacks need the back slot. AnyHand lets IsCarryingPossible accept any free
        // position.
        BagModel.carryType = bagModelType == Enums.BagModelType.Backpack ? Enums.AssetCarryType.Back : Enums.AssetCarryType.AnyHand;

        switch (bagModelType)
        {
            case Enums.BagModelType.Briefcase:
                BagModel.weightKG = Utils.RandomRangeF(2f, 6f);
                break;
            case Enums.BagModelType.Backpack:
                BagModel.weightKG = Utils.RandomRangeF(3f, 10f);
                break;
            case Enums.BagModelType.SmallRollBag:
                BagModel.weightKG = Utils.RandomRangeF(6f, 12f);
                break;
            case Enums.BagModelType.BigRollBag:
                BagModel.weightKG = Utils.RandomRangeF(14f, 32f);
                break;
        }
        // Rounds to one decimal place, for example 13.47 becomes 134.7, then 135, then 13.5.
        BagModel.weightKG = Mathf.Round(BagModel.weightKG * 10f) / 10f;

        // Most bags are harmless; the rare dangerous ones carry contraband
        BagModel.threatLevel = Utils.ChanceOccured(0.9f) ? 0 : Utils.RandomRangeI(1, 5);
        // A threat level of 3 or higher draws content from the range starting at Guns. Other bags,
        // including harmless ones at 0, draw from the range starting at Clothes.
        if (BagModel.threatLevel >= 3)
        {
            BagModel.contentType = (Enums.DeliveryContentType)Utils.RandomRangeI((int)Enums.DeliveryContentType.Guns, (int)Enums.DeliveryContentType.Money);
        }
        else
        {
            BagModel.contentType = (Enums.DeliveryContentType)Utils.RandomRangeI((int)Enums.DeliveryContentType.Clothes, (int)Enums.DeliveryContentType.Organics);
        }

        Color[] bagColors = Singleton<DataPlaceholder>.Instance.bagColors;
        if (bagColors != null && bagColors.Length > 0)
        {
            // With a single color configured, both bounds are 0. With no colors, the model keeps
            // its current color.
            BagModel.spriteColor = bagColors[Utils.RandomRangeI(0, bagColors.Length - 1)];
        }

        SetAssetGraphics();
    }

    // Hand the bag over to a check-in desk or cargo bay, which lets it into the conveyor belt system
    public void DispatchBagToConveyorBeltSystem(Transform dropPoint, Enums.ItemType dispatchingObjectType, string dispatchingObjectReferenceID)
    {
        transform.SetParent(FolderController.Instance.genericAssetFolder);
        transform.position = dropPoint.position;
        // Only the drop point's z rotation is kept, so the bag stays flat in the 2D plane.
        transform.eulerAngles = new Vector3(0f, 0f, dropPoint.eulerAngles.z);

        BagModel.hasBeenCheckedIn = true;

        // Only check-in desks and cargo bays are recorded. Any other dispatcher type sets no
        // reference, though the bag is still marked as checked in.
        if (dispatchingObjectType == Enums.ItemType.CheckInDesk)
        {
            BagModel.checkInDeskReferenceID = dispatchingObjectReferenceID;
        }
        else if (dispatchingObjectType == Enums.ItemType.CargoBay)
        {
            BagModel.cargoBayReferenceID = dispatchingObjectReferenceID;
        }

        BagModel.currentActionDescriptionList.Clear();
        Launch();
    }

    // The carried look of the bag; the conveyor belt look is set on top by the transportable asset
    public override void SetAssetGraphics()
    {
        Sprite[] carriedSprites = Singleton<DataPlaceholder>.Instance.carriedBaggageSprites;
        // The bag type is used as an index into the sprite array. A type beyond the array keeps
        // the current sprite.
        if (spriteRenderer != null && carriedSprites != null && (int)BagModel.bagModelType < carriedSprites.Length)
        {
            spriteRenderer.sprite = carriedSprites[(int)BagModel.bagModelType];
        }

        // The base class then restores the original sorting, applies the model's color and enables
        // the renderer.
        base.SetAssetGraphics();
    }
}
