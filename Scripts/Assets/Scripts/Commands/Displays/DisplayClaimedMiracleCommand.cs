/*
 * Reports a claimed miracle and highlights it. Show resets the miracles view, then passes the
 * highlight's result and def to After.
 */
using System;
using garvoVo.Logic.TXM.Model;
using Promises;

namespace Assets.Scripts.Commands.Displays
{
    public class DisplayClaimedMiracleCommand : DisplayCommandBase
    {
        private int miracleId;

        public DisplayClaimedMiracleCommand(Guid playerId, int miracleId)
            : base(playerId)
        {
            this.miracleId = miracleId;
        }

        protected override string Message()
        {
            return Name(playerId) + " claimed miracle " + miracleId;
        }

        protected override void Show(Deferred<Exception> def)
        {
            // Init is called first, with null and an empty string, before the highlight for
            // miracleId is requested.
            MiraclesManager._.Init(null, string.Empty);
            After(MiraclesManager._.HighlightMiracle(miracleId), def);
        }
    }
}
