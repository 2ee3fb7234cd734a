/*
 * Staff room panel that adds a dropdown of employee types to RoomUI's display, with one toggle per
 * type deciding whether that type may use the room. Clicking the dropdown syncs its toggles with
 * the room's allowedEmployeeTypes and attaches listeners that write changes back. Clear-all and
 * select-all buttons set every listed type at once. The list of types drops All,
 * CorporateAffairsDirector and GeneralCounsel, and the dropdown options are built in that same
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class StaffRoomUI : RoomUI
{
    #region Variables
    private Dropdown allowedStaffTypesDropdown;
    private Button clearAll;
    private Button selectAll;

    private List<string> tempEnumStrings;
    private List<Enums.EmployeeType> staffTypes;
    #endregion

    #region Init
    /// <summary>
    /// Declared with new rather than override, so a call through a RoomUI reference runs only the
    /// base version.
    /// </summary>
    public new void Initialize()
    {
        base.Initialize();

        allowedStaffTypesDropdown = dataDisplay.Find("AllowedStaffTypesDropdown").GetComponent<Dropdown>();
        clearAll = dataDisplay.Find("Buttons").Find("ClearAllButton").GetComponent<Button>();
        selectAll = dataDisplay.Find("Buttons").Find("SelectAllButton").GetComponent<Button>();

        #region Listeners
        clearAll.onClick.AddListener(() => { ClearAll(); });
        selectAll.onClick.AddListener(() => { SelectAll(); });

        // A PointerClick trigger on the dropdown runs LoadDropdown, which sets up the toggles and
        // listeners of the item list.
        EventTrigger dropdownTrigger = allowedStaffTypesDropdown.gameObject.AddComponent<EventTrigger>();
        EventTrigger.Entry dropdownClickEntry = new EventTrigger.Entry { eventID = EventTriggerType.PointerClick };
        dropdownClickEntry.callback.AddListener((BaseEventData data) => { LoadDropdown(); });
        dropdownTrigger.triggers.Add(dropdownClickEntry);
        #endregion

        tempEnumStrings = new List<string>();
        staffTypes = new List<Enums.EmployeeType>();
        // The order of staffTypes follows the enum declaration. The option strings are built from
        // the same list, so option k matches staffTypes[k].
        staffTypes = ((Enums.EmployeeType[])Enum.GetValues(typeof(Enums.EmployeeType))).Cast<Enums.EmployeeType>().ToList();
        staffTypes.Remove(Enums.EmployeeType.All);
        staffTypes.Remove(Enums.EmployeeType.CorporateAffairsDirector);
        staffTypes.Remove(Enums.EmployeeType.GeneralCounsel);

        for (int i = 0; i < staffTypes.Count; i++)
        {
            tempEnumStrings.Add(Utils.ConvertEnumStringToReadableString(staffTypes[i].ToString()));
        }
        allowedStaffTypesDropdown.AddOptions(tempEnumStrings);
        // The caption is overwritten with a fixed label instead of showing the selected option.
        allowedStaffTypesDropdown.captionText.text = "Allowed Staff Types";
    }
    #endregion

    #region Load / Update / Hide Panel
    public new void LoadDisplay(PlaceableRoom room)
    {
        ObjectPanelUI.Instance.Width = 0f;
      
        base.LoadDisplay(room);
    }
    private void LoadDropdown()
    {
        SetToggles();
        SetToggleListeners();
    }
    public override void UpdatePanel()
    {
        base.UpdatePanel();
    }
    public override void HidePanel()
    {
        allowedStaffTypesDropdown.Hide();
        base.HidePanel();
    }
    #endregion

    #region Space/Worker Management
    private void SetToggles()
    {
        Transform content = allowedStaffTypesDropdown.transform.Find("Dropdown List").Find("Viewport").Find("Content");

        // Child 0 is skipped, so the toggle in child i pairs with staffTypes[i - 1].
        for (int i = 1; i < content.childCount; i++)
        {
            // SetToggles runs before SetToggleListeners in LoadDropdown, so setting isOn here does
            // not call UpdateAllowedTypes through the listeners added in that same call.
            content.GetChild(i).Find("Toggle").GetComponent<Toggle>().isOn = currentRoom.allowedEmployeeTypes.Contains(staffTypes[i - 1]);
        }
    }
    private void SetToggleListeners()
    {
        Transform content = allowedStaffTypesDropdown.transform.Find("Dropdown List").Find("Viewport").Find("Content");

        for (int i = 1; i < content.childCount; i++)
        {
            Toggle toggle = content.GetChild(i).Find("Toggle").GetComponent<Toggle>();

            // Necessary so the indexing doesn't go out of range
            Enums.EmployeeType tempEmployeeType = staffTypes[i - 1];
            // Each lambda captures its own copy of the type. Capturing i instead would read the
            // loop's final value, which is one past the list.
            toggle.onValueChanged.AddListener((bool value) => { UpdateAllowedTypes(tempEmployeeType, value); }); 
        }
    }
    public void UpdateAllowedTypes(Enums.EmployeeType employeeType, bool status)
    {
        currentRoom.AddRemoveEmployeeToAllowanceList(employeeType, status);
    }

    //Turn off all staff types
    public void ClearAll() 
    {
        // The list is rebuilt with the same three exclusions. Toggles already on screen are not
        // refreshed.
        staffTypes = ((Enums.EmployeeType[])Enum.GetValues(typeof(Enums.EmployeeType))).Cast<Enums.EmployeeType>().ToList();
        staffTypes.Remove(Enums.EmployeeType.All);
        staffTypes.Remove(Enums.EmployeeType.CorporateAffairsDirector);
        staffTypes.Remove(Enums.EmployeeType.GeneralCounsel);

        for (int i = 0; i < staffTypes.Count; i++)
        {
           currentRoom.AddRemoveEmployeeToAllowanceList(staffTypes[i], false);
        }
    } 

    //Turn on all staff types
    public void SelectAll() 
    {
        staffTypes = ((Enums.EmployeeType[])Enum.GetValues(typeof(Enums.EmployeeType))).Cast<Enums.EmployeeType>().ToList();
        staffTypes.Remove(Enums.EmployeeType.All);
        staffTypes.Remove(Enums.EmployeeType.CorporateAffairsDirector);
        staffTypes.Remove(Enums.EmployeeType.GeneralCounsel);

        // Each listed type is added to the room's allowance through
        // AddRemoveEmployeeToAllowanceList with true.
        for (int i = 0; i < staffTypes.Count; i++)
        {
            currentRoom.AddRemoveEmployeeToAllowanceList(staffTypes[i], true);
        }
    }
    #endregion
}
