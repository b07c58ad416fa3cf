/*
 * Text-only display command announcing that a player passes. It declares no Show override.
 */
using System;
using garvoVo.Logic.TXM.Model;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayPassCommand : DisplayCommandBase
    {
        public DisplayPassCommand(Guid playerId)
            : base(playerId)
        {
        }

        protected override string Message()
        {
            return Name(playerId) + " passes";
        }
    }
}
