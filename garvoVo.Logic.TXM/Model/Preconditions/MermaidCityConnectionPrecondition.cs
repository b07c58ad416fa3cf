using System;

namespace garvoVo.Logic.TXM.Model.Preconditions
{
    /// <summary>
    /// Passes when a river field can join a city of the player.
    /// </summary>
    [Serializable]
    public class MermaidCityConnectionPrecondition : PreconditionBase
    {
        public MermaidCityConnectionPrecondition()
        {
            Type = PreconditionType.MermaidCityConnection;
        }
    }
}
