/*
 * Asks a seat to pick a field to terraform. For a person, the legal field ids are worked out with
 * BaseAiLogic.AllChooseTerraformFieldActions, and the map lets only those ids be clicked. The
 * endOfRound flag goes to both the AI and that list. Showing resolves at once.
 */
using System;
using garvoVo.Logic.TXM.AI;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class InteractionChooseTerraformFieldCommand : DisplayCommandBase
    {
        private bool endOfRound;

        public InteractionChooseTerraformFieldCommand(Guid playerId, bool endOfRound)
            : base(playerId)
        {
            this.endOfRound = endOfRound;
        }

        protected override string Message()
        {
            return Name(playerId) + " must choose a field to terraform";
        }

        protected override void Show(Deferred<Exception> def)
        {
            Ask((ai, game, player) => ai.ChooseTerraformField(game, player, MessageManager._, endOfRound), () =>
            {
                // The list is computed when the picker opens, from the game as it stands at that
                // moment.
                var fields = BaseAiLogic.AllChooseTerraformFieldActions(Game, Game.Players[playerId], endOfRound);
                MapGOManager._.ChooseField(playerId, "Choose a field to terraform", f => fields.Contains(f.Id));
            });
            def.Resolve();
        }
    }
}
