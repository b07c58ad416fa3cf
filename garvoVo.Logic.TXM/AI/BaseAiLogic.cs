using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.Logic.TXM.Controller;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Controllers;
using garvoVo.Logic.TXM.Model.Map;

namespace garvoVo.Logic.TXM.AI
{
	/// <summary>
	/// The legal answers to every prompt of ItxmAI, worked out from the same checks the rules make
	/// when the answer arrives, so that an AI which picks any of them is never refused. Each list
	/// holds values that MasterAction maps inside NUM_MASTER_ACTIONS. The player is always looked up
	/// again in the given game, so a player of another copy of the game may be passed.
	/// </summary>
	public static class BaseAiLogic
	{
		/// <summary>
		/// The seven terrain colours, the only ones the colour prompts offer.
		/// </summary>
		private static readonly List<FieldColor> LandColors = MapController.GetSortedColors(FieldColor.Desert);

		#region Colours and factions

		public static List<FieldColor> AllChooseVulcanColorActions(Game game, Player player)
		{
			return GameLogicController.GetFreeColors(game);
		}

		public static List<FieldColor> AllChooseNewPlacementSpecialAbilityActions(Game game, Player player)
		{
			player = game.Players[player.Id];
			return LandColors.Where(c => !player.SpecialAbilities.Contains(PlayerController.BuildAbility(c).Value)).ToList();
		}

		public static List<FieldColor> AllChooseNewHomeColorActions(Game game, Player player)
		{
			List<FieldColor> blocked = BlockedColors(game);
			return LandColors.Where(c => c != game.ColorToColorless && !blocked.Contains(c)).ToList();
		}

		/// <summary>
		/// The colours held by a faction: the reserved ones but those that Ice and Volcano stand for.
		/// </summary>
		private static List<FieldColor> BlockedColors(Game game)
		{
			List<FieldColor> blocked = new List<FieldColor>(game.ReservedColors);
			blocked.Remove(game.ColorToIce);
			blocked.Remove(game.ColorToVolcano);
			return blocked;
		}

		/// <summary>
		/// The factions the game would draw from at random.
		/// </summary>
		public static List<FactionType> AllChooseFactionActions(Game game, Player player)
		{
			return GameLogicController.GetFreeFactions(game);
		}

		/// <summary>
		/// Picks the faction a practised player would: the first of a fixed order of strength that is
		/// still available.
		/// </summary>
		public static FactionType chooseFactionLikeHuman(Game game, Player player, List<FactionType> factions)
		{
			FactionType[] preference =
			{
				FactionType.Darklings, FactionType.Engineers, FactionType.ChaosMagicians, FactionType.Cultists, FactionType.Nomads,
				FactionType.Witches, FactionType.Halflings, FactionType.Swarmlings, FactionType.Mermaids, FactionType.Dwarves,
				FactionType.Alchemists, FactionType.Giants, FactionType.Auren, FactionType.Fakirs
			};
			foreach (FactionType f in preference)
			{
				if (factions.Contains(f))
					return f;
			}
			return factions[0];
		}

		private static bool IsFreeLand(MapField field)
		{
			return field.Owner == Guid.Empty && field.Building == BuildingType.None && field.Color != FieldColor.River;
		}

		#endregion

		#region Fields

		/// <summary>
		/// Free fields of the colour a first house goes on. Ice and volcano factions turn the field
		/// to their colour first: ice on the colour chosen for it, volcano on any terrain.
		/// </summary>
		public static List<int> AllPlaceHouseFreelyActions(Game game, Player player, bool rollout)
		{
			player = game.Players[player.Id];
			List<int> result = new List<int>();
			foreach (MapField field in game.Map.Fields.Values)
			{
				if (!IsFreeLand(field))
					continue;
				bool ok;
				if (player.Homefield == FieldColor.Ice)
					ok = field.Color == game.ColorToIce;
				else if (player.Homefield == FieldColor.Volcano)
					ok = LandColors.Contains(field.Color);
				else
					ok = PlayerController.CanBuildOnColor(player, field.Color, game);
				if (ok)
					result.Add(field.Id);
			}
			return result;
		}

