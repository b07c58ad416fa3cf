/*
 * Text-only display command reporting a color a player may now build on. It is kept as a
 * FieldColor and printed through its string form.
 */
using System;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Map;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayNewBuildSpecialAbilityCommand : DisplayCommandBase
    {
        private FieldColor newColor;

        public DisplayNewBuildSpecialAbilityCommand(Guid playerId, FieldColor newColor)
            : base(playerId)
        {
            this.newColor = newColor;
        }

        protected override string Message()
        {
            return Name(playerId) + " may now build on " + newColor;
        }
    }
}
