using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.Logic.TXM.Controller;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Map;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayEarnNewManaTokenCommand : DisplayCommandBase
    {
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
