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
		host = new Host(Host.SceneTypes(typeof(MessageManager).Assembly));
		host.Load();
		//AsTheSceneHoldsIt();
	}

	/// <summary>
	/// What a scene gives the scripts and the start does not make yet: the transition on each panel, a
	/// random AI under the AI holder (the one that plays here), prefabs that carry their components, and
	/// the rows of the player strip.
	/// </summary>
	private void AsTheSceneHoldsIt()
	{
		foreach (var component in host.Scene.Values.ToList())
			if (component.GetComponent<zfUGUITweener>() == null)
				component.gameObject.AddComponent<zfUGUITweener>();
		if (LeftSideConsoleManager._.EndTurnButton2.GetComponent<Animator>() == null)
			LeftSideConsoleManager._.EndTurnButton2.gameObject.AddComponent<Animator>();
		var holder = (AIHolder)host.Scene["AIHolder"];
		if (holder.GetComponentInChildren<RandomAIObject>() == null)
			holder.gameObject.AddComponent<RandomAIObject>();
		holder.SelectedAI = holder.AIObjects().FindIndex(ai => ai is RandomAIObject);
		foreach (var field in typeof(PrefabHolder).GetFields().Where(f => f.FieldType == typeof(GameObject)))
		{
			var prefab = (GameObject)field.GetValue(PrefabHolder._);
			if (prefab.GetComponent<SpriteRenderer>() == null)
				prefab.AddComponent<SpriteRenderer>();
			if (prefab.GetComponent<Animator>() == null)
				prefab.AddComponent<Animator>();
			if (field.Name.StartsWith("RoundScroll_") && prefab.GetComponent<RoundScrollGO>() == null)
				FillFields(prefab.AddComponent<RoundScrollGO>());
		}
		var playerInfos = typeof(PlayerInfosManager).GetField("playerInfos", BindingFlags.Instance | BindingFlags.NonPublic);
		if (((PlayerInfo[])playerInfos.GetValue(PlayerInfosManager._)).Length == 0)
		{
			var infos = Enumerable.Range(0, 5).Select(i => NewChild(PlayerInfosManager._, "PlayerInfo" + i).AddComponent<PlayerInfo>()).ToArray();
			foreach (var info in infos)
				FillFields(info);
			playerInfos.SetValue(PlayerInfosManager._, infos);
		}
	}

	private static void FillFields(Component component)
	{
		foreach (var field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
		{
			if (field.FieldType == typeof(GameObject) || field.FieldType == typeof(Transform))
				field.SetValue(component, field.FieldType == typeof(Transform) ? (object)NewChild(component, field.Name).transform : NewChild(component, field.Name));
			else if (typeof(Component).IsAssignableFrom(field.FieldType))
				field.SetValue(component, NewChild(component, field.Name).AddComponent(field.FieldType));
			else if (field.FieldType.IsArray)
			{
				var type = field.FieldType.GetElementType();
				var array = Array.CreateInstance(type, 21);
				for (int i = 0; i < array.Length; i++)
					array.SetValue(typeof(Component).IsAssignableFrom(type) ? NewChild(component, field.Name + i).AddComponent(type) : Activator.CreateInstance(type), i);
				field.SetValue(component, array);
			}
		}
	}

	private static GameObject NewChild(Component parent, string name)
	{
		var child = new GameObject(name);
		child.transform.SetParent(parent.transform);
		return child;
	}

	private static Game Game => GameHolder._.GetCurrentGameData().Data;

	private static string Log => string.Join("\n", MessageManager._.consoleMessages.Select(m => m.MessageAsString()));

	[Fact]
	public void LocalGameAgainstTheAIPlayedOnTheBoard()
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
		ScrollGO(Game.RoundScrolls.First(r => r.CurrentOwner == Guid.Empty).Id).OnPointerClick(null);
		host.Execute("RoundScrollsManager ConfirmClicked");
		Assert.Equal(GamePhases.Action, Game.GamePhase);
		Assert.Equal(me, Game.CurrentPlayer);
		Assert.Contains("Player 1's turn", Log);

		// Terraform a neighbouring field to forest and build on it, then revert the turn.
		var workers = Game.Players[me].Ressources[(int)RessourceType.Worker];
		var target = Game.Map.Fields.Values.First(f => f.Owner == Guid.Empty && f.Color != FieldColor.Forest && f.Color != FieldColor.River
			&& f.NeighborIds.Any(n => Game.Map.Fields[n].Owner == me));
		var color = target.Color;
		host.Execute("ActionViewManager TerraformClicked");
		host.Execute("MapGOManager FieldClicked " + target.Id);
		host.Execute("TerraformViewManager TerraformSelected Forest");
		host.Execute("YesNoActionPanelManager YesClicked");
		Assert.Equal(FieldColor.Forest, Game.Map.Fields[target.Id].Color);
		Assert.Equal(me, Game.Map.Fields[target.Id].Owner);
		Assert.Contains("Player 1 placed a House on field " + target.Id, Log.Split('\n'));
		Assert.Equal(Game.Players[me].Ressources[(int)RessourceType.Worker].ToString(), Text("PlayerInfo0/WorkerText"));
		Assert.NotEqual(workers, Game.Players[me].Ressources[(int)RessourceType.Worker]);
		host.Execute("LeftSideConsoleManager Revert");
		Assert.Equal(color, Game.Map.Fields[target.Id].Color);
		Assert.Equal(Guid.Empty, Game.Map.Fields[target.Id].Owner);
		Assert.Equal(workers, Game.Players[me].Ressources[(int)RessourceType.Worker]);
		Assert.Equal(workers.ToString(), Text("PlayerInfo0/WorkerText"));
		Assert.DoesNotContain("Player 1 placed a House on field " + target.Id, Log.Split('\n'));

		// Pass, pick a scroll, end the turn: the AI plays on until it is this player's turn again.
		host.Execute("ActionViewManager PassClicked");
		var scroll = Game.RoundScrolls.First(r => r.CurrentOwner == Guid.Empty).Id;
		ScrollGO(scroll).OnPointerClick(null);
		host.Execute("RoundScrollsManager ConfirmClicked");
		host.Execute("LeftSideConsoleManager EndTurn");
		Assert.True(Game.Players[me].HasPassed || Game.RoundIndex > 0);
		Assert.Equal(scroll, Game.Players[me].CurrentRoundScrollIndex);
		Assert.Contains("Player 1 passes", Log);
		Assert.Contains("AI 1", Log.Substring(Log.LastIndexOf("Player 1 passes")));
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

	private static RoundScrollGO ScrollGO(int id)
		=> ((Dictionary<int, RoundScrollGO>)typeof(RoundScrollsManager).GetField("scrollDict", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(RoundScrollsManager._))[id];
}
