/*
 * Takes a new airport from the main menu into SandboxWorld and back, to check saving, loading, the
 * game clock and a setting kept between games, using the same clicks a player makes. A test builds
 * or changes something, saves it through the status bar's game menu into the Saves folder under
 * persistentDataPath, and then reads the save files directly or reloads them through the main
 * menu's Continue panel. The reloaded world is compared with values captured before saving. Logged
 * errors are collected along with exceptions, so most tests also fail on an error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace AirportCEO.Tests
{
    // Saving the running game through the in-game save panel, continuing it from the main menu, and the game clock.
    public class SaveLoadTests : GameSceneTest
    {
        /// <summary>
        /// Adding Error lets the corrupt-save test find its "Error: ..." entry in the exceptions
        /// list, and makes the other tests fail on any logged error.
        /// </summary>
        protected override bool Counts(LogType type) => type == LogType.Exception || type == LogType.Error;

        // A new airport made in the main menu's wizard and launched in SandboxWorld.
        private static void LaunchNewAirport()
        {
            // The main menu scene is loaded first because the wizard is driven from there.
            SceneManager.LoadScene("MainMenuWorld");
            MainMenuWorldTests.LaunchNewAirport();
        }

        // A terminal dragged over 3x3 foundation tiles from the build menu (walled round by the game), a wall drawn across its inside
        // and a check-in desk put in it (cells 711..722 x 139..150).
        private static void BuildTerminalWithADesk()
        {
            // Each tool use ends with a press of button 1 before the next build button is chosen.
            // The two button-0 presses for the wall mark its two ends.
            BuildingTests.PlaceTerminal();
            ClickBuildButton("Structures", "TerminalWall");
            PointAt(712f, 143f);
            Press(0);
            PointAt(714f, 143f);
            Press(0);
            Press(1);
            ClickBuildButton("Items", "CheckInDesk");
            PointAt(716f, 145f);
            Press(0);
            Press(1);
        }

        /// <summary>
        /// All the in-game panels used below are found under this canvas.
        /// </summary>
        private static Transform Canvas => UIController.Instance.transform.Find("Canvas");

        // Saves the running game as the player does: the status bar's game menu, its save button, a name typed into the save panel, its save button.
        private static void SaveThroughTheSavePanel(string name)
        {
            Click(Canvas.Find("TopPanel/StatusBar/TimeControl/GameMenuButton"));
            Click(Canvas.Find("GameMenuPanel/SaveGameButton"));
            Transform savePanel = Canvas.Find("SaveLoadPanel/SaveGamePanel");
            savePanel.Find("SaveNameInputField").GetComponent<InputField>().text = name;
            Click(savePanel.Find("SaveButton"));
            // The 20 frames give the save time to complete before callers check for its files.
            PlayerLoopRunner.Run(20);
        }

        // Back to the main menu and its Continue panel, as the player goes: the game menu's quit to menu, then the Continue button.
        private static Transform OpenContinuePanel()
        {
            GameController.Instance.QuitGameToMenu();
            // 200 frames let the main menu scene come up before its Continue button is looked up
            // by name.
            PlayerLoopRunner.Run(200);
            Click(GameObject.Find("ContinueAirportButton").transform);
            return ContinueGamePanel.Instance.transform;
        }

        /// <summary>
        /// Short-circuiting checks the scene name and the controller's presence before loadComplete
        /// is read, so the condition can be evaluated while the scene switches.
        /// </summary>
        private void RunUntilLoaded() => RunUntil(() => SceneManager.GetActiveScene().name == "SandboxWorld" && SaveLoadGameDataController.Instance != null
            && SaveLoadGameDataController.Instance.loadComplete, 600);

        /// <summary>
        /// Each save is a folder named after it under Saves, holding files such as GameData.json.
        /// </summary>
        private string SaveFile(string save, string file) => Path.Combine(persistentDataPath, "Saves", save, file);

        [Fact]
        public void ASavedAirportIsListedByContinueAndComesBack()
        {
            LaunchNewAirport();
            BuildTerminalWithADesk();
            // Funds are raised by 12345 so the reloaded value has a change to preserve. The funds,
            // time and counts are captured before saving.
            EconomyController.Instance.AddDirectlyToFunds(12345f);
            float funds = EconomyController.Instance.GetEconomyData().funds;
            DateTime savedTime = TimeController.Instance.GetCurrentContinuousTime();
            savedTime = savedTime.AddTicks(-(savedTime.Ticks % TimeSpan.TicksPerMinute)); // the save keeps the clock to the minute
            int structures = BuildingController.Instance.cachedStructures.Count;
            int persons = AirportController.Instance.GetPersonList().Count;
            // A 3x3 terminal foundation gives 9 tiles.
            Assert.Equal(9, Count(Enums.StructureType.TerminalFoundation));
            int walls = Count(Enums.StructureType.TerminalWall);
            Assert.Equal(44 + 3, walls);
            Assert.True(Assert.Single(BuildingController.Instance.GetListOfSpecificItemType<CheckInDeskController>(Enums.ItemType.CheckInDesk)).isBuilt);

            // The save folder takes the typed name, which is why the file check uses "Lovelace".
            SaveThroughTheSavePanel("Lovelace");
            Assert.True(File.Exists(SaveFile("Lovelace", "GameData.json")));

            Transform continuePanel = OpenContinuePanel();
            // A single entry in the Continue list shows the save's name.
            LoadContainerUI save = Assert.Single(continuePanel.Find("Scroll View/Viewport/Content").GetComponentsInChildren<LoadContainerUI>());
            Assert.Equal("Lovelace", save.transform.Find("Text").GetComponent<Text>().text);
            Click(save.transform);
            Click(continuePanel.Find("LoadButton"));
            RunUntilLoaded();

            // The loaded game records that it was started through Continue.
            Assert.Equal(Enums.GameLoadSetting.ContinueGame, SaveLoadGameDataController.Instance.inputGameLoadSetting);
            Assert.Equal("Lovelace International", GameDataController.Instance.GetUpdatedPlayerSessionProfileData().playerAirport.airportName);
            Assert.Equal(funds, EconomyController.Instance.GetEconomyData().funds);
            // The saved time has been cut to the minute, so a save at 08:14:37 must load between
            // 08:14:00 and 08:15:00.
            Assert.InRange(TimeController.Instance.GetCurrentContinuousTime(), savedTime, savedTime.AddMinutes(1));
            Assert.Equal(structures, BuildingController.Instance.cachedStructures.Count);
            Assert.Equal(9, Count(Enums.StructureType.TerminalFoundation));
            Assert.Equal(walls, Count(Enums.StructureType.TerminalWall));
            CheckInDeskController desk = Assert.Single(BuildingController.Instance.GetListOfSpecificItemType<CheckInDeskController>(Enums.ItemType.CheckInDesk));
            // After the reload the desk must still be built and inside the terminal.
            Assert.True(desk.isBuilt && desk.isInside);
            Assert.Equal(persons, AirportController.Instance.GetPersonList().Count);
            Assert.Empty(exceptions);
        }

        private static int Count(Enums.StructureType type) => BuildingController.Instance.GetListOfSpecificStructureType(type).Count;

        [Fact]
        public void SavingUnderAnExistingNameAsksBeforeOverwriting()
        {
            LaunchNewAirport();
            SaveThroughTheSavePanel("Lovelace");
            EconomyController.Instance.AddDirectlyToFunds(1000f);

            // Saving again under an existing name opens a dialog instead of adding a second save.
            SaveThroughTheSavePanel("Lovelace");
            // includeInactive is true, so even hidden entries count, and there must still be only
            // one.
            Assert.Single(Canvas.Find("SaveLoadPanel/SaveGamePanel/Scroll View/Viewport/Content").GetComponentsInChildren<LoadContainerUI>(true));
            Transform dialog = Canvas.Find("DialogPanel");
            Assert.Equal("Are you sure you want to overwrite this save?", dialog.Find("MessageText").GetComponent<Text>().text);
            // Until Yes is pressed, the file keeps the funds from before the extra 1000.
            Assert.NotEqual(EconomyController.Instance.GetEconomyData().funds, SavedFunds("Lovelace"));
            Click(dialog.Find("YesButton"));

            Assert.Equal(EconomyController.Instance.GetEconomyData().funds, SavedFunds("Lovelace"));
            Assert.Empty(exceptions);
        }

        /// <summary>
        /// Parses GameData.json directly, without going through the game's loading.
        /// </summary>
        private float SavedFunds(string save) => GameDataArrayWrapper.CreateFromJSON(File.ReadAllText(SaveFile(save, "GameData.json"))).economyData.funds;

        [Fact]
        public void ContinueNeedsASelectedSaveAndReportsACorruptOneWithoutFailing()
        {
            LaunchNewAirport();
            SaveThroughTheSavePanel("Lovelace");
            // Overwrites ItemData.json with JSON that ends midway, so loading it has to fail.
            File.WriteAllText(SaveFile("Lovelace", "ItemData.json"), "{\"items\":[{\"itemType\":");

            Transform continuePanel = OpenContinuePanel();
            // Load without a selected save keeps the main menu open and shows a message.
            Click(continuePanel.Find("LoadButton"));
            PlayerLoopRunner.Run(100);
            Assert.Equal("MainMenuWorld", SceneManager.GetActiveScene().name);
            Assert.Equal("You need to select a save to load first!", GameObject.Find("Canvas/DialogPanel/MessageText").GetComponent<Text>().text);

            Click(continuePanel.Find("Scroll View/Viewport/Content").GetComponentInChildren<LoadContainerUI>().transform);
            Click(continuePanel.Find("LoadButton"));
            RunUntilLoaded();

            // This test expects a logged error instead of an empty list. The game still loads, and
            // the airport name comes from GameData.json.
            Assert.Contains(exceptions, e => e.StartsWith("Error: Something went wrong when deserializing!"));
            Assert.Equal("Lovelace International", GameDataController.Instance.GetUpdatedPlayerSessionProfileData().playerAirport.airportName);
        }

        [Fact]
        public void TheClockRunsAtTheChosenSpeedAndHoursAndDaysReachTheirObservers()
        {
            LaunchNewAirport();
            Transform timeControl = Canvas.Find("TopPanel/StatusBar/TimeControl");

            // While paused, the time scale is 0 and the clock stays put over 200 frames.
            Click(timeControl.Find("PauseTimeButton"));
            DateTime paused = TimeController.Instance.GetCurrentContinuousTime();
            PlayerLoopRunner.Run(200);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(Enums.TimeState.Pause, TimeController.Instance.GetCurrentTimeState());
            Assert.Equal(paused, TimeController.Instance.GetCurrentContinuousTime());

            Click(timeControl.Find("DoubleTimeButton"));
            // The test requires a time scale of 3 for double speed, 1 for normal and 7 for triple.
            Assert.Equal(3f, Time.timeScale);
            Click(timeControl.Find("NormalTimeButton"));
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(Enums.TimeState.Normal, TimeController.Instance.GetCurrentTimeState());

            // The console's "set time" puts the clock a minute before midnight; at triple speed the hour and the day pass.
            DevelopmentConsoleController.Instance.AnalyzeConsoleInput("set time 23:59");
            Click(timeControl.Find("TripleTimeButton"));
            Assert.Equal(7f, Time.timeScale);
            // The day counter reaching 2 shows that the midnight rollover happened.
            RunUntil(() => TimeController.Instance.GetCurrentWorldTime().Day == 2, 100);

            // Just after midnight the hour is 0.
            Assert.Equal(0, TimeController.Instance.GetCurrentContinuousTime().Hour);
            Assert.True(File.Exists(SaveFile("AutoSave", "GameData.json")), "the hourly autosave (an hour observer) wrote its save");
            Text date = Canvas.Find("TopPanel/StatusBar/TimeDisplay/DateText").GetComponent<Text>();
            // The date text is polled because it updates some frames after the day changes.
            RunUntil(() => date.text == "DAY 2 (YEAR 1)", 100);
            Assert.Empty(exceptions);
        }

        [Fact]
        public void TheTwelveHourClockChosenInTheSettingsIsShownAndKeptForTheNextGame()
        {
            // The settings are written into the data folder: the test runs on a copy of it.
            string dataPath = Path.Combine(persistentDataPath, "Assets");
            // File.Copy throws when the destination already exists, so the copy folder has to
            // start empty.
            foreach (string file in Directory.GetFiles(Application.dataPath, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(dataPath, Path.GetRelativePath(Application.dataPath, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            // Points the game at the copy, and the finally block clears the variable even when an
            // assertion fails.
            Environment.SetEnvironmentVariable("UNITY_DATA_PATH", dataPath);
            try
            {
                LaunchNewAirport();
                Text time = Canvas.Find("TopPanel/StatusBar/TimeDisplay/TimeText").GetComponent<Text>();
                // A new game starts at 08:00 and shows it in 24-hour form.
                Assert.Equal("08:00", time.text);
                Click(Canvas.Find("TopPanel/StatusBar/TimeControl/GameMenuButton"));
                Click(Canvas.Find("GameMenuPanel/GameplaySettingsButton"));
                // Option 1 of the dropdown is set directly, without clicking through its list.
                Canvas.Find("GameplaySettingsPanel/Panel/ClockSettingDropdown").GetComponent<Dropdown>().value = 1;
                Click(Canvas.Find("GameplaySettingsPanel/SaveButton"));
                RunUntil(() => time.text == "08:00 AM", 300); // the display changes with the next game minute

                // Quitting and launching a new airport shows "08:00 AM" at once, which proves the
                // setting was kept rather than applied to this game only.
                GameController.Instance.QuitGameToMenu();
                LaunchNewAirport();
                Assert.Equal("08:00 AM", Canvas.Find("TopPanel/StatusBar/TimeDisplay/TimeText").GetComponent<Text>().text);
                Assert.Empty(exceptions);
            }
            finally
            {
                Environment.SetEnvironmentVariable("UNITY_DATA_PATH", null);
            }
        }
    }
}
