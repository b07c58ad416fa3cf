/*
 * Text-only display command announcing that a player terraforms. It overrides only Message.
 */
using System;
using garvoVo.Logic.TXM.Model;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayTerraformCommand : DisplayCommandBase
    {
        public DisplayTerraformCommand(Guid playerId)
            : base(playerId)
        {
        }

        protected override string Message()
        {
            return Name(playerId) + " terraforms";
        }
    }
}
