// Stand-in for the client's connection to the game server (the hub behind MessageManager.GameHub): every call
// goes to the in-process GameServer as the logged-in user, and the answer comes back as a settled promise. When
// another device (another start on the same store file) changed a game that this client has fetched, the hub
// tells the client (GameChanged), as the server's word would come.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.TXMSpecific;
using garvoVo.BaseLogic.garvoVoMessaging;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.BaseLogic.garvoVoMessaging.Signals.Games;
using garvoVo.BaseLogic.garvoVoMessaging.Signals.Statistics;
using garvoVo.BaseLogic.Tools;
using garvoVo.Logic.TXM.Messages.Messages;
using garvoVo.Logic.TXM.Messages.Signals;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.TXMHubs
{
	public class GameReply
	{
		public Game Game { get; set; }
	}

	public class MyGamesReply
	{
		public List<TurnStepAdditionalDataTuple> UnarchivedEndedGames { get; set; } = new List<TurnStepAdditionalDataTuple>();
		public List<TurnStepAdditionalDataTuple> Games { get; set; } = new List<TurnStepAdditionalDataTuple>();
		public List<TurnStepAdditionalDataTuple> GamesWithPlayerIsAi { get; set; } = new List<TurnStepAdditionalDataTuple>();
		public DateTime ServerTime { get; set; }
		public Guid UserId { get; set; }
	}

	public class TXMGameHub
	{
		/// <summary>The account this connection is logged in as; set by the login.</summary>
		public Guid UserId { get; set; }

		public string GamePrefix { get; set; }

		/// <summary>The client's handler for the hub's word that a game of the user's changed.</summary>
		public Action<Guid> GameChanged { get; set; }

		/// <summary>The number of turn steps and the timeout winner of each game as the client last fetched or sent it.</summary>
		private readonly Dictionary<Guid, (int, Guid)> known = new Dictionary<Guid, (int, Guid)>();
		private DateTime storeWritten;

		/// <summary>
		/// Run each frame: when the store file was written since the last look, the client is told of each game
		/// that it has fetched and whose turn steps another device changed since.
		/// </summary>
		public void Poll()
		{
			if (GameServer.StoreFile == null)
			{
				return;
			}
			var written = File.GetLastWriteTimeUtc(GameServer.StoreFile);
			if (written == storeWritten)
			{
				return;
			}
			storeWritten = written;
			var changed = GameServer.Call(() => known.Keys.Where(id => Version(id) != known[id]).ToList());
			foreach (var gameId in changed)
			{
				GameChanged?.Invoke(gameId);
			}
		}

		private static (int, Guid) Version(Guid gameId) => (GameServer.Games[gameId].TurnSteps.Count, GameServer.Games[gameId].TimeoutWinner);

		/// <summary>Notes the stored game as the client knows it now.</summary>
		private Guid Known(Guid gameId)
		{
			known[gameId] = Version(gameId);
			return gameId;
		}

		/// <summary>
		/// The user's stored games: ended ones that the user has not archived, and running ones. No seat is ever
		/// handed to an AI here, so GamesWithPlayerIsAi stays empty.
		/// </summary>
		public Promise<MyGamesReply> MyGamesAsTurnSteps(EmptySignal signal)
		{
			return Answer(() =>
			{
				var reply = new MyGamesReply { ServerTime = GameServer.Now, UserId = UserId };
				foreach (var gameId in GameServer.GamesOf(UserId))
				{
					var game = GameServer.Rebuild(gameId);
					if (!game.MetaGameInfos.GameEnded)
					{
						reply.Games.Add(GameServer.AsTurnSteps(Known(gameId)));
					}
					else if (!GameServer.Games[gameId].ArchivedBy.Contains(UserId))
					{
						reply.UnarchivedEndedGames.Add(GameServer.AsTurnSteps(Known(gameId)));
					}
				}
				return reply;
			});
		}

		public Promise<GameReply> Game(GameSignal signal)
		{
			return Answer(() => new GameReply { Game = GameServer.Rebuild(Known(signal.GameId)) });
		}

		/// <summary>
		/// Stores the turn's signals as turn steps of the user, followed by the end of the turn unless the play has
		/// passed to another seat already; what the rules refuse is not stored, and the promise fails.
		/// </summary>
		public Promise EndTurn(EndTurnSignal signal)
		{
			return Answer(() =>
			{
				var steps = new List<object>();
				var player = UserId;
				var toMessage = new TypeSwitch()
					.Case<RequestTerraformSignal>(s => steps.Add(new RequestTerraformMessage { PlayerId = player }))
					.Case<RequestPassSignal>(s => steps.Add(new RequestPassMessage { PlayerId = player }))
					.Case<RequestUpgradeShovelSignal>(s => steps.Add(new RequestUpgradeShovelMessage { PlayerId = player }))
					.Case<RequestUpgradeShipSignal>(s => steps.Add(new RequestUpgradeShipMessage { PlayerId = player }))
					.Case<RequestPlacePriestSignal>(s => steps.Add(new RequestPlacePriestMessage { PlayerId = player }))
					.Case<RequestSpendPriestSignal>(s => steps.Add(new RequestSpendPriestMessage { PlayerId = player }))
					.Case<RequestUpgradeBuildingSignal>(s => steps.Add(new RequestUpgradeBuildingMessage { PlayerId = player, BuildingType = s.BuildingType }))
					.Case<RequestPowerActionSignal>(s => steps.Add(new RequestPowerActionMessage { PlayerId = player, ActionIndex = s.ActionIndex }))
					.Case<RequestSpecialActionSignal>(s => steps.Add(new RequestSpecialActionMessage { PlayerId = player, ActionIndex = s.ActionIndex }))
					.Case<RequestExchangeActionSignal>(s => steps.Add(new RequestExchangeActionMessage { PlayerId = player, ActionIndex = s.ActionIndex }))
					.Case<RequestFactionActionSignal>(s => steps.Add(new RequestFactionActionMessage { PlayerId = player, ActionIndex = s.ActionIndex }))
					.Case<RequestSetPowerPreferencesSignal>(s => steps.Add(new RequestSetPowerPreferencesMessage
					{
						PlayerId = player, Maxpower = s.Maxpower, Acolytes = s.Acolytes, Cultists = s.Cultists, ManualPower = s.ManualPower,
						BlockAir = s.BlockAir, BlockFire = s.BlockFire, BlockEarth = s.BlockEarth, BlockWater = s.BlockWater,
					}))
					.Case<RequestCompleteChooseFactionSignal>(s => steps.Add(new RequestCompleteChooseFactionMessage { PlayerId = player, FactionType = s.FactionType }))
					.Case<RequestCompleteChooseRessourceSignal>(s => steps.Add(new RequestCompleteChooseRessourceMessage { PlayerId = player, ChosenRessource = s.ChosenRessource }))
					.Case<RequestCompleteChooseIntegerSignal>(s => steps.Add(new RequestCompleteChooseIntegerMessage { PlayerId = player, Id = s.Id }))
					.Case<RequestCompleteChooseInteger2Signal>(s => steps.Add(new RequestCompleteChooseInteger2Message { PlayerId = player, ChosenInteger1 = s.ChosenInteger1, ChosenInteger2 = s.ChosenInteger2 }))
					.Case<RequestCompleteChooseColorSignal>(s => steps.Add(new RequestCompleteChooseColorMessage { PlayerId = player, FieldColor = s.FieldColor }))
					.Case<RequestCompleteChooseBooleanSignal>(s => steps.Add(new RequestCompleteChooseBooleanMessage { PlayerId = player, Boolean = s.Boolean }));
				foreach (var step in signal.Signals)
				{
					toMessage.Switch(step);
				}
				var game = GameServer.Rebuild(signal.GameId);
				var replay = new ReloadMessageManager(false) { Game = game };
				steps.ForEach(replay.HandleMessage);
				if (game.CurrentPlayer == player)
				{
					steps.Add(new NotifyEndTurnMessage { PlayerId = player });
					replay.HandleMessage(steps.Last());
				}
				GameServer.Games[signal.GameId].TurnSteps.AddRange(steps);
				GameServer.Games[signal.GameId].TurnEnded = GameServer.Now;
				Known(signal.GameId);
				return true;
			});
		}

		/// <summary>Ends the game with the user as winner when the current player, someone else, is out of time.</summary>
		public Promise<bool> EndGameBecauseOfDueTime(GuidSignal signal)
		{
			return Answer(() =>
			{
				var game = GameServer.Rebuild(signal.Id);
				if (game.MetaGameInfos.GameEnded || game.CurrentPlayer == UserId || game.MetaGameInfos.NextTurnDueTime.ToUniversalTime() > GameServer.Now)
				{
					return false;
				}
				GameServer.Games[signal.Id].TimeoutWinner = UserId;
				Known(signal.Id);
				GameChanged?.Invoke(signal.Id);
				return true;
			});
		}

		public Promise<bool> ArchiveGame(GuidSignal signal)
		{
			return Answer(() => GameServer.Games[signal.Id].ArchivedBy.Add(UserId));
		}

		public Promise<StatisticsSignal> Statistics(GuidSignal signal)
		{
			return Answer(() => new StatisticsSignal { GameStatistics = GameServer.StatisticsOf(signal.Id) });
		}

		public Promise<RankingSignal> Ranking(GuidSignal signal)
		{
			return Answer(() => new RankingSignal { RankingInfo = new RankingInfo { MyRankName = "Rank" + GameServer.RankOf(signal.Id) } });
		}

		/// <summary>Stores a custom game with the given settings and players.</summary>
		public Promise<GameSignal> CreateCustomGame(TXMAdditionalGameData settings)
		{
			return Answer(() => new GameSignal { GameId = GameServer.CreateGame(settings, GamePrefix) });
		}

		/// <summary>Matchmaking: stores a ranked online game of the user and an opponent found for the settings.</summary>
		public Promise<GameSignal> Matchmake(TXMAdditionalGameData settings)
		{
			return Answer(() => new GameSignal { GameId = GameServer.Matchmake(settings, GamePrefix) });
		}

		/// <summary>Runs a server call: resolves with its answer, or rejects with what it threw.</summary>
		internal static Promise<T> Answer<T>(Func<T> call)
		{
			var result = new Deferred<T>();
			T answer;
			try
			{
				answer = GameServer.Call(call);
			}
			catch (Exception e)
			{
				result.Reject(e);
				return result.Promise();
			}
			result.Resolve(answer);
			return result.Promise();
		}
	}
}
