/*
 * Turns model values (a faction, a terrain colour, a building kind, a resource type or a small
 * integer id) into the prefab, sprite or colour a caller should use. Each getter runs its argument
 * through a switch that mostly returns one of the public fields declared further down, while
 * GetFactionColor instead builds a Color from fixed channel values. No method keeps state or
 * writes a field, so the getters can be called in any order, and each result depends only on the
 * argument and what the matching field holds at that moment. Faction lookups come in two shapes:
 * GetBuilding and GetFactionColor group factions into terrain pairs, while most other per-faction
 * getters list twenty factions one by one. Integer lookups each accept a fixed range that starts
 * at 0.
 */
using System;
using garvoVo.Logic.TXM;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Map;
using UnityEngine;

/// <summary>
/// Scene-wide registry that turns game model values (faction, terrain colour, building kind,
/// resource, numeric ids) into the prefabs and sprites assigned to its public fields. Every lookup
/// either returns one of those fields or throws, so an unassigned field comes back as null rather
/// than as an error.
/// </summary>
public class PrefabHolder : zfMonoBehaviourSingleton<PrefabHolder> {

    /// <summary>
    /// Kept as an explicit parameterless constructor. Setup belongs to the singleton base, not
    /// here.
    /// </summary>
    public PrefabHolder() {
    }

    //Buildings
    public GameObject GetBuilding(FactionType faction, BuildingType type) {
        // A faction missing from this switch, or a building type missing from the inner switch,
        // drops out to the throw at the end instead of returning null.
        switch (faction) {
            // This pair uses the colourless building set, not a terrain set.
            case FactionType.Riverwalkers:
            case FactionType.Shapeshifters:
                // Inner switch keyed on BuildingType. Every terrain pair below repeats this shape
                // with the same five cases in the same order: castle, house, sanctuary, temple,
                // trade house. Example: GetBuilding(FactionType.Shapeshifters,
                // BuildingType.Temple) enters the outer case through the Riverwalkers label, falls
                // into this switch and returns Temple_Colorless.
                switch (type) {
                    case BuildingType.Castle:
                        return Castle_Colorless;
                    case BuildingType.House:
                        return House_Colorless;
                    case BuildingType.Sanctuary:
                        return Sanctuary_Colorless;
                    case BuildingType.Temple:
                        return Temple_Colorless;
                    case BuildingType.Tradehouse:
                        // Trade house is the last kind listed. A new BuildingType needs a case
                        // here and in each of the nine other terrain pairs, otherwise it reaches
                        // the exception for every faction even when the matching prefab field
                        // exists.
                        return Tradehouse_Colorless;
                }
                // Reached only for a building type the inner switch does not list. The break lets
                // it fall through to the shared exception.
                break;
            // Nomads and Fakirs share the desert set, so both factions get the very same building
            // objects. GetFactionColor groups the same two factions, there listed as Fakirs then
            // Nomads, and gives them one shared colour.
            case FactionType.Nomads:
            case FactionType.Fakirs:
                switch (type) {
                    case BuildingType.Castle:
                        return Castle_Desert;
                    case BuildingType.House:
                        return House_Desert;
                    case BuildingType.Sanctuary:
                        return Sanctuary_Desert;
                    case BuildingType.Temple:
                        return Temple_Desert;
                    case BuildingType.Tradehouse:
                        return Tradehouse_Desert;
                }
                break;
            // Halflings and Cultists use the field set. These building fields are spelled with
            // _Field, while the FieldColor value and the sprite fields use Fields, so a search by
            // the enum spelling will not find these prefabs.
            case FactionType.Halflings:
            case FactionType.Cultists:
                switch (type) {
                    case BuildingType.Castle:
                        return Castle_Field;
                    case BuildingType.House:
                        return House_Field;
                    case BuildingType.Sanctuary:
                        return Sanctuary_Field;
                    case BuildingType.Temple:
                        return Temple_Field;
                    case BuildingType.Tradehouse:
                        return Tradehouse_Field;
                }
                break;
            // Auren and Witches share the forest set. Example: (Witches, House) returns
            // House_Forest, the same object that a call with Auren and House returns.
            case FactionType.Auren:
            case FactionType.Witches:
                switch (type) {
                    case BuildingType.Castle:
                        return Castle_Forest;
                    case BuildingType.House:
                        return House_Forest;
                    case BuildingType.Sanctuary:
                        return Sanctuary_Forest;
                    case BuildingType.Temple:
                        return Temple_Forest;
                    case BuildingType.Tradehouse:
                        return Tradehouse_Forest;
                }
                break;
            // IceMaidens and Yetis share the ice set, returned here for any of the five building
            // kinds.
            case FactionType.IceMaidens:
            case FactionType.Yetis:
                switch (type) {
                    case BuildingType.Castle:
                        return Castle_Ice;
                    case BuildingType.House:
                        return House_Ice;
                    case BuildingType.Sanctuary:
                        return Sanctuary_Ice;
                    case BuildingType.Temple:
                        return Temple_Ice;
                    case BuildingType.Tradehouse:
                        return Tradehouse_Ice;
                }
                break;
            // Mermaids and Swarmlings share the lake set. Example: (Swarmlings, Sanctuary) returns
            // Sanctuary_Lake, not the faction-specific Sanctuary_Swarmlings that
            // GetSanctuaryPrefab returns.
            case FactionType.Mermaids:
            case FactionType.Swarmlings:
                switch (type) {
                    case BuildingType.Castle:
                        return Castle_Lake;
                    case BuildingType.House:
                        return House_Lake;
                    case BuildingType.Sanctuary:
                        return Sanctuary_Lake;
                    case BuildingType.Temple:
                        return Temple_Lake;
                    case BuildingType.Tradehouse:
                        return Tradehouse_Lake;
                }
                break;
            // Engineers and Dwarves share the mountain set. The matching land tile field is
            // MapTileMountains, plural, while these building fields use Mountain.
            case FactionType.Engineers:
            case FactionType.Dwarves:
                switch (type) {
                    case BuildingType.Castle:
                        return Castle_Mountain;
                    case BuildingType.House:
                        return House_Mountain;
                    case BuildingType.Sanctuary:
                        return Sanctuary_Mountain;
                    case BuildingType.Temple:
                        return Temple_Mountain;
                    case BuildingType.Tradehouse:
                        return Tradehouse_Mountain;
                }
                break;
            // Alchemists and Darklings share the swamp set. GetFactionColor gives this same pair
            // the even dark grey.
            case FactionType.Alchemists:
            case FactionType.Darklings:
                switch (type) {
                    case BuildingType.Castle:
                        return Castle_Swamp;
                    case BuildingType.House:
                        return House_Swamp;
                    case BuildingType.Sanctuary:
                        return Sanctuary_Swamp;
                    case BuildingType.Temple:
                        return Temple_Swamp;
                    case BuildingType.Tradehouse:
                        return Tradehouse_Swamp;
                }
                break;
            // Acolytes and Dragonlords share the volcano set. The land tile of this terrain,
            // MapTileVolcano, is also what GetRiverTile returns when no river pattern matches, but
            // nothing in this building lookup depends on that.
            case FactionType.Acolytes:
            case FactionType.Dragonlords:
                switch (type) {
                    case BuildingType.Castle:
                        return Castle_Volcano;
                    case BuildingType.House:
                        return House_Volcano;
                    case BuildingType.Sanctuary:
                        return Sanctuary_Volcano;
                    case BuildingType.Temple:
                        return Temple_Volcano;
                    case BuildingType.Tradehouse:
                        return Tradehouse_Volcano;
                }
                break;
            // ChaosMagicians and Giants share the wasteland set, the last of the ten pairs.
            // FactionType.None has no case in this outer switch, so it goes straight to the throw
            // without entering any inner switch.
            case FactionType.ChaosMagicians:
            case FactionType.Giants:
                switch (type) {
                    case BuildingType.Castle:
                        return Castle_Wasteland;
                    case BuildingType.House:
                        return House_Wasteland;
                    case BuildingType.Sanctuary:
                        return Sanctuary_Wasteland;
                    case BuildingType.Temple:
                        return Temple_Wasteland;
                    case BuildingType.Tradehouse:
                        return Tradehouse_Wasteland;
                }
                break;
        }

        // Single failure point for both an unknown faction and an unknown building type. The
        // message names both values so the bad pair can be found.
        throw new Exception("Couldn't find building for combination " + faction + " " + type);
    }
    //Buildings end

