/*
 * Completes a two-integer choice for a player through GameLogicController, then clears the map
 * focus. Message returns an empty string, so no text is shown.
 */
using System;
using garvoVo.Logic.TXM.Controller;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayCompleteChooseInteger2Command : DisplayCommandBase
    {
        /// <summary>
        /// Both values go to RequestCompleteChooseInteger2 in the order given to the constructor.
        /// This class attaches no other meaning to them.
        /// </summary>
        private int chosenInteger1;
        private int chosenInteger2;

        public DisplayCompleteChooseInteger2Command(int chosenInteger1, int chosenInteger2, Guid playerId)
            : base(playerId)
        {
            this.chosenInteger1 = chosenInteger1;
            this.chosenInteger2 = chosenInteger2;
        }

        protected override string Message()
        {
            return string.Empty;
        }

        /// <summary>
        /// ClearFocus runs after the request, and def then resolves immediately.
        /// </summary>
        protected override void Show(Deferred<Exception> def)
        {
            GameLogicController.RequestCompleteChooseInteger2(Game, chosenInteger1, chosenInteger2, playerId, MessageManager._);
            MapGOManager._.ClearFocus();
            def.Resolve();
        }
    }
}
