/*
 * Tags where earned resources or score came from, as passed to DisplayRessourceEarned and
 * DisplayEarnScore. Each numbered group is consecutive, so an index can be added to the group's
 * first member: RoundBonus0 is 3, and RoundBonus0 + 4 is RoundBonus4 (7). Inserting any member
 * shifts every later value.
 */
namespace garvoVo.Logic.TXM.Model.Actions
{
	public enum IncomeSource
	{
		None,
		GeneralIncome,
		Scroll,
		RoundBonus0,
		RoundBonus1,
		RoundBonus2,
		RoundBonus3,
		RoundBonus4,
		RoundBonus5,
		RoundBonus6,
		RoundBonus7,
		RoundBonus8,
		Exchange0,
		Exchange1,
		Exchange2,
		Exchange3,
		Exchange4,
		Exchange5,
		Exchange6,
		Exchange7,
		Miracle0,
		Miracle1,
		Miracle2,
		Miracle3,
		Miracle4,
		Miracle5,
		Miracle6,
		Miracle7,
		Miracle8,
		Miracle9,
		Miracle10,
		Miracle11,
		City0,
		City1,
		City2,
		City3,
		City4,
		City5,
		City6,
		City7,
		Syphon,
		Cult,
		BonusCoin,
		TerraformAction,
		HouseAction,
		TradehouseAction,
		CastleAction,
		TempleAction,
		SanctuaryAction,
		UpgradeShovelAction,
		UpgradeShipAction,
		PlacePriest,
		PowerAction0,
		PowerAction1,
		PowerAction2,
		PowerAction3,
		PowerAction4,
		PowerAction5,
		FactionFeat,
		Pass
	}
}
