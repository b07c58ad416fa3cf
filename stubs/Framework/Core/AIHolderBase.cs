// Stand-in for the maker's AI holder (zf client framework, Assets.Scripts.AIBehaveRuntime): it holds the
// AI wrapper components (IAIObject) on its GameObject and below, and gives AI seats their AI.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A component that builds and keeps one AI for a game.
/// </summary>
public interface IAIObject<TAI, TG>
{
	TAI AI { get; }

	void Init(int playernumber, TG game, bool forceinit);

	void Init(int playernumber);

	void ResetInitialization();
}

namespace Assets.Scripts.AIBehaveRuntime
{
	public class AIHolderBase<TObj, TAI, TG> : zfMonoBehaviourSingleton<AIHolderBase<TObj, TAI, TG>> where TObj : class, IAIObject<TAI, TG>
	{
		/// <summary>
		/// Debug switch: the human turns end as soon as they can.
		/// </summary>
		public bool AlwaysAI;

		/// <summary>
		/// Which of the held AI objects plays the AI seats.
		/// </summary>
		public int SelectedAI;

		public List<TObj> AIObjects()
		{
			return GetComponentsInChildren<MonoBehaviour>().OfType<TObj>().ToList();
		}

		/// <summary>
		/// The AI for a seat, built for the given game on first use.
		/// </summary>
		public TAI GetAI(int playernumber, TG game)
		{
			var objects = AIObjects();
			if (objects.Count == 0)
				return default(TAI);
			var aiObject = objects[System.Math.Min(System.Math.Max(SelectedAI, 0), objects.Count - 1)];
			aiObject.Init(playernumber, game, false);
			return aiObject.AI;
		}

		/// <summary>
		/// Called when a new game starts, so that the next GetAI builds the AI for that game.
		/// </summary>
		public void ResetAIs()
		{
			foreach (var aiObject in AIObjects())
				aiObject.ResetInitialization();
		}
	}
}
