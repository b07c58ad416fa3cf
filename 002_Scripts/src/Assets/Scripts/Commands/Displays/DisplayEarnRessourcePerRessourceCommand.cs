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
    public class DisplayEarnRessourcePerRessourceCommand : DisplayCommandBase
    {
        private int multiplicator;
        private RessourceType fromRessource;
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
