/*
 * Declares the decisions a computer player makes, one method per choice. Every member except
 * GameEnded takes the game, the deciding player and the message manager. Most members mirror an
 * Interaction member of ITXMMessageManager and take the same extra arguments, but they receive
 * full Game and Player objects instead of a player id. The manager passed in offers the Request
 * and RequestCompleteChoose members through which a choice can be answered.
 */
using garvoVo.BaseLogic.BaseController;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.FactionModel;
using garvoVo.Logic.TXM.Model.Map;
using garvoVo.Logic.TXM.Model.Preconditions;

namespace garvoVo.Logic.TXM.AI
{
	public interface ItxmAI
	{
		void ChooseVulcanColor(Game game, Player player, ITXMMessageManager messageManager);
		void PlaceHouseFreely(Game game, Player player, ITXMMessageManager messageManager);
		void ExchangeScroll(Game game, Player player, ITXMMessageManager messageManager);
		void ChoseMiracle(Game game, Player player, ITXMMessageManager messageManager);
		/// <summary>
		/// Unlike InteractionPlayerTurn, this takes no animation or delay flags, so those values
		/// never reach the AI.
		/// </summary>
		void PlayerTurn(Game game, Player player, ITXMMessageManager messageManager);
		void ChoseBuildingToUpgrade(BuildingType fromBuilding, BuildingType toBuilding, Game game, Player player, ITXMMessageManager messageManager);
		void Optional(string locaString, int locaValue, Game game, Player player, ITXMMessageManager messageManager);
		void PlacePriestForCult(Game game, Player player, ITXMMessageManager messageManager);
		void SpendPriestForCult(Game game, Player player, ITXMMessageManager messageManager);
		void PlaceBridge(Game game, Player player, ITXMMessageManager messageManager);
		/// <summary>
		/// The extra arguments come after messageManager here, in ChooseTerraformColor and in
		/// EarnChosenCult, but before game in ChoseBuildingToUpgrade and Optional, so check the
		/// order when adding a member.
		/// </summary>
		void ChooseTerraformField(Game game, Player player, ITXMMessageManager messageManager, bool endOfRound);
		void ChooseTerraformColor(Game game, Player player, ITXMMessageManager messageManager, int fieldid, int freeshovels, bool endOfRound);
		void EarnChosenCult(Game game, Player player, ITXMMessageManager messageManager, int amount);
		void ChooseNewPlacementSpecialAbility(Game game, Player player, ITXMMessageManager messageManager);
		void ChooseNewHomeColor(Game game, Player player, ITXMMessageManager messageManager);
		void ChoseCityBonus(Game game, Player player, ITXMMessageManager messageManager);
		void ChooseFaction(Game game, Player player, ITXMMessageManager messageManager);
		void Teleport(Game game, Player player, ITXMMessageManager messageManager);
		/// <summary>
		/// Takes no arguments, so this call tells an implementation nothing about the finished
		/// game.
		/// </summary>
		void GameEnded();
		void MermaidCityConnection(Game game, Player player, ITXMMessageManager messageManager);
		void PayChosenCult(Game game, Player player, ITXMMessageManager messageManager);
		void RiverwalkerPlaceHouse(Game game, Player player, ITXMMessageManager messageManager);
	}
}
