/*
 * Drives a plus/minus selector for how many employees are stationed at a job object. Awake wires
 * the two buttons, and LoadHandler must be called before use to supply the object and the job
 * title shown in the label. Each button click changes the object's count directly within the range
 * 1 to its maximum, then rewrites the label.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectPanelNbrOfStationedEmployeesSelectorHandler : MonoBehaviour
{
    private IJobTaskObject currentJobTaskObject;
    private string employeeTitle;

    private Button increaseNbrOfStationedEmployeesButton;
    private Button decreaseNbrOfStationedEmployeesButton;

    private Text nbrOfStationedEmployeesValueText;

    private void Awake()
    {
        increaseNbrOfStationedEmployeesButton = transform.Find("IncreaseNbrOfStationedEmployeesButton").GetComponent<Button>();
        decreaseNbrOfStationedEmployeesButton = transform.Find("DecreaseNbrOfStationedEmployeesButton").GetComponent<Button>();

        increaseNbrOfStationedEmployeesButton.onClick.AddListener(() => IncreaseNbrOfStationedEmployees());
        decreaseNbrOfStationedEmployeesButton.onClick.AddListener(() => DecreaseNbrOfStationedEmployees());

        nbrOfStationedEmployeesValueText = transform.Find("StationedEmployeesAmountDisplay").Find("ValueText").GetComponent<Text>();
    }

    /// <summary>
    /// Must run before any button click, since the click handlers dereference currentJobTaskObject.
    /// </summary>
    public void LoadHandler(IJobTaskObject currentJobTaskObject, string employeeTitle)
    {
        this.currentJobTaskObject = currentJobTaskObject;
        this.employeeTitle = employeeTitle;

        UpdateNbrOfStationedEmployeesText();
    }

    private void UpdateNbrOfStationedEmployeesText()
    {
        // The max check comes first, so when the maximum is 1 the label shows "(max)" rather than
        // "(min)". For example, a title of "Guards" with count 3 of 3 shows "Stationed Guards: 3
        // (max)".
        if (currentJobTaskObject.NbrOfStationedEmployees == currentJobTaskObject.MaxNbrOfStationedEmployeesPossible)
        {
            nbrOfStationedEmployeesValueText.text = "Stationed " + employeeTitle + ": " + currentJobTaskObject.NbrOfStationedEmployees + " (max)";
        }
        else if (currentJobTaskObject.NbrOfStationedEmployees == 1)
        {
            nbrOfStationedEmployeesValueText.text = "Stationed " + employeeTitle + ": 1 (min)";
        }
        else
        {
            nbrOfStationedEmployeesValueText.text = "Stationed " + employeeTitle + ": " + currentJobTaskObject.NbrOfStationedEmployees;
        }
    }

    private void IncreaseNbrOfStationedEmployees()
    {
        // Clicking at the maximum leaves the count unchanged but still refreshes the label.
        if (currentJobTaskObject.NbrOfStationedEmployees < currentJobTaskObject.MaxNbrOfStationedEmployeesPossible)
        {
            currentJobTaskObject.NbrOfStationedEmployees++;
        }

        UpdateNbrOfStationedEmployeesText();
    }

    private void DecreaseNbrOfStationedEmployees()
    {
        // The lower bound is 1, so a stationed object can never be set to zero employees.
        if (currentJobTaskObject.NbrOfStationedEmployees > 1)
        {
            currentJobTaskObject.NbrOfStationedEmployees--;
        }

        UpdateNbrOfStationedEmployeesText();
    }
}
