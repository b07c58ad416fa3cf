/*
 * Replays stored game messages against the game logic and can record what the logic reports back
 * as console entries. A message arrives at HandleMessage, and the TypeSwitch built in the
 * constructor picks the matching Request method. That method calls the GameLogicController
 * operation of the same name, passing the Game held by the base class and this manager as the
 * receiver of callbacks. The logic then calls the Display and Interaction methods here. Each one
 * builds a command object and adds it to MessageManager._.consoleMessages when console output was
 * enabled at construction and the command's text is not empty. Every Request method reads Game
 * when it is called, so whatever Game holds at that moment is the game being changed.
 */
using System;
using System.Collections.Generic;
using Assets._GarvoVoSharedScripts.MessageManagerNamespace;
using Assets.Scripts.Commands;
using Assets.Scripts.Commands.Displays;
using garvoVo.Logic.Base.garvoVoMessaging;
using garvoVo.Logic.League.EloSystem;
using garvoVo.Logic.TXM.Controller;
using garvoVo.Logic.TXM.Messages.Messages;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Map;
using garvoVo.Logic.TXM.Responses;
using garvoVo.UnityExtensions;
using UnityEngine;
using garvoVo.BaseLogic.Tools;
using garvoVo.Logic.TXM.Controller.Loader;
using garvoVo.Logic.TXM.View;


namespace Assets.Scripts.TXMSpecific
{

    /// <summary>
    /// Replays a saved game: incoming request messages are routed to GameLogicController, and the
    /// Display/Interaction callbacks the logic fires back are turned into console log entries
    /// instead of being shown on the board.
    /// </summary>
    public class ReloadMessageManager : ReloadMessageManagerBase<Game>, ITXMMessageManager
    {
        /// <summary>
        /// Built once in the constructor and reused for every message, so the set of handled
        /// message types is fixed for the lifetime of the manager.
        /// </summary>
        TypeSwitch typeSwitch;
        /// <summary>
        /// Set only by the constructor. When false, every Display/Interaction callback creates
        /// nothing and the replay runs without any log output.
        /// </summary>
        private bool consoleentries;
	    /// <summary>
	    /// The single flag decides, for the manager's whole lifetime, whether callbacks produce
	    /// console entries; the request routing below is built the same way either way. Two of the
	    /// cases take Notify messages rather than Request messages: NotifyEndTurnMessage goes to
	    /// RequestEndTurn and NotifyAiTakeOverMessage goes to RequestAITakeOver. The exchange and
	    /// special action cases pass false as priority, which neither of those methods forwards to
	    /// the logic.
	    /// </summary>
	    public ReloadMessageManager(bool console)
        {
            // Stored before the switch is built and never reassigned afterwards. Turning console
            // output on or off therefore means constructing a new manager; ToggleVerboseMode does
            // not touch this flag.
            consoleentries = console;
            // Maps each message type to its request method. A message type that has no Case here
            // has no entry in this table, so it reaches no request method and the game logic never
            // sees it. A new message type has to be added here to take effect during replay.
            typeSwitch = new TypeSwitch()
                .Case<RequestFactionActionMessage>(step => { RequestFactionAction(step.PlayerId, step.ActionIndex); })
                .Case<RequestExchangeActionMessage>(step => { RequestExchangeAction(step.PlayerId, step.ActionIndex, false);})
                .Case<RequestCompleteChooseFactionMessage>(step => { RequestCompleteChooseFaction(step.FactionType, step.PlayerId);})
                .Case<RequestSpendPriestMessage>(step => { RequestSpendPriest(step.PlayerId);})
                .Case<RequestPlacePriestMessage>(step => { RequestPlacePriest(step.PlayerId);})
                .Case<RequestUpgradeShovelMessage>(step => { RequestUpgradeShovel(step.PlayerId);})
                .Case<RequestUpgradeShipMessage>(step => { RequestUpgradeShip(step.PlayerId);})
                .Case<RequestUpgradeBuildingMessage>(step => { RequestUpgradeBuilding(step.PlayerId, step.BuildingType);})
                .Case<RequestTerraformMessage>(step => { RequestTerraform(step.PlayerId);})
                .Case<RequestSpecialActionMessage>(step => { RequestSpecialAction(step.PlayerId, step.ActionIndex, false);})
                .Case<RequestPowerActionMessage>(step => { RequestPowerAction(step.PlayerId, step.ActionIndex);})
                .Case<RequestPassMessage>(step => { RequestPass(step.PlayerId);})
                .Case<RequestCompleteChooseRessourceMessage>(step => { RequestCompleteChooseRessource(step.ChosenRessource, step.PlayerId);})
                .Case<RequestCompleteChooseInteger2Message>(step => { RequestCompleteChooseInteger2(step.ChosenInteger1, step.ChosenInteger2, step.PlayerId);})
                .Case<RequestCompleteChooseIntegerMessage>(step => { RequestCompleteChooseInteger(step.Id, step.PlayerId);})
                .Case<RequestCompleteChooseColorMessage>(step => { RequestCompleteChooseColor(step.FieldColor, step.PlayerId);})
                .Case<RequestCompleteChooseBooleanMessage>(step => { RequestCompleteChooseBoolean(step.Boolean, step.PlayerId);})
                .Case<NotifyEndTurnMessage>(step => { RequestEndTurn(step.PlayerId);})
                .Case<RequestSetPowerPreferencesMessage>(step => { RequestSetPowerPreferences(step.PlayerId, step.Maxpower, step.Acolytes, step.Cultists, step.ManualPower, step.BlockAir, step.BlockFire, step.BlockEarth, step.BlockWater);})
                .Case<NotifyAiTakeOverMessage>(step => { RequestAITakeOver(step.PlayerId);})
                ;
        }

