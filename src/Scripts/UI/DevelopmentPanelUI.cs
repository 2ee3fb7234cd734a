/*
 * Sets up the development panel by finding and initializing its action and console child displays,
 * then hides both. Showing the console asks the controller to regenerate its entries, and hiding
 * it destroys them, so the log list is rebuilt each time it is opened.
 */
using UnityEngine;
using UnityEngine.UI;

public class DevelopmentPanelUI : MonoBehaviour
{
    #region Variables
    private DevelopmentActionDisplayUI actionDisplay;
    private DevelopmentConsoleUI consoleDisplay;
    #endregion
    #region Init & Actions & Clear & Generate
    public void InitializeDevelopmentPanel()
    {
        actionDisplay = transform.Find("ActionDisplay").GetComponent<DevelopmentActionDisplayUI>();
        consoleDisplay = transform.Find("ConsoleDisplay").GetComponent<DevelopmentConsoleUI>();
        actionDisplay.InitializeDevelopmentActionDisplay();
        // Initializing the console also sets its static Instance, which later controller callbacks
        // depend on.
        consoleDisplay.InitializeDevelopmentConsole();

        HideActionDisplay();
        HideConsoleDisplay();
    }

    public void ShowActionDisplay()
    {
        actionDisplay.gameObject.SetActive(true);
    }
    public void HideActionDisplay()
    {
        actionDisplay.gameObject.SetActive(false);
    }

    public void ShowConsoleDisplay()
    {
        consoleDisplay.gameObject.SetActive(true);
        DevelopmentConsoleController.Instance.GenerateLogEntries();
    }
    public void HideConsoleDisplay()
    {
        consoleDisplay.gameObject.SetActive(false);
        consoleDisplay.ClearAllLogMessageEntries();
    }

    #endregion
}
