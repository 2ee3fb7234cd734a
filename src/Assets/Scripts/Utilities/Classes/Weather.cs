/*
 * Pairs actual and forecast weather data for one period with its start time, duration and
 * completion time. The time values are mirrored into string fields through Utils. The conversion
 * is not automatic: call SetDateTimeForSerializer before saving and SetDateTimeFromSerializer
 * after loading, or the two forms drift apart.
 */
using System;
using UnityEngine;

[Serializable]
public class Weather
{
    public WeatherData actualWeatherData;
    public WeatherData forecastedWeatherData;

    public DateTime startTime;
    public string startTimeDateTimeString;
    public TimeSpan duration;
    public string durationTimeSpanString;
    public DateTime completionTime;
    public string completionTimeDateTimeString;

    /// <summary>
    /// Both data objects exist from construction, so callers can write into them without null
    /// checks.
    /// </summary>
    public Weather()
    {
        actualWeatherData = new WeatherData();
        forecastedWeatherData = new WeatherData();
    }

    public virtual void SetDateTimeForSerializer()
    {
        startTimeDateTimeString = Utils.GetStringFromDateTime(startTime);
        completionTimeDateTimeString = Utils.GetStringFromDateTime(completionTime);
        durationTimeSpanString = Utils.GetStringFromTimeSpan(duration);
    }

    public virtual void SetDateTimeFromSerializer()
    {
        startTime = Utils.GetDateTimeFromString(startTimeDateTimeString);
        completionTime = Utils.GetDateTimeFromString(completionTimeDateTimeString);
        duration = Utils.GetTimeSpanFromString(durationTimeSpanString);
    }
}
