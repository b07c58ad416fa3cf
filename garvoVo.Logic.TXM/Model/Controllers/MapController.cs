/*
 * Builds a TXMMap from descriptor strings and answers board-rule questions about it, mostly
 * through breadth-first walks over each field's NeighborIds and its unlocked BridgesIds. Some
 * walks write shared state. SetOpenFieldsInRange rebuilds player.OpenFieldsInRange and, for two
 * factions, player.FieldsInTeleportRange. CheckForCity stamps CityIndex onto fields and queues a
 * city-bonus action. The Any… helpers and HasNeighboringFieldOfFreeColor only read
 * OpenFieldsInRange, so their answers are only as current as the last SetOpenFieldsInRange call.
 * Before the terraform helpers look up a color in the tables, they replace an Ice target with
 * game.ColorToIce and a Colorless target with game.ColorToColorless.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.Logic.TXM.EmbeddedMaps;
using garvoVo.Logic.TXM.Model.Enum;
using garvoVo.Logic.TXM.Model.Map;
using garvoVo.Logic.TXM.Model.Settings;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Controller;

namespace garvoVo.Logic.TXM.Model.Controllers
{
	/// <summary>
	/// Stateless apart from the public static lookup arrays, which any caller can read and also
	/// overwrite.
	/// </summary>
	public static class MapController
	{
		/// <summary>
		/// Each descriptor is split on ';' into id, comma-separated neighbor ids, comma-separated
		/// bridge ids, a FieldColor name, X and Y. For example, "5;4,6;12;Desert;3;1" gives field 5
		/// with neighbors 4 and 6, a locked bridge to 12, color Desert, X 3 and Y 1. A bad number
		/// or an unknown color name throws, and so does an entry with fewer than six parts.
		/// </summary>
		public static TXMMap CreateMap(MapDescriptor map)
		{
			var fieldstrings = map.Fields;
			TXMMap newmap = new TXMMap();
			newmap.StartScores = map.StartScores;
			newmap.Fields = new Dictionary<int, MapField>();
			// Only these nine colors get a list. A non-River field of any other color makes the
			// Add at the end of the loop throw KeyNotFoundException.
			newmap.FieldIdsByColor = new Dictionary<FieldColor, List<int>>();
			newmap.FieldIdsByColor[FieldColor.Ice] = new List<int>();
			newmap.FieldIdsByColor[FieldColor.Volcano] = new List<int>();
			newmap.FieldIdsByColor[FieldColor.Desert] = new List<int>();
			newmap.FieldIdsByColor[FieldColor.Fields] = new List<int>();
			newmap.FieldIdsByColor[FieldColor.Forest] = new List<int>();
			newmap.FieldIdsByColor[FieldColor.Lake] = new List<int>();
			newmap.FieldIdsByColor[FieldColor.Swamp] = new List<int>();
			newmap.FieldIdsByColor[FieldColor.Wasteland] = new List<int>();
            newmap.FieldIdsByColor[FieldColor.Mountain] = new List<int>();

			newmap.MapType = map.MapType;

			foreach (string mapfielddesc in fieldstrings)
			{
				// Quote characters are removed first, so quoted entries parse the same as bare
				// ones.
				var parts = mapfielddesc.Replace("\"", "").Split(';');

				MapField mapfield = new MapField()
				{
					NeighborIds = new List<int>(),
					BridgesIds = new List<int>(),
					Locked = new Dictionary<int, bool>(),
					Color = FieldColor.None,
					Owner = Guid.Empty,
					Building = BuildingType.None,
					CityIndex = -1
				};

				// An empty id ends the whole loop with break, not continue, so every descriptor
				// after it is ignored.
				if (parts[0] == "")
					break;

				mapfield.Id = int.Parse(parts[0]);

				// An empty list section splits into one empty string, which the check below turns
				// into zero neighbors.
				foreach (string neighborid in parts[1].Split(','))
				{
					if (neighborid == "")
						break;

					int id = int.Parse(neighborid);

					mapfield.NeighborIds.Add(id);
				}

				foreach (string neighborid in parts[2].Split(','))
				{
					if (neighborid == "")
						break;

					int id = int.Parse(neighborid);

					mapfield.BridgesIds.Add(id);
					// Every bridge starts locked. The walks in this class only cross a bridge
					// whose Locked entry is false, and they index Locked by bridge id, so each
					// bridge id needs an entry here.
					mapfield.Locked[id] = true;
				}

				mapfield.Color = (FieldColor)System.Enum.Parse(typeof(FieldColor), parts[3]);
                mapfield.XCoordinate = Convert.ToInt32(parts[4]);
                mapfield.YCoordinate = Convert.ToInt32(parts[5]);
				mapfield.CityIndex = -1;

				// A repeated id replaces the earlier field in Fields, but its id is still appended
				// to the color list a second time.
				newmap.Fields[mapfield.Id] = mapfield;

				// River fields are stored in Fields but are not indexed by color.
				if (mapfield.Color != FieldColor.River)
					newmap.FieldIdsByColor[mapfield.Color].Add(mapfield.Id);
			}

			return newmap;
		}

		/// <summary>
		/// Decides whether the player's group that contains fieldId founds a new city. It returns
		/// false early when the player has fewer than 3 fields or no city bonus has BonusLeft. If
		/// any connected field already has a CityIndex, the group joins that city and the method
		/// returns false. Otherwise it sums building power: House 1, Tradehouse or Temple 2, Castle
		/// or Sanctuary 3, plus 1 for Yetis. For example, two houses, a tradehouse and a temple
		/// give 6 across 4 fields, which founds a city when CityPowerCost is 6. With justchecking
		/// true, nothing is written and the return value is the same.
		/// </summary>
		public static bool CheckForCity(TXMMap map, Game game, Player player, int fieldId, bool justchecking = false)
		{
			// Minimum group size. A Sanctuary anywhere in the group lowers it to 3.
			int minCityFieldCount = 4;

			if (player.OwnedFields.Count < 3)
				return false;

			bool bonusAvailable = false; ;
			for (int i = 0; i < game.AllCityBoni.Count; i++)
			{
				if (game.AllCityBoni[i].BonusLeft > 0)
				{
					bonusAvailable = true;
					break;
				}
			}
			if (!bonusAvailable)
				return false;

			var field = map.Fields[fieldId];
			// The start field is included even if its Owner is not yet the player, so a freshly
			// placed field still connects its neighbors.
			var connectedOwnedFields = GetConnectedOwnedFields(map, field, player.Id);

			int cityIndex = -1;
			int buildingPower = 0;
			foreach (var ownedfield in connectedOwnedFields)
			{
				// Summing stops at the first field that already has a city, because that branch
				// returns false no matter what the power is.
				if (ownedfield.CityIndex > -1)
				{
					cityIndex = ownedfield.CityIndex;
					break;
				}

				switch (ownedfield.Building)
				{
					case BuildingType.House:
						buildingPower += 1;
						break;
					case BuildingType.Tradehouse:
					case BuildingType.Temple:
						buildingPower += 2;
						break;
					case BuildingType.Castle:
					case BuildingType.Sanctuary:
						buildingPower += 3;
						if (player.Faction == FactionType.Yetis)
							buildingPower += 1;

						if (ownedfield.Building == BuildingType.Sanctuary)
							minCityFieldCount = 3;
						break;
				}
			}

			if (cityIndex != -1)
			{
				if (!justchecking)
				{
					// Joining an existing city: the new field and every member without a city take
					// over that index. Members already in a city keep their own index.
					field.CityIndex = cityIndex;
					foreach (var ownedfield in connectedOwnedFields)
					{
						if (ownedfield.CityIndex == -1)
							ownedfield.CityIndex = cityIndex;
					}
				}

				return false;
			}

			if (buildingPower >= player.CityPowerCost && connectedOwnedFields.Count >= minCityFieldCount)
			{
				if (!justchecking)
				{
					// The new city's id comes from the game's shared object counter, so it cannot
					// collide with other indices handed out by that counter.
					int nextObjectIndex = GameLogicController.GetNextObjectIndex(game);

					foreach (var ownedfield in connectedOwnedFields)
						ownedfield.CityIndex = nextObjectIndex;

					// Inserting at position 0 makes the city-bonus choice the next queued action,
					// ahead of anything already enqueued.
					game.RoundDescription.EnqueuedActions.Insert(0, new ChoseCityBonusAction() { CityId = nextObjectIndex });
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// Flood fill from startfield through fields owned by playerId, crossing neighbors and
		/// unlocked bridges. The start field is always returned and expanded, whoever owns it.
		/// Fields owned by someone else are marked done but are neither returned nor expanded, so
		/// they act as walls.
		/// </summary>
		static List<MapField> GetConnectedOwnedFields(TXMMap map, MapField startfield, Guid playerId)
		{
			var fields = map.Fields;
			List<MapField> owned = new List<MapField>();

			Queue<int> todo = new Queue<int>();
			List<int> done = new List<int>();
			todo.Enqueue(startfield.Id);
			while (todo.Count > 0)
			{
				var field = fields[todo.Dequeue()];
				// A field can be queued more than once before it is dequeued, so this check stops
				// it from being added twice.
				if (done.Contains(field.Id))
					continue;

				done.Add(field.Id);

				if (field.Owner == playerId || field == startfield)
				{
					owned.Add(field);

					foreach (int neighborId in field.NeighborIds)
					{
						if (!done.Contains(neighborId))
							todo.Enqueue(neighborId);
					}

					foreach (int neighborId in field.BridgesIds)
					{
						if (!done.Contains(neighborId) && !field.Locked[neighborId])
							todo.Enqueue(neighborId);
					}
				}
			}

			return owned;
		}

		/// <summary>
		/// Collects the distinct non-empty owners other than the field's own owner, first from
		/// direct neighbors and then from unlocked bridges, in the order they are first seen. If
		/// the field itself is unowned, every owner found counts as foreign. With stopatfirst, the
		/// list returns as soon as it holds one owner.
		/// </summary>
		public static List<Guid> GetForeignNeighbors(Game game, int fieldId, bool stopatfirst)
		{
			var map = game.Map;
			var field = map.Fields[fieldId];
			var owner = field.Owner;

			List<Guid> result = new List<Guid>();
			foreach (int id in field.NeighborIds)
			{
				Guid foreignowner = map.Fields[id].Owner;
				if (foreignowner != Guid.Empty && foreignowner != owner && !result.Contains(foreignowner))
				{
					result.Add(foreignowner);
					if (stopatfirst)
						return result;
				}
			}

			foreach (int id in field.BridgesIds)
			{
				if (field.Locked[id])
					continue;

				Guid foreignowner = map.Fields[id].Owner;
				if (foreignowner != Guid.Empty && foreignowner != owner && !result.Contains(foreignowner))
				{
					result.Add(foreignowner);
					if (stopatfirst)
						return result;
				}
			}

			return result;
		}

		/// <summary>
		/// Walks outward from all owned fields, but only continues through the player's own fields.
		/// It counts the fields it reaches that the player does not own and that have no building,
		/// a Tradehouse or a Temple; this includes empty unowned fields. Those fields end the walk,
		/// as do foreign fields with any other building, which are not counted.
		/// </summary>
		public static int UpgradableNeighbors(Game game, Player player)
		{
			List<MapField> upgradablefields = new List<MapField>();

			Queue<int> todo = new Queue<int>();
			List<int> done;

			foreach (int ownedfieldid in player.OwnedFields)
			{
				todo.Enqueue(ownedfieldid);
			}

			// done is filled as fields are dequeued, so a field seen from several owned fields is
			// counted once.
			done = new List<int>();

			while (todo.Count > 0)
			{
				var field = game.Map.Fields[todo.Dequeue()];
				if (done.Contains(field.Id))
					continue;

				done.Add(field.Id);

				if (field.Owner != player.Id && (field.Building == BuildingType.None || field.Building == BuildingType.Tradehouse || field.Building == BuildingType.Temple))
				{
					upgradablefields.Add(field);
				}
				else
				{
					if (field.Owner == player.Id)
					{
						foreach (var id in field.NeighborIds)
						{
							if (!done.Contains(id))
								todo.Enqueue(id);
						}

						foreach (var id in field.BridgesIds)
						{
							if (!done.Contains(id) && !field.Locked[id])
								todo.Enqueue(id);
						}
					}
				}
			}

			return upgradablefields.Count;
		}

		/// <summary>
		/// Only direct NeighborIds count here; bridges do not add mana. Example for Yetis: a house,
		/// a temple and a castle next to the field give 1 + 2 + 4 = 7. With ManaPool2 at 2 and
		/// ManaPool1 at 0, the cap is 2, so the method returns 2.
		/// </summary>
		public static int GetManaGain(TXMMap map, int fieldId, Player activeplayer, bool dontLimit)
		{
			var fieldToConvert = map.Fields[fieldId];

			// Sum the building power of the tiles that produce mana and are not the converting tile
			int neighborPower = 0;
			foreach (int neighbor in fieldToConvert.NeighborIds)
			{
				var field = map.Fields[neighbor];
				if (field.Owner != activeplayer.Id)
					continue;

				switch (field.Building)
				{
					case BuildingType.House:
						neighborPower += 1;
						break;
					case BuildingType.Tradehouse:
					case BuildingType.Temple:
						neighborPower += 2;
						break;
					case BuildingType.Castle:
					case BuildingType.Sanctuary:
						neighborPower += 3;
						if (activeplayer.Faction == FactionType.Yetis)
							neighborPower++;
						break;
				}
			}

			// dontLimit returns the raw sum, ignoring the player's pools.
			if (dontLimit)
				return neighborPower;

			// Capped by Ressources[(int)RessourceType.ManaPool2] + 2 * Ressources[(int)RessourceType.ManaPool1]. For example, 3 and 1 allow 3 + 2 = 5.
			int powerBasedLimit = activeplayer.Ressources[(int)RessourceType.ManaPool2] + 2 * activeplayer.Ressources[(int)RessourceType.ManaPool1];

			return Math.Min(neighborPower, powerBasedLimit);
		}

		/// <summary>
		/// Indexed [fromColor, targetColor] by the int value of FieldColor. Only colors whose value
		/// is 0 to 6 fit; any other value throws IndexOutOfRangeException.
		/// </summary>
		public static int[,] colorDistance = new int[,]
			{
				{ 0, 1, 2, 3, 3, 2, 1 },
				{ 1, 0, 1, 2, 3, 3, 2 },
				{ 2, 1, 0, 1, 2, 3, 3 },
				{ 3, 2, 1, 0, 1, 2, 3 },
				{ 3, 3, 2, 1, 0, 1, 2 },
				{ 2, 3, 3, 2, 1, 0, 1 },
				{ 1, 2, 3, 3, 2, 1, 0 }
			};

		/// <summary>
		/// Equal colors return 0 before any remapping, so Ice to Ice costs nothing. fromcolor is
		/// never remapped, so it must be a color that fits the table.
		/// </summary>
		public static int GetTerraformSteps(FieldColor targetcolor, FieldColor fromcolor, Game game)
		{
			if (targetcolor == fromcolor)
				return 0;

			FieldColor mappedTargetColor = targetcolor;

			// Changes the target color if the round scrolls state otherwise
			if (targetcolor == FieldColor.Ice)
			{
				mappedTargetColor = game.ColorToIce;
			}

			if (targetcolor == FieldColor.Colorless)
			{
				mappedTargetColor = game.ColorToColorless;
			}

			// An Ice target costs at least 1. If ColorToIce is Desert and the field is Desert, the
			// table gives 0, but the method returns 1.
			return Math.Max(colorDistance[(int)fromcolor, (int)mappedTargetColor], targetcolor == FieldColor.Ice ? 1 : 0);
		}

		/// <summary>
		/// Reads the cached OpenFieldsInRange. It returns true as soon as one open field has no
		/// direct neighbor owned by anyone, the player included. Bridges are not checked, and an
		/// empty list returns false.
		/// </summary>
		public static bool AnyOpenFieldsWithoutNeighborsInRange(Game game, Player player)
		{
			for (int openfieldstep = 0; openfieldstep < player.OpenFieldsInRange.Count; openfieldstep++)
			{
				int openFieldId = player.OpenFieldsInRange[openfieldstep];

				MapField field = game.Map.Fields[openFieldId];

				bool foundFieldWithNeighbor = false;

				for (int neighbor = 0; neighbor < field.NeighborIds.Count; neighbor++)
				{
					int neighborId = field.NeighborIds[neighbor];
					if (game.Map.Fields[neighborId].Owner != Guid.Empty)
					{
						foundFieldWithNeighbor = true;
						break;
					}
				}

				if (!foundFieldWithNeighbor)
					return true;
			}

			return false;
		}

		/// <summary>
		/// Returns true as soon as any open field has a direct neighbor with an owner. On a mixed
		/// list, this method and the one above can both return true.
		/// </summary>
		public static bool AnyOpenFieldsWithNeighborsInRange(Game game, Player player)
		{
			for (int openfieldstep = 0; openfieldstep < player.OpenFieldsInRange.Count; openfieldstep++)
			{
				int openFieldId = player.OpenFieldsInRange[openfieldstep];

				MapField field = game.Map.Fields[openFieldId];

				for (int neighbor = 0; neighbor < field.NeighborIds.Count; neighbor++)
				{
					int neighborId = field.NeighborIds[neighbor];
					if (game.Map.Fields[neighborId].Owner != Guid.Empty)
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Compares the stored color as it is, with no Ice or Colorless remapping. An empty list
		/// gives false.
		/// </summary>
		public static bool AnyFieldOfColorInRange(Game game, Player player, FieldColor color)
		{
			for (int openfieldstep = 0; openfieldstep < player.OpenFieldsInRange.Count; openfieldstep++)
			{
				int openFieldId = player.OpenFieldsInRange[openfieldstep];
				if (game.Map.Fields[openFieldId].Color == color)
					return true;
			}

			return false;
		}

		/// <summary>
		/// Rebuilds OpenFieldsInRange. The walk starts from every owned field at distance 0. River
		/// hexes are entered only while the distance is below range, and each river hop adds 1.
		/// Land neighbors are recorded but never queued. So the result holds land next to owned
		/// fields, targets of unlocked bridges, and land reachable by at most range river hops.
		/// Example with range 1: owned A, river R, land L. R is queued at distance 1, and when R is
		/// dequeued, L is added. With range 0, only direct neighbors and bridges count.
		/// </summary>
		public static void SetOpenFieldsInRange(Game game, Player player, bool ignorebonus = false)
		{
			player.OpenFieldsInRange.Clear();

			// Only these factions may list Volcano fields, and the next line does the same for
			// Ice.
			bool canCrossVolcano = player.Faction == FactionType.Acolytes || player.Faction == FactionType.Dragonlords;
			bool canCrossIce = player.Faction == FactionType.IceMaidens || player.Faction == FactionType.Yetis;

			Queue<int> todo = new Queue<int>();
			Dictionary<int, int> distances = new Dictionary<int, int>();
			List<int> done = new List<int>();

			int range = player.CurrentBoat;
			// A scroll index of -1 means no round scroll applies. ignorebonus also leaves out the
			// scroll's boat bonus.
			if (player.CurrentRoundScrollIndex != -1 && !ignorebonus)
				range += game.RoundScrolls[player.CurrentRoundScrollIndex].BoatBonus;

			for (int i = 0; i < player.OwnedFields.Count; i++)
			{
				int id = player.OwnedFields[i];
				// start fields have a distance of 0
				distances[id] = 0;
				todo.Enqueue(id);
			}

			// We always move away from our starting fields with increasing distances
			while (todo.Count > 0)
			{
				int continueFromId = todo.Dequeue();
				done.Add(continueFromId);

				MapField continueFromField = game.Map.Fields[continueFromId];

				// A dequeued field is listed itself only when it is unowned, not River, and its
				// Ice or Volcano color is allowed for the faction.
				if (distances[continueFromId] < range && continueFromField.Owner == Guid.Empty &&
					continueFromField.Color != FieldColor.River &&
					(continueFromField.Color != FieldColor.Ice || canCrossIce) &&
					(continueFromField.Color != FieldColor.Volcano || canCrossVolcano))
				{
					player.OpenFieldsInRange.Add(continueFromField.Id);
				}

				for (int neighborseq = 0; neighborseq < continueFromField.NeighborIds.Count; neighborseq++)
				{
					int neighborId = continueFromField.NeighborIds[neighborseq];
					// Land neighbors are added to done as soon as they are seen, so each is listed
					// at most once here.
					if (!done.Contains(neighborId))
					{
						MapField neighborfield = game.Map.Fields[neighborId];

						if (neighborfield.Color == FieldColor.River)
						{
							if (distances[continueFromId] < range)
							{
								int newDistance = distances[continueFromId] + 1;
								// A river is queued again only when it is reached by a shorter
								// path, so the distance it passes on is the smallest one found so
								// far.
								if (!distances.ContainsKey(neighborId) || distances[neighborId] > newDistance)
								{
									todo.Enqueue(neighborId);
									distances[neighborId] = newDistance;
								}
							}
						}
						else
						{
							if (neighborfield.Owner == Guid.Empty &&
								(neighborfield.Color != FieldColor.Ice || canCrossIce) &&
								(neighborfield.Color != FieldColor.Volcano || canCrossVolcano))
							{
								player.OpenFieldsInRange.Add(neighborfield.Id);
							}

							done.Add(neighborId);
						}
					}
				}

				for (int bridgeseq = 0; bridgeseq < continueFromField.BridgesIds.Count; bridgeseq++)
				{
					int bridgeId = continueFromField.BridgesIds[bridgeseq];
					if (!continueFromField.Locked[bridgeId] && !done.Contains(bridgeId))
					{
						MapField bridgefield = game.Map.Fields[bridgeId];

						if (bridgefield.Owner == Guid.Empty &&
							(bridgefield.Color != FieldColor.Ice || canCrossIce) &&
							(bridgefield.Color != FieldColor.Volcano || canCrossVolcano))
						{
							player.OpenFieldsInRange.Add(bridgefield.Id);
						}

						done.Add(bridgeId);
					}
				}
			}

			// This must stay after the walk, because the teleport pass leaves out fields that are
			// already in OpenFieldsInRange.
			if (player.Faction == FactionType.Dwarves || player.Faction == FactionType.Fakirs)
			{
				SetOwnOpenFieldsInTeleportRange(game, player);
			}
		}

		/// <summary>
		/// Lists unowned fields next to at least one River hex whose color is in the passable set,
		/// reached the same way as in SetOpenFieldsInRange. The passable set is ColorToColorless
		/// plus one color for each CanBuildOn ability the player has. Unlike SetOpenFieldsInRange,
		/// the range always adds the current round scroll's BoatBonus, so CurrentRoundScrollIndex
		/// must point at a valid scroll. With stopatfirst, the method returns after the first hit.
		/// </summary>
		public static List<int> GetOpenFieldsInRiverwalkerRange(Game game, Player player, bool stopatfirst = false)
		{
			List<FieldColor> passableFieldColors = new List<FieldColor>();
			passableFieldColors.Add(game.ColorToColorless);

			for (int i = 0; i < player.SpecialAbilities.Count; i++)
			{
				switch (player.SpecialAbilities[i])
				{
					case SpecialAbility.CanBuildOnDesert:
						passableFieldColors.Add(FieldColor.Desert);
						break;
					case SpecialAbility.CanBuildOnFields:
						passableFieldColors.Add(FieldColor.Fields);
						break;
					case SpecialAbility.CanBuildOnForest:
						passableFieldColors.Add(FieldColor.Forest);
						break;
					case SpecialAbility.CanBuildOnLake:
						passableFieldColors.Add(FieldColor.Lake);
						break;
					case SpecialAbility.CanBuildOnMountain:
						passableFieldColors.Add(FieldColor.Mountain);
						break;
					case SpecialAbility.CanBuildOnSwamp:
						passableFieldColors.Add(FieldColor.Swamp);
						break;
					case SpecialAbility.CanBuildOnWasteland:
						passableFieldColors.Add(FieldColor.Wasteland);
						break;
				}
			}

			List<int> result = new List<int>();

			Dictionary<int, int> distances = new Dictionary<int, int>();
			List<int> done = new List<int>();

			int range = player.CurrentBoat + game.RoundScrolls[player.CurrentRoundScrollIndex].BoatBonus;

			for (int i = 0; i < player.OwnedFields.Count; i++)
			{
				int id = player.OwnedFields[i];
				// start fields have a distance of 0
				distances[id] = 0;
			}

			// We always move away from our starting fields with increasing distances
			while (distances.Count > 0)
			{
				// pop the first elem
				KeyValuePair<int, int> continuefrom = distances.First();
				distances.Remove(continuefrom.Key);

				int continueFromId = continuefrom.Key;
				done.Add(continueFromId);

				MapField continueFromField = game.Map.Fields[continueFromId];

				// The dequeued field is listed only when it is within range, unowned, passable and
				// touches a river.
				if (continuefrom.Value < range && continueFromField.Owner == Guid.Empty && passableFieldColors.Contains(continueFromField.Color))
				{
					// Because one may only build next to rivers, we can simplify this algorithm drastically
					bool anyNeighbourIsARiver = false;
					foreach (int neighborid in continueFromField.NeighborIds)
					{
						if (game.Map.Fields[neighborid].Color == FieldColor.River)
						{
							anyNeighbourIsARiver = true;
							break;
						}
					}
					if (anyNeighbourIsARiver)
					{
						result.Add(continueFromField.Id);
						if (stopatfirst)
							return result;
					}
				}

				for (int neighborseq = 0; neighborseq < continueFromField.NeighborIds.Count; neighborseq++)
				{
					int neighborId = continueFromField.NeighborIds[neighborseq];
					if (!done.Contains(neighborId))
					{
						MapField neighborfield = game.Map.Fields[neighborId];

						if (neighborfield.Color == FieldColor.River)
						{
							if (continuefrom.Value < range)
							{
								int newDistance = continuefrom.Value + 1;
								if (!distances.ContainsKey(neighborId) || distances[neighborId] > newDistance)
								{
									// Adding the key is what queues the river, and a shorter
									// distance overwrites a pending entry.
									distances[neighborId] = newDistance;
								}
							}
						}
						else
						{
							if (neighborfield.Owner == Guid.Empty)
							{
								// Because one may only build next to rivers, we can simplify this algorithm drastically
								if (passableFieldColors.Contains(neighborfield.Color))
								{
									bool anyNeighbourIsARiver = false;
									foreach (int neighborid in neighborfield.NeighborIds)
									{
										if (game.Map.Fields[neighborid].Color == FieldColor.River)
										{
											anyNeighbourIsARiver = true;
											break;
										}
									}
									if (anyNeighbourIsARiver)
									{
										result.Add(neighborfield.Id);
										if (stopatfirst)
											return result;
									}
								}

							}

							// Land is marked done whether or not it qualified, so it is never
							// examined again from another side.
							done.Add(neighborId);
						}
					}
				}

				for (int bridgeseq = 0; bridgeseq < continueFromField.BridgesIds.Count; bridgeseq++)
				{
					int bridgeId = continueFromField.BridgesIds[bridgeseq];
					if (!continueFromField.Locked[bridgeId] && !done.Contains(bridgeId))
					{
						MapField bridgefield = game.Map.Fields[bridgeId];

						if (bridgefield.Owner == Guid.Empty && passableFieldColors.Contains(bridgefield.Color))
						{
							bool anyNeighbourIsARiver = false;
							foreach (int neighborid in bridgefield.NeighborIds)
							{
								if (game.Map.Fields[neighborid].Color == FieldColor.River)
								{
									anyNeighbourIsARiver = true;
									break;
								}
							}
							if (anyNeighbourIsARiver)
							{
								result.Add(bridgefield.Id);
								if (stopatfirst)
									return result;
							}
						}

						done.Add(bridgeId);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Uses only the cached list. ignoreHomefield false returns true for any non-empty list.
		/// Otherwise it looks for an open field whose color differs from the home color, with a
		/// Colorless home read as ColorToColorless. For a Swamp home and only Swamp open fields, it
		/// returns false.
		/// </summary>
		public static bool AnyOpenFieldsInRange(Game game, Player player, bool ignoreHomefield)
		{
			if (player.OpenFieldsInRange.Count == 0)
				return false;

			if (!ignoreHomefield)
				return true;

			var ignoredcolor = ignoreHomefield ? player.Homefield : FieldColor.None;
			if (ignoreHomefield && player.Homefield == FieldColor.Colorless)
				ignoredcolor = game.ColorToColorless;

			for (int i = 0; i < player.OpenFieldsInRange.Count; i++)
			{
				var id = player.OpenFieldsInRange[i];
				if (game.Map.Fields[id].Color != ignoredcolor)
					return true;
			}

			return false;
		}

		/// <summary>
		/// Picks the color a field becomes after spending some shovels toward targetcolor, via
		/// bestColor[from, target, shovels]. An Ice target becomes ColorToIce and comes straight
		/// back for 3 shovels, before the shovel check. Following the table's labels, desert toward
		/// forest gives 6 (wasteland) with 1 shovel and 5 (mountain) with 2. Each row's 0-shovel
		/// entry is the field's own color.
		/// </summary>
		public static FieldColor GetBestTerraformColor(Game game, MapField field, FieldColor targetcolor, int shovels)
		{
			if (targetcolor == FieldColor.Ice)
			{
				targetcolor = game.ColorToIce;
				if (shovels == 3)
					return targetcolor;
			}
			if (targetcolor == FieldColor.Colorless)
				targetcolor = game.ColorToColorless;

			// Past this point, shovels must be 0, 1 or 2 to index the table. A negative value
			// throws IndexOutOfRangeException.
			if (shovels > 2)
				throw new Exception("Trying to terraform with " + shovels + " shovels");

			return (FieldColor)bestColor[(int)field.Color, (int)targetcolor, shovels];
		}


		/// <summary>
		/// Three-dimensional table: [from color 0–6, target color 0–6, shovels 0–2]. Each entry is
		/// a FieldColor value stored as an int and cast back by the caller.
		/// </summary>
		public static int[,,] bestColor =
			{
				//fromColor:desert => targetColor
				{
					//0 => desert
					{0, 0, 0},
					//1 => fields
					{0, 1, 1},   
					//2 => swamp
					{0, 1, 2},
					//3 => lake
					{0, 1, 2},
					//4 => forest
					{0, 6, 5},
					//5 => mountain
					{0, 6, 5},
					//6 => wasteland
					{0, 6, 6}
				},
				//fromColor:fields => targetColor
				{
					//0 => desert
					{1, 0, 0},
					//1 => fields
					{1, 1, 1},   
					//2 => swamp
					{1, 2, 2},
					//3 => lake
					{1, 2, 3},
					//4 => forest
					{1, 2, 3},
					//5 => mountain
					{1, 0, 6},
					//6 => wasteland
					{1, 0, 6}
				},
				//fromColor:swamp => targetColor
				{
					//0 => desert
					{2, 1, 0},
					//1 => fields
					{2, 1, 1},   
					//2 => swamp
					{2, 2, 2},
					//3 => lake
					{2, 3, 3},
					//4 => forest
					{2, 3, 4},
					//5 => mountain
					{2, 3, 4},
					//6 => wasteland
					{2, 1, 0}
				},
				//fromColor:lake => targetColor
				{
					//0 => desert
					{3, 2, 1},
					//1 => fields
					{3, 2, 1},   
					//2 => swamp
					{3, 2, 2},
					//3 => lake
					{3, 3, 3},
					//4 => forest
					{3, 4, 4},
					//5 => mountain
					{3, 4, 5},
					//6 => wasteland
					{3, 4, 5},
				},
				//fromColor:forest => targetColor
				{
					//0 => desert
					{4, 5, 6},
					//1 => fields
					{4, 3, 2},   
					//2 => swamp
					{4, 3, 2},
					//3 => lake
					{4, 3, 3},
					//4 => forest
					{4, 4, 4},
					//5 => mountain
					{4, 5, 5},
					//6 => wasteland
					{4, 5, 6}
				},
				//fromColor:mountain => targetColor
				{
					//0 => desert
					{5, 6, 0},
					//1 => fields
					{5, 6, 0},   
					//2 => swamp
					{5, 4, 3},
					//3 => lake
					{5, 4, 3},
					//4 => forest
					{5, 4, 4},
					//5 => mountain
					{5, 5, 5},
					//6 => wasteland
					{5, 6, 6},
				},
				//fromColor:wasteland => targetColor
				{
					//0 => desert
					{6, 0, 0},
					//1 => fields
					{6, 0, 1},   
					//2 => swamp
					{6, 0, 1},
					//3 => lake
					{6, 5, 4},
					//4 => forest
					{6, 5, 4},
					//5 => mountain
					{6, 5, 5},
					//6 => wasteland
					{6, 6, 6},
				}
			};

		/// <summary>
		/// Same shape and same entries as bestColor, indexed the same way.
		/// </summary>
		public static int[,,] colorsAwayFromBase =
			{
				{
					{0, 0, 0},
					{0, 1, 1},
					{0, 1, 2},
					{0, 1, 2},
					{0, 6, 5},
					{0, 6, 5},
					{0, 6, 6}
				},
				{
					{1, 0, 0},
					{1, 1, 1},
					{1, 2, 2},
					{1, 2, 3},
					{1, 2, 3},
					{1, 0, 6},
					{1, 0, 6}
				},
				{
					{2, 1, 0},
					{2, 1, 1},
					{2, 2, 2},
					{2, 3, 3},
					{2, 3, 4},
					{2, 3, 4},
					{2, 1, 0}
				},
				{
					{3, 2, 1},
					{3, 2, 1},
					{3, 2, 2},
					{3, 3, 3},
					{3, 4, 4},
					{3, 4, 5},
					{3, 4, 5}
				},
				{
					{4, 5, 6},
					{4, 3, 2},
					{4, 3, 2},
					{4, 3, 3},
					{4, 4, 4},
					{4, 5, 5},
					{4, 5, 6}
				},
				{
					{5, 6, 0},
					{5, 6, 0},
					{5, 4, 3},
					{5, 4, 3},
					{5, 4, 4},
					{5, 5, 5},
					{5, 6, 6}
				},
				{
					{6, 0, 0},
					{6, 0, 1},
					{6, 0, 1},
					{6, 5, 4},
					{6, 5, 4},
					{6, 5, 5},
					{6, 6, 6}
				}
			};

		/// <summary>
		/// Finds the size of the player's largest group of fields. Owned fields stay linked through
		/// direct adjacency and owned bridge targets. Gaps can also be crossed over River while the
		/// distance is below the boat range or teleportRange, or over other land while it is below
		/// teleportRange. Entering an owned field resets the distance to 0. Example with
		/// TeleportRange 2 (teleportRange 1): one foreign field can sit between two owned fields,
		/// but two in a row break the link.
		/// </summary>
		public static int GetLargestCombinedFields(TXMMap map, Player player)
		{
			int largestCombinedFields = 0;
			int combinedFields = 0;

			Queue<int> todo = new Queue<int>();
			Dictionary<int, int> distances = new Dictionary<int, int>();
			List<int> done = new List<int>();
			// Owned fields reached by a walk are removed from here, so each group is started and
			// counted only once.
			List<int> remainingFields = new List<int>(player.OwnedFields);

			int boatRange = player.CurrentBoat;
			int teleportRange = player.TeleportRange - 1;

			// done and distances are shared by all groups, so a gap field already crossed for one
			// group is skipped when another group's walk reaches it.
			while (remainingFields.Count > 0)
			{
				todo.Enqueue(remainingFields[0]);
				distances[remainingFields[0]] = 0;
				remainingFields.RemoveAt(0);
				combinedFields = 0;

				while (todo.Count > 0)
				{
					int continueFromId = todo.Dequeue();
					if (done.Contains(continueFromId))
						continue;
					done.Add(continueFromId);

					MapField continueFromField = map.Fields[continueFromId];

					if (continueFromField.Owner == player.Id)
					{
						combinedFields++;
						remainingFields.Remove(continueFromField.Id);
					}

					for (int neighborseq = 0; neighborseq < continueFromField.NeighborIds.Count; neighborseq++)
					{
						int neighborId = continueFromField.NeighborIds[neighborseq];

						// Before expanding, the stored distance of the current field is lowered
						// using any neighbor already labelled one hop closer.
						if (distances.ContainsKey(neighborId) && distances[continueFromId] > distances[neighborId] + 1)
						{
							distances[continueFromId] = distances[neighborId] + 1;
						}
					}

					for (int neighborseq = 0; neighborseq < continueFromField.NeighborIds.Count; neighborseq++)
					{
						int neighborId = continueFromField.NeighborIds[neighborseq];
						if (done.Contains(neighborId))
							continue;

						MapField neighborfield = map.Fields[neighborId];

						if (neighborfield.Color == FieldColor.River)
						{
							if (distances[continueFromId] < boatRange || distances[continueFromId] < teleportRange)
							{
								int newDistance = distances[continueFromId] + 1;
								if (!distances.ContainsKey(neighborId) || distances[neighborId] > newDistance)
								{
									todo.Enqueue(neighborId);
									distances[neighborId] = newDistance;
								}
							}
						}
						else if (neighborfield.Owner == player.Id)
						{
							todo.Enqueue(neighborId);
							// An owned neighbor is queued at distance 0, so the crossing budget
							// starts over from it.
							distances[neighborId] = 0;
						}
						else if (distances[continueFromId] < teleportRange)
						{
							int newDistance = distances[continueFromId] + 1;
							if (!distances.ContainsKey(neighborId) || distances[neighborId] > newDistance)
							{
								todo.Enqueue(neighborId);
								distances[neighborId] = newDistance;
							}
						}
					}

					for (int bridgeseq = 0; bridgeseq < continueFromField.BridgesIds.Count; bridgeseq++)
					{
						int bridgeId = continueFromField.BridgesIds[bridgeseq];
						if (!continueFromField.Locked[bridgeId] && !done.Contains(bridgeId) && map.Fields[bridgeId].Owner == player.Id)
						{
							todo.Enqueue(bridgeId);
							distances[bridgeId] = 0;
						}
					}
				}

				if (combinedFields > largestCombinedFields)
					largestCombinedFields = combinedFields;
			}

			return largestCombinedFields;
		}

		/// <summary>
		/// Returns the seven land colors starting at homecolor and continuing in the fixed cycle
		/// Desert, Fields, Swamp, Lake, Forest, Mountain, Wasteland. For a Lake home, the order is
		/// Lake, Forest, Mountain, Wasteland, Desert, Fields, Swamp. None is treated as Desert, and
		/// any other non-land color throws.
		/// </summary>
		public static List<FieldColor> GetSortedColors(FieldColor homecolor)
		{
			if (homecolor == FieldColor.None)
				homecolor = FieldColor.Desert;

			switch (homecolor)
			{
				case FieldColor.Desert:
					return new List<FieldColor> { FieldColor.Desert, FieldColor.Fields, FieldColor.Swamp, FieldColor.Lake, FieldColor.Forest, FieldColor.Mountain, FieldColor.Wasteland };
				case FieldColor.Fields:
					return new List<FieldColor> { FieldColor.Fields, FieldColor.Swamp, FieldColor.Lake, FieldColor.Forest, FieldColor.Mountain, FieldColor.Wasteland, FieldColor.Desert };
				case FieldColor.Swamp:
					return new List<FieldColor> { FieldColor.Swamp, FieldColor.Lake, FieldColor.Forest, FieldColor.Mountain, FieldColor.Wasteland, FieldColor.Desert, FieldColor.Fields };
				case FieldColor.Lake:
					return new List<FieldColor> { FieldColor.Lake, FieldColor.Forest, FieldColor.Mountain, FieldColor.Wasteland, FieldColor.Desert, FieldColor.Fields, FieldColor.Swamp };
				case FieldColor.Forest:
					return new List<FieldColor> { FieldColor.Forest, FieldColor.Mountain, FieldColor.Wasteland, FieldColor.Desert, FieldColor.Fields, FieldColor.Swamp, FieldColor.Lake };
				case FieldColor.Mountain:
					return new List<FieldColor> { FieldColor.Mountain, FieldColor.Wasteland, FieldColor.Desert, FieldColor.Fields, FieldColor.Swamp, FieldColor.Lake, FieldColor.Forest };
				case FieldColor.Wasteland:
					return new List<FieldColor> { FieldColor.Wasteland, FieldColor.Desert, FieldColor.Fields, FieldColor.Swamp, FieldColor.Lake, FieldColor.Forest, FieldColor.Mountain };
				default:
					throw new Exception("Can't get sorted colors for: " + homecolor);
			}
		}

        /// <summary>
        /// Rebuilds FieldsInTeleportRange. The walk goes from the owned fields across NeighborIds
        /// only, through any field type, up to TeleportRange hops. A field is listed when it is at
        /// distance 1 to range, unowned, and not River, Volcano or Ice. It must also not already be
        /// in OpenFieldsInRange and have no neighbor owned by the player. So only fields that can
        /// be reached by teleport alone are listed. Example with range 2: a hex two steps away that
        /// the boat cannot reach is listed, while a direct neighbor is not.
        /// </summary>
        public static void SetOwnOpenFieldsInTeleportRange(Game game, Player player)
        {
            int range = player.TeleportRange;

            player.FieldsInTeleportRange.Clear();

            Dictionary<int, int> distances = new Dictionary<int, int>();
            Queue<int> todo = new Queue<int>();
            List<int> done = new List<int>();

            for (int i = 0; i < player.OwnedFields.Count; i++)
            {
                int id = player.OwnedFields[i];
                distances[id] = 0;
                todo.Enqueue(id);
            }

            while (todo.Count > 0)
            {
                int continueFromId = todo.Dequeue();
                // A field can be queued twice before it is dequeued, so this skips the second
                // copy.
                if (done.Contains(continueFromId))
                    continue;
                done.Add(continueFromId);

                MapField continuefromField = game.Map.Fields[continueFromId];

                if (distances[continueFromId] > 0 &&
                    distances[continueFromId] <= range &&
                    continuefromField.Owner == Guid.Empty &&
                    continuefromField.Color != FieldColor.River &&
                    continuefromField.Color != FieldColor.Volcano &&
                    continuefromField.Color != FieldColor.Ice)
                {
                    bool hasConnection = true;

                    if (player.OpenFieldsInRange.Contains(continuefromField.Id))
                    {
                        hasConnection = false;

                    }
                    else
                    {
                        for (int neighborseq = 0; neighborseq < continuefromField.NeighborIds.Count; neighborseq++)
                        {
                            int neighborId = continuefromField.NeighborIds[neighborseq];
                            if (game.Map.Fields[neighborId].Owner == player.Id)
                            {
                                hasConnection = false;
                                break;
                            }
                        }
                    }

                    if (hasConnection)
                        player.FieldsInTeleportRange.Add(continuefromField.Id);
                }

                for (int neighborseq = 0; neighborseq < continuefromField.NeighborIds.Count; neighborseq++)
                {
                    int neighborId = continuefromField.NeighborIds[neighborseq];

                    // Runs after the inclusion test, so a lowered value only changes the distances
                    // handed on to neighbors.
                    if (distances.ContainsKey(neighborId) && distances[continueFromId] > distances[neighborId] + 1)
                    {
                        distances[continueFromId] = distances[neighborId] + 1;
                    }
                }

                for (int neighborseq = 0; neighborseq < continuefromField.NeighborIds.Count; neighborseq++)
                {
                    int neighborId = continuefromField.NeighborIds[neighborseq];
                    // Expansion stops when the distance equals range, which keeps every queued
                    // field within range.
                    if (!done.Contains(neighborId) && distances[continueFromId] < range)
                    {
                        int newdistance = distances[continueFromId] + 1;
                        if (!distances.ContainsKey(neighborId) || distances[neighborId] > newdistance)
                        {
                            todo.Enqueue(neighborId);
                            distances[neighborId] = newdistance;
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Returns the other land colors within steps of fieldColor on the color cycle, nearest
		/// first, two for each step. steps 1 gives 2 colors, steps 2 gives 4, and any other value,
		/// including 0 or a negative, gives all 6. For example, Desert with 2 steps gives Fields,
		/// Wasteland, Swamp, Mountain. Colorless is read as ColorToColorless, and any other color
		/// that is not land throws.
		/// </summary>
		public static List<FieldColor> GetColorsAwayFromBase(Game game, FieldColor fieldColor, int steps)
		{
			if (fieldColor == FieldColor.Colorless)
				fieldColor = game.ColorToColorless;

			switch (fieldColor)
			{
				case FieldColor.Desert:
					switch (steps)
					{
						case 1:
							return new List<FieldColor> { FieldColor.Fields, FieldColor.Wasteland };
						case 2:
							return new List<FieldColor> { FieldColor.Fields, FieldColor.Wasteland, FieldColor.Swamp, FieldColor.Mountain };
						default:
							return new List<FieldColor> { FieldColor.Fields, FieldColor.Wasteland, FieldColor.Swamp, FieldColor.Mountain, FieldColor.Forest, FieldColor.Lake };
					}
				case FieldColor.Fields:
					switch (steps)
					{
						case 1:
							return new List<FieldColor> { FieldColor.Desert, FieldColor.Swamp };
						case 2:
							return new List<FieldColor> { FieldColor.Desert, FieldColor.Swamp, FieldColor.Wasteland, FieldColor.Lake };
						default:
							return new List<FieldColor> { FieldColor.Desert, FieldColor.Swamp, FieldColor.Wasteland, FieldColor.Lake, FieldColor.Forest, FieldColor.Mountain };
					}
				case FieldColor.Swamp:
					switch (steps)
					{
						case 1:
							return new List<FieldColor> { FieldColor.Fields, FieldColor.Lake };
						case 2:
							return new List<FieldColor> { FieldColor.Fields, FieldColor.Lake, FieldColor.Desert, FieldColor.Forest };
						default:
							return new List<FieldColor> { FieldColor.Fields, FieldColor.Lake, FieldColor.Desert, FieldColor.Forest, FieldColor.Wasteland, FieldColor.Mountain };
					}
				case FieldColor.Lake:
					switch (steps)
					{
						case 1:
							return new List<FieldColor> { FieldColor.Swamp, FieldColor.Forest };
						case 2:
							return new List<FieldColor> { FieldColor.Swamp, FieldColor.Forest, FieldColor.Fields, FieldColor.Mountain };
						default:
							return new List<FieldColor> { FieldColor.Swamp, FieldColor.Forest, FieldColor.Fields, FieldColor.Mountain, FieldColor.Desert, FieldColor.Wasteland };
					}
				case FieldColor.Forest:
					switch (steps)
					{
						case 1:
							return new List<FieldColor> { FieldColor.Lake, FieldColor.Mountain };
						case 2:
							return new List<FieldColor> { FieldColor.Lake, FieldColor.Mountain, FieldColor.Swamp, FieldColor.Wasteland };
						default:
							return new List<FieldColor> { FieldColor.Lake, FieldColor.Mountain, FieldColor.Swamp, FieldColor.Wasteland, FieldColor.Fields, FieldColor.Desert };
					}
				case FieldColor.Mountain:
					switch (steps)
					{
						case 1:
							return new List<FieldColor> { FieldColor.Forest, FieldColor.Wasteland };
						case 2:
							return new List<FieldColor> { FieldColor.Forest, FieldColor.Wasteland, FieldColor.Desert, FieldColor.Lake };
						default:
							return new List<FieldColor> { FieldColor.Forest, FieldColor.Wasteland, FieldColor.Desert, FieldColor.Lake, FieldColor.Fields, FieldColor.Swamp };
					}
				case FieldColor.Wasteland:
					switch (steps)
					{
						case 1:
							return new List<FieldColor> { FieldColor.Desert, FieldColor.Mountain };
						case 2:
							return new List<FieldColor> { FieldColor.Desert, FieldColor.Mountain, FieldColor.Fields, FieldColor.Forest };
						default:
							return new List<FieldColor> { FieldColor.Desert, FieldColor.Mountain, FieldColor.Fields, FieldColor.Forest, FieldColor.Swamp, FieldColor.Lake };
					}
				default:
					throw new Exception("Can't handle the color " + fieldColor);
			}
		}

		public static bool isBorderField(Game game, int fieldId)
		{
			// Only direct NeighborIds are counted, not bridges, so a field with fewer than six of
			// them counts as a border field.
			return game.Map.Fields[fieldId].NeighborIds.Count < 6;
		}

		/// <summary>
		/// Increments the caller's arrays; it does not reset them, so repeated calls add up. Ring 0
		/// is the direct neighbors of startFieldId and ring 1 is the fields one step further out.
		/// An unowned River raises riverDistance[ring]. Other unowned land raises digDistance[ring,
		/// min(3, terraform steps)], or column 2 for Volcano-home players and Riverwalkers. A field
		/// owned by another player raises neighborDistance[ring], and the player's own fields are
		/// skipped. digDistance needs at least 2×4 entries and the others at least 2.
		/// </summary>
		public static void neighbor2FieldStatistics(Game game, Player player, int startFieldId, ref int[,] digDistance, ref int[] riverDistance, ref int[] neighborDistance)
		{
			// Field ids index this array directly, so every id visited must be below its length of
			// 113.
			bool[] checkedIds = new bool[113];
			checkedIds[startFieldId] = true;
			MapField startField = game.Map.Fields[startFieldId];
			for (int neighboridseq = 0; neighboridseq < startField.NeighborIds.Count; neighboridseq++)
			{
				int neighborId = startField.NeighborIds[neighboridseq];
				MapField neighbourField = game.Map.Fields[neighborId];
				if (neighbourField.Owner == Guid.Empty)
				{
					if (neighbourField.Color == FieldColor.River)
					{
						riverDistance[0]++;
					}
					else
						if (player.Homefield == FieldColor.Volcano || player.Faction == FactionType.Riverwalkers)
					{
						digDistance[0, 2]++;
					}
					else
					{
						digDistance[0, Math.Min(3, GetTerraformSteps(player.Homefield, neighbourField.Color, game))]++;
					}
				}
				else
					if (neighbourField.Owner != player.Id)
				{
					neighborDistance[0]++;
				}
				// Ring-0 fields are all marked before ring 1 starts, so a field next to several
				// neighbors is counted once, in the nearer ring.
				checkedIds[neighborId] = true;
			}

			for (int neighboridseq = 0; neighboridseq < startField.NeighborIds.Count; neighboridseq++)
			{
				int neighborId = startField.NeighborIds[neighboridseq];
				MapField neighbourField = game.Map.Fields[neighborId];
				foreach (int neighborId2 in neighbourField.NeighborIds)
				{
					if (checkedIds[neighborId2])
						continue;
					MapField neighbourField2 = game.Map.Fields[neighborId2];
					if (neighbourField2.Owner == Guid.Empty)
					{
						if (neighbourField2.Color == FieldColor.River)
						{
							riverDistance[1]++;
						}
						else
							if (player.Homefield == FieldColor.Volcano || player.Faction == FactionType.Riverwalkers)
						{
							digDistance[1, 2]++;
						}
						else
						{
							digDistance[1, Math.Min(3, GetTerraformSteps(player.Homefield, neighbourField2.Color, game))]++;
						}
					}
					else
						if (neighbourField2.Owner != player.Id)
					{
						neighborDistance[1]++;
					}
					checkedIds[neighborId2] = true;
				}
			}
		}

		/// <summary>
		/// Finds River hexes that would let two of the player's non-city groups on opposite banks
		/// form a valid city together. The early exits are the same as in CheckForCity. For each
		/// unvisited owned field outside a city, it floods its group, records the rivers on the
		/// group's edge, then floods each owned group across those rivers. It adds that group's
		/// power and size to copies of the first group's totals. Example: power 4 with 3 fields
		/// plus power 3 with 2 fields reaches cost 7 and size 5 ≥ 4, so the river id is added.
		/// </summary>
		public static List<int> GetMermaidRiverConnectionFields(Game game, Player player, bool stopatfirst)
		{
			Dictionary<int, MapField> fields = game.Map.Fields;
			List<int> result = new List<int>();

			if (player.OwnedFields.Count < 3)
				return result;

			bool bonusAvailable = false; ;
			for (int i = 0; i < game.AllCityBoni.Count; i++)
			{
				if (game.AllCityBoni[i].BonusLeft > 0)
				{
					bonusAvailable = true;
					break;
				}
			}
			if (!bonusAvailable)
				return result;

			// We check every field
			Queue<int> fieldsToStartFrom = new Queue<int>(player.OwnedFields);

			Queue<int> todo = new Queue<int>();
			// done is shared across starting fields, so each group and the foreign fields around
			// it are examined once.
			List<int> done = new List<int>();

			while (fieldsToStartFrom.Count > 0)
			{
				int startingField = fieldsToStartFrom.Dequeue();
				if (fields[startingField].CityIndex > -1)
					continue;

				// and we check all fields that are part of a city that can be created using this field
				if (done.Contains(startingField))
					continue;

				// We first find the city itself, and count all the building values along the way
				List<int> currentFieldsToEvaluate = new List<int>();
				int buildingPower = 0;
				int cityFieldCount = 0;
				int minCityFieldCount = 4;
				Queue<int> cityRiverFields = new Queue<int>();

				todo.Enqueue(startingField);
				while (todo.Count > 0)
				{
					var field = fields[todo.Dequeue()];
					// Fields already in a city are skipped, so existing cities neither add power
					// nor link groups.
					if (field.CityIndex > -1 || done.Contains(field.Id))
						continue;

					done.Add(field.Id);

					if (field.Owner == player.Id)
					{
						cityFieldCount++;
						switch (field.Building)
						{
							case BuildingType.House:
								buildingPower += 1;
								break;
							case BuildingType.Tradehouse:
							case BuildingType.Temple:
								buildingPower += 2;
								break;
							case BuildingType.Castle:
							case BuildingType.Sanctuary:
								buildingPower += 3;
								if (player.Faction == FactionType.Yetis)
									buildingPower++;

								if (field.Building == BuildingType.Sanctuary)
									minCityFieldCount = 3;
								break;
						}


						foreach (var neighborid in field.NeighborIds)
						{
							if (!done.Contains(neighborid))
							{
								todo.Enqueue(neighborid);
							}
						}
						foreach (var neighborid in field.BridgesIds)
						{
							if (!done.Contains(neighborid) && !field.Locked[neighborid])
							{
								todo.Enqueue(neighborid);
							}
						}
					}

					// Rivers are only reached as neighbors of owned fields, so this collects
					// exactly the rivers that touch the group.
					if (field.Color == FieldColor.River)
						cityRiverFields.Enqueue(field.Id);
				}
				// Now we check all fields along rivers that are owned by the player and are directly next to the city currently being checked
				while (cityRiverFields.Count > 0)
				{
					var riverfield = game.Map.Fields[cityRiverFields.Dequeue()];
					for (int neighborseq = 0; neighborseq < riverfield.NeighborIds.Count; neighborseq++)
					{
						int fieldalongriverId = riverfield.NeighborIds[neighborseq];
						if (done.Contains(fieldalongriverId))
							continue;

						var fieldalongriver = fields[fieldalongriverId];
						if (fieldalongriver.CityIndex > -1 || fieldalongriver.Owner != player.Id)
							continue;

						bool hasNeighborInList = false;
						foreach (var neighborid in fieldalongriver.NeighborIds)
						{
							// The field across the river must touch the group's visited area
							// somewhere other than this river, which keeps fields that only touch
							// this river hex from being paired.
							if (done.Contains(neighborid) && riverfield.Id != neighborid)
							{
								hasNeighborInList = true;
								break;
							}
						}
						if (!hasNeighborInList)
							continue;

						// add the riverside fields to the final evaluation
						if (!currentFieldsToEvaluate.Contains(riverfield.Id))
							currentFieldsToEvaluate.Add(riverfield.Id);

						todo.Enqueue(fieldalongriverId);

						List<int> checkedAlongRiver = new List<int>();
						// The group totals are copied so that each candidate across the river is
						// scored on its own.
						int extendedBuildingPower = buildingPower;
						int extendedCityFieldCount = cityFieldCount;
						int extendedMinCityFieldCount = minCityFieldCount;

						while (todo.Count > 0)
						{
							var field = fields[todo.Dequeue()];
							if (done.Contains(field.Id) || checkedAlongRiver.Contains(field.Id))
								continue;
							checkedAlongRiver.Add(field.Id);

							if (field.Owner == player.Id)
							{
								extendedCityFieldCount++;

								switch (field.Building)
								{
									case BuildingType.House:
										extendedBuildingPower += 1;
										break;
									case BuildingType.Tradehouse:
									case BuildingType.Temple:
										extendedBuildingPower += 2;
										break;
									case BuildingType.Castle:
									case BuildingType.Sanctuary:
										extendedBuildingPower += 3;
										if (field.Building == BuildingType.Sanctuary)
											extendedMinCityFieldCount = 3;
										break;
								}

								foreach (var neighborid in field.NeighborIds)
								{
									if (!done.Contains(neighborid))
									{
										todo.Enqueue(neighborid);
									}
								}
								foreach (var neighborid in field.BridgesIds)
								{
									if (!done.Contains(neighborid) && !field.Locked[neighborid])
									{
										todo.Enqueue(neighborid);
									}
								}

							}
						}

						if (extendedBuildingPower >= player.CityPowerCost && extendedCityFieldCount >= extendedMinCityFieldCount && currentFieldsToEvaluate.Count > 0)
						{
							result.AddRange(currentFieldsToEvaluate);
							if (stopatfirst)
								return result;
						}

						// Cleared so that the river only counts again if a later candidate also
						// passes.
						currentFieldsToEvaluate.Clear();
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Looks for an open field whose color is free. ReservedColors are copied without
		/// ColorToIce and ColorToVolcano, and an open field counts when its color is not in the
		/// copy. Volcano fields always count. A qualifying non-Volcano field returns true at once
		/// with onlyvolcano false. If only Volcano fields qualified, it returns true with
		/// onlyvolcano true. If none qualified, it returns false.
		/// </summary>
		public static bool HasNeighboringFieldOfFreeColor(Game game, Player player, ref bool onlyvolcano)
		{
			onlyvolcano = false;


			// A copy is used so removing the Ice and Volcano mapped colors does not change
			// game.ReservedColors.
			List<FieldColor> reservedcols = new List<FieldColor>(game.ReservedColors);
			reservedcols.Remove(game.ColorToIce);
			reservedcols.Remove(game.ColorToVolcano);

			foreach (var openField in player.OpenFieldsInRange)
			{
				MapField field = game.Map.Fields[openField];
				if (!reservedcols.Contains(field.Color) || field.Color == FieldColor.Volcano)
				{
					if (field.Color == FieldColor.Volcano)
						onlyvolcano = true;
					else
					{
						onlyvolcano = false;
						return true;
					}
				}
			}

			return onlyvolcano;
		}

		/// <summary>
		/// Returns the largest hex distance between any two owned fields, or 0 with fewer than two.
		/// Each field's (X, Y) is turned into cube coordinates, with ceil(Y / -2) as the row
		/// offset. Fields at (0,0) and (2,0) are 2 apart. So are (0,0) and (0,2), where the offsets
		/// 0 and -1 give terms 2, 1 and 1.
		/// </summary>
		public static int GetBiggestDistance(TXMMap map, Player player)
		{
			int biggestDistance = 0;

			var otherFieldIds = new List<int>(player.OwnedFields);

			// We check every field
			for (int ownedStartSequence = 0; ownedStartSequence < player.OwnedFields.Count; ownedStartSequence++)
			{
				int startfieldId = player.OwnedFields[ownedStartSequence];
				MapField startfield = map.Fields[startfieldId];

				// and we check their distance to every other field
				for (int otherFieldSequence = 0; otherFieldSequence < otherFieldIds.Count; otherFieldSequence++)
				{
					int otherfieldId = otherFieldIds[otherFieldSequence];
					MapField otherfield = map.Fields[otherfieldId];

					// The distance calculation is based on the idea of cube coordinates (https://math.stackexchange.com/a/281793)
					double distance = Math.Max(Math.Abs(otherfield.YCoordinate - startfield.YCoordinate), Math.Max(
						Math.Abs(Math.Ceiling((double)(otherfield.YCoordinate / (-2.0f))) + otherfield.XCoordinate - Math.Ceiling((double)(startfield.YCoordinate / (-2.0f))) - startfield.XCoordinate),
						Math.Abs(-otherfield.YCoordinate - Math.Ceiling((double)(otherfield.YCoordinate / (-2.0f))) - otherfield.XCoordinate + startfield.YCoordinate + Math.Ceiling((double)(startfield.YCoordinate / (-2.0f))) + startfield.XCoordinate)));
					if (distance > biggestDistance)
						biggestDistance = (int)distance;
				}

				// We remove startfield because it's distance is no long of interest
				otherFieldIds.Remove(startfieldId);
			}

			return biggestDistance;
		}

		/// <summary>
		/// Returns 0 unless Ressources[(int)RessourceType.Castles] and Ressources[(int)RessourceType.Sanctuaries] are both at least 1. After that, a
		/// castle and a sanctuary must both be on owned fields, otherwise it throws.
		/// </summary>
		public static int GetSanctuaryCastleDistance(TXMMap map, Player player)
		{
			if (player.Ressources[(int)RessourceType.Castles] < 1 || player.Ressources[(int)RessourceType.Sanctuaries] < 1)
			{
				return 0;
			}
			MapField castlefield = null;
			MapField sanctuaryfield = null;

			// We check every field
			for (int ownedStartSequence = 0; ownedStartSequence < player.OwnedFields.Count; ownedStartSequence++)
			{
				int startfieldId = player.OwnedFields[ownedStartSequence];
				MapField startfield = map.Fields[startfieldId];

				if (startfield.Building == BuildingType.Castle)
					castlefield = startfield;
				if (startfield.Building == BuildingType.Sanctuary)
					sanctuaryfield = startfield;
			}

			if (sanctuaryfield == null || castlefield == null)
			{
				throw new Exception("Didnt find either the sanctuary or the castle");
			}

			// The distance calculation is based on the idea of cube coordinates (https://math.stackexchange.com/a/281793)
			return (int)Math.Max(Math.Abs(sanctuaryfield.YCoordinate - castlefield.YCoordinate), Math.Max(
			   Math.Abs(Math.Ceiling((double)(sanctuaryfield.YCoordinate / (-2.0f))) + sanctuaryfield.XCoordinate - Math.Ceiling((double)(castlefield.YCoordinate / (-2.0f))) - castlefield.XCoordinate),
			   Math.Abs(-sanctuaryfield.YCoordinate - Math.Ceiling((double)(sanctuaryfield.YCoordinate / (-2.0f))) - sanctuaryfield.XCoordinate + castlefield.YCoordinate + Math.Ceiling((double)(castlefield.YCoordinate / (-2.0f))) + castlefield.XCoordinate)));
		}

		/// <summary>
		/// Counts owned fields with fewer than six direct neighbors, the same test as
		/// isBorderField. Bridges do not count toward the six.
		/// </summary>
		public static int GetOutposts(TXMMap map, Player player)
		{
			int outposts = 0;

			for (int ownedStartSequence = 0; ownedStartSequence < player.OwnedFields.Count; ownedStartSequence++)
			{
				int id = player.OwnedFields[ownedStartSequence];
				MapField field = map.Fields[id];
				if (field.NeighborIds.Count < 6)
					outposts++;

			}

			return outposts;
		}

		/// <summary>
		/// Counts each distinct CityIndex once, plus one settlement for each connected group of
		/// owned fields found without a city. The list is walked by index, and only entries after
		/// the current one are removed, so the index stays valid.
		/// </summary>
		public static int GetSettlements(TXMMap map, Player player)
		{
			int settlements = 0;

			List<int> fieldsToCheck = new List<int>(player.OwnedFields);
			List<int> citiesFound = new List<int>();

			for (int ownedStartSequence = 0; ownedStartSequence < fieldsToCheck.Count; ownedStartSequence++)
			{
				int id = fieldsToCheck[ownedStartSequence];
				MapField field = map.Fields[id];
				// Several fields of the same city can be hit, so citiesFound keeps the city from
				// being counted more than once.
				if (field.CityIndex > -1)
				{
					if (!citiesFound.Contains(field.CityIndex))
					{
						citiesFound.Add(field.CityIndex);
						settlements++;
					}
				}
				else
				{
					// Members of this group that are still ahead in the list are removed so they
					// do not add settlements again.
					var connectedOwnedFields = GetConnectedOwnedFields(map, field, player.Id);
					for (int neighborseq = 0; neighborseq < connectedOwnedFields.Count; neighborseq++)
					{
						int neighborId = connectedOwnedFields[neighborseq].Id;
						if (fieldsToCheck.IndexOf(neighborId) > ownedStartSequence)
							fieldsToCheck.Remove(neighborId);
					}
					settlements++;
				}
			}

			return settlements;
		}
	}
}
