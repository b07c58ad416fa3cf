using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.MatchMaking;
using garvoVo.BaseLogic.Social;
using garvoVo.Logic.TXM.Controller;
using garvoVo.Logic.TXM.EmbeddedMaps;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Map;
using Assets._GarvoVoLibs.Net;
using Assets.Scripts.AIBehaveRuntime;
using garvoVo.Logic.TXM.AI;
using UnityEngine;

/// <summary>
/// The in-game screen: shows the board of the game on screen, keeps the state at the start of a local
/// player's turn for a revert ("stadium"), ends the turn, and runs the tutorial's step counter.
/// </summary>
public class MainGameScreenManager : zfMonoBehaviourSingleton<MainGameScreenManager>
{
    /// <summary>
    /// Shown beside the menus; may be left empty.
    /// </summary>
    public GameObject AdditionalCanvas;

    public bool InTutorial;

    public int TutorialStep;

    /// <summary>
    /// The field that the current tutorial step lets the player click.
    /// </summary>
    public int TutorialAcceptedId = -1;

    /// <summary>
    /// Set while a game is rebuilt from its stored turns.
    /// </summary>
    public bool Reloading;

    private Game stadium;
    private Guid stadiumPlayer;
    private int stadiumLogCount;
    private int stadiumSignalCount;

    /// <summary>
    /// Builds the board of the game on screen.
    /// </summary>
    public void ShowGame()
    {
        stadium = null;
        gameObject.SetActive(true);
        MapGOManager._.Init(MessageManager.CurrentGame);
        PlayerInfosManager._.UpdateData(false);
        LeftSideConsoleManager._.SetRevertInteractivity(false);
    }

