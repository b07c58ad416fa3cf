/*
 * Announces the round scrolls that each gained one coin and highlights them in the round-scroll
 * view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayCoinBonusScrollsCommand : DisplayCommandBase
    {
        /// <summary>
        /// Scroll numbers to highlight. The message joins them with commas: a list of 2 and 5 reads
        /// "...: 2, 5", and an empty list leaves nothing after the colon.
        /// </summary>
        private List<int> coinbonusscrolls;

        /// <summary>
        /// No player id is passed to the base here, unlike most display commands.
        /// </summary>
        public DisplayCoinBonusScrollsCommand(List<int> coinbonusscrolls)
        {
            this.coinbonusscrolls = coinbonusscrolls;
        }

        protected override string Message()
        {
            return "These scrolls got one more coin: " + string.Join(", ", coinbonusscrolls.Select(i => i.ToString()).ToArray());
        }

        protected override void Show(Deferred<Exception> def)
        {
            // The description comes from the localization key RoundScrollDescription. Init runs
            // before HighlightCoins.
            RoundScrollsManager._.Init(Game, null, I2.Loc.ScriptLocalization.Get("RoundScrollDescription"), false, -1);
            After(RoundScrollsManager._.HighlightCoins(coinbonusscrolls), def);
        }
    }
}
