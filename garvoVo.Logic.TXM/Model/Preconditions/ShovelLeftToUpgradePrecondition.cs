using System;

namespace garvoVo.Logic.TXM.Model.Preconditions
{
    /// <summary>
    /// Passes while the shovel cost is above its minimum.
    /// </summary>
    [Serializable]
    public class ShovelLeftToUpgradePrecondition : PreconditionBase
    {
        public ShovelLeftToUpgradePrecondition()
        {
            Type = PreconditionType.ShovelLeftToUpgrade;
        }
    }
}
