using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace AirportCEO.Tests
{
    // The SandboxWorld scene started through the Player's builders, as `dotnet run --project Player -- SandboxWorld` does.
    public class SandboxWorldTests : IDisposable
    {
        private readonly string persistentDataPath = Path.Combine(Path.GetTempPath(), "airportceo-sandbox-" + Guid.NewGuid().ToString("N"));
        private readonly List<string> exceptions = new List<string>();

        public SandboxWorldTests()
        {
            PlayerLoopRunner.Reset();
            Directory.CreateDirectory(persistentDataPath);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", persistentDataPath);
            Application.logMessageReceived += RecordException;
        }

        public void Dispose()
        {
            Application.logMessageReceived -= RecordException;
            PlayerLoopRunner.Reset();
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", null);
            Directory.Delete(persistentDataPath, true);
        }

        private void RecordException(string text, string stackTrace, LogType type)
        {
            if (type == LogType.Exception) exceptions.Add(text + Environment.NewLine + stackTrace);
        }

        [Fact]
        public void ANewGameLaunchesAndItsClockRunsWithoutExceptions()
        {
            AirportCEO.Player.Scenes.Register();
            SceneManager.LoadScene("SandboxWorld");
            for (int frame = 0; frame < 10 && !GameController.Instance.gameLaunched; frame++)
                PlayerLoopRunner.RunFrame();

            Assert.True(GameController.Instance.gameLaunched);
            DateTime launchTime = TimeController.Instance.GetCurrentContinuousTime();

            PlayerLoopRunner.Run(2000);

            Assert.True(TimeController.Instance.GetCurrentContinuousTime() > launchTime);
            Assert.Empty(exceptions);
        }
    }
}
