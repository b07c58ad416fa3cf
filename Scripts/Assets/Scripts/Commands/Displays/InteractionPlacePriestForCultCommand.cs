/*
 * Asks a seat which cult its priest goes to. An AI answers through MessageManager, and a person
 * gets the shared cult chooser with this prompt's localized description key. Showing resolves at
 * once.
 */
using System;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class InteractionPlacePriestForCultCommand : DisplayCommandBase
    {
        public InteractionPlacePriestForCultCommand(Guid playerId)
            : base(playerId)
        {
        }

        protected override string Message()
        {
            return Name(playerId) + " must choose a cult for the priest";
        }

        protected override void Show(Deferred<Exception> def)
        {
            Ask((ai, game, player) => ai.PlacePriestForCult(game, player, MessageManager._), () => ChooseCult("InteractionPlacePriestForCultDescription"));
            def.Resolve();
        }
    }
}
