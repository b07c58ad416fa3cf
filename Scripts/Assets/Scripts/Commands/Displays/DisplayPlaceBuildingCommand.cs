/*
 * Reports a building placed on a map field and adds it to the map in the owner's faction, which is
 * read from Game.Players.
 */
using System;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayPlaceBuildingCommand : DisplayCommandBase
    {
        private int fieldId;
        private BuildingType buildingType;

        public DisplayPlaceBuildingCommand(Guid playerId, int fieldId, BuildingType buildingType)
            : base(playerId)
        {
            this.fieldId = fieldId;
            this.buildingType = buildingType;
        }

        protected override string Message()
        {
            return Name(playerId) + " placed a " + buildingType + " on field " + fieldId;
        }

        /// <summary>
        /// The def is passed into AddBuilding rather than resolved here, so this method never
        /// resolves it itself. UpdateData is called right after AddBuilding returns.
        /// </summary>
        protected override void Show(Deferred<Exception> def)
        {
            MapGOManager._.AddBuilding(fieldId, buildingType, Game.Players[playerId].Faction, def);
            PlayerInfosManager._.UpdateData(true);
        }
    }
}
