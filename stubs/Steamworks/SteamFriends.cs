// Stands in for Steamworks.NET's SteamFriends and SteamUtils: there is no overlay to draw, so the
// last overlay dialog asked for is kept where a test can read it.
namespace Steamworks
{
	public static class SteamFriends
	{
		public static string lastOverlayDialog { get; private set; }

		public static void ActivateGameOverlay(string pchDialog)
		{
			lastOverlayDialog = pchDialog;
		}
	}

	public static class SteamUtils
	{
		public static AppId_t GetAppID()
		{
			return SteamAPI.appID;
		}
	}
}