        /// <summary>
        /// Every Request method passes this manager as the callback target, so the logic's
        /// reactions come back to the Display/Interaction methods of this class.
        /// </summary>
        private void RequestAITakeOver(Guid playerId)
        {
            // The takeover is applied to the Game current at this moment. Because this is passed
            // as the callback target, any callback the controller makes through that argument
            // reaches this class's Display and Interaction methods.
            GameLogicController.AITakeOver(Game, playerId, this);
        }
        /// <summary>
        /// All Display/Interaction methods follow the same pattern: they do nothing unless console
        /// entries are enabled, and they skip commands whose text is empty. The empty check keeps
        /// the console list free of entries that would have nothing to show.
        /// </summary>
        public void InteractionChooseVulcanColor(Guid playerId)
        {
            // The flag is tested before anything is constructed, so a silent replay creates no
            // command objects and never calls MessageAsString.
            if (consoleentries)
            {
                // Only the player id goes into this command; the color that is finally chosen is
                // reported separately through DisplayVulcanColorChosen.
                var newentry = new InteractionChooseVulcanColorCommand(playerId);
                // The command is built first and its text tested afterwards, because a command can
                // decide for itself that it has nothing to log.
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }

        /// <summary>
        /// Follows the same guard, build, test and add sequence as InteractionChooseVulcanColor.
        /// This method does not look for an earlier entry before adding, so two prompts for the
        /// same player give two entries if both produce text.
        /// </summary>
        public void InteractionPlaceHouseFreely(Guid playerId)
        {
            if (consoleentries)
            {
                // A new command is built on each call; nothing is cached between calls.
                var newentry = new InteractionPlaceHouseFreelyCommand(playerId);
                // With console output on and an empty text, the method returns with the list
                // unchanged; with a non-empty text exactly one entry is added. A null text does
                // not equal string.Empty, so it would pass this test.
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }

        /// <summary>
        /// Same pattern as the other Interaction methods, keyed only by the player id.
        /// </summary>
        public void InteractionExchangeScroll(Guid playerId)
        {
            if (consoleentries)
            {
                // The scroll being exchanged is not passed in, so the command knows only which
                // player is prompted.
                var newentry = new InteractionExchangeScrollCommand(playerId);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }

        /// <summary>
        /// The list is handed to the command as it is; this method neither checks it for null or
        /// empty nor copies it.
        /// </summary>
        public void DisplayCoinBonusScrolls(List<int> coinbonusscrolls)
        {
            // With console output off, the list argument is not touched at all.
            if (consoleentries)
            {
                // The command receives the same list instance the logic passed in, so later
                // changes to that list by the caller are visible through the command.
                var newentry = new DisplayCoinBonusScrollsCommand(coinbonusscrolls);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }

        /// <summary>
        /// Records a building placement; three values describe it: the player, the field and the
        /// type of building.
        /// </summary>
        public void DisplayPlaceBuilding(Guid playerId, int fieldId, BuildingType buildingType)
        {
            if (consoleentries)
            {
                // The field id is passed through as an int, with no range check here, so the
                // command sees whatever id the logic supplied.
                var newentry = new DisplayPlaceBuildingCommand(playerId, fieldId, buildingType);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }

        /// <summary>
        /// Takes no player id, unlike most Display methods; the entry can only report the color.
        /// </summary>
        public void DisplayVulcanColorChosen(FieldColor chosenColor)
        {
            if (consoleentries)
            {
                // The chosen color is the only data in this entry.
                var newentry = new DisplayVulcanColorChosenCommand(chosenColor);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }

        /// <summary>
        /// Called from the TypeSwitch case for RequestCompleteChooseColorMessage with the message's
        /// FieldColor and PlayerId. Note that the color comes before the player here, the reverse
        /// of most Request methods.
        /// </summary>
        public void RequestCompleteChooseColor(FieldColor fieldColor, Guid playerId)
        {
            // Hands the color choice to the logic; the matching DisplayCompleteChooseColor
            // callback, if the controller makes one through this, ends up below in this class.
            GameLogicController.RequestCompleteChooseColor(Game, fieldColor, playerId, this);
        }

        /// <summary>
        /// The id argument is filled from the message's Id property, not from a field named after
        /// an integer.
        /// </summary>
        public void RequestCompleteChooseInteger(int id, Guid playerId)
        {
            // Forwards the single chosen integer; the two-integer variant is
            // RequestCompleteChooseInteger2.
            GameLogicController.RequestCompleteChooseInteger(Game, id, playerId, this);
        }

        /// <summary>
        /// Same guard and empty-text test as the other Interaction methods.
        /// </summary>
        public void InteractionChoseMiracle(Guid playerId)
        {
            if (consoleentries)
            {
                // Only the player id is recorded; the miracle that is claimed later arrives with
                // its id in DisplayClaimedMiracle.
                var newentry = new InteractionChoseMiracleCommand(playerId);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
        /// <summary>
        /// Records which miracle a player claimed, identified by an int id.
        /// </summary>
        public void DisplayClaimedMiracle(Guid playerId, int miracleId)
        {
        	// The miracle id is passed through unchecked.
        	if (consoleentries)
            {
                // Both values go into the command as given.
                var newentry = new DisplayClaimedMiracleCommand(playerId, miracleId);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
        /// <summary>
        /// Records income for one player, with the amounts per resource type and the source of the
        /// income.
        /// </summary>
        public void DisplayRessourceEarned(Guid playerId, Dictionary<RessourceType, int> earnedRessources, IncomeSource source)
        {
            // Only when console entries are on is the dictionary handed to a command.
            if (consoleentries)
            {
                // The dictionary is passed as it is, not copied here, so the command works from
                // the caller's instance.
                var newentry = new DisplayRessourceEarnedCommand(playerId, earnedRessources, source);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
        /// <summary>
        /// Records a player's new city cost as a single int.
        /// </summary>
        public void DisplayChangeCityCost(Guid playerId, int newCost)
        {
            // No check on the value; a zero or negative cost reaches the command as it is.
            if (consoleentries)
            {
                // Player and cost are the only data in the entry.
                var newentry = new DisplayChangeCityCostCommand(playerId, newCost);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
        /// <summary>
        /// Records that a player gained an action object.
        /// </summary>
        public void DisplayAddPlayerAction(Guid playerId, TXMActionBase newAction)
        {
            // The action object is handed over without a null test here.
            if (consoleentries)
            {
                // The command holds the same TXMActionBase instance the logic supplied.
                var newentry = new DisplayAddPlayerActionCommand(playerId, newAction);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }

        /// <summary>
        /// Same shape as DisplayAddPlayerAction, but builds an income action command instead.
        /// </summary>
        public void DisplayAddIncomeAction(Guid playerId, TXMActionBase newAction)
        {
            // Nothing is logged here when console entries are off.
            if (consoleentries)
            {
                // Separate command type from DisplayAddPlayerActionCommand, so the two kinds of
                // added action can produce different text.
                var newentry = new DisplayAddIncomeActionCommand(playerId, newAction);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
        /// <summary>
        /// Records a trigger: the action type it listens to and the action it adds.
        /// </summary>
        public void DisplayAddActionTypeTrigger(Guid playerId, ActionType actionType, TXMActionBase newAction)
        {
            // The three arguments are only used when console entries are on.
            if (consoleentries)
            {
                // The action type and action object are passed through in the same order as the
                // parameters.
                var newentry = new DisplayAddActionTypeTriggerCommand(playerId, actionType, newAction);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
        /// <summary>
        /// Records a special ability granted to a player.
        /// </summary>
        public void DisplayAddSpecialAbility(Guid playerId, SpecialAbility newAbility)
        {
            // Same guard as the other Display methods.
            if (consoleentries)
            {
                // The ability object is handed to the command as given.
                var newentry = new DisplayAddSpecialAbilityCommand(playerId, newAbility);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
        /// <summary>
        /// Counterpart to DisplayScrollTaken; both identify the scroll by an index.
        /// </summary>
        public void DisplayScrollReturned(Guid playerId, int scrollIndex)
        {
            // The index is not range-checked here.
            if (consoleentries)
            {
                // The returned scroll's index and the player are the entry's only data.
                var newentry = new DisplayScrollReturnedCommand(playerId, scrollIndex);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }

        /// <summary>
        /// Records a scroll taken by a player, by index.
        /// </summary>
        public void DisplayScrollTaken(Guid playerId, int scrollIndex)
        {
            // Same guard as DisplayScrollReturned.
            if (consoleentries)
            {
                // Uses its own command type, so taking and returning the same index give
                // differently typed entries.
                var newentry = new DisplayScrollTakenCommand(playerId, scrollIndex);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }

        /// <summary>
        /// delay is ignored during replay. Only hideanimation is passed on to the command.
        /// </summary>
        public void InteractionPlayerTurn(Guid playerId, bool hideanimation, bool delay)
        {
            // Like the other methods, nothing at all happens here when console entries are off,
            // whatever hideanimation is.
            if (consoleentries)
            {
                // hideanimation is passed to the command, so the command can vary its entry by it.
                var newentry = new InteractionPlayerTurnCommand(playerId, hideanimation);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
        /// <summary>
        /// Records a player's new boat level as an absolute number, not an increase.
        /// </summary>
        public void DisplayBoatUpgraded(Guid playerId, int newBoatLevel)
        {
            // Same guard as the other Display methods.
            if (consoleentries)
            {
                // The level is passed on unchanged.
                var newentry = new DisplayBoatUpgradedCommand(playerId, newBoatLevel);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
        /// <summary>
        /// Records a payment as amounts per resource type.
        /// </summary>
        public void DisplayPayedRessources(Guid playerId, Dictionary<RessourceType, int> paymentDict)
        {
            // The dictionary is not inspected here; an empty one still reaches the command, and
            // only the command's text decides whether an entry appears.
            if (consoleentries)
            {
                // Same dictionary instance, not a copy.
                var newentry = new DisplayPayedRessourcesCommand(playerId, paymentDict);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
        /// <summary>
        /// The int given here is named a cost, unlike DisplayBoatUpgraded, which passes a level.
        /// </summary>
        public void DisplayShovelUpgraded(Guid playerId, int newShovelCost)
        {
            // Same guard as the other Display methods.
            if (consoleentries)
            {
                // The cost value is passed on unchanged.
                var newentry = new DisplayShovelUpgradedCommand(playerId, newShovelCost);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
        /// <summary>
        /// Records both the current and the target building type of an upgrade choice.
        /// </summary>
        public void InteractionChoseBuildingToUpgrade(Guid playerId, BuildingType fromBuilding, BuildingType toBuilding)
        {
            // Same guard as the other Interaction methods.
            if (consoleentries)
            {
                // from and to are passed in parameter order; swapping them would still compile,
                // since both are BuildingType.
                var newentry = new InteractionChoseBuildingToUpgradeCommand(playerId, fromBuilding, toBuilding);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
        /// <summary>
        /// An optional prompt described by a text key and an int value.
        /// </summary>
        public void InteractionOptional(Guid playerId, string locaString, int locaValue)
        {
            // Same guard as the other Interaction methods.
            if (consoleentries)
            {
                // The string and value are passed through as they are; this method does not check
                // the string.
                var newentry = new InteractionOptionalCommand(playerId, locaString, locaValue);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
        /// <summary>
        /// Prompt to place a priest; paired with RequestPlacePriest and DisplayPlacePriest.
        /// </summary>
        public void InteractionPlacePriestForCult(Guid playerId)
        {
            // Same guard as the other Interaction methods.
            if (consoleentries)
            {
                // Only the player id is recorded.
                var newentry = new InteractionPlacePriestForCultCommand(playerId);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
        /// <summary>
        /// Prompt to spend a priest; paired with RequestSpendPriest and DisplaySpendPriest.
        /// </summary>
        public void InteractionSpendPriestForCult(Guid playerId)
        {
            // Same guard as the other Interaction methods.
            if (consoleentries)
            {
                // Only the player id is recorded.
                var newentry = new InteractionSpendPriestForCultCommand(playerId);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
        /// <summary>
        /// The cult is given as a RessourceType together with a position index.
        /// </summary>
        public void DisplayPriestPlaced(Guid playerId, RessourceType cult, int cultIndex)
        {
            // Same guard as the other Display methods.
            if (consoleentries)
            {
                // The cult and index are passed on unchecked.
                var newentry = new DisplayPriestPlacedCommand(playerId, cult, cultIndex);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
        /// <summary>
        /// Prompt for a bridge; the placed bridge is reported by DisplayBridgePlaced.
        /// </summary>
        public void InteractionPlaceBridge(Guid playerId)
        {
            // Same guard as the other Interaction methods.
            if (consoleentries)
            {
                // Only the player id is recorded.
                var newentry = new InteractionPlaceBridgeCommand(playerId);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }

        /// <summary>
        /// A bridge is described by the two field ids it joins.
        /// </summary>
        public void DisplayBridgePlaced(Guid playerId, int fromFieldId, int toFieldId)
        {
            // Same guard as the other Display methods.
            if (consoleentries)
            {
                // The ids keep their parameter order; both are ints, so a swap would not be caught
                // by the compiler.
                var newentry = new DisplayBridgePlacedCommand(playerId, fromFieldId, toFieldId);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
        /// <summary>
        /// Records which player gains the start player token.
        /// </summary>
        public void DisplayEarnStartPlayerToken(Guid playerId)
        {
            // Same guard as the other Display methods.
            if (consoleentries)
            {
                // The player id is the only data.
                var newentry = new DisplayEarnStartPlayerTokenCommand(playerId);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }

        /// <summary>
        /// endOfRound separates a terraform prompt at the end of a round from one during normal
        /// play.
        /// </summary>
        public void InteractionChooseTerraformField(Guid playerId, bool endOfRound)
        {
            // Same guard as the other Interaction methods.
            if (consoleentries)
            {
                // The flag is passed to the command along with the player.
                var newentry = new InteractionChooseTerraformFieldCommand(playerId, endOfRound);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
        /// <summary>
        /// Takes no player id; the entry names only the field and its new color.
        /// </summary>
        public void DisplayTerraformField(int fieldId, FieldColor newColor)
        {
            // Same guard as the other Display methods.
            if (consoleentries)
            {
                // Field id and color are passed on unchanged.
                var newentry = new DisplayTerraformFieldCommand(fieldId, newColor);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
        /// <summary>
        /// Carries the field, the number of free shovels and the end-of-round flag.
        /// </summary>
        public void InteractionChooseTerraformColor(Guid playerId, int fieldid, int freeshovels, bool endOfRound)
        {
            // Same guard as the other Interaction methods.
            if (consoleentries)
            {
                // All four values are passed in parameter order; freeshovels is not checked here,
                // so zero or a negative number goes to the command as it is.
                var newentry = new InteractionChooseTerraformColorCommand(playerId, fieldid, freeshovels, endOfRound);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
        /// <summary>
        /// Reached from RequestCompleteChooseBooleanMessage; the answer comes before the player, as
        /// in the other CompleteChoose methods.
        /// </summary>
        public void RequestCompleteChooseBoolean(bool boolean, Guid playerId)
        {
            // Forwards the answer together with the current Game and this as the callback target.
            GameLogicController.RequestCompleteChooseBoolean(Game, boolean, playerId, this);
        }
        /// <summary>
        /// Reached from RequestCompleteChooseRessourceMessage with the message's ChosenRessource.
        /// </summary>
        public void RequestCompleteChooseRessource(RessourceType chosenRessource, Guid playerId)
        {
            // Forwards the chosen resource to the logic.
            GameLogicController.RequestCompleteChooseRessource(Game, chosenRessource, playerId, this);
        }

        /// <summary>
        /// Both integers are taken from the message in order, ChosenInteger1 then ChosenInteger2.
        /// </summary>
        public void RequestCompleteChooseInteger2(int chosenInteger1, int chosenInteger2, Guid playerId)
        {
            // Order is kept all the way through; exchanging the two ints would compile and
            // silently change the meaning.
            GameLogicController.RequestCompleteChooseInteger2(Game, chosenInteger1, chosenInteger2, playerId, this);
        }
        /// <summary>
        /// Takes only the player; which field is terraformed is settled by the later choose-field
        /// and choose-color steps.
        /// </summary>
        public void RequestTerraform(Guid playerId)
        {
            // Forwards to the logic with the current Game.
            GameLogicController.RequestTerraform(Game, playerId, this);
        }
        /// <summary>
        /// Reached from RequestPassMessage.
        /// </summary>
        public void RequestPass(Guid playerId)
        {
            // Forwards the pass to the logic with this as callback target.
            GameLogicController.RequestPass(Game, playerId, this);
        }

        /// <summary>
        /// Records score earned from one resource type as an already computed amount.
        /// </summary>
        public void DisplayEarnScorePerRessource(Guid playerId, RessourceType ressourceType, int earnedscore)
        {
            // Same guard as the other Display methods.
            if (consoleentries)
            {
                // The score is passed as given; nothing is calculated here.
                var newentry = new DisplayEarnScorePerRessourceCommand(playerId, ressourceType, earnedscore);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
        /// <summary>
        /// Removes triggers for one action type; the actions to remove arrive as a list.
        /// </summary>
        public void DisplayRemoveActionTypeTrigger(Guid playerId, ActionType actionType, List<TXMActionBase> actionstoremove)
        {
            // Same guard as the other Display methods.
            if (consoleentries)
            {
                // The list instance is passed on without a copy.
                var newentry = new DisplayRemoveActionTypeTriggerCommand(playerId, actionType, actionstoremove);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
        /// <summary>
        /// Carries a multiplier, a source resource and the resulting resource amounts.
        /// </summary>
        public void DisplayEarnRessourcePerRessource(Guid playerId, int multiplicator, RessourceType fromRessource, Dictionary<RessourceType, int> ressourceDict)
        {
            // Same guard as the other Display methods.
            if (consoleentries)
            {
                // The multiplier and dictionary are passed through without being applied here, so
                // any arithmetic they imply is left to the command.
                var newentry = new DisplayEarnRessourcePerRessourceCommand(playerId, multiplicator, fromRessource, ressourceDict);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
        /// <summary>
        /// Left empty: draws, victory and individual scores produce no console entry during replay.
        /// </summary>
        public void DisplayDraw(List<Guid> scoreorder)
        {
        }

        /// <summary>
        /// Static and private, and nothing in this class calls it.
        /// </summary>
        static void DisplayScore(Guid playerid)
        {
        }

        /// <summary>
        /// Takes the final order of players, but the body does nothing with it.
        /// </summary>
        public void DisplayVictory(List<Guid> scoreorder)
        {
        }

        /// <summary>
        /// Reached from RequestUpgradeBuildingMessage with the message's BuildingType.
        /// </summary>
        public void RequestUpgradeBuilding(Guid playerId, BuildingType buildingType)
        {
            // Here the player comes before the building type, the reverse of the CompleteChoose
            // methods.
            GameLogicController.RequestUpgradeBuilding(Game, playerId, buildingType, this);
        }

        /// <summary>
        /// Records a score gain together with its source.
        /// </summary>
        public void DisplayEarnScore(Guid playerId, int amount, IncomeSource source)
        {
            // Same guard as the other Display methods.
            if (consoleentries)
            {
                // The amount is passed as given; a zero amount still reaches the command, whose
                // text decides whether it is logged.
                var newentry = new DisplayEarnScoreCommand(playerId, amount, source);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }

        /// <summary>
        /// requiredAmout and scoreperamount describe the rate; gainedscore is the result the logic
        /// already worked out.
        /// </summary>
        public void DisplayScoreForRessource(Guid playerId, RessourceType ressourceType, int requiredAmout, int scoreperamount, int gainedscore)
        {
            // Same guard as the other Display methods.
            if (consoleentries)
            {
                // All five values are passed in parameter order; nothing is recomputed here.
                var newentry = new DisplayScoreForRessourceCommand(playerId, ressourceType, requiredAmout, scoreperamount, gainedscore);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
        
        /// <summary>
        /// Records a new teleport range as a single int.
        /// </summary>
        public void DisplayNewTeleportRange(Guid playerId, int teleportRange)
        {
            // Same guard as the other Display methods.
            if (consoleentries)
            {
                // The range is passed on unchanged.
                var newentry = new DisplayNewTeleportRangeCommand(playerId, teleportRange);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
        
        /// <summary>
        /// Records a teleport cost as amounts per resource type.
        /// </summary>
        public void DisplayNewTeleportCost(Guid playerId, Dictionary<RessourceType, int> teleportCost)
        {
            // Same guard as the other Display methods.
            if (consoleentries)
            {
                // The cost dictionary instance goes to the command as it is.
                var newentry = new DisplayNewTeleportCostCommand(playerId, teleportCost);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }


        }

        /// <summary>
        /// Reached from RequestPowerActionMessage with its ActionIndex.
        /// </summary>
        public void RequestPowerAction(Guid playerId, int actionIndex)
        {
            // The index is forwarded without a range check here.
            GameLogicController.RequestPowerAction(Game, playerId, actionIndex, this);
        }
        /// <summary>
        /// Prompt to choose a cult, with the number of steps to gain.
        /// </summary>
        public void InteractionEarnChosenCult(Guid playerId, int amount)
        {
            // Same guard as the other Interaction methods.
            if (consoleentries)
            {
                // The amount is passed on unchanged.
                var newentry = new InteractionEarnChosenCultCommand(playerId, amount);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
            
        }
        /// <summary>
        /// priority is accepted to fit the callers but is not passed to GameLogicController.
        /// </summary>
        public void RequestSpecialAction(Guid playerId, int actionIndex, bool priority)
        {
            // Player and index are all that reach the logic.
            GameLogicController.RequestSpecialAction(Game, playerId, actionIndex, this);
        }
        /// <summary>
        /// Reached from RequestUpgradeShovelMessage.
        /// </summary>
        public void RequestUpgradeShovel(Guid playerId)
        {
            // Forwards to the logic with the current Game.
            GameLogicController.RequestUpgradeShovel(Game, playerId, this);
        }
        /// <summary>
        /// Reached from RequestUpgradeShipMessage.
        /// </summary>
        public void RequestUpgradeShip(Guid playerId)
        {
            // Forwards to the logic with the current Game.
            GameLogicController.RequestUpgradeShip(Game, playerId, this);
        }
        /// <summary>
        /// Reached from RequestPlacePriestMessage.
        /// </summary>
        public void RequestPlacePriest(Guid playerId)
        {
            // Forwards to the logic with the current Game.
            GameLogicController.RequestPlacePriest(Game, playerId, this);
        }
        /// <summary>
        /// Reached from RequestSpendPriestMessage.
        /// </summary>
        public void RequestSpendPriest(Guid playerId)
        {
            // Forwards to the logic with the current Game.
            GameLogicController.RequestSpendPriest(Game, playerId, this);
        }

        /// <summary>
        /// Logged counterpart of a placed priest, without the cult details that DisplayPriestPlaced
        /// carries.
        /// </summary>
        public void DisplayPlacePriest(Guid playerId)
        {
            // Same guard as the other Display methods.
            if (consoleentries)
            {
                // Only the player id is recorded.
                var newentry = new DisplayPlacePriestCommand(playerId);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
        /// <summary>
        /// Logged counterpart of a spent priest.
        /// </summary>
        public void DisplaySpendPriest(Guid playerId)
        {
            // Same guard as the other Display methods.
            if (consoleentries)
            {
                // Only the player id is recorded.
                var newentry = new DisplaySpendPriestCommand(playerId);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }

        /// <summary>
        /// For the DisplayComplete* and other priority-taking methods, priority only fills the
        /// parameter list; the command is built without it.
        /// </summary>
        public void DisplayCompleteChooseColor(FieldColor fieldColor, Guid playerId, bool priority = false)
        {
            // Same guard as the other Display methods.
            if (consoleentries)
            {
                // Color and player keep the order of the request method.
                var newentry = new DisplayCompleteChooseColorCommand(fieldColor, playerId);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }

        /// <summary>
        /// Confirms an integer choice, with the same id as in RequestCompleteChooseInteger.
        /// </summary>
        public void DisplayCompleteChooseInteger(int id, Guid playerId, bool priority = false)
        {
            // Same guard as the other Display methods.
            if (consoleentries)
            {
                // Id and player are passed in that order.
                var newentry = new DisplayCompleteChooseIntegerCommand(id, playerId);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
        /// <summary>
        /// Confirms a yes or no answer.
        /// </summary>
        public void DisplayCompleteChooseBoolean(bool boolean, Guid playerId, bool priority = false)
        {
            // Same guard as the other Display methods.
            if (consoleentries)
            {
                // The command receives the answer and the player.
                var newentry = new DisplayCompleteChooseBooleanCommand(boolean, playerId); 
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
        /// <summary>
        /// Confirms a chosen resource.
        /// </summary>
        public void DisplayCompleteChooseRessource(RessourceType chosenRessource, Guid playerId, bool priority = false)
        {
            // Same guard as the other Display methods.
            if (consoleentries)
            {
                // Resource and player are passed in that order.
                var newentry = new DisplayCompleteChooseRessourceCommand(chosenRessource, playerId);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
        /// <summary>
        /// Confirms a choice of two integers.
        /// </summary>
        public void DisplayCompleteChooseInteger2(int chosenInteger1, int chosenInteger2, Guid playerId, bool priority = false)
        {
            // Same guard as the other Display methods.
            if (consoleentries)
            {
                // Both ints keep their order.
                var newentry = new DisplayCompleteChooseInteger2Command(chosenInteger1, chosenInteger2, playerId);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry); }
        }
        /// <summary>
        /// Confirms a terraform action for a player.
        /// </summary>
        public void DisplayTerraform(Guid playerId, bool priority = false)
        {
            // Same guard as the other Display methods.
            if (consoleentries)
            {
                // Only the player id is recorded.
                var newentry = new DisplayTerraformCommand(playerId);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
        /// <summary>
        /// Confirms that a player passed.
        /// </summary>
        public void DisplayPass(Guid playerId, bool priority = false)
        {
            // Same guard as the other Display methods.
            if (consoleentries)
            {
                // Only the player id is recorded.
                var newentry = new DisplayPassCommand(playerId);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }

        /// <summary>
        /// Confirms an upgrade, with the building type involved.
        /// </summary>
        public void DisplayUpgradeBuilding(Guid playerId, BuildingType buildingType, bool priority = false)
        {
            // Same guard as the other Display methods.
            if (consoleentries)
            {
                // Player and building type are passed on.
                var newentry = new DisplayUpgradeBuildingCommand(playerId, buildingType);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }

        }

        /// <summary>
        /// Confirms a power action by its index.
        /// </summary>
        public void DisplayPowerAction(Guid playerId, int actionIndex, bool priority = false)
        {
            // Same guard as the other Display methods.
            if (consoleentries)
            {
                // The index goes to the command without a range check.
                var newentry = new DisplayPowerActionCommand(playerId, actionIndex);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }

        /// <summary>
        /// Confirms a special action by its index.
        /// </summary>
        public void DisplaySpecialAction(Guid playerId, int actionIndex, bool priority = false)
        {
            // Same guard as the other Display methods.
            if (consoleentries)
            {
                // The index goes to the command without a range check.
                var newentry = new DisplaySpecialActionCommand(playerId, actionIndex);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry); }

        }
        /// <summary>
        /// Confirms a shovel upgrade; the new cost comes separately in DisplayShovelUpgraded.
        /// </summary>
        public void DisplayUpgradeShovel(Guid playerId, bool priority = false)
        {
            // Same guard as the other Display methods.
            if (consoleentries)
            {
                // Only the player id is recorded.
                var newentry = new DisplayUpgradeShovelCommand(playerId);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
        /// <summary>
        /// Confirms a ship upgrade; the new level comes separately in DisplayBoatUpgraded.
        /// </summary>
        public void DisplayUpgradeShip(Guid playerId, bool priority = false)
        {
            // Same guard as the other Display methods.
            if (consoleentries)
            {
                // Only the player id is recorded.
                var newentry = new DisplayUpgradeShipCommand(playerId);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
        /// <summary>
        /// Prompt for a placement from a special ability.
        /// </summary>
        public void InteractionChooseNewPlacementSpecialAbility(Guid playerId)
        {
            // Same guard as the other Interaction methods.
            if (consoleentries)
            {
                // Only the player id is recorded.
                var newentry = new InteractionChooseNewPlacementSpecialAbilityCommand(playerId);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }

        /// <summary>
        /// Records a build from a special ability, with the color involved.
        /// </summary>
        public void DisplayNewBuildSpecialAbility(Guid playerId, FieldColor newColor)
        {
            // Same guard as the other Display methods.
            if (consoleentries)
            {
                // Player and color are passed on.
                var newentry = new DisplayNewBuildSpecialAbilityCommand(playerId, newColor);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
        /// <summary>
        /// Prompt to choose a new home color; the result is reported by DisplayHomeColorChanged.
        /// </summary>
        public void InteractionChooseNewHomeColor(Guid playerId)
        {
            // Same guard as the other Interaction methods.
            if (consoleentries)
            {
                // Only the player id is recorded.
                var newentry = new InteractionChooseNewHomeColorCommand(playerId);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
        /// <summary>
        /// Records a player's new home color.
        /// </summary>
        public void DisplayHomeColorChanged(Guid playerId, FieldColor newColor)
        {
            // Same guard as the other Display methods.
            if (consoleentries)
            {
                // Player and color are passed on.
                var newentry = new DisplayHomeColorChangedCommand(playerId, newColor);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }

        /// <summary>
        /// Prompt to choose a city bonus; the choice is reported by DisplayCityBonusSelected.
        /// </summary>
        public void InteractionChoseCityBonus(Guid playerId)
        {
            // Same guard as the other Interaction methods.
            if (consoleentries)
            {
                // Only the player id is recorded.
                var newentry = new InteractionChoseCityBonusCommand(playerId);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry); }
        }
        /// <summary>
        /// Records a double action for a player.
        /// </summary>
        public void DisplayDoubleAction(Guid playerId)
        {
            // Same guard as the other Display methods.
            if (consoleentries)
            {
                // Only the player id is recorded.
                var newentry = new DisplayDoubleActionCommand(playerId);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
        /// <summary>
        /// Records new mana tokens by count.
        /// </summary>
        public void DisplayEarnNewManaToken(Guid playerId, int amount)
        {
            // Same guard as the other Display methods.
            if (consoleentries)
            {
                // The amount is passed on unchanged.
                var newentry = new DisplayEarnNewManaTokenCommand(playerId, amount);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }

        }

        /// <summary>
        /// Faction comes before player, matching the message's FactionType and PlayerId.
        /// </summary>
        public void RequestCompleteChooseFaction(FactionType factionType, Guid playerId)
        {
            // Forwards the faction choice with the current Game.
            GameLogicController.RequestCompleteChooseFaction(Game, factionType, playerId, this);

        }

        /// <summary>
        /// Records a selected faction with the player first.
        /// </summary>
        public void DisplayFactionSelected(Guid playerId, FactionType factionType)
        {
            // Same guard as the other Display methods.
            if (consoleentries)
            {
                // Player and faction are passed on.
                var newentry = new DisplayFactionSelectedCommand(playerId, factionType);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
        /// <summary>
        /// Prompt for a teleport.
        /// </summary>
        public void InteractionTeleport(Guid playerId)
        {
            // Same guard as the other Interaction methods.
            if (consoleentries)
            {
                // Only the player id is recorded.
                var newentry = new InteractionTeleportCommand(playerId);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
        /// <summary>
        /// priority is accepted to fit the callers but is not passed to GameLogicController.
        /// </summary>
        public void RequestExchangeAction(Guid playerId, int actionIndex, bool priority)
        {
            // Player and index are all that reach the logic.
            GameLogicController.RequestExchangeAction(Game, playerId, actionIndex, this);
        }
        /// <summary>
        /// Reached from RequestFactionActionMessage; unlike the exchange and special cases, it
        /// takes no priority argument.
        /// </summary>
        public void RequestFactionAction(Guid playerId, int actionIndex)
        {
            // Forwards with the current Game; DisplayFactionAction is empty, so the action itself
            // is not logged.
            GameLogicController.RequestFactionAction(Game, playerId, actionIndex, this);
        }
        /// <summary>
        /// Only sets Verbose; this class never reads the flag itself.
        /// </summary>
        public void ToggleVerboseMode(bool active)
        {
            // Verbose is a public auto-property, so it can also be set directly without this
            // method.
            Verbose = active;
        }
        
        /// <summary>
        /// Faction before player, like RequestCompleteChooseFaction.
        /// </summary>
        public void DisplayCompleteChooseFaction(FactionType factionType, Guid playerId)
        {
            // Same guard as the other Display methods.
            if (consoleentries)
            {
                // Faction and player are passed on.
                var newentry = new DisplayCompleteChooseFactionCommand(factionType, playerId);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
        /// <summary>
        /// Confirms an exchange action by its index.
        /// </summary>
        public void DisplayExchangeAction(Guid playerId, int actionIndex)
        {
            // Same guard as the other Display methods.
            if (consoleentries)
            {
                // The index goes to the command without a range check.
                var newentry = new DisplayExchangeActionCommand(playerId, actionIndex);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
        /// <summary>
        /// Left empty: faction actions produce no console entry, unlike exchange and special
        /// actions.
        /// </summary>
        public void DisplayFactionAction(Guid playerId, int actionIndex)
        {
            
        }
        /// <summary>
        /// Records which city bonus was chosen, as an int.
        /// </summary>
        public void DisplayCityBonusSelected(Guid playerId, int selectedCityBonus)
        {
            // Same guard as the other Display methods.
            if (consoleentries)
            {
                // The bonus index is passed on unchanged.
                var newentry = new DisplayCityBonusSelectedCommand(playerId, selectedCityBonus);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }

        /// <summary>
        /// Records score spent as a cost.
        /// </summary>
        public void DisplayPayedScore(Guid playerId, int scoreCost)
        {
            // Same guard as the other Display methods.
            if (consoleentries)
            {
                // Player and cost are passed on.
                var newentry = new DisplayPayedScoreCommand(playerId, scoreCost);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }

        /// <summary>
        /// Prompt to choose a faction.
        /// </summary>
        public void InteractionChooseFaction(Guid playerId)
        {
            // Same guard as the other Interaction methods.
            if (consoleentries)
            {
                // Only the player id is recorded.
                var newentry = new InteractionChooseFactionCommand(playerId);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }

        /// <summary>
        /// Records a faction chosen by a player, in a separate command type from
        /// DisplayFactionSelected.
        /// </summary>
        public void DisplayPlayerChoseFaction(Guid playerId, FactionType factionType)
        {
            // Same guard as the other Display methods.
            if (consoleentries)
            {
                // Player and faction are passed on.
                var newentry = new DisplayPlayerChoseFactionCommand(playerId, factionType);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }

        }

        /// <summary>
        /// Defaults to false until ToggleVerboseMode or another setter changes it.
        /// </summary>
        public bool Verbose { get; set; }
        /// <summary>
        /// Takes an active player id, with the same pattern as the other Interaction methods.
        /// </summary>
        public void InteractionMermaidCityConnectionAction(Guid activeplayerId)
        {
            // Same guard as the other Interaction methods.
            if (consoleentries)
            {
                // Only the active player id is recorded.
                var newentry = new InteractionMermaidCityConnectionActionCommand(activeplayerId);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }

        /// <summary>
        /// Prompt to pay with a chosen cult.
        /// </summary>
        public void InteractionPayChosenCult(Guid playerId)
        {
            // Same guard as the other Interaction methods.
            if (consoleentries)
            {
                // Only the player id is recorded.
                var newentry = new InteractionPayChosenCultCommand(playerId);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }

        /// <summary>
        /// Prompt for a house placement.
        /// </summary>
        public void InteractionRiverwalkerPlaceHouse(Guid playerId)
        {
            // Same guard as the other Interaction methods.
            if (consoleentries)
            {
                // Only the player id is recorded.
                var newentry = new InteractionRiverwalkerPlaceHouseCommand(playerId);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
        /// <summary>
        /// Marks the end of an action for the active player.
        /// </summary>
        public void DisplayActionEnded(Guid activeplayerId)
        {
            // Same guard as the other Display methods.
            if (consoleentries)
            {
                // Only the active player id is recorded.
                var newentry = new DisplayActionEndedCommand(activeplayerId);
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
        /// <summary>
        /// Reached from RequestSetPowerPreferencesMessage; the eight values map in order from
        /// Maxpower, Acolytes, Cultists, ManualPower, BlockAir, BlockFire, BlockEarth and
        /// BlockWater.
        /// </summary>
        public void RequestSetPowerPreferences(Guid playerId, int maxpower, bool acolytes, bool cultists, bool manualpower, bool blockair, bool blockfire, bool blockearth, bool blockwater)
        {
            // Seven of the arguments are bools, so a change in their order would compile and
            // silently swap preferences; keep this list aligned with the controller's parameters.
            GameLogicController.RequestSetPowerPreferences(Game, playerId, maxpower, acolytes, cultists, manualpower, blockair, blockfire, blockearth, blockwater, this);
        }

        /// <summary>
        /// Left empty: changes to power preferences are passed to the logic but not logged.
        /// </summary>
        public void DisplaySetPowerPreferences(Guid playerId, int maxpower, bool acolytes, bool cultists, bool manualpower, bool blockair, bool blockfire, bool blockearth, bool blockwater)
        {
        }

        /// <summary>
        /// Takes no player, so the entry depends only on the command itself and not on who is
        /// acting.
        /// </summary>
        public void DisplayNewRound()
        {
            // Same guard as the other Display methods.
            if (consoleentries)
            {
                // Built without arguments.
                var newentry = new DisplayNewRoundCommand();
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }

        /// <summary>
        /// Reached from NotifyEndTurnMessage, not from a Request message.
        /// </summary>
        public void RequestEndTurn(Guid playerId)
        {
            // Forwards the end of turn with the current Game.
            GameLogicController.RequestEndTurn(Game, playerId, this);
        }

        /// <summary>
        /// Entry point for each replayed message; the actual routing is done by the TypeSwitch
        /// built in the constructor.
        /// </summary>
        public override void HandleMessage(object concreteStreamMessage)
        {
            // The message is passed as an untyped object, and the switch looks at its runtime type
            // to choose a case.
            typeSwitch.Switch(concreteStreamMessage);
        }

        /// <summary>
        /// The only Display method here that reads Game as well as the arguments.
        /// </summary>
        public void DisplayAITakeover(Guid playerId)
        {
            // Game is read only inside this block, so with console entries off this method does
            // not touch Game.
            if (consoleentries)
            {
                // Unlike the other entries, this one also carries the game id, so Game must
                // already be set when the takeover is displayed.
                var newentry = new DisplayAiTakeOverCommand(playerId, Game.Id);
                // Same empty-text test as the other entries.
                if (newentry.MessageAsString() != string.Empty)
                    MessageManager._.consoleMessages.Add(newentry);
            }
        }
    }
}
