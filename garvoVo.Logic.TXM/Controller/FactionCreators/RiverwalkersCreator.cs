using System.Collections.Generic;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Preconditions;
using static garvoVo.Logic.TXM.Controller.FactionCreators.FactionCreatorHelper;

namespace garvoVo.Logic.TXM.Controller.FactionCreators
{
    /// <summary>
    /// Riverwalkers: they only build next to rivers (their build is a faction action), never terraform, ship 1, and every priest gained may unlock a colour (ActionController).
    /// </summary>
    public static class RiverwalkersCreator
    {
        /// <summary>
        /// Sets the faction up on player. inGame is false for the preview player of the faction
        /// choice; the faction is the same either way.
        /// </summary>
        public static void Create(Player player, bool inGame)
        {
            SetStandard(player, FactionType.Riverwalkers);
            SetRessources(player, 15, 3, 0, 10, 2, 0);
            SetCults(player, 1, 0, 0, 1);
            SetShovels(player, 3, 3);
            SetBoats(player, 1, 1);
            // Their build is both their terraform and a faction action, so the AI finds it among the
            // additional actions.
            AddFactionAction(player, RiverwalkerBuild());
            player.TerraformAction = RiverwalkerBuild();
            player.TerraformAction.Marker = MarkerType.FactionAction;
        }

        private static RiverwalkerPlaceHouseAction RiverwalkerBuild()
        {
            return new RiverwalkerPlaceHouseAction()
            {
                FollowUpTriggerType = ActionType.PlaceHouse,
                Preconditions = new List<PreconditionBase>() { new BuildableFieldOnRiverInReachPrecondition(), new CanAffordHousePrecondition() }
            };
        }
    }
}
