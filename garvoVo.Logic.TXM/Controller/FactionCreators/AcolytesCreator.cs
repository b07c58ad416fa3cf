using System.Collections.Generic;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Preconditions;
using static garvoVo.Logic.TXM.Controller.FactionCreators.FactionCreatorHelper;

namespace garvoVo.Logic.TXM.Controller.FactionCreators
{
    /// <summary>
    /// Acolytes: all cults at 3; terraform to volcano for 3 steps of one cult (4 on another faction's colour) and turn free shovels into cult steps; the castle adds a step to each priest placed.
    /// </summary>
    public static class AcolytesCreator
    {
        /// <summary>
        /// Sets the faction up on player. inGame is false for the preview player of the faction
        /// choice; the faction is the same either way.
        /// </summary>
        public static void Create(Player player, bool inGame)
        {
            SetStandard(player, FactionType.Acolytes);
            SetRessources(player, 15, 3, 0, 6, 6, 0);
            SetCults(player, 3, 3, 3, 3);
            SetShovels(player, 3, 3);
            player.TerraformAction = VolcanoTerraform(RessourceType.AnyCult, 3, 1);
            player.BuildCastleAction.FollowUpActions.Add(new AddSpecialAbilityAction() { NewAbility = SpecialAbility.EarnAdditionalCultWithPriest });
        }
    }
}
