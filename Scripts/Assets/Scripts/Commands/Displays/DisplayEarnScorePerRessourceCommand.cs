/*
 * Reports points earned for a resource type and animates the score change in the player panel.
 */
using System;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayEarnScorePerRessourceCommand : DisplayCommandBase
    {
        /// <summary>
        /// The resource type is only named in the message; the score update uses earnedscore alone.
        /// </summary>
        private RessourceType ressourceType;
        private int earnedscore;

        public DisplayEarnScorePerRessourceCommand(Guid playerId, RessourceType ressourceType, int earnedscore)
            : base(playerId)
        {
            this.ressourceType = ressourceType;
            this.earnedscore = earnedscore;
        }

        protected override string Message()
        {
            return Name(playerId) + " earned " + earnedscore + " points for " + ressourceType;
        }

        /// <summary>
        /// Same UpdateScore call as DisplayEarnScoreCommand, with false as the last argument, and
        /// def handed to After with its result.
        /// </summary>
        protected override void Show(Deferred<Exception> def)
        {
            After(PlayerInfosManager._.UpdateScore(playerId, earnedscore, false), def);
        }
    }
}
