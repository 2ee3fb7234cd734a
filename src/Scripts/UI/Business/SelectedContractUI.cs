/*
 * Drives a pop-up contract sheet that shows one business's offer, its signature block and its
 * accept, reject and cancel buttons. SetContractPanelValues is the entry point: it stores the
 * business reference ID, shows the panel, writes the contract text through SetPanelValues,
 * optionally reparents the panel, and sets the buttons for a proposal or an accepted contract. The
 * button handlers all act on the stored reference ID at click time and pass the decision to
 * ContractPanelUI. Accepting runs as a coroutine that checks BusinessController, plays a short
 * signing sequence, refreshes whichever contract list is open and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using System.Collections;

public class SelectedContractUI : Singleton<SelectedContractUI> {

    /// <summary>
    /// Shared by every button handler; it is cleared when the panel is given a null business.
    /// </summary>
    private string businessReferenceID;

    /// <summary>
    /// Stored only for proposals and handed to ContractPanelUI when the contract is accepted.
    /// </summary>
    GameObject contractContainer;

    private Text headerText;
    private Image businessLogo;

    private Transform textArea;
    private Text textAreaText;
    private Text cancelationText;
    private Text signedDateText;

    private Transform signArea;
    private Transform CEOsignature;
    private Transform businessSignature;
    private Text CEOSignatureName;
    private Text businessSignatureName;

    private Button closeBtn;
    private Button acceptBtn;
    private Button rejectBtn;
    private Button cancelBtn;

    // Sets up the pop-up panel
    private void Awake() {

        // Calls the Singleton base Awake so the shared instance is set up as well.
        base.Awake();

        // Child lookups depend on the exact object names in the prefab hierarchy.
        headerText = transform.Find("HeaderText").GetComponent<Text>();
        businessLogo = transform.Find("BusinessLogo").GetComponent<Image>();

        textArea = transform.Find("TextArea");
        textAreaText = textArea.Find("TextAreaText").GetComponent<Text>();
        cancelationText = textArea.Find("CancelationText").GetComponent<Text>();
        signedDateText = textArea.Find("DateSignedText").GetComponent<Text>(); 

        if (transform.Find("CloseButton") != null) {
            closeBtn = transform.Find("CloseButton").GetComponent<Button>();
        }

        signArea = transform.Find("SignArea").transform;
        CEOsignature = signArea.Find("CEOSignature").transform;
        CEOSignatureName = signArea.Find("CEOSignatureName").GetComponent<Text>();
        businessSignature = signArea.Find("BusinessSignature").transform;
        businessSignatureName = signArea.Find("BusinessSignatureName").GetComponent<Text>();

        // When an AcceptButton exists, RejectButton and CancelButton are expected beside it. The
        // close listener is also registered only inside this block.
        if (signArea.Find("AcceptButton") != null) {
            acceptBtn = signArea.Find("AcceptButton").GetComponent<Button>();
            rejectBtn = signArea.Find("RejectButton").GetComponent<Button>();
            cancelBtn = signArea.Find("CancelButton").GetComponent<Button>();

            if (closeBtn != null) closeBtn.onClick.AddListener(() => {
                gameObject.SetActive(false);
            });

            acceptBtn.onClick.AddListener(() => {
                StartCoroutine(AcceptContract());
            });

            rejectBtn.onClick.AddListener(() => {
                // Reads businessReferenceID when clicked, so rejection targets whichever business
                // was set last.
                RejectContract(businessReferenceID);
            });

            cancelBtn.onClick.AddListener(() => {
                AttemptCancelContract();
            });

        }

        // The panel starts hidden and only appears through ToggleSelectedContract.
        Utils.AttemptEnableDisableGameObject(gameObject, false);

    }

    // Sets the necessary reference to the selected contract and parent it to the correct container/transform
    public void SetContractPanelValues(BusinessModel business, GameObject contractContainer, Transform parent, bool valid) {

        // Sets contract to null/empty
        if (business == null) {
            // Hides the panel and clears the ID, so stale buttons have no business to act on.
            ToggleSelectedContract(false);
            businessReferenceID = string.Empty;
            return;
        }

        // Sets the business reference id
        businessReferenceID = business.referenceID;

        // Toggles the panel
        ToggleSelectedContract(true);

        // Sets the values of the respective types
        SetPanelValues(business);

        // Parents the pop-up panel to the container that wants to act upon it
        if (parent != null) {
            transform.SetParent(parent);
            // Places the panel at (-15, 0) relative to its new parent.
            transform.GetComponent<RectTransform>().localPosition = new Vector2(Vector2.zero.x - 15, Vector3.zero.y);
        }

        // If it's a contract proposal and hasn't been accepted yet
        if (acceptBtn != null && !business.contract.isAccepted) {

            // A proposal remembers the calling container so that AcceptContract can pass it along.
            this.contractContainer = contractContainer;

            Utils.AttemptEnableDisableGameObject(acceptBtn.gameObject, true);
            Utils.AttemptEnableDisableGameObject(rejectBtn.gameObject, true);
            Utils.AttemptEnableDisableGameObject(cancelBtn.gameObject, false);

            Utils.AttemptEnableDisableGameObject(cancelationText.gameObject, false);
            Utils.AttemptEnableDisableGameObject(CEOsignature.gameObject, false);
            Utils.AttemptEnableDisableGameObject(businessSignature.gameObject, false);


            // A proposal that is not valid is still shown, but it cannot be signed.
            if (valid) {
                acceptBtn.interactable = true;
            } else {
                acceptBtn.interactable = false;
            }
        }
        else if (acceptBtn != null && business.contract.isAccepted) {

            Utils.AttemptEnableDisableGameObject(acceptBtn.gameObject, false);
            Utils.AttemptEnableDisableGameObject(rejectBtn.gameObject, false);

            if (!business.contract.isCompleted) {
                Utils.AttemptEnableDisableGameObject(cancelBtn.gameObject, true);
                Utils.AttemptEnableDisableGameObject(cancelationText.gameObject, true);
            } else {
                Utils.AttemptEnableDisableGameObject(cancelBtn.gameObject, false);
                Utils.AttemptEnableDisableGameObject(cancelationText.gameObject, false);
            }

            Utils.AttemptEnableDisableGameObject(CEOsignature.gameObject, true);
            Utils.AttemptEnableDisableGameObject(businessSignature.gameObject, true);

            signedDateText.text = "Contract signed on " + business.contract.signDate.ToShortDateString() + ".";
        }

    }

    // Sets the panel values
    private void SetPanelValues(BusinessModel business) {

        StringBuilder sb = new StringBuilder();

        if (business == null) {
            businessLogo.gameObject.SetActive(false);
            headerText.text = string.Empty; 
            textAreaText.text = string.Empty;
            cancelationText.text = string.Empty;
            signedDateText.text = string.Empty; 
            signArea.gameObject.SetActive(false);
            return;
        } else { 
            businessLogo.gameObject.SetActive(true);
        }

        if (business is AirlineModel) {
            // Airline logos are looked up by business name; other businesses carry their own
            // sprite.
            businessLogo.sprite = DataPlaceholder.GetAirlineLogo(business.businessName);
        } else { 
            businessLogo.sprite = business.BusinessLogo; 
        }

        headerText.text = "CONTRACT PROPOSAL";

        sb.AppendLine(string.Empty);
        sb.AppendLine("This is a contract between " + business.businessName + " and " + GameDataController.Instance.GetUpdatedPlayerSessionProfileData().playerAirport.airportName + ".");
        sb.AppendLine(string.Empty);
        // Passes start 0 and length 675 to Utils.SafeSubstring for the description.
        sb.AppendLine(Utils.SafeSubstring(business.businessDescription, 0, 675));
        sb.AppendLine(string.Empty);
        sb.AppendLine("Please review the contract in detail before accepting.");
        sb.AppendLine(string.Empty);
        sb.AppendLine("The following conditions apply:");
        sb.AppendLine(string.Empty);

        // Sets the relevant contract description
        if (business is ContractorModel) {

            ContractorModel contractor = (ContractorModel)business;

            sb.AppendLine("• Maximum deployable contractors: " + contractor.maxContractors + ".");
            // The "f1" format gives one decimal, so 12.345 is shown as "12.3".
            sb.AppendLine("• Hourly fee per used contractor is $" + contractor.hourlyCostPerContractor.ToString("f1") + ".");
            sb.AppendLine(string.Empty);
            sb.AppendLine("The Contractor promises to deliver skilled workers capable of constructing any kind of structure or item upon being supplied with blueprints. Contractors are summoned via telephone and requires a contractor offloading site to be deployed.");

            // Only the contractor branch turns the sign area on here.
            signArea.gameObject.SetActive(true);
        }
        else if (business is AviationFuelSupplierModel) {

            AviationFuelSupplierModel supplier = (AviationFuelSupplierModel)business;

            sb.AppendLine("• " + Enums.FuelType.Avgas100LL.ToString().ToUpper() + " aviation fuel for  $" + supplier.costPerLiterAGAS100LL + " per liter.");
            sb.AppendLine("• " + Enums.FuelType.JetA1.ToString().ToUpper() + " aviation fuel for $" + supplier.costPerLiterJetA1 + " per liter.");
            sb.AppendLine(string.Empty);
            sb.AppendLine("The Fuel Supplier will deliver " + supplier.fuelQuantityPerDelivery + " liters per delivery.");
            sb.AppendLine(string.Empty);
            sb.AppendLine("Fuel will be automatically delivered as a fuel depot has 10 percent or less fuel remaining.");
            sb.AppendLine(string.Empty);
            sb.AppendLine("The delivered fuel is paid upon delivery.");
        }
        else if (business is AirlineModel) {

            AirlineModel airline = (AirlineModel)business;

            // Counts all occurances of weight classes being utilized among scheduled flights
            int small, medium, large; 
            small = medium = large = 0;

            // Tallies flights per weight class. For example, [Small, Small, Large] prints "2 light
            // class" and "1 heavy class" and no medium line.
            for (int i = 0; i < airline.flightList.Count; i++) { 
                switch (airline.flightList[i].weightClass) { 
                    case Enums.ThreeStepScale.Small: 
                        small++;
                        break; 
                    case Enums.ThreeStepScale.Medium: 
                        medium++;
                        break; 
                    case Enums.ThreeStepScale.Large: 
                        large++;
                        break; 
                    default: 
                        break; 
                }
            }

            // Only prints out the weight classes actually utilized in the contract
            if (small > 0) { 
                sb.AppendLine("• " + small + " light class flights requiring a small stand and 1 check-in desks each."); 
            }
            if (medium > 0) { 
                sb.AppendLine("• " + medium + " medium class flights requiring a medium stand and 2 check-in desks each."); 
            }
            if (large > 0) { 
                sb.AppendLine("• " + large + " heavy class flights requiring a large stand and 3 check-in desks each."); 
            }

            sb.AppendLine(string.Empty);
            sb.AppendLine("• " + airline.nbrOfFlights.ToString() + " successful flights to complete.");
            // "N0" adds group separators and drops decimals, so 125000 is shown as "125,000".
            sb.AppendLine("• Payment per flight is $" + airline.paymentPerFlight.ToString("N0") + ".");
            sb.AppendLine("• Contract must be completed within " + airline.contract.contractLength.Days + " days. ");
            sb.AppendLine(string.Empty);
            sb.AppendLine("The relationship between the Airport and the Airline is dependant on the successful execution of the contracted flights and therefore future contract proposals.");
        }
        else if (business is FranchiseModel) {

            FranchiseModel franchiseModel = (FranchiseModel)business;

            string imageReference = string.Empty;

            // Shop franchises refer to shelves; every other franchise type refers to a fridge
            // display.
            if (franchiseModel.franchiseType == CustomEnums.FranchiseType("Shop")) { 
                imageReference = "shelves";
            } else { 
                imageReference = "fridge display"; 
            }

            sb.AppendLine("• At least " + (int)franchiseModel.reqSqrMeterArea + " square meter area.");
            sb.AppendLine("• At least " + franchiseModel.reqFranchiseItems + " " + imageReference + " at our disposal.");
            sb.AppendLine("• At least " + franchiseModel.expectedSales + " sales for completion bonus of $" + franchiseModel.completionBonus.ToString("N0") + ".");
            sb.AppendLine(string.Empty);
            // The int casts truncate, so 12.9 prints as 12. The square-meter cap in the
            // parentheses is printed without the cast.
            sb.AppendLine("$" +  (int)franchiseModel.offeredRentPerSqrMeter + " hourly rent per square meter (up to " + franchiseModel.reqSqrMeterArea + " square meter), summing up to a total hourly rent fee of $" +  (int)franchiseModel.ExpectedHourlyRent + ". The Airport will recieve " + (int)franchiseModel.passengerSalesPercentage + " percent of each passenger sale.");

        }

        // A status line is added only for accepted contracts; proposals end with the conditions.
        if (business.contract.isAccepted) { 
            if (business.contract.isCompleted) { 
                sb.AppendLine(string.Empty);
                sb.AppendLine("Contract completed");
            } else { 
                sb.AppendLine(string.Empty);
                sb.AppendLine("Contract not completed");
            }
        }

        textAreaText.text = sb.ToString();
        signedDateText.text = "Contract signed on __________.";
        CEOSignatureName.text = GameDataController.Instance.GetUpdatedPlayerSessionProfileData().PlayerFullName + ", CEO, " + GameDataController.Instance.GetUpdatedPlayerSessionProfileData().playerAirport.airportName;
        businessSignatureName.text = business.businessContactName + " , Key Account Manager";

    }

    private IEnumerator AcceptContract() {

        // Mouse input is blocked while the signing sequence plays.
        PlayerInputController.Instance.allowPlayerMouseInput = false;

        // A refusal from BusinessController means a contract of this type already exists; nothing
        // is signed, and only the dialog appears.
        if (BusinessController.Instance.CanAcceptBusiness(businessReferenceID)) { 

            ContractPanelUI.Instance.AcceptContract(businessReferenceID, contractContainer);

            AudioController.Instance.PlayAudioClip(DataPlaceholderAudio.Instance.signButtonAudioClip, Enums.AudioOrigin.UI, 0.15f);

            yield return new WaitForSeconds(.25f);

            // The 0.25-second pause lets the sign sound lead; the date then shows the current game
            // time, not the stored signing date.
            signedDateText.text = "Contract signed on " + TimeController.Instance.GetCurrentWorldTime().ToShortDateString() + ".";

            CEOsignature.gameObject.SetActive(true);
            businessSignature.gameObject.SetActive(true);

            // The filled signatures stay visible for a moment before the lists refresh and the
            // panel closes.
            yield return Utils.oneSecondWait;

            UpdateOtherPanels();

            ToggleSelectedContract(false);

        } else { 
            DialogPanel.Instance.ShowMessagePanel("Already have a contract of this type. Cannot have more than one. Cancel the current contract first.");
        }

        PlayerInputController.Instance.allowPlayerMouseInput = true; 

        yield break; 

    }

    // Refreshes whatever panel that is currently being displayed
    private void UpdateOtherPanels() { 

        // The economy panel takes priority; if neither panel is open, nothing is refreshed.
        if (EconomyPanelUI.Instance.isDisplayed) { 
            ContractPanelUI.Instance.UpdatePanel();
        } else if (BusinessRoomUI.Instance.contractPanelOpen) { 
            BusinessRoomUI.Instance.UpdatePanel();
        }

    }
    
    // Rejects the contract from the contract container and resets the contract visual/data
    private void RejectContract(string businessReferenceID) {

        // The panel hides first, then ContractPanelUI drops the proposal for the given ID.
        ToggleSelectedContract(false);
        ContractPanelUI.Instance.RejectContract(businessReferenceID);

    }
    
    // Asks user for confirmation before canceling an active contract
    public void AttemptCancelContract() {
        // Passes the bool overload below as the dialog's answer callback.
        DialogPanel.Instance.ShowQuestionPanel(AttemptCancelContract, "Are you sure you want to cancel this active contract?", true);
    }
    
    // Cancels an active contract from the contract container and resets the contract visual/data
    private void AttemptCancelContract(bool value) {
        // Only a confirming answer cancels, and it uses the reference ID stored at that moment.
        if (value) {
            ToggleSelectedContract(false);
            ContractPanelUI.Instance.CancelContract(businessReferenceID);
            UpdateOtherPanels();
        }
    }

    // Toggles the panel on/off
    public void ToggleSelectedContract(bool value) {
        if (value) { 

            // Uses activeInHierarchy, so showing the panel calls SetActive only when it is not
            // already visible.
            if (!gameObject.activeInHierarchy) {
                gameObject.SetActive(true);
            }

        } else {
            gameObject.SetActive(false);
        }
    }

}
