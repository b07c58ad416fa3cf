/*
 * Asks a seat for a city bonus. A person gets the cities panel for the current game, and clicking
 * a bonus sends its id straight on as this seat's integer answer. Showing resolves at once.
 */
using System;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class InteractionChoseCityBonusCommand : DisplayCommandBase
    {
        public InteractionChoseCityBonusCommand(Guid playerId)
            : base(playerId)
        {
        }

        protected override string Message()
        {
            return Name(playerId) + " must choose a city bonus";
        }

        protected override void Show(Deferred<Exception> def)
        {
            Ask((ai, game, player) => ai.ChoseCityBonus(game, player, MessageManager._), () => CitiesManager._.Init(Game, id => MessageManager._.RequestCompleteChooseInteger(id, playerId)));
            def.Resolve();
        }
    }
}
