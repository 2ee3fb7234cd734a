/*
 * One slot on the board panel. The slot object's name gives the executive type, and the slot shows
 * the player's name for the CEO, a hired executive's name, "Recruiting..." or "Vacant". Clicking
 * opens the board's slot menu with a message; on an empty slot the click first starts or cancels
 * recruitment for that type and then reloads the board. Moving the pointer away closes the menu.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ExecutiveUI : MonoBehaviour, IPointerClickHandler, IPointerExitHandler
{
    public RectTransform rectTrans;

    private BoardPanelUI boardPanel;
    private Enums.EmployeeType executiveType;
    private EmployeeController executive;
    private Text nameText;
    private Text titleText;

    // The slot's object is named after the executive type it holds (e.g. "CFO")
    public void InitializeExecutiveSlot()
    {
        rectTrans = GetComponent<RectTransform>();
        boardPanel = gameObject.GetComponentInParent<BoardPanelUI>(true);
        // Enum.Parse throws when the object name is not an EmployeeType member, so the slot object
        // must be spelled exactly like the type.
        executiveType = (Enums.EmployeeType)Enum.Parse(typeof(Enums.EmployeeType), gameObject.name);
        nameText = transform.Find("NameText").GetComponent<Text>();
        titleText = transform.Find("TitleText").GetComponent<Text>();
        titleText.text = Utils.ConvertEnumStringToReadableString(executiveType.ToString());
    }

    public void SetExecutiveSlotValueAsCEO()
    {
        executive = null;
        nameText.text = GameDataController.Instance.GetUpdatedPlayerSessionProfileData().PlayerFullName;
    }

    public void SetExecutiveSlotValues(EmployeeController executive)
    {
        this.executive = executive;

        // A hired executive comes first; otherwise any unhired employee of this type counts as an
        // ongoing recruitment.
        if (executive != null)
            nameText.text = executive.EmployeeModel.fullName;
        else if (IsRecruiting())
            nameText.text = "Recruiting...";
        else
            nameText.text = "Vacant";
    }

    private bool IsRecruiting()
    {
        // Recruiting means the airport holds at least one employee of this slot's type who is not
        // hired.
        return Singleton<AirportController>.Instance.GetDictionaryOfPersonType<EmployeeController>().Values
            .Any(employee => employee.EmployeeModel.employeeType == executiveType && !employee.EmployeeModel.isHired);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        string title = titleText.text;

        // CEO is checked first because its executive field is set to null, which would otherwise
        // fall into the recruitment branches.
        if (executiveType == Enums.EmployeeType.CEO)
        {
            boardPanel.DisplayExecutiveSlotMenu(this, "You are the CEO of this airport.");
        }
        else if (executive != null)
        {
            boardPanel.DisplayExecutiveSlotMenu(this, executive.EmployeeModel.fullName + " is your " + title + ".");
        }
        else if (IsRecruiting())
        {
            boardPanel.CancelExecutiveRecruitmenProcess(executiveType);
            boardPanel.DisplayExecutiveSlotMenu(this, "The recruitment of a " + title + " has been cancelled.");
            boardPanel.LoadPanel();
        }
        else
        {
            boardPanel.ActivateExecutiveRecruitmentProcess(executiveType);
            boardPanel.DisplayExecutiveSlotMenu(this, "The recruitment of a " + title + " has started. Candidates will appear among your applicants.");
            boardPanel.LoadPanel();
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        boardPanel.CloseSlotMenu();
    }
}
