/*
 * Holds the full state of one game and copies it into another Game for the AI. Initialize must run
 * on a fresh target first, because ValueCopy writes into the target's existing lists, dictionaries
 * and map instead of allocating them. ValueCopy copies players, orders, map, scrolls, priest
 * slots, miracles and city bonuses, and shares the parts the rules never change. Player.ValueCopy
 * and Player's static CopyList, CopyDict and CopyActions do the per-item work. The round scroll
 * step must follow the player step, because it rewires the copied players' actions.
 */
using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.Tools;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Map;

namespace garvoVo.Logic.TXM.Model
{
    /// <summary>
    /// The whole state of one game. RoundIndex is -1 until the first round starts. The AI plays on
    /// copies made with ValueCopy; those have Copy set.
    /// </summary>
    [Serializable]
    public class Game
    {
        public Guid Id { get; set; }
        public MetaGameInfos MetaGameInfos { get; set; }
        public NetworkGameInfos NetworkGameInfos { get; set; }
        public RoundDescription RoundDescription { get; set; }
        public Dictionary<Guid, Player> Players { get; set; }
        /// <summary>
        /// The seating order given to CreateNewGame; it never changes.
        /// </summary>
        public List<Guid> PlayerGuidsSorted { get; set; }
        /// <summary>
        /// The turn order of the current round.
        /// </summary>
        public List<Guid> PlayerOrder { get; set; }
        public List<Guid> PassOrder { get; set; }
        public Guid PlayerOneID { get; set; }
        public Guid CurrentPlayer { get; set; }
        /// <summary>
        /// The player whose turn it is in the action phase, while CurrentPlayer may be a neighbour
        /// that is asked about power.
        /// </summary>
        public Guid TurnOwner { get; set; }
        public TXMMap Map { get; set; }
        public GamePhases GamePhase { get; set; }
        public int RoundIndex { get; set; } = -1;
        public List<Round> Rounds { get; set; }
        public List<RoundScroll> RoundScrolls { get; set; }
        public List<TXMActionBase> PowerActions { get; set; }
        public List<TXMActionBase> ExchangeActions { get; set; }
        public List<PriestSlot> FirePriestSlots { get; set; }
        public List<PriestSlot> WaterPriestSlots { get; set; }
        public List<PriestSlot> EarthPriestSlots { get; set; }
        public List<PriestSlot> AirPriestSlots { get; set; }
        public Dictionary<int, Miracle> AllMiracles { get; set; }
        public List<CityBonus> AllCityBoni { get; set; }
        public List<FieldColor> ReservedColors { get; set; }
        public FieldColor ColorToColorless { get; set; } = FieldColor.None;
        public FieldColor ColorToIce { get; set; } = FieldColor.None;
        public FieldColor ColorToVolcano { get; set; } = FieldColor.None;
        public AdditionalScoringType AdditionalScoringType { get; set; }
        public bool FireAndIce { get; set; }
        public bool UseMapScores { get; set; }
        public bool KeepPassOrder { get; set; }
        public FactionSelectionMode SelectionMode { get; set; }
        public bool alwaysAskForManaAcceptance { get; set; }
        public int DoubleActionCounter { get; set; }
        /// <summary>
        /// The last index handed out by GetNextObjectIndex (cities are numbered from 1).
        /// </summary>
        public int ObjectIndex { get; set; }
        /// <summary>
        /// The players who still place a first house (or pick a first scroll), in order.
        /// </summary>
        public List<Guid> SetupOrder { get; set; }
        /// <summary>
        /// Set once the turn owner has started the main action of the turn.
        /// </summary>
        public bool TurnActionTaken { get; set; }
        /// <summary>
        /// ValueCopy sets this to true on its target and never changes it on the source, so a copy
        /// taken from a copy is flagged too.
        /// </summary>
        public bool Copy { get; set; }
        public CoreClrRandom RandGenerator { get; set; }