		public static List<int> AllTeleportActions(Game game, Player player)
		{
			player = game.Players[player.Id];
			return player.FieldsInTeleportRange.Distinct().Where(id => IsFreeLand(game.Map.Fields[id]) && PlayerController.CanBuildOnColor(player, game.Map.Fields[id].Color, game)).ToList();
		}

		public static List<int> AllRiverwalkerPlaceHouseActions(Game game, Player player)
		{
			player = game.Players[player.Id];
			return MapController.GetOpenFieldsInRiverwalkerRange(game, player).Distinct().Where(id => IsFreeLand(game.Map.Fields[id]) && PlayerController.CanBuildOnColor(player, game.Map.Fields[id].Color, game)).ToList();
		}

		public static List<int> AllMermaidCityConnectionActions(Game game, Player player)
		{
			player = game.Players[player.Id];
			return MapController.GetMermaidRiverConnectionFields(game, player, false).Distinct().ToList();
		}

		/// <summary>
		/// Own buildings of the kind the pending upgrade starts from. One with no foreign neighbour
		/// costs the upgrade's extra coins, which may be paid with power.
		/// </summary>
		public static List<int> AllChooseBuildingToUpgradeActions(BuildingType fromBuilding, BuildingType toBuilding, Game game, Player player, bool check)
		{
			player = game.Players[player.Id];
			UpgradeBuildingAction upgrade = game.RoundDescription.ActionToComplete as UpgradeBuildingAction;
			int extraCoins = upgrade == null ? 0 : upgrade.NoNeighborCoinCost;
			bool canPayExtra = !check || player.Ressources[(int)RessourceType.Coin] + Power(player) >= extraCoins;
			return UpgradeTargets(game, player, fromBuilding, extraCoins, canPayExtra);
		}

		private static List<int> UpgradeTargets(Game game, Player player, BuildingType fromBuilding, int extraCoins, bool canPayExtra)
		{
			List<int> result = new List<int>();
			foreach (int id in player.OwnedFields.Distinct())
			{
				MapField field = game.Map.Fields[id];
				if (field.Owner != player.Id || field.Building != fromBuilding)
					continue;
				if (extraCoins > 0 && !canPayExtra && MapController.GetForeignNeighbors(game, id, false).Count == 0)
					continue;
				result.Add(id);
			}
			return result;
		}

		/// <summary>
		/// Pairs of an own field and a field across a bridge that is not built yet.
		/// </summary>
		public static List<KeyValuePair<int, int>> AllPlaceBridgeActions(Game game, Player player)
		{
			List<KeyValuePair<int, int>> result = new List<KeyValuePair<int, int>>();
			foreach (MapField field in game.Map.Fields.Values)
			{
				if (field.Owner != player.Id)
					continue;
				foreach (int other in field.BridgesIds)
				{
					if (field.Locked[other] && game.Map.Fields[other].Locked[field.Id])
						result.Add(new KeyValuePair<int, int>(field.Id, other));
				}
			}
			return result;
		}

		#endregion

		#region Terraform

		/// <summary>
		/// The fields a pending terraform may be aimed at: free land in reach (and, for Dwarves and
		/// Fakirs outside the end of a round, in teleport range) where the rest of the action can be
		/// paid for.
		/// </summary>
		public static List<int> AllChooseTerraformFieldActions(Game game, Player player, bool endOfRound)
		{
			player = game.Players[player.Id];
			TXMActionBase pending = game.RoundDescription.ActionToComplete;
			return TerraformCandidates(game, player, !endOfRound).Where(id => pending is TerraformToColorAction
				? CanTerraformToColor(game, player, game.Map.Fields[id], (TerraformToColorAction)pending)
				: TerraformColors(game, player, id, pending is TerraformAction ? ((TerraformAction)pending).FreeAmount : 0, endOfRound, true).Count > 0).ToList();
		}

