// Stand-in for UnityEngine.SceneManagement: scenes built from Resources/Scenes/<name>.prefab.txt placeholders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    /// <summary>The scene handed to sceneLoaded; the game reads nothing of it.</summary>
    public struct Scene { }

    public static class SceneManager
    {
        static string pending;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Loads at the end of the current frame, as Unity does on the next one.</summary>
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) { pending = sceneName; }

        internal static void ProcessPending()
        {
            if (pending == null) return;
            string name = pending;
            pending = null;
            foreach (GameObject go in Engine.roots.ToArray())
                if (!go.m_DontDestroy) Engine.DestroyNow(go);
            PrefabLoader.BuildScene(name);
            sceneLoaded?.Invoke(new Scene(), LoadSceneMode.Single);
        }
    }
}