    //Tile
    public GameObject GetRiverTile(bool river0, bool river1, bool river2, bool river3, bool river4, bool river5) {
        // Every test checks all six flags, so at most one line can match and the order of the
        // lines does not change the result.
        if (river0 && !river1 && !river2 && !river3 && !river4 && !river5) return River_0;
        // The table is keyed by which flags are true, and each River_ field name lists those
        // indices. Trace: flags 0 and 1 true with 2 to 5 false fails the line above on river1 and
        // matches this one, returning River_0_1. Flags 0, 1 and 2 true would fail here on river2
        // and match the next line instead.
        if (river0 && river1 && !river2 && !river3 && !river4 && !river5) return River_0_1;
        if (river0 && river1 && river2 && !river3 && !river4 && !river5) return River_0_1_2;
        if (river0 && river1 && !river2 && river3 && !river4 && !river5) return River_0_1_3;
        if (river0 && river1 && !river2 && river3 && !river4 && river5) return River_0_1_3_5;
        if (river0 && river1 && !river2 && !river3 && river4 && !river5) return River_0_1_4;
        if (river0 && river1 && !river2 && !river3 && river4 && river5) return River_0_1_4_5;
        if (river0 && !river1 && river2 && !river3 && !river4 && !river5) return River_0_2;
        if (river0 && !river1 && river2 && !river3 && river4 && !river5) return River_0_2_4;
        if (river0 && !river1 && river2 && river3 && river4 && !river5) return River_0_2_3_4;
        if (river0 && !river1 && river2 && !river3 && !river4 && river5) return River_0_2_5;
        if (river0 && !river1 && !river2 && river3 && !river4 && !river5) return River_0_3;
        if (river0 && !river1 && !river2 && river3 && river4 && !river5) return River_0_3_4;
        if (river0 && !river1 && !river2 && !river3 && river4 && !river5) return River_0_4;
        // From here river0 must be false. The lines are grouped by the lowest true flag, first 0
        // (fourteen lines above), then 1, 2, 3, 4 and 5, so a new pattern whose lowest flag is 1
        // belongs in this block of eleven lines.
        if (!river0 && river1 && !river2 && !river3 && !river4 && !river5) return River_1;
        if (!river0 && river1 && river2 && !river3 && !river4 && !river5) return River_1_2;
        if (!river0 && river1 && river2 && river3 && !river4 && river5) return River_1_2_3_5;
        if (!river0 && river1 && river2 && !river3 && river4 && !river5) return River_1_2_4;
        if (!river0 && river1 && !river2 && river3 && river4 && !river5) return River_1_3_4;
        if (!river0 && river1 && !river2 && river3 && !river4 && river5) return River_1_3_5;
        if (!river0 && river1 && !river2 && river3 && !river4 && !river5) return River_1_3;
        if (!river0 && river1 && !river2 && river3 && river4 && river5) return River_1_3_4_5;
        if (!river0 && river1 && !river2 && !river3 && river4 && !river5) return River_1_4;
        if (!river0 && river1 && !river2 && !river3 && river4 && river5) return River_1_4_5;
        if (!river0 && river1 && !river2 && !river3 && !river4 && river5) return River_1_5;
        // Patterns whose lowest true flag is 2 start here, seven of them, from River_2 to
        // River_2_5.
        if (!river0 && !river1 && river2 && !river3 && !river4 && !river5) return River_2;
        if (!river0 && !river1 && river2 && river3 && !river4 && !river5) return River_2_3;
        if (!river0 && !river1 && river2 && river3 && river4 && !river5) return River_2_3_4;
        if (!river0 && !river1 && river2 && river3 && river4 && river5) return River_2_3_4_5;
        if (!river0 && !river1 && river2 && river3 && !river4 && river5) return River_2_3_5;
        if (!river0 && !river1 && river2 && !river3 && river4 && !river5) return River_2_4;
        if (!river0 && !river1 && river2 && !river3 && !river4 && river5) return River_2_5;
        // Only two patterns start at flag 3, River_3 and River_3_5. Flags 3 and 4 together, with
        // nothing else set, have no line and reach the volcano fallback.
        if (!river0 && !river1 && !river2 && river3 && !river4 && !river5) return River_3;
        if (!river0 && !river1 && !river2 && river3 && !river4 && river5) return River_3_5;
        // Flag 4 alone is listed, but flags 4 and 5 together are not, so that pair falls through.
        if (!river0 && !river1 && !river2 && !river3 && river4 && !river5) return River_4;
        // This closes a table of 36 patterns, one per River_ field. Six flags give 64
        // combinations, so 28 reach the fallback below: the all-false case plus 27 others, for
        // example flags 0 and 5 alone or flags 4 and 5 alone.
        if (!river0 && !river1 && !river2 && !river3 && !river4 && river5) return River_5;
        // Any combination not listed above ends here, including all six flags false. The caller
        // then gets the volcano land tile, not a river tile.
        return MapTileVolcano;
    }

    /// <summary>
    /// Land tile per terrain colour. Colourless and any other value not listed throw.
    /// </summary>
    public GameObject GetTile(FieldColor color) {
        // Nine terrain cases, one tile each. Two field names do not follow the enum spelling:
        // Fields returns MapTileField and Mountain returns MapTileMountains. Example:
        // GetTile(FieldColor.Mountain) returns MapTileMountains, while
        // GetTile(FieldColor.Colorless) reaches the default and throws.
        switch (color) {
            case FieldColor.Desert:
                return MapTileDesert;
            case FieldColor.Fields:
                return MapTileField;
            case FieldColor.Forest:
                return MapTileForest;
            case FieldColor.Ice:
                return MapTileIce;
            case FieldColor.Lake:
                return MapTileLake;
            case FieldColor.Mountain:
                return MapTileMountains;
            case FieldColor.Swamp:
                return MapTileSwamp;
            case FieldColor.Volcano:
                return MapTileVolcano;
            case FieldColor.Wasteland:
                return MapTileWasteland;
            default:
                // Colorless is deliberately absent, so asking for a colourless land tile throws
                // here.
                throw new Exception("Prefabholder does not know the color " + color);
        }
    }

    //Tiles end

    //Image Factions
    public Sprite GetFactionImage(FactionType faction) {
        // Unlike the other per-faction lookups, this one also accepts FactionType.None and returns
        // a placeholder image for it.
        switch (faction) {
            // Twenty faction cases in alphabetical order. The other twenty-case getters below
            // repeat this order, which makes it possible to compare the lists line by line when a
            // faction is added.
            case FactionType.Acolytes:
                return FactionImage_Acolytes;
            case FactionType.Alchemists:
                return FactionImage_Alchemists;
            case FactionType.Auren:
                return FactionImage_Auren;
            case FactionType.ChaosMagicians:
                return FactionImage_ChaosMagicians;
            case FactionType.Cultists:
                return FactionImage_Cultists;
            case FactionType.Darklings:
                return FactionImage_Darklings;
            case FactionType.Dragonlords:
                return FactionImage_Dragonlords;
            case FactionType.Dwarves:
                return FactionImage_Dwarves;
            case FactionType.Engineers:
                return FactionImage_Engineers;
            case FactionType.Fakirs:
                return FactionImage_Fakirs;
            case FactionType.Giants:
                return FactionImage_Giants;
            case FactionType.Halflings:
                return FactionImage_Halflings;
            case FactionType.IceMaidens:
                return FactionImage_IceMaidens;
            case FactionType.Mermaids:
                return FactionImage_Mermaids;
            case FactionType.Nomads:
                return FactionImage_Nomads;
            case FactionType.Riverwalkers:
                return FactionImage_Riverwalkers;
            case FactionType.Shapeshifters:
                return FactionImage_Shapeshifters;
            case FactionType.Swarmlings:
                return FactionImage_Swarmlings;
            case FactionType.Witches:
                return FactionImage_Witches;
            case FactionType.Yetis:
                return FactionImage_Yetis;
            // FactionType.None is handled only in this lookup. Every other per-faction getter
            // throws for it.
            case FactionType.None:
                // FactionImage_None is read only here, so it is the one field in the class tied to
                // FactionType.None.
                return FactionImage_None;
            default:
                // Reached only by a FactionType value outside these twenty-one labels.
                throw new Exception("Prefabholder does not know the faction image " + faction);
        }
    }
    //Image Factions end

    //Animationsprefabs
    public GameObject GetFactionAnimationPrefab(FactionType faction) {
        // One animation prefab per playable faction. FactionType.None and unknown values throw.
        switch (faction) {
            // Returns a GameObject prefab rather than a sprite, and covers the same twenty
            // factions as GetFactionImage minus None. Example:
            // GetFactionAnimationPrefab(FactionType.Yetis) returns AnimationObject_Yetis.
            case FactionType.Acolytes:
                return AnimationObject_Acolytes;
            case FactionType.Alchemists:
                return AnimationObject_Alchemists;
            case FactionType.Auren:
                return AnimationObject_Auren;
            case FactionType.ChaosMagicians:
                return AnimationObject_ChaosMagicians;
            case FactionType.Cultists:
                return AnimationObject_Cultists;
            case FactionType.Darklings:
                return AnimationObject_Darklings;
            case FactionType.Dragonlords:
                return AnimationObject_Dragonlords;
            case FactionType.Dwarves:
                return AnimationObject_Dwarves;
            case FactionType.Engineers:
                return AnimationObject_Engineers;
            case FactionType.Fakirs:
                return AnimationObject_Fakirs;
            case FactionType.Giants:
                return AnimationObject_Giants;
            case FactionType.Halflings:
                return AnimationObject_Halflings;
            case FactionType.IceMaidens:
                return AnimationObject_IceMaidens;
            case FactionType.Mermaids:
                return AnimationObject_Mermaids;
            case FactionType.Nomads:
                return AnimationObject_Nomads;
            case FactionType.Riverwalkers:
                return AnimationObject_Riverwalkers;
            case FactionType.Shapeshifters:
                return AnimationObject_Shapeshifters;
            case FactionType.Swarmlings:
                return AnimationObject_Swarmlings;
            case FactionType.Witches:
                return AnimationObject_Witches;
            case FactionType.Yetis:
                return AnimationObject_Yetis;
            default:
                throw new Exception("Prefabholder does not know the animation object for " + faction);
        }
    }

    //Animationsprefabs end

    //Round Scroll
    public GameObject GetRoundScroll(int roundScrollId) {
        // Valid ids are 0 to 9, which is ten scrolls, one more than the round bonus lookups below.
        // Any other id throws after the switch.
        switch (roundScrollId) {
            // The id doubles as the field suffix: 0 returns RoundScroll_0, and so on up to 9,
            // which returns RoundScroll_9. There is no default branch, so 10 or -1 leaves the
            // switch and reaches the throw after it.
            case 0:
                return RoundScroll_0;
            case 1:
                return RoundScroll_1;
            case 2:
                return RoundScroll_2;
            case 3:
                return RoundScroll_3;
            case 4:
                return RoundScroll_4;
            case 5:
                return RoundScroll_5;
            case 6:
                return RoundScroll_6;
            case 7:
                return RoundScroll_7;
            case 8:
                return RoundScroll_8;
            case 9:
                return RoundScroll_9;
        }

        throw new Exception("Prefabholder does not know the round scroll " + roundScrollId);
    }

    //Round Scroll end

    //Vignette Faction
    public Sprite GetFieldColorImage(FieldColor color) {
        // Same nine terrain colours as GetTile, returned as sprites. Unlike GetPriestColor and
        // GetMeepleColor there is no Colorless case, so FieldColor.Colorless reaches the default
        // and throws here.
        switch (color) {
            case FieldColor.Desert:
                return FieldColor_Desert;
            case FieldColor.Fields:
                return FieldColor_Fields;
            case FieldColor.Forest:
                return FieldColor_Forest;
            case FieldColor.Ice:
                return FieldColor_Ice;
            case FieldColor.Lake:
                return FieldColor_Lake;
            case FieldColor.Mountain:
                return FieldColor_Mountain;
            case FieldColor.Swamp:
                return FieldColor_Swamp;
            case FieldColor.Volcano:
                return FieldColor_Volcano;
            case FieldColor.Wasteland:
                return FieldColor_Wasteland;
            default:
                throw new Exception("Prefabholder does not know the color " + color);
        }
    }

