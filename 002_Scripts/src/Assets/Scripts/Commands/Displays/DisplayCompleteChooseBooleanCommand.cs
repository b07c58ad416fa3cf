using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.Logic.TXM.Controller;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Map;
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

        protected override void Show(Deferred<Exception> def)
        {
            GameLogicController.RequestCompleteChooseBoolean(Game, boolean, playerId, MessageManager._);
            def.Resolve();
        }
    }
}
