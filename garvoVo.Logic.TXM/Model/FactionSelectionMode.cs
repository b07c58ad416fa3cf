/*
 * Ways factions are assigned; Random is zero and therefore the default.
 */
using System;

namespace garvoVo.Logic.TXM.Model
{
	[Serializable]
	public enum FactionSelectionMode
	{
		Random,
		Linear,
		Auction,
		Defined,
	}
}
