using System;
using garvoVo.Logic.TXM.Model;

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
