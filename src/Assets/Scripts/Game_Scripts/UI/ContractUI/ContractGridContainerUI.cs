/*
 * Shows one business contract as a card in a grid, with a shared base that both contract card
 * types extend. The base keeps only the business's reference ID and fetches the current model from
 * BusinessController on every read. Awake caches child components by fixed child paths.
 * SetContainerValues then writes the model's name, logo, class stars, expiry date and completion
 * check mark into them. SetButtonListener wires the card's button to a caller-supplied handler.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public abstract class ContractContainerUI : MonoBehaviour {
    /// <summary>
    /// Only the ID is stored, so each read of CurrentBusiness returns whatever model the controller
    /// holds for that ID at that moment.
    /// </summary>
    private string businessReference;
    protected Enums.BusinessType businessType;
    protected Image businessLogo;
    protected Image stars;

    /// <summary>
    /// The getter runs a controller lookup on every access. The setter reads value.referenceID, so
    /// assigning null throws.
    /// </summary>
    public BusinessModel CurrentBusiness {
        get {
            return Singleton<BusinessController>.Instance.GetBusinessModelByReferenceID<BusinessModel>(businessReference);
        }
        set {
            businessReference = value.referenceID;
        }
    }

    /// <summary>
    /// Both lookups follow fixed paths under "InformationList". If a child is missing, Find returns
    /// null and GetComponent throws.
    /// </summary>
    virtual public void Awake() {
        businessLogo = transform.Find("InformationList").Find("Header").Find("BusinessLogo").GetComponent<Image>();
        stars = transform.Find("InformationList").Find("Stars").GetComponent<Image>();
    }
}

public class ContractGridContainerUI : ContractContainerUI {

    private Text businessNameText;
    private Text businessTypeText;
    private Text businessClassText;
    private Text requirementsText;
    private Text expiryDate;
    private Image contractTypeIcon;
    private Image checkMark;
    private Image container;
    private RectTransform rect;
    private Button contractButton;

    /// <summary>
    /// base.Awake runs first so businessLogo and stars are cached before SetContainerValues writes
    /// to them. The check mark colour is set once here and never changed later.
    /// </summary>
    public void Awake() {
        base.Awake();

        Transform informationList = transform.Find("InformationList").transform;
        Transform textArea = informationList.Find("TextArea").transform;
        businessNameText = informationList.Find("Header").Find("BusinessNameText").GetComponent<Text>();
        businessTypeText = textArea.Find("BusinessTypeText").GetComponent<Text>();
        businessClassText = textArea.Find("BusinessClassText").GetComponent<Text>();
        requirementsText = textArea.Find("RequirementsText").GetComponent<Text>();
        expiryDate = textArea.Find("ExpiryDateText").GetComponent<Text>();
        contractTypeIcon = transform.Find("TypeIcon").GetComponent<Image>();
        container = GetComponent<Image>();
        contractButton = GetComponent<Button>();
        rect = GetComponent<RectTransform>();
        checkMark = transform.Find("CheckMark").GetComponent<Image>();

        checkMark.color = Singleton<DataPlaceholderColors>.Instance.flatGreenColor;
    }

    /// <summary>
    /// Clearing listeners first keeps a reused card from firing handlers from an earlier setup. The
    /// lambda captures the contract argument, so the handler receives that object, not necessarily
    /// this card.
    /// </summary>
    public void SetButtonListener(Action<ContractGridContainerUI> action, ContractGridContainerUI contract) {
        contractButton.onClick.RemoveAllListeners();
        contractButton.onClick.AddListener(() => action(contract));
    }

    /// <summary>
    /// Returns without change for a null business, or while businessNameText is still null because
    /// Awake has not run yet.
    /// </summary>
    public void SetContainerValues(BusinessModel business) {
        if (business == null) {
            return;
        }
        if (businessNameText == null) {
            return;
        }

        // The check mark is toggled only when its state differs from the contract's completion
        // flag.
        if (business.contract.isCompleted) {
            if (!checkMark.enabled) {
                checkMark.enabled = true;
            }
        }
        else {
            if (checkMark.enabled) {
                checkMark.enabled = false;
            }
        }

        // The business is recorded before the type-specific branches, so CurrentBusiness matches
        // what is shown.
        CurrentBusiness = business;
        businessType = business.businessType;
        businessNameText.text = business.businessName;
        businessLogo.sprite = business.BusinessLogo;

        // The first matching model type wins. A model matching none keeps the previous type,
        // requirements and icon texts. The airline branch replaces the logo set above with one
        // looked up by airline name.
        if (business is ContractorModel) {
            businessTypeText.text = "Type: Building";
            requirementsText.text = "Requirements: Fulfilled.";
            contractTypeIcon.sprite = Singleton<DataPlaceholder>.Instance.contractorIcon;
        }
        else if (business is AviationFuelSupplierModel) {
            businessTypeText.text = "Type: Fuel";
            requirementsText.text = "Requirements: Fulfilled.";
            contractTypeIcon.sprite = Singleton<DataPlaceholder>.Instance.aviationFuelSupplierIcon;
        }
        else if (business is AirlineModel) {
            AirlineModel airline = (AirlineModel)business;
            businessLogo.sprite = DataPlaceholder.GetAirlineLogo(airline.businessName);
            businessTypeText.text = "Type: Airline";
            requirementsText.text = "Requirements: Fulfilled.";
            contractTypeIcon.sprite = Singleton<DataPlaceholder>.Instance.airlineIcon;
        }
        else if (business is FranchiseModel) {
            businessTypeText.text = "Type: Franchise";
            requirementsText.text = "Requirements: Fulfilled.";
            contractTypeIcon.sprite = Singleton<DataPlaceholder>.Instance.franchiseIcon;
        }
        // Stars, class and expiry are written for every business whatever the branch. The expiry
        // date uses the current culture's short date format.
        stars.sprite = DataPlaceholderUI.Instance.GetStarsByBusinessClass(business.businessClass);
        businessClassText.text = "Class: " + business.businessClass.ToString();
        expiryDate.text = "Expires: " + business.contract.expiryDate.ToShortDateString();
    }

    /// <summary>
    /// Restores the scale to (1, 1, 1).
    /// </summary>
    public void ResetRectTransform() {
        rect.localScale = Vector3.one;
    }
}
