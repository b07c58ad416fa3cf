/*
 * Asks the active seat for a river field to connect a city. An AI answers through MessageManager,
 * and a person gets the map field picker, called with a null filter. Showing resolves at once,
 * before the answer.
 */
using System;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class InteractionMermaidCityConnectionActionCommand : DisplayCommandBase
    {
        public InteractionMermaidCityConnectionActionCommand(Guid activeplayerId)
            : base(activeplayerId)
        {
        }

        protected override string Message()
        {
            return Name(playerId) + " must choose a river field to connect a city";
        }

        protected override void Show(Deferred<Exception> def)
        {
            Ask((ai, game, player) => ai.MermaidCityConnection(game, player, MessageManager._), () => MapGOManager._.ChooseField(playerId, "Choose a river field to connect a city", null));
            def.Resolve();
        }
    }
}
