/*
 * Shows one bank's offered loan in a card and lets the player take or repay it with a single
 * button. InitializeContainer wires the child references and the button. SetContainerValues binds
 * a BankModel and fills the labels. The button then goes through InteractWithLoan to AcceptLoan or
 * RepayLoan, depending on the loan's isActive flag, and ResetLoanContainer clears the card. The
 * bank field is the shared state, and LoanModel reads the offered loan through it.
 */
using UnityEngine;
using UnityEngine.UI;
using EZCameraShake;

public class LoanContainerUI : MonoBehaviour
{
    public BankModel bank;

    // Loan Information:
    Image bankLogo;
    Text bankNameText;
    Transform loanValuesTranform;
    Transform loanInformationTransform;
    Text amountInformationText;
    Transform paymentDaysLeftInformationTextTransform;
    Text amountText;
    Text interestPercentageText;
    Text paymentPlanText;
    Text paymentDaysLeftText;
    Text dailyCostText;
    Text totalCostText;

    // Loan Actions:
    Button loanInteractionButton;
    Text loanInteractionButtonText;

    public bool isOccupied;

    /// <summary>
    /// Null while no bank is bound, so any member that dereferences LoanModel needs
    /// SetContainerValues to have run first.
    /// </summary>
    public LoanModel LoanModel
    {
        get
        {
            if (bank != null)
                return bank.availableLoan;
            else
                return null;
        }
    }

    public void InitializeContainer()
    {
        // Children are looked up by exact names; renaming one in the prefab makes a Find return
        // null and the following GetComponent call throw.
        Transform loanDisplay = transform.Find("LoanDisplay").Find("LoanInformationContainer");

        loanValuesTranform = loanDisplay.Find("LoanValues").transform;
        loanInformationTransform = loanDisplay.Find("LoanInformation").transform;
        amountInformationText = loanInformationTransform.Find("AmountText").GetComponent<Text>();
        paymentDaysLeftInformationTextTransform = loanInformationTransform.Find("PaymentDaysLeftText").transform;

        bankLogo = transform.Find("BankLogo").GetComponent<Image>();
        bankNameText = transform.Find("LoanDisplay").Find("BankNameText").GetComponent<Text>();
        amountText = loanValuesTranform.Find("AmountText").GetComponent<Text>();
        interestPercentageText = loanValuesTranform.Find("InterestPercentageText").GetComponent<Text>();
        paymentPlanText = loanValuesTranform.Find("PaymentPlanText").GetComponent<Text>();
        paymentDaysLeftText = loanValuesTranform.Find("PaymentDaysLeftText").GetComponent<Text>();
        dailyCostText = loanValuesTranform.Find("DailyCostText").GetComponent<Text>();
        totalCostText = loanValuesTranform.Find("TotalCostText").GetComponent<Text>();

        loanInteractionButton = transform.Find("LoanInteractionButton").GetComponent<Button>();
        loanInteractionButtonText = loanInteractionButton.transform.Find("Text").GetComponent<Text>();
        loanInteractionButton.onClick.AddListener(() => { InteractWithLoan(); });
    }

    public void SetContainerValues(BankModel bank)
    {
        this.bank = bank;
        bankNameText.text = bank.businessName;
        bankLogo.sprite = bank.BusinessLogo;
        bankLogo.enabled = true;
        // N0 gives grouped digits with no decimals in the current culture, e.g. 25000 becomes
        // "$25,000" and an interest of 12.6 becomes "13%".
        this.amountText.text = "$" + LoanModel.amount.ToString("N0");
        this.interestPercentageText.text = LoanModel.interestPercentage.ToString("N0") + "%";
        this.paymentPlanText.text = LoanModel.loanDays.Days.ToString() + " Days";
        this.dailyCostText.text = "$" + LoanModel.HourlyCost.ToString("N0");
        this.totalCostText.text = "$" + LoanModel.TotalCost.ToString("N0");
        isOccupied = true;
        // Enabling the button only here keeps InteractWithLoan from running on an empty card,
        // where LoanModel would be null.
        loanInteractionButton.interactable = true;
    }

    public void InteractWithLoan()
    {
        if (!LoanModel.isActive)
            AcceptLoan();
        else
            RepayLoan();
    }

    //Accept Loan:
    public void AcceptLoan()
    {
        // Funds are credited first, then the loan is stamped with the current world time and
        // marked active before the bank is told the contract was accepted.
        EconomyController.Instance.AddDirectlyToFunds(LoanModel.amount);
        LoanModel.acceptTime = TimeController.Instance.GetCurrentWorldTime();
        LoanModel.isActive = true;
        bank.AcceptContract();

        amountInformationText.text = "Payment Left:";
        amountInformationText.color = DataPlaceholder.Instance.lightRedColor;
        paymentDaysLeftInformationTextTransform.gameObject.SetActive(true);
        paymentDaysLeftText.gameObject.SetActive(true);
        paymentDaysLeftText.text = LoanModel.loanDaysLeft.Days.ToString() + " Days";
        loanInteractionButtonText.text = "REPAY";
    }

    //Update Loan:
    public void UpdateLoan()
    {
        
    }

    //Repay Loan:
    public void RepayLoan()
    {
        // Repayment subtracts the loan's amount, clears the active flag and cancels the bank's
        // contract, then restores the offer labels and the ACCEPT caption.
        EconomyController.Instance.SubtractDirectlyFromFunds(LoanModel.amount);
        LoanModel.isActive = false;
        bank.CancelContract();

        amountInformationText.text = "Amount:";
        amountInformationText.color = DataPlaceholder.Instance.lightGreenColor;
        paymentDaysLeftInformationTextTransform.gameObject.SetActive(false);
        paymentDaysLeftText.gameObject.SetActive(false);
        loanInteractionButtonText.text = "ACCEPT";
    }

    public void ResetLoanContainer()
    {
        // The caption of the amount row, the days-left rows and the button caption are not touched
        // here, so they keep whatever AcceptLoan or RepayLoan last set.
        bank = null;
        bankNameText.text = "N/A";
        bankLogo.sprite = null;
        bankLogo.enabled = false;
        this.amountText.text = "N/A";
        this.interestPercentageText.text = "N/A";
        this.paymentPlanText.text = "N/A";
        this.dailyCostText.text = "N/A";
        this.totalCostText.text = "N/A";
        isOccupied = false;
        loanInteractionButton.interactable = false;
    }
}
