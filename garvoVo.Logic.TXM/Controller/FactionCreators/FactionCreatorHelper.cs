/*
 * Builds the standard faction board on a Player and supplies the factories for the actions a
 * faction needs: houses, building upgrades, shovel and shipping upgrades, terraforming, income
 * tables and triggers. SetStandard clears the player's resources and lists and replaces every
 * action object, so a creator must call it first and only then apply its own changes, or those
 * changes would be overwritten. Each action keeps its cost twice, in PaymentDict and in its own
 * copy inside a MinRessourcesPrecondition, which is why SetUpgradeCost writes both. Income tables
 * are lists indexed by building count, each entry holding the summed income of that many
 * buildings.
 */
using System.Collections.Generic;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Map;
using garvoVo.Logic.TXM.Model.Preconditions;

namespace garvoVo.Logic.TXM.Controller.FactionCreators
{
    /// <summary>
    /// The faction board every faction starts from (the board game's standard values); each
    /// creator sets it up with SetStandard and then changes what its faction does differently.
    /// </summary>
    internal static class FactionCreatorHelper
    {
        /// <summary>
        /// 15 coins, 3 workers, power 5/7/0, 3 bridges, 7 priests in the supply, 3 workers a shovel
        /// (down to 1), shipping 0 to 3, the standard buildings and incomes, and a one-shovel
        /// terraform.
        /// </summary>
        internal static void SetStandard(Player player, FactionType faction)
        {
            player.Faction = faction;
            player.Homefield = GameLogicController.GetFactionColor(faction);
            // Zeroing every slot, building counts and cult tracks included, means nothing set for
            // an earlier faction on the same player survives; a creator that skips SetCults keeps
            // all tracks at 0.
            for (int i = 0; i < player.Ressources.Length; i++)
            {
                player.Ressources[i] = 0;
            }
            SetRessources(player, 15, 3, 0, 5, 7, 0);
            // Set separately because SetRessources does not touch the bridge slot.
            player.Ressources[(int)RessourceType.Bridge] = 3;
            // Clear keeps the existing collections, so creators and helpers such as AddTrigger and
            // AddFactionAction append to emptied lists.
            player.SpecialAbilities.Clear();
            player.AdditionalActions.Clear();
            player.ActionTypeTriggers.Clear();
            player.AdditionalIncomeActions.Clear();
            // No teleport by default; the tunnelling and carpet factions set their own cost and
            // range.
            player.TeleportCost = new Dictionary<RessourceType, int>();
            player.TeleportRange = 0;
            player.CityPowerCost = 7;
            SetShovels(player, 3, 1);
            // 2 workers, 5 coins and 1 priest for each shovel level.
            player.UpgradeShovelAction = ShovelUpgrade(2, 5, 1);
            // Start 0 and max 3 give three shipping upgrades scoring 2, 3 and 4.
            SetBoats(player, 0, 3);
            player.BuildHouseAction = House(1, 2);
            // maxBefore 3 lets a fourth trading house be built; temples allow a third, and castle
            // and sanctuary with 0 allow only one.
            player.BuildTradeHouseAction = Upgrade(BuildingType.House, BuildingType.Tradehouse, 2, 3, 3);
            player.BuildTempleAction = Upgrade(BuildingType.Tradehouse, BuildingType.Temple, 2, 5, 2);
            // Upgrade gives no follow-ups, so a new list is assigned here; Chaos Magicians later
            // add a second miracle choice to it.
            player.BuildTempleAction.FollowUpActions = new List<TXMActionBase>() { new ChoseMiracleAction() };
            player.BuildSanctuaryAction = Upgrade(BuildingType.Temple, BuildingType.Sanctuary, 4, 6, 0);
            player.BuildSanctuaryAction.FollowUpActions = new List<TXMActionBase>() { new ChoseMiracleAction() };
            player.BuildCastleAction = Upgrade(BuildingType.Tradehouse, BuildingType.Castle, 4, 6, 0);
            // The castle gets an empty list that creators fill with their castle bonuses.
            player.BuildCastleAction.FollowUpActions = new List<TXMActionBase>();
            // Giants and Dragonlords replace this action entirely; other factions keep the
            // one-shovel check.
            player.TerraformAction = new TerraformAction()
            {
                Preconditions = new List<PreconditionBase>() { new EmptyFieldInreachPrecondition(), new CanAffordShovelOrHousePrecondition() { Amount = 1 } }
            };
            // Base income: 1 worker, plus 1 worker for each of the first 7 houses.
            player.HouseIncomeActions = new List<EarnRessourceAction>();
            // Nine entries, for 0 to 8 houses; for example 0 houses give 1 worker, 3 give 4, and 7
            // and 8 both give 8.
            for (int houses = 0; houses <= 8; houses++)
            {
                player.HouseIncomeActions.Add(Income(RessourceType.Worker, 1 + System.Math.Min(houses, 7)));
            }
            // Cumulative, so 1 trading house gives 2 coins and 1 power, 3 give 6 coins and 4
            // power, 4 give 8 coins and 6 power.
            player.TradeHouseIncomeActions = Table(Income(RessourceType.Coin, 2, RessourceType.ManaPool1, 1), Income(RessourceType.Coin, 2, RessourceType.ManaPool1, 1), Income(RessourceType.Coin, 2, RessourceType.ManaPool1, 2), Income(RessourceType.Coin, 2, RessourceType.ManaPool1, 2));
            player.TempleIncomeActions = Table(Income(RessourceType.Priest, 1), Income(RessourceType.Priest, 1), Income(RessourceType.Priest, 1));
            player.CastleIncomeActions = Table(Income(RessourceType.ManaPool1, 2));
            player.SanctuaryIncomeActions = Table(Income(RessourceType.Priest, 1));
        }

