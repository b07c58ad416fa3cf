/*
 * Extends StatisticsBase with one play counter per faction: twenty plain settable ints that start
 * at zero. The class itself never changes them, so whatever records a match must pick the property
 * for the faction played, and a faction without a property here goes uncounted. As plain
 * properties they serialize along with the base type's counters.
 */
using System;
using garvoVo.BaseLogic.BaseModel;

namespace garvoVo.Logic.TXM.Model
{
    /// <summary>
    /// A player's profile statistics: the shared match counters plus how often each faction was played.
    /// </summary>
    [Serializable]
    public class Statistics : StatisticsBase
    {
        public int TimesPlayedAcolytes { get; set; }
        public int TimesPlayedAlchemists { get; set; }
        public int TimesPlayedAuren { get; set; }
        public int TimesPlayedChaosMagicians { get; set; }
        public int TimesPlayedCultists { get; set; }
        public int TimesPlayedDarklings { get; set; }
        public int TimesPlayedDragonlords { get; set; }
        public int TimesPlayedDwarves { get; set; }
        public int TimesPlayedEngineers { get; set; }
        public int TimesPlayedFakirs { get; set; }
        public int TimesPlayedGiants { get; set; }
        public int TimesPlayedHalflings { get; set; }
        public int TimesPlayedIceMaidens { get; set; }
        public int TimesPlayedMermaids { get; set; }
        public int TimesPlayedNomads { get; set; }
        public int TimesPlayedRiverwalkers { get; set; }
        public int TimesPlayedShapeshifters { get; set; }
        public int TimesPlayedSwarmlings { get; set; }
        public int TimesPlayedWitches { get; set; }
        public int TimesPlayedYetis { get; set; }
    }
}