    /// <summary>
    /// Same colour set and failure rule as GetFieldColorImage, but returns the button variant of
    /// the sprite.
    /// </summary>
    public Sprite GetFieldColorButtonImage(FieldColor color) {
        // Mirrors GetFieldColorImage case for case, so a new colour has to be added to both
        // getters to keep the plain and button sprites available together.
        switch (color) {
            case FieldColor.Desert:
                return FieldColorButton_Desert;
            case FieldColor.Fields:
                return FieldColorButton_Fields;
            case FieldColor.Forest:
                return FieldColorButton_Forest;
            case FieldColor.Ice:
                return FieldColorButton_Ice;
            case FieldColor.Lake:
                return FieldColorButton_Lake;
            case FieldColor.Mountain:
                return FieldColorButton_Mountain;
            case FieldColor.Swamp:
                return FieldColorButton_Swamp;
            case FieldColor.Volcano:
                return FieldColorButton_Volcano;
            case FieldColor.Wasteland:
                return FieldColorButton_Wasteland;
            default:
                throw new Exception("Prefabholder does not know the color " + color);
        }
    }
    //Vignette Faction end

    //RaceNamePrefabs
    public GameObject GetRaceNamePrefab(FactionType faction) {
        // Per-faction name prefab. FactionType.None throws.
        switch (faction) {
            // Example: GetRaceNamePrefab(FactionType.IceMaidens) returns RaceName_IceMaidens. A
            // value outside these twenty labels throws with the race name message.
            case FactionType.Acolytes:
                return RaceName_Acolytes;
            case FactionType.Alchemists:
                return RaceName_Alchemists;
            case FactionType.Auren:
                return RaceName_Auren;
            case FactionType.ChaosMagicians:
                return RaceName_ChaosMagicians;
            case FactionType.Cultists:
                return RaceName_Cultists;
            case FactionType.Darklings:
                return RaceName_Darklings;
            case FactionType.Dragonlords:
                return RaceName_Dragonlords;
            case FactionType.Dwarves:
                return RaceName_Dwarves;
            case FactionType.Engineers:
                return RaceName_Engineers;
            case FactionType.Fakirs:
                return RaceName_Fakirs;
            case FactionType.Giants:
                return RaceName_Giants;
            case FactionType.Halflings:
                return RaceName_Halflings;
            case FactionType.IceMaidens:
                return RaceName_IceMaidens;
            case FactionType.Mermaids:
                return RaceName_Mermaids;
            case FactionType.Nomads:
                return RaceName_Nomads;
            case FactionType.Riverwalkers:
                return RaceName_Riverwalkers;
            case FactionType.Shapeshifters:
                return RaceName_Shapeshifters;
            case FactionType.Swarmlings:
                return RaceName_Swarmlings;
            case FactionType.Witches:
                return RaceName_Witches;
            case FactionType.Yetis:
                return RaceName_Yetis;
            default:
                throw new Exception("Prefabholder does not know the race name " + faction);
        }
    }
    //RaceNamePrefabs end

    //UpgradeTerraformPrefab
    public GameObject GetUpgradeTerraformPrefab(FactionType faction) {
        // Per-faction terraform upgrade prefab. FactionType.None and unknown values throw.
        switch (faction) {
            // Each case returns the TerraformUpgrade_ field named after the faction, so this
            // switch and the field list must be extended together.
            case FactionType.Acolytes:
                return TerraformUpgrade_Acolytes;
            case FactionType.Alchemists:
                return TerraformUpgrade_Alchemists;
            case FactionType.Auren:
                return TerraformUpgrade_Auren;
            case FactionType.ChaosMagicians:
                return TerraformUpgrade_ChaosMagicians;
            case FactionType.Cultists:
                return TerraformUpgrade_Cultists;
            case FactionType.Darklings:
                return TerraformUpgrade_Darklings;
            case FactionType.Dragonlords:
                return TerraformUpgrade_Dragonlords;
            case FactionType.Dwarves:
                return TerraformUpgrade_Dwarves;
            case FactionType.Engineers:
                return TerraformUpgrade_Engineers;
            case FactionType.Fakirs:
                return TerraformUpgrade_Fakirs;
            case FactionType.Giants:
                return TerraformUpgrade_Giants;
            case FactionType.Halflings:
                return TerraformUpgrade_Halflings;
            case FactionType.IceMaidens:
                return TerraformUpgrade_IceMaidens;
            case FactionType.Mermaids:
                return TerraformUpgrade_Mermaids;
            case FactionType.Nomads:
                return TerraformUpgrade_Nomads;
            case FactionType.Riverwalkers:
                return TerraformUpgrade_Riverwalkers;
            case FactionType.Shapeshifters:
                return TerraformUpgrade_Shapeshifters;
            case FactionType.Swarmlings:
                return TerraformUpgrade_Swarmlings;
            case FactionType.Witches:
                return TerraformUpgrade_Witches;
            case FactionType.Yetis:
                return TerraformUpgrade_Yetis;
            default:
                throw new Exception("Prefabholder does not know the upgrade terraform prefab " + faction);
        }
    }
    //UpgradeTerraformPrefab end

    //UpgradeShipPrefab
    public GameObject GetUpgradeShipPrefab(FactionType faction) {
        // Has no default branch. Unlisted values leave the switch and reach the throw below, which
        // behaves the same as a default.
        switch (faction) {
            // Covers the same twenty factions as GetUpgradeTerraformPrefab and returns the
            // ShipUpgrade_ field of the same faction name.
            case FactionType.Acolytes:
                return ShipUpgrade_Acolytes;
            case FactionType.Alchemists:
                return ShipUpgrade_Alchemists;
            case FactionType.Auren:
                return ShipUpgrade_Auren;
            case FactionType.ChaosMagicians:
                return ShipUpgrade_ChaosMagicians;
            case FactionType.Cultists:
                return ShipUpgrade_Cultists;
            case FactionType.Darklings:
                return ShipUpgrade_Darklings;
            case FactionType.Dragonlords:
                return ShipUpgrade_Dragonlords;
            case FactionType.Dwarves:
                return ShipUpgrade_Dwarves;
            case FactionType.Engineers:
                return ShipUpgrade_Engineers;
            case FactionType.Fakirs:
                return ShipUpgrade_Fakirs;
            case FactionType.Giants:
                return ShipUpgrade_Giants;
            case FactionType.Halflings:
                return ShipUpgrade_Halflings;
            case FactionType.IceMaidens:
                return ShipUpgrade_IceMaidens;
            case FactionType.Mermaids:
                return ShipUpgrade_Mermaids;
            case FactionType.Nomads:
                return ShipUpgrade_Nomads;
            case FactionType.Riverwalkers:
                return ShipUpgrade_Riverwalkers;
            case FactionType.Shapeshifters:
                return ShipUpgrade_Shapeshifters;
            case FactionType.Swarmlings:
                return ShipUpgrade_Swarmlings;
            case FactionType.Witches:
                return ShipUpgrade_Witches;
            case FactionType.Yetis:
                return ShipUpgrade_Yetis;
        }

        throw new Exception("Prefabholder does not know the ship upgrade " + faction);
    }
    //UpgradeShipPrefab end

    //FeatPrefab
    public GameObject GetFeatPrefab(FactionType faction) {
        // Per-faction feat prefab for all twenty factions. This is separate from GetFeatSprite,
        // which covers only some factions.
        switch (faction) {
            // Example: GetFeatPrefab(FactionType.Darklings) returns Feat_Darklings, whereas
            // GetFeatSprite(FactionType.Darklings) throws because that getter has no Darklings
            // case.
            case FactionType.Acolytes:
                return Feat_Acolytes;
            case FactionType.Alchemists:
                return Feat_Alchemists;
            case FactionType.Auren:
                return Feat_Auren;
            case FactionType.ChaosMagicians:
                return Feat_ChaosMagicians;
            case FactionType.Cultists:
                return Feat_Cultists;
            case FactionType.Darklings:
                return Feat_Darklings;
            case FactionType.Dragonlords:
                return Feat_Dragonlords;
            case FactionType.Dwarves:
                return Feat_Dwarves;
            case FactionType.Engineers:
                return Feat_Engineers;
            case FactionType.Fakirs:
                return Feat_Fakirs;
            case FactionType.Giants:
                return Feat_Giants;
            case FactionType.Halflings:
                return Feat_Halflings;
            case FactionType.IceMaidens:
                return Feat_IceMaidens;
            case FactionType.Mermaids:
                return Feat_Mermaids;
            case FactionType.Nomads:
                return Feat_Nomads;
            case FactionType.Riverwalkers:
                return Feat_Riverwalkers;
            case FactionType.Shapeshifters:
                return Feat_Shapeshifters;
            case FactionType.Swarmlings:
                return Feat_Swarmlings;
            case FactionType.Witches:
                return Feat_Witches;
            case FactionType.Yetis:
                return Feat_Yetis;
            default:
                throw new Exception("Prefabholder does not know the feat " + faction);
        }
    }
    //FeatPrefab end

    //PriestMeeple
    public Sprite GetPriestColor(FieldColor color) {
        // Accepts Colorless as well as the nine terrain colours, so a colourless priest sprite is
        // available.
        switch (color) {
            // Ten cases, Colorless plus the nine terrain colours. Example:
            // GetPriestColor(FieldColor.Colorless) returns Priest_Colorless, while GetTile with
            // the same argument throws.
            case FieldColor.Colorless:
                return Priest_Colorless;
            case FieldColor.Desert:
                return Priest_Desert;
            case FieldColor.Fields:
                return Priest_Fields;
            case FieldColor.Forest:
                return Priest_Forest;
            case FieldColor.Ice:
                return Priest_Ice;
            case FieldColor.Lake:
                return Priest_Lake;
            case FieldColor.Mountain:
                return Priest_Mountain;
            case FieldColor.Swamp:
                return Priest_Swamp;
            case FieldColor.Volcano:
                return Priest_Volcano;
            case FieldColor.Wasteland:
                return Priest_Wasteland;
            default:
                throw new Exception("Prefabholder does not know the priest " + color);
        }
    }

