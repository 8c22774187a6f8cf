/*
 * Starts Steam and reports achievement changes to it. Init creates the Steam-backed interface only
 * when SteamAPI.Init succeeds. The two achievement methods each change the user's stats locally
 * and then call StoreStats to upload them, logging a warning when either step fails.
 */
using Steamworks;
using UnityEngine;

namespace Valvara.Manager
{
    public class ServerInterfaceManager : Singleton<ServerInterfaceManager>
    {
        public ServerInterface mInterface;

        public void Init()
        {
            if (SteamAPI.Init())
            {
                mInterface = new ServerInterfaceSteam();
                mInterface.isAvailable();
            }
        }

        public void unlockAchievement(string id)
        {
            if (!SteamUserStats.SetAchievement(id))
            {
                Debug.LogWarning("Failed to send achievement to steam: " + id);
            }
            else
            {
                Debug.LogWarning("达成成就: " + id);
            }

            // StoreStats runs even when SetAchievement failed, so an upload of pending stats is
            // still attempted.
            if (!SteamUserStats.StoreStats())
            {
                Debug.LogWarning("Faled to store stats");
            }
        }
        public void resetAllAchievements()
        {
            // Passing true clears achievements as well as stats.
            if (!SteamUserStats.ResetAllStats(true))
            {
                
                Debug.LogWarning("Faled to reset all stats");
            }
            else
            {
                Debug.LogWarning("清空成就");
            }

            if (!SteamUserStats.StoreStats())
            {
                Debug.LogWarning("Faled to store stats");
            }
        }
    }
}
