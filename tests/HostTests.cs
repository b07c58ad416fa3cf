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

	public class HostTestHolder : MonoBehaviour
	{
		public GameObject Child;
		public List<int> Values = new List<int>();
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

	[Fact]
	public void InstantiateClonesHierarchyAndFieldsIndependently()
	{
		var original = new GameObject("Prefab", typeof(HostTestHolder));
		var holder = original.GetComponent<HostTestHolder>();
		holder.Child = new GameObject("Child");
		holder.Child.transform.SetParent(original.transform);
		holder.Values.Add(1);

		var clone = Object.Instantiate(original);
		var cloneHolder = clone.GetComponent<HostTestHolder>();
		cloneHolder.Values.Add(2);
		cloneHolder.Child.SetActive(false);

		Assert.Same(clone.transform.GetChild(0).gameObject, cloneHolder.Child);
		Assert.Equal(new[] { 1 }, holder.Values);
		Assert.True(holder.Child.activeSelf);
		Assert.Null(clone.GetComponent<Animator>());
		Object.Destroy(clone);
		Assert.True(clone == null);
	}

	[Fact]
	public void DelayedWorkRunsOnLaterFramesAndCompletesOnce()
	{
		var target = new GameObject("Target");
		int ran = 0, completed = 0;
		Run.After(0.1f, () => ran++);
		var grow = new GoTween(target.transform, 0.2f, new GoTweenConfig().scale(new Vector3(2, 2, 2)));
		var chain = new GoTweenChain().append(grow).append(grow);
		chain.setOnCompleteHandler(t => completed++);
		chain.play();
		Assert.Equal(0, ran);

		PlayerLoop.RunUntilIdle(0.05f, 5);

		Assert.Equal(1, ran);
		Assert.Equal(1, completed);
		Assert.Equal(2, target.transform.localScale.x);
	}
}
