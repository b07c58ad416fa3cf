using System;

namespace garvoVo.Logic.TXM.Model.Preconditions
{
    /// <summary>
    /// Passes while a colour is left that the player may not yet build on.
    /// </summary>
    [Serializable]
    public class PlacementSpecialAbilityLeftPrecondition : PreconditionBase
    {
        public PlacementSpecialAbilityLeftPrecondition()
        {
            Type = PreconditionType.PlacementSpecialAbilityLeft;
        }
    }
}
