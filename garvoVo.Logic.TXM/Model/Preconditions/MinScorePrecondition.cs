using System;

namespace garvoVo.Logic.TXM.Model.Preconditions
{
    /// <summary>
    /// Passes when the player has at least Amount score.
    /// </summary>
    [Serializable]
    public class MinScorePrecondition : PreconditionBase
    {
        public MinScorePrecondition()
        {
            Type = PreconditionType.MinScore;
        }

        public int Amount { get; set; }
    }
}
