/*
 * Shows the final result: a text line naming the winner, or a draw, with every player's total, and
 * the end-of-game score screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    /// <summary>
    /// The end of the game (DisplayVictory or DisplayDraw): the final scores.
    /// </summary>
    public class DisplayEndOfGameCommand : DisplayCommandBase
    {
        /// <summary>
        /// Player ids in score order. Index 0 is named as winner when draw is false, so the list
        /// must not be empty in that case.
        /// </summary>
        private List<Guid> scoreorder;
        private bool draw;

        public DisplayEndOfGameCommand(List<Guid> scoreorder, bool draw)
        {
            this.scoreorder = scoreorder;
            this.draw = draw;
        }

        protected override string Message()
        {
            // For a win with A on 120 and B on 95 the text is "The winner is A. A 120, B 95"; a
            // draw starts with "Draw! " instead. Totals come from
            // Game.Players[id].ScoreDetail.TotalScore.
            return (draw ? "Draw! " : "The winner is " + Name(scoreorder[0]) + ". ") + string.Join(", ", scoreorder.Select(id => Name(id) + " " + Game.Players[id].ScoreDetail.TotalScore).ToArray());
        }

        protected override void Show(Deferred<Exception> def)
        {
            ScoresManager._.ShowEndOfGame(Game, scoreorder);
            def.Resolve();
        }
    }
}
