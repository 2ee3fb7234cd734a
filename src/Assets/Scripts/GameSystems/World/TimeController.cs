/*
 * Runs the game clock. Update turns scaled frame time into game seconds and rolls them up into
 * minutes, hours, days, months and years held in integer index fields, notifying a separate
 * observer list for each unit. After each tick, SetWorldTime copies the indices into the DateTime
 * held by worldTimeData, which also keeps a 12-day game year and day advanced once per game day.
 * Speed is controlled only through Time.timeScale, using the pause, half, normal, double and
 * triple presets or the night-skip coroutine, and the presets refresh the status bar.
 * InitializeTime or SetWorldTimeData must run first, because Update and the getters read
 * worldTimeData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TimeController : Singleton<TimeController>, ISubjectTime {
    /// <summary>
    /// Created by InitializeTime or replaced by SetWorldTimeData; the getters read through it, so
    /// calling them before either has run throws a NullReferenceException.
    /// </summary>
    WorldTimeData worldTimeData;

    /// <summary>
    /// The indices start at 08:00:00 on 1 January of year 1, the DateTime that InitializeTime
    /// builds.
    /// </summary>
    int minuteIndex;
    int secondIndex;
    int yearIndex = 1;
    int monthIndex = 1;
    int dayIndex = 1;
    int hourIndex = 8;

    /// <summary>
    /// Stays false until InitializeTime, so Update does nothing before then; pausing uses
    /// Time.timeScale rather than this flag.
    /// </summary>
    bool enableTimeAdvancement;
    bool timeHasChanged;

    /// <summary>
    /// Accumulates scaled frame time toward the next half-second game tick.
    /// </summary>
    float gameTimeCounter;
    public float currentSpeed;
    public bool timeWasManuallyChanged;

    /// <summary>
    /// Set by BreakAdvancement and by every speed preset except StopTime; AdvanceTimeFast checks it
    /// each frame to stop fast-forwarding.
    /// </summary>
    bool shouldBreakAdvance;
    public bool isAdvancingTime;

    /// <summary>
    /// One list per time unit; Subscribe ignores duplicates, and NotifyObservers calls each list in
    /// insertion order.
    /// </summary>
    List<IObserverSecondsTime> observerSecondsList = new List<IObserverSecondsTime>();
    List<IObserverMinutesTime> observerMinutesList = new List<IObserverMinutesTime>();
    List<IObserverHoursTime> observerHoursList = new List<IObserverHoursTime>();
    List<IObserverDaysTime> observerDaysList = new List<IObserverDaysTime>();

    private void Awake() {
        base.Awake();
    }

    public void InitializeTime() {
        WorldTime worldTime = new WorldTime(new DateTime(yearIndex, monthIndex, dayIndex, hourIndex, minuteIndex, secondIndex), 1, 1);
        worldTimeData = new WorldTimeData(worldTime);
        currentSpeed = 1;

        enableTimeAdvancement = true;
    }

    public void Update() {
        if (enableTimeAdvancement) {
            timeHasChanged = false;

            //TimeCounter
            gameTimeCounter += Time.deltaTime;
            // Example at speed 1: four half-second ticks make one game minute, so a game hour
            // takes about 120 real seconds and a day about 48 minutes. At most one tick happens
            // per frame, because the counter is reset to 0 rather than reduced by 0.5.
            if (gameTimeCounter >= .5) {
                secondIndex += 1;
                gameTimeCounter = 0;

                // Observers run before SetWorldTime at the end of Update, so during these
                // callbacks GetCurrentContinuousTime still returns the previous tick's time.
                NotifyObservers(Enums.TimeUnit.Second);
                timeHasChanged = true;
            }
            // The rollover checks cascade within one frame: a tick that makes secondIndex 4 can
            // carry through minute, hour, day, month and year before the DateTime is rebuilt, so
            // the stored seconds only range from 0 to 3.
            if (secondIndex > 3) {
                minuteIndex += 1;
                secondIndex = 0;

                NotifyObservers(Enums.TimeUnit.Minute);
            }
            if (minuteIndex > 59) {
                hourIndex += 1;
                minuteIndex = 0;

                NotifyObservers(Enums.TimeUnit.Hour);
            }
            if (hourIndex > 23) {
                dayIndex += 1;
                hourIndex = 0;

                // Day observers are notified before worldTimeData advances its game day, so they
                // still see the old game Day and season.
                NotifyObservers(Enums.TimeUnit.Day);

                worldTimeData.AdvanceTimeByOneDay();
            }
            // Month length comes from the real calendar, so day 29 of February in a non-leap year
            // becomes 1 March; the 12-day game year in worldTimeData advances separately.
            if (dayIndex > DateTime.DaysInMonth(yearIndex, monthIndex)) {
                monthIndex += 1;
                dayIndex = 1;
            }
            if (monthIndex > 12) {
                yearIndex += 1;
                monthIndex = 1;
            }

            // Only frames with a tick rebuild the DateTime; all other frames leave it unchanged.
            if (timeHasChanged) {
                SetWorldTime(yearIndex, monthIndex, dayIndex, hourIndex, minuteIndex, secondIndex);
                timeHasChanged = false;
            }
        }
    }

    /// <summary>
    /// Clears any stale break request first, because the speed presets set shouldBreakAdvance and
    /// would otherwise stop the new fast-forward on its first frame.
    /// </summary>
    public void SkipNight() {
        shouldBreakAdvance = false;
        StartCoroutine(AdvanceTimeFast());
    }

    public void BreakAdvancement() {
        shouldBreakAdvance = true;
    }

    IEnumerator AdvanceTimeFast() {
        // Fast-forward is refused during the Morning, Forenoon, Noon and Afternoon states, while
        // any aircraft is arriving or departing, or while StatisticsRepository counts passengers,
        // whose figure refreshes each game hour and on SimpleValueChange.
        if (GetCurrentDayState() == Enums.DayState.Forenoon || GetCurrentDayState() == Enums.DayState.Afternoon || GetCurrentDayState() == Enums.DayState.Morning || GetCurrentDayState() == Enums.DayState.Noon) {
            GameMessagePanelUI.Instance.ShowTextMiddle("Cannot advance time during day", Color.white, true, 2f);
            yield break;
        }
        if (StatisticsRepository.Instance.NbrOfArrivingAircrafts > 0 || StatisticsRepository.Instance.NbrOfDepartingAircrafts > 0) {
            GameMessagePanelUI.Instance.ShowTextMiddle("Cannot advance time as there are aircraft in motion", Color.white, true, 2f);
            yield break;
        }
        if (StatisticsRepository.Instance.NbrOfCurrentTotalPassengers > 0) {
            GameMessagePanelUI.Instance.ShowTextMiddle("Cannot advance time as there are passengers in the terminal", Color.white, true, 2f);
            yield break;
        }

        bool setSpeed = false;

        // Player input and camera movement stay locked for the whole skip and are restored after
        // the loop, however it ends.
        PlayerInputController.Instance.IsPlayerControlAllowed(false);
        CameraController.Instance.canMoveCamera = false;
        // Formats a DateTime whose hour is 4, matching the loop's stop condition, for the
        // on-screen message.
        string destinationTime = Utils.GetTimeBasedOnUnitSystem(new DateTime(1000, 10, 10, 4, 0, 0), GameController.Instance.gameSettings.amPM);

        // Runs once per frame at time scale 100 until the clock reads hour 4; if it already reads
        // 4, the loop is skipped and normal time is restored at once.
        while (GetCurrentContinuousTime().Hour != 4) {
            GameMessagePanelUI.Instance.ShowTextMiddle("Fast forwarding to " + destinationTime + "... Press ESC to abort", Color.white, true, Color.black);

            isAdvancingTime = true;
            if (!setSpeed) {
                currentSpeed = 100;
                ChangeTime(currentSpeed);
                setSpeed = true;
            }

            // Escape or any speed preset ends the skip early, leaving the clock wherever it has
            // reached.
            if (Input.GetKeyDown(KeyCode.Escape) || shouldBreakAdvance) {
                shouldBreakAdvance = false;
                break;
            }

            yield return null;
        }

        GameMessagePanelUI.Instance.HidePanel();

        isAdvancingTime = false;
        PlayerInputController.Instance.IsPlayerControlAllowed(true);
        CameraController.Instance.canMoveCamera = true;

        // NormalTime restores speed 1 and sets shouldBreakAdvance again, which SkipNight clears
        // before the next run.
        NormalTime();
    }

    /// <summary>
    /// Time.timeScale scales Time.deltaTime and WaitForSeconds, so it drives both this clock and
    /// scaled-time coroutines such as the seconds counter in StatisticsRepository.
    /// </summary>
    void ChangeTime(float time) {
        Time.timeScale = time;
    }

    public void TogglePauseTime() {
        // Leaving Pause always resumes at normal speed, not at the preset used before the pause.
        if (GetCurrentTimeState() == Enums.TimeState.Pause) {
            NormalTime();
        } else {
            StopTime();
        }
    }

    /// <summary>
    /// A time scale of 0 makes deltaTime 0, so Update keeps running while the clock stands still.
    /// </summary>
    public void StopTime() {
        currentSpeed = 0f;
        ChangeTime(currentSpeed);
        worldTimeData.timeState = Enums.TimeState.Pause;
        UIController.Instance.topPanel.statusBar.EnableDisableTimeTextZoomEffect(false);
        UIController.Instance.topPanel.statusBar.UpdateTimeButtonColors();
    }

    /// <summary>
    /// Like the faster presets, this sets shouldBreakAdvance, which stops a running night skip,
    /// then applies the scale and refreshes the status bar; its stored state is Normal.
    /// </summary>
    public void HalfTime() {
        shouldBreakAdvance = true;
        currentSpeed = 0.5f;
        ChangeTime(currentSpeed);
        worldTimeData.timeState = Enums.TimeState.Normal;
        UIController.Instance.topPanel.statusBar.EnableDisableTimeTextZoomEffect(false);
        UIController.Instance.topPanel.statusBar.UpdateTimeButtonColors();
    }

    public void NormalTime() {
        shouldBreakAdvance = true;
        currentSpeed = 1f;
        ChangeTime(currentSpeed);
        worldTimeData.timeState = Enums.TimeState.Normal;
        UIController.Instance.topPanel.statusBar.EnableDisableTimeTextZoomEffect(false);
        UIController.Instance.topPanel.statusBar.UpdateTimeButtonColors();
    }

    /// <summary>
    /// The zoom effect on the time text is turned on only by the double and triple presets.
    /// </summary>
    public void DoubleTime() {
        shouldBreakAdvance = true;
        currentSpeed = 3f;
        ChangeTime(currentSpeed); //The value should be 2f but we have checked the math, and it is precise.
        worldTimeData.timeState = Enums.TimeState.Double;
        UIController.Instance.topPanel.statusBar.EnableDisableTimeTextZoomEffect(true);
        UIController.Instance.topPanel.statusBar.UpdateTimeButtonColors();
    }

    public void TripleTime() {
        shouldBreakAdvance = true;
        currentSpeed = 7f;
        ChangeTime(currentSpeed); //The value should be 3f but we have checked the math, and it is precise.
        worldTimeData.timeState = Enums.TimeState.Triple;
        UIController.Instance.topPanel.statusBar.EnableDisableTimeTextZoomEffect(true);
        UIController.Instance.topPanel.statusBar.UpdateTimeButtonColors();
    }

    /// <summary>
    /// The indices are overwritten first; the DateTime constructor then throws
    /// ArgumentOutOfRangeException for values outside calendar ranges, such as hour 24 or minute
    /// 60.
    /// </summary>
    void SetWorldTime(int yearIndex, int monthIndex, int dayIndex, int hourIndex, int minuteIndex, int secondIndex) {
        this.yearIndex = yearIndex;
        this.monthIndex = monthIndex;
        this.dayIndex = dayIndex;
        this.hourIndex = hourIndex;
        this.minuteIndex = minuteIndex;
        this.secondIndex = secondIndex;

        worldTimeData.worldTime.Time = new DateTime(yearIndex, monthIndex, dayIndex, hourIndex, minuteIndex, secondIndex); //Time
    }

    /// <summary>
    /// Sets only the 12-day game year and day, leaving the DateTime and the indices untouched.
    /// </summary>
    void SetWorldDate(int year, int day) {
        worldTimeData.worldTime.Year = year;
        worldTimeData.worldTime.Day = day;
    }

    /// <summary>
    /// Keeps the current date and second, then regenerates weather and continuous job tasks for the
    /// new time.
    /// </summary>
    public void SetTime(int hourIndex, int minuteIndex) {
        SetWorldTime(yearIndex, monthIndex, dayIndex, hourIndex, minuteIndex, secondIndex);
        ResetTimeDependencies();
    }

    /// <summary>
    /// Changes only the game year and day in worldTime, not the calendar indices or the DateTime,
    /// then regenerates the time-dependent systems.
    /// </summary>
    public void SetDate(int yearIndex, int dayIndex) {
        worldTimeData.worldTime.Year = yearIndex;
        worldTimeData.worldTime.Day = dayIndex;

        ResetTimeDependencies();
    }

    /// <summary>
    /// Restores the DateTime from its saved string first, then adopts the loaded instance and
    /// copies its DateTime into the indices, so Update continues from the saved moment.
    /// </summary>
    public void SetWorldTimeData(WorldTimeData worldTimeData) {
        worldTimeData.SetWorldTimeFromSerializer();

        this.worldTimeData = worldTimeData;

        SetWorldTime(worldTimeData.worldTime.Time.Year, worldTimeData.worldTime.Time.Month, worldTimeData.worldTime.Time.Day,
            worldTimeData.worldTime.Time.Hour, worldTimeData.worldTime.Time.Minute, worldTimeData.worldTime.Time.Second);
        SetWorldDate(worldTimeData.worldTime.Year, worldTimeData.worldTime.Day);
    }

    /// <summary>
    /// The flag is set even when the state matches no case, and in that case the time is left
    /// unchanged.
    /// </summary>
    public void SetDayState(Enums.DayState state) {
        timeWasManuallyChanged = true;

        switch (state) {
            case (Enums.DayState.Morning):
                SetTime(6, 0);
                break;
            case (Enums.DayState.Forenoon):
                SetTime(10, 0);
                break;
            case (Enums.DayState.Noon):
                SetTime(12, 0);
                break;
            case (Enums.DayState.Afternoon):
                SetTime(14, 0);
                break;
            case (Enums.DayState.Evening):
                SetTime(18, 0);
                break;
            case (Enums.DayState.Night):
                SetTime(22, 0);
                break;
        }
    }

    public DateTime GetCurrentContinuousTime() {
        return worldTimeData.worldTime.Time;
    }

    public TimeSpan GetCurrentContinuousTimeAsTimeSpan() {
        return new TimeSpan(worldTimeData.worldTime.Time.Hour, worldTimeData.worldTime.Time.Minute, worldTimeData.worldTime.Time.Second);
    }

    /// <summary>
    /// Builds the time from today's indices and keeps the current game second.
    /// </summary>
    public DateTime GetTodaysContinuousTimeAtHourMinute(int inputHour, int inputMinute) {
        return new DateTime(yearIndex, monthIndex, dayIndex, inputHour, inputMinute, secondIndex);
    }

    /// <summary>
    /// Returns a new WorldTime on each call.
    /// </summary>
    public WorldTime GetCurrentWorldTime() {
        return new WorldTime(worldTimeData.worldTime.Time, worldTimeData.worldTime.Year, worldTimeData.worldTime.Day);
    }

    public WorldTime GetTodaysWorldTimeAtHourMinute(int inputHour, int inputMinute) {
        return new WorldTime(GetTodaysContinuousTimeAtHourMinute(inputHour, inputMinute), GetCurrentWorldTime().year, GetCurrentWorldTime().day);
    }

    /// <summary>
    /// Checks today first and then up to six days ahead, keeping the current time of day: on a
    /// Wednesday, asking for Friday returns now plus two days and asking for Wednesday returns now.
    /// Unspecified never matches, so it falls back to now.
    /// </summary>
    public DateTime GetNextPossibleDateBaseOnWeekday(Enums.Weekday day) {
        for (int i = 0; i < 7; i++) {
            if (GetWeekdayByDateTime(GetCurrentContinuousTime().AddDays(i)) == day) {
                return GetCurrentContinuousTime().AddDays(i);
            }
        }
        return GetCurrentContinuousTime();
    }

    /// <summary>
    /// Refreshes the saved time string and returns the live instance, so changes the caller makes
    /// to it affect the running clock.
    /// </summary>
    public WorldTimeData GetWorldTimeData() {
        worldTimeData.SetWorldTimeForSerializer();

        return worldTimeData;
    }

    public Enums.TimeState GetCurrentTimeState() {
        return worldTimeData.timeState;
    }

    public Enums.DayState GetCurrentDayState() {
        return Utils.GetDayStateFromDateTime(GetCurrentContinuousTime());
    }

    public Enums.Season GetCurrentSeason() {
        return worldTimeData.season;
    }

    /// <summary>
    /// Hours 6 through 8 are inclusive, so 06:00 to 08:59 counts as sunrise; the sunset check below
    /// covers 18:00 to 20:59 in the same way.
    /// </summary>
    public bool CheckIfTimeIsSunrise(TimeSpan time) {
        if (time.Hours >= 6 && time.Hours <= 8) {
            return true;
        } else {
            return false;
        }
    }

    public bool CheckIfTimeIsSunset(TimeSpan time) {
        if (time.Hours >= 18 && time.Hours <= 20) {
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Night runs from the hour of Utils.nightTime up to midnight and from midnight up to the hour
    /// of Utils.morningTime; only hours are compared, so the minutes in those times are ignored.
    /// </summary>
    public bool CheckIfTimeIsDayTime(TimeSpan time) {
        if ((time.Hours >= Utils.nightTime.Hours && time.Hours < 24) || (time.Hours >= 0 && time.Hours < Utils.morningTime.Hours)) {
            return false;
        } else {
            return true;
        }
    }

    public Enums.Weekday GetTodaysWeekday() {
        return GetWeekdayByDateTime(GetCurrentContinuousTime());
    }

    public Enums.Weekday GetTomorrowsWeekday() {
        return GetWeekdayByDateTime(GetCurrentWorldTime().Time.AddDays(1));
    }

    public Enums.Weekday GetWeekdayByDateTime(DateTime currentDay) {
        switch (currentDay.DayOfWeek) {
            case DayOfWeek.Monday:
                return Enums.Weekday.Monday;
            case DayOfWeek.Tuesday:
                return Enums.Weekday.Tuesday;
            case DayOfWeek.Wednesday:
                return Enums.Weekday.Wednesday;
            case DayOfWeek.Thursday:
                return Enums.Weekday.Thursday;
            case DayOfWeek.Friday:
                return Enums.Weekday.Friday;
            case DayOfWeek.Saturday:
                return Enums.Weekday.Saturday;
            case DayOfWeek.Sunday:
                return Enums.Weekday.Sunday;
            default:
                return Enums.Weekday.Unspecified;
        }
    }

    /// <summary>
    /// Numbers Monday as 0 through Sunday as 6, unlike DayOfWeek, where Sunday is 0;
    /// GetDayIndexByWeekdayType is the inverse and returns -1 for Unspecified.
    /// </summary>
    public Enums.Weekday GetWeekdayByDayIndex(int dayIndex) {
        switch (dayIndex) {
            case 0:
                return Enums.Weekday.Monday;
            case 1:
                return Enums.Weekday.Tuesday;
            case 2:
                return Enums.Weekday.Wednesday;
            case 3:
                return Enums.Weekday.Thursday;
            case 4:
                return Enums.Weekday.Friday;
            case 5:
                return Enums.Weekday.Saturday;
            case 6:
                return Enums.Weekday.Sunday;
            default:
                return Enums.Weekday.Unspecified;
        }
    }

    public int GetDayIndexByWeekdayType(Enums.Weekday weekday) {
        switch (weekday) {
            case Enums.Weekday.Monday:
                return 0;
            case Enums.Weekday.Tuesday:
                return 1;
            case Enums.Weekday.Wednesday:
                return 2;
            case Enums.Weekday.Thursday:
                return 3;
            case Enums.Weekday.Friday:
                return 4;
            case Enums.Weekday.Saturday:
                return 5;
            case Enums.Weekday.Sunday:
                return 6;
            default:
                return -1;
        }
    }

    /// <summary>
    /// Drops the date and keeps only the time of day.
    /// </summary>
    public TimeSpan GetTimeSpanFromDateTime(DateTime dateTime) {
        return new TimeSpan(dateTime.Hour, dateTime.Minute, dateTime.Second); //Should only work for peak schedules
    }

    //Observers
    public void Subscribe(IObserverSecondsTime observer) {
        // Duplicate subscriptions are ignored, so each observer is notified at most once per unit.
        if (!observerSecondsList.Contains(observer)) {
            observerSecondsList.Add(observer);
        }
    }

    public void Subscribe(IObserverMinutesTime observer) {
        if (!observerMinutesList.Contains(observer)) {
            observerMinutesList.Add(observer);
        }
    }

    public void Subscribe(IObserverHoursTime observer) {
        if (!observerHoursList.Contains(observer)) {
            observerHoursList.Add(observer);
        }
    }

    public void Subscribe(IObserverDaysTime observer) {
        if (!observerDaysList.Contains(observer)) {
            observerDaysList.Add(observer);
        }
    }

    /// <summary>
    /// Loops by index over the live list and re-reads Count on each pass, so an observer that
    /// subscribes or unsubscribes inside its callback changes which entries the rest of the pass
    /// reaches.
    /// </summary>
    public void NotifyObservers(Enums.TimeUnit timeUnit) {
        switch (timeUnit) {
            case Enums.TimeUnit.Second:
                for (int i = 0; i < observerSecondsList.Count; i++) {
                    observerSecondsList[i].NotifySecondHasPassed();
                }
                break;
            case Enums.TimeUnit.Minute:
                for (int i = 0; i < observerMinutesList.Count; i++) {
                    observerMinutesList[i].NotifyMinuteHasPassed();
                }
                break;
            case Enums.TimeUnit.Hour:
                for (int i = 0; i < observerHoursList.Count; i++) {
                    observerHoursList[i].NotifyHourHasPassed();
                }
                break;
            case Enums.TimeUnit.Day:
                for (int i = 0; i < observerDaysList.Count; i++) {
                    observerDaysList[i].NotifyDayHasPassed();
                }
                break;
        }
    }

    public void Unsubscribe(IObserverSecondsTime observer) {
        observerSecondsList.Remove(observer);
    }

    public void Unsubscribe(IObserverMinutesTime observer) {
        observerMinutesList.Remove(observer);
    }

    public void Unsubscribe(IObserverHoursTime observer) {
        observerHoursList.Remove(observer);
    }

    public void Unsubscribe(IObserverDaysTime observer) {
        observerDaysList.Remove(observer);
    }

    /// <summary>
    /// Removes null entries from each list in two passes, collecting them first and removing them
    /// afterwards, so no list changes while it is being looped over.
    /// </summary>
    public void ClearObservers() {
        List<IObserverSecondsTime> observerSecondsListNullsTemp = new List<IObserverSecondsTime>();
        for (int i = 0; i < observerSecondsList.Count; i++) {
            if (observerSecondsList[i] == null) {
                observerSecondsListNullsTemp.Add(observerSecondsList[i]);
            }
        }
        for (int i = 0; i < observerSecondsListNullsTemp.Count; i++) {
            observerSecondsList.Remove(observerSecondsListNullsTemp[i]);
        }

        List<IObserverMinutesTime> observerMinutesListNullsTemp = new List<IObserverMinutesTime>();
        for (int i = 0; i < observerMinutesList.Count; i++) {
            if (observerMinutesList[i] == null) {
                observerMinutesListNullsTemp.Add(observerMinutesList[i]);
            }
        }
        for (int i = 0; i < observerMinutesListNullsTemp.Count; i++) {
            observerMinutesList.Remove(observerMinutesListNullsTemp[i]);
        }

        List<IObserverHoursTime> observerHoursListNullsTemp = new List<IObserverHoursTime>();
        for (int i = 0; i < observerHoursList.Count; i++) {
            if (observerHoursList[i] == null) {
                observerHoursListNullsTemp.Add(observerHoursList[i]);
            }
        }
        for (int i = 0; i < observerHoursListNullsTemp.Count; i++) {
            observerHoursList.Remove(observerHoursListNullsTemp[i]);
        }

        List<IObserverDaysTime> observerDaysListNullsTemp = new List<IObserverDaysTime>();
        for (int i = 0; i < observerDaysList.Count; i++) {
            if (observerDaysList[i] == null) {
                observerDaysListNullsTemp.Add(observerDaysList[i]);
            }
        }
        for (int i = 0; i < observerDaysListNullsTemp.Count; i++) {
            observerDaysList.Remove(observerDaysListNullsTemp[i]);
        }
    }

    /// <summary>
    /// Called after a manual time or date change so that weather and continuous job tasks are
    /// rebuilt for the new moment.
    /// </summary>
    public void ResetTimeDependencies() {
        WeatherController.Instance.RegenerateWeather();
        JobTaskController.Instance.RegenerateContinuousJobTasks();
    }
}
