/*
 * Tests that load MainMenuWorld through the Player's scene registration and drive it frame by
 * frame. The first test checks the menu's buttons, audio and moving aircraft. The second goes
 * through the new-airport wizard into SandboxWorld. The Counts override records exceptions only
 * while the main menu scene is active, so errors logged after the hand-over to SandboxWorld are
 * not counted. LaunchNewAirport is internal static, so code outside this class in the assembly can
 * reuse the wizard run.
 */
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
    // The main menu built by the Player's scene builder and run by the stand-in's frame loop.
    public class MainMenuWorldTests : GameSceneTest
    {
        // The scene is loaded once the frame begins, as the Player starts it.
        public MainMenuWorldTests()
        {
            SceneManager.LoadScene("MainMenuWorld");
            // One frame runs after the load, so the scene is built before any test body looks it
            // up.
            PlayerLoopRunner.RunFrame();
        }

        /// <summary>
        /// The scene is checked at logging time, so errors are filtered by the scene active then.
        /// </summary>
        protected override bool Counts(LogType type) => type == LogType.Exception && SceneManager.GetActiveScene().name == "MainMenuWorld";

        [Fact]
        public void TheMainMenuShowsItsPanelPlaysItsMusicAndAnAircraftCrossesIt()
        {
            Transform audio = GameObject.Find("Audio").transform;
            Transform aircraft = GameObject.Find("Environment/Aircraft").transform;
            Vector3 start = aircraft.position;
            // The aircraft's world position is compared with the screen's pixel size, and the test
            // waits up to 3000 frames. Then 300 more frames run.
            RunUntil(() => aircraft.position.x > 0f && aircraft.position.x < Screen.width && aircraft.position.y > 0f && aircraft.position.y < Screen.height, 3000);
            PlayerLoopRunner.Run(300);

            Assert.Empty(exceptions);
            Assert.Equal("LAUNCH AIRPORT", FlipRowText("LaunchAirportButton"));
            Assert.Equal("QUIT", FlipRowText("QuitButton"));
            // The loading text is gone once the menu is shown.
            Assert.Null(GameObject.Find("Canvas/Background/LoadingText"));
            AudioSource soundtrack = audio.Find("SoundtrackAudioSource").GetComponent<AudioSource>();
            AudioSource ambiance = audio.Find("TerminalAmbianceAudioSource").GetComponent<AudioSource>();
            Assert.True(soundtrack.isPlaying && ambiance.isPlaying);
            // The volumes are compared to 2 decimal places.
            Assert.Equal(0.35f, soundtrack.volume, 2);
            Assert.Equal(1f, ambiance.volume, 2);
            Assert.NotEqual(start, aircraft.position);
        }

        [Fact]
        public void NewAirportIsHandedOnToSandboxWorld()
        {
            // The value starts at -1, so a callback that never ran would show in the profile
            // check.
            int hair = -1;
            Vector2 location = Vector2.zero;
            LaunchNewAirport(ceo =>
            {
                // The face buttons switch the gender (and draw the other parts anew); the hair buttons step through the hair styles.
                CEOAvatarBuilderUI avatar = CEOAvatarBuilderUI.Instance;
                Sprite[] femaleFaces = GameObject.Find("DataPlaceholder").GetComponent<DataPlaceholderPerson>().personPhotoFacesFemale;
                // The gender is read from whether the face sprite is one of the female faces.
                bool female = Array.IndexOf(femaleFaces, avatar.face.sprite) >= 0;
                Click(ceo.Find("CEOAvatarBuilder/FaceForwardButton"));
                Assert.NotEqual(female, Array.IndexOf(femaleFaces, avatar.face.sprite) >= 0);
                hair = Array.IndexOf(avatar.currentPersonPhotoHairs, avatar.hair.sprite);
                Click(ceo.Find("CEOAvatarBuilder/HairBackButton"));
                Click(ceo.Find("CEOAvatarBuilder/HairBackButton"));
                // Two steps back across three hair styles equal one step forward: from 0, back
                // gives 2, back again gives 1 = (0 + 1) % 3.
                Assert.Equal((hair + 1) % 3, Array.IndexOf(avatar.currentPersonPhotoHairs, avatar.hair.sprite));
                hair = (hair + 1) % 3;
            }, () => location = MapController.Instance.GetAirportLocationMapMarkerPosition());

            Assert.Empty(exceptions);
            Assert.Equal(Enums.GameLoadSetting.NewGame, SaveLoadGameDataController.Instance.inputGameLoadSetting);
            PlayerSessionProfileData profile = GameDataController.Instance.GetUpdatedPlayerSessionProfileData();
            Assert.Equal("Ada Lovelace", profile.PlayerFullName);
            Assert.Equal(hair, profile.playerAppearance.photoHairIndex);
            Assert.Same(profile.playerAppearance, AirportController.Instance.GetPersonList().Values.OfType<EmployeeController>()
                .Single(e => e.EmployeeModel.employeeType == Enums.EmployeeType.CEO).EmployeeModel.personApperance);
            // The map callback must have run and read a non-zero marker.
            Assert.NotEqual(Vector2.zero, location);
            // The marker's x and y are stored as longitude and latitude.
            Assert.Equal(location, new Vector2((float)profile.playerAirport.longitude, (float)profile.playerAirport.latitude));
            Assert.Equal("Lovelace International", profile.playerAirport.airportName);
            // "lvl" was typed, so the IATA code is stored in upper case.
            Assert.Equal("LVL", profile.playerAirport.airportIATACode);
            // A slider value of 2 gives the Difficult setting.
            Assert.Equal(Enums.DifficultySetting.Difficult, profile.playerDifficultySetting);
        }

        // A new airport made in the wizard as the player makes it, from the shown main menu to the launched SandboxWorld game: the CEO's
        // names (atTheCEOPanel may use the avatar's buttons), the airport's spot chosen by a press on the map (mapPress pixels off its centre),
        // its name, code and difficulty.
        internal static void LaunchNewAirport(Action<Transform> atTheCEOPanel = null, Action atTheMap = null, Vector2? mapPress = null)
        {
            // 100 frames let the main menu finish building before the launch button is clicked.
            PlayerLoopRunner.Run(100);
            AirportCreationMenuUI creation = AirportCreationMenuUI.Instance;
            Click(GameObject.Find("LaunchAirportButton").transform);
            TypeInto(creation.createCEOPanel, "CEOFirstName", "Ada");
            TypeInto(creation.createCEOPanel, "CEOLastName", "Lovelace");
            atTheCEOPanel?.Invoke(creation.createCEOPanel);
            Click(creation.createCEOPanel.Find("ContinueButton"));
            Vector2 press = mapPress ?? new Vector2(60f, 30f);
            // The map is pressed in screen pixels, relative to the screen centre, without moving
            // the camera. The default is 60 right and 30 up.
            Input.mousePosition = new Vector3(Screen.width / 2f + press.x, Screen.height / 2f + press.y);
            Input.PressMouseButton(0);
            // Two frames let the map read the press and place the marker.
            PlayerLoopRunner.Run(2);
            atTheMap?.Invoke();
            Click(creation.setAirportLocationPanel.Find("ContinueButton"));
            TypeInto(creation.createAirportPanel, "AirportName", "Lovelace International");
            TypeInto(creation.createAirportPanel, "AirportIATA", "lvl");
            creation.createAirportPanel.Find("DifficultySetting/Slider").GetComponent<Slider>().value = 2f;
            Click(creation.createAirportPanel.Find("StartGameButton"));
            // Waits up to 700 frames for the scene switch and the launch; RunUntil fails the test
            // otherwise.
            RunUntil(() => SceneManager.GetActiveScene().name == "SandboxWorld" && GameController.Instance != null && GameController.Instance.gameLaunched, 700);
        }

        private static string FlipRowText(string button) =>
            new string(GameObject.Find(button).GetComponentsInChildren<FlipTileUI>().Select(t => t.GetCurrentFlipTileCharacter()).ToArray()).Trim();

        /// <summary>
        /// Setting the text fires the field's value-changed event, as typing would.
        /// </summary>
        private static void TypeInto(Transform panel, string field, string text) => panel.Find(field + "/InputField").GetComponent<InputField>().text = text;
    }
}
