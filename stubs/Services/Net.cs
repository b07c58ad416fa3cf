// Stand-in for the maker's network facade to the social and achievement services: calls go to the in-process
// GameServer as the logged-in user.
using System.Linq;
using Assets.Scripts.TXMHubs;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.BaseLogic.garvoVoMessaging.Signals.Chat;
using garvoVo.BaseLogic.Mechanics.Achievements;
using Promises;

namespace Assets._GarvoVoLibs.Net
{
	public static class Net
	{
		public static SocialService Social { get; } = new SocialService();

		public static AchievementsService Achievements { get; } = new AchievementsService();

		public class SocialService
		{
			/// <summary>The user's notifications of the given game prefix.</summary>
			public Promise<ChatThreadSignal> RequestNotificationsThreadForUser(StringSignal prefix)
			{
				return TXMGameHub.Answer(() =>
				{
					var thread = new ChatThread();
					if (GameServer.Notifications.TryGetValue(garvoVoIdentityManager.Instance.garvoVoId, out var notifications))
					{
						thread.ChatMessages.AddRange(notifications.Select(n => new ChatMessage { Notification = n }));
					}
					return new ChatThreadSignal { ChatThread = thread };
				});
			}
		}

		public class AchievementsService
		{
			/// <summary>A copy of the user's achievement record.</summary>
			public Promise<AchievementsInfoSignal> MyAchievementsForGame(EmptySignal signal)
			{
				return TXMGameHub.Answer(() =>
				{
					var record = new AchievementInfo();
					if (GameServer.Achievements.TryGetValue(garvoVoIdentityManager.Instance.garvoVoId, out var stored))
					{
						foreach (var game in stored.TriggeredAchievements)
						{
							record.TriggeredAchievements[game.Key] = game.Value.ToDictionary(a => a.Key, a => new AchievementTuple { Unlocked = a.Value.Unlocked });
						}
					}
					return new AchievementsInfoSignal { AchievementInfo = record };
				});
			}
		}
	}
}
