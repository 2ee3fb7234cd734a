/*
 * Fills the CEO management panel with the player's profile and airport statistics. InitializePanel
 * looks up every Text and Image child by name once and then hides the panel. LoadPanel refreshes
 * the values, loads the map into this panel and marks the player's airport on it. UpdatePanel
 * fetches a fresh profile from GameDataController and live figures from the StatisticsRepository
 * and BuildingController singletons on each call. InitializePanel must run before LoadPanel or
 * UpdatePanel, because both write to the fields it assigns.
 */
using UnityEngine;
using UnityEngine.UI;

public class CEOPanelUI : ManagementPanelUI
{
    [Header("--- CEO Panel UI ---")]
    private Transform CEOInformationDisplayTransform;
    private Transform airportInformationDisplayTransform;

    private Text fullNameValueText;
    private Text ageValueText;
    private Text nationalityValueText;
    private Text homeCityValueText;
    private Text boardApprovalValueText;

    private Text currentSalaryValueText;
    private Text totalSalaryEarnedValueText;
    private Text peopleCurrentlyManagingValueText;

    private Text airportNameValueText;
    private Text closestCityValueText;
    private Text countryValueText;
    private Text continentValueText;
    private Text overallAirportApprovalValueText;
    private Text totalRunwaysValueText;
    private Text totalAirportWorthValueText;
    private Text totalCompanyNetWorthValueText;

    private Image airportLogo;

    /// <summary>
    /// Profile from the most recent UpdatePanel call, overwritten on every update.
    /// </summary>
    private PlayerSessionProfileData playerSessionProfileData;
    /// <summary>
    /// Transform.Find returns null for a missing child name, so each named child must exist under
    /// the expected parent or the GetComponent call on that line throws.
    /// </summary>
    public void InitializePanel()
    {
        CEOInformationDisplayTransform = transform.Find("CEOInformationDisplay").transform;
        airportInformationDisplayTransform = transform.Find("AirportInformationDisplay").transform;

        fullNameValueText = CEOInformationDisplayTransform.Find("FullNameValueText").GetComponent<Text>();
        ageValueText = CEOInformationDisplayTransform.Find("AgeValueText").GetComponent<Text>();
        nationalityValueText = CEOInformationDisplayTransform.Find("NationalityValueText").GetComponent<Text>();
        homeCityValueText = CEOInformationDisplayTransform.Find("HomeCityValueText").GetComponent<Text>();
        boardApprovalValueText = CEOInformationDisplayTransform.Find("BoardApprovalValueText").GetComponent<Text>();

        currentSalaryValueText = CEOInformationDisplayTransform.Find("CurrentSalaryValueText").GetComponent<Text>();
        totalSalaryEarnedValueText = CEOInformationDisplayTransform.Find("TotalSalaryEarnedValueText").GetComponent<Text>();
        peopleCurrentlyManagingValueText = CEOInformationDisplayTransform.Find("PeopleCurrentlyManagingValueText").GetComponent<Text>();

        airportNameValueText = airportInformationDisplayTransform.Find("AirportNameValueText").GetComponent<Text>();
        closestCityValueText = airportInformationDisplayTransform.Find("ClosestCityValueText").GetComponent<Text>();
        countryValueText = airportInformationDisplayTransform.Find("CountryValueText").GetComponent<Text>();
        continentValueText = airportInformationDisplayTransform.Find("ContinentValueText").GetComponent<Text>();
        overallAirportApprovalValueText = airportInformationDisplayTransform.Find("OverallAirportApprovalValueText").GetComponent<Text>();
        totalRunwaysValueText = airportInformationDisplayTransform.Find("TotalRunwaysValueText").GetComponent<Text>();
        totalAirportWorthValueText = airportInformationDisplayTransform.Find("TotalAirportWorthValueText").GetComponent<Text>();
        totalCompanyNetWorthValueText = airportInformationDisplayTransform.Find("TotalCompanyNetWorthValueText").GetComponent<Text>();

        // The logo sits directly under the panel root, not under either of the two display groups.
        airportLogo = transform.Find("AirportLogo").GetComponent<Image>();

        // Ends hidden, so the panel stays invisible until something else activates it.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Text values are filled first, then the map is loaded into this panel's transform. The
    /// profile is fetched again here rather than reusing the cached field.
    /// </summary>
    public void LoadPanel()
    {
        UpdatePanel();

        MapController.Instance.LoadMap(Enums.MapDisplayType.CEOPanel, transform);
        MapController.Instance.DisplayPlayerAirportLocation(GameDataController.Instance.GetUpdatedPlayerSessionProfileData().playerAirport);
    }

    public void UpdatePanel()
    {
        playerSessionProfileData = GameDataController.Instance.GetUpdatedPlayerSessionProfileData();

        fullNameValueText.text = playerSessionProfileData.PlayerFullName;
        ageValueText.text = playerSessionProfileData.playerAge.ToString();
        nationalityValueText.text = playerSessionProfileData.playerAirport.city.country.countryName;
        homeCityValueText.text = playerSessionProfileData.playerAirport.city.cityName;
        // "N0" gives no decimals and rounds, so an approval of 72.6 shows as "73%".
        boardApprovalValueText.text = Singleton<StatisticsRepository>.Instance.boardApprovalRating.ToString("N0") + "%";

        // Salary values are joined to "$" with their default string form, so they get no thousands
        // separators.
        currentSalaryValueText.text = "$" + Singleton<StatisticsRepository>.Instance.playerSalary;
        totalSalaryEarnedValueText.text = "$" + Singleton<StatisticsRepository>.Instance.totalPlayerSalaryEarned;
        peopleCurrentlyManagingValueText.text = Singleton<StatisticsRepository>.Instance.nbrOfCurrentTotalEmployees.ToString();

        airportNameValueText.text = playerSessionProfileData.playerAirport.airportName;
        closestCityValueText.text = playerSessionProfileData.playerAirport.city.cityName;
        countryValueText.text = playerSessionProfileData.playerAirport.city.country.countryName;
        continentValueText.text = playerSessionProfileData.playerAirport.city.country.continent.continentName;
        overallAirportApprovalValueText.text = Singleton<StatisticsRepository>.Instance.AirportApprovalRating.ToString("N0") + "%";
        // Counts the structures of type Runway returned by BuildingController.
        totalRunwaysValueText.text = Singleton<BuildingController>.Instance.GetListOfSpecificStructureType(Enums.StructureType.Runway).Count.ToString();
        totalAirportWorthValueText.text = "$" + Singleton<BuildingController>.Instance.GetTotalAirportWorth();
        // Net worth is airport worth plus that worth scaled by board approval as a percentage. A
        // worth of 1,000,000 at 50 approval gives 1,000,000 + 500,000 = 1,500,000. Dividing by
        // 100f keeps the division in floating point.
        totalCompanyNetWorthValueText.text = "$" + (Singleton<BuildingController>.Instance.GetTotalAirportWorth() + Singleton<BuildingController>.Instance.GetTotalAirportWorth() * (Singleton<StatisticsRepository>.Instance.boardApprovalRating / 100f));

        // playerAirportLogoIndex must be a valid index into airportLogos.
        airportLogo.sprite = Singleton<DataPlaceholder>.Instance.airportLogos[playerSessionProfileData.playerAirportLogoIndex];
    }
}
