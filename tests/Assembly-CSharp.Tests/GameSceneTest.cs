using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace AirportCEO.Tests
{
    // Each test starts afresh: the frame loop reset, saves in a temp folder, the Player's scene builders registered,
    // and the exceptions the game logs recorded.
    public abstract class GameSceneTest : IDisposable
    {
        /// <summary>
        /// A new folder for each test instance, so tests never share saves; Dispose deletes it.
        /// </summary>
        protected readonly string persistentDataPath = Path.Combine(Path.GetTempPath(), "airportceo-" + Guid.NewGuid().ToString("N"));
        protected readonly List<string> exceptions = new List<string>();

        protected GameSceneTest()
        {
            PlayerLoopRunner.Reset();
            Directory.CreateDirectory(persistentDataPath);
            // Set before any scene loads; derived constructors that start a game run only after
            // this.
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", persistentDataPath);
            // Application.logMessageReceived is static and holds this instance until it is
            // unsubscribed in Dispose.
            Application.logMessageReceived += Record;
            AirportCEO.Player.Scenes.Register();
        }

        public void Dispose()
        {
            Application.logMessageReceived -= Record;
            PlayerLoopRunner.Reset();
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", null);
            // Deleted with its contents; the Exists check keeps a folder that is already gone from
            // throwing.
            if (Directory.Exists(persistentDataPath)) Directory.Delete(persistentDataPath, true);
        }

        /// <summary>
        /// By default only exceptions count; a derived test can count more log types.
        /// </summary>
        protected virtual bool Counts(LogType type) => type == LogType.Exception;

        private void Record(string text, string stackTrace, LogType type)
        {
            if (Counts(type)) exceptions.Add(type + ": " + text + Environment.NewLine + stackTrace);
        }

        // A new game in SandboxWorld, started as `dotnet run --project Player -- SandboxWorld` does.
        protected static void StartSandbox()
        {
            SceneManager.LoadScene("SandboxWorld");
            RunUntil(() => GameController.Instance != null && GameController.Instance.gameLaunched, 20);
        }

        protected static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            // The condition is checked before each frame and once more after the loop, so
            // conditions that click (as Sign's does) run an extra time.
            for (int frame = 0; frame < maxFrames && !condition(); frame++)
                PlayerLoopRunner.RunFrame();
            // A condition never met fails by assertion; the return value is always true.
            Assert.True(condition(), "condition not met within " + maxFrames + " frames");
            return true;
        }

        /// <summary>
        /// Cast so that both sides of ?? share a type; a transform with neither a Button nor a
        /// Toggle throws NullReferenceException.
        /// </summary>
        protected static void Click(Transform button) =>
            ((IPointerClickHandler)button.GetComponent<Button>() ?? button.GetComponent<Toggle>()).OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });

        // Opens the build tab (Structures, Infrastructure, Items, Areas) of the bottom panel and clicks the build button named there.
        protected static void ClickBuildButton(string tab, string name)
        {
            Transform canvas = GameObject.Find("Canvas").transform;
            Click(canvas.Find("BottomPanel/BuildButtons/" + tab + "Button"));
            Transform button = canvas.Find("PlaceablePanel/" + tab + "Viewport/" + name + "Button");
            // The pointer passes over the button on its way: its description comes up and resets the chosen variation.
            button.GetComponent<BuildButtonAssigner>().OnPointerEnter(new PointerEventData(EventSystem.current));
            Click(button);
            PlayerLoopRunner.Run(2);
        }

        // Recruits the given board seats in the staff panel's board (opened through the status bar's e-mail button), runs the game at
        // triple speed until each has applicants, and hires the first applicant of each; the management panel stays open.
        protected static void HireExecutives(params Enums.EmployeeType[] seats)
        {
            Click(UIController.Instance.topPanel.statusBar.transform.Find("PanelButtons/EmailButton"));
            Transform staff = ManagementPanelController.Instance.transform.Find("StaffPanel");
            Click(ManagementPanelController.Instance.transform.Find("MainTopPanel/StaffButton"));
            Click(staff.Find("HeaderButtons/BoardButton"));
            foreach (Enums.EmployeeType seat in seats)
                staff.Find("BoardPanel/" + seat).GetComponent<ExecutiveUI>().OnPointerClick(new PointerEventData(EventSystem.current));
            Click(UIController.Instance.topPanel.statusBar.transform.Find("TimeControl/TripleTimeButton"));
            // Triple speed, and up to 1500 frames for every seat to have an applicant.
            RunUntil(() => seats.All(seat => AirportController.Instance.GetDictionaryOfPersonType<EmployeeController>().Values
                .Any(e => e.EmployeeModel.employeeType == seat && e.EmployeeModel.hasApplied)), 1500);
            Click(staff.Find("HeaderButtons/ApplicantsButton"));
            foreach (Enums.EmployeeType seat in seats)
            {
                Transform applicant = staff.Find("EmployeeDisplay/EmployeeViewport/EmployeeList").Cast<Transform>()
                    .First(c => c.GetComponent<EmployeeContainerUI>().employee.EmployeeModel.employeeType == seat);
                applicant.GetComponent<EmployeeContainerUI>().OnPointerEnter(new PointerEventData(EventSystem.current));
                Click(applicant.Find("SetEmploymentButton"));
                // One frame for the hire to take before it is checked.
                PlayerLoopRunner.RunFrame();
                Assert.NotNull(AirportController.Instance.GetExecutiveByType(seat));
            }
        }

        // Lets the night pass, in which procurement delivers: the development panel (F10) sets the clock forward to the night (22:00), the
        // game runs past midnight, and the development panel sets the next morning (06:00).
        protected static void PassTheNight()
        {
            Transform dayStates = GameObject.Find("Canvas").transform.Find("DevelopmentPanel/ActionDisplay/Columns/Column2/DayStateGroup");
            PressKey(KeyCode.F10);
            Click(dayStates.Find("NightButton"));
            // Waits for hour 0, so up to 2500 frames after the clock is set to the night.
            RunUntil(() => TimeController.Instance.GetCurrentWorldTime().Time.Hour == 0, 2500);
            Click(dayStates.Find("MorningButton"));
            // F10 pressed again puts the development panel away.
            PressKey(KeyCode.F10);
        }

        // Puts the mouse over a world position, with the view scrolled there as the player would.
        protected static void PointAt(float x, float y)
        {
            Transform camera = Camera.main.transform;
            // The camera's z is kept; moving it onto the point keeps the mouse on screen wherever
            // the point is.
            camera.position = new Vector3(x, y, camera.position.z);
            Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0f));
            PlayerLoopRunner.RunFrame();
        }

        // Presses a key and lets it go, then runs the frames that read it.
        protected static void PressKey(KeyCode key)
        {
            Input.PressKey(key);
            // Two frames so that the key is read and then let go.
            PlayerLoopRunner.Run(2);
        }

        // Presses a mouse button (0 left, 1 right) where the mouse is.
        protected static void Press(int button)
        {
            Input.PressMouseButton(button);
            // Two frames so that the press is read and the button let go.
            PlayerLoopRunner.Run(2);
        }
    }
}
