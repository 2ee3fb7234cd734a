/*
 * Shows contract offers or accepted contracts as cards in a scrolling list and sends accept,
 * reject and cancel actions to BusinessController. InitializePanel has to run first: it sets the
 * static Instance, finds the child controls, wires the header buttons and the dropdown, and fills
 * a pool of 100 card containers under a holder object. Each rebuild returns the active cards to
 * the pool and walks every business in BusinessController's dictionary. It fills one pooled card
 * per match and moves it into the list, then the dropdown filter enables or disables cards by
 * business type.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

//Responsible for displaying and controlling offered and accepted contract lists.
public class ContractPanelUI : MonoBehaviour
{
    public static ContractPanelUI Instance;
    public bool isDisplayed;
    bool initialLoadPerformed = false;

    /// <summary>
    /// True lists accepted contracts and false lists open offers; GenerateContainers compares this
    /// flag with each contract's isAccepted.
    /// </summary>
    bool displayAcceptedContracts = false;
    Transform headerButtons;
    Button displayAcceptedContractsButton;
    Button displayOfferedContractsButton;
    Transform contractList;
    Color contractListBackgroundColor;
    public GameObject contractContainerPrefab;

    Dropdown sortByContractTypeDropdown;
    Text sortByContractTypeDropdownLabel;
    Enums.BusinessType searchCategory;

    Button currentlyClickedButton;
    Button previouslyClickedButton;
    ColorBlock currentlyClickedButtonOriginalColorBlock;
    ColorBlock tempColorBlock;

    GameObject tempContractContainer;
    ContractGridContainerUI tempContractContainerUI;

    Transform poolTransform;
    /// <summary>
    /// Pooled cards: the front entry is the next one handed out, and GenerateContainers moves each
    /// card it uses to the back.
    /// </summary>
    LinkedList<ContractGridContainerUI> gridContainerPool = new LinkedList<ContractGridContainerUI>();

    public void InitializePanel()
    {
        Instance = this;

        //Stats
        headerButtons = transform.Find("HeaderButtons");
        displayAcceptedContractsButton = headerButtons.Find("DisplayAcceptedContractsButton").GetComponent<Button>();
        displayOfferedContractsButton = headerButtons.Find("DisplayOfferedContractsButton").GetComponent<Button>();
        contractList = transform.Find("ContractDisplay").Find("ContractViewport").Find("ContractList").transform;
        contractListBackgroundColor = contractList.parent.parent.GetComponent<Image>().color;
        sortByContractTypeDropdown = headerButtons.Find("SortByContractTypeDropdown").GetComponent<Dropdown>();
        sortByContractTypeDropdownLabel = sortByContractTypeDropdown.transform.Find("Label").GetComponent<Text>();
        //Listeners
        displayAcceptedContractsButton.onClick.AddListener(() => DisplayAcceptedContracts());
        displayOfferedContractsButton.onClick.AddListener(() => DisplayOfferedContracts());
        sortByContractTypeDropdown.onValueChanged.AddListener((delegate { SortContractsByType(); }));

        // An empty GameObject under this panel holds the idle cards outside the list.
        poolTransform = new GameObject().transform;
        poolTransform.SetParent(this.transform);
        // The pool size caps how many cards a single rebuild can show.
        for (int i = 0; i < 100; i++)
        {
            gridContainerPool.AddFirst(Instantiate(contractContainerPrefab, poolTransform).GetComponent<ContractGridContainerUI>());
        }
    }

    public void LoadPanel()
    {
        isDisplayed = true;
        // Opening the panel resets it to the offers view; UpdatePanel then clears and rebuilds the
        // list once more.
        DisplayOfferedContracts();
        UpdatePanel();
        ManagementPanelController.Instance.SetScrollRect(contractList.GetComponent<RectTransform>());
    }

    public void UpdatePanel()
    {
        // Cards must go back to the pool before new ones are taken, and filtering runs last
        // because it works on the list's children.
        ClearContractContainers();
        GenerateContainers();
        SortContractsByType();
    }

    public void DisplayAcceptedContracts()
    {
        displayAcceptedContracts = true;
        HighlightButton(displayAcceptedContractsButton);
        ClearContractContainers();
        GenerateContainers();
        SortContractsByType();
    }

    public void DisplayOfferedContracts()
    {
        displayAcceptedContracts = false;
        HighlightButton(displayOfferedContractsButton);
        ClearContractContainers();
        GenerateContainers();
        SortContractsByType();
    }

    private void OpenContract(ContractContainerUI contractContainer)
    {
        // The last argument tells the detail panel whether BusinessController allows accepting a
        // contract of this class and type. The detail panel also receives the transform two levels
        // above this panel.
        Singleton<SelectedContractUI>.Instance.SetContractPanelValues(contractContainer.CurrentBusiness, contractContainer.gameObject, this.transform.parent.parent, BusinessController.Instance.CanAcceptContract
            (contractContainer.CurrentBusiness.businessClass, contractContainer.CurrentBusiness.businessType));
        // Unity draws later siblings on top, so this raises the detail panel above the other UI
        // under its parent.
        Singleton<SelectedContractUI>.Instance.transform.SetAsLastSibling();
    }

    public void AcceptContract(string businessReferenceID, GameObject contractContainer)
    {
        var business = BusinessController.Instance.GetBusinessModelByReferenceID(businessReferenceID);

        // Contractor, fuel supplier and airline offers are accepted the same way. A franchise also
        // needs the room currently open in BusinessRoomUI, and that room panel is then closed. Any
        // other type accepts nothing, but the list still refreshes.
        switch(business.businessType)
        {
            case Enums.BusinessType.Contractor:
            case Enums.BusinessType.AviationFuelSupplier:
                BusinessController.Instance.AcceptBusiness(business);
                break;
            case Enums.BusinessType.Airline:
                BusinessController.Instance.AcceptBusiness(business);
                break;
            case Enums.BusinessType.Franchise:
                BusinessController.Instance.AcceptBusiness(business,BusinessRoomUI.Instance.currentRoom);
                BusinessRoomUI.Instance.CloseContractPanel(); //The room panel in this case is closed for convenience so happens programmatically
                break;
        }
        

        if (isDisplayed)
        {
            ClearContractContainers();
            GenerateContainers();
            // UpdatePanel clears and regenerates the list again, so the list is built from the
            // state after the acceptance.
            UpdatePanel();
        }
    }

    public void RejectContract(string businessReferenceID)
    {
        var business = BusinessController.Instance.GetBusinessModelByReferenceID(businessReferenceID);
        BusinessController.Instance.RejectBusiness(business);
        UIController.Instance.HideAllObjectPanels();

        if (isDisplayed)
        {
            ClearContractContainers();
            GenerateContainers();
            UpdatePanel();
        }
    }

    public void CancelContract(string businessReferenceID)
    {
        var business = BusinessController.Instance.GetBusinessModelByReferenceID(businessReferenceID);
        // CanCancelContract is true by default. An airline refuses while any of its flights is
        // activated and not completed, which is the case the message below describes.
        if (business.CanCancelContract())
        {
            BusinessController.Instance.CancelBusiness(business);
            UIController.Instance.HideAllObjectPanels();

            if (isDisplayed)
            {
                ClearContractContainers();
                GenerateContainers();
                UpdatePanel();
            }
        }
        else
        {
            GameMessagePanelUI.Instance.ShowTextMiddle("Cannot cancel this contract as there are active flights!", Color.white, true, Singleton<DataPlaceholderColors>.Instance.notLegalOverlayColor, 2);
        }
    }

    private void GenerateContainers()
    {

        foreach (var businessModel in BusinessController.Instance.GetDictionaryOfAllBusinesses().Values)
        {
            // Skips null entries, banks, contracts whose accepted state differs from the current
            // view, and franchises in the offers view.
            if (businessModel == null) { continue; }

            if (businessModel.businessType == Enums.BusinessType.Bank)
                continue;

            if (businessModel.contract.isAccepted != displayAcceptedContracts)
                continue;

            if (businessModel is FranchiseModel && !displayAcceptedContracts)
                continue;

            // Takes the front card and moves it to the back. With more than 100 matching
            // businesses, the rotation reaches cards already filled in this pass and overwrites
            // them, so at most 100 cards show.
            tempContractContainerUI = gridContainerPool.First.Value;
            MoveToLastPosition(tempContractContainerUI);
            tempContractContainerUI.SetContainerValues(businessModel);
            tempContractContainerUI.SetButtonListener(OpenContract, tempContractContainerUI);
            tempContractContainerUI.transform.SetParent(contractList);
            tempContractContainerUI.gameObject.SetActive(true);
            tempContractContainerUI.ResetRectTransform();
        }
    }

    private void MoveToLastPosition(ContractGridContainerUI contract)
    {
        gridContainerPool.RemoveFirst();
        gridContainerPool.AddLast(contract);
    }  

    public void ClearContractContainers()
    {
        ContractGridContainerUI container;
        for (int i = 0; i < gridContainerPool.Count; i++)
        {
            container = gridContainerPool.ElementAt(i);
            // Cards hidden by the type filter are inactive, so they stay parented to the list
            // until the pool hands them out again.
            if (container.gameObject.activeInHierarchy)
            {
                container.gameObject.SetActive(false);
                container.transform.SetParent(poolTransform);
            }
        }
    }

    private void HighlightButton(Button button)
    {
        previouslyClickedButton = currentlyClickedButton;
        currentlyClickedButton = button;
        // The clicked button's colors are captured before it is recolored, and the previously
        // clicked button is given this captured block. Both header buttons therefore end up with
        // the newly clicked button's unhighlighted look.
        currentlyClickedButtonOriginalColorBlock = button.colors;

        tempColorBlock = currentlyClickedButton.colors;
        // Every pointer state of the selected button takes the list's background color.
        tempColorBlock.normalColor = contractListBackgroundColor;
        tempColorBlock.highlightedColor = contractListBackgroundColor;
        tempColorBlock.pressedColor = contractListBackgroundColor;

        currentlyClickedButton.colors = tempColorBlock;
        // The label's text color is chosen from the new background color.
        currentlyClickedButton.GetComponentInChildren<Text>().color = Utils.GetReadableTextColorByComponentBackgroundColor(tempColorBlock.normalColor);

        if (previouslyClickedButton != null)
        {
            previouslyClickedButton.colors = currentlyClickedButtonOriginalColorBlock;
            previouslyClickedButton.GetComponentInChildren<Text>().color = Utils.GetReadableTextColorByComponentBackgroundColor(previouslyClickedButton.colors.normalColor);
        }
    }

    public void SortContractsByType()
    {
        // The filter matches on the chosen option's lowercase text, so the labels must read all,
        // contractors, fuel suppliers or airlines. Any other text leaves searchCategory at its
        // last value.
        string searchCategoryString = sortByContractTypeDropdown.options[sortByContractTypeDropdown.value].text.ToLower();
        sortByContractTypeDropdownLabel.text = "FILTER BY: " + searchCategoryString.ToUpper();

        switch (searchCategoryString)
        {
            case "all":
                searchCategory = Enums.BusinessType.Unspecified;
                break;
            case "contractors":
                searchCategory = Enums.BusinessType.Contractor;
                break;
            case "fuel suppliers":
                searchCategory = Enums.BusinessType.AviationFuelSupplier;
                break;
            case "airlines":
                searchCategory = Enums.BusinessType.Airline;
                break;
        }

        // Unspecified stands for "all", so every card in the list is enabled.
        if (searchCategory == Enums.BusinessType.Unspecified)
        {
            for (int i = 0; i < contractList.childCount; i++)
            {
                Utils.AttemptEnableDisableGameObject(contractList.GetChild(i).gameObject, true);
            }
        }
        else
        {
            for (int i = 0; i < contractList.childCount; i++)
            {
                // Cards with no business attached are left as they are; the others are enabled
                // only when their type matches the filter.
                if (contractList.GetChild(i) != null
                    && contractList.GetChild(i).GetComponent<ContractContainerUI>().CurrentBusiness != null)
                {
                    if (contractList.GetChild(i).GetComponent<ContractContainerUI>().CurrentBusiness.businessType == searchCategory)
                    {
                        Utils.AttemptEnableDisableGameObject(contractList.GetChild(i).gameObject, true);

                    }
                    else
                    {
                        Utils.AttemptEnableDisableGameObject(contractList.GetChild(i).gameObject, false);
                    }
                }
            }
        }
    }
}
