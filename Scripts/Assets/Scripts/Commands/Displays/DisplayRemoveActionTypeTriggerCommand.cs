/*
 * Display command for removing a player's action-type triggers. It overrides only Message, which
 * returns an empty string, so it carries no text.
 */
using System;
using System.Collections.Generic;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;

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
