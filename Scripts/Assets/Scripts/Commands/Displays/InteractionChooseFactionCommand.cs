/*
 * Prompts a seat to pick a faction. An AI answers through MessageManager, and a person gets the
 * player panel opened for this seat. The command resolves at once, without waiting for the choice.
 */
using System;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class InteractionChooseFactionCommand : DisplayCommandBase
    {
        public InteractionChooseFactionCommand(Guid playerId)
            : base(playerId)
        {
        }

        protected override string Message()
        {
            return Name(playerId) + " must choose a faction";
        }

        protected override void Show(Deferred<Exception> def)
        {
            Ask((ai, game, player) => ai.ChooseFaction(game, player, MessageManager._), () => PlayersManager._.Init(true, playerId));
            def.Resolve();
        }
    }
}
