/*
 * Runs the client side of a game. Player requests only queue commands, while the Display* methods
 * that use Apply perform the move on the current Game through GameLogicController. The logic
 * reports back through the Interaction* and Display* methods of this same object, passed as this,
 * and each report queues another command. The queue, the running flag and the generation counter
 * are shared by Insert, RunCommands, Update and ClearQueue, and ClearQueue must run before games
 * are switched so that stale promises are ignored. Answers of local players in online games
 * collect in QueuedServerMessages until the turn ends or play passes to another device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts.AIBehaveRuntime;
using Assets.Scripts.TXMHubs;
using Assets.Scripts.Commands;
using Assets.Scripts.Commands.Displays;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.Logic.TXM.AI;
using garvoVo.Logic.TXM.Controller;
using garvoVo.Logic.TXM.EmbeddedMaps;
using garvoVo.Logic.TXM.Messages.Signals;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Map;
using Promises;
using UnityEngine;

/// <summary>
/// The client's message manager for the game on screen. A player's requests become Request*Commands and
/// the logic's reports become Display*/Interaction* commands; all of them run one at a time, in order,
/// each one after the previous one has finished its animation. Prompts for AI seats go to their AI.
/// </summary>
public class MessageManager : zfMonoBehaviourSingleton<MessageManager>, ITXMMessageManager
{
    public bool Verbose { get; set; }

    /// <summary>
    /// The game log; the side console shows its last entries.
    /// </summary>
    public List<ICommand> consoleMessages = new List<ICommand>();

    /// <summary>
    /// The signals of the current turn of an online game, sent as one batch when the turn ends.
    /// </summary>
    public List<IddNetSignal> QueuedServerMessages = new List<IddNetSignal>();

    /// <summary>
    /// Static, so one hub is shared however many manager objects exist; SendWhenPlayPassed sends
    /// its end-of-turn batches through it.
    /// </summary>
    public static TXMGameHub GameHub { get; set; } = new TXMGameHub();

    /// <summary>
    /// The assembly that holds the embedded maps.
    /// </summary>
    public Assembly GameAssembly
    {
        get { return typeof(MapReader).Assembly; }
    }

    /// <summary>
    /// Pending commands, with index 0 running next. Normal commands go to the end and priority ones
    /// to the front, and Apply may insert one in between.
    /// </summary>
    private readonly List<ICommand> commands = new List<ICommand>();
    /// <summary>
    /// True from the moment a command is taken off the queue until its promise settles or
    /// ClearQueue resets it. While it is set, RunCommands does nothing, which keeps commands from
    /// overlapping.
    /// </summary>
    private bool running;

    #region Command queue

    /// <summary>
    /// True only when nothing waits and nothing is still running, that is, every queued animation
    /// has finished; SendWhenPlayPassed waits for this before sending.
    /// </summary>
    public bool AreQueuesEmpty()
    {
        return commands.Count == 0 && !running;
    }

    /// <summary>
    /// Queues a command (at the front for priority) and logs it when it has a text.
    /// </summary>
    private void Enqueue(ICommand command, bool priority = false)
    {
        // A priority command jumps the queue, but its log entry still goes at the end. For
        // example, with 4 queued and 10 logged, it takes queue slot 0 and log slot 10.
        Insert(command, priority ? 0 : commands.Count, consoleMessages.Count);
    }

    /// <summary>
    /// Queues a command at the given place and, when it has a text, puts it into the game log at the given
    /// place; then runs the queue.
    /// </summary>
    private void Insert(ICommand command, int queueAt, int logAt)
    {
        // Math.Min clamps a position taken earlier by Apply: if the queue or the log has grown
        // shorter since then, the command goes at the end instead of out of range.
        commands.Insert(Math.Min(queueAt, commands.Count), command);
        // Commands with an empty text still run, but they stay out of the log and leave the
        // console line unchanged.
        if (command.MessageAsString() != string.Empty)
        {
            consoleMessages.Insert(Math.Min(logAt, consoleMessages.Count), command);
            // The inserted entry may sit before newer ones, so this shows whatever entry is last,
            // which is not necessarily this command.
            ShowNewestLine();
        }
        // If a command is already running, this returns at once and the new command waits its
        // turn.
        RunCommands();
    }

    /// <summary>
    /// The console's short text shows the newest line of the game log.
    /// </summary>
    private void ShowNewestLine()
    {
        if (consoleMessages.Count > 0)
            LeftSideConsoleManager._.UpdateST = consoleMessages[consoleMessages.Count - 1].MessageAsString();
    }

