using System;

namespace garvoVo.Logic.TXM.Model.Preconditions
{
    /// <summary>
    /// Passes when the player plays FactionType.
    /// </summary>
    [Serializable]
    public class FactionTypePrecondition : PreconditionBase
    {
        public FactionTypePrecondition()
        {
            Type = PreconditionType.FactionType;
        }

        public FactionType FactionType { get; set; }
    }
}