    public void HideGame()
    {
        stadium = null;
        InTutorial = false;
        TutorialScreenManager._.Hide();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// A turn begins: a local player's turn keeps the state to revert to. The turn is offered again
    /// after a free action (an exchange), and the state of its start stays.
    /// </summary>
    public void PlayerTurn(Guid playerId)
    {
        var gameData = MessageManager.CurrentGameData;
        PlayerInfosManager._.UpdateData(false);
        CultsManager._.UpdateValues();
        LeftSideTerraformManager._.Init(gameData.Data.Players[playerId]);
        MapGOManager._.SetAllShortcuts(gameData.Data.Players[playerId], gameData.Data);
        if (!gameData.LocalPlayers.Contains(playerId) || gameData.Data.Players[playerId].IsAI)
            return;
        LeftSideConsoleManager._.SetRevertInteractivity(true);
        if (stadium == null)
        {
            stadium = new Game();
            stadium.Initialize();
            gameData.Data.ValueCopy(stadium);
            stadium.Copy = false;
            stadiumPlayer = playerId;
            stadiumLogCount = MessageManager._.consoleMessages.Count - 1; // the turn's own line goes too: a revert offers the turn again
            stadiumSignalCount = MessageManager._.QueuedServerMessages.Count;
        }
    }

    /// <summary>
    /// The turn has ended; it can no longer be reverted.
    /// </summary>
    public void ForgetStadium()
    {
        stadium = null;
        LeftSideConsoleManager._.SetRevertInteractivity(false);
    }

    /// <summary>
    /// Puts the game back to the start of the current turn: the moves, their log lines and their
    /// signals are dropped, the board is redrawn and the turn is offered again.
    /// </summary>
    public void RevertToLastStadium()
    {
        if (stadium == null)
            return;
        var restored = stadium;
        stadium = null;
        MessageManager.CurrentGameData.Data = restored;
        var messages = MessageManager._;
        messages.ClearQueue();
        messages.consoleMessages.RemoveRange(stadiumLogCount, messages.consoleMessages.Count - stadiumLogCount);
        messages.QueuedServerMessages.RemoveRange(stadiumSignalCount, messages.QueuedServerMessages.Count - stadiumSignalCount);
        AIHolderBase<IAIObject<ItxmAI, Game>, ItxmAI, Game>._.ResetAIs();
        MapGOManager._.Init(restored);
        PrompterManager._.Show("Turn reverted");
        messages.InteractionPlayerTurn(stadiumPlayer, true, false);
    }

    /// <summary>
    /// The current player ends the turn; the power preferences go with it.
    /// </summary>
    public void EndTurn()
    {
        var game = MessageManager.CurrentGame;
        var player = game.Players[game.CurrentPlayer];
        MessageManager._.RequestSetPowerPreferences(player.Id, player.ScoreSacrificeForPower, player.RejectPowerFromAcolyte, player.RejectPowerFromCultist,
            player.ManualPower, player.RejectAir10, player.RejectFire10, player.RejectEarth10, player.RejectWater10);
        MessageManager._.RequestEndTurn(player.Id);
    }

    public void AdvanceTutorial()
    {
        TutorialStep++;
        TutorialScreenManager._.ShowStep(TutorialStep);
    }

    /// <summary>
    /// The tutorial's own game: the player (first in turn order, Witches) against the AI (Engineers) on
    /// Map1 with a fixed seed. The whole tutorial (0) and checkpoint 1 begin with the faction choice at
    /// step 100; checkpoint 2-4 begin at the chapter's step once the player's moves of the earlier chapters
    /// are played as their steps ask for them, and the AI's as in the tutorial.
    /// </summary>
    public void StartTutorial(int chapter)
    {
        var map = MapReader.ReadMap(MessageManager._.GameAssembly, JsonHelper.Deserialize<Dictionary<FactionType, int>>, "Map1");
        var players = new List<PlayerIdNamePic>
        {
            new PlayerIdNamePic { Id = Guid.NewGuid(), Name = "Player", ImageUrl = string.Empty },
            new PlayerIdNamePic { Id = Guid.NewGuid(), Name = "AI", ImageUrl = string.Empty },
        };
        // A game with the AI in which a choice is followed by the next one at once (the opponent's faction too).
        var game = GameLogicController.CreateNewGame(GameType.selbetiaWithAI, Guid.NewGuid(), 0, players, CustomGameTimeoutMode.FiveSeconds, RankedGameTimeMode.Original,
            false, FactionSelectionMode.Linear, map, false, false, TutorialSeed);
        game.Players[players[1].Id].IsAI = true;
        MenuScreenManager.Hold(game);
        InTutorial = true;
        TutorialStep = Math.Max(chapter, 1) * 100;
        if (chapter >= 2)
        {
            var earlier = new TutorialChaptersPlayer(game, players[0].Id, chapter - 1);
            AIHolderBase<IAIObject<ItxmAI, Game>, ItxmAI, Game>._.ResetAIs();
            earlier.Ai = AIHolderBase<IAIObject<ItxmAI, Game>, ItxmAI, Game>._.GetAI(1, game) ?? new TXMTestAI();
            new GameLogicController().StartGame(game, earlier);
            while (earlier.QueuedCommands.Count > 0)
                earlier.RunNextQueuedCommand();
        }
        MessageManager._.RequestChangeGame(game.Id);
        if (chapter < 2)
            new GameLogicController().StartGame(game, MessageManager._);
        else
        {
            // The screen as the walk leaves it there: the rounds, and the end of a turn whose action is taken.
            RightSideRoundOverviewManager.Instance.Init();
            if (game.TurnActionTaken)
                MessageManager._.DisplayActionEnded(game.CurrentPlayer);
        }
        TutorialScreenManager._.ShowStep(TutorialStep);
    }

    /// <summary>
    /// The seed of the tutorial's game: with it the AI's first houses leave the fields that the tutorial's
    /// steps point at free.
    /// </summary>
    public const int TutorialSeed = 1;

    /// <summary>
    /// Plays the chapters before a checkpoint without showing them: the factions as the tutorial gives them,
    /// the AI's choices by the AI, and the player's moves that the chapters' steps ask for, each the answer to
    /// the player's next prompt or the end of its turn. The player's moves of the earlier chapters once
    /// played, the game stays where the checkpoint's chapter begins.
    /// </summary>
    private class TutorialChaptersPlayer : AIMessageManager
    {
        private readonly Guid player;
        private readonly Queue<Action> moves;

        public TutorialChaptersPlayer(Game game, Guid player, int chapters)
        {
            Game = game;
            this.player = player;
            // Chapter 1's moves, then chapter 2's from the end of the turn at 203, then chapter 3's (the walk has no
            // priest for 303 nor the power for the exchange at 313). Where a step takes any field or scroll, the one
            // with which the later steps can be done: the second house next to the AI's (its power pays power
            // action 2 at step 211), the scroll with the priest that the ship at 203 costs, and at 319 the lake
            // next to field 56, one spade from forest.
            var walk = new Action[]
            {
                () => RequestCompleteChooseInteger(FieldAt(5, 5), player),                              // 112
                () => RequestCompleteChooseInteger(64, player),                                         // 116
                () => RequestCompleteChooseInteger(Game.RoundScrolls.FindIndex(s => s.Type == 2), player),
                () => RequestTerraform(player),                                                         // 133-137
                () => RequestCompleteChooseInteger(FieldAt(6, 4), player),
                () => RequestCompleteChooseColor(FieldColor.Forest, player),
                () => RequestCompleteChooseBoolean(true, player),
                EndTurn,                                                                                // 203
                () => RequestUpgradeShip(player),
                EndTurn,                                                                                // 205
                () => RequestPowerAction(player, 2),                                                    // 211
                EndTurn,                                                                                // 215
                () => RequestPass(player),                                                              // 221
                () => RequestCompleteChooseInteger(Game.RoundScrolls.FindIndex(s => s.Type == 8), player),
                EndTurn,
                () => RequestTerraform(player),                                                         // 316-319
                () => RequestCompleteChooseInteger(44, player),
                () => RequestCompleteChooseColor(FieldColor.Forest, player),
                () => RequestCompleteChooseBoolean(true, player),
            };
            moves = new Queue<Action>(walk.Take(new[] { 0, 7, 15, 19 }[chapters]));
        }

        private int FieldAt(int x, int y)
        {
            return Game.Map.Fields.Values.Single(f => f.XCoordinate == x && f.YCoordinate == y).Id;
        }

        private void EndTurn()
        {
            GameLogicController.RequestEndTurn(Game, Game.CurrentPlayer, this);
        }

        /// <summary>
        /// The player's next move answers; once the moves are played, nothing does and the game waits.
        /// </summary>
        private void Play(Guid playerId, Action byAI)
        {
            if (playerId != player)
                byAI();
            else if (moves.Count > 0)
                QueuedCommands.Enqueue(moves.Dequeue());
        }

        public override void InteractionChooseFaction(Guid playerId)
        {
            QueuedCommands.Enqueue(() => RequestCompleteChooseFaction(playerId == player ? FactionType.Witches : FactionType.Engineers, playerId));
        }

        public override void InteractionPlaceHouseFreely(Guid playerId)
        {
            Play(playerId, () => base.InteractionPlaceHouseFreely(playerId));
        }

        public override void InteractionExchangeScroll(Guid playerId)
        {
            Play(playerId, () => base.InteractionExchangeScroll(playerId));
        }

        public override void InteractionPlayerTurn(Guid playerId, bool noanimation, bool delay)
        {
            Play(playerId, () => base.InteractionPlayerTurn(playerId, noanimation, delay));
        }

        public override void InteractionChooseTerraformField(Guid playerId, bool endOfRound)
        {
            Play(playerId, () => base.InteractionChooseTerraformField(playerId, endOfRound));
        }

        public override void InteractionChooseTerraformColor(Guid playerId, int fieldid, int freeshovels, bool endOfRound)
        {
            Play(playerId, () => base.InteractionChooseTerraformColor(playerId, fieldid, freeshovels, endOfRound));
        }

        public override void InteractionOptional(Guid playerId, string locaString, int locaValue)
        {
            Play(playerId, () => base.InteractionOptional(playerId, locaString, locaValue));
        }

        public override void DisplayActionEnded(Guid activeplayerId)
        {
            Play(activeplayerId, () => QueuedCommands.Enqueue(EndTurn));
        }
    }
}
