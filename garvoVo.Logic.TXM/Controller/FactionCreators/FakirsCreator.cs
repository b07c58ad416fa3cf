using System.Collections.Generic;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Preconditions;
using static garvoVo.Logic.TXM.Controller.FactionCreators.FactionCreatorHelper;

namespace garvoVo.Logic.TXM.Controller.FactionCreators
{
    /// <summary>
    /// Fakirs: no shipping and one shovel upgrade; the carpet reaches fields 2 away for a priest and scores 4; the castle (10 coins) adds 1 to the range and pays a priest.
    /// </summary>
    public static class FakirsCreator
    {
        /// <summary>
        /// Sets the faction up on player. inGame is false for the preview player of the faction
        /// choice; the faction is the same either way.
        /// </summary>
        public static void Create(Player player, bool inGame)
        {
            SetStandard(player, FactionType.Fakirs);
            SetRessources(player, 15, 3, 0, 7, 5, 0);
            SetCults(player, 1, 0, 0, 1);
            SetBoats(player, 0, 0);
            SetShovels(player, 3, 2);
            SetUpgradeCost(player.BuildCastleAction, 4, 10);
            SetCastleIncome(player, RessourceType.Priest, 1);
            player.TeleportCost = new Dictionary<RessourceType, int>() { { RessourceType.Priest, 1 } };
            player.TeleportRange = 2;
            AddTrigger(player, ActionType.Teleport, new EarnScoreAction() { Amount = 4, IncomeSource = IncomeSource.FactionFeat });
            player.BuildCastleAction.FollowUpActions.Add(new IncreaseTeleportRangeAction() { RangeIncrease = 1 });
        }
    }
}
