/*
 * Completes a player's faction choice in GameLogicController and refreshes the player info panel.
 * Message returns an empty string, so this step shows no text line.
 */
using System;
using garvoVo.Logic.TXM.Controller;
using garvoVo.Logic.TXM.Model;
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

        /// <summary>
        /// The request runs before UpdateData, so the refresh happens after the faction choice has
        /// been submitted.
        /// </summary>
        protected override void Show(Deferred<Exception> def)
        {
            GameLogicController.RequestCompleteChooseFaction(Game, factionType, playerId, MessageManager._);
            PlayerInfosManager._.UpdateData(true);
            def.Resolve();
        }
    }
}