		/// <summary>
		/// Free land in reach (and, with teleport, in the teleport range of Dwarves and Fakirs) that
		/// is not the ice or volcano of another faction.
		/// </summary>
		private static IEnumerable<int> TerraformCandidates(Game game, Player player, bool teleport)
		{
			List<int> candidates = new List<int>(player.OpenFieldsInRange);
			if (teleport && Teleports(player))
				candidates.AddRange(player.FieldsInTeleportRange);
			return candidates.Distinct().Where(id =>
			{
				MapField field = game.Map.Fields[id];
				return IsFreeLand(field) && !((field.Color == FieldColor.Ice || field.Color == FieldColor.Volcano) && field.Color != player.Homefield);
			});
		}

		/// <summary>
		/// Dwarves and Fakirs may reach a field by teleport.
		/// </summary>
		private static bool Teleports(Player player)
		{
			return player.Faction == FactionType.Dwarves || player.Faction == FactionType.Fakirs;
		}

		/// <summary>
		/// The colours a field picked for a terraform may be turned to: the home colour of a field
		/// already of that colour when a house can follow, or any terrain (and ice for the ice
		/// factions) whose shovels can be paid, with free shovels only at the end of a round.
		/// </summary>
		public static List<FieldColor> AllChooseTerraformColorActions(Game game, Player player, int fieldId, int freeShovels, bool endOfRound)
		{
			return TerraformColors(game, game.Players[player.Id], fieldId, freeShovels, endOfRound, false);
		}

		/// <summary>
		/// The same, before the field is picked: a field that Dwarves or Fakirs only reach by
		/// teleport costs the teleport first.
		/// </summary>
		private static List<FieldColor> TerraformColors(Game game, Player player, int fieldId, int freeShovels, bool endOfRound, bool beforeField)
		{
			MapField field = game.Map.Fields[fieldId];
			bool teleport = beforeField && Teleports(player) && !player.OpenFieldsInRange.Contains(fieldId);
			List<FieldColor> targets = new List<FieldColor>(LandColors);
			if (player.Homefield == FieldColor.Ice)
				targets.Add(FieldColor.Ice);
			List<FieldColor> result = new List<FieldColor>();
			foreach (FieldColor target in targets)
			{
				if (field.Color == target)
				{
					if (target == PlayerController.HomeColor(player, game) && !endOfRound && CanAffordHouse(game, player, teleport ? player.TeleportCost : null))
						result.Add(target);
					continue;
				}
				// The rules count steps only from a terrain colour; an ice or volcano field can only be built on.
				if (!LandColors.Contains(field.Color))
					continue;
				int toPay = Math.Max(0, MapController.GetTerraformSteps(target, field.Color, game) - freeShovels);
				if (endOfRound && toPay > 0)
					continue;
				if (CanAffordShovels(game, player, toPay, teleport ? player.TeleportCost : null))
					result.Add(target);
			}
			return result;
		}

		private static bool CanTerraformToColor(Game game, Player player, MapField field, TerraformToColorAction action)
		{
			if (field.Color == action.TargetColor)
				return !action.EndOfRound && CanAffordHouse(game, player, null);
			int workers = Math.Max(0, action.ShovelCost - action.FreeShovels) * player.ShovelWorkerCost;
			int[] r = player.Ressources;
			int power = Power(player);
			int missing = workers - r[(int)RessourceType.Worker];
			if (missing > 0 && missing * 3 > power && power / 3 + r[(int)RessourceType.Priest] < missing)
				return false;
			if (action.AdditionalUnownedCost == null)
				return true;
			bool owned = BlockedColors(game).Contains(field.Color) && field.Color != FieldColor.Volcano;
			Dictionary<RessourceType, int> surcharge = Sum(action.AdditionalUnownedCost, owned ? action.AdditionalOwnedCost : null);
			if (surcharge.ContainsKey(RessourceType.ManaPool1) && r[(int)RessourceType.ManaPool1] + r[(int)RessourceType.ManaPool2] + r[(int)RessourceType.ManaPool3] < surcharge[RessourceType.ManaPool1])
				return false;
			return !surcharge.ContainsKey(RessourceType.AnyCult) || GameLogicController.Cults.Any(c => r[(int)c] >= surcharge[RessourceType.AnyCult]);
		}

