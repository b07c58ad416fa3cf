/*
 * Reports a ship upgrade. Message names the new level, and Show refreshes player data, then hands
 * the boat animation's result and def to After.
 */
using System;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayBoatUpgradedCommand : DisplayCommandBase
    {
        private int newBoatLevel;

        public DisplayBoatUpgradedCommand(Guid playerId, int newBoatLevel)
            : base(playerId)
        {
            this.newBoatLevel = newBoatLevel;
        }

        protected override string Message()
        {
            return Name(playerId) + " upgraded the ship to level " + newBoatLevel;
        }

        /// <summary>
        /// UpdateData runs before the RaceViewManager call. The player is looked up in Game.Players
        /// by playerId at show time.
        /// </summary>
        protected override void Show(Deferred<Exception> def)
        {
            PlayerInfosManager._.UpdateData(true);
            After(RaceViewManager._.BoatUpgraded(Game.Players[playerId], newBoatLevel), def);
        }
    }
}
