/// <summary>
/// Contract for drop-down panels that can be initialized, toggled and refreshed.
/// </summary>
public interface IDropDownPanel
{
    bool IsDisplayed { get; }
    void InitializePanel();
    void ShowHidePanel(bool status);
    void UpdatePanel();
}
