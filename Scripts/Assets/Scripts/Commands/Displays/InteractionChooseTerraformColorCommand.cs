/*
 * Asks a seat for the color a field turns into. The field id, the number of free shovels and the
 * end-of-round flag are kept from the constructor and handed unchanged to the AI. A person's color
 * picker gets only the heading. Showing resolves at once, before any answer arrives.
 */
using System;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class InteractionChooseTerraformColorCommand : DisplayCommandBase
    {
        private int fieldid;
        private int freeshovels;
        private bool endOfRound;

        public InteractionChooseTerraformColorCommand(Guid playerId, int fieldid, int freeshovels, bool endOfRound)
            : base(playerId)
        {
            this.fieldid = fieldid;
            this.freeshovels = freeshovels;
            this.endOfRound = endOfRound;
        }

        protected override string Message()
        {
            return Name(playerId) + " must choose the new color of the field";
        }

        protected override void Show(Deferred<Exception> def)
        {
            Ask((ai, game, player) => ai.ChooseTerraformColor(game, player, MessageManager._, fieldid, freeshovels, endOfRound), () => TerraformViewManager._.Init(playerId, "Choose the new color of the field"));
            def.Resolve();
        }
    }
}
