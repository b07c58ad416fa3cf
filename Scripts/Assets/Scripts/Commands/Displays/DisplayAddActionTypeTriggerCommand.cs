/*
 * Display command for a player's new action-type trigger. It overrides only Message, which returns
 * an empty string, and declares no Show of its own.
 */
using System;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayAddActionTypeTriggerCommand : DisplayCommandBase
    {
        public DisplayAddActionTypeTriggerCommand(Guid playerId, ActionType actionType, TXMActionBase newAction)
            : base(playerId)
        {
        }

        protected override string Message()
        {
            return string.Empty;
        }
    }
}
