/*
 * Asks a seat to place a house anywhere allowed. For a person, BaseAiLogic lists the legal field
 * ids when the picker opens, with false as its third argument, and the map lets only those ids be
 * clicked. An AI answers through MessageManager. Showing resolves at once.
 */
using System;
using garvoVo.Logic.TXM.AI;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class InteractionPlaceHouseFreelyCommand : DisplayCommandBase
    {
        public InteractionPlaceHouseFreelyCommand(Guid playerId)
            : base(playerId)
        {
        }

        protected override string Message()
        {
            return "" + Name(playerId) + " must place a house anywhere";
        }

        protected override void Show(Deferred<Exception> def)
        {
            Ask((ai, game, player) => ai.PlaceHouseFreely(game, player, MessageManager._), () =>
            {
                var fields = BaseAiLogic.AllPlaceHouseFreelyActions(Game, Game.Players[playerId], false);
                MapGOManager._.ChooseField(playerId, "Must place a house anywhere", f => fields.Contains(f.Id));
            });
            def.Resolve();
        }
    }
}
