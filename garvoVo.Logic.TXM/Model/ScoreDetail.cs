using System;
using System.Collections.Generic;

namespace garvoVo.Logic.TXM.Model
{
    /// <summary>
    /// The parts of the final scoring. TotalScore follows Score during the game.
    /// </summary>
    [Serializable]
    public class ScoreDetail
    {
        public int TotalScore { get; set; }
        public int AreaScore { get; set; }
        public int RessourceScore { get; set; }
        public Dictionary<RessourceType, int> CultScores { get; set; } = new Dictionary<RessourceType, int>()
        {
            { RessourceType.CultFire, 0 }, { RessourceType.CultWater, 0 }, { RessourceType.CultEarth, 0 }, { RessourceType.CultAir, 0 }
        };
    }
}
