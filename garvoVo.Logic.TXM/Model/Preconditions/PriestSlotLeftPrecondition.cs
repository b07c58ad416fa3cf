/*
 * Defines a precondition with no data of its own, identified only by the PriestSlotLeft value set
 * on Type.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Preconditions
{
    [Serializable]
    public class PriestSlotLeftPrecondition : PreconditionBase
    {
        public PriestSlotLeftPrecondition()
        {
            Type = PreconditionType.PriestSlotLeft;
        }
    }
}
