// Stand-ins for the maker's UI transition helpers (zf client framework). Nothing is drawn: a transition's
// completion callback runs at once, and the queue manager records the named transitions played.
using System;
using System.Collections.Generic;
using UnityEngine;

public class zfUGUITweener : MonoBehaviour
{
	public void StartTransition(string name)
	{
		StartTransition(name, null);
	}

	public void StartTransition(string name, Action onDone)
	{
		if (onDone != null)
			onDone();
	}
}

public class zfCanvasGroupTweener : zfUGUITweener
{
}

/// <summary>
/// Named screen transitions ("ExitSideBars", "SwitchToRaceView1", ...), played in the order asked.
/// </summary>
public class zfTransitionQueueManager : zfMonoBehaviourSingleton<zfTransitionQueueManager>
{
	public List<string> Played = new List<string>();

	public void Play(string transition)
	{
		Play(transition, null);
	}

	public void Play(string transition, Action onDone)
	{
		Played.Add(transition);
		if (onDone != null)
			onDone();
	}
}