    /// <summary>
    /// Same colour coverage as GetPriestColor, including Colorless.
    /// </summary>
    public Sprite GetMeepleColor(FieldColor color) {
        // Example: GetMeepleColor(FieldColor.Swamp) returns Meeple_Swamp. An unlisted value throws
        // with the meeple message, which sets it apart from a failed priest lookup.
        switch (color) {
            case FieldColor.Colorless:
                return Meeple_Colorless;
            case FieldColor.Desert:
                return Meeple_Desert;
            case FieldColor.Fields:
                return Meeple_Fields;
            case FieldColor.Forest:
                return Meeple_Forest;
            case FieldColor.Ice:
                return Meeple_Ice;
            case FieldColor.Lake:
                return Meeple_Lake;
            case FieldColor.Mountain:
                return Meeple_Mountain;
            case FieldColor.Swamp:
                return Meeple_Swamp;
            case FieldColor.Volcano:
                return Meeple_Volcano;
            case FieldColor.Wasteland:
                return Meeple_Wasteland;
            default:
                throw new Exception("Prefabholder does not know the meeple " + color);
        }
    }

    //PriestMeeple end

    //SanctuaryPrefab
    public GameObject GetSanctuaryPrefab(FactionType faction) {
        // Faction-specific sanctuary. This is distinct from the terrain-shared sanctuary that
        // GetBuilding returns.
        switch (faction) {
            // Example: GetSanctuaryPrefab(FactionType.Giants) returns Sanctuary_Giants, while
            // GetBuilding(FactionType.Giants, BuildingType.Sanctuary) returns the shared
            // Sanctuary_Wasteland.
            case FactionType.Acolytes:
                return Sanctuary_Acolytes;
            case FactionType.Alchemists:
                return Sanctuary_Alchemists;
            case FactionType.Auren:
                return Sanctuary_Auren;
            case FactionType.ChaosMagicians:
                return Sanctuary_ChaosMagicians;
            case FactionType.Cultists:
                return Sanctuary_Cultists;
            case FactionType.Darklings:
                return Sanctuary_Darklings;
            case FactionType.Dragonlords:
                return Sanctuary_Dragonlords;
            case FactionType.Dwarves:
                return Sanctuary_Dwarves;
            case FactionType.Engineers:
                return Sanctuary_Engineers;
            case FactionType.Fakirs:
                return Sanctuary_Fakirs;
            case FactionType.Giants:
                return Sanctuary_Giants;
            case FactionType.Halflings:
                return Sanctuary_Halflings;
            case FactionType.IceMaidens:
                return Sanctuary_IceMaidens;
            case FactionType.Mermaids:
                return Sanctuary_Mermaids;
            case FactionType.Nomads:
                return Sanctuary_Nomads;
            case FactionType.Riverwalkers:
                return Sanctuary_Riverwalkers;
            case FactionType.Shapeshifters:
                return Sanctuary_Shapeshifters;
            case FactionType.Swarmlings:
                return Sanctuary_Swarmlings;
            case FactionType.Witches:
                return Sanctuary_Witches;
            case FactionType.Yetis:
                return Sanctuary_Yetis;
            default:
                // This exception text says feat, as do those of the temple, castle, trade house
                // and HouseA getters below, so the message alone does not show which of these five
                // lookups failed.
                throw new Exception("Prefabholder does not know the feat " + faction);
        }
    }
    //SanctuaryPrefabs end

    //TemplePrefab
    public GameObject GetTemplePrefab(FactionType faction) {
        // Faction-specific temple, distinct from the terrain-shared temple returned by
        // GetBuilding.
        switch (faction) {
            // Example: GetTemplePrefab(FactionType.Cultists) returns Temple_Cultists, while
            // GetBuilding for the same faction and BuildingType.Temple gives the shared
            // Temple_Field.
            case FactionType.Acolytes:
                return Temple_Acolytes;
            case FactionType.Alchemists:
                return Temple_Alchemists;
            case FactionType.Auren:
                return Temple_Auren;
            case FactionType.ChaosMagicians:
                return Temple_ChaosMagicians;
            case FactionType.Cultists:
                return Temple_Cultists;
            case FactionType.Darklings:
                return Temple_Darklings;
            case FactionType.Dragonlords:
                return Temple_Dragonlords;
            case FactionType.Dwarves:
                return Temple_Dwarves;
            case FactionType.Engineers:
                return Temple_Engineers;
            case FactionType.Fakirs:
                return Temple_Fakirs;
            case FactionType.Giants:
                return Temple_Giants;
            case FactionType.Halflings:
                return Temple_Halflings;
            case FactionType.IceMaidens:
                return Temple_IceMaidens;
            case FactionType.Mermaids:
                return Temple_Mermaids;
            case FactionType.Nomads:
                return Temple_Nomads;
            case FactionType.Riverwalkers:
                return Temple_Riverwalkers;
            case FactionType.Shapeshifters:
                return Temple_Shapeshifters;
            case FactionType.Swarmlings:
                return Temple_Swarmlings;
            case FactionType.Witches:
                return Temple_Witches;
            case FactionType.Yetis:
                return Temple_Yetis;
            default:
                throw new Exception("Prefabholder does not know the feat " + faction);
        }
    }
    //TemplePrefabs end

    //CastlePrefab
    public GameObject GetCastlePrefab(FactionType faction) {
        // Faction-specific castle, distinct from the terrain-shared castle returned by
        // GetBuilding.
        switch (faction) {
            // Example: GetCastlePrefab(FactionType.Mermaids) returns Castle_Mermaids, while
            // GetBuilding for Mermaids and BuildingType.Castle gives the shared Castle_Lake.
            case FactionType.Acolytes:
                return Castle_Acolytes;
            case FactionType.Alchemists:
                return Castle_Alchemists;
            case FactionType.Auren:
                return Castle_Auren;
            case FactionType.ChaosMagicians:
                return Castle_ChaosMagicians;
            case FactionType.Cultists:
                return Castle_Cultists;
            case FactionType.Darklings:
                return Castle_Darklings;
            case FactionType.Dragonlords:
                return Castle_Dragonlords;
            case FactionType.Dwarves:
                return Castle_Dwarves;
            case FactionType.Engineers:
                return Castle_Engineers;
            case FactionType.Fakirs:
                return Castle_Fakirs;
            case FactionType.Giants:
                return Castle_Giants;
            case FactionType.Halflings:
                return Castle_Halflings;
            case FactionType.IceMaidens:
                return Castle_IceMaidens;
            case FactionType.Mermaids:
                return Castle_Mermaids;
            case FactionType.Nomads:
                return Castle_Nomads;
            case FactionType.Riverwalkers:
                return Castle_Riverwalkers;
            case FactionType.Shapeshifters:
                return Castle_Shapeshifters;
            case FactionType.Swarmlings:
                return Castle_Swarmlings;
            case FactionType.Witches:
                return Castle_Witches;
            case FactionType.Yetis:
                return Castle_Yetis;
            default:
                throw new Exception("Prefabholder does not know the feat " + faction);
        }
    }
    //CastlePrefabs end

    //TradehousePrefab
    public GameObject GetTradehousePrefab(FactionType faction) {
        // Faction-specific trade house, distinct from the terrain-shared one returned by
        // GetBuilding.
        switch (faction) {
            // Example: GetTradehousePrefab(FactionType.Dragonlords) returns
            // Tradehouse_Dragonlords, while GetBuilding for the same faction gives
            // Tradehouse_Volcano.
            case FactionType.Acolytes:
                return Tradehouse_Acolytes;
            case FactionType.Alchemists:
                return Tradehouse_Alchemists;
            case FactionType.Auren:
                return Tradehouse_Auren;
            case FactionType.ChaosMagicians:
                return Tradehouse_ChaosMagicians;
            case FactionType.Cultists:
                return Tradehouse_Cultists;
            case FactionType.Darklings:
                return Tradehouse_Darklings;
            case FactionType.Dragonlords:
                return Tradehouse_Dragonlords;
            case FactionType.Dwarves:
                return Tradehouse_Dwarves;
            case FactionType.Engineers:
                return Tradehouse_Engineers;
            case FactionType.Fakirs:
                return Tradehouse_Fakirs;
            case FactionType.Giants:
                return Tradehouse_Giants;
            case FactionType.Halflings:
                return Tradehouse_Halflings;
            case FactionType.IceMaidens:
                return Tradehouse_IceMaidens;
            case FactionType.Mermaids:
                return Tradehouse_Mermaids;
            case FactionType.Nomads:
                return Tradehouse_Nomads;
            case FactionType.Riverwalkers:
                return Tradehouse_Riverwalkers;
            case FactionType.Shapeshifters:
                return Tradehouse_Shapeshifters;
            case FactionType.Swarmlings:
                return Tradehouse_Swarmlings;
            case FactionType.Witches:
                return Tradehouse_Witches;
            case FactionType.Yetis:
                return Tradehouse_Yetis;
            default:
                throw new Exception("Prefabholder does not know the feat " + faction);
        }
    }
    //TradehousePrefabs end

