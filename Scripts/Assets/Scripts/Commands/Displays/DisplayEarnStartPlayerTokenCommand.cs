/*
 * Text-only display command announcing that a player will start the next round. It declares no
 * Show.
 */
using System;
using garvoVo.Logic.TXM.Model;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayEarnStartPlayerTokenCommand : DisplayCommandBase
    {
        public DisplayEarnStartPlayerTokenCommand(Guid playerId)
            : base(playerId)
        {
        }

        protected override string Message()
        {
            return Name(playerId) + " will start the next round";
        }
    }
}