    /// <summary>
    /// Runs the queued commands in order, each one once the previous one has resolved. A command
    /// that waits for an animation restarts the queue when it resolves.
    /// </summary>
    private void RunCommands()
    {
        // Loops while commands finish synchronously, so a run of commands whose Show resolves at
        // once, such as the prompts, is worked off in one call. The loop stops at the first
        // command still pending.
        while (!running && commands.Count > 0)
        {
            var command = commands[0];
            // Removed before Execute so that commands queued during Execute land after it; those
            // calls reach RunCommands and return at once because running is set.
            commands.RemoveAt(0);
            running = true;
            // Snapshot of the queue's generation. If ClearQueue runs before this command settles,
            // the numbers differ and its callback leaves the new queue alone.
            int queueGeneration = generation;
            // done tells the loop whether the promise already settled during Execute. waiting is
            // set only when the loop leaves with this promise still pending, and the Always
            // callback then has to restart the queue itself.
            bool waiting = false;
            bool done = false;
            Promise<Exception> promise;
            try
            {
                promise = command.Execute();
            }
            catch (Exception ex)
            {
                // A command that throws before returning a promise is dropped and shown as an
                // error; running is cleared so the loop takes the next one.
                ShowError(ex);
                running = false;
                continue;
            }
            promise.Fail(ex =>
            {
                // A command that fails (an answer the rules refuse) did not happen: it leaves the log.
                if (consoleMessages.Remove(command))
                    ShowNewestLine();
                ShowError(ex);
            }).Always(() =>
            {
                done = true;
                if (queueGeneration != generation)
                    return;
                // Cleared before restarting; otherwise RunCommands would return without doing
                // anything.
                running = false;
                // Only an asynchronous finish restarts the queue here. A synchronous finish is
                // picked up by the loop that is still running, which avoids nested loops.
                if (waiting)
                    RunCommands();
            });
            // Still pending, so the loop leaves and the Always callback, or Update, continues the
            // queue later.
            if (!done)
            {
                waiting = true;
                return;
            }
        }
    }

    private void Update()
    {
        // Unity calls this every frame. RunCommands does nothing while a command runs or the queue
        // is empty, so this only restarts an idle queue and then checks whether queued signals
        // should go out.
        RunCommands();
        SendWhenPlayPassed();
    }

    /// <summary>
    /// Once play has passed to a seat that this device does not play (the first houses and scroll picks
    /// pass on without an end of turn), what is queued for the server goes to it as the end of a turn sends it.
    /// </summary>
    private void SendWhenPlayPassed()
    {
        // Waits while there is nothing to send, commands or animations are still pending, no game
        // is open, or the current player is played on this device.
        var gameData = CurrentGameData;
        if (QueuedServerMessages.Count == 0 || !AreQueuesEmpty() || gameData == null || gameData.LocalPlayers.Contains(gameData.Data.CurrentPlayer))
            return;
        // The signals are copied into a new list before the Clear below, so clearing the queue
        // does not empty what was handed to the hub. For example, a first house and a scroll pick
        // go out as one signal holding two entries.
        GameHub.EndTurn(new EndTurnSignal { GameId = gameData.Data.Id, Signals = new List<IddNetSignal>(QueuedServerMessages) });
        QueuedServerMessages.Clear();
    }

    private void ShowError(Exception ex)
    {
        // A null error is ignored, so a failure without an exception shows nothing.
        if (ex == null)
            return;
        Debug.Log("Not possible: " + ex.Message);
        // The message goes both to the Unity log and to the on-screen prompter.
        PrompterManager._.Show(ex.Message);
    }

    /// <summary>
    /// Applies a move to the game and queues and logs its command (if any) where the move began, or
    /// shows why it is not possible. The logic's reports of the move come after the entry.
    /// </summary>
    private void Apply(ICommand command, bool priority, Action<Game> move)
    {
        // Positions are taken before the move because the move makes the logic call back into this
        // manager, which queues and logs its reports. For example, with 8 log lines, the reports
        // are logged at 8 and 9, and the command is then inserted at 8, above them.
        int logAt = consoleMessages.Count;
        int queueAt = priority ? 0 : commands.Count;
        try
        {
            move(CurrentGame);
        }
        catch (Exception ex)
        {
            // A move the rules refuse throws; the error is shown, and the command is neither
            // queued nor logged.
            ShowError(ex);
            return;
        }
        // A null command means the move has no entry of its own, so only the logic's reports show
        // it.
        if (command != null)
            Insert(command, queueAt, logAt);
    }

