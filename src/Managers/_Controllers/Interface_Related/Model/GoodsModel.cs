/// <summary>
/// Sets goods defaults: new goods become front-carried delivery boxes, all goods get fixed movement
/// values, then the base setup gives new goods an ID.
/// </summary>
[System.Serializable]
public class GoodsModel : AssetModel
{
    public new void Initialize()
    {
        if (!spawnedFromSerializer)
        {
            containerType = Enums.DeliveryContainerType.DeliveryBox;
            carryType = Enums.AssetCarryType.Front;
        }
        movementSpeed = 2.5f;
        acceptedTargetDistance = 0.05f;

        base.Initialize();
    }
}
