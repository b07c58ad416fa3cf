/*
 * Asks a seat to swap its scroll. A person gets the round scrolls panel with a localized
 * description. Clicking a scroll asks for confirmation, shown with the seat's faction, and
 * confirming hides the panel and sends the scroll id as the integer answer. Showing resolves at
 * once.
 */
using System;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class InteractionExchangeScrollCommand : DisplayCommandBase
    {
        public InteractionExchangeScrollCommand(Guid playerId)
            : base(playerId)
        {
        }

        protected override string Message()
        {
            return Name(playerId) + " must pick a new scroll";
        }

        protected override void Show(Deferred<Exception> def)
        {
            Ask((ai, game, player) => ai.ExchangeScroll(game, player, MessageManager._), () => RoundScrollsManager._.Init(Game, id => RoundScrollsManager._.ShowConfirm(id, () =>
            {
                RoundScrollsManager._.Hide(true);
                MessageManager._.RequestCompleteChooseInteger(id, playerId);
            }, Game.Players[playerId].Faction), I2.Loc.ScriptLocalization.Get("InteractionExchangeScrollDescription"), true, -1));
            def.Resolve();
        }
    }
}
