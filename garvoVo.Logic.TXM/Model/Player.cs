/*
 * Holds one player's resources, fields, boat and shovel levels, actions and power choices, and
 * copies them into another Player for the AI's game copies. ValueCopy writes into the target's
 * existing lists and dictionaries, copies actions through TXMActionBase.CopyAction and shares the
 * income tables. The static helpers CopyList, CopyDict and CopyActions clear the target and refill
 * it from the source. Game's copy uses them too and relies on CopyActions keeping the order.
 */
using System;
using System.Collections.Generic;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Map;

namespace garvoVo.Logic.TXM.Model
{
    /// <summary>
    /// A player of one game. Ressources is indexed by (int)RessourceType and also holds the building
    /// counts, the keys and the priest supply (PriestsLeft). The Build*Action, income tables and
    /// faction actions are filled by the faction's creator.
    /// </summary>
    [Serializable]
    public class Player
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string ImageUrl { get; set; }
        public bool IsAI { get; set; }
        public bool DroppedOut { get; set; }
        /// <summary>
        /// The array is sized to RessourceType.NUM_RESOURCE_TYPES, so every resource type has an
        /// index. ValueCopy reallocates it only if it is null or has a different length.
        /// </summary>
        public int[] Ressources { get; set; } = new int[(int)RessourceType.NUM_RESOURCE_TYPES];
        public int Score { get; set; }
        public ScoreDetail ScoreDetail { get; set; } = new ScoreDetail();
        public PlayerStats Stats { get; set; } = new PlayerStats();
        public FactionType Faction { get; set; } = FactionType.None;
        public FieldColor Homefield { get; set; } = FieldColor.None;
        public List<SpecialAbility> SpecialAbilities { get; set; } = new List<SpecialAbility>();
        public List<int> OwnedFields { get; set; } = new List<int>();
        public List<int> OpenFieldsInRange { get; set; } = new List<int>();
        public List<int> FieldsInTeleportRange { get; set; } = new List<int>();
        /// <summary>
        /// Starts at -1, which lies outside any list's index range.
        /// </summary>
        public int CurrentRoundScrollIndex { get; set; } = -1;
        public int CurrentBoat { get; set; }
        public int MinBoat { get; set; }
        public int MaxBoat { get; set; }
        public List<TXMActionBase> UpgradeBoatActions { get; set; } = new List<TXMActionBase>();
        public int ShovelWorkerCost { get; set; }
        public int MinShovelWorkerCost { get; set; }
        public int MaxShovelWorkerCost { get; set; }
        public Dictionary<RessourceType, int> TeleportCost { get; set; } = new Dictionary<RessourceType, int>();
        public int TeleportRange { get; set; }
        public List<TXMActionBase> AdditionalActions { get; set; } = new List<TXMActionBase>();
        /// <summary>
        /// The faction actions among the additional actions, where they are held and used up.
        /// </summary>
        public List<TXMActionBase> FactionActions => AdditionalActions.FindAll(a => a.Marker == MarkerType.FactionAction);
        /// <summary>
        /// ValueCopy gives the target a fresh list of copied actions for every key.
        /// </summary>
        public Dictionary<ActionType, List<TXMActionBase>> ActionTypeTriggers { get; set; } = new Dictionary<ActionType, List<TXMActionBase>>();
        /// <summary>
        /// The player's own terraform (a TerraformAction, or a TerraformToColorAction for factions that
        /// always dig to one colour).
        /// </summary>
        public TXMActionBase TerraformAction { get; set; }
        /// <summary>
        /// The player's shovel upgrade, with its costs and rewards.
        /// </summary>
        public TXMActionBase UpgradeShovelAction { get; set; }
        public TXMActionBase BuildHouseAction { get; set; }
        public TXMActionBase BuildTradeHouseAction { get; set; }
        public TXMActionBase BuildTempleAction { get; set; }
        public TXMActionBase BuildCastleAction { get; set; }
        public TXMActionBase BuildSanctuaryAction { get; set; }
        public List<EarnRessourceAction> HouseIncomeActions { get; set; } = new List<EarnRessourceAction>();
        public List<EarnRessourceAction> TradeHouseIncomeActions { get; set; } = new List<EarnRessourceAction>();
        public List<EarnRessourceAction> TempleIncomeActions { get; set; } = new List<EarnRessourceAction>();
        public List<EarnRessourceAction> CastleIncomeActions { get; set; } = new List<EarnRessourceAction>();
        public List<EarnRessourceAction> SanctuaryIncomeActions { get; set; } = new List<EarnRessourceAction>();
        public List<EarnRessourceAction> AdditionalIncomeActions { get; set; } = new List<EarnRessourceAction>();
        public bool HasPassed { get; set; }
        public List<int> ClaimedMiracles { get; set; } = new List<int>();
        public int CityPowerCost { get; set; }
        public bool TakeTurnAfterSyphon { get; set; }
        public bool ManualPower { get; set; }
        public int ScoreSacrificeForPower { get; set; }
        public bool RejectPowerFromAcolyte { get; set; }
        public bool RejectPowerFromCultist { get; set; }
        public bool RejectAir10 { get; set; }
        public bool RejectEarth10 { get; set; }
        public bool RejectFire10 { get; set; }
        public bool RejectWater10 { get; set; }