        /// <summary>
        /// PriestsLeft is derived as 7 minus the priests in hand, so Darklings with 1 priest have 6
        /// left in the supply.
        /// </summary>
        internal static void SetRessources(Player player, int coins, int workers, int priests, int power1, int power2, int power3)
        {
            player.Ressources[(int)RessourceType.Coin] = coins;
            player.Ressources[(int)RessourceType.Worker] = workers;
            player.Ressources[(int)RessourceType.Priest] = priests;
            player.Ressources[(int)RessourceType.PriestsLeft] = 7 - priests;
            player.Ressources[(int)RessourceType.ManaPool1] = power1;
            player.Ressources[(int)RessourceType.ManaPool2] = power2;
            player.Ressources[(int)RessourceType.ManaPool3] = power3;
        }

        internal static void SetCults(Player player, int fire, int water, int earth, int air)
        {
            player.Ressources[(int)RessourceType.CultFire] = fire;
            player.Ressources[(int)RessourceType.CultWater] = water;
            player.Ressources[(int)RessourceType.CultEarth] = earth;
            player.Ressources[(int)RessourceType.CultAir] = air;
        }

        /// <summary>
        /// Workers a shovel costs at the start, and the lowest cost upgrades can reach.
        /// </summary>
        internal static void SetShovels(Player player, int cost, int minCost)
        {
            // Max is set to the start cost, so the start value is the highest a shovel costs.
            player.ShovelWorkerCost = cost;
            player.MaxShovelWorkerCost = cost;
            player.MinShovelWorkerCost = minCost;
        }

        /// <summary>
        /// Shipping from start to max; each level costs 4 coins and a priest and scores level + 1.
        /// </summary>
        internal static void SetBoats(Player player, int start, int max)
        {
            player.CurrentBoat = start;
            player.MinBoat = start;
            player.MaxBoat = max;
            // A new list each call, so SetBoats(player, 0, 0) after SetStandard removes the
            // standard three upgrades and leaves none.
            player.UpgradeBoatActions = new List<TXMActionBase>();
            // Each level's score is level + 1; with start equal to max the loop never runs.
            for (int level = start + 1; level <= max; level++)
            {
                // A new dictionary for every level; the precondition gets its own copy, so later
                // edits to PaymentDict do not reach it.
                Dictionary<RessourceType, int> cost = new Dictionary<RessourceType, int>() { { RessourceType.Coin, 4 }, { RessourceType.Priest, 1 } };
                player.UpgradeBoatActions.Add(new UpgradeBoatAction()
                {
                    PaymentDict = cost,
                    Preconditions = new List<PreconditionBase>() { new BoatUpdateLeftPrecondition(), new MinRessourcesPrecondition() { MinRessources = new Dictionary<RessourceType, int>(cost) } },
                    FollowUpActions = new List<TXMActionBase>() { new EarnScoreAction() { Amount = level + 1, IncomeSource = IncomeSource.UpgradeShipAction } }
                });
            }
        }

