/*
 * Text-only display command for a conversion in which a player earns resources per some amount of
 * another resource.
 */
using System;
using System.Collections.Generic;
using garvoVo.Logic.TXM.Model;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayEarnRessourcePerRessourceCommand : DisplayCommandBase
    {
        private int multiplicator;
        private RessourceType fromRessource;
        /// <summary>
        /// The earned resources are rendered through List. The multiplicator and fromRessource
        /// follow, so a multiplicator of 3 and a resource type X end the line with "per 3 X".
        /// </summary>
        private Dictionary<RessourceType, int> ressourceDict;

        public DisplayEarnRessourcePerRessourceCommand(Guid playerId, int multiplicator, RessourceType fromRessource, Dictionary<RessourceType, int> ressourceDict)
            : base(playerId)
        {
            this.multiplicator = multiplicator;
            this.fromRessource = fromRessource;
            this.ressourceDict = ressourceDict;
        }

        protected override string Message()
        {
            return Name(playerId) + " earns " + List(ressourceDict) + " per " + multiplicator + " " + fromRessource;
        }
    }
}
