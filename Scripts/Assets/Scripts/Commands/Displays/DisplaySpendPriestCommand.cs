/*
 * Text-only display command announcing that a player sacrifices a priest to a cult. It declares no
 * Show.
 */
using System;
using garvoVo.Logic.TXM.Model;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplaySpendPriestCommand : DisplayCommandBase
    {
        public DisplaySpendPriestCommand(Guid playerId)
            : base(playerId)
        {
        }

        protected override string Message()
        {
            return Name(playerId) + " sacrifices a priest to a cult";
        }
    }
}
