/*
 * Asks a seat which of its buildings of one type to upgrade to another type. A person may click
 * only fields that this seat owns and whose building is the from type, while the AI gets both
 * types. Showing resolves at once, and the choice comes back separately.
 */
using System;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class InteractionChoseBuildingToUpgradeCommand : DisplayCommandBase
    {
        /// <summary>
        /// The type the chosen building has now; the map filter also tests fields against it.
        /// </summary>
        private BuildingType fromBuilding;
        private BuildingType toBuilding;

        public InteractionChoseBuildingToUpgradeCommand(Guid playerId, BuildingType fromBuilding, BuildingType toBuilding)
            : base(playerId)
        {
            this.fromBuilding = fromBuilding;
            this.toBuilding = toBuilding;
        }

        protected override string Message()
        {
            return Name(playerId) + " must choose a " + fromBuilding + " to upgrade to a " + toBuilding;
        }

        protected override void Show(Deferred<Exception> def)
        {
            Ask((ai, game, player) => ai.ChoseBuildingToUpgrade(fromBuilding, toBuilding, game, player, MessageManager._), () => MapGOManager._.ChooseField(playerId, "Choose a " + fromBuilding + " to upgrade to a " + toBuilding, field => field.Owner == playerId && field.Building == fromBuilding));
            def.Resolve();
        }
    }
}
