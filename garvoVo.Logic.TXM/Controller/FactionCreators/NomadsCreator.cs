using System.Collections.Generic;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Map;
using garvoVo.Logic.TXM.Model.Preconditions;
using static garvoVo.Logic.TXM.Controller.FactionCreators.FactionCreatorHelper;

namespace garvoVo.Logic.TXM.Controller.FactionCreators
{
    /// <summary>
    /// Nomads: 2 workers and three first houses; the castle (8 coins) gives the sandstorm, a free desert next to their fields.
    /// </summary>
    public static class NomadsCreator
    {
        /// <summary>
        /// Sets the faction up on player. inGame is false for the preview player of the faction
        /// choice; the faction is the same either way.
        /// </summary>
        public static void Create(Player player, bool inGame)
        {
            SetStandard(player, FactionType.Nomads);
            SetRessources(player, 15, 2, 0, 5, 7, 0);
            SetCults(player, 1, 0, 1, 0);
            SetUpgradeCost(player.BuildCastleAction, 4, 8);
            AddCastleFactionAction(player, new TerraformToColorAction() { TargetColor = FieldColor.Desert, Preconditions = new List<PreconditionBase>() { new FreeDirectNeighborFieldPrecondition() } });
        }
    }
}
