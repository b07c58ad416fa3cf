/*
 * Reports which city bonus a player took when founding a city, then hides the cities view.
 */
using System;
using garvoVo.Logic.TXM.Model;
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

        /// <summary>
        /// Hides the CitiesManager view and resolves def at once, so no promise holds up
        /// completion.
        /// </summary>
        protected override void Show(Deferred<Exception> def)
        {
            CitiesManager._.Hide();
            def.Resolve();
        }
    }
}
