using System.Collections.Generic;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Preconditions;
using static garvoVo.Logic.TXM.Controller.FactionCreators.FactionCreatorHelper;

namespace garvoVo.Logic.TXM.Controller.FactionCreators
{
    /// <summary>
    /// Halflings: 1 score for each shovel; the castle costs 8 coins and gives 3 free shovels (the only free follow-up terraform).
    /// </summary>
    public static class HalflingsCreator
    {
        /// <summary>
        /// Sets the faction up on player. inGame is false for the preview player of the faction
        /// choice; the faction is the same either way.
        /// </summary>
        public static void Create(Player player, bool inGame)
        {
            SetStandard(player, FactionType.Halflings);
            player.Ressources[(int)RessourceType.ManaPool1] = 3;
            player.Ressources[(int)RessourceType.ManaPool2] = 9;
            SetCults(player, 0, 0, 1, 1);
            player.UpgradeShovelAction = ShovelUpgrade(2, 1, 1);
            SetUpgradeCost(player.BuildCastleAction, 4, 8);
            AddTrigger(player, ActionType.Terraform, new EarnScorePerShovelAction() { Amount = 1, IncomeSource = IncomeSource.FactionFeat });
            player.BuildCastleAction.FollowUpActions.Add(new TerraformAction() { FreeAmount = 3 });
        }
    }
}
