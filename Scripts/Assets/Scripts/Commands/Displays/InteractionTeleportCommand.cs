/*
 * Asks a seat for a field to teleport to. An AI answers through MessageManager, and a person gets
 * the map field picker, called with a null filter. Showing resolves at once, before the answer.
 */
using System;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class InteractionTeleportCommand : DisplayCommandBase
    {
        public InteractionTeleportCommand(Guid playerId)
            : base(playerId)
        {
        }

        protected override string Message()
        {
            return "" + Name(playerId) + " must choose a field to teleport to";
        }

        protected override void Show(Deferred<Exception> def)
        {
            Ask((ai, game, player) => ai.Teleport(game, player, MessageManager._), () => MapGOManager._.ChooseField(playerId, "Must choose a field to teleport to", null));
            def.Resolve();
        }
    }
}
