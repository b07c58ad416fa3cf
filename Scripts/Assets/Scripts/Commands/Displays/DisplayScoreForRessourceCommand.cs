/*
 * Text-only display command explaining a score earned per fixed amount of a resource.
 */
using System;
using garvoVo.Logic.TXM.Model;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayScoreForRessourceCommand : DisplayCommandBase
    {
        private RessourceType ressourceType;
        /// <summary>
        /// The values are printed as passed and never checked against each other. For example,
        /// gainedscore 6 with scoreperamount 2 and requiredAmout 3 reads "earned 6 points, 2 for
        /// each 3 ...", which matches holding 9 of the resource.
        /// </summary>
        private int requiredAmout;
        private int scoreperamount;
        private int gainedscore;

        public DisplayScoreForRessourceCommand(Guid playerId, RessourceType ressourceType, int requiredAmout, int scoreperamount, int gainedscore)
            : base(playerId)
        {
            this.ressourceType = ressourceType;
            this.requiredAmout = requiredAmout;
            this.scoreperamount = scoreperamount;
            this.gainedscore = gainedscore;
        }

        protected override string Message()
        {
            return Name(playerId) + " earned " + gainedscore + " points, " + scoreperamount + " for each " + requiredAmout + " " + ressourceType;
        }
    }
}
