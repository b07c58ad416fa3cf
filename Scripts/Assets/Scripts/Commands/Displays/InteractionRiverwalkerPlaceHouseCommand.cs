/*
 * Asks a seat for a field to build a house on as a riverwalker. An AI answers through
 * MessageManager, and a person gets the map field picker, called with a null filter. Showing
 * resolves at once, before the answer.
 */
using System;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class InteractionRiverwalkerPlaceHouseCommand : DisplayCommandBase
    {
        public InteractionRiverwalkerPlaceHouseCommand(Guid playerId)
            : base(playerId)
        {
        }

        protected override string Message()
        {
            return "" + Name(playerId) + " must choose a field to build a house on as a riverwalker";
        }

        protected override void Show(Deferred<Exception> def)
        {
            Ask((ai, game, player) => ai.RiverwalkerPlaceHouse(game, player, MessageManager._), () => MapGOManager._.ChooseField(playerId, "Must choose a field to build a house on as a riverwalker", null));
            def.Resolve();
        }
    }
}
