/*
 * Defines a precondition with no data of its own, identified only by the CanBuildBridge value set
 * on Type.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Preconditions
{
    [Serializable]
    public class CanBuildBridgePrecondition : PreconditionBase
    {
        public CanBuildBridgePrecondition()
        {
            Type = PreconditionType.CanBuildBridge;
        }
    }
}
