// Stand-in for the maker's shared garvoVo.BaseLogic library, which this product uses but does not ship:
// only the types and members that the project's code uses.
using System;

namespace garvoVo.BaseLogic.BaseModel
{
	[Serializable]
	public enum GameType
	{
		CustomGame, selbetiaWithAI, Simulator, VersusAI, PrivateInviteFriends, TwoPlayerInvite, EndedGame, Online,
		GameserverLocal, Hotseat, PushOver, mrc, tmrc,
	}

	/// <summary>Extra data of a game that a product keeps beside the game itself.</summary>
	public interface IAdditionalGameData
	{
	}
}

namespace garvoVo.BaseLogic.BaseController
{
	/// <summary>What every product's message manager has in common.</summary>
	public interface IMessageManagerBase
	{
		bool Verbose { get; set; }
	}
}

namespace garvoVo.BaseLogic.Social
{
	[Serializable]
	public class PlayerIdNamePic
	{
		public Guid Id { get; set; }
		public string Name { get; set; }
		public string ImageUrl { get; set; }
	}
}

namespace garvoVo.BaseLogic.MatchMaking
{
	[Serializable]
	public enum CustomGameTimeoutMode { FiveSeconds, OneDay, ThreeDays }

	[Serializable]
	public enum RankedGameTimeMode { Original, Fast }
}

namespace garvoVo.BaseLogic.BaseFramework
{
	/// <summary>Marks the namespace of the maker's framework; the rules library only imports it.</summary>
	internal static class BaseFrameworkNamespace
	{
	}
}

namespace garvoVo.BaseLogic.Tools
{
	/// <summary>
	/// A seeded generator that gives the same sequence on every runtime (the subtractive generator of the
	/// .NET Core Random), with a state that can be copied, so that a copied game draws what the original would.
	/// </summary>
	[Serializable]
	public class CoreClrRandom
	{
		public int[] SeedArray { get; set; } = new int[56];
		public int Inext { get; set; }
		public int Inextp { get; set; }

		public CoreClrRandom() : this(Environment.TickCount)
		{
		}

		public CoreClrRandom(int seed)
		{
			int subtraction = (seed == int.MinValue) ? int.MaxValue : Math.Abs(seed);
			int mj = 161803398 - subtraction;
			SeedArray[55] = mj;
			int mk = 1;
			for (int i = 1; i < 55; i++)
			{
				int ii = (21 * i) % 55;
				SeedArray[ii] = mk;
				mk = mj - mk;
				if (mk < 0) mk += int.MaxValue;
				mj = SeedArray[ii];
			}
			for (int k = 1; k < 5; k++)
			{
				for (int i = 1; i < 56; i++)
				{
					SeedArray[i] -= SeedArray[1 + (i + 30) % 55];
					if (SeedArray[i] < 0) SeedArray[i] += int.MaxValue;
				}
			}
			Inext = 0;
			Inextp = 21;
		}

		/// <summary>Copies this generator's state into target, so both go on with the same numbers.</summary>
		public void CopyTo(CoreClrRandom target)
		{
			Array.Copy(SeedArray, target.SeedArray, SeedArray.Length);
			target.Inext = Inext;
			target.Inextp = Inextp;
		}

		private int InternalSample()
		{
			int locINext = Inext + 1;
			if (locINext >= 56) locINext = 1;
			int locINextp = Inextp + 1;
			if (locINextp >= 56) locINextp = 1;
			int retVal = SeedArray[locINext] - SeedArray[locINextp];
			if (retVal == int.MaxValue) retVal--;
			if (retVal < 0) retVal += int.MaxValue;
			SeedArray[locINext] = retVal;
			Inext = locINext;
			Inextp = locINextp;
			return retVal;
		}

		public double NextDouble()
		{
			return InternalSample() * (1.0 / int.MaxValue);
		}

		public int Next(int maxValue)
		{
			if (maxValue < 0) throw new ArgumentOutOfRangeException(nameof(maxValue));
			return (int)(NextDouble() * maxValue);
		}

		public int Next(int minValue, int maxValue)
		{
			return minValue + Next(maxValue - minValue);
		}
	}
}

namespace garvoVo.BaseLogic.BaseModel
{
	/// <summary>The match counters that every product's profile statistics share.</summary>
	[Serializable]
	public class StatisticsBase
	{
		public int PlayedMatches { get; set; }
		public int WonMatches { get; set; }
		public int LostMatches { get; set; }
		public int PlayedFriendlyMatches { get; set; }
		public int WonFriendlyMatches { get; set; }
		public int LostFriendlyMatches { get; set; }
		public int CurrentELOScore { get; set; }
	}
}
