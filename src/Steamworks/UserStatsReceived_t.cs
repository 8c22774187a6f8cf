#region USINGS
using System.Runtime.InteropServices;
using UnityEngine;
#endregion

namespace Steamworks {
	[StructLayout(LayoutKind.Explicit, Pack=8)]
	[CallbackIdentity(Constants.k_iSteamUserStatsCallbacks + 1)]
	public struct UserStatsReceived_t {
		/// <summary>
		/// This must equal the CallbackIdentity value above.
		/// </summary>
		public const int k_iCallback = Constants.k_iSteamUserStatsCallbacks + 1;
		[FieldOffset(0)]
		public ulong m_nGameID; //GameID
		/// <summary>
		/// The offsets are fixed by hand, so the field order here does not set the layout.
		/// </summary>
		[FieldOffset(8)]
		public EResult m_eResult; // Result of the call
		[FieldOffset(12)]
		public CSteamID m_steamIDUser; // Steam ID of the user giving stats, will be invalid if it failed
	}
}
