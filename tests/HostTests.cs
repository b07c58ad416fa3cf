using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The Unity stand-in's state is one per process, so these run in the scene's collection, one at a time.</summary>
[Collection("Scene")]
public class HostTests
{
	public class HostTestPanel : MonoBehaviour
	{
		public Text Title;
		[SerializeField] private Button ok;
		public Text[] Counts;
		public List<string> Calls = new List<string>();

		void Awake() => Calls.Add("Awake");

		void Start()
		{
			Calls.Add("Start");
			Title.text = "Ready";
		}

		void Update()
		{
			if (!Calls.Contains("Update"))
				Calls.Add("Update");
		}

		public void OkClicked(int times)
		{
			GetComponent<Animator>().SetTrigger("Pressed");
			Counts[1].text = ok.interactable ? "Clicked " + times : "Locked";
		}

		[ContextMenu("Go")]
		void Go() => Title.text = "Went";
	}

	[Fact]
	public void StartBuildsTheSceneRunsFramesAndTypedLinesClickAndRunContextMenus()
	{
		var host = new Host(new[] { typeof(HostTestPanel) });
		host.Load();
		var panel = (HostTestPanel)host.Scene["HostTestPanel"];
		Assert.Equal(new[] { "Awake", "Start", "Update" }, panel.Calls);
		Assert.Equal("Ready", panel.Title.text);
		Assert.NotNull(Camera.main.GetComponent<BitBenderGames.MobileTouchCamera>());

		host.Execute("HostTestPanel OkClicked 2");
		Assert.Equal("Clicked 2", panel.Counts[1].text);
		host.Execute("HostTestPanel Go");
		Assert.Equal("Went", panel.Title.text);
	}

	[Fact]
	public void TheScriptsSceneHoldsTheMostDerivedSingletonsAndAITestingMain()
	{
		var scene = new List<System.Type>(Host.SceneTypes(typeof(AITestingMain).Assembly));
		Assert.Contains(typeof(AITestingMain), scene);
		Assert.Contains(typeof(TXMNewGameManager), scene);
		Assert.Contains(typeof(OneSignalInit), scene);
		Assert.Contains(typeof(TXMDLC), scene);
		Assert.DoesNotContain(typeof(NewGameManager), scene);
		Assert.DoesNotContain(typeof(RandomAnimator), scene);
	}
}
