/*
 * Defines a precondition with no data of its own, identified only by the OwnFieldInReach value set
 * on Type.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Preconditions
{
    [Serializable]
    public class OwnFieldInReachPrecondition : PreconditionBase
    {
        public OwnFieldInReachPrecondition()
        {
            Type = PreconditionType.OwnFieldInReach;
        }
    }
}
