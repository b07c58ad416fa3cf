/*
 * Declares the calls between the game logic and its players, grouped by prefix. Interaction
 * members ask one player, by id, for a choice. RequestCompleteChoose members carry a chosen value
 * and a player id, one for each ReplyType other than None; the other Request members name a turn
 * action, and Display members report results. Many actions come as Request and Display pairs, such
 * as RequestPass and DisplayPass, where the Display form adds a priority flag that defaults to
 * false. DisplayNewRound, DisplayCoinBonusScrolls and ToggleVerboseMode take no player id.
 */
using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.BaseController;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Map;

namespace garvoVo.Logic.TXM.Model
{
	/// <summary>
	/// Every member returns void, so no call hands back a result, and an answer has to arrive
	/// through a separate call.
	/// </summary>
	public interface ITXMMessageManager:IMessageManagerBase
	{
		void InteractionChooseVulcanColor(Guid playerId);

		void InteractionPlaceHouseFreely(Guid playerId);

		void InteractionExchangeScroll(Guid playerId);

		void DisplayCoinBonusScrolls(List<int> coinbonusscrolls);
		
		void DisplayPlaceBuilding(Guid playerId, int fieldId, BuildingType buildingType);

		void DisplayVulcanColorChosen(FieldColor chosenColor);
		
		/// <summary>
		/// Here and in the other RequestCompleteChoose members, the chosen value comes before the
		/// player id, which is the reverse of most members.
		/// </summary>
		void RequestCompleteChooseColor(FieldColor fieldColor, Guid playerId);

		void RequestCompleteChooseInteger(int id, Guid playerId);

		void InteractionChoseMiracle(Guid playerId);

		void DisplayClaimedMiracle(Guid playerId, int miracleId);
		
		/// <summary>
		/// One call can report several resources, each keyed by type with its amount; source names
		/// a single IncomeSource, e.g. City2 for one numbered entry.
		/// </summary>
		void DisplayRessourceEarned(Guid playerId,Dictionary<RessourceType, int> earnedRessources, IncomeSource source);

		void DisplayChangeCityCost(Guid playerId, int newCost);

		void DisplayAddPlayerAction(Guid playerId, TXMActionBase newAction);

		void DisplayAddIncomeAction(Guid playerId, TXMActionBase newAction);

		void DisplayAddActionTypeTrigger(Guid playerId, ActionType actionType, TXMActionBase newAction);

		void DisplayAddSpecialAbility(Guid playerId, SpecialAbility newAbility);

		void DisplayScrollReturned(Guid playerId, int scrollIndex);

		void DisplayScrollTaken(Guid playerId, int scrollIndex);

		/// <summary>
		/// Carries noanimation and delay flags that ItxmAI.PlayerTurn does not receive.
		/// </summary>
		void InteractionPlayerTurn(Guid playerId, bool noanimation, bool delay);

		void DisplayBoatUpgraded(Guid playerId, int newBoatLevel);

		void DisplayPayedRessources(Guid playerId, Dictionary<RessourceType, int> paymentDict);

		void DisplayShovelUpgraded(Guid playerId, int newShovelCost);

		void InteractionChoseBuildingToUpgrade(Guid playerId, BuildingType fromBuilding, BuildingType toBuilding);

		void InteractionOptional(Guid playerId, string locaString, int locaValue);

		void InteractionPlacePriestForCult(Guid playerId);

		void InteractionSpendPriestForCult(Guid playerId);

		void DisplayPriestPlaced(Guid playerId, RessourceType cult, int cultIndex);

		void InteractionPlaceBridge(Guid playerId);

		void DisplayBridgePlaced(Guid playerId, int fromFieldId, int toFieldId);

		void DisplayEarnStartPlayerToken(Guid playerId);

		void InteractionChooseTerraformField(Guid playerId, bool endOfRound);

		void DisplayTerraformField(int fieldId, FieldColor newColor);

		void InteractionChooseTerraformColor(Guid playerId, int fieldid, int freeshovels, bool endOfRound);

		void RequestCompleteChooseBoolean(bool boolean, Guid playerId);

		void RequestCompleteChooseRessource(RessourceType chosenRessource, Guid playerId);

		/// <summary>
		/// Both chosen values are int, so swapping them still compiles;
		/// DisplayCompleteChooseInteger2 keeps the same order.
		/// </summary>
		void RequestCompleteChooseInteger2(int chosenInteger1, int chosenInteger2, Guid playerId);

		void RequestTerraform(Guid playerId);

		void RequestPass(Guid playerId);

		void DisplayEarnScorePerRessource(Guid playerId, RessourceType ressourceType, int earnedscore);

		/// <summary>
		/// Takes a list of actions to remove, while DisplayAddActionTypeTrigger adds one action per
		/// call.
		/// </summary>
		void DisplayRemoveActionTypeTrigger(Guid playerId, ActionType actionType, List<TXMActionBase> actionstoremove);

		void DisplayEarnRessourcePerRessource(Guid playerId, int multiplicator, RessourceType fromRessource, Dictionary<RessourceType, int> ressourceDict);

		/// <summary>
		/// DisplayDraw and DisplayVictory share one signature, a list of player ids, so only the
		/// method called distinguishes them.
		/// </summary>
		void DisplayDraw(List<Guid> scoreorder);

