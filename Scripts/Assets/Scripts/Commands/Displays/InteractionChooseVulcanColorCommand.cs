/*
 * Asks a seat for the color on which the first volcano buildings go. An AI answers through
 * MessageManager, and a person gets the color picker with the same wording as the log line.
 * Showing resolves at once.
 */
using System;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class InteractionChooseVulcanColorCommand : DisplayCommandBase
    {
        public InteractionChooseVulcanColorCommand(Guid playerId)
            : base(playerId)
        {
        }

        protected override string Message()
        {
            return Name(playerId) + " must choose the color to build the first volcano buildings on";
        }

        protected override void Show(Deferred<Exception> def)
        {
            Ask((ai, game, player) => ai.ChooseVulcanColor(game, player, MessageManager._), () => TerraformViewManager._.Init(playerId, "Choose the color to build the first volcano buildings on"));
            def.Resolve();
        }
    }
}
