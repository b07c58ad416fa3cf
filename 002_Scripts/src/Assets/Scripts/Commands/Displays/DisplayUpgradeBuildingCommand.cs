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
    public class DisplayUpgradeBuildingCommand : DisplayCommandBase
    {
        private BuildingType buildingType;

        public DisplayUpgradeBuildingCommand(Guid playerId, BuildingType buildingType)
            : base(playerId)
        {
            this.buildingType = buildingType;
        }

        protected override string Message()
        {
            return Name(playerId) + " builds a " + buildingType;
        }
    }
}
