using System;

namespace garvoVo.Logic.TXM.Model.Preconditions
{
    /// <summary>
    /// Passes in the game phase Phase.
    /// </summary>
    [Serializable]
    public class CurrentPhasePrecondition : PreconditionBase
    {
        public CurrentPhasePrecondition()
        {
            Type = PreconditionType.CurrentPhase;
        }

        public GamePhases Phase { get; set; }
    }
}
