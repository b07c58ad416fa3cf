/*
 * Displays a player's yes/no answer and forwards it to GameLogicController to complete the boolean
 * choice.
 */
using System;
using garvoVo.Logic.TXM.Controller;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayCompleteChooseBooleanCommand : DisplayCommandBase
    {
        private bool boolean;

        public DisplayCompleteChooseBooleanCommand(bool boolean, Guid playerId)
            : base(playerId)
        {
            this.boolean = boolean;
        }

        protected override string Message()
        {
            return Name(playerId) + (boolean ? " accepted" : " declined");
        }

        /// <summary>
        /// The request runs, with MessageManager._ as its last argument, before def resolves. The
        /// choice is therefore completed when this command is shown, not when it is built.
        /// </summary>
        protected override void Show(Deferred<Exception> def)
        {
            GameLogicController.RequestCompleteChooseBoolean(Game, boolean, playerId, MessageManager._);
            def.Resolve();
        }
    }
}
