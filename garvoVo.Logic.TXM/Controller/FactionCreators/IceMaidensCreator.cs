using System.Collections.Generic;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Preconditions;
using static garvoVo.Logic.TXM.Controller.FactionCreators.FactionCreatorHelper;

namespace garvoVo.Logic.TXM.Controller.FactionCreators
{
    /// <summary>
    /// Ice Maidens: power 6/6/0; the castle scores 3 for each temple when passing and pays 4 power.
    /// </summary>
    public static class IceMaidensCreator
    {
        /// <summary>
        /// Sets the faction up on player. inGame is false for the preview player of the faction
        /// choice; the faction is the same either way.
        /// </summary>
        public static void Create(Player player, bool inGame)
        {
            SetStandard(player, FactionType.IceMaidens);
            SetRessources(player, 15, 3, 0, 6, 6, 0);
            SetCults(player, 0, 1, 0, 1);
            SetCastleIncome(player, RessourceType.ManaPool1, 4);
            player.BuildCastleAction.FollowUpActions.Add(new AddActionTypeTriggerActionAction() { ActionType = ActionType.Pass, NewAction = new EarnScorePerRessourceAction() { RessourceType = RessourceType.Temples, Amount = 3, IncomeSource = IncomeSource.FactionFeat } });
        }
    }
}
