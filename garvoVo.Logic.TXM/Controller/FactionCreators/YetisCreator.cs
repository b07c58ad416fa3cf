using System.Collections.Generic;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Preconditions;
using static garvoVo.Logic.TXM.Controller.FactionCreators.FactionCreatorHelper;

namespace garvoVo.Logic.TXM.Controller.FactionCreators
{
    /// <summary>
    /// Yetis: power 0/12/0 and cheaper power actions; their castle and sanctuary count 4 (MapController); the castle lets them take power actions already taken.
    /// </summary>
    public static class YetisCreator
    {
        /// <summary>
        /// Sets the faction up on player. inGame is false for the preview player of the faction
        /// choice; the faction is the same either way.
        /// </summary>
        public static void Create(Player player, bool inGame)
        {
            SetStandard(player, FactionType.Yetis);
            SetRessources(player, 15, 3, 0, 0, 12, 0);
            SetCults(player, 0, 0, 1, 1);
            SetCastleIncome(player, RessourceType.ManaPool1, 4);
            player.SpecialAbilities.Add(SpecialAbility.DiscountedSpecialActions);
            player.BuildCastleAction.FollowUpActions.Add(new AddSpecialAbilityAction() { NewAbility = SpecialAbility.UseTakenSpecialActions });
        }
    }
}
