using System.Collections.Generic;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Preconditions;
using static garvoVo.Logic.TXM.Controller.FactionCreators.FactionCreatorHelper;

namespace garvoVo.Logic.TXM.Controller.FactionCreators
{
    /// <summary>
    /// Shapeshifters: neighbours taking power give them power (ActionController); the castle lets them change their colour for 3 power each round.
    /// </summary>
    public static class ShapeshiftersCreator
    {
        /// <summary>
        /// Sets the faction up on player. inGame is false for the preview player of the faction
        /// choice; the faction is the same either way.
        /// </summary>
        public static void Create(Player player, bool inGame)
        {
            SetStandard(player, FactionType.Shapeshifters);
            SetRessources(player, 15, 3, 0, 4, 4, 0);
            SetCults(player, 1, 1, 0, 0);
            SetCastleIncome(player, RessourceType.ManaPool1, 4);
            AddCastleFactionAction(player, new ChangeColorAction() { Preconditions = new List<PreconditionBase>() { new MinRessourcesPrecondition() { MinRessources = new Dictionary<RessourceType, int>() { { RessourceType.ManaPool1, 3 } } } } });
        }
    }
}