    /// <summary>
    /// Drops the queued commands; a command still waiting for its animation no longer holds the queue.
    /// </summary>
    public void ClearQueue()
    {
        // running is forced to false even if a command's promise is still pending, and generation
        // changes so that promise's Always callback no longer touches the queue. The game log is
        // left as it is.
        commands.Clear();
        running = false;
        generation++;
    }

    /// <summary>
    /// Only ever compared for equality with the snapshot taken in RunCommands.
    /// </summary>
    private int generation;

    #endregion

    #region Games

    public static GameData<Game, Player, Statistics> CurrentGameData
    {
        // May be null when no game is open; GetAI and SendWhenPlayPassed check for that.
        get { return GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData(); }
    }

    public static Game CurrentGame
    {
        // Reads Data without a null check, so callers need an open game.
        get { return CurrentGameData.Data; }
    }

    /// <summary>
    /// The AI for a seat of the game on screen, or null when a person plays it.
    /// </summary>
    public ItxmAI GetAI(Guid playerId)
    {
        var gameData = CurrentGameData;
        // A seat counts as AI when the game data lists it in AiPlayers or its player is flagged
        // IsAI; otherwise the null result tells callers that a person answers.
        if (gameData == null || !(gameData.AiPlayers.Contains(playerId) || gameData.Data.Players[playerId].IsAI))
            return null;
        // Sets the flag so that a seat listed only in AiPlayers is also seen as AI through its
        // player from now on.
        gameData.Data.Players[playerId].IsAI = true;
        // The AI is looked up by the seat's position among the sorted player ids; for example, the
        // second of three sorted ids gets AI index 1.
        return AIHolderBase<IAIObject<ItxmAI, Game>, ItxmAI, Game>._.GetAI(gameData.Data.PlayerGuidsSorted.IndexOf(playerId), gameData.Data);
    }

    /// <summary>
    /// Shows another held game: the board is rebuilt from it, the log holds its history, and a local
    /// player whose turn it is gets the turn prompt, or the prompt of the answer that waits for them.
    /// </summary>
    public void RequestChangeGame(Guid gameId)
    {
        // Order matters here. The old queue is dropped and its pending promises disowned before
        // the log and the server queue are cleared and the new game id is set, so nothing of the
        // old game is replayed onto the new board.
        ClearQueue();
        consoleMessages.Clear();
        QueuedServerMessages.Clear();
        // Set before CurrentGameData is read below, so that it then returns the new game.
        GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid = gameId;
        AIHolderBase<IAIObject<ItxmAI, Game>, ItxmAI, Game>._.ResetAIs();
        MainGameScreenManager._.ShowGame();
        LeftSideConsoleManager._.HideExit();
        TopPanelManager._.ChangeState(TopPanelManager.GameState.InGame);
        OnlinePlayManagerBase<Game, Player, Statistics>.Instance.LogTurnSteps(gameId);
        var gameData = CurrentGameData;
        var game = gameData.Data;
        var roundDescription = game.RoundDescription;
        // A turn prompt is due when the game has not ended, it is in the action phase, no answer
        // is pending, the current player has not acted yet this turn, and the seat is played here
        // or by an AI. GetAI also marks that seat as AI.
        bool turn = !game.MetaGameInfos.GameEnded && game.GamePhase == GamePhases.Action && roundDescription.ActionToComplete == null
            && !game.TurnActionTaken && (gameData.LocalPlayers.Contains(game.CurrentPlayer) || GetAI(game.CurrentPlayer) != null);
        // Otherwise an answer prompt is due only when an action waits for a reply of some type and
        // the seat that must reply is local; an AI seat is not asked again here.
        bool answer = !turn && roundDescription.ActionToComplete != null && roundDescription.ReplyType != ReplyType.None && gameData.LocalPlayers.Contains(roundDescription.CurrentPlayerID);
        // The history ends with the prompt that waits; asked again below, it is logged again, so it stays in the log once.
        if ((turn || answer) && consoleMessages.Count > 0)
            consoleMessages.RemoveAt(consoleMessages.Count - 1);
        if (turn)
        {
            // Queues the turn command the same way the logic does, with both flags false.
            InteractionPlayerTurn(game.CurrentPlayer, false, false);
        }
        else if (answer)
        {
            // The logic re-issues the waiting prompt through this manager, which queues and logs
            // it again.
            GameLogicController.AskAgain(game, roundDescription.CurrentPlayerID, roundDescription.ActionToComplete, this);
        }
    }