		/// <summary>
		/// Shovels are paid as the terraform pays them: workers (Darklings: priests), the rest with
		/// power from bowl 3 and pairs from bowl 2. A teleport cost paid first is added in.
		/// </summary>
		private static bool CanAffordShovels(Game game, Player player, int shovels, Dictionary<RessourceType, int> teleportCost)
		{
			bool darklings = player.Faction == FactionType.Darklings;
			RessourceType payWith = darklings ? RessourceType.Priest : RessourceType.Worker;
			int amount = darklings ? shovels : shovels * player.ShovelWorkerCost;
			if (teleportCost != null)
				return CanPay(game, player, Sum(teleportCost, new Dictionary<RessourceType, int>() { { payWith, amount } }));
			int missing = amount - player.Ressources[(int)payWith];
			return missing <= 0 || missing * (darklings ? 5 : 3) <= Power(player);
		}

		/// <summary>
		/// The power that can be spent now: bowl 3 and the pairs of bowl 2.
		/// </summary>
		private static int Power(Player player)
		{
			return player.Ressources[(int)RessourceType.ManaPool3] + player.Ressources[(int)RessourceType.ManaPool2] / 2;
		}

		/// <summary>
		/// Both costs added up, in a new dictionary; extra may be null.
		/// </summary>
		private static Dictionary<RessourceType, int> Sum(Dictionary<RessourceType, int> costs, Dictionary<RessourceType, int> extra)
		{
			Dictionary<RessourceType, int> result = new Dictionary<RessourceType, int>(costs);
			if (extra != null)
			{
				foreach (KeyValuePair<RessourceType, int> kv in extra)
					result[kv.Key] = (result.ContainsKey(kv.Key) ? result[kv.Key] : 0) + kv.Value;
			}
			return result;
		}

		private static bool CanAffordHouse(Game game, Player player, Dictionary<RessourceType, int> extraCost)
		{
			if (player.Ressources[(int)RessourceType.Houses] >= 8 || player.BuildHouseAction == null)
				return false;
			return CanPay(game, player, Sum(player.BuildHouseAction.PaymentDict, extraCost));
		}

		/// <summary>
		/// The rules' own affordability check. It notes the power it would use in the round
		/// description, so that note is put back as it was.
		/// </summary>
		private static bool CanPay(Game game, Player player, Dictionary<RessourceType, int> costs)
		{
			Dictionary<RessourceType, int> saved = SaveCost(game);
			bool result = PreconditionController.CheckRessourceAndPowerCosts(game, player, costs, true);
			RestoreCost(game, saved);
			return result;
		}

		private static bool Allowed(TXMActionBase action, Game game, Player player)
		{
			Dictionary<RessourceType, int> saved = SaveCost(game);
			bool result = PreconditionController.CheckAllPreconditions(action, game, player);
			RestoreCost(game, saved);
			return result;
		}

		private static Dictionary<RessourceType, int> SaveCost(Game game)
		{
			Dictionary<RessourceType, int> cost = game.RoundDescription.AdditionalActionCost;
			return cost.Count == 0 ? null : new Dictionary<RessourceType, int>(cost);
		}

