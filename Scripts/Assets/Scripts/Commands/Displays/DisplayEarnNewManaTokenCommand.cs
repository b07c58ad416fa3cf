/*
 * Text-only display command reporting how many new power tokens a player earned.
 */
using System;
using garvoVo.Logic.TXM.Model;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayEarnNewManaTokenCommand : DisplayCommandBase
    {
        /// <summary>
        /// Count of tokens, printed unchanged between the player's name and the token wording.
        /// </summary>
        private int amount;

        public DisplayEarnNewManaTokenCommand(Guid playerId, int amount)
            : base(playerId)
        {
            this.amount = amount;
        }

        protected override string Message()
        {
            return Name(playerId) + " earned " + amount + " new power tokens";
        }
    }
}
