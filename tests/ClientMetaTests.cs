/*
 * Tests that drive the client's scene through its managers and a text command runner, then check
 * the game models, UI texts and what GameServer holds. The constructor rebuilds the world for
 * every test: all root objects are destroyed, a fresh DeviceId is stored, Host.LoadScene builds
 * the scene and the identity manager logs in, so Me is a new account each time. Online tests put
 * games on GameServer with StoredGame, optionally with turn steps, and reach them through
 * OpenRunningGames. Tutorial tests step with Open, NextTo and Walk, and compare Board strings
 * against the checkpoints. Host.RunFrames advances frames so that queued work has run before the
 * asserts, and the "Scene" collection keeps these tests from running in parallel with the rest of
 * that collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets._GarvoVoLibs.Net;
using Assets.Scripts.TXMSpecific;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.garvoVoMessaging;
using garvoVo.BaseLogic.MatchMaking;
using garvoVo.BaseLogic.Social;
using garvoVo.Logic.TXM.AI;
using garvoVo.Logic.TXM.Controller;
using garvoVo.Logic.TXM.EmbeddedMaps;
using garvoVo.Logic.TXM.Messages.Messages;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Map;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The client's jobs outside the board: intro, menu, new-game settings, tutorial, the running-games list on
/// the game-server stand-in, online turns, replays, the profile and the DLC screen. Each test loads the scene
/// the way the start does.
/// </summary>
[Collection("Scene")]
public class ClientMetaTests
{
	/// <summary>
	/// The loaded scene. Scene&lt;T&gt; looks components up in it, RunFrames advances it, and
	/// Execute runs the same text commands that Walk passes on.
	/// </summary>
	private readonly Host host;

	public ClientMetaTests()
	{
		// Every root object left by an earlier test is destroyed so that no manager singleton from
		// that scene survives into this one. ToList takes the whole list before the first Destroy
		// runs.
		foreach (var root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).ToList())
			UnityEngine.Object.Destroy(root.gameObject);
		// A new random device id before the scene loads, so no stored device id from another test
		// is seen again.
		PlayerPrefs.SetString("DeviceId", Guid.NewGuid().ToString());
		// The scene is loaded before the login, because the identity manager used on the next line
		// is a scene object.
		host = Host.LoadScene();
		// Sets garvoVoId, which Me reads; StoredGame and every online assertion depend on it.
		garvoVoIdentityManager.Instance.RegisterOrLogin();
	}

	/// <summary>
	/// Entries are keyed by the type's simple name, for example "TXMOnlinePlayManager". The cast
	/// throws InvalidCastException if the entry is not a T.
	/// </summary>
	private T Scene<T>() where T : MonoBehaviour => (T)host.Scene[typeof(T).Name];

	/// <summary>
	/// Read on each use rather than cached, so it always follows the identity manager's current
	/// account.
	/// </summary>
	private Guid Me => garvoVoIdentityManager.Instance.garvoVoId;

	/// <summary>Opens the running-games list (login, download, rebuild, fill) and waits for the rows.</summary>
	private List<TXMRunningGame> OpenRunningGames()
	{
		// This runs the login, download, rebuild and fill chain, and the one frame after it lets
		// the rows appear before they are read.
		MenuScreenManager.Instance.RunningClicked();
		host.RunFrames(1);
		// ToList copies the rows as they are now, so a later refresh of the list does not change
		// what the caller holds.
		return Scene<TXMOnlinePlayManager>().Rows.Cast<TXMRunningGame>().ToList();
	}

	/// <summary>A custom game of this user and a second account, stored on the server with the given turn steps.</summary>
	private Guid StoredGame(params object[] turnSteps) => StoredGame(GameType.CustomGame, turnSteps);

	/// <summary>
	/// Me always sits first and a newly registered account second. The settings are fixed: 60
	/// minutes a turn, Map1, seed 3, linear faction choice, pass order kept and map scores used.
	/// The turn steps are replayed in the given order whenever the client rebuilds the game.
	/// </summary>
	private Guid StoredGame(GameType type, params object[] turnSteps)
	{
		var other = GameServer.RegisterOrLogin(Guid.NewGuid().ToString());
		var id = GameServer.CreateGame(new TXMAdditionalGameData
		{
			GameType = type, TurnTimeInMinutes = 60, SortedPlayerNamePairs = new List<PlayerIdNamePic> { garvoVoIdentityManager.Instance.Me, other },
			SelectionMode = FactionSelectionMode.Linear, MapName = "Map1", RandomSeed = 3, KeepPassOrder = true, UseMapScores = true,
		}, "TXM");
		// The steps are added only after CreateGame, straight into the server's list for this id.
		GameServer.Games[id].TurnSteps.AddRange(turnSteps);
		return id;
	}

	[Fact]
	public void ContinuingPastTheIntroOpensTheMenu()
	{
		var intro = Scene<TXMIntroManager>();
		Assert.True(intro.acceptcontinue);
		Assert.Contains("Theme", SoundManager.Instance.Playing);
		// Hiding the menu first means the check after ContinueClicked can only pass if continuing
		// turned it back on.
		Scene<MenuManager>().MenuPanel.SetActive(false);

		intro.ContinueClicked();
		// Two frames pass here; the logo, menu and state checks that follow depend on that switch
		// having run.
		host.RunFrames(2);

		Assert.False(intro.ProductLogo.gameObject.activeSelf);
		Assert.True(Scene<MenuManager>().MenuPanel.activeSelf);
		Assert.False(MainGameScreenManager.Instance.gameObject.activeSelf);
		Assert.Equal(TopPanelManager.GameState.InMenu, TopPanelManager.Instance.State);
	}

	[Fact]
	public void NewGameSettingsAreKeptAndUsedByTheLocalGameAndBackLeadsToTheMenu()
	{
		var newGame = Scene<TXMNewGameManager>();
		// LoonLakes is switched on and the other three toggles off before InitLocalGame, and the
		// asserts below show that InitLocalGame keeps them.
		newGame.ToggleLoonLakes(true);
		newGame.ToggleBasic(false);
		newGame.ToggleExpansion(false);
		newGame.ToggleMapScore(false);
		newGame.InitLocalGame();
		// Versus AI is chosen after the init, so the game type comes from this toggle.
		newGame.VersusAIToggle.isOn = true;
		Assert.True(newGame.LoonLakesToggle.isOn);
		Assert.False(newGame.BasicToggle.isOn || newGame.ExpansionToggle.isOn || newGame.MapScoreToggle.isOn);

		newGame.StartClicked();
		host.RunFrames(1);

		var data = GameHolder.Instance.GetCurrentGameData();
		Assert.True(data.IsLocal);
		Assert.Equal(GameType.VersusAI, data.Data.MetaGameInfos.GameType);
		Assert.False(data.Data.KeepPassOrder || data.Data.UseMapScores);
		// A reference VersusAI game on the LoonLakes map with the same player ids. Its field
		// colours must equal those of the started game, which shows that the chosen map was used.
		var loonLakes = GameLogicController.CreateNewGame(GameType.VersusAI, Guid.NewGuid(), 0, data.Data.PlayerGuidsSorted.Select(id => new PlayerIdNamePic { Id = id }).ToList(),
			CustomGameTimeoutMode.OneDay, RankedGameTimeMode.Original, false, FactionSelectionMode.Linear,
			MapReader.ReadMap(typeof(Game).Assembly, JsonHelper.Deserialize<Dictionary<FactionType, int>>, "LoonLakes"), false, false, 1);
		Assert.Equal(loonLakes.Map.Fields.Values.Select(f => f.Color), data.Data.Map.Fields.Values.Select(f => f.Color));
		// Versus AI gives exactly one AI player.
		Assert.Single(data.AiPlayers);
		Assert.Equal(TopPanelManager.GameState.InGame, TopPanelManager.Instance.State);

		// Back asks for confirmation first; only the Yes clears the current game and returns to
		// the menu.
		Scene<TXMTopPanelManager>().BackClicked();
		YesNoActionPanelManager.Instance.YesClicked();

		Assert.Equal(Guid.Empty, GameHolder.Instance.CurrentGameGuid);
		Assert.Equal(TopPanelManager.GameState.InMenu, TopPanelManager.Instance.State);
		Assert.True(Scene<MenuManager>().MenuPanel.activeSelf);
	}

	/// <summary>Moves the tutorial's text steps on with Next up to the given step.</summary>
	private void NextTo(int step)
	{
		// Next is clicked until the step reaches the target. The NotEqual check makes the loop
		// fail rather than spin forever when a step waits for an action, such as 104 waiting for
		// the faction choice.
		while (MainGameScreenManager.Instance.TutorialStep < step)
		{
			var at = MainGameScreenManager.Instance.TutorialStep;
			Scene<TutorialScreenManager>().NextClicked();
			Assert.NotEqual(at, MainGameScreenManager.Instance.TutorialStep);
		}
	}

	/// <summary>Moves the tutorial on: a number is the step that Next moves on to, any other line is typed as at the start.</summary>
	private void Walk(params string[] lines)
	{
		// For example "127" becomes NextTo(127), while "RaceViewManager HideClicked" goes to
		// host.Execute. Arguments such as OwnBoard() are evaluated when the caller builds the
		// array, before any line runs.
		foreach (var line in lines)
			if (int.TryParse(line, out int step))
				NextTo(step);
			else
				host.Execute(line);
	}

	/// <summary>What a checkpoint opens with: the round, whether the turn's action is taken, and each player's score, resources (power
	/// too), ship, scroll and buildings.</summary>
	private static string Board(Game game) => game.RoundIndex + ":" + game.TurnActionTaken + string.Concat(game.PlayerOrder.Select(id => game.Players[id]).Select(p =>
		$"|{p.Score}:{string.Join(",", p.Ressources)}:{p.CurrentBoat}:{p.CurrentRoundScrollIndex}:{string.Join(",", p.OwnedFields.Select(f => f + "" + game.Map.Fields[f].Building))}"));

	/// <summary>A click on the local player's board.</summary>
	private static string OwnBoard() => "click PlayerInfosManager/" + UnityEngine.Object.FindObjectsOfType<PlayerInfo>()
		.Single(i => i.player != null && GameHolder.Instance.GetCurrentGameData().LocalPlayers.Contains(i.player.Id)).name;

	/// <summary>Starts the tutorial or a checkpoint from the tutorial menu; its game.</summary>
	private Game Open(Action start)
	{
		// Both tutorial starts and checkpoints need one frame before the current game data is
		// filled.
		start();
		host.RunFrames(1);
		return GameHolder.Instance.GetCurrentGameData().Data;
	}

	/// <summary>
	/// Single throws unless the current game has exactly one local player, which is true for the
	/// tutorial games.
	/// </summary>
	private static Guid Player => GameHolder.Instance.GetCurrentGameData().LocalPlayers.Single();

	[Fact]
	public void TheTutorialGoesFromTheFactionChoiceToWhereCheckpoint2Opens()
	{
		var game = Open(Scene<TutorialMenuManager>().StartTutorial);
		var me = Player;
		// The tutorial opens on its first text step.
		Assert.Equal("Tutorial100", Scene<TutorialScreenManager>().StepText.text);

		NextTo(104);
		// Step 104 waits for a faction, so a further Next leaves it where it is.
		Scene<TutorialScreenManager>().NextClicked();
		Assert.Equal(104, MainGameScreenManager.Instance.TutorialStep);
		host.Execute("PlayersManager FactionClicked Witches");
		host.Execute("RaceViewManager GoToSide1");
		host.Execute("RaceViewManager GoToSide3");
		NextTo(108);
		host.Execute("RaceViewManager AcceptFactionClicked");
		host.RunFrames(1);
		Assert.Equal(FactionType.Witches, game.Players[me].Faction);
		// The second seat is given the Engineers once the Witches are accepted.
		Assert.Equal(FactionType.Engineers, game.Players[game.PlayerOrder[1]].Faction);
		NextTo(111);
		host.Execute("LeftSideTerraformManager ToggleShow");
		// The first house goes on the field at (5,5). Fields (6,4) and (0,3) must stay free
		// because later chapters build on them.
		var field = game.Map.Fields.Values.Single(f => f.XCoordinate == 5 && f.YCoordinate == 5);
		host.Execute("MapGOManager FieldClicked " + field.Id);
		host.RunFrames(1);

		Assert.Equal(me, field.Owner);
		// The house on (5,5) moves the tutorial on by two steps, from 111 to 113.
		Assert.Equal(113, MainGameScreenManager.Instance.TutorialStep);
		Assert.Equal(me, game.CurrentPlayer);
		Assert.All(new[] { (6, 4), (0, 3) }, xy => Assert.Equal(Guid.Empty, game.Map.Fields.Values.Single(f => f.XCoordinate == xy.Item1 && f.YCoordinate == xy.Item2).Owner));

		// Step 116 waits for the second house, on a field that takes it.
		NextTo(116);
		Scene<TutorialScreenManager>().NextClicked();
		// Field 0 does not take the second house, so the step stays at 116.
		host.Execute("MapGOManager FieldClicked 0");
		Assert.Equal(116, MainGameScreenManager.Instance.TutorialStep);
		host.Execute("MapGOManager FieldClicked 64");
		Assert.Equal(me, game.Map.Fields[64].Owner);
		Assert.Equal(117, MainGameScreenManager.Instance.TutorialStep);

		// The priest scroll, then the turn of chapter 1: a house on the field of step 137.
		Walk("click RoundScrollsManager/scrollsContainer/RoundScroll_2(Clone)", "RoundScrollsManager ConfirmClicked", "127", "click PlayerInfosManager/playerInfos1", "131",
			"RaceViewManager HideClicked", "133", OwnBoard(), "137", "ActionViewManager TerraformClicked",
			"MapGOManager FieldClicked " + game.Map.Fields.Values.Single(f => f.XCoordinate == 6 && f.YCoordinate == 4).Id, "TerraformViewManager TerraformSelected Forest",
			"YesNoActionPanelManager YesClicked", "200");
		// C# evaluates arguments from left to right, so the walked game's Board string is taken
		// before StartCheckpoint2 replaces the current game.
		Assert.Equal(Board(game), Board(Open(Scene<TutorialMenuManager>().StartCheckpoint2)));
	}

	[Fact]
	public void AtSteps303To307APriestGoesFromTheActionViewToTheCultChosenOnTheCultBoard()
	{
		var game = Open(Scene<TutorialMenuManager>().StartCheckpoint3);
		var me = Player;
		// The walk has paid its priest for the ship; this one is the test's.
		game.Players[me].Ressources[(int)RessourceType.Priest] = 1;
		// The test's own priest is set before the steps advance, so PlacePriestClicked at 303 has
		// one to spend.
		NextTo(303);
		host.Execute(OwnBoard());
		Assert.True(Scene<ActionViewManager>().Panel.activeSelf);
		host.Execute("ActionViewManager PlacePriestClicked");
		NextTo(307);
		// Cult data holder 0 is the fire cult, so the priest lands in FirePriestSlots[0] and
		// CultFire reaches 3.
		host.Execute("click CultsManager/cultDataHolders0");
		host.Execute("CultsManager ConfirmClicked");

		Assert.Equal(me, game.FirePriestSlots[0].Owner);
		Assert.Equal(3, game.Players[me].Ressources[(int)RessourceType.CultFire]);
		// Ending the turn clears TurnActionTaken for the next player.
		host.Execute("LeftSideConsoleManager EndTurn");
		Assert.False(game.TurnActionTaken);
	}

	[Fact]
	public void EachCheckpointOpensWhereItsChapterIsWhenTheChapterBeforeIsPlayedFromItsCheckpoint()
	{
		var game = Open(Scene<TutorialMenuManager>().StartCheckpoint2);
		// Checkpoint 2 opens at step 200, the step that ends chapter 1 of the full walk.
		Assert.Equal(200, MainGameScreenManager.Instance.TutorialStep);
		// Chapter 2: the ship at 203, power action 2 at 211, the pass with a scroll at 221.
		Walk("203", "LeftSideConsoleManager EndTurn", OwnBoard(), "ActionViewManager UpgradeShipClicked", "205", "LeftSideConsoleManager EndTurn",
			"209", "PowerActionsManager PowerActionsClicked", "211", "click PowerActionsManager/powerActionDatas2", "PowerActionsManager ConfirmClicked");
		// The power action chosen at 211 is the one at index 2.
		Assert.True(game.PowerActions[2].Exhausted);
		Walk("212", "MapGOManager FieldClicked " + game.Map.Fields.Values.Single(f => f.XCoordinate == 0 && f.YCoordinate == 3).Id, "215", "LeftSideConsoleManager EndTurn",
			"216", "CultsManager CultsManagerClicked", "218", "CultsManager Hide", "221", OwnBoard(), "ActionViewManager PassClicked",
			"click RoundScrollsManager/scrollsContainer/RoundScroll_8(Clone)", "RoundScrollsManager ConfirmClicked", "LeftSideConsoleManager EndTurn", "300");
		// The board at the end of chapter 2 is captured as a string before the game is left.
		var chapter2 = Board(game);
		// A local game in which the AI chooses its faction, then the checkpoint.
		Walk("TXMTopPanelManager BackClicked", "YesNoActionPanelManager YesClicked", "MenuManager StartLocalGame true 2", "PlayersManager FactionClicked Witches",
			"PlayersManager SelectedFaction", "LeftSideConsoleManager EndTurn", "TXMTopPanelManager BackClicked", "YesNoActionPanelManager YesClicked");
		// A local game played in between, in which the AI chose its faction, must not change what
		// checkpoint 3 opens with.
		game = Open(Scene<TutorialMenuManager>().StartCheckpoint3);
		Assert.Equal(chapter2, Board(game));
		// Chapter 3 starts in the second round, index 1.
		Assert.Equal(1, game.RoundIndex);

		// Chapter 3 up to its house at 319 (the walk has no priest at 303, nor the power for the exchange at 313), then chapter 4 to the end.
		Walk("310", "ExchangesManager ExchangesClicked", "313", "click ExchangesManager/exchangeActionDatas2", "ExchangesManager ConfirmClicked", "ExchangesManager ExchangesClicked",
			"316", OwnBoard(), "319", "ActionViewManager TerraformClicked", "MapGOManager FieldClicked 44", "TerraformViewManager TerraformSelected Forest",
			"YesNoActionPanelManager YesClicked", "400");
		// Same left-to-right evaluation as above: chapter 3's board is taken before checkpoint 4
		// opens.
		Assert.Equal(Board(game), Board(Open(Scene<TutorialMenuManager>().StartCheckpoint4)));
		Walk("406", "LeftSideConsoleManager ShowSacrifice");
		// After step 406 and the sacrifice view, one Next ends the tutorial.
		Scene<TutorialScreenManager>().NextClicked();
		Assert.False(MainGameScreenManager.Instance.InTutorial);
	}

	[Fact]
	public void MatchmakingGivesAnOnlineGameThatOpensWithItsTurnTimerAndTheFactionChoice()
	{
		Scene<TXMTopPanelManager>().MatchMakerClicked();
		Assert.True(MatchmakingSelectManager.Instance.Panel.activeSelf);
		MatchmakingSelectManager.Instance.SearchClicked();
		// One frame after the search is enough for the matched game to appear as the only row.
		host.RunFrames(1);

		var row = Assert.Single(Scene<TXMOnlinePlayManager>().Rows.Cast<TXMRunningGame>());
		Assert.Equal(GameType.Online, row.Game.MetaGameInfos.GameType);
		// Me holds the first seat of the matched game.
		Assert.Equal(Me, row.Game.PlayerGuidsSorted[0]);
		row.OpenClicked();
		host.RunFrames(1.5f);
		// The timer shows hours, minutes and seconds with 23 or 24 hours, for example "23:59:58".
		Assert.Matches(@"^2[34]:\d\d:\d\d$", Scene<TXMTopPanelManager>().timer.text);
		host.Execute("PlayersManager FactionClicked Witches");
		host.Execute("RaceViewManager AcceptFactionClicked");
		host.RunFrames(1);
		// The faction is read from the game held for this id, not from the row's copy of the game.
		Assert.Equal(FactionType.Witches, GameHolder.Instance.Games[row.Game.Id].Data.Players[Me].Faction);
	}

	[Fact]
	public void AnOnlineTurnIsStoredByTheServerAndReplayedWhenTheGameIsReopened()
	{
		var id = StoredGame();
		var row = Assert.Single(OpenRunningGames());
		row.OpenClicked();
		host.RunFrames(1);
		Assert.Equal(id, GameHolder.Instance.CurrentGameGuid);

		// The faction choice and the end of the turn go through MessageManager, the same path the
		// UI uses.
		MessageManager.Instance.RequestCompleteChooseFaction(FactionType.Halflings, Me);
		host.RunFrames(1);
		MessageManager.Instance.RequestEndTurn(Me);
		host.RunFrames(1);

		var live = GameHolder.Instance.Games[id].Data;
		var steps = GameServer.Games[id].TurnSteps;
		// The server holds exactly one faction step, and the end of the turn is its last step.
		Assert.Equal(FactionType.Halflings, steps.OfType<RequestCompleteChooseFactionMessage>().Single().FactionType);
		Assert.IsType<NotifyEndTurnMessage>(steps.Last());
		// An empty queue means no message is waiting to be sent again.
		Assert.Empty(MessageManager.Instance.QueuedServerMessages);
		// Reopening the list rebuilds the game from the server's steps, and that game must match
		// the one in play.
		var reopened = Assert.Single(OpenRunningGames()).Game;
		Assert.Equal(FactionType.Halflings, reopened.Players[Me].Faction);
		Assert.Equal(live.CurrentPlayer, reopened.CurrentPlayer);
		// After the end of the turn, play has passed to the second seat.
		Assert.NotEqual(Me, reopened.CurrentPlayer);
	}

	[Fact]
	public void ATurnWhoseEndTheServerFailsToTakeIsKeptAndSentAgain()
	{
		var id = StoredGame();
		Assert.Single(OpenRunningGames()).OpenClicked();
		host.RunFrames(1);
		MessageManager.Instance.RequestCompleteChooseFaction(FactionType.Halflings, Me);
		host.RunFrames(1);

		// The server does not have the game for the moment that the turn ends...
		var stored = GameServer.Games[id];
		// The game is taken off the server so that the end of the turn cannot be stored.
		GameServer.Games.Remove(id);
		MessageManager.Instance.RequestEndTurn(Me);
		// The failed end of the turn is kept in the queue exactly once.
		Assert.Single(MessageManager.Instance.QueuedServerMessages);
		// ...and has it again for the next frame, which sends the turn once more.
		GameServer.Games[id] = stored;
		// One frame with the game back on the server is enough to send the queued message.
		host.RunFrames(1);

		Assert.Empty(MessageManager.Instance.QueuedServerMessages);
		Assert.Equal(FactionType.Halflings, Assert.Single(OpenRunningGames()).Game.Players[Me].Faction);
	}

	/// <summary>A stored game of this user (the Witches) and a second account (the Halflings), at its first houses.</summary>
	private Guid GameAtTheFirstHouses(out Guid other)
	{
		// Me chooses the Witches and ends the turn; the second account then does the same with the
		// Halflings, in linear seat order.
		var id = StoredGame(new RequestCompleteChooseFactionMessage { PlayerId = Me, FactionType = FactionType.Witches }, new NotifyEndTurnMessage { PlayerId = Me });
		// The second account is read from the stored settings, where StoredGame put it at index 1.
		other = GameServer.Games[id].Settings.SortedPlayerNamePairs[1].Id;
		GameServer.Games[id].TurnSteps.AddRange(new object[] { new RequestCompleteChooseFactionMessage { PlayerId = other, FactionType = FactionType.Halflings }, new NotifyEndTurnMessage { PlayerId = other } });
		return id;
	}

	[Fact]
	public void AFirstHouseReachesTheServerWhenThePlayPassesToTheOtherSeat()
	{
		GameAtTheFirstHouses(out var other);
		var row = Assert.Single(OpenRunningGames());
		// The row shows this text before the game is opened.
		Assert.Equal("Waiting for Action", row.ActionPending.text);
		row.OpenClicked();
		// The game is rebuilt from its turn steps, and its history is in the log, with the prompt that waits once.
		Assert.Contains(MessageManager.Instance.consoleMessages, entry => entry.MessageAsString().Contains("Halflings"));
		// Rebuilding from the steps writes the prompt to the log only once, not once per replayed
		// step.
		Assert.Single(MessageManager.Instance.consoleMessages, entry => entry.MessageAsString().EndsWith("must place a house anywhere"));

		// Field 2 takes the first house; the assertions after it show that its step reached the
		// server without staying in the queue.
		host.Execute("MapGOManager FieldClicked 2");

		Assert.Empty(MessageManager.Instance.QueuedServerMessages);
		var reopened = Assert.Single(OpenRunningGames()).Game;
		Assert.Equal(Me, reopened.Map.Fields[2].Owner);
		Assert.Equal(other, reopened.CurrentPlayer);
	}

	[Fact]
	public void AReopenedGameAsksTheLocalPlayerForTheAnswerThatWaits()
	{
		var id = GameAtTheFirstHouses(out var other);
		var steps = GameServer.Games[id].TurnSteps;
		// Four house fields, in the seat order Me, other, other, Me.
		foreach (var (player, field) in new[] { (Me, 2), (other, 0), (other, 6), (Me, 9) })
			steps.Add(new RequestCompleteChooseIntegerMessage { PlayerId = player, Id = field });
		// The server's own rebuild of the game supplies the scroll ids and types, so the test can
		// pick them without the client.
		var scrolls = GameServer.Rebuild(id).RoundScrolls;
		// The second account takes the first scroll, which leaves Me to answer with a scroll when
		// the game reopens.
		steps.Add(new RequestCompleteChooseIntegerMessage { PlayerId = other, Id = scrolls[0].Id });
		Assert.Single(OpenRunningGames()).OpenClicked();

		// The scroll object's name carries its type, for example "RoundScroll_2(Clone)".
		host.Execute("click RoundScrollsManager/scrollsContainer/RoundScroll_" + scrolls[1].Type + "(Clone)");
		host.Execute("RoundScrollsManager ConfirmClicked");

		var game = GameHolder.Instance.GetCurrentGameData().Data;
		Assert.Equal(Me, game.RoundScrolls.Single(s => s.Id == scrolls[1].Id).CurrentOwner);
		// With both scrolls taken, the game moves on to the action phase.
		Assert.Equal(GamePhases.Action, game.GamePhase);
	}

	/// <summary>The AI's message manager, recording every request as the turn step that the server would store.</summary>
	private class RecordingMessageManager : AIMessageManager
	{
		/// <summary>
		/// Steps are kept in call order, as the message types the server stores, so that a
		/// ReloadMessageManager can replay them.
		/// </summary>
		public readonly List<object> Steps = new List<object>();

		/// <summary>
		/// The end of the turn is queued rather than called, so it runs on a later
		/// RunNextQueuedCommand.
		/// </summary>
		public override void DisplayActionEnded(Guid activeplayerId) => QueuedCommands.Enqueue(() => RequestEndTurn(activeplayerId));
		/// <summary>
		/// The step is recorded, then the game logic ends the turn directly instead of through the
		/// base class.
		/// </summary>
		public override void RequestEndTurn(Guid playerId) { Steps.Add(new NotifyEndTurnMessage { PlayerId = playerId }); GameLogicController.RequestEndTurn(Game, playerId, this); }
		public override void RequestCompleteChooseColor(FieldColor c, Guid p) { Steps.Add(new RequestCompleteChooseColorMessage { PlayerId = p, FieldColor = c }); base.RequestCompleteChooseColor(c, p); }
		public override void RequestCompleteChooseInteger(int i, Guid p) { Steps.Add(new RequestCompleteChooseIntegerMessage { PlayerId = p, Id = i }); base.RequestCompleteChooseInteger(i, p); }
		public override void RequestCompleteChooseBoolean(bool b, Guid p) { Steps.Add(new RequestCompleteChooseBooleanMessage { PlayerId = p, Boolean = b }); base.RequestCompleteChooseBoolean(b, p); }
		public override void RequestCompleteChooseRessource(RessourceType r, Guid p) { Steps.Add(new RequestCompleteChooseRessourceMessage { PlayerId = p, ChosenRessource = r }); base.RequestCompleteChooseRessource(r, p); }
		public override void RequestCompleteChooseInteger2(int a, int b, Guid p) { Steps.Add(new RequestCompleteChooseInteger2Message { PlayerId = p, ChosenInteger1 = a, ChosenInteger2 = b }); base.RequestCompleteChooseInteger2(a, b, p); }
		public override void RequestCompleteChooseFaction(FactionType f, Guid p) { Steps.Add(new RequestCompleteChooseFactionMessage { PlayerId = p, FactionType = f }); base.RequestCompleteChooseFaction(f, p); }
		public override void RequestTerraform(Guid p) { Steps.Add(new RequestTerraformMessage { PlayerId = p }); base.RequestTerraform(p); }
		public override void RequestPass(Guid p) { Steps.Add(new RequestPassMessage { PlayerId = p }); base.RequestPass(p); }
		public override void RequestUpgradeBuilding(Guid p, BuildingType b) { Steps.Add(new RequestUpgradeBuildingMessage { PlayerId = p, BuildingType = b }); base.RequestUpgradeBuilding(p, b); }
		public override void RequestPowerAction(Guid p, int i) { Steps.Add(new RequestPowerActionMessage { PlayerId = p, ActionIndex = i }); base.RequestPowerAction(p, i); }
		public override void RequestSpecialAction(Guid p, int i, bool prio) { Steps.Add(new RequestSpecialActionMessage { PlayerId = p, ActionIndex = i }); base.RequestSpecialAction(p, i, prio); }
		public override void RequestUpgradeShovel(Guid p) { Steps.Add(new RequestUpgradeShovelMessage { PlayerId = p }); base.RequestUpgradeShovel(p); }
		public override void RequestUpgradeShip(Guid p) { Steps.Add(new RequestUpgradeShipMessage { PlayerId = p }); base.RequestUpgradeShip(p); }
		public override void RequestPlacePriest(Guid p) { Steps.Add(new RequestPlacePriestMessage { PlayerId = p }); base.RequestPlacePriest(p); }
		public override void RequestSpendPriest(Guid p) { Steps.Add(new RequestSpendPriestMessage { PlayerId = p }); base.RequestSpendPriest(p); }
		public override void RequestExchangeAction(Guid p, int i, bool prio) { Steps.Add(new RequestExchangeActionMessage { PlayerId = p, ActionIndex = i }); base.RequestExchangeAction(p, i, prio); }
		public override void RequestFactionAction(Guid p, int i) { Steps.Add(new RequestFactionActionMessage { PlayerId = p, ActionIndex = i }); base.RequestFactionAction(p, i); }
	}

	/// <summary>
	/// Both the played game and its replay are built with this method on Map1 with seed 17. The
	/// test relies on two calls with the same id and players starting out alike, so any difference
	/// can only come from the steps.
	/// </summary>
	private static Game NewOnlineGame(Guid id, List<PlayerIdNamePic> players) => GameLogicController.CreateNewGame(GameType.Online, id, 60, players,
		CustomGameTimeoutMode.OneDay, RankedGameTimeMode.Original, false, FactionSelectionMode.Linear,
		MapReader.ReadMap(typeof(Game).Assembly, JsonHelper.Deserialize<Dictionary<FactionType, int>>, "Map1"), true, true, 17);

	[Fact]
	public void AReplayOfARecordedGameReachesTheStateOfTheGameItWasRecordedFrom()
	{
		var id = Guid.NewGuid();
		var players = Enumerable.Range(1, 2).Select(i => new PlayerIdNamePic { Id = Guid.NewGuid(), Name = "P" + i }).ToList();
		// TXMTestAI chooses every move, and each request passes through the recorder.
		var recorder = new RecordingMessageManager { Ai = new TXMTestAI() };
		var played = recorder.Game = NewOnlineGame(id, players);
		new GameLogicController().StartGame(played, recorder);
		// This runs at most 3000 queued commands and stops early once round 1 is reached or the
		// queue is empty.
		for (int i = 0; i < 3000 && played.RoundIndex < 1 && recorder.QueuedCommands.Count > 0; i++)
			recorder.RunNextQueuedCommand();
		// Failing here means the AI stalled, or the limit ran out, before the second round.
		Assert.Equal(1, played.RoundIndex);

		var replayed = NewOnlineGame(id, players);
		// The replay starts with a dummy message manager, so starting it does not touch the
		// recorder.
		new GameLogicController().StartGame(replayed, new TXMDummyMessageManager());
		var reload = new ReloadMessageManager(false) { Game = replayed };
		// Each recorded step is handed to the reload manager in the order it was played.
		recorder.Steps.ForEach(reload.HandleMessage);

		Assert.Equal(played.CurrentPlayer, replayed.CurrentPlayer);
		Assert.Equal(played.GamePhase, replayed.GamePhase);
		foreach (var player in played.PlayerGuidsSorted)
		{
			Assert.Equal(played.Players[player].Faction, replayed.Players[player].Faction);
			Assert.Equal(played.Players[player].Score, replayed.Players[player].Score);
			Assert.Equal(played.Players[player].OwnedFields, replayed.Players[player].OwnedFields);
		}
		// Equal field colours in the same order show that every terraforming was replayed.
		Assert.Equal(played.Map.Fields.Values.Select(f => f.Color), replayed.Map.Fields.Values.Select(f => f.Color));
	}

	[Fact]
	public void TheProfileShowsTheStatisticsOfTheUsersEndedGames()
	{
		// A custom game in which Me chose the Giants; setting TimeoutWinner to Me counts it as
		// won.
		var id = StoredGame(new RequestCompleteChooseFactionMessage { PlayerId = Me, FactionType = FactionType.Giants }, new NotifyEndTurnMessage { PlayerId = Me });
		GameServer.Games[id].TimeoutWinner = Me;

		Scene<TXMProfileManager>().ProfileClicked();

		var profile = Scene<TXMProfileManager>();
		// Custom games count as friendly, so one is played and won, and the ranked count stays at
		// 0.
		Assert.Equal("1", profile.FriendlyGamesPlayedText.text);
		Assert.Equal("1", profile.FriendlyGamesWonText.text);
		Assert.Equal("0", profile.GamesPlayedText.text);
		// The Giants text is a private instance field of TXMStatisticsManager, so it is read
		// through reflection.
		var giants = (Text)typeof(TXMStatisticsManager).GetField("Giants", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Scene<TXMStatisticsManager>());
		Assert.Equal("1", giants.text);
	}

	[Fact]
	public void WhenTheOpponentRunsOutOfTimeTheUserClaimsTheVictoryAndIsOfferedTheNextGame()
	{
		// An online game where Me has ended the turn, so the clock runs against the second
		// account.
		var id = StoredGame(GameType.Online, new RequestCompleteChooseFactionMessage { PlayerId = Me, FactionType = FactionType.Nomads }, new NotifyEndTurnMessage { PlayerId = Me });
		// A second online game without steps; it is the one offered as the next game.
		var next = StoredGame(GameType.Online);
		// Two hours is past the 60-minute turn time set by StoredGame. The finally block puts the
		// clock back, so the later tests in the collection see no shift.
		GameServer.ClockAdvance = TimeSpan.FromHours(2);
		try
		{
			var row = OpenRunningGames().Single(r => r.Game.Id == id);
			row.OpenClicked();
			var topPanel = Scene<TXMTopPanelManager>();
			host.RunFrames(1.5f);
			Assert.Equal("Out of Time", topPanel.timer.text);
			Assert.True(topPanel.VictoryButton.activeSelf);

			// Claiming the victory ends the game, hides the button and updates the row text.
			topPanel.VictoryClicked();

			Assert.False(topPanel.VictoryButton.activeSelf);
			Assert.True(GameHolder.Instance.Games[id].Data.MetaGameInfos.GameEnded);
			Assert.Equal("Game Ended", row.ActionPending.text);
			// The next game is the other stored online game.
			host.Execute("click GoToNextGameManager");
			Assert.Equal(next, GameHolder.Instance.CurrentGameGuid);
		}
		finally
		{
			GameServer.ClockAdvance = TimeSpan.Zero;
		}
	}

	[Fact]
	public void OpeningAPushNotificationShowsItsGameOrTheRunningGames()
	{
		var id = StoredGame();
		// The component's setup needs a short run of frames before the notification delegate is
		// ready.
		new GameObject("Push", typeof(OneSignalInit));
		host.RunFrames(0.1f);
		// This local function hides the class's Open inside this method. It sends a notification
		// whose additional data holds the game id under "Id".
		void Open(Guid gameId) => OneSignal.builder.notificationOpenedDelegate(new OSNotificationOpenedResult
		{
			notification = new OSNotification { payload = new OSNotificationPayload { additionalData = new Dictionary<string, object> { { "Id", gameId.ToString() } } } },
		});

		// An empty id shows the running-games list instead of a game.
		Open(Guid.Empty);
		host.RunFrames(1);
		Assert.Equal(id, Assert.Single(Scene<TXMOnlinePlayManager>().Rows).Game.Id);

		// A known id opens that game at once, with no frame in between.
		Open(id);
		Assert.Equal(id, GameHolder.Instance.CurrentGameGuid);
	}

	[Fact]
	public void AchievementsUnlockOnlyForTheLocalPlayerOfAnOnlineGame()
	{
		StoredGame();
		Assert.Single(OpenRunningGames()).OpenClicked();
		var achievements = AchievementsManager.Instance;

		// The achievement is requested for the other seat, which is not local, so it must not be
		// set.
		achievements.UnlockAchievement(GameHolder.Instance.GetCurrentGameData().Data.PlayerGuidsSorted.Single(p => p != Me), "Powermonger", true);
		achievements.UnlockAchievement(Me, "Noob", true);
		// Queued achievements are handed out only here.
		achievements.UnlockQueuedAchievements(true, true);

		Assert.True(AchievementsDisplayManager.Instance.AchievementSet("Noob"));
		Assert.False(AchievementsDisplayManager.Instance.AchievementSet("Powermonger"));
		Assert.Equal("NotificationAchievement", NotificationsManager.Instance.Text.text);
		Assert.NotEmpty(Prime31.PlayGameServices.Unlocked);
	}

	[Fact]
	public void TheDlcIsShownAsNotBoughtAndABuyDoesNotChangeThat()
	{
		var dlc = new GameObject("DLC", typeof(TXMDLC)).GetComponent<TXMDLC>();
		// A random product id, so no earlier purchase can match it.
		dlc.ProductId = "txm.expansion." + Guid.NewGuid();
		dlc.StateText = new GameObject("State", typeof(Text)).GetComponent<Text>();
		var manager = DLCManagerBase<Game, Player, Statistics>.Instance;

		// Init runs before BuyClicked so the state text and the restore button are set up.
		manager.Init();
		dlc.BuyClicked();

		Assert.Equal("Not bought", dlc.StateText.text);
		Assert.False(dlc.Activated);
		Assert.False(manager.restoreButton.gameObject.activeSelf);

		// After the store marks the product as bought, a second Init shows it as bought and
		// activates it.
		StoreService.SetBought(dlc.ProductId);
		manager.Init();
		Assert.Equal("Bought", dlc.StateText.text);
		Assert.True(dlc.Activated);
	}
}
