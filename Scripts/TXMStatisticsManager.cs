/*
 * Extends the generic statistics manager with per-faction play counts. Twenty inspector-assigned
 * Text fields each receive one TimesPlayed counter from the Statistics model when the
 * AdditionalStats override runs. ClearAdditional is empty, so these texts keep their last values
 * until the next AdditionalStats call.
 */
using garvoVo.Logic.TXM.Model;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class TXMStatisticsManager : StatisticsManager<Statistics>
{
    /// <summary>
    /// The fields are private but serialized, so they can only be wired in the Unity inspector; any
    /// field left unassigned makes AdditionalStats throw a NullReferenceException at its line, and
    /// the fields after it are not updated.
    /// </summary>
    [SerializeField]
    Text Acolytes;
    [SerializeField]
    Text Alchemists;
    [SerializeField]
    Text Auren;
    [SerializeField]
    Text ChaosMagicians;
    [SerializeField]
    Text Cultists;
    [SerializeField]
    Text Darklings;
    [SerializeField]
    Text Dragonlords;
    [SerializeField]
    Text Dwarves;
    [SerializeField]
    Text Engineers;
    [SerializeField]
    Text Fakirs;
    [SerializeField]
    Text Giants;
    [SerializeField]
    Text Halflings;
    [SerializeField]
    Text IceMaidens;
    [SerializeField]
    Text Mermaids;
    [SerializeField]
    Text Nomads;
    [SerializeField]
    Text Riverwalkers;
    [SerializeField]
    Text Shapeshifters;
    [SerializeField]
    Text Swarmlings;
    [SerializeField]
    Text Witches;
    [SerializeField]
    Text Yetis;

    /// <summary>
    /// Every assignment is independent, so the order does not matter. Numbers are written with
    /// default ToString formatting, not localized. A null statistics argument throws at the first
    /// line before any text changes.
    /// </summary>
    protected override void AdditionalStats(Statistics statistics)
    {
        Acolytes.text = statistics.TimesPlayedAcolytes.ToString();
        Alchemists.text = statistics.TimesPlayedAlchemists.ToString();
        Auren.text = statistics.TimesPlayedAuren.ToString();
        ChaosMagicians.text = statistics.TimesPlayedChaosMagicians.ToString();
        Cultists.text = statistics.TimesPlayedCultists.ToString();
        Darklings.text = statistics.TimesPlayedDarklings.ToString();
        Dragonlords.text = statistics.TimesPlayedDragonlords.ToString();
        Dwarves.text = statistics.TimesPlayedDwarves.ToString();
        Engineers.text = statistics.TimesPlayedEngineers.ToString();
        Fakirs.text = statistics.TimesPlayedFakirs.ToString();
        Giants.text = statistics.TimesPlayedGiants.ToString();
        Halflings.text = statistics.TimesPlayedHalflings.ToString();
        IceMaidens.text = statistics.TimesPlayedIceMaidens.ToString();
        Mermaids.text = statistics.TimesPlayedMermaids.ToString();
        Nomads.text = statistics.TimesPlayedNomads.ToString();
        Riverwalkers.text = statistics.TimesPlayedRiverwalkers.ToString();
        Shapeshifters.text = statistics.TimesPlayedShapeshifters.ToString();
        Swarmlings.text = statistics.TimesPlayedSwarmlings.ToString();
        Witches.text = statistics.TimesPlayedWitches.ToString();
        Yetis.text = statistics.TimesPlayedYetis.ToString();
    }

    /// <summary>
    /// Nothing is reset here; the faction texts go on showing the previous values until
    /// AdditionalStats overwrites them.
    /// </summary>
    protected override void ClearAdditional()
    {
        
    }
}
