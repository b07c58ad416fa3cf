/*
 * Resource kinds used as keys in payment and earning dictionaries; Coin is zero.
 */
using System;

namespace garvoVo.Logic.TXM.Model
{
	[Serializable]
	public enum RessourceType
	{
		Coin,
		Worker,
		Priest,
		CultFire,
		CultWater,
		CultEarth,
		CultAir,
		ManaPool1,
		ManaPool2,
		ManaPool3,
		Bridge,
		Houses,
		Tradehouses,
		Castles,
		Temples,
		Sanctuaries,
		Key,
		AnyCult,
		PriestsLeft,
		Shovel,
		/// <summary>
		/// Has value 20, the count of the members above it, because values start at zero.
		/// </summary>
		NUM_RESOURCE_TYPES
	}
}
