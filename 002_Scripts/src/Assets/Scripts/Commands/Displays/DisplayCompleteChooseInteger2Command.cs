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
    public class DisplayCompleteChooseInteger2Command : DisplayCommandBase
    {
        private int chosenInteger1;
        private int chosenInteger2;
        private Guid playerId;

        public DisplayCompleteChooseInteger2Command(int chosenInteger1, int chosenInteger2, Guid playerId)
        {
            this.chosenInteger1 = chosenInteger1;
            this.chosenInteger2 = chosenInteger2;
            this.playerId = playerId;
        }

        protected override string Message()
        {
            return string.Empty;
        }

        protected override void Show(Deferred<Exception> def)
        {
            GameLogicController.RequestCompleteChooseInteger2(Game, chosenInteger1, chosenInteger2, playerId, MessageManager._);
            MapGOManager._.ClearFocus();
            def.Resolve();
        }
    }
}
