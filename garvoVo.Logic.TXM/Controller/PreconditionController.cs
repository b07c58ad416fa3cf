/*
 * Decides whether a player may take a game action by testing the action's list of precondition
 * objects against the current Game and Player. CheckAllPreconditions walks an action's
 * preconditions, and EvaluatePrecondition sends each one by its Type to a private evaluator.
 * Several evaluators call back into CheckAllPreconditions or EvaluatePrecondition for combined
 * rules such as house affordability and logical or. Cost checks go through
 * CheckRessourceAndPowerCosts, which lets missing priests, workers and coins be paid with power
 * and records the power it reserves in game.RoundDescription.AdditionalActionCost. That dictionary
 * is shared by the checks in one pass: some calls clear it first and others add to it, so the
 * order in which preconditions run changes what later cost checks see. Shovel checks also store
 * their outcome in RoundDescription.CanAffordShovel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.Logic.TXM.Controller;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Controllers;
using garvoVo.Logic.TXM.Model.Map;
using garvoVo.Logic.TXM.Model.Preconditions;

namespace garvoVo.Logic.TXM.Controller
{
    /// <summary>
    /// Holds no state of its own; everything read or written lives on the Game and Player passed to
    /// each method.
    /// </summary>
    public static class PreconditionController
    {
        /// <summary>
        /// False if action cant be taken
        /// </summary>
        public static bool CheckAllPreconditions(TXMActionBase action, Game game, Player player)
        {
            // Starts each full check with no power reserved, so reservations from an earlier check
            // do not reduce the power available to this action; the cost evaluators below add
            // their reservations to this dictionary as they run.
            game.RoundDescription.AdditionalActionCost.Clear();
            
            // Preconditions are tested in list order and the first failure returns false, so later
            // preconditions are neither evaluated nor allowed to add reservations.
            foreach (var pre in action.Preconditions)
            {
                // A terraform that still has free shovels does not pay for one, so its
                // affordability precondition is skipped; the cast runs only after the Type test
                // has matched, because && stops at the first false operand.
                if (action.Type == ActionType.Terraform && ((TerraformAction)action).FreeAmount > 0 && pre.Type == PreconditionType.CanAffordShovelOrHouse)
                    continue;

                // Same skip for TerraformToColor, based on FreeShovels instead of FreeAmount.
                if (action.Type == ActionType.TerraformToColor && ((TerraformToColorAction)action).FreeShovels > 0 && pre.Type == PreconditionType.CanAffordShovelOrHouse)
                    continue;


                // justchecking is true here, so a failing precondition returns false instead of
                // throwing the Blocked exception.
                if (!EvaluatePrecondition(pre, game, player, true))
                    return false;
            }
            return true;
        }


        /// <summary>
        /// false if precondition failed
        /// </summary>
        public static bool EvaluatePrecondition(PreconditionBase precondition, Game game, Player activePlayer, bool justchecking)
        {
            bool result = false;
            // Each PreconditionType maps to one evaluator. Many evaluators cast the base object to
            // the matching subclass, so a precondition whose Type does not match its runtime class
            // throws InvalidCastException.
            switch (precondition.Type)
            {
                case PreconditionType.AvailableMiracle:
                    result = EvaluateAvailableMiraclePrecondition(precondition, game, activePlayer);
                    break;
                case PreconditionType.BoatUpdateLeft:
                    result = EvaluateBoatUpdateLeftPrecondition(precondition, game, activePlayer);
                    break;
                case PreconditionType.CanAffordHouse:
                    result = EvaluateCanAffordHousePrecondition(precondition, game, activePlayer);
                    break;
                case PreconditionType.CanAffordShovelOrHouse:
                    // ShovelOnly selects the plain worker-or-priest shovel check; otherwise the
                    // wider check runs, which can also accept building a house or teleporting.
                    result = ((CanAffordShovelOrHousePrecondition)precondition).ShovelOnly ? EvaluateCanAffordShovelPrecondition((CanAffordShovelOrHousePrecondition)precondition, game, activePlayer) : EvaluateCanAffordShovelOrHousePrecondition(precondition, game, activePlayer);
                    break;
                case PreconditionType.CanBuildBridge:
                    result = EvaluateCanBuildBridgePrecondition(precondition, game, activePlayer);
                    break;
                case PreconditionType.CanIncreaseCult:
                    result = EvaluateCanIncreaseCultPrecondition(precondition, game, activePlayer);
                    break;
                case PreconditionType.CurrentPhase:
                    result = EvaluateCurrentPhasePrecondition(precondition, game, activePlayer);
                    break;
                case PreconditionType.DontHaveSpecialAbility:
                    result = EvaluateDontHaveSpecialAbilityPrecondition(precondition, game, activePlayer);
                    break;
                case PreconditionType.EmptyFieldInreach:
                    result = EvaluateEmptyFieldInreachPrecondition(precondition, game, activePlayer);
                    break;
                case PreconditionType.FactionColorAvailaible:
                    result = EvaluateFactionColorAvailablePrecondition(precondition, game, activePlayer);
                    break;
                case PreconditionType.FieldColorInReach:
                    result = EvaluateFieldColorInReachPrecondition(precondition, game, activePlayer);
                    break;
                case PreconditionType.FieldWithNeighborInReach:
                    result = EvaluateFieldWithNeighborInReachPrecondition(precondition, game, activePlayer);
                    break;
                case PreconditionType.FieldWithoutNeighborInReach:
                    result = EvaluateFieldWithoutNeighborInReachPrecondition(precondition, game, activePlayer);
                    break;
                case PreconditionType.FreeDirectNeighborField:
                    result = EvaluateFreeDirectNeighborFieldPrecondition(precondition, game, activePlayer);
                    break;
                case PreconditionType.MaxRessources:
                    result = EvaluateMaxRessourcesPrecondition(precondition, game, activePlayer);
                    break;
                case PreconditionType.MinRessources:
                    result = EvaluateMinRessourcesPrecondition(precondition, game, activePlayer);
                    break;
                case PreconditionType.MinScore:
                    result = EvaluateMinScorePrecondition(precondition, game, activePlayer);
                    break;
                case PreconditionType.NoNeighborToHouse:
                    result = EvaluateNoNeighborToHousePrecondition(precondition, game, activePlayer);
                    break;
                case PreconditionType.OwnFieldInReach:
                    result = EvaluateOwnFieldInReachPrecondition(precondition, game, activePlayer);
                    break;
                case PreconditionType.OwnFieldInTeleportRange:
                    result = EvaluateOwnFieldInTeleportRangePrecondition(precondition, game, activePlayer);
                    break;
                case PreconditionType.OwnFieldLeft:
                    result = EvaluateOwnFieldLeftPrecondition(precondition, game, activePlayer);
                    break;
                case PreconditionType.PriestSlotLeft:
                    result = EvaluatePriestSlotLeftPrecondition(precondition, game, activePlayer);
                    break;
                case PreconditionType.ShovelLeftToUpgrade:
                    result = EvaluateShovelLeftToUpgradePrecondition(precondition, game, activePlayer);
                    break;
                case PreconditionType.PlacementSpecialAbilityLeft:
                    result = EvaluatePlacementSpecialAbilityLeftPrecondition(precondition, game, activePlayer);
                    break;
                case PreconditionType.FactionType:
                    result = EvaluateFactionTypePrecondition(precondition, game, activePlayer);
                    break;
                case PreconditionType.MermaidCityConnection:
                    result = EvaluateMermaidCityConnectionPrecondition(precondition, game, activePlayer);
                    break;
                case PreconditionType.ColorFromOtherPlayerTotalCost:
                    result = EvaluateColorFromOtherPlayerTotalCostPrecondition(precondition, game, activePlayer);
                    break;
                case PreconditionType.LogicalOr:
                    result = EvaluateLogicalOrPrecondition(precondition, game, activePlayer);
                    break;
                case PreconditionType.BuildableFieldOnRiverInReach:
                    result = EvaluateBuildableFieldOnRiverInReachPrecondition(precondition, game, activePlayer);
                    break;
                default:
                    // An unrecognised Type throws whatever the value of justchecking.
                    throw new Exception("Unknown Precondition:" + precondition.Type);
            }

            // Inversion is applied after evaluation and before the blocking check, so an inverted
            // precondition blocks when its underlying test passes.
            if (precondition.Inverted)
                result = !result;

            // Throws only when all three hold: the result, after any inversion, is false; the
            // caller is not just checking; and the precondition is not marked Unblocked. An
            // Unblocked precondition simply returns false.
            if (!result && !justchecking && !precondition.Unblocked)
                throw new Exception("Precondition: " + precondition.Type + " Blocked!");

            return result;
        }

        private static bool EvaluateBuildableFieldOnRiverInReachPrecondition(PreconditionBase precondition, Game game, Player activePlayer)
        {
            // Passes when the riverwalker-range query, called with its flag set, returns at least
            // one open field.
            return MapController.GetOpenFieldsInRiverwalkerRange(game, activePlayer, true).Count > 0;
        }

        private static bool EvaluateLogicalOrPrecondition(PreconditionBase precondition, Game game, Player activePlayer)
        {
            LogicalOrPrecondition p = (LogicalOrPrecondition)precondition;
            // Each operand goes through EvaluatePrecondition with justchecking set, so its own
            // Inverted flag applies and it never throws. The second operand is evaluated only when
            // the first fails. Any Inverted flag on the or-precondition itself is applied
            // afterwards by the caller.
            if (EvaluatePrecondition(p.Precondition1, game, activePlayer, true))
                return true;

            if (EvaluatePrecondition(p.Precondition2, game, activePlayer, true))
                return true;

            return false;
        }

        private static bool EvaluateColorFromOtherPlayerTotalCostPrecondition(PreconditionBase precondition, Game game, Player activePlayer)
        {
            ColorFromOtherPlayerTotalCostPrecondition p = (ColorFromOtherPlayerTotalCostPrecondition)precondition;
            bool ownColor = false;
            // HasNeighboringFieldOfFreeColor reports through ownColor whether the matched field
            // has the player's own color. The required cost comes from one of three routes: the
            // house cost, NotOwnedCost, or TotalCost when no such field exists.
            if (MapController.HasNeighboringFieldOfFreeColor(game, activePlayer, ref ownColor))
            {
                if (ownColor)
                {
                    // For the own color only the ordinary house cost applies, checked through
                    // BuildHouseAction's preconditions; the new precondition object passed here is
                    // not read by that evaluator.
                    return EvaluateCanAffordHousePrecondition(new CanAffordHousePrecondition(), game, activePlayer);
                }
                else
                {
                    // For a field of another color the player must be able to afford NotOwnedCost.
                    return EvaluateMinRessourcesPrecondition(new MinRessourcesPrecondition() { MinRessources = p.NotOwnedCost }, game, activePlayer);
                }
            }
            else
                return EvaluateMinRessourcesPrecondition(new MinRessourcesPrecondition() { MinRessources = p.TotalCost }, game, activePlayer);
        }

        private static bool EvaluateMermaidCityConnectionPrecondition(PreconditionBase precondition, Game game, Player activePlayer)
        {
            MermaidCityConnectionPrecondition p = (MermaidCityConnectionPrecondition)precondition;
            // Passes when at least one connection field is returned.
            return MapController.GetMermaidRiverConnectionFields(game, activePlayer, true).Count > 0;
        }

        private static bool EvaluateFactionTypePrecondition(PreconditionBase precondition, Game game, Player activePlayer)
        {
            FactionTypePrecondition p = (FactionTypePrecondition)precondition;
            return activePlayer.Faction == p.FactionType;
        }

        private static bool EvaluatePlacementSpecialAbilityLeftPrecondition(PreconditionBase precondition, Game game, Player activePlayer)
        {
            // Counts how many of the seven build-on-terrain abilities the player already holds;
            // each is tested with Contains, so a duplicate in the list counts once.
            int count = 0;

            if (activePlayer.SpecialAbilities.Contains(SpecialAbility.CanBuildOnDesert))
                count++;

            if (activePlayer.SpecialAbilities.Contains(SpecialAbility.CanBuildOnFields))
                count++;

            if (activePlayer.SpecialAbilities.Contains(SpecialAbility.CanBuildOnForest))
                count++;

            if (activePlayer.SpecialAbilities.Contains(SpecialAbility.CanBuildOnLake))
                count++;

            if (activePlayer.SpecialAbilities.Contains(SpecialAbility.CanBuildOnMountain))
                count++;

            if (activePlayer.SpecialAbilities.Contains(SpecialAbility.CanBuildOnSwamp))
                count++;

            if (activePlayer.SpecialAbilities.Contains(SpecialAbility.CanBuildOnWasteland))
                count++;

            // Passes while at least one of the seven is still missing; holding all seven gives a
            // count of 7, which fails.
            return count < 7;
        }

        /// <summary>
        /// Returns whether the player can pay the costs, using power to cover shortfalls. On
        /// success it records the total power reserved so far in AdditionalActionCost, so later
        /// calls in the same check see that power as already taken.
        /// </summary>
        public static bool CheckRessourceAndPowerCosts(Game game, Player activePlayer, Dictionary<RessourceType, int> costs, bool resetcosts)
        {
            // With resetcosts false, the reservations already in AdditionalActionCost are kept, so
            // several calls within one check add up.
            if (resetcosts)
                game.RoundDescription.AdditionalActionCost.Clear();

            // pool3 is the power already reserved, counted in pool-3 units. The ManaPool2 entry is
            // stored as the doubled amount, so it is halved back here. Example: entries
            // ManaPool3=1 and ManaPool2=4 give pool3 = 1 + 2 = 3.
            int pool3 = 0;
            if (game.RoundDescription.AdditionalActionCost.ContainsKey(RessourceType.ManaPool3))
                pool3 = game.RoundDescription.AdditionalActionCost[RessourceType.ManaPool3];
            if (game.RoundDescription.AdditionalActionCost.ContainsKey(RessourceType.ManaPool2))
                pool3 += (game.RoundDescription.AdditionalActionCost[RessourceType.ManaPool2] / 2);

            // Total power the player could spend: all of pool 3 plus half of pool 2, using integer
            // division. Example: pool 3 = 2 and pool 2 = 5 give 2 + 5/2 = 4; the odd unit of pool
            // 2 is not counted.
            int spendablePower = activePlayer.Ressources[(int)RessourceType.ManaPool3] + activePlayer.Ressources[(int)RessourceType.ManaPool2] / 2;
            foreach (var cost in costs)
            {
                // An AnyCult cost fails only when all four cult tracks are below the required
                // value; power cannot stand in for it.
                if (cost.Key == RessourceType.AnyCult)
                {
                    if (activePlayer.Ressources[(int)RessourceType.CultAir] < cost.Value && activePlayer.Ressources[(int)RessourceType.CultEarth] < cost.Value && activePlayer.Ressources[(int)RessourceType.CultFire] < cost.Value && activePlayer.Ressources[(int)RessourceType.CultWater] < cost.Value)
                        return false;

                    continue;
                }
                // A ManaPool1 cost is met by the total across all three pools and adds nothing to
                // the reservation.
                if (cost.Key == RessourceType.ManaPool1)
                {
                    if (activePlayer.Ressources[(int)RessourceType.ManaPool1] + activePlayer.Ressources[(int)RessourceType.ManaPool2] + activePlayer.Ressources[(int)RessourceType.ManaPool3] < cost.Value)
                        return false;

                    continue;
                }
                // A resource the player holds in full needs no power. Only a shortfall is
                // converted, and only for priests, workers, coins and pool-3 power; a shortfall of
                // any other type fails at once.
                if (activePlayer.Ressources[(int)cost.Key] < cost.Value)
                {
                    int neededValue = cost.Value - activePlayer.Ressources[(int)cost.Key];
                    if (cost.Key == RessourceType.Priest)
                    {
                        // Each missing priest costs 5 power. Example: needing 2 priests while
                        // holding 1 gives 5 power, which must fit on top of what is already
                        // reserved.
                        int neededPowerPriest = neededValue * 5;

                        if (neededPowerPriest + pool3 > spendablePower)
                            return false;

                        // A priest bought with power comes from the supply, so none can be bought once it is empty.
                        if (activePlayer.Ressources[(int)RessourceType.PriestsLeft] == 0)
                            return false;

                        // Adds to the running reservation so the next cost in the same dictionary
                        // sees this power as already taken.
                        pool3 += neededPowerPriest;
                    }
                    else if (cost.Key == RessourceType.Worker)
                    {
                        // Each missing worker costs 3 power. Example: with pool 3 = 2 and pool 2 =
                        // 5 (4 spendable), holding 2 workers against a cost of 3 leaves a
                        // shortfall of 1, which needs 3 power; 3 + 0 ≤ 4, so pool3 becomes 3.
                        int neededPowerWorker = neededValue * 3;
                        if (neededPowerWorker + pool3 > spendablePower)
                            return false;

                        pool3 += neededPowerWorker;
                    }
                    else if (cost.Key == RessourceType.Coin)
                    {
                        // Each missing coin costs one power.
                        int neededPowerCoin = neededValue;
                        if (neededPowerCoin + pool3 > spendablePower)
                            return false;

                        pool3 += neededPowerCoin;
                    }
                    else if (cost.Key == RessourceType.ManaPool3)
                    {
                        // Reached only when pool 3 alone falls short; the whole cost.Value, not
                        // just the shortfall, is counted against spendable power.
                        if (cost.Value + pool3 > spendablePower)
                            return false;

                        pool3 += cost.Value;
                    }
                    else
                        return false;
                }
            }

            // Writes the reservation split across the two pools. The entries are overwritten with
            // the new totals, which is correct because pool3 started from them.
            if (pool3 > 0)
            {
                // Power beyond what pool 3 holds is taken from pool 2 at two tokens per power.
                // Continuing the worker example: pool3 = 3 with pool 3 holding 2 gives ManaPool2 =
                // (3 − 2) × 2 = 2 and ManaPool3 = min(3, 2) = 2.
                int neededPowerBowl2 = System.Math.Max(0, pool3 - activePlayer.Ressources[(int)RessourceType.ManaPool3]) * 2;
                // The ManaPool3 entry is written only when pool 3 is not empty.
                if (activePlayer.Ressources[(int)RessourceType.ManaPool3] > 0)
                    game.RoundDescription.AdditionalActionCost[RessourceType.ManaPool3] = System.Math.Min(pool3, activePlayer.Ressources[(int)RessourceType.ManaPool3]);
                if (neededPowerBowl2 > 0)
                    game.RoundDescription.AdditionalActionCost[RessourceType.ManaPool2] = neededPowerBowl2;
            }

            // Every failing return above happens before any write, so a failed call leaves the
            // dictionary as it was apart from the optional reset.
            return true;
        }

        /// <summary>
        /// The precondition parameter is not read, and callers in this file pass null. Returns true
        /// when some field in teleport range can be taken either by teleporting and building a
        /// house on a field of the home color, or by teleporting and digging on a field of any
        /// other color.
        /// </summary>
        public static bool EvaluateAffordTeleportAndHouseOrShovelPrecondition(PreconditionBase precondition, Game game, Player activePlayer, bool freeshovel)
        {
            bool canAffordHouse = false;
            bool canAffordShovel = false;

            // check if we can afford a house
            Dictionary<RessourceType, int> costs = new Dictionary<RessourceType, int>(activePlayer.TeleportCost);

            // The copy leaves the player's TeleportCost dictionary unchanged while the house cost
            // is added. A missing key is first created at zero, because incrementing an absent key
            // would throw.
            if(!costs.ContainsKey(RessourceType.Worker))
                costs[RessourceType.Worker] = 0;

            // The house cost is added on top of teleporting: one worker here and two coins below.
            // Example: TeleportCost {Coin:1} becomes {Coin:3, Worker:1}.
            costs[RessourceType.Worker]++;

            if(!costs.ContainsKey(RessourceType.Coin))
                costs[RessourceType.Coin] = 0;

            costs[RessourceType.Coin] += 2;

            // A Houses count of 8 or more rules out the house option, whatever the
            // resources.
            if (CheckRessourceAndPowerCosts(game, activePlayer, costs, true) && activePlayer.Ressources[(int)RessourceType.Houses] < 8)
            {
                canAffordHouse = true;
            }

            // check if we can afford a shovel considering teleport costs
            costs = new Dictionary<RessourceType, int>(activePlayer.TeleportCost);

            // With a free shovel only the teleport itself is charged; otherwise ShovelWorkerCost
            // workers are added.
            if (!freeshovel)
            {
                if(!costs.ContainsKey(RessourceType.Worker))
                    costs[RessourceType.Worker] = 0;
                costs[RessourceType.Worker] += activePlayer.ShovelWorkerCost;
            }
            // resetcosts is true for each check, so the house and shovel costs are judged
            // separately. Afterwards the dictionary holds only this shovel check's reservation, or
            // nothing if the check failed.
            if (CheckRessourceAndPowerCosts(game, activePlayer, costs, true))
            {
                canAffordShovel = true;
            }

            // now check if there is a field with desired color in teleport range
            if (canAffordHouse || canAffordShovel)
            {
                // Returns on the first fitting field: a field of the home color counts only if the
                // house is affordable, and any other field only if the shovel is.
                foreach (int fieldid in activePlayer.FieldsInTeleportRange)
                {
                    MapField field = game.Map.Fields[fieldid];
                    if (field.Color == activePlayer.Homefield)
                        if (canAffordHouse)
                            return true;

                    if (field.Color != activePlayer.Homefield)
                        if (canAffordShovel)
                            return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Passes if any cult track is below 9, or sits at exactly 9 while Key is
        /// above zero. The tracks are tried in the order water, earth, fire, air, and the first
        /// success returns.
        /// </summary>
        private static bool EvaluateCanIncreaseCultPrecondition(PreconditionBase precondition, Game game, Player activePlayer)
        {
            if (activePlayer.Ressources[(int)RessourceType.CultWater] < 9)
                return true;
            // Key only needs to be above zero here; it is not spent by this check.
            if (activePlayer.Ressources[(int)RessourceType.CultWater] == 9 && activePlayer.Ressources[(int)RessourceType.Key] > 0)
                return true;

            if (activePlayer.Ressources[(int)RessourceType.CultEarth] < 9)
                return true;
            if (activePlayer.Ressources[(int)RessourceType.CultEarth] == 9 && activePlayer.Ressources[(int)RessourceType.Key] > 0)
                return true;

            if (activePlayer.Ressources[(int)RessourceType.CultFire] < 9)
                return true;
            if (activePlayer.Ressources[(int)RessourceType.CultFire] == 9 && activePlayer.Ressources[(int)RessourceType.Key] > 0)
                return true;

            if (activePlayer.Ressources[(int)RessourceType.CultAir] < 9)
                return true;
            if (activePlayer.Ressources[(int)RessourceType.CultAir] == 9 && activePlayer.Ressources[(int)RessourceType.Key] > 0)
                return true;

            return false;
        }

        private static bool EvaluateCurrentPhasePrecondition(PreconditionBase precondition, Game game, Player activePlayer)
        {
            CurrentPhasePrecondition p = (CurrentPhasePrecondition)precondition;
            return game.GamePhase == p.Phase;
        }

        private static bool EvaluateDontHaveSpecialAbilityPrecondition(PreconditionBase precondition, Game game, Player activePlayer)
        {
            DontHaveSpecialAbilityPrecondition p = (DontHaveSpecialAbilityPrecondition)precondition;
            return !activePlayer.SpecialAbilities.Contains(p.SpecialAbility);
        }

        private static bool EvaluateFieldColorInReachPrecondition(PreconditionBase precondition, Game game, Player activePlayer)
        {
            FieldColorInReachPrecondition p = (FieldColorInReachPrecondition)precondition;
            // AnyFieldOfColorInRange decides reach; this evaluator only supplies the color.
            return MapController.AnyFieldOfColorInRange(game, activePlayer, p.Color);
        }

        private static bool EvaluateFieldWithNeighborInReachPrecondition(PreconditionBase precondition, Game game, Player activePlayer)
        {
            return MapController.AnyOpenFieldsWithNeighborsInRange(game, activePlayer);
        }

        private static bool EvaluateFieldWithoutNeighborInReachPrecondition(PreconditionBase precondition, Game game, Player activePlayer)
        {
            return MapController.AnyOpenFieldsWithoutNeighborsInRange(game, activePlayer);
        }

        private static bool EvaluateMinScorePrecondition(PreconditionBase precondition, Game game, Player activePlayer)
        {
            MinScorePrecondition p = (MinScorePrecondition)precondition;
            // Passes when the score is at least Amount, so equal passes.
            return p.Amount <= activePlayer.Score;
        }

        private static bool EvaluateOwnFieldInReachPrecondition(PreconditionBase precondition, Game game, Player activePlayer)
        {
            // Uses Homefield directly, without the Colorless mapping that the faction-color
            // evaluator applies.
            return MapController.AnyFieldOfColorInRange(game, activePlayer, activePlayer.Homefield);
        }

        private static bool EvaluateOwnFieldInTeleportRangePrecondition(PreconditionBase precondition, Game game, Player activePlayer)
        {
            // Reads the player's stored teleport-range list only; no cost is checked.
            return activePlayer.FieldsInTeleportRange.Count > 0;
        }

        private static bool EvaluateOwnFieldLeftPrecondition(PreconditionBase precondition, Game game, Player activePlayer)
        {
            // Scans the whole map for an unowned field of the home color, whether or not it is in
            // reach.
            foreach (var field in game.Map.Fields.Values)
            {
                if (field.Color == activePlayer.Homefield)
                    if (field.Owner == Guid.Empty)
                        return true;
            }

            return false;
        }

        private static bool EvaluatePriestSlotLeftPrecondition(PreconditionBase precondition, Game game, Player activePlayer)
        {
            // Passes if any of the four priest-slot lists holds a slot with no owner; an empty
            // list adds nothing.
            foreach (var slot in game.AirPriestSlots)
            {
                if (slot.Owner == Guid.Empty)
                    return true;
            }
            foreach (var slot in game.EarthPriestSlots)
            {
                if (slot.Owner == Guid.Empty)
                    return true;
            }
            foreach (var slot in game.FirePriestSlots)
            {
                if (slot.Owner == Guid.Empty)
                    return true;
            }
            foreach (var slot in game.WaterPriestSlots)
            {
                if (slot.Owner == Guid.Empty)
                    return true;
            }

            return false;
        }

        private static bool EvaluateEmptyFieldInreachPrecondition(PreconditionBase precondition, Game game, Player activePlayer)
        {
            // The flag passed to AnyOpenFieldsInRange is set at end of round or once Houses
            // exceeds 7, the same limit of 8 houses used for teleporting.
            EmptyFieldInreachPrecondition p = (EmptyFieldInreachPrecondition)precondition;
            // Check if there are open fields in range of he player
            bool inrange = MapController.AnyOpenFieldsInRange(game, activePlayer, p.EndOfRound || activePlayer.Ressources[(int)RessourceType.Houses] > 7);

            // Only Dwarves and Fakirs get a second chance through teleporting. Every other
            // faction, and any player who already has a field in reach, gets the range result
            // directly.
            if (inrange || (activePlayer.Faction != FactionType.Dwarves && activePlayer.Faction != FactionType.Fakirs))
                return inrange;

            // Teleporting is not considered at end of round; with FreeShovel the shovel route
            // costs only the teleport.
            if (!p.EndOfRound)
                if (EvaluateAffordTeleportAndHouseOrShovelPrecondition(null, game, activePlayer, p.FreeShovel))
                    return true;

            return false;
        }

        private static bool EvaluateCanAffordHousePrecondition(PreconditionBase precondition, Game game, Player activePlayer)
        {
            // The house is affordable when every precondition of the player's BuildHouseAction
            // passes. Because this goes through CheckAllPreconditions, AdditionalActionCost is
            // cleared at the start of that call.
            return CheckAllPreconditions(activePlayer.BuildHouseAction, game, activePlayer);
        }

        private static bool EvaluateFreeDirectNeighborFieldPrecondition(PreconditionBase precondition, Game game, Player activePlayer)
        {
            FreeDirectNeighborFieldPrecondition p = (FreeDirectNeighborFieldPrecondition)precondition;
            bool freeNeighbor = false;
            // Passes as soon as any owned field has a neighbor that is not river and has no owner.
            // The flag breaks the inner loop, and the check after it then stops the outer loop.
            foreach (var mainfieldid in activePlayer.OwnedFields)
            {
                MapField mainfield = game.Map.Fields[mainfieldid];

                foreach (var fieldid in mainfield.NeighborIds)
                {
                    MapField neighborfield = game.Map.Fields[fieldid];
                    if (neighborfield.Color != FieldColor.River)
                        if (neighborfield.Owner == Guid.Empty)
                        {
                            freeNeighbor = true;
                            break;
                        }
                }

                if (freeNeighbor)
                    break;
            }

            return freeNeighbor;
        }

        private static bool EvaluateShovelLeftToUpgradePrecondition(PreconditionBase precondition, Game game, Player activePlayer)
        {
            // Passes while the worker cost per shovel is still above its minimum.
            return activePlayer.ShovelWorkerCost > activePlayer.MinShovelWorkerCost;
        }

        private static bool EvaluateAvailableMiraclePrecondition(PreconditionBase precondition, Game game, Player activePlayer)
        {

            // Passes if some miracle this player has not claimed still has UsageAmount above zero;
            // miracles the player already claimed are skipped even if uses remain.
            foreach (KeyValuePair<int, Miracle> pair in game.AllMiracles)
            {
                if (!activePlayer.ClaimedMiracles.Contains(pair.Key) && pair.Value.UsageAmount > 0)
                    return true;
            }
            return false;
        }

        private static bool EvaluateCanBuildBridgePrecondition(PreconditionBase precondition, Game game, Player activePlayer)
        {
            // No bridge token left
            if (activePlayer.Ressources[(int)RessourceType.Bridge] < 1)
                return false;

            // Needs at least one bridge token and an owned field whose Locked entry is true for
            // one of its bridge ids; Locked is indexed by bridge id.
            foreach (var fieldid in activePlayer.OwnedFields)
            {
                MapField field = game.Map.Fields[fieldid];
                foreach (var bridgeid in field.BridgesIds)
                {
                    if (field.Locked[bridgeid])
                        return true;
                }
            }

            return false;
        }

        private static bool EvaluateBoatUpdateLeftPrecondition(PreconditionBase precondition, Game game, Player activePlayer)
        {
            // Passes while CurrentBoat is below MaxBoat; equal fails.
            return activePlayer.CurrentBoat < activePlayer.MaxBoat;
        }

        private static bool EvaluateNoNeighborToHousePrecondition(PreconditionBase precondition, Game game, Player activePlayer)
        {
            NoNeighborToHouseCoinPrecondition p = (NoNeighborToHouseCoinPrecondition)precondition;

            // noneighbor becomes false when a House on an owned field borders a field owned by
            // another player. The loop does not stop early, which does not change the result.
            bool noneighbor = true;
            foreach (var fieldid in activePlayer.OwnedFields)
            {
                MapField mainfield = game.Map.Fields[fieldid];
                if (mainfield.Building == BuildingType.House)
                {
                    foreach (var nfieldid in mainfield.NeighborIds)
                    {
                        MapField neighborfield = game.Map.Fields[nfieldid];
                        if (neighborfield.Owner != Guid.Empty && neighborfield.Owner != activePlayer.Id)
                            noneighbor = false;
                    }
                }
            }

            // With such a neighbor the precondition passes at no cost. Otherwise TotalCoinCost
            // coins must be affordable, with power allowed and added to existing reservations
            // because resetcosts is false.
            if (!noneighbor)
                return true;

            return CheckRessourceAndPowerCosts(game, activePlayer, new Dictionary<RessourceType, int> { { RessourceType.Coin, p.TotalCoinCost } }, false);
        }

        private static bool EvaluateMaxRessourcesPrecondition(PreconditionBase precondition, Game game, Player activePlayer)
        {
            MaxRessourcesPrecondition p = (MaxRessourcesPrecondition)precondition;
            // Every listed resource must be at or below its maximum; an empty map passes.
            foreach (var pair in p.MaxRessources)
            {
                if (activePlayer.Ressources[(int)pair.Key] > pair.Value)
                    return false;
            }
            return true;
        }

        private static bool EvaluateMinRessourcesPrecondition(PreconditionBase precondition, Game game, Player activePlayer)
        {
            MinRessourcesPrecondition p = (MinRessourcesPrecondition)precondition;
            // When power is allowed, the cost check adds to the current reservations instead of
            // resetting them.
            if (!p.DisallowPower)
                return CheckRessourceAndPowerCosts(game, activePlayer, p.MinRessources, false);
            else
            {
                // check without power in consideration
                foreach (KeyValuePair<RessourceType, int> pair in p.MinRessources)
                {
                    // Compares each key directly, without the AnyCult or ManaPool1 handling and
                    // without converting power; an empty map passes.
                    if (activePlayer.Ressources[(int)pair.Key] < pair.Value)
                        return false;
                }
                return true;
            }
        }

        private static bool EvaluateFactionColorAvailablePrecondition(PreconditionBase precondition, Game game, Player activePlayer)
        {
            // A Colorless home maps to the game's ColorToColorless color.
            FieldColor playerFieldsColor = activePlayer.Homefield;
            if (activePlayer.Homefield == FieldColor.Colorless)
                playerFieldsColor = game.ColorToColorless;

            if (MapController.AnyFieldOfColorInRange(game, activePlayer, playerFieldsColor))
                return true;

            // Each build-on-terrain ability then adds its terrain color as another chance; other
            // abilities fall to default and are ignored.
            foreach (var specialAbility in activePlayer.SpecialAbilities)
            {
                switch (specialAbility)
                {
                    case SpecialAbility.CanBuildOnDesert:
                        if (MapController.AnyFieldOfColorInRange(game, activePlayer, FieldColor.Desert))
                            return true;
                        break;
                    case SpecialAbility.CanBuildOnFields:
                        if (MapController.AnyFieldOfColorInRange(game, activePlayer, FieldColor.Fields))
                            return true;
                        break;
                    case SpecialAbility.CanBuildOnForest:
                        if (MapController.AnyFieldOfColorInRange(game, activePlayer, FieldColor.Forest))
                            return true;
                        break;
                    case SpecialAbility.CanBuildOnLake:
                        if (MapController.AnyFieldOfColorInRange(game, activePlayer, FieldColor.Lake))
                            return true;
                        break;
                    case SpecialAbility.CanBuildOnMountain:
                        if (MapController.AnyFieldOfColorInRange(game, activePlayer, FieldColor.Mountain))
                            return true;
                        break;
                    case SpecialAbility.CanBuildOnSwamp:
                        if (MapController.AnyFieldOfColorInRange(game, activePlayer, FieldColor.Swamp))
                            return true;
                        break;
                    case SpecialAbility.CanBuildOnWasteland:
                        if (MapController.AnyFieldOfColorInRange(game, activePlayer, FieldColor.Wasteland))
                            return true;
                        break;
                    default:
                        break;
                }
            }

            return false;
        }

        private static bool EvaluateCanAffordShovelOrHousePrecondition(PreconditionBase precondition, Game game, Player activePlayer)
        {
            CanAffordShovelOrHousePrecondition p = (CanAffordShovelOrHousePrecondition)precondition;
            // determine if player can afford shovel and a field can be terrafomed to players color
            bool canAffordShovel = false;
            // Shovel cost: non-Darklings pay Amount × ShovelWorkerCost workers, and Darklings pay
            // Amount priests. Example: Amount 2 with ShovelWorkerCost 3 needs 6 workers, and any
            // shortfall is covered by power at 3 per worker.
            if (activePlayer.Faction != FactionType.Darklings)
            {
                int neededWorker = p.Amount * activePlayer.ShovelWorkerCost;
                canAffordShovel = CheckRessourceAndPowerCosts(game, activePlayer, new Dictionary<RessourceType, int>() { { RessourceType.Worker, neededWorker } }, false);
            }
            else
            {
                canAffordShovel = CheckRessourceAndPowerCosts(game, activePlayer, new Dictionary<RessourceType, int>() { { RessourceType.Priest, p.Amount } }, false);
            }
            // The outcome is stored on RoundDescription whatever happens next, and an affordable
            // shovel passes without looking for a field.
            game.RoundDescription.CanAffordShovel = canAffordShovel;
            if (canAffordShovel)
                return true;

            // determine if player can afford house and a field can be built to on players color
            if (CheckAllPreconditions(activePlayer.BuildHouseAction, game, activePlayer))
            {
                // Once the house preconditions pass, the result is decided here by whether a field
                // of the home color is in range, so the teleport branch below runs only when they
                // fail. Running CheckAllPreconditions also cleared the reservation left by the
                // shovel check above.
                FieldColor playerFieldsColor = activePlayer.Homefield;
                if (activePlayer.Homefield == FieldColor.Colorless)
                    playerFieldsColor = game.ColorToColorless;

                return MapController.AnyFieldOfColorInRange(game, activePlayer, playerFieldsColor);
            }

            // if dwarf or fakirs determine if can afford teleport and house on/or shovel teleport to players color
            if (activePlayer.Faction == FactionType.Dwarves || activePlayer.Faction == FactionType.Fakirs)
            {
                // Teleporting is not allowed at the end of the round, nor once Houses
                // reaches 8.
                if (game.GamePhase != GamePhases.EndofRound)
                {
                    if (activePlayer.Ressources[(int)RessourceType.Houses] < 8)
                    {
                        // Teleport plus house: TeleportCost plus one worker and two coins, checked
                        // with a reset. Only fields in teleport range whose color equals Homefield
                        // itself qualify.
                        Dictionary<RessourceType, int> costsHouse = new Dictionary<RessourceType, int>(activePlayer.TeleportCost);
                        
                        if(!costsHouse.ContainsKey(RessourceType.Worker))
                            costsHouse[RessourceType.Worker] =  0;
                        
                        costsHouse[RessourceType.Worker]++;

                        if(!costsHouse.ContainsKey(RessourceType.Coin))
                            costsHouse[RessourceType.Coin] =  0;
                        
                        costsHouse[RessourceType.Coin] += 2;

                        if (CheckRessourceAndPowerCosts(game, activePlayer, costsHouse, true))
                        {
                            foreach (int fieldid in activePlayer.FieldsInTeleportRange)
                            {
                                MapField field = game.Map.Fields[fieldid];
                                if (field.Color == activePlayer.Homefield)
                                    return true;
                            }
                        }

                        // Teleport plus shovel: TeleportCost plus ShovelWorkerCost workers. Any
                        // field in teleport range qualifies, whatever its color.
                        Dictionary<RessourceType, int> costsShovel = new Dictionary<RessourceType, int>(activePlayer.TeleportCost);
                        if(!costsShovel.ContainsKey(RessourceType.Worker))
                            costsShovel[RessourceType.Worker] =  0;
                        costsShovel[RessourceType.Worker] += activePlayer.ShovelWorkerCost;
                        if (CheckRessourceAndPowerCosts(game, activePlayer, costsShovel, true) && activePlayer.FieldsInTeleportRange.Count > 0)
                        {
                            return true;
                        }
                    }
                }
            }


            return false;
        }

        /// <summary>
        /// Shovel-only form of the check above: the same worker or priest cost and the same
        /// CanAffordShovel record, with no house or teleport fallback.
        /// </summary>
        public static bool EvaluateCanAffordShovelPrecondition(CanAffordShovelOrHousePrecondition precondition, Game game, Player activePlayer)
        {
            // determine if player can afford shovel and a field can be terrafomed to players color
            bool canAffordShovel = false;
            if (activePlayer.Faction != FactionType.Darklings)
            {
                int neededWorker = precondition.Amount * activePlayer.ShovelWorkerCost;
                canAffordShovel = CheckRessourceAndPowerCosts(game, activePlayer, new Dictionary<RessourceType, int>() { { RessourceType.Worker, neededWorker } }, false);
            }
            else
            {
                canAffordShovel = CheckRessourceAndPowerCosts(game, activePlayer, new Dictionary<RessourceType, int>() { { RessourceType.Priest, precondition.Amount } }, false);
            }

            game.RoundDescription.CanAffordShovel = canAffordShovel;
            return canAffordShovel;
        }
    }
}
