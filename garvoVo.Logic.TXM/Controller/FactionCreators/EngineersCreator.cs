using System.Collections.Generic;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Preconditions;
using static garvoVo.Logic.TXM.Controller.FactionCreators.FactionCreatorHelper;

namespace garvoVo.Logic.TXM.Controller.FactionCreators
{
    /// <summary>
    /// Engineers: cheaper buildings and a bridge for 2 workers; the castle scores 3 for each bridge when passing.
    /// </summary>
    public static class EngineersCreator
    {
        /// <summary>
        /// Sets the faction up on player. inGame is false for the preview player of the faction
        /// choice; the faction is the same either way.
        /// </summary>
        public static void Create(Player player, bool inGame)
        {
            SetStandard(player, FactionType.Engineers);
            SetRessources(player, 10, 2, 0, 3, 9, 0);
            player.BuildHouseAction = House(1, 1);
            SetUpgradeCost(player.BuildTradeHouseAction, 1, 2);
            SetUpgradeCost(player.BuildTempleAction, 1, 4);
            SetUpgradeCost(player.BuildSanctuaryAction, 3, 6);
            SetUpgradeCost(player.BuildCastleAction, 3, 6);
            AddFactionAction(player, new PlaceBridgeAction()
            {
                PaymentDict = new Dictionary<RessourceType, int>() { { RessourceType.Worker, 2 }, { RessourceType.Bridge, 1 } },
                Preconditions = new List<PreconditionBase>() { new CanBuildBridgePrecondition(), new MinRessourcesPrecondition() { MinRessources = new Dictionary<RessourceType, int>() { { RessourceType.Worker, 2 } } } }
            });
            player.BuildCastleAction.FollowUpActions.Add(new AddActionTypeTriggerActionAction() { ActionType = ActionType.Pass, NewAction = new EarnScorePerRessourceAction() { RessourceType = RessourceType.Bridge, Amount = 3, IncomeSource = IncomeSource.FactionFeat } });
        }
    }
}
