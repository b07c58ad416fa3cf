/*
 * Display command that reports a special ability a player gained. It keeps the ability so Message
 * can append it to the player's name.
 */
using System;
using garvoVo.Logic.TXM.Model;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayAddSpecialAbilityCommand : DisplayCommandBase
    {
        /// <summary>
        /// Added to the message through its string form, so the text depends on how SpecialAbility
        /// renders itself.
        /// </summary>
        private SpecialAbility newAbility;

        public DisplayAddSpecialAbilityCommand(Guid playerId, SpecialAbility newAbility)
            : base(playerId)
        {
            this.newAbility = newAbility;
        }

        protected override string Message()
        {
            return Name(playerId) + " gained the ability " + newAbility;
        }
    }
}
