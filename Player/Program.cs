// The start: a console program that plays the engine's part. It registers a builder for each scene
// the game loads, loads the scene named on its command line and runs frames until Application.Quit
// or until --frames N have run.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AirportCEO.Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string scene = "MainMenuWorld";
            int frames = -1;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--frames" && i + 1 < args.Length) frames = int.Parse(args[++i]);
                else scene = args[i];
            }
            Scenes.Register();
            SceneManager.LoadScene(scene);
            int ran = PlayerLoopRunner.Run(frames);
            Console.WriteLine("Player: " + ran + " frames run in scene " + SceneManager.GetActiveScene().name + ".");
            return 0;
        }
    }
}
