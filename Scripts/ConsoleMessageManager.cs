/*
 * Passes game-logic events to log output and to player-AI calls for the game held in the
 * DataHolder singleton. Display methods only write text, or do nothing. Interaction methods wrap
 * an AI decision in a closure and queue it instead of running it. RunNextQueuedCommand runs one
 * closure per call, oldest first. The AI gets this manager and can answer through a Request
 * method, which forwards straight to GameLogicController with this instance attached. Verbose
 * gates most output, and each player lookup resolves the id against the singleton's Game at the
 * moment the code runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Controller;
using Map = garvoVo.Logic.TXM.Model.Map;

/// <summary>
/// Holds no game state of its own. Apart from the command queue and the Verbose flag, everything is
/// read from zfMonoBehaviourSingleton&lt;DataHolder&gt;.Instance. That singleton's Game and
/// PlayerAIs must therefore be set before any method that looks up a player runs.
/// </summary>
public class ConsoleMessageManager : MonoBehaviour, ITXMMessageManager, garvoVo.BaseLogic.BaseController.IMessageManagerBase
{
    /// <summary>
    /// Gates NewMessage and the extra Console.WriteLine lines in the Display methods that check it
    /// themselves. DisplayScore does not consult it.
    /// </summary>
    public bool Verbose { get; set; }

    #region Private methods

    /// <summary>
    /// Most text goes through here to Debug.Log, and only when Verbose is true. With Verbose off,
    /// the callers still build their message strings, but nothing is written.
    /// </summary>
    private void NewMessage(string message)
    {
        // Verbose is read at the moment of logging, not when a command is queued. A queued closure
        // therefore follows whatever Verbose value holds when it finally runs.
        if (Verbose)
            Debug.Log(message);
    }

    #endregion

    #region Command Queue

    /// <summary>
    /// First-in, first-out store of deferred AI decisions. Interaction methods only add to it, and
    /// RunNextQueuedCommand is the only place that removes from it.
    /// </summary>
    private Queue<Action> QueuedCommands = new Queue<Action>();

    /// <summary>
    /// Only queues the action; nothing runs here. Commands run in the order they were enqueued.
    /// </summary>
    private void EnqueueCommand(Action command)
    {
        QueuedCommands.Enqueue(command);
    }

    /// <summary>
    /// Runs at most one queued command per call, oldest first. Commands enqueued while a closure
    /// runs stay queued rather than running nested. The caller must keep calling this until Count
    /// reaches zero to drain the queue.
    /// </summary>
    public void RunNextQueuedCommand()
    {
        // Returns without work when the queue is empty. It also returns while RunningCommand is
        // true, which turns a call made from inside a running closure into a no-op.
        if (QueuedCommands.Count == 0 || this.RunningCommand)
            return;

        // Set before Invoke so the guard above is active for the whole run of the closure.
        this.RunningCommand = true;
        // Dequeue happens before Invoke, so the command has already left the queue while it
        // executes.
        Action currentAction = QueuedCommands.Dequeue();

        // The closure runs synchronously on the calling thread. What it does directly completes
        // before the flag is cleared below.
        currentAction.Invoke();

        this.RunningCommand = false;
    }

    /// <summary>
    /// Public field, so outside code can read it. If it is set to true from outside,
    /// RunNextQueuedCommand does nothing until it is false again.
    /// </summary>
    public bool RunningCommand;

    #endregion

    #region Player Action Requests
    /// <summary>
    /// This is the shape every Interaction method follows. Nothing happens at call time. When the
    /// queued closure runs, it logs a prompt and calls the matching method on this player's AI,
    /// passing the current Game, the Player object and this manager.
    /// </summary>
    public void InteractionChooseVulcanColor(Guid playerId)
    {
        // Only playerId is captured, not the player. Players and PlayerAIs are indexed when the
        // closure runs, so the id must still be present in both then.
        EnqueueCommand(new Action(() =>
        {
            NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " must select what color to build his first vulcan buildings on");
            // Passing this gives the AI a way to call back into this manager.
            zfMonoBehaviourSingleton<DataHolder>.Instance.PlayerAIs[playerId].ChooseVulcanColor(zfMonoBehaviourSingleton<DataHolder>.Instance.Game, zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId], this);
        }));
    }

    public void InteractionPlaceHouseFreely(Guid playerId)
    {
        // Same deferred pattern. The prompt is logged only when the command is dequeued, not when
        // the request arrives.
        EnqueueCommand(new Action(() =>
        {
            NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " must place a house anywhere");
            zfMonoBehaviourSingleton<DataHolder>.Instance.PlayerAIs[playerId].PlaceHouseFreely(zfMonoBehaviourSingleton<DataHolder>.Instance.Game, zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId], this);
        }));
    }

    public void InteractionExchangeScroll(Guid playerId)
    {
        EnqueueCommand(new Action(() =>
        {
            NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " must pick a new scroll");
            zfMonoBehaviourSingleton<DataHolder>.Instance.PlayerAIs[playerId].ExchangeScroll(zfMonoBehaviourSingleton<DataHolder>.Instance.Game, zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId], this);
        }));
    }
    #endregion

    #region Display messages

    /// <summary>
    /// Reads exactly the first three entries of the list as indices into Game.RoundScrolls, and any
    /// further entries are ignored. For example, {4, 1, 7} prints 4, 1 and 7, each followed by
    /// BonusCoins of that round scroll. The list needs at least three entries.
    /// </summary>
    public void DisplayCoinBonusScrolls(List<int> coinbonusscrolls)
    {
        NewMessage("The follwing scrolls have adjusted coin values: " + coinbonusscrolls[0] + " - " + zfMonoBehaviourSingleton<DataHolder>.Instance.Game.RoundScrolls[coinbonusscrolls[0]].BonusCoins + ", " + coinbonusscrolls[1] + " - " + zfMonoBehaviourSingleton<DataHolder>.Instance.Game.RoundScrolls[coinbonusscrolls[1]].BonusCoins + ", " + coinbonusscrolls[2] + " - " + zfMonoBehaviourSingleton<DataHolder>.Instance.Game.RoundScrolls[coinbonusscrolls[2]].BonusCoins);
    }

    /// <summary>
    /// buildingType and fieldId appear in the text as given. The enum value prints by its name.
    /// </summary>
    public void DisplayPlaceBuilding(Guid playerId, int fieldId, garvoVo.Logic.TXM.Model.BuildingType buildingType)
    {
        NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " placed a " + buildingType + " on field " + fieldId);
    }

    public void DisplayVulcanColorChosen(Map.FieldColor chosenColor)
    {
        NewMessage("The new vulcan color is: " + chosenColor);
    }

    /// <summary>
    /// This is the shape every Request method follows. It runs immediately rather than through the
    /// queue, logs the choice, and hands it to GameLogicController with the current Game and this
    /// manager.
    /// </summary>
    public void RequestCompleteChooseColor(Map.FieldColor fieldColor, Guid playerId)
    {
        NewMessage("Choosing color " + fieldColor);
        GameLogicController.RequestCompleteChooseColor(zfMonoBehaviourSingleton<DataHolder>.Instance.Game, fieldColor, playerId, this);
    }

    /// <summary>
    /// The integer is forwarded unchanged. What it indexes is decided by GameLogicController, not
    /// here.
    /// </summary>
    public void RequestCompleteChooseInteger(int id, Guid playerId)
    {
        NewMessage("Choosing integer " + id);
        GameLogicController.RequestCompleteChooseInteger(zfMonoBehaviourSingleton<DataHolder>.Instance.Game, id, playerId, this);
    }

    /// <summary>
    /// Deferred like the other Interaction methods. The AI's ChoseMiracle gets the Game, the Player
    /// and this manager.
    /// </summary>
    public void InteractionChoseMiracle(Guid playerId)
    {
        EnqueueCommand(new Action(() =>
        {
            NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " must chose a miracle");
            zfMonoBehaviourSingleton<DataHolder>.Instance.PlayerAIs[playerId].ChoseMiracle(zfMonoBehaviourSingleton<DataHolder>.Instance.Game, zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId], this);
        }));
    }

    public void DisplayClaimedMiracle(Guid playerId, int miracleId)
    {
        NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " claimed miracle " + miracleId);
    }

    /// <summary>
    /// The header goes through NewMessage to Debug.Log, while each resource line goes to
    /// Console.WriteLine, so the parts land in different outputs. The outer Verbose check covers
    /// both. source is not used in the text.
    /// </summary>
    public void DisplayRessourceEarned(Guid playerId, Dictionary<RessourceType, int> earnedRessources, IncomeSource source)
    {
        if (Verbose)
        {
            NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " earned the following ressources.");
            // Writes one line per dictionary entry, in the dictionary's enumeration order, as the
            // key name, a colon and the amount.
            foreach (var item in earnedRessources)
            {
                Console.WriteLine(item.Key + ": " + item.Value);
            }
        }
    }

    /// <summary>
    /// newCost is printed as given. Nothing about the player's state is read here beyond the name.
    /// </summary>
    public void DisplayChangeCityCost(Guid playerId, int newCost)
    {
        NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " has a new city cost of: " + newCost);
    }

    /// <summary>
    /// newAction is accepted but not described in the text. Only the player's name is printed.
    /// </summary>
    public void DisplayAddPlayerAction(Guid playerId, garvoVo.Logic.TXM.Model.Actions.TXMActionBase newAction)
    {
        NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " has a new action");
    }

    public void DisplayAddIncomeAction(Guid playerId, TXMActionBase newAction)
    {
        NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " has a new income action");
    }

    /// <summary>
    /// Both lines need Verbose. The second writes only the new action's Type, through
    /// Console.WriteLine.
    /// </summary>
    public void DisplayAddActionTypeTrigger(Guid playerId, ActionType actionType, TXMActionBase newAction)
    {
        if (Verbose)
        {
            NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " has a new action type trigger for: " + actionType);
            Console.WriteLine(newAction.Type);
        }
    }

    /// <summary>
    /// newAbility is concatenated directly, so the text shows whatever its string conversion
    /// produces.
    /// </summary>
    public void DisplayAddSpecialAbility(Guid playerId, garvoVo.Logic.TXM.Model.SpecialAbility newAbility)
    {
        NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " has a new ability: " + newAbility);
    }

    /// <summary>
    /// The returned and taken scroll messages differ only in wording. Both print the raw
    /// scrollIndex.
    /// </summary>
    public void DisplayScrollReturned(Guid playerId, int scrollIndex)
    {
        NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " returned scroll: " + scrollIndex);
    }

    public void DisplayScrollTaken(Guid playerId, int scrollIndex)
    {
        NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " took scroll: " + scrollIndex);
    }

    /// <summary>
    /// noanimation and delay are not captured by the closure and have no effect here. Only playerId
    /// reaches the queued command.
    /// </summary>
    public void InteractionPlayerTurn(Guid playerId, bool noanimation, bool delay)
    {
        EnqueueCommand(new Action(() =>
        {
            NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + "'s turn");
            // The AI's PlayerTurn receives the same Game, Player and manager triple as the other
            // Interaction calls.
            zfMonoBehaviourSingleton<DataHolder>.Instance.PlayerAIs[playerId].PlayerTurn(zfMonoBehaviourSingleton<DataHolder>.Instance.Game, zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId], this);
        }));
    }

    public void DisplayBoatUpgraded(Guid playerId, int newBoatLevel)
    {
        NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " upgraded the boat to: " + newBoatLevel);
    }

    /// <summary>
    /// Mirrors DisplayRessourceEarned. The header goes to Debug.Log and each entry line to
    /// Console.WriteLine, and all of it needs Verbose.
    /// </summary>
    public void DisplayPayedRessources(Guid playerId, Dictionary<RessourceType, int> paymentDict)
    {
        if (Verbose)
        {
            NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " payed the following ressources.");
            foreach (var item in paymentDict)
            {
                Console.WriteLine(item.Key + ": " + item.Value);
            }
        }
    }

    /// <summary>
    /// newShovelCost is printed as the new value, not as a difference.
    /// </summary>
    public void DisplayShovelUpgraded(Guid playerId, int newShovelCost)
    {
        NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " decreased the shovel costs to: " + newShovelCost);
    }

    /// <summary>
    /// fromBuilding and toBuilding are captured by the closure. They are passed to the AI first,
    /// ahead of the Game and Player arguments.
    /// </summary>
    public void InteractionChoseBuildingToUpgrade(Guid playerId, garvoVo.Logic.TXM.Model.BuildingType fromBuilding, garvoVo.Logic.TXM.Model.BuildingType toBuilding)
    {
        EnqueueCommand(new Action(() =>
        {
            NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " needs to choose where to upgrade from " + fromBuilding + " to " + toBuilding);
            zfMonoBehaviourSingleton<DataHolder>.Instance.PlayerAIs[playerId].ChoseBuildingToUpgrade(fromBuilding, toBuilding, zfMonoBehaviourSingleton<DataHolder>.Instance.Game, zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId], this);
        }));
    }

    /// <summary>
    /// locaString and locaValue are logged as given and forwarded unchanged to the AI's Optional
    /// method, ahead of the Game, Player and manager.
    /// </summary>
    public void InteractionOptional(Guid playerId, string locaString, int locaValue)
    {
        EnqueueCommand(new Action(() =>
        {
            NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " needs to decide the option " + locaString + " with the value " + locaValue);
            zfMonoBehaviourSingleton<DataHolder>.Instance.PlayerAIs[playerId].Optional(locaString, locaValue, zfMonoBehaviourSingleton<DataHolder>.Instance.Game, zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId], this);
        }));
    }

    /// <summary>
    /// The place and spend priest interactions have the same shape and differ only in prompt text
    /// and the AI method called.
    /// </summary>
    public void InteractionPlacePriestForCult(Guid playerId)
    {
        EnqueueCommand(new Action(() =>
        {
            NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " needs to place a priest in a cult.");
            zfMonoBehaviourSingleton<DataHolder>.Instance.PlayerAIs[playerId].PlacePriestForCult(zfMonoBehaviourSingleton<DataHolder>.Instance.Game, zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId], this);
        }));
    }

    public void InteractionSpendPriestForCult(Guid playerId)
    {
        EnqueueCommand(new Action(() =>
        {
            NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " needs to spend a priest for a cult point.");
            zfMonoBehaviourSingleton<DataHolder>.Instance.PlayerAIs[playerId].SpendPriestForCult(zfMonoBehaviourSingleton<DataHolder>.Instance.Game, zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId], this);
        }));
    }

    /// <summary>
    /// Empty. The three-argument DisplayPlacePriest below is the overload that logs a priest
    /// placement.
    /// </summary>
    public void DisplayPriestPlaced(Guid playerId, RessourceType cult, int cultIndex)
    {
    }

    public void DisplayPlacePriest(Guid playerId, RessourceType cult, int cultIndex)
    {
        // The index is printed before a period. For example, cultIndex 2 with cult CultFire gives
        // "… placed a priest on the 2. of the CultFire track".
        NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " placed a priest on the " + cultIndex + ". of the " + cult + " track");
    }

    public void InteractionPlaceBridge(Guid playerId)
    {
        EnqueueCommand(new Action(() =>
        {
            NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " needs to place a bridge.");
            zfMonoBehaviourSingleton<DataHolder>.Instance.PlayerAIs[playerId].PlaceBridge(zfMonoBehaviourSingleton<DataHolder>.Instance.Game, zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId], this);
        }));
    }

    /// <summary>
    /// Prints the two field ids in the order given.
    /// </summary>
    public void DisplayBridgePlaced(Guid playerId, int fromFieldId, int toFieldId)
    {
        NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " placed a bridge between " + fromFieldId + " and " + toFieldId);
    }

    public void DisplayEarnStartPlayerToken(Guid playerId)
    {
        NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " is now startplayer");
    }

    /// <summary>
    /// endOfRound is captured and passed last to the AI, after this manager.
    /// </summary>
    public void InteractionChooseTerraformField(Guid playerId, bool endOfRound)
    {
        EnqueueCommand(new Action(() =>
        {
            NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " needs to chose a field to terraform.");
            zfMonoBehaviourSingleton<DataHolder>.Instance.PlayerAIs[playerId].ChooseTerraformField(zfMonoBehaviourSingleton<DataHolder>.Instance.Game, zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId], this, endOfRound);
        }));
    }

    /// <summary>
    /// Takes no player id, so the text names only the field and the new color.
    /// </summary>
    public void DisplayTerraformField(int fieldId, Map.FieldColor newColor)
    {
        NewMessage(fieldId + " has been terraformed to " + newColor);
    }

    /// <summary>
    /// fieldid, freeshovels and endOfRound are all captured and passed to the AI after this
    /// manager, in that order.
    /// </summary>
    public void InteractionChooseTerraformColor(Guid playerId, int fieldid, int freeshovels, bool endOfRound)
    {
        EnqueueCommand(new Action(() =>
        {
            NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " needs to chose a color to terraform to.");
            // This note needs both flags. Unlike the prompt above it, it goes to Console.WriteLine
            // rather than Debug.Log.
            if (endOfRound && Verbose)
                Console.WriteLine("It's the end of the round.");
            zfMonoBehaviourSingleton<DataHolder>.Instance.PlayerAIs[playerId].ChooseTerraformColor(zfMonoBehaviourSingleton<DataHolder>.Instance.Game, zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId], this, fieldid, freeshovels, endOfRound);
        }));
    }

    /// <summary>
    /// The boolean answer is forwarded unchanged. The log line shows it as True or False.
    /// </summary>
    public void RequestCompleteChooseBoolean(bool boolean, Guid playerId)
    {
        NewMessage("Choosing boolean " + boolean);
        GameLogicController.RequestCompleteChooseBoolean(zfMonoBehaviourSingleton<DataHolder>.Instance.Game, boolean, playerId, this);
    }

    public void RequestCompleteChooseRessource(RessourceType chosenRessource, Guid playerId)
    {
        NewMessage("Choosing ressource " + chosenRessource);
        GameLogicController.RequestCompleteChooseRessource(zfMonoBehaviourSingleton<DataHolder>.Instance.Game, chosenRessource, playerId, this);
    }

    /// <summary>
    /// Both integers are forwarded in the order received. The log shows them joined with "and".
    /// </summary>
    public void RequestCompleteChooseInteger2(int chosenInteger1, int chosenInteger2, Guid playerId)
    {
        NewMessage("Choosing integer " + chosenInteger1 + " and " + chosenInteger2);
        GameLogicController.RequestCompleteChooseInteger2(zfMonoBehaviourSingleton<DataHolder>.Instance.Game, chosenInteger1, chosenInteger2, playerId, this);
    }

    /// <summary>
    /// Only asks GameLogicController to start a terraform. The field and color arrive later through
    /// the Interaction and RequestComplete methods.
    /// </summary>
    public void RequestTerraform(Guid playerId)
    {
        NewMessage("Requesting to terraform");
        GameLogicController.RequestTerraform(zfMonoBehaviourSingleton<DataHolder>.Instance.Game, playerId, this);
    }

    /// <summary>
    /// Like the other Request methods, this runs at once and does not wait for the command queue.
    /// </summary>
    public void RequestPass(Guid playerId)
    {
        NewMessage("Requesting to pass");
        GameLogicController.RequestPass(zfMonoBehaviourSingleton<DataHolder>.Instance.Game, playerId, this);
    }

    /// <summary>
    /// Prints earnedscore as given. No resource count is read from the player here.
    /// </summary>
    public void DisplayEarnScorePerRessource(Guid playerId, RessourceType ressourceType, int earnedscore)
    {
        NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " earned " + earnedscore + " points with his " + ressourceType);
    }

    /// <summary>
    /// Under Verbose, the header goes to Debug.Log and then each removed action's Type goes to
    /// Console.WriteLine, one line each.
    /// </summary>
    public void DisplayRemoveActionTypeTrigger(Guid playerId, ActionType actionType, List<TXMActionBase> actionstoremove)
    {
        if (Verbose)
        {
            NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " removed the following trigger actions for: " + actionType);
            foreach (var item in actionstoremove)
            {
                Console.WriteLine(item.Type);
            }
        }
    }

    /// <summary>
    /// multiplicator scales each printed value. With multiplicator 3 and an entry CultAir → 2, the
    /// line reads "CultAir : 6". The header count is the player's current amount of fromRessource,
    /// read from Ressources by the enum's integer value.
    /// </summary>
    public void DisplayEarnRessourcePerRessource(Guid playerId, int multiplicator, RessourceType fromRessource, Dictionary<RessourceType, int> ressourceDict)
    {
        if (Verbose)
        {
            NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " earned the following ressrouces for having " + zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Ressources[(int)fromRessource] + " " + fromRessource);
            foreach (var item in ressourceDict)
            {
                Console.WriteLine(item.Key + " : " + (item.Value * multiplicator));
            }
        }
    }

    /// <summary>
    /// The header is gated by Verbose, but each DisplayScore line is not, so final scores print
    /// even with Verbose off. Players are listed in scoreorder order.
    /// </summary>
    public void DisplayDraw(List<Guid> scoreorder)
    {
        NewMessage("The game ended with a draw");
        foreach (var item in scoreorder)
        {
            DisplayScore(item);
        }
    }

    /// <summary>
    /// Static because it reads only the singleton, not instance state. It bypasses NewMessage, so
    /// Verbose has no effect on it.
    /// </summary>
    static private void DisplayScore(Guid playerid)
    {
        // player is looked up once and reused for every field below.
        var player = zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerid];
        // The cult labels follow the fixed mapping written here: the four cult tracks,
        // CultFire, CultEarth, CultAir and CultWater. ScoreDetail.CultScores must contain all four keys.
        Console.WriteLine(player.Name + " " + player.Faction + " - Points: " + player.Score + ", AreaScore: " + player.ScoreDetail.AreaScore + ", RessourceScore: " + player.ScoreDetail.RessourceScore + ", CultFire: " + player.ScoreDetail.CultScores[RessourceType.CultFire] + ", CultEarth: " + player.ScoreDetail.CultScores[RessourceType.CultEarth] + ", CultAir: " + player.ScoreDetail.CultScores[RessourceType.CultAir] + ", CultWater: " + player.ScoreDetail.CultScores[RessourceType.CultWater]);
        // This goes to Debug.Log, while the summary line above goes to Console.WriteLine.
        Debug.Log("     Total Score: " + player.ScoreDetail.TotalScore);
    }

    /// <summary>
    /// scoreorder[0] is named as the winner, so the list must be non-empty and ordered winner
    /// first. The full list, winner included, is then printed with DisplayScore.
    /// </summary>
    public void DisplayVictory(List<Guid> scoreorder)
    {
        NewMessage("The game ended with a winner: " + zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[scoreorder[0]].Name);
        foreach (var item in scoreorder)
        {
            DisplayScore(item);
        }
    }

    /// <summary>
    /// buildingType is the target building type. The controller gets it after playerId, in the same
    /// argument order as here.
    /// </summary>
    public void RequestUpgradeBuilding(Guid playerId, BuildingType buildingType)
    {
        NewMessage("Requesting to upgrade to " + buildingType);
        GameLogicController.RequestUpgradeBuilding(zfMonoBehaviourSingleton<DataHolder>.Instance.Game, playerId, buildingType, this);
    }

    /// <summary>
    /// amount is printed as given, and source is not part of the text.
    /// </summary>
    public void DisplayEarnScore(Guid playerId, int amount, IncomeSource source)
    {
        NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " earned " + amount + " points");
    }

    /// <summary>
    /// Prints gainedscore and the player's current count of ressourceType. requiredAmout and
    /// scoreperamount are accepted but not used in the message.
    /// </summary>
    public void DisplayScoreForRessource(Guid playerId, RessourceType ressourceType, int requiredAmout, int scoreperamount, int gainedscore)
    {
        NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " earned " + gainedscore + " points for having " + zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Ressources[(int)ressourceType] + " " + ressourceType);
    }

    /// <summary>
    /// teleportRange is the new value as passed in, not an increment.
    /// </summary>
    public void DisplayNewTeleportRange(Guid playerId, int teleportRange)
    {
        NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " increased his teleporter range to " + teleportRange);
    }

    /// <summary>
    /// Prints the full new cost table under Verbose, one Console.WriteLine per resource entry.
    /// </summary>
    public void DisplayNewTeleportCost(Guid playerId, Dictionary<RessourceType, int> teleportCost)
    {
        if (Verbose)
        {
            NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " has new teleporter costs");
            foreach (var item in teleportCost)
            {
                Console.WriteLine(item.Key + ": " + item.Value);
            }
        }
    }

    /// <summary>
    /// actionIndex is passed through unchanged, so its range is checked, if at all, by
    /// GameLogicController.
    /// </summary>
    public void RequestPowerAction(Guid playerId, int actionIndex)
    {
        NewMessage("Requesting to do poweraction: " + actionIndex);
        GameLogicController.RequestPowerAction(zfMonoBehaviourSingleton<DataHolder>.Instance.Game, playerId, actionIndex, this);
    }

    /// <summary>
    /// amount is captured when the command is queued and passed to the AI after this manager.
    /// </summary>
    public void InteractionEarnChosenCult(Guid playerId, int amount)
    {
        EnqueueCommand(new Action(() =>
        {
            NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " needs to chose a cult to earn " + amount);
            zfMonoBehaviourSingleton<DataHolder>.Instance.PlayerAIs[playerId].EarnChosenCult(zfMonoBehaviourSingleton<DataHolder>.Instance.Game, zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId], this, amount);
        }));
    }

    /// <summary>
    /// priority is accepted but not passed to GameLogicController.RequestSpecialAction.
    /// </summary>
    public void RequestSpecialAction(Guid playerId, int actionIndex, bool priority)
    {
        NewMessage("Requesting to do specialaction: " + actionIndex);
        GameLogicController.RequestSpecialAction(zfMonoBehaviourSingleton<DataHolder>.Instance.Game, playerId, actionIndex, this);
    }

    /// <summary>
    /// Shovel and ship upgrade requests take only the player id. Any cost check is left to
    /// GameLogicController.
    /// </summary>
    public void RequestUpgradeShovel(Guid playerId)
    {
        NewMessage("Requesting to upgrade the shovel");
        GameLogicController.RequestUpgradeShovel(zfMonoBehaviourSingleton<DataHolder>.Instance.Game, playerId, this);
    }

    public void RequestUpgradeShip(Guid playerId)
    {
        NewMessage("Requesting to upgrade the ship");
        GameLogicController.RequestUpgradeShip(zfMonoBehaviourSingleton<DataHolder>.Instance.Game, playerId, this);
    }

    /// <summary>
    /// Placing and spending a priest are separate requests. Each forwards only the player id.
    /// </summary>
    public void RequestPlacePriest(Guid playerId)
    {
        NewMessage("Requesting to place a priest");
        GameLogicController.RequestPlacePriest(zfMonoBehaviourSingleton<DataHolder>.Instance.Game, playerId, this);
    }

    public void RequestSpendPriest(Guid playerId)
    {
        NewMessage("Requesting to spend a priest");
        GameLogicController.RequestSpendPriest(zfMonoBehaviourSingleton<DataHolder>.Instance.Game, playerId, this);
    }

    /// <summary>
    /// The empty Display methods from here on write nothing, so the matching events produce no
    /// output from this manager.
    /// </summary>
    public void DisplayPlacePriest(Guid playerId)
    {

    }

    public void DisplaySpendPriest(Guid playerId)
    {

    }

    public void DisplayCompleteChooseColor(Map.FieldColor fieldColor, Guid playerId, bool priority = false)
    {

    }

    public void DisplayCompleteChooseInteger(int id, Guid playerId, bool priority = false)
    {

    }

    public void DisplayCompleteChooseBoolean(bool boolean, Guid playerId, bool priority = false)
    {

    }

    public void DisplayCompleteChooseRessource(RessourceType chosenRessource, Guid playerId, bool priority = false)
    {

    }

    public void DisplayCompleteChooseInteger2(int chosenInteger1, int chosenInteger2, Guid playerId, bool priority = false)
    {

    }

    public void DisplayTerraform(Guid playerId, bool priority = false)
    {

    }

    public void DisplayPass(Guid playerId, bool priority = false)
    {

    }

    public void DisplayUpgradeBuilding(Guid playerId, garvoVo.Logic.TXM.Model.BuildingType buildingType, bool priority = false)
    {

    }

    public void DisplayPowerAction(Guid playerId, int actionIndex, bool priority = false)
    {

    }

    public void DisplaySpecialAction(Guid playerId, int actionIndex, bool priority = false)
    {

    }

    public void DisplayUpgradeShovel(Guid playerId, bool priority = false)
    {

    }

    public void DisplayUpgradeShip(Guid playerId, bool priority = false)
    {

    }

    /// <summary>
    /// Deferred like the other Interaction methods. The chosen color is expected back through a
    /// Request call, not returned from the AI method.
    /// </summary>
    public void InteractionChooseNewPlacementSpecialAbility(Guid playerId)
    {
        EnqueueCommand(new Action(() =>
        {
            NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " needs to chose a new color to be allowed to place on.");
            zfMonoBehaviourSingleton<DataHolder>.Instance.PlayerAIs[playerId].ChooseNewPlacementSpecialAbility(zfMonoBehaviourSingleton<DataHolder>.Instance.Game, zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId], this);
        }));
    }

    /// <summary>
    /// Prints the color as its enum name.
    /// </summary>
    public void DisplayNewBuildSpecialAbility(Guid playerId, Map.FieldColor newColor)
    {
        NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " can now build on " + newColor);
    }

    /// <summary>
    /// Same deferred shape. Only the prompt and the AI's ChooseNewHomeColor method differ from the
    /// interaction above.
    /// </summary>
    public void InteractionChooseNewHomeColor(Guid playerId)
    {
        EnqueueCommand(new Action(() =>
        {
            NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " needs to chose a new home color.");
            zfMonoBehaviourSingleton<DataHolder>.Instance.PlayerAIs[playerId].ChooseNewHomeColor(zfMonoBehaviourSingleton<DataHolder>.Instance.Game, zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId], this);
        }));
    }

    public void DisplayHomeColorChanged(Guid playerId, Map.FieldColor newColor)
    {
        NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " has changed his home color to " + newColor);
    }

    /// <summary>
    /// The AI's choice of city bonus is made only when this command is dequeued.
    /// </summary>
    public void InteractionChoseCityBonus(Guid playerId)
    {
        EnqueueCommand(new Action(() =>
        {
            NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " needs to chose a city bonus.");
            zfMonoBehaviourSingleton<DataHolder>.Instance.PlayerAIs[playerId].ChoseCityBonus(zfMonoBehaviourSingleton<DataHolder>.Instance.Game, zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId], this);
        }));
    }

    public void DisplayDoubleAction(Guid playerId)
    {
        NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " is doing a double action.");
    }

    public void DisplayEarnNewManaToken(Guid playerId, int amount)
    {
        NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " earned " + amount + " new power tokens.");
    }

    /// <summary>
    /// Calls the same AI method, ChooseFaction, as InteractionChooseFaction below. Only the prompt
    /// text differs.
    /// </summary>
    public void InteractionPickFaction(Guid playerId)
    {
        EnqueueCommand(new Action(() =>
        {
            NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " needs to pick a faction.");
            zfMonoBehaviourSingleton<DataHolder>.Instance.PlayerAIs[playerId].ChooseFaction(zfMonoBehaviourSingleton<DataHolder>.Instance.Game, zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId], this);
        }));
    }

    /// <summary>
    /// factionType is forwarded unchanged after the Game, with playerId and this manager following.
    /// </summary>
    public void RequestCompleteChooseFaction(FactionType factionType, Guid playerId)
    {
        NewMessage("Requesting to select the faction " + factionType);
        GameLogicController.RequestCompleteChooseFaction(zfMonoBehaviourSingleton<DataHolder>.Instance.Game, factionType, playerId, this);
    }

    public void DisplayFactionSelected(Guid playerId, FactionType factionType)
    {
        NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " selected the faction: " + factionType);
    }

    public void InteractionTeleport(Guid playerId)
    {
        EnqueueCommand(new Action(() =>
        {
            NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " needs to select a field to teleport to.");
            zfMonoBehaviourSingleton<DataHolder>.Instance.PlayerAIs[playerId].Teleport(zfMonoBehaviourSingleton<DataHolder>.Instance.Game, zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId], this);
        }));
    }

    /// <summary>
    /// priority is accepted but not passed to GameLogicController.RequestExchangeAction.
    /// </summary>
    public void RequestExchangeAction(Guid playerId, int actionIndex, bool priority)
    {
        NewMessage("Requesting to use the exchange action of index " + actionIndex);
        GameLogicController.RequestExchangeAction(zfMonoBehaviourSingleton<DataHolder>.Instance.Game, playerId, actionIndex, this);
    }

    public void RequestFactionAction(Guid playerId, int actionIndex)
    {
        NewMessage("Requesting to use the faction action of index " + actionIndex);
        GameLogicController.RequestFactionAction(zfMonoBehaviourSingleton<DataHolder>.Instance.Game, playerId, actionIndex, this);
    }

    /// <summary>
    /// Has the same effect as setting Verbose. Closures already queued also follow the new value,
    /// since NewMessage reads the flag when they run.
    /// </summary>
    public void ToggleVerboseMode(bool active)
    {
        Verbose = active;
    }

    public void DisplayCompleteChooseFaction(FactionType factionType, Guid playerId)
    {
    }

    public void DisplayExchangeAction(Guid playerId, int actionIndex)
    {
    }

    public void DisplayFactionAction(Guid playerId, int actionIndex)
    {
    }

    /// <summary>
    /// selectedCityBonus is printed as a raw integer.
    /// </summary>
    public void DisplayCityBonusSelected(Guid playerId, int selectedCityBonus)
    {
        NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " needs selected the following city bonus: " + selectedCityBonus);
    }

    public void DisplayPayedScore(Guid playerId, int scoreCost)
    {
        NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " payed " + scoreCost + " score points");
    }

    /// <summary>
    /// Calls the same AI method, ChooseFaction, as InteractionPickFaction above. Only the prompt
    /// text differs.
    /// </summary>
    public void InteractionChooseFaction(Guid playerId)
    {
        EnqueueCommand(new Action(() =>
        {
            NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " needs to select a faction to play.");
            zfMonoBehaviourSingleton<DataHolder>.Instance.PlayerAIs[playerId].ChooseFaction(zfMonoBehaviourSingleton<DataHolder>.Instance.Game, zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId], this);
        }));
    }

    public void DisplayPlayerChoseFaction(Guid playerId, FactionType factionType)
    {
        NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " is playing as " + factionType);
    }

    /// <summary>
    /// Deferred like the other Interaction methods. activeplayerId is the captured key for both the
    /// Players and the PlayerAIs lookups.
    /// </summary>
    public void InteractionMermaidCityConnectionAction(Guid activeplayerId)
    {
        EnqueueCommand(new Action(() =>
        {
            NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[activeplayerId].Name + " needs to select a river field to connect a city.");
            zfMonoBehaviourSingleton<DataHolder>.Instance.PlayerAIs[activeplayerId].MermaidCityConnection(zfMonoBehaviourSingleton<DataHolder>.Instance.Game, zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[activeplayerId], this);
        }));
    }

    /// <summary>
    /// The AI's PayChosenCult receives the usual Game, Player and manager triple, with no amount.
    /// </summary>
    public void InteractionPayChosenCult(Guid playerId)
    {
        EnqueueCommand(new Action(() =>
        {
            NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " needs to select a cult to pay with.");
            zfMonoBehaviourSingleton<DataHolder>.Instance.PlayerAIs[playerId].PayChosenCult(zfMonoBehaviourSingleton<DataHolder>.Instance.Game, zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId], this);
        }));
    }

    /// <summary>
    /// Same deferred pattern. The prompt is logged only when RunNextQueuedCommand reaches this
    /// command.
    /// </summary>
    public void InteractionRiverwalkerPlaceHouse(Guid playerId)
    {
        EnqueueCommand(new Action(() =>
        {
            NewMessage(zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId].Name + " needs to select field to build a house on as a riverwalker.");
            zfMonoBehaviourSingleton<DataHolder>.Instance.PlayerAIs[playerId].RiverwalkerPlaceHouse(zfMonoBehaviourSingleton<DataHolder>.Instance.Game, zfMonoBehaviourSingleton<DataHolder>.Instance.Game.Players[playerId], this);
        }));
    }

    public void DisplayActionEnded(Guid activeplayerId)
    {

    }

    /// <summary>
    /// Empty. Unlike the other Request methods, the power preferences are neither forwarded to
    /// GameLogicController nor stored.
    /// </summary>
    public void RequestSetPowerPreferences(Guid playerId, int maxpower, bool acolytes, bool cultists, bool manualpower, bool blockair, bool blockfire, bool blockearth, bool blockwater)
    {

    }

    public void DisplaySetPowerPreferences(Guid playerId, int maxpower, bool acolytes, bool cultists, bool manualpower, bool blockair, bool blockfire, bool blockearth, bool blockwater)
    {

    }

    public void DisplayNewRound()
    {

    }

    /// <summary>
    /// Empty, so unlike the other Request methods it makes no controller call.
    /// </summary>
    public void RequestEndTurn(Guid playerId)
    {

    }

    public void DisplayAITakeover(Guid playerId)
    {

    }

    #endregion
}