        /// <summary>
        /// One shovel level less for its cost; it scores 6.
        /// </summary>
        internal static UpgradeShovelAction ShovelUpgrade(int workers, int coins, int priests)
        {
            // All three resources are in the dictionary even when a count is zero.
            Dictionary<RessourceType, int> cost = new Dictionary<RessourceType, int>() { { RessourceType.Worker, workers }, { RessourceType.Coin, coins }, { RessourceType.Priest, priests } };
            return new UpgradeShovelAction()
            {
                PaymentDict = cost,
                Preconditions = new List<PreconditionBase>() { new ShovelLeftToUpgradePrecondition(), new MinRessourcesPrecondition() { MinRessources = new Dictionary<RessourceType, int>(cost) } },
                FollowUpActions = new List<TXMActionBase>() { new EarnScoreAction() { Amount = 6, IncomeSource = IncomeSource.UpgradeShovelAction } }
            };
        }

        internal static PlaceHouseAction House(int workers, int coins)
        {
            Dictionary<RessourceType, int> cost = new Dictionary<RessourceType, int>() { { RessourceType.Worker, workers }, { RessourceType.Coin, coins } };
            // Preconditions[0] is the MinRessources check, the same position the upgrades use; the
            // MaxRessources check stops at 7 houses.
            return new PlaceHouseAction()
            {
                PaymentDict = cost,
                Preconditions = new List<PreconditionBase>()
                {
                    new MinRessourcesPrecondition() { MinRessources = new Dictionary<RessourceType, int>(cost) },
                    new MaxRessourcesPrecondition() { MaxRessources = new Dictionary<RessourceType, int>() { { RessourceType.Houses, 7 } } }
                }
            };
        }

        /// <summary>
        /// An upgrade that needs one building of from and allows at most maxBefore buildings of to
        /// before it. Castle and sanctuary share the trigger type UpgradeToCastle, trading houses
        /// and temples fire UpgradeToTradeHouse and UpgradeToTemple; the round scorings and miracles
        /// register their triggers under those types.
        /// </summary>
        internal static UpgradeBuildingAction Upgrade(BuildingType from, BuildingType to, int workers, int coins, int maxBefore)
        {
            // The cost includes one building of from, counted by its resource slot, so paying
            // takes that building away from its count.
            Dictionary<RessourceType, int> cost = new Dictionary<RessourceType, int>() { { RessourceType.Worker, workers }, { RessourceType.Coin, coins }, { Count(from), 1 } };
            UpgradeBuildingAction upgrade = new UpgradeBuildingAction()
            {
                FromBuilding = from,
                ToBuilding = to,
                PaymentDict = cost,
                Preconditions = new List<PreconditionBase>()
                {
                    new MinRessourcesPrecondition() { MinRessources = new Dictionary<RessourceType, int>(cost) },
                    new MaxRessourcesPrecondition() { MaxRessources = new Dictionary<RessourceType, int>() { { Count(to), maxBefore } } }
                }
            };
            // Only trading houses get a third precondition, at index 2, which SetUpgradeCost
            // relies on.
            switch (to)
            {
                case BuildingType.Tradehouse:
                    // Without a foreign neighbour a trading house costs 3 coins more.
                    upgrade.NoNeighborCoinCost = 3;
                    // With the standard 3 coins this is 6; Engineers' 2 coins make it 5 once
                    // SetUpgradeCost updates it.
                    upgrade.Preconditions.Add(new NoNeighborToHouseCoinPrecondition() { TotalCoinCost = coins + 3 });
                    upgrade.FollowUpTriggerType = ActionType.UpgradeToTradeHouse;
                    break;
                case BuildingType.Temple:
                    upgrade.FollowUpTriggerType = ActionType.UpgradeToTemple;
                    break;
                default:
                    // Castle, sanctuary and any other target fall here.
                    upgrade.FollowUpTriggerType = ActionType.UpgradeToCastle;
                    break;
            }
            return upgrade;
        }

        /// <summary>
        /// Only valid for actions built by Upgrade or House, whose Preconditions[0] is a
        /// MinRessourcesPrecondition; any other first precondition makes the cast throw.
        /// </summary>
        internal static void SetUpgradeCost(TXMActionBase upgrade, int workers, int coins)
        {
            upgrade.PaymentDict[RessourceType.Worker] = workers;
            upgrade.PaymentDict[RessourceType.Coin] = coins;
            MinRessourcesPrecondition min = (MinRessourcesPrecondition)upgrade.Preconditions[0];
            min.MinRessources[RessourceType.Worker] = workers;
            min.MinRessources[RessourceType.Coin] = coins;
            // Only trading house upgrades have more than two preconditions, so only they carry the
            // no-neighbour total to keep in step.
            if (upgrade.Preconditions.Count > 2)
            {
                ((NoNeighborToHouseCoinPrecondition)upgrade.Preconditions[2]).TotalCoinCost = coins + 3;
            }
        }

