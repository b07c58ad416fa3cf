/*
 * Plays a headless three-player AI game on demand and reports how long it took. Go reads a map,
 * puts a console message manager and a new game into the shared DataHolder singleton, and gives
 * every sorted player seat a TXMUctAI. It then starts the game and keeps running queued commands
 * until the game ends or RoundIndex reaches 2. Finally it sorts the players' total scores into two
 * groups, each offset by the average, and writes the elapsed time to Display.
 */
using System;
using System.Diagnostics;
using garvoVo.Logic.TXM.AI;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.EmbeddedMaps;
using Assets._GarvoVoLibs.Net;
using garvoVo.BaseLogic.BaseController;
using garvoVo.Logic.TXM.Controller;
using System.Collections.Generic;
using garvoVo.BaseLogic.MatchMaking;
using garvoVo.BaseLogic.Social;
using garvoVo.BaseLogic.BaseModel;
using UnityEngine;
using UnityEngine.UI;

public class AITestingMain : MonoBehaviour
{
    /// <summary>
    /// Must be assigned in the Inspector, because Go writes to it before doing anything else.
    /// </summary>
    public Text Display;
    public AITestingMain() { }

    /// <summary>
    /// The ContextMenu attribute lets Go be run from the component's context menu in the Unity
    /// editor.
    /// </summary>
    [ContextMenu("Go")]
    public void Go()
    {
        // Go runs synchronously, so this text is overwritten by the elapsed time before the method
        // returns.
        Display.text = "Running";
        double[] groupScores = new double[2];
        int[] groupCounts = new int[2];
        GameLogicController controller = new GameLogicController();
        // The map is read once, before the stopwatch starts, so its loading time is left out of
        // the reported duration.
        var map = MapReader.ReadMap(zfMonoBehaviourSingleton<MessageManager>._.GameAssembly, new Func<string, Dictionary<FactionType, int>>(JsonHelper.Deserialize<Dictionary<FactionType, int>>), "Map1");

        Stopwatch sw = new Stopwatch();
        sw.Start();
        // The loop runs exactly once, with i = 1, so the player at sorted index 1 is the
        // highlighted one.
        for (int i = 1; i < 2; i++)
        {
            var gameSeed = 123;
            // Must stay a ConsoleMessageManager, because the command loop below casts it with "as"
            // and would dereference null otherwise.
            zfMonoBehaviourSingleton<DataHolder>.Instance.MessageManager = new ConsoleMessageManager();
            zfMonoBehaviourSingleton<DataHolder>.Instance.Game = GameLogicController.CreateNewGame(
                GameType.CustomGame
                , Guid.NewGuid()
                , 30
                , new List<PlayerIdNamePic>
                {
                    new PlayerIdNamePic { Id = Guid.NewGuid(), Name = "Player 1", ImageUrl = string.Empty },
                    new PlayerIdNamePic { Id = Guid.NewGuid(), Name = "Player 2", ImageUrl = string.Empty },
                    new PlayerIdNamePic { Id = Guid.NewGuid(), Name = "Player 3", ImageUrl = string.Empty },
                }
                , CustomGameTimeoutMode.FiveSeconds
                , RankedGameTimeMode.Original
                , true
                , FactionSelectionMode.Random
                , map
                , false
                , false
                , gameSeed
                );
            // A new dictionary is made for each run, and its keys decide which players are flagged
            // IsAI.
            zfMonoBehaviourSingleton<DataHolder>.Instance.PlayerAIs = new Dictionary<Guid, ItxmAI>();
            zfMonoBehaviourSingleton<DataHolder>.Instance.PlayerAIs[zfMonoBehaviourSingleton<DataHolder>.Instance.Game.PlayerGuidsSorted[0]]
                = new TXMUctAI(i % 3 == 0, zfMonoBehaviourSingleton<DataHolder>.Instance.Game, 1000, false, 0);
            zfMonoBehaviourSingleton<DataHolder>.Instance.PlayerAIs[zfMonoBehaviourSingleton<DataHolder>.Instance.Game.PlayerGuidsSorted[1]]
                = new TXMUctAI(i % 3 == 1, zfMonoBehaviourSingleton<DataHolder>.Instance.Game, 1000, false, 0);
            zfMonoBehaviourSingleton<DataHolder>.Instance.PlayerAIs[zfMonoBehaviourSingleton<DataHolder>.Instance.Game.PlayerGuidsSorted[2]]
                = new TXMUctAI(i % 3 == 2, zfMonoBehaviourSingleton<DataHolder>.Instance.Game, 1000, false, 0);
            // Every seat is played by its AI, so the logic ends each AI action by itself.
            foreach (var playerId in zfMonoBehaviourSingleton<DataHolder>.Instance.PlayerAIs.Keys)
                zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].IsAI = true;
            zfMonoBehaviourSingleton<DataHolder>.Instance.MessageManager.ToggleVerboseMode(true);

            // Everything above must be set up before this call: the manager, the game, the AIs and
            // the IsAI flags.
            controller.StartGame(zfMonoBehaviourSingleton<DataHolder>.Instance.Game, zfMonoBehaviourSingleton<DataHolder>.Instance.MessageManager);
            UnityEngine.Debug.Log("Seed = " + gameSeed);
            // A busy loop with no yield, so the main thread stays blocked until a stop condition
            // is met. A command is started only when none is running.
            while (!zfMonoBehaviourSingleton<DataHolder>.Instance.Game.MetaGameInfos.GameEnded && zfMonoBehaviourSingleton<DataHolder>.Instance.Game.RoundIndex < 2)
            {
                if (!(zfMonoBehaviourSingleton<DataHolder>.Instance.MessageManager as ConsoleMessageManager).RunningCommand)
                {
                    (zfMonoBehaviourSingleton<DataHolder>.Instance.MessageManager as ConsoleMessageManager).RunNextQueuedCommand();
                }
            }

            double avg = 0;
            for (int p = 0; p < 3; p++)
            {
                // Index 1 collects the highlighted player, whose AI got true as its first
                // argument; index 0 collects the other two, so groupCounts counts 2 and 1 per run.
                int group = i % 3 == p ? 1 : 0;
                // Scores are read by sorted index, matching the order in which the AIs were
                // assigned.
                var score = zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[zfMonoBehaviourSingleton<DataHolder>.Instance.Game.PlayerGuidsSorted[p]].ScoreDetail.TotalScore;
                groupScores[group] += score;
                avg += score;
                ++groupCounts[group];
            }

            avg /= 3;
            // Each score adds once to avg and twice to groupScores[0] or once to groupScores[1], so groupScores[0] minus 2 * avg
            // is the two others' total minus twice the mean. Example: scores 10, 20, 30 with
            // player 1 highlighted give avg 20, groupScores[0] = 40 - 40 = 0, groupScores[1] = 20 - 20 = 0.
            groupScores[0] -= 2 * avg;
            groupScores[1] -= avg;
        }
        // The elapsed time covers game creation, AI setup and play for every run.
        sw.Stop();
        Display.text = "End: " + sw.Elapsed;
    }
}
