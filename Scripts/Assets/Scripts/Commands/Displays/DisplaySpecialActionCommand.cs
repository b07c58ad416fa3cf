/*
 * Text-only display command reporting the special action a player takes, identified by its index
 * and printed after the player's name.
 */
using System;
using garvoVo.Logic.TXM.Model;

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