        /// <summary>
        /// Copies this player into target, reusing target's containers. Actions the rules change are
        /// copied; income tables, which they never change, are shared.
        /// </summary>
        public void ValueCopy(Player target)
        {
            target.Id = Id;
            target.Name = Name;
            target.ImageUrl = ImageUrl;
            target.IsAI = IsAI;
            target.DroppedOut = DroppedOut;
            // A missing or differently sized array is replaced; otherwise the target's array is
            // reused and overwritten.
            if (target.Ressources == null || target.Ressources.Length != Ressources.Length)
            {
                target.Ressources = new int[Ressources.Length];
            }
            Array.Copy(Ressources, target.Ressources, Ressources.Length);
            target.Score = Score;
            // Only these ScoreDetail values and CitiesBuilt are written, into the target's
            // existing ScoreDetail and Stats objects.
            target.ScoreDetail.TotalScore = ScoreDetail.TotalScore;
            target.ScoreDetail.AreaScore = ScoreDetail.AreaScore;
            target.ScoreDetail.RessourceScore = ScoreDetail.RessourceScore;
            CopyDict(ScoreDetail.CultScores, target.ScoreDetail.CultScores);
            target.Stats.CitiesBuilt = Stats.CitiesBuilt;
            target.Faction = Faction;
            target.Homefield = Homefield;
            CopyList(SpecialAbilities, target.SpecialAbilities);
            CopyList(OwnedFields, target.OwnedFields);
            CopyList(OpenFieldsInRange, target.OpenFieldsInRange);
            CopyList(FieldsInTeleportRange, target.FieldsInTeleportRange);
            target.CurrentRoundScrollIndex = CurrentRoundScrollIndex;
            target.CurrentBoat = CurrentBoat;
            target.MinBoat = MinBoat;
            target.MaxBoat = MaxBoat;
            CopyActions(UpgradeBoatActions, target.UpgradeBoatActions);
            target.ShovelWorkerCost = ShovelWorkerCost;
            target.MinShovelWorkerCost = MinShovelWorkerCost;
            target.MaxShovelWorkerCost = MaxShovelWorkerCost;
            CopyDict(TeleportCost, target.TeleportCost);
            target.TeleportRange = TeleportRange;
            // CopyActions keeps the order, and Game's round scroll copy relies on this to swap
            // scroll actions by index.
            CopyActions(AdditionalActions, target.AdditionalActions);
            // The dictionary is cleared and rebuilt with new lists, so the target shares no
            // trigger list with the source.
            target.ActionTypeTriggers.Clear();
            foreach (KeyValuePair<ActionType, List<TXMActionBase>> kv in ActionTypeTriggers)
            {
                List<TXMActionBase> triggers = new List<TXMActionBase>(kv.Value.Count);
                CopyActions(kv.Value, triggers);
                target.ActionTypeTriggers[kv.Key] = triggers;
            }
            // Each of these single actions gets a new instance from TXMActionBase.CopyAction
            // rather than reusing the target's.
            target.TerraformAction = TXMActionBase.CopyAction(TerraformAction);
            target.UpgradeShovelAction = TXMActionBase.CopyAction(UpgradeShovelAction);
            target.BuildHouseAction = TXMActionBase.CopyAction(BuildHouseAction);
            target.BuildTradeHouseAction = TXMActionBase.CopyAction(BuildTradeHouseAction);
            target.BuildTempleAction = TXMActionBase.CopyAction(BuildTempleAction);
            target.BuildCastleAction = TXMActionBase.CopyAction(BuildCastleAction);
            target.BuildSanctuaryAction = TXMActionBase.CopyAction(BuildSanctuaryAction);
            // These income tables are shared by reference, so both players point to the same
            // lists.
            target.HouseIncomeActions = HouseIncomeActions;
            target.TradeHouseIncomeActions = TradeHouseIncomeActions;
            target.TempleIncomeActions = TempleIncomeActions;
            target.CastleIncomeActions = CastleIncomeActions;
            target.SanctuaryIncomeActions = SanctuaryIncomeActions;
            // The list is the target's own, but its EarnRessourceAction entries are the same
            // instances as the source's.
            CopyList(AdditionalIncomeActions, target.AdditionalIncomeActions);
            target.HasPassed = HasPassed;
            CopyList(ClaimedMiracles, target.ClaimedMiracles);
            target.CityPowerCost = CityPowerCost;
            target.TakeTurnAfterSyphon = TakeTurnAfterSyphon;
            target.ManualPower = ManualPower;
            target.ScoreSacrificeForPower = ScoreSacrificeForPower;
            target.RejectPowerFromAcolyte = RejectPowerFromAcolyte;
            target.RejectPowerFromCultist = RejectPowerFromCultist;
            target.RejectAir10 = RejectAir10;
            target.RejectEarth10 = RejectEarth10;
            target.RejectFire10 = RejectFire10;
            target.RejectWater10 = RejectWater10;
        }

        /// <summary>
        /// This is a shallow copy, and the elements are not cloned. Source and target must be
        /// different lists, because Clear on a shared list empties the source before AddRange runs.
        /// </summary>
        internal static void CopyList<T>(List<T> source, List<T> target)
        {
            target.Clear();
            target.AddRange(source);
        }

        /// <summary>
        /// The target's entries are replaced with the source's, and the values are not cloned. As
        /// with CopyList, source and target must be different instances.
        /// </summary>
        internal static void CopyDict<K, V>(Dictionary<K, V> source, Dictionary<K, V> target)
        {
            target.Clear();
            foreach (KeyValuePair<K, V> kv in source)
            {
                target[kv.Key] = kv.Value;
            }
        }

        /// <summary>
        /// Each action gets its own copy from TXMActionBase.CopyAction, in source order, so target
        /// index i is the copy of source index i.
        /// </summary>
        internal static void CopyActions(List<TXMActionBase> source, List<TXMActionBase> target)
        {
            target.Clear();
            foreach (TXMActionBase action in source)
            {
                target.Add(TXMActionBase.CopyAction(action));
            }
        }
    }
}
