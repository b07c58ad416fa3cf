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
    public class DisplayNewTeleportRangeCommand : DisplayCommandBase
    {
        private int teleportRange;

        public DisplayNewTeleportRangeCommand(Guid playerId, int teleportRange)
            : base(playerId)
        {
            this.teleportRange = teleportRange;
        }

        protected override string Message()
        {
            return Name(playerId) + " has a new teleport range of " + teleportRange;
        }
    }
}
