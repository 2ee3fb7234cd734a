/*
 * Pairs a DateTime with a separate game calendar of 12-day years, counted by year and day. The
 * DateTime field is private and not marked for serialization, so continuousTimeString mirrors it.
 * Setting Time does not update that string, so call SetContinuousTimeForSerializer before saving
 * and SetContinuousTimeFromSerializer after loading.
 */
using System;
using UnityEngine;

[Serializable]
public class WorldTime {
    public int day;
    public int year;
    public string continuousTimeString;

    DateTime continuousTime = new DateTime();

    public WorldTime() {
        continuousTime = new DateTime();
        continuousTimeString = string.Empty;
        day = 1;
        year = 1;
    }

    public WorldTime(DateTime dateTime, int year, int day) {
        continuousTime = dateTime;
        continuousTimeString = Utils.GetStringFromDateTime(dateTime);
        this.day = day;
        this.year = year;
    }

    public DateTime Time{
        get { return continuousTime; }
        set { continuousTime = value; }
    }
    public string FormattedTime { get => Utils.GetTimeBasedOnUnitSystem(Time, GameController.Instance.gameSettings.amPM); }
    public int Year { get => year; set => year = value; }
    public int Day { get => day; set => day = value; }

    public WorldTime AddTime(TimeSpan timeSpan) {
        return null;
    }

    int tempCounter;
    int quotient;
    public WorldTime AddDays(int nbrOfDays) {
        // Steps through 12-day years: day 10 plus 5 gives a quotient of 14/12 = 1 and day 15 − 12
        // = 3 of the next year, while day 5 plus 7 stays day 12 of the same year.
        quotient = (int)Mathf.Floor((day + nbrOfDays - 1) / 12);
        if (day + nbrOfDays > 12) {
            tempCounter = day + nbrOfDays - 12 * quotient;
        } else {
            tempCounter = day + nbrOfDays;
        }

        return new WorldTime(Time.AddDays(nbrOfDays), quotient + Year, tempCounter);
    }

    /// <summary>
    /// Moves the DateTime forward 12 days per game year and keeps the same game day.
    /// </summary>
    public WorldTime AddYears(int nbrOfYears) {
        return new WorldTime(Time.AddDays(12 * nbrOfYears), Year + nbrOfYears, Day);
    }

    public string ToShortTimeString() {
        return Time.ToString("HH:mm");
    }

    public string ToShortDateString() {
        return "Day " + Day + " (Year " + Year + ")";
    }

    public string ToLongDateTimeString() {
        return ToShortTimeString() + " " + ToShortDateString();
    }

    public void SetContinuousTimeForSerializer() {
        continuousTimeString = Utils.GetStringFromDateTime(continuousTime);
    }

    public void SetContinuousTimeFromSerializer() {
        continuousTime = Utils.GetDateTimeFromString(continuousTimeString);
    }
}
