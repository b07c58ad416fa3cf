using System.Collections.Generic;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Preconditions;
using static garvoVo.Logic.TXM.Controller.FactionCreators.FactionCreatorHelper;

namespace garvoVo.Logic.TXM.Controller.FactionCreators
{
    /// <summary>
    /// Swarmlings: 20 coins, 8 workers, 3 workers for each city, dearer buildings; the castle gives a free trading house each round.
    /// </summary>
    public static class SwarmlingsCreator
    {
        /// <summary>
        /// Sets the faction up on player. inGame is false for the preview player of the faction
        /// choice; the faction is the same either way.
        /// </summary>
        public static void Create(Player player, bool inGame)
        {
            SetStandard(player, FactionType.Swarmlings);
            SetRessources(player, 20, 8, 0, 3, 9, 0);
            SetCults(player, 1, 1, 1, 1);
            player.BuildHouseAction = House(2, 3);
            SetUpgradeCost(player.BuildTradeHouseAction, 3, 4);
            SetUpgradeCost(player.BuildTempleAction, 3, 6);
            SetUpgradeCost(player.BuildSanctuaryAction, 5, 8);
            SetUpgradeCost(player.BuildCastleAction, 5, 8);
            player.SanctuaryIncomeActions = Table(Income(RessourceType.Priest, 2));
            SetCastleIncome(player, RessourceType.ManaPool1, 4);
            AddTrigger(player, ActionType.ChoseCityBonus, new EarnRessourceAction() { RessourceDict = new Dictionary<RessourceType, int>() { { RessourceType.Worker, 3 } }, IncomeSource = IncomeSource.FactionFeat });
            AddCastleFactionAction(player, new UpgradeBuildingAction()
            {
                FromBuilding = BuildingType.House,
                ToBuilding = BuildingType.Tradehouse,
                FollowUpTriggerType = ActionType.UpgradeToTradeHouse,
                PaymentDict = new Dictionary<RessourceType, int>() { { RessourceType.Houses, 1 } },
                Preconditions = new List<PreconditionBase>()
                {
                    new MinRessourcesPrecondition() { DisallowPower = true, MinRessources = new Dictionary<RessourceType, int>() { { RessourceType.Houses, 1 } } },
                    new MaxRessourcesPrecondition() { MaxRessources = new Dictionary<RessourceType, int>() { { RessourceType.Tradehouses, 3 } } }
                }
            });
        }
    }
}
