[System.Serializable]
public class BagModel : TransportableAssetModel
{
    public Enums.BagModelType bagModelType;                                 // The kind of bag (decides its carry type and sprite).

    public new void Initialize()
    {
        base.Initialize();
    }
}
