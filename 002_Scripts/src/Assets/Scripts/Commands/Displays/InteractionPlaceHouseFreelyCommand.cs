using System;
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
            Ask((ai, game, player) => ai.PlaceHouseFreely(game, player, MessageManager._), () => MapGOManager._.ChooseField(playerId, "Must place a house anywhere", null));
            def.Resolve();
        }
    }
}
