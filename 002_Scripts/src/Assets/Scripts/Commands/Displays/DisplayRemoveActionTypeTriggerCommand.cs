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
        public DisplayRemoveActionTypeTriggerCommand(Guid playerId, ActionType actionType, List<TXMActionBase> actionstoremove)
            : base(playerId)
        {
        }

        protected override string Message()
        {
            return string.Empty;
        }
    }
}
