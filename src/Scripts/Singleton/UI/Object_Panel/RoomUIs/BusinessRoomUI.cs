/*
 * Drives the object panel for a business room. It shows the active franchise's sales, revenue,
 * remaining contract time and completion state, or N/A values when no franchise occupies the room.
 * A contract panel lists franchise offers not yet accepted whose required room type matches this
 * room, and it is rebuilt on each update while open. Deleting the room is refused while a
 * franchise occupies it. Initialize also publishes the panel as the static Instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class BusinessRoomUI : RoomUI
{
    /// <summary>
    /// Assigned in Initialize, so it stays null until that runs.
    /// </summary>
    public static BusinessRoomUI Instance;

    private Image businessLogo;
    private Text mainText;
    private Text businessHappinessText;
    private Button reviewContractButton;
    private Button signContractButton;

    //NOT CONTRACT ROOM CLASS DEFINED BECAUSE THIS PANEL IS EXCLUSIVELY FOR EXISTING CONTRACTS IN EXISTING ROOMS
    public bool contractPanelOpen;
    private Transform franchiseContractPanel;
    private Transform franchiseContractList;
    public GameObject franchiseContractContainerPrefab;
    /// <summary>
    /// Holds the spawned offer containers so they can be destroyed on each rebuild.
    /// </summary>
    private List<ContractRoomContainerUI> currentFranchiseContracts;

    public void Initialize()
    {
        Instance = this;

        base.Initialize();

        Transform dataDisplay = transform.Find("DataDisplay");

        businessLogo = transform.Find("BusinessLogo").Find("Image").GetComponent<Image>();
        mainText = dataDisplay.Find("MainText").GetComponent<Text>();
        businessHappinessText = dataDisplay.Find("BusinessHappinessText").GetComponent<Text>();

        franchiseContractPanel = transform.Find("FranchiseContractPanel");
        franchiseContractList = franchiseContractPanel.Find("ContainerList").Find("List");
        currentFranchiseContracts = new List<ContractRoomContainerUI>();
    }

    public void LoadDisplay(PlaceableRoom room)
    {
        // Reset before the first UpdatePanel call so a freshly loaded room does not rebuild an
        // offer list left open from another room.
        contractPanelOpen = false;

        base.LoadDisplay(room);

        ObjectPanelUI.Instance.Width = 0f;
        
        franchiseContractPanel.gameObject.SetActive(false);
        SelectedContractUI.Instance.ToggleSelectedContract(false);

        // With a franchise present, the SIGN button is spawned with its last flag false and the
        // REVIEW button with it true; without one, the flags are swapped.
        if (room.CurrentBusiness as FranchiseModel != null)
        {
            signContractButton = ObjectPanelUI.Instance.SpawnButton("SIGN A CONTRACT", DataPlaceholder.Instance.whiteColor, OpenContractPanel, false);
            reviewContractButton = ObjectPanelUI.Instance.SpawnButton("REVIEW CONTRACT", DataPlaceholder.Instance.whiteColor, ReviewContract, true);
        }
        else
        {
            signContractButton = ObjectPanelUI.Instance.SpawnButton("SIGN A CONTRACT", DataPlaceholder.Instance.whiteColor, OpenContractPanel, true);
            reviewContractButton = ObjectPanelUI.Instance.SpawnButton("REVIEW CONTRACT", DataPlaceholder.Instance.whiteColor, ReviewContract, false);
        }

        UpdatePanel();

        gameObject.SetActive(true);
    }

    public override void UpdatePanel()
    {
        base.UpdatePanel();

        // The cast yields null for any business that is not a franchise, which picks the N/A
        // branch.
        FranchiseModel franchise = currentRoom.CurrentBusiness as FranchiseModel;

        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        if (franchise != null)
        {
            businessLogo.enabled = true;
            businessLogo.sprite = franchise.BusinessLogo;
            sb.Append("Sales: " + franchise.currentSales + " of " + franchise.expectedSales + "\n");
            sb.Append("Total Revenue: $" + franchise.TotalRevenue.ToString("N0") + "\n");
            sb.Append("Expires in: " + franchise.GetRemainingContractDays() + " Days & " + franchise.GetRemainingContractHours() + " Hours");

            // The text only reports completion; the colour is green when completed and red
            // otherwise.
            if (franchise.IsContractCompleted())
            {
                businessHappinessText.color = DataPlaceholderColors.Instance.brightGreenColor;
                businessHappinessText.text = "Contract Completed!";
            }
            else
            {
                businessHappinessText.color = DataPlaceholderColors.Instance.brightRedColor;
                businessHappinessText.text = "Contract Not Completed!";
            }
        }
        else
        {
            businessLogo.enabled = false;
            sb.Append("Daily Customers: N/A\n");
            sb.Append("Daily Revenue: N/A\n");
            sb.Append("Business Happiness: N/A\n");
        }

        mainText.text = sb.ToString();

        //If any contract panel is open
        if (contractPanelOpen)
        {
            // The list is destroyed and regenerated on every update while the contract panel is
            // open.
            ClearFranchiseContractContainer();
            GenerateFranchiseContractContainers();
        }
    }

    public void HidePanel()
    {
        SelectedContractUI.Instance.ToggleSelectedContract(false);

        base.HidePanel();
    }

    public void OpenContractPanel()
    {
        contractPanelOpen = true;

        ClearFranchiseContractContainer();
        GenerateFranchiseContractContainers();
        // The selected contract view is closed so no old selection shows over the fresh list.
        SelectedContractUI.Instance.ToggleSelectedContract(false);
        franchiseContractPanel.gameObject.SetActive(true);
    }

    public void CloseContractPanel()
    {
        contractPanelOpen = false;

        SelectedContractUI.Instance.ToggleSelectedContract(false);
        franchiseContractPanel.gameObject.SetActive(false);
    }

    public void ReviewContract()
    {
        if (currentRoom != null)
        {
            // Opens the selected contract view on the room's current business with this panel's
            // transform.
            SelectedContractUI.Instance.SetContractPanelValues(currentRoom.CurrentBusiness, null, transform, true);
        }
        else
        {
            SelectedContractUI.Instance.ToggleSelectedContract(false);
        }
    }

    private void GenerateFranchiseContractContainers()
    {
        foreach (BusinessModel b in BusinessController.Instance.GetDictionaryOfAllBusinesses().Values)
        {
            // Only franchises whose contract is not yet accepted become offers.
            if (b as FranchiseModel != null && !(b as FranchiseModel).contract.isAccepted)
            {
                // Offers are further limited to those whose required room type equals this room's
                // type.
                if ((b as FranchiseModel).businessRoomTypeRequired == currentRoom.roomType)
                {
                    AddToContractRoomList(b as FranchiseModel);
                }
            }
        }
    }

    private void ClearFranchiseContractContainer()
    {
        for (int i = 0; i < currentFranchiseContracts.Count; i++)
        {
            // Destroyed Unity objects compare equal to null, so entries already gone are skipped
            // before the list is cleared.
            if (currentFranchiseContracts[i] != null)
            {
                Destroy(currentFranchiseContracts[i].gameObject);
            }
        }

        currentFranchiseContracts.Clear();
    }

    public void AddToContractRoomList(FranchiseModel fm)
    {
        GameObject container = Instantiate(franchiseContractContainerPrefab);
        ContractRoomContainerUI crc = container.GetComponent<ContractRoomContainerUI>();

        crc.SetContractContainerValues(fm);

        container.transform.SetParent(franchiseContractList);

        // SetParent keeps world scale by default, which can change the local scale, so it is reset
        // to one after parenting.
        container.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

        // Offers are tinted at half opacity by franchise type: Shop uses the shop room colour,
        // Cafe, Restaurant and Bar share the food room colour, and Priority uses the priority room
        // colour; any other type keeps the prefab colour.
        if (fm.franchiseType.Equals(CustomEnums.FranchiseType("Shop")))
        {
            container.GetComponent<Image>().color = DataPlaceholderColors.Instance.GetRoomColorByTypeAndOpacity(Enums.RoomType.ShopRoom, 0.5f);
        }
        else if (fm.franchiseType.Equals(CustomEnums.FranchiseType("Cafe")) || fm.franchiseType.Equals(CustomEnums.FranchiseType("Restaurant")) || fm.franchiseType.Equals(CustomEnums.FranchiseType("Bar")) )
        {
            container.GetComponent<Image>().color = DataPlaceholderColors.Instance.GetRoomColorByTypeAndOpacity(Enums.RoomType.FoodRoom, 0.5f);
        }
        else if (fm.franchiseType.Equals(CustomEnums.FranchiseType("Priority")))
        {
            container.GetComponent<Image>().color = DataPlaceholderColors.Instance.GetRoomColorByTypeAndOpacity(Enums.RoomType.PriorityRoom, 0.5f);
        }


        // Recorded so the next clear can destroy it.
        currentFranchiseContracts.Add(crc);
    }

    public override void DeleteRoom()
    {
        if (currentRoom != null)
        {
            // Confirmation is asked only when the room's business is not a franchise; otherwise a
            // message refuses the deletion.
            if (!(currentRoom.CurrentBusiness as FranchiseModel != null)) //CAN'T REMOVE TENANTS THAT HAVE UNFINISHED CONTRACTS OBLIGATIONS
            {
                DialogPanel.Instance.ShowQuestionPanel(DeleteRoomCallback, "Are you sure you want to delete this room?", true);
            }
            else
            {
                GameMessagePanelUI.Instance.ShowTextMiddle("CAN NOT REMOVE ROOM WITH AN ACTIVE CONTRACT", Color.red, true, 1f);
            }
        }
    }

}
