using garvoVo.BaseLogic.BaseController;
using garvoVo.Logic.TXM.Controller.FactionCreators;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Map;
using System;
using System.Collections.Generic;
using System.Linq;

namespace garvoVo.Logic.TXM.Controller
{
    /// <summary>
    /// Static rules engine. Every Execute* method either finishes its action and calls
    /// DoFollowupAction to continue the queue, or stores the action in
    /// RoundDescription.ActionToComplete and asks a player, after which CompleteAction resumes it.
    /// Leaving out the DoFollowupAction call in a non-interactive branch stops the game.
    /// </summary>
    public static class ActionController
    {
        /// <summary>
        /// Advances the action chain: queues the action's follow-ups and the player's triggers at
        /// the front, then runs the head of EnqueuedActions. When the queue is empty it ends the
        /// turn or reports it as ended.
        /// </summary>
        public static void DoFollowupAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            // Once the game has ended, no queued work may run or change state.
            if (game.MetaGameInfos.GameEnded)
            {
                // Returning here also leaves EnqueuedActions as it is, so nothing is dequeued or
                // run.
                return;
            }
            // Follow-ups are inserted one at a time at index 0, so with several follow-ups the
            // last one in the list runs first.
            if (action.FollowUpActions != null && action.FollowUpActions.Count > 0)
            {
                // A null or empty FollowUpActions list skips this block, so actions without
                // follow-ups go straight to the trigger lookup below.
                for (int i = 0; i < action.FollowUpActions.Count; i++)
                {
                    // The follow-up objects themselves are queued, not copies, so the instances
                    // held in FollowUpActions are the ones that later run.
                    TXMActionBase followUpAction = action.FollowUpActions[i];
                    // A free follow-up terraform is only legal for Halflings; for any other
                    // faction it is treated as a broken action definition and throws.
                    if (followUpAction.Type == ActionType.Terraform)
                    {
                        if (activeplayer.Faction != FactionType.Halflings)
                        {
                            throw new Exception("Non-halfling getting free follow up terraform?");
                        }
                        else
                        {
                            // If no open field is in range, the free terraform is only kept when a
                            // house could still be built. Without this check the player would be
                            // prompted for a terraform that cannot be completed.
                            if (!Model.Controllers.MapController.AnyOpenFieldsInRange(game, activeplayer, true))
                            {
                                // The stored build action is only read here for its preconditions.
                                // It is cast, not copied, and nothing on it is changed.
                                PlaceHouseAction buildHouseAction = (PlaceHouseAction)activeplayer.BuildHouseAction;
                                // Starts as true, so a build action with no preconditions counts
                                // as buildable and keeps the free terraform.
                                bool buildhouse = true;
                                // Evaluates each precondition of the build-house action and stops
                                // at the first one that fails.
                                for (int j = 0; j < buildHouseAction.Preconditions.Count; j++)
                                {
                                    if (!PreconditionController.EvaluatePrecondition(buildHouseAction.Preconditions[j], game, activeplayer, true))
                                    {
                                        // One failing precondition is enough to drop the free
                                        // terraform, and the break skips evaluating the rest.
                                        buildhouse = false;
                                        break;
                                    }
                                }
                                // When buildhouse is false, the free terraform is dropped without
                                // any message and the loop moves on to the next follow-up.
                                if (buildhouse)
                                {
                                    // Terraform follow-ups go to index 0 even when a
                                    // ChoseCityBonus sits at the head. Unlike other follow-ups,
                                    // they can therefore run ahead of a pending city-bonus choice.
                                    game.RoundDescription.EnqueuedActions.Insert(0, followUpAction);
                                }
                            }
                            else
                            {
                                // With an open field in range, the free terraform is kept without
                                // evaluating the build-house preconditions at all.
                                game.RoundDescription.EnqueuedActions.Insert(0, followUpAction);
                            }
                        }
                        // Terraform follow-ups skip the city-bonus placement logic below.
                        continue;
                    }
                    else
                    {
                        // A pending city-bonus choice keeps the head of the queue. Other
                        // follow-ups go in just behind it, so the bonus is chosen before they
                        // resolve.
                        if (game.RoundDescription.EnqueuedActions.Count > 0 && game.RoundDescription.EnqueuedActions[0].Type == ActionType.ChoseCityBonus)
                        {
                            // Example: queue [ChoseCityBonus, X] with follow-ups [A, B] becomes
                            // [ChoseCityBonus, A, X] and then [ChoseCityBonus, B, A, X], so the
                            // reversed order still holds behind the bonus.
                            game.RoundDescription.EnqueuedActions.Insert(1, followUpAction);
                        }
                        else
                        {
                            // With an empty queue the Count test above is false and the insert
                            // goes to index 0, so there is never an insert at index 1 into an
                            // empty list.
                            game.RoundDescription.EnqueuedActions.Insert(0, followUpAction);
                        }
                    }
                }
            }
            // FollowUpTriggerType lets an action fire the triggers of another type. For example, a
            // teleporting terraform fires Teleport triggers. None means the action's own type is
            // used.
            ActionType followUpType = action.FollowUpTriggerType;
            if (followUpType == ActionType.None)
            {
                followUpType = action.Type;
            }
            // A type with no entry in ActionTypeTriggers queues nothing. Registered triggers stay
            // in the dictionary after firing, so they fire again on every later action of that
            // type until ExecuteCleanupRoundAction removes the ones marked RoundAction.
            if (activeplayer.ActionTypeTriggers.ContainsKey(followUpType))
            {
                // Triggers are inserted at index 0 in list order, so the last registered trigger
                // runs first, before any follow-ups queued above.
                for (int j = 0; j < activeplayer.ActionTypeTriggers[followUpType].Count; j++)
                {
                    // As with follow-ups, the trigger objects are queued by reference, so one
                    // registered instance is what runs each time its type resolves.
                    TXMActionBase triggeraction = activeplayer.ActionTypeTriggers[followUpType][j];
                    game.RoundDescription.EnqueuedActions.Insert(0, triggeraction);
                }
            }
            // The queue holds both the work just inserted and anything left from earlier steps,
            // including actions that were queued before a prompt paused the chain.
            if (game.RoundDescription.EnqueuedActions.Count > 0)
            {
                // Dequeue before executing: the executed action may enqueue more at index 0, and
                // that new work must run next.
                TXMActionBase nextaction = game.RoundDescription.EnqueuedActions.First();
                // First() and RemoveAt(0) both address the head, so the action taken is exactly
                // the one removed.
                game.RoundDescription.EnqueuedActions.RemoveAt(0);
                // For actions that need no input, CheckAndExecuteAction leads back into this
                // method, so a long queue is worked through as nested calls rather than
                // iterations.
                CheckAndExecuteAction(nextaction, game, activeplayer, messageManager);
            }
            else
            {
                // In the End phase an empty queue does nothing at all: the action is neither ended
                // nor reported.
                if (game.GamePhase != GamePhases.End)
                {
                    // AI players and simulated copies end their action automatically unless
                    // DontEnd is set. Outside the Action phase the action always ends
                    // automatically.
                    if ((!game.RoundDescription.DontEnd && (activeplayer.IsAI || game.Copy)) || game.GamePhase != GamePhases.Action)
                    {
                        GameLogicController.EndAction(game, activeplayer.Id, messageManager);
                    }
                    else
                    {
                        // Human players must confirm the end of their action. With DontEnd set,
                        // the round description is cleared instead and the turn stays open.
                        if (!game.RoundDescription.DontEnd)
                        {
                            // Nothing is queued or run after this message, and the turn stays with
                            // activeplayer.
                            messageManager.DisplayActionEnded(activeplayer.Id);
                        }
                        else
                        {
                            game.RoundDescription.Clear();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Entry point for running an action: check preconditions, charge costs and score, then
        /// dispatch on the type.
        /// </summary>
        public static void CheckAndExecuteAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            // An action whose preconditions fail is skipped rather than rejected, and the chain
            // continues with its follow-ups. This lets queued optional effects silently drop out.
            if (action.Preconditions != null && action.Preconditions.Count > 0)
            {
                if (!PreconditionController.CheckAllPreconditions(action, game, activeplayer))
                {
                    DoFollowupAction(action, game, activeplayer, messageManager);
                    return;
                }
            }
            // Payment is taken before dispatch, so an action that then asks the player for input
            // has already been paid for.
            if (action.PaymentDict != null && action.PaymentDict.Count > 0)
            {
                // Runs before ScoreCost and before the type switch. If ExecutePayment throws,
                // neither the score cost nor the action body is applied.
                ExecutePayment(action.PaymentDict, game, activeplayer, messageManager);
            }
            if (action.ScoreCost > 0)
            {
                // ScoreCost is taken without a floor check here. Actions that need a minimum score
                // guard it through a precondition, such as MinScorePrecondition.
                activeplayer.Score -= action.ScoreCost;
                messageManager.DisplayPayedScore(activeplayer.Id, action.ScoreCost);
            }
            // A type that waits for a reply also needs a case in CompleteAction to be resumed.
            // PlayerTurn is the one prompting type here that stores no ActionToComplete and has no
            // case there.
            switch (action.Type)
            {
                case ActionType.AddPlacementSpecialAbility:
                    ExecuteAddPlacementSpecialAbilityAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.ChangeColor:
                    ExecuteChangeColorAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.ChoseCityBonus:
                    ExecuteChoseCityBonusAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.DoubleAction:
                    ExecuteDoubleActionAction(action, game, activeplayer, messageManager);
                    break;
                // Adds new tokens straight into bowl 1, unlike EarnRessource with ManaPool1, which
                // moves existing tokens up through the bowls.
                case ActionType.EarnNewManaToken:
                    ExecuteEarnNewManaTokenAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.EarnRessourcePerOpponent:
                    ExecuteEarnRessourcePerOpponentAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.MiracleTradehouseSpecial:
                    ExecuteMiracleTradehouseSpecialAction(action, game, activeplayer, messageManager);
                    break;
                // Queued for some builders after neighbour power offers. It may re-queue itself
                // behind a neighbour prompt that is still pending.
                case ActionType.Syphon:
                    ExecuteSyphonAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.Teleport:
                    ExecuteTeleportAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.SetVulcanColor:
                    ExecuteSetVulcanColorAction(action, game, activeplayer, messageManager);
                    break;
                // Switches who acts, and the rest of the chain then runs with the new player
                // passed as activeplayer.
                case ActionType.ChangeActivePlayer:
                    ExecuteChangeActivePlayerAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.PlaceHouseFreely:
                    ExecutePlaceHouseFreelyAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.ExchangeRoundScroll:
                    ExecuteExchangeRoundScrollAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.AddCoinToUnusedScrolls:
                    ExecuteAddCoinToUnusedScrollsAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.ChoseMiracle:
                    ExecuteChoseMiracleAction(action, game, activeplayer, messageManager);
                    break;
                // The general gain path. Priest caps, cult steps with their power bonuses, and
                // bowl cycling for ManaPool1 are all handled there.
                case ActionType.EarnRessource:
                    ExecuteEarnRessourceAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.ChangeCityCost:
                    ExecuteChangeCityCostAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.AddPlayerAction:
                    ExecuteAddPlayerActionAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.AddIncomeAction:
                    ExecuteAddIncomeActionAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.AddActionTypeTriggerAction:
                    ExecuteAddActionTypeTriggerAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.AddSpecialAbility:
                    ExecuteAddSpecialAbilityAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.UpgradeBoat:
                    ExecuteUpgradeBoatAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.UpgradeShovel:
                    ExecuteUpgradeShovelAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.UpgradeBuilding:
                    ExecuteUpgradeBuildingAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.EarnNeighboringMana:
                    ExecuteEarnNeighboringManaAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.Optional:
                    ExecuteOptionalAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.SpendPriestForCult:
                    ExecuteSpendPriestForCultAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.PlacePriestForCult:
                    ExecutePlacePriestForCultAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.PlaceBridge:
                    ExecutePlaceBridgeAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.Pass:
                    ExecutePassAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.Terraform:
                    ExecuteTerraformAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.TerraformToColor:
                    ExecuteTerraformToColorAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.PlaceHouse:
                    ExecutePlaceHouseAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.EarnScorePerRessource:
                    ExecuteEarnScorePerRessourceAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.CleanupRoundAction:
                    ExecuteCleanupRoundAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.EarnRessourcePerRessource:
                    ExecuteEarnRessourcePerRessourceAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.EarnScore:
                    ExecuteEarnScoreAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.EarnScorePerShovel:
                    ExecuteEarnScorePerShovelAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.EarnManaPerShovel:
                    ExecuteEarnManaPerShovelAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.ScoreForRessource:
                    ExecuteScoreForRessourceAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.IncreaseTeleportRange:
                    ExecuteIncreaseTeleportRangeAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.ChangeTeleportCost:
                    ExecuteChangeTeleportCostAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.EarnChosenCult:
                    ExecuteEarnChosenCultAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.ChoseFaction:
                    ExecuteChoseFactionAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.AddShipBonus:
                    ExecuteAddShipBonusAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.EarnCoinPerPlacedPriest:
                    ExecuteEarnCoinPerPlacedPriestAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.EarnScorePerShipLevel:
                    ExecuteEarnScorePerShipLevelAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.MermaidCityConnection:
                    ExecuteMermaidCityConnectionAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.NextUpgradeBoat:
                    ExecuteNextUpgradeBoatAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.PayChosenCult:
                    ExecutePayChosenCultAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.SpendOrBurnPower:
                    ExecuteSpendOrBurnPowerAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.RiverwalkerPlaceHouse:
                    ExecuteRiverwalkerPlaceHouseAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.EndTurn:
                    ExecuteEndTurnAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.PlayerTurn:
                    ExecutePlayerTurnAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.UpdateMap:
                    ExecuteUpdateMapAction(action, game, activeplayer, messageManager);
                    break;
                // Every ActionType that can be queued needs a case here; any other type throws.
                default:
                    throw new Exception("Execute action of type " + action.Type + " not implemented.");
            }
        }

        /// <summary>
        /// Recomputes the open fields of the player, for example after an end-of-round free
        /// terraform changed the map.
        /// </summary>
        private static void ExecuteUpdateMapAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            // Uses the two-argument call, unlike the call with true that is made when end-of-round
            // shovels are granted, before the terraform is queued.
            Model.Controllers.MapController.SetOpenFieldsInRange(game, activeplayer);
            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        /// <summary>
        /// Hands control to the UI for a player's turn. There is no follow-up call, because the
        /// chain resumes on the player's reply.
        /// </summary>
        private static void ExecutePlayerTurnAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            PlayerTurnAction playerTurnAction = (PlayerTurnAction)action;
            // The id comes from the action object rather than from activeplayer. No ReplyType or
            // ActionToComplete is set, so the reply is not routed through CompleteAction.
            messageManager.InteractionPlayerTurn(playerTurnAction.Id, false, false);
        }

        /// <summary>
        /// Ends the current player's turn, unless the queue is only about to hand the turn back to
        /// that same player.
        /// </summary>
        private static void ExecuteEndTurnAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            // With CheckChangedPlayer set, if the next queued step only re-activates this same
            // player, the end of the turn is skipped and the chain continues. Otherwise the player
            // would see a spurious end-turn followed by getting the turn back.
            if (((EndTurnAction)action).CheckChangedPlayer && game.RoundDescription.EnqueuedActions.Count > 0 && game.RoundDescription.EnqueuedActions[0].Type == ActionType.ChangeActivePlayer && ((ChangeActivePlayerAction)game.RoundDescription.EnqueuedActions[0]).NewPlayerId == activeplayer.Id)
            {
                // Continuing here lets the queued ChangeActivePlayerAction run next, with no
                // end-of-action message shown in between.
                ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
                return;
            }
            // Same rule as in DoFollowupAction: AI players and copies advance automatically, and
            // humans must confirm.
            if (!game.RoundDescription.DontEnd && (activeplayer.IsAI || game.Copy))
            {
                // Simulated copies must not move the real turn timer.
                if (!game.Copy)
                {
                    TurnTimeHelper.SetNextTurnDueTime(game);
                }
                // Only this branch continues the chain. The message branch below leaves the rest
                // of EnqueuedActions waiting.
                ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
            }
            else
            {
                // Reached by humans and also by AI players and copies whenever DontEnd is set. No
                // follow-up call is made, so the queued actions stay where they are.
                messageManager.DisplayActionEnded(activeplayer.Id);
            }
        }

        /// <summary>
        /// Prompts for a field. The house cost is charged in CompleteRiverwalkerPlaceHouseAction,
        /// not here.
        /// </summary>
        private static void ExecuteRiverwalkerPlaceHouseAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            // This is the prompt pattern shared by the interactive Execute methods: name the
            // player, set ReplyType so that the reply fills the right Selected field, store the
            // action for CompleteAction, then send the interaction. Here the reply is a field id,
            // read back from SelectedInteger.
            game.RoundDescription.CurrentPlayerID = activeplayer.Id;
            game.RoundDescription.ReplyType = ReplyType.IntegerReply;
            game.RoundDescription.ActionToComplete = action;
            // No DoFollowupAction call is made here. The chain waits until CompleteAction runs
            // CompleteRiverwalkerPlaceHouseAction.
            messageManager.InteractionRiverwalkerPlaceHouse(activeplayer.Id);
        }

        /// <summary>
        /// Charges a cost dictionary, using power as the fallback when a resource is short. This is
        /// checked first by CheckRessourceAndPowerCosts, and the method throws if even power is not
        /// enough.
        /// </summary>
        private static void ExecutePayment(Dictionary<RessourceType, int> costDict, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            // Collects what was actually paid, so that one message can report it at the end.
            Dictionary<RessourceType, int> ressourcesSpent = new Dictionary<RessourceType, int>();
            // The affordability check looks at costDict only. The surcharge loop below has its own
            // negative-balance test.
            if (!PreconditionController.CheckRessourceAndPowerCosts(game, activeplayer, costDict, true))
            {
                throw new Exception("Cant afford this action, even with power");
            }
            // AdditionalActionCost is surcharge data stored on the round, such as a teleport. It
            // is paid first and cleared at the end, so it applies to exactly one payment.
            foreach (KeyValuePair<RessourceType, int> kv in game.RoundDescription.AdditionalActionCost)
            {
                // Spending bowl-3 power moves the tokens back to bowl 1, so the player's total
                // power is kept.
                if (kv.Key == RessourceType.ManaPool3)
                {
                    // Example: a surcharge of 3 from bowl 3 leaves bowl 3 three lower and bowl 1
                    // three higher. Unlike in the main cost loop, no clamp is applied here.
                    activeplayer.Ressources[(int)RessourceType.ManaPool1] += kv.Value;
                    activeplayer.Ressources[(int)RessourceType.ManaPool3] -= kv.Value;
                    ressourcesSpent[RessourceType.ManaPool3] = kv.Value;
                    continue;
                }
                // Spending from bowl 2 removes both tokens of a pair but returns only half to bowl
                // 1. For example, 4 from bowl 2 gives +2 in bowl 1 and burns 2 tokens.
                if (kv.Key == RessourceType.ManaPool2)
                {
                    activeplayer.Ressources[(int)RessourceType.ManaPool2] -= kv.Value;
                    // Integer division applies. An odd value such as 3 removes 3 from bowl 2 and
                    // returns only 1 to bowl 1.
                    activeplayer.Ressources[(int)RessourceType.ManaPool1] += kv.Value / 2;
                    ressourcesSpent[RessourceType.ManaPool2] = kv.Value;
                    continue;
                }
                // Any other surcharge resource is subtracted before it is tested, so when the
                // throw below fires the balance has already gone negative.
                activeplayer.Ressources[(int)kv.Key] -= kv.Value;
                ressourcesSpent[kv.Key] = kv.Value;
                if (activeplayer.Ressources[(int)kv.Key] < 0)
                {
                    throw new Exception("Cant have negative ressources");
                }
            }
            // Costs are capped at what the player owns, because the affordability check above
            // already accounted for the power fallback.
            foreach (KeyValuePair<RessourceType, int> kv in costDict)
            {
                // Starts at the full cost and may be lowered to the balance before it is
                // subtracted and reported.
                int ressources = kv.Value;
                // A power cost larger than bowl 3 is clamped to bowl 3 instead of throwing.
                if (kv.Key == RessourceType.ManaPool3)
                {
                    if (activeplayer.Ressources[(int)kv.Key] < ressources)
                    {
                        ressources = activeplayer.Ressources[(int)kv.Key];
                    }
                    // Example: a cost of 5 with 3 in bowl 3 pays 3, moves those 3 to bowl 1, and
                    // reports 3.
                    activeplayer.Ressources[(int)RessourceType.ManaPool1] += ressources;
                    activeplayer.Ressources[(int)RessourceType.ManaPool3] -= ressources;
                }
                else if (kv.Key == RessourceType.Houses || kv.Key == RessourceType.Tradehouses || kv.Key == RessourceType.Temples)
                {
                    // Building counters in a cost entry are neither deducted nor reported, because
                    // continue also skips the ressourcesSpent update at the end of the loop.
                    continue;
                }
                else
                {
                    // Spent priests return to the cult supply (PriestsLeft). This is capped at
                    // the priests owned, so the supply never grows by more than what was actually
                    // paid.
                    if (kv.Key == RessourceType.Priest)
                    {
                        // Example: a cost of 2 priests with 1 owned returns 1 to PriestsLeft. The
                        // return is computed before the deduction below, while the owned count is
                        // still intact.
                        activeplayer.Ressources[(int)RessourceType.PriestsLeft] += Math.Min(kv.Value, activeplayer.Ressources[(int)RessourceType.Priest]);
                    }
                    // The cost is clamped to the balance, so the check below can only fail if the
                    // balance was already negative.
                    if (activeplayer.Ressources[(int)kv.Key] < ressources)
                    {
                        ressources = activeplayer.Ressources[(int)kv.Key];
                    }
                    // Example: a coin cost of 6 with 4 coins deducts 4, leaves 0 and reports 4.
                    activeplayer.Ressources[(int)kv.Key] -= ressources;
                    if (activeplayer.Ressources[(int)kv.Key] < 0)
                    {
                        throw new Exception("Cant have negative ressources");
                    }
                }
                if (!ressourcesSpent.ContainsKey(kv.Key))
                {
                    ressourcesSpent[kv.Key] = 0;
                }
                // Amounts add up per key, so a resource paid both as surcharge and as cost is
                // reported once as the sum. For example, a 1-coin surcharge plus a 2-coin cost
                // shows 3.
                ressourcesSpent[kv.Key] += ressources;
            }
            // The surcharge is consumed even when costDict has no matching entries.
            game.RoundDescription.AdditionalActionCost.Clear();
            // Nothing is reported when nothing was paid.
            if (ressourcesSpent.Count > 0)
            {
                // One message covers the surcharge and the cost together.
                messageManager.DisplayPayedRessources(activeplayer.Id, ressourcesSpent);
            }
        }

