using System.Collections.Generic;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Preconditions;
using static garvoVo.Logic.TXM.Controller.FactionCreators.FactionCreatorHelper;

namespace garvoVo.Logic.TXM.Controller.FactionCreators
{
    /// <summary>
    /// Dragonlords: terraform to volcano for 2 power tokens (3 on another faction's colour) and turn free shovels into power; the castle gives a power token for each player.
    /// </summary>
    public static class DragonlordsCreator
    {
        /// <summary>
        /// Sets the faction up on player. inGame is false for the preview player of the faction
        /// choice; the faction is the same either way.
        /// </summary>
        public static void Create(Player player, bool inGame)
        {
            SetStandard(player, FactionType.Dragonlords);
            SetRessources(player, 15, 3, 0, 4, 4, 0);
            SetCults(player, 2, 0, 0, 0);
            SetShovels(player, 3, 3);
            player.TerraformAction = VolcanoTerraform(RessourceType.ManaPool1, 2, 1);
            player.BuildCastleAction.FollowUpActions.Add(new EarnRessourcePerOpponentAction() { RessourceDict = new Dictionary<RessourceType, int>() { { RessourceType.ManaPool1, 1 } } });
        }
    }
}
