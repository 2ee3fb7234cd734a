/*
 * Staff section of the management window, with three views chosen by header buttons: hired staff,
 * applicants and the board. The staff and applicant views share one scrolling list of employee
 * containers, which GenerateContainers matches to the airport's employees by reusing each
 * employee's container and destroying those no longer listed; the board view hands over to
 * BoardPanelUI. The chosen view is remembered, reopened on LoadPanel and refreshed on UpdatePanel.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class StaffPanelUI : ManagementPanelUI
{
    public static StaffPanelUI Instance;

    [Header("--- Staff Panel UI ---")]
    public GameObject employeeContainerPrefab;
    /// <summary>
    /// Overwritten in InitializePanel by the first BoardPanelUI among the children, inactive ones
    /// included.
    /// </summary>
    public BoardPanelUI boardPanel;

    private Transform employeeDisplay;
    private Transform employeeList;
    private Button staffButton;
    private Button applicantsButton;
    private Button boardButton;
    /// <summary>
    /// The view to reopen; it starts at Staff and changes only through DisplaySpecificPanel.
    /// </summary>
    private Enums.ManagementSpecificPanelType currentSpecificPanelType;

    private List<EmployeeController> displayedEmployees;
    private EmployeeContainerUI tempEmployeeContainerUI;

    public void InitializePanel()
    {
        Instance = this;

        employeeDisplay = transform.Find("EmployeeDisplay");
        employeeList = employeeDisplay.Find("EmployeeViewport").Find("EmployeeList");
        staffButton = transform.Find("HeaderButtons").Find("StaffButton").GetComponent<Button>();
        applicantsButton = transform.Find("HeaderButtons").Find("ApplicantsButton").GetComponent<Button>();
        boardButton = transform.Find("HeaderButtons").Find("BoardButton").GetComponent<Button>();
        boardPanel = GetComponentInChildren<BoardPanelUI>(true);

        staffButton.onClick.AddListener(() => DisplaySpecificPanel(Enums.ManagementSpecificPanelType.Staff, staffButton));
        applicantsButton.onClick.AddListener(() => DisplaySpecificPanel(Enums.ManagementSpecificPanelType.Applicant, applicantsButton));
        boardButton.onClick.AddListener(() => DisplaySpecificPanel(Enums.ManagementSpecificPanelType.Committee, boardButton));

        boardPanel.InitializePanel();
        currentSpecificPanelType = Enums.ManagementSpecificPanelType.Staff;

        gameObject.SetActive(false);
        // Containers already in the list are destroyed so it starts empty; Destroy takes effect at
        // the end of the frame.
        DestroyContainers();
    }

    public void LoadPanel()
    {
        // initialLoadPerformed comes from the base class. The first load always opens Staff; later
        // loads reopen the last view with its own button.
        if (!initialLoadPerformed)
        {
            DisplaySpecificPanel(Enums.ManagementSpecificPanelType.Staff, staffButton);
            initialLoadPerformed = true;
        }
        else
        {
            switch (currentSpecificPanelType)
            {
                case Enums.ManagementSpecificPanelType.Applicant:
                    DisplaySpecificPanel(currentSpecificPanelType, applicantsButton);
                    break;
                case Enums.ManagementSpecificPanelType.Committee:
                    DisplaySpecificPanel(currentSpecificPanelType, boardButton);
                    break;
                default:
                    DisplaySpecificPanel(currentSpecificPanelType, staffButton);
                    break;
            }
        }
    }

    public void UpdatePanel()
    {
        if (currentSpecificPanelType == Enums.ManagementSpecificPanelType.Committee)
            boardPanel.LoadPanel();
        else
            GenerateContainers();
    }

    // Shows the employee's ID card
    public void DisplayEmployee(EmployeeController employee)
    {
        UIController.Instance.employeePanel.LoadPanel(employee.EmployeeModel);
    }

    private void DisplaySpecificPanel(Enums.ManagementSpecificPanelType specificPanelType, Button panelButton)
    {
        currentSpecificPanelType = specificPanelType;
        // The header buttons are recoloured in the Staff panel's colour, with this view's button
        // highlighted.
        ManagementPanelController.Instance.UpdateMainTopPanelButtonsColoring(panelButton, Enums.ManagementPanelType.Staff);

        if (specificPanelType == Enums.ManagementSpecificPanelType.Committee)
        {
            employeeDisplay.gameObject.SetActive(false);
            boardPanel.gameObject.SetActive(true);
            boardPanel.LoadPanel();
        }
        else
        {
            boardPanel.gameObject.SetActive(false);
            employeeDisplay.gameObject.SetActive(true);
            GenerateContainers();
            // Only the list views reset the shared scroll to the top; the board view leaves it as
            // it is.
            ManagementPanelController.Instance.SetScrollRect(employeeList.GetComponent<RectTransform>());
        }
    }

    // Staff lists the hired employees, applicants the candidates who have applied and were never hired (a fired employee is not rehired)
    private void GenerateContainers()
    {
        // A null hiringDate separates a never-hired applicant from someone let go. Either list is
        // ordered by employee type.
        displayedEmployees = Singleton<AirportController>.Instance.GetDictionaryOfPersonType<EmployeeController>().Values
            .Where(employee => currentSpecificPanelType == Enums.ManagementSpecificPanelType.Staff ? employee.EmployeeModel.isHired : !employee.EmployeeModel.isHired && employee.EmployeeModel.hasApplied && employee.EmployeeModel.hiringDate == null)
            .OrderBy(employee => employee.EmployeeModel.employeeType).ToList();

        // Stale containers go first. Destroy is deferred to the end of the frame, so childCount
        // and the indices stay stable in this loop; the lookup below still sees the stale children
        // but matches none of them.
        for (int i = 0; i < employeeList.childCount; i++)
        {
            EmployeeController containerEmployee = employeeList.GetChild(i).GetComponent<EmployeeContainerUI>().employee;

            if (containerEmployee == null || !displayedEmployees.Contains(containerEmployee))
                Destroy(employeeList.GetChild(i).gameObject);
        }

        for (int i = 0; i < displayedEmployees.Count; i++)
        {
            // An employee's existing container is reused and refreshed, and a new one is made
            // otherwise. New containers are appended at the end, so newly listed employees appear
            // after those already shown, whatever the ordering above.
            tempEmployeeContainerUI = GetEmployeeContainerByEmployee(displayedEmployees[i]);

            if (tempEmployeeContainerUI == null)
            {
                GameObject container = Instantiate(employeeContainerPrefab, employeeList);
                container.GetComponent<RectTransform>().localScale = Vector3.one;
                tempEmployeeContainerUI = container.GetComponent<EmployeeContainerUI>();
                tempEmployeeContainerUI.InitializeContainer();
            }

            tempEmployeeContainerUI.SetContainerValues(displayedEmployees[i]);
        }
    }

    private EmployeeContainerUI GetEmployeeContainerByEmployee(EmployeeController employee)
    {
        for (int i = 0; i < employeeList.childCount; i++)
        {
            if (employeeList.GetChild(i).GetComponent<EmployeeContainerUI>().employee == employee)
                return employeeList.GetChild(i).GetComponent<EmployeeContainerUI>();
        }

        return null;
    }

    private void DestroyContainers()
    {
        // Because Destroy is deferred, indexing up to childCount reaches every child.
        for (int i = 0; i < employeeList.childCount; i++)
            Destroy(employeeList.GetChild(i).gameObject);
    }
}