    /// <summary>
    /// Leaves the game for the menu. fromNotification: a push notification asked for it.
    /// </summary>
    public void RequestBackToMenu(bool fromNotification)
    {
        // The queue is dropped first so that no pending command goes on driving the board once it
        // is hidden.
        ClearQueue();
        MainGameScreenManager._.HideGame();
        // Guid.Empty leaves no current game selected.
        GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid = Guid.Empty;
        MenuScreenManager._.FullyLoaded(false);
        if (fromNotification)
            MenuScreenManager._.RunningClicked();
    }

    public void RestartApp()
    {
        // Forgets every held game before returning to the menu.
        GameHolderBase<Game, Player, Statistics>._.Games.Clear();
        RequestBackToMenu(false);
    }

    /// <summary>
    /// Starts the tutorial game: chapter 0 from the beginning, 1-4 from a checkpoint.
    /// </summary>
    public void DisplayStartTutorial(int chapter)
    {
        MainGameScreenManager._.StartTutorial(chapter);
    }

    #endregion

    #region Player requests

    /// <summary>
    /// The Request* methods only queue a command. The game changes when that command runs, after
    /// everything queued before it.
    /// </summary>
    public void RequestTerraform(Guid playerId)
    {
        Enqueue(new RequestTerraformCommand(playerId));
    }

    public void RequestPass(Guid playerId)
    {
        Enqueue(new RequestPassCommand(playerId));
    }

    public void RequestUpgradeBuilding(Guid playerId, BuildingType buildingType)
    {
        Enqueue(new RequestUpgradeBuildingCommand(playerId, buildingType));
    }

    public void RequestPowerAction(Guid playerId, int actionIndex)
    {
        Enqueue(new RequestPowerActionCommand(playerId, actionIndex));
    }

    public void RequestSpecialAction(Guid playerId, int actionIndex, bool priority)
    {
        // With priority, the command goes to the front of the queue, ahead of commands still
        // waiting but not ahead of one already running.
        Enqueue(new RequestSpecialActionCommand(playerId, actionIndex), priority);
    }

    public void RequestUpgradeShovel(Guid playerId)
    {
        Enqueue(new RequestUpgradeShovelCommand(playerId));
    }

    public void RequestUpgradeShip(Guid playerId)
    {
        Enqueue(new RequestUpgradeShipCommand(playerId));
    }

    public void RequestPlacePriest(Guid playerId)
    {
        Enqueue(new RequestPlacePriestCommand(playerId));
    }

    public void RequestSpendPriest(Guid playerId)
    {
        Enqueue(new RequestSpendPriestCommand(playerId));
    }

    public void RequestExchangeAction(Guid playerId, int actionIndex, bool priority)
    {
        // Priority works the same way as for special actions.
        Enqueue(new RequestExchangeActionCommand(playerId, actionIndex), priority);
    }

    public void RequestFactionAction(Guid playerId, int actionIndex)
    {
        Enqueue(new RequestFactionActionCommand(playerId, actionIndex));
    }

    public void RequestEndTurn(Guid playerId)
    {
        Enqueue(new RequestEndTurnCommand(playerId));
    }

    public void RequestSetPowerPreferences(Guid playerId, int maxpower, bool acolytes, bool cultists, bool manualpower, bool blockair, bool blockfire, bool blockearth, bool blockwater)
    {
        Enqueue(new RequestSetPowerPreferencesCommand(playerId, maxpower, acolytes, cultists, manualpower, blockair, blockfire, blockearth, blockwater));
    }

    /// <summary>
    /// An answer of a local player of an online game is also kept for the server.
    /// </summary>
    private void QueueAnswer(Guid playerId, IddNetSignal signal)
    {
        // CurrentGameData is read without a null check, so this needs an open game.
        var gameData = CurrentGameData;
        // Only answers of seats played on this device in an online game are kept. Answers in local
        // games, and answers of AI or remote seats, are not sent.
        if (!gameData.IsLocal && gameData.LocalPlayers.Contains(playerId))
        {
            // The signal is stamped with the game id here, so the RequestComplete* methods need
            // not set it.
            signal.GameId = gameData.Data.Id;
            QueuedServerMessages.Add(signal);
        }
    }

    public void RequestCompleteChooseColor(FieldColor fieldColor, Guid playerId)
    {
        // Each RequestComplete* method first keeps the answer for the server and then queues the
        // same answer's command on this device.
        QueueAnswer(playerId, new RequestCompleteChooseColorSignal { FieldColor = fieldColor });
        DisplayCompleteChooseColor(fieldColor, playerId);
    }

