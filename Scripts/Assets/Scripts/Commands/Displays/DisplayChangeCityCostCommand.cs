/*
 * Text-only display command reporting a player's new city cost. The value is kept as given and
 * printed after the player's name, so a cost of 7 ends the line with 7.
 */
using System;
using garvoVo.Logic.TXM.Model;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayChangeCityCostCommand : DisplayCommandBase
    {
        private int newCost;

        public DisplayChangeCityCostCommand(Guid playerId, int newCost)
            : base(playerId)
        {
            this.newCost = newCost;
        }

        protected override string Message()
        {
            return Name(playerId) + " has a new city cost of " + newCost;
        }
    }
}
