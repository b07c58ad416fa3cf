using System;

namespace garvoVo.Logic.TXM.Model.Preconditions
{
    /// <summary>
    /// Base of every precondition. Type tells PreconditionController how to evaluate it; Inverted
    /// turns the result around, and an Unblocked precondition never throws when it fails.
    /// </summary>
    [Serializable]
    public class PreconditionBase
    {
        public PreconditionType Type { get; set; }
        public bool Inverted { get; set; }
        public bool Unblocked { get; set; }
    }
}
