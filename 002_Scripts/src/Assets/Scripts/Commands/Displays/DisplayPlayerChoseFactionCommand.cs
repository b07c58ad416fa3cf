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
    public class DisplayPlayerChoseFactionCommand : DisplayCommandBase
    {
        private FactionType factionType;

        public DisplayPlayerChoseFactionCommand(Guid playerId, FactionType factionType)
            : base(playerId)
        {
            this.factionType = factionType;
        }

        protected override string Message()
        {
            return Name(playerId) + " chose the " + factionType;
        }

        protected override void Show(Deferred<Exception> def)
        {
            PlayerInfosManager._.UpdateData(true);
            def.Resolve();
        }
    }
}
