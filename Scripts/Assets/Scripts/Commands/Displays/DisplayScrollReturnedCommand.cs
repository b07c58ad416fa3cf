/*
 * Reports a round scroll returned by a player and highlights it in the round-scroll view.
 */
using System;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayScrollReturnedCommand : DisplayCommandBase
    {
        private int scrollIndex;

        public DisplayScrollReturnedCommand(Guid playerId, int scrollIndex)
            : base(playerId)
        {
            this.scrollIndex = scrollIndex;
        }

        protected override string Message()
        {
            return Name(playerId) + " returned scroll " + scrollIndex;
        }

        /// <summary>
        /// Init with an empty description runs before HighlightScroll. The code matches
        /// DisplayScrollTakenCommand; only the message verb differs.
        /// </summary>
        protected override void Show(Deferred<Exception> def)
        {
            RoundScrollsManager._.Init(Game, null, string.Empty, false, -1);
            After(RoundScrollsManager._.HighlightScroll(scrollIndex), def);
        }
    }
}