    //HousePrefab
    public GameObject GetHouseAPrefab(FactionType faction) {
        // Returns the faction's HouseA prefab. No other house variant is looked up here.
        switch (faction) {
            // No BuildingType argument: each faction maps straight to its HouseA_ field.
            // GetBuilding's House case instead returns a terrain house such as House_Ice.
            case FactionType.Acolytes:
                return HouseA_Acolytes;
            case FactionType.Alchemists:
                return HouseA_Alchemists;
            case FactionType.Auren:
                return HouseA_Auren;
            case FactionType.ChaosMagicians:
                return HouseA_ChaosMagicians;
            case FactionType.Cultists:
                return HouseA_Cultists;
            case FactionType.Darklings:
                return HouseA_Darklings;
            case FactionType.Dragonlords:
                return HouseA_Dragonlords;
            case FactionType.Dwarves:
                return HouseA_Dwarves;
            case FactionType.Engineers:
                return HouseA_Engineers;
            case FactionType.Fakirs:
                return HouseA_Fakirs;
            case FactionType.Giants:
                return HouseA_Giants;
            case FactionType.Halflings:
                return HouseA_Halflings;
            case FactionType.IceMaidens:
                return HouseA_IceMaidens;
            case FactionType.Mermaids:
                return HouseA_Mermaids;
            case FactionType.Nomads:
                return HouseA_Nomads;
            case FactionType.Riverwalkers:
                return HouseA_Riverwalkers;
            case FactionType.Shapeshifters:
                return HouseA_Shapeshifters;
            case FactionType.Swarmlings:
                return HouseA_Swarmlings;
            case FactionType.Witches:
                return HouseA_Witches;
            case FactionType.Yetis:
                return HouseA_Yetis;
            default:
                throw new Exception("Prefabholder does not know the feat " + faction);
        }
    }
    //HousePrefabs end

    //FeatSprites
    public GameObject GetFeatSprite(FactionType faction) {
        // Only nine factions have a feat sprite. Every other faction, including valid playable
        // ones, throws here, so callers must limit requests to factions that have one.
        switch (faction) {
            // Returns a GameObject, not a Sprite, although the name says sprite. The nine accepted
            // factions are Auren, ChaosMagicians, Engineers, Giants, Mermaids, Nomads,
            // Shapeshifters, Swarmlings and Witches, and their fields are named FeatAuren and so
            // on, with no underscore, unlike the Feat_ fields GetFeatPrefab reads.
            case FactionType.Auren:
                return FeatAuren;
            case FactionType.ChaosMagicians:
                return FeatChaosMagicians;
            case FactionType.Engineers:
                return FeatEngineers;
            case FactionType.Giants:
                return FeatGiants;
            case FactionType.Mermaids:
                return FeatMermaids;
            case FactionType.Nomads:
                return FeatNomads;
            case FactionType.Shapeshifters:
                return FeatShapeshifters;
            case FactionType.Swarmlings:
                return FeatSwarmlings;
            case FactionType.Witches:
                return FeatWitches;
            default:
                throw new Exception("Prefabholder does not know the feat sprite " + faction);
        }
    }
    //FeatSprites end

    //RessourceVignette
    public GameObject GetRessourceVignette(RessourceType ressourceKey) {
        // Maps resource types to their vignette prefabs. Several resource types can share one
        // vignette.
        switch (ressourceKey) {
            // Coin, Worker and Priest each map one to one to a vignette of the same name.
            case RessourceType.Coin:
                return RessourceVignette_Coin;
            case RessourceType.Worker:
                return RessourceVignette_Worker;
            case RessourceType.Priest:
                return RessourceVignette_Priest;
            // ManaPool1 and ManaPool2 both show the mana vignette, so the two cannot be told apart by
            // their icon.
            case RessourceType.ManaPool1:
            case RessourceType.ManaPool2:
                return RessourceVignette_Mana;
            case RessourceType.ManaPool3:
                // ManaPool3 is the only pool with a vignette of its own. Example:
                // GetRessourceVignette(RessourceType.ManaPool2) returns RessourceVignette_Mana,
                // and ManaPool3 returns RessourceVignette_ManaBurn.
                return RessourceVignette_ManaBurn;

            // The four cult values, air, earth, water and fire, each have a separate vignette.
            case RessourceType.CultAir:
                return RessourceVignette_CultAir;
            case RessourceType.CultEarth:
                return RessourceVignette_CultEarth;
            case RessourceType.CultWater:
                return RessourceVignette_CultWater;
            case RessourceType.CultFire:
                return RessourceVignette_CultFire;
            // Bridge, Key and Shovel each map to one vignette. Any RessourceType outside the
            // thirteen labels in this switch reaches the default and throws.
            case RessourceType.Bridge:
                return RessourceVignette_Bridge;
            case RessourceType.Key:
                return RessourceVignette_Key;
            case RessourceType.Shovel:
                return RessourceVignette_Shovel;
            default:
                throw new Exception("Prefabholder does not know the ressource vignette sprite " + ressourceKey);
        }
    }

    /// <summary>
    /// Score has no RessourceType case, so it is reached through this separate getter.
    /// </summary>
    public GameObject GetScoreVignette() {
        // Has no argument and no switch, so this getter never throws; an unassigned field simply
        // comes back as null.
        return RessourceVignette_Score;
    }
    //RessourceVignette end

    //RoundBonus
    public GameObject GetRoundBonus(int type) {
        // Valid ids are 0 to 8. Any other id throws.
        switch (type) {
            // Id n returns Roundbonus_n. Example: 8 returns Roundbonus_8, while 9 throws even
            // though GetRoundScroll accepts 9.
            case 0:
                return Roundbonus_0;
            case 1:
                return Roundbonus_1;
            case 2:
                return Roundbonus_2;
            case 3:
                return Roundbonus_3;
            case 4:
                return Roundbonus_4;
            case 5:
                return Roundbonus_5;
            case 6:
                return Roundbonus_6;
            case 7:
                return Roundbonus_7;
            case 8:
                return Roundbonus_8;
            default:
                throw new Exception("Prefabholder does not know the round bonus " + type);
        }
    }
    //RoundBonus end

    //MiniRoundBonus
    public GameObject GetMiniRoundBonus(int type) {
        // Same id range, 0 to 8, as GetRoundBonus, and the same error text, so the message alone
        // does not tell which lookup failed.
        switch (type) {
            // Id n returns MiniRoundbonus_n. The field prefix spells bonus with a lowercase b here
            // and in GetRoundBonus, unlike the method names.
            case 0:
                return MiniRoundbonus_0;
            case 1:
                return MiniRoundbonus_1;
            case 2:
                return MiniRoundbonus_2;
            case 3:
                return MiniRoundbonus_3;
            case 4:
                return MiniRoundbonus_4;
            case 5:
                return MiniRoundbonus_5;
            case 6:
                return MiniRoundbonus_6;
            case 7:
                return MiniRoundbonus_7;
            case 8:
                return MiniRoundbonus_8;
            default:
                throw new Exception("Prefabholder does not know the round bonus " + type);
        }
    }
    //MiniRoundbonus end

    //Miracle
    public GameObject GetMiracle(int type) {
        // Valid ids are 0 to 11.
        switch (type) {
            // Twelve ids, the widest integer range in the class. Example: 11 returns Miracle_11,
            // and 12 throws with the miracle message.
            case 0:
                return Miracle_0;
            case 1:
                return Miracle_1;
            case 2:
                return Miracle_2;
            case 3:
                return Miracle_3;
            case 4:
                return Miracle_4;
            case 5:
                return Miracle_5;
            case 6:
                return Miracle_6;
            case 7:
                return Miracle_7;
            case 8:
                return Miracle_8;
            case 9:
                return Miracle_9;
            case 10:
                return Miracle_10;
            case 11:
                return Miracle_11;
            default:
                throw new Exception("Prefabholder does not know the miracle " + type);
        }
    }
    //Miracle end

    //City
    public GameObject GetCity(int type) {
        // Valid ids are 0 to 7.
        switch (type) {
            // Eight ids. Example: GetCity(3) returns City_3, and GetCity(8) throws.
            case 0:
                return City_0;
            case 1:
                return City_1;
            case 2:
                return City_2;
            case 3:
                return City_3;
            case 4:
                return City_4;
            case 5:
                return City_5;
            case 6:
                return City_6;
            case 7:
                return City_7;
            default:
                throw new Exception("Prefabholder does not know the city " + type);
        }
    }
    //City end

    //Exchange
    public GameObject GetExchange(int type) {
        // Valid ids are 0 to 7.
        switch (type) {
            // Same 0 to 7 range as GetCity, but a separate Exchange_ field set and its own error
            // text, so the two lookups can be told apart in a failure message.
            case 0:
                return Exchange_0;
            case 1:
                return Exchange_1;
            case 2:
                return Exchange_2;
            case 3:
                return Exchange_3;
            case 4:
                return Exchange_4;
            case 5:
                return Exchange_5;
            case 6:
                return Exchange_6;
            case 7:
                return Exchange_7;
            default:
                throw new Exception("Prefabholder does not know the exchange " + type);
        }
    }
    //Exchange end

    //PowerActions
    public GameObject GetPowerAction(int type) {
        // Valid ids are 0 to 5. These fields are also listed among the action prefabs.
        switch (type) {
            // Six ids. Example: GetPowerAction(0) returns PowerAction_0, and 6 throws with the
            // power action message.
            case 0:
                return PowerAction_0;
            case 1:
                return PowerAction_1;
            case 2:
                return PowerAction_2;
            case 3:
                return PowerAction_3;
            case 4:
                return PowerAction_4;
            case 5:
                return PowerAction_5;
            default:
                throw new Exception("Prefabholder does not know the power action " + type);
        }
    }
    //PowerActions end

    //Effects
    public GameObject GetEffect(FieldColor color) {
        // Terrain effect prefab. Colorless throws.
        switch (color) {
            // Nine terrain cases with the same coverage as GetTile. FieldColor.Fields maps to
            // Effect_Field, the same singular spelling the tile and building fields use.
            case FieldColor.Desert:
                return Effect_Desert;
            case FieldColor.Fields:
                return Effect_Field;
            case FieldColor.Forest:
                return Effect_Forest;
            case FieldColor.Ice:
                return Effect_Ice;
            case FieldColor.Lake:
                return Effect_Lake;
            case FieldColor.Mountain:
                return Effect_Mountain;
            case FieldColor.Swamp:
                return Effect_Swamp;
            case FieldColor.Volcano:
                return Effect_Volcano;
            case FieldColor.Wasteland:
                return Effect_Wasteland;
            default:
                throw new Exception("Prefabholder does not know the color " + color);
        }
    }
    //Effects end

