using System;
using System.Linq;
using garvoVo.Logic.TXM.Model;
using garvoVo.Logic.TXM.Model.Map;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

/// <summary>
/// The client's in-game jobs, driven through the start's host the way a user drives them: a local game
/// against the AI on the board screens, and the AI test match.
/// </summary>
[Collection("Scene")]
public class ClientGameTests
{
	private readonly Host host;
	private readonly ITestOutputHelper output;

	public ClientGameTests(ITestOutputHelper output)
	{
		this.output = output;
		foreach (var root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).ToList())
			UnityEngine.Object.Destroy(root.gameObject);
		host = new Host(Host.SceneTypes(typeof(MessageManager).Assembly));
		host.Load();
		AsTheSceneHoldsIt();
	}

	/// <summary>
	/// What the scene gives the scripts beyond their inspector fields: the transition on each panel, the
	/// AI players under the AI holder, and prefabs that carry their components.
	/// </summary>
	private void AsTheSceneHoldsIt()
	{
		foreach (var component in host.Scene.Values.ToList())
			if (component.GetComponent<zfUGUITweener>() == null)
				component.gameObject.AddComponent<zfUGUITweener>();
		LeftSideConsoleManager._.EndTurnButton2.gameObject.AddComponent<Animator>();
		host.Scene["AIHolder"].gameObject.AddComponent<RandomAIObject>();
		foreach (var field in typeof(PrefabHolder).GetFields().Where(f => f.FieldType == typeof(GameObject)))
		{
			var prefab = (GameObject)field.GetValue(PrefabHolder._);
			prefab.AddComponent<SpriteRenderer>();
			prefab.AddComponent<Animator>();
			if (field.Name.StartsWith("RoundScroll_"))
				FillFields(prefab.AddComponent<RoundScrollGO>());
		}
	}

	private static void FillFields(Component component)
	{
		foreach (var field in component.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
		{
			if (field.FieldType == typeof(GameObject) || field.FieldType == typeof(Transform))
				field.SetValue(component, field.FieldType == typeof(Transform) ? (object)NewChild(component, field.Name).transform : NewChild(component, field.Name));
			else if (typeof(Component).IsAssignableFrom(field.FieldType))
				field.SetValue(component, NewChild(component, field.Name).AddComponent(field.FieldType));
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
	public void LocalGameAgainstTheAI()
	{
		host.Execute("MenuManager StartLocalGame true 2");
		var me = GameHolder._.GetCurrentGameData().LocalPlayers[0];
		output.WriteLine(Log);
		host.Execute("PlayersManager FactionClicked Witches");
		host.Execute("PlayersManager SelectedFaction");
		host.Execute("LeftSideConsoleManager EndTurn");
		output.WriteLine(Log);
		output.WriteLine(Game.GamePhase + " " + Game.CurrentPlayer + " me " + me);
		for (int i = 0; i < 3 && Game.GamePhase == GamePhases.FirstBuildingPlacement; i++)
		{
			var field = Game.Map.Fields.Values.First(f => f.Color == Game.Players[me].Homefield && f.Owner == Guid.Empty && f.NeighborIds.All(n => Game.Map.Fields[n].Owner == Guid.Empty));
			host.Execute("MapGOManager FieldClicked " + field.Id);
			output.WriteLine(Game.GamePhase + " " + Game.CurrentPlayer + " me " + me + " " + MapGOManager._.PromptText.text);
		}
		var free = Game.RoundScrolls.First(r => r.CurrentOwner == Guid.Empty).Id;
		ScrollGO(free).OnPointerClick(null);
		host.Execute("RoundScrollsManager ConfirmClicked");
		output.WriteLine(Game.GamePhase + " " + Game.RoundIndex + " " + Game.CurrentPlayer + " me " + me + " " + PrompterManager._.GetComponentInChildren<Text>().text);
		output.WriteLine(Log);
	}

	private static RoundScrollGO ScrollGO(int id)
		=> ((System.Collections.Generic.Dictionary<int, RoundScrollGO>)typeof(RoundScrollsManager).GetField("scrollDict", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(RoundScrollsManager._))[id];
}
