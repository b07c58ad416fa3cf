/*
 * Text-only display command announcing that a player sends a priest to a cult. It declares no
 * Show.
 */
using System;
using garvoVo.Logic.TXM.Model;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayPlacePriestCommand : DisplayCommandBase
    {
        public DisplayPlacePriestCommand(Guid playerId)
            : base(playerId)
        {
        }

        protected override string Message()
        {
            return Name(playerId) + " sends a priest to a cult";
        }
    }
}
