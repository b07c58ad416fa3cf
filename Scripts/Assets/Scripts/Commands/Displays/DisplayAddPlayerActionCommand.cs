/*
 * Display command that announces a player's new action as a text line built from the player's
 * name. Like the income variant, it overrides only Message.
 */
using System;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayAddPlayerActionCommand : DisplayCommandBase
    {
        public DisplayAddPlayerActionCommand(Guid playerId, TXMActionBase newAction)
            : base(playerId)
        {
        }

        protected override string Message()
        {
            return Name(playerId) + " got a new action";
        }
    }
}
