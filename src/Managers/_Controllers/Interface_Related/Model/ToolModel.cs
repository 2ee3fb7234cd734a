[System.Serializable]
public class ToolModel : TransportableAssetModel
{
    public Enums.ToolType toolType;                                         // The kind of tool (decides its sprite).

    public new void Initialize()
    {
        base.Initialize();
        containerType = Enums.DeliveryContainerType.Tool;
        carryType = Enums.AssetCarryType.RightHand;
    }
}
