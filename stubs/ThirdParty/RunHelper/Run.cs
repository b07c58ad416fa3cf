// Stand-in for the "Run" coroutine helper (Run.After): the action runs later, on a frame, once the delay has passed.
using System;
using System.Collections;
using UnityEngine;

public static class Run
{
	/// <summary>The hidden scene object whose coroutines the helpers (Run, GoKit) run on.</summary>
	internal class Runner : MonoBehaviour
	{
		static Runner instance;

		internal static Runner Instance => instance != null ? instance : instance = new GameObject("[Run]").AddComponent<Runner>();
	}

	public static void After(float delay, Action action) => Runner.Instance.StartCoroutine(Later(delay, action));

	static IEnumerator Later(float delay, Action action)
	{
		yield return new WaitForSeconds(delay);
		action();
	}
}