    public void RequestCompleteChooseInteger(int id, Guid playerId)
    {
        QueueAnswer(playerId, new RequestCompleteChooseIntegerSignal { Id = id });
        DisplayCompleteChooseInteger(id, playerId);
    }

    public void RequestCompleteChooseInteger2(int chosenInteger1, int chosenInteger2, Guid playerId)
    {
        QueueAnswer(playerId, new RequestCompleteChooseInteger2Signal { ChosenInteger1 = chosenInteger1, ChosenInteger2 = chosenInteger2 });
        DisplayCompleteChooseInteger2(chosenInteger1, chosenInteger2, playerId);
    }

    public void RequestCompleteChooseBoolean(bool boolean, Guid playerId)
    {
        QueueAnswer(playerId, new RequestCompleteChooseBooleanSignal { Boolean = boolean });
        DisplayCompleteChooseBoolean(boolean, playerId);
    }

    public void RequestCompleteChooseRessource(RessourceType chosenRessource, Guid playerId)
    {
        QueueAnswer(playerId, new RequestCompleteChooseRessourceSignal { ChosenRessource = chosenRessource });
        DisplayCompleteChooseRessource(chosenRessource, playerId);
    }

    public void RequestCompleteChooseFaction(FactionType factionType, Guid playerId)
    {
        QueueAnswer(playerId, new RequestCompleteChooseFactionSignal { FactionType = factionType });
        DisplayCompleteChooseFaction(factionType, playerId);
    }

    public void ToggleVerboseMode(bool active)
    {
        Verbose = active;
    }

    #endregion

    #region The moves applied to the game (second half of each request)

    public void DisplayTerraform(Guid playerId, bool priority = false)
    {
        // Each Apply-based Display* method performs the move at once and queues its command, with
        // the logic's reports from the move placed after it in the log.
        Apply(new DisplayTerraformCommand(playerId), priority, game => GameLogicController.RequestTerraform(game, playerId, this));
    }

    public void DisplayPass(Guid playerId, bool priority = false)
    {
        Apply(new DisplayPassCommand(playerId), priority, game => GameLogicController.RequestPass(game, playerId, this));
    }

    public void DisplayUpgradeBuilding(Guid playerId, BuildingType buildingType, bool priority = false)
    {
        Apply(new DisplayUpgradeBuildingCommand(playerId, buildingType), priority, game => GameLogicController.RequestUpgradeBuilding(game, playerId, buildingType, this));
    }

    public void DisplayPowerAction(Guid playerId, int actionIndex, bool priority = false)
    {
        Apply(new DisplayPowerActionCommand(playerId, actionIndex), priority, game => GameLogicController.RequestPowerAction(game, playerId, actionIndex, this));
    }

    public void DisplaySpecialAction(Guid playerId, int actionIndex, bool priority = false)
    {
        Apply(new DisplaySpecialActionCommand(playerId, actionIndex), priority, game => GameLogicController.RequestSpecialAction(game, playerId, actionIndex, this));
    }

    public void DisplayUpgradeShovel(Guid playerId, bool priority = false)
    {
        Apply(new DisplayUpgradeShovelCommand(playerId), priority, game => GameLogicController.RequestUpgradeShovel(game, playerId, this));
    }

    public void DisplayUpgradeShip(Guid playerId, bool priority = false)
    {
        Apply(new DisplayUpgradeShipCommand(playerId), priority, game => GameLogicController.RequestUpgradeShip(game, playerId, this));
    }

    public void DisplayPlacePriest(Guid playerId)
    {
        // Priest, exchange and faction moves never jump the queue.
        Apply(new DisplayPlacePriestCommand(playerId), false, game => GameLogicController.RequestPlacePriest(game, playerId, this));
    }

    public void DisplaySpendPriest(Guid playerId)
    {
        Apply(new DisplaySpendPriestCommand(playerId), false, game => GameLogicController.RequestSpendPriest(game, playerId, this));
    }

    public void DisplayExchangeAction(Guid playerId, int actionIndex)
    {
        Apply(new DisplayExchangeActionCommand(playerId, actionIndex), false, game => GameLogicController.RequestExchangeAction(game, playerId, actionIndex, this));
    }

    public void DisplayFactionAction(Guid playerId, int actionIndex)
    {
        // This move has no entry of its own; only the reports the logic sends show it.
        Apply(null, false, game => GameLogicController.RequestFactionAction(game, playerId, actionIndex, this));
    }

