using System;

namespace garvoVo.Logic.TXM.Model.Preconditions
{
    /// <summary>
    /// Passes when Amount shovels, or a house on a field in reach, can be paid.
    /// </summary>
    [Serializable]
    public class CanAffordShovelOrHousePrecondition : PreconditionBase
    {
        public CanAffordShovelOrHousePrecondition()
        {
            Type = PreconditionType.CanAffordShovelOrHouse;
        }

        public int Amount { get; set; }
        /// <summary>
        /// Only the shovels count, for a faction that always digs before it builds.
        /// </summary>
        public bool ShovelOnly { get; set; }
    }
}
