using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.MatchMaking;
using garvoVo.BaseLogic.Social;
using garvoVo.Logic.TXM.EmbeddedMaps;

namespace garvoVo.Logic.TXM.Model
{
    /// <summary>
    /// The settings of a game that CreateNewGame needs to build it again, kept beside the game.
    /// MapDescriptor may be left out; it is then read again from MapName.
    /// </summary>
    [Serializable]
    public class TXMAdditionalGameData : IAdditionalGameData
    {
        public GameType GameType { get; set; }
        public Guid GameId { get; set; }
        public int TurnTimeInMinutes { get; set; }
        public List<PlayerIdNamePic> SortedPlayerNamePairs { get; set; }
        public CustomGameTimeoutMode CustomGameTimeoutMode { get; set; }
        public RankedGameTimeMode RankedGameTimeMode { get; set; }
        public bool FireAndIceExpansion { get; set; }
        public FactionSelectionMode SelectionMode { get; set; }
        public MapDescriptor MapDescriptor { get; set; }
        public string MapName { get; set; }
        public int RandomSeed { get; set; }
        public bool KeepPassOrder { get; set; }
        public bool UseMapScores { get; set; }
    }
}
