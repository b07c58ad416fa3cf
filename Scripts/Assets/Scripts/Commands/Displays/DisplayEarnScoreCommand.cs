/*
 * Reports points a player earned and animates the score increase in the player info panel.
 */
using System;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayEarnScoreCommand : DisplayCommandBase
    {
        private int amount;

        public DisplayEarnScoreCommand(Guid playerId, int amount, IncomeSource source)
            : base(playerId)
        {
            this.amount = amount;
        }

        protected override string Message()
        {
            return Name(playerId) + " earned " + amount + " points";
        }

        /// <summary>
        /// UpdateScore gets false as its last argument here, while DisplayPayedScoreCommand passes
        /// true for paid points. Its result and def go to After.
        /// </summary>
        protected override void Show(Deferred<Exception> def)
        {
            After(PlayerInfosManager._.UpdateScore(playerId, amount, false), def);
        }
    }
}
