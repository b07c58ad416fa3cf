/*
 * Text-only display command announcing that a player may take another action. It overrides Message
 * and declares no Show.
 */
using System;
using garvoVo.Logic.TXM.Model;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayDoubleActionCommand : DisplayCommandBase
    {
        public DisplayDoubleActionCommand(Guid playerId)
            : base(playerId)
        {
        }

        protected override string Message()
        {
            return Name(playerId) + " may take another action";
        }
    }
}
