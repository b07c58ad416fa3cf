/*
 * Fourteen named actions plus NotEnumerable, which is zero and so the value of any unset field.
 */
namespace garvoVo.Logic.TXM.Model.Actions
{
	public enum EnumerableActions
	{
		NotEnumerable,
		PowerActionBridge,
		PowerActionPriest,
		PowerActionWorker,
		PowerActionCoin,
		PowerAction1Shovel,
		PowerAction2Shovels,
		BurnPower,
		PowerForPriest,
		PowerForWorker,
		PowerForCoin,
		PriestForWorker,
		WorkerForCoin,
		CoinForScore,
		ScoreForCoin,
	}
}
