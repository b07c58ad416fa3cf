using System;

namespace garvoVo.Logic.TXM.Model.Preconditions
{
    /// <summary>
    /// Passes while the shipping level is below its maximum.
    /// </summary>
    [Serializable]
    public class BoatUpdateLeftPrecondition : PreconditionBase
    {
        public BoatUpdateLeftPrecondition()
        {
            Type = PreconditionType.BoatUpdateLeft;
        }
    }
}