        /// <summary>
        /// Asks whether to spend the power from bowl 3 or to burn it. The answer is applied in
        /// CompleteSpendOrBurnPowerAction.
        /// </summary>
        private static void ExecuteSpendOrBurnPowerAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            // The amount is shown in the prompt. CompleteSpendOrBurnPowerAction reads it again
            // from the stored action.
            SpendOrBurnPowerAction spendpowerAction = (SpendOrBurnPowerAction)action;
            game.RoundDescription.CurrentPlayerID = activeplayer.Id;
            game.RoundDescription.ReplyType = ReplyType.BoolReply;
            game.RoundDescription.ActionToComplete = action;
            // BoolReply means the answer arrives in SelectedBool: true spends from bowl 3, false
            // burns tokens.
            messageManager.InteractionOptional(activeplayer.Id, "Optional_SpendOrBurnPower", spendpowerAction.Amount);
        }

        /// <summary>
        /// Asks which cult track to pay from. The amount is deducted in
        /// CompletePayChosenCultAction.
        /// </summary>
        private static void ExecutePayChosenCultAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            game.RoundDescription.CurrentPlayerID = activeplayer.Id;
            game.RoundDescription.ReplyType = ReplyType.RessourceReply;
            game.RoundDescription.ActionToComplete = action;
            // The amount is not sent with the prompt. CompletePayChosenCultAction takes it from
            // the stored action and the track from SelectedRessource.
            messageManager.InteractionPayChosenCult(activeplayer.Id);
        }

        /// <summary>
        /// Grants the next shipping level for free. The upgrade list is indexed from MinBoat, so
        /// the entry at CurrentBoat - MinBoat is the step from the current level. For example, with
        /// MinBoat 1 and CurrentBoat 2, index 1 is used.
        /// </summary>
        private static void ExecuteNextUpgradeBoatAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            // The action is copied so that clearing its preconditions and payment does not change
            // the player's stored upgrade action.
            TXMActionBase boatupgradeaction = TXMActionBase.CopyAction(activeplayer.UpgradeBoatActions[activeplayer.CurrentBoat - activeplayer.MinBoat]);
            boatupgradeaction.Preconditions.Clear();
            boatupgradeaction.PaymentDict.Clear();
            // Inserted at the front before DoFollowupAction runs, so this action's own follow-ups
            // and triggers are placed ahead of it and resolve before the free upgrade.
            game.RoundDescription.EnqueuedActions.Insert(0, boatupgradeaction);
            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        /// <summary>
        /// DontEnd keeps the turn open while the player picks a field to form a city.
        /// </summary>
        private static void ExecuteMermaidCityConnectionAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            // DontEnd stays set after this method. In DoFollowupAction and ExecuteEndTurnAction it
            // stops the automatic end for AI players and copies, and with an empty queue it clears
            // RoundDescription instead of reporting the end of the action.
            game.RoundDescription.DontEnd = true;
            game.RoundDescription.CurrentPlayerID = activeplayer.Id;
            game.RoundDescription.ReplyType = ReplyType.IntegerReply;
            game.RoundDescription.ActionToComplete = action;
            // The reply is a field id in SelectedInteger, which
            // CompleteMermaidCityConnectionAction passes to CheckForCity.
            messageManager.InteractionMermaidCityConnectionAction(activeplayer.Id);
        }

        private static void ExecuteEarnScorePerShipLevelAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            EarnScorePerShipLevelAction scoreEarnAction = (EarnScorePerShipLevelAction)action;
            // Score is level times amount. For example, boat 3 with amount 2 gives 6. A level of 0
            // adds nothing and shows no message.
            activeplayer.Score += activeplayer.CurrentBoat * scoreEarnAction.Amount;
            if (activeplayer.CurrentBoat > 0)
            {
                // The income source is fixed to Scroll here rather than taken from the action.
                messageManager.DisplayEarnScore(activeplayer.Id, activeplayer.CurrentBoat * scoreEarnAction.Amount, IncomeSource.Scroll);
            }
            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        /// <summary>
        /// Pays coins for each priest slot this player occupies on all four cult tracks. For
        /// example, 3 priests at 2 coins each gives 6 coins.
        /// </summary>
        private static void ExecuteEarnCoinPerPlacedPriestAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            EarnCoinPerPlacedPriestAction earnAction = (EarnCoinPerPlacedPriestAction)action;
            int amount = 0;
            // All four tracks are counted the same way: one per slot whose Owner is this player,
            // with no weight for the slot's position on the track.
            for (int i = 0; i < game.AirPriestSlots.Count; i++)
            {
                if (game.AirPriestSlots[i].Owner == activeplayer.Id)
                {
                    amount++;
                }
            }
            for (int i = 0; i < game.EarthPriestSlots.Count; i++)
            {
                if (game.EarthPriestSlots[i].Owner == activeplayer.Id)
                {
                    amount++;
                }
            }
            for (int i = 0; i < game.FirePriestSlots.Count; i++)
            {
                if (game.FirePriestSlots[i].Owner == activeplayer.Id)
                {
                    amount++;
                }
            }
            for (int i = 0; i < game.WaterPriestSlots.Count; i++)
            {
                if (game.WaterPriestSlots[i].Owner == activeplayer.Id)
                {
                    amount++;
                }
            }
            // This runs even when amount is 0, in which case it adds nothing.
            activeplayer.Ressources[(int)RessourceType.Coin] += earnAction.Amount * amount;
            // The message is skipped when no slot is owned, though the add above has still run.
            if (amount > 0)
            {
                Dictionary<RessourceType, int> rd = new Dictionary<RessourceType, int>();
                rd[RessourceType.Coin] = earnAction.Amount * amount;
                // Unlike ExecuteEarnRessourcePerOpponentAction, the income source comes from the
                // action.
                messageManager.DisplayRessourceEarned(activeplayer.Id, rd, earnAction.IncomeSource);
            }
            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        /// <summary>
        /// Fakirs have no boat, so the bonus raises their teleport range instead, and their
        /// reachable fields must be recomputed.
        /// </summary>
        private static void ExecuteAddShipBonusAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            AddShipBonusAction addshipbonusaction = (AddShipBonusAction)action;
            if (activeplayer.Faction == FactionType.Fakirs)
            {
                // Amount is added to TeleportRange directly, with no cap here.
                activeplayer.TeleportRange += addshipbonusaction.Amount;
                // Recomputed right after the range change, so OpenFieldsInRange matches the new
                // range before the message or any queued work runs.
                Model.Controllers.MapController.SetOpenFieldsInRange(game, activeplayer);
                messageManager.DisplayNewTeleportRange(activeplayer.Id, activeplayer.TeleportRange);
            }
            else
            {
                // At MaxBoat the bonus is lost. Below it, a free copy of the next upgrade is
                // appended at the back of the queue.
                if (activeplayer.CurrentBoat != activeplayer.MaxBoat)
                {
                    // Indexed as in ExecuteNextUpgradeBoatAction. Example: MinBoat 0 and
                    // CurrentBoat 1 picks entry 1, the step up from level 1.
                    TXMActionBase boatupgradeaction = TXMActionBase.CopyAction(activeplayer.UpgradeBoatActions[activeplayer.CurrentBoat - activeplayer.MinBoat]);
                    // Fresh empty collections replace the copy's payment and preconditions, so
                    // CheckAndExecuteAction neither charges for nor blocks the free upgrade.
                    boatupgradeaction.PaymentDict = new Dictionary<RessourceType, int>();
                    boatupgradeaction.Preconditions = new List<Model.Preconditions.PreconditionBase>();
                    // Add puts it at the back, so everything already queued, plus this action's
                    // follow-ups and triggers, runs before the boat upgrade.
                    game.RoundDescription.EnqueuedActions.Add(boatupgradeaction);
                }
            }
            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        /// <summary>
        /// Faction selection prompt. The reply is handled in CompleteChoseFactionAction.
        /// </summary>
        private static void ExecuteChoseFactionAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            game.RoundDescription.CurrentPlayerID = activeplayer.Id;
            game.RoundDescription.ReplyType = ReplyType.FactionReply;
            game.RoundDescription.ActionToComplete = action;
            // FactionReply fills SelectedFaction. CompleteChoseFactionAction reads it, and for
            // some factions CompleteSetVulcanColorAction reads it again later.
            messageManager.InteractionChooseFaction(activeplayer.Id);
        }

        /// <summary>
        /// One route here is the Riverwalker offer built in ExecuteEarnRessourceAction. Its
        /// one-priest PaymentDict is charged by CheckAndExecuteAction before this prompt is sent.
        /// The chosen colour arrives in SelectedColor.
        /// </summary>
        private static void ExecuteAddPlacementSpecialAbilityAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            game.RoundDescription.CurrentPlayerID = activeplayer.Id;
            game.RoundDescription.ReplyType = ReplyType.FieldColorReply;
            game.RoundDescription.ActionToComplete = action;
            messageManager.InteractionChooseNewPlacementSpecialAbility(activeplayer.Id);
        }

        /// <summary>
        /// Only changes the colour that the colourless factions map to. See
        /// CompleteChangeColorAction.
        /// </summary>
        private static void ExecuteChangeColorAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            game.RoundDescription.CurrentPlayerID = activeplayer.Id;
            game.RoundDescription.ReplyType = ReplyType.FieldColorReply;
            game.RoundDescription.ActionToComplete = action;
            // The new colour arrives in SelectedColor. Its 3-power cost is settled in
            // CompleteChangeColorAction, not here.
            messageManager.InteractionChooseNewHomeColor(activeplayer.Id);
        }

        /// <summary>
        /// By the time this runs it has been dequeued, so DoFollowupAction no longer slots
        /// follow-ups behind it. The reply is a key into game.AllCityBoni, read from
        /// SelectedInteger.
        /// </summary>
        private static void ExecuteChoseCityBonusAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            game.RoundDescription.CurrentPlayerID = activeplayer.Id;
            game.RoundDescription.ReplyType = ReplyType.IntegerReply;
            game.RoundDescription.ActionToComplete = action;
            messageManager.InteractionChoseCityBonus(activeplayer.Id);
        }

        /// <summary>
        /// Sets the counter to 2 and does not add to it, so two double actions in a row still give
        /// two actions.
        /// </summary>
        private static void ExecuteDoubleActionAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            // Overwrites any remaining count. This method only sets DoubleActionCounter and never
            // reads it.
            game.DoubleActionCounter = 2;
            messageManager.DisplayDoubleAction(activeplayer.Id);
            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        private static void ExecuteEarnNewManaTokenAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            EarnNewManaTokenAction earnAction = (EarnNewManaTokenAction)action;
            // New tokens always enter bowl 1.
            activeplayer.Ressources[(int)RessourceType.ManaPool1] += earnAction.Amount;
            // Example: an Amount of 2 raises bowl 1, and so the player's total power, by 2, while
            // the other bowls stay as they are.
            messageManager.DisplayEarnNewManaToken(activeplayer.Id, earnAction.Amount);
            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        /// <summary>
        /// The reward is multiplied by game.Players.Count, which includes the active player. For
        /// example, 1 coin with 4 players gives 4.
        /// </summary>
        private static void ExecuteEarnRessourcePerOpponentAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            EarnRessourcePerOpponentAction earnAction = (EarnRessourcePerOpponentAction)action;
            // A copy is made so that the multiplied values do not overwrite the action's template
            // dictionary.
            Dictionary<RessourceType, int> rd = new Dictionary<RessourceType, int>(earnAction.RessourceDict);
            foreach (KeyValuePair<RessourceType, int> ra in earnAction.RessourceDict)
            {
                // Amounts are added straight to the Ressources array, without the bowl cycling,
                // priest cap or cult-track steps that ExecuteEarnRessourceAction applies.
                rd[ra.Key] = ra.Value * (game.Players.Count);
                activeplayer.Ressources[(int)ra.Key] += rd[ra.Key];
            }
            // The message shows the multiplied amounts from the copy, with IncomeSource.None
            // whatever the action carries.
            messageManager.DisplayRessourceEarned(activeplayer.Id, rd, IncomeSource.None);
            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        private static void ExecuteMiracleTradehouseSpecialAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            int scoregain = 0;
            // Score comes from a fixed table of trading houses owned, from 1 to 4. Any other count
            // throws, because this action may only fire with at least one trading house.
            switch (activeplayer.Ressources[(int)RessourceType.Tradehouses])
            {
                case 1:
                    scoregain = 2;
                    break;
                case 2:
                    scoregain = 3;
                    break;
                case 3:
                    scoregain = 3;
                    break;
                case 4:
                    scoregain = 4;
                    break;
                default:
                    throw new Exception("Action should not have triggered");
            }
            // Example: 3 trading houses give 3 points, reported with IncomeSource.Miracle10.
            activeplayer.Score += scoregain;
            messageManager.DisplayEarnScore(activeplayer.Id, scoregain, IncomeSource.Miracle10);
            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        /// <summary>
        /// Sums several income actions into one EarnRessourceAction per resource type. For example,
        /// {Coin 2} and {Coin 1, Worker 1} give {Coin 3, Worker 1}. An empty list gives an empty
        /// dictionary.
        /// </summary>
        public static garvoVo.Logic.TXM.Model.Actions.EarnRessourceAction MergeIncomeActions(Game game, Player player, List<garvoVo.Logic.TXM.Model.Actions.EarnRessourceAction> incomeactions, garvoVo.Logic.TXM.Model.Actions.IncomeSource source)
        {
            // The result is a new action with its own dictionary, so none of the input actions are
            // changed.
            garvoVo.Logic.TXM.Model.Actions.EarnRessourceAction mergedincome = new garvoVo.Logic.TXM.Model.Actions.EarnRessourceAction()
            {
                RessourceDict = new Dictionary<RessourceType, int>()
            };
            foreach (garvoVo.Logic.TXM.Model.Actions.EarnRessourceAction era in incomeactions)
            {
                foreach (KeyValuePair<RessourceType, int> kv in era.RessourceDict)
                {
                    // A key seen for the first time is created at 0, so the += below never reads a
                    // missing key.
                    if (!mergedincome.RessourceDict.ContainsKey(kv.Key))
                    {
                        mergedincome.RessourceDict[kv.Key] = 0;
                    }
                    mergedincome.RessourceDict[kv.Key] += kv.Value;
                }
            }
            // The given source replaces whatever IncomeSource the input actions carried.
            mergedincome.IncomeSource = source;
            // Only RessourceDict and IncomeSource are set here. Other fields keep the values that
            // a new EarnRessourceAction starts with.
            return mergedincome;
        }

        /// <summary>
        /// Faction bonus for the builder whose neighbours take power. It is granted only if a
        /// neighbour actually accepted power (AlreadyGettingMana).
        /// </summary>
        private static void ExecuteSyphonAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            // AlreadyGettingMana is set by ExecuteEarnNeighboringManaAction when a neighbour's
            // power is accepted. For any faction other than the two handled below, this branch
            // changes nothing.
            if (game.RoundDescription.AlreadyGettingMana)
            {
                // Cultists advance a cult track of their choice by 1, and Shapeshifters get one
                // token in bowl 1.
                if (activeplayer.Faction == FactionType.Cultists)
                {
                    game.RoundDescription.EnqueuedActions.Insert(0, new EarnChosenCultAction() { Amount = 1, });
                }
                else if (activeplayer.Faction == FactionType.Shapeshifters)
                {
                    activeplayer.Ressources[(int)RessourceType.ManaPool1]++;
                    // Bowl 1 is raised directly here, not cycled through an EarnRessourceAction.
                    messageManager.DisplayRessourceEarned(activeplayer.Id, new Dictionary<RessourceType, int>() { { RessourceType.ManaPool1, 1 } }, IncomeSource.Syphon);
                }
            }
            else
            {
                // No neighbour has accepted yet. If a neighbour prompt is still queued, the syphon
                // is re-queued behind that decision so it can be judged again later.
                bool alreadyAskedForNeighbor = false;
                // Scans the whole queue, not just its head, for a neighbour prompt that is still
                // waiting.
                foreach (TXMActionBase enqueuedaction in game.RoundDescription.EnqueuedActions)
                {
                    // The test matches the LocaString that ExecuteEarnNeighboringManaAction uses
                    // when it queues a neighbour prompt.
                    if (enqueuedaction is OptionalAction && ((OptionalAction)enqueuedaction).LocaString == "Optional_EarnNeighboringMana")
                    {
                        alreadyAskedForNeighbor = true;
                        break;
                    }
                }
                if (!alreadyAskedForNeighbor)
                {
                    // No pending prompts means no neighbour took power. The builder then receives
                    // one power instead.
                    game.RoundDescription.EnqueuedActions.Insert(0, new EarnRessourceAction() { RessourceDict = new Dictionary<RessourceType, int>() { { RessourceType.ManaPool1, 1 } }, IncomeSource = IncomeSource.Syphon });
                }
                else
                {
                    // Hands the turn back to the builder and re-runs the syphon after the pending
                    // neighbour decision.
                    game.RoundDescription.EnqueuedActions.Add(new EndTurnAction());
                    // Example: with a neighbour prompt still queued as [EndTurn,
                    // ChangeActivePlayer neighbour, OptionalAction], these appends add EndTurn,
                    // ChangeActivePlayer builder and SyphonAction behind it, plus a last EndTurn
                    // when TakeTurnAfterSyphon is set. The new SyphonAction then tests
                    // AlreadyGettingMana again after the neighbour has answered.
                    game.RoundDescription.EnqueuedActions.Add(new ChangeActivePlayerAction() { NewPlayerId = activeplayer.Id });
                    game.RoundDescription.EnqueuedActions.Add(new SyphonAction());
                    if (activeplayer.TakeTurnAfterSyphon)
                    {
                        game.RoundDescription.EnqueuedActions.Add(new EndTurnAction());
                    }
                }
            }
            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        /// <summary>
        /// Teleport placement prompt. The cost is paid in CompleteTeleportAction.
        /// </summary>
        private static void ExecuteTeleportAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            game.RoundDescription.CurrentPlayerID = activeplayer.Id;
            game.RoundDescription.ReplyType = ReplyType.IntegerReply;
            game.RoundDescription.ActionToComplete = action;
            // SelectedInteger carries the target field. CompleteTeleportAction places the house
            // there and then charges TeleportCost plus the fixed extras.
            messageManager.InteractionTeleport(activeplayer.Id);
        }

        /// <summary>
        /// Asks which cult to advance. The advance itself is queued in
        /// CompleteEarnChosenCultAction.
        /// </summary>
        private static void ExecuteEarnChosenCultAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            EarnChosenCultAction earnAction = (EarnChosenCultAction)action;
            game.RoundDescription.CurrentPlayerID = activeplayer.Id;
            game.RoundDescription.ReplyType = ReplyType.RessourceReply;
            game.RoundDescription.ActionToComplete = action;
            // The amount is passed for display. CompleteEarnChosenCultAction reads it from the
            // stored action and the track from SelectedRessource.
            messageManager.InteractionEarnChosenCult(activeplayer.Id, earnAction.Amount);
        }

        private static void ExecuteChangeTeleportCostAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            ChangeTeleportCostAction chga = (ChangeTeleportCostAction)action;
            // The cost dictionary is replaced, not merged.
            activeplayer.TeleportCost = chga.NewCosts;
            // The player now holds the same dictionary object as the action.
            // CompleteTeleportAction copies it before adding its fixed worker and coin costs, so
            // that dictionary does not grow there.
            messageManager.DisplayNewTeleportCost(activeplayer.Id, activeplayer.TeleportCost);
            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        private static void ExecuteIncreaseTeleportRangeAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            IncreaseTeleportRangeAction itra = (IncreaseTeleportRangeAction)action;
            // RangeIncrease is added with no cap.
            activeplayer.TeleportRange += itra.RangeIncrease;
            // The range changed, so the fields reachable by the player must be recomputed.
            Model.Controllers.MapController.SetOpenFieldsInRange(game, activeplayer);
            messageManager.DisplayNewTeleportRange(activeplayer.Id, activeplayer.TeleportRange);
            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        private static void ExecuteScoreForRessourceAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            ScoreForRessourceAction sa = (ScoreForRessourceAction)action;
            // Integer division gives whole sets only. For example, 7 of the resource with
            // RequiredAmout 3 and GainedScore 2 gives 2 sets and 4 points. RequiredAmout must not
            // be 0.
            int score = (activeplayer.Ressources[(int)sa.RessourceType] / sa.RequiredAmout) * sa.GainedScore;
            activeplayer.Score += score;
            // The message is sent even when the result is 0, for example when the player holds
            // fewer than RequiredAmout.
            messageManager.DisplayScoreForRessource(activeplayer.Id, sa.RessourceType, sa.RequiredAmout, sa.GainedScore, score);
            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        private static void ExecuteEarnManaPerShovelAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            // Depends on ShovelUsed being set by the terraform that just resolved. Zero shovels
            // queue nothing.
            int mana = ((EarnManaPerShovelAction)action).Amount * game.RoundDescription.ShovelUsed;
            if (mana > 0)
            {
                // The queued gain carries no IncomeSource. It is inserted before DoFollowupAction,
                // whose own inserts at index 0 go ahead of it, so this action's follow-ups and
                // triggers run before the power arrives. Example: Amount 1 with ShovelUsed 3
                // queues 3 power, cycled through the bowls.
                game.RoundDescription.EnqueuedActions.Insert(0, new EarnRessourceAction() { RessourceDict = new Dictionary<RessourceType, int>() { { RessourceType.ManaPool1, mana } } });
            }
            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        private static void ExecuteEarnScorePerShovelAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            EarnScorePerShovelAction epsa = (EarnScorePerShovelAction)action;
            // ShovelUsed is the count of the last terraform. For example, 2 shovels at 2 points
            // each gives 4 points.
            activeplayer.Score += epsa.Amount * game.RoundDescription.ShovelUsed;
            // The score is added in every case; only the message depends on ShovelUsed being above
            // 0.
            if (game.RoundDescription.ShovelUsed > 0)
            {
                messageManager.DisplayEarnScore(activeplayer.Id, epsa.Amount * game.RoundDescription.ShovelUsed, epsa.IncomeSource);
            }
            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        private static void ExecuteEarnScoreAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            EarnScoreAction earnaction = (EarnScoreAction)action;
            activeplayer.Score += earnaction.Amount;
            // The message is sent even for an Amount of 0.
            messageManager.DisplayEarnScore(activeplayer.Id, earnaction.Amount, earnaction.IncomeSource);
            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        /// <summary>
        /// End-of-round and cult-scaled rewards: one set of RessourceDict is paid for every
        /// ReqAmount of RessourceType the player holds. ReqAmount must not be 0.
        /// </summary>
        private static void ExecuteEarnRessourcePerRessourceAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            EarnRessourcePerRessourceAction earnaction = (EarnRessourcePerRessourceAction)action;
            // Integer division applies: 7 of RessourceType with ReqAmount 2 gives 3 sets, while 1
            // gives 0 sets, which adds nothing and skips the message.
            int setsGained = (activeplayer.Ressources[(int)earnaction.RessourceType] / earnaction.ReqAmount);
            foreach (KeyValuePair<RessourceType, int> kv in earnaction.RessourceDict)
            {
                // Power is earned token by token, moving bowl 1 to bowl 2 first and then bowl 2 to
                // bowl 3. When both are empty, the rest is lost.
                if (kv.Key == RessourceType.ManaPool1)
                {
                    // Example: 3 power with bowl 1 = 1 and bowl 2 = 2 moves 1 token to bowl 2,
                    // then 2 from bowl 2 to bowl 3. This ends with bowl 1 = 0, bowl 2 = 1 and bowl
                    // 3 two higher.
                    for (int i = 0; i < setsGained * kv.Value; i++)
                    {
                        if (activeplayer.Ressources[(int)RessourceType.ManaPool1] > 0)
                        {
                            activeplayer.Ressources[(int)RessourceType.ManaPool1]--;
                            activeplayer.Ressources[(int)RessourceType.ManaPool2]++;
                        }
                        else if (activeplayer.Ressources[(int)RessourceType.ManaPool2] > 0)
                        {
                            activeplayer.Ressources[(int)RessourceType.ManaPool2]--;
                            activeplayer.Ressources[(int)RessourceType.ManaPool3]++;
                        }
                    }
                }
                else if (kv.Key == RessourceType.Shovel)
                {
                    // The flag passed here makes the free shovels use the end-of-round reach
                    // before the terraform is queued.
                    Model.Controllers.MapController.SetOpenFieldsInRange(game, activeplayer, true);
                    // Example: 2 sets of a 1-shovel reward give 2 free shovels.
                    int amount = setsGained * kv.Value;
                    if (amount > 0)
                    {
                        // Giants spend exactly 2 shovels per terraform, so fewer than 2 free
                        // shovels are wasted. Volcano factions cannot use shovels at all.
                        if ((activeplayer.Faction != FactionType.Giants || amount >= 2) && activeplayer.Homefield != FieldColor.Volcano)
                        {
                            if (activeplayer.Faction != FactionType.Giants)
                            {
                                // Free shovels only, so end-of-round terraforms do not buy more.
                                // The precondition drops the action when no unblocked empty field
                                // is in reach.
                                game.RoundDescription.EnqueuedActions.Insert(0, new TerraformAction()
                                {
                                    FreeAmount = amount,
                                    EndOfRound = true,
                                    Preconditions = new List<Model.Preconditions.PreconditionBase>() { new Model.Preconditions.EmptyFieldInreachPrecondition() { Unblocked = true, EndOfRound = true, FreeShovel = true } }
                                });
                            }
                            else
                            {
                                // Giants get a wasteland terraform at a fixed cost of 2. Example:
                                // 3 free shovels still give only one terraform, with FreeShovels 3
                                // against ShovelCost 2.
                                game.RoundDescription.EnqueuedActions.Insert(0, new TerraformToColorAction()
                                {
                                    FreeShovels = amount,
                                    ShovelCost = 2,
                                    TargetColor = FieldColor.Wasteland,
                                    EndOfRound = true,
                                    Preconditions = new List<Model.Preconditions.PreconditionBase>() { new Model.Preconditions.EmptyFieldInreachPrecondition() { Unblocked = true, EndOfRound = true, FreeShovel = true } }
                                });
                            }
                            // Queued right after the terraform: refresh the reach, then end the
                            // turn so the next player can take their end-of-round shovels.
                            game.RoundDescription.EnqueuedActions.Insert(1, new UpdateMapAction());
                            // Right after these inserts, the head of the queue is the terraform,
                            // then UpdateMapAction, then EndTurnAction, followed by whatever was
                            // already queued. This action's follow-ups and triggers still go in
                            // front of all three.
                            game.RoundDescription.EnqueuedActions.Insert(2, new EndTurnAction());
                        }
                        else if (activeplayer.Homefield == FieldColor.Volcano)
                        {
                            // Reached for volcano players, Giants or not. A Giant with a single
                            // free shovel and no volcano home reaches neither branch and gets
                            // nothing. Acolytes take the shovels as steps on a cult track they
                            // choose.
                            if (activeplayer.Faction == FactionType.Acolytes)
                            {
                                game.RoundDescription.EnqueuedActions.Insert(0, new EarnChosenCultAction() { Amount = amount });
                            }
                            else
                            {
                                // Other volcano factions get power equal to the shovel count,
                                // cycled through the bowls by the queued EarnRessourceAction.
                                game.RoundDescription.EnqueuedActions.Insert(0, new EarnRessourceAction() { RessourceDict = new Dictionary<RessourceType, int>() { { RessourceType.ManaPool1, amount } } });
                            }
                        }
                    }
                }
                else if (kv.Key == RessourceType.Priest)
                {
                    // Priests are capped by the supply left in PriestsLeft. This also lowers
                    // setsGained for the resource types that come after this one, and for the
                    // message.
                    setsGained = Math.Min(setsGained, activeplayer.Ressources[(int)RessourceType.PriestsLeft]);
                    activeplayer.Ressources[(int)RessourceType.PriestsLeft] -= setsGained;
                    // Example: 3 sets with PriestsLeft 2 grants 2 sets, so with 1 priest per set
                    // PriestsLeft drops by 2 and Priest rises by 2.
                    activeplayer.Ressources[(int)RessourceType.Priest] += setsGained * kv.Value;
                }
                else
                {
                    // Any other type is added directly, with no cap.
                    activeplayer.Ressources[(int)kv.Key] += setsGained * kv.Value;
                }
            }
            // Reports the nominal amounts. Power or shovels that could not be used are still
            // shown.
            if (setsGained > 0)
            {
                Dictionary<RessourceType, int> rd = new Dictionary<RessourceType, int>() { };
                foreach (KeyValuePair<RessourceType, int> kv in earnaction.RessourceDict)
                {
                    // Example: Coin 2 per set with 3 sets shows Coin 6.
                    rd[kv.Key] = kv.Value * setsGained;
                }
                messageManager.DisplayRessourceEarned(activeplayer.Id, rd, earnaction.IncomeSource);
            }
            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        /// <summary>
        /// Removes only the triggers marked RoundAction for one action type, so permanent faction
        /// triggers stay.
        /// </summary>
        private static void ExecuteCleanupRoundAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            CleanupRoundActionAction crac = (CleanupRoundActionAction)action;
            List<TXMActionBase> removedactions = new List<TXMActionBase>();
            if (activeplayer.ActionTypeTriggers.ContainsKey(crac.ActionType))
            {
                // Removal is deferred to a second loop, because removing from the list while
                // enumerating it would throw.
                foreach (TXMActionBase trigger in activeplayer.ActionTypeTriggers[crac.ActionType])
                {
                    if (trigger.RoundAction)
                    {
                        removedactions.Add(trigger);
                    }
                }
                foreach (TXMActionBase trigger in removedactions)
                {
                    // Each collected entry is removed once, so a trigger registered twice was
                    // collected twice and is removed twice.
                    activeplayer.ActionTypeTriggers[crac.ActionType].Remove(trigger);
                }
            }
            // The message is sent even when nothing was removed, in which case it carries an empty
            // list.
            messageManager.DisplayRemoveActionTypeTrigger(activeplayer.Id, crac.ActionType, removedactions);
            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        private static void ExecuteEarnScorePerRessourceAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            EarnScorePerRessourceAction earnaction = (EarnScorePerRessourceAction)action;
            // Scores for bridges not yet built out of 3 in stock, using the remaining bridge
            // resource. For example, 1 bridge left at 2 points gives 4 points.
            if (earnaction.RessourceType == RessourceType.Bridge)
            {
                int score = (3 - activeplayer.Ressources[(int)RessourceType.Bridge]) * earnaction.Amount;
                if (score > 0)
                {
                    activeplayer.Score += score;
                    messageManager.DisplayEarnScore(activeplayer.Id, score, earnaction.IncomeSource);
                }
            }
            else
            {
                // Example: 4 of the resource at Amount 2 gives 8 points. A count of 0 adds nothing
                // and shows no message.
                int score = activeplayer.Ressources[(int)earnaction.RessourceType] * earnaction.Amount;
                if (score > 0)
                {
                    activeplayer.Score += score;
                    messageManager.DisplayEarnScore(activeplayer.Id, score, earnaction.IncomeSource);
                }
            }
            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        /// <summary>
        /// Builds a house on a prepared field and gives neighbours the chance to take power.
        /// </summary>
        private static void ExecutePlaceHouseAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            PlaceHouseAction placeHouseAction = (PlaceHouseAction)action;
            // TargetFieldId must already be set. The copies of BuildHouseAction queued by the
            // terraform Complete methods set it before queuing.
            MapField field = game.Map.Fields[placeHouseAction.TargetFieldId];
            // Checked before occupancy, so an illegal colour is reported first.
            Model.Controllers.PlayerController.CheckPlayerFieldColor(activeplayer, field, game);
            if (field.Building != BuildingType.None)
            {
                throw new Exception("Field is already occupied with: " + field.Building);
            }
            // The house cost is not charged here. When the action is a copy of BuildHouseAction,
            // its PaymentDict was already charged by CheckAndExecuteAction before this method ran.
            field.Building = BuildingType.House;
            field.Owner = activeplayer.Id;
            activeplayer.OwnedFields.Add(field.Id);
            // The city check comes before the house count is raised.
            Model.Controllers.MapController.CheckForCity(game.Map, game, activeplayer, field.Id, false);
            activeplayer.Ressources[(int)RessourceType.Houses]++;
            // Neighbours are gathered after the house is placed and its owner set.
            List<Guid> neighbors = Model.Controllers.MapController.GetForeignNeighbors(game, field.Id, false);
            // Neighbours are offered power in turn order from game.PlayerOrder, not in map order.
            neighbors = neighbors.OrderBy(guid => game.PlayerOrder.IndexOf(guid)).ToList();
            // For each neighbour: switch the active player, then offer the power.
            foreach (Guid neighborid in neighbors)
            {
                // Example: neighbours P2 and P3 append [ChangeActivePlayer P2,
                // EarnNeighboringMana, ChangeActivePlayer P3, EarnNeighboringMana,
                // ChangeActivePlayer builder], then Syphon and EndTurn where they apply. They go
                // to the back, so actions already queued run first.
                game.RoundDescription.EnqueuedActions.Add(new ChangeActivePlayerAction()
                {
                    NewPlayerId = neighborid
                });
                game.RoundDescription.EnqueuedActions.Add(new EarnNeighboringManaAction() { TargetField = field.Id });
            }
            // After the neighbour offers, control returns to the builder, and syphon-style faction
            // bonuses then resolve.
            if (neighbors.Count > 0)
            {
                game.RoundDescription.EnqueuedActions.Add(new ChangeActivePlayerAction()
                {
                    NewPlayerId = activeplayer.Id
                });
                // Only these two factions get the Syphon step.
                if (activeplayer.Faction == FactionType.Cultists || activeplayer.Faction == FactionType.Shapeshifters)
                {
                    game.RoundDescription.EnqueuedActions.Add(new SyphonAction());
                }
                if (activeplayer.TakeTurnAfterSyphon)
                {
                    game.RoundDescription.EnqueuedActions.Add(new EndTurnAction());
                }
            }
            messageManager.DisplayPlaceBuilding(activeplayer.Id, field.Id, BuildingType.House);
            // The builder's own reach is recomputed from the new house before the field is taken
            // out of the other players' lists.
            Model.Controllers.MapController.SetOpenFieldsInRange(game, activeplayer);
            // A built field is no longer open to anyone else.
            for (int i = 0; i < game.PlayerGuidsSorted.Count; i++)
            {
                Guid playerid = game.PlayerGuidsSorted[i];
                if (playerid != activeplayer.Id)
                {
                    game.Players[playerid].OpenFieldsInRange.Remove(field.Id);
                    game.Players[playerid].FieldsInTeleportRange.Remove(field.Id);
                }
            }
            // Passing the same object means its follow-ups and its type's triggers are queued
            // next.
            ActionController.DoFollowupAction(placeHouseAction, game, activeplayer, messageManager);
        }

        private static void ExecuteTerraformToColorAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            TerraformToColorAction terraformAction = (TerraformToColorAction)action;
            game.RoundDescription.CurrentPlayerID = activeplayer.Id;
            game.RoundDescription.ReplyType = ReplyType.IntegerReply;
            game.RoundDescription.ActionToComplete = action;
            // One reply is enough, because the target colour is fixed on the action and
            // CompleteTerraformToColorAction needs only the field id from SelectedInteger.
            messageManager.InteractionChooseTerraformField(activeplayer.Id, terraformAction.EndOfRound);
        }

        /// <summary>
        /// Factions without normal terraforming turn free shovels into their own benefit.
        /// </summary>
        private static void ExecuteTerraformAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            TerraformAction terraformAction = (TerraformAction)action;
            if (activeplayer.Faction == FactionType.Giants)
            {
                // Giants always pay 2 shovels. They continue only with free shovels or with enough
                // workers plus power-bought workers, at 3 power per worker, with bowl-2 pairs
                // counted as half. For example, 1 worker plus 6 in bowl 3 makes 3 against
                // ShovelWorkerCost.
                if (terraformAction.FreeAmount >= 2 || activeplayer.Ressources[(int)RessourceType.Worker] + (activeplayer.Ressources[(int)RessourceType.ManaPool3] + activeplayer.Ressources[(int)RessourceType.ManaPool2] / 2) / 3 >= activeplayer.ShovelWorkerCost)
                {
                    // Set before the prompt, so per-shovel rewards see 2 shovels.
                    game.RoundDescription.ShovelUsed = 2;
                    // Queued at the front. DoFollowupAction then inserts this TerraformAction's
                    // own follow-ups and triggers ahead of it.
                    game.RoundDescription.EnqueuedActions.Insert(0, new TerraformToColorAction()
                    {
                        FreeShovels = terraformAction.FreeAmount,
                        ShovelCost = 2,
                        TargetColor = FieldColor.Wasteland,
                        EndOfRound = terraformAction.EndOfRound
                    });
                    ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
                }
                else
                {
                    // Without free shovels or the means to pay, the terraform resolves as a no-op
                    // and the chain continues.
                    ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
                    return;
                }
            }
            else if (activeplayer.Faction == FactionType.Dragonlords)
            {
                // Dragonlords receive power equal to the free shovels.
                if (terraformAction.FreeAmount != 0)
                {
                    // Example: a FreeAmount of 2 adds 2 new tokens to bowl 1, rather than cycling
                    // existing ones.
                    activeplayer.Ressources[(int)RessourceType.ManaPool1] += terraformAction.FreeAmount;
                    messageManager.DisplayRessourceEarned(activeplayer.Id, new Dictionary<RessourceType, int>() { { RessourceType.ManaPool1, terraformAction.FreeAmount } }, IncomeSource.None);
                    ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
                }
                else
                {
                    ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
                    return;
                }
            }
            else if (activeplayer.Faction == FactionType.Acolytes)
            {
                // Acolytes receive cult steps equal to the free shovels.
                if (terraformAction.FreeAmount != 0)
                {
                    // Example: a FreeAmount of 2 queues a choice of one cult track to advance by
                    // 2.
                    game.RoundDescription.EnqueuedActions.Insert(0, new EarnChosenCultAction() { Amount = terraformAction.FreeAmount });
                    ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
                }
                else
                {
                    ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
                    return;
                }
            }
            else
            {
                // Every other faction picks a field first; the colour comes in a second reply.
                game.RoundDescription.CurrentPlayerID = activeplayer.Id;
                // IntegerReply marks this as the field step. CompleteTerraformAction switches
                // ReplyType to FieldColorReply for the colour step.
                game.RoundDescription.ReplyType = ReplyType.IntegerReply;
                game.RoundDescription.ActionToComplete = action;
                messageManager.InteractionChooseTerraformField(activeplayer.Id, terraformAction.EndOfRound);
            }
        }

        /// <summary>
        /// The first player to pass takes the start-player token. Passing then queues the exchange
        /// of round scrolls.
        /// </summary>
        private static void ExecutePassAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            // HasPassed is set first, and PassOrder records players in the order they pass.
            activeplayer.HasPassed = true;
            game.PassOrder.Add(activeplayer.Id);
            if (game.PassOrder.Count == 1)
            {
                messageManager.DisplayEarnStartPlayerToken(activeplayer.Id);
            }
            // Appended at the back, so this action's follow-ups and triggers run before the scroll
            // exchange.
            game.RoundDescription.EnqueuedActions.Add(new ExchangeRoundScrollAction());
            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        private static void ExecutePlaceBridgeAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            game.RoundDescription.CurrentPlayerID = activeplayer.Id;
            // Integer2Reply brings two field ids, SelectedInteger and SelectedInteger2, which
            // CompletePlaceBridge reads as the owned field and the other end.
            game.RoundDescription.ReplyType = ReplyType.Integer2Reply;
            game.RoundDescription.ActionToComplete = action;
            // The reach is refreshed before the prompt, so the bridge choices are current.
            Model.Controllers.MapController.SetOpenFieldsInRange(game, activeplayer);
            messageManager.InteractionPlaceBridge(activeplayer.Id);
        }

        private static void ExecutePlacePriestForCultAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            game.RoundDescription.CurrentPlayerID = activeplayer.Id;
            game.RoundDescription.ReplyType = ReplyType.RessourceReply;
            game.RoundDescription.ActionToComplete = action;
            // The slot is reserved on prompt by taking it from the supply before the player
            // chooses the track.
            activeplayer.Ressources[(int)RessourceType.PriestsLeft]--;
            // The track choice arrives in SelectedRessource. CompletePlacePriestForCultAction
            // resolves it by filling the first free slot of that track.
            messageManager.InteractionPlacePriestForCult(activeplayer.Id);
        }

        private static void ExecuteSpendPriestForCultAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            game.RoundDescription.CurrentPlayerID = activeplayer.Id;
            game.RoundDescription.ReplyType = ReplyType.RessourceReply;
            game.RoundDescription.ActionToComplete = action;
            // No priest or supply change happens here; any cost comes from the action's
            // PaymentDict, charged before this prompt. CompleteSpendPriestForCultAction then
            // queues one step on the chosen track.
            messageManager.InteractionSpendPriestForCult(activeplayer.Id);
        }

        private static void ExecuteOptionalAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            OptionalAction optionalAction = (OptionalAction)action;
            game.RoundDescription.CurrentPlayerID = activeplayer.Id;
            game.RoundDescription.ReplyType = ReplyType.BoolReply;
            game.RoundDescription.ActionToComplete = action;
            // The action's Preconditions were tested in CheckAndExecuteAction before this prompt,
            // so an offer whose precondition fails is never shown. A yes in SelectedBool queues
            // the wrapped Action in CompleteOptionalAction.
            messageManager.InteractionOptional(activeplayer.Id, optionalAction.LocaString, optionalAction.LocaValue);
        }

        /// <summary>
        /// Offers power to a neighbour of a newly built field. Taking more than 1 power costs
        /// gainedmana - 1 score.
        /// </summary>
        private static void ExecuteEarnNeighboringManaAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            EarnNeighboringManaAction earnNeighborAction = (EarnNeighboringManaAction)action;
            // The gain is worked out from the map around TargetField for activeplayer, who at this
            // point is the neighbour being offered power.
            int gainedmana = Model.Controllers.MapController.GetManaGain(game.Map, earnNeighborAction.TargetField, activeplayer, false);
            // A zero gain, for example when the bowls are full, skips everything.
            if (gainedmana == 0)
            {
                ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
                return;
            }
            // The spawner is the owner of the target field, that is, the builder.
            Player spawner = game.Players[game.Map.Fields[earnNeighborAction.TargetField].Owner];
            // Accepted without asking when it is a single free token and no prompt is needed for
            // Cultist or Acolyte builders, unless acceptance is always asked or the player already
            // agreed.
            if ((gainedmana == 1 && (((spawner.Faction != FactionType.Acolytes && spawner.Faction != FactionType.Cultists) || game.RoundDescription.AlreadyGettingMana) && !game.alwaysAskForManaAcceptance)) || earnNeighborAction.AlreadyAccepted)
            {
                // Marks that someone accepted power. Syphon checks this to reward the builder.
                game.RoundDescription.AlreadyGettingMana = true;
                // Example: a gain of 3 costs 2 score, and a gain of 1 costs nothing.
                int scorecost = gainedmana - 1;
                // Uses up the player's auto-accept score allowance.
                activeplayer.ScoreSacrificeForPower -= scorecost;
                // The score cost rides on the queued EarnRessourceAction as ScoreCost, so
                // CheckAndExecuteAction deducts it when that action runs. The power itself is
                // cycled through the bowls there too.
                game.RoundDescription.EnqueuedActions.Insert(0, new EarnRessourceAction() { RessourceDict = new Dictionary<RessourceType, int>() { { RessourceType.ManaPool1, gainedmana } }, ScoreCost = scorecost, IncomeSource = IncomeSource.Syphon });
                ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
            }
            else
            {
                // AI games and copies always queue the prompt. MinScorePrecondition drops it if
                // the score cannot pay.
                if (game.MetaGameInfos.GameType == garvoVo.BaseLogic.BaseModel.GameType.selbetiaWithAI || game.Copy)
                {
                    // The wrapped EarnNeighboringManaAction has AlreadyAccepted set, so a yes
                    // re-enters the accepted branch above, which works out the gain again when it
                    // runs. It is inserted at the front, so this prompt comes next.
                    game.RoundDescription.EnqueuedActions.Insert(0, new OptionalAction()
                    {
                        LocaString = "Optional_EarnNeighboringMana",
                        LocaValue = earnNeighborAction.TargetField,
                        Action = new EarnNeighboringManaAction()
                        {
                            AlreadyAccepted = true,
                            TargetField = earnNeighborAction.TargetField
                        },
                        Preconditions = new List<Model.Preconditions.PreconditionBase>()
                        {
                            new Model.Preconditions.MinScorePrecondition()
                            {
                                Amount = gainedmana - 1
                            }
                        }
                    });
                    ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
                }
                else
                {
                    // haspower is true when at least one token sits in bowl 1 or bowl 2, the bowls
                    // that tokens can move out of.
                    bool haspower = activeplayer.Ressources[(int)RessourceType.ManaPool1] > 0 || activeplayer.Ressources[(int)RessourceType.ManaPool2] > 0;
                    int scorecost = gainedmana - 1;
                    // A human is asked, by a later queued prompt, when power is set to manual,
                    // when there are no tokens to move, when the score cost exceeds the allowance,
                    // or when the player rejects this builder's faction.
                    if (activeplayer.ManualPower || !haspower || scorecost > activeplayer.ScoreSacrificeForPower || ((spawner.Faction == FactionType.Acolytes && activeplayer.RejectPowerFromAcolyte && !game.RoundDescription.AlreadyGettingMana) || (spawner.Faction == FactionType.Cultists && activeplayer.RejectPowerFromCultist && !game.RoundDescription.AlreadyGettingMana)))
                    {
                        // The prompt is queued behind an end-turn and a turn handback, so the
                        // neighbour decides during their own turn.
                        if (activeplayer.ManualPower && haspower)
                        {
                            // Only the ManualPower-with-tokens case queues a prompt. In the other
                            // cases of this branch nothing is queued and the offer ends with
                            // nothing gained. These three entries are appended at the back of the
                            // queue.
                            game.RoundDescription.EnqueuedActions.Add(new EndTurnAction());
                            game.RoundDescription.EnqueuedActions.Add(new ChangeActivePlayerAction()
                            {
                                NewPlayerId = activeplayer.Id
                            });
                            game.RoundDescription.EnqueuedActions.Add(new OptionalAction()
                            {
                                LocaString = "Optional_EarnNeighboringMana",
                                LocaValue = earnNeighborAction.TargetField,
                                Action = new EarnNeighboringManaAction()
                                {
                                    AlreadyAccepted = true,
                                    TargetField = earnNeighborAction.TargetField
                                },
                                Preconditions = new List<Model.Preconditions.PreconditionBase>()
                                {
                                    new Model.Preconditions.MinScorePrecondition()
                                    {
                                        Amount = gainedmana - 1
                                    }
                                }
                            });
                        }
                        ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
                    }
                    else
                    {
                        // Within the auto-accept rules, it is accepted and re-run once through the
                        // accepted branch above.
                        earnNeighborAction.AlreadyAccepted = true;
                        // The second pass takes the accepted branch at once, because
                        // AlreadyAccepted is now set on this same object.
                        ActionController.ExecuteEarnNeighboringManaAction(earnNeighborAction, game, activeplayer, messageManager);
                    }
                }
            }
        }

        /// <summary>
        /// The choice of which building to upgrade is made in CompleteUpgradeBuildingAction.
        /// </summary>
        private static void ExecuteUpgradeBuildingAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            UpgradeBuildingAction upgradeAction = (UpgradeBuildingAction)action;
            game.RoundDescription.CurrentPlayerID = activeplayer.Id;
            game.RoundDescription.ReplyType = ReplyType.IntegerReply;
            game.RoundDescription.ActionToComplete = action;
            // FromBuilding and ToBuilding are sent with the prompt. The chosen field id comes back
            // in SelectedInteger, and CompleteUpgradeBuildingAction checks it against
            // FromBuilding.
            messageManager.InteractionChoseBuildingToUpgrade(activeplayer.Id, upgradeAction.FromBuilding, upgradeAction.ToBuilding);
        }

        private static void ExecuteUpgradeShovelAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            // Lowers the workers needed per shovel, with no lower bound.
            activeplayer.ShovelWorkerCost -= 1;
            // Example: a ShovelWorkerCost of 3 becomes 2, so a 2-shovel terraform then needs 4
            // workers instead of 6.
            messageManager.DisplayShovelUpgraded(activeplayer.Id, activeplayer.ShovelWorkerCost);
            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        private static void ExecuteUpgradeBoatAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            // Raises the level by exactly one per run.
            activeplayer.CurrentBoat += 1;
            messageManager.DisplayBoatUpgraded(activeplayer.Id, activeplayer.CurrentBoat);
            // A higher boat level extends reach.
            Model.Controllers.MapController.SetOpenFieldsInRange(game, activeplayer);
            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        private static void ExecuteAddSpecialAbilityAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            AddSpecialAbilityAction addspecialabilityaction = (AddSpecialAbilityAction)action;
            // The ability value is added as given; this method does not test whether the player
            // already has it.
            activeplayer.SpecialAbilities.Add(addspecialabilityaction.NewAbility);
            messageManager.DisplayAddSpecialAbility(activeplayer.Id, addspecialabilityaction.NewAbility);
            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        private static void ExecuteAddActionTypeTriggerAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            // Registers an action that DoFollowupAction queues every time an action of the given
            // type resolves.
            AddActionTypeTriggerActionAction addActionTypeTriggerAction = (AddActionTypeTriggerActionAction)action;
            // The list for a type is created on first use, so the append below always has a list
            // to add to.
            if (!activeplayer.ActionTypeTriggers.ContainsKey(addActionTypeTriggerAction.ActionType))
            {
                activeplayer.ActionTypeTriggers[addActionTypeTriggerAction.ActionType] = new List<TXMActionBase>();
            }
            // The trigger object is stored as given, not copied, so every later firing queues this
            // same instance. Triggers marked RoundAction can later be removed by
            // ExecuteCleanupRoundAction.
            activeplayer.ActionTypeTriggers[addActionTypeTriggerAction.ActionType].Add(addActionTypeTriggerAction.NewAction);
            messageManager.DisplayAddActionTypeTrigger(activeplayer.Id, addActionTypeTriggerAction.ActionType, addActionTypeTriggerAction.NewAction);
            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        private static void ExecuteAddIncomeActionAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            AddIncomeActionAction addIcomeAction = (AddIncomeActionAction)action;
            // The income action is stored as given, without a copy.
            activeplayer.AdditionalIncomeActions.Add(addIcomeAction.IncomeAction);
            messageManager.DisplayAddIncomeAction(activeplayer.Id, addIcomeAction.IncomeAction);
            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        private static void ExecuteAddPlayerActionAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            AddPlayerActionAction addPlayerAction = (AddPlayerActionAction)action;
            // Faction actions go to the front of the list and others to the back. The action is
            // copied so that its exhausted state belongs to this player.
            if (addPlayerAction.NewAction.Marker == MarkerType.FactionAction)
            {
                // Example: with [X, Y] already held, a faction action gives [F, X, Y], while any
                // other action gives [X, Y, F].
                activeplayer.AdditionalActions.Insert(0, TXMActionBase.CopyAction(addPlayerAction.NewAction));
            }
            else
            {
                activeplayer.AdditionalActions.Add(TXMActionBase.CopyAction(addPlayerAction.NewAction));
            }
            // The message carries the original action, not the stored copy.
            messageManager.DisplayAddPlayerAction(activeplayer.Id, addPlayerAction.NewAction);
            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        private static void ExecuteChangeCityCostAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            ChangeCityCostAction changeCityCostAction = (ChangeCityCostAction)action;
            // Replaces the previous cost outright.
            activeplayer.CityPowerCost = changeCityCostAction.NewCost;
            messageManager.DisplayChangeCityCost(activeplayer.Id, changeCityCostAction.NewCost);
            // A cheaper city power can turn existing groups into cities, so every owned field not
            // yet in a city is checked again.
            foreach (int fieldId in activeplayer.OwnedFields)
            {
                // A CityIndex of 0 or less is taken to mean not yet in a city. Fields already in a
                // city are not checked again.
                if (game.Map.Fields[fieldId].CityIndex <= 0)
                {
                    // Called with four arguments, without the false passed by the placement
                    // methods.
                    Model.Controllers.MapController.CheckForCity(game.Map, game, activeplayer, fieldId);
                }
            }
            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        /// <summary>
        /// General resource gain: clamps priests to the supply, orders cult gains and advances cult
        /// tracks with their power bonuses.
        /// </summary>
        private static void ExecuteEarnRessourceAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            EarnRessourceAction earnRessourcesAction = (EarnRessourceAction)action;
            // A copy is used so that the clamped priests and the reported amounts do not change
            // the action's template.
            Dictionary<RessourceType, int> earnedressources = new Dictionary<RessourceType, int>(earnRessourcesAction.RessourceDict);
            if (earnedressources.ContainsKey(RessourceType.Priest))
            {
                if (earnedressources[RessourceType.Priest] > activeplayer.Ressources[(int)RessourceType.PriestsLeft])
                {
                    // Example: 3 priests with 1 left in the supply gives 1. This capped value is
                    // what the later steps and the message use.
                    earnedressources[RessourceType.Priest] = activeplayer.Ressources[(int)RessourceType.PriestsLeft];
                }
                // Each priest gained by Riverwalkers queues an optional offer to spend it on a new
                // colour they may build on.
                if (activeplayer.Faction == FactionType.Riverwalkers && earnedressources[RessourceType.Priest] > 0)
                {
                    // Example: 2 priests queue 2 offers, each charging 1 priest if accepted. They
                    // are inserted at the front before DoFollowupAction, so this action's
                    // follow-ups and triggers, and any cult power queued below, run ahead of them.
                    for (int i = 0; i < earnedressources[RessourceType.Priest]; i++)
                    {
                        game.RoundDescription.EnqueuedActions.Insert(0, new OptionalAction()
                        {
                            Action = new AddPlacementSpecialAbilityAction()
                            {
                                PaymentDict = new Dictionary<RessourceType, int>()
                                {
                                    { RessourceType.Priest, 1 }
                                }
                            },
                            LocaString = "Optional_AddPlacementSpecialAbility",
                            Preconditions = new List<Model.Preconditions.PreconditionBase>() { new Model.Preconditions.PlacementSpecialAbilityLeftPrecondition() }
                        });
                    }
                }
            }
            //Handle 10 cult
            List<KeyValuePair<RessourceType, int>> orderedGainedRessources = earnedressources.ToList();
            // For a player who declines the top space of a cult, that cult is moved to the end so
            // that other cults resolve first. The same is done for each of the four cults below.
            if (activeplayer.RejectAir10 && earnedressources.ContainsKey(RessourceType.CultAir))
            {
                // Example: with RejectAir10 and gains {CultAir 2, CultFire 1}, the order becomes
                // CultFire then CultAir. The order matters because a key is used per step at space
                // 10, so a track processed earlier can use up the last key before Air gets there.
                int airindex = -1;
                int airamount = 0;
                for (int i = 0; i < orderedGainedRessources.Count; i++)
                {
                    if (orderedGainedRessources[i].Key == RessourceType.CultAir)
                    {
                        airindex = i;
                        airamount = orderedGainedRessources[i].Value;
                        break;
                    }
                }
                if (airindex != -1)
                {
                    // RemoveAt followed by Add moves the entry to the end with the same amount.
                    orderedGainedRessources.RemoveAt(airindex);
                    orderedGainedRessources.Add(new KeyValuePair<RessourceType, int>(RessourceType.CultAir, airamount));
                }
            }
            // Same move as for Air, applied to the Earth track.
            if (activeplayer.RejectEarth10 && earnedressources.ContainsKey(RessourceType.CultEarth))
            {
                int earthindex = -1;
                int earthamount = 0;
                for (int i = 0; i < orderedGainedRessources.Count; i++)
                {
                    if (orderedGainedRessources[i].Key == RessourceType.CultEarth)
                    {
                        earthindex = i;
                        earthamount = orderedGainedRessources[i].Value;
                        break;
                    }
                }
                if (earthindex != -1)
                {
                    orderedGainedRessources.RemoveAt(earthindex);
                    orderedGainedRessources.Add(new KeyValuePair<RessourceType, int>(RessourceType.CultEarth, earthamount));
                }
            }
            // Same move as for Air, applied to the Fire track.
            if (activeplayer.RejectFire10 && earnedressources.ContainsKey(RessourceType.CultFire))
            {
                int fireindex = -1;
                int fireamount = 0;
                for (int i = 0; i < orderedGainedRessources.Count; i++)
                {
                    if (orderedGainedRessources[i].Key == RessourceType.CultFire)
                    {
                        fireindex = i;
                        fireamount = orderedGainedRessources[i].Value;
                        break;
                    }
                }
                if (fireindex != -1)
                {
                    orderedGainedRessources.RemoveAt(fireindex);
                    orderedGainedRessources.Add(new KeyValuePair<RessourceType, int>(RessourceType.CultFire, fireamount));
                }
            }
            // Same move as for Air, applied to the Water track. When several are rejected, they
            // end up in the order Air, Earth, Fire, Water at the end of the list.
            if (activeplayer.RejectWater10 && earnedressources.ContainsKey(RessourceType.CultWater))
            {
                int waterindex = -1;
                int wateramount = 0;
                for (int i = 0; i < orderedGainedRessources.Count; i++)
                {
                    if (orderedGainedRessources[i].Key == RessourceType.CultWater)
                    {
                        waterindex = i;
                        wateramount = orderedGainedRessources[i].Value;
                        break;
                    }
                }
                if (waterindex != -1)
                {
                    orderedGainedRessources.RemoveAt(waterindex);
                    orderedGainedRessources.Add(new KeyValuePair<RessourceType, int>(RessourceType.CultWater, wateramount));
                }
            }

            // Entries are applied in the reordered list order. Entries that were not moved keep
            // the order that ToList produced from the dictionary.
            foreach (KeyValuePair<RessourceType, int> kv in orderedGainedRessources)
            {
                if (kv.Key == RessourceType.ManaPool1)
                {
                    // Each token moves bowl 1 to bowl 2, then bowl 2 to bowl 3. When all power is
                    // in bowl 3, the extra is lost.
                    for (int i = 0; i < kv.Value; i++)
                    {
                        // Example: 4 power with bowl 1 = 2 and bowl 2 = 0 moves the first two
                        // tokens to bowl 2, then the next two move on from bowl 2 to bowl 3. This
                        // ends with bowl 1 and bowl 2 at 0 and bowl 3 two higher.
                        if (activeplayer.Ressources[(int)RessourceType.ManaPool1] > 0)
                        {
                            activeplayer.Ressources[(int)RessourceType.ManaPool1]--;
                            activeplayer.Ressources[(int)RessourceType.ManaPool2]++;
                        }
                        else if (activeplayer.Ressources[(int)RessourceType.ManaPool2] > 0)
                        {
                            activeplayer.Ressources[(int)RessourceType.ManaPool2]--;
                            activeplayer.Ressources[(int)RessourceType.ManaPool3]++;
                        }
                    }
                }
                else if (kv.Key == RessourceType.CultFire || kv.Key == RessourceType.CultAir || kv.Key == RessourceType.CultEarth || kv.Key == RessourceType.CultWater)
                {
                    RessourceType currentCultType = kv.Key;
                    // Power from this track's steps is totalled across the whole gain and queued
                    // once.
                    int cultmanagained = 0;
                    // One loop turn per step. A step that cannot be taken adds nothing, and
                    // because the value no longer changes, the track stays blocked for the rest of
                    // this gain.
                    for (int i = 0; i < kv.Value; i++)
                    {
                        // Space 10 needs a key and must be unoccupied; otherwise the track stops
                        // at 9 and steps past that are lost.
                        if (activeplayer.Ressources[(int)currentCultType] < 9 || (activeplayer.Ressources[(int)currentCultType] == 9 && activeplayer.Ressources[(int)RessourceType.Key] > 0 && NoOneInSpot10(game, currentCultType)))
                        {
                            // Example: 8 gaining 3, with a key and space 10 free, goes to 9 and
                            // then to 10 for 3 power and one key; the third step is lost. Without
                            // a key it stops at 9 and no power is queued.
                            activeplayer.Ressources[(int)currentCultType]++;
                            // Power bonus on reaching a space: 3 gives 1, 5 and 7 give 2 each, and
                            // 10 gives 3 and costs a key. For example, 2 to 7 gives 5 power.
                            if (activeplayer.Ressources[(int)currentCultType] == 3)
                            {
                                cultmanagained += 1;
                            }
                            else if (activeplayer.Ressources[(int)currentCultType] == 5 || activeplayer.Ressources[(int)currentCultType] == 7)
                            {
                                cultmanagained += 2;
                            }
                            else if (activeplayer.Ressources[(int)currentCultType] == 10)
                            {
                                cultmanagained += 3;
                                // The key is used up only when space 10 is actually reached.
                                activeplayer.Ressources[(int)RessourceType.Key]--;
                                messageManager.DisplayPayedRessources(activeplayer.Id, new Dictionary<RessourceType, int>() { { RessourceType.Key, 1 } });
                            }
                        }
                    }
                    // Zero power queues nothing. Power is inserted at the front, and
                    // DoFollowupAction later inserts in front of it, so this action's follow-ups
                    // and triggers run before the cult power.
                    if (cultmanagained > 0)
                    {
                        // The cult power is queued as its own action, so it flows through the
                        // bowls after this gain.
                        game.RoundDescription.EnqueuedActions.Insert(0, new EarnRessourceAction() { RessourceDict = new Dictionary<RessourceType, int>() { { RessourceType.ManaPool1, cultmanagained } }, IncomeSource = IncomeSource.Cult });
                    }
                }
                else if (kv.Key == RessourceType.Priest)
                {
                    // Priests are taken from the supply; the gain was already capped to it above.
                    activeplayer.Ressources[(int)RessourceType.PriestsLeft] -= kv.Value;
                    activeplayer.Ressources[(int)RessourceType.Priest] += kv.Value;
                }
                else
                {
                    // Any other type is added directly, with no cap.
                    activeplayer.Ressources[(int)kv.Key] += kv.Value;
                }
            }
            // The message shows earnedressources: priests after the cap, but power and cult steps
            // at their nominal amounts, including steps lost at 9 and power lost when the bowls
            // are already full.
            messageManager.DisplayRessourceEarned(activeplayer.Id, earnedressources, earnRessourcesAction.IncomeSource);
            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        /// <summary>
        /// True when no player is at 10 on this cult. Only one player may stand on the top space.
        /// </summary>
        public static bool NoOneInSpot10(Game game, RessourceType cult)
        {
            // The active player is included in the scan. When this is called from the cult loop,
            // that player stands at 9, so only other players can block the space.
            foreach (KeyValuePair<Guid, Player> kv in game.Players)
            {
                if (kv.Value.Ressources[(int)cult] == 10)
                {
                    return false;
                }
            }
            return true;
        }

        private static void ExecuteChoseMiracleAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            // With no miracle left that the player may claim, the choice is skipped.
            bool anyreachablemiracles = false;
            foreach (KeyValuePair<int, Miracle> miracle in game.AllMiracles)
            {
                // A miracle counts as claimable when it still has uses left and this player has
                // not claimed it.
                if (miracle.Value.UsageAmount > 0 && !activeplayer.ClaimedMiracles.Contains(miracle.Key))
                {
                    anyreachablemiracles = true;
                    break;
                }
            }
            if (!anyreachablemiracles)
            {
                // With nothing claimable, the action resolves without a prompt and the chain
                // continues.
                ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
                return;
            }
            game.RoundDescription.CurrentPlayerID = activeplayer.Id;
            game.RoundDescription.ReplyType = ReplyType.IntegerReply;
            game.RoundDescription.ActionToComplete = action;
            // SelectedInteger is the key into game.AllMiracles, which CompleteChoseMiracleAction
            // checks again.
            messageManager.InteractionChoseMiracle(activeplayer.Id);
        }

        private static void ExecuteAddCoinToUnusedScrollsAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            List<int> coinbonusscrolls = new List<int>();
            for (int i = 0; i < game.RoundScrolls.Count; i++)
            {
                // Unclaimed scrolls gain one coin each round, which is paid to the next player who
                // takes it.
                if (game.RoundScrolls[i].CurrentOwner == Guid.Empty)
                {
                    // Example: a scroll left unclaimed through two runs of this action carries 2
                    // coins, which are paid out and reset in CompleteExchangeRoundScrollAction.
                    game.RoundScrolls[i].BonusCoins += 1;
                    coinbonusscrolls.Add(i);
                }
            }
            // The message lists scroll indexes, and it is sent even when no scroll gained a coin.
            messageManager.DisplayCoinBonusScrolls(coinbonusscrolls);
            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        private static void ExecuteExchangeRoundScrollAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            // Before the last round the passing player picks a new scroll. In the last round the
            // scroll is only returned and its pass actions run.
            if (game.RoundIndex < game.Rounds.Count - 1)
            {
                // SelectedInteger is the new scroll's index in game.RoundScrolls, read by
                // CompleteExchangeRoundScrollAction.
                game.RoundDescription.CurrentPlayerID = activeplayer.Id;
                game.RoundDescription.ReplyType = ReplyType.IntegerReply;
                game.RoundDescription.ActionToComplete = action;
                messageManager.InteractionExchangeScroll(activeplayer.Id);
            }
            else
            {
                messageManager.DisplayScrollReturned(activeplayer.Id, activeplayer.CurrentRoundScrollIndex);
                // Pass actions are inserted at the front one at a time, so the last one in the
                // list runs first.
                foreach (TXMActionBase roundaction in game.RoundScrolls[activeplayer.CurrentRoundScrollIndex].PassActions)
                {
                    game.RoundDescription.EnqueuedActions.Insert(0, roundaction);
                }
                game.RoundScrolls[activeplayer.CurrentRoundScrollIndex].CurrentOwner = Guid.Empty;
                ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
            }
        }

        private static void ExecutePlaceHouseFreelyAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            game.RoundDescription.CurrentPlayerID = activeplayer.Id;
            game.RoundDescription.ReplyType = ReplyType.IntegerReply;
            game.RoundDescription.ActionToComplete = action;
            messageManager.InteractionPlaceHouseFreely(activeplayer.Id);
        }

        private static void ExecuteChangeActivePlayerAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            ChangeActivePlayerAction changePlayerAction = (ChangeActivePlayerAction)action;
            // Only reassigns when the player changes. The chain then continues as the new player.
            if (game.CurrentPlayer != changePlayerAction.NewPlayerId)
            {
                // The game-wide current player and the RoundDescription player are updated
                // together.
                game.CurrentPlayer = changePlayerAction.NewPlayerId;
                game.RoundDescription.CurrentPlayerID = game.CurrentPlayer;
            }
            // The new player's object is passed on even when the player is unchanged, so every
            // follow-up runs for NewPlayerId.
            ActionController.DoFollowupAction(action, game, game.Players[changePlayerAction.NewPlayerId], messageManager);
        }

        private static void ExecuteSetVulcanColorAction(TXMActionBase action, Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            game.RoundDescription.CurrentPlayerID = activeplayer.Id;
            game.RoundDescription.ReplyType = ReplyType.FieldColorReply;
            game.RoundDescription.ActionToComplete = action;
            // The colour arrives in SelectedColor. When this comes from
            // CompleteChoseFactionAction, SelectedFaction from the earlier faction reply is still
            // in RoundDescription when CompleteSetVulcanColorAction reads it.
            messageManager.InteractionChooseVulcanColor(activeplayer.Id);
        }

        /// <summary>
        /// Resumes the action stored in ActionToComplete with the player's reply held in
        /// RoundDescription.
        /// </summary>
        public static void CompleteAction(Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            // The stored action is not passed along. Each Complete method reads ActionToComplete
            // and the Selected reply fields from RoundDescription itself.
            switch (game.RoundDescription.ActionToComplete.Type)
            {
                case ActionType.Teleport:
                    CompleteTeleportAction(game, activeplayer, messageManager);
                    break;
                case ActionType.ChoseCityBonus:
                    CompleteChoseCityBonusAction(game, activeplayer, messageManager);
                    break;
                case ActionType.ChangeColor:
                    CompleteChangeColorAction(game, activeplayer, messageManager);
                    break;
                case ActionType.AddPlacementSpecialAbility:
                    CompleteAddPlacementSpecialAbilityAction(game, activeplayer, messageManager);
                    break;
                case ActionType.SetVulcanColor:
                    CompleteSetVulcanColorAction(game, activeplayer, messageManager);
                    break;
                case ActionType.PlaceHouseFreely:
                    CompletePlaceHouseFreelyAction(game, activeplayer, messageManager);
                    break;
                case ActionType.ExchangeRoundScroll:
                    CompleteExchangeRoundScrollAction(game, activeplayer, messageManager);
                    break;
                case ActionType.ChoseMiracle:
                    CompleteChoseMiracleAction(game, activeplayer, messageManager);
                    break;
                case ActionType.UpgradeBuilding:
                    CompleteUpgradeBuildingAction(game, activeplayer, messageManager);
                    break;
                case ActionType.Optional:
                    CompleteOptionalAction(game, activeplayer, messageManager);
                    break;
                case ActionType.PlacePriestForCult:
                    CompletePlacePriestForCultAction(game, activeplayer, messageManager);
                    break;
                case ActionType.SpendPriestForCult:
                    CompleteSpendPriestForCultAction(game, activeplayer, messageManager);
                    break;
                case ActionType.PlaceBridge:
                    CompletePlaceBridge(game, activeplayer, messageManager);
                    break;
                case ActionType.Terraform:
                    CompleteTerraformAction(game, activeplayer, messageManager);
                    break;
                case ActionType.TerraformToColor:
                    CompleteTerraformToColorAction(game, activeplayer, messageManager);
                    break;
                case ActionType.EarnChosenCult:
                    CompleteEarnChosenCultAction(game, activeplayer, messageManager);
                    break;
                case ActionType.ChoseFaction:
                    CompleteChoseFactionAction(game, activeplayer, messageManager);
                    break;
                case ActionType.MermaidCityConnection:
                    CompleteMermaidCityConnectionAction(game, activeplayer, messageManager);
                    break;
                case ActionType.PayChosenCult:
                    CompletePayChosenCultAction(game, activeplayer, messageManager);
                    break;
                case ActionType.SpendOrBurnPower:
                    CompleteSpendOrBurnPowerAction(game, activeplayer, messageManager);
                    break;
                case ActionType.RiverwalkerPlaceHouse:
                    CompleteRiverwalkerPlaceHouseAction(game, activeplayer, messageManager);
                    break;
                default:
                    throw new Exception("Complete action of type " + game.RoundDescription.ActionToComplete.Type + " not implemented.");
            }
        }

        /// <summary>
        /// Like ExecutePlaceHouseAction, but the field comes from the reply and the house cost is
        /// charged here. Neighbours are not sorted by turn order.
        /// </summary>
        private static void CompleteRiverwalkerPlaceHouseAction(Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            RiverwalkerPlaceHouseAction action = (RiverwalkerPlaceHouseAction)game.RoundDescription.ActionToComplete;
            MapField field = game.Map.Fields[game.RoundDescription.SelectedInteger];
            // The field colour is checked before occupancy, as in ExecutePlaceHouseAction.
            Model.Controllers.PlayerController.CheckPlayerFieldColor(activeplayer, field, game);
            if (field.Building != BuildingType.None)
            {
                throw new Exception("Field is already occupied with: " + field.Building);
            }
            field.Building = BuildingType.House;
            field.Owner = activeplayer.Id;
            activeplayer.OwnedFields.Add(field.Id);
            // Paid after ownership is set, so a failed payment leaves the field claimed.
            ExecutePayment(activeplayer.BuildHouseAction.PaymentDict, game, activeplayer, messageManager);
            Model.Controllers.MapController.CheckForCity(game.Map, game, activeplayer, field.Id, false);
            activeplayer.Ressources[(int)RessourceType.Houses]++;
            // Unlike ExecutePlaceHouseAction, the neighbour list is used in the order that
            // GetForeignNeighbors returns it.
            List<Guid> neighbors = Model.Controllers.MapController.GetForeignNeighbors(game, field.Id, false);
            foreach (Guid neighborid in neighbors)
            {
                game.RoundDescription.EnqueuedActions.Add(new ChangeActivePlayerAction()
                {
                    NewPlayerId = neighborid
                });
                game.RoundDescription.EnqueuedActions.Add(new EarnNeighboringManaAction() { TargetField = field.Id });
            }
            if (neighbors.Count > 0)
            {
                game.RoundDescription.EnqueuedActions.Add(new ChangeActivePlayerAction()
                {
                    NewPlayerId = activeplayer.Id
                });
                if (activeplayer.Faction == FactionType.Cultists || activeplayer.Faction == FactionType.Shapeshifters)
                {
                    game.RoundDescription.EnqueuedActions.Add(new SyphonAction());
                }
                if (activeplayer.TakeTurnAfterSyphon)
                {
                    game.RoundDescription.EnqueuedActions.Add(new EndTurnAction());
                }
            }
            messageManager.DisplayPlaceBuilding(activeplayer.Id, field.Id, BuildingType.House);
            Model.Controllers.MapController.SetOpenFieldsInRange(game, activeplayer);
            for (int i = 0; i < game.PlayerGuidsSorted.Count; i++)
            {
                Guid playerid = game.PlayerGuidsSorted[i];
                if (playerid != activeplayer.Id)
                {
                    game.Players[playerid].OpenFieldsInRange.Remove(field.Id);
                    game.Players[playerid].FieldsInTeleportRange.Remove(field.Id);
                }
            }
            ActionController.DoFollowupAction(game.RoundDescription.ActionToComplete, game, activeplayer, messageManager);
        }

        private static void CompleteSpendOrBurnPowerAction(Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            SpendOrBurnPowerAction action = (SpendOrBurnPowerAction)game.RoundDescription.ActionToComplete;
            // Yes spends the amount from bowl 3 back to bowl 1. No burns tokens starting in bowl
            // 1, then bowl 2, then bowl 3.
            if (game.RoundDescription.SelectedBool)
            {
                // When this action is queued by CompleteChangeColorAction, bowl 3 held at least 3
                // at that point; nothing here checks the balance again.
                activeplayer.Ressources[(int)RessourceType.ManaPool1] += action.Amount;
                activeplayer.Ressources[(int)RessourceType.ManaPool3] -= action.Amount;
                messageManager.DisplayPayedRessources(activeplayer.Id, new Dictionary<RessourceType, int>() { { RessourceType.ManaPool3, action.Amount } });
            }
            else
            {
                // Removed tokens are gone, not cycled. For example, amount 3 with bowl 1 = 1 and
                // bowl 2 = 4 leaves bowl 1 = 0 and bowl 2 = 2.
                int amounttoburn = action.Amount;
                if (activeplayer.Ressources[(int)RessourceType.ManaPool1] >= amounttoburn)
                {
                    activeplayer.Ressources[(int)RessourceType.ManaPool1] -= amounttoburn;
                }
                else
                {
                    amounttoburn -= activeplayer.Ressources[(int)RessourceType.ManaPool1];
                    activeplayer.Ressources[(int)RessourceType.ManaPool1] = 0;
                    if (activeplayer.Ressources[(int)RessourceType.ManaPool2] >= amounttoburn)
                    {
                        activeplayer.Ressources[(int)RessourceType.ManaPool2] -= amounttoburn;
                    }
                    else
                    {
                        amounttoburn -= activeplayer.Ressources[(int)RessourceType.ManaPool2];
                        activeplayer.Ressources[(int)RessourceType.ManaPool2] = 0;
                        if (activeplayer.Ressources[(int)RessourceType.ManaPool3] >= amounttoburn)
                        {
                            // Example: an amount of 5 with bowls at 1, 2 and 4 empties bowl 1 (4
                            // left), then bowl 2 (2 left), then takes 2 from bowl 3, leaving it at
                            // 2.
                            activeplayer.Ressources[(int)RessourceType.ManaPool3] -= amounttoburn;
                        }
                        else
                        {
                            // Throws once all three bowls together hold less than the amount. By
                            // then bowls 1 and 2 have already been set to 0.
                            throw new Exception("Can't affort to throw away more power");
                        }
                    }
                }
                // Reported as a ManaPool1 payment of the full amount, whichever bowls the tokens
                // came from.
                messageManager.DisplayPayedRessources(activeplayer.Id, new Dictionary<RessourceType, int>() { { RessourceType.ManaPool1, action.Amount } });
            }
            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        private static void CompletePayChosenCultAction(Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            PayChosenCultAction action = (PayChosenCultAction)game.RoundDescription.ActionToComplete;
            // Only the four cult tracks are valid answers.
            bool isCult = game.RoundDescription.SelectedRessource == RessourceType.CultAir;
            isCult = isCult || game.RoundDescription.SelectedRessource == RessourceType.CultFire;
            isCult = isCult || game.RoundDescription.SelectedRessource == RessourceType.CultEarth;
            isCult = isCult || game.RoundDescription.SelectedRessource == RessourceType.CultWater;
            if (!isCult)
            {
                throw new Exception("Player didn't choose a cult");
            }
            // Example: a track at 5 paying 2 goes to 3. Only the track value is lowered, and no
            // power is taken back.
            if (activeplayer.Ressources[(int)game.RoundDescription.SelectedRessource] < action.Amount)
            {
                throw new Exception("Not enough cult to pay for action");
            }
            activeplayer.Ressources[(int)game.RoundDescription.SelectedRessource] -= action.Amount;
            messageManager.DisplayPayedRessources(activeplayer.Id, new Dictionary<RessourceType, int>() { { game.RoundDescription.SelectedRessource, action.Amount } });
            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        private static void CompleteMermaidCityConnectionAction(Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            int mapFieldId = game.RoundDescription.SelectedInteger;
            // The field must complete a city, or the action throws.
            bool createdcity = Model.Controllers.MapController.CheckForCity(game.Map, game, activeplayer, mapFieldId);
            if (!createdcity)
            {
                throw new Exception("Couldn't build a city for the mermaids!");
            }
            // DontEnd, set when the prompt was sent, is left as it is.
            ActionController.DoFollowupAction(game.RoundDescription.ActionToComplete, game, activeplayer, messageManager);
        }

        private static void CompleteChoseFactionAction(Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            // Neither branch calls DoFollowupAction. The chain goes on through the
            // CheckAndExecuteAction calls below instead.
            FactionType choice = game.RoundDescription.SelectedFaction;
            // These factions must first choose the colour they stand for, so faction setup is
            // deferred to CompleteSetVulcanColorAction.
            if (choice == FactionType.IceMaidens || choice == FactionType.Yetis || choice == FactionType.Riverwalkers || choice == FactionType.Shapeshifters)
            {
                // Run directly rather than queued, so the colour prompt comes at once, while
                // SelectedFaction still holds this choice for CompleteSetVulcanColorAction.
                ActionController.CheckAndExecuteAction(new SetVulcanColorAction(), game, activeplayer, messageManager);
            }
            else
            {
                FactionFactory.AddFactionToPlayer(game, activeplayer, choice);
                // The next player in sorted order chooses next. Past the end, the phase moves on.
                int playeridx = game.PlayerGuidsSorted.IndexOf(activeplayer.Id);
                // Example: with 3 players and this one at index 1, index 2 chooses next. At index
                // 2, the next index is 3, which is past the end.
                playeridx++;
                messageManager.DisplayPlayerChoseFaction(activeplayer.Id, choice);
                if (playeridx < game.PlayerGuidsSorted.Count)
                {
                    // With AI or simulation the next choice runs directly. With humans it is
                    // queued behind an end of turn.
                    if (game.MetaGameInfos.GameType == garvoVo.BaseLogic.BaseModel.GameType.selbetiaWithAI || activeplayer.IsAI || game.MetaGameInfos.GameType == garvoVo.BaseLogic.BaseModel.GameType.Simulator)
                    {
                        game.CurrentPlayer = game.PlayerGuidsSorted[playeridx];
                        // The next player's choice starts as a nested call, not through the queue.
                        ActionController.CheckAndExecuteAction(new ChoseFactionAction(), game, game.Players[game.CurrentPlayer], messageManager);
                    }
                    else
                    {
                        game.RoundDescription.EnqueuedActions.Add(new ChangeActivePlayerAction()
                        {
                            NewPlayerId = game.PlayerGuidsSorted[playeridx]
                        });
                        game.RoundDescription.EnqueuedActions.Add(new ChoseFactionAction());
                        // The end-turn runs at once. For a human outside a copy with DontEnd
                        // unset, it reports the end of the action and stops, leaving the handover
                        // and the next faction choice queued.
                        ActionController.CheckAndExecuteAction(new EndTurnAction(), game, activeplayer, messageManager);
                    }
                }
                else
                {
                    if (game.MetaGameInfos.GameType == garvoVo.BaseLogic.BaseModel.GameType.selbetiaWithAI || activeplayer.IsAI || game.MetaGameInfos.GameType == garvoVo.BaseLogic.BaseModel.GameType.Simulator)
                    {
                        game.GamePhase = GamePhases.VulcanCultureColorPicking;
                        GameLogicController.VulcanCultureColorPickingPhase(game, messageManager);
                    }
                    else
                    {
                        ActionController.CheckAndExecuteAction(new EndTurnAction(), game, activeplayer, messageManager);
                    }
                }
            }
        }

        /// <summary>
        /// Places the house, then pays the teleport cost plus a fixed 1 worker and 2 coins. Missing
        /// workers cost 3 power each, coins 1 power each and priests 5 power each.
        /// </summary>
        private static void CompleteTeleportAction(Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            // The house is placed and counted before any of the teleport cost is charged, so the
            // payment throws below fire with the field already taken.
            MapField field = game.Map.Fields[game.RoundDescription.SelectedInteger];
            Model.Controllers.PlayerController.CheckPlayerFieldColor(activeplayer, field, game);
            if (field.Building != BuildingType.None)
            {
                throw new Exception("Field is already occupied with: " + field.Building);
            }
            field.Building = BuildingType.House;
            field.Owner = activeplayer.Id;
            activeplayer.OwnedFields.Add(field.Id);
            Model.Controllers.MapController.CheckForCity(game.Map, game, activeplayer, field.Id, false);
            activeplayer.Ressources[(int)RessourceType.Houses]++;
            messageManager.DisplayPlaceBuilding(activeplayer.Id, field.Id, BuildingType.House);
            //Teleport cost and effect
            Dictionary<RessourceType, int> teleportCosts = new Dictionary<RessourceType, int>(activeplayer.TeleportCost);
            if (!teleportCosts.ContainsKey(RessourceType.Worker))
            {
                teleportCosts[RessourceType.Worker] = 0;
            }
            teleportCosts[RessourceType.Worker] += 1;
            if (!teleportCosts.ContainsKey(RessourceType.Coin))
            {
                teleportCosts[RessourceType.Coin] = 0;
            }
            teleportCosts[RessourceType.Coin] += 2;
            Dictionary<RessourceType, int> payedDict = new Dictionary<RessourceType, int>();
            // Workers used are zeroed, and the rest is paid from bowl 3, then bowl-2 pairs. For
            // example, 2 workers short needs 6 power: with bowl 3 = 4, 4 come from bowl 3 and 2
            // are bought with 4 tokens from bowl 2.
            if (activeplayer.Ressources[(int)RessourceType.Worker] < teleportCosts[RessourceType.Worker])
            {
                // Example: 3 workers needed with 1 owned uses that 1, sets workers to 0 and needs
                // 2 × 3 = 6 power.
                int workersused = activeplayer.Ressources[(int)RessourceType.Worker];
                teleportCosts[RessourceType.Worker] -= activeplayer.Ressources[(int)RessourceType.Worker];
                activeplayer.Ressources[(int)RessourceType.Worker] = 0;
                int manaToPay = teleportCosts[RessourceType.Worker] * 3;
                // Affordable when bowl 3 plus half of bowl 2 covers the power.
                if (activeplayer.Ressources[(int)RessourceType.ManaPool3] + (activeplayer.Ressources[(int)RessourceType.ManaPool2] / 2) >= manaToPay)
                {
                    if (activeplayer.Ressources[(int)RessourceType.ManaPool3] >= manaToPay)
                    {
                        int bowl3Power = manaToPay;
                        activeplayer.Ressources[(int)RessourceType.ManaPool3] -= bowl3Power;
                        activeplayer.Ressources[(int)RessourceType.ManaPool1] += bowl3Power;
                        payedDict = new Dictionary<RessourceType, int>()
                        {
                            { RessourceType.Worker, workersused }, { RessourceType.ManaPool3, bowl3Power }
                        };
                    }
                    else
                    {
                        // Example: 6 power with 4 in bowl 3 takes those 4, plus 4 tokens from bowl
                        // 2 for the remaining 2; bowl 1 gains 6.
                        int bowl3Power = activeplayer.Ressources[(int)RessourceType.ManaPool3];
                        manaToPay -= bowl3Power;
                        int twomana = manaToPay * 2;
                        activeplayer.Ressources[(int)RessourceType.ManaPool3] -= bowl3Power;
                        activeplayer.Ressources[(int)RessourceType.ManaPool2] -= twomana;
                        // Bowl-3 tokens all return to bowl 1, but only half of the bowl-2 tokens
                        // do; the other half is burnt.
                        activeplayer.Ressources[(int)RessourceType.ManaPool1] += bowl3Power + manaToPay;
                        // The message lists the workers used and the bowl-3 power.
                        payedDict = new Dictionary<RessourceType, int>()
                        {
                            { RessourceType.Worker, workersused }, { RessourceType.ManaPool3, bowl3Power }
                        };
                    }
                }
                else
                {
                    throw new Exception("Not Enough Power");
                }
            }
            else if (teleportCosts[RessourceType.Worker] > 0)
            {
                activeplayer.Ressources[(int)RessourceType.Worker] -= teleportCosts[RessourceType.Worker];
                // With enough workers, they are paid directly and no power is touched.
                payedDict[RessourceType.Worker] = teleportCosts[RessourceType.Worker];
            }

            if (teleportCosts[RessourceType.Coin] > activeplayer.Ressources[(int)RessourceType.Coin])
            {
                int coinsused = activeplayer.Ressources[(int)RessourceType.Coin];
                teleportCosts[RessourceType.Coin] -= activeplayer.Ressources[(int)RessourceType.Coin];
                activeplayer.Ressources[(int)RessourceType.Coin] = 0;
                // Coins are bought at 1 power each. Example: 3 coins needed with 1 owned needs 2
                // power.
                int manaToPay = teleportCosts[RessourceType.Coin];
                if (activeplayer.Ressources[(int)RessourceType.ManaPool3] + (activeplayer.Ressources[(int)RessourceType.ManaPool2] / 2) >= manaToPay)
                {
                    if (activeplayer.Ressources[(int)RessourceType.ManaPool3] >= manaToPay)
                    {
                        int bowl3Power = manaToPay;
                        activeplayer.Ressources[(int)RessourceType.ManaPool3] -= bowl3Power;
                        activeplayer.Ressources[(int)RessourceType.ManaPool1] += bowl3Power;
                        payedDict[RessourceType.Coin] = coinsused;
                        // GetValueOrDefault adds to any bowl-3 amount already recorded for
                        // workers, so the message shows one total.
                        payedDict[RessourceType.ManaPool3] = payedDict.GetValueOrDefault(RessourceType.ManaPool3) + bowl3Power;
                    }
                    else
                    {
                        int bowl3Power = activeplayer.Ressources[(int)RessourceType.ManaPool3];
                        manaToPay -= bowl3Power;
                        int twomana = manaToPay * 2;
                        activeplayer.Ressources[(int)RessourceType.ManaPool3] -= bowl3Power;
                        activeplayer.Ressources[(int)RessourceType.ManaPool2] -= twomana;
                        activeplayer.Ressources[(int)RessourceType.ManaPool1] += bowl3Power + manaToPay;
                        payedDict[RessourceType.Coin] = coinsused;
                        payedDict[RessourceType.ManaPool3] = payedDict.GetValueOrDefault(RessourceType.ManaPool3) + bowl3Power;
                    }
                }
                else
                {
                    throw new Exception("Not Enough Power");
                }
            }
            else if (teleportCosts[RessourceType.Coin] > 0)
            {
                activeplayer.Ressources[(int)RessourceType.Coin] -= teleportCosts[RessourceType.Coin];
                payedDict[RessourceType.Coin] = teleportCosts[RessourceType.Coin];
            }

            // A priest cost is optional: with no Priest key in the teleport cost, this whole block
            // is skipped.
            if (teleportCosts.ContainsKey(RessourceType.Priest) && teleportCosts[RessourceType.Priest] > activeplayer.Ressources[(int)RessourceType.Priest])
            {
                int priestsused = activeplayer.Ressources[(int)RessourceType.Priest];
                teleportCosts[RessourceType.Priest] -= activeplayer.Ressources[(int)RessourceType.Priest];
                activeplayer.Ressources[(int)RessourceType.Priest] = 0;
                // Priests given up return to the supply.
                activeplayer.Ressources[(int)RessourceType.PriestsLeft] += priestsused;
                // Example: 1 priest short needs 5 power.
                int manaToPay = teleportCosts[RessourceType.Priest] * 5;
                if (activeplayer.Ressources[(int)RessourceType.ManaPool3] + (activeplayer.Ressources[(int)RessourceType.ManaPool2] / 2) >= manaToPay)
                {
                    if (activeplayer.Ressources[(int)RessourceType.ManaPool3] >= manaToPay)
                    {
                        int bowl3Power = manaToPay;
                        activeplayer.Ressources[(int)RessourceType.ManaPool3] -= bowl3Power;
                        activeplayer.Ressources[(int)RessourceType.ManaPool1] += bowl3Power;
                        payedDict[RessourceType.Priest] = priestsused;
                        payedDict[RessourceType.ManaPool3] = payedDict.GetValueOrDefault(RessourceType.ManaPool3) + bowl3Power;
                    }
                    else
                    {
                        int bowl3Power = activeplayer.Ressources[(int)RessourceType.ManaPool3];
                        manaToPay -= bowl3Power;
                        int twomana = manaToPay * 2;
                        activeplayer.Ressources[(int)RessourceType.ManaPool3] -= bowl3Power;
                        activeplayer.Ressources[(int)RessourceType.ManaPool2] -= twomana;
                        activeplayer.Ressources[(int)RessourceType.ManaPool1] += bowl3Power + manaToPay;
                        payedDict[RessourceType.Priest] = priestsused;
                        payedDict[RessourceType.ManaPool3] = payedDict.GetValueOrDefault(RessourceType.ManaPool3) + bowl3Power;
                    }
                }
                else
                {
                    throw new Exception("Not Enough Power");
                }
            }
            else if (teleportCosts.ContainsKey(RessourceType.Priest))
            {
                activeplayer.Ressources[(int)RessourceType.Priest] -= teleportCosts[RessourceType.Priest];
                // Priests paid directly also go back to the supply.
                activeplayer.Ressources[(int)RessourceType.PriestsLeft] += teleportCosts[RessourceType.Priest];
                payedDict[RessourceType.Priest] = teleportCosts[RessourceType.Priest];
            }
            // One message covers all parts of the teleport payment.
            messageManager.DisplayPayedRessources(activeplayer.Id, payedDict);
            // The reach is refreshed, and the field is closed to everyone else.
            Model.Controllers.MapController.SetOpenFieldsInRange(game, activeplayer);
            for (int i = 0; i < game.PlayerGuidsSorted.Count; i++)
            {
                Guid playerid = game.PlayerGuidsSorted[i];
                if (playerid != activeplayer.Id)
                {
                    game.Players[playerid].OpenFieldsInRange.Remove(field.Id);
                    game.Players[playerid].FieldsInTeleportRange.Remove(field.Id);
                }
            }
            ActionController.DoFollowupAction(game.RoundDescription.ActionToComplete, game, activeplayer, messageManager);
        }

        private static void CompleteChoseCityBonusAction(Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            // Each bonus tile has limited copies. Its actions are queued at the front.
            CityBonus citybonus = game.AllCityBoni[game.RoundDescription.SelectedInteger];
            // SelectedInteger is the key into AllCityBoni.
            if (citybonus.BonusLeft < 1)
            {
                throw new Exception("No bonus left of type " + citybonus.Id);
            }
            citybonus.BonusLeft--;
            citybonus.Owners.Add(activeplayer.Id);
            foreach (TXMActionBase action in citybonus.Actions)
            {
                // Inserted one at a time at index 0, so the last bonus action runs first, ahead of
                // everything already queued.
                game.RoundDescription.EnqueuedActions.Insert(0, action);
            }
            activeplayer.Stats.CitiesBuilt += 1;
            messageManager.DisplayCityBonusSelected(activeplayer.Id, game.RoundDescription.SelectedInteger);
            ActionController.DoFollowupAction(game.RoundDescription.ActionToComplete, game, activeplayer, messageManager);
        }

        private static void CompleteChangeColorAction(Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            // The colourless faction must change to a colour that is free and different. The ice
            // and volcano colours are not counted as blocked.
            if (game.ColorToColorless == game.RoundDescription.SelectedColor)
            {
                throw new Exception("Can't change to color already chosen");
            }
            // Example: with ReservedColors holding the ice colour, the volcano colour and one
            // faction colour, only the faction colour blocks the change.
            List<FieldColor> Blocked = new List<FieldColor>(game.ReservedColors);
            Blocked.Remove(game.ColorToIce);
            Blocked.Remove(game.ColorToVolcano);
            if (Blocked.Contains(game.RoundDescription.SelectedColor))
            {
                throw new Exception("Can't change to reserved color");
            }
            // The old colourless colour is released before the new one is reserved.
            game.ReservedColors.Remove(game.ColorToColorless);
            game.ColorToColorless = game.RoundDescription.SelectedColor;
            game.ReservedColors.Add(game.ColorToColorless);
            messageManager.DisplayHomeColorChanged(activeplayer.Id, activeplayer.Homefield);
            // The colour change costs 3 power. With fewer than 3 in bowl 3 they are burnt from the
            // lowest bowl upward; otherwise the player chooses to spend or burn.
            if (activeplayer.Ressources[(int)RessourceType.ManaPool3] < 3)
            {
                int manaToPay = 3;
                if (activeplayer.Ressources[(int)RessourceType.ManaPool1] >= manaToPay)
                {
                    // Example: bowl 1 = 2, bowl 2 = 5 and bowl 3 = 1 burn 2 from bowl 1 and 1 from
                    // bowl 2, leaving 0, 4 and 1.
                    activeplayer.Ressources[(int)RessourceType.ManaPool1] -= manaToPay;
                }
                else
                {
                    manaToPay -= activeplayer.Ressources[(int)RessourceType.ManaPool1];
                    activeplayer.Ressources[(int)RessourceType.ManaPool1] = 0;
                    if (activeplayer.Ressources[(int)RessourceType.ManaPool2] >= manaToPay)
                    {
                        activeplayer.Ressources[(int)RessourceType.ManaPool2] -= manaToPay;
                    }
                    else
                    {
                        manaToPay -= activeplayer.Ressources[(int)RessourceType.ManaPool2];
                        activeplayer.Ressources[(int)RessourceType.ManaPool2] = 0;
                        if (activeplayer.Ressources[(int)RessourceType.ManaPool3] >= manaToPay)
                        {
                            activeplayer.Ressources[(int)RessourceType.ManaPool3] -= manaToPay;
                        }
                        else
                        {
                            // Throws when fewer than 3 tokens remain in all three bowls together.
                            throw new Exception("Can't affort to throw away more power");
                        }
                    }
                }
                // Reported as 3 from ManaPool1, however the burn was split across the bowls.
                messageManager.DisplayPayedRessources(activeplayer.Id, new Dictionary<RessourceType, int>() { { RessourceType.ManaPool1, 3 } });
            }
            else
            {
                // Inserted at the front. DoFollowupAction then puts this action's follow-ups and
                // triggers ahead of it.
                game.RoundDescription.EnqueuedActions.Insert(0, new SpendOrBurnPowerAction() { Amount = 3 });
            }
            ActionController.DoFollowupAction(game.RoundDescription.ActionToComplete, game, activeplayer, messageManager);
        }

        private static void CompleteAddPlacementSpecialAbilityAction(Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            // Grants one new colour to build on. Having it already throws. Any other colour adds
            // nothing but is still reported.
            switch (game.RoundDescription.SelectedColor)
            {
                case FieldColor.Desert:
                    if (activeplayer.SpecialAbilities.Contains(SpecialAbility.CanBuildOnDesert))
                    {
                        throw new Exception("Already have the ability to build on " + FieldColor.Desert);
                    }
                    activeplayer.SpecialAbilities.Add(SpecialAbility.CanBuildOnDesert);
                    break;
                case FieldColor.Fields:
                    if (activeplayer.SpecialAbilities.Contains(SpecialAbility.CanBuildOnFields))
                    {
                        throw new Exception("Already have the ability to build on " + FieldColor.Fields);
                    }
                    activeplayer.SpecialAbilities.Add(SpecialAbility.CanBuildOnFields);
                    break;
                case FieldColor.Forest:
                    if (activeplayer.SpecialAbilities.Contains(SpecialAbility.CanBuildOnForest))
                    {
                        throw new Exception("Already have the ability to build on " + FieldColor.Forest);
                    }
                    activeplayer.SpecialAbilities.Add(SpecialAbility.CanBuildOnForest);
                    break;
                case FieldColor.Lake:
                    if (activeplayer.SpecialAbilities.Contains(SpecialAbility.CanBuildOnLake))
                    {
                        throw new Exception("Already have the ability to build on " + FieldColor.Lake);
                    }
                    activeplayer.SpecialAbilities.Add(SpecialAbility.CanBuildOnLake);
                    break;
                case FieldColor.Mountain:
                    if (activeplayer.SpecialAbilities.Contains(SpecialAbility.CanBuildOnMountain))
                    {
                        throw new Exception("Already have the ability to build on " + FieldColor.Mountain);
                    }
                    activeplayer.SpecialAbilities.Add(SpecialAbility.CanBuildOnMountain);
                    break;
                case FieldColor.Wasteland:
                    if (activeplayer.SpecialAbilities.Contains(SpecialAbility.CanBuildOnWasteland))
                    {
                        throw new Exception("Already have the ability to build on " + FieldColor.Wasteland);
                    }
                    activeplayer.SpecialAbilities.Add(SpecialAbility.CanBuildOnWasteland);
                    break;
                case FieldColor.Swamp:
                    if (activeplayer.SpecialAbilities.Contains(SpecialAbility.CanBuildOnSwamp))
                    {
                        throw new Exception("Already have the ability to build on " + FieldColor.Swamp);
                    }
                    activeplayer.SpecialAbilities.Add(SpecialAbility.CanBuildOnSwamp);
                    break;
            }
            messageManager.DisplayNewBuildSpecialAbility(activeplayer.Id, game.RoundDescription.SelectedColor);
            ActionController.DoFollowupAction(game.RoundDescription.ActionToComplete, game, activeplayer, messageManager);
        }

        private static void CompleteEarnChosenCultAction(Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            EarnChosenCultAction action = (EarnChosenCultAction)game.RoundDescription.ActionToComplete;
            // Only the four cult tracks pass. Any other SelectedRessource throws before anything
            // is queued.
            bool iscult = game.RoundDescription.SelectedRessource == RessourceType.CultAir;
            iscult = iscult || game.RoundDescription.SelectedRessource == RessourceType.CultFire;
            iscult = iscult || game.RoundDescription.SelectedRessource == RessourceType.CultEarth;
            iscult = iscult || game.RoundDescription.SelectedRessource == RessourceType.CultWater;
            if (!iscult)
            {
                throw new Exception("Player didn't choose a cult");
            }
            // The advance is queued as an EarnRessourceAction, so the power thresholds, the
            // space-10 rule and key use apply to it. It goes in at the front, behind this action's
            // follow-ups and triggers.
            game.RoundDescription.EnqueuedActions.Insert(0, new EarnRessourceAction()
            {
                RessourceDict = new Dictionary<RessourceType, int>()
                {
                    { game.RoundDescription.SelectedRessource, action.Amount }
                },
                IncomeSource = IncomeSource.Cult
            });
            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        /// <summary>
        /// Terraforms to a fixed colour. Shovels beyond the free ones cost workers, then power at 3
        /// per worker, then priests for the remainder.
        /// </summary>
        private static void CompleteTerraformToColorAction(Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            TerraformToColorAction action = (TerraformToColorAction)game.RoundDescription.ActionToComplete;
            // The field id comes from SelectedInteger.
            MapField field = game.Map.Fields[game.RoundDescription.SelectedInteger];
            if (field.Owner != Guid.Empty)
            {
                throw new Exception("Cant terraform a field that already belongs to someone");
            }
            // Ice and volcano fields may only be changed by their own factions.
            if ((field.Color == FieldColor.Ice && activeplayer.Homefield != FieldColor.Ice)
                || (field.Color == FieldColor.Volcano && activeplayer.Homefield != FieldColor.Volcano))
            {
                throw new Exception("Cant terraform away from Ice or Volcano");
            }
            if (field.Color == FieldColor.River)
            {
                throw new Exception("Can't terraform river");
            }
            // seamlessBuild stays true only when the field already has TargetColor. In that case
            // no shovels are spent and a house must follow.
            bool seamlessBuild = true;
            FieldColor from = field.Color;
            if (field.Color != action.TargetColor)
            {
                seamlessBuild = false;
                // Set before paying, so per-shovel rewards count the full cost, free ones
                // included.
                game.RoundDescription.ShovelUsed = action.ShovelCost;
                // Example: ShovelCost 2 with 3 free shovels gives -2, which is raised to 0.
                int shovelCost = action.ShovelCost - action.FreeShovels;
                if (shovelCost < 0)
                {
                    shovelCost = 0;
                }
                // For example, ShovelCost 2, 1 free and ShovelWorkerCost 3 give 3 workers.
                int workerMove = shovelCost * activeplayer.ShovelWorkerCost;
                if (activeplayer.Ressources[(int)RessourceType.Worker] < workerMove)
                {
                    // Example: 3 workers needed with 1 owned leaves 2 short, so 6 power is needed.
                    // Workers are set to 0 before the power check.
                    workerMove -= activeplayer.Ressources[(int)RessourceType.Worker];
                    activeplayer.Ressources[(int)RessourceType.Worker] = 0;
                    int manaToPay = workerMove * 3;
                    if (activeplayer.Ressources[(int)RessourceType.ManaPool3] + (activeplayer.Ressources[(int)RessourceType.ManaPool2] / 2) >= manaToPay)
                    {
                        if (activeplayer.Ressources[(int)RessourceType.ManaPool3] >= manaToPay)
                        {
                            int mana = manaToPay;
                            activeplayer.Ressources[(int)RessourceType.ManaPool3] -= mana;
                            activeplayer.Ressources[(int)RessourceType.ManaPool1] += mana;
                            messageManager.DisplayPayedRessources(activeplayer.Id, new Dictionary<RessourceType, int> { { RessourceType.Worker, workerMove }, { RessourceType.ManaPool3, mana } });
                        }
                        else
                        {
                            // Example: 6 power with bowl 3 = 4 and bowl 2 = 6 takes 4 from bowl 3
                            // and 4 from bowl 2. Bowl 1 gains 6 and bowl 2 ends at 2.
                            int onemana = activeplayer.Ressources[(int)RessourceType.ManaPool3];
                            manaToPay -= onemana;
                            int twomana = manaToPay * 2;
                            activeplayer.Ressources[(int)RessourceType.ManaPool3] -= onemana;
                            activeplayer.Ressources[(int)RessourceType.ManaPool2] -= twomana;
                            activeplayer.Ressources[(int)RessourceType.ManaPool1] += onemana + manaToPay;
                            messageManager.DisplayPayedRessources(activeplayer.Id, new Dictionary<RessourceType, int> { { RessourceType.Worker, workerMove }, { RessourceType.ManaPool3, onemana }, { RessourceType.ManaPool2, twomana } });
                        }
                    }
                    else if (((activeplayer.Ressources[(int)RessourceType.ManaPool3] + activeplayer.Ressources[(int)RessourceType.ManaPool2] / 2)) / 3 + activeplayer.Ressources[(int)RessourceType.Priest] >= workerMove)
                    {
                        // Priests fill the gap left after power, one per missing worker. Example:
                        // 3 workers short with bowl 3 = 2 and bowl 2 = 4 buys (2 + 2) / 3 = 1
                        // worker with power and uses 2 priests.
                        int powerWorkers = ((activeplayer.Ressources[(int)RessourceType.ManaPool3] + activeplayer.Ressources[(int)RessourceType.ManaPool2] / 2)) / 3;
                        int priest = workerMove - powerWorkers; ;
                        int bowl3Power = 0;
                        int twomana = 0;
                        // Continuing the example: 3 power is needed, bowl 3 gives 2, and the
                        // remaining 1 costs 2 tokens from bowl 2.
                        manaToPay = powerWorkers * 3;
                        if (activeplayer.Ressources[(int)RessourceType.ManaPool3] >= manaToPay)
                        {
                            bowl3Power = manaToPay;
                            manaToPay = 0;
                        }
                        else
                        {
                            bowl3Power = activeplayer.Ressources[(int)RessourceType.ManaPool3];
                            manaToPay -= activeplayer.Ressources[(int)RessourceType.ManaPool3];
                        }
                        twomana = manaToPay * 2;
                        activeplayer.Ressources[(int)RessourceType.Priest] -= priest;
                        activeplayer.Ressources[(int)RessourceType.ManaPool3] -= bowl3Power;
                        activeplayer.Ressources[(int)RessourceType.ManaPool2] -= twomana;
                        activeplayer.Ressources[(int)RessourceType.ManaPool1] += bowl3Power + manaToPay;
                        messageManager.DisplayPayedRessources(activeplayer.Id, new Dictionary<RessourceType, int> { { RessourceType.Worker, workerMove }, { RessourceType.ManaPool3, bowl3Power }, { RessourceType.ManaPool2, twomana }, { RessourceType.Priest, priest } });
                    }
                    else
                    {
                        throw new Exception("Can't afford the " + shovelCost + " shovels.");
                    }
                }
                else
                {
                    activeplayer.Ressources[(int)RessourceType.Worker] -= workerMove;
                    if (activeplayer.Ressources[(int)RessourceType.Worker] < 0)
                    {
                        throw new Exception("Cant have negative ressources");
                    }
                    if (workerMove > 0)
                    {
                        messageManager.DisplayPayedRessources(activeplayer.Id, new Dictionary<RessourceType, int>() { { RessourceType.Worker, workerMove } });
                    }
                }
                // FieldIdsByColor is kept in step with field.Color. The id leaves the old colour's
                // list before the colour changes and joins the new one after.
                game.Map.FieldIdsByColor[field.Color].Remove(field.Id);
                field.Color = action.TargetColor;
                game.Map.FieldIdsByColor[field.Color].Add(field.Id);
                messageManager.DisplayTerraformField(field.Id, field.Color);
            }
            // A copy of the stored build action, so clearing its preconditions and setting its
            // target field leave the stored one unchanged.
            PlaceHouseAction placehouseaction = (PlaceHouseAction)TXMActionBase.CopyAction(activeplayer.BuildHouseAction);
            // A house is offered only outside end-of-round play, when affordable and with fewer
            // than 8 houses. A field already of the target colour must be buildable, or this
            // throws.
            if (!action.EndOfRound && PreconditionController.CheckRessourceAndPowerCosts(game, activeplayer, placehouseaction.PaymentDict, true) && activeplayer.Ressources[(int)RessourceType.Houses] < 8)
            {
                // Preconditions are cleared because the tests here stand in for them. PaymentDict
                // stays, and it is charged when the house action runs.
                placehouseaction.Preconditions.Clear();
                placehouseaction.TargetFieldId = field.Id;
                if (seamlessBuild)
                {
                    // With the colour already right, the house is mandatory and is queued
                    // directly.
                    game.RoundDescription.EnqueuedActions.Insert(0, placehouseaction);
                }
                else
                {
                    // After a real terraform, building is optional.
                    game.RoundDescription.EnqueuedActions.Insert(0, new OptionalAction()
                    {
                        Action = placehouseaction,
                        LocaString = "OptionalPlaceHouse"
                    });
                }
            }
            else if (seamlessBuild)
            {
                throw new Exception("Must be able to build a house but can't afford one");
            }
            // Surcharges for changing an unowned colour. AdditionalOwnedCost is added when the old
            // colour belongs to another faction, volcano excepted.
            if (action.AdditionalUnownedCost != null && !seamlessBuild)
            {
                // A fresh dictionary, so adding the owned-colour surcharge does not change
                // AdditionalUnownedCost.
                Dictionary<RessourceType, int> additionalCosts = new Dictionary<RessourceType, int>();
                foreach (KeyValuePair<RessourceType, int> kv in action.AdditionalUnownedCost)
                {
                    additionalCosts[kv.Key] = kv.Value;
                }
                List<FieldColor> Blocked = new List<FieldColor>(game.ReservedColors);
                Blocked.Remove(game.ColorToIce);
                Blocked.Remove(game.ColorToVolcano);
                // from is the colour the field had before terraforming, saved earlier.
                if (Blocked.Contains(from) && from != FieldColor.Volcano)
                {
                    foreach (KeyValuePair<RessourceType, int> kv in action.AdditionalOwnedCost)
                    {
                        additionalCosts[kv.Key] += kv.Value;
                    }
                }
                foreach (KeyValuePair<RessourceType, int> kv in additionalCosts)
                {
                    // A ManaPool1 surcharge burns tokens from the lowest bowl upward, as in
                    // CompleteChangeColorAction.
                    if (kv.Key == RessourceType.ManaPool1)
                    {
                        int manaToPay = kv.Value;
                        if (activeplayer.Ressources[(int)RessourceType.ManaPool1] >= manaToPay)
                        {
                            activeplayer.Ressources[(int)RessourceType.ManaPool1] -= manaToPay;
                        }
                        else
                        {
                            manaToPay -= activeplayer.Ressources[(int)RessourceType.ManaPool1];
                            activeplayer.Ressources[(int)RessourceType.ManaPool1] = 0;
                            if (activeplayer.Ressources[(int)RessourceType.ManaPool2] >= manaToPay)
                            {
                                activeplayer.Ressources[(int)RessourceType.ManaPool2] -= manaToPay;
                            }
                            else
                            {
                                manaToPay -= activeplayer.Ressources[(int)RessourceType.ManaPool2];
                                activeplayer.Ressources[(int)RessourceType.ManaPool2] = 0;
                                if (activeplayer.Ressources[(int)RessourceType.ManaPool3] >= manaToPay)
                                {
                                    activeplayer.Ressources[(int)RessourceType.ManaPool3] -= manaToPay;
                                }
                                else
                                {
                                    throw new Exception("Can't affort to throw away more power");
                                }
                            }
                        }
                        // Burnt power is reported together with all the surcharge entries.
                        messageManager.DisplayPayedRessources(activeplayer.Id, additionalCosts);
                    }
                    else if (kv.Key == RessourceType.AnyCult)
                    {
                        // AnyCult becomes a queued cult-track payment, with the track left for the
                        // player to choose.
                        PayChosenCultAction payAction = new PayChosenCultAction()
                        {
                            Amount = kv.Value
                        };
                        // A cult cost is paid through a prompt for the chosen track, which is
                        // queued first.
                        game.RoundDescription.EnqueuedActions.Insert(0, payAction);
                    }
                }
            }
            // Ice and volcano fields are closed to other players.
            if (action.TargetColor == FieldColor.Ice || action.TargetColor == FieldColor.Volcano)
            {
                for (int i = 0; i < game.PlayerGuidsSorted.Count; i++)
                {
                    Guid playerid = game.PlayerGuidsSorted[i];
                    if (playerid != activeplayer.Id)
                    {
                        game.Players[playerid].OpenFieldsInRange.Remove(field.Id);
                        game.Players[playerid].FieldsInTeleportRange.Remove(field.Id);
                    }
                }
            }
            // Dwarves can no longer tunnel to a field that stopped being a mountain.
            if (from == FieldColor.Mountain)
            {
                for (int i = 0; i < game.PlayerGuidsSorted.Count; i++)
                {
                    Guid playerid = game.PlayerGuidsSorted[i];
                    if (game.Players[playerid].Faction == FactionType.Dwarves)
                    {
                        if (playerid != activeplayer.Id)
                        {
                            game.Players[playerid].FieldsInTeleportRange.Remove(field.Id);
                        }
                    }
                }
            }
            // A field that stopped being a desert, so other Fakirs lose it from their teleport
            // range.
            if (from == FieldColor.Desert)
            {
                for (int i = 0; i < game.PlayerGuidsSorted.Count; i++)
                {
                    Guid playerid = game.PlayerGuidsSorted[i];
                    if (game.Players[playerid].Faction == FactionType.Fakirs)
                    {
                        if (playerid != activeplayer.Id)
                        {
                            game.Players[playerid].FieldsInTeleportRange.Remove(field.Id);
                        }
                    }
                }
            }
            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        /// <summary>
        /// Two-step terraform: the first reply picks the field, the second the colour, and both
        /// pass through here.
        /// </summary>
        private static void CompleteTerraformAction(Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            // The field comes from SelectedInteger on both passes, so the field chosen first is
            // reused when the colour arrives.
            TerraformAction action = (TerraformAction)game.RoundDescription.ActionToComplete;
            MapField field = game.Map.Fields[game.RoundDescription.SelectedInteger];
            if (field.Owner != Guid.Empty)
            {
                throw new Exception("Cant terraform a field that already belongs to someone");
            }
            // Ice and volcano fields can be changed only by the faction whose home colour they
            // are.
            if (field.Color == FieldColor.Ice || field.Color == FieldColor.Volcano)
            {
                if (field.Color != activeplayer.Homefield)
                {
                    throw new Exception("Cant terraform away from Ice or Volcano");
                }
            }
            if (field.Color == FieldColor.River)
            {
                throw new Exception("Can't terraform river");
            }
            // ReplyType tells the two passes apart: IntegerReply is the field answer and
            // FieldColorReply the colour answer.
            if (game.RoundDescription.ReplyType == ReplyType.IntegerReply)
            {
                // Fakirs and Dwarves pay their teleport cost when the chosen field lies only in
                // teleport range.
                if (activeplayer.Faction == FactionType.Fakirs || activeplayer.Faction == FactionType.Dwarves)
                {
                    if (activeplayer.FieldsInTeleportRange.Contains(field.Id))
                    {
                        // The teleport cost is paid on the field step, before the colour is known.
                        ExecutePayment(activeplayer.TeleportCost, game, activeplayer, messageManager);
                        // IsTeleporting stays set for the colour step, where it makes this
                        // terraform fire Teleport triggers.
                        game.RoundDescription.IsTeleporting = true;
                    }
                }
                // Waits for a second reply with the colour, for the same action.
                game.RoundDescription.CurrentPlayerID = activeplayer.Id;
                game.RoundDescription.ReplyType = ReplyType.FieldColorReply;
                game.RoundDescription.ActionToComplete = action;
                messageManager.InteractionChooseTerraformColor(activeplayer.Id, field.Id, action.FreeAmount, action.EndOfRound);
                // Returns without a follow-up call, so the chain waits for the colour reply.
                return;
            }
            else if (game.RoundDescription.ReplyType == ReplyType.FieldColorReply)
            {
                FieldColor from = field.Color;
                FieldColor target = game.RoundDescription.SelectedColor;
                // Colorless is never a valid target.
                if (target == FieldColor.Colorless)
                {
                    throw new Exception("Can't terraform to colorless");
                }
                // A field already in the target colour is allowed only to build on the home
                // colour, and never at the end of the round.
                if (field.Color == target)
                {
                    // No shovels are spent, so per-shovel rewards see 0.
                    game.RoundDescription.ShovelUsed = 0;
                    FieldColor homefield = activeplayer.Homefield;
                    if (homefield == FieldColor.Colorless)
                    {
                        // A colourless faction builds on ColorToColorless, the colour it currently
                        // maps to.
                        homefield = game.ColorToColorless;
                    }
                    if (field.Color != homefield || action.EndOfRound)
                    {
                        throw new Exception("Didn't change the color of the field even though you can't build on it. It's forbidden to take actions and not fulfill them");
                    }
                    else
                    {
                        // This is the stored build action itself, not a copy.
                        PlaceHouseAction placehouseaction = (PlaceHouseAction)activeplayer.BuildHouseAction;
                        if ((PreconditionController.CheckRessourceAndPowerCosts(game, activeplayer, placehouseaction.PaymentDict, true)) && activeplayer.Ressources[(int)RessourceType.Houses] < 8 && !action.EndOfRound)
                        {
                            placehouseaction.TargetFieldId = field.Id;
                            // The copy is made after TargetFieldId was set on the stored build
                            // action, so that stored action also keeps the field id.
                            placehouseaction = (PlaceHouseAction)TXMActionBase.CopyAction(placehouseaction);
                            placehouseaction.Preconditions.Clear();
                            game.RoundDescription.EnqueuedActions.Insert(0, placehouseaction);
                        }
                        else
                        {
                            throw new Exception("Must be able to build a house but can't afford one");
                        }
                    }
                }
                else
                {
                    // The steps between the colours. For example, 3 steps with FreeAmount 1 costs
                    // 2 paid shovels.
                    int shouldpay = Model.Controllers.MapController.GetTerraformSteps(target, field.Color, game);
                    int shovelsused = shouldpay;
                    // ShovelUsed counts every step, free ones included, for per-shovel rewards.
                    game.RoundDescription.ShovelUsed = shovelsused;
                    shouldpay -= action.FreeAmount;
                    if (shouldpay < 0)
                    {
                        shouldpay = 0;
                    }
                    // End-of-round shovels must be completely free.
                    if (action.EndOfRound && shouldpay > 0)
                    {
                        throw new Exception("Can't buy additional shovels at the end of a round");
                    }
                    // Darklings pay priests per shovel, falling back to 5 power per priest,
                    // instead of workers.
                    if (activeplayer.Faction != FactionType.Darklings)
                    {
                        // Example: 2 shovels at ShovelWorkerCost 2 need 4 workers.
                        int moveWorker = shouldpay * activeplayer.ShovelWorkerCost;
                        if (activeplayer.Ressources[(int)RessourceType.Worker] < 0)
                        {
                            throw new Exception("Somewhere worker gets negative");
                        }
                        if (activeplayer.Ressources[(int)RessourceType.Worker] < moveWorker)
                        {
                            // Example: 4 workers needed with 1 owned leaves 3 short, so 9 power.
                            // Workers are set to 0 only once the power is found.
                            moveWorker -= activeplayer.Ressources[(int)RessourceType.Worker];
                            int manaToPay = moveWorker * 3;
                            if (activeplayer.Ressources[(int)RessourceType.ManaPool3] + (activeplayer.Ressources[(int)RessourceType.ManaPool2] / 2) >= manaToPay)
                            {
                                if (activeplayer.Ressources[(int)RessourceType.ManaPool3] >= manaToPay)
                                {
                                    int mana = manaToPay;
                                    activeplayer.Ressources[(int)RessourceType.Worker] = 0;
                                    activeplayer.Ressources[(int)RessourceType.ManaPool3] -= mana;
                                    activeplayer.Ressources[(int)RessourceType.ManaPool1] += mana;
                                    messageManager.DisplayPayedRessources(activeplayer.Id, new Dictionary<RessourceType, int> { { RessourceType.Worker, moveWorker }, { RessourceType.ManaPool3, mana } });
                                }
                                else
                                {
                                    // Same split as in the teleport payment: bowl 3 first, then
                                    // two bowl-2 tokens for each power still needed.
                                    int mana = activeplayer.Ressources[(int)RessourceType.ManaPool3];
                                    manaToPay -= mana;
                                    int twomana = manaToPay * 2;
                                    activeplayer.Ressources[(int)RessourceType.Worker] = 0;
                                    activeplayer.Ressources[(int)RessourceType.ManaPool3] -= mana;
                                    activeplayer.Ressources[(int)RessourceType.ManaPool2] -= twomana;
                                    activeplayer.Ressources[(int)RessourceType.ManaPool1] += mana + manaToPay;
                                    messageManager.DisplayPayedRessources(activeplayer.Id, new Dictionary<RessourceType, int> { { RessourceType.Worker, moveWorker }, { RessourceType.ManaPool3, mana }, { RessourceType.ManaPool2, twomana } });
                                }
                            }
                            else
                            {
                                // Throws with workers unchanged, since they are only set to 0 in
                                // the branches above.
                                throw new Exception("Can't afford the " + shouldpay + " shovels.");
                            }
                        }
                        else
                        {
                            activeplayer.Ressources[(int)RessourceType.Worker] -= moveWorker;
                            if (moveWorker > 0)
                            {
                                messageManager.DisplayPayedRessources(activeplayer.Id, new Dictionary<RessourceType, int>() { { RessourceType.Worker, moveWorker } });
                            }
                        }
                    }
                    else
                    {
                        // Darklings pay one priest per paid shovel, whatever their
                        // ShovelWorkerCost.
                        int movePriest = shouldpay;
                        if (activeplayer.Ressources[(int)RessourceType.Priest] < movePriest)
                        {
                            movePriest -= activeplayer.Ressources[(int)RessourceType.Priest];
                            // Example: 2 priests needed with 1 owned leaves 1 short, so 5 power.
                            int manaToPay = movePriest * 5;
                            if (activeplayer.Ressources[(int)RessourceType.ManaPool3] + (activeplayer.Ressources[(int)RessourceType.ManaPool2] / 2) >= manaToPay)
                            {
                                if (activeplayer.Ressources[(int)RessourceType.ManaPool3] >= manaToPay)
                                {
                                    int mana = manaToPay;
                                    activeplayer.Ressources[(int)RessourceType.PriestsLeft] += activeplayer.Ressources[(int)RessourceType.Priest];
                                    activeplayer.Ressources[(int)RessourceType.Priest] = 0;
                                    activeplayer.Ressources[(int)RessourceType.ManaPool3] -= mana;
                                    activeplayer.Ressources[(int)RessourceType.ManaPool1] += mana;
                                    messageManager.DisplayPayedRessources(activeplayer.Id, new Dictionary<RessourceType, int> { { RessourceType.Priest, movePriest }, { RessourceType.ManaPool3, mana } });
                                }
                                else
                                {
                                    int mana = activeplayer.Ressources[(int)RessourceType.ManaPool3];
                                    manaToPay -= mana;
                                    int twomana = manaToPay * 2;
                                    activeplayer.Ressources[(int)RessourceType.PriestsLeft] += activeplayer.Ressources[(int)RessourceType.Priest];
                                    activeplayer.Ressources[(int)RessourceType.Priest] = 0;
                                    activeplayer.Ressources[(int)RessourceType.ManaPool3] -= mana;
                                    activeplayer.Ressources[(int)RessourceType.ManaPool2] -= twomana;
                                    activeplayer.Ressources[(int)RessourceType.ManaPool1] += mana + manaToPay;
                                    messageManager.DisplayPayedRessources(activeplayer.Id, new Dictionary<RessourceType, int> { { RessourceType.Priest, movePriest }, { RessourceType.ManaPool3, mana }, { RessourceType.ManaPool2, twomana } });
                                }
                            }
                            else
                            {
                                throw new Exception("Can't afford the " + shouldpay + " shovels.");
                            }
                        }
                        else
                        {
                            // Spent priests return to PriestsLeft.
                            activeplayer.Ressources[(int)RessourceType.PriestsLeft] += movePriest;
                            activeplayer.Ressources[(int)RessourceType.Priest] -= movePriest;
                            if (movePriest > 0)
                            {
                                messageManager.DisplayPayedRessources(activeplayer.Id, new Dictionary<RessourceType, int>() { { RessourceType.Priest, movePriest } });
                            }
                        }
                    }
                    game.Map.FieldIdsByColor[field.Color].Remove(field.Id);
                    field.Color = target;
                    game.Map.FieldIdsByColor[field.Color].Add(field.Id);
                    messageManager.DisplayTerraformField(field.Id, field.Color);
                    // Leftover free shovels are offered for another end-of-round terraform while
                    // fields are in reach.
                    if (shovelsused < action.FreeAmount)
                    {
                        // Example: a FreeAmount of 3 with 1 step used offers a new end-of-round
                        // terraform with 2 free shovels.
                        TerraformAction newaction = new TerraformAction()
                        {
                            EndOfRound = true,
                            FreeAmount = action.FreeAmount - shovelsused
                        };
                        // The offer is queued only when some field is still in reach.
                        if (Model.Controllers.MapController.AnyOpenFieldsInRange(game, activeplayer, true))
                        {
                            game.RoundDescription.EnqueuedActions.Insert(0, new OptionalAction()
                            {
                                Action = newaction,
                                LocaString = "OptionalAdditionalTerraform"
                            });
                        }
                    }
                    FieldColor homefield = activeplayer.Homefield;
                    if (homefield == FieldColor.Colorless)
                    {
                        homefield = game.ColorToColorless;
                    }
                    // When the home colour is reached, a house is offered on that field.
                    if (homefield == target && !action.EndOfRound)
                    {
                        PlaceHouseAction placehouseaction = (PlaceHouseAction)activeplayer.BuildHouseAction;
                        if ((PreconditionController.CheckRessourceAndPowerCosts(game, activeplayer, placehouseaction.PaymentDict, true)) && activeplayer.Ressources[(int)RessourceType.Houses] < 8)
                        {
                            placehouseaction = (PlaceHouseAction)TXMActionBase.CopyAction(placehouseaction);
                            placehouseaction.Preconditions.Clear();
                            placehouseaction.TargetFieldId = field.Id;
                            // After a real terraform to the home colour, the house is optional and
                            // is offered through an OptionalAction.
                            game.RoundDescription.EnqueuedActions.Insert(0, new OptionalAction()
                            {
                                Action = placehouseaction,
                                LocaString = "OptionalPlaceHouse"
                            });
                        }
                    }
                }
                // These closures run after either outcome of the colour step, whether or not the
                // colour changed.
                if (target == FieldColor.Ice || target == FieldColor.Volcano)
                {
                    for (int i = 0; i < game.PlayerGuidsSorted.Count; i++)
                    {
                        Guid playerid = game.PlayerGuidsSorted[i];
                        if (playerid != activeplayer.Id)
                        {
                            game.Players[playerid].OpenFieldsInRange.Remove(field.Id);
                            game.Players[playerid].FieldsInTeleportRange.Remove(field.Id);
                        }
                    }
                }
                if (from == FieldColor.Mountain)
                {
                    for (int i = 0; i < game.PlayerGuidsSorted.Count; i++)
                    {
                        Guid playerid = game.PlayerGuidsSorted[i];
                        if(game.Players[playerid].Faction == FactionType.Dwarves)
                        {
                            if (playerid != activeplayer.Id)
                            {
                                game.Players[playerid].FieldsInTeleportRange.Remove(field.Id);
                            }
                        }
                    }
                }
                if (from == FieldColor.Desert)
                {
                    for (int i = 0; i < game.PlayerGuidsSorted.Count; i++)
                    {
                        Guid playerid = game.PlayerGuidsSorted[i];
                        if(game.Players[playerid].Faction == FactionType.Fakirs)
                        {
                            if (playerid != activeplayer.Id)
                            {
                                game.Players[playerid].FieldsInTeleportRange.Remove(field.Id);
                            }
                        }
                    }
                }
            }
            // A teleporting terraform fires Teleport triggers. It is copied so that the stored
            // action is not changed, and IsTeleporting is not reset here.
            if (game.RoundDescription.IsTeleporting)
            {
                action = (TerraformAction)TXMActionBase.CopyAction(action);
                action.FollowUpTriggerType = ActionType.Teleport;
            }
            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        /// <summary>
        /// The player must own the first field, and both ends must hold a locked bridge slot. Both
        /// sides are unlocked.
        /// </summary>
        private static void CompletePlaceBridge(Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            MapField firstfield = game.Map.Fields[game.RoundDescription.SelectedInteger];
            // Only the first field must be owned; the second is not checked for an owner.
            if (firstfield.Owner != activeplayer.Id)
            {
                throw new Exception("Fromfield doesn't belong to the player for bridgebuilding.");
            }
            MapField secondfield = game.Map.Fields[game.RoundDescription.SelectedInteger2];

            // firstfield.Locked is keyed by the neighbour field id. A true value means the bridge
            // is not built yet, and clearing it builds the bridge on this side.
            bool bridgefound = false;
            for (int i = 0; i < firstfield.BridgesIds.Count; i++)
            {
                if (firstfield.BridgesIds[i] == secondfield.Id)
                {
                    bridgefound = true;
                    if (!firstfield.Locked[firstfield.BridgesIds[i]])
                    {
                        throw new Exception("Bridge already built between fields " + firstfield.Id + " and " + secondfield.Id);
                    }
                    firstfield.Locked[firstfield.BridgesIds[i]] = false;
                    break;
                }
            }
            if (!bridgefound)
            {
                throw new Exception("Cant find bridge between " + firstfield.Id + " and " + secondfield.Id);
            }
            bridgefound = false;
            // The same is done from the second field's side, so the bridge is unlocked in both
            // fields' Locked maps.
            for (int i = 0; i < secondfield.BridgesIds.Count; i++)
            {
                if (secondfield.BridgesIds[i] == firstfield.Id)
                {
                    bridgefound = true;
                    if (!secondfield.Locked[secondfield.BridgesIds[i]])
                    {
                        throw new Exception("Bridge already built between fields " + firstfield.Id + " and " + secondfield.Id);
                    }
                    secondfield.Locked[secondfield.BridgesIds[i]] = false;
                    break;
                }
            }
            if (!bridgefound)
            {
                throw new Exception("Cant find bridge between " + firstfield.Id + " and " + secondfield.Id);
            }
            messageManager.DisplayBridgePlaced(activeplayer.Id, firstfield.Id, secondfield.Id);
            // A bridge can join groups into a city.
            Model.Controllers.MapController.CheckForCity(game.Map, game, activeplayer, firstfield.Id, false);
            // The reach is recomputed, because a built bridge links the two fields.
            Model.Controllers.MapController.SetOpenFieldsInRange(game, activeplayer);
            ActionController.DoFollowupAction(game.RoundDescription.ActionToComplete, game, activeplayer, messageManager);
        }

        private static void CompleteSpendPriestForCultAction(Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            RessourceType selectedcult = game.RoundDescription.SelectedRessource;
            // One step on the chosen track, routed through EarnRessourceAction so that the power
            // thresholds and the space-10 rule apply.
            game.RoundDescription.EnqueuedActions.Insert(0, new EarnRessourceAction()
            {
                RessourceDict = new Dictionary<RessourceType, int>()
                {
                    { selectedcult, 1 }
                },
                IncomeSource = IncomeSource.Cult
            });
            ActionController.DoFollowupAction(game.RoundDescription.ActionToComplete, game, activeplayer, messageManager);
        }

        /// <summary>
        /// Fills the first free slot of the chosen track. Its reward, plus 1 with the special
        /// ability, is queued as a cult gain. A full track throws.
        /// </summary>
        private static void CompletePlacePriestForCultAction(Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            // PriestsLeft was already lowered when the prompt went out in
            // ExecutePlacePriestForCultAction.
            RessourceType selectedcult = game.RoundDescription.SelectedRessource;
            int amountGained = 0;
            switch (selectedcult)
            {
                case RessourceType.CultAir:
                    for (int i = 0; i < game.AirPriestSlots.Count; i++)
                    {
                        // Slots are searched in list order, and the first one with no owner is
                        // taken.
                        if (game.AirPriestSlots[i].Owner == Guid.Empty)
                        {
                            // Example: a slot worth 2 with EarnAdditionalCultWithPriest gives 3
                            // steps.
                            amountGained = game.AirPriestSlots[i].CultEarned;
                            if (activeplayer.SpecialAbilities.Contains(SpecialAbility.EarnAdditionalCultWithPriest))
                            {
                                amountGained++;
                            }
                            game.AirPriestSlots[i].Owner = activeplayer.Id;
                            messageManager.DisplayPriestPlaced(activeplayer.Id, selectedcult, i);
                            break;
                        }
                    }
                    break;
                case RessourceType.CultFire:
                    for (int i = 0; i < game.FirePriestSlots.Count; i++)
                    {
                        if (game.FirePriestSlots[i].Owner == Guid.Empty)
                        {
                            amountGained = game.FirePriestSlots[i].CultEarned;
                            if (activeplayer.SpecialAbilities.Contains(SpecialAbility.EarnAdditionalCultWithPriest))
                            {
                                amountGained++;
                            }
                            game.FirePriestSlots[i].Owner = activeplayer.Id;
                            messageManager.DisplayPriestPlaced(activeplayer.Id, selectedcult, i);
                            break;
                        }
                    }
                    break;
                case RessourceType.CultEarth:
                    for (int i = 0; i < game.EarthPriestSlots.Count; i++)
                    {
                        if (game.EarthPriestSlots[i].Owner == Guid.Empty)
                        {
                            amountGained = game.EarthPriestSlots[i].CultEarned;
                            if (activeplayer.SpecialAbilities.Contains(SpecialAbility.EarnAdditionalCultWithPriest))
                            {
                                amountGained++;
                            }
                            game.EarthPriestSlots[i].Owner = activeplayer.Id;
                            messageManager.DisplayPriestPlaced(activeplayer.Id, selectedcult, i);
                            break;
                        }
                    }
                    break;
                case RessourceType.CultWater:
                    for (int i = 0; i < game.WaterPriestSlots.Count; i++)
                    {
                        if (game.WaterPriestSlots[i].Owner == Guid.Empty)
                        {
                            amountGained = game.WaterPriestSlots[i].CultEarned;
                            if (activeplayer.SpecialAbilities.Contains(SpecialAbility.EarnAdditionalCultWithPriest))
                            {
                                amountGained++;
                            }
                            game.WaterPriestSlots[i].Owner = activeplayer.Id;
                            messageManager.DisplayPriestPlaced(activeplayer.Id, selectedcult, i);
                            break;
                        }
                    }
                    break;
            }
            // amountGained stays 0 when no slot on the track was free or SelectedRessource was not
            // one of the four cults.
            if (amountGained == 0)
            {
                throw new Exception("No priest slot free for " + selectedcult);
            }
            // Queued at the front, so DoFollowupAction's later inserts of this action's follow-ups
            // and triggers go ahead of it.
            game.RoundDescription.EnqueuedActions.Insert(0, new EarnRessourceAction()
            {
                RessourceDict = new Dictionary<RessourceType, int>()
                {
                    { selectedcult, amountGained }
                },
                IncomeSource = IncomeSource.Cult
            });
            ActionController.DoFollowupAction(game.RoundDescription.ActionToComplete, game, activeplayer, messageManager);
        }

        private static void CompleteOptionalAction(Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            OptionalAction action = (OptionalAction)game.RoundDescription.ActionToComplete;
            // On yes, an optional house is queued at the back so that other pending effects
            // resolve first, and the field is removed from the player's open list. Other optional
            // actions run next.
            if (game.RoundDescription.SelectedBool)
            {
                if (action.LocaString == "OptionalPlaceHouse")
                {
                    // The wrapped house action carries TargetFieldId, set when the offer was
                    // built.
                    PlaceHouseAction placeaction = (PlaceHouseAction)action.Action;
                    activeplayer.OpenFieldsInRange.Remove(placeaction.TargetFieldId);
                    game.RoundDescription.EnqueuedActions.Add(action.Action);
                }
                else
                {
                    // Other accepted actions go to the front, so they run right after this
                    // action's follow-ups and triggers.
                    game.RoundDescription.EnqueuedActions.Insert(0, action.Action);
                }
            }
            // On a no, nothing is queued, but this OptionalAction's follow-ups and triggers still
            // run.
            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        private static void CompleteUpgradeBuildingAction(Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            UpgradeBuildingAction upgradeAction = (UpgradeBuildingAction)game.RoundDescription.ActionToComplete;
            MapField field = game.Map.Fields[game.RoundDescription.SelectedInteger];
            if (field.Owner != activeplayer.Id)
            {
                throw new Exception("Field doesn't belong to player");
            }
            if (field.Building != upgradeAction.FromBuilding)
            {
                throw new Exception("Building on field is " + field.Building + " instead of " + upgradeAction.FromBuilding);
            }
            // Neighbours are gathered before the upgrade. The same list is used for the cost test
            // and, once sorted, for the power offers.
            List<Guid> neighbors = Model.Controllers.MapController.GetForeignNeighbors(game, field.Id, false);
            // Upgrading without foreign neighbours costs extra coins, then power from bowl 3, then
            // bowl-2 pairs.
            if (upgradeAction.NoNeighborCoinCost > 0 && neighbors.Count <= 0)
            {
                if (activeplayer.Ressources[(int)RessourceType.Coin] >= upgradeAction.NoNeighborCoinCost)
                {
                    activeplayer.Ressources[(int)RessourceType.Coin] -= upgradeAction.NoNeighborCoinCost;
                    messageManager.DisplayPayedRessources(activeplayer.Id, new Dictionary<RessourceType, int>() { { RessourceType.Coin, upgradeAction.NoNeighborCoinCost } });
                }
                else if (activeplayer.Ressources[(int)RessourceType.Coin] + activeplayer.Ressources[(int)RessourceType.ManaPool3] >= upgradeAction.NoNeighborCoinCost)
                {
                    // Example: a cost of 3 with 1 coin and bowl 3 = 4 pays 1 coin and 2 from bowl
                    // 3, which move to bowl 1.
                    int amountneeded = upgradeAction.NoNeighborCoinCost;
                    int amounthas = activeplayer.Ressources[(int)RessourceType.Coin];
                    amountneeded -= amounthas;
                    activeplayer.Ressources[(int)RessourceType.Coin] -= amounthas;
                    activeplayer.Ressources[(int)RessourceType.ManaPool3] -= amountneeded;
                    activeplayer.Ressources[(int)RessourceType.ManaPool1] += amountneeded;
                    messageManager.DisplayPayedRessources(activeplayer.Id, new Dictionary<RessourceType, int>() { { RessourceType.Coin, amounthas }, { RessourceType.ManaPool3, amountneeded } });
                }
                else if (activeplayer.Ressources[(int)RessourceType.Coin] + activeplayer.Ressources[(int)RessourceType.ManaPool3] + activeplayer.Ressources[(int)RessourceType.ManaPool2] / 2 >= upgradeAction.NoNeighborCoinCost)
                {
                    // Example: a cost of 4 with 1 coin, bowl 3 = 1 and bowl 2 = 4 pays 1 coin, 1
                    // from bowl 3 and 4 tokens from bowl 2 for the last 2. Bowl 1 gains 3.
                    int amountneeded = upgradeAction.NoNeighborCoinCost;
                    int amounthas = activeplayer.Ressources[(int)RessourceType.Coin];
                    amountneeded -= amounthas;
                    int onemana = activeplayer.Ressources[(int)RessourceType.ManaPool3];
                    amountneeded -= onemana;
                    int twomana = amountneeded * 2;
                    activeplayer.Ressources[(int)RessourceType.Coin] -= amounthas;
                    activeplayer.Ressources[(int)RessourceType.ManaPool3] -= onemana;
                    activeplayer.Ressources[(int)RessourceType.ManaPool2] -= twomana;
                    activeplayer.Ressources[(int)RessourceType.ManaPool1] += onemana + amountneeded;
                    messageManager.DisplayPayedRessources(activeplayer.Id, new Dictionary<RessourceType, int>() { { RessourceType.Coin, amounthas }, { RessourceType.ManaPool3, onemana }, { RessourceType.ManaPool2, twomana } });
                }
                else
                {
                    throw new Exception("Player can't pay the cost of not having a neighbor");
                }
            }
            field.Building = upgradeAction.ToBuilding;
            // Building counters move from the old type to the new one.
            switch (upgradeAction.FromBuilding)
            {
                case BuildingType.House:
                    activeplayer.Ressources[(int)RessourceType.Houses]--;
                    break;
                case BuildingType.Temple:
                    activeplayer.Ressources[(int)RessourceType.Temples]--;
                    break;
                case BuildingType.Tradehouse:
                    activeplayer.Ressources[(int)RessourceType.Tradehouses]--;
                    break;
            }
            switch (upgradeAction.ToBuilding)
            {
                case BuildingType.Tradehouse:
                    activeplayer.Ressources[(int)RessourceType.Tradehouses]++;
                    break;
                case BuildingType.Temple:
                    activeplayer.Ressources[(int)RessourceType.Temples]++;
                    break;
                case BuildingType.Sanctuary:
                    activeplayer.Ressources[(int)RessourceType.Sanctuaries]++;
                    break;
                case BuildingType.Castle:
                    activeplayer.Ressources[(int)RessourceType.Castles]++;
                    break;
            }
            // The city check runs after the building type has changed.
            Model.Controllers.MapController.CheckForCity(game.Map, game, activeplayer, field.Id, false);
            // An upgrade also offers power to neighbours, in turn order.
            neighbors = neighbors.OrderBy(guid => game.PlayerOrder.IndexOf(guid)).ToList();
            foreach (Guid neighborid in neighbors)
            {
                game.RoundDescription.EnqueuedActions.Add(new ChangeActivePlayerAction()
                {
                    NewPlayerId = neighborid
                });
                game.RoundDescription.EnqueuedActions.Add(new EarnNeighboringManaAction() { TargetField = field.Id });
            }
            if (neighbors.Count > 0)
            {
                game.RoundDescription.EnqueuedActions.Add(new ChangeActivePlayerAction()
                {
                    NewPlayerId = activeplayer.Id
                });
                if (activeplayer.Faction == FactionType.Cultists || activeplayer.Faction == FactionType.Shapeshifters)
                {
                    game.RoundDescription.EnqueuedActions.Add(new SyphonAction());
                }
                if (activeplayer.TakeTurnAfterSyphon)
                {
                    game.RoundDescription.EnqueuedActions.Add(new EndTurnAction());
                }
            }
            messageManager.DisplayPlaceBuilding(activeplayer.Id, field.Id, upgradeAction.ToBuilding);
            ActionController.DoFollowupAction(upgradeAction, game, activeplayer, messageManager);
        }

        private static void CompleteChoseMiracleAction(Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            // SelectedInteger is the key into AllMiracles.
            Miracle miracle = game.AllMiracles[game.RoundDescription.SelectedInteger];
            if (miracle.UsageAmount <= 0)
            {
                throw new Exception("The Miracle " + miracle.Id + " has been used up already");
            }
            if (activeplayer.ClaimedMiracles.Contains(miracle.Id))
            {
                throw new Exception("Player already has the miracle " + miracle.Id);
            }
            // Each claim uses one of the miracle's uses and records the player on both the miracle
            // and the player.
            miracle.UsageAmount--;
            miracle.Owners.Add(activeplayer.Id);
            activeplayer.ClaimedMiracles.Add(miracle.Id);
            // Miracle actions are appended, so they run after the actions already queued.
            foreach (TXMActionBase action in miracle.Actions)
            {
                // The miracle's own action objects are queued, not copies.
                game.RoundDescription.EnqueuedActions.Add(action);
            }
            messageManager.DisplayClaimedMiracle(activeplayer.Id, miracle.Id);
            ActionController.DoFollowupAction(game.RoundDescription.ActionToComplete, game, activeplayer, messageManager);
        }

        /// <summary>
        /// Returns the old scroll with its pass actions, resets exhausted actions, then takes the
        /// chosen scroll and its banked coins.
        /// </summary>
        private static void CompleteExchangeRoundScrollAction(Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            bool boatBonusChanged = false;
            // -1 means the player holds no scroll, so there is nothing to return.
            if (activeplayer.CurrentRoundScrollIndex != -1)
            {
                messageManager.DisplayScrollReturned(activeplayer.Id, activeplayer.CurrentRoundScrollIndex);
                foreach (TXMActionBase action in game.RoundScrolls[activeplayer.CurrentRoundScrollIndex].PassActions)
                {
                    // Pass actions go in at the front one at a time, so the last one in the list
                    // runs first.
                    game.RoundDescription.EnqueuedActions.Insert(0, action);
                }
                foreach (TXMActionBase roundaction in game.RoundScrolls[activeplayer.CurrentRoundScrollIndex].Actions)
                {
                    // The returned scroll's actions are reset, so the next owner gets them fresh.
                    roundaction.Exhausted = false;
                }
                game.RoundScrolls[activeplayer.CurrentRoundScrollIndex].CurrentOwner = Guid.Empty;
                // Scroll actions are removed back to front, so the indexes stay valid.
                for (int i = activeplayer.AdditionalActions.Count - 1; i >= 0; i--)
                {
                    if (activeplayer.AdditionalActions[i].Marker == MarkerType.ScrollAction)
                    {
                        activeplayer.AdditionalActions.RemoveAt(i);
                    }
                }
                if (game.RoundScrolls[activeplayer.CurrentRoundScrollIndex].BoatBonus > 0)
                {
                    boatBonusChanged = true;
                }
            }
            foreach (TXMActionBase playerAction in activeplayer.AdditionalActions)
            {
                // Every remaining action the player holds is reset when a scroll is exchanged, not
                // only the scroll's own actions.
                playerAction.Exhausted = false;
            }
            foreach (TXMActionBase playerAction in activeplayer.FactionActions)
            {
                playerAction.Exhausted = false;
            }
            game.RoundScrolls[game.RoundDescription.SelectedInteger].CurrentOwner = activeplayer.Id;
            activeplayer.CurrentRoundScrollIndex = game.RoundDescription.SelectedInteger;
            // The scroll's action objects themselves are added, not copies, so the Exhausted flags
            // reset when the scroll was returned are the ones the new owner sees.
            activeplayer.AdditionalActions.AddRange(game.RoundScrolls[game.RoundDescription.SelectedInteger].Actions);
            messageManager.DisplayScrollTaken(activeplayer.Id, activeplayer.CurrentRoundScrollIndex);
            if (game.RoundScrolls[game.RoundDescription.SelectedInteger].BonusCoins > 0)
            {
                // Appended at the back, so banked coins are paid after everything already queued.
                game.RoundDescription.EnqueuedActions.Add(new EarnRessourceAction()
                {
                    RessourceDict = new Dictionary<RessourceType, int>()
                    {
                        { RessourceType.Coin, game.RoundScrolls[game.RoundDescription.SelectedInteger].BonusCoins }
                    },
                    IncomeSource = IncomeSource.BonusCoin
                });
                // Banked coins are reset once they are paid out.
                game.RoundScrolls[game.RoundDescription.SelectedInteger].BonusCoins = 0;
            }
            if (game.RoundScrolls[game.RoundDescription.SelectedInteger].BoatBonus > 0)
            {
                boatBonusChanged = true;
            }
            // A boat bonus on either scroll changes the reach.
            if (boatBonusChanged)
            {
                Model.Controllers.MapController.SetOpenFieldsInRange(game, activeplayer);
            }
            ActionController.DoFollowupAction(game.RoundDescription.ActionToComplete, game, activeplayer, messageManager);
        }

        private static void CompletePlaceHouseFreelyAction(Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            MapField field = game.Map.Fields[game.RoundDescription.SelectedInteger];
            // Ice and volcano factions turn the field to their own colour before placing.
            if (activeplayer.Homefield == FieldColor.Volcano)
            {
                // The id moves between FieldIdsByColor lists along with the colour change.
                game.Map.FieldIdsByColor[field.Color].Remove(field.Id);
                field.Color = FieldColor.Volcano;
                game.Map.FieldIdsByColor[field.Color].Add(field.Id);
                messageManager.DisplayTerraformField(field.Id, FieldColor.Volcano);
            }
            if (activeplayer.Homefield == FieldColor.Ice)
            {
                game.Map.FieldIdsByColor[field.Color].Remove(field.Id);
                field.Color = FieldColor.Ice;
                game.Map.FieldIdsByColor[field.Color].Add(field.Id);
                messageManager.DisplayTerraformField(field.Id, FieldColor.Ice);
            }
            // The colour check runs after any recolouring, so it sees the field's new colour.
            Model.Controllers.PlayerController.CheckPlayerFieldColor(activeplayer, field, game);
            if (field.Building != BuildingType.None)
            {
                throw new Exception("Field is already occupied with: " + field.Building);
            }
            field.Building = BuildingType.House;
            field.Owner = activeplayer.Id;
            activeplayer.OwnedFields.Add(field.Id);
            Model.Controllers.MapController.CheckForCity(game.Map, game, activeplayer, field.Id, false);
            activeplayer.Ressources[(int)RessourceType.Houses]++;
            messageManager.DisplayPlaceBuilding(activeplayer.Id, field.Id, BuildingType.House);
            // Initial placements do not offer power to neighbours.
            if (game.GamePhase != GamePhases.FirstBuildingPlacement)
            {
                List<Guid> neighbors = Model.Controllers.MapController.GetForeignNeighbors(game, field.Id, false);
                neighbors = neighbors.OrderBy(guid => game.PlayerOrder.IndexOf(guid)).ToList();
                foreach (Guid neighborid in neighbors)
                {
                    game.RoundDescription.EnqueuedActions.Add(new ChangeActivePlayerAction()
                    {
                        NewPlayerId = neighborid
                    });
                    game.RoundDescription.EnqueuedActions.Add(new EarnNeighboringManaAction() { TargetField = field.Id });
                }
                if (neighbors.Count > 0)
                {
                    game.RoundDescription.EnqueuedActions.Add(new ChangeActivePlayerAction()
                    {
                        NewPlayerId = activeplayer.Id
                    });
                    if (activeplayer.Faction == FactionType.Cultists || activeplayer.Faction == FactionType.Shapeshifters)
                    {
                        game.RoundDescription.EnqueuedActions.Add(new SyphonAction());
                    }
                    if (activeplayer.TakeTurnAfterSyphon)
                    {
                        game.RoundDescription.EnqueuedActions.Add(new EndTurnAction());
                    }
                }
            }
            Model.Controllers.MapController.SetOpenFieldsInRange(game, activeplayer);
            for (int i = 0; i < game.PlayerGuidsSorted.Count; i++)
            {
                Guid playerid = game.PlayerGuidsSorted[i];
                if (playerid != activeplayer.Id)
                {
                    game.Players[playerid].OpenFieldsInRange.Remove(field.Id);
                    game.Players[playerid].FieldsInTeleportRange.Remove(field.Id);
                }
            }
            ActionController.DoFollowupAction(game.RoundDescription.ActionToComplete, game, activeplayer, messageManager);
        }

        private static void CompleteSetVulcanColorAction(Game game, Player activeplayer, ITXMMessageManager messageManager)
        {
            // Dragonlords and Acolytes pick the volcano colour once. Other factions pick the
            // colour they represent and are set up here.
            if (activeplayer.Faction == FactionType.Acolytes || activeplayer.Faction == FactionType.Dragonlords)
            {
                // FieldColor.None means no volcano colour has been chosen yet, so a second choice
                // throws.
                if (game.ColorToVolcano != FieldColor.None)
                {
                    throw new Exception("Volcano color has already been set to: " + game.ColorToVolcano);
                }
                FieldColor volcanoColor = game.RoundDescription.SelectedColor;
                // The colour must not be held by anyone; ReservedColors lists every colour already
                // taken.
                if (game.ReservedColors.Contains(volcanoColor))
                {
                    throw new Exception("Cannot choose vulcan color: " + volcanoColor + " because it has already been chosen. " + string.Join(";", game.ReservedColors.Select(fieldColor => fieldColor.ToString()).ToArray()));
                }
                game.ReservedColors.Add(volcanoColor);
                game.ColorToVolcano = volcanoColor;
                messageManager.DisplayVulcanColorChosen(game.ColorToVolcano);
                ActionController.DoFollowupAction(game.RoundDescription.ActionToComplete, game, activeplayer, messageManager);
            }
            else
            {
                FieldColor colorChosen = game.RoundDescription.SelectedColor;
                // SelectedFaction still holds the faction picked in CompleteChoseFactionAction,
                // which sent this colour prompt.
                FactionFactory.AddFactionToPlayer(game, activeplayer, game.RoundDescription.SelectedFaction);
                if (game.ReservedColors.Contains(colorChosen))
                {
                    throw new Exception("Can't give " + colorChosen + " to " + game.RoundDescription.SelectedFaction + " because someone else has it");
                }
                game.ReservedColors.Add(colorChosen);
                if (game.RoundDescription.SelectedFaction == FactionType.IceMaidens || game.RoundDescription.SelectedFaction == FactionType.Yetis)
                {
                    // Ice factions map the chosen colour to ice. Riverwalkers and Shapeshifters,
                    // below, map it to colourless.
                    game.ColorToIce = colorChosen;
                }
                else if (game.RoundDescription.SelectedFaction == FactionType.Riverwalkers || game.RoundDescription.SelectedFaction == FactionType.Shapeshifters)
                {
                    game.ColorToColorless = colorChosen;
                }
                // From here on, the handover matches CompleteChoseFactionAction, with the direct
                // call made for the AI game type or an AI player.
                int playeridx = game.PlayerGuidsSorted.IndexOf(activeplayer.Id);
                playeridx++;
                messageManager.DisplayPlayerChoseFaction(activeplayer.Id, game.RoundDescription.SelectedFaction);
                if (playeridx < game.PlayerGuidsSorted.Count)
                {
                    if (game.MetaGameInfos.GameType == garvoVo.BaseLogic.BaseModel.GameType.selbetiaWithAI || activeplayer.IsAI)
                    {
                        game.CurrentPlayer = game.PlayerGuidsSorted[playeridx];
                        ActionController.CheckAndExecuteAction(new ChoseFactionAction(), game, game.Players[game.CurrentPlayer], messageManager);
                    }
                    else
                    {
                        game.RoundDescription.EnqueuedActions.Add(new ChangeActivePlayerAction()
                        {
                            NewPlayerId = game.PlayerGuidsSorted[playeridx]
                        });
                        game.RoundDescription.EnqueuedActions.Add(new ChoseFactionAction());
                        ActionController.CheckAndExecuteAction(new EndTurnAction(), game, activeplayer, messageManager);
                    }
                }
                else
                {
                    if (game.MetaGameInfos.GameType == garvoVo.BaseLogic.BaseModel.GameType.selbetiaWithAI || activeplayer.IsAI)
                    {
                        game.GamePhase = GamePhases.VulcanCultureColorPicking;
                        GameLogicController.VulcanCultureColorPickingPhase(game, messageManager);
                    }
                    else
                    {
                        ActionController.CheckAndExecuteAction(new EndTurnAction(), game, activeplayer, messageManager);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the end-round reward to the merged income for display. Shovels are left out, and
        /// only two reward types are handled.
        /// </summary>
        public static void AddRoundIncomeToIncome(Game game, Player player, EarnRessourceAction mergedincome)
        {
            // Reads the end-round action of the current round.
            TXMActionBase endroundaction = game.Rounds[game.RoundIndex].EndRoundAction;
            // Any other end-round action type adds nothing.
            if (endroundaction.Type == ActionType.EarnRessourcePerRessource)
            {
                EarnRessourcePerRessourceAction earnaction = (EarnRessourcePerRessourceAction)endroundaction;
                // Example: 5 of the resource with ReqAmount 2 gives 2 sets.
                int setsGained = player.Ressources[(int)earnaction.RessourceType] / earnaction.ReqAmount;
                foreach (KeyValuePair<RessourceType, int> kv in earnaction.RessourceDict)
                {
                    // Shovels are left out. Other amounts are added at nominal value, with no
                    // priest cap or bowl cycling applied here.
                    if (kv.Key != RessourceType.Shovel)
                    {
                        if (!mergedincome.RessourceDict.ContainsKey(kv.Key))
                        {
                            mergedincome.RessourceDict[kv.Key] = 0;
                        }
                        mergedincome.RessourceDict[kv.Key] += setsGained * kv.Value;
                    }
                }
            }
            else if (endroundaction.Type == ActionType.EarnCoinPerPlacedPriest)
            {
                EarnCoinPerPlacedPriestAction earnAction = (EarnCoinPerPlacedPriestAction)endroundaction;
                int amount = 0;
                foreach (PriestSlot slot in game.AirPriestSlots)
                {
                    if (slot.Owner == player.Id)
                    {
                        amount++;
                    }
                }
                foreach (PriestSlot slot in game.EarthPriestSlots)
                {
                    if (slot.Owner == player.Id)
                    {
                        amount++;
                    }
                }
                foreach (PriestSlot slot in game.FirePriestSlots)
                {
                    if (slot.Owner == player.Id)
                    {
                        amount++;
                    }
                }
                foreach (PriestSlot slot in game.WaterPriestSlots)
                {
                    if (slot.Owner == player.Id)
                    {
                        amount++;
                    }
                }
                if (!mergedincome.RessourceDict.ContainsKey(RessourceType.Coin))
                {
                    mergedincome.RessourceDict[RessourceType.Coin] = 0;
                }
                // Example: 3 owned slots at 1 coin each add 3 coins to the merged income.
                mergedincome.RessourceDict[RessourceType.Coin] += amount * earnAction.Amount;
            }
        }
    }
}
