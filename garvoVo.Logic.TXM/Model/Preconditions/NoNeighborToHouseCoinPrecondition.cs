/*
 * Defines a precondition whose Type is NoNeighborToHouse and which carries a total coin cost.
 */
using System;

namespace garvoVo.Logic.TXM.Model.Preconditions
{
    [Serializable]
    public class NoNeighborToHouseCoinPrecondition : PreconditionBase
    {
        public NoNeighborToHouseCoinPrecondition()
        {
            Type = PreconditionType.NoNeighborToHouse;
        }

        /// <summary>
        /// Defaults to zero; this class only stores it.
        /// </summary>
        public int TotalCoinCost { get; set; }
    }
}
