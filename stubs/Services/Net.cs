// Stand-in for the maker's network facade to the social and achievement services: calls go to the in-process
// GameServer as the logged-in user.
using System;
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
			/// <summary>The user's achievement record.</summary>
			public Promise<AchievementsInfoSignal> MyAchievementsForGame(EmptySignal signal)
			{
				return TXMGameHub.Answer(() =>
				{
					var user = garvoVoIdentityManager.Instance.garvoVoId;
					if (!GameServer.Achievements.ContainsKey(user))
					{
						GameServer.Achievements[user] = new AchievementInfo();
					}
					return new AchievementsInfoSignal { AchievementInfo = GameServer.Achievements[user] };
				});
			}
		}
	}
}
