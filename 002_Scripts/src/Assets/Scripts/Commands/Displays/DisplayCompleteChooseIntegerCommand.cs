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
    public class DisplayCompleteChooseIntegerCommand : DisplayCommandBase
    {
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

        protected override void Show(Deferred<Exception> def)
        {
            GameLogicController.RequestCompleteChooseInteger(Game, id, playerId, MessageManager._);
            MapGOManager._.ClearFocus();
            def.Resolve();
        }
    }
}
