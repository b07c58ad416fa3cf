/*
 * Displays a player's color pick, completes the color choice in GameLogicController, then hides
 * the terraform view.
 */
using System;
using garvoVo.Logic.TXM.Controller;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Map;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayCompleteChooseColorCommand : DisplayCommandBase
    {
        private FieldColor fieldColor;

        public DisplayCompleteChooseColorCommand(FieldColor fieldColor, Guid playerId)
            : base(playerId)
        {
            this.fieldColor = fieldColor;
        }

        protected override string Message()
        {
            return Name(playerId) + " chose the color " + fieldColor;
        }

        /// <summary>
        /// The request comes first, then TerraformViewManager._.Hide, and def resolves at once. The
        /// message prints the chosen FieldColor through its string form.
        /// </summary>
        protected override void Show(Deferred<Exception> def)
        {
            GameLogicController.RequestCompleteChooseColor(Game, fieldColor, playerId, MessageManager._);
            TerraformViewManager._.Hide();
            def.Resolve();
        }
    }
}
