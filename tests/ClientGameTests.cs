using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets._GarvoVoLibs.Net;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.MatchMaking;
using garvoVo.BaseLogic.Social;
using garvoVo.Logic.TXM.Controller;
using garvoVo.Logic.TXM.EmbeddedMaps;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Actions;
using garvoVo.Logic.TXM.Model.Map;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The client's in-game jobs, driven through the start's host the way a user drives them: a local game
/// against the AI on the board screens, and the AI test match.
/// </summary>
[Collection("Scene")]
public class ClientGameTests
{
	private readonly Host host;

	public ClientGameTests()
	{
		foreach (var root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).ToList())
			UnityEngine.Object.Destroy(root.gameObject);
		host = Host.LoadScene();
	}

	private static Game Game => GameHolder._.GetCurrentGameData().Data;

	private static string Log => string.Join("\n", MessageManager._.consoleMessages.Select(m => m.MessageAsString()));

	/// <summary>
	/// A local game against the AI up to the first turn of the local player (Witches): faction, first
	/// houses on free forest fields, a round scroll.
	/// </summary>
	private Guid StartLocalGame()
	{
		host.Execute("MenuManager StartLocalGame true 2");
		var me = GameHolder._.GetCurrentGameData().LocalPlayers[0];
		host.Execute("PlayersManager FactionClicked Witches");
		host.Execute("PlayersManager SelectedFaction");
		host.Execute("LeftSideConsoleManager EndTurn");
		Assert.Equal(FactionType.Witches, Game.Players[me].Faction);

		// The first houses: a click on a free forest field each time the prompt comes.
		while (Game.GamePhase == GamePhases.FirstBuildingPlacement)
			host.Execute("MapGOManager FieldClicked " + Game.Map.Fields.Values.First(f => f.Color == FieldColor.Forest && f.Owner == Guid.Empty
				&& f.NeighborIds.All(n => Game.Map.Fields[n].Owner == Guid.Empty)).Id);
		Assert.Equal(2, Game.Players[me].OwnedFields.Count);
		host.Execute(ClickScroll(Game.RoundScrolls.First(r => r.CurrentOwner == Guid.Empty).Id));
		host.Execute("RoundScrollsManager ConfirmClicked");
		return me;
	}

	[Fact]
	public void LocalGameAgainstTheAIPlayedOnTheBoard()
	{
		var me = StartLocalGame();
		Assert.Equal(GamePhases.Action, Game.GamePhase);
		Assert.Equal(me, Game.CurrentPlayer);
		Assert.Contains("Player 1's turn", Log);

		// Terraform a neighbouring field to forest and build on it, then revert the turn. Lake and mountain
		// are one spade from forest, the most that the starting workers pay for.
		var workers = Game.Players[me].Ressources[(int)RessourceType.Worker];
		var target = Game.Map.Fields.Values.First(f => f.Owner == Guid.Empty && (f.Color == FieldColor.Lake || f.Color == FieldColor.Mountain)
			&& f.NeighborIds.Any(n => Game.Map.Fields[n].Owner == me));
		var color = target.Color;
		host.Execute("ActionViewManager TerraformClicked");
		// A field out of reach is not offered: the prompt stays.
		host.Execute("MapGOManager FieldClicked " + Game.Map.Fields.Values.First(f => f.Owner == Guid.Empty && f.Color != FieldColor.River && !Game.Players[me].OpenFieldsInRange.Contains(f.Id)).Id);
		Assert.Equal("Choose a field to terraform", MapGOManager._.PromptText.text);
		host.Execute("MapGOManager FieldClicked " + target.Id);
		host.Execute("TerraformViewManager TerraformSelected Forest");
		host.Execute("YesNoActionPanelManager YesClicked");
		Assert.Equal(FieldColor.Forest, Game.Map.Fields[target.Id].Color);
		Assert.Equal(me, Game.Map.Fields[target.Id].Owner);
		Assert.Contains("Player 1 placed a House on field " + target.Id, Log.Split('\n'));
		Assert.Equal(Game.Players[me].Ressources[(int)RessourceType.Worker].ToString(), Text("playerInfos0/WorkerText"));
		Assert.NotEqual(workers, Game.Players[me].Ressources[(int)RessourceType.Worker]);
		host.Execute("LeftSideConsoleManager Revert");
		Assert.Equal(color, Game.Map.Fields[target.Id].Color);
		Assert.Equal(Guid.Empty, Game.Map.Fields[target.Id].Owner);
		Assert.Equal(workers, Game.Players[me].Ressources[(int)RessourceType.Worker]);
		Assert.Equal(workers.ToString(), Text("playerInfos0/WorkerText"));
		Assert.DoesNotContain("Player 1 placed a House on field " + target.Id, Log.Split('\n'));

		// Pass, pick a scroll, end the turn: the AI plays on until it is this player's turn again.
		host.Execute("ActionViewManager PassClicked");
		var scroll = Game.RoundScrolls.First(r => r.CurrentOwner == Guid.Empty).Id;
		host.Execute(ClickScroll(scroll));
		host.Execute("RoundScrollsManager ConfirmClicked");
		host.Execute("LeftSideConsoleManager EndTurn");
		Assert.True(Game.Players[me].HasPassed || Game.RoundIndex > 0);
		Assert.Equal(scroll, Game.Players[me].CurrentRoundScrollIndex);
		Assert.Contains("Player 1 passes", Log);
		Assert.Contains("AI 1", Log.Substring(Log.LastIndexOf("Player 1 passes")));
	}

	[Fact]
	public void AnExchangePanelClosedRightAfterItsConfirmStaysClosed()
	{
		var me = StartLocalGame();
		var coins = Game.Players[me].Ressources[(int)RessourceType.Coin];
		host.Execute("ExchangesManager ExchangesClicked");
		host.Execute("click ExchangesManager/exchangeActionDatas5");
		ExchangesManager._.ConfirmClicked();
		host.RunFrames(1);
		host.Execute("ExchangesManager ExchangesClicked");

		Assert.Equal(coins + 1, Game.Players[me].Ressources[(int)RessourceType.Coin]);
		Assert.False(ExchangesManager._.shown);
		Assert.True(Camera.main.GetComponent<BitBenderGames.MobileTouchCamera>().enabled);
	}

	[Fact]
	public void APriestGoesToACultWithOneConfirmAndARefusedAnswerIsNotLogged()
	{
		var me = StartLocalGame();
		Game.Players[me].Ressources[(int)RessourceType.Priest] = 1;
		host.Execute("CultsManager CultsManagerClicked");
		host.Execute("click CultsManager/cultDataHolders1");
		host.Execute("PlaceSpendPriestPanelManager PlaceClicked");
		host.Execute("CultsManager ConfirmClicked");
		Assert.Equal(me, Game.WaterPriestSlots[0].Owner);
		Assert.False((bool)typeof(CultsManager).GetField("shown", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(CultsManager._));
		Assert.False(TutorialScreenManager._.Overlay.activeSelf); // no cult tab hint
		Assert.Equal(Game.Players[me].Ressources[(int)RessourceType.CultWater].ToString(), Text("CultsManager/ValueWater"));

		// The confirm once more sends nothing; an answer that the rules refuse stays out of the log.
		host.Execute("CultsManager ConfirmClicked");
		MessageManager._.RequestCompleteChooseRessource(RessourceType.CultWater, me);
		Assert.Single(Log.Split('\n'), "Player 1 chose CultWater");
	}

	[Fact]
	public void TheCityBonusPromptShowsEachTileAndStaysUntilTheRulesTakeTheChoice()
	{
		var me = StartLocalGame();
		// Four joined fields of power 6 (a house, a castle, two houses); a tradehouse makes them a city.
		var a = Game.Map.Fields[Game.Players[me].OwnedFields[0]];
		var b = Game.Map.Fields[a.NeighborIds.First(n => Game.Map.Fields[n].Color != FieldColor.River)];
		var c = b.NeighborIds.Where(n => n != a.Id && Game.Map.Fields[n].Color != FieldColor.River).Take(2).Select(n => Game.Map.Fields[n]).ToList();
		foreach (var field in c.Append(b))
		{
			field.Owner = me;
			field.Building = field == b ? BuildingType.Castle : BuildingType.House;
			Game.Players[me].OwnedFields.Add(field.Id);
		}
		Game.AllCityBoni[0].BonusLeft = 0;
		MapGOManager._.Init(Game);
		host.Execute("ActionViewManager UpgradeBuildingClicked Tradehouse");
		host.Execute("MapGOManager FieldClicked " + c[0].Id);
		Assert.Contains("0: 5 points, Key 1, Coin 6 (0 left)", CitiesManager._.CitiesText.text);
		Assert.Contains("1: 7 points, Key 1, Worker 2 (2 left)", CitiesManager._.CitiesText.text);

		host.Execute("CitiesManager CityBonusClicked 0");
		Assert.True(CitiesManager._.Panel.activeSelf);
		host.Execute("CitiesManager CityBonusClicked 1");
		Assert.False(CitiesManager._.Panel.activeSelf);
		Assert.Contains("Player 1 founded a city and took city bonus 1", Log.Split('\n'));
	}

	[Fact]
	public void AConfirmedMiracleClosesThePanelWithoutTheMiracleTabHint()
	{
		var me = StartLocalGame();
		var field = Game.Map.Fields[Game.Players[me].OwnedFields[0]];
		field.Building = BuildingType.Tradehouse;
		Game.Players[me].Ressources[(int)RessourceType.Houses]--;
		Game.Players[me].Ressources[(int)RessourceType.Tradehouses]++;
		MapGOManager._.Init(Game);
		host.Execute("ActionViewManager UpgradeBuildingClicked Temple");
		host.Execute("MapGOManager FieldClicked " + field.Id);
		Assert.Equal(ActionType.ChoseMiracle, Game.RoundDescription.ActionToComplete.Type);

		host.Execute("click MiraclesManager/miracleDataHolders1");
		host.Execute("MiraclesManager ConfirmClicked");

		Assert.Contains(me, Game.AllMiracles[1].Owners);
		Assert.False(TutorialScreenManager._.Overlay.activeSelf);
	}

	[Fact]
	public void AISeatsPlayAWholeGameOnTheBoardToTheFinalScores()
	{
		var players = new List<PlayerIdNamePic>
		{
			new PlayerIdNamePic { Id = Guid.NewGuid(), Name = "AI 1", ImageUrl = string.Empty },
			new PlayerIdNamePic { Id = Guid.NewGuid(), Name = "AI 2", ImageUrl = string.Empty },
		};
		var map = MapReader.ReadMap(MessageManager._.GameAssembly, JsonHelper.Deserialize<Dictionary<FactionType, int>>, "Map1");
		var game = GameLogicController.CreateNewGame(GameType.VersusAI, Guid.NewGuid(), 0, players,
			CustomGameTimeoutMode.FiveSeconds, RankedGameTimeMode.Original, false, FactionSelectionMode.Linear, map, false, false, 5);
		GameHolder._.Games[game.Id] = new GameData<Game, Player, Statistics> { Data = game, IsLocal = true, AiPlayers = players.Select(p => p.Id).ToList() };
		MessageManager._.RequestChangeGame(game.Id);
		new GameLogicController().StartGame(game, MessageManager._);
		for (int i = 0; i < 100 && !game.MetaGameInfos.GameEnded; i++)
			host.Execute("wait");
		host.Execute("wait");
		Assert.True(game.MetaGameInfos.GameEnded);
		var first = game.Players[players[0].Id];
		Assert.Contains("AI 1 (" + first.Faction + ") " + first.ScoreDetail.TotalScore, ScoresManager._.ScoresText.text);
	}

	/// <summary>
	/// Slow (about a minute): the match's three AIs search with the 1000 iterations that it sets.
	/// </summary>
	[Fact]
	[Trait("Speed", "Slow")]
	public void AITestMatchRunsToTheEndOfTheSecondRound()
	{
		host.Execute("AITestingMain Go");
		var game = DataHolder._.Game;
		Assert.True(game.RoundIndex >= 2 || game.MetaGameInfos.GameEnded);
		Assert.StartsWith("End: ", ((AITestingMain)host.Scene["AITestingMain"]).Display.text);
	}

	private string Text(string path)
		=> UnityEngine.Object.FindObjectsOfType<Text>().First(t => (t.transform.parent.name + "/" + t.name) == path).text;

	/// <summary>The typed line that clicks a round scroll on the scroll screen.</summary>
	private static string ClickScroll(int id)
		=> "click RoundScrollsManager/scrollsContainer/" + ((Dictionary<int, RoundScrollGO>)typeof(RoundScrollsManager).GetField("scrollDict", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(RoundScrollsManager._))[id].gameObject.name;
}
