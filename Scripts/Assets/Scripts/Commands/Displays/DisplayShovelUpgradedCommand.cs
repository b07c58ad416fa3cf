/*
 * Reports a digging upgrade with the new worker cost per shovel, refreshes player data and plays
 * the upgrade in the race view.
 */
using System;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayShovelUpgradedCommand : DisplayCommandBase
    {
        private int newShovelCost;

        public DisplayShovelUpgradedCommand(Guid playerId, int newShovelCost)
            : base(playerId)
        {
            this.newShovelCost = newShovelCost;
        }

        protected override string Message()
        {
            return Name(playerId) + " upgraded digging, a shovel now costs " + newShovelCost + " workers";
        }

        /// <summary>
        /// Same pattern as DisplayBoatUpgradedCommand: UpdateData first, then the RaceViewManager
        /// call for the player from Game.Players, whose result goes to After with def.
        /// </summary>
        protected override void Show(Deferred<Exception> def)
        {
            PlayerInfosManager._.UpdateData(true);
            After(RaceViewManager._.ShovelUpgraded(Game.Players[playerId], newShovelCost), def);
        }
    }
}
