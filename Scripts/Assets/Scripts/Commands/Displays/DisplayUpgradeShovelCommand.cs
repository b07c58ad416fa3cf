/*
 * Logs a player's shovel upgrade as their name followed by "upgrades digging"; showing is left to
 * the base class.
 */
using System;
using garvoVo.Logic.TXM.Model;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayUpgradeShovelCommand : DisplayCommandBase
    {
        public DisplayUpgradeShovelCommand(Guid playerId)
            : base(playerId)
        {
        }

        protected override string Message()
        {
            return Name(playerId) + " upgrades digging";
        }
    }
}
