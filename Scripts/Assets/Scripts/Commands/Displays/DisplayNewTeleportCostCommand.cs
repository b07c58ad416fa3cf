/*
 * Text-only display command reporting a player's new teleport cost, a map of resource to amount
 * rendered through List after the player's name.
 */
using System;
using System.Collections.Generic;
using garvoVo.Logic.TXM.Model;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayNewTeleportCostCommand : DisplayCommandBase
    {
        private Dictionary<RessourceType, int> teleportCost;

        public DisplayNewTeleportCostCommand(Guid playerId, Dictionary<RessourceType, int> teleportCost)
            : base(playerId)
        {
            this.teleportCost = teleportCost;
        }

        protected override string Message()
        {
            return Name(playerId) + " has a new teleport cost of " + List(teleportCost);
        }
    }
}
