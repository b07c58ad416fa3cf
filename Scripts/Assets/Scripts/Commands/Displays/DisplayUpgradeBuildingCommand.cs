/*
 * Logs a player's building upgrade as their name, then "builds a", then the building type's enum
 * name; showing is left to the base class.
 */
using System;
using garvoVo.Logic.TXM.Model;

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
