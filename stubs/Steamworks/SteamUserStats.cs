// Stand-in for Steamworks.NET's SteamUserStats: the user's achievements kept in memory; storing posts UserAchievementStored_t.
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamUserStats
	{
		private static readonly HashSet<string> achieved = new HashSet<string>();

		/// <summary>Unlocked since the last StoreStats.</summary>
		private static readonly List<string> unstored = new List<string>();

		public static bool RequestCurrentStats()
		{
			if (!SteamAPI.initialized)
			{
				return false;
			}
			CallbackDispatcher.Post(Constants.k_iSteamUserStatsCallbacks + 1, new Dictionary<string, object>
			{
				{ "m_nGameID", (ulong)SteamUtils.GetAppID().m_AppId },
				{ "m_eResult", EResult.k_EResultOK },
				{ "m_steamIDUser", CSteamID.LocalUser },
			});
			return true;
		}

		public static bool SetAchievement(string pchName)
		{
			if (!SteamAPI.initialized)
			{
				return false;
			}
			if (achieved.Add(pchName))
			{
				unstored.Add(pchName);
			}
			return true;
		}

		public static bool StoreStats()
		{
			if (!SteamAPI.initialized)
			{
				return false;
			}
			foreach (string name in unstored)
			{
				CallbackDispatcher.Post(UserAchievementStored_t.k_iCallback, new Dictionary<string, object>
				{
					{ "m_nGameID", (ulong)SteamUtils.GetAppID().m_AppId },
					{ "m_rgchAchievementName", name },
				});
			}
			unstored.Clear();
			return true;
		}

		public static bool ResetAllStats(bool bAchievementsToo)
		{
			if (!SteamAPI.initialized)
			{
				return false;
			}
			if (bAchievementsToo)
			{
				achieved.Clear();
				unstored.Clear();
			}
			return true;
		}
	}
}
