/*
 * Holds current and previous weather plus a per-day list, created empty on construction.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ClimateData
{
    public Weather currentWeather;
    public Weather previousWeather;
    public List<WeatherDay> weatherDays;

    public ClimateData()
    {
        weatherDays = new List<WeatherDay>();
    }
}
