// Stand-in for the game server (accounts, stored games, notifications, statistics, achievement records) that
// this product talks to and that is not rebuilt: a plain in-process store that keeps what the client sends and
// answers from that. It holds each game as its settings and the messages of its turn steps, and rebuilds a game
// by replaying them, the way the client does.
using System;
using System.Collections.Generic;
using System.Linq;
using Assets._GarvoVoLibs.Net;
using Assets.Scripts.TXMSpecific;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.garvoVoMessaging;
using garvoVo.BaseLogic.Mechanics.Achievements;
using garvoVo.BaseLogic.Social;
using garvoVo.Logic.TXM.Controller;
using garvoVo.Logic.TXM.EmbeddedMaps;
using garvoVo.Logic.TXM.Model;

public static class GameServer
{
	public class StoredGame
	{
		public TXMAdditionalGameData Settings;
		public List<object> TurnSteps = new List<object>();
		public HashSet<Guid> ArchivedBy = new HashSet<Guid>();
		/// <summary>Set when a player claimed the victory because the current player ran out of time.</summary>
		public Guid TimeoutWinner;
		/// <summary>When the last stored turn ended (at first, when the game was made): the current turn is due a turn time later.</summary>
		public DateTime TurnEnded = Now;
	}

	public static readonly Dictionary<string, PlayerIdNamePic> AccountsByDevice = new Dictionary<string, PlayerIdNamePic>();
	public static readonly Dictionary<Guid, StoredGame> Games = new Dictionary<Guid, StoredGame>();
	public static readonly Dictionary<Guid, List<Notification>> Notifications = new Dictionary<Guid, List<Notification>>();
	public static readonly Dictionary<Guid, AchievementInfo> Achievements = new Dictionary<Guid, AchievementInfo>();

	/// <summary>How far the server's clock is ahead of this machine's; a test moves it to let turns run out.</summary>
	public static TimeSpan ClockAdvance = TimeSpan.Zero;

	/// <summary>The server's clock.</summary>
	public static DateTime Now => DateTime.UtcNow + ClockAdvance;

	public static PlayerIdNamePic RegisterOrLogin(string deviceId)
	{
		PlayerIdNamePic account;
		if (!AccountsByDevice.TryGetValue(deviceId, out account))
		{
			account = new PlayerIdNamePic { Id = Guid.NewGuid(), Name = "Player " + (AccountsByDevice.Count + 1), ImageUrl = "profile/" + deviceId };
			AccountsByDevice[deviceId] = account;
		}
		return account;
	}

	/// <summary>Stores a new game; a custom game for two also goes to the invited player as an invite.</summary>
	public static Guid CreateGame(TXMAdditionalGameData settings, string gamePrefix)
	{
		settings.GameId = Guid.NewGuid();
		Games[settings.GameId] = new StoredGame { Settings = settings };
		if (settings.GameType == GameType.CustomGame && settings.SortedPlayerNamePairs.Count == 2)
		{
			var creator = settings.SortedPlayerNamePairs[0];
			Notify(settings.SortedPlayerNamePairs[1].Id, new NotifyCustomTwoPlayerGameCreated
			{
				GameId = settings.GameId,
				AdditionalGameData = settings,
				CreatorPicture = creator.ImageUrl,
				PlayerIdNamePics = settings.SortedPlayerNamePairs.ToList(),
				GamePrefix = gamePrefix,
			});
		}
		return settings.GameId;
	}

	/// <summary>
	/// Matchmaking: the stand-in has no other users of its own, so the user's request is paired with the
	/// stand-in's opponent account, which never plays: its turns run out, and the user may claim the victory.
	/// </summary>
	public static Guid Matchmake(TXMAdditionalGameData settings, string gamePrefix)
	{
		settings.SortedPlayerNamePairs.Add(RegisterOrLogin("matchmaking opponent"));
		return CreateGame(settings, gamePrefix);
	}

	public static void Notify(Guid userId, Notification notification)
	{
		if (!Notifications.ContainsKey(userId))
		{
			Notifications[userId] = new List<Notification>();
		}
		Notifications[userId].Add(notification);
	}

	public static IEnumerable<Guid> GamesOf(Guid userId)
	{
		return Games.Where(g => g.Value.Settings.SortedPlayerNamePairs.Any(p => p.Id == userId)).Select(g => g.Key).ToList();
	}

	/// <summary>The stored game as the client receives it: its settings (a copy), its turn steps, its due time and whether a timeout ended it.</summary>
	public static TurnStepAdditionalDataTuple AsTurnSteps(Guid gameId)
	{
		var stored = Games[gameId];
		return new TurnStepAdditionalDataTuple
		{
			AdditionalGameData = CopySettings(stored.Settings),
			TurnSteps = stored.TurnSteps.ToList(),
			NextTurnDueTime = DueTime(stored),
			GameEnded = stored.TimeoutWinner != Guid.Empty,
		};
	}

