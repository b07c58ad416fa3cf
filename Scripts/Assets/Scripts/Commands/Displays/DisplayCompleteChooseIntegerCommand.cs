/*
 * Completes a single-integer choice for a player and clears the map focus, with no message text.
 */
using System;
using garvoVo.Logic.TXM.Controller;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayCompleteChooseIntegerCommand : DisplayCommandBase
    {
        /// <summary>
        /// The chosen value, passed unchanged to RequestCompleteChooseInteger along with Game,
        /// playerId and MessageManager._.
        /// </summary>
        private int id;

        public DisplayCompleteChooseIntegerCommand(int id, Guid playerId)
            : base(playerId)
        {
            this.id = id;
        }

        protected override string Message()
        {
            return string.Empty;
        }

        /// <summary>
        /// Same order as the two-integer variant: request, ClearFocus, then def.Resolve.
        /// </summary>
        protected override void Show(Deferred<Exception> def)
        {
            GameLogicController.RequestCompleteChooseInteger(Game, id, playerId, MessageManager._);
            MapGOManager._.ClearFocus();
            def.Resolve();
        }
    }
}
