/*
 * Reports points a player paid and animates the score change in the player info panel.
 */
using System;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayPayedScoreCommand : DisplayCommandBase
    {
        private int scoreCost;

        public DisplayPayedScoreCommand(Guid playerId, int scoreCost)
            : base(playerId)
        {
            this.scoreCost = scoreCost;
        }

        protected override string Message()
        {
            return Name(playerId) + " paid " + scoreCost + " points";
        }

        /// <summary>
        /// Same UpdateScore call as for earned points, but with true as the last argument. The cost
        /// is passed as given.
        /// </summary>
        protected override void Show(Deferred<Exception> def)
        {
            After(PlayerInfosManager._.UpdateScore(playerId, scoreCost, true), def);
        }
    }
}
