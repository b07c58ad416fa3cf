/*
 * Answers any prompt by asking BaseAiLogic for the full list of legal answers, choosing one at
 * random and sending it back through the message manager's matching Request method. Every choice
 * goes through Pick, which draws from the game's own random generator. The AI's picks therefore
 * take numbers from the same sequence the game's setup draws use. The only state kept between
 * prompts is that generator.
 */
using System.Collections.Generic;
using garvoVo.BaseLogic.Tools;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Map;

namespace garvoVo.Logic.TXM.AI
{
	/// <summary>
	/// A computer opponent that answers every prompt with one of its legal answers, picked
	/// uniformly with the game's random generator.
	/// </summary>
	public class TXMRandomAI : ItxmAI
	{
		private CoreClrRandom rand;

		public TXMRandomAI(Game game)
		{
			// With a null game, rand stays null and the first Pick call throws a
			// NullReferenceException.
			rand = game == null ? null : game.RandGenerator;
		}

		/// <summary>
		/// The position of the answer to give among count legal ones.
		/// </summary>
		protected virtual int Pick(int count)
		{
			// Whatever this returns is used as an index into the legal list, so an override must
			// return a value from 0 to count - 1.
			return rand.Next(count);
		}

		private T PickOf<T>(List<T> legal)
		{
			// An empty legal list throws here whatever Pick returns, because no index is valid for
			// it. Every handler relies on BaseAiLogic offering at least one answer.
			return legal[Pick(legal.Count)];
		}

		public void ChooseVulcanColor(Game game, Player player, ITXMMessageManager messageManager)
		{
			messageManager.RequestCompleteChooseColor(PickOf(BaseAiLogic.AllChooseVulcanColorActions(game, player)), player.Id);
		}

		public void PlaceHouseFreely(Game game, Player player, ITXMMessageManager messageManager)
		{
			messageManager.RequestCompleteChooseInteger(PickOf(BaseAiLogic.AllPlaceHouseFreelyActions(game, player, false)), player.Id);
		}

		public void ExchangeScroll(Game game, Player player, ITXMMessageManager messageManager)
		{
			messageManager.RequestCompleteChooseInteger(PickOf(BaseAiLogic.AllExchangeScrollActions(game, player)), player.Id);
		}

		public void ChoseMiracle(Game game, Player player, ITXMMessageManager messageManager)
		{
			messageManager.RequestCompleteChooseInteger(PickOf(BaseAiLogic.AllChooseMiracleActions(game, player)), player.Id);
		}

		public void PlayerTurn(Game game, Player player, ITXMMessageManager messageManager)
		{
			// A turn is not answered directly. The chosen turn action is handed to BaseAiLogic
			// together with this AI, and BaseAiLogic issues the matching request.
			BaseAiLogic.RequestAppropriatePlayerTurnAction(game, player, messageManager, PickOf(BaseAiLogic.AllPlayerTurnActions(game, player, false)), this);
		}

		public void ChoseBuildingToUpgrade(BuildingType fromBuilding, BuildingType toBuilding, Game game, Player player, ITXMMessageManager messageManager)
		{
			messageManager.RequestCompleteChooseInteger(PickOf(BaseAiLogic.AllChooseBuildingToUpgradeActions(fromBuilding, toBuilding, game, player, true)), player.Id);
		}

		public void Optional(string locaString, int locaValue, Game game, Player player, ITXMMessageManager messageManager)
		{
			messageManager.RequestCompleteChooseBoolean(PickOf(BaseAiLogic.AllOptionalActions(locaString, locaValue, game, player)), player.Id);
		}

		public void PlacePriestForCult(Game game, Player player, ITXMMessageManager messageManager)
		{
			messageManager.RequestCompleteChooseRessource(PickOf(BaseAiLogic.AllPlacePriestForCultActions(game, player)), player.Id);
		}

