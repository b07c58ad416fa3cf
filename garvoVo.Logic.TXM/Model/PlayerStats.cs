using System;

namespace garvoVo.Logic.TXM.Model
{
    /// <summary>
    /// Counters of one player in one game.
    /// </summary>
    [Serializable]
    public class PlayerStats
    {
        public int CitiesBuilt { get; set; }
    }
}