    public void DisplaySetPowerPreferences(Guid playerId, int maxpower, bool acolytes, bool cultists, bool manualpower, bool blockair, bool blockfire, bool blockearth, bool blockwater)
    {
        Apply(null, false, game => GameLogicController.RequestSetPowerPreferences(game, playerId, maxpower, acolytes, cultists, manualpower, blockair, blockfire, blockearth, blockwater, this));
    }

    /// <summary>
    /// The end of a turn: the turn's start state is no longer needed for a revert.
    /// </summary>
    public void DisplayEndTurn(Guid playerId, bool priority)
    {
        Apply(null, priority, game =>
        {
            // Runs inside the move, before the logic ends the turn, so the stored turn-start state
            // is dropped first.
            MainGameScreenManager._.ForgetStadium();
            GameLogicController.RequestEndTurn(game, playerId, this);
        });
    }

    public void DisplayCompleteChooseColor(FieldColor fieldColor, Guid playerId, bool priority = false)
    {
        // The DisplayComplete* methods only queue a command; unlike the moves above, they apply
        // nothing here themselves.
        Enqueue(new DisplayCompleteChooseColorCommand(fieldColor, playerId), priority);
    }

    public void DisplayCompleteChooseInteger(int id, Guid playerId, bool priority = false)
    {
        Enqueue(new DisplayCompleteChooseIntegerCommand(id, playerId), priority);
    }

    public void DisplayCompleteChooseBoolean(bool boolean, Guid playerId, bool priority = false)
    {
        Enqueue(new DisplayCompleteChooseBooleanCommand(boolean, playerId), priority);
    }

    public void DisplayCompleteChooseRessource(RessourceType chosenRessource, Guid playerId, bool priority = false)
    {
        Enqueue(new DisplayCompleteChooseRessourceCommand(chosenRessource, playerId), priority);
    }

    public void DisplayCompleteChooseInteger2(int chosenInteger1, int chosenInteger2, Guid playerId, bool priority = false)
    {
        Enqueue(new DisplayCompleteChooseInteger2Command(chosenInteger1, chosenInteger2, playerId), priority);
    }

    public void DisplayCompleteChooseFaction(FactionType factionType, Guid playerId)
    {
        // Always queued at the end, since this answer has no priority option.
        Enqueue(new DisplayCompleteChooseFactionCommand(factionType, playerId));
    }

    #endregion

    #region Prompts

    /// <summary>
    /// Every prompt is queued behind whatever is already waiting, so it appears only after earlier
    /// animations have finished.
    /// </summary>
    public void InteractionChooseVulcanColor(Guid playerId) { Enqueue(new InteractionChooseVulcanColorCommand(playerId)); }

    public void InteractionPlaceHouseFreely(Guid playerId) { Enqueue(new InteractionPlaceHouseFreelyCommand(playerId)); }

    public void InteractionExchangeScroll(Guid playerId) { Enqueue(new InteractionExchangeScrollCommand(playerId)); }

    public void InteractionChoseMiracle(Guid playerId) { Enqueue(new InteractionChoseMiracleCommand(playerId)); }

    /// <summary>
    /// noanimation is passed on as the command's flag.
    /// </summary>
    public void InteractionPlayerTurn(Guid playerId, bool noanimation, bool delay) { Enqueue(new InteractionPlayerTurnCommand(playerId, noanimation)); }

    public void InteractionChoseBuildingToUpgrade(Guid playerId, BuildingType fromBuilding, BuildingType toBuilding) { Enqueue(new InteractionChoseBuildingToUpgradeCommand(playerId, fromBuilding, toBuilding)); }

    public void InteractionOptional(Guid playerId, string locaString, int locaValue) { Enqueue(new InteractionOptionalCommand(playerId, locaString, locaValue)); }

    public void InteractionPlacePriestForCult(Guid playerId) { Enqueue(new InteractionPlacePriestForCultCommand(playerId)); }

    public void InteractionSpendPriestForCult(Guid playerId) { Enqueue(new InteractionSpendPriestForCultCommand(playerId)); }

    public void InteractionPlaceBridge(Guid playerId) { Enqueue(new InteractionPlaceBridgeCommand(playerId)); }

    public void InteractionChooseTerraformField(Guid playerId, bool endOfRound) { Enqueue(new InteractionChooseTerraformFieldCommand(playerId, endOfRound)); }

    public void InteractionChooseTerraformColor(Guid playerId, int fieldid, int freeshovels, bool endOfRound) { Enqueue(new InteractionChooseTerraformColorCommand(playerId, fieldid, freeshovels, endOfRound)); }

    public void InteractionEarnChosenCult(Guid playerId, int amount) { Enqueue(new InteractionEarnChosenCultCommand(playerId, amount)); }

