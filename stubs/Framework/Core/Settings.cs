// Stand-ins for the maker's global settings components (zf client framework): sound, tuning values
// and the quality switch. Sounds are only recorded as playing or stopped.
using System.Collections.Generic;

public class SoundManager : MonoBehaviourSingleton<SoundManager>
{
	public HashSet<string> Playing = new HashSet<string>();

	public void Play(string sound)
	{
		Playing.Add(sound);
	}

	public void Play(string sound, bool loop)
	{
		Play(sound);
	}

	public void PlayIfDone(string sound)
	{
		if (!Playing.Contains(sound))
			Play(sound);
	}

	public void Stop(string sound)
	{
		Playing.Remove(sound);
	}

	public void StartPlayingGameMusic()
	{
		Play("GameMusic");
	}
}

public class ParameterHolder : zfMonoBehaviourSingleton<ParameterHolder>
{
	public float GUIMovementDuration = 0.5f;

	/// <summary>
	/// The game prefix that invite notifications carry.
	/// </summary>
	public string Prefix = "TXM";
}

public class QualityManager : zfMonoBehaviourSingleton<QualityManager>
{
	/// <summary>
	/// Faction animations on or off.
	/// </summary>
	public bool QualitySetting = true;
}
