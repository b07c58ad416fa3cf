// Stand-in for the game server (accounts, stored games, notifications, statistics, achievement records) that
// this product talks to and that is not rebuilt: a plain in-process store that keeps what the client sends and
// answers from that. It holds each game as its settings and the messages of its turn steps, and rebuilds a game
// by replaying them, the way the client does. The store stays in memory, or sits in the file that StoreFile
// names (the start's --server setting), so that starts on this machine that name the same file, each signed in
// as its own device, share the server: at once or one after the other. It plays no seat itself.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Assets._GarvoVoLibs.Net;
using Assets.Scripts.TXMSpecific;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.garvoVoMessaging;
using garvoVo.BaseLogic.Mechanics.Achievements;
using garvoVo.BaseLogic.Social;
using garvoVo.Logic.TXM.Controller;
using garvoVo.Logic.TXM.EmbeddedMaps;
using garvoVo.Logic.TXM.Model;
using Newtonsoft.Json;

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

	public static Dictionary<string, PlayerIdNamePic> AccountsByDevice = new Dictionary<string, PlayerIdNamePic>();
	public static Dictionary<Guid, StoredGame> Games = new Dictionary<Guid, StoredGame>();
	public static Dictionary<Guid, List<Notification>> Notifications = new Dictionary<Guid, List<Notification>>();
	public static Dictionary<Guid, AchievementInfo> Achievements = new Dictionary<Guid, AchievementInfo>();

	/// <summary>How far the server's clock is ahead of this machine's; a test moves it to let turns run out.</summary>
	public static TimeSpan ClockAdvance = TimeSpan.Zero;

	/// <summary>The file that holds the store, or null: the store stays in memory.</summary>
	public static string StoreFile;

	/// <summary>The store as its file holds it.</summary>
	private class Store
	{
		public Dictionary<string, PlayerIdNamePic> AccountsByDevice;
		public Dictionary<Guid, StoredGame> Games;
		public Dictionary<Guid, List<Notification>> Notifications;
		public Dictionary<Guid, AchievementInfo> Achievements;
		public TimeSpan ClockAdvance;
	}

	private static readonly JsonSerializerSettings json = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };
	private static int calls;

	/// <summary>
	/// Runs a server call. With a store file, the call holds the file alone (another start waits), first reads
	/// the store from it and writes the store back when the call changed it; a call made within a call uses the store as read.
	/// </summary>
	public static T Call<T>(Func<T> call)
	{
		if (StoreFile == null || calls > 0)
		{
			return call();
		}
		using (var file = Open())
		{
			var text = new StreamReader(file).ReadToEnd();
			var store = text == string.Empty ? new Store() : JsonConvert.DeserializeObject<Store>(text, json);
			AccountsByDevice = store.AccountsByDevice ?? new Dictionary<string, PlayerIdNamePic>();
			Games = store.Games ?? new Dictionary<Guid, StoredGame>();
			Notifications = store.Notifications ?? new Dictionary<Guid, List<Notification>>();
			Achievements = store.Achievements ?? new Dictionary<Guid, AchievementInfo>();
			ClockAdvance = store.ClockAdvance;
			calls++;
			try
			{
				var answer = call();
				var changed = JsonConvert.SerializeObject(new Store { AccountsByDevice = AccountsByDevice, Games = Games, Notifications = Notifications,
					Achievements = Achievements, ClockAdvance = ClockAdvance }, Formatting.Indented, json);
				if (changed != text)
				{
					file.SetLength(0);
					var writer = new StreamWriter(file);
					writer.Write(changed);
					writer.Flush();
				}
				return answer;
			}
			finally
			{
				calls--;
			}
		}
	}

	/// <summary>Opens the store file for this start alone, waiting while another start holds it.</summary>
	private static FileStream Open()
	{
		for (var tries = 0; ; tries++)
		{
			try
			{
				return new FileStream(StoreFile, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
			}
			catch (IOException) when (tries < 500)
			{
				Thread.Sleep(20);
			}
		}
	}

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

	private const string Opponent = "matchmaking opponent";

	/// <summary>
	/// Matchmaking: the user's request is paired with the account of another device that has signed in. When
	/// there is none, the stand-in's own opponent account is seated, which never plays: its turns run out, and
	/// the user may claim the victory.
	/// </summary>
	public static Guid Matchmake(TXMAdditionalGameData settings, string gamePrefix)
	{
		var user = settings.SortedPlayerNamePairs[0].Id;
		var other = AccountsByDevice.Where(a => a.Key != Opponent && a.Value.Id != user).Select(a => a.Value).FirstOrDefault();
		settings.SortedPlayerNamePairs.Add(other ?? RegisterOrLogin(Opponent));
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
