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
    public class DisplayCompleteChooseFactionCommand : DisplayCommandBase
    {
        private FactionType factionType;

        public DisplayCompleteChooseFactionCommand(FactionType factionType, Guid playerId)
            : base(playerId)
        {
            this.factionType = factionType;
        }

        protected override string Message()
        {
            return string.Empty;
        }

        protected override void Show(Deferred<Exception> def)
        {
            GameLogicController.RequestCompleteChooseFaction(Game, factionType, playerId, MessageManager._);
            PlayerInfosManager._.UpdateData(true);
            def.Resolve();
        }
    }
}
