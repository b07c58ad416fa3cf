// Stand-in for the maker's client framework (running-games list, its rows, matchmaking, invites), which this
// product uses but does not ship: only the members that the project's scripts call or override, and the
// buttons that start them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.garvoVoMessaging;
using garvoVo.BaseLogic.Social;
using garvoVo.Logic.TXM.Controller;
using garvoVo.Logic.TXM.Model;
using Assets._GarvoVoSharedScripts.MessageManagerNamespace;
using Assets.Scripts.TXMSpecific;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Running-games list: MyGamesAPICall downloads the user's games, each is rebuilt by replaying its turn steps,
/// and Fill shows one row per game and per invite. The games shown are kept in the game holder.
/// </summary>
public abstract class OnlinePlayManagerBase<TG, TP, TS> : zfMonoBehaviourSingleton<OnlinePlayManagerBase<TG, TP, TS>>
	where TG : Game
{
	/// <summary>The row that is copied for each game or invite.</summary>
	public RunningGameBase<TG, TP, TS> RowPrefab;
	public Transform List;

	/// <summary>Every game shown in the list, by id.</summary>
	protected Dictionary<Guid, TG> allgames = new Dictionary<Guid, TG>();

	/// <summary>The turn steps that each rebuilt game was brought up to date with, by game id.</summary>
	private readonly Dictionary<Guid, TurnStepAdditionalDataTuple> turnsteps = new Dictionary<Guid, TurnStepAdditionalDataTuple>();

	public List<RunningGameBase<TG, TP, TS>> Rows { get; } = new List<RunningGameBase<TG, TP, TS>>();

	public abstract void MyGamesAPICall(Guid focusid);

	/// <summary>The hub tells of a change to a game of the user's: the held game is fetched again.</summary>
	private void Awake()
	{
		MessageManager.GameHub.GameChanged = UpdateGame;
	}

	/// <summary>The hub's word of a change is taken on the main thread, in a frame.</summary>
	private void Update()
	{
		MessageManager.GameHub.Poll();
	}

	/// <summary>Shows the held game's fresh data in its row; its history in the log is fetched again too.</summary>
	public virtual void UpdateGame(Guid gameid)
	{
		var game = (TG)GameHolderBase<Game, Player, Statistics>.Instance.Games[gameid].Data;
		allgames[gameid] = game;
		MessageManager.GameHub.MyGamesAsTurnSteps(new garvoVo.BaseLogic.garvoVoMessaging.Signals.EmptySignal()).Done(reply =>
		{
			foreach (var fresh in reply.Games.Concat(reply.UnarchivedEndedGames).Where(t => ((TXMAdditionalGameData)t.AdditionalGameData).GameId == gameid && turnsteps.ContainsKey(gameid)))
			{
				turnsteps[gameid].TurnSteps = fresh.TurnSteps;
			}
		});
		foreach (var row in Rows.Where(r => r.Game != null && r.Game.Id == gameid))
		{
			row.Init(game, row.Focus != null && row.Focus.activeSelf);
		}
	}

	protected virtual void RefitGame(TG g)
	{
	}

	/// <summary>
	/// Brings a newly created game to the state the server holds: the game is started with startManager (which
	/// shows nothing), then every stored turn step is handed to the replaying manager; the due time and a timeout's
	/// end are the server's.
	/// </summary>
	protected void RepopulateGameByTurnsteps(GameLogicController controller, TG game, ITXMMessageManager startManager,
		TurnStepAdditionalDataTuple turnsteps, ReloadMessageManagerBase<Game> reloadManager)
	{
		this.turnsteps[game.Id] = turnsteps;
		controller.StartGame(game, startManager);
		foreach (var step in turnsteps.TurnSteps)
		{
			reloadManager.HandleMessage(step);
		}
		game.MetaGameInfos.NextTurnDueTime = turnsteps.NextTurnDueTime;
		game.MetaGameInfos.GameEnded |= turnsteps.GameEnded;
	}

	/// <summary>
	/// Writes the history of a rebuilt game into the in-game log: its turn steps are replayed once more, on a new
	/// game made from the same settings, by a replaying manager with console entries on.
	/// </summary>
	public void LogTurnSteps(Guid gameId)
	{
		TurnStepAdditionalDataTuple steps;
		if (!turnsteps.TryGetValue(gameId, out steps))
		{
			return;
		}
		var settings = (TXMAdditionalGameData)steps.AdditionalGameData;
		var game = GameLogicController.CreateNewGame(settings.GameType, settings.GameId, settings.TurnTimeInMinutes, settings.SortedPlayerNamePairs,
			settings.CustomGameTimeoutMode, settings.RankedGameTimeMode, settings.FireAndIceExpansion, settings.SelectionMode, settings.MapDescriptor,
			settings.KeepPassOrder, settings.UseMapScores, settings.RandomSeed);
		MainGameScreenManager.Instance.Reloading = true;
		try
		{
			RepopulateGameByTurnsteps(new GameLogicController(), (TG)game, new TXMDummyMessageManager(), steps, new ReloadMessageManager(true) { Game = game });
		}
		finally
		{
			MainGameScreenManager.Instance.Reloading = false;
		}
	}

	/// <summary>
	/// Replaces the rows with one per game (running and ended games, then the held friend-invite and AI games)
	/// and one per invite, a frame at a time, and keeps the games in the game holder.
	/// </summary>
	protected IEnumerator Fill(List<TG> games, List<TG> subscribed, List<TG> aiGames, List<NotifyCustomTwoPlayerGameCreated> invites, Guid focus)
	{
		foreach (var row in Rows)
		{
			Destroy(row.gameObject);
		}
		Rows.Clear();
		foreach (var game in games.Concat(subscribed).Concat(aiGames))
		{
			allgames[game.Id] = game;
			MenuScreenManager.Hold(game);
			NewRow().Init(game, game.Id == focus);
			yield return null;
		}
		foreach (var invite in invites)
		{
			NewRow().Init(invite);
			yield return null;
		}
	}

	private RunningGameBase<TG, TP, TS> NewRow()
	{
		var row = Instantiate(RowPrefab);
		row.transform.SetParent(List);
		row.gameObject.SetActive(true);
		Rows.Add(row);
		return row;
	}
}

