/*
 * Weather drop-down panel. InitializePanel caches the current-weather icon, the texts and the
 * forecast list, then hides the panel. ShowHidePanel animates it in or out, and UpdatePanel fills
 * it from WeatherController. Without a weather station it shows only the connection notice. Each
 * forecast child shows one coming day starting tomorrow and is hidden when no weather day exists
 * for it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary> A drop down panel that displays the current weather and the forecast of the coming days </summary>
public class WeatherPanelUI : TopPanelDropDownUI, IDropDownPanel
{
    #region Fields
    private GameObject connectionStatus;
    private Transform currentWeatherDisplay;
    private Image currentWeatherIcon;
    private Text currentConditionText;
    private Text currentTemperatureText;
    private Text currentWindText;
    private Text currentHumidityText;
    private Text currentPrecipitationText;
    private Transform forecastList;
    #endregion

    #region Startup
    public void InitializePanel()
    {
        base.InitializePanel();

        connectionStatus = transform.Find("ConnectionStatus").gameObject;

        currentWeatherDisplay = transform.Find("CurrentWeatherDisplay");
        currentWeatherIcon = currentWeatherDisplay.Find("WeatherIcon").GetComponent<Image>();
        currentConditionText = currentWeatherDisplay.Find("ConditionText").GetComponent<Text>();
        currentTemperatureText = currentWeatherDisplay.Find("TemperatureText").GetComponent<Text>();
        currentWindText = currentWeatherDisplay.Find("WindText").GetComponent<Text>();
        currentHumidityText = currentWeatherDisplay.Find("HumidityText").GetComponent<Text>();
        currentPrecipitationText = currentWeatherDisplay.Find("PrecipitationText").GetComponent<Text>();

        // Each child of the forecast list displays one coming day: DayText, WeatherIcon and TemperatureText
        forecastList = transform.Find("ForecastList");

        if (currentWeatherIcon == null || currentConditionText == null || currentTemperatureText == null || forecastList == null)
        {
            Debug.Log("Check connections in weather panel");
        }

        // The panel starts hidden; ShowHidePanel activates it before the slide-in.
        gameObject.SetActive(false);
    }
    #endregion

    #region Panel Abstract Methods
    public override void ShowHidePanel(bool status)
    {
        // The object is activated before StartCoroutine because a coroutine cannot start on an
        // inactive GameObject; on hide it stays active while AnimatePanel plays the slide-out.
        if (status && !isDisplayed)
        {
            gameObject.SetActive(true);
            StartCoroutine(AnimatePanel(true, "WeatherPanelSlideIn", "WeatherPanelSlideOut", true));
        }
        else if (!status && isDisplayed)
        {
            StartCoroutine(AnimatePanel(false, "WeatherPanelSlideIn", "WeatherPanelSlideOut", true));
        }
    }

    public override void UpdatePanel()
    {
        // Weather data is only received with a weather station
        bool hasWeatherStation = Singleton<AirportController>.Instance.hasWeatherStation;
        // The connection notice and the weather displays are mutually exclusive, so exactly one of
        // them is visible after each update.
        connectionStatus.SetActive(!hasWeatherStation);
        currentWeatherDisplay.gameObject.SetActive(hasWeatherStation);
        forecastList.gameObject.SetActive(hasWeatherStation);

        if (!hasWeatherStation)
            return;

        WeatherData currentWeather = WeatherController.Instance.GetCurrentWeatherData();
        currentWeatherIcon.sprite = WeatherController.Instance.GetCurrentWeatherIconSprite();
        currentConditionText.text = Utils.ConvertEnumStringToReadableString(currentWeather.weatherCondition.ToString());
        currentTemperatureText.text = currentWeather.TemperatureAsString;
        currentWindText.text = currentWeather.WindSpeedMetricAsString + " / " + currentWeather.WindSpeedKnotsAsString + " " + currentWeather.WindDirectionAsString;
        currentHumidityText.text = currentWeather.HumidityAsString;
        currentPrecipitationText.text = currentWeather.PrecipitationPercentageChanceAsString + " (" + currentWeather.PrecipitationAmountAsString + ")";

        // Day index 0 matches the current weather shown above, so the forecast starts at index 1.
        int nbrOfWeatherDays = WeatherController.Instance.climateData.weatherDays.Count;

        for (int i = 0; i < forecastList.childCount; i++)
        {
            Transform dayContainer = forecastList.GetChild(i);
            int dayIndex = i + 1;

            // With 5 weather days and 7 children, children 0 to 3 show days 1 to 4, and children 4
            // to 6 are hidden because day index 5 and above does not exist.
            if (dayIndex >= nbrOfWeatherDays)
            {
                dayContainer.gameObject.SetActive(false);
                continue;
            }

            // Uses the forecast average for that day, not its actual weather.
            WeatherData forecast = WeatherController.Instance.GetWeatherDayByDayIndex(dayIndex).forecastedAverageWeatherData;
            dayContainer.gameObject.SetActive(true);
            // The weekday of the current game time plus dayIndex days, e.g. "Tuesday" for dayIndex
            // 1 when today is Monday.
            dayContainer.Find("DayText").GetComponent<Text>().text = TimeController.Instance.GetCurrentContinuousTime().AddDays(dayIndex).DayOfWeek.ToString();
            // Passing WeatherDataType.Forecast selects the forecast icon set.
            dayContainer.Find("WeatherIcon").GetComponent<Image>().sprite = WeatherController.Instance.GetWeatherDaysIconSprite(forecast.weatherCondition, Enums.WeatherDataType.Forecast);
            dayContainer.Find("TemperatureText").GetComponent<Text>().text = forecast.TemperatureAsString;
        }
    }
    #endregion
}
