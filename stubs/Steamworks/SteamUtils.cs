// Stand-in for Steamworks.NET's SteamUtils: the running app's id.
namespace Steamworks
{
	public static class SteamUtils
	{
		/// <summary>The game ships no app id of its own: Spacewar's, Steamworks' example app, as in a development setup.</summary>
		private static readonly AppId_t appId = new AppId_t(480);

		public static AppId_t GetAppID()
		{
			return appId;
		}
	}
}
