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
        public MainMenuWorldTests() => SceneManager.LoadScene("MainMenuWorld");

        protected override bool Counts(LogType type) => type == LogType.Exception && SceneManager.GetActiveScene().name == "MainMenuWorld";

        [Fact]
        public void MainMenuRuns300FramesAndShowsItsPanel()
        {
            PlayerLoopRunner.Run(300);

            Assert.Empty(exceptions);
            Assert.Equal("LAUNCH AIRPORT", FlipRowText("LaunchAirportButton"));
            Assert.Equal("QUIT", FlipRowText("QuitButton"));
            Assert.Null(GameObject.Find("Canvas/Background/LoadingText"));
        }

        [Fact]
        public void NewAirportIsHandedOnToSandboxWorld()
        {
            PlayerLoopRunner.Run(100);
            var handler = GameObject.Find("PlayerSessionProfileDataObject").GetComponent<MainMenuWorldLoadHandler>();
            AirportCreationMenuUI creation = AirportCreationMenuUI.Instance;

            Click(GameObject.Find("LaunchAirportButton").transform);
            Type(creation.createCEOPanel, "CEOFirstName", "Ada");
            Type(creation.createCEOPanel, "CEOLastName", "Lovelace");
            Click(creation.createCEOPanel.Find("ContinueButton"));
            Input.mousePosition = new Vector3(Screen.width / 2f + 60f, Screen.height / 2f + 30f);
            OnlineMapsControlBase.instance.OnMapClick();
            Click(creation.setAirportLocationPanel.Find("ContinueButton"));
            Type(creation.createAirportPanel, "AirportName", "Lovelace International");
            Type(creation.createAirportPanel, "AirportIATA", "lvl");
            creation.createAirportPanel.Find("DifficultySetting/Slider").GetComponent<Slider>().value = 2f;
            Click(creation.createAirportPanel.Find("StartGameButton"));
            for (int i = 0; i < 600 && SceneManager.GetActiveScene().name != "SandboxWorld"; i++) PlayerLoopRunner.RunFrame();

            Assert.Empty(exceptions);
            Assert.Equal("SandboxWorld", SceneManager.GetActiveScene().name);
            Assert.True(handler, "the profile object is kept on the scene load");
            Assert.Equal(Enums.GameLoadSetting.NewGame, handler.gameLoadSetting);
            NewPlayerSessionProfileData profile = handler.GetNewGamePlayerProfileData();
            Assert.Equal("Ada", profile.playerFirstName);
            Assert.Equal("Lovelace", profile.playerLastName);
            Assert.NotNull(profile.playerAppearance);
            Assert.NotEqual(Vector2.zero, profile.playerAirportLocation);
            Assert.Equal("Lovelace International", profile.playerAirportName);
            Assert.Equal("LVL", profile.playerAirportIATACode);
            Assert.Equal(Enums.DifficultySetting.Difficult, profile.playerDifficultySetting);
        }

        private static string FlipRowText(string button) =>
            new string(GameObject.Find(button).GetComponentsInChildren<FlipTileUI>().Select(t => t.GetCurrentFlipTileCharacter()).ToArray()).Trim();

        private static void Type(Transform panel, string field, string text) => panel.Find(field + "/InputField").GetComponent<InputField>().text = text;

    }
}