		private static void RestoreCost(Game game, Dictionary<RessourceType, int> saved)
		{
			Player.CopyDict(saved ?? new Dictionary<RessourceType, int>(), game.RoundDescription.AdditionalActionCost);
		}

		#endregion

		#region Scrolls, miracles, cities, cults, optional

		public static List<int> AllExchangeScrollActions(Game game, Player player)
		{
			List<int> result = new List<int>();
			for (int i = 0; i < game.RoundScrolls.Count; i++)
			{
				if (game.RoundScrolls[i].CurrentOwner == Guid.Empty)
					result.Add(i);
			}
			return result;
		}

		public static List<int> AllChooseMiracleActions(Game game, Player player)
		{
			player = game.Players[player.Id];
			return game.AllMiracles.Where(m => m.Value.UsageAmount > 0 && !player.ClaimedMiracles.Contains(m.Key)).Select(m => m.Key).OrderBy(k => k).ToList();
		}

		public static List<int> AllChoseCityBonusActions(Game game, Player player)
		{
			List<int> result = new List<int>();
			for (int i = 0; i < game.AllCityBoni.Count; i++)
			{
				if (game.AllCityBoni[i].BonusLeft > 0)
					result.Add(i);
			}
			return result;
		}

		public static List<RessourceType> AllPlacePriestForCultActions(Game game, Player player)
		{
			List<RessourceType> result = new List<RessourceType>();
			List<PriestSlot>[] slots = { game.FirePriestSlots, game.WaterPriestSlots, game.EarthPriestSlots, game.AirPriestSlots };
			for (int i = 0; i < GameLogicController.Cults.Length; i++)
			{
				if (slots[i].Any(s => s.Owner == Guid.Empty))
					result.Add(GameLogicController.Cults[i]);
			}
			return result;
		}

		public static List<RessourceType> AllSpendPriestForCultActions(Game game, Player player)
		{
			return GameLogicController.Cults.ToList();
		}

		public static List<RessourceType> AllEarnChosenCultActions(Game game, Player player, int amount)
		{
			return GameLogicController.Cults.ToList();
		}

		public static List<RessourceType> AllPayChosenCultActions(Game game, Player player, int amount)
		{
			player = game.Players[player.Id];
			return GameLogicController.Cults.Where(c => player.Ressources[(int)c] >= amount).ToList();
		}

		/// <summary>
		/// Always declining first and accepting second: the search tree keeps bool moves in that
		/// order. A house offered after a terraform is accepted only while it can still be paid
		/// (a surcharge paid after the offer may have taken the power it needed).
		/// </summary>
		public static List<bool> AllOptionalActions(string locaString, int locaValue, Game game, Player player)
		{
			OptionalAction optional = game.RoundDescription.ActionToComplete as OptionalAction;
			if (locaString == "OptionalPlaceHouse" && optional != null
				&& !PreconditionController.CheckRessourceAndPowerCosts(game, game.Players[player.Id], optional.Action.PaymentDict, true))
			{
				return new List<bool> { false };
			}
			return new List<bool> { false, true };
		}

		/// <summary>
		/// Whether offered power is worth taking without a search: it costs at most one point, the
		/// player can pay that, and no Cultist or Acolyte builder is waiting for someone to accept.
		/// minscore is the power offered, one more than the points it costs.
		/// </summary>
		public static bool easyAccept(Game game, Player player, int minscore, bool gettingPower)
		{
			return !gettingPower && minscore <= 2 && game.Players[player.Id].Score >= minscore - 1;
		}

		/// <summary>
		/// How many other players stand further on this cult track.
		/// </summary>
		public static int relativeCultRanking(Game game, Player player, RessourceType cult)
		{
			int own = game.Players[player.Id].Ressources[(int)cult];
			return game.Players.Values.Count(p => p.Id != player.Id && p.Ressources[(int)cult] > own);
		}

		/// <summary>
		/// Left as a hook for a debug print of the board; nothing is printed.
		/// </summary>
		public static void PrintMap(Game game)
		{
		}