		void DisplayVictory(List<Guid> scoreorder);

		void RequestUpgradeBuilding(Guid playerId, BuildingType buildingType);

		void DisplayEarnScore(Guid playerId, int amount, IncomeSource source);

		/// <summary>
		/// Takes three int arguments in a row, so a swapped pair still compiles; keep the order
		/// requiredAmout, scoreperamount, gainedscore.
		/// </summary>
		void DisplayScoreForRessource(Guid playerId, RessourceType ressourceType, int requiredAmout, int scoreperamount, int gainedscore);

		void DisplayNewTeleportRange(Guid playerId, int teleportRange);

		void DisplayNewTeleportCost(Guid playerId, Dictionary<RessourceType, int> teleportCost);

		/// <summary>
		/// Takes no priority flag, like RequestFactionAction, while RequestSpecialAction and
		/// RequestExchangeAction require one with no default.
		/// </summary>
		void RequestPowerAction(Guid playerId, int actionIndex);

		void InteractionEarnChosenCult(Guid playerId, int amount);

		void RequestSpecialAction(Guid playerId, int actionIndex, bool priority);

		void RequestUpgradeShovel(Guid playerId);

		void RequestUpgradeShip(Guid playerId);

		void RequestPlacePriest(Guid playerId);

		void RequestSpendPriest(Guid playerId);

		void RequestEndTurn(Guid playerId);

		void DisplayPlacePriest(Guid playerId);

		void DisplaySpendPriest(Guid playerId);

		/// <summary>
		/// Defaults on interface members apply only when the call goes through this interface type;
		/// calling an implementing class directly uses that class's own default.
		/// </summary>
		void DisplayCompleteChooseColor(FieldColor fieldColor, Guid playerId, bool priority = false);

		void DisplayCompleteChooseInteger(int id, Guid playerId, bool priority = false);

		void DisplayCompleteChooseBoolean(bool boolean, Guid playerId, bool priority = false);

		void DisplayCompleteChooseRessource(RessourceType chosenRessource, Guid playerId, bool priority = false);

		void DisplayCompleteChooseInteger2(int chosenInteger1, int chosenInteger2, Guid playerId, bool priority = false);

		void DisplayTerraform(Guid playerId, bool priority = false);

		void DisplayPass(Guid playerId, bool priority = false);

		void DisplayUpgradeBuilding(Guid playerId, BuildingType buildingType, bool priority = false);

		void DisplayPowerAction(Guid playerId, int actionIndex, bool priority = false);

		void DisplaySpecialAction(Guid playerId, int actionIndex, bool priority = false);

		void DisplayUpgradeShovel(Guid playerId, bool priority = false);

		void DisplayUpgradeShip(Guid playerId, bool priority = false);

		void InteractionChooseNewPlacementSpecialAbility(Guid playerId);

		void DisplayNewBuildSpecialAbility(Guid playerId, FieldColor newColor);

		void InteractionChooseNewHomeColor(Guid playerId);

		void DisplayHomeColorChanged(Guid playerId, FieldColor newColor);

		void InteractionChoseCityBonus(Guid playerId);

		void DisplayDoubleAction(Guid playerId);

		void DisplayEarnNewManaToken(Guid playerId, int amount);

		void RequestCompleteChooseFaction(FactionType factionType, Guid playerId);

		void DisplayFactionSelected(Guid playerId, FactionType factionType);

		void InteractionTeleport(Guid playerId);

		void RequestExchangeAction(Guid playerId, int actionIndex, bool priority);

		void RequestFactionAction(Guid playerId, int actionIndex);

		void ToggleVerboseMode(bool active);

		/// <summary>
		/// Has no priority parameter, unlike the other DisplayCompleteChoose members.
		/// </summary>
		void DisplayCompleteChooseFaction(FactionType factionType, Guid playerId);

		void DisplayExchangeAction(Guid playerId, int actionIndex);

		void DisplayFactionAction(Guid playerId, int actionIndex);

		void DisplayCityBonusSelected(Guid playerId, int selectedCityBonus);

		void DisplayPayedScore(Guid playerId, int scoreCost);

		void InteractionChooseFaction(Guid playerId);

		void DisplayPlayerChoseFaction(Guid playerId, FactionType factionType);

		void InteractionMermaidCityConnectionAction(Guid activeplayerId);

		void InteractionPayChosenCult(Guid playerId);

		void InteractionRiverwalkerPlaceHouse(Guid playerId);

		void DisplayActionEnded(Guid activeplayerId);

		/// <summary>
		/// The eight preference values, seven of them bool, are positional, so a swapped pair
		/// compiles silently. DisplaySetPowerPreferences repeats the same list, so a new preference
		/// must be added to both members and to every implementation.
		/// </summary>
		void RequestSetPowerPreferences(Guid playerId,
			int maxpower,
			bool acolytes,
			bool cultists,
			bool manualpower,
			bool blockair,
			bool blockfire,
			bool blockearth,
			bool blockwater);

		void DisplaySetPowerPreferences(Guid playerId,
			int maxpower,
			bool acolytes,
			bool cultists,
			bool manualpower,
			bool blockair,
			bool blockfire,
			bool blockearth,
			bool blockwater);

		void DisplayNewRound();

		void DisplayAITakeover(Guid playerId);
	}
}
