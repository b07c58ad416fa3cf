using System;

namespace garvoVo.Logic.TXM.Model.Preconditions
{
    /// <summary>
    /// Passes when the player's house action can be taken.
    /// </summary>
    [Serializable]
    public class CanAffordHousePrecondition : PreconditionBase
    {
        public CanAffordHousePrecondition()
        {
            Type = PreconditionType.CanAffordHouse;
        }
    }
}
