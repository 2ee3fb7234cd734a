/// <summary>
/// Exposes a set of variations and selects one by its index.
/// </summary>
public interface IVariation
{
    Variation[] Variations { get; }
    void SetVariation(int index);
}
