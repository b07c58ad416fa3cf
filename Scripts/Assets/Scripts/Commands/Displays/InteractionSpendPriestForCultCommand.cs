/*
 * Asks a seat which cult to sacrifice a priest to. An AI answers through MessageManager, and a
 * person gets the shared cult chooser with this prompt's localized description key. Showing
 * resolves at once.
 */
using System;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class InteractionSpendPriestForCultCommand : DisplayCommandBase
    {
        public InteractionSpendPriestForCultCommand(Guid playerId)
            : base(playerId)
        {
        }

        protected override string Message()
        {
            return Name(playerId) + " must choose a cult to sacrifice the priest to";
        }

        protected override void Show(Deferred<Exception> def)
        {
            Ask((ai, game, player) => ai.SpendPriestForCult(game, player, MessageManager._), () => ChooseCult("InteractionSpendPriestForCultDescription"));
            def.Resolve();
        }
    }
}
