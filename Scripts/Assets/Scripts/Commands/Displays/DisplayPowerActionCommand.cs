/*
 * Text-only display command reporting the power action a player takes, identified by its index and
 * printed after the player's name.
 */
using System;
using garvoVo.Logic.TXM.Model;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayPowerActionCommand : DisplayCommandBase
    {
        private int actionIndex;

        public DisplayPowerActionCommand(Guid playerId, int actionIndex)
            : base(playerId)
        {
            this.actionIndex = actionIndex;
        }

        protected override string Message()
        {
            return Name(playerId) + " takes power action " + actionIndex;
        }
    }
}
