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
    public class DisplayCityBonusSelectedCommand : DisplayCommandBase
    {
        private int selectedCityBonus;

        public DisplayCityBonusSelectedCommand(Guid playerId, int selectedCityBonus)
            : base(playerId)
        {
            this.selectedCityBonus = selectedCityBonus;
        }

        protected override string Message()
        {
            return Name(playerId) + " founded a city and took city bonus " + selectedCityBonus;
        }
    }
}