		#endregion

		#region Player turn

		/// <summary>
		/// Every main action the player may start now, as the game's own action objects: building and
		/// terraforming, upgrades, priests, power actions, special actions, exchanges and passing.
		/// In a rollout the exchanges, which never end the turn, are left out.
		/// </summary>
		public static List<TXMActionBase> AllPlayerTurnActions(Game game, Player player, bool rollout)
		{
			player = game.Players[player.Id];
			List<TXMActionBase> result = new List<TXMActionBase>();
			// The templates are the ones GameLogicController runs for each request.
			TXMActionBase terraform = player.TerraformAction;
			if (Allowed(terraform, game, player) && HasAnswer(game, player, terraform))
				result.Add(terraform);
			foreach (TXMActionBase upgrade in new[] { player.BuildTradeHouseAction, player.BuildTempleAction, player.BuildCastleAction, player.BuildSanctuaryAction })
			{
				if (upgrade != null && Allowed(upgrade, game, player)
					&& UpgradeTargets(game, player, ((UpgradeBuildingAction)upgrade).FromBuilding, ((UpgradeBuildingAction)upgrade).NoNeighborCoinCost, CanPay(game, player, Sum(upgrade.PaymentDict, new Dictionary<RessourceType, int>() { { RessourceType.Coin, ((UpgradeBuildingAction)upgrade).NoNeighborCoinCost } }))).Count > 0)
					result.Add(upgrade);
			}
			foreach (TXMActionBase upgrade in new[] { GameLogicController.GetUpgradeShipAction(player), GameLogicController.GetUpgradeShovelAction(player) })
			{
				if (upgrade != null && Allowed(upgrade, game, player))
					result.Add(upgrade);
			}
			if (player.Ressources[(int)RessourceType.Priest] > 0)
			{
				if (AllPlacePriestForCultActions(game, player).Count > 0)
					result.Add(GameLogicController.GetSendPriestAction(player, true));
				result.Add(GameLogicController.GetSendPriestAction(player, false));
			}
			for (int i = 0; i < game.PowerActions.Count; i++)
			{
				TXMActionBase action = game.PowerActions[i];
				if (GameLogicController.IsPowerActionOpen(player, action) && Allowed(GameLogicController.GetPowerAction(game, player, i), game, player) && HasAnswer(game, player, action))
					result.Add(action);
			}
			foreach (TXMActionBase action in player.AdditionalActions)
			{
				// The Riverwalkers' build is their terraform as well as a faction action; it is
				// offered once, as the terraform.
				if (!action.Exhausted && !action.SameData(terraform) && Allowed(action, game, player) && HasAnswer(game, player, action))
					result.Add(action);
			}
			if (!rollout)
			{
				foreach (TXMActionBase action in game.ExchangeActions)
				{
					// Burning power has no slot in MasterAction; power is burnt when it is paid.
					if (action.enumerableNumber != EnumerableActions.BurnPower && Allowed(action, game, player))
						result.Add(action);
				}
			}
			result.Add(new PassAction());
			return result;
		}

		/// <summary>
		/// An action is only offered when the prompt it leads to will have an answer.
		/// </summary>
		private static bool HasAnswer(Game game, Player player, TXMActionBase action)
		{
			switch (action.Type)
			{
				case ActionType.Terraform:
				case ActionType.TerraformToColor:
					return HasTerraformTarget(game, player, action);
				case ActionType.PlaceHouseFreely:
					return AllPlaceHouseFreelyActions(game, player, false).Count > 0;
				case ActionType.Teleport:
					return AllTeleportActions(game, player).Count > 0;
				case ActionType.RiverwalkerPlaceHouse:
					return AllRiverwalkerPlaceHouseActions(game, player).Count > 0;
				case ActionType.MermaidCityConnection:
					return AllMermaidCityConnectionActions(game, player).Count > 0;
				case ActionType.PlaceBridge:
					return AllPlaceBridgeActions(game, player).Count > 0;
				default:
					return true;
			}
		}

