/*
 * Fills three loan cards, one per bank size class, from the banks known to BusinessController,
 * behind a short "connecting" animation. InitializePanel takes the first three children of
 * LoansDisplay as cards, in the slot order small, medium, large. LoadPanel runs only while the
 * panel is active. It starts the animation, empties every card and refills them at once through
 * AttemptAddLoan and CheckIfContainerCanAcceptValues.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoansPanelUI : MonoBehaviour
{
    public static LoansPanelUI Instance;
    public bool isDisplayed;

    Transform connectionDisplay;
    Text connectionText;
    Transform loansDisplay;
    LoanContainerUI[] loanContainers;

    // Initialize:
    public void InitializePanel()
	{
        Instance = this;

		loansDisplay = transform.Find("LoansDisplay").transform;
		connectionDisplay = transform.Find("ConnectionDisplay").transform;
		connectionText = connectionDisplay.GetComponentInChildren<Text>();
        loanContainers = new LoanContainerUI[3];

        for (int i = 0; i < loanContainers.Length; i++)
        {
            loanContainers[i] = loansDisplay.GetChild(i).GetComponent<LoanContainerUI>();
            loanContainers[i].InitializeContainer();
        }
	}
		
    public void LoadPanel()
	{
        if (this.gameObject.activeInHierarchy)
        {
            // The cards are refilled right away; the coroutine only keeps them hidden behind the
            // connection display until it finishes.
            StartCoroutine(SimulatePanelLoading());
            loanContainers[0].ResetLoanContainer();
            loanContainers[1].ResetLoanContainer();
            loanContainers[2].ResetLoanContainer();
            AttemptAddLoan();
        }
	}

	public void UpdatePanel()
	{ }

    /// <summary>
    /// One cycle shows one, two and three trailing dots for 0.25 s each, 0.75 s in all.
    /// </summary>
    IEnumerator SimulatePanelLoading()
    {
        loansDisplay.gameObject.SetActive(false);
        connectionDisplay.gameObject.SetActive(true);
        int nbrOfLoadingCycles = Utils.RandomRangeI(1f, 2f);
        while (nbrOfLoadingCycles > 0)
        {
            connectionText.text = "CONNECTING TO BANK SYSTEM.";
            yield return new WaitForSeconds(0.25f);
            connectionText.text = "CONNECTING TO BANK SYSTEM..";
            yield return new WaitForSeconds(0.25f);
            connectionText.text = "CONNECTING TO BANK SYSTEM...";
            yield return new WaitForSeconds(0.25f);
            nbrOfLoadingCycles--;
        }
        connectionDisplay.gameObject.SetActive(false);
        loansDisplay.gameObject.SetActive(true);
    }

    // Add Loan:
    public void AttemptAddLoan()
    {
        List<BankModel> allAvailableBanks = BusinessController.Instance.GetListOfAllBusinessesByType<BankModel>();
        // Shuffling makes the pick within each class random; banks of any other class are skipped.
        Utils.ShuffleList<BankModel>(allAvailableBanks);
        for (int i = 0; i < allAvailableBanks.Count; i++)
        {
            if (allAvailableBanks[i].businessClass == Enums.BusinessClass.Small)
                CheckIfContainerCanAcceptValues(0, allAvailableBanks[i]);
            else if (allAvailableBanks[i].businessClass == Enums.BusinessClass.Medium)
                CheckIfContainerCanAcceptValues(1, allAvailableBanks[i]);
            else if (allAvailableBanks[i].businessClass == Enums.BusinessClass.Large)
                CheckIfContainerCanAcceptValues(2, allAvailableBanks[i]);
        }
    }

    /// <summary>
    /// A card is overwritten unless it holds an active loan and the new bank's loan is not active.
    /// Because LoadPanel empties the cards first, a slot ends with the last bank in shuffled order
    /// whose loan is active, or, if none is, the last bank of that class. For example, the order A
    /// active, B inactive keeps A.
    /// </summary>
    public void CheckIfContainerCanAcceptValues(int loanContainerIndex, BankModel bank)
    {
        if (loanContainers[loanContainerIndex].bank != null)
        {
            if (!loanContainers[loanContainerIndex].LoanModel.isActive || bank.availableLoan.isActive)
                loanContainers[loanContainerIndex].SetContainerValues(bank);
        }
        else
            loanContainers[loanContainerIndex].SetContainerValues(bank);
    }
}
