/*
 * Asks a seat which cult to advance on by a given number of steps. The amount appears in the log
 * line and is passed to the AI, while a person gets the shared cult chooser with its own localized
 * description key. Showing resolves at once.
 */
using System;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class InteractionEarnChosenCultCommand : DisplayCommandBase
    {
        private int amount;

        public InteractionEarnChosenCultCommand(Guid playerId, int amount)
            : base(playerId)
        {
            this.amount = amount;
        }

        protected override string Message()
        {
            return Name(playerId) + " must choose a cult to advance " + amount + " steps on";
        }

        protected override void Show(Deferred<Exception> def)
        {
            Ask((ai, game, player) => ai.EarnChosenCult(game, player, MessageManager._, amount), () => ChooseCult("InteractionEarnChosenCultDescription"));
            def.Resolve();
        }
    }
}
