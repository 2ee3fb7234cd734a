/*
 * Holds one set of weather readings in metric units and turns them into display strings.
 * Temperature and precipitation strings follow the game's unit setting, while humidity, wind and
 * chance strings do not depend on it.
 */
using System;
using UnityEngine;

[Serializable]
public class WeatherData
{
    public float temperatureCelcius;
    public float humidity;
    public float windDirection;
    public float windSpeedMetric;

    public float precipitationAmountMetric;
    public float precipitationPercentageChance;
    public bool willReleasePrecipitation;

    public Enums.WeatherCondition weatherCondition;


    /// <summary>
    /// Converts Celsius to Fahrenheit, e.g. 20 °C gives 20 * 1.8 + 32 = 68.
    /// </summary>
    public float TemperatureFarenheit{ get { return temperatureCelcius * 1.8F + 32; } }
    public string TemperatureAsString {
        get {
            // The unit system is read from GameController's settings on every call, so the game
            // controller must already exist; e.g. 21.5 °C shows as "21.5 °C" in metric and "70.7
            // °F" otherwise.
            if(Singleton<GameController>.Instance.gameSettings.unitSystem == Enums.UnitSystem.Metric) {
                return (temperatureCelcius).ToString("F1") + " °C";
            }else {
                return (TemperatureFarenheit).ToString("F1") + " °F";
            }
        }
    }

    public string CurrentTemperatureFormat {
        get {
            if (Singleton<GameController>.Instance.gameSettings.unitSystem == Enums.UnitSystem.Metric){
                return " °C";
            }else {
                return " °F";
            }
        }
    }
    /// <summary>
    /// Humidity is printed as stored, so 65 gives "65%", unlike the chance below.
    /// </summary>
    public string HumidityAsString { get { return humidity.ToString("F0") + "%"; } }
    public string WindDirectionAsString { get { return windDirection.ToString("F0") + "°"; } }
    public string WindSpeedMetricAsString { get { return windSpeedMetric.ToString("F0") + " m/s"; } }
    /// <summary>
    /// Converts metres per second to knots, e.g. 10 m/s gives 19.44 knots, shown as "19 kts".
    /// </summary>
    public float WindSpeedKnots { get { return windSpeedMetric * 1.9438444F; } }
    public string WindSpeedKnotsAsString { get { return WindSpeedKnots.ToString("F0") + " kts"; } }
    /// <summary>
    /// Converts millimetres to inches, e.g. 25.4 mm gives about 1.0 inch.
    /// </summary>
    public float PrecipitationAmountInches { get { return precipitationAmountMetric * 0.03937F; } }
    public string PrecipitationAmountAsString { get {
            if (Singleton<GameController>.Instance.gameSettings.unitSystem == Enums.UnitSystem.Metric) {
                return precipitationAmountMetric.ToString("F1") + " mm";
            } else {
                return PrecipitationAmountInches.ToString("F1") + " ''";
            }
        }
    }
    /// <summary>
    /// The chance is stored as a fraction, so 0.35 gives "35%".
    /// </summary>
    public string PrecipitationPercentageChanceAsString { get { return (precipitationPercentageChance * 100).ToString("F0") + "%"; } }
}