		/// <summary>
		/// Whether a terraform has a field to aim at. Giants dig two shovels to their colour, when
		/// they can pay for them, and Dragonlords and Acolytes turn a plain terraform into power or
		/// cult steps, with no field to pick.
		/// </summary>
		private static bool HasTerraformTarget(Game game, Player player, TXMActionBase terraform)
		{
			TerraformToColorAction toColor = terraform as TerraformToColorAction;
			TerraformAction plain = terraform as TerraformAction;
			if (plain != null && (player.Faction == FactionType.Dragonlords || player.Faction == FactionType.Acolytes))
				return plain.FreeAmount != 0;
			if (plain != null && player.Faction == FactionType.Giants)
			{
				// Giants go on only when they can pay their two shovels, even to build without digging.
				if (plain.FreeAmount < 2 && player.Ressources[(int)RessourceType.Worker] + Power(player) / 3 < player.ShovelWorkerCost)
					return false;
				toColor = new TerraformToColorAction() { FreeShovels = plain.FreeAmount, ShovelCost = 2, TargetColor = FieldColor.Wasteland, EndOfRound = plain.EndOfRound };
			}
			if (toColor != null)
				return player.OpenFieldsInRange.Any(id => IsFreeLand(game.Map.Fields[id]) && CanTerraformToColor(game, player, game.Map.Fields[id], toColor));
			int free = plain == null ? 0 : plain.FreeAmount;
			return TerraformCandidates(game, player, true).Any(id => TerraformColors(game, player, id, free, plain != null && plain.EndOfRound, true).Count > 0);
		}

		/// <summary>
		/// Sends a chosen main action to the rules, found by its data the way MasterAction finds its
		/// slot, so that an action taken from another copy of the game works too.
		/// </summary>
		public static void RequestAppropriatePlayerTurnAction(Game game, Player player, ITXMMessageManager messageManager, TXMActionBase action, ItxmAI ai)
		{
			player = game.Players[player.Id];
			switch (action.Type)
			{
				case ActionType.Pass:
					messageManager.RequestPass(player.Id);
					return;
				case ActionType.UpgradeBoat:
					messageManager.RequestUpgradeShip(player.Id);
					return;
				case ActionType.UpgradeShovel:
					messageManager.RequestUpgradeShovel(player.Id);
					return;
			}
			int index = player.AdditionalActions.FindIndex(a => !a.Exhausted && a.SameData(action));
			if (index >= 0)
			{
				messageManager.RequestSpecialAction(player.Id, index, false);
				return;
			}
			index = game.PowerActions.FindIndex(a => a.SameData(action));
			if (index >= 0)
			{
				messageManager.RequestPowerAction(player.Id, index);
				return;
			}
			switch (action.Type)
			{
				case ActionType.PlaceHouse:
				case ActionType.Terraform:
				case ActionType.TerraformToColor:
				case ActionType.RiverwalkerPlaceHouse:
					messageManager.RequestTerraform(player.Id);
					return;
				case ActionType.UpgradeBuilding:
					messageManager.RequestUpgradeBuilding(player.Id, ((UpgradeBuildingAction)action).ToBuilding);
					return;
			}
			index = game.ExchangeActions.FindIndex(a => a.SameData(action));
			if (index >= 0)
			{
				messageManager.RequestExchangeAction(player.Id, index, false);
				return;
			}
			if (action.Type == ActionType.SpendPriestForCult)
			{
				messageManager.RequestSpendPriest(player.Id);
				return;
			}
			if (action.Type == ActionType.PlacePriestForCult)
			{
				messageManager.RequestPlacePriest(player.Id);
				return;
			}
			throw new Exception("Unable to match action type " + action.Type);
		}

		#endregion
	}
}
