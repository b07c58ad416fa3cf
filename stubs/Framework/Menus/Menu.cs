// Stand-in for the maker's client framework (main menu and new-game dialog), which this product uses but does
// not ship: only the members that the project's scripts call or override, and the buttons that start them.
using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.Social;
using garvoVo.Logic.TXM.Controller;
using garvoVo.Logic.TXM.Model;
using UnityEngine;

/// <summary>The main menu as the rest of the app reaches it.</summary>
public abstract class MenuScreenManager : zfMonoBehaviourSingleton<MenuScreenManager>
{
	/// <summary>Shows the menu once the intro is over (or when a game is left).</summary>
	public abstract void FullyLoaded(bool fromIntro);

	/// <summary>Opens the play screen, from which the new-game dialog starts games.</summary>
	public abstract void PlayClicked();

	/// <summary>Opens the list of running online games.</summary>
	public abstract void RunningClicked();

	/// <summary>Opens a game (rebuilt or fetched) on the game screen, with its history in the log when its turn steps are known.</summary>
	public abstract void ReloadGame(Game game);

	/// <summary>Creates a local game from the new-game settings and starts it.</summary>
	public abstract void StartLocalGame(bool versusAI, int playerCount);

	/// <summary>Creates a custom online game from the new-game settings on the game server.</summary>
	public abstract void StartCustomGame(List<PlayerIdNamePic> invited);

	/// <summary>Asks the game server's matchmaking for a ranked online game with the new-game settings.</summary>
	public abstract void StartOnlineGame();

	/// <summary>
	/// Keeps a game in the game holder: a local game is played by its human seats on this device, any other by
	/// the logged-in user's seat.
	/// </summary>
	public static void Hold(Game game)
	{
		var type = game.MetaGameInfos.GameType;
		var local = type == GameType.VersusAI || type == GameType.selbetiaWithAI || type == GameType.Hotseat;
		var me = garvoVoIdentityManager.Instance.garvoVoId;
		GameHolderBase<Game, Player, Statistics>.Instance.Games[game.Id] = new GameData<Game, Player, Statistics>
		{
			Data = game,
			IsLocal = local,
			LocalPlayers = game.PlayerGuidsSorted.Where(id => local ? !game.Players[id].IsAI : id == me).ToList(),
			AiPlayers = game.PlayerGuidsSorted.Where(id => game.Players[id].IsAI).ToList(),
		};
	}
}

/// <summary>
/// Main menu: the menu panels, and the start of local and custom games from CreateAdditionalGameData.
/// </summary>
public abstract class MenuScreenManagerBase<TG, TP, TS> : MenuScreenManager
{
	public GameObject MenuPanel;
	public GameObject PlayPanel;
	public GameObject RunningPanel;

	public override void FullyLoaded(bool fromIntro)
	{
		AdditionalSetup();
		MenuPanel?.SetActive(true);
		TopPanelManager.Instance.ChangeState(TopPanelManager.GameState.InMenu);
	}

	public override void PlayClicked()
	{
		PlayPanel?.SetActive(true);
	}

	public override void RunningClicked()
	{
		RunningPanel?.SetActive(true);
		OnlinePlayManagerBase<Game, Player, Statistics>.Instance.MyGamesAPICall(Guid.Empty);
	}

	public override void ReloadGame(Game game)
	{
		Hold(game);
		ShowGame(game.Id);
		LoadingBlockerManager.Instance.HideBlock();
	}

	public override void StartLocalGame(bool versusAI, int playerCount)
	{
		var additionalData = (TXMAdditionalGameData)CreateAdditionalGameData(false);
		var gameType = versusAI ? GameType.VersusAI : GameType.Hotseat;
		var players = new List<PlayerIdNamePic>();
		for (int i = 0; i < playerCount; i++)
		{
			var ai = versusAI && i > 0;
			players.Add(new PlayerIdNamePic { Id = Guid.NewGuid(), Name = ai ? "AI " + i : "Player " + (i + 1), ImageUrl = string.Empty });
		}
		var game = GameLogicController.CreateNewGame(gameType, Guid.NewGuid(), 0, players, garvoVo.BaseLogic.MatchMaking.CustomGameTimeoutMode.OneDay,
			garvoVo.BaseLogic.MatchMaking.RankedGameTimeMode.Original, additionalData.FireAndIceExpansion, additionalData.SelectionMode,
			additionalData.MapDescriptor, additionalData.KeepPassOrder, additionalData.UseMapScores, additionalData.RandomSeed);
		for (int i = 1; versusAI && i < playerCount; i++)
		{
			game.Players[players[i].Id].IsAI = true;
		}
		LocalOrCustomGameStartedAnalytics(additionalData, gameType);
		Hold(game);
		ShowGame(game.Id);
		new GameLogicController().StartGame(game, MessageManager.Instance);
	}