        /// <summary>
        /// Maps a building to the resource slot that counts it; House and any unlisted type map to
        /// Houses.
        /// </summary>
        private static RessourceType Count(BuildingType building)
        {
            switch (building)
            {
                case BuildingType.Tradehouse:
                    return RessourceType.Tradehouses;
                case BuildingType.Temple:
                    return RessourceType.Temples;
                case BuildingType.Castle:
                    return RessourceType.Castles;
                case BuildingType.Sanctuary:
                    return RessourceType.Sanctuaries;
                default:
                    return RessourceType.Houses;
            }
        }

        /// <summary>
        /// An income entry from pairs of (RessourceType, int).
        /// </summary>
        internal static EarnRessourceAction Income(params object[] pairs)
        {
            // Called with no pairs, it yields the empty entry Table uses as entry 0.
            return GameContentCreator.Earn(IncomeSource.GeneralIncome, pairs);
        }

        /// <summary>
        /// The cumulative income table from the income of each building: entry n is the income of
        /// n buildings, entry 0 is empty.
        /// </summary>
        internal static List<EarnRessourceAction> Table(params EarnRessourceAction[] eachBuilding)
        {
            List<EarnRessourceAction> table = new List<EarnRessourceAction>() { Income() };
            foreach (EarnRessourceAction building in eachBuilding)
            {
                // Each entry merges the previous cumulative entry with the next building's income;
                // Table(1 priest, 1 priest, 1 priest) yields 0, 1, 2 and 3 priests.
                table.Add(ActionController.MergeIncomeActions(null, null, new List<EarnRessourceAction>() { table[table.Count - 1], building }, IncomeSource.GeneralIncome));
            }
            return table;
        }

        /// <summary>
        /// A permanent trigger: action is queued whenever an action of type resolves.
        /// </summary>
        internal static void AddTrigger(Player player, ActionType type, TXMActionBase action)
        {
            // The list is made on the first trigger of a type; later triggers of that type append,
            // so several can fire together.
            if (!player.ActionTypeTriggers.ContainsKey(type))
            {
                player.ActionTypeTriggers[type] = new List<TXMActionBase>();
            }
            player.ActionTypeTriggers[type].Add(action);
        }

        /// <summary>
        /// A faction action, marked FactionAction, given from the start.
        /// </summary>
        internal static void AddFactionAction(Player player, TXMActionBase action)
        {
            action.Marker = MarkerType.FactionAction;
            // Inserted at index 0, so the latest faction action comes first in AdditionalActions.
            player.AdditionalActions.Insert(0, action);
        }

        /// <summary>
        /// A faction action, marked FactionAction, that building the castle gives.
        /// </summary>
        internal static void AddCastleFactionAction(Player player, TXMActionBase action)
        {
            // The marker is set now, but the player only gets the action when the castle's
            // AddPlayerActionAction runs.
            action.Marker = MarkerType.FactionAction;
            player.BuildCastleAction.FollowUpActions.Add(new AddPlayerActionAction() { NewAction = action });
        }

        internal static void SetCastleIncome(Player player, params object[] pairs)
        {
            // Replaces the whole castle table, so the standard 2 power is dropped; Alchemists get
            // 6 coins only.
            player.CastleIncomeActions = Table(Income(pairs));
        }

        /// <summary>
        /// A terraform to volcano whose cost is costPerField of cost, plus extraOnOwned on the
        /// colour of another faction.
        /// </summary>
        internal static TerraformToColorAction VolcanoTerraform(RessourceType cost, int costPerField, int extraOnOwned)
        {
            // For Dragonlords (ManaPool1, 2, 1) a free field costs 2 power and a field of another
            // faction's colour costs 3, the total the precondition checks.
            return new TerraformToColorAction()
            {
                TargetColor = FieldColor.Volcano,
                AdditionalUnownedCost = new Dictionary<RessourceType, int>() { { cost, costPerField } },
                AdditionalOwnedCost = new Dictionary<RessourceType, int>() { { cost, extraOnOwned } },
                Preconditions = new List<PreconditionBase>()
                {
                    new EmptyFieldInreachPrecondition(),
                    new ColorFromOtherPlayerTotalCostPrecondition()
                    {
                        NotOwnedCost = new Dictionary<RessourceType, int>() { { cost, costPerField } },
                        TotalCost = new Dictionary<RessourceType, int>() { { cost, costPerField + extraOnOwned } }
                    }
                }
            };
        }
    }
}
