/*
 * A Steamworks backend for the platform service contract. isAvailable does the setup: it starts
 * the Steam API, records the app id, asks for the current user stats and registers callbacks for
 * stats and achievement events. The callbacks only log, and achievement events from other app ids
 * are ignored by comparing against the stored id.
 */
using System.Collections.Generic;
using Steamworks;
using UnityEngine;
namespace Valvara
{
	public class ServerInterfaceSteam : ServerInterface
	{
		private AppId_t mAppId;

		private HashSet<string> mCompletedAchievements = new HashSet<string>();

		/// <summary>
		/// Kept in fields so the callback registrations stay alive as long as this object.
		/// </summary>
		protected Callback<UserStatsReceived_t> mUserStatsReceived;

		protected Callback<UserAchievementStored_t> mAchievementStored;

		public override void completeAchievement(Achievement achievement)
		{
		}

		public override void GetJindu(Achievement achievement)
		{
		}

		public override void SetJindu(Achievement achievement)
		{
		}

		public override void destroy()
		{
		}

		public override List<string> getWorkshopItems()
		{
			return new List<string>();
		}

		public override bool isAchievementCompleted(Achievement achievement)
		{
			return false;
		}

		public override bool isAvailable()
		{
			// The app id, stats request and callbacks are set up only when initialization
			// succeeds, and the result is returned either way.
			bool initialized = SteamAPI.Init();
			if (initialized)
			{
				mAppId = SteamUtils.GetAppID();
				Debug.Log("SteamWorks initialized, AppId: " + mAppId);
				if (!SteamUserStats.RequestCurrentStats())
				{
					Debug.LogWarning("Failed requesting steam user stats");
				}
				else
				{
					Debug.LogWarning("Success requesting steam user stats");
				}
				mUserStatsReceived = Callback<UserStatsReceived_t>.Create(onUserStatsReceived);
				mAchievementStored = Callback<UserAchievementStored_t>.Create(onAchievementStored);
			}
			return initialized;
		}

		private void onAchievementStored(UserAchievementStored_t callback)
		{
			// Steam reports events for a game id, which is compared with the app id read during
			// isAvailable.
			if (callback.m_nGameID == mAppId.m_AppId)
			{
				Debug.Log("Steam achievement stored: " + callback.m_rgchAchievementName);
			}
		}

		private void onUserStatsReceived(UserStatsReceived_t callback)
		{
			Debug.Log("Steam user stats received, game: " + callback.m_nGameID + ", status: " + callback.m_eResult);
		}

		public override void resetAllAchievements()
		{
		}

		public override void tick()
		{
		}
	}
}
