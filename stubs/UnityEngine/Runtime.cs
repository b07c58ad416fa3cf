// Stand-in for the Unity engine's runtime services (frames, coroutines, Time, Input, Debug, PlayerPrefs, Random,
// Application). PlayerLoop is the part the Unity player itself runs; the host (stubs/UnityHost) or a test drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>Runs frames the way the player does: Start before a script's first Update, then Update, then the coroutines.</summary>
	public static class PlayerLoop
	{
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly HashSet<int> mouseUp = new HashSet<int>();

		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested { get; internal set; }

		/// <summary>True while a coroutine (a delayed call, a tween, a Run.After...) still waits to run.</summary>
		static bool Pending => coroutines.Any(c => !c.done);

		/// <summary>Marks a mouse button as released in the next frame (Input.GetMouseButtonUp).</summary>
		public static void ReleaseMouseButton(int button) => mouseUp.Add(button);

		static void RunFrame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Time.frameCount++;
			var scripts = GameObject.all.SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
			foreach (var m in scripts.Where(m => m.Live && !m.started))
			{
				m.started = true;
				m.Send("Start");
			}
			foreach (var m in scripts.Where(m => m.Live && m.started))
				m.Send("Update");
			foreach (var c in coroutines.ToList())
				if (!c.done && c.Ready)
					c.Step();
			coroutines.RemoveAll(c => c.done);
			mouseUp.Clear();
		}

		/// <summary>Runs frames until nothing waits any more, or the given game time has passed.</summary>
		public static void RunUntilIdle(float deltaTime, float maxSeconds)
		{
			RunFrame(deltaTime);
			for (float t = 0; Pending && t < maxSeconds; t += deltaTime)
				RunFrame(deltaTime);
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	/// <summary>A running routine: it waits for the next frame, or for the seconds that it yields with WaitForSeconds.</summary>
	internal sealed class Coroutine
	{
		readonly MonoBehaviour owner;
		readonly IEnumerator routine;
		internal bool done;
		float resumeAt;
		int yieldFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		internal bool Ready => Time.frameCount > yieldFrame && Time.time >= resumeAt;

		/// <summary>Moves the routine on to its next yield.</summary>
		internal void Step()
		{
			yieldFrame = Time.frameCount;
			resumeAt = 0;
			try
			{
				if (owner.destroyed || !routine.MoveNext())
					done = true;
				else if (routine.Current is WaitForSeconds wait)
					resumeAt = Time.time + wait.seconds;
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				done = true;
			}
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }

		public static float time { get; internal set; }

		public static int frameCount { get; internal set; }
	}

	public static class Input
	{
		public static bool GetMouseButtonUp(int button) => PlayerLoop.mouseUp.Contains(button);
	}

	/// <summary>Log lines go to standard output.</summary>
	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);

		public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);

		public static void LogError(object message) => Console.WriteLine("Error: " + message);

		public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
	}

	/// <summary>Kept in memory for the run.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;

		public static void SetInt(string key, int value) => values[key] = value;

		public static string GetString(string key, string defaultValue) => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;

		public static void SetString(string key, string value) => values[key] = value;
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		/// <summary>A float from min to max, both included.</summary>
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);

		/// <summary>An int from min included to max excluded.</summary>
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Application
	{
		public static void Quit() => PlayerLoop.QuitRequested = true;

		public static void OpenURL(string url) => Console.WriteLine("Open URL: " + url);
	}
}
