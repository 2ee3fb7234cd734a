/*
 * Runs the management window. InitializeManagementPanel finds the main panels among its children,
 * tags and initializes each one by its concrete class, wires the top-row buttons by name,
 * subscribes to minute ticks and hides everything. SetMainPanel then shows one main panel,
 * recolours its button and loads it, and each game minute refreshes that panel while the window is
 * open. InitializeManagementPanel must run first, because it sets the static Instance, the panel
 * list and the top panel that the other methods use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ManagementPanelController : MonoBehaviour, IObserverMinutesTime
{
    /// <summary>
    /// Set in InitializeManagementPanel; StaffPanelUI reaches SetScrollRect and the button
    /// colouring through it.
    /// </summary>
    public static ManagementPanelController Instance;

    [Header("--- Management Panel Controller ---")]
    public bool isDisplayed;

    private List<ManagementPanelUI> mainPanels;
    private Transform mainTopPanel;
    /// <summary>
    /// The panel to reopen when the window is shown; Dashboard after initialization and after
    /// LoadManagementPanel.
    /// </summary>
    private Enums.ManagementPanelType currentMainPanelType;
    private RectTransform currentScrollContent;
    /// <summary>
    /// Each button's colours as first seen, so a highlight is always laid over the original block
    /// rather than over an earlier highlight.
    /// </summary>
    private Dictionary<Button, ColorBlock> originalButtonColors;

    public void InitializeManagementPanel()
    {
        Instance = this;

        // The main panels (CEO, dashboard, e-mail, economy, staff, operations, manuals) are children of the management panel
        mainPanels = GetComponentsInChildren<ManagementPanelUI>(true).ToList();

        for (int i = 0; i < mainPanels.Count; i++)
        {
            // The panel type is assigned from the concrete class. A ManagementPanelUI subclass not
            // listed here keeps its default type and is not initialized, but it is still hidden
            // below.
            switch (mainPanels[i])
            {
                case CEOPanelUI panel:
                    panel.managementPanelType = Enums.ManagementPanelType.CEO;
                    panel.InitializePanel();
                    break;
                case DashboardPanelUI panel:
                    panel.managementPanelType = Enums.ManagementPanelType.Dashboard;
                    panel.InitializePanel();
                    break;
                case EmailPanelUI panel:
                    panel.managementPanelType = Enums.ManagementPanelType.Email;
                    panel.InitializePanel();
                    break;
                case EconomyPanelUI panel:
                    panel.managementPanelType = Enums.ManagementPanelType.Economy;
                    panel.InitializePanel();
                    break;
                case StaffPanelUI panel:
                    panel.managementPanelType = Enums.ManagementPanelType.Staff;
                    panel.InitializePanel();
                    break;
                case OperationsPanelUI panel:
                    panel.managementPanelType = Enums.ManagementPanelType.Operations;
                    panel.InitializePanel();
                    break;
                case ManualsPanelUI panel:
                    panel.managementPanelType = Enums.ManagementPanelType.Manuals;
                    panel.InitializePanel();
                    break;
            }

            mainPanels[i].isDisplayed = false;
            mainPanels[i].gameObject.SetActive(false);
        }

        // The top panel holds one button per main panel, named after its type (e.g. "EconomyButton")
        originalButtonColors = new Dictionary<Button, ColorBlock>();
        mainTopPanel = transform.Find("MainTopPanel");

        if (mainPanels.Count == 0 || mainTopPanel == null)
            Debug.Log("Check connections in ManagementPanelController");

        foreach (Button button in mainTopPanel.GetComponentsInChildren<Button>(true))
        {
            Enums.ManagementPanelType panelType;
            // The button name without "Button" is parsed as a panel type, so "EconomyButton" gives
            // Economy. A name that does not parse, or whose panel is absent, gets no listener.
            // panelType is declared inside the loop, so each lambda captures its own value.
            if (Enum.TryParse(button.name.Replace("Button", string.Empty), out panelType) && GetMainPanel(panelType) != null)
                button.onClick.AddListener(() => SetMainPanel(panelType));
        }

        currentMainPanelType = Enums.ManagementPanelType.Dashboard;
        // The cast selects the minute overload of Subscribe; NotifyMinuteHasPassed then drives the
        // refresh.
        TimeController.Instance.Subscribe((IObserverMinutesTime)this);

        isDisplayed = false;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Resets the view to the dashboard and switches to it at once if the window is open; a closed
    /// window opens on the dashboard through ShowHideManagementPanel.
    /// </summary>
    public void LoadManagementPanel()
    {
        currentMainPanelType = Enums.ManagementPanelType.Dashboard;

        if (isDisplayed)
            SetMainPanel(currentMainPanelType);
    }

    public void ShowHideManagementPanel(bool status)
    {
        // Opening is refused while UIController.showUI is false, and isDisplayed makes a repeated
        // call with the same status do nothing.
        if (status && !isDisplayed && UIController.showUI)
        {
            gameObject.SetActive(true);
            isDisplayed = true;
            SetMainPanel(currentMainPanelType);
        }
        else if (!status && isDisplayed)
        {
            isDisplayed = false;
            gameObject.SetActive(false);
        }
    }

    public void SetMainPanel(Enums.ManagementPanelType managementPanelType)
    {
        ManagementPanelUI mainPanel = GetMainPanel(managementPanelType);

        // An unknown type returns before anything changes, so the current panel stays shown.
        if (mainPanel == null)
            return;

        currentMainPanelType = managementPanelType;

        for (int i = 0; i < mainPanels.Count; i++)
        {
            mainPanels[i].isDisplayed = mainPanels[i] == mainPanel;
            mainPanels[i].gameObject.SetActive(mainPanels[i] == mainPanel);
        }

        Transform mainPanelButton = mainTopPanel.Find(managementPanelType.ToString() + "Button");
        if (mainPanelButton != null)
            UpdateMainTopPanelButtonsColoring(mainPanelButton.GetComponent<Button>(), managementPanelType);

        // Each panel class has its own case to reach its LoadPanel; a subclass not listed here is
        // shown but not loaded.
        switch (mainPanel)
        {
            case CEOPanelUI panel:
                panel.LoadPanel();
                break;
            case DashboardPanelUI panel:
                panel.LoadPanel();
                break;
            case EmailPanelUI panel:
                panel.LoadPanel();
                break;
            case EconomyPanelUI panel:
                panel.LoadPanel();
                break;
            case StaffPanelUI panel:
                panel.LoadPanel();
                break;
            case OperationsPanelUI panel:
                panel.LoadPanel();
                break;
            case ManualsPanelUI panel:
                panel.LoadPanel();
                break;
        }
    }

    // The list shown in the window is the one the scroll acts on; a newly shown list starts at its top
    public void SetScrollRect(RectTransform scrollContent)
    {
        currentScrollContent = scrollContent;
        // Setting y of anchoredPosition to zero scrolls to the top and keeps the horizontal
        // offset.
        currentScrollContent.anchoredPosition = new Vector2(currentScrollContent.anchoredPosition.x, 0f);
    }

    // Highlights the clicked button among its row of buttons in the colour of the given main panel
    public void UpdateMainTopPanelButtonsColoring(Button clickedButton, Enums.ManagementPanelType managementPanelType)
    {
        ManagementPanelUI mainPanel = GetMainPanel(managementPanelType);
        Image panelBackground = mainPanel != null ? mainPanel.GetComponent<Image>() : null;
        // The highlight colour comes from the panel's background Image, or from the button's own
        // pressed colour when the panel or its Image is missing.
        Color highlightColor = panelBackground != null ? panelBackground.color : clickedButton.colors.pressedColor;

        // Every sibling Button under the clicked button's parent is reset to its original colours
        // and only the clicked one is highlighted; StaffPanelUI uses this to colour its own header
        // row in the Staff panel's colour.
        foreach (Transform child in clickedButton.transform.parent)
        {
            Button button = child.GetComponent<Button>();

            if (button == null)
                continue;

            if (!originalButtonColors.ContainsKey(button))
                originalButtonColors.Add(button, button.colors);

            // ColorBlock is a struct, so editing this copy leaves the stored original untouched.
            ColorBlock colorBlock = originalButtonColors[button];

            if (button == clickedButton)
            {
                colorBlock.normalColor = highlightColor;
                colorBlock.highlightedColor = highlightColor;
                colorBlock.pressedColor = highlightColor;
            }

            button.colors = colorBlock;

            Text buttonText = button.GetComponentInChildren<Text>();
            if (buttonText != null)
                buttonText.color = Utils.GetReadableTextColorByComponentBackgroundColor(colorBlock.normalColor);
        }
    }

    private ManagementPanelUI GetMainPanel(Enums.ManagementPanelType managementPanelType)
    {
        for (int i = 0; i < mainPanels.Count; i++)
        {
            if (mainPanels[i].managementPanelType == managementPanelType)
                return mainPanels[i];
        }

        return null;
    }

    // The displayed main panel follows the game
    public void NotifyMinuteHasPassed()
    {
        // While the window is closed the per-minute refresh is skipped; reopening reloads the
        // panel through SetMainPanel.
        if (!isDisplayed)
            return;

        switch (GetMainPanel(currentMainPanelType))
        {
            case CEOPanelUI panel:
                panel.UpdatePanel();
                break;
            case DashboardPanelUI panel:
                panel.UpdatePanel();
                break;
            case EmailPanelUI panel:
                panel.UpdatePanel();
                break;
            case EconomyPanelUI panel:
                panel.UpdatePanel();
                break;
            case StaffPanelUI panel:
                panel.UpdatePanel();
                break;
            case OperationsPanelUI panel:
                panel.UpdatePanel();
                break;
            case ManualsPanelUI panel:
                panel.UpdatePanel();
                break;
        }
    }
}
