/*
 * Reports resources a player earned, marks where they came from on that player's info panel, and
 * animates the new totals.
 */
using System;
using System.Collections.Generic;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayRessourceEarnedCommand : DisplayCommandBase
    {
        private Dictionary<RessourceType, int> earnedRessources;
        /// <summary>
        /// Where the resources came from. Only ShowSource in Show uses it.
        /// </summary>
        private IncomeSource source;

        public DisplayRessourceEarnedCommand(Guid playerId, Dictionary<RessourceType, int> earnedRessources, IncomeSource source)
            : base(playerId)
        {
            this.earnedRessources = earnedRessources;
            this.source = source;
        }

        protected override string Message()
        {
            return Name(playerId) + " earned " + List(earnedRessources);
        }

        /// <summary>
        /// ShowSource is called on the player's panel before the update, so the origin is set when
        /// the totals animate. UpdateData gets false here, whereas payments pass true.
        /// </summary>
        protected override void Show(Deferred<Exception> def)
        {
            PlayerInfosManager._.GetPlayerInfo(playerId).ShowSource(source, playerId);
            After(PlayerInfosManager._.UpdateData(playerId, earnedRessources, false), def);
        }
    }
}
