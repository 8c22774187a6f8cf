// Stand-in for UnityEngine.SceneManagement: scenes built from Resources/Scenes/<name>.prefab.txt placeholders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal int m_Handle;
        public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;
        public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => m_Handle;
    }

    public static class SceneManager
    {
        static Scene active = new Scene { m_Handle = 1 };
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
            Scene old = active;
            foreach (GameObject go in Engine.roots.ToArray())
                if (!go.m_DontDestroy) Engine.DestroyNow(go);
            active = new Scene { m_Handle = old.m_Handle + 1 };
            PrefabLoader.BuildScene(name);
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
    }
}
