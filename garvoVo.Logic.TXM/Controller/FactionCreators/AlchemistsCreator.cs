using System.Collections.Generic;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Preconditions;
using static garvoVo.Logic.TXM.Controller.FactionCreators.FactionCreatorHelper;

namespace garvoVo.Logic.TXM.Controller.FactionCreators
{
    /// <summary>
    /// Alchemists: the exchanges of score and coins; the castle gives 12 power and 2 power for each shovel, and 6 coins of income.
    /// </summary>
    public static class AlchemistsCreator
    {
        /// <summary>
        /// Sets the faction up on player. inGame is false for the preview player of the faction
        /// choice; the faction is the same either way.
        /// </summary>
        public static void Create(Player player, bool inGame)
        {
            SetStandard(player, FactionType.Alchemists);
            SetCults(player, 1, 1, 0, 0);
            SetCastleIncome(player, RessourceType.Coin, 6);
            player.BuildCastleAction.FollowUpActions.Add(new EarnRessourceAction() { RessourceDict = new Dictionary<RessourceType, int>() { { RessourceType.ManaPool1, 12 } }, IncomeSource = IncomeSource.FactionFeat });
            player.BuildCastleAction.FollowUpActions.Add(new AddActionTypeTriggerActionAction() { ActionType = ActionType.Terraform, NewAction = new EarnManaPerShovelAction() { Amount = 2 } });
        }
    }
}
