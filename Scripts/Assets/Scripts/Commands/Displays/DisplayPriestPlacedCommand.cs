/*
 * Reports a priest placed on a cult slot and refreshes that cult's track in the cults view.
 */
using System;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayPriestPlacedCommand : DisplayCommandBase
    {
        /// <summary>
        /// A RessourceType names the cult track. The slot, cultIndex, appears only in the message.
        /// </summary>
        private RessourceType cult;
        private int cultIndex;

        public DisplayPriestPlacedCommand(Guid playerId, RessourceType cult, int cultIndex)
            : base(playerId)
        {
            this.cult = cult;
            this.cultIndex = cultIndex;
        }

        protected override string Message()
        {
            return Name(playerId) + " placed a priest on " + cult + " slot " + cultIndex;
        }

        /// <summary>
        /// UpdateCult receives the cult and Guid.Empty, and def resolves at once.
        /// </summary>
        protected override void Show(Deferred<Exception> def)
        {
            CultsManager._.UpdateCult(cult, Guid.Empty);
            def.Resolve();
        }
    }
}
