using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.MatchMaking;

namespace garvoVo.Logic.TXM.Model
{
    /// <summary>
    /// What a game is beside its rules state: its kind, whether it ended, and its turn timing.
    /// NextTurnDueTime is DateTime.MaxValue when there is no turn limit.
    /// </summary>
    [Serializable]
    public class MetaGameInfos
    {
        public GameType GameType { get; set; }
        public bool GameEnded { get; set; }
        public DateTime NextTurnDueTime { get; set; } = DateTime.MaxValue;
        public Dictionary<Guid, TimeSpan> PlayerTurnTimeQuotas { get; set; } = new Dictionary<Guid, TimeSpan>();
        public int TurnTimeInMinutes { get; set; }
        public CustomGameTimeoutMode CustomGameTimeoutMode { get; set; }
        public RankedGameTimeMode RankedGameTimeMode { get; set; }
    }
}
