/*
 * Text-only display command reporting that a player uses an exchange, identified by its index.
 */
using System;
using garvoVo.Logic.TXM.Model;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayExchangeActionCommand : DisplayCommandBase
    {
        /// <summary>
        /// Index printed after the word "exchange"; the class uses it for nothing else.
        /// </summary>
        private int actionIndex;

        public DisplayExchangeActionCommand(Guid playerId, int actionIndex)
            : base(playerId)
        {
            this.actionIndex = actionIndex;
        }

        protected override string Message()
        {
            return Name(playerId) + " exchanges with exchange " + actionIndex;
        }
    }
}
