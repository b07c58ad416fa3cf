/*
 * Building kinds; None comes last (5), so default(BuildingType) is House.
 */
using System;

namespace garvoVo.Logic.TXM.Model
{
	[Serializable]
	public enum BuildingType 
	{
		House,
		Tradehouse,
		Castle,
		Temple,
		Sanctuary,
		None,
	}
}