    public void InteractionChooseNewPlacementSpecialAbility(Guid playerId) { Enqueue(new InteractionChooseNewPlacementSpecialAbilityCommand(playerId)); }

    public void InteractionChooseNewHomeColor(Guid playerId) { Enqueue(new InteractionChooseNewHomeColorCommand(playerId)); }

    public void InteractionChoseCityBonus(Guid playerId) { Enqueue(new InteractionChoseCityBonusCommand(playerId)); }

    public void InteractionTeleport(Guid playerId) { Enqueue(new InteractionTeleportCommand(playerId)); }

    public void InteractionChooseFaction(Guid playerId)
    {
        // The tutorial gives its opponent a faction itself (PlayersManager.SelectedFaction); its AI doesn't choose one.
        if (MainGameScreenManager._.InTutorial && !CurrentGameData.LocalPlayers.Contains(playerId))
            return;
        Enqueue(new InteractionChooseFactionCommand(playerId));
    }

    public void InteractionMermaidCityConnectionAction(Guid activeplayerId) { Enqueue(new InteractionMermaidCityConnectionActionCommand(activeplayerId)); }

    public void InteractionPayChosenCult(Guid playerId) { Enqueue(new InteractionPayChosenCultCommand(playerId)); }

    public void InteractionRiverwalkerPlaceHouse(Guid playerId) { Enqueue(new InteractionRiverwalkerPlaceHouseCommand(playerId)); }

    #endregion

    #region Displays

    public void DisplayCoinBonusScrolls(List<int> coinbonusscrolls) { Enqueue(new DisplayCoinBonusScrollsCommand(coinbonusscrolls)); }

    public void DisplayPlaceBuilding(Guid playerId, int fieldId, BuildingType buildingType) { Enqueue(new DisplayPlaceBuildingCommand(playerId, fieldId, buildingType)); }

    public void DisplayVulcanColorChosen(FieldColor chosenColor) { Enqueue(new DisplayVulcanColorChosenCommand(chosenColor)); }

    public void DisplayClaimedMiracle(Guid playerId, int miracleId) { Enqueue(new DisplayClaimedMiracleCommand(playerId, miracleId)); }

    /// <summary>
    /// The dictionary is copied, so later changes to the caller's dictionary do not alter what the
    /// command shows.
    /// </summary>
    public void DisplayRessourceEarned(Guid playerId, Dictionary<RessourceType, int> earnedRessources, IncomeSource source) { Enqueue(new DisplayRessourceEarnedCommand(playerId, new Dictionary<RessourceType, int>(earnedRessources), source)); }

    public void DisplayChangeCityCost(Guid playerId, int newCost) { Enqueue(new DisplayChangeCityCostCommand(playerId, newCost)); }

    public void DisplayAddPlayerAction(Guid playerId, TXMActionBase newAction) { Enqueue(new DisplayAddPlayerActionCommand(playerId, newAction)); }

    public void DisplayAddIncomeAction(Guid playerId, TXMActionBase newAction) { Enqueue(new DisplayAddIncomeActionCommand(playerId, newAction)); }

    public void DisplayAddActionTypeTrigger(Guid playerId, ActionType actionType, TXMActionBase newAction) { Enqueue(new DisplayAddActionTypeTriggerCommand(playerId, actionType, newAction)); }

    public void DisplayAddSpecialAbility(Guid playerId, SpecialAbility newAbility) { Enqueue(new DisplayAddSpecialAbilityCommand(playerId, newAbility)); }

    public void DisplayScrollReturned(Guid playerId, int scrollIndex) { Enqueue(new DisplayScrollReturnedCommand(playerId, scrollIndex)); }

    public void DisplayScrollTaken(Guid playerId, int scrollIndex) { Enqueue(new DisplayScrollTakenCommand(playerId, scrollIndex)); }

    public void DisplayBoatUpgraded(Guid playerId, int newBoatLevel) { Enqueue(new DisplayBoatUpgradedCommand(playerId, newBoatLevel)); }

    /// <summary>
    /// Copied for the same reason as the earned resources.
    /// </summary>
    public void DisplayPayedRessources(Guid playerId, Dictionary<RessourceType, int> paymentDict) { Enqueue(new DisplayPayedRessourcesCommand(playerId, new Dictionary<RessourceType, int>(paymentDict))); }

    public void DisplayShovelUpgraded(Guid playerId, int newShovelCost) { Enqueue(new DisplayShovelUpgradedCommand(playerId, newShovelCost)); }

