/// <summary>
/// A panel that callers can refresh and hide on demand.
/// </summary>
public interface IObjectPanel
{
    void UpdatePanel();
    void HidePanel();
}
