/*
 * Text-only display command reporting a player's new home color. The FieldColor is printed through
 * its string form after the player's name.
 */
using System;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Map;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayHomeColorChangedCommand : DisplayCommandBase
    {
        private FieldColor newColor;

        public DisplayHomeColorChangedCommand(Guid playerId, FieldColor newColor)
            : base(playerId)
        {
            this.newColor = newColor;
        }

        protected override string Message()
        {
            return Name(playerId) + " has the new home color " + newColor;
        }
    }
}
