// Stand-in for the engine's Social API (a sign-in service): the local player signs in at once,
// progress reports are accepted, and the achievement banner does nothing.
using System;

namespace UnityEngine
{
	public class LocalUser
	{
		public bool authenticated { get; private set; }
		public string userName { get { return "LocalPlayer"; } }
		public string id { get { return "local"; } }
		public bool underage { get { return false; } }
		public void Authenticate(Action<bool> callback) { authenticated = true; callback(true); }
	}

	public static class Social
	{
		public static LocalUser localUser = new LocalUser();
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Debug.Log("Social: progress " + progress + " reported for " + achievementID);
			callback(true);
		}
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public static class GameCenterPlatform
	{
		public static void ShowDefaultAchievementCompletionBanner(bool value) { }
	}
}

namespace UnityEngine.UI { internal static class Namespace { } }
