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
    public class DisplayRemoveActionTypeTriggerCommand : DisplayCommandBase
    {
        private ActionType actionType;
        private List<TXMActionBase> actionstoremove;

        public DisplayRemoveActionTypeTriggerCommand(Guid playerId, ActionType actionType, List<TXMActionBase> actionstoremove)
            : base(playerId)
        {
            this.actionType = actionType;
            this.actionstoremove = actionstoremove;
        }

        protected override string Message()
        {
            return string.Empty;
        }
    }
}
