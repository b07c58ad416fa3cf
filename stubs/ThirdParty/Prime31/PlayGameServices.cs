// Stand-in for Prime31's Google Play Game Services plugin: there is no Play Games account headless, so an
// unlock is logged and kept here, as the service would keep it for the player.
using System.Collections.Generic;

namespace Prime31
{
	public static class PlayGameServices
	{
		/// <summary>The achievement ids unlocked so far.</summary>
		public static readonly HashSet<string> Unlocked = new HashSet<string>();

		public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
		{
			Unlocked.Add(achievementId);
			UnityEngine.Debug.Log("Play Games achievement unlocked: " + achievementId);
		}
	}
}
