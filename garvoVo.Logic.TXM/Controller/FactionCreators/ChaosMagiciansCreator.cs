using System.Collections.Generic;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Preconditions;
using static garvoVo.Logic.TXM.Controller.FactionCreators.FactionCreatorHelper;

namespace garvoVo.Logic.TXM.Controller.FactionCreators
{
    /// <summary>
    /// Chaos Magicians: 4 workers, one first house placed last, two miracles for each temple and the sanctuary; the castle (4 coins) gives a double action and 2 workers of income.
    /// </summary>
    public static class ChaosMagiciansCreator
    {
        /// <summary>
        /// Sets the faction up on player. inGame is false for the preview player of the faction
        /// choice; the faction is the same either way.
        /// </summary>
        public static void Create(Player player, bool inGame)
        {
            SetStandard(player, FactionType.ChaosMagicians);
            SetRessources(player, 15, 4, 0, 5, 7, 0);
            SetCults(player, 2, 0, 0, 0);
            SetUpgradeCost(player.BuildCastleAction, 4, 4);
            SetUpgradeCost(player.BuildSanctuaryAction, 4, 8);
            SetCastleIncome(player, RessourceType.Worker, 2);
            player.BuildTempleAction.FollowUpActions.Add(new ChoseMiracleAction());
            player.BuildSanctuaryAction.FollowUpActions.Add(new ChoseMiracleAction());
            AddCastleFactionAction(player, new DoubleActionAction());
        }
    }
}
