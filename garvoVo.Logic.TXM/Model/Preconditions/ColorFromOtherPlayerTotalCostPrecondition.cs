using System;
using System.Collections.Generic;

namespace garvoVo.Logic.TXM.Model.Preconditions
{
    /// <summary>
    /// The cost of a volcano terraform: NotOwnedCost next to a free colour, TotalCost otherwise.
    /// </summary>
    [Serializable]
    public class ColorFromOtherPlayerTotalCostPrecondition : PreconditionBase
    {
        public ColorFromOtherPlayerTotalCostPrecondition()
        {
            Type = PreconditionType.ColorFromOtherPlayerTotalCost;
        }

        public Dictionary<RessourceType, int> TotalCost { get; set; }
        public Dictionary<RessourceType, int> NotOwnedCost { get; set; }
    }
}