    public void DisplayPriestPlaced(Guid playerId, RessourceType cult, int cultIndex) { Enqueue(new DisplayPriestPlacedCommand(playerId, cult, cultIndex)); }

    public void DisplayBridgePlaced(Guid playerId, int fromFieldId, int toFieldId) { Enqueue(new DisplayBridgePlacedCommand(playerId, fromFieldId, toFieldId)); }

    public void DisplayEarnStartPlayerToken(Guid playerId) { Enqueue(new DisplayEarnStartPlayerTokenCommand(playerId)); }

    public void DisplayTerraformField(int fieldId, FieldColor newColor) { Enqueue(new DisplayTerraformFieldCommand(fieldId, newColor)); }

    public void DisplayEarnScorePerRessource(Guid playerId, RessourceType ressourceType, int earnedscore) { Enqueue(new DisplayEarnScorePerRessourceCommand(playerId, ressourceType, earnedscore)); }

    public void DisplayRemoveActionTypeTrigger(Guid playerId, ActionType actionType, List<TXMActionBase> actionstoremove) { Enqueue(new DisplayRemoveActionTypeTriggerCommand(playerId, actionType, actionstoremove)); }

    public void DisplayEarnRessourcePerRessource(Guid playerId, int multiplicator, RessourceType fromRessource, Dictionary<RessourceType, int> ressourceDict) { Enqueue(new DisplayEarnRessourcePerRessourceCommand(playerId, multiplicator, fromRessource, ressourceDict)); }

    public void DisplayEarnScore(Guid playerId, int amount, IncomeSource source) { Enqueue(new DisplayEarnScoreCommand(playerId, amount, source)); }

    public void DisplayScoreForRessource(Guid playerId, RessourceType ressourceType, int requiredAmout, int scoreperamount, int gainedscore) { Enqueue(new DisplayScoreForRessourceCommand(playerId, ressourceType, requiredAmout, scoreperamount, gainedscore)); }

    public void DisplayNewTeleportRange(Guid playerId, int teleportRange) { Enqueue(new DisplayNewTeleportRangeCommand(playerId, teleportRange)); }

    public void DisplayNewTeleportCost(Guid playerId, Dictionary<RessourceType, int> teleportCost) { Enqueue(new DisplayNewTeleportCostCommand(playerId, teleportCost)); }

    public void DisplayNewBuildSpecialAbility(Guid playerId, FieldColor newColor) { Enqueue(new DisplayNewBuildSpecialAbilityCommand(playerId, newColor)); }

    public void DisplayHomeColorChanged(Guid playerId, FieldColor newColor) { Enqueue(new DisplayHomeColorChangedCommand(playerId, newColor)); }

    public void DisplayDoubleAction(Guid playerId) { Enqueue(new DisplayDoubleActionCommand(playerId)); }

    public void DisplayEarnNewManaToken(Guid playerId, int amount) { Enqueue(new DisplayEarnNewManaTokenCommand(playerId, amount)); }

    public void DisplayFactionSelected(Guid playerId, FactionType factionType) { Enqueue(new DisplayFactionSelectedCommand(playerId, factionType)); }

    public void DisplayCityBonusSelected(Guid playerId, int selectedCityBonus) { Enqueue(new DisplayCityBonusSelectedCommand(playerId, selectedCityBonus)); }

    public void DisplayPayedScore(Guid playerId, int scoreCost) { Enqueue(new DisplayPayedScoreCommand(playerId, scoreCost)); }

    public void DisplayPlayerChoseFaction(Guid playerId, FactionType factionType) { Enqueue(new DisplayPlayerChoseFactionCommand(playerId, factionType)); }

    public void DisplayActionEnded(Guid activeplayerId) { Enqueue(new DisplayActionEndedCommand(activeplayerId)); }

    public void DisplayNewRound() { Enqueue(new DisplayNewRoundCommand()); }

    /// <summary>
    /// The current game's id is read when the takeover is queued, not when it is shown.
    /// </summary>
    public void DisplayAITakeover(Guid playerId) { Enqueue(new DisplayAiTakeOverCommand(playerId, CurrentGame.Id)); }

    /// <summary>
    /// Victory and draw share one command; the flag is false for a victory and true for a draw.
    /// </summary>
    public void DisplayVictory(List<Guid> scoreorder) { Enqueue(new DisplayEndOfGameCommand(scoreorder, false)); }

    public void DisplayDraw(List<Guid> scoreorder) { Enqueue(new DisplayEndOfGameCommand(scoreorder, true)); }

    #endregion
}