        /// <summary>
        /// Allocates every container, so that a new Game can be the target of ValueCopy.
        /// </summary>
        public void Initialize()
        {
            MetaGameInfos = new MetaGameInfos();
            NetworkGameInfos = new NetworkGameInfos();
            RoundDescription = new RoundDescription();
            Players = new Dictionary<Guid, Player>();
            PlayerGuidsSorted = new List<Guid>();
            PlayerOrder = new List<Guid>();
            PassOrder = new List<Guid>();
            // The map gets its three dictionaries here because CopyMap reads their counts and
            // fills them without allocating them.
            Map = new TXMMap()
            {
                Fields = new Dictionary<int, MapField>(),
                FieldIdsByColor = new Dictionary<FieldColor, List<int>>(),
                StartScores = new Dictionary<FactionType, int>()
            };
            Rounds = new List<Round>();
            RoundScrolls = new List<RoundScroll>();
            PowerActions = new List<TXMActionBase>();
            ExchangeActions = new List<TXMActionBase>();
            FirePriestSlots = new List<PriestSlot>();
            WaterPriestSlots = new List<PriestSlot>();
            EarthPriestSlots = new List<PriestSlot>();
            AirPriestSlots = new List<PriestSlot>();
            AllMiracles = new Dictionary<int, Miracle>();
            AllCityBoni = new List<CityBonus>();
            ReservedColors = new List<FieldColor>();
            SetupOrder = new List<Guid>();
            // The seed 0 only gives the game a generator instance, so that ValueCopy has a target
            // for RandGenerator.CopyTo.
            RandGenerator = new CoreClrRandom(0);
        }

