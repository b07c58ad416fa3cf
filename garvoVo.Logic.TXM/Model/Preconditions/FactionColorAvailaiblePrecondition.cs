/*
 * Defines a precondition with no data of its own, identified only by the FactionColorAvailaible
 * value set on Type.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Preconditions
{
    [Serializable]
    public class FactionColorAvailaiblePrecondition : PreconditionBase
    {
        public FactionColorAvailaiblePrecondition()
        {
            Type = PreconditionType.FactionColorAvailaible;
        }
    }
}
