/*
 * Generates and plays out a simulated weather timeline. climateData holds a list of days, each a
 * list of back-to-back Weather slots, and the first slot of the first day is the weather in
 * effect. InitializeWeather removes expired slots, fills a 14-day horizon if nothing is left,
 * activates the first slot and starts a polling coroutine that advances to the next slot once the
 * current one's completion time has passed. Each new slot drifts by bounded random steps from the
 * one before it, and its condition comes from a decision tree over temperature, wind,
 * precipitation, season and time of day. Activating a slot eases the WeatherMaker wind zone toward
 * new values, may switch the precipitation effect, and may post a notification.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DigitalRuby.WeatherMaker;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Weather Manager
/// </summary>
public class WeatherController : MonoBehaviour
{
    #region Global Variables
    /// <summary>
    /// Static handle assigned in Awake; with several controllers in a scene, the last one to run
    /// Awake is the one stored here.
    /// </summary>
    public static WeatherController Instance;
    /// <summary>
    /// Holds the timeline (weatherDays) plus currentWeather and previousWeather. Awake replaces it
    /// with a fresh ClimateData, so any loaded data has to be assigned after Awake and before
    /// InitializeWeather.
    /// </summary>
    public ClimateData climateData;
    /// <summary>
    /// When false, slots still cycle, wind still eases and notifications still go out, but the
    /// falling-particle effects are never switched.
    /// </summary>
    public bool simulateWeather;

    /// <summary>
    /// Gate read by UpdateWeather before it advances a slot; set true in Awake and set true again
    /// when ManualWeatherChange forces Clear.
    /// </summary>
    private bool cycleWeather;

    private Transform weatherSystemTransform;
    private WeatherMakerScript weatherSystemController;
    public WeatherMakerConfigurationScript weatherSystemConfigurator;
    /// <summary>
    /// Filled in Awake in the order rain, snow, hail, sleet; ScaleWeatherSystemsToGameWorld walks
    /// it to find the particle children to resize.
    /// </summary>
    private List<WeatherMakerFallingParticleScript2D> weatherSystems;
    private WeatherMakerFallingParticleScript2D rain;
    private WeatherMakerFallingParticleScript2D snow;
    private WeatherMakerFallingParticleScript2D hail;
    private WeatherMakerFallingParticleScript2D sleet;
    private WeatherMakerWindScript wind;
    private WeatherMakerFullScreenFogScript fog;

    /// <summary>
    /// Pool sampled for precipitationPercentageChance when the amount is above 2.5. It holds six
    /// zeros, seven 0.25 values and one each of 0.5, 0.75 and 1, so most draws are 0.25 or less,
    /// and only 0.5, 0.75 or 1 make a slot precipitate.
    /// </summary>
    private readonly float[] probabilityArray = { 0, 0, 0, 0, 0, 0, 0.25f, 0.25f, 0.25f, 0.25f, 0.25f, 0.25f, 0.25f, 0.5f, 0.75f, 1 };

    private DateTime tempDateTime;
    private Enums.DayState tempDayState;

    private ParticleSystem currentPercitipationParticleSystem;
    #endregion

    #region Initialization

    /// <summary>
    /// Caches the WeatherMaker components by child name. A "WeatherSystem" child must exist, with
    /// "Rain", "Snow", "Hail", "Sleet", "Wind" and "Fog" children; if one is missing, Find returns
    /// null and the next member access throws NullReferenceException.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        // Starts from an empty ClimateData; a loaded one only takes effect if it replaces this
        // before InitializeWeather runs.
        climateData = new ClimateData();
        cycleWeather = true;

        // The four precipitation systems, the wind and the fog are all looked up under this one
        // transform.
        weatherSystemTransform = transform.Find("WeatherSystem").transform;
        weatherSystemController = weatherSystemTransform.GetComponent<WeatherMakerScript>();
        weatherSystemConfigurator = weatherSystemTransform.GetComponent<WeatherMakerConfigurationScript>();
        weatherSystems = new List<WeatherMakerFallingParticleScript2D>();
        rain = weatherSystemTransform.Find("Rain").GetComponent<WeatherMakerFallingParticleScript2D>();
        snow = weatherSystemTransform.Find("Snow").GetComponent<WeatherMakerFallingParticleScript2D>();
        hail = weatherSystemTransform.Find("Hail").GetComponent<WeatherMakerFallingParticleScript2D>();
        sleet = weatherSystemTransform.Find("Sleet").GetComponent<WeatherMakerFallingParticleScript2D>();
        weatherSystems.Add(rain);
        weatherSystems.Add(snow);
        weatherSystems.Add(hail);
        weatherSystems.Add(sleet);
        wind = weatherSystemTransform.Find("Wind").GetComponent<WeatherMakerWindScript>();
        fog = weatherSystemTransform.Find("Fog").GetComponent<WeatherMakerFullScreenFogScript>();
    }

    /// <summary>
    /// Entry point once the world and time controllers exist; it reads
    /// GridController.Instance.WorldSize and the current game time. The order of steps matters:
    /// expired slots are removed before the emptiness check. A save whose slots all lie in the past
    /// is therefore treated like a new game and gets 14 fresh days.
    /// </summary>
    public void InitializeWeather()
    {
        ScaleWeatherSystemsToGameWorld();
        CleanWeatherData();

        // Emptiness check on the timeline after cleaning; either branch leaves a first slot
        // active.
        if (climateData.weatherDays.Count == 0)
        {
            GenerateWeatherDays(14);
            // Passing false makes the first generated slot current and activates it without
            // discarding it.
            CycleWeather(false);
        }
        else
        {
            // A loaded timeline resumes on its first unexpired slot. This path activates that slot
            // directly and leaves climateData.currentWeather as it was loaded.
            ActivateWeather(climateData.weatherDays.First().weatherList.First().actualWeatherData);
        }

        // Starts the polling loop; each call to InitializeWeather starts one more loop.
        StartCoroutine(UpdateWeather());
    }

    /// <summary>
    /// Resizes every particle child of the four precipitation systems so it covers the world plus a
    /// 25% margin, and centres it on that enlarged area. Example: a WorldSize of 100 x 80 gives a
    /// scale of 125 x 100 and a position of (62.5, 50), and each child keeps its own z.
    /// </summary>
    private void ScaleWeatherSystemsToGameWorld()
    {
        List<Transform> tempPrecipitationSystems = new List<Transform>();

        for (int i = 0; i < weatherSystems.Count; i++)
        {
            for (int j = 0; j < weatherSystems[i].transform.childCount; j++)
            {
                tempPrecipitationSystems.Add(weatherSystems[i].transform.GetChild(j));
            }
        }

        // Enlarged area is 1.25 times the world size on each axis.
        Vector2 tempActualSize = new Vector2(GridController.Instance.WorldSize.x * 1.25f, GridController.Instance.WorldSize.y * 1.25f);
        // Half of the enlarged size is the centre of a rectangle whose corner sits at the origin.
        Vector3 tempScalar = new Vector3((tempActualSize.x / 2), (tempActualSize.y / 2), 0);

        for (int i = 0; i < tempPrecipitationSystems.Count; i++)
        {
            // Only x and y move; z is read back from the child so its depth is preserved.
            tempPrecipitationSystems[i].position = new Vector3(tempScalar.x, tempScalar.y, tempPrecipitationSystems[i].transform.position.z);
            // A Vector2 converts implicitly to a Vector3 with z = 0, so the z scale is set to zero
            // here.
            tempPrecipitationSystems[i].localScale = tempActualSize;
        }
    }

    #endregion

    #region Update Weather
    /// <summary>
    /// Polls every Utils.fiveSecondWait instead of every frame. When the first slot's
    /// completionTime lies behind the current continuous game time and cycling is enabled, it
    /// advances exactly one slot. If several slots are overdue, one is used up per poll. The loop
    /// has no exit and runs for as long as the coroutine does.
    /// </summary>
    private IEnumerator UpdateWeather()
    {
        while (true)
        {
            // Negative once the slot has ended; for example, completion at 14:00 and a current
            // time of 14:03 gives -3 minutes. First() throws InvalidOperationException if there
            // are no days or the first day has no slots.
            TimeSpan timeRemaining = climateData.weatherDays.First().weatherList.First().completionTime - TimeController.Instance.GetCurrentContinuousTime();

            // Strictly below zero, so a slot that ends exactly now is kept until the next poll.
            if (timeRemaining.TotalMinutes < 0 && cycleWeather)
            {
                CycleWeather(true);
            }

            yield return Utils.fiveSecondWait;
        }
    }

    /// <summary>
    /// Advances the timeline. With shouldRemoveFirst set, the ended slot is dropped and the old
    /// current weather is saved as previousWeather. If that empties the first day, the day is
    /// removed and one new day is appended, so the number of days stays the same. The new first
    /// slot then becomes current and is activated.
    /// </summary>
    private void CycleWeather(bool shouldRemoveFirst)
    {
        if (shouldRemoveFirst)
        {
            // Saved before the slot is removed, so previousWeather always refers to the weather
            // that was just replaced.
            climateData.previousWeather = climateData.currentWeather;
            // Removes the ended slot by reference from the first day's list.
            climateData.weatherDays.First().weatherList.Remove(climateData.weatherDays.First().weatherList.First());
        }

        // Days that have run out of slots are replaced here, so the first day always has a slot to
        // read below.
        if (climateData.weatherDays.First().weatherList.Count <= 0)
        {
            climateData.weatherDays.Remove(climateData.weatherDays.First());
            // The new day chains from the last slot of the last stored day, so its first slot
            // starts exactly where the horizon ended.
            GenerateWeatherDays(1);
        }

        // The new current slot is the front of the timeline after any removals.
        climateData.currentWeather = climateData.weatherDays.First().weatherList.First();

        ActivateWeather(climateData.currentWeather.actualWeatherData);
    }

    #endregion

    #region Weather Generation

    /// <summary>
    /// Applies a slot by starting the two wind-easing coroutines and, only if simulateWeather is
    /// set, switching precipitation. It always offers a notification; for mild conditions the send
    /// itself is left to chance.
    /// </summary>
    private void ActivateWeather(WeatherData weather)
    {
        // Each activation starts fresh easing coroutines from the wind zone's present values.
        StartCoroutine(ChangeWindDirection(weather.windDirection));
        StartCoroutine(ChangeWindSpeed(weather.windSpeedMetric));

        if (simulateWeather)
        {
            SimulateWeather(weather);
        }

        // Always passes false for forecast, so activation messages use the "WEATHER" prefix.
        SendWeatherNotification(weather, false);
    }

    /// <summary>
    /// Appends days one after another; each new day chains from the one appended before it.
    /// </summary>
    private void GenerateWeatherDays(int nbrOfDays)
    {
        for (int i = 0; i < nbrOfDays; i++)
        {
            climateData.weatherDays.Add(GenerateWeatherDay());
        }
    }

    /// <summary>
    /// Builds one day of consecutive slots whose durations add up to exactly 24 hours. Each slot
    /// starts from a previous slot: the last one in this day, otherwise the last slot of the last
    /// stored day, otherwise (empty timeline) a seed from the player's airport at the current time.
    /// Values then drift by bounded random steps, a precipitation chance and a condition are
    /// derived, and the finished day gets its averages.
    /// </summary>
    private WeatherDay GenerateWeatherDay()
    {
        List<Weather> weatherList = new List<Weather>();
        TimeSpan lengthOfDay = new TimeSpan(24, 0, 0);
        Weather tempWeatherDataPast;

        // Runs until the 24-hour budget is used up; each pass takes one slot's duration off it.
        while (lengthOfDay.TotalSeconds > 0)
        {
            Weather tempWeather = new Weather();

            // Inside the day, the newest slot of this list is the predecessor.
            if (weatherList.Count > 0)
            {
                tempWeatherDataPast = weatherList[weatherList.Count - 1];
            }
            else
            {
                // For the first slot of a new day, the predecessor is the final slot of the stored
                // timeline.
                if (climateData.weatherDays.Count > 0)
                {
                    // Needs the last stored day to have at least one slot; an empty weatherList
                    // gives index -1 here and throws ArgumentOutOfRangeException.
                    tempWeatherDataPast = climateData.weatherDays[climateData.weatherDays.Count - 1].weatherList[climateData.weatherDays[climateData.weatherDays.Count - 1].weatherList.Count - 1];
                }
                else
                {
                    // Null selects the seed path below.
                    tempWeatherDataPast = null;
                }
            }

            // Drift path: every value is the predecessor's value plus a bounded random step.
            if (tempWeatherDataPast != null)
            {
                // Chaining on completionTime leaves no gaps between slots, within a day or across
                // days.
                tempWeather.startTime = tempWeatherDataPast.completionTime;
                // Temperature drifts according to the day state at the new slot's start time.
                tempWeather.actualWeatherData.temperatureCelcius = GenerateTemperature(tempWeatherDataPast.actualWeatherData.temperatureCelcius, TimeController.Instance.GetTimeSpanFromDateTime(tempWeather.startTime));
                // Direction moves by up to 50 degrees either way; for example, 340 + 30 = 370
                // falls outside 0–359 and triggers the redraw below.
                tempWeather.actualWeatherData.windDirection = tempWeatherDataPast.actualWeatherData.windDirection + Utils.RandomRangeI(-50, 50);

                if (tempWeather.actualWeatherData.windDirection < 0 || tempWeather.actualWeatherData.windDirection > 359)
                {
                    // The redraw adds a value from 0 to 359 to the previous direction instead of
                    // using the stepped value.
                    tempWeather.actualWeatherData.windDirection = tempWeatherDataPast.actualWeatherData.windDirection + Utils.RandomRangeI(0, 359);
                }

                // Speed steps by up to 5 either way.
                tempWeather.actualWeatherData.windSpeedMetric = tempWeatherDataPast.actualWeatherData.windSpeedMetric + Utils.RandomRangeF(-5, 5);

                // Speed floors at 0. Above 50 it is reset into the range 40–45; for example, 48 +
                // 4 = 52 becomes 50 plus a value from -10 to -5.
                if (tempWeather.actualWeatherData.windSpeedMetric < 0)
                {
                    tempWeather.actualWeatherData.windSpeedMetric = 0;
                }

                else if (tempWeather.actualWeatherData.windSpeedMetric > 50)
                {
                    tempWeather.actualWeatherData.windSpeedMetric = 50 + Utils.RandomRangeF(-10f, -5f);
                }

                // Amount steps between -15 and +5, so on average it falls from slot to slot.
                tempWeather.actualWeatherData.precipitationAmountMetric = tempWeatherDataPast.actualWeatherData.precipitationAmountMetric + Utils.RandomRangeF(-15f, 5f);

                if (tempWeather.actualWeatherData.precipitationAmountMetric < 0)
                {
                    tempWeather.actualWeatherData.precipitationAmountMetric = 0;
                }

                else if (tempWeather.actualWeatherData.precipitationAmountMetric > 200)
                {
                    // Amount floors at 0. Above 200 it is reset into the range 190–195.
                    tempWeather.actualWeatherData.precipitationAmountMetric = 200 + Utils.RandomRangeF(-10f, -5f);
                }
            }

            else
            {
                // Seed path, taken only when no earlier slot exists anywhere in the timeline.
                Airport airportData = GameDataController.Instance.GetUpdatedPlayerSessionProfileData().playerAirport;
                float latitude = (float)airportData.latitude;
                float longitude = (float)airportData.longitude;

                // The seed slot starts at the current game time, which anchors the whole chain
                // after it.
                tempWeather.startTime = TimeController.Instance.GetCurrentContinuousTime();
                // Seed temperature comes from GetLocalTemperatureByCoordinates, which bases it on
                // the time of day.
                tempWeather.actualWeatherData.temperatureCelcius = GetLocalTemperatureByCoordinates(latitude, longitude, TimeController.Instance.GetTimeSpanFromDateTime(tempWeather.startTime));
                tempWeather.actualWeatherData.windDirection = Utils.RandomRangeI(0, 359);
                tempWeather.actualWeatherData.windSpeedMetric = Utils.RandomRangeF(0, 5);
                tempWeather.actualWeatherData.precipitationAmountMetric = Utils.RandomRangeF(0, 10);
            }

            // Only amounts above 2.5 can draw a non-zero chance. For example, 3.1 may draw 0.5 and
            // then precipitate, while 2.4 always gets 0.
            if (tempWeather.actualWeatherData.precipitationAmountMetric > 2.5f)
            {
                // Draws one entry from probabilityArray.
                tempWeather.actualWeatherData.precipitationPercentageChance = probabilityArray[Utils.RandomRangeI(0, probabilityArray.Length - 1)];
            }

            else
            {
                tempWeather.actualWeatherData.precipitationPercentageChance = 0f;
            }

            // The test is strictly above 0.25, so a draw of 0.25 does not set
            // willReleasePrecipitation here.
            if (tempWeather.actualWeatherData.precipitationPercentageChance > 0.25)
            {
                tempWeather.actualWeatherData.willReleasePrecipitation = true;
            }

            // Random length of 0–2 hours, 0–59 minutes and 0–59 seconds.
            tempWeather.duration = new TimeSpan(Utils.RandomRangeI(0, 2), Utils.RandomRangeI(0, 59), Utils.RandomRangeI(0, 59));

            // The last slot is cut to whatever time remains. For example, with 40 minutes left and
            // a draw of 2h10m, the slot becomes 40 minutes long and the loop ends.
            if (lengthOfDay.Subtract(tempWeather.duration).TotalSeconds < 0)
            {
                tempWeather.duration = lengthOfDay;
            }

            // Completion time is derived from the final, possibly trimmed, duration.
            tempWeather.completionTime = tempWeather.startTime.Add(tempWeather.duration);
            // The decision tree gets only the time of day of startTime, which it uses for the
            // Sunny/Clear choice.
            tempWeather.actualWeatherData.weatherCondition = DetermineWeatherCondition(tempWeather.actualWeatherData, new TimeSpan(tempWeather.startTime.Hour, tempWeather.startTime.Minute, tempWeather.startTime.Second));
            // A second, separate run of the decision tree on the same data; its random Mist/Foggy
            // and Sunny/Cloudy picks can differ from the actual condition.
            tempWeather.forecastedWeatherData = ForecastWeather(tempWeather.actualWeatherData, new TimeSpan(tempWeather.startTime.Hour, tempWeather.startTime.Minute, tempWeather.startTime.Second));

            // Called once start and completion times are final; ReloadSerializedWeather calls the
            // matching SetDateTimeFromSerializer.
            tempWeather.SetDateTimeForSerializer();
            weatherList.Add(tempWeather);
            // Takes the slot's duration off the budget; a trimmed slot brings the budget to
            // exactly zero.
            lengthOfDay = lengthOfDay.Subtract(tempWeather.duration);
        }

        // Day averages are filled in before the day is returned and appended.
        return DetermineAverageWeather(new WeatherDay(weatherList));
    }

    /// <summary>
    /// Nudges a temperature by a random step chosen from the day state at weatherStartTime. Morning
    /// adds 2–4; Forenoon, Noon, Afternoon and Night move up to 1 either way; Evening draws from
    /// RandomRangeF(-2f, -4f); any other state leaves the value unchanged. Results above 55 are
    /// reset into 50–52.5 and results below -40 into -37.5 to -35; for example, 56 becomes 55 plus
    /// a value from -5 to -2.5.
    /// </summary>
    private float GenerateTemperature(float inputTemperature, TimeSpan weatherStartTime)
    {
        switch (Utils.GetDayStateFromTimeSpan(weatherStartTime))
        {
            case Enums.DayState.Morning:
                inputTemperature += (Utils.RandomRangeF(2f, 4f));
                break;
            case Enums.DayState.Forenoon:
                inputTemperature += (Utils.RandomRangeF(-1f, 1f));
                break;
            case Enums.DayState.Noon:
                inputTemperature += (Utils.RandomRangeF(-1f, 1f));
                break;
            case Enums.DayState.Afternoon:
                inputTemperature += (Utils.RandomRangeF(-1f, 1f));
                break;
            case Enums.DayState.Evening:
                inputTemperature += (Utils.RandomRangeF(-2f, -4f));
                break;
            case Enums.DayState.Night:
                inputTemperature += (Utils.RandomRangeF(-1f, 1f));
                break;
            default:
                break;
        }

        // Out-of-range values are redrawn just inside the bound, not clamped to it.
        if (inputTemperature > 55f)
        {
            inputTemperature = 55f + Utils.RandomRangeF(-5f, -2.5f);
        }

        else if (inputTemperature < -40f)
        {
            inputTemperature = -40f + Utils.RandomRangeF(2.5f, 5f);
        }

        return inputTemperature;
    }

    /// <summary>
    /// Maps a slot's numbers to a condition; branches are checked from top to bottom and the first
    /// return wins. Precipitating slots split by temperature: above 4 is rain, or hail in Spring
    /// below 10; 0 to 4 is sleet; below 0 is snow. Wind of 25 or more turns each of these into its
    /// storm form. Dry slots split on an amount of 5, then on temperature and wind. Two branches
    /// flip a coin, so repeated calls on the same data can disagree.
    /// </summary>
    public Enums.WeatherCondition DetermineWeatherCondition(WeatherData weather, TimeSpan startTimeOfWeather)
    {
        // Only slots marked to precipitate get a falling condition; the amount alone does not
        // decide this.
        if (weather.willReleasePrecipitation)
        {
            // Above 4 degrees the slot is liquid or hail.
            if (weather.temperatureCelcius > 4f)
            {
                // Hail needs all of these: 4 < temperature < 10, the current season is Spring, and
                // the slot precipitates.
                if (weather.temperatureCelcius < 10 && TimeController.Instance.GetCurrentSeason() == Enums.Season.Spring)
                {
                    if (weather.windSpeedMetric < 25f)
                    {
                        return Enums.WeatherCondition.Hail;
                    }

                    else
                    {
                        return Enums.WeatherCondition.HailStorm;
                    }
                }
                else
                {
                    // Below wind 25 the rain stays plain Rainy.
                    if (weather.windSpeedMetric < 25f)
                    {
                        return Enums.WeatherCondition.Rainy;
                    }

                    // Example: 12°C outside the hail case, wind 45 and amount 55 returns
                    // Hurricane. Wind 30 with amount 20 falls through to RainStorm.
                    if (weather.windSpeedMetric >= 40f && weather.precipitationAmountMetric >= 50f)
                    {
                        return Enums.WeatherCondition.Hurricane;
                    }

                    if (weather.windSpeedMetric >= 50f && weather.precipitationAmountMetric >= 60f)
                    {
                        return Enums.WeatherCondition.Typhoons;
                    }

                    else
                    {
                        return Enums.WeatherCondition.RainStorm;
                    }
                }
            }

            else if (weather.temperatureCelcius <= 4f && weather.temperatureCelcius >= 0)
            {
                // Between 0 and 4 degrees inclusive, wind decides between Sleet and SleetStorm.
                if (weather.windSpeedMetric < 25f)
                {
                    return Enums.WeatherCondition.Sleet;
                }

                else
                {
                    return Enums.WeatherCondition.SleetStorm;
                }
            }

            else
            {
                // Below 0 degrees the slot is snow.
                if (weather.windSpeedMetric < 25f)
                {
                    return Enums.WeatherCondition.Snow;
                }

                else
                {
                    // Example: -6°C, wind 30, amount 60 gives Blizzard; the same with amount 20
                    // gives SnowStorm.
                    if (weather.precipitationAmountMetric >= 50f)
                    {
                        return Enums.WeatherCondition.Blizzard;
                    }

                    else
                    {
                        return Enums.WeatherCondition.SnowStorm;
                    }
                }
            }
        }

        else
        {
            // Non-precipitating slots can still carry an amount; at 5 or more it selects the moist
            // conditions.
            if (weather.precipitationAmountMetric >= 5f)
            {
                if (weather.temperatureCelcius >= 20f)
                {
                    return Enums.WeatherCondition.Humid;
                }

                if (weather.temperatureCelcius >= 10f)
                {
                    return Enums.WeatherCondition.Wet;
                }

                // Temperatures between 5 and 10, and cold slots outside Autumn, end as Clear here.
                if (weather.temperatureCelcius <= 5f && TimeController.Instance.GetCurrentSeason() == Enums.Season.Autumn)
                {
                    if (Utils.RandomRangeF(0f, 1f) < 0.5f)
                    {
                        return Enums.WeatherCondition.Mist;
                    }
                    else
                    {
                        return Enums.WeatherCondition.Foggy;
                    }
                }

                else
                {
                    return Enums.WeatherCondition.Clear;
                }
            }

            else
            {
                // Example: amount 1 and wind 18 gives Windy whatever the temperature.
                if (weather.windSpeedMetric > 15f)
                {
                    return Enums.WeatherCondition.Windy;
                }

                else
                {
                    if (weather.temperatureCelcius >= 30f)
                    {
                        return Enums.WeatherCondition.Hot;
                    }

                    if (weather.temperatureCelcius >= 25f)
                    {
                        return Enums.WeatherCondition.Dry;
                    }

                    if (weather.temperatureCelcius >= 5f)
                    {
                        // Half of the mild dry slots are Cloudy. The other half are Sunny in
                        // daytime and Clear at night, judged at the slot's start time.
                        if (Utils.RandomRangeF(0f, 1f) < 0.5f)
                        {
                            if (TimeController.Instance.CheckIfTimeIsDayTime(startTimeOfWeather))
                            {
                                return Enums.WeatherCondition.Sunny;
                            }

                            else
                            {
                                return Enums.WeatherCondition.Clear;
                            }
                        }

                        else
                        {
                            return Enums.WeatherCondition.Cloudy;
                        }
                    }

                    // Dry, calm slots at or below 5 degrees are Cold.
                    if (weather.temperatureCelcius <= 5f)
                    {
                        return Enums.WeatherCondition.Cold;
                    }
                }
            }
        }

        // Fallback for a value that passes none of the comparisons above.
        return Enums.WeatherCondition.Clear;
    }

    /// <summary>
    /// Runs the decision tree on the given data, stores the result in its weatherCondition and
    /// returns the same argument.
    /// </summary>
    private WeatherData ForecastWeather(WeatherData weather, TimeSpan startTimeOfWeather)
    {
        weather.weatherCondition = DetermineWeatherCondition(weather, startTimeOfWeather);
        return weather;
    }

    /// <summary>
    /// Fills a day's actual averages with plain means over its slots plus the most frequent
    /// condition. It then derives the forecast average by running the decision tree on those means
    /// at 12:00. Expects a non-empty weatherList; with none, First() on the empty condition list
    /// throws InvalidOperationException.
    /// </summary>
    public WeatherDay DetermineAverageWeather(WeatherDay day)
    {
        day.actualAverageWeatherData = new WeatherData();
        day.forecastedAverageWeatherData = new WeatherData();

        float temperature = 0f;
        float humidity = 0f;
        float windDirection = 0f;
        float windSpeed = 0f;
        float currentPrecipitation = 0f;
        float currentPrecipitationChance = 0f;
        List<Enums.WeatherCondition> weatherConditions = new List<Enums.WeatherCondition>();

        // One pass sums every numeric field and gathers the conditions.
        for (int i = 0; i < day.weatherList.Count; i++)
        {
            temperature += day.weatherList[i].actualWeatherData.temperatureCelcius;
            humidity += day.weatherList[i].actualWeatherData.humidity;
            windDirection += day.weatherList[i].actualWeatherData.windDirection;
            windSpeed += day.weatherList[i].actualWeatherData.windSpeedMetric;
            currentPrecipitation += day.weatherList[i].actualWeatherData.precipitationAmountMetric;
            currentPrecipitationChance += day.weatherList[i].actualWeatherData.precipitationPercentageChance;
            weatherConditions.Add(day.weatherList[i].actualWeatherData.weatherCondition);
        }

        // Each mean is the sum divided by the slot count.
        day.actualAverageWeatherData.temperatureCelcius = temperature / day.weatherList.Count;
        day.actualAverageWeatherData.humidity = humidity / day.weatherList.Count;
        // Arithmetic mean of degree values taken modulo 360; for example, 100 and 200 give 150.
        day.actualAverageWeatherData.windDirection = (windDirection / day.weatherList.Count) % 360;
        day.actualAverageWeatherData.windSpeedMetric = windSpeed / day.weatherList.Count;
        day.actualAverageWeatherData.precipitationAmountMetric = currentPrecipitation / day.weatherList.Count;
        day.actualAverageWeatherData.precipitationPercentageChance = currentPrecipitationChance / day.weatherList.Count;
        // Mode of the conditions. GroupBy keeps first-appearance order and OrderByDescending is
        // stable, so ties go to the earliest condition; for example, Rainy, Cloudy, Rainy, Cloudy
        // gives Rainy.
        day.actualAverageWeatherData.weatherCondition = weatherConditions.GroupBy(i => i).OrderByDescending(grp => grp.Count()).Select(grp => grp.Key).First();

        // The forecast condition comes from the averaged numbers at noon, so it can differ from
        // the mode above.
        day.forecastedAverageWeatherData = ForecastWeather(day.actualAverageWeatherData, new TimeSpan(12, 0, 0));

        return day;
    }
    #endregion

    #region Update Weather System
    /// <summary>
    /// For precipitating slots, chooses the falling-particle effect from the condition; conditions
    /// outside the four groups leave the effects as they are. Dry slots switch every effect off
    /// with zero intensity.
    /// </summary>
    private void SimulateWeather(WeatherData weather)
    {
        if (weather.willReleasePrecipitation)
        {
            switch (weather.weatherCondition)
            {
                case Enums.WeatherCondition.Rainy:
                case Enums.WeatherCondition.RainStorm:
                case Enums.WeatherCondition.Hurricane:
                case Enums.WeatherCondition.Typhoons:
                    SimulatePrecipitation(Enums.PrecipitationType.Rain, weather.precipitationAmountMetric);
                    break;
                case Enums.WeatherCondition.Hail:
                case Enums.WeatherCondition.HailStorm:
                    SimulatePrecipitation(Enums.PrecipitationType.Hail, weather.precipitationAmountMetric);
                    break;
                case Enums.WeatherCondition.Sleet:
                case Enums.WeatherCondition.SleetStorm:
                    SimulatePrecipitation(Enums.PrecipitationType.Sleet, weather.precipitationAmountMetric);
                    break;
                case Enums.WeatherCondition.Snow:
                case Enums.WeatherCondition.SnowStorm:
                    SimulatePrecipitation(Enums.PrecipitationType.Snow, weather.precipitationAmountMetric);
                    break;
                default:
                    break;
            }
        }

        else
        {
            // Amount 0 makes the intensity 0 even though it is divided later.
            SimulatePrecipitation(Enums.PrecipitationType.None, 0f);
        }
    }

    /// <summary>
    /// Eases the wind zone's X rotation from its current x value to endValue over 500 frames,
    /// holding Y at 270. Mathf.Lerp clamps t to 1, so at frame 500 currentValue equals endValue
    /// exactly and the loop ends. The time this takes in seconds depends on frame rate.
    /// </summary>
    private IEnumerator ChangeWindDirection(float endValue)
    {
        float startValue = wind.WindZone.transform.rotation.x;

        float counter = 0f;
        float lerpValue = 0f;
        float lerpTime = 500f;

        float currentValue = startValue;

        // Exact float comparison works because the clamped Lerp returns endValue itself at t = 1.
        while (currentValue != endValue)
        {
            counter++;
            lerpValue = counter / lerpTime;

            // Direction feeds the X Euler angle; Y stays at 270 and Z at 0 on every frame.
            wind.WindZone.transform.rotation = Quaternion.Euler(Mathf.Lerp(startValue, endValue, lerpValue), 270, 0);
            currentValue = Mathf.Lerp(startValue, endValue, lerpValue);

            yield return null;
        }
    }

    /// <summary>
    /// Eases WindZone.windMain toward 40 times the metric speed over 1000 frames; for example, 25
    /// gives a target of 1000. If a step goes above 4000, the value is pinned to 4000 and the
    /// coroutine stops early. As with direction, Mathf.Lerp's clamp at t = 1 makes sure the loop
    /// ends.
    /// </summary>
    private IEnumerator ChangeWindSpeed(float endValue)
    {
        // Converts the slot's metric speed into windMain units at a factor of 40.
        endValue *= 40;

        float startValue = wind.WindZone.windMain;

        float counter = 0f;
        float lerpValue = 0f;
        float lerpTime = 1000f;

        float currentValue = startValue;

        while (currentValue != endValue)
        {
            counter++;
            lerpValue = counter / lerpTime;
            wind.WindZone.windMain = Mathf.Lerp(startValue, endValue, lerpValue);

            // A cap, not a target: once crossed, easing stops at 4000 for the rest of this run.
            if (wind.WindZone.windMain > 4000)
            {
                wind.WindZone.windMain = 4000;
                yield break;
            }

            currentValue = Mathf.Lerp(startValue, endValue, lerpValue);

            yield return null;
        }
    }

    /// <summary>
    /// Drives the WeatherMaker configuration as if its UI controls had changed. A random transition
    /// time is set first, every other precipitation type is turned off before the chosen one is
    /// turned on, and intensity is the amount divided by 20. None turns all four off and sets
    /// intensity 0.
    /// </summary>
    private void SimulatePrecipitation(Enums.PrecipitationType precipitationType, float endValue)
    {
        // Transition time is drawn from 2.5 to 10 before any toggle changes, so it applies to the
        // switch that follows.
        weatherSystemConfigurator.TransitionDurationSliderChanged((Utils.RandomRangeF(2.50f, 10f)));
        // Example: an amount of 10 gives intensity 0.5, and 200 gives 10.
        endValue = endValue / 20;

        switch (precipitationType)
        {
            case Enums.PrecipitationType.None:
                weatherSystemConfigurator.RainToggleChanged(false);
                weatherSystemConfigurator.SnowToggleChanged(false);
                weatherSystemConfigurator.HailToggleChanged(false);
                weatherSystemConfigurator.SleetToggleChanged(false);
                weatherSystemConfigurator.IntensitySliderChanged(0f);
                break;
            case Enums.PrecipitationType.Rain:
                weatherSystemConfigurator.SnowToggleChanged(false);
                weatherSystemConfigurator.HailToggleChanged(false);
                weatherSystemConfigurator.SleetToggleChanged(false);
                weatherSystemConfigurator.RainToggleChanged(true);
                weatherSystemConfigurator.IntensitySliderChanged(endValue);
                break;
            case Enums.PrecipitationType.Snow:
                weatherSystemConfigurator.RainToggleChanged(false);
                weatherSystemConfigurator.HailToggleChanged(false);
                weatherSystemConfigurator.SleetToggleChanged(false);
                weatherSystemConfigurator.SnowToggleChanged(true);
                weatherSystemConfigurator.IntensitySliderChanged(endValue);
                break;
            case Enums.PrecipitationType.Hail:
                weatherSystemConfigurator.RainToggleChanged(false);
                weatherSystemConfigurator.SnowToggleChanged(false);
                weatherSystemConfigurator.SleetToggleChanged(false);
                weatherSystemConfigurator.HailToggleChanged(true);
                weatherSystemConfigurator.IntensitySliderChanged(endValue);
                break;
            case Enums.PrecipitationType.Sleet:
                weatherSystemConfigurator.RainToggleChanged(false);
                weatherSystemConfigurator.SnowToggleChanged(false);
                weatherSystemConfigurator.HailToggleChanged(false);
                weatherSystemConfigurator.SleetToggleChanged(true);
                weatherSystemConfigurator.IntensitySliderChanged(endValue);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Endless flash loop on LightController.Instance.lightning. Each round decides between a
    /// single and a double flash, waits 10–45 seconds, lights for 0.01–0.1 seconds (twice with a
    /// 0.05–0.2 second gap for a double), then pauses up to 2.5 more seconds. It stops only when
    /// the coroutine is stopped or this object is disabled or destroyed.
    /// </summary>
    private IEnumerator SimulateLightningStrike()
    {
        while (true)
        {
            bool singleFlash;
            // The coin flip happens before the long wait, so the flash type is fixed for that
            // round.
            if (Utils.ChanceOccured(0.5f))
            {
                singleFlash = true;
            }
            else
            {
                singleFlash = false;
            }
            // Long quiet gap between strikes.
            yield return new WaitForSeconds(Utils.RandomRangeF(10f, 45f));
            if (singleFlash)
            {
                LightController.Instance.lightning.enabled = true;
                yield return new WaitForSeconds(Utils.RandomRangeF(0.01f, 0.1f));
                LightController.Instance.lightning.enabled = false;
            }
            else
            {
                LightController.Instance.lightning.enabled = true;
                yield return new WaitForSeconds(Utils.RandomRangeF(0.01f, 0.1f));
                LightController.Instance.lightning.enabled = false;
                yield return new WaitForSeconds(Utils.RandomRangeF(0.05f, 0.2f));
                LightController.Instance.lightning.enabled = true;
                yield return new WaitForSeconds(Utils.RandomRangeF(0.01f, 0.1f));
                LightController.Instance.lightning.enabled = false;
            }
            // Extra pause before the next round starts.
            yield return new WaitForSeconds(Utils.RandomRangeF(0f, 2.5f));
        }
    }
    #endregion

    #region Retrieval
    /// <summary>
    /// Reads from the front of the timeline; First() throws InvalidOperationException while
    /// weatherDays is empty.
    /// </summary>
    public WeatherDay GetCurrentWeatherDay()
    {
        return climateData.weatherDays.First();
    }

    public Weather GetCurrentWeather()
    {
        // Reads the timeline directly, not climateData.currentWeather.
        return climateData.weatherDays.First().weatherList.First();
    }

    public WeatherData GetCurrentWeatherData()
    {
        return climateData.weatherDays.First().weatherList.First().actualWeatherData;
    }

    /// <summary>
    /// Index 0 is the current day and 1 the next; an out-of-range index throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public WeatherDay GetWeatherDayByDayIndex(int index)
    {
        return climateData.weatherDays[index];
    }

    /// <summary>
    /// Seed temperature: 15 plus a random offset chosen by day state. Morning and Night add -15 to
    /// -10; Noon, Afternoon and Evening add ±5; other states add nothing. It is then bounded like
    /// GenerateTemperature. Example: a Night draw of -12 gives 3.
    /// </summary>
    private float GetLocalTemperatureByCoordinates(float longitude, float latitude, TimeSpan weatherStartTime)
    {
        float responseTemperature = 15;

        switch (Utils.GetDayStateFromTimeSpan(weatherStartTime))
        {
            case Enums.DayState.Morning:
                responseTemperature += Utils.RandomRangeF(-15f, -10f);
                break;
            case Enums.DayState.Noon:
                responseTemperature += Utils.RandomRangeF(-5f, 5f);
                break;
            case Enums.DayState.Afternoon:
                responseTemperature += Utils.RandomRangeF(-5f, 5f);
                break;
            case Enums.DayState.Evening:
                responseTemperature += Utils.RandomRangeF(-5f, 5f);
                break;
            case Enums.DayState.Night:
                responseTemperature += Utils.RandomRangeF(-15f, -10f);
                break;
            default:
                break;
        }

        if (responseTemperature > 55f)
        {
            responseTemperature = 55f + Utils.RandomRangeF(-5f, -2.5f);
        }

        else if (responseTemperature < -40f)
        {
            responseTemperature = -40f + Utils.RandomRangeF(2.5f, 5f);
        }

        return responseTemperature;
    }
    #endregion

    #region Weather Data

    /// <summary>
    /// Icon for the current slot, using the current day state.
    /// </summary>
    public Sprite GetCurrentWeatherIconSprite()
    {
        return GetWeatherDaysIconSprite(GetCurrentWeatherData().weatherCondition, Enums.WeatherDataType.Actual);
    }

    /// <summary>
    /// Needs at least two days in the timeline; uses the next day's forecast-average condition.
    /// </summary>
    public Sprite GetTomorrowsWeatherIconSprite()
    {
        return GetWeatherDaysIconSprite(GetWeatherDayByDayIndex(1).forecastedAverageWeatherData.weatherCondition, Enums.WeatherDataType.Forecast);
    }

    /// <summary>
    /// Public pass-through to the private sprite lookup.
    /// </summary>
    public Sprite GetWeatherDaysIconSprite(Enums.WeatherCondition weatherCondition, Enums.WeatherDataType weatherDataType)
    {
        return GetWeatherIconSpriteByWeatherCondition(weatherCondition, weatherDataType);
    }

    /// <summary>
    /// Picks a sprite from DataPlaceholder.Instance.weatherIconSprites by condition. Forecast
    /// requests use the day state at 12:00 and current ones use the current day state. The
    /// day/night variants and the sunrise checks, however, always read the current game time.
    /// Unlisted conditions fall back to index 0.
    /// </summary>
    private Sprite GetWeatherIconSpriteByWeatherCondition(Enums.WeatherCondition weatherCondition, Enums.WeatherDataType weatherDataType)
    {
        if (weatherDataType == Enums.WeatherDataType.Forecast)
        {
            tempDayState = Utils.GetDayStateFromTimeSpan(new TimeSpan(12, 0, 0));
        }
        else
        {
            tempDayState = TimeController.Instance.GetCurrentDayState();
        }

        switch (weatherCondition)
        {
            case Enums.WeatherCondition.Sunny:
            case Enums.WeatherCondition.Clear:
            case Enums.WeatherCondition.Dry:
                // For Sunny, Clear and Dry, only Morning, Noon, Afternoon, Evening and Night have
                // icons.
                if (tempDayState == Enums.DayState.Morning)
                {
                    if (TimeController.Instance.CheckIfTimeIsSunrise(TimeController.Instance.GetCurrentContinuousTimeAsTimeSpan()))
                    {
                        return DataPlaceholder.Instance.weatherIconSprites[0x04];
                    }

                    else
                    {
                        return DataPlaceholder.Instance.weatherIconSprites[0x02];
                    }
                }

                if (tempDayState == Enums.DayState.Noon || tempDayState == Enums.DayState.Afternoon)
                {
                    return DataPlaceholder.Instance.weatherIconSprites[0x00];
                }

                if (tempDayState == Enums.DayState.Evening)
                {
                    if (TimeController.Instance.CheckIfTimeIsSunrise(TimeController.Instance.GetCurrentContinuousTimeAsTimeSpan()))
                    {
                        return DataPlaceholder.Instance.weatherIconSprites[0x05];
                    }

                    else
                    {
                        return DataPlaceholder.Instance.weatherIconSprites[0x02];
                    }
                }

                if (tempDayState == Enums.DayState.Night)
                {
                    return DataPlaceholder.Instance.weatherIconSprites[0x06];
                }

                // Any other day state, such as Forenoon, returns null, so callers have to handle a
                // null sprite.
                return null;
            case Enums.WeatherCondition.Hot:
                return DataPlaceholder.Instance.weatherIconSprites[0x4F];
            case Enums.WeatherCondition.Drought:
                return DataPlaceholder.Instance.weatherIconSprites[0x4E];
            case Enums.WeatherCondition.Wildfire:
                return DataPlaceholder.Instance.weatherIconSprites[0x4E];
            case Enums.WeatherCondition.Cloudy:
                // Cloudy, Rainy, Hail, Sleet and Snow each pick a day or night sprite from the
                // current time.
                if (TimeController.Instance.CheckIfTimeIsDayTime(TimeController.Instance.GetCurrentContinuousTimeAsTimeSpan()))
                {
                    return DataPlaceholder.Instance.weatherIconSprites[0x1A];
                }

                else
                {
                    return DataPlaceholder.Instance.weatherIconSprites[0x35];
                }
            case Enums.WeatherCondition.Humid:
                return DataPlaceholder.Instance.weatherIconSprites[0x49];
            case Enums.WeatherCondition.Wet:
                return DataPlaceholder.Instance.weatherIconSprites[0x49];
            case Enums.WeatherCondition.Rainy:
                if (TimeController.Instance.CheckIfTimeIsDayTime(TimeController.Instance.GetCurrentContinuousTimeAsTimeSpan()))
                {
                    return DataPlaceholder.Instance.weatherIconSprites[0x1D];
                }

                else
                {
                    return DataPlaceholder.Instance.weatherIconSprites[0x38];
                }
            case Enums.WeatherCondition.RainStorm:
                return DataPlaceholder.Instance.weatherIconSprites[0x0F];
            case Enums.WeatherCondition.Hail:
                if (TimeController.Instance.CheckIfTimeIsDayTime(TimeController.Instance.GetCurrentContinuousTimeAsTimeSpan()))
                {
                    return DataPlaceholder.Instance.weatherIconSprites[0x20];
                }

                else
                {
                    return DataPlaceholder.Instance.weatherIconSprites[0x39];
                }
            case Enums.WeatherCondition.HailStorm:
                return DataPlaceholder.Instance.weatherIconSprites[0x10];
            case Enums.WeatherCondition.Sleet:
                if (TimeController.Instance.CheckIfTimeIsDayTime(TimeController.Instance.GetCurrentContinuousTimeAsTimeSpan()))
                {
                    return DataPlaceholder.Instance.weatherIconSprites[0x1F];
                }

                else
                {
                    return DataPlaceholder.Instance.weatherIconSprites[0x3A];
                }
            case Enums.WeatherCondition.SleetStorm:
                return DataPlaceholder.Instance.weatherIconSprites[0x11];
            case Enums.WeatherCondition.Cold:
                return DataPlaceholder.Instance.weatherIconSprites[0x4B];
            case Enums.WeatherCondition.Snow:
                if (TimeController.Instance.CheckIfTimeIsDayTime(TimeController.Instance.GetCurrentContinuousTimeAsTimeSpan()))
                {
                    return DataPlaceholder.Instance.weatherIconSprites[0x22];
                }

                else
                {
                    return DataPlaceholder.Instance.weatherIconSprites[0x3C];
                }
            case Enums.WeatherCondition.SnowStorm:
                return DataPlaceholder.Instance.weatherIconSprites[0x12];
            case Enums.WeatherCondition.Blizzard:
                return DataPlaceholder.Instance.weatherIconSprites[0x48];
            case Enums.WeatherCondition.Avalanche:
                return DataPlaceholder.Instance.weatherIconSprites[0x48];
            case Enums.WeatherCondition.Windy:
                return DataPlaceholder.Instance.weatherIconSprites[0x44];
            case Enums.WeatherCondition.Hurricane:
            case Enums.WeatherCondition.Typhoons:
                return DataPlaceholder.Instance.weatherIconSprites[0x16];
            case Enums.WeatherCondition.Tornado:
                return DataPlaceholder.Instance.weatherIconSprites[0x43];
            case Enums.WeatherCondition.SandStorm:
                return DataPlaceholder.Instance.weatherIconSprites[0x46];
            case Enums.WeatherCondition.Foggy:
                return DataPlaceholder.Instance.weatherIconSprites[0x42];
            case Enums.WeatherCondition.Mist:
                return DataPlaceholder.Instance.weatherIconSprites[0x41];
            default:
                return DataPlaceholder.Instance.weatherIconSprites[0x00];
        }
    }

    /// <summary>
    /// Builds a message for the condition, then sends it only if severity is High or Critical or a
    /// roll against chance succeeds, and only when AirportController.Instance.hasWeatherStation is
    /// true. Its one caller, ActivateWeather, passes forecast = false.
    /// </summary>
    private void SendWeatherNotification(WeatherData weather, bool forecast)
    {
        StringBuilder message = new StringBuilder();
        // Conditions without a case keep Unspecified severity, a chance of 0 and an empty message.
        Enums.MessageSeverity messageSeverity = Enums.MessageSeverity.Unspecified;
        float chance = 0f;

        switch (weather.weatherCondition)
        {
            case Enums.WeatherCondition.Sunny:
                message.Append("The sun is coming out!");
                messageSeverity = Enums.MessageSeverity.Low;
                chance = 0.25f;
                break;
            case Enums.WeatherCondition.Hot:
                message.Append("Looks like it's heating up: " + weather.TemperatureAsString + ".");
                messageSeverity = Enums.MessageSeverity.Medium;
                break;
            case Enums.WeatherCondition.Drought:
                message.Append("There's currently a drought going on (" + weather.TemperatureAsString + ")!");
                messageSeverity = Enums.MessageSeverity.Medium;
                break;
            case Enums.WeatherCondition.Wildfire:
                message.Append("Wildfire!");
                messageSeverity = Enums.MessageSeverity.High;
                break;
            case Enums.WeatherCondition.Clear:
                message.Append("It's clearing up.");
                messageSeverity = Enums.MessageSeverity.Low;
                chance = 0.3f;
                break;
            case Enums.WeatherCondition.Dry:
                message.Append("Looks like it's starting to dry up.");
                messageSeverity = Enums.MessageSeverity.Low;
                chance = 0.3f;
                break;
            case Enums.WeatherCondition.Cloudy:
                message.Append("Clouds incoming.");
                messageSeverity = Enums.MessageSeverity.Low;
                chance = 0.3f;
                break;
            case Enums.WeatherCondition.Humid:
                message.Append("Humidity is at " + weather.HumidityAsString + ".");
                messageSeverity = Enums.MessageSeverity.Low;
                chance = 0.3f;
                break;
            case Enums.WeatherCondition.Wet:
                message.Append("It's wet.");
                messageSeverity = Enums.MessageSeverity.Low;
                chance = 0.3f;
                break;
            case Enums.WeatherCondition.Rainy:
                message.Append("Rain incoming.");
                messageSeverity = Enums.MessageSeverity.Low;
                chance = 0.3f;
                break;
            case Enums.WeatherCondition.RainStorm:
                message.Append("A rain storm is incoming.");
                messageSeverity = Enums.MessageSeverity.High;
                break;
            case Enums.WeatherCondition.Hail:
                message.Append("Hail incoming.");
                messageSeverity = Enums.MessageSeverity.Low;
                chance = 0.3f;
                break;
            case Enums.WeatherCondition.HailStorm:
                message.Append("A hail storm is incoming.");
                messageSeverity = Enums.MessageSeverity.High;
                break;
            case Enums.WeatherCondition.Sleet:
                message.Append("Sleet incoming.");
                messageSeverity = Enums.MessageSeverity.Low;
                chance = 0.3f;
                break;
            case Enums.WeatherCondition.SleetStorm:
                message.Append("A sleet storm is incoming.");
                messageSeverity = Enums.MessageSeverity.High;
                break;
            case Enums.WeatherCondition.Cold:
                message.Append("It's starting to cool down: " + weather.TemperatureAsString + ".");
                messageSeverity = Enums.MessageSeverity.Low;
                chance = 0.3f;
                break;
            case Enums.WeatherCondition.Snow:
                message.Append("Snow incoming.");
                messageSeverity = Enums.MessageSeverity.Low;
                chance = 0.3f;
                break;
            case Enums.WeatherCondition.SnowStorm:
                message.Append("A snow storm is incoming.");
                messageSeverity = Enums.MessageSeverity.High;
                break;
            case Enums.WeatherCondition.Blizzard:
                message.Append("A blizzard is approaching!");
                messageSeverity = Enums.MessageSeverity.Critical;
                break;
            case Enums.WeatherCondition.Avalanche:
                message.Append("Watch out! Avalanche!");
                messageSeverity = Enums.MessageSeverity.Critical;
                break;
            case Enums.WeatherCondition.Windy:
                message.Append("Windy conditions incoming: " + weather.WindSpeedMetricAsString + " / " + weather.WindSpeedKnotsAsString + "!");
                messageSeverity = Enums.MessageSeverity.Medium;
                chance = 0.3f;
                break;
            case Enums.WeatherCondition.Hurricane:
                message.Append("A hurricane is approaching! Wind speeds at " + weather.WindSpeedMetricAsString + " / " + weather.WindSpeedKnotsAsString + "!");
                messageSeverity = Enums.MessageSeverity.Critical;
                break;
            case Enums.WeatherCondition.Typhoons:
                message.Append("A typhoon is approaching! Wind speeds at " + weather.WindSpeedMetricAsString + " / " + weather.WindSpeedKnotsAsString + "!");
                messageSeverity = Enums.MessageSeverity.Critical;
                break;
            case Enums.WeatherCondition.Tornado:
                message.Append("Watch out! Tornadoes!");
                messageSeverity = Enums.MessageSeverity.Critical;
                break;
            case Enums.WeatherCondition.SandStorm:
                message.Append("Watch out! A sand storm is approaching!");
                messageSeverity = Enums.MessageSeverity.Critical;
                break;
            case Enums.WeatherCondition.Foggy:
                message.Append("Fog is approaching.");
                messageSeverity = Enums.MessageSeverity.Medium;
                chance = 0.3f;
                break;
            case Enums.WeatherCondition.Mist:
                message.Append("A slight mist is approaching.");
                messageSeverity = Enums.MessageSeverity.Low;
                chance = 0.3f;
                break;
            default:
                break;
        }

        // High and Critical always pass; Low and Medium depend on Utils.ChanceOccured(chance), for
        // example 0.3 for Rainy.
        if (messageSeverity == Enums.MessageSeverity.High || messageSeverity == Enums.MessageSeverity.Critical || Utils.ChanceOccured(chance) == true)
        {
            if (forecast)
            {
                // "@" is a marker that is replaced below. For example, RainStorm yields "WEATHER
                // ALERT: A rain storm is incoming." and a successful Rainy roll yields "WEATHER
                // UPDATE: Rain incoming."
                message.Insert(0, "WEATHER FORECAST @");
            }
            else
            {
                message.Insert(0, "WEATHER @");
            }

            // Low and Medium become UPDATE; High, Critical and Unspecified become ALERT.
            if (messageSeverity == Enums.MessageSeverity.Low || messageSeverity == Enums.MessageSeverity.Medium)
            {
                // Replace swaps every "@" in the text, including any inside the appended values.
                message.Replace("@", "UPDATE: ");
            }
            else
            {
                message.Replace("@", "ALERT: ");
            }

            // The checks above still run without a weather station, but nothing is sent.
            if (AirportController.Instance.hasWeatherStation == true)
            {
                NotificationsController.Instance.AttemptSendNotification(message.ToString(), Enums.NotificationType.Generic, messageSeverity, "WeatherChange", true);
            }
        }
    }

    /// <summary>
    /// Returns null for any season other than the four handled.
    /// </summary>
    public Sprite GetCurrentSeasonIcon()
    {
        switch (TimeController.Instance.GetCurrentSeason())
        {
            case Enums.Season.Winter:
                return DataPlaceholder.Instance.winterSeasonIcon;
            case Enums.Season.Spring:
                return DataPlaceholder.Instance.springSeasonIcon;
            case Enums.Season.Summer:
                return DataPlaceholder.Instance.summerSeasonIcon;
            case Enums.Season.Autumn:
                return DataPlaceholder.Instance.autumnSeasonIcon;
            default:
                break;
        }

        return null;
    }

    /// <summary>
    /// Calls SetDateTimeFromSerializer on every slot of every day, the counterpart of the
    /// SetDateTimeForSerializer call made when slots are generated.
    /// </summary>
    public void ReloadSerializedWeather()
    {
        for (int i = 0; i < climateData.weatherDays.Count; i++)
        {
            for (int j = 0; j < climateData.weatherDays[i].weatherList.Count; j++)
            {
                climateData.weatherDays[i].weatherList[j].SetDateTimeFromSerializer();
            }
        }
    }

    /// <summary>
    /// Removes expired slots and empty days in three passes. First it collects empty days and slots
    /// whose completionTime is before the current time. Then it removes those slots from the day
    /// that holds them and marks days this leaves empty. Finally it deletes the marked days.
    /// Example: at 10:00, a day with slots ending at 08:00, 09:30 and 11:00 keeps only the 11:00
    /// slot.
    /// </summary>
    public void CleanWeatherData()
    {
        List<WeatherDay> weatherDaysToRemove = new List<WeatherDay>();
        List<Weather> weathersToRemove = new List<Weather>();

        for (int i = 0; i < climateData.weatherDays.Count; i++)
        {
            if (climateData.weatherDays[i].weatherList.Count == 0)
            {
                weatherDaysToRemove.Add(climateData.weatherDays[i]);
            }

            else
            {
                for (int j = 0; j < climateData.weatherDays[i].weatherList.Count; j++)
                {
                    // The current time is read for each slot; a slot ending exactly now is kept,
                    // since the test is strictly less than.
                    if (climateData.weatherDays[i].weatherList[j].completionTime < TimeController.Instance.GetCurrentContinuousTime())
                    {
                        weathersToRemove.Add(climateData.weatherDays[i].weatherList[j]);
                    }
                }
            }
        }

        // Removal is done in a separate loop so no list changes while it is being iterated by
        // index.
        for (int i = 0; i < climateData.weatherDays.Count; i++)
        {
            for (int j = 0; j < weathersToRemove.Count; j++)
            {
                if (climateData.weatherDays[i].weatherList.Contains(weathersToRemove[j]))
                {
                    climateData.weatherDays[i].weatherList.Remove(weathersToRemove[j]);
                }
            }

            // Days emptied by this pass join the ones that were empty to begin with; the Contains
            // check avoids listing a day twice.
            if (climateData.weatherDays[i].weatherList.Count == 0 && !weatherDaysToRemove.Contains(climateData.weatherDays[i]))
            {
                weatherDaysToRemove.Add(climateData.weatherDays[i]);
            }
        }

        // Days are removed by reference after all slot removals are finished.
        for (int i = 0; i < weatherDaysToRemove.Count; i++)
        {
            if (climateData.weatherDays.Contains(weatherDaysToRemove[i]))
            {
                climateData.weatherDays.Remove(weatherDaysToRemove[i]);
            }
        }
    }

    /// <summary>
    /// Discards the whole timeline and builds 14 fresh days. With the list empty, the first slot is
    /// seeded from the player's airport at the current time. It neither activates a slot nor sets
    /// climateData.currentWeather.
    /// </summary>
    public void RegenerateWeather()
    {
        climateData.weatherDays.Clear();
        GenerateWeatherDays(14);
    }
    #endregion

    #region Additional Functionality

    /// <summary>
    /// Forces a condition. It overwrites the second slot of the first day with fixed values, makes
    /// it start now and last one hour, and sets its condition to the requested one without running
    /// the decision tree. It then calls CycleWeather(true), which drops the first slot so the
    /// forced one becomes current and is activated. The first day needs at least two slots, or
    /// index 1 throws ArgumentOutOfRangeException. For conditions without a case, the existing
    /// second slot keeps its data but still gets the new times and condition.
    /// </summary>
    public void ManualWeatherChange(Enums.WeatherCondition weatherCondition)
    {
        switch (weatherCondition)
        {
            case Enums.WeatherCondition.Rainy:
                // Rainy preset: 22°C, wind 5 from 270, amount 10 and chance 1 with precipitation
                // on, which SimulateWeather shows as rain at intensity 0.5.
                climateData.weatherDays[0].weatherList[1] = new Weather();
                climateData.weatherDays[0].weatherList[1].actualWeatherData.temperatureCelcius = 22;
                climateData.weatherDays[0].weatherList[1].actualWeatherData.windDirection = 270;
                climateData.weatherDays[0].weatherList[1].actualWeatherData.windSpeedMetric = 5;
                climateData.weatherDays[0].weatherList[1].actualWeatherData.precipitationAmountMetric = 10;
                climateData.weatherDays[0].weatherList[1].actualWeatherData.precipitationPercentageChance = 1;
                climateData.weatherDays[0].weatherList[1].actualWeatherData.willReleasePrecipitation = true;
                climateData.weatherDays[0].weatherList[1].duration = new TimeSpan(1, 0, 0);
                break;
            case Enums.WeatherCondition.Hail:
                climateData.weatherDays[0].weatherList[1] = new Weather();
                climateData.weatherDays[0].weatherList[1].actualWeatherData.temperatureCelcius = 5;
                climateData.weatherDays[0].weatherList[1].actualWeatherData.windDirection = 270;
                climateData.weatherDays[0].weatherList[1].actualWeatherData.windSpeedMetric = 5;
                climateData.weatherDays[0].weatherList[1].actualWeatherData.precipitationAmountMetric = 10;
                climateData.weatherDays[0].weatherList[1].actualWeatherData.precipitationPercentageChance = 1;
                climateData.weatherDays[0].weatherList[1].actualWeatherData.willReleasePrecipitation = true;
                climateData.weatherDays[0].weatherList[1].duration = new TimeSpan(1, 0, 0);
                break;
            case Enums.WeatherCondition.Sleet:
                climateData.weatherDays[0].weatherList[1] = new Weather();
                climateData.weatherDays[0].weatherList[1].actualWeatherData.temperatureCelcius = 2;
                climateData.weatherDays[0].weatherList[1].actualWeatherData.windDirection = 270;
                climateData.weatherDays[0].weatherList[1].actualWeatherData.windSpeedMetric = 5;
                climateData.weatherDays[0].weatherList[1].actualWeatherData.precipitationAmountMetric = 10;
                climateData.weatherDays[0].weatherList[1].actualWeatherData.precipitationPercentageChance = 1;
                climateData.weatherDays[0].weatherList[1].actualWeatherData.willReleasePrecipitation = true;
                climateData.weatherDays[0].weatherList[1].duration = new TimeSpan(1, 0, 0);
                break;
            case Enums.WeatherCondition.Snow:
                climateData.weatherDays[0].weatherList[1] = new Weather();
                climateData.weatherDays[0].weatherList[1].actualWeatherData.temperatureCelcius = -5;
                climateData.weatherDays[0].weatherList[1].actualWeatherData.windDirection = 270;
                climateData.weatherDays[0].weatherList[1].actualWeatherData.windSpeedMetric = 5;
                climateData.weatherDays[0].weatherList[1].actualWeatherData.precipitationAmountMetric = 10;
                climateData.weatherDays[0].weatherList[1].actualWeatherData.precipitationPercentageChance = 1;
                climateData.weatherDays[0].weatherList[1].actualWeatherData.willReleasePrecipitation = true;
                climateData.weatherDays[0].weatherList[1].duration = new TimeSpan(1, 0, 0);
                break;
            // The Cloudy, Foggy, Tornado and Clear presets do not set willReleasePrecipitation on
            // the new Weather.
            case Enums.WeatherCondition.Cloudy:
                climateData.weatherDays[0].weatherList[1] = new Weather();
                climateData.weatherDays[0].weatherList[1].actualWeatherData.temperatureCelcius = 17.5f;
                climateData.weatherDays[0].weatherList[1].actualWeatherData.windDirection = 270;
                climateData.weatherDays[0].weatherList[1].actualWeatherData.windSpeedMetric = 10;
                climateData.weatherDays[0].weatherList[1].actualWeatherData.precipitationAmountMetric = 0;
                climateData.weatherDays[0].weatherList[1].actualWeatherData.precipitationPercentageChance = 0;
                climateData.weatherDays[0].weatherList[1].duration = new TimeSpan(1, 0, 0);
                break;
            case Enums.WeatherCondition.Foggy:
                climateData.weatherDays[0].weatherList[1] = new Weather();
                climateData.weatherDays[0].weatherList[1].actualWeatherData.temperatureCelcius = 10;
                climateData.weatherDays[0].weatherList[1].actualWeatherData.windDirection = 270;
                climateData.weatherDays[0].weatherList[1].actualWeatherData.windSpeedMetric = 5;
                climateData.weatherDays[0].weatherList[1].actualWeatherData.precipitationAmountMetric = 2.5f;
                climateData.weatherDays[0].weatherList[1].actualWeatherData.precipitationPercentageChance = 0.25f;
                climateData.weatherDays[0].weatherList[1].duration = new TimeSpan(1, 0, 0);
                break;
            case Enums.WeatherCondition.Tornado:
                climateData.weatherDays[0].weatherList[1] = new Weather();
                climateData.weatherDays[0].weatherList[1].actualWeatherData.temperatureCelcius = 7.5f;
                climateData.weatherDays[0].weatherList[1].actualWeatherData.windDirection = 270;
                climateData.weatherDays[0].weatherList[1].actualWeatherData.windSpeedMetric = 20;
                climateData.weatherDays[0].weatherList[1].actualWeatherData.precipitationAmountMetric = 15;
                climateData.weatherDays[0].weatherList[1].actualWeatherData.precipitationPercentageChance = 100;
                climateData.weatherDays[0].weatherList[1].duration = new TimeSpan(1, 0, 0);
                break;
            case Enums.WeatherCondition.Hurricane:
                climateData.weatherDays[0].weatherList[1] = new Weather();
                climateData.weatherDays[0].weatherList[1].actualWeatherData.temperatureCelcius = 22;
                climateData.weatherDays[0].weatherList[1].actualWeatherData.windDirection = 90;
                climateData.weatherDays[0].weatherList[1].actualWeatherData.windSpeedMetric = 30;
                climateData.weatherDays[0].weatherList[1].actualWeatherData.precipitationAmountMetric = 25;
                climateData.weatherDays[0].weatherList[1].actualWeatherData.precipitationPercentageChance = 100;
                climateData.weatherDays[0].weatherList[1].actualWeatherData.willReleasePrecipitation = true;
                climateData.weatherDays[0].weatherList[1].duration = new TimeSpan(1, 0, 0);
                break;
            case Enums.WeatherCondition.Clear:
                climateData.weatherDays[0].weatherList[1] = new Weather();
                climateData.weatherDays[0].weatherList[1].actualWeatherData.temperatureCelcius = 22;
                climateData.weatherDays[0].weatherList[1].actualWeatherData.windDirection = 0;
                climateData.weatherDays[0].weatherList[1].actualWeatherData.windSpeedMetric = 2.5f;
                climateData.weatherDays[0].weatherList[1].actualWeatherData.precipitationAmountMetric = 0;
                climateData.weatherDays[0].weatherList[1].actualWeatherData.precipitationPercentageChance = 0;
                climateData.weatherDays[0].weatherList[1].duration = new TimeSpan(1, 0, 0);
                // Turns slot cycling in UpdateWeather back on.
                cycleWeather = true;
                break;
            default:
                break;
        }

        // The start moves to now, so the forced slot ends one hour from now, or after the existing
        // slot's duration for conditions without a case.
        climateData.weatherDays[0].weatherList[1].startTime = TimeController.Instance.GetCurrentContinuousTime();
        climateData.weatherDays[0].weatherList[1].completionTime = climateData.weatherDays[0].weatherList[1].startTime.Add(climateData.weatherDays[0].weatherList[1].duration);
        climateData.weatherDays[0].weatherList[1].actualWeatherData.weatherCondition = weatherCondition;
        // The forecast is computed from the first slot's actual data and start time.
        climateData.weatherDays[0].weatherList[1].forecastedWeatherData = ForecastWeather(climateData.weatherDays[0].weatherList[0].actualWeatherData, new TimeSpan(climateData.weatherDays[0].weatherList[0].startTime.Hour, climateData.weatherDays[0].weatherList[0].startTime.Minute, climateData.weatherDays[0].weatherList[0].startTime.Second));
        climateData.weatherDays[0].weatherList[1].SetDateTimeForSerializer();
        // Removing the first slot makes the forced second slot current and activates it.
        CycleWeather(true);
    }

    /// <summary>
    /// Ramps wind speed and direction toward 0 using the same easing coroutines that activation
    /// uses.
    /// </summary>
    public void ToggleWind(bool value)
    {
        StartCoroutine(ChangeWindSpeed(0f));
        StartCoroutine(ChangeWindDirection(0f));
    }

    /// <summary>
    /// Each call starts another independent lightning loop; nothing in this class stops an earlier
    /// one.
    /// </summary>
    public void TriggerLightningStrike()
    {
        StartCoroutine(SimulateLightningStrike());
    }

    #endregion
}
