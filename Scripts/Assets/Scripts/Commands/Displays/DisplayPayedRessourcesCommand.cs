/*
 * Reports resources a player paid and animates the change in the player info panel.
 */
using System;
using System.Collections.Generic;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayPayedRessourcesCommand : DisplayCommandBase
    {
        private Dictionary<RessourceType, int> paymentDict;

        public DisplayPayedRessourcesCommand(Guid playerId, Dictionary<RessourceType, int> paymentDict)
            : base(playerId)
        {
            this.paymentDict = paymentDict;
        }

        protected override string Message()
        {
            return Name(playerId) + " paid " + List(paymentDict);
        }

        /// <summary>
        /// UpdateData gets the payment map with true, while DisplayRessourceEarnedCommand passes
        /// false for earned resources. The def is handed to After with its result.
        /// </summary>
        protected override void Show(Deferred<Exception> def)
        {
            After(PlayerInfosManager._.UpdateData(playerId, paymentDict, true), def);
        }
    }
}
