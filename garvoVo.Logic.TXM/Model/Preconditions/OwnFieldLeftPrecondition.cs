using System;

namespace garvoVo.Logic.TXM.Model.Preconditions
{
    /// <summary>
    /// Passes while a free field of the player's home colour is left anywhere on the map.
    /// </summary>
    [Serializable]
    public class OwnFieldLeftPrecondition : PreconditionBase
    {
        public OwnFieldLeftPrecondition()
        {
            Type = PreconditionType.OwnFieldLeft;
        }
    }
}
