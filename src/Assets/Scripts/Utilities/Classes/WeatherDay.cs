/*
 * Groups a day's weather entries with actual and forecast averages, which the constructor leaves
 * null.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class WeatherDay
{
    public List<Weather> weatherList;
    public WeatherData actualAverageWeatherData;
    public WeatherData forecastedAverageWeatherData;

    public WeatherDay(List<Weather> weatherList)
    {
        this.weatherList = weatherList;
    }
}
