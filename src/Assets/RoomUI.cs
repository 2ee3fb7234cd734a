/*
 * Details panel for a placed room, driven through IObjectPanel. Initialize caches the child Text
 * components. LoadDisplay stores the room, rebuilds the action buttons through ObjectPanelUI and
 * sets the requirements line. UpdatePanel refreshes status, size, value and cleanliness. OpenRoom
 * and CloseRoom change the room and then rebuild buttons and texts, and deletion goes through a
 * confirmation dialog. Subclasses extend it through the virtual members.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoomUI : MonoBehaviour, IObjectPanel
{
    /// <summary>
    /// Assigned by LoadDisplay. Every other method dereferences it, so LoadDisplay must run before
    /// them.
    /// </summary>
    [HideInInspector]
    public PlaceableRoom currentRoom;
    protected Text statusText;
    private Text sizeText;
    private Text valueText;
    protected Text cleanlinessText;
    private Text requirementsText;
    protected Transform dataDisplay;

    #region Initialize
    public void Initialize()
    {
        dataDisplay = transform.Find("DataDisplay").transform;

        statusText = dataDisplay.Find("StatusText").GetComponent<Text>();
        sizeText = dataDisplay.Find("SizeText").GetComponent<Text>();
        valueText = dataDisplay.Find("ValueText").GetComponent<Text>();
        cleanlinessText = dataDisplay.Find("CleanlinessText").GetComponent<Text>();
        requirementsText = dataDisplay.Find("RequirementsText").GetComponent<Text>();
    }
    #endregion

    #region Load / Update / Hide Panel
    /// <summary>
    /// Status, size, value and cleanliness are not set here, so they keep their old contents until
    /// UpdatePanel runs.
    /// </summary>
    public virtual void LoadDisplay(PlaceableRoom room)
    {
        currentRoom = room;
        LoadButtonsAndMessages();
        SetRoomRequirementsText();

        gameObject.SetActive(true);
    }

    /// <summary>
    /// Destroying the previous buttons first stops buttons from piling up when the panel is
    /// reloaded or toggled.
    /// </summary>
    public virtual void LoadButtonsAndMessages()
    {
        // Delete Old Buttons
        ObjectPanelUI.Instance.DestoryAllObjectPanelUIPrefabChildren();

        // Spawn new Buttons
        if (currentRoom.roomType != Enums.RoomType.FoodRoom && currentRoom.roomType != Enums.RoomType.ShopRoom)
        {
            // Food and shop rooms get no open or close button; their status comes from
            // businessReferenceID in UpdatePanel.
            if (currentRoom.isOperated)
            {
                ObjectPanelUI.Instance.SpawnButton("CLOSE ROOM", DataPlaceholderColors.Instance.defaultButtonColorRed, CloseRoom);
            }
            else
            {
                ObjectPanelUI.Instance.SpawnButton("OPEN ROOM", DataPlaceholderColors.Instance.defaultButtonColorGreen, OpenRoom);
            }
        }
        // Every room type gets the delete button.
        ObjectPanelUI.Instance.SpawnButton("DELETE ROOM", DataPlaceholder.Instance.whiteColor, DeleteRoom);
    }

    public virtual void UpdatePanel()
    {
        // The checks run in order: an operated room is always OPEN. A food or shop room with a
        // non-empty businessReferenceID shows STAFF ENROUTE. Everything else shows CLOSED.
        if (currentRoom.isOperated)
        {
            statusText.text = "STATUS: OPEN";
            statusText.color = DataPlaceholderColors.Instance.brightGreenColor;
        }
        else if ((currentRoom.roomType == Enums.RoomType.FoodRoom || currentRoom.roomType == Enums.RoomType.ShopRoom) &&
            !currentRoom.businessReferenceID.Equals(string.Empty))
        {
            statusText.text = "STATUS: STAFF ENROUTE";
            statusText.color = DataPlaceholder.Instance.orangeColor;
        }
        else
        {
            statusText.text = "STATUS: CLOSED";
            statusText.color = DataPlaceholderColors.Instance.brightRedColor;
        }

        // Width times height, formatted with N0. A 4 by 5 room, for example, reads "Room Size: 20
        // M^2".
        sizeText.text = "Room Size: " + (currentRoom.roomSize.x * currentRoom.roomSize.y).ToString("N0") + " M^2";
        // N0 rounds to a whole number with no % sign, so 0.375 shows as "38".
        valueText.text = "Room Value: " + (currentRoom.roomValuePercent * 100f).ToString("N0");
        cleanlinessText.text = "Room Cleanliness: " + (currentRoom.roomCleanlinessPercent * 100).ToString("N0") + "%";

        SetRoomRequirementsText();
    }
    public virtual void HidePanel() { }
    #endregion

    #region Utils
    private void SetRoomRequirementsText()
    {
        // Specific messages exist only for bathrooms and the two baggage claim types; every other
        // unmet case points to the contract.
        if (!currentRoom.RoomRequirementsMet())
        {
            if (currentRoom.roomType == Enums.RoomType.Bathroom)
            {
                requirementsText.text = "Room requires toilet and sink";
            }
            else if (currentRoom.roomType == Enums.RoomType.DomesticBaggageClaimArea ||
                currentRoom.roomType == Enums.RoomType.InternationalBaggageClaimArea)
            {
                requirementsText.text = "Area requires conveyor belts";
            }
            else
            {
                requirementsText.text = "Check contract for requirements";
            }
        }
        else
        {
            requirementsText.text = "Requirements: Fulfilled";
        }
    }
    #endregion

    #region Space/Worker Management
    /// <summary>
    /// Open the room, if closed.
    /// </summary>
    public void OpenRoom()
    {
        // The room is activated only when it is closed and meets its requirements; otherwise a
        // warning is shown. Buttons and texts are refreshed in every case.
        if (!currentRoom.isOperated)
        {
            if (!currentRoom.RoomRequirementsMet())
            {
                GameMessagePanelUI.Instance.ShowTextMiddle("CHECK ROOM REQUIREMENTS", Color.red, true);
            }
            else
            {
                currentRoom.ToggleActivation(true);
            }
        }

        LoadButtonsAndMessages();
        UpdatePanel();
    }

    /// <summary>
    /// Close the room, if open.
    /// </summary>
    public void CloseRoom()
    {
        // Deactivates the room without checking its current state.
        currentRoom.ToggleActivation(false);

        LoadButtonsAndMessages();
        UpdatePanel();
    }

    /// <summary>
    /// Delete the room
    /// </summary>
    public virtual void DeleteRoom()
    {
        // Deletion waits for the dialog and happens in DeleteRoomCallback.
        DialogPanel.Instance.ShowQuestionPanel(new System.Action<bool>(DeleteRoomCallback), "Are you sure you want to delete this room?", true);
    }
    /// <summary>
    /// Protected so that subclasses overriding DeleteRoom can reuse it. Only a true answer deletes
    /// the room and hides the object panel.
    /// </summary>
    protected void DeleteRoomCallback(bool result)
    {
        if (result)
        {
            currentRoom.DeleteRoom();
            ObjectPanelUI.Instance.HidePanel();
        }
    }
    #endregion
}
