using System.Collections.Generic;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Preconditions;
using static garvoVo.Logic.TXM.Controller.FactionCreators.FactionCreatorHelper;

namespace garvoVo.Logic.TXM.Controller.FactionCreators
{
    /// <summary>
    /// Auren: the castle gives a miracle and an action of 2 steps on a chosen cult; the sanctuary costs 8 coins.
    /// </summary>
    public static class AurenCreator
    {
        /// <summary>
        /// Sets the faction up on player. inGame is false for the preview player of the faction
        /// choice; the faction is the same either way.
        /// </summary>
        public static void Create(Player player, bool inGame)
        {
            SetStandard(player, FactionType.Auren);
            SetCults(player, 0, 1, 0, 1);
            SetUpgradeCost(player.BuildSanctuaryAction, 4, 8);
            player.BuildCastleAction.FollowUpActions.Add(new ChoseMiracleAction());
            AddCastleFactionAction(player, new EarnChosenCultAction() { Amount = 2, Preconditions = new List<PreconditionBase>() { new CanIncreaseCultPrecondition() } });
        }
    }
}
