/*
 * Unlocks one named achievement for a user; each member takes only that user's Guid and returns
 * nothing.
 */
using garvoVo.BaseLogic.BaseController;
using garvoVo.BaseLogic.BaseFramework;
using System;

namespace garvoVo.Logic.TXM.Model
{
	public interface ITXMAchievementsManager
	{
		void UnlockNoob(Guid userid);
		void UnlockDavidGoliath(Guid userid);
		void UnlockMulticulturalism(Guid userid);
		void UnlockFoundingFathers(Guid userid);
		void UnlockPowermonger(Guid userid);
	}
}
