/*
 * Reads the embedded maps through MapReader and checks what MapController builds and computes from
 * them. NewGame makes a two-player Map1 game and gives the faction to the first player. Own and
 * Unlock then edit fields and bridge locks directly, outside any game action, before the tests ask
 * for range, cities or area. Distance turns a field's column and row into hex steps, which serves
 * as an independent check of neighbours, bridges and tunnel reach. One test loads a scene host and
 * generates the tile objects for each map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.MatchMaking;
using garvoVo.BaseLogic.Social;
using garvoVo.Logic.TXM.Controller;
using garvoVo.Logic.TXM.Controller.FactionCreators;
using garvoVo.Logic.TXM.EmbeddedMaps;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Controllers;
using garvoVo.Logic.TXM.Model.Map;
using Newtonsoft.Json;
using Xunit;

/// <summary>
/// The embedded maps read through MapReader and built by MapController, and the map rules: reach
/// by ship, bridge and teleport, cities, and the area counted in the final scoring.
/// </summary>
[Collection("Scene")]
public class MapTests
{
	private static MapDescriptor Read(string mapName)
	{
		// MapReader receives the JSON deserializer as a delegate, here Newtonsoft's
		// DeserializeObject.
		return MapReader.ReadMap(typeof(MapReader).Assembly, JsonConvert.DeserializeObject<Dictionary<FactionType, int>>, mapName);
	}

	/// <summary>A Map1 game of two players; the first one gets the faction.</summary>
	private static Player NewGame(FactionType faction, out Game game)
	{
		List<PlayerIdNamePic> players = Enumerable.Range(1, 2).Select(i => new PlayerIdNamePic { Id = Guid.NewGuid(), Name = "P" + i, ImageUrl = "" }).ToList();
		game = GameLogicController.CreateNewGame(GameType.CustomGame, Guid.NewGuid(), 30, players, CustomGameTimeoutMode.FiveSeconds, RankedGameTimeMode.Original, false, FactionSelectionMode.Random, Read("Map1"), false, true, 5);
		Player player = game.Players[game.PlayerGuidsSorted[0]];
		FactionFactory.AddFactionToPlayer(game, player, faction);
		return player;
	}

	/// <summary>
	/// Writes ownership both on the field and in OwnedFields, with no cost or rule check.
	/// </summary>
	private static void Own(Game game, Player player, BuildingType building, params int[] ids)
	{
		foreach (int id in ids)
		{
			game.Map.Fields[id].Owner = player.Id;
			game.Map.Fields[id].Building = building;
			player.OwnedFields.Add(id);
		}
	}

	/// <summary>
	/// A lock is stored at both ends of a bridge, so both ends are cleared to stand for a built
	/// bridge.
	/// </summary>
	private static void Unlock(Game game, int a, int b)
	{
		game.Map.Fields[a].Locked[b] = false;
		game.Map.Fields[b].Locked[a] = false;
	}

	private static int Distance(MapField a, MapField b)
	{
		// Converts offset coordinates to axial form, q = x - (y - (y & 1)) / 2. The hex distance
		// is then half the sum of the absolute differences of q, y and q + y. For example, (0,0)
		// and (0,1) both have q = 0, giving (0 + 1 + 1) / 2 = 1.
		int aq = a.XCoordinate - (a.YCoordinate - (a.YCoordinate & 1)) / 2, bq = b.XCoordinate - (b.YCoordinate - (b.YCoordinate & 1)) / 2;
		return (Math.Abs(aq - bq) + Math.Abs(a.YCoordinate - b.YCoordinate) + Math.Abs(aq + a.YCoordinate - bq - b.YCoordinate)) / 2;
	}

	[Theory]
	[InlineData("Map1", 34)]
	[InlineData("LoonLakes", 36)]
	public void BothMapsLoadWithTheirFieldsNeighboursBridgesAndStartScores(string mapName, int rivers)
	{
		MapDescriptor descriptor = Read(mapName);
		TXMMap map = MapController.CreateMap(descriptor);
		// A map name that is not embedded throws ArgumentException.
		Assert.Throws<ArgumentException>(() => Read(mapName + "2"));

		// Field ids run from 0 to 112 with no gaps.
		Assert.Equal(Enumerable.Range(0, 113), map.Fields.Keys.OrderBy(id => id));
		Assert.Equal(rivers, map.Fields.Values.Count(f => f.Color == FieldColor.River));
		// Every land colour from Desert to Wasteland has 11 or 12 fields.
		for (FieldColor color = FieldColor.Desert; color <= FieldColor.Wasteland; color++)
			Assert.InRange(map.FieldIdsByColor[color].Count, 11, 12);
		Assert.Equal(20, map.StartScores.Count);

		int bridgePairs = 0;
		foreach (MapField field in map.Fields.Values)
		{
			List<int> byCoordinates = map.Fields.Values.Where(f => Distance(f, field) == 1).Select(f => f.Id).ToList();
			// NeighborIds must be exactly the fields one hex step away.
			Assert.Equal(byCoordinates.OrderBy(id => id), field.NeighborIds.OrderBy(id => id));
			// Bridges are symmetric, start locked and span two steps. Each pair is counted from
			// both ends, which is why the total is halved below.
			foreach (int bridge in field.BridgesIds)
			{
				Assert.Contains(field.Id, map.Fields[bridge].BridgesIds);
				Assert.True(field.Locked[bridge]);
				Assert.Equal(2, Distance(field, map.Fields[bridge]));
				bridgePairs++;
			}
		}
		Assert.InRange(bridgePairs / 2, 1, 35);
	}

	[Fact]
	public void BothMapsDrawEveryRiverWithARiverTile()
	{
		Host host = new Host(new[] { typeof(PrefabHolder), typeof(MapGenerator) });
		host.Load();
		MapGenerator generator = (MapGenerator)host.Scene["MapGenerator"];
		foreach (string mapName in new[] { "Map1", "LoonLakes" })
		{
			TXMMap map = MapController.CreateMap(Read(mapName));
			generator.Generate(map);

			List<string> tiles = new List<string>();
			foreach (UnityEngine.Transform tile in generator.transform)
				tiles.Add(tile.gameObject.name);
			// Generate adds one child tile per field, and river fields use tiles whose names start
			// with River_.
			Assert.Equal(113, tiles.Count);
			Assert.Equal(map.Fields.Values.Count(f => f.Color == FieldColor.River), tiles.Count(name => name.StartsWith("River_")));
			Assert.DoesNotContain(tiles, name => name.StartsWith("MapTileVolcano"));
		}
	}

	[Fact]
	public void ShipsCrossOneRiverPerBoatLevelAndBuiltBridgesJoinTheFarSide()
	{
		Game game;
		Player witches = NewGame(FactionType.Witches, out game);
		Own(game, witches, BuildingType.House, 68);

		MapController.SetOpenFieldsInRange(game, witches);
		// At boat level 0, only the direct land neighbours of 68 are open.
		Assert.Equal(new[] { 55, 56, 67, 80 }, witches.OpenFieldsInRange.OrderBy(id => id));

		witches.CurrentBoat = 1;
		MapController.SetOpenFieldsInRange(game, witches);
		// Boat level 1 adds 57, 82 and 94 across one river; Distinct is used because a field can
		// be listed more than once.
		Assert.Equal(new[] { 55, 56, 57, 67, 80, 82, 94 }, witches.OpenFieldsInRange.Distinct().OrderBy(id => id));

		witches.CurrentBoat = 2;
		MapController.SetOpenFieldsInRange(game, witches);
		Assert.Contains(105, witches.OpenFieldsInRange);
		Assert.DoesNotContain(69, witches.OpenFieldsInRange);

		witches.CurrentBoat = 0;
		// Unlocking 68–82 stands for a built bridge: 82 is then reached without a boat, but 94,
		// which boat level 1 reached, is not.
		Unlock(game, 68, 82);
		MapController.SetOpenFieldsInRange(game, witches);
		Assert.Contains(82, witches.OpenFieldsInRange);
		Assert.DoesNotContain(94, witches.OpenFieldsInRange);
	}

	[Fact]
	public void DwarvesTunnelToFieldsTwoStepsAwayThatNothingElseReaches()
	{
		Game game;
		Player dwarves = NewGame(FactionType.Dwarves, out game);
		Own(game, dwarves, BuildingType.House, 68);

		MapController.SetOpenFieldsInRange(game, dwarves);

		// Tunnel targets are land fields exactly two steps from 68. Field 55 is a direct neighbour
		// and is left out.
		Assert.Contains(82, dwarves.FieldsInTeleportRange);
		Assert.Contains(57, dwarves.FieldsInTeleportRange);
		Assert.DoesNotContain(55, dwarves.FieldsInTeleportRange);
		Assert.DoesNotContain(105, dwarves.FieldsInTeleportRange);
		Assert.All(dwarves.FieldsInTeleportRange, id => Assert.NotEqual(FieldColor.River, game.Map.Fields[id].Color));
		Assert.All(dwarves.FieldsInTeleportRange, id => Assert.Equal(2, Distance(game.Map.Fields[68], game.Map.Fields[id])));
	}

	[Fact]
	public void ACityFormsOnceFourJoinedFieldsReachThePowerCost()
	{
		Game game;
		Player witches = NewGame(FactionType.Witches, out game);
		Own(game, witches, BuildingType.Castle, 68);
		Own(game, witches, BuildingType.Tradehouse, 55);
		Own(game, witches, BuildingType.House, 56);
		Assert.False(MapController.CheckForCity(game.Map, game, witches, 56));

		Own(game, witches, BuildingType.House, 67);
		// The count lets the assertions below show that the fifth field adds no further action.
		int queued = game.RoundDescription.EnqueuedActions.Count;
		Assert.True(MapController.CheckForCity(game.Map, game, witches, 67));

		int city = game.Map.Fields[68].CityIndex;
		Assert.True(city > 0);
		Assert.All(new[] { 55, 56, 67 }, id => Assert.Equal(city, game.Map.Fields[id].CityIndex));
		// Forming the city queues its bonus choice, which carries the new city index.
		Assert.Equal(city, Assert.IsType<ChoseCityBonusAction>(game.RoundDescription.EnqueuedActions[0]).CityId);

		// A fifth field joins the city instead of forming another.
		Own(game, witches, BuildingType.House, 80);
		// No new city forms, so the method returns false; field 80 takes the existing index, and
		// only the first bonus action stays queued.
		Assert.False(MapController.CheckForCity(game.Map, game, witches, 80));
		Assert.Equal(city, game.Map.Fields[80].CityIndex);
		Assert.Equal(queued + 1, game.RoundDescription.EnqueuedActions.Count);
	}

	[Fact]
	public void TheScoredAreaJoinsGroupsAcrossRiversInBoatRangeAndBuiltBridges()
	{
		Game game;
		Player witches = NewGame(FactionType.Witches, out game);
		Own(game, witches, BuildingType.House, 68, 55);
		Own(game, witches, BuildingType.House, 82, 94, 95);
		Own(game, witches, BuildingType.House, 0);

		// The groups are {68, 55}, {82, 94, 95} and {0}: the largest has 3 fields, and there are 3
		// settlements.
		Assert.Equal(3, MapController.GetLargestCombinedFields(game.Map, witches));
		Assert.Equal(3, MapController.GetSettlements(game.Map, witches));

		witches.CurrentBoat = 1;
		// Boat level 1 links the first two groups across the river, making 5 fields.
		Assert.Equal(5, MapController.GetLargestCombinedFields(game.Map, witches));

		witches.CurrentBoat = 0;
		// A built bridge 68–82 joins the same two groups without a boat.
		Unlock(game, 68, 82);
		Assert.Equal(5, MapController.GetLargestCombinedFields(game.Map, witches));
	}

	/// <summary>
	/// Castle and trading house on 1 and 2 by the river field 14, a temple on 27 across it: three
	/// fields of power 7, which make a city only with a sanctuary among them.
	/// </summary>
	[Fact]
	public void ARiverConnectionMakesACityOfThreeFieldsOnlyWithASanctuary()
	{
		Game game;
		Player witches = NewGame(FactionType.Witches, out game);
		Own(game, witches, BuildingType.Sanctuary, 1);
		Own(game, witches, BuildingType.Tradehouse, 2);
		Own(game, witches, BuildingType.Temple, 27);
		// The connection returned is the pair of river fields 14 and 15.
		Assert.Equal(new[] { 14, 15 }, MapController.GetMermaidRiverConnectionFields(game, witches, false));

		// A sanctuary in another area does not lower the count for this one.
		witches = NewGame(FactionType.Witches, out game);
		// The sanctuary on 8 stands apart from 1, 2 and 27, so that group gets no connection.
		Own(game, witches, BuildingType.Sanctuary, 8);
		Own(game, witches, BuildingType.Castle, 1);
		Own(game, witches, BuildingType.Tradehouse, 2);
		Own(game, witches, BuildingType.Temple, 27);
		Assert.Empty(MapController.GetMermaidRiverConnectionFields(game, witches, false));
	}
}
