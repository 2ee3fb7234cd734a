using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace AirportCEO.Tests
{
    // The SandboxWorld scene started through the Player's builders, as `dotnet run --project Player -- SandboxWorld` does.
    public class SandboxWorldTests : GameSceneTest
    {
        [Fact]
        public void ANewGameLaunchesAndItsClockRunsWithoutExceptions()
        {
            StartSandbox();

            Assert.True(GameController.Instance.gameLaunched);
            DateTime launchTime = TimeController.Instance.GetCurrentContinuousTime();

            PlayerLoopRunner.Run(2000);

            // The clock only counts as running if, after those 2000 frames, the continuous time
            // has moved past its value at launch.
            Assert.True(TimeController.Instance.GetCurrentContinuousTime() > launchTime);
            Assert.Empty(exceptions);
        }
    }
}
