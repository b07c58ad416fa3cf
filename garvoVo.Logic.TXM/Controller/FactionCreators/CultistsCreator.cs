using System.Collections.Generic;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Preconditions;
using static garvoVo.Logic.TXM.Controller.FactionCreators.FactionCreatorHelper;

namespace garvoVo.Logic.TXM.Controller.FactionCreators
{
    /// <summary>
    /// Cultists: neighbours taking power give a cult step (ActionController); the castle costs 8 coins and gives 7 score; the sanctuary costs 8 coins.
    /// </summary>
    public static class CultistsCreator
    {
        /// <summary>
        /// Sets the faction up on player. inGame is false for the preview player of the faction
        /// choice; the faction is the same either way.
        /// </summary>
        public static void Create(Player player, bool inGame)
        {
            SetStandard(player, FactionType.Cultists);
            SetCults(player, 1, 0, 1, 0);
            SetUpgradeCost(player.BuildCastleAction, 4, 8);
            SetUpgradeCost(player.BuildSanctuaryAction, 4, 8);
            player.BuildCastleAction.FollowUpActions.Add(new EarnScoreAction() { Amount = 7, IncomeSource = IncomeSource.FactionFeat });
        }
    }
}
