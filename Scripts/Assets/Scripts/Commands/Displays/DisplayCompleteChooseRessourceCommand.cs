using System;
using garvoVo.Logic.TXM.Controller;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayCompleteChooseRessourceCommand : DisplayCommandBase
    {
        private RessourceType chosenRessource;

        public DisplayCompleteChooseRessourceCommand(RessourceType chosenRessource, Guid playerId)
            : base(playerId)
        {
            this.chosenRessource = chosenRessource;
        }

        protected override string Message()
        {
            return Name(playerId) + " chose " + chosenRessource;
        }

        protected override void Show(Deferred<Exception> def)
        {
            GameLogicController.RequestCompleteChooseRessource(Game, chosenRessource, playerId, MessageManager._);
            // The cult panel that the rules' prompt opened closes once they take the answer, as after a confirm: no cult tab hint.
            CultsManager._.hideanim = true;
            CultsManager._.Hide();
            def.Resolve();
        }
    }
}
