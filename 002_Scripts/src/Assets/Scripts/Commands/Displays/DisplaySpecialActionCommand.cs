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
    public class DisplaySpecialActionCommand : DisplayCommandBase
    {
        private int actionIndex;

        public DisplaySpecialActionCommand(Guid playerId, int actionIndex)
            : base(playerId)
        {
            this.actionIndex = actionIndex;
        }

        protected override string Message()
        {
            return Name(playerId) + " takes special action " + actionIndex;
        }
    }
}
