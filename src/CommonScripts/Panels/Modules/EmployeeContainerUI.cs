/*
 * Shows one employee or applicant as a list entry, filling its photo and texts from the
 * EmployeeController passed to SetContainerValues. Pointer enter and exit switch a highlight color
 * and the hire/fire and locate buttons, and a click opens the employee in StaffPanelUI.
 * EmployeeModel.isHired decides whether the entry shows ID, hiring date, activity and a FIRE
 * label, or an applicant view with a HIRE label. It is checked again on each hover.
 * InitializeContainer must run first to look up the child objects, and SetContainerValues must
 * assign employee before any pointer event or button click reads it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EmployeeContainerUI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    /// <summary>
    /// Assigned by SetContainerValues; the button listeners and pointer handlers read it, so it
    /// must be set before they fire.
    /// </summary>
    public EmployeeController employee;

    private Image containerBackground;
    private PersonPhotoUI personPhotoUI;
    private Text nameText, typeText, salaryClaimText, IDNbrText, hiringDateText, activityText;
    private Image background;
    private Image frame;

    /// <summary>
    /// Captured from the container's Image in InitializeContainer and restored by HideOptions and
    /// SetContainerValues, while the highlight color is assigned in the Inspector.
    /// </summary>
    private Color containerBackgroundColor;
    public Color containerBackgroundHighlightColor;

    private Button locateEmployeeButton;
    private Button setEmploymentButton;

    public void InitializeContainer()
    {
        this.containerBackground = this.transform.GetComponent<Image>();
        // Records the prefab's starting color before anything changes it, so the unhighlighted
        // look can be restored later.
        this.containerBackgroundColor = this.containerBackground.color;
        this.personPhotoUI = this.transform.Find("PersonPhoto").GetComponent<PersonPhotoUI>();
        this.personPhotoUI.InitializePersonPhoto();

        this.nameText = this.transform.Find("NameText").GetComponent<Text>();
        this.typeText = this.transform.Find("TypeText").GetComponent<Text>();
        this.salaryClaimText = this.transform.Find("SalaryClaimText").GetComponent<Text>();
        this.IDNbrText = this.transform.Find("IDNbrText").GetComponent<Text>();
        this.hiringDateText = this.transform.Find("HiringDateText").GetComponent<Text>();
        this.activityText = this.transform.Find("ActivityText").GetComponent<Text>();

        this.background = this.transform.Find("Background").GetComponent<Image>();
        this.background.gameObject.SetActive(false);
        this.frame = this.transform.Find("PersonPhoto").Find("Frame").GetComponent<Image>();

        this.locateEmployeeButton = this.transform.Find("LocateEmployeeButton").GetComponent<Button>();
        // The delegate reads this.employee at click time, so the camera goes to whichever employee
        // is assigned when the button is pressed, with 5 passed as the second argument.
        this.locateEmployeeButton.onClick.AddListener(delegate { CameraController.Instance.LocateObject(this.employee.transform.position, 5); });

        this.setEmploymentButton = this.transform.Find("SetEmploymentButton").GetComponent<Button>();
        this.setEmploymentButton.onClick.AddListener(delegate { this.QuickHireFireEmployee(); });

        // Both buttons stay hidden until the pointer enters the container.
        this.locateEmployeeButton.gameObject.SetActive(false);
        this.setEmploymentButton.gameObject.SetActive(false);
    }

    public void DisplayOptions()
    {
        this.containerBackground.color = this.containerBackgroundHighlightColor;
        this.frame.color = this.containerBackgroundHighlightColor;

        this.personPhotoUI.SetFrameColor(this.containerBackgroundHighlightColor);
        this.setEmploymentButton.gameObject.SetActive(true);

        // Applicants get only the hire button; hired staff also get the locate button, the
        // background and the ID, hiring-date and activity texts.
        if (this.employee.EmployeeModel.isHired == true)
        {
            this.locateEmployeeButton.gameObject.SetActive(true);
            this.background.gameObject.SetActive(true);
            this.IDNbrText.gameObject.SetActive(true);
            this.hiringDateText.gameObject.SetActive(true);
            this.activityText.gameObject.SetActive(true);
        }
        else
        {
            this.locateEmployeeButton.gameObject.SetActive(false);
            this.background.gameObject.SetActive(false);
            this.IDNbrText.gameObject.SetActive(false);
            this.hiringDateText.gameObject.SetActive(false);
            this.activityText.gameObject.SetActive(false);
        }
    }

    public void HideOptions()
    {
        this.containerBackground.color = this.containerBackgroundColor;
        this.frame.color = this.containerBackgroundColor;

        this.personPhotoUI.SetFrameColor(this.containerBackgroundColor);
        // Hides only the buttons; the detail texts stay as DisplayOptions or SetContainerValues
        // left them.
        this.setEmploymentButton.gameObject.SetActive(false);
        this.locateEmployeeButton.gameObject.SetActive(false);
    }

    public void SetContainerValues(EmployeeController employee)
    {
        this.employee = employee;

        this.containerBackground.color = this.containerBackgroundColor;
        this.frame.color = this.containerBackgroundColor;

        this.personPhotoUI.SetPhotoSprites(employee.EmployeeModel.personApperance);

        this.nameText.text = employee.EmployeeModel.fullName;

        // Hired staff show role, hourly salary with one decimal, activity, ID and hiring date; a
        // salary of 18 shows as "Salary: $18.0/h".
        if (employee.EmployeeModel.isHired == true)
        {
            this.typeText.text = Utils.ConvertEnumStringToReadableString(employee.EmployeeModel.employeeType.ToString());
            this.salaryClaimText.text = "Salary: $" + employee.EmployeeModel.salary.ToString("f1") + "/h";
            // The activity comes from the EmployeeModel component on the same object and is turned
            // into readable text by Utils.
            this.activityText.text = "Activity: " + Utils.ConvertEnumStringToReadableString(employee.GetComponent<EmployeeModel>().currentActivity.ToString());
            this.activityText.gameObject.SetActive(true);
            this.IDNbrText.text = "ID: " + employee.EmployeeModel.IDNbr;
            this.IDNbrText.gameObject.SetActive(true);
            this.hiringDateText.text = "Hiring Date: " + employee.EmployeeModel.hiringDate.ToShortDateString();
            this.hiringDateText.gameObject.SetActive(true);
            // The action button's child Text is relabeled so one button fires a hired employee or
            // hires an applicant.
            this.setEmploymentButton.transform.Find("Text").GetComponent<Text>().text = "FIRE";
            this.background.gameObject.SetActive(true);
        }
        else
        {
            // Applicants show the role applied for and their salary claim; the hired-only texts
            // are hidden and emptied so a reused container shows nothing left over from a previous
            // employee.
            this.typeText.text = "Applying as: " + Utils.ConvertEnumStringToReadableString(employee.EmployeeModel.employeeType.ToString());
            this.salaryClaimText.text = "Salary Claim: $" + employee.EmployeeModel.salary.ToString("f1") + "/h";
            this.activityText.gameObject.SetActive(false);
            this.activityText.text = string.Empty;
            this.IDNbrText.gameObject.SetActive(false);
            this.IDNbrText.text = string.Empty;
            this.hiringDateText.gameObject.SetActive(false);
            this.hiringDateText.text = string.Empty;
            this.setEmploymentButton.transform.Find("Text").GetComponent<Text>().text = "HIRE";
            this.background.gameObject.SetActive(false);
        }
    }

    public void LoadEmployee()
    {
        // Drops the highlight before handing the employee to the staff panel's detail view.
        this.HideOptions();
        StaffPanelUI.Instance.DisplayEmployee(this.employee);
    }

    public void QuickHireFireEmployee()
    {
        bool actionSuccessful = false;

        // Hiring can fail, so CandidateController's result decides the outcome, while firing
        // always counts as successful.
        if (this.employee.EmployeeModel.isHired == false)
        {
            actionSuccessful = CandidateController.Instance.HireEmployee(this.employee);
        }
        else
        {
            CandidateController.Instance.FireEmployee(this.employee);
            actionSuccessful = true;
        }

        if (actionSuccessful)
        {
            // On success the entry removes itself from the list by destroying its own GameObject.
            GameObject.Destroy(this.gameObject);
        }
    }

    #region EventHandling

    public void OnPointerEnter(PointerEventData eventData)
    {
        this.DisplayOptions();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        this.HideOptions();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        this.LoadEmployee();
    }

    #endregion
}
