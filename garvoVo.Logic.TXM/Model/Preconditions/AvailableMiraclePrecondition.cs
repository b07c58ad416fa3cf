/*
 * Defines a precondition with no data of its own, identified only by the AvailableMiracle value
 * set on Type.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Preconditions
{
    [Serializable]
    public class AvailableMiraclePrecondition : PreconditionBase
    {
        public AvailableMiraclePrecondition()
        {
            Type = PreconditionType.AvailableMiracle;
        }
    }
}