        /// <summary>
        /// Copies this game into target (made with Initialize or by an earlier copy), reusing its
        /// containers. Everything the rules change is copied; templates they never change are shared.
        /// The target is marked as a copy.
        /// </summary>
        public void ValueCopy(Game target)
        {
            target.Copy = true;
            target.Id = Id;
            // The target keeps its own MetaGameInfos instance, and only these six values are
            // written into it.
            target.MetaGameInfos.GameType = MetaGameInfos.GameType;
            target.MetaGameInfos.GameEnded = MetaGameInfos.GameEnded;
            target.MetaGameInfos.NextTurnDueTime = MetaGameInfos.NextTurnDueTime;
            target.MetaGameInfos.TurnTimeInMinutes = MetaGameInfos.TurnTimeInMinutes;
            target.MetaGameInfos.CustomGameTimeoutMode = MetaGameInfos.CustomGameTimeoutMode;
            target.MetaGameInfos.RankedGameTimeMode = MetaGameInfos.RankedGameTimeMode;
            RoundDescription.ValueCopy(target.RoundDescription);
            // Target Player objects are reused by key and missing ones are added. After this loop
            // the target holds every source key, plus any keys the source no longer has.
            foreach (KeyValuePair<Guid, Player> kv in Players)
            {
                Player targetPlayer;
                if (!target.Players.TryGetValue(kv.Key, out targetPlayer))
                {
                    targetPlayer = new Player();
                    target.Players[kv.Key] = targetPlayer;
                }
                kv.Value.ValueCopy(targetPlayer);
            }
            // The target now contains every source key, so a count difference can only come from
            // extra keys. For example, copying source {A, B} into target {A, C} gives {A, B, C}, a
            // count of 3 against 2, and C is removed. The keys are copied into a new list first,
            // because removing entries while enumerating Keys would throw.
            if (target.Players.Count != Players.Count)
            {
                foreach (Guid id in new List<Guid>(target.Players.Keys))
                {
                    if (!Players.ContainsKey(id))
                    {
                        target.Players.Remove(id);
                    }
                }
            }
            // Guids are values, so these order lists end up fully independent of the source.
            Player.CopyList(PlayerGuidsSorted, target.PlayerGuidsSorted);
            Player.CopyList(PlayerOrder, target.PlayerOrder);
            Player.CopyList(PassOrder, target.PassOrder);
            Player.CopyList(SetupOrder, target.SetupOrder);
            target.PlayerOneID = PlayerOneID;
            target.CurrentPlayer = CurrentPlayer;
            target.TurnOwner = TurnOwner;
            target.TurnActionTaken = TurnActionTaken;
            CopyMap(Map, target.Map);
            target.GamePhase = GamePhase;
            target.RoundIndex = RoundIndex;
            // Rounds is not copied: both games point to the same list, so a change to it shows in
            // both.
            target.Rounds = Rounds;
            // This must run after the Players loop, because it indexes target.Players by the
            // scroll owner and overwrites entries in that player's freshly copied
            // AdditionalActions.
            CopyRoundScrolls(target);
            Player.CopyActions(PowerActions, target.PowerActions);
            Player.CopyActions(ExchangeActions, target.ExchangeActions);
            // The slot lists are resized in place, and the target's PriestSlot instances are kept.
            CopySlots(FirePriestSlots, target.FirePriestSlots);
            CopySlots(WaterPriestSlots, target.WaterPriestSlots);
            CopySlots(EarthPriestSlots, target.EarthPriestSlots);
            CopySlots(AirPriestSlots, target.AirPriestSlots);
            // Miracles and city bonuses are rebuilt every time, each with its own Owners list,
            // while their Actions lists stay shared with the source.
            target.AllMiracles.Clear();
            foreach (KeyValuePair<int, Miracle> kv in AllMiracles)
            {
                target.AllMiracles[kv.Key] = new Miracle() { Id = kv.Value.Id, UsageAmount = kv.Value.UsageAmount, Owners = new List<Guid>(kv.Value.Owners), Actions = kv.Value.Actions };
            }
            target.AllCityBoni.Clear();
            foreach (CityBonus bonus in AllCityBoni)
            {
                target.AllCityBoni.Add(new CityBonus() { Id = bonus.Id, BonusLeft = bonus.BonusLeft, Owners = new List<Guid>(bonus.Owners), Actions = bonus.Actions });
            }
            Player.CopyList(ReservedColors, target.ReservedColors);
            target.ColorToColorless = ColorToColorless;
            target.ColorToIce = ColorToIce;
            target.ColorToVolcano = ColorToVolcano;
            target.AdditionalScoringType = AdditionalScoringType;
            target.FireAndIce = FireAndIce;
            target.UseMapScores = UseMapScores;
            target.KeepPassOrder = KeepPassOrder;
            target.SelectionMode = SelectionMode;
            target.alwaysAskForManaAcceptance = alwaysAskForManaAcceptance;
            target.DoubleActionCounter = DoubleActionCounter;
            target.ObjectIndex = ObjectIndex;
            // The source generator is handed to CopyTo together with the target's existing
            // generator instance.
            RandGenerator.CopyTo(target.RandGenerator);
        }

        /// <summary>
        /// Scroll actions are the same instances as the holder's scroll entries in AdditionalActions,
        /// so the copies are joined the same way.
        /// </summary>
        private void CopyRoundScrolls(Game target)
        {
            target.RoundScrolls.Clear();
            foreach (RoundScroll scroll in RoundScrolls)
            {
                // PassActions and IncomeActions are shared with the source, and only Actions gets
                // new instances for the copy.
                RoundScroll copy = new RoundScroll()
                {
                    Id = scroll.Id,
                    Type = scroll.Type,
                    CurrentOwner = scroll.CurrentOwner,
                    BonusCoins = scroll.BonusCoins,
                    BoatBonus = scroll.BoatBonus,
                    Actions = new List<TXMActionBase>(scroll.Actions.Count),
                    PassActions = scroll.PassActions,
                    IncomeActions = scroll.IncomeActions
                };
                // CopyActions keeps the order, so copy.Actions[k] is the copy of
                // scroll.Actions[k].
                Player.CopyActions(scroll.Actions, copy.Actions);
                target.RoundScrolls.Add(copy);
                // A scroll with an empty owner, or with an owner who is not a player, gets no
                // rewiring.
                if (scroll.CurrentOwner != Guid.Empty && Players.ContainsKey(scroll.CurrentOwner))
                {
                    List<TXMActionBase> ownerActions = Players[scroll.CurrentOwner].AdditionalActions;
                    List<TXMActionBase> targetOwnerActions = target.Players[scroll.CurrentOwner].AdditionalActions;
                    // Player.ValueCopy fills the owner's AdditionalActions through CopyActions, so
                    // the target list has the source's order and length and index i matches. For
                    // example, if the owner's entry 2 is scroll action 0, target entry 2 becomes
                    // copy.Actions[0], and the copied player and the copied scroll then hold the
                    // same instance.
                    for (int i = 0; i < ownerActions.Count; i++)
                    {
                        int k = scroll.Actions.IndexOf(ownerActions[i]);
                        if (k >= 0)
                        {
                            targetOwnerActions[i] = copy.Actions[k];
                        }
                    }
                }
            }
        }

