/*
 * Lists the special abilities; the CanBuildOn members are ordered differently from FieldColor, so
 * a numeric cast between the two gives mismatched colors.
 */
using System;

namespace garvoVo.Logic.TXM.Model
{
	[Serializable]
	public enum SpecialAbility
	{
		UseTakenSpecialActions,
		DiscountedSpecialActions,
		EarnAdditionalCultWithPriest,
		CanBuildOnSwamp,
		CanBuildOnLake,
		CanBuildOnForest,
		CanBuildOnMountain,
		CanBuildOnWasteland,
		CanBuildOnDesert,
		CanBuildOnFields
	}
}
