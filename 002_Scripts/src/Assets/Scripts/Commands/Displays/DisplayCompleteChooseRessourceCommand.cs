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
    public class DisplayCompleteChooseRessourceCommand : DisplayCommandBase
    {
        private RessourceType chosenRessource;
        private Guid playerId;

        public DisplayCompleteChooseRessourceCommand(RessourceType chosenRessource, Guid playerId)
        {
            this.chosenRessource = chosenRessource;
            this.playerId = playerId;
        }

        protected override string Message()
        {
            return Name(playerId) + " chose " + chosenRessource;
        }

        protected override void Show(Deferred<Exception> def)
        {
            GameLogicController.RequestCompleteChooseRessource(Game, chosenRessource, playerId, MessageManager._);
            def.Resolve();
        }
    }
}
