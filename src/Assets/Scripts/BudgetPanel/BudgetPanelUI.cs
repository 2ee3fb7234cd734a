/*
 * Hosts three budget sub-panels (overview, fees, salaries) behind header tab buttons and shows one
 * at a time. InitializePanel locates the children and buttons and initialises each sub-panel.
 * LoadPanel then loads all three and, on its first call only, opens the overview tab. Switching
 * tabs activates one panel, deactivates the others and recolours the chosen button to the panel
 * background.
 */
using UnityEngine;
using UnityEngine.UI;

public class BudgetPanelUI : MonoBehaviour
{
    public static BudgetPanelUI Instance;

    public bool isDisplayed;
    /// <summary>
    /// Makes LoadPanel select the overview tab only once, so later loads keep whichever tab is
    /// showing.
    /// </summary>
    private bool initialLoadPerformed;

    private BudgetOverviewPanelUI budgetOverviewPanel;
    private FeesPanelUI feesPanel;
    private SalariesPanelUI salariesPanel;

    private Color budgetPanelBackgroundColor;
    private Button overviewButton; 
    private Button feesButton;
    private Button salariesButton;

    private Button currentlyClickedButton;
    private Button previouslyClickedButton;
    private ColorBlock currentlyClickedEmailButtonOriginalColorBlock;
    private ColorBlock tempColorBlock;

    public void InitializePanel()
    {
        Instance = this;

        // The true argument includes inactive children, so sub-panels are found even while tab
        // switching has their GameObjects deactivated.
        budgetOverviewPanel = GetComponentInChildren<BudgetOverviewPanelUI>(true);
        feesPanel = GetComponentInChildren<FeesPanelUI>(true);
        salariesPanel = GetComponentInChildren<SalariesPanelUI>(true);

        budgetPanelBackgroundColor = transform.GetComponent<Image>().color;

        overviewButton = transform.Find("HeaderButtons").Find("OverviewButton").GetComponent<Button>();
        feesButton = transform.Find("HeaderButtons").Find("FeesButton").GetComponent<Button>();
        salariesButton = transform.Find("HeaderButtons").Find("SalariesButton").GetComponent<Button>();

        budgetOverviewPanel.InitializePanel();
        feesPanel.InitializePanel();
        salariesPanel.InitializePanel();
    }

    public void LoadPanel()
    {
        budgetOverviewPanel.LoadPanel();
        feesPanel.LoadPanel();
        salariesPanel.LoadPanel();

        if(!initialLoadPerformed)
		{
            DisplayBudgetOverviewPanel();
            initialLoadPerformed = true;
        }
    }
    
    public void UpdatePanel()
    {
        budgetOverviewPanel.UpdatePanel();
    }

    public void DisplayBudgetOverviewPanel()
	{
        budgetOverviewPanel.gameObject.SetActive(true);
        salariesPanel.gameObject.SetActive(false);
        feesPanel.gameObject.SetActive(false);
        HighlightButton(overviewButton);
    }

    public void DisplayFeesPanel()
    {
        budgetOverviewPanel.gameObject.SetActive(false);
        salariesPanel.gameObject.SetActive(false);
        feesPanel.gameObject.SetActive(true);
        HighlightButton(feesButton);
    }

    public void DisplaySalariesPanel()
    {
        budgetOverviewPanel.gameObject.SetActive(false);
        salariesPanel.gameObject.SetActive(true);
        feesPanel.gameObject.SetActive(false);
        HighlightButton(salariesButton);
    }

    private void HighlightButton(Button button)
	{
        // On the first call there is no previous button, so only the new one is recoloured. The
        // previous button receives the ColorBlock just read from the new one, which restores its
        // look while all header buttons share the same colours. Selecting the same tab twice reads
        // colours that are already highlighted, so the tab stays highlighted.
        previouslyClickedButton = currentlyClickedButton;
        currentlyClickedButton = button;
        currentlyClickedEmailButtonOriginalColorBlock = button.colors;

        tempColorBlock = currentlyClickedButton.colors;
        tempColorBlock.normalColor = budgetPanelBackgroundColor;
        tempColorBlock.highlightedColor = budgetPanelBackgroundColor;
        tempColorBlock.pressedColor = budgetPanelBackgroundColor;
        currentlyClickedButton.colors = tempColorBlock;
        // The text colour is chosen for readability against the new normal colour, which is the
        // panel background.
        currentlyClickedButton.GetComponentInChildren<Text>().color = Utils.GetReadableTextColorByComponentBackgroundColor(tempColorBlock.normalColor);

        if(previouslyClickedButton != null)
		{
            previouslyClickedButton.colors = currentlyClickedEmailButtonOriginalColorBlock;
            previouslyClickedButton.GetComponentInChildren<Text>().color = Utils.GetReadableTextColorByComponentBackgroundColor(previouslyClickedButton.colors.normalColor);
        }
    }
}
