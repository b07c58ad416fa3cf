using System;

namespace garvoVo.Logic.TXM.Model.Preconditions
{
    /// <summary>
    /// Passes when a field next to a river can be built on (Riverwalkers).
    /// </summary>
    [Serializable]
    public class BuildableFieldOnRiverInReachPrecondition : PreconditionBase
    {
        public BuildableFieldOnRiverInReachPrecondition()
        {
            Type = PreconditionType.BuildableFieldOnRiverInReach;
        }
    }
}
