/*
 * Reports a bridge between two map fields and draws it on the map in the building player's
 * faction.
 */
using System;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayBridgePlacedCommand : DisplayCommandBase
    {
        /// <summary>
        /// Field ids at the two ends of the bridge, as given by the caller. They feed both the
        /// message text and MapGOManager._.ShowBridge.
        /// </summary>
        private int fromFieldId;
        private int toFieldId;

        public DisplayBridgePlacedCommand(Guid playerId, int fromFieldId, int toFieldId)
            : base(playerId)
        {
            this.fromFieldId = fromFieldId;
            this.toFieldId = toFieldId;
        }

        protected override string Message()
        {
            return Name(playerId) + " built a bridge from field " + fromFieldId + " to field " + toFieldId;
        }

        /// <summary>
        /// The faction is read from Game.Players[playerId] when the command is shown, and def
        /// resolves at once after the call.
        /// </summary>
        protected override void Show(Deferred<Exception> def)
        {
            MapGOManager._.ShowBridge(fromFieldId, toFieldId, Game.Players[playerId].Faction);
            def.Resolve();
        }
    }
}
