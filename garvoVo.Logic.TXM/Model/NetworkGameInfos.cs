using System;
using System.Collections.Generic;

namespace garvoVo.Logic.TXM.Model
{
    /// <summary>
    /// Ready holds the players who accepted an invitation to this game.
    /// </summary>
    [Serializable]
    public class NetworkGameInfos
    {
        public List<Guid> Ready { get; set; } = new List<Guid>();
    }
}
