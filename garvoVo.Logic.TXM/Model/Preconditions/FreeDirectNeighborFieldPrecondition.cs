using System;

namespace garvoVo.Logic.TXM.Model.Preconditions
{
    /// <summary>
    /// Passes when a free land field lies next to a field of the player.
    /// </summary>
    [Serializable]
    public class FreeDirectNeighborFieldPrecondition : PreconditionBase
    {
        public FreeDirectNeighborFieldPrecondition()
        {
            Type = PreconditionType.FreeDirectNeighborField;
        }
    }
}
