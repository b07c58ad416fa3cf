/*
 * Shared base for every action class: it holds the common fields and implements copying and
 * comparison for all of them. CopyAction switches on Type to the subclass's static Copy, which
 * fills only the subclass data, and then copies the base fields onto the result, so a subclass
 * Copy must not rely on setting base fields. SameData checks Type and runtime class, compares the
 * base fields and PaymentDict, and then calls the virtual SameOwnData, which each subclass
 * overrides after casting other to its own class. CopyDict, SameDict and SameAction are the
 * helpers the subclasses use for their dictionaries and nested actions.
 */
using System;
using System.Collections.Generic;
using garvoVo.Logic.TXM.Model.Preconditions;

namespace garvoVo.Logic.TXM.Model.Actions
{
    /// <summary>
    /// Base of every action. Type tells ActionController how to run it; Preconditions must pass
    /// and PaymentDict is paid before it runs. FollowUpActions (may be null) and the player's
    /// triggers of FollowUpTriggerType (None means Type) are queued after it.
    /// </summary>
    [Serializable]
    public class TXMActionBase
    {
        /// <summary>
        /// CopyAction dispatches on this value and SameData requires it to match, so each subclass
        /// sets it in its constructor.
        /// </summary>
        public ActionType Type { get; set; }
        /// <summary>
        /// Starts as an empty list; CopyAction gives the copy a new list holding the same
        /// precondition objects, and SameData does not compare preconditions.
        /// </summary>
        public List<PreconditionBase> Preconditions { get; set; } = new List<PreconditionBase>();
        /// <summary>
        /// Starts empty; it is compared with SameDict, so a null payment and an empty payment count
        /// as equal.
        /// </summary>
        public Dictionary<RessourceType, int> PaymentDict { get; set; } = new Dictionary<RessourceType, int>();
        public int ScoreCost { get; set; }
        /// <summary>
        /// Has no initializer and is null by default; CopyAction keeps null as null, and SameData
        /// does not compare follow-up actions.
        /// </summary>
        public List<TXMActionBase> FollowUpActions { get; set; }
        public ActionType FollowUpTriggerType { get; set; }
        public MarkerType Marker { get; set; }
        public bool Exhausted { get; set; }
        public bool RoundAction { get; set; }
        public EnumerableActions enumerableNumber { get; set; }

        /// <summary>
        /// True when both actions describe the same action, also across copies of a game: the
        /// base data, the payment and the data of the action's own class are compared.
        /// Exhausted is not compared.
        /// </summary>
        public bool SameData(TXMActionBase other)
        {
            // Checking GetType as well as Type guarantees that SameOwnData receives an object of
            // the caller's own class, so its cast cannot fail.
            if (other == null || other.Type != Type || other.GetType() != GetType())
            {
                return false;
            }
            // Scalar fields come first and SameOwnData last, so the subclass comparison runs only
            // once all base data matches.
            return Marker == other.Marker
                && enumerableNumber == other.enumerableNumber
                && ScoreCost == other.ScoreCost
                && FollowUpTriggerType == other.FollowUpTriggerType
                && RoundAction == other.RoundAction
                && SameDict(PaymentDict, other.PaymentDict)
                && SameOwnData(other);
        }

        /// <summary>
        /// Compares the data of the subclass; other is of the same class.
        /// </summary>
        protected virtual bool SameOwnData(TXMActionBase other)
        {
            // Returning true lets classes with no data of their own skip the override.
            return true;
        }