        private static void CopySlots(List<PriestSlot> source, List<PriestSlot> target)
        {
            // Extra slots are trimmed from the end first, then the loop walks the source. For
            // example, source 4 with target 2 adds slots at i = 2 and i = 3, while source 3 with
            // target 5 first removes two. Only Owner and CultEarned are written.
            while (target.Count > source.Count)
            {
                target.RemoveAt(target.Count - 1);
            }
            for (int i = 0; i < source.Count; i++)
            {
                if (i == target.Count)
                {
                    target.Add(new PriestSlot());
                }
                target[i].Owner = source[i].Owner;
                target[i].CultEarned = source[i].CultEarned;
            }
        }

        /// <summary>
        /// Neighbours, bridges, coordinates and start scores never change and are shared.
        /// </summary>
        private static void CopyMap(TXMMap source, TXMMap target)
        {
            // StartScores is shared by reference rather than copied.
            target.StartScores = source.StartScores;
            target.MapType = source.MapType;
            // When the field counts differ, the target's fields are cleared so that every field is
            // rebuilt below.
            if (target.Fields.Count != source.Fields.Count)
            {
                target.Fields.Clear();
            }
            foreach (KeyValuePair<int, MapField> kv in source.Fields)
            {
                MapField field = kv.Value;
                MapField copy;
                // A target field is reused only if its NeighborIds is the same as the source
                // field's. New copies share that value, so fields built by an earlier copy of the
                // same map are reused. Any other field is replaced by a fresh MapField with its
                // own Locked dictionary.
                if (!target.Fields.TryGetValue(kv.Key, out copy) || copy.NeighborIds != field.NeighborIds)
                {
                    copy = new MapField()
                    {
                        Id = field.Id,
                        NeighborIds = field.NeighborIds,
                        BridgesIds = field.BridgesIds,
                        XCoordinate = field.XCoordinate,
                        YCoordinate = field.YCoordinate,
                        Locked = new Dictionary<int, bool>()
                    };
                    target.Fields[kv.Key] = copy;
                }
                // The changeable part of a field is written every time, whether the MapField is
                // new or reused.
                copy.Color = field.Color;
                copy.Owner = field.Owner;
                copy.Building = field.Building;
                copy.CityIndex = field.CityIndex;
                Player.CopyDict(field.Locked, copy.Locked);
            }
            // The colour index lists are reused per colour and their contents replaced, and a
            // count difference first clears them all.
            if (target.FieldIdsByColor.Count != source.FieldIdsByColor.Count)
            {
                target.FieldIdsByColor.Clear();
            }
            foreach (KeyValuePair<FieldColor, List<int>> kv in source.FieldIdsByColor)
            {
                List<int> ids;
                if (!target.FieldIdsByColor.TryGetValue(kv.Key, out ids))
                {
                    ids = new List<int>(kv.Value.Count);
                    target.FieldIdsByColor[kv.Key] = ids;
                }
                // The ids are copied into a list the target owns, so the two games never share
                // these lists.
                Player.CopyList(kv.Value, ids);
            }
        }
    }
}