/// <summary>One row of the running-games list, for a game or for an invite; a click on a game's row opens it.</summary>
public abstract class RunningGameBase<TG, TP, TS> : MonoBehaviour, UnityEngine.EventSystems.IPointerClickHandler
	where TG : Game
{
	public Button AcceptButton;
	public Button RejectButton;
	public Button SurrenderButton;
	public Button VictoryButton;
	public Text ActionPending;
	public Text Gametype;
	public Text Turn;
	public Text TimeLeft;
	public GameObject Focus;
	public RawImage OpponentRawImage;

	protected TG game;
	protected NotifyCustomTwoPlayerGameCreated notification;
	/// <summary>While set, the row counts the current turn's time down.</summary>
	protected bool updatetime;

	private float sinceUpdate;

	public TG Game => game;

	public NotifyCustomTwoPlayerGameCreated Notification => notification;

	public abstract void Init(TG g, bool infocus);

	public abstract void Init(NotifyCustomTwoPlayerGameCreated invitenotification);

	protected virtual void AddAdditionalInfo(IAdditionalGameData additionalGameData)
	{
	}

	protected virtual void SetVisibilityAdditionalElements(bool visible)
	{
	}

	/// <summary>Shows the time left in the current turn, by the server's clock.</summary>
	protected void UpdateTime()
	{
		var due = game.MetaGameInfos.NextTurnDueTime;
		if (due == DateTime.MaxValue)
		{
			TimeLeft.text = string.Empty;
			return;
		}
		var left = due.ToUniversalTime() - ServerTimeHolder.Instance.Time;
		if (left.TotalMilliseconds < 0)
		{
			left = TimeSpan.Zero;
		}
		TimeLeft.text = ((int)left.TotalHours).ToString("00") + ":" + left.Minutes.ToString("00") + ":" + left.Seconds.ToString("00");
	}

	private void Update()
	{
		if (!updatetime || game == null)
		{
			return;
		}
		sinceUpdate += Time.deltaTime;
		if (sinceUpdate >= 1f)
		{
			sinceUpdate = 0f;
			UpdateTime();
		}
	}

	public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
	{
		OpenClicked();
	}

	/// <summary>Opens the row's game on the game screen.</summary>
	public void OpenClicked()
	{
		if (game != null)
		{
			MenuScreenManager.Instance.ReloadGame(game);
		}
	}
}

/// <summary>A player's picture and name in a row of the running-games list.</summary>
public class RunningGamePlayer : MonoBehaviour
{
	public Text Name;
	public RawImage Picture;
	public GameObject Accepted;

	public void SetInfos(Player player)
	{
		SetInfos(player.Name, player.ImageUrl);
	}

	public void SetInfos(PlayerIdNamePic player)
	{
		SetInfos(player.Name, player.ImageUrl);
	}

	private void SetInfos(string name, string imageUrl)
	{
		Accepted?.SetActive(false);
		if (Name != null)
		{
			Name.text = name;
		}
		ProfilePicsRepo.Instance.GetProfilePic(imageUrl).Done(picture =>
		{
			if (Picture != null)
			{
				Picture.texture = picture.Item2;
			}
		});
	}

	public void ShowAcceptedInvite()
	{
		Accepted?.SetActive(true);
	}
}

/// <summary>Matchmaking: invites to a game.</summary>
public abstract class MatchMakingManagerBase<TG, TP, TS> : MonoBehaviour
{
	public abstract void InvitePlayerForGame(string playerid);
}

/// <summary>The screen on which the user chooses what kind of online game to look for.</summary>
public class MatchmakingSelectManager : zfMonoBehaviourSingleton<MatchmakingSelectManager>
{
	public GameObject Panel;

	public virtual void Init(bool automatchmake)
	{
		Panel?.SetActive(true);
		if (automatchmake)
		{
			SearchClicked();
		}
	}

	/// <summary>Looks for an online game with the new-game settings.</summary>
	public void SearchClicked()
	{
		Panel?.SetActive(false);
		MenuScreenManager.Instance.StartOnlineGame();
	}
}

/// <summary>The popup for an incoming game invite.</summary>
public abstract class GameInviteNotificationBase<TG, TP, TS> : MonoBehaviour
{
}
