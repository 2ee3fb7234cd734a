/*
 * Hosts three sub-panels (overview, job tasks and construction) and tracks which one is in front
 * through each panel's isDisplayed flag. InitializePanel finds the three panels among this
 * object's children, including inactive ones, initializes each, then hides this object. The
 * Display methods keep at most one flag true, move that panel to the front and load it. LoadPanel
 * and UpdatePanel use those flags to decide what to load or refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using static MapController;

public class OperationsPanelUI : ManagementPanelUI
{
    /// <summary>
    /// Assigned in InitializePanel, so it is null until that runs.
    /// </summary>
    public static OperationsPanelUI Instance;

    [Header("--- Operations Panel UI ---")] 
    private OperationsOverviewPanelUI overviewPanel;
    private JobTasksPanelUI jobTasksPanel;
    private ConstructionPanelUI constructionPanel;

    public void InitializePanel()
    {
        Instance = this;
        overviewPanel = GetComponentInChildren<OperationsOverviewPanelUI>(true);
        jobTasksPanel = GetComponentInChildren<JobTasksPanelUI>(true);
        constructionPanel = GetComponentInChildren<ConstructionPanelUI>(true);

        // Initialize Panels
        overviewPanel.InitializePanel();
        jobTasksPanel.InitializePanel();
        constructionPanel.InitializePanel();

        // The object is hidden only after the child panels have registered their listeners.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The first load always shows the overview. Later loads reopen whichever panel is flagged, and
    /// they do nothing if no flag is set.
    /// </summary>
    public void LoadPanel()
    {
        // On initial load, we want to display the Overview panel. We don't want to display what was last displayed upon saving/loading as to avoid cluttering the screen
        if (initialLoadPerformed == false)
        {
            DisplayOverviewPanel();
            initialLoadPerformed = true;
        }
        // If the panel is already open and a new game is being loaded, then re-display the current panel
        else
        {
            if (overviewPanel.isDisplayed)
            {
                DisplayOverviewPanel();
            }
            else if (jobTasksPanel.isDisplayed)
            {
                DisplayJobTasksPanel();
            }
            else if (constructionPanel.isDisplayed)
            {
                DisplayConstructionPanel();
            }
        }       
    }

    /// <summary>
    /// At most one flag is true after any Display call, so at most one sub-panel is refreshed.
    /// </summary>
    public void UpdatePanel()
    {
        if (jobTasksPanel.isDisplayed)
        {
            jobTasksPanel.UpdatePanel();
        }
        if (constructionPanel.isDisplayed)
        {
            constructionPanel.UpdatePanel();
        }
        if (overviewPanel.isDisplayed)
        {
            overviewPanel.UpdatePanel();
        }
    }

    public void DisplayOverviewPanel()
    {
        overviewPanel.isDisplayed = true;
        jobTasksPanel.isDisplayed = false;
        constructionPanel.isDisplayed = false;
        // The last sibling is drawn on top of the others, which brings this panel to the front.
        overviewPanel.transform.SetAsLastSibling();
        overviewPanel.LoadPanel();
    }

    public void DisplayJobTasksPanel()
    {
        overviewPanel.isDisplayed = false;
        jobTasksPanel.isDisplayed = true;
        constructionPanel.isDisplayed = false;
        jobTasksPanel.transform.SetAsLastSibling();
        jobTasksPanel.LoadPanel();
    }

    /// <summary>
    /// Clears all three flags without moving or loading any panel. Afterwards, LoadPanel's reload
    /// branch and UpdatePanel touch no sub-panel.
    /// </summary>
    public void DisplayIncidentPanel()
    {
        overviewPanel.isDisplayed = false;
        jobTasksPanel.isDisplayed = false;
        constructionPanel.isDisplayed = false;
    }

    public void DisplayConstructionPanel()
    {
        overviewPanel.isDisplayed = false;
        jobTasksPanel.isDisplayed = false;
        constructionPanel.isDisplayed = true;
        constructionPanel.transform.SetAsLastSibling();
        constructionPanel.LoadPanel();
    }

}
