// Stand-in for the maker's game holder (zf client framework): every game known to the client, and the
// one on screen.
using System;
using System.Collections.Generic;

public class GameHolderBase<TG, TP, TS> : zfMonoBehaviourSingleton<GameHolderBase<TG, TP, TS>>
{
	public Guid CurrentGameGuid;

	public Dictionary<Guid, GameData<TG, TP, TS>> Games = new Dictionary<Guid, GameData<TG, TP, TS>>();

	/// <summary>
	/// Null when no game is on screen.
	/// </summary>
	public GameData<TG, TP, TS> GetCurrentGameData()
	{
		GameData<TG, TP, TS> data;
		Games.TryGetValue(CurrentGameGuid, out data);
		return data;
	}
}

/// <summary>
/// One held game: the model, whether it is played on this device only, the players controlled here and
/// the seats played by the AI.
/// </summary>
public class GameData<TG, TP, TS>
{
	public TG Data { get; set; }

	public bool IsLocal { get; set; }

	public List<Guid> LocalPlayers { get; set; }

	public ICollection<Guid> AiPlayers { get; set; }

	public GameData()
	{
		LocalPlayers = new List<Guid>();
		AiPlayers = new List<Guid>();
	}
}