        /// <summary>
        /// A copy with new Preconditions, PaymentDict and FollowUpActions lists (null for null). The
        /// subclass data is copied by the class's own Copy, the base data (Exhausted included) here.
        /// </summary>
        public static TXMActionBase CopyAction(TXMActionBase action)
        {
            if (action == null)
            {
                return null;
            }
            TXMActionBase copy;
            // Every subclass needs a case here; a Type without one, such as that of a newly added
            // action class, reaches the default branch.
            switch (action.Type)
            {
                case ActionType.AddActionTypeTriggerAction: copy = AddActionTypeTriggerActionAction.Copy(action); break;
                case ActionType.AddCoinToUnusedScrolls: copy = AddCoinToUnusedScrollsAction.Copy(action); break;
                case ActionType.AddIncomeAction: copy = AddIncomeActionAction.Copy(action); break;
                case ActionType.AddPlacementSpecialAbility: copy = AddPlacementSpecialAbilityAction.Copy(action); break;
                case ActionType.AddPlayerAction: copy = AddPlayerActionAction.Copy(action); break;
                case ActionType.AddShipBonus: copy = AddShipBonusAction.Copy(action); break;
                case ActionType.AddSpecialAbility: copy = AddSpecialAbilityAction.Copy(action); break;
                case ActionType.ChangeActivePlayer: copy = ChangeActivePlayerAction.Copy(action); break;
                case ActionType.ChangeCityCost: copy = ChangeCityCostAction.Copy(action); break;
                case ActionType.ChangeColor: copy = ChangeColorAction.Copy(action); break;
                case ActionType.ChangeTeleportCost: copy = ChangeTeleportCostAction.Copy(action); break;
                case ActionType.ChoseCityBonus: copy = ChoseCityBonusAction.Copy(action); break;
                case ActionType.ChoseFaction: copy = ChoseFactionAction.Copy(action); break;
                case ActionType.ChoseMiracle: copy = ChoseMiracleAction.Copy(action); break;
                case ActionType.CleanupRoundAction: copy = CleanupRoundActionAction.Copy(action); break;
                case ActionType.DoubleAction: copy = DoubleActionAction.Copy(action); break;
                case ActionType.EarnChosenCult: copy = EarnChosenCultAction.Copy(action); break;
                case ActionType.EarnCoinPerPlacedPriest: copy = EarnCoinPerPlacedPriestAction.Copy(action); break;
                case ActionType.EarnManaPerShovel: copy = EarnManaPerShovelAction.Copy(action); break;
                case ActionType.EarnNeighboringMana: copy = EarnNeighboringManaAction.Copy(action); break;
                case ActionType.EarnNewManaToken: copy = EarnNewManaTokenAction.Copy(action); break;
                case ActionType.EarnRessource: copy = EarnRessourceAction.Copy(action); break;
                case ActionType.EarnRessourcePerOpponent: copy = EarnRessourcePerOpponentAction.Copy(action); break;
                case ActionType.EarnRessourcePerRessource: copy = EarnRessourcePerRessourceAction.Copy(action); break;
                case ActionType.EarnScore: copy = EarnScoreAction.Copy(action); break;
                case ActionType.EarnScorePerRessource: copy = EarnScorePerRessourceAction.Copy(action); break;
                case ActionType.EarnScorePerShipLevel: copy = EarnScorePerShipLevelAction.Copy(action); break;
                case ActionType.EarnScorePerShovel: copy = EarnScorePerShovelAction.Copy(action); break;
                case ActionType.EndTurn: copy = EndTurnAction.Copy(action); break;
                case ActionType.ExchangeRoundScroll: copy = ExchangeRoundScrollAction.Copy(action); break;
                case ActionType.IncreaseTeleportRange: copy = IncreaseTeleportRangeAction.Copy(action); break;
                case ActionType.MermaidCityConnection: copy = MermaidCityConnectionAction.Copy(action); break;
                case ActionType.MiracleTradehouseSpecial: copy = MiracleTradehouseSpecialAction.Copy(action); break;
                case ActionType.NextUpgradeBoat: copy = NextUpgradeBoatAction.Copy(action); break;
                case ActionType.Optional: copy = OptionalAction.Copy(action); break;
                case ActionType.Pass: copy = PassAction.Copy(action); break;
                case ActionType.PayChosenCult: copy = PayChosenCultAction.Copy(action); break;
                case ActionType.PlaceBridge: copy = PlaceBridgeAction.Copy(action); break;
                case ActionType.PlaceHouse: copy = PlaceHouseAction.Copy(action); break;
                case ActionType.PlaceHouseFreely: copy = PlaceHouseFreelyAction.Copy(action); break;
                case ActionType.PlacePriestForCult: copy = PlacePriestForCultAction.Copy(action); break;
                case ActionType.PlayerTurn: copy = PlayerTurnAction.Copy(action); break;
                case ActionType.RiverwalkerPlaceHouse: copy = RiverwalkerPlaceHouseAction.Copy(action); break;
                case ActionType.ScoreForRessource: copy = ScoreForRessourceAction.Copy(action); break;
                case ActionType.SetVulcanColor: copy = SetVulcanColorAction.Copy(action); break;
                case ActionType.SpendOrBurnPower: copy = SpendOrBurnPowerAction.Copy(action); break;
                case ActionType.SpendPriestForCult: copy = SpendPriestForCultAction.Copy(action); break;
                case ActionType.Syphon: copy = SyphonAction.Copy(action); break;
                case ActionType.Teleport: copy = TeleportAction.Copy(action); break;
                case ActionType.Terraform: copy = TerraformAction.Copy(action); break;
                case ActionType.TerraformToColor: copy = TerraformToColorAction.Copy(action); break;
                case ActionType.UpdateMap: copy = UpdateMapAction.Copy(action); break;
                case ActionType.UpgradeBoat: copy = UpgradeBoatAction.Copy(action); break;
                case ActionType.UpgradeBuilding: copy = UpgradeBuildingAction.Copy(action); break;
                case ActionType.UpgradeShovel: copy = UpgradeShovelAction.Copy(action); break;
                default:
                    // Throwing here stops an unknown Type from quietly yielding an action that has
                    // lost its subclass data.
                    throw new Exception("Copy of action type " + action.Type + " not implemented.");
            }
            // The new list holds the same precondition objects as the source, so the two actions
            // share preconditions but not the list; a null list becomes an empty one.
            copy.Preconditions = action.Preconditions == null ? new List<PreconditionBase>() : new List<PreconditionBase>(action.Preconditions);
            // The ?? gives the copy a non-null PaymentDict even when the source's is null.
            copy.PaymentDict = CopyDict(action.PaymentDict) ?? new Dictionary<RessourceType, int>();
            copy.ScoreCost = action.ScoreCost;
            if (action.FollowUpActions != null)
            {
                // The list is created with the source's capacity and is filled by
                // Player.CopyActions.
                copy.FollowUpActions = new List<TXMActionBase>(action.FollowUpActions.Count);
                Player.CopyActions(action.FollowUpActions, copy.FollowUpActions);
            }
            copy.FollowUpTriggerType = action.FollowUpTriggerType;
            copy.Marker = action.Marker;
            // Exhausted is copied even though SameData ignores it, so a copy keeps the source's
            // Exhausted flag.
            copy.Exhausted = action.Exhausted;
            copy.RoundAction = action.RoundAction;
            copy.enumerableNumber = action.enumerableNumber;
            return copy;
        }

