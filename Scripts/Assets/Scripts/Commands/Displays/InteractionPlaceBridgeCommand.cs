/*
 * Asks a seat to place a bridge. An AI answers through MessageManager, and a person picks the two
 * end fields on the map through its bridge picker. Showing resolves at once, and the answer comes
 * later.
 */
using System;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class InteractionPlaceBridgeCommand : DisplayCommandBase
    {
        public InteractionPlaceBridgeCommand(Guid playerId)
            : base(playerId)
        {
        }

        protected override string Message()
        {
            return Name(playerId) + " must place a bridge";
        }

        protected override void Show(Deferred<Exception> def)
        {
            Ask((ai, game, player) => ai.PlaceBridge(game, player, MessageManager._), () => MapGOManager._.ChooseBridge(playerId, "Choose the two fields of the bridge"));
            def.Resolve();
        }
    }
}
