// Stand-in for Steamworks.NET's SteamUtils: the running app's id.
namespace Steamworks
{
	public static class SteamUtils
	{
		/// <summary>The game ships no app id of its own; the stand-in's callbacks carry this one.</summary>
		private static readonly AppId_t appId = new AppId_t(0);

		public static AppId_t GetAppID()
		{
			return appId;
		}
	}
}
