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