    //Colors
    public Color GetFactionColor(FactionType faction) {
        // Display colour per faction, built from 0 to 255 channel values divided by 255f into
        // Unity's 0 to 1 range. For example 225/255f is about 0.882. The f suffix forces float
        // division. Without it, integer division would give 0 for every channel below 255.
        switch (faction) {
            // Both factions in a pair share one colour, and the pairs match the terrain pairs in
            // GetBuilding.
            case FactionType.Riverwalkers:
            case FactionType.Shapeshifters:
                // Unity's three-argument Color constructor sets alpha to 1, so every colour here
                // is opaque. 225, 214 and 196 give about 0.882, 0.839 and 0.769.
                return new Color(225/255f, 214/255f, 196/255f);
            case FactionType.Fakirs:
            case FactionType.Nomads:
                // 253, 220 and 83 give about 0.992, 0.863 and 0.325.
                return new Color(253/255f, 220/255f, 83/255f);
            case FactionType.Halflings:
            case FactionType.Cultists:
                // 185, 154 and 119 give about 0.725, 0.604 and 0.467.
                return new Color(185/255f, 154/255f, 119/255f);
            case FactionType.Auren:
            case FactionType.Witches:
                // 102, 205 and 72 give 0.400, about 0.804 and about 0.282.
                return new Color(102/255f, 205/255f, 72/255f);
            case FactionType.IceMaidens:
            case FactionType.Yetis:
                // 226, 225 and 224 give about 0.886, 0.882 and 0.878, a nearly even light grey.
                return new Color(226/255f, 225/255f, 224/255f);
            case FactionType.Mermaids:
            case FactionType.Swarmlings:
                // 103, 171 and 243 give about 0.404, 0.671 and 0.953.
                return new Color(103/255f, 171/255f, 243/255f);
            case FactionType.Engineers:
            case FactionType.Dwarves:
                // 158 on all three channels gives about 0.620, an even mid grey.
                return new Color(158/255f, 158/255f, 158/255f);
            case FactionType.Alchemists:
            case FactionType.Darklings:
                // 68/255f is about 0.267 per channel, an even dark grey.
                return new Color(68/255f, 68/255f, 68/255f);
            // This pair matches the Acolytes and Dragonlords volcano pair in GetBuilding, listed
            // in the other order.
            case FactionType.Dragonlords:
            case FactionType.Acolytes:
                // 249, 137 and 35 give about 0.976, 0.537 and 0.137.
                return new Color(249/255f, 137/255f, 35/255f);
            case FactionType.ChaosMagicians:
            case FactionType.Giants:
                // 205, 139 and 140 give about 0.804, 0.545 and 0.549.
                return new Color(205/255f, 139/255f, 140/255f);
        }

        // Reached for FactionType.None and any faction not listed. There is no colour fallback.
        throw new Exception("Couldn't find color for faction " + faction);
    }
    //Colors end

    //Prefabs

    public GameObject Map_FancyBit;
    /// <summary>
    /// Land tile prefabs returned by GetTile. MapTileVolcano is also the fallback in GetRiverTile.
    /// </summary>
    public GameObject MapTileDesert;
    public GameObject MapTileField;
    public GameObject MapTileForest;
    public GameObject MapTileIce;
    public GameObject MapTileLake;
    public GameObject MapTileMountains;
    public GameObject MapTileSwamp;
    public GameObject MapTileVolcano;
    public GameObject MapTileWasteland;
    /// <summary>
    /// River prefabs chosen by GetRiverTile. Each name lists the flag indices that must be true.
    /// </summary>
    public GameObject River_0;
    /// <summary>
    /// Field suffixes list flag indices in ascending order, so flags 3 and 1 together map to
    /// River_1_3. Within this class only GetRiverTile reads these fields.
    /// </summary>
    public GameObject River_0_1;
    public GameObject River_0_1_2;
    public GameObject River_0_1_3;
    public GameObject River_0_1_3_5;
    public GameObject River_0_1_4;
    public GameObject River_0_1_4_5;
    public GameObject River_0_2;
    public GameObject River_0_2_4;
    public GameObject River_0_2_3_4;
    public GameObject River_0_2_5;
    public GameObject River_0_3;
    public GameObject River_0_3_4;
    public GameObject River_0_4;
    public GameObject River_1;
    public GameObject River_1_2;
    public GameObject River_1_2_3_5;
    public GameObject River_1_2_4;
    public GameObject River_1_3_4;
    public GameObject River_1_3_5;
    public GameObject River_1_3;
    public GameObject River_1_3_4_5;
    public GameObject River_1_4;
    public GameObject River_1_4_5;
    public GameObject River_1_5;
    public GameObject River_2;
    public GameObject River_2_3;
    public GameObject River_2_3_4;
    public GameObject River_2_3_4_5;
    public GameObject River_2_3_5;
    public GameObject River_2_4;
    public GameObject River_2_5;
    public GameObject River_3;
    public GameObject River_3_5;
    public GameObject River_4;
    public GameObject River_5;

    //Scoring
    public GameObject GeneralIncome;
    /// <summary>
    /// Like GeneralIncome above, Syphon, BonusCoin and Cult are not returned by any getter in this
    /// class, so they are reached only as public fields.
    /// </summary>
    public GameObject Syphon;
    public GameObject BonusCoin;
    public GameObject Cult;
    //Scoring end

    //Actions
    public GameObject TerraformAction;
    /// <summary>
    /// Together with TerraformAction above, the action prefabs up to PassAction have no getter,
    /// apart from PowerAction_0 to PowerAction_5, which GetPowerAction returns by id.
    /// </summary>
    public GameObject UpgradeShovelAction;
    public GameObject UpgradeShipAction;
    public GameObject HouseAction;
    public GameObject TradehouseAction;
    public GameObject TempleAction;
    public GameObject SanctuaryAction;
    public GameObject CastleAction;
    public GameObject PlacePriest;
    /// <summary>
    /// PowerAction_0 to PowerAction_5 are the six fields GetPowerAction indexes. A seventh power
    /// action would also need a case 6 there.
    /// </summary>
    public GameObject PowerAction_0;
    public GameObject PowerAction_1;
    public GameObject PowerAction_2;
    public GameObject PowerAction_3;
    public GameObject PowerAction_4;
    public GameObject PowerAction_5;
    public GameObject PassAction;
    //Actions end

    //Player Prefab
    //Buildings
    //Tile
    public GameObject BridgeRight;
    /// <summary>
    /// BridgeRight, BridgeLeft and BridgeUp have no getter. They are separate from
    /// RessourceVignette_Bridge, which GetRessourceVignette returns for RessourceType.Bridge.
    /// </summary>
    public GameObject BridgeLeft;
    public GameObject BridgeUp;

    /// <summary>
    /// Terrain-shared building sets returned by GetBuilding, five building kinds per terrain.
    /// </summary>
    public GameObject Castle_Colorless;
    /// <summary>
    /// Colourless set, returned by GetBuilding only for Riverwalkers and Shapeshifters.
    /// </summary>
    public GameObject House_Colorless;
    public GameObject Sanctuary_Colorless;
    public GameObject Temple_Colorless;
    public GameObject Tradehouse_Colorless;

    /// <summary>
    /// Desert set, returned by GetBuilding for Nomads and Fakirs.
    /// </summary>
    public GameObject Castle_Desert;
    public GameObject House_Desert;
    public GameObject Sanctuary_Desert;
    public GameObject Temple_Desert;
    public GameObject Tradehouse_Desert;

    /// <summary>
    /// Field set, returned by GetBuilding for Halflings and Cultists.
    /// </summary>
    public GameObject Castle_Field;
    public GameObject House_Field;
    public GameObject Sanctuary_Field;
    public GameObject Temple_Field;
    public GameObject Tradehouse_Field;

    /// <summary>
    /// Forest set, returned by GetBuilding for Auren and Witches.
    /// </summary>
    public GameObject Castle_Forest;
    public GameObject House_Forest;
    public GameObject Sanctuary_Forest;
    public GameObject Temple_Forest;
    public GameObject Tradehouse_Forest;

    /// <summary>
    /// Ice set, returned by GetBuilding for IceMaidens and Yetis.
    /// </summary>
    public GameObject Castle_Ice;
    public GameObject House_Ice;
    public GameObject Sanctuary_Ice;
    public GameObject Temple_Ice;
    public GameObject Tradehouse_Ice;

    /// <summary>
    /// Lake set, returned by GetBuilding for Mermaids and Swarmlings.
    /// </summary>
    public GameObject Castle_Lake;
    public GameObject House_Lake;
    public GameObject Sanctuary_Lake;
    public GameObject Temple_Lake;
    public GameObject Tradehouse_Lake;

    /// <summary>
    /// Mountain set, returned by GetBuilding for Engineers and Dwarves.
    /// </summary>
    public GameObject Castle_Mountain;
    public GameObject House_Mountain;
    public GameObject Sanctuary_Mountain;
    public GameObject Temple_Mountain;
    public GameObject Tradehouse_Mountain;

    /// <summary>
    /// Swamp set, returned by GetBuilding for Alchemists and Darklings.
    /// </summary>
    public GameObject Castle_Swamp;
    public GameObject House_Swamp;
    public GameObject Sanctuary_Swamp;
    public GameObject Temple_Swamp;
    public GameObject Tradehouse_Swamp;

    /// <summary>
    /// Volcano set, returned by GetBuilding for Acolytes and Dragonlords.
    /// </summary>
    public GameObject Castle_Volcano;
    public GameObject House_Volcano;
    public GameObject Sanctuary_Volcano;
    public GameObject Temple_Volcano;
    public GameObject Tradehouse_Volcano;

    /// <summary>
    /// Wasteland set, returned by GetBuilding for ChaosMagicians and Giants.
    /// </summary>
    public GameObject Castle_Wasteland;
    public GameObject House_Wasteland;
    public GameObject Sanctuary_Wasteland;
    public GameObject Temple_Wasteland;
    public GameObject Tradehouse_Wasteland;

