// Stand-in for Prime31's Google Play Game Services plugin: there is no Play Games account headless, so an
// unlock is only logged.
namespace Prime31
{
	public static class PlayGameServices
	{
		public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
			=> UnityEngine.Debug.Log("Play Games achievement unlocked: " + achievementId);
	}
}
