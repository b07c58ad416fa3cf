using System.Collections.Generic;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Preconditions;
using static garvoVo.Logic.TXM.Controller.FactionCreators.FactionCreatorHelper;

namespace garvoVo.Logic.TXM.Controller.FactionCreators
{
    /// <summary>
    /// Witches: +5 score for each city; the castle gives the ride, a free house on any free forest field.
    /// </summary>
    public static class WitchesCreator
    {
        /// <summary>
        /// Sets the faction up on player. inGame is false for the preview player of the faction
        /// choice; the faction is the same either way.
        /// </summary>
        public static void Create(Player player, bool inGame)
        {
            SetStandard(player, FactionType.Witches);
            SetCults(player, 0, 0, 0, 2);
            AddTrigger(player, ActionType.ChoseCityBonus, new EarnScoreAction() { Amount = 5, IncomeSource = IncomeSource.FactionFeat });
            AddCastleFactionAction(player, new PlaceHouseFreelyAction()
            {
                FollowUpTriggerType = ActionType.PlaceHouse,
                Preconditions = new List<PreconditionBase>() { new OwnFieldLeftPrecondition(), new MaxRessourcesPrecondition() { MaxRessources = new Dictionary<RessourceType, int>() { { RessourceType.Houses, 7 } } } }
            });
        }
    }
}