    //Images Factions
    //Vignette Factions
    public Sprite FactionImage_Acolytes;
    /// <summary>
    /// Faction sprites read by GetFactionImage, declared in the same alphabetical order as its
    /// cases, starting with FactionImage_Acolytes above.
    /// </summary>
    public Sprite FactionImage_Alchemists;
    public Sprite FactionImage_Auren;
    public Sprite FactionImage_ChaosMagicians;
    public Sprite FactionImage_Cultists;
    public Sprite FactionImage_Darklings;
    public Sprite FactionImage_Dragonlords;
    public Sprite FactionImage_Dwarves;
    public Sprite FactionImage_Engineers;
    public Sprite FactionImage_Fakirs;
    public Sprite FactionImage_Giants;
    public Sprite FactionImage_Halflings;
    public Sprite FactionImage_IceMaidens;
    public Sprite FactionImage_Mermaids;
    public Sprite FactionImage_Nomads;
    public Sprite FactionImage_Riverwalkers;
    public Sprite FactionImage_Shapeshifters;
    public Sprite FactionImage_Swarmlings;
    public Sprite FactionImage_Witches;
    public Sprite FactionImage_Yetis;
    /// <summary>
    /// Returned for FactionType.None, the only None-specific field in the class.
    /// </summary>
    public Sprite FactionImage_None;

    //Animationsprefabs
    public GameObject AnimationObject_Acolytes;
    /// <summary>
    /// Animation prefabs read by GetFactionAnimationPrefab, one per faction and no None entry.
    /// </summary>
    public GameObject AnimationObject_Alchemists;
    public GameObject AnimationObject_Auren;
    public GameObject AnimationObject_ChaosMagicians;
    public GameObject AnimationObject_Cultists;
    public GameObject AnimationObject_Darklings;
    public GameObject AnimationObject_Dragonlords;
    public GameObject AnimationObject_Dwarves;
    public GameObject AnimationObject_Engineers;
    public GameObject AnimationObject_Fakirs;
    public GameObject AnimationObject_Giants;
    public GameObject AnimationObject_Halflings;
    public GameObject AnimationObject_IceMaidens;
    public GameObject AnimationObject_Mermaids;
    public GameObject AnimationObject_Nomads;
    public GameObject AnimationObject_Riverwalkers;
    public GameObject AnimationObject_Shapeshifters;
    public GameObject AnimationObject_Swarmlings;
    public GameObject AnimationObject_Witches;
    public GameObject AnimationObject_Yetis;

    /// <summary>
    /// Ten scrolls, indexed 0 to 9 by GetRoundScroll.
    /// </summary>
    public GameObject RoundScroll_0;
    public GameObject RoundScroll_1;
    public GameObject RoundScroll_2;
    public GameObject RoundScroll_3;
    public GameObject RoundScroll_4;
    public GameObject RoundScroll_5;
    public GameObject RoundScroll_6;
    public GameObject RoundScroll_7;
    public GameObject RoundScroll_8;
    public GameObject RoundScroll_9;

    //Colors
    public Sprite FieldColor_Desert;
    /// <summary>
    /// Plain terrain sprites returned by GetFieldColorImage, following FieldColor_Desert above.
    /// There is no Colorless entry, which matches that getter.
    /// </summary>
    public Sprite FieldColor_Fields;
    public Sprite FieldColor_Forest;
    public Sprite FieldColor_Ice;
    public Sprite FieldColor_Lake;
    public Sprite FieldColor_Mountain;
    public Sprite FieldColor_Swamp;
    public Sprite FieldColor_Volcano;
    public Sprite FieldColor_Wasteland;

    /// <summary>
    /// Button variants read by GetFieldColorButtonImage, the same nine colours in the same order as
    /// the plain sprites above.
    /// </summary>
    public Sprite FieldColorButton_Desert;
    public Sprite FieldColorButton_Fields;
    public Sprite FieldColorButton_Forest;
    public Sprite FieldColorButton_Ice;
    public Sprite FieldColorButton_Lake;
    public Sprite FieldColorButton_Mountain;
    public Sprite FieldColorButton_Swamp;
    public Sprite FieldColorButton_Volcano;
    public Sprite FieldColorButton_Wasteland;

    //Feats
    public GameObject FeatAuren;
    /// <summary>
    /// Together with FeatAuren above, these are the nine feat objects GetFeatSprite can return.
    /// </summary>
    public GameObject FeatChaosMagicians;
    public GameObject FeatEngineers;
    public GameObject FeatGiants;
    public GameObject FeatMermaids;
    public GameObject FeatNomads;
    public GameObject FeatShapeshifters;
    public GameObject FeatSwarmlings;
    public GameObject FeatWitches;

    //Feats
    //RessourcesVignettes
    public GameObject RessourceVignette_Coin;
    /// <summary>
    /// Worker and Priest vignettes, read through GetRessourceVignette like RessourceVignette_Coin
    /// above.
    /// </summary>
    public GameObject RessourceVignette_Worker;
    public GameObject RessourceVignette_Priest;
    /// <summary>
    /// Shared by the ManaPool1 and ManaPool2 resource types.
    /// </summary>
    public GameObject RessourceVignette_Mana;
    /// <summary>
    /// Returned for RessourceType.ManaPool3 only.
    /// </summary>
    public GameObject RessourceVignette_ManaBurn;
    /// <summary>
    /// One vignette per cult value, air, earth, water and fire, each matched by a single case.
    /// </summary>
    public GameObject RessourceVignette_CultAir;
    public GameObject RessourceVignette_CultEarth;
    public GameObject RessourceVignette_CultWater;
    public GameObject RessourceVignette_CultFire;
    /// <summary>
    /// Returned only by GetScoreVignette.
    /// </summary>
    public GameObject RessourceVignette_Score;
    /// <summary>
    /// Bridge, Key and Shovel vignettes, each matched by one RessourceType case in
    /// GetRessourceVignette.
    /// </summary>
    public GameObject RessourceVignette_Bridge;
    public GameObject RessourceVignette_Key;
    public GameObject RessourceVignette_Shovel;

    //RessourcesVignettes

    //RaceNames
    public GameObject RaceName_Acolytes;
    /// <summary>
    /// Race name prefabs read by GetRaceNamePrefab, one per faction, following RaceName_Acolytes
    /// above.
    /// </summary>
    public GameObject RaceName_Alchemists;
    public GameObject RaceName_Auren;
    public GameObject RaceName_ChaosMagicians;
    public GameObject RaceName_Cultists;
    public GameObject RaceName_Darklings;
    public GameObject RaceName_Dragonlords;
    public GameObject RaceName_Dwarves;
    public GameObject RaceName_Engineers;
    public GameObject RaceName_Fakirs;
    public GameObject RaceName_Giants;
    public GameObject RaceName_Halflings;
    public GameObject RaceName_IceMaidens;
    public GameObject RaceName_Mermaids;
    public GameObject RaceName_Nomads;
    public GameObject RaceName_Riverwalkers;
    public GameObject RaceName_Shapeshifters;
    public GameObject RaceName_Swarmlings;
    public GameObject RaceName_Witches;
    public GameObject RaceName_Yetis;
    //RaceNames

    //UpgradeTerraform
    public GameObject TerraformUpgrade_Acolytes;
    /// <summary>
    /// Terraform upgrade prefabs read by GetUpgradeTerraformPrefab, one per faction.
    /// </summary>
    public GameObject TerraformUpgrade_Alchemists;
    public GameObject TerraformUpgrade_Auren;
    public GameObject TerraformUpgrade_ChaosMagicians;
    public GameObject TerraformUpgrade_Cultists;
    public GameObject TerraformUpgrade_Darklings;
    public GameObject TerraformUpgrade_Dragonlords;
    public GameObject TerraformUpgrade_Dwarves;
    public GameObject TerraformUpgrade_Engineers;
    public GameObject TerraformUpgrade_Fakirs;
    public GameObject TerraformUpgrade_Giants;
    public GameObject TerraformUpgrade_Halflings;
    public GameObject TerraformUpgrade_IceMaidens;
    public GameObject TerraformUpgrade_Mermaids;
    public GameObject TerraformUpgrade_Nomads;
    public GameObject TerraformUpgrade_Riverwalkers;
    public GameObject TerraformUpgrade_Shapeshifters;
    public GameObject TerraformUpgrade_Swarmlings;
    public GameObject TerraformUpgrade_Witches;
    public GameObject TerraformUpgrade_Yetis;
    //UpgradeTerraform end

    //UpgradeShip
    public GameObject ShipUpgrade_Acolytes;
    /// <summary>
    /// Ship upgrade prefabs read by GetUpgradeShipPrefab, one per faction.
    /// </summary>
    public GameObject ShipUpgrade_Alchemists;
    public GameObject ShipUpgrade_Auren;
    public GameObject ShipUpgrade_ChaosMagicians;
    public GameObject ShipUpgrade_Cultists;
    public GameObject ShipUpgrade_Darklings;
    public GameObject ShipUpgrade_Dragonlords;
    public GameObject ShipUpgrade_Dwarves;
    public GameObject ShipUpgrade_Engineers;
    public GameObject ShipUpgrade_Fakirs;
    public GameObject ShipUpgrade_Giants;
    public GameObject ShipUpgrade_Halflings;
    public GameObject ShipUpgrade_IceMaidens;
    public GameObject ShipUpgrade_Mermaids;
    public GameObject ShipUpgrade_Nomads;
    public GameObject ShipUpgrade_Riverwalkers;
    public GameObject ShipUpgrade_Shapeshifters;
    public GameObject ShipUpgrade_Swarmlings;
    public GameObject ShipUpgrade_Witches;
    public GameObject ShipUpgrade_Yetis;
    //UpgradeShip end
    //Feat
    public GameObject Feat_Acolytes;
    /// <summary>
    /// Feat prefabs for all twenty factions, read by GetFeatPrefab; separate from the nine Feat
    /// fields without an underscore.
    /// </summary>
    public GameObject Feat_Alchemists;
    public GameObject Feat_Auren;
    public GameObject Feat_ChaosMagicians;
    public GameObject Feat_Cultists;
    public GameObject Feat_Darklings;
    public GameObject Feat_Dragonlords;
    public GameObject Feat_Dwarves;
    public GameObject Feat_Engineers;
    public GameObject Feat_Fakirs;
    public GameObject Feat_Giants;
    public GameObject Feat_Halflings;
    public GameObject Feat_IceMaidens;
    public GameObject Feat_Mermaids;
    public GameObject Feat_Nomads;
    public GameObject Feat_Riverwalkers;
    public GameObject Feat_Shapeshifters;
    public GameObject Feat_Swarmlings;
    public GameObject Feat_Witches;
    public GameObject Feat_Yetis;
    //Feat end

