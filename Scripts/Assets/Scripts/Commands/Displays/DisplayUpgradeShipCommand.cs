/*
 * Logs a player's ship upgrade as their name followed by "upgrades the ship"; showing is left to
 * the base class.
 */
using System;
using garvoVo.Logic.TXM.Model;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayUpgradeShipCommand : DisplayCommandBase
    {
        public DisplayUpgradeShipCommand(Guid playerId)
            : base(playerId)
        {
        }

        protected override string Message()
        {
            return Name(playerId) + " upgrades the ship";
        }
    }
}
