// Stand-in for Steamworks.NET's plain types (ids, results, constants) and the UserAchievementStored_t callback.
namespace Steamworks
{
	public static class Constants
	{
		public const int k_iSteamUserStatsCallbacks = 1100;
	}

	public enum EResult
	{
		k_EResultOK = 1,
	}

	public struct AppId_t
	{
		public uint m_AppId;

		public AppId_t(uint value)
		{
			m_AppId = value;
		}

		public override string ToString()
		{
			return m_AppId.ToString();
		}
	}

	public struct CSteamID
	{
		/// <summary>The signed-in user of the stand-in client: an individual account of the public universe.</summary>
		internal static readonly CSteamID LocalUser = new CSteamID(76561197960265729UL);

		public ulong m_SteamID;

		public CSteamID(ulong id)
		{
			m_SteamID = id;
		}
	}

	[CallbackIdentity(Constants.k_iSteamUserStatsCallbacks + 3)]
	public struct UserAchievementStored_t
	{
		public const int k_iCallback = Constants.k_iSteamUserStatsCallbacks + 3;
		public ulong m_nGameID;
		public string m_rgchAchievementName;
	}
}