    //Meeple
    public Sprite Priest_Colorless;
    /// <summary>
    /// Together with Priest_Colorless above, these are the ten priest sprites GetPriestColor
    /// returns.
    /// </summary>
    public Sprite Priest_Desert;
    public Sprite Priest_Fields;
    public Sprite Priest_Forest;
    public Sprite Priest_Ice;
    public Sprite Priest_Lake;
    public Sprite Priest_Mountain;
    public Sprite Priest_Swamp;
    public Sprite Priest_Volcano;
    public Sprite Priest_Wasteland;

    /// <summary>
    /// Meeple sprites read by GetMeepleColor, Colorless first like the priest list.
    /// </summary>
    public Sprite Meeple_Colorless;
    public Sprite Meeple_Desert;
    public Sprite Meeple_Fields;
    public Sprite Meeple_Forest;
    public Sprite Meeple_Ice;
    public Sprite Meeple_Lake;
    public Sprite Meeple_Mountain;
    public Sprite Meeple_Swamp;
    public Sprite Meeple_Volcano;
    public Sprite Meeple_Wasteland;
    //Meeple end

    //Player Prefab end

    //Sanctuary
    public GameObject Sanctuary_Acolytes;
    /// <summary>
    /// Faction-specific sanctuaries read by GetSanctuaryPrefab, separate from the terrain-shared
    /// Sanctuary_ fields read by GetBuilding.
    /// </summary>
    public GameObject Sanctuary_Alchemists;
    public GameObject Sanctuary_Auren;
    public GameObject Sanctuary_ChaosMagicians;
    public GameObject Sanctuary_Cultists;
    public GameObject Sanctuary_Darklings;
    public GameObject Sanctuary_Dragonlords;
    public GameObject Sanctuary_Dwarves;
    public GameObject Sanctuary_Engineers;
    public GameObject Sanctuary_Fakirs;
    public GameObject Sanctuary_Giants;
    public GameObject Sanctuary_Halflings;
    public GameObject Sanctuary_IceMaidens;
    public GameObject Sanctuary_Mermaids;
    public GameObject Sanctuary_Nomads;
    public GameObject Sanctuary_Riverwalkers;
    public GameObject Sanctuary_Shapeshifters;
    public GameObject Sanctuary_Swarmlings;
    public GameObject Sanctuary_Witches;
    public GameObject Sanctuary_Yetis;
    //Sanctuary end

    //Exchange
    public GameObject Exchange_0;
    /// <summary>
    /// Exchange prefabs, indexed 0 to 7 by GetExchange.
    /// </summary>
    public GameObject Exchange_1;
    public GameObject Exchange_2;
    public GameObject Exchange_3;
    public GameObject Exchange_4;
    public GameObject Exchange_5;
    public GameObject Exchange_6;
    public GameObject Exchange_7;
    //Exchange end

    //City
    public GameObject City_0;
    /// <summary>
    /// City prefabs, indexed 0 to 7 by GetCity.
    /// </summary>
    public GameObject City_1;
    public GameObject City_2;
    public GameObject City_3;
    public GameObject City_4;
    public GameObject City_5;
    public GameObject City_6;
    public GameObject City_7;
    //City end

    //Temple
    public GameObject Temple_Acolytes;
    /// <summary>
    /// Faction-specific temples read by GetTemplePrefab, separate from the terrain-shared Temple_
    /// fields.
    /// </summary>
    public GameObject Temple_Alchemists;
    public GameObject Temple_Auren;
    public GameObject Temple_ChaosMagicians;
    public GameObject Temple_Cultists;
    public GameObject Temple_Darklings;
    public GameObject Temple_Dragonlords;
    public GameObject Temple_Dwarves;
    public GameObject Temple_Engineers;
    public GameObject Temple_Fakirs;
    public GameObject Temple_Giants;
    public GameObject Temple_Halflings;
    public GameObject Temple_IceMaidens;
    public GameObject Temple_Mermaids;
    public GameObject Temple_Nomads;
    public GameObject Temple_Riverwalkers;
    public GameObject Temple_Shapeshifters;
    public GameObject Temple_Swarmlings;
    public GameObject Temple_Witches;
    public GameObject Temple_Yetis;
    //Temple end

    //Castle
    public GameObject Castle_Acolytes;
    /// <summary>
    /// Faction-specific castles read by GetCastlePrefab, separate from the terrain-shared Castle_
    /// fields.
    /// </summary>
    public GameObject Castle_Alchemists;
    public GameObject Castle_Auren;
    public GameObject Castle_ChaosMagicians;
    public GameObject Castle_Cultists;
    public GameObject Castle_Darklings;
    public GameObject Castle_Dragonlords;
    public GameObject Castle_Dwarves;
    public GameObject Castle_Engineers;
    public GameObject Castle_Fakirs;
    public GameObject Castle_Giants;
    public GameObject Castle_Halflings;
    public GameObject Castle_IceMaidens;
    public GameObject Castle_Mermaids;
    public GameObject Castle_Nomads;
    public GameObject Castle_Riverwalkers;
    public GameObject Castle_Shapeshifters;
    public GameObject Castle_Swarmlings;
    public GameObject Castle_Witches;
    public GameObject Castle_Yetis;
    //Castle end

    //Tradehouse
    public GameObject Tradehouse_Acolytes;
    /// <summary>
    /// Faction-specific trade houses read by GetTradehousePrefab, separate from the terrain-shared
    /// Tradehouse_ fields.
    /// </summary>
    public GameObject Tradehouse_Alchemists;
    public GameObject Tradehouse_Auren;
    public GameObject Tradehouse_ChaosMagicians;
    public GameObject Tradehouse_Cultists;
    public GameObject Tradehouse_Darklings;
    public GameObject Tradehouse_Dragonlords;
    public GameObject Tradehouse_Dwarves;
    public GameObject Tradehouse_Engineers;
    public GameObject Tradehouse_Fakirs;
    public GameObject Tradehouse_Giants;
    public GameObject Tradehouse_Halflings;
    public GameObject Tradehouse_IceMaidens;
    public GameObject Tradehouse_Mermaids;
    public GameObject Tradehouse_Nomads;
    public GameObject Tradehouse_Riverwalkers;
    public GameObject Tradehouse_Shapeshifters;
    public GameObject Tradehouse_Swarmlings;
    public GameObject Tradehouse_Witches;
    public GameObject Tradehouse_Yetis;
    //Tradehouse end

    //HouseA
    public GameObject HouseA_Acolytes;
    /// <summary>
    /// HouseA prefabs read by GetHouseAPrefab, one per faction.
    /// </summary>
    public GameObject HouseA_Alchemists;
    public GameObject HouseA_Auren;
    public GameObject HouseA_ChaosMagicians;
    public GameObject HouseA_Cultists;
    public GameObject HouseA_Darklings;
    public GameObject HouseA_Dragonlords;
    public GameObject HouseA_Dwarves;
    public GameObject HouseA_Engineers;
    public GameObject HouseA_Fakirs;
    public GameObject HouseA_Giants;
    public GameObject HouseA_Halflings;
    public GameObject HouseA_IceMaidens;
    public GameObject HouseA_Mermaids;
    public GameObject HouseA_Nomads;
    public GameObject HouseA_Riverwalkers;
    public GameObject HouseA_Shapeshifters;
    public GameObject HouseA_Swarmlings;
    public GameObject HouseA_Witches;
    public GameObject HouseA_Yetis;
    //HouseA end

    public GameObject Roundbonus_0;
    /// <summary>
    /// Round bonus prefabs, indexed 0 to 8 by GetRoundBonus.
    /// </summary>
    public GameObject Roundbonus_1;
    public GameObject Roundbonus_2;
    public GameObject Roundbonus_3;
    public GameObject Roundbonus_4;
    public GameObject Roundbonus_5;
    public GameObject Roundbonus_6;
    public GameObject Roundbonus_7;
    public GameObject Roundbonus_8;

    /// <summary>
    /// Small round bonus prefabs, indexed 0 to 8 by GetMiniRoundBonus.
    /// </summary>
    public GameObject MiniRoundbonus_0;
    public GameObject MiniRoundbonus_1;
    public GameObject MiniRoundbonus_2;
    public GameObject MiniRoundbonus_3;
    public GameObject MiniRoundbonus_4;
    public GameObject MiniRoundbonus_5;
    public GameObject MiniRoundbonus_6;
    public GameObject MiniRoundbonus_7;
    public GameObject MiniRoundbonus_8;

    //Miracle
    public GameObject Miracle_0;
    /// <summary>
    /// Miracle prefabs, indexed 0 to 11 by GetMiracle.
    /// </summary>
    public GameObject Miracle_1;
    public GameObject Miracle_2;
    public GameObject Miracle_3;
    public GameObject Miracle_4;
    public GameObject Miracle_5;
    public GameObject Miracle_6;
    public GameObject Miracle_7;
    public GameObject Miracle_8;
    public GameObject Miracle_9;
    public GameObject Miracle_10;
    public GameObject Miracle_11;
    //Miracle end

    //Effects
    public GameObject Effect_Desert;
    /// <summary>
    /// Terrain effect prefabs read by GetEffect: nine entries and no Colorless one.
    /// </summary>
    public GameObject Effect_Field;
    public GameObject Effect_Forest;
    public GameObject Effect_Ice;
    public GameObject Effect_Lake;
    public GameObject Effect_Mountain;
    public GameObject Effect_Swamp;
    public GameObject Effect_Volcano;
    public GameObject Effect_Wasteland;

    //Background
    public Sprite Background_Local;
    /// <summary>
    /// Like Background_Local above, this sprite has no getter and is reached only as a public
    /// field.
    /// </summary>
    public Sprite Background_Remote;

    //Prefabs end

}