        /// <summary>
        /// Builds a new dictionary with the same entries; since the values are ints, later edits to
        /// either side do not affect the other. Null gives null.
        /// </summary>
        protected static Dictionary<RessourceType, int> CopyDict(Dictionary<RessourceType, int> dict)
        {
            return dict == null ? null : new Dictionary<RessourceType, int>(dict);
        }

        /// <summary>
        /// Null and empty are treated alike: null against an empty dictionary gives true, and null
        /// against a dictionary with one entry gives false.
        /// </summary>
        protected static bool SameDict(Dictionary<RessourceType, int> a, Dictionary<RessourceType, int> b)
        {
            if (a == null || b == null)
            {
                return (a == null || a.Count == 0) && (b == null || b.Count == 0);
            }
            // With equal counts, finding every key of a in b with the same value proves that b has
            // no extra keys; for example, a {k:2} against b {k:2} gives true, and against b {k:3}
            // gives false.
            if (a.Count != b.Count)
            {
                return false;
            }
            foreach (KeyValuePair<RessourceType, int> kv in a)
            {
                int value;
                if (!b.TryGetValue(kv.Key, out value) || value != kv.Value)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Both null gives true; a null with b not null gives false, and a not null with b null
        /// gives false through the null check in SameData.
        /// </summary>
        protected static bool SameAction(TXMActionBase a, TXMActionBase b)
        {
            return a == null ? b == null : a.SameData(b);
        }
    }
}
