/*
 * Drives GameLogicController through whole games and single rounds, using a message manager that
 * either lets the program's AI answer every prompt or stops at each player turn so the test can
 * act. NewGame builds the game from an embedded map with a fixed seed, and gives that same game to
 * both the manager and a TXMRandomAI. GameAtFirstTurn then starts the game and drains the command
 * queue until round 1 waits on a player. Answers to prompts run from the manager's queue rather
 * than at once, so tests and AllPass call Drain after each Request method. Callbacks on the
 * manager record round starts and the victory or draw order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.MatchMaking;
using garvoVo.BaseLogic.Social;
using garvoVo.Logic.TXM.AI;
using garvoVo.Logic.TXM.Controller;
using garvoVo.Logic.TXM.EmbeddedMaps;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using Xunit;

/// <summary>
/// The game flow of GameLogicController: whole games played by the program's AI, and the rules of
/// turns, income, end-of-round rewards and final scoring.
/// </summary>
public class GameFlowTests
{
    /// <summary>
    /// The AI's message manager, except that player turns can be kept for the test to play.
    /// </summary>
    private class FlowMessageManager : AIMessageManager
    {
        /// <summary>
        /// When set, turns are not handed to the AI: the player is recorded in TurnOf, and the game
        /// waits until the test sends a request for them.
        /// </summary>
        public bool ManualTurns;
        /// <summary>Humans confirm the end of each action, as the client does after DisplayActionEnded.</summary>
        public bool Humans;
        public Guid TurnOf = Guid.Empty;
        /// <summary>
        /// Filled by DisplayVictory or DisplayDraw with the score order at game end; tests read
        /// whichever one is not null.
        /// </summary>
        public List<Guid> Victory;
        public List<Guid> Draw;
        /// <summary>
        /// Run from DisplayNewRound, so a test can take a snapshot of the game as a round starts.
        /// </summary>
        public Action NewRound;
        /// <summary>The factions that the players choose in turn, where the test sets them.</summary>
        public Queue<FactionType> Factions;

        public override void InteractionPlayerTurn(Guid playerId, bool noanimation, bool delay)
        {
            if (ManualTurns)
                TurnOf = playerId;
            else
                base.InteractionPlayerTurn(playerId, noanimation, delay);
        }

        /// <summary>
        /// With a queue set, each faction prompt is answered by the next queued faction, in the
        /// order the prompts arrive. The answer is enqueued rather than run, so it happens on the
        /// next Drain. If the queue runs out, Dequeue throws.
        /// </summary>
        public override void InteractionChooseFaction(Guid playerId)
        {
            if (Factions == null)
                base.InteractionChooseFaction(playerId);
            else
                QueuedCommands.Enqueue(() => RequestCompleteChooseFaction(Factions.Dequeue(), playerId));
        }

        /// <summary>
        /// With Humans set, the active player's turn end is requested as a queued command that runs
        /// on the next Drain; otherwise nothing is queued.
        /// </summary>
        public override void DisplayActionEnded(Guid activeplayerId)
        {
            if (Humans)
                QueuedCommands.Enqueue(() => GameLogicController.RequestEndTurn(Game, activeplayerId, this));
        }

        public override void DisplayNewRound() => NewRound?.Invoke();
        public override void DisplayVictory(List<Guid> scoreorder) => Victory = scoreorder;
        public override void DisplayDraw(List<Guid> scoreorder) => Draw = scoreorder;

        /// <summary>
        /// Runs queued commands, including any that earlier commands enqueue, until the queue is
        /// empty. The cap of 200000 stops a run that never settles, and the assertion then fails
        /// instead of the test hanging.
        /// </summary>
        public void Drain()
        {
            for (int i = 0; i < 200000 && QueuedCommands.Count > 0; i++)
                RunNextQueuedCommand();
            Assert.Empty(QueuedCommands);
        }
    }

    /// <summary>
    /// IsAI is set from mm.Humans, so Humans must already be set when this is called. The manager,
    /// its AI and the returned game all refer to the same Game object, and the queued commands act
    /// on it.
    /// </summary>
    private static Game NewGame(int players, int seed, FlowMessageManager mm, FactionSelectionMode mode = FactionSelectionMode.Random, string mapName = "Map1", bool fireAndIce = false)
    {
        MapDescriptor map = MapReader.ReadMap(typeof(Game).Assembly, s => JsonSerializer.Deserialize<Dictionary<FactionType, int>>(s), mapName);
        List<PlayerIdNamePic> sorted = Enumerable.Range(1, players).Select(i => new PlayerIdNamePic { Id = Guid.NewGuid(), Name = "Player " + i, ImageUrl = "" }).ToList();
        Game game = GameLogicController.CreateNewGame(GameType.CustomGame, Guid.NewGuid(), 30, sorted, CustomGameTimeoutMode.FiveSeconds, RankedGameTimeMode.Original, fireAndIce, mode, map, false, false, seed);
        foreach (Player player in game.Players.Values)
            player.IsAI = !mm.Humans;
        mm.Ai = new TXMRandomAI(game);
        mm.Game = game;
        return game;
    }

    /// <summary>A game of AIs that stops at the first player turn of round 1.</summary>
    private static Game GameAtFirstTurn(int players, FlowMessageManager mm, int seed = 7, FactionSelectionMode mode = FactionSelectionMode.Random)
    {
        // ManualTurns must be on before StartGame, or Drain would let the AI take the first turn
        // and keep playing.
        mm.ManualTurns = true;
        Game game = NewGame(players, seed, mm, mode);
        new GameLogicController().StartGame(game, mm);
        mm.Drain();
        Assert.Equal(GamePhases.Action, game.GamePhase);
        Assert.Equal(0, game.RoundIndex);
        Assert.Equal(game.CurrentPlayer, mm.TurnOf);
        return game;
    }

    /// <summary>Every player still in the round passes; the AI picks the scrolls.</summary>
    private static void AllPass(Game game, FlowMessageManager mm)
    {
        // The player who holds the turn keeps passing until the round index moves on. In the last
        // round, the passes end the game instead, and the GameEnded check stops the loop.
        int round = game.RoundIndex;
        while (game.RoundIndex == round && !game.MetaGameInfos.GameEnded)
        {
            GameLogicController.RequestPass(game, mm.TurnOf, mm);
            mm.Drain();
        }
    }

    /// <summary>Five games of four on both maps, between them played by all 20 factions (a game has one of each home colour).</summary>
    [Fact]
    public void AIsPlayAWholeGameToTheFinalScoring()
    {
        const int players = 4;
        for (int g = 0; g < 5; g++)
        {
            // Factions g, g+5, g+10 and g+15. Across g = 0 to 4 this covers the values 0 to 19
            // once each; for example, g = 2 gives 2, 7, 12 and 17.
            FactionType[] factions = Enumerable.Range(0, players).Select(i => (FactionType)(g + 5 * i)).ToArray();
            FlowMessageManager mm = new FlowMessageManager { Factions = new Queue<FactionType>(factions) };
            // Even-numbered games use Map1 and odd-numbered ones LoonLakes; the last argument
            // turns fireAndIce on.
            Game game = NewGame(players, 11 + g, mm, FactionSelectionMode.Linear, g % 2 == 0 ? "Map1" : "LoonLakes", true);
            new GameLogicController().StartGame(game, mm);
            mm.Drain();

            Assert.True(game.MetaGameInfos.GameEnded);
            Assert.Equal(GamePhases.End, game.GamePhase);
            Assert.Equal(game.Rounds.Count - 1, game.RoundIndex);
            Assert.Equal(factions, game.Players.Values.Select(p => p.Faction).OrderBy(f => f));
            Assert.Equal(players, game.Players.Values.Select(p => p.Homefield).Distinct().Count());
            List<Guid> order = mm.Victory ?? mm.Draw;
            Assert.Equal(players, order.Count);
            // The reported order must be sorted by score, highest first.
            Assert.Equal(order.Select(id => game.Players[id].Score).OrderByDescending(s => s), order.Select(id => game.Players[id].Score));
            // A draw is reported exactly when the two leading scores are equal.
            Assert.Equal(mm.Draw != null, game.Players[order[0]].Score == game.Players[order[1]].Score);
            foreach (Player p in game.Players.Values)
            {
                Assert.Equal(p.Score, p.ScoreDetail.TotalScore);
                Assert.Equal(4, p.ScoreDetail.CultScores.Count);
                // Each of the four cults gives between 0 and 8 points at the final scoring.
                Assert.All(p.ScoreDetail.CultScores.Values, points => Assert.InRange(points, 0, 8));
            }
        }
    }

    [Fact]
    public void AITakeOverAnswersThePendingPromptAndEndsTheTurn()
    {
        FlowMessageManager mm = new FlowMessageManager { Humans = true };
        Game game = GameAtFirstTurn(2, mm);
        Guid current = game.CurrentPlayer;
        int scroll = game.Players[current].CurrentRoundScrollIndex;
        GameLogicController.RequestPass(game, current, mm);
        // The pending action stays ExchangeRoundScroll, which AITakeOver then has to answer.
        mm.QueuedCommands.Clear(); // the player leaves without choosing the new scroll
        Assert.Equal(ActionType.ExchangeRoundScroll, game.RoundDescription.ActionToComplete.Type);

        GameLogicController.AITakeOver(game, current, mm);
        mm.Drain();

        Assert.True(game.Players[current].IsAI);
        // The AI chose a different scroll and ended the turn, so the other player now holds it.
        Assert.NotEqual(scroll, game.Players[current].CurrentRoundScrollIndex);
        Assert.NotEqual(current, mm.TurnOf);
        Assert.Equal(mm.TurnOf, game.CurrentPlayer);
    }

    /// <summary>
    /// Joins, in sorted player order, each player's resources, score, fields, scroll and exhausted
    /// extra actions, followed by the map, scrolls, power actions, priest slots, round, phase,
    /// current player and random generator state. Two games give equal strings only if all of these
    /// match. Because SeedArray and Inext are included, a copy that advanced the original's
    /// generator would also change this string.
    /// </summary>
    private static string Fingerprint(Game game)
    {
        return string.Join("|", game.PlayerGuidsSorted.Select(id => game.Players[id]).Select(p => string.Join(",", p.Ressources) + ";" + p.Score + ";" + string.Join(",", p.OwnedFields) + ";" + p.CurrentRoundScrollIndex + ";" + string.Join(",", p.AdditionalActions.Select(a => a.Exhausted))))
            + string.Join(",", game.Map.Fields.Values.Select(f => f.Color + "" + f.Building + f.Owner + f.CityIndex))
            + string.Join(",", game.RoundScrolls.Select(r => r.CurrentOwner + "" + r.BonusCoins)) + string.Join(",", game.PowerActions.Select(a => a.Exhausted))
            + string.Join(",", game.FirePriestSlots.Concat(game.AirPriestSlots).Select(s => s.Owner)) + game.RoundIndex + game.GamePhase + game.CurrentPlayer
            + string.Join(",", game.RandGenerator.SeedArray) + game.RandGenerator.Inext;
    }

    [Fact]
    public void PlayingACopyToTheEndLeavesTheGameUntouched()
    {
        FlowMessageManager mm = new FlowMessageManager();
        Game game = GameAtFirstTurn(3, mm);
        string before = Fingerprint(game);
        Game copy = new Game();
        copy.Initialize();
        game.ValueCopy(copy);
        // ValueCopy into a freshly initialized Game must reproduce every fingerprinted value.
        Assert.Equal(before, Fingerprint(copy));

        // The copy gets its own manager and AI with ManualTurns off, so starting a turn lets the
        // AI play every turn until the game ends.
        FlowMessageManager copyManager = new FlowMessageManager { Ai = new TXMRandomAI(copy), Game = copy };
        copyManager.InteractionPlayerTurn(copy.CurrentPlayer, false, false);
        copyManager.Drain();

        Assert.True(copy.MetaGameInfos.GameEnded);
        Assert.Equal(before, Fingerprint(game));
        // Copying the untouched game over the played copy brings back the start state, so
        // ValueCopy overwrites every fingerprinted value instead of merging.
        game.ValueCopy(copy);
        Assert.Equal(before, Fingerprint(copy));
    }

    [Fact]
    public void RequestsOutOfTurnOrWithoutAPromptAreRefused()
    {
        FlowMessageManager mm = new FlowMessageManager();
        Game game = GameAtFirstTurn(2, mm);
        Guid current = game.CurrentPlayer;
        Guid other = game.PlayerOrder.First(id => id != current);

        // A pass from the player who is not on turn throws, and the false HasPassed shows it
        // changed nothing. Answering an integer prompt or ending a turn with no prompt pending
        // also throws.
        Assert.ThrowsAny<Exception>(() => GameLogicController.RequestPass(game, other, mm));
        Assert.False(game.Players[other].HasPassed);
        Assert.ThrowsAny<Exception>(() => GameLogicController.RequestCompleteChooseInteger(game, 0, current, mm));
        Assert.ThrowsAny<Exception>(() => GameLogicController.RequestEndTurn(game, current, mm));

        GameLogicController.RequestPass(game, current, mm);
        mm.Drain();
        Assert.True(game.Players[current].HasPassed);
        Assert.Equal(other, mm.TurnOf);
        // Once a player has passed, they may neither act nor pass again.
        Assert.ThrowsAny<Exception>(() => GameLogicController.RequestTerraform(game, current, mm));
        Assert.ThrowsAny<Exception>(() => GameLogicController.RequestPass(game, current, mm));

        // the one left plays on alone until passing ends the round
        GameLogicController.RequestPass(game, other, mm);
        mm.Drain();
        Assert.Equal(1, game.RoundIndex);
        // The player who passed first leads the next round's order.
        Assert.Equal(current, game.PlayerOrder[0]);
    }

    [Fact]
    public void RoundIncomePaysBuildingsAndScroll()
    {
        // What each round scroll kind pays in coins and workers.
        int[] scrollCoins = { 2, 4, 0, 0, 0, 6, 0, 0, 2, 0 };
        // Both arrays are indexed by the scroll's Type; for example, Type 1 adds 4 coins and no
        // workers, and Type 6 adds 2 workers.
        int[] scrollWorkers = { 0, 0, 0, 1, 0, 0, 2, 1, 0, 0 };
        FlowMessageManager mm = new FlowMessageManager { Factions = new Queue<FactionType>(new[] { FactionType.Witches, FactionType.Halflings }) };
        Game before = null;
        // The snapshot is taken at DisplayNewRound, before round 1's income, so the comparison
        // below measures exactly that income.
        mm.NewRound = () =>
        {
            before = new Game();
            before.Initialize();
            mm.Game.ValueCopy(before);
        };
        Game game = GameAtFirstTurn(2, mm, 7, FactionSelectionMode.Linear);
        foreach (Player player in game.Players.Values)
        {
            Player was = before.Players[player.Id];
            int scroll = game.RoundScrolls[player.CurrentRoundScrollIndex].Type;
            // The worker formula below depends on this count of two houses.
            Assert.Equal(2, player.Ressources[(int)RessourceType.Houses]);
            // The base income of one worker and one for each of the two houses, and the scroll's.
            Assert.Equal(was.Ressources[(int)RessourceType.Worker] + 3 + scrollWorkers[scroll], player.Ressources[(int)RessourceType.Worker]);
            Assert.Equal(was.Ressources[(int)RessourceType.Coin] + scrollCoins[scroll], player.Ressources[(int)RessourceType.Coin]);
        }
    }

    [Fact]
    public void EndOfRoundRewardPaysPerCultStep()
    {
        FlowMessageManager mm = new FlowMessageManager();
        Game game = GameAtFirstTurn(2, mm);
        // ReqAmount 2 with one worker per step: 5 fire gives 5 / 2 = 2 workers, and 1 fire gives
        // 0.
        game.Rounds[0].EndRoundAction = new EarnRessourcePerRessourceAction
        {
            RessourceType = RessourceType.CultFire,
            ReqAmount = 2,
            RessourceDict = new Dictionary<RessourceType, int> { { RessourceType.Worker, 1 } },
            IncomeSource = IncomeSource.RoundBonus0
        };
        Guid rich = game.PlayerOrder[0];
        Guid poor = game.PlayerOrder[1];
        game.Players[rich].Ressources[(int)RessourceType.CultFire] = 5;
        game.Players[poor].Ressources[(int)RessourceType.CultFire] = 1;
        Dictionary<Guid, int> workers = game.Players.ToDictionary(kv => kv.Key, kv => kv.Value.Ressources[(int)RessourceType.Worker]);
        Dictionary<Guid, int> atRoundStart = null;
        // The snapshot at the next round's start is taken before that round's income, so it shows
        // only the end-of-round reward.
        mm.NewRound = () => atRoundStart = game.Players.ToDictionary(kv => kv.Key, kv => kv.Value.Ressources[(int)RessourceType.Worker]);

        AllPass(game, mm);

        Assert.Equal(workers[rich] + 2, atRoundStart[rich]);
        Assert.Equal(workers[poor], atRoundStart[poor]);
        // Round 1 is not the last, so play continues into the next round's action phase.
        Assert.Equal(GamePhases.Action, game.GamePhase);
    }

    [Fact]
    public void FinalScoringSharesTiedCultRanks()
    {
        FlowMessageManager mm = new FlowMessageManager();
        Game game = GameAtFirstTurn(3, mm);
        // Jumping to the last round makes the passes below end the game and run the final scoring.
        game.RoundIndex = game.Rounds.Count - 1;
        List<Player> players = game.PlayerGuidsSorted.Select(id => game.Players[id]).ToList();
        foreach (Player p in players)
            foreach (RessourceType cult in new[] { RessourceType.CultFire, RessourceType.CultWater, RessourceType.CultEarth, RessourceType.CultAir })
                p.Ressources[(int)cult] = 0;
        // Water at 6, 6 and 2 with every other cult at 0; the two players tied on water must get
        // equal cult points.
        players[0].Ressources[(int)RessourceType.CultWater] = 6;
        players[1].Ressources[(int)RessourceType.CultWater] = 6;
        players[2].Ressources[(int)RessourceType.CultWater] = 2;

        AllPass(game, mm);

        Assert.True(game.MetaGameInfos.GameEnded);
        Assert.Equal(6, players[0].ScoreDetail.CultScores[RessourceType.CultWater]);
        Assert.Equal(6, players[1].ScoreDetail.CultScores[RessourceType.CultWater]);
        Assert.Equal(2, players[2].ScoreDetail.CultScores[RessourceType.CultWater]);
        // No one has any fire, so no one scores in it.
        Assert.All(players, p => Assert.Equal(0, p.ScoreDetail.CultScores[RessourceType.CultFire]));
        List<Guid> order = mm.Victory ?? mm.Draw;
        Assert.Equal(mm.Draw != null, game.Players[order[0]].Score == game.Players[order[1]].Score);
    }
}
