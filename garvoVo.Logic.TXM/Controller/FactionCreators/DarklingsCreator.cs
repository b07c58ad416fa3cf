using System.Collections.Generic;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Preconditions;
using static garvoVo.Logic.TXM.Controller.FactionCreators.FactionCreatorHelper;

namespace garvoVo.Logic.TXM.Controller.FactionCreators
{
    /// <summary>
    /// Darklings: shovels cost a priest each and score 2; the castle trades up to 3 workers for priests; the sanctuary costs 10 coins and pays 2 priests.
    /// </summary>
    public static class DarklingsCreator
    {
        /// <summary>
        /// Sets the faction up on player. inGame is false for the preview player of the faction
        /// choice; the faction is the same either way.
        /// </summary>
        public static void Create(Player player, bool inGame)
        {
            SetStandard(player, FactionType.Darklings);
            SetRessources(player, 15, 1, 1, 5, 7, 0);
            SetCults(player, 0, 1, 1, 0);
            SetShovels(player, 1, 1);
            SetUpgradeCost(player.BuildSanctuaryAction, 4, 10);
            player.SanctuaryIncomeActions = Table(Income(RessourceType.Priest, 2));
            AddTrigger(player, ActionType.Terraform, new EarnScorePerShovelAction() { Amount = 2, IncomeSource = IncomeSource.FactionFeat });
            for (int i = 0; i < 3; i++)
            {
                player.BuildCastleAction.FollowUpActions.Add(new EarnRessourceAction()
                {
                    RessourceDict = new Dictionary<RessourceType, int>() { { RessourceType.Priest, 1 } },
                    IncomeSource = IncomeSource.FactionFeat,
                    PaymentDict = new Dictionary<RessourceType, int>() { { RessourceType.Worker, 1 } },
                    Preconditions = new List<PreconditionBase>() { new MinRessourcesPrecondition() { DisallowPower = true, MinRessources = new Dictionary<RessourceType, int>() { { RessourceType.Worker, 1 }, { RessourceType.PriestsLeft, 1 } } } }
                });
            }
        }
    }
}
