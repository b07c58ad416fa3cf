/*
 * Text-only display command reporting a player's new teleport range, printed as the plain integer
 * after the player's name.
 */
using System;
using garvoVo.Logic.TXM.Model;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayNewTeleportRangeCommand : DisplayCommandBase
    {
        private int teleportRange;

        public DisplayNewTeleportRangeCommand(Guid playerId, int teleportRange)
            : base(playerId)
        {
            this.teleportRange = teleportRange;
        }

        protected override string Message()
        {
            return Name(playerId) + " has a new teleport range of " + teleportRange;
        }
    }
}
