// Stand-in for Unity's scene manager: scenes are built in code by the builders that the Player registers.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
        public string name { get; }
        public int buildIndex { get; }
        public bool IsValid() => name != null;
        public bool isLoaded => name != null;
    }

    public static class SceneManager
    {
        private static readonly List<KeyValuePair<string, Action>> builders = new List<KeyValuePair<string, Action>>();
        private static Scene activeScene;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static void RegisterSceneBuilder(string sceneName, Action build)
        {
            builders.RemoveAll(b => b.Key == sceneName);
            builders.Add(new KeyValuePair<string, Action>(sceneName, build));
        }

        public static Scene GetActiveScene() => activeScene;

        /// <summary>
        /// An unregistered index throws here; Unity logs an error instead.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => LoadScene(builders[sceneBuildIndex].Key);

        public static void LoadScene(string sceneName) => PlayerLoopRunner.RequestScene(sceneName);

        internal static void Build(string sceneName)
        {
            int index = builders.FindIndex(b => b.Key == sceneName);
            if (index < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has no builder.");
                return;
            }
            activeScene = new Scene(sceneName, index);
            builders[index].Value();
            sceneLoaded?.Invoke(activeScene, LoadSceneMode.Single);
        }
    }
}
