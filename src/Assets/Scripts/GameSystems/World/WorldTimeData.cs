/*
 * Bundles a WorldTime with the current season and speed state so they are saved together.
 * TimeController calls AdvanceTimeByOneDay once per game day; it steps the 12-day game calendar,
 * recomputes the season and sends a notification when the season changes.
 */
using System;
using UnityEngine;

[Serializable]
public class WorldTimeData {
    public WorldTime worldTime;
    public Enums.Season season;
    public Enums.TimeState timeState;

    public WorldTimeData(WorldTime worldTime) {
        this.worldTime = worldTime;
        season = Enums.Season.Spring;
        timeState = Enums.TimeState.Normal;
    }

    /// <summary>
    /// The season is checked with the incremented day before the year wraps: day 12 becomes 13,
    /// which matches no case, then wraps to day 1 of the next year with the season still Spring
    /// from day 12.
    /// </summary>
    public void AdvanceTimeByOneDay() {
        worldTime.Day += 1;

        CycleSeason(worldTime.Day);

        if (worldTime.Day > 12) {
            worldTime.Year += 1;
            worldTime.Day = 1;
        }
    }

    void CycleSeason(int dayIndex) {
        Enums.Season tempSeason = season;
        string message = string.Empty;

        // Days 12, 1 and 2 are Spring, 3–5 Summer, 6–8 Autumn and 9–11 Winter, so daily stepping
        // sends the notification on days 3, 6, 9 and 12.
        switch (dayIndex) {
            case 9:
            case 10:
            case 11:
                season = Enums.Season.Winter;
                message = "Winter is coming!";
                break;
            case 1:
            case 2:
            case 12:
                season = Enums.Season.Spring;
                message = "Spring is here!";
                break;
            case 3:
            case 4:
            case 5:
                season = Enums.Season.Summer;
                message = "The summer has arrived.";
                break;
            case 6:
            case 7:
            case 8:
                season = Enums.Season.Autumn;
                message = "The autumn is rolling in.";
                break;
        }
        if (tempSeason != season) {
            NotificationsController.Instance.AttemptSendNotification("SEASON CHANGE: " + message, Enums.NotificationType.Generic, Enums.MessageSeverity.Low, "SeasonChange", true);
        }
    }

    public void SetWorldTimeForSerializer() {
        worldTime.SetContinuousTimeForSerializer();
    }

    public void SetWorldTimeFromSerializer() {
        worldTime.SetContinuousTimeFromSerializer();
    }
}
