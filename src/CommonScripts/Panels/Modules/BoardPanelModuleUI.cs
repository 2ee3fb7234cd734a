/*
 * Builds and drives the board panel of executive slots. InitializePanel finds one ExecutiveUI
 * child for each executive role by name, collects them in a list, initializes each one and hides
 * the shared pop-up menu. LoadPanel then fills the slots: the CEO slot uses its own setter, and
 * each other slot gets the executive that AirportController returns for the matching employee
 * type. A clicked slot calls DisplayExecutiveSlotMenu to place and show that one shared menu
 * beside it. InitializePanel must run before any other method, because they all use the fields it
 * assigns.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BoardPanelUI : MonoBehaviour
{
    /// <summary>
    /// One pop-up menu shared by every slot; it is moved next to whichever slot was clicked rather
    /// than existing once per slot.
    /// </summary>
    private Transform executiveSlotPanel;
    private Text executiveSlotPanelText;

    /// <summary>
    /// Every slot found in InitializePanel, in lookup order; used here only to run each slot's own
    /// initialization.
    /// </summary>
    private List<ExecutiveUI> executiveSlosts;
    private ExecutiveUI CEO, CFO, CIO, COO, HRDirector, procurementDirector, strategyDirector;

    private List<EmployeeController> allExecutivesReferenceList;

    public void InitializePanel()
    {
        // Find returns null for a missing child, so a renamed child makes this line and the ones
        // after it throw; the menu starts hidden until a slot is clicked.
        this.executiveSlotPanel = this.transform.Find("ExecutiveSlotPanel").transform;
        this.executiveSlotPanelText = this.executiveSlotPanel.GetComponentInChildren<Text>();
        this.executiveSlotPanel.gameObject.SetActive(false);

        this.executiveSlosts = new List<ExecutiveUI>();

        this.CEO = this.transform.Find("CEO").GetComponent<ExecutiveUI>();
        this.executiveSlosts.Add(this.CEO);

        this.CFO = this.transform.Find("CFO").GetComponent<ExecutiveUI>();
        this.executiveSlosts.Add(this.CFO);

        this.CIO = this.transform.Find("CIO").GetComponent<ExecutiveUI>();
        this.executiveSlosts.Add(this.CIO);

        this.COO = this.transform.Find("COO").GetComponent<ExecutiveUI>();
        this.executiveSlosts.Add(this.COO);

        this.HRDirector = this.transform.Find("HRDirector").GetComponent<ExecutiveUI>();
        this.executiveSlosts.Add(this.HRDirector);

        this.procurementDirector = this.transform.Find("ProcurementDirector").GetComponent<ExecutiveUI>();
        this.executiveSlosts.Add(this.procurementDirector);

        this.strategyDirector = this.transform.Find("StrategyDirector").GetComponent<ExecutiveUI>();
        this.executiveSlosts.Add(this.strategyDirector);

        for (int i = 0; i < this.executiveSlosts.Count; i++)
        {
            this.executiveSlosts[i].InitializeExecutiveSlot();
        }
    }

    public void LoadPanel()
    {
        // The CEO slot has a dedicated setter with no employee-type lookup, unlike the six roles
        // below.
        this.CEO.SetExecutiveSlotValueAsCEO();
        this.CFO.SetExecutiveSlotValues(AirportController.Instance.GetExecutiveByType(Enums.EmployeeType.CFO));
        this.COO.SetExecutiveSlotValues(AirportController.Instance.GetExecutiveByType(Enums.EmployeeType.COO));
        this.CIO.SetExecutiveSlotValues(AirportController.Instance.GetExecutiveByType(Enums.EmployeeType.CIO));
        this.HRDirector.SetExecutiveSlotValues(AirportController.Instance.GetExecutiveByType(Enums.EmployeeType.HRDirector));
        this.procurementDirector.SetExecutiveSlotValues(AirportController.Instance.GetExecutiveByType(Enums.EmployeeType.ProcurementDirector));
        this.strategyDirector.SetExecutiveSlotValues(AirportController.Instance.GetExecutiveByType(Enums.EmployeeType.StrategyDirector));
    }

    public void DisplayExecutiveSlotMenu(ExecutiveUI clickedExecutiveSlot, string text)
    {
        // SetAsLastSibling draws the menu above the slots, which share its parent, so their local
        // positions are comparable. The menu goes right by half the slot rect's xMax and up by 65%
        // of its yMax: a slot at (100, 50) with xMax 80 and yMax 40 puts the menu at (140, 76).
        this.executiveSlotPanel.transform.SetAsLastSibling();
        this.executiveSlotPanel.gameObject.SetActive(true);
        this.executiveSlotPanel.transform.localPosition = new Vector2(clickedExecutiveSlot.transform.localPosition.x + (clickedExecutiveSlot.rectTrans.rect.xMax / 2), clickedExecutiveSlot.transform.localPosition.y + (clickedExecutiveSlot.rectTrans.rect.yMax * 0.65f));
        this.executiveSlotPanelText.text = text;
    }

    public void CloseSlotMenu()
    {
        this.executiveSlotPanel.gameObject.SetActive(false);
    }

    public void ActivateExecutiveRecruitmentProcess(Enums.EmployeeType executiveType)
    {
        // Asks CandidateController for three candidates of the given executive type.
        CandidateController.Instance.GenerateCandidate(executiveType, 3);
    }

    public void CancelExecutiveRecruitmenProcess(Enums.EmployeeType executiveSlot)
    {
        // Passes the role to AirportController to reject applications of that type.
        AirportController.Instance.RejectAllApplicationsByType(executiveSlot);
    }
}
