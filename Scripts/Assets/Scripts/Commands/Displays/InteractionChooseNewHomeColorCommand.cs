/*
 * Asks a seat for a new home color. An AI picks through MessageManager, while a person gets the
 * color picker for the seat with a heading. The command resolves at once, and the pick comes back
 * later as a separate answer.
 */
using System;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class InteractionChooseNewHomeColorCommand : DisplayCommandBase
    {
        public InteractionChooseNewHomeColorCommand(Guid playerId)
            : base(playerId)
        {
        }

        protected override string Message()
        {
            return Name(playerId) + " must choose a new home color";
        }

        protected override void Show(Deferred<Exception> def)
        {
            Ask((ai, game, player) => ai.ChooseNewHomeColor(game, player, MessageManager._), () => TerraformViewManager._.Init(playerId, "Choose a new home color"));
            def.Resolve();
        }
    }
}
