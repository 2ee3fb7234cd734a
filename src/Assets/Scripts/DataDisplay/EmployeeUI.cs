/*
 * Shows an employee's ID card on a panel derived from PersonUI. Awake caches the card's images and
 * text fields by child name, LoadPanel sets the card colors and header text from the employee
 * type, and UpdatePanel fills in the name, dates, IDs and current thought. Both LoadPanel and
 * UpdatePanel read the employee through the EmployeeModel property, which casts the base class's
 * personModel field. Card colors come partly from inspector fields and partly from the shared
 * DataPlaceholderColors singleton.
 */
using static Enums;
using UnityEngine;
using UnityEngine.UI;

public class EmployeeUI : PersonUI
{
    [Space]
    [Header("--- Card Colors ---")]
    public Color regularBackgroundColor;
    public Color contractorBackgroundColor;
    public Color executiveBackgroundColor;
    public Color rampAgentBackgroundColor;

    [Space]
    public Color contractorBorderColor;

    private Image cardTopBackgroundImage;
    private Image cardBackgroundImage;
    private Image cardBottomBackgroundImage;

    private Transform employeeCardText;
    private Text headerValueText;
    private Text employeeNameValueText;
    private Text employeeIDNbrValueText;
    private Text employeeBirthDateValueText;
    private Text employeeTitleValueText;
    private Text employeeHiringDateValueText;
    private Text IDNbrText;

    /// <summary>
    /// The `as` cast gives null when the stored PersonModel is not an EmployeeModel, and
    /// UpdatePanel hides the panel in that case.
    /// </summary>
    private EmployeeModel EmployeeModel => personModel as EmployeeModel;

    private void Awake()
    {
        // The base class's setup runs before this class caches its own child references.
        base.Awake();
        // Lookups use exact child names, so a renamed child makes Find return null and the
        // following GetComponent call throws.
        cardTopBackgroundImage = transform.Find("CardPanel").Find("TopBackground").GetComponent<Image>();
        cardBackgroundImage = transform.Find("CardPanel").Find("CardBackground").GetComponent<Image>();
        cardBottomBackgroundImage = transform.Find("CardPanel").Find("BottomBackground").GetComponent<Image>();
        employeeCardText = transform.Find("EmployeeCardText");
        headerValueText = employeeCardText.Find("HeaderValueText").GetComponent<Text>();
        employeeNameValueText = employeeCardText.Find("EmployeeNameValueText").GetComponent<Text>();
        employeeIDNbrValueText = employeeCardText.Find("EmployeeIDNbrValueText").GetComponent<Text>();
        employeeBirthDateValueText = employeeCardText.Find("EmployeeBirthDateValueText").GetComponent<Text>();
        employeeTitleValueText = employeeCardText.Find("EmployeeTitleValueText").GetComponent<Text>();
        employeeHiringDateValueText = employeeCardText.Find("EmployeeHiringDateValueText").GetComponent<Text>();
        // This is a separate field from employeeIDNbrValueText, and UpdatePanel fills it with
        // referenceID rather than IDNbr.
        IDNbrText = employeeCardText.Find("IDNbrValueText").GetComponent<Text>();
    }

    public override void LoadPanel(PersonModel personModel)
    {
        base.LoadPanel(personModel);
        // The colors depend on employeeType, read from the model cast from personModel.
        SetCardColors();
        if (EmployeeModel.employeeType != EmployeeType.Contractor)
        {
            // For non-contractors, the header shows the player's airport name, cut to at most 25
            // characters by SafeSubstring and upper-cased.
            headerValueText.text = Utils.SafeSubstring(GameDataController.Instance.GetUpdatedPlayerSessionProfileData().playerAirport.airportName, 0, 25).ToUpper();
        }
        else
        {
            // Contractor cards instead name the current contractor business, up to 20 characters,
            // in brackets, or show a cancelled-contract label when no contractor is set.
            if (Singleton<BusinessController>.Instance.CurrentContractor != null)
                headerValueText.text = "TEMPORARY ID [" + Utils.SafeSubstring(Singleton<BusinessController>.Instance.CurrentContractor.businessName, 0, 20).ToUpper() + "]";
            else
                headerValueText.text = "TEMPORARY ID [CONTRACT CANCELLED]";
        }
    }