	private static DateTime DueTime(StoredGame stored)
	{
		return stored.Settings.TurnTimeInMinutes > 0 ? stored.TurnEnded.AddMinutes(stored.Settings.TurnTimeInMinutes) : DateTime.MaxValue;
	}

	/// <summary>Rebuilds a stored game: creates it from its settings and replays every turn step.</summary>
	public static Game Rebuild(Guid gameId)
	{
		var stored = Games[gameId];
		var settings = CopySettings(stored.Settings);
		settings.MapDescriptor = MapReader.ReadMap(typeof(Game).Assembly, JsonHelper.Deserialize<Dictionary<FactionType, int>>, settings.MapName);
		var game = GameLogicController.CreateNewGame(settings.GameType, settings.GameId, settings.TurnTimeInMinutes, settings.SortedPlayerNamePairs,
			settings.CustomGameTimeoutMode, settings.RankedGameTimeMode, settings.FireAndIceExpansion, settings.SelectionMode,
			settings.MapDescriptor, settings.KeepPassOrder, settings.UseMapScores, settings.RandomSeed);
		new GameLogicController().StartGame(game, new TXMDummyMessageManager());
		var replay = new ReloadMessageManager(false) { Game = game };
		foreach (var step in stored.TurnSteps)
		{
			replay.HandleMessage(step);
		}
		if (stored.TimeoutWinner != Guid.Empty)
		{
			game.MetaGameInfos.GameEnded = true;
		}
		game.MetaGameInfos.NextTurnDueTime = DueTime(stored);
		return game;
	}

	/// <summary>The players of an ended game who won it: the one who claimed a timeout, else the best total score.</summary>
	public static List<Guid> Winners(Guid gameId, Game game)
	{
		var stored = Games[gameId];
		if (stored.TimeoutWinner != Guid.Empty)
		{
			return new List<Guid> { stored.TimeoutWinner };
		}
		var best = game.Players.Values.Max(p => p.ScoreDetail.TotalScore);
		return game.Players.Values.Where(p => p.ScoreDetail.TotalScore == best).Select(p => p.Id).ToList();
	}

	/// <summary>A user's statistics, counted from the stored games that ended.</summary>
	public static Statistics StatisticsOf(Guid userId)
	{
		var statistics = new Statistics();
		foreach (var gameId in GamesOf(userId))
		{
			var game = Rebuild(gameId);
			if (!game.MetaGameInfos.GameEnded)
			{
				continue;
			}
			var won = Winners(gameId, game).Contains(userId);
			if (game.MetaGameInfos.GameType == GameType.Online)
			{
				statistics.PlayedMatches++;
				if (won) statistics.WonMatches++; else statistics.LostMatches++;
			}
			else
			{
				statistics.PlayedFriendlyMatches++;
				if (won) statistics.WonFriendlyMatches++; else statistics.LostFriendlyMatches++;
			}
			var property = typeof(Statistics).GetProperty("TimesPlayed" + game.Players[userId].Faction);
			if (property != null)
			{
				property.SetValue(statistics, (int)property.GetValue(statistics) + 1);
			}
		}
		// The stand-in's rating: 1000, and 16 more or less for each ranked game won or lost.
		statistics.CurrentELOScore = 1000 + 16 * (statistics.WonMatches - statistics.LostMatches);
		return statistics;
	}

	/// <summary>A user's place among all accounts by rating, 0 for the best.</summary>
	public static int RankOf(Guid userId)
	{
		var mine = StatisticsOf(userId).CurrentELOScore;
		return AccountsByDevice.Values.Count(a => a.Id != userId && StatisticsOf(a.Id).CurrentELOScore > mine);
	}

	private static TXMAdditionalGameData CopySettings(TXMAdditionalGameData settings)
	{
		return new TXMAdditionalGameData
		{
			GameType = settings.GameType,
			GameId = settings.GameId,
			TurnTimeInMinutes = settings.TurnTimeInMinutes,
			SortedPlayerNamePairs = settings.SortedPlayerNamePairs.ToList(),
			CustomGameTimeoutMode = settings.CustomGameTimeoutMode,
			RankedGameTimeMode = settings.RankedGameTimeMode,
			FireAndIceExpansion = settings.FireAndIceExpansion,
			SelectionMode = settings.SelectionMode,
			MapName = settings.MapName,
			RandomSeed = settings.RandomSeed,
			KeepPassOrder = settings.KeepPassOrder,
			UseMapScores = settings.UseMapScores,
		};
	}
}