		public void SpendPriestForCult(Game game, Player player, ITXMMessageManager messageManager)
		{
			messageManager.RequestCompleteChooseRessource(PickOf(BaseAiLogic.AllSpendPriestForCultActions(game, player)), player.Id);
		}

		public void PlaceBridge(Game game, Player player, ITXMMessageManager messageManager)
		{
			// A bridge answer is a pair of integers, sent to the manager as key and then value.
			KeyValuePair<int, int> bridge = PickOf(BaseAiLogic.AllPlaceBridgeActions(game, player));
			messageManager.RequestCompleteChooseInteger2(bridge.Key, bridge.Value, player.Id);
		}

		public void ChooseTerraformField(Game game, Player player, ITXMMessageManager messageManager, bool endOfRound)
		{
			messageManager.RequestCompleteChooseInteger(PickOf(BaseAiLogic.AllChooseTerraformFieldActions(game, player, endOfRound)), player.Id);
		}

		public void ChooseTerraformColor(Game game, Player player, ITXMMessageManager messageManager, int fieldid, int freeshovels, bool endOfRound)
		{
			messageManager.RequestCompleteChooseColor(PickOf(BaseAiLogic.AllChooseTerraformColorActions(game, player, fieldid, freeshovels, endOfRound)), player.Id);
		}

		public void EarnChosenCult(Game game, Player player, ITXMMessageManager messageManager, int amount)
		{
			messageManager.RequestCompleteChooseRessource(PickOf(BaseAiLogic.AllEarnChosenCultActions(game, player, amount)), player.Id);
		}

		public void ChooseNewPlacementSpecialAbility(Game game, Player player, ITXMMessageManager messageManager)
		{
			messageManager.RequestCompleteChooseColor(PickOf(BaseAiLogic.AllChooseNewPlacementSpecialAbilityActions(game, player)), player.Id);
		}

		public void ChooseNewHomeColor(Game game, Player player, ITXMMessageManager messageManager)
		{
			messageManager.RequestCompleteChooseColor(PickOf(BaseAiLogic.AllChooseNewHomeColorActions(game, player)), player.Id);
		}

		public void ChoseCityBonus(Game game, Player player, ITXMMessageManager messageManager)
		{
			messageManager.RequestCompleteChooseInteger(PickOf(BaseAiLogic.AllChoseCityBonusActions(game, player)), player.Id);
		}

		public void ChooseFaction(Game game, Player player, ITXMMessageManager messageManager)
		{
			messageManager.RequestCompleteChooseFaction(PickOf(BaseAiLogic.AllChooseFactionActions(game, player)), player.Id);
		}

		public void Teleport(Game game, Player player, ITXMMessageManager messageManager)
		{
			messageManager.RequestCompleteChooseInteger(PickOf(BaseAiLogic.AllTeleportActions(game, player)), player.Id);
		}

		/// <summary>
		/// Does nothing, because no per-game data is held apart from rand.
		/// </summary>
		public void GameEnded()
		{
		}

		public void MermaidCityConnection(Game game, Player player, ITXMMessageManager messageManager)
		{
			messageManager.RequestCompleteChooseInteger(PickOf(BaseAiLogic.AllMermaidCityConnectionActions(game, player)), player.Id);
		}

		public void PayChosenCult(Game game, Player player, ITXMMessageManager messageManager)
		{
			// The amount does not come with the prompt; it is read from the action the round is
			// waiting on. That action must be a PayChosenCultAction, or the cast throws.
			int amount = ((PayChosenCultAction)game.RoundDescription.ActionToComplete).Amount;
			messageManager.RequestCompleteChooseRessource(PickOf(BaseAiLogic.AllPayChosenCultActions(game, player, amount)), player.Id);
		}

		public void RiverwalkerPlaceHouse(Game game, Player player, ITXMMessageManager messageManager)
		{
			messageManager.RequestCompleteChooseInteger(PickOf(BaseAiLogic.AllRiverwalkerPlaceHouseActions(game, player)), player.Id);
		}
	}
}
