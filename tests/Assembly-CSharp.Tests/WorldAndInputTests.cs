/*
 * Plays a new sandbox game through simulated keys, UI clicks and console commands, then checks the
 * game state each input should change. Paths under the UI controller's canvas locate buttons,
 * panels and the console, and every access walks the hierarchy again instead of caching a
 * Transform. Command opens the console if needed, focuses its input field, sets the text and
 * submits with Return. ConsoleLines and SunAt read the results back, from the console log and from
 * the light named Sun. Each test ends by asserting that no exceptions were collected while it ran.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace AirportCEO.Tests
{
    // A new SandboxWorld game played through the keyboard, the development console and the top panel: light and seasons,
    // weather and forecast, notifications, loading in game, the console and the keyboard shortcuts.
    public class WorldAndInputTests : GameSceneTest
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every fact starts from its own freshly
        /// started sandbox.
        /// </summary>
        public WorldAndInputTests() => StartSandbox();

        private static Transform Canvas => UIController.Instance.transform.Find("Canvas");
        private static Transform StatusBar => Canvas.Find("TopPanel/StatusBar");
        private static Transform Console => Canvas.Find("DevelopmentPanel/ConsoleDisplay");

        // Types a command into the development console (F9 opens it): a click on its field, the text, Return.
        private static void Command(string command)
        {
            // The active check means repeated commands press F9 only when the console is closed,
            // not on every call.
            if (!Console.gameObject.activeInHierarchy) PressKey(KeyCode.F9);
            InputField field = Console.Find("ConsoleInputField").GetComponent<InputField>();
            // The left click on the field comes before the text and Return, the same order a
            // player would use.
            field.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
            field.text = command;
            PressKey(KeyCode.Return);
        }

        /// <summary>
        /// Returns the text of every log line in hierarchy order; the tests match typed input by
        /// its "&lt;&lt; " suffix and replies by "&gt;&gt; ".
        /// </summary>
        private static string[] ConsoleLines() => Console.Find("LogMessageList").GetComponentsInChildren<Text>().Select(t => t.text).ToArray();

        private static Color SunAt(string time)
        {
            Command("set time " + time);
            // Two frames pass before the Sun's colour is read, so the colour reflects the new
            // time.
            PlayerLoopRunner.Run(2);
            return GameObject.Find("Sun").GetComponent<Light>().color;
        }

        [Fact]
        public void TheSunColoursWithTheHourAndTheSeasonIconWithTheSeason()
        {
            // Noon's colour must be fully opaque, and dusk must differ from it.
            Color noon = SunAt("12:00"), dusk = SunAt("19:30");
            Assert.Equal(1f, noon.a);
            Assert.NotEqual(noon, dusk);

            // Day 2 of spring; past midnight comes day 3, the first of summer.
            Image seasonIcon = StatusBar.Find("TimeDisplay/SeasonIcon").GetComponent<Image>();
            Sprite spring = seasonIcon.sprite;
            Assert.NotNull(spring);
            Command("set date 01/02");
            Command("set time 23:59");
            // Triple speed carries the clock past midnight into the next day.
            Click(StatusBar.Find("TimeControl/TripleTimeButton"));
            RunUntil(() => TimeController.Instance.GetCurrentSeason() == Enums.Season.Summer, 100);
            RunUntil(() => seasonIcon.sprite != spring, 100);
            // Assert.Same checks for the very sprite object the game keeps as its summer icon, not
            // just an equal one.
            Assert.Same(DataPlaceholder.Instance.summerSeasonIcon, seasonIcon.sprite);
            Assert.Empty(exceptions);
        }

        [Fact]
        public void TheTwoWeeksAheadBringRainOrSnowWhichFallsAndAWeatherStationForecastsThem()
        {
            // The fourteen days of weather the game plans at the start hold spells of rain, snow, hail or sleet.
            Assert.Equal(14, WeatherController.Instance.climateData.weatherDays.Count);
            // At least one spell across all planned days must release precipitation.
            Assert.Contains(WeatherController.Instance.climateData.weatherDays.SelectMany(day => day.weatherList), spell => spell.actualWeatherData.willReleasePrecipitation);

            // A spell of rain makes it rain: the development panel (F10) turns the weather to rain.
            var weather = WeatherController.Instance.weatherSystemConfigurator;
            PressKey(KeyCode.F10);
            Dropdown state = Canvas.Find("DevelopmentPanel/ActionDisplay/Columns/Column2/WeatherGroup/WeatherStateDropdown").GetComponent<Dropdown>();
            // Setting Dropdown.value raises its change callback, just as picking an option by hand
            // does; the option is found by its text matching the enum name.
            state.value = state.options.FindIndex(option => option.text == Enums.WeatherCondition.Rainy.ToString());
            PlayerLoopRunner.Run(2);
            Assert.True(weather.rain);
            Assert.True(weather.intensity > 0f);

            // Without a weather station the weather panel has no connection and shows no forecast.
            Click(StatusBar.Find("PanelButtons/WeatherButton"));
            PlayerLoopRunner.Run(5);
            Transform panel = Canvas.Find("TopPanel/WeatherPanel");
            // A visible connection notice and a hidden forecast list together mean no station is
            // connected.
            Assert.True(panel.Find("ConnectionStatus").gameObject.activeSelf);
            Assert.False(panel.Find("ForecastList").gameObject.activeSelf);

            // A weather station built from the build menu connects the panel: the days ahead are listed.
            RunUntil(() => AirportController.Instance.hasDeliverySite, 300);
            ClickBuildButton("Structures", "BasicWeatherStation");
            PointAt(700f, 160f);
            Press(0);
            Press(1);
            // Waits until the placed station registers with the airport before the panel is opened
            // again.
            RunUntil(() => AirportController.Instance.hasWeatherStation, 300);
            Click(StatusBar.Find("PanelButtons/WeatherButton"));
            PlayerLoopRunner.Run(30);
            // The panel is read only after a second click on the weather button, made 30 frames
            // after the first.
            Click(StatusBar.Find("PanelButtons/WeatherButton"));
            PlayerLoopRunner.Run(5);
            Assert.False(panel.Find("ConnectionStatus").gameObject.activeSelf);
            Transform[] days = panel.Find("ForecastList").Cast<Transform>().Where(day => day.gameObject.activeSelf).ToArray();
            // Thirteen active rows are expected from the fourteen planned days, and per the next
            // line the first row is the day after the current one.
            Assert.Equal(13, days.Length);
            Assert.Equal(TimeController.Instance.GetCurrentContinuousTime().AddDays(1).DayOfWeek.ToString(), days[0].Find("DayText").GetComponent<Text>().text);
            Assert.All(days, day => Assert.NotEmpty(day.Find("TemperatureText").GetComponent<Text>().text));
            Assert.Empty(exceptions);
        }

        [Fact]
        public void ANotificationIsListedInItsPanelAndDismissed()
        {
            Click(StatusBar.Find("NotificationsBar/OperationsAndIncidentsButton"));
            PlayerLoopRunner.Run(5);
            Transform list = Canvas.Find("TopPanel/NotificationsPanel/ContainerList/List");
            NotificationContainerUI[] containers = list.GetComponentsInChildren<NotificationContainerUI>();
            Assert.NotEmpty(containers);
            NotificationContainerUI first = containers[0];
            Assert.Equal(first.currentNotification.message, first.transform.Find("NotificationText").GetComponent<Text>().text);
            Assert.Contains(first.currentNotification.referenceID, NotificationsController.Instance.allNotifications.Keys);

            Click(first.transform.Find("ButtonRow/ClearButton"));
            PlayerLoopRunner.Run(2);
            // Unity's bool conversion of a destroyed component is false, so this asserts the
            // container was destroyed; its managed fields stay readable for the next line.
            Assert.False(first);
            Assert.DoesNotContain(first.currentNotification.referenceID, NotificationsController.Instance.allNotifications.Keys);
            // Exactly one container should be gone from the list.
            Assert.Equal(containers.Length - 1, list.GetComponentsInChildren<NotificationContainerUI>().Length);
            Assert.Empty(exceptions);
        }

        [Fact]
        public void AGameSavedAndLoadedFromTheGameMenuComesBack()
        {
            // The cheat raises funds by 1,000,000 (checked in the console test), so the saved
            // value differs from the starting one.
            Command("motherlode");
            float funds = EconomyController.Instance.GetEconomyData().funds;
            Click(StatusBar.Find("TimeControl/GameMenuButton"));
            Click(Canvas.Find("GameMenuPanel/SaveGameButton"));
            Transform savePanel = Canvas.Find("SaveLoadPanel/SaveGamePanel");
            savePanel.Find("SaveNameInputField").GetComponent<InputField>().text = "Lovelace";
            Click(savePanel.Find("SaveButton"));
            PlayerLoopRunner.Run(20);

            Click(StatusBar.Find("TimeControl/GameMenuButton"));
            Click(Canvas.Find("GameMenuPanel/LoadGameButton"));
            Transform loadPanel = Canvas.Find("SaveLoadPanel/LoadGamePanel");
            // Assert.Single also requires the load list to hold exactly one save, the one just
            // made.
            Click(Assert.Single(loadPanel.Find("Scroll View/Viewport/Content").GetComponentsInChildren<LoadContainerUI>()).transform);
            // Loading puts a new controller in place of this one; keeping the old reference lets
            // the wait below tell the two apart.
            SaveLoadGameDataController running = SaveLoadGameDataController.Instance;
            Click(loadPanel.Find("LoadButton"));
            // Waits until a new controller instance exists and reports that loading is complete.
            RunUntil(() => SaveLoadGameDataController.Instance != running && SaveLoadGameDataController.Instance.loadComplete, 600);

            Assert.Equal(Enums.GameLoadSetting.ContinueGame, SaveLoadGameDataController.Instance.inputGameLoadSetting);
            // The funds after loading must equal those recorded before saving.
            Assert.Equal(funds, EconomyController.Instance.GetEconomyData().funds);
            Assert.Empty(exceptions);
        }

        [Fact]
        public void CommandsTypedIntoTheConsoleAreRunAndAnUnknownOneIsAnswered()
        {
            PressKey(KeyCode.F9);
            Assert.True(Console.gameObject.activeInHierarchy);
            float funds = EconomyController.Instance.GetEconomyData().funds;

            Command("help");
            Command("set time 21:15");
            Command("motherlode");
            // An unknown command must not throw; it is answered with the error line checked below.
            Command("open the pod bay doors");

            // The time and the funds show that the set time and motherlode commands both took
            // effect.
            Assert.Equal(new TimeSpan(21, 15, 0), TimeController.Instance.GetCurrentContinuousTimeAsTimeSpan());
            Assert.Equal(funds + 1000000f, EconomyController.Instance.GetEconomyData().funds);
            string[] lines = ConsoleLines();
            Assert.Contains(lines, l => l.EndsWith("<< help"));
            Assert.Contains(lines, l => l.Contains(">> These commands can be executed:"));
            Assert.Contains(lines, l => l.EndsWith(">> Time set to 21:15!"));
            Assert.Contains(lines, l => l.EndsWith(">> Cheat executed!"));
            Assert.Contains(lines, l => l.EndsWith("<< open the pod bay doors"));
            Assert.Contains(lines, l => l.EndsWith(">> FATAL ERROR: Input does not compute!"));
            // After each submission the input field is left holding the prompt text.
            Assert.Equal("Enter command...", Console.Find("ConsoleInputField").GetComponent<InputField>().text);
            Assert.Empty(exceptions);
        }

        [Fact]
        public void KeysPanAndZoomTheCameraStartTheBulldozerAndSetTheSpeed()
        {
            Transform camera = Camera.main.transform;
            Vector3 start = camera.position;
            // W and D are held together for ten frames, then two frames let the camera settle
            // after release.
            Input.HoldKey(KeyCode.W);
            Input.HoldKey(KeyCode.D);
            PlayerLoopRunner.Run(10);
            Input.ReleaseKey(KeyCode.W);
            Input.ReleaseKey(KeyCode.D);
            PlayerLoopRunner.Run(2);
            Vector3 panned = camera.position;
            Assert.True(panned.x > start.x && panned.y > start.y, "W and D pan up and right: " + start + " -> " + panned);
            // Five more frames with no key held must leave the camera exactly where it stopped.
            PlayerLoopRunner.Run(5);
            Assert.Equal(panned, camera.position);

            // A positive wheel value held for ten frames must raise the camera's z, which is a
            // zoom in.
            Input.SetAxis("Mouse ScrollWheel", 1f);
            PlayerLoopRunner.Run(10);
            Input.SetAxis("Mouse ScrollWheel", 0f);
            Assert.True(camera.position.z > panned.z, "the wheel zooms in: " + panned.z + " -> " + camera.position.z);

            // B starts the bulldozer; 3 sets triple speed, which is a time scale of 7; P pauses,
            // setting the time scale to 0.
            PressKey(KeyCode.B);
            Assert.True(DemolitionController.Instance.demolitionActive);
            PressKey(KeyCode.Alpha3);
            Assert.Equal(Enums.TimeState.Triple, TimeController.Instance.GetCurrentTimeState());
            Assert.Equal(7f, Time.timeScale);
            PressKey(KeyCode.P);
            Assert.Equal(Enums.TimeState.Pause, TimeController.Instance.GetCurrentTimeState());
            Assert.Equal(0f, Time.timeScale);
            Assert.Empty(exceptions);
        }
    }
}