    public override void UpdatePanel()
    {
        if (EmployeeModel == null)
        {
            HidePanel();
            return;
        }
        thoughtsText.text = EmployeeModel.currentThought.thoughtText;
        // The name parts are joined with single spaces, so an empty middle name leaves two spaces
        // between the first and last names.
        employeeNameValueText.text = EmployeeModel.firstName + " " + EmployeeModel.middleName + " " + EmployeeModel.lastName;
        employeeIDNbrValueText.text = EmployeeModel.IDNbr;
        employeeBirthDateValueText.text = EmployeeModel.birthDate.ToShortDateString();
        employeeTitleValueText.text = EmployeeModel.title;
        // With no hiring date, the text object is deactivated rather than left blank.
        if (EmployeeModel.hiringDate == null)
        {
            employeeHiringDateValueText.gameObject.SetActive(false);
        }
        else
        {
            // Only this branch writes the hiring date text.
            employeeHiringDateValueText.text = EmployeeModel.hiringDate.ToShortDateString();
        }
        IDNbrText.text = EmployeeModel.referenceID;
    }

    private void SetCardColors()
    {
        // Each case paints the top and bottom strips the same color and picks the middle
        // background separately.
        switch (EmployeeModel.employeeType)
        {
            case EmployeeType.Contractor:
                cardTopBackgroundImage.color = contractorBorderColor;
                cardBackgroundImage.color = contractorBackgroundColor;
                cardBottomBackgroundImage.color = contractorBorderColor;
                break;
            case EmployeeType.AirportStaff:
                cardTopBackgroundImage.color = Singleton<DataPlaceholderColors>.Instance.airportStaffColor;
                cardBackgroundImage.color = regularBackgroundColor;
                cardBottomBackgroundImage.color = Singleton<DataPlaceholderColors>.Instance.airportStaffColor;
                break;
            case EmployeeType.Security:
                cardTopBackgroundImage.color = Singleton<DataPlaceholderColors>.Instance.securtyStaffColor;
                cardBackgroundImage.color = regularBackgroundColor;
                cardBottomBackgroundImage.color = Singleton<DataPlaceholderColors>.Instance.securtyStaffColor;
                break;
            case EmployeeType.RampAgent:
                cardTopBackgroundImage.color = Singleton<DataPlaceholderColors>.Instance.rampAgentStaffColor;
                cardBackgroundImage.color = regularBackgroundColor;
                cardBottomBackgroundImage.color = Singleton<DataPlaceholderColors>.Instance.rampAgentStaffColor;
                break;
            // All nine executive roles share one strip color and the executive background color.
            case EmployeeType.CEO:
            case EmployeeType.CFO:
            case EmployeeType.CIO:
            case EmployeeType.COO:
            case EmployeeType.HRDirector:
            case EmployeeType.ProcurementDirector:
            case EmployeeType.StrategyDirector:
            case EmployeeType.CorporateAffairsDirector:
            case EmployeeType.GeneralCounsel:
                cardTopBackgroundImage.color = Singleton<DataPlaceholderColors>.Instance.executiveStaffColor;
                cardBackgroundImage.color = executiveBackgroundColor;
                cardBottomBackgroundImage.color = Singleton<DataPlaceholderColors>.Instance.executiveStaffColor;
                break;
            // Any type not listed above gets the same colors as AirportStaff.
            default:
                cardTopBackgroundImage.color = Singleton<DataPlaceholderColors>.Instance.airportStaffColor;
                cardBackgroundImage.color = regularBackgroundColor;
                cardBottomBackgroundImage.color = Singleton<DataPlaceholderColors>.Instance.airportStaffColor;
                break;
        }
    }
}
