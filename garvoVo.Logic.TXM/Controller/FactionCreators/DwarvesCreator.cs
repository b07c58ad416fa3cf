using System.Collections.Generic;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Preconditions;
using static garvoVo.Logic.TXM.Controller.FactionCreators.FactionCreatorHelper;

namespace garvoVo.Logic.TXM.Controller.FactionCreators
{
    /// <summary>
    /// Dwarves: no shipping; tunnelling reaches fields 2 away for 2 workers (1 after the castle) and scores 4.
    /// </summary>
    public static class DwarvesCreator
    {
        /// <summary>
        /// Sets the faction up on player. inGame is false for the preview player of the faction
        /// choice; the faction is the same either way.
        /// </summary>
        public static void Create(Player player, bool inGame)
        {
            SetStandard(player, FactionType.Dwarves);
            SetCults(player, 0, 0, 2, 0);
            SetBoats(player, 0, 0);
            player.TeleportCost = new Dictionary<RessourceType, int>() { { RessourceType.Worker, 2 } };
            player.TeleportRange = 2;
            AddTrigger(player, ActionType.Teleport, new EarnScoreAction() { Amount = 4, IncomeSource = IncomeSource.FactionFeat });
            player.BuildCastleAction.FollowUpActions.Add(new ChangeTeleportCostAction() { NewCosts = new Dictionary<RessourceType, int>() { { RessourceType.Worker, 1 } } });
        }
    }
}
