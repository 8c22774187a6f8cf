using Steamworks;
using UnityEngine;

namespace Valvara.Manager
{
    /// <summary>
    /// Steam的启动：首次使用时创建并常驻，启动ServerInterfaceManager，每帧运行Steam回调
    /// </summary>
    public class SteamManager : MonoBehaviour
    {
        private static SteamManager instance;

        /// <summary>
        /// Steam是否在运行
        /// </summary>
        public bool work;

        /// <summary>
        /// Created on first access. Unity runs Awake inside AddComponent, so Steam is already
        /// initialised when the instance is returned.
        /// </summary>
        public static SteamManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject("SteamManager").AddComponent<SteamManager>();
                }
                return instance;
            }
        }

        private void Awake()
        {
            // Kept across scene loads so callbacks keep running and Shutdown happens only once, on
            // destroy.
            DontDestroyOnLoad(gameObject);
            Singleton<ServerInterfaceManager>.Instance.Init();
            // When no interface was created, work stays false, and Steam callbacks and shutdown
            // are skipped.
            work = Singleton<ServerInterfaceManager>.Instance.mInterface != null;
        }

        private void Update()
        {
            if (work)
            {
                SteamAPI.RunCallbacks();
            }
        }

        private void OnDestroy()
        {
            if (work)
            {
                SteamAPI.Shutdown();
            }
        }
    }
}
