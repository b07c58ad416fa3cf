/*
 * Asks a seat which cult to step back on. An AI answers through MessageManager, and a person gets
 * the shared cult chooser with its own localized description key. Showing resolves at once,
 * without waiting for the pick.
 */
using System;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class InteractionPayChosenCultCommand : DisplayCommandBase
    {
        public InteractionPayChosenCultCommand(Guid playerId)
            : base(playerId)
        {
        }

        protected override string Message()
        {
            return Name(playerId) + " must choose a cult to step back on";
        }

        protected override void Show(Deferred<Exception> def)
        {
            Ask((ai, game, player) => ai.PayChosenCult(game, player, MessageManager._), () => ChooseCult("InteractionPayChosenCultDescription"));
            def.Resolve();
        }
    }
}