	public override void StartCustomGame(List<PlayerIdNamePic> invited)
	{
		StartServerGame(GameType.CustomGame, invited, MessageManager.GameHub.CreateCustomGame);
	}

	public override void StartOnlineGame()
	{
		StartServerGame(GameType.Online, new List<PlayerIdNamePic>(), MessageManager.GameHub.Matchmake);
	}

	/// <summary>
	/// Sends the new-game settings (stripped of the map) to the server, which makes the game with this user
	/// first and the other players after; then the running games are shown.
	/// </summary>
	private void StartServerGame(GameType gameType, List<PlayerIdNamePic> others, Func<TXMAdditionalGameData, Promises.Promise<garvoVo.BaseLogic.garvoVoMessaging.Signals.Games.GameSignal>> create)
	{
		var additionalData = (TXMAdditionalGameData)CreateAdditionalGameData(true);
		additionalData.GameType = gameType;
		additionalData.CustomGameTimeoutMode = garvoVo.BaseLogic.MatchMaking.CustomGameTimeoutMode.OneDay;
		additionalData.TurnTimeInMinutes = 24 * 60;
		LocalOrCustomGameStartedAnalytics(additionalData, gameType);
		garvoVoIdentityManager.Instance.RegisterOrLogin().Done(() =>
		{
			additionalData.SortedPlayerNamePairs = new List<PlayerIdNamePic> { garvoVoIdentityManager.Instance.Me };
			additionalData.SortedPlayerNamePairs.AddRange(others);
			create(additionalData).Done(reply => RunningClicked());
		});
	}

	/// <summary>Leaves the menu for the game screen showing the held game.</summary>
	private void ShowGame(Guid gameId)
	{
		MenuPanel?.SetActive(false);
		PlayPanel?.SetActive(false);
		RunningPanel?.SetActive(false);
		MessageManager.Instance.RequestChangeGame(gameId);
	}

	protected virtual void AdditionalSetup()
	{
	}

	protected abstract IAdditionalGameData CreateAdditionalGameData(bool stripped);

	protected virtual void LocalOrCustomGameStartedAnalytics(IAdditionalGameData addData, GameType gameType)
	{
	}
}

/// <summary>
/// New-game dialog: InitLocalGame and InitCustomGame open it for a local or a custom online game, and the start
/// button creates that game through the menu.
/// </summary>
public class NewGameManager : zfMonoBehaviourSingleton<NewGameManager>
{
	public GameObject Dialog;
	/// <summary>On: the seats after the first are played by the AI; off: every seat is played on this device.</summary>
	public UnityEngine.UI.Toggle VersusAIToggle;
	public int PlayerCount = 2;

	private bool custom;

	public virtual void InitLocalGame()
	{
		custom = false;
		Dialog?.SetActive(true);
	}

	public virtual void InitCustomGame()
	{
		custom = true;
		Dialog?.SetActive(true);
	}

	public void StartClicked()
	{
		Dialog?.SetActive(false);
		if (custom)
		{
			var invited = new List<PlayerIdNamePic>();
			for (int i = 1; i < PlayerCount; i++)
			{
				invited.Add(new PlayerIdNamePic { Id = Guid.NewGuid(), Name = "Open seat " + i, ImageUrl = string.Empty });
			}
			MenuScreenManager.Instance.StartCustomGame(invited);
		}
		else
		{
			MenuScreenManager.Instance.StartLocalGame(VersusAIToggle == null || VersusAIToggle.isOn, PlayerCount);
		}
	}
}
