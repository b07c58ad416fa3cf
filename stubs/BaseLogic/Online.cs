// Stand-in for the messaging, social, statistics and achievement types of the maker's shared garvoVo.BaseLogic
// library (the data that the client and the game server exchange): only the types and members that the
// project's code uses.
using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.Social;

namespace garvoVo.BaseLogic.garvoVoMessaging.Signals
{
	/// <summary>What the client sends to the game server about a game.</summary>
	[Serializable]
	public class IddNetSignal
	{
		public Guid GameId { get; set; }
	}

	/// <summary>All that a player did in one turn, sent as one batch when the turn ends.</summary>
	[Serializable]
	public class EndTurnSignal : IddNetSignal
	{
		public List<IddNetSignal> Signals { get; set; } = new List<IddNetSignal>();
	}

	[Serializable]
	public class EmptySignal
	{
	}

	[Serializable]
	public class GuidSignal
	{
		public Guid Id { get; set; }

		public GuidSignal()
		{
		}

		public GuidSignal(Guid id)
		{
			Id = id;
		}
	}

	[Serializable]
	public class StringSignal
	{
		public string Value { get; set; }

		public StringSignal()
		{
		}

		public StringSignal(string value)
		{
			Value = value;
		}
	}

	[Serializable]
	public class AchievementsInfoSignal
	{
		public garvoVo.BaseLogic.Mechanics.Achievements.AchievementInfo AchievementInfo { get; set; }
	}
}

namespace garvoVo.BaseLogic.garvoVoMessaging.Signals.Games
{
	[Serializable]
	public class GameSignal
	{
		public Guid GameId { get; set; }
	}
}

namespace garvoVo.BaseLogic.garvoVoMessaging.Signals.Statistics
{
	/// <summary>The server's answer to a statistics request.</summary>
	[Serializable]
	public class StatisticsSignal
	{
		public StatisticsBase GameStatistics { get; set; }
	}

	[Serializable]
	public class RankingInfo
	{
		/// <summary>"Rank" followed by the rank's number.</summary>
		public string MyRankName { get; set; }
	}

	[Serializable]
	public class RankingSignal
	{
		public RankingInfo RankingInfo { get; set; }
	}
}

namespace garvoVo.BaseLogic.garvoVoMessaging.Signals.Chat
{
	[Serializable]
	public class ChatMessage
	{
		public garvoVo.BaseLogic.garvoVoMessaging.Notification Notification { get; set; }
	}

	[Serializable]
	public class ChatThread
	{
		public List<ChatMessage> ChatMessages { get; set; } = new List<ChatMessage>();
	}

	[Serializable]
	public class ChatThreadSignal
	{
		public ChatThread ChatThread { get; set; }
	}
}

namespace garvoVo.BaseLogic.garvoVoMessaging
{
	/// <summary>A notification kept in a user's thread; MessageType is the full name of its type.</summary>
	[Serializable]
	public class Notification
	{
		public string MessageType { get; set; }

		public Notification()
		{
			MessageType = GetType().ToString();
		}
	}

	/// <summary>Sent to the invited players when a custom two-player game is created.</summary>
	[Serializable]
	public class NotifyCustomTwoPlayerGameCreated : Notification
	{
		public Guid GameId { get; set; }
		public IAdditionalGameData AdditionalGameData { get; set; }
		public string CreatorPicture { get; set; }
		public List<PlayerIdNamePic> PlayerIdNamePics { get; set; } = new List<PlayerIdNamePic>();
		public string GamePrefix { get; set; }
	}

	/// <summary>A stored game as the server keeps it: its settings and the messages of every turn step, when its current turn is due, and whether it ended outside its turn steps (a turn ran out).</summary>
	[Serializable]
	public class TurnStepAdditionalDataTuple
	{
		public IAdditionalGameData AdditionalGameData { get; set; }
		public List<object> TurnSteps { get; set; } = new List<object>();
		public DateTime NextTurnDueTime { get; set; } = DateTime.MaxValue;
		public bool GameEnded { get; set; }
	}
}

namespace garvoVo.BaseLogic.Mechanics.Achievements
{
	/// <summary>What every product's client achievement manager is.</summary>
	public interface IClientAchievmentManagerBase
	{
	}

	[Serializable]
	public class AchievementTuple
	{
		public bool Unlocked { get; set; }
	}

	/// <summary>A player's achievements, per game prefix and achievement name.</summary>
	[Serializable]
	public class AchievementInfo
	{
		public Dictionary<string, Dictionary<string, AchievementTuple>> TriggeredAchievements { get; set; } = new Dictionary<string, Dictionary<string, AchievementTuple>>();
	}
}
