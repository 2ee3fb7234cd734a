/*
 * Switches the economy screen between its budget, loans, contracts and procurement sub-panels,
 * keeping at most one shown. InitializePanel must run first: it sets the static Instance and finds
 * and initializes each child, including inactive ones. LoadPanel then opens the budget view on
 * first use and later reopens the last shown sub-panel, and UpdatePanel forwards refreshes to it.
 * Each sub-panel's isDisplayed flag is the state that LoadPanel and UpdatePanel read and the
 * Display methods write.
 */
using UnityEngine;
using UnityEngine.UI;

public class EconomyPanelUI : ManagementPanelUI
{
	public static EconomyPanelUI Instance;

	[Header("--- Economy Panel UI ---")]
	BudgetPanelUI budgetPanel;
	LoansPanelUI loansPanel;
	ContractPanelUI contractPanel;
	ProcurementPanelUI procurementPanel;

    public void InitializePanel()
	{
		Instance = this;
		// The object is switched on for the children's setup and off again at the end, so it
		// leaves initialization hidden whatever its earlier state.
		gameObject.SetActive(true);
		budgetPanel = GetComponentInChildren<BudgetPanelUI>(true);
		loansPanel = GetComponentInChildren<LoansPanelUI>(true);
		contractPanel = GetComponentInChildren<ContractPanelUI>(true);
		procurementPanel = GetComponentInChildren<ProcurementPanelUI>(true);
		budgetPanel.InitializePanel();
		loansPanel.InitializePanel();
		contractPanel.InitializePanel();
		procurementPanel.InitializePanel();
		gameObject.SetActive(false);
	}

	public void LoadPanel()
	{
		if (!initialLoadPerformed)
		{
			DisplayBudgetPanel();
			initialLoadPerformed = true;
		}
		else
		{
			// If no sub-panel flag is set on a later load, no branch runs and nothing is
			// redisplayed.
			if (budgetPanel.isDisplayed)
                DisplayBudgetPanel();
			else if (loansPanel.isDisplayed)
				DisplayLoansPanel();
			else if (contractPanel.isDisplayed)
				DisplayContractsPanel();
			else if (procurementPanel.isDisplayed)
				DisplayProcurementPanel();
		}
	}

	public void UpdatePanel()
	{
		if (budgetPanel.isDisplayed)
			budgetPanel.UpdatePanel();
		if (loansPanel.isDisplayed)
			loansPanel.UpdatePanel();
		if (contractPanel.isDisplayed)
			contractPanel.UpdatePanel();
		if (procurementPanel.isDisplayed)
			procurementPanel.UpdatePanel();
	}

	// Display Budget Panel:
	public void DisplayBudgetPanel()
	{
		// Every Display method sets the flag and active state of all four sub-panels before
		// calling the chosen one's LoadPanel, so that load sees its own object already active.
		budgetPanel.isDisplayed = true;
		budgetPanel.gameObject.SetActive(true);
		loansPanel.isDisplayed = false;
		loansPanel.gameObject.SetActive(false);
		contractPanel.isDisplayed = false;
		contractPanel.gameObject.SetActive(false);
		procurementPanel.isDisplayed = false;
		procurementPanel.gameObject.SetActive(false);
		budgetPanel.LoadPanel();
	}

	// Display Loans Panel:
	public void DisplayLoansPanel()
	{
		budgetPanel.isDisplayed = false;
		budgetPanel.gameObject.SetActive(false);
		loansPanel.isDisplayed = true;
		loansPanel.gameObject.SetActive(true);
		contractPanel.isDisplayed = false;
		contractPanel.gameObject.SetActive(false);
		procurementPanel.isDisplayed = false;
		procurementPanel.gameObject.SetActive(false);
		// LoansPanelUI.LoadPanel does nothing unless its object is active in the hierarchy, so the
		// controller's object is switched on before that load.
		ManagementPanelController.Instance.gameObject.SetActive(true);
		loansPanel.LoadPanel();
	}

	// Display Contracts Panel:
	public void DisplayContractsPanel()
	{
		budgetPanel.isDisplayed = false;
		budgetPanel.gameObject.SetActive(false);
		loansPanel.isDisplayed = false;
		loansPanel.gameObject.SetActive(false);
		contractPanel.isDisplayed = true;
		contractPanel.gameObject.SetActive(true);
		procurementPanel.isDisplayed = false;
		procurementPanel.gameObject.SetActive(false);
		contractPanel.LoadPanel();
	}

	// Display Procurement Panel:
	public void DisplayProcurementPanel()
	{
		budgetPanel.isDisplayed = false;
		budgetPanel.gameObject.SetActive(false);
		loansPanel.isDisplayed = false;
		loansPanel.gameObject.SetActive(false);
		contractPanel.isDisplayed = false;
		contractPanel.gameObject.SetActive(false);
		procurementPanel.isDisplayed = true;
		procurementPanel.gameObject.SetActive(true);
		procurementPanel.LoadPanel();
	}
}
