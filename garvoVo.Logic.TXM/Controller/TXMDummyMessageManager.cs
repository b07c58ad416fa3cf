/*
 * Implements every ITXMMessageManager call as an empty virtual method, so game code can call its
 * manager at any point without checking whether output is wanted. The methods share no state and
 * depend on no call order. Each returns before reading its arguments, so null lists or
 * dictionaries, Guid.Empty ids and out-of-range indices pass through without effect. The one
 * member that holds a value is Verbose, and no method here reads it.
 */
using System;
using System.Collections.Generic;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Map;

namespace garvoVo.Logic.TXM.Controller
{
    /// <summary>
    /// A message manager that shows nothing and asks no one: every method does nothing. It keeps no
    /// state, so one instance can be shared while games are replayed. The methods are virtual so
    /// that a manager which answers some of them can derive from it.
    /// </summary>
    public class TXMDummyMessageManager : ITXMMessageManager
    {
        /// <summary>
        /// Plain auto-property. ToggleVerboseMode below leaves it unchanged, so assigning it
        /// directly is the only way its value changes in this class.
        /// </summary>
        public bool Verbose { get; set; }

        /// <summary>
        /// Interaction methods return void and do nothing here, so no choice is produced and
        /// nothing waits for one. A derived manager that overrides one must supply the choice
        /// itself.
        /// </summary>
        public virtual void InteractionChooseVulcanColor(Guid playerId) { }
        public virtual void InteractionPlaceHouseFreely(Guid playerId) { }
        public virtual void InteractionExchangeScroll(Guid playerId) { }
        /// <summary>
        /// The list is neither read nor kept, so it may be null or empty and it is not copied.
        /// </summary>
        public virtual void DisplayCoinBonusScrolls(List<int> coinbonusscrolls) { }
        public virtual void DisplayPlaceBuilding(Guid playerId, int fieldId, BuildingType buildingType) { }
        public virtual void DisplayVulcanColorChosen(FieldColor chosenColor) { }
        /// <summary>
        /// In RequestComplete* methods the chosen value comes before the player's id, the reverse
        /// of most other methods. An override must keep this parameter order to match.
        /// </summary>
        public virtual void RequestCompleteChooseColor(FieldColor fieldColor, Guid playerId) { }
        public virtual void RequestCompleteChooseInteger(int id, Guid playerId) { }
        public virtual void InteractionChoseMiracle(Guid playerId) { }
        public virtual void DisplayClaimedMiracle(Guid playerId, int miracleId) { }
        /// <summary>
        /// The earned amounts arrive as a dictionary keyed by resource type. Nothing reads it here,
        /// so duplicate or missing keys cannot matter.
        /// </summary>
        public virtual void DisplayRessourceEarned(Guid playerId,Dictionary<RessourceType, int> earnedRessources, IncomeSource source) { }
        public virtual void DisplayChangeCityCost(Guid playerId, int newCost) { }
        public virtual void DisplayAddPlayerAction(Guid playerId, TXMActionBase newAction) { }
        public virtual void DisplayAddIncomeAction(Guid playerId, TXMActionBase newAction) { }
        public virtual void DisplayAddActionTypeTrigger(Guid playerId, ActionType actionType, TXMActionBase newAction) { }
        public virtual void DisplayAddSpecialAbility(Guid playerId, SpecialAbility newAbility) { }
        public virtual void DisplayScrollReturned(Guid playerId, int scrollIndex) { }
        public virtual void DisplayScrollTaken(Guid playerId, int scrollIndex) { }
        /// <summary>
        /// The noanimation and delay flags are accepted only to match the interface. They change
        /// nothing in this class.
        /// </summary>
        public virtual void InteractionPlayerTurn(Guid playerId, bool noanimation, bool delay) { }
        public virtual void DisplayBoatUpgraded(Guid playerId, int newBoatLevel) { }
        public virtual void DisplayPayedRessources(Guid playerId, Dictionary<RessourceType, int> paymentDict) { }
        public virtual void DisplayShovelUpgraded(Guid playerId, int newShovelCost) { }
        public virtual void InteractionChoseBuildingToUpgrade(Guid playerId, BuildingType fromBuilding, BuildingType toBuilding) { }
        /// <summary>
        /// Both localisation arguments are ignored. A null locaString is harmless here because the
        /// body never touches it.
        /// </summary>
        public virtual void InteractionOptional(Guid playerId, string locaString, int locaValue) { }
        public virtual void InteractionPlacePriestForCult(Guid playerId) { }
        public virtual void InteractionSpendPriestForCult(Guid playerId) { }
        public virtual void DisplayPriestPlaced(Guid playerId, RessourceType cult, int cultIndex) { }
        public virtual void InteractionPlaceBridge(Guid playerId) { }
        public virtual void DisplayBridgePlaced(Guid playerId, int fromFieldId, int toFieldId) { }
        public virtual void DisplayEarnStartPlayerToken(Guid playerId) { }
        public virtual void InteractionChooseTerraformField(Guid playerId, bool endOfRound) { }
        public virtual void DisplayTerraformField(int fieldId, FieldColor newColor) { }
        public virtual void InteractionChooseTerraformColor(Guid playerId, int fieldid, int freeshovels, bool endOfRound) { }
        public virtual void RequestCompleteChooseBoolean(bool boolean, Guid playerId) { }
        public virtual void RequestCompleteChooseRessource(RessourceType chosenRessource, Guid playerId) { }
        /// <summary>
        /// The two integers are told apart only by position: chosenInteger1 first, chosenInteger2
        /// second.
        /// </summary>
        public virtual void RequestCompleteChooseInteger2(int chosenInteger1, int chosenInteger2, Guid playerId) { }
        public virtual void RequestTerraform(Guid playerId) { }
        public virtual void RequestPass(Guid playerId) { }
        public virtual void DisplayEarnScorePerRessource(Guid playerId, RessourceType ressourceType, int earnedscore) { }
        /// <summary>
        /// The list of actions to remove is not iterated. Passing an empty list and passing a null
        /// list both do the same nothing.
        /// </summary>
        public virtual void DisplayRemoveActionTypeTrigger(Guid playerId, ActionType actionType, List<TXMActionBase> actionstoremove) { }
        public virtual void DisplayEarnRessourcePerRessource(Guid playerId, int multiplicator, RessourceType fromRessource, Dictionary<RessourceType, int> ressourceDict) { }
        /// <summary>
        /// Draw and victory both receive the score order as a list of player ids. Neither one reads
        /// it.
        /// </summary>
        public virtual void DisplayDraw(List<Guid> scoreorder) { }
        public virtual void DisplayVictory(List<Guid> scoreorder) { }
        public virtual void RequestUpgradeBuilding(Guid playerId, BuildingType buildingType) { }
        public virtual void DisplayEarnScore(Guid playerId, int amount, IncomeSource source) { }
        public virtual void DisplayScoreForRessource(Guid playerId, RessourceType ressourceType, int requiredAmout, int scoreperamount, int gainedscore) { }
        public virtual void DisplayNewTeleportRange(Guid playerId, int teleportRange) { }
        public virtual void DisplayNewTeleportCost(Guid playerId, Dictionary<RessourceType, int> teleportCost) { }
        public virtual void RequestPowerAction(Guid playerId, int actionIndex) { }
        public virtual void InteractionEarnChosenCult(Guid playerId, int amount) { }
        /// <summary>
        /// Here priority is a required argument. In the Display* counterparts further down it is
        /// optional and defaults to false.
        /// </summary>
        public virtual void RequestSpecialAction(Guid playerId, int actionIndex, bool priority) { }
        public virtual void RequestUpgradeShovel(Guid playerId) { }
        public virtual void RequestUpgradeShip(Guid playerId) { }
        public virtual void RequestPlacePriest(Guid playerId) { }
        public virtual void RequestSpendPriest(Guid playerId) { }
        public virtual void RequestEndTurn(Guid playerId) { }
        public virtual void DisplayPlacePriest(Guid playerId) { }
        public virtual void DisplaySpendPriest(Guid playerId) { }
        /// <summary>
        /// The "= false" defaults on these overridable methods only apply when the call is made
        /// through a variable typed as this class. A call through ITXMMessageManager uses the
        /// defaults declared on the interface instead, as C# binds optional values at the call
        /// site.
        /// </summary>
        public virtual void DisplayCompleteChooseColor(FieldColor fieldColor, Guid playerId, bool priority = false) { }
        public virtual void DisplayCompleteChooseInteger(int id, Guid playerId, bool priority = false) { }
        public virtual void DisplayCompleteChooseBoolean(bool boolean, Guid playerId, bool priority = false) { }
        public virtual void DisplayCompleteChooseRessource(RessourceType chosenRessource, Guid playerId, bool priority = false) { }
        public virtual void DisplayCompleteChooseInteger2(int chosenInteger1, int chosenInteger2, Guid playerId, bool priority = false) { }
        public virtual void DisplayTerraform(Guid playerId, bool priority = false) { }
        public virtual void DisplayPass(Guid playerId, bool priority = false) { }
        public virtual void DisplayUpgradeBuilding(Guid playerId, BuildingType buildingType, bool priority = false) { }
        public virtual void DisplayPowerAction(Guid playerId, int actionIndex, bool priority = false) { }
        public virtual void DisplaySpecialAction(Guid playerId, int actionIndex, bool priority = false) { }
        public virtual void DisplayUpgradeShovel(Guid playerId, bool priority = false) { }
        public virtual void DisplayUpgradeShip(Guid playerId, bool priority = false) { }
        /// <summary>
        /// This special-ability and home-colour group follows the same pairing as the rest. The
        /// interaction takes only the player id, and the matching Display method also takes the
        /// resulting FieldColor.
        /// </summary>
        public virtual void InteractionChooseNewPlacementSpecialAbility(Guid playerId) { }
        public virtual void DisplayNewBuildSpecialAbility(Guid playerId, FieldColor newColor) { }
        public virtual void InteractionChooseNewHomeColor(Guid playerId) { }
        public virtual void DisplayHomeColorChanged(Guid playerId, FieldColor newColor) { }
        public virtual void InteractionChoseCityBonus(Guid playerId) { }
        public virtual void DisplayDoubleAction(Guid playerId) { }
        public virtual void DisplayEarnNewManaToken(Guid playerId, int amount) { }
        /// <summary>
        /// Like the other RequestComplete* methods, the chosen value comes first and the player id
        /// second.
        /// </summary>
        public virtual void RequestCompleteChooseFaction(FactionType factionType, Guid playerId) { }
        public virtual void DisplayFactionSelected(Guid playerId, FactionType factionType) { }
        public virtual void InteractionTeleport(Guid playerId) { }
        /// <summary>
        /// RequestExchangeAction takes a priority flag, but DisplayExchangeAction below has none.
        /// An override must match each signature separately.
        /// </summary>
        public virtual void RequestExchangeAction(Guid playerId, int actionIndex, bool priority) { }
        public virtual void RequestFactionAction(Guid playerId, int actionIndex) { }
        /// <summary>
        /// Does not assign Verbose. The active flag is discarded.
        /// </summary>
        public virtual void ToggleVerboseMode(bool active) { }
        /// <summary>
        /// Unlike the other DisplayComplete* methods, this one has no optional priority parameter.
        /// </summary>
        public virtual void DisplayCompleteChooseFaction(FactionType factionType, Guid playerId) { }
        public virtual void DisplayExchangeAction(Guid playerId, int actionIndex) { }
        public virtual void DisplayFactionAction(Guid playerId, int actionIndex) { }
        public virtual void DisplayCityBonusSelected(Guid playerId, int selectedCityBonus) { }
        public virtual void DisplayPayedScore(Guid playerId, int scoreCost) { }
        public virtual void InteractionChooseFaction(Guid playerId) { }
        public virtual void DisplayPlayerChoseFaction(Guid playerId, FactionType factionType) { }
        /// <summary>
        /// The parameter is named activeplayerId rather than playerId. Overrides may rename it, but
        /// callers using named arguments bind to the name of the type they call through.
        /// </summary>
        public virtual void InteractionMermaidCityConnectionAction(Guid activeplayerId) { }
        public virtual void InteractionPayChosenCult(Guid playerId) { }
        public virtual void InteractionRiverwalkerPlaceHouse(Guid playerId) { }
        public virtual void DisplayActionEnded(Guid activeplayerId) { }
        /// <summary>
        /// maxpower and the seven flags appear in the same order as the properties of
        /// RequestSetPowerPreferencesMessage and RequestSetPowerPreferencesSignal. An override that
        /// maps between them can copy them one for one.
        /// </summary>
        public virtual void RequestSetPowerPreferences(Guid playerId, int maxpower, bool acolytes, bool cultists, bool manualpower, bool blockair, bool blockfire, bool blockearth, bool blockwater) { }
        public virtual void DisplaySetPowerPreferences(Guid playerId, int maxpower, bool acolytes, bool cultists, bool manualpower, bool blockair, bool blockfire, bool blockearth, bool blockwater) { }
        /// <summary>
        /// Takes no arguments, so an override learns nothing about which round begins.
        /// </summary>
        public virtual void DisplayNewRound() { }
        /// <summary>
        /// Receives only the id of the player handed to the AI. Like every method here, it does
        /// nothing.
        /// </summary>
        public virtual void DisplayAITakeover(Guid playerId) { }
    }
}
