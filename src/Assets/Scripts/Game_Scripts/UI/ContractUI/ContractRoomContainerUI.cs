/*
 * Shows a franchise contract as a small card inside a room view. On hover it checks the current
 * room against the franchise's requirements and passes the result to the hover panel. On click it
 * tells SelectedContractUI whether the contract can be accepted. The click relies on the
 * Validations object stored by the most recent hover, so enter must happen before click.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ContractRoomContainerUI : ContractContainerUI, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler {

    private Text businessName;
    /// <summary>
    /// Written only by ValidateRoom on pointer enter and read again on click.
    /// </summary>
    Validations val;

    public void Awake() {
        // Caches the logo and stars through the base class before looking up the name text.
        base.Awake();

        businessName = transform.Find("NameText").GetComponent<Text>();
    }

    public void OnPointerExit(PointerEventData eventData) {
        HoveredContractUI.Instance.HidePanel();
    }

    public void OnPointerEnter(PointerEventData eventData) {
        ValidateRoom(CurrentBusiness as FranchiseModel, BusinessRoomUI.Instance.currentRoom);
        HoveredContractUI.Instance.LoadPanel(this.transform.position, CurrentBusiness as FranchiseModel, BusinessRoomUI.Instance.currentRoom, val);
    }

    public void OnPointerClick(PointerEventData eventData) {
        // The accept button is enabled only when size, franchise items and counters all pass.
        bool enableButton = val.sizeValid && val.franchiseItemsValid && val.counterValid;

        // The third argument is the card's great-grandparent transform.
        Singleton<SelectedContractUI>.Instance.SetContractPanelValues(CurrentBusiness, this.gameObject, this.transform.parent.parent.parent, enableButton);
    }

    public void SetContractContainerValues(FranchiseModel franchise) {
        CurrentBusiness = franchise;
        businessLogo.sprite = franchise.BusinessLogo;
        businessName.text = franchise.businessName;
        stars.sprite = DataPlaceholderUI.Instance.GetStarsByBusinessClass(franchise.businessClass);
    }

    /// <summary>
    /// Returns early when the business is not a franchise, so val keeps the result of the previous
    /// hover.
    /// </summary>
    private void ValidateRoom(FranchiseModel fm, PlaceableRoom currentRoom) {
        if (fm == null) {
            return;
        }

        val = new Validations();

        // The room area is truncated to an int. For example, a 4.5 × 3 room gives 13.5, which
        // becomes 13.
        val.size = (int)(currentRoom.roomSize.x * currentRoom.roomSize.y);
        val.sizeValid = val.size >= fm.reqSqrMeterArea;

        // Shops count shelves, while cafés, bars and restaurants count cafe fridges. Any other
        // franchise type leaves franchiseItems as the new Validations object holds it.
        if (fm.franchiseType.Equals(CustomEnums.FranchiseType("Shop"))) {
            val.franchiseItems = currentRoom.GetListOfRoomItems<PlaceableItem>(Enums.ItemType.Shelves).Count;
        }
        else if (fm.franchiseType.Equals(CustomEnums.FranchiseType("cafe"))
            || fm.franchiseType.Equals(CustomEnums.FranchiseType("bar"))
            || fm.franchiseType.Equals(CustomEnums.FranchiseType("restaurant"))) {
            val.franchiseItems = currentRoom.GetListOfRoomItems<PlaceableItem>(Enums.ItemType.CafeFridge).Count;
        }

        val.franchiseItemsValid = val.franchiseItems >= fm.reqFranchiseItems;
        val.counters = currentRoom.GetListOfRoomItems<PlaceableItem>(Enums.ItemType.Counters).Count;
        // At least one counter is required for every franchise type.
        val.counterValid = val.counters > 0;
    }
}
